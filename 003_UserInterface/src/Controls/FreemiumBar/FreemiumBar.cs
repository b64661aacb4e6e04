/*
 * Builds and drives a top bar whose display mode decides what it shows: a title, a player panel
 * (avatar, name, level bar, battle rating) or a champion panel (name, level, stars). It also holds
 * a row of energy and currency buttons, back, home, settings and wallet buttons, and a matchmaking
 * widget. Init creates every child and fills the player panel from PlayerProfileBridge.
 * RegisterEventListeners then wires button touches and bridge change events, and Show refreshes
 * currency values, sets the bar's Y and starts a matchmaking timer while the lobby is connecting
 * or searching. IsRootMenu and DisplayType recompute visibility, alpha, input and layout, while
 * the other setters write straight into child objects. A name-to-token table and the IFastAccess
 * methods let members be read and written by number.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using static Ixtarex.Engine.UI.Controls.ListView;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Aspects;
using Game;
using UserInterface.Assets;
using UserInterface.Bridges.MOBA;
using UserInterface.Bridges.NotificationBridge;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Social;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Controls.StarComponent;
using UserInterface.Managers;
using UserInterface.Menus.Setting;
using UserInterface.Menus.Wallet;
using UserInterface.Utilities;

namespace UserInterface.Controls.FreemiumBar
{
	public class FreemiumBar : ContainerBase, IFastAccess
	{
		/// <summary>
		/// One-shot override for the home button. HomeTouchEndHandler calls it instead of its
		/// menu-stack navigation, then clears both this and OnBackPressed.
		/// </summary>
		public Action OnHomePressed;
		/// <summary>
		/// One-shot override for the back button and OnBackKeyPress. BackTouchEndHandler calls it
		/// instead of popping the menu stack, then clears both callbacks, so each assignment serves
		/// one press.
		/// </summary>
		public Action OnBackPressed;

		private PlayerProfileBridge _playerProfileBridge;
		/// <summary>
		/// Backing value for IsRootMenu. SetFastValue token 4 writes it directly, skipping the
		/// RefreshRootDisplay that token 30 runs.
		/// </summary>
		private bool _isRootMenu;
		/// <summary>
		/// Backing value for DisplayType. SetFastValue token 5 writes it directly, skipping the
		/// RefreshDisplayType that token 31 runs.
		/// </summary>
		private FreemiumDisplayType _displayType;
		private int _playerLevel;
		private int _championLevel;

		/// <summary>
		/// The lists the currency row is currently built from. RefreshCurrencyData compares them by
		/// reference with Currencies and Energies to decide whether to rebuild the row. Energies
		/// take the first data indices and currencies follow them.
		/// </summary>
		public List<string> CurrentCurrencies;
		public List<string> CurrentEnergies;

		private BitmapBase mc_background;

		private SimpleButton btn_back;
		private SimpleButton btn_settings;
		private TextBase tf_title;

		private Sprite mc_playerHolder;
		private ImageLoaderBase mc_playerAvatar;
		private TextBase tf_playerName;
		private TextBase tf_playerLevel;
		private ProgressBar cmp_playerLevel;
		private BattleRating mc_battleRating;

		private Sprite mc_championHolder;
		private TextBase tf_championName;
		private TextBase tf_championLevel;
		private LinearStarComponent list_championTier;

		/// <summary>
		/// A single row holding energies then currencies. With 2 energies and 3 currencies it has 5
		/// items: data indices 0 and 1 are CurrentEnergies[0] and [1], and indices 2 to 4 are
		/// CurrentCurrencies[0] to [2].
		/// </summary>
		private ListBase list_currencies;

		private MobaWidget mc_mobaWidget;
		/// <summary>
		/// Tween whose update callback is OnMobaTimer while matchmaking runs. The widget close
		/// button, a cancelled match, a lobby state change, Show and UnregisterEventListeners each
		/// kill it.
		/// </summary>
		private ITween tween_timer;

		private SimpleButton btn_wallet;

		private SimpleButton btn_home;

		public string Title
		{
			get
			{
				return this.tf_title.StringID;
			}

			set
			{
				// Right-aligns the title for Modern Standard Arabic and left-aligns it for every
				// other language. Nothing changes when no language is set yet. The large shadow
				// filter is reapplied on every assignment, whatever the display type.
				if (LocalizationManager.CurrentLanguage != null) { this.tf_title.Align = (LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode) ? TextFormatAlign.Right : TextFormatAlign.Left; }
				this.tf_title.Filters = TextColors.LightBlueShadowLarge;
				this.tf_title.StringID = value;
			}
		}

		public bool IsRootMenu
		{
			get
			{
				return this._isRootMenu;
			}

			set
			{
				// Refreshes even when the value is unchanged, so reassigning the same value
				// reapplies button visibility and alpha. This matters after DisplayType moves away
				// from MobaChampionSelection.
				this._isRootMenu = value;
				this.RefreshRootDisplay();
			}
		}

		public FreemiumDisplayType DisplayType
		{
			get
			{
				return this._displayType;
			}

			set
			{
				// Unchanged values skip RefreshDisplayType. A bar whose type is never moved off
				// the field's default value keeps the layout Init built, with both holders hidden.
				if (this._displayType == value)
				{
					return;
				}
				this._displayType = value;
				this.RefreshDisplayType();
			}
		}

		public string PlayerName
		{
			get
			{
				return this.tf_playerName.Text;
			}
			set
			{
				// In Arabic, a name containing the substring "Latin" is left-aligned and any other
				// name right-aligned. Other languages keep the current alignment. This compares
				// the language object itself, while the Title setter compares language codes.
				if ((value != null) && (LocalizationManager.CurrentLanguage == Ixtarex.Engine.LanguageInfo.ArabicModernStandard)) { this.tf_playerName.Align = value.Contains("Latin") ? TextFormatAlign.Left : TextFormatAlign.Right; }
				this.tf_playerName.Text = value;
				// Puts the battle rating 15 past the end of the name text, but never left of 325.
				// With the name at X 102 and a text width of 150, the sum is 267, so 325 is used;
				// a width of 300 gives 417. The text is assigned first so TextWidth measures the
				// new name.
				this.mc_battleRating.X = Math.Max(this.tf_playerName.X + this.tf_playerName.TextWidth + 15, 325);
			}
		}

		public int PlayerBattleRate
		{
			get
			{
				return this.mc_battleRating.BattleRatingAmount;
			}
			set
			{
				this.mc_battleRating.BattleRatingAmount = value;
			}
		}

		public string PlayerAvatar
		{
			get
			{
				return this.mc_playerAvatar.ImagePath;
			}
			set
			{
				this.mc_playerAvatar.ImagePath = value;
			}
		}

		public int PlayerLevel
		{
			get
			{
				return this._playerLevel;
			}
			set
			{
				this._playerLevel = value;
				// The getter returns the cached int, not the text, so the displayed text and the
				// value stay apart if the field is written elsewhere.
				this.tf_playerLevel.Text = this._playerLevel.ToString();
			}
		}

		public float PlayerLevelPercent
		{
			get
			{
				return this.cmp_playerLevel.Percent;
			}
			set
			{
				this.cmp_playerLevel.Percent = value;
			}
		}

		public string ChampionNameStrId
		{
			get
			{
				return this.tf_championName.StringID;
			}
			set
			{
				this.tf_championName.StringID = value;
			}
		}

		public int ChampionLevel
		{
			get
			{
				return this._championLevel;
			}

			set
			{
				this._championLevel = value;
				// Shows the localized "menu.arena_level" string, a space, then the number. For
				// example, level 12 appends " 12" to that string.
				this.tf_championLevel.Text = LocalizationManager.FromStringID("menu.arena_level") + " " + this._championLevel;
			}
		}

		public int ChampionStar
		{
			get
			{
				return this.list_championTier.Tier;
			}

			set
			{
				this.list_championTier.Tier = value;
			}
		}

		public StarType ChampionStarType
		{
			get
			{
				return this.list_championTier.Type;
			}

			set
			{
				this.list_championTier.Type = value;
			}
		}

		public List<string> Currencies { get; set; }

		public List<string> Energies { get; set; }

		public SimpleButton AssetHomeBtn
		{
			get
			{
				return this.btn_home;
			}

			// The setter stores nothing, so SetFastValue tokens 43 and 44 leave btn_home and
			// btn_back as they are.
			private set
			{
			}
		}

		public SimpleButton AssetBackBtn
		{
			get
			{
				return this.btn_back;
			}

			private set
			{
			}
		}

		public FreemiumBar()
		{
		}

		protected override void Init()
		{
			base.Init();

			// The bridge must be set before RefreshProfileData at the end of this method and
			// before RegisterEventListeners subscribes to its events.
			this._playerProfileBridge = Root.GetBridge<PlayerProfileBridge>();

			//Background
			this.mc_background = new BitmapBase(uiFreemiumBar.main_topBar);
			this.mc_background.Name = "mc_background";
			// Children added later draw above earlier ones, so the background goes in first and
			// everything else sits over it.
			this.AddChild(this.mc_background);

			//Home button
			this.btn_home = new SimpleButton(uiFreemiumBar.icon_home);
			this.btn_home.Name = "btn_home";
			this.btn_home.X = 1918;
			this.btn_home.Y = 6;
			this.btn_home.SfxTouchEnd = "sfx_ui_back";
			// Replaces the button's hit area with a 100 by 100 square centered on its graphic; see
			// SetButtonBounds.
			this.SetButtonBounds(this.btn_home, 100);
			this.AddChild(this.btn_home);

			// Wallet button
			this.btn_wallet = new SimpleButton(uiFreemiumBar.icon_menu);
			this.btn_wallet.Name = "btn_wallet";
			this.btn_wallet.X = 1762;
			this.btn_wallet.Y = 4;
			this.SetButtonBounds(this.btn_wallet, 100);
			this.AddChild(this.btn_wallet);


			//Currencies
			this.list_currencies = new ListBase(typeof(FreemiumBarCurrencyButton));
			this.list_currencies.Name = "list_currencies";
			// This is the wide-layout position. RefreshDisplayType moves the row to 652 for
			// Champion and CollectionBook and back to 1100 for the other types.
			this.list_currencies.X = 1100;
			this.list_currencies.Y = 30;
			// Items come from CurrenciesCreateItemHandler; their content is filled per index by
			// CurrenciesItemDataHandler once listeners are registered.
			this.list_currencies.CreateItemFunction = this.CurrenciesCreateItemHandler;
			this.AddChild(this.list_currencies);

			//Champion holder
			this.mc_championHolder = new Sprite();
			this.mc_championHolder.Name = "mc_championHolder";
			this.mc_championHolder.X = 227;
			this.mc_championHolder.Y = 38;
			// Hidden until RefreshDisplayType shows it for the Champion type only.
			this.mc_championHolder.Visible = false;
			this.AddChild(this.mc_championHolder);

			//Champion stars
			this.list_championTier = new LinearStarComponent(61, true);
			this.list_championTier.Name = "list_championTier";
			this.list_championTier.X = 112;
			this.list_championTier.Y = 38;
			// The star row is drawn at half scale inside the champion holder. Tier 3 of 6 is only
			// the starting value until ChampionStar is assigned.
			this.list_championTier.ScaleX = this.list_championTier.ScaleY = 0.5f;
			this.list_championTier.Distance = 57;
			this.list_championTier.TierMax = 6;
			this.list_championTier.Tier = 3;
			this.mc_championHolder.AddChild(this.list_championTier);

			//Champion level
			this.tf_championLevel = new TextBase();
			this.tf_championLevel.Name = "tf_championLevel";
			this.tf_championLevel.X = 3;
			this.tf_championLevel.Y = 40;
			this.tf_championLevel.FontName = "BebasNeue";
			this.tf_championLevel.FontSize = 30;
			this.tf_championLevel.TextColor = 0xA1BFFE;
			this.tf_championLevel.Width = 100;
			this.tf_championLevel.Align = TextFormatAlign.Left;
			this.tf_championLevel.IsUpperCase = true;
			this.mc_championHolder.AddChild(this.tf_championLevel);

			//Champion name
			this.tf_championName = new TextBase();
			this.tf_championName.Name = "tf_championName";
			this.tf_championName.X = 0;
			this.tf_championName.Y = 0;
			this.tf_championName.FontName = "BebasNeue";
			this.tf_championName.FontSize = 50;
			this.tf_championName.TextColor = 0xEAECF6;
			this.tf_championName.Width = 300;
			this.tf_championName.Align = TextFormatAlign.Left;
			this.tf_championName.IsUpperCase = true;
			this.mc_championHolder.AddChild(this.tf_championName);

			//Player holder
			this.mc_playerHolder = new Sprite();
			this.mc_playerHolder.Name = "mc_playerHolder";
			this.mc_playerHolder.X = 231;
			this.mc_playerHolder.Y = 10;
			// Hidden until RefreshDisplayType shows it for the Player and SocialHub types.
			this.mc_playerHolder.Visible = false;
			this.AddChild(this.mc_playerHolder);

			//Player level bar
			this.cmp_playerLevel = new ProgressBar(uiFreemiumBar.main_xpBar_empty, uiFreemiumBar.main_xpBar_full, 0);
			this.cmp_playerLevel.Name = "cmp_level";
			this.cmp_playerLevel.X = 146;
			this.cmp_playerLevel.Y = 55;
			this.cmp_playerLevel.SetSize(164, 24);
			this.mc_playerHolder.AddChild(this.cmp_playerLevel);

			//Player level bg
			Sprite mc_levelBg = Draw.DrawRectangle(41, 42, 0x2B3771, null);
			mc_levelBg.Name = "mc_levelBg";
			mc_levelBg.X = 105;
			mc_levelBg.Y = 45;
			this.mc_playerHolder.AddChild(mc_levelBg);

			//Player level
			this.tf_playerLevel = new TextBase();
			this.tf_playerLevel.Name = "tf_level";
			this.tf_playerLevel.X = 76;
			this.tf_playerLevel.Y = 65;
			this.tf_playerLevel.FontName = "LatinTitle";
			this.tf_playerLevel.FontSize = 38;
			this.tf_playerLevel.TextColor = 0xEAECF6;
			this.tf_playerLevel.Width = 100;
			this.tf_playerLevel.IsUpperCase = true;
			this.mc_playerHolder.AddChild(this.tf_playerLevel);

			//Player name text
			this.tf_playerName = new TextBase();
			this.tf_playerName.Name = "tf_playerName";
			this.tf_playerName.X = 102;
			this.tf_playerName.Y = 22;
			this.tf_playerName.FontName = "Roboto";
			this.tf_playerName.FontSize = 40;
			this.tf_playerName.TextColor = 0xEAECF6;
			this.tf_playerName.Width = 450;
			this.tf_playerName.Align = TextFormatAlign.Left;
			this.tf_playerName.Filters = TextColors.LightBlueShadow;
			this.mc_playerHolder.AddChild(this.tf_playerName);

			//Battle rating
			this.mc_battleRating = new BattleRating();
			this.mc_battleRating.Name = "mc_battleRating";
			this.mc_battleRating.X = 325;
			this.mc_battleRating.Y = 3;
			this.mc_playerHolder.AddChild(this.mc_battleRating);

			//Player avatar bg
			Sprite mc_playerAvatarBg = Draw.DrawRectangle(-3, -3, 92, 92, 0x657DC1, null);
			mc_playerAvatarBg.Name = "mc_playerAvatarBg";
			this.mc_playerHolder.AddChild(mc_playerAvatarBg);

			//Avatar image
			this.mc_playerAvatar = new ImageLoaderBase(86, 86);
			this.mc_playerAvatar.Name = "mc_avatar";
			this.mc_playerAvatar.X = 0;
			this.mc_playerAvatar.Y = 0;
			this.mc_playerHolder.AddChild(this.mc_playerAvatar);

			//Title field
			this.tf_title = new TextBase();
			this.tf_title.Name = "tf_title";
			this.tf_title.X = 228;
			this.tf_title.Y = 55;
			this.tf_title.FontSize = 50;
			this.tf_title.TextColor = 0xEAECF6;
			this.tf_title.Width = 600;
			this.tf_title.Align = TextFormatAlign.Left;
			this.tf_title.Filters = TextColors.LightBlueShadowLarge;
			// Uses only the filter set here and in the Title setter, not the text field's built-in
			// shadow; RefreshDisplayType swaps the filter by type.
			this.tf_title.UseDefaultShadow = false;
			this.tf_title.IsUpperCase = true;
			this.AddChild(this.tf_title);

			//Settings button
			this.btn_settings = new SimpleButton(uiFreemiumBar.icon_settings);
			this.btn_settings.Name = "btn_settings";
			this.btn_settings.X = 32;
			this.btn_settings.Y = 4;
			this.SetButtonBounds(this.btn_settings, 100);
			this.btn_settings.SfxTouchEnd = "sfx_ui_confirm";
			// Settings and back share position 32,4. RefreshRootDisplay shows exactly one of them:
			// settings on the root menu, back elsewhere.
			this.AddChild(this.btn_settings);

			//Back button
			this.btn_back = new SimpleButton(uiFreemiumBar.icon_back);
			this.btn_back.Name = "btn_back";
			this.btn_back.X = 32;
			this.btn_back.Y = 4;
			this.btn_back.SfxTouchEnd = "sfx_ui_back";
			// The back button gets a 110 hit square, larger than the 100 used for the other
			// buttons.
			this.SetButtonBounds(this.btn_back, 110);
			this.AddChild(this.btn_back);

			//MobaWidget
			this.mc_mobaWidget = new MobaWidget();
			this.mc_mobaWidget.Name = "mc_mobaWidget";
			// Stays hidden until Show finds the lobby connecting or searching.
			this.mc_mobaWidget.Visible = false;
			this.mc_mobaWidget.X = 710;
			this.AddChild(this.mc_mobaWidget);

			//data
			this.CurrentCurrencies = new List<string>();
			this.CurrentEnergies = new List<string>();

			// Fills the player panel now, although the panel stays hidden until a player display
			// type is chosen.
			this.RefreshProfileData();

			// Exposes the two buttons to the tutorial under these names. Destroy removes the same
			// names.
			Root.GetBridge<TutorialBridge>().RegisterTarget("freemium_btn_back", this.btn_back);
			Root.GetBridge<TutorialBridge>().RegisterTarget("freemium_btn_home", this.btn_home);
		}

		protected override void Destroy()
		{
			// Unregistered before base.Destroy, while the buttons are still in place.
			Root.GetBridge<TutorialBridge>().UnregisterTarget("freemium_btn_back");
			Root.GetBridge<TutorialBridge>().UnregisterTarget("freemium_btn_home");

			base.Destroy();

			// Released after base.Destroy, so anything base.Destroy triggers can still reach the
			// bridge.
			this._playerProfileBridge = null;
		}

		protected override void RegisterEventListeners()
		{
			base.RegisterEventListeners();

			// Every subscription here has a matching removal in UnregisterEventListeners. Adding
			// one without the other leaves a handler attached to a button, the bridge or the world
			// after the bar stops listening.
			this.btn_back.TouchEnd += this.BackTouchEndHandler;
			this.btn_home.TouchEnd += this.HomeTouchEndHandler;
			this.btn_settings.TouchEnd += this.SettingsTouchEndHandler;
			this.btn_wallet.TouchEnd += this.WalletTouchEndHandler;
			this.list_currencies.ItemData += this.CurrenciesItemDataHandler;
			this.list_currencies.ItemTouchEnd += this.CurrenciesItemTouchEndHandler;
			this.mc_mobaWidget.AssetCloseButton.TouchEnd += this.MobaWidgetCloseTouchEndHandler;
			this.mc_playerAvatar.TouchEnd += this.PlayerAvatarTouchEndHandler;

			this._playerProfileBridge.CurrencyChanged += this.ProfileCurrencyChangedHandler;
			this._playerProfileBridge.EnergyChanged += this.ProfileEnergyChangedHandler;
			this._playerProfileBridge.ProfileUpdate += this.ProfileUpdateHandler;

			// Regaining app focus re-reads energy values and refill times through
			// RefreshCurrencyData.
			this.Stage.World.AppFocusGained += this.AppFocusGainedHandler;
		}

		protected override void UnregisterEventListeners()
		{
			base.UnregisterEventListeners();

			this.btn_back.TouchEnd -= this.BackTouchEndHandler;
			this.btn_home.TouchEnd -= this.HomeTouchEndHandler;
			this.btn_settings.TouchEnd -= this.SettingsTouchEndHandler;
			this.btn_wallet.TouchEnd -= this.WalletTouchEndHandler;
			this.list_currencies.ItemData -= this.CurrenciesItemDataHandler;
			this.list_currencies.ItemTouchEnd -= this.CurrenciesItemTouchEndHandler;
			this.mc_mobaWidget.AssetCloseButton.TouchEnd -= this.MobaWidgetCloseTouchEndHandler;
			this.mc_playerAvatar.TouchEnd -= this.PlayerAvatarTouchEndHandler;

			this._playerProfileBridge.CurrencyChanged -= this.ProfileCurrencyChangedHandler;
			this._playerProfileBridge.EnergyChanged -= this.ProfileEnergyChangedHandler;
			this._playerProfileBridge.ProfileUpdate -= this.ProfileUpdateHandler;

			this.Stage.World.AppFocusGained -= this.AppFocusGainedHandler;

			// Also stops the matchmaking tween, so OnMobaTimer no longer runs once the bar stops
			// listening.
			if (this.tween_timer != null)
			{
				this.tween_timer.Kill();
				this.tween_timer = null;
			}
		}

		public override void Show()
		{
			base.Show();

			// Runs after base.Show because RefreshCurrencyData returns at once while Visible is
			// false.
			RefreshCurrencyData();

			// For a full-screen focused menu, the bar's Y becomes the stage rectangle's top
			// converted into the parent's space, pinning it to the screen's top edge. Otherwise it
			// sits at the parent's origin.
			if (Root.GetFocusedMenu().IsFullScreen)
			{
				this.Y = this.Parent.GlobalToLocal(base.Stage.StageRect).Y;
			}
			else
			{
				this.Y = 0;
			}

			// Stops a tween left from an earlier Show before deciding whether to start a new one.
			if (this.tween_timer != null)
			{
				this.tween_timer.Kill();
			}

			if ((Root.GetBridge<MobaBridge>().CurrentLobbyState == Game.GameMatchmakingComponent.MultiplayerLobbyState.CONNECTING)
				|| (Root.GetBridge<MobaBridge>().CurrentLobbyState == Game.GameMatchmakingComponent.MultiplayerLobbyState.SEARCHING))
			{
				this.mc_mobaWidget.AssetEstimatedTimeTf.Text = LocalizationManager.FromStringID("menu.moba_searching");
				this.mc_mobaWidget.RepositionSearchinLabel("menu.moba_searching");
				// Elapsed time is server time minus queue start only while MobaBridge reports
				// QueueRun. In the other connecting or searching states, the widget starts at
				// zero.
				this.mc_mobaWidget.ElapsedTime = Root.GetBridge<MobaBridge>().CurrentMobaState == MobaStates.QueueRun ? Root.GetBridge<MobaBridge>().Profile.GetServerTime() - Root.GetBridge<MobaBridge>().QueuedTime : TimeSpan.FromSeconds(0);
				this.mc_mobaWidget.Show();
				// While matchmaking shows, the minimized chat is hidden and pending notifications
				// are cleared.
				Root.GetControl<MinimizedChat>().Hide();
				Root.GetBridge<NotificationBridge>().NotificationManager.ClearNotification();
				// The tween targets the bar itself only to get a callback: OnMobaTimer runs on
				// each update for a duration of 250 in the tween library's units.
				this.tween_timer = TweenLite.To(this, 250, new TweenLiteArgs(onUpdate: this.OnMobaTimer));
				// A cancelled match calls OnCancelQueueHandler, which stops the timer and hides
				// the widget.
				Root.GetBridge<MobaBridge>().OnMatchCanceled += this.OnCancelQueueHandler;
			}
			else
			{
				this.mc_mobaWidget.Hide();
			}

			// The wallet button appears only when the profile enables cheat menus.
			this.btn_wallet.Visible = Root.Profile.ShowCheatMenus;
		}

		//--Event handlers---------------------------------

		private void PlayerAvatarTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Opens the profile view for the local player, passing the profile's FedId cast to
			// string.
			this._playerProfileBridge.ShowPlayerProfile((string)this._playerProfileBridge.Profile.FedId);
		}

		private void MobaWidgetCloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Cancels matchmaking on the bridge first, then performs the same teardown as
			// OnCancelQueueHandler: kill the timer, null it and hide the widget.
			Root.GetBridge<MobaBridge>().CancelMatchmakingRequest();

			if (this.tween_timer != null)
			{
				this.tween_timer.Kill();
			}
			this.tween_timer = null;

			this.mc_mobaWidget.Hide();
		}

		private void OnCancelQueueHandler()
		{
			if (this.tween_timer != null)
			{
				this.tween_timer.Kill();
			}
			this.tween_timer = null;

			this.mc_mobaWidget.Hide();

		}

		private void OnMobaTimer(ITween tween, object param)
		{
			if ((Root.GetBridge<MobaBridge>().CurrentLobbyState == Game.GameMatchmakingComponent.MultiplayerLobbyState.CONNECTING)
			   || (Root.GetBridge<MobaBridge>().CurrentLobbyState == Game.GameMatchmakingComponent.MultiplayerLobbyState.SEARCHING))
			{
				// Skips the update while the world has no localization formatter; the tween keeps
				// running and retries on the next update.
				if (this.Root.Stage.World.LocalizationFormatter == null)
					return;

				// Recomputed from server time on every update while the lobby is connecting or
				// searching.
				this.mc_mobaWidget.ElapsedTime = Root.GetBridge<MobaBridge>().Profile.GetServerTime() - Root.GetBridge<MobaBridge>().QueuedTime;

				// Each update cuts the text at its last "." and keeps what comes before it. A text
				// "Wait..." becomes "Wait..", then "Wait.", then "Wait", and once no dot is left
				// the localized searching string is restored, so the dots cycle.
				if (this.mc_mobaWidget.AssetEstimatedTimeTf.Text.Contains("."))
				{
					this.mc_mobaWidget.AssetEstimatedTimeTf.Text = this.mc_mobaWidget.AssetEstimatedTimeTf.Text.Substring(0, this.mc_mobaWidget.AssetEstimatedTimeTf.Text.LastIndexOf('.'));
				}
				else
				{
					this.mc_mobaWidget.AssetEstimatedTimeTf.Text = LocalizationManager.FromStringID("menu.moba_searching");
				}
			}
			else
			{
				// Outside connecting or searching, only the timer is stopped. The widget stays as
				// it is until the close button, a cancelled match or the next Show.
				if (this.tween_timer != null)
				{
					this.tween_timer.Kill();
				}
				this.tween_timer = null;
			}
		}

		private void BackTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// An assigned callback replaces the default pop and is cleared together with
			// OnHomePressed after it runs.
			if (this.OnBackPressed != null)
			{
				this.OnBackPressed();
				this.OnBackPressed = null;
				this.OnHomePressed = null;
				return;
			}

			// Default back action: remove the top menu.
			this.Root.MenuStack.Pop();
		}

		private void HomeTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (this.OnHomePressed != null)
			{
				this.OnHomePressed();
				this.OnBackPressed = null;
				this.OnHomePressed = null;
				return;
			}

			// If the root menu class is anywhere in the stack, everything above it is popped.
			// Otherwise the loop pops until the top menu's type is at index 0. For a stack A, B, C
			// with C on top: C is at 2, so it is popped; B is at 1, so it is popped; A is at 0, so
			// A stays.
			if (this.Root.MenuStack.GetMenuIndexInStack(this.Root.RootClass) > -1)
			{
				this.Root.MenuStack.PopAllAbove(this.Root.RootClass);
				return;
			}
			while (this.Root.MenuStack.GetMenuIndexInStack(this.Root.MenuStack.Top.GetType()) > 0)
			{
				this.Root.MenuStack.Pop();
			}
		}

		private void SettingsTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			this.Root.MenuStack.Push(typeof(Setting));
		}

		private void WalletTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			this.Root.MenuStack.Push(typeof(Wallet));
		}

		private DisplayObject CurrenciesCreateItemHandler(int itemIndex, Object[] args)
		{
			// Each created item is named after its index, for example "item_2".
			return new FreemiumBarCurrencyButton() { Name = "item_" + itemIndex };
		}

		private void CurrenciesItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			FreemiumBarCurrencyButton item = (FreemiumBarCurrencyButton)e.DisplayItem;
			// Places items so the last one ends in slot 2: X = (3 - ItemCount + ItemIndex) * 230.
			// With 3 items, indices 0, 1, 2 get 0, 230, 460. With 2 items they get 230 and 460.
			// With 4 items index 0 lands at -230 and index 3 at 460.
			item.X = (3 - this.list_currencies.ItemCount + e.ItemIndex) * 230;
			// Each bind starts with the refill timer hidden before the new energy or currency
			// values are assigned.
			item.HideRefillTimer();

			string currency;
			int energyCount = this.CurrentEnergies != null ? this.CurrentEnergies.Count : 0;
			// Indices below the energy count are energies and carry a max amount and refill time.
			// With 2 energies, index 3 maps to CurrentCurrencies[1], which gets max 0 and a zero
			// refill time.
			if (e.ItemIndex < energyCount)
			{
				currency = this.CurrentEnergies[e.ItemIndex];
				item.MaxEnergyValue = this._playerProfileBridge.GetEnergyMaxAmount(currency);
				item.EnergyRefillTime = this._playerProfileBridge.GetEnergyRefillTime(currency);
			}
			else
			{
				currency = this.CurrentCurrencies[e.ItemIndex - energyCount];
				item.MaxEnergyValue = 0;
				item.EnergyRefillTime = Time.Zero;
			}

			item.Currency = currency;
			item.CurrencyValue = this._playerProfileBridge.GetCurrencyAmount(currency);
			item.IconPath = CurrencyData.GetCurrencyIconPath(currency);
			// Shows only indices 0 to 2, and no items at all in Champion mode. RefreshDisplayType
			// does not touch the items, so this visibility is set only when an item is bound.
			item.Visible = (e.ItemIndex < 3 && !(this.DisplayType == FreemiumDisplayType.Champion));
		}

		private void CurrenciesItemTouchEndHandler(object sender, ListViewItemEventArgs e)
		{
			// Acts only when cheat menus and the AddCurrencyOnTap tweaker are both on. It uses the
			// same index mapping as the data handler: energies get 20, the "Soft" currency 99999
			// and other currencies 9999.
			if (this.Root.Profile.ShowCheatMenus && DebugTweakers.AddCurrencyOnTap)
			{
				if (e.ItemIndex < this.CurrentEnergies.Count)
				{
					this._playerProfileBridge.DebugAddCurrency(this.CurrentEnergies[e.ItemIndex], 20);
				}
				else
				{
					this._playerProfileBridge.DebugAddCurrency(this.CurrentCurrencies[e.ItemIndex - this.CurrentEnergies.Count], this.CurrentCurrencies[e.ItemIndex - this.CurrentEnergies.Count].Equals("Soft") ? 99999 : 9999);
				}
			}
		}

		private void ProfileCurrencyChangedHandler(object sender, CurrencyChangedEventArgs args)
		{
			// Every position holding the changed currency is updated. Its item sits at data index
			// energy count plus i, so with 2 energies the currency at i = 1 is item 3.
			// CurrencyValue tweens to the bridge's new amount over 350.
			for (int i = 0; i < this.CurrentCurrencies.Count; i++)
			{
				if (this.CurrentCurrencies[i] == args.ChangedCurrency)
				{
					TweenMax.To((FreemiumBarCurrencyButton)this.list_currencies.GetItemByDataIndex(this.CurrentEnergies.Count + i), 350, new { CurrencyValue = this._playerProfileBridge.GetCurrencyAmount(this.CurrentCurrencies[i]) });
				}
			}
		}

		private void ProfileEnergyChangedHandler(object sender, EnergyChangedEventArgs args)
		{
			// Energies sit at data index i directly. Their value and refill time are set at once,
			// without a tween.
			for (int i = 0; i < this.CurrentEnergies.Count; i++)
			{
				if (this.CurrentEnergies[i] == args.ChangedEnergy)
				{
					FreemiumBarCurrencyButton item = (FreemiumBarCurrencyButton)this.list_currencies.GetItemByDataIndex(i);
					item.CurrencyValue = this._playerProfileBridge.GetCurrencyAmount(this.CurrentEnergies[i]);
					item.EnergyRefillTime = this._playerProfileBridge.GetEnergyRefillTime(this.CurrentEnergies[i]);
				}
			}
		}

		private void ProfileUpdateHandler(object sender, EventArgs args)
		{
			// A profile update reloads only the player panel; the currency row follows its own
			// change events.
			this.RefreshProfileData();
		}

		private void AppFocusGainedHandler()
		{
			this.RefreshCurrencyData();
		}

		//--Refreshers
		private void RefreshRootDisplay()
		{
			// Back and settings swap with root state, and home is not clickable on the root menu.
			// Both buttons are dimmed to 0.2 on the root menu or in MobaChampionSelection, and set
			// to 1 otherwise. RefreshDisplayType only ever dims, so this is the one place alpha
			// goes back to 1.
			this.btn_back.Visible = !this._isRootMenu;
			this.btn_settings.Visible = this._isRootMenu;
			this.btn_home.MouseEnabled = !this._isRootMenu;
			this.btn_home.Alpha = (this._isRootMenu || this.DisplayType == FreemiumDisplayType.MobaChampionSelection) ? 0.2f : 1f;
			this.btn_back.Alpha = (this._isRootMenu || this.DisplayType == FreemiumDisplayType.MobaChampionSelection) ? 0.2f : 1f;

		}

		private void RefreshDisplayType()
		{
			// Champion shows the champion panel; Player and SocialHub show the player panel;
			// Title, CollectionBook and MobaChampionSelection show the title. Only Title keeps the
			// shadow filter, and the other types get an empty filter array.
			this.mc_championHolder.Visible = this.DisplayType == FreemiumDisplayType.Champion;
			this.mc_playerHolder.Visible = this.DisplayType == FreemiumDisplayType.Player || this.DisplayType == FreemiumDisplayType.SocialHub;
			this.tf_title.Visible = this.DisplayType == FreemiumDisplayType.Title || this.DisplayType == FreemiumDisplayType.CollectionBook
				|| this.DisplayType == FreemiumDisplayType.MobaChampionSelection;
			this.tf_title.Filters = this.DisplayType == FreemiumDisplayType.Title ? TextColors.LightBlueShadowLarge : new Filter[0];

			if ((this.DisplayType == FreemiumDisplayType.Champion) || (this.DisplayType == FreemiumDisplayType.CollectionBook))
			{
				// Champion hides home and CollectionBook shows it. Both use the narrow background
				// with a 1340 by 110 hit area and the currency row at 652.
				this.btn_home.Visible = this.DisplayType == FreemiumDisplayType.CollectionBook;
				this.list_currencies.X = 652;
				this.MouseEnabled = true;
				this.MouseChildren = true;

				// The bitmap and its hit rectangle are swapped only when the image differs, so
				// repeated refreshes do not reload it.
				if (this.mc_background.Img != uiFreemiumBar.main_topBar_02)
				{
					this.mc_background.LoadBitmap(uiFreemiumBar.main_topBar_02);
					this.mc_background.HitRect = new Rectangle(0, 0, 1340, 110);
				}
			}
			else
			{
				this.btn_home.Visible = true;
				this.list_currencies.X = 1100;

				// The other types use the full background with a 2048 by 110 hit area.
				if (this.mc_background.Img != uiFreemiumBar.main_topBar)
				{
					this.mc_background.LoadBitmap(uiFreemiumBar.main_topBar);
					this.mc_background.HitRect = new Rectangle(0, 0, 2048, 110);
				}

				// MobaChampionSelection dims home and back and turns off input for the bar and all
				// its children. Every other type turns input back on.
				if (this.DisplayType == FreemiumDisplayType.MobaChampionSelection)
				{
					this.btn_home.Alpha = 0.2f;
					this.btn_back.Alpha = 0.2f;
					this.MouseEnabled = false;
					this.MouseChildren = false;
				}
				else
				{
					this.MouseEnabled = true;
					this.MouseChildren = true;
				}

			}

			// SocialHub anchors the bar to the bottom edge and every other type to the top, both
			// with offset 0.
			if (this.DisplayType == FreemiumDisplayType.SocialHub)
			{
				this.Anchor(VAnchorType.Bottom, 0);
			}
			else
			{
				this.Anchor(VAnchorType.Top, 0);
			}
		}

		private void RefreshCurrencyData()
		{
			// Returns while hidden, so changes made while hidden show up on the next Show or app
			// focus gain.
			if (!this.Visible) { return; }
			// Compares list instances, not contents. Assigning a new list rebuilds the row by
			// setting ItemCount, even with equal contents, while changing the current list in
			// place does not. Null lists count as 0 items.
			if (this.CurrentCurrencies != this.Currencies || this.CurrentEnergies != this.Energies)
			{
				this.CurrentCurrencies = this.Currencies;
				this.CurrentEnergies = this.Energies;
				this.list_currencies.ItemCount = (this.CurrentEnergies != null ? this.CurrentEnergies.Count : 0) + (this.CurrentCurrencies != null ? this.CurrentCurrencies.Count : 0);
			}
			else
			{
				// With the same lists, only energies are re-read (value and refill time); currency
				// items rely on CurrencyChanged events.
				if ((this.CurrentEnergies != null) && (this.CurrentEnergies.Count > 0))
				{
					for (int i = 0; i < this.CurrentEnergies.Count; i++)
					{
						FreemiumBarCurrencyButton item = (FreemiumBarCurrencyButton)this.list_currencies.GetItemByDataIndex(i);
						item.CurrencyValue = this._playerProfileBridge.GetCurrencyAmount(this.CurrentEnergies[i]);
						item.EnergyRefillTime = this._playerProfileBridge.GetEnergyRefillTime(this.CurrentEnergies[i]);
					}
				}
			}
		}

		public void RefreshProfileData()
		{
			// Goes through the properties, so the name setter also repositions the battle rating
			// and the level setter updates its text.
			this.PlayerName = this._playerProfileBridge.GetPlayerName();
			this.PlayerLevel = this._playerProfileBridge.GetPlayerLevel();
			this.PlayerLevelPercent = this._playerProfileBridge.GetPlayerLevelPercent();
			this.PlayerAvatar = this._playerProfileBridge.GetPlayerAvatar();
			this.PlayerBattleRate = this._playerProfileBridge.GetPlayerBattleRate();
		}

		private void SetButtonBounds(ButtonBase button, float size)
		{
			// Centers a square hit area on the button. A button 120 wide with size 100 gets X
			// offset (120 - 100) * 0.5 = 10, covering 10 to 110. A button 80 wide gets -10, so the
			// hit area reaches past its edges.
			button.HitRect = new Rectangle((button.Width - size) * 0.5f, (button.Height - size) * 0.5f, size, size);
		}

		//--Public methods---------------------------------

		public void OnBackKeyPress()
		{
			// Acts only while back is visible, which RefreshRootDisplay ties to a non-root menu,
			// and then behaves like a back tap.
			if (this.btn_back.Visible)
			{
				this.BackTouchEndHandler(null, null);
			}
		}

		/// <summary>
		/// Level 0 handles this class's tokens, and any higher level goes to the base class with
		/// level minus 1. Tokens 1 to 28 write fields directly; tokens 29 to 44 go through the
		/// properties and run their side effects. For example, 31 refreshes the layout while 5 does
		/// not. Unknown tokens throw FastAccessException.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level == 0)
			{
				switch (token)
				{
					case 1: this.OnHomePressed = (Action)value; break;
					case 2: this.OnBackPressed = (Action)value; break;
					case 3: this._playerProfileBridge = (PlayerProfileBridge)value; break;
					case 4: this._isRootMenu = (Boolean)value; break;
					case 5: this._displayType = (FreemiumDisplayType)value; break;
					case 6: this._playerLevel = (Int32)value; break;
					case 7: this._championLevel = (Int32)value; break;
					case 8: this.CurrentCurrencies = (List<String>)value; break;
					case 9: this.CurrentEnergies = (List<String>)value; break;
					case 10: this.mc_background = (BitmapBase)value; break;
					case 11: this.btn_back = (SimpleButton)value; break;
					case 12: this.btn_settings = (SimpleButton)value; break;
					case 13: this.tf_title = (TextBase)value; break;
					case 14: this.mc_playerHolder = (Sprite)value; break;
					case 15: this.mc_playerAvatar = (ImageLoaderBase)value; break;
					case 16: this.tf_playerName = (TextBase)value; break;
					case 17: this.tf_playerLevel = (TextBase)value; break;
					case 18: this.cmp_playerLevel = (ProgressBar)value; break;
					case 19: this.mc_battleRating = (BattleRating)value; break;
					case 20: this.mc_championHolder = (Sprite)value; break;
					case 21: this.tf_championName = (TextBase)value; break;
					case 22: this.tf_championLevel = (TextBase)value; break;
					case 23: this.list_championTier = (LinearStarComponent)value; break;
					case 24: this.list_currencies = (ListBase)value; break;
					case 25: this.mc_mobaWidget = (MobaWidget)value; break;
					case 26: this.tween_timer = (ITween)value; break;
					case 27: this.btn_wallet = (SimpleButton)value; break;
					case 28: this.btn_home = (SimpleButton)value; break;
					case 29: this.Title = (String)value; break;
					case 30: this.IsRootMenu = (Boolean)value; break;
					case 31: this.DisplayType = (FreemiumDisplayType)value; break;
					case 32: this.PlayerName = (String)value; break;
					case 33: this.PlayerBattleRate = (Int32)value; break;
					case 34: this.PlayerAvatar = (String)value; break;
					case 35: this.PlayerLevel = (Int32)value; break;
					case 36: this.PlayerLevelPercent = (Single)value; break;
					case 37: this.ChampionNameStrId = (String)value; break;
					case 38: this.ChampionLevel = (Int32)value; break;
					case 39: this.ChampionStar = (Int32)value; break;
					case 40: this.ChampionStarType = (StarType)value; break;
					case 41: this.Currencies = (List<String>)value; break;
					case 42: this.Energies = (List<String>)value; break;
					case 43: this.AssetHomeBtn = (SimpleButton)value; break;
					case 44: this.AssetBackBtn = (SimpleButton)value; break;
					default: throw new FastAccessException(token);
				}
			}
			else
			{
				base.SetFastValue(token, level - 1, value);
			}
		}

		/// <summary>
		/// Mirrors SetFastValue: tokens 1 to 44 must mean the same member here, in SetFastValue and
		/// in __FastAccessMap, or reads and writes reach different members.
		/// </summary>
		object IFastAccess.GetFastValue(int token, int level)
		{
			object result;
			if (level == 0)
			{
				switch (token)
				{
					case 1: result = this.OnHomePressed; break;
					case 2: result = this.OnBackPressed; break;
					case 3: result = this._playerProfileBridge; break;
					case 4: result = this._isRootMenu; break;
					case 5: result = this._displayType; break;
					case 6: result = this._playerLevel; break;
					case 7: result = this._championLevel; break;
					case 8: result = this.CurrentCurrencies; break;
					case 9: result = this.CurrentEnergies; break;
					case 10: result = this.mc_background; break;
					case 11: result = this.btn_back; break;
					case 12: result = this.btn_settings; break;
					case 13: result = this.tf_title; break;
					case 14: result = this.mc_playerHolder; break;
					case 15: result = this.mc_playerAvatar; break;
					case 16: result = this.tf_playerName; break;
					case 17: result = this.tf_playerLevel; break;
					case 18: result = this.cmp_playerLevel; break;
					case 19: result = this.mc_battleRating; break;
					case 20: result = this.mc_championHolder; break;
					case 21: result = this.tf_championName; break;
					case 22: result = this.tf_championLevel; break;
					case 23: result = this.list_championTier; break;
					case 24: result = this.list_currencies; break;
					case 25: result = this.mc_mobaWidget; break;
					case 26: result = this.tween_timer; break;
					case 27: result = this.btn_wallet; break;
					case 28: result = this.btn_home; break;
					case 29: result = this.Title; break;
					case 30: result = this.IsRootMenu; break;
					case 31: result = this.DisplayType; break;
					case 32: result = this.PlayerName; break;
					case 33: result = this.PlayerBattleRate; break;
					case 34: result = this.PlayerAvatar; break;
					case 35: result = this.PlayerLevel; break;
					case 36: result = this.PlayerLevelPercent; break;
					case 37: result = this.ChampionNameStrId; break;
					case 38: result = this.ChampionLevel; break;
					case 39: result = this.ChampionStar; break;
					case 40: result = this.ChampionStarType; break;
					case 41: result = this.Currencies; break;
					case 42: result = this.Energies; break;
					case 43: result = this.AssetHomeBtn; break;
					case 44: result = this.AssetBackBtn; break;
					default: throw new FastAccessException(token);
				}
			}
			else
			{
				result = base.GetFastValue(token, level - 1);
			}
			return result;
		}

		/// <summary>
		/// Built lazily by the first GetFastToken call and shared by all instances.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap = null;

		/// <summary>
		/// Synchronized on a static method locks on the type, so concurrent first calls build the
		/// map only once.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected new static int GetFastToken(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new Dictionary<Ixtarex.Aspects.FastTokenKey, int>(44)
				{
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "OnHomePressed"), 1},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "OnBackPressed"), 2},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "_playerProfileBridge"), 3},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "_isRootMenu"), 4},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "_displayType"), 5},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "_playerLevel"), 6},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "_championLevel"), 7},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "CurrentCurrencies"), 8},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "CurrentEnergies"), 9},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "mc_background"), 10},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "btn_back"), 11},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "btn_settings"), 12},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "tf_title"), 13},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "mc_playerHolder"), 14},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "mc_playerAvatar"), 15},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "tf_playerName"), 16},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "tf_playerLevel"), 17},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "cmp_playerLevel"), 18},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "mc_battleRating"), 19},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "mc_championHolder"), 20},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "tf_championName"), 21},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "tf_championLevel"), 22},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "list_championTier"), 23},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "list_currencies"), 24},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "mc_mobaWidget"), 25},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "tween_timer"), 26},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "btn_wallet"), 27},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "btn_home"), 28},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "Title"), 29},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "IsRootMenu"), 30},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "DisplayType"), 31},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "PlayerName"), 32},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "PlayerBattleRate"), 33},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "PlayerAvatar"), 34},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "PlayerLevel"), 35},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "PlayerLevelPercent"), 36},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "ChampionNameStrId"), 37},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "ChampionLevel"), 38},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "ChampionStar"), 39},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "ChampionStarType"), 40},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "Currencies"), 41},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "Energies"), 42},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "AssetHomeBtn"), 43},
					{new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.FreemiumBar", "AssetBackBtn"), 44}
				};
			}
			int result;
			// Keys not declared here are passed to ContainerBase with level plus 1. Keys found
			// here get the level in bits 24 and up: token 5 at level 0 stays 5, while at level 2
			// it becomes 5 | 2 << 24 = 33554437.
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out result))
			{
				result = UserInterface.Components.ContainerBase.GetFastToken(fastTokenKey, level + 1);
			}
			else
			{
				result = (result | level << 24);
			}
			return result;
		}
	}
}
