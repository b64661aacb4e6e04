/*
 * Drives the post-battle victory screen. It builds its display tree once, then on first focus runs
 * a timed sequence that animates the title, the team's experience bars and the earned rewards
 * before revealing the navigation buttons. Rewards and XP come from the mission and inventory
 * bridges, and RefreshData splits them into basic currencies, per-champion XP and other rewards.
 * When the XP tweens finish, or a fixed timer fires if no bar needs to fill, the next step is
 * chosen: a Rewards menu, the player level-up popup, an arena score panel or an ad-based reward
 * doubling offer. Each step leads back here until PlayButtonsAnimation runs once, and button
 * handlers leave through the gameplay bridge or the menu stack depending on the root environment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using static Ixtarex.Engine.UI.Controls.ListView;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.OnlinePlatform;
using Game;
using UserInterface.Assets;
using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Bridges.Challenge;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.LiveOps;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.MOBA;
using UserInterface.Bridges.NotificationBridge;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.Tracking;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Components.Interfaces;
using UserInterface.Config;
using UserInterface.Controls.Background;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.LevelUp;
using UserInterface.Controls.Rewards;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.ActionResult.Controls;
using UserInterface.Menus.Arena;
using UserInterface.Menus.BossDungeon;
using UserInterface.Menus.MockActionPhase;
using UserInterface.Menus.SOLO;
using UserInterface.Menus.SOLO.Adventure;
using UserInterface.Menus.TeamSelection;
using UserInterface.Menus.Tower;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface.Menus.ActionResult
{
	/// <summary>
	/// Full-screen result menu that also implements IVFXPlayable, so VFX instances it spawns are
	/// tracked in list_vfxInstances and handed back to the root VFX manager in ReleaseVFX when the
	/// menu is popped.
	/// </summary>
	public class Victory : MenuBase, IVFXPlayable
	{
		private PlayerProfileBridge _playerProfileBridge;

		private InventoryBridge _inventoryBridge;

		private GameplayBridge _gameplayBridge;

		private MissionBridge _missionBridge;

		/// <summary>
		/// Arguments passed by the HUD when this menu is pushed; they are kept only when the push
		/// parameter has this type, and RefreshData reads CompletedRounds from them for Raid
		/// levels, tolerating null.
		/// </summary>
		private HudComponent.ResultScreenEventArgs _resultScreenArgs;

		/// <summary>
		/// Number of XP bar tweens still running. PlayExpAnimation increments it and
		/// ExpAnimationCompleHandler decrements it, and the flow continues only when it returns to
		/// zero, so a level-up chain counts as one more tween per level gained.
		/// </summary>
		private int animationCnt;

		/// <summary>
		/// Milliseconds a bar takes to fill from empty to full. It is reset to 2000 on first focus,
		/// halved by each skip tap with a floor of 300, and scaled by the fraction of the bar to
		/// fill in PlayExpAnimation.
		/// </summary>
		private float animationSpeed;

		/// <summary>
		/// Every XP tween started by PlayExpAnimation, so a skip tap can shorten those still
		/// running; recreated on first focus.
		/// </summary>
		private List<TweenMax> list_tween;

		/// <summary>
		/// Keeps the looped XP sound from being started once per champion; cleared when the last XP
		/// tween completes and the loop is stopped.
		/// </summary>
		private bool isExpSFXPlaying;

		/// <summary>
		/// One-shot guard so PlayButtonsAnimation lays out and fades in the buttons only once, even
		/// though several paths can lead to it.
		/// </summary>
		private bool showButtonAnimation = true;

		/// <summary>
		/// Full-screen tap target shown only while XP bars are animating; tapping it speeds the
		/// animations up through BlockerTouchEndHandler.
		/// </summary>
		private Sprite mc_skipExp;

		/// <summary>
		/// Topmost, almost transparent full-screen sprite that covers the menu during the intro
		/// sequence; RemoveBlocker hides it on a timer or when the buttons appear.
		/// </summary>
		private Sprite mc_inputBlocker;

		private FreemiumBarCurrencyButton btn_energy;

		private Sprite mc_titleHolder;

		private TextBase tf_victory;

		private TextBase tf_victoryDeco;

		private TextBase tf_missionName;

		private Sprite mc_decotitleHolder;

		private TextBase tf_decoVictory;

		private TextBase tf_decoMissionName;

		private Sprite mc_rewardHolder;

		private ListBase list_rewards;

		private ListBase list_champions;

		private Sprite mc_buttonHolder;

		private RedDotButton btn_mainMenu;

		private RedDotButton btn_mode;

		private PurchaseButton btn_next;

		private PurchaseButton btn_replay;

		private LevelUpPopUp mc_levelUpPopUp;

		private ImageLoaderBase _xpBoosterIcon;

		private TextBase tf_xpBoosterAmount;

		private ImageLoaderBase _goldBoosterIcon;

		private TextBase tf_goldBoosterAmount;

		private SimpleButton btn_report;

		private ArenaScore mc_arenaScore;

		private TextBase tf_continue;

		private WorldDisplay mc_vfxHolder;

		/// <summary>
		/// VFX instances created by PlayVFX; their count also numbers their names, and ReleaseVFX
		/// empties the list.
		/// </summary>
		private List<global::Ixtarex.Engine.UI.VFX.VFX> list_vfxInstances;

		/// <summary>
		/// Player's current team as returned by the profile bridge on first focus. Entries may be
		/// null for empty slots, and its Count divides the XP reward in RefreshData.
		/// </summary>
		public List<ChampionVO> TeamLoadout { get; private set; }

		/// <summary>
		/// Hard, Soft and Energy rewards shown in list_rewards, one entry per Id with amounts
		/// summed. The row index in the list handlers indexes this list, so it must match
		/// list_rewards.ItemCount.
		/// </summary>
		public List<LevelRewardData> BasicRewards { get; set; }

		/// <summary>
		/// Mission rewards that are neither basic currencies nor the champion XP entry; if any
		/// remain after the XP animation, they are shown through the Rewards menu.
		/// </summary>
		public List<LevelRewardData> MiscRewards { get; set; }

		/// <summary>
		/// The "Exp" entry of the HeroExpReward rewards, or null when there is none; RefreshData
		/// derives AwardedXP from it.
		/// </summary>
		public LevelRewardData ChampionXP { get; set; }

		public VFXManager VfxManager
		{
			get
			{
				// Returns null while the menu has no Root.
				return base.Root?.VfxManager;
			}
			set
			{
			}
		}

		/// <summary>
		/// XP each champion receives: the Exp reward amount divided by the team size and rounded,
		/// for example 1000 over 3 slots gives 333.
		/// </summary>
		public int AwardedXP { get; set; }

		/// <summary>
		/// Ad multiplier applied to every basic reward row once the player has doubled rewards;
		/// null means rows show their plain amounts.
		/// </summary>
		public float? IncentivizedMultiplier { get; set; }

		public string MissionName
		{
			get
			{
				return tf_missionName.Text;
			}
			set
			{
				tf_missionName.Text = value;
			}
		}

		/// <summary>
		/// Set false on first focus and true when any touch begins on the stage while listeners are
		/// registered. Button handlers return early while it is false, so a touch-end whose touch
		/// began before this menu gained focus is ignored.
		/// </summary>
		public bool TouchBeginInMenu { get; set; }

		/// <summary>
		/// Level captured in OnPush and restored into the gameplay bridge on first focus, because
		/// NextTouchEndHandler moves the bridge to another level.
		/// </summary>
		public LevelDescriptor CurrentLevel { get; set; }

		/// <summary>
		/// Ready state of the end-of-mission double reward ad, filled asynchronously by
		/// GetAdStateCallback; only READY lets ShowIncentivizedRewards offer the doubling.
		/// </summary>
		public global::Game.GameAdsComponent.AdState DoubleRewardAdState { get; set; }

		/// <summary>
		/// Set from the incentive popup's callback; when true on returning from that popup the
		/// basic reward rows are redrawn with the ad multiplier.
		/// </summary>
		public bool HasDoubledReward { get; private set; }

		public Victory()
		{
			base.Name = "menu_victory";
			base.Mockup = "dh6_victory.png";
			base.ShowFreemiumBar = false;
			base.IsFullScreen = true;
			base.BackgroundType = BackgroundType.Default;
			base.ViewId = "menu_victory";
		}

		/// <summary>
		/// Builds the whole display tree once. Children are added in stacking order: the deco title
		/// holder goes before the title holder so the main title draws over its copy, and the input
		/// blocker is added last so it covers everything else.
		/// </summary>
		protected override void Init()
		{
			base.Init();

			mc_titleHolder = new Sprite();
			mc_titleHolder.Name = "mc_titleHolder";
			mc_titleHolder.MouseEnabled = false;
			mc_titleHolder.MouseChildren = false;
			mc_titleHolder.X = Global.Master.Center.X;
			mc_titleHolder.Y = 250f;
			mc_titleHolder.Visible = false;
			tf_missionName = new TextBase();
			tf_missionName.Name = "tf_missionName";
			tf_missionName.X = -512f;
			tf_missionName.Y = 104f;
			tf_missionName.FontName = "Roboto-Bold";
			tf_missionName.FontSize = 36;
			tf_missionName.TextColor = 13686517u;
			tf_missionName.Width = 1024f;
			tf_missionName.IsUpperCase = true;
			mc_titleHolder.AddChild(tf_missionName);
			tf_victoryDeco = new TextBase();
			tf_victoryDeco.Name = "tf_victoryDeco";
			tf_victoryDeco.X = -512f;
			tf_victoryDeco.Y = -6f;
			tf_victoryDeco.FontName = "BebasNeue";
			tf_victoryDeco.FontSize = 200;
			tf_victoryDeco.TextColor = 15396086u;
			tf_victoryDeco.Width = 1024f;
			tf_victoryDeco.StringID = "menu.endscenario_victory";
			// Faint glow copy of the title text that starts transparent; PlayTitleAnimation pulses
			// it behind the main title.
			tf_victoryDeco.Filters = new Filter[1]
			{
				new GlowFilter(Color32.FromARGB(3431153857u), 64f, 32f)
			};
			tf_victoryDeco.Alpha = 0f;
			mc_titleHolder.AddChild(tf_victoryDeco);
			tf_victory = new TextBase();
			tf_victory.Name = "tf_victory";
			tf_victory.X = -512f;
			tf_victory.Y = -6f;
			tf_victory.FontName = "BebasNeue";
			tf_victory.FontSize = 200;
			tf_victory.TextColor = 15396086u;
			tf_victory.Width = 1024f;
			tf_victory.Filters = new Filter[1]
			{
				new GlowFilter(Color32.FromARGB(3145941185u), 48f, 24f)
			};
			tf_victory.StringID = "menu.endscenario_victory";
			mc_titleHolder.AddChild(tf_victory);
			// Second title holder with the same texts, used only for the expanding and fading
			// effect in PlayTitleAnimation.
			mc_decotitleHolder = new Sprite();
			mc_decotitleHolder.Name = "mc_decotitleHolder";
			mc_decotitleHolder.MouseEnabled = false;
			mc_decotitleHolder.MouseChildren = false;
			mc_decotitleHolder.X = Global.Master.Center.X;
			mc_decotitleHolder.Y = 250f;
			mc_decotitleHolder.Visible = false;
			tf_decoMissionName = new TextBase();
			tf_decoMissionName.Name = "tf_decoMissionName";
			tf_decoMissionName.X = -512f;
			tf_decoMissionName.Y = 104f;
			tf_decoMissionName.FontName = "Roboto-Bold";
			tf_decoMissionName.FontSize = 36;
			tf_decoMissionName.TextColor = 13686517u;
			tf_decoMissionName.Width = 1024f;
			tf_decoMissionName.IsUpperCase = true;
			mc_decotitleHolder.AddChild(tf_decoMissionName);
			tf_decoVictory = new TextBase();
			tf_decoVictory.Name = "tf_decoVictory";
			tf_decoVictory.X = -512f;
			tf_decoVictory.Y = -6f;
			tf_decoVictory.FontName = "BebasNeue";
			tf_decoVictory.FontSize = 200;
			tf_decoVictory.TextColor = 15396086u;
			tf_decoVictory.Width = 1024f;
			tf_decoVictory.Filters = new Filter[1]
			{
				new GlowFilter(Color32.FromARGB(3145941185u), 48f, 24f)
			};
			tf_decoVictory.StringID = "menu.endscenario_victory";
			mc_decotitleHolder.AddChild(tf_decoVictory);
			mc_buttonHolder = new Sprite();
			mc_buttonHolder.Name = "mc_buttonHolder";
			mc_buttonHolder.Visible = false;
			AddChild(mc_buttonHolder);
			btn_next = new PurchaseButton(commonButton.btn_large_orange, 90f, 90f, 0f, 20f, 0f, 60f, 20f, 0f, 60f, isCentered: true, 0.74f);
			btn_next.Name = "btn_next";
			btn_next.X = 1531f;
			btn_next.Y = 978f;
			btn_next.LabelID = "menu.endscenario_next";
			btn_next.CurrencyId = "Energy";
			btn_next.Visible = false;
			btn_next.SfxTouchEnd = "sfx_ui_confirm";
			mc_buttonHolder.AddChild(btn_next);
			btn_replay = new PurchaseButton(commonButton.btn_large_orange, 90f, 90f, 0f, 20f, 0f, 60f, 20f, 0f, 60f, isCentered: true, 0.74f);
			btn_replay.Name = "btn_replay";
			btn_replay.X = 1024f;
			btn_replay.Y = 978f;
			btn_replay.LabelID = "menu.endscenario_replay";
			btn_replay.CurrencyId = "Energy";
			btn_replay.Visible = false;
			btn_replay.SfxTouchEnd = "sfx_ui_confirm";
			mc_buttonHolder.AddChild(btn_replay);
			btn_mode = new RedDotButton(commonButton.btn_large);
			btn_mode.Name = "btn_adventure";
			btn_mode.X = 403f;
			btn_mode.Y = 1010f;
			// The mode and main menu buttons start at 0.75 scale in the bottom-left row;
			// PlayButtonsAnimation moves and enlarges the mode button for some level types.
			btn_mode.ScaleX = (btn_mode.ScaleY = 0.75f);
			btn_mode.LabelID = "menu.endscenario_adventure";
			btn_mode.Textfield.FontSize = 50;
			btn_mode.Textfield.Filters = TextColors.BasicShadow;
			btn_mode.Visible = false;
			btn_mode.SfxTouchEnd = "sfx_ui_confirm";
			btn_mode.AssetRedDot.X = 365f;
			btn_mode.AssetRedDot.Y = 8f;
			mc_buttonHolder.AddChild(btn_mode);
			btn_mainMenu = new RedDotButton(commonButton.btn_large);
			btn_mainMenu.Name = "btn_mainMenu";
			btn_mainMenu.X = 88f;
			btn_mainMenu.Y = 1010f;
			btn_mainMenu.ScaleX = (btn_mainMenu.ScaleY = 0.75f);
			btn_mainMenu.LabelID = "menu.endscenario_mainmenu";
			btn_mainMenu.Textfield.FontSize = 50;
			btn_mainMenu.Textfield.Filters = TextColors.BasicShadow;
			btn_mainMenu.Visible = false;
			btn_mainMenu.SfxTouchEnd = "sfx_ui_confirm";
			btn_mainMenu.AssetRedDot.X = 365f;
			btn_mainMenu.AssetRedDot.Y = 8f;
			mc_buttonHolder.AddChild(btn_mainMenu);
			mc_rewardHolder = new Sprite();
			mc_rewardHolder.Name = "mc_rewardHolder";
			AddChild(mc_rewardHolder);
			// Reward rows are VictoryRewardItem instances placed in a two-row grid by
			// CreateListRewardsItemHandler.
			list_rewards = new ListBase(typeof(VictoryRewardItem));
			list_rewards.Name = "list_rewards";
			list_rewards.X = 1407f;
			list_rewards.Y = 456f;
			list_rewards.Visible = false;
			list_rewards.CreateItemFunction = CreateListRewardsItemHandler;
			mc_rewardHolder.AddChild(list_rewards);
			BitmapBase bitmapBase = new BitmapBase(menuVictory.victory_bg_02);
			bitmapBase.Name = "mc_rewardBackground";
			bitmapBase.X = -60f;
			bitmapBase.Y = -84f;
			// The background bitmap is inserted at index 0 of the list so the reward items draw on
			// top of it.
			list_rewards.AddChildAt(bitmapBase, 0);
			list_champions = new ListBase();
			list_champions.Name = "list_champions";
			list_champions.X = 438f;
			list_champions.Y = 509f;
			list_champions.CreateItemFunction = ChampionsItemCreationHandler;
			list_champions.Visible = false;
			mc_rewardHolder.AddChild(list_champions);
			BitmapBase bitmapBase2 = new BitmapBase(menuVictory.victory_bg_02);
			bitmapBase2.Name = "mc_championBackground";
			bitmapBase2.X = -147f;
			bitmapBase2.Y = -134f;
			list_champions.AddChildAt(bitmapBase2, 0);
			btn_energy = new FreemiumBarCurrencyButton();
			btn_energy.Name = "btn_energy";
			btn_energy.Visible = false;
			btn_energy.Currency = Energy.Type.Energy.ToString();
			btn_energy.IconPath = CurrencyData.GetCurrencyIconPath(Energy.Type.Energy.ToString());
			btn_energy.X = 1694f;
			btn_energy.Y = 62f;
			AddChild(btn_energy);
			// Skip area stretched to full screen on first focus; hidden until an XP animation
			// starts.
			mc_skipExp = Draw.DrawRectangleWithOutline(Global.Master, 0u, 0u, 1f, fill: true, null);
			mc_skipExp.Name = "mc_skipExp";
			AddChild(mc_skipExp);
			_xpBoosterIcon = new ImageLoaderBase(250f, 250f);
			_xpBoosterIcon.Name = "xpBoosterIcon";
			_xpBoosterIcon.ImagePath = "shop/icon_doubleXP.png";
			_xpBoosterIcon.Visible = false;
			AddChild(_xpBoosterIcon);
			_goldBoosterIcon = new ImageLoaderBase(250f, 250f);
			_goldBoosterIcon.Name = "goldBoosterIcon";
			_goldBoosterIcon.ImagePath = "shop/icon_doubleGold.png";
			_goldBoosterIcon.X = 210f;
			_goldBoosterIcon.Visible = false;
			AddChild(_goldBoosterIcon);
			tf_xpBoosterAmount = new TextBase();
			tf_xpBoosterAmount.Name = "tf_xpBoosterAmount";
			tf_xpBoosterAmount.X = 0f;
			tf_xpBoosterAmount.Y = 250f;
			tf_xpBoosterAmount.FontName = "BebasNeue";
			tf_xpBoosterAmount.FontSize = 60;
			tf_xpBoosterAmount.Align = TextFormatAlign.Right;
			tf_xpBoosterAmount.TextColor = 15653619u;
			tf_xpBoosterAmount.Width = 250f;
			tf_xpBoosterAmount.Text = "x2";
			tf_xpBoosterAmount.Visible = false;
			AddChild(tf_xpBoosterAmount);
			tf_goldBoosterAmount = new TextBase();
			tf_goldBoosterAmount.Name = "tf_goldBoosterAmount";
			tf_goldBoosterAmount.X = 210f;
			tf_goldBoosterAmount.Y = 250f;
			tf_goldBoosterAmount.FontName = "BebasNeue";
			tf_goldBoosterAmount.FontSize = 60;
			tf_goldBoosterAmount.Align = TextFormatAlign.Right;
			tf_goldBoosterAmount.TextColor = 16767931u;
			tf_goldBoosterAmount.Width = 250f;
			tf_goldBoosterAmount.Text = "x2";
			tf_goldBoosterAmount.Visible = false;
			AddChild(tf_goldBoosterAmount);
			btn_report = new SimpleButton(menuBattleReport.battleReport_btn, true);
			btn_report.Name = "btn_report";
			btn_report.X = 1960f;
			btn_report.Y = 85f;
			btn_report.Visible = false;
			AddChild(btn_report);
			_playerProfileBridge = base.Root.GetBridge<PlayerProfileBridge>();
			_inventoryBridge = base.Root.GetBridge<InventoryBridge>();
			_gameplayBridge = base.Root.GetBridge<GameplayBridge>();
			_missionBridge = base.Root.GetBridge<MissionBridge>();
			// A booster amount is a percentage added to 100, so 100 shows as x2 and 50 as x1.5;
			// the "x" is rendered at a smaller font size through inline markup.
			if (_playerProfileBridge.GetBoostAmount(Currency.Type.XPMultiplierHard.ToString()) > 0)
			{
				tf_xpBoosterAmount.Visible = true;
				_xpBoosterIcon.Visible = true;
				float xpMultiplier = (float)(_playerProfileBridge.GetBoostAmount(Currency.Type.XPMultiplierHard.ToString()) + 100) / 100f;
				tf_xpBoosterAmount.Text = "<font size='40'>x</font>" + xpMultiplier;
			}
			if (_playerProfileBridge.GetBoostAmount(Currency.Type.Soft.ToString()) > 0)
			{
				tf_goldBoosterAmount.Visible = true;
				_goldBoosterIcon.Visible = true;
				float goldMultiplier = (float)(_playerProfileBridge.GetBoostAmount(Currency.Type.Soft.ToString()) + 100) / 100f;
				tf_goldBoosterAmount.Text = "<font size='40'>x</font>" + goldMultiplier;
				// With no XP booster shown, the gold booster takes the slot at X 0 instead of
				// sitting beside it.
				if (!_xpBoosterIcon.Visible)
				{
					_goldBoosterIcon.X = 0f;
					tf_goldBoosterAmount.X = 0f;
				}
			}
			ChallengeBridge bridge = base.Root.GetBridge<ChallengeBridge>();
			// Quest and challenge raw data are parsed here only when the challenge bridge is
			// already initialised; PlayButtonsAnimation later checks both for unclaimed items to
			// light the main menu red dot.
			if (bridge.IsInit)
			{
				base.Root.GetBridge<QuestBridge>().ParseRawData();
				bridge.ParseRawData();
			}
			tf_continue = new TextBase();
			tf_continue.Name = "tf_continue";
			tf_continue.FontSize = 50;
			tf_continue.Width = 800f;
			tf_continue.X = Global.Master.Center.X - 400f;
			tf_continue.Y = 900f;
			tf_continue.StringID = "menu.moba_tap_to_continue";
			tf_continue.Alpha = 0f;
			AddChild(tf_continue);
			mc_vfxHolder = new global::Ixtarex.Engine.UI.Flash.Media.WorldDisplay();
			mc_vfxHolder.Name = "mc_vfxHolder";
			AddChild(mc_vfxHolder);
			list_vfxInstances = new List<global::Ixtarex.Engine.UI.VFX.VFX>();
			AddChild(mc_decotitleHolder);
			AddChild(mc_titleHolder);
			mc_inputBlocker = Draw.DrawRectangle(Global.Master, 0u, null);
			mc_inputBlocker.Name = "mc_inputBlocker";
			// Kept at a tiny nonzero alpha instead of being hidden; RemoveBlocker turns it off by
			// setting Visible.
			mc_inputBlocker.Alpha = 0.001f;
			AddChild(mc_inputBlocker);
			RegisterTutorialTarget("victory_btn_mainmenu", btn_mainMenu);
			RegisterTutorialTarget("victory_btn_report", btn_report);
		}

		/// <summary>
		/// Drops the bridge references and the XP reward taken during Init and RefreshData.
		/// </summary>
		protected override void Destroy()
		{
			base.Destroy();
			_playerProfileBridge = null;
			_inventoryBridge = null;
			_gameplayBridge = null;
			_missionBridge = null;
			ChampionXP = null;
		}

		/// <summary>
		/// Listeners are attached only while the menu has focus, and UnregisterFocusedListeners
		/// removes exactly the same set, so the two lists must be edited together.
		/// </summary>
		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			list_rewards.ItemData += RewardsItemDataHandler;
			list_rewards.ItemTap += RewardsItemTapHandler;
			list_champions.ItemData += ChampionsItemDataHandler;
			btn_energy.TouchEnd += EnergyTouchEndHandler;
			btn_replay.TouchEnd += ReplayTouchEndHandler;
			btn_next.TouchEnd += NextTouchEndHandler;
			btn_mode.TouchEnd += AdventureTouchEndHandler;
			btn_mainMenu.TouchEnd += MainMenuTouchEndHandler;
			mc_skipExp.TouchTap += BlockerTouchEndHandler;
			_playerProfileBridge.EnergyChanged += ProfileEnergyChangedHandler;
			// Stage-level capture of any touch begin; this is what arms TouchBeginInMenu for the
			// button handlers.
			base.Stage.CaptureTouchBegin += StageCaptureTouchBeginHandler;
			btn_report.TouchEnd += ReportTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			list_rewards.ItemData -= RewardsItemDataHandler;
			list_rewards.ItemTap -= RewardsItemTapHandler;
			list_champions.ItemData -= ChampionsItemDataHandler;
			btn_energy.TouchEnd -= EnergyTouchEndHandler;
			btn_replay.TouchEnd -= ReplayTouchEndHandler;
			btn_next.TouchEnd -= NextTouchEndHandler;
			btn_mode.TouchEnd -= AdventureTouchEndHandler;
			btn_mainMenu.TouchEnd -= MainMenuTouchEndHandler;
			mc_skipExp.TouchTap -= BlockerTouchEndHandler;
			_playerProfileBridge.EnergyChanged -= ProfileEnergyChangedHandler;
			base.Stage.CaptureTouchBegin -= StageCaptureTouchBeginHandler;
			btn_report.TouchEnd -= ReportTouchEndHandler;
		}

		/// <summary>
		/// Runs once per push, before focus. It records the result arguments, fixes the level whose
		/// result is shown and starts the asynchronous ad state request that
		/// ShowIncentivizedRewards later depends on.
		/// </summary>
		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			base.Root.GetBridge<SoundBridge>().PlayMusic("m_ui_victory");
			if (base.Root.Environment == RootManager.EnvironmentTypes.Action)
			{
				// In the battle environment this menu becomes the root class, so
				// MainMenuTouchEndHandler outside that environment would pop back to or push
				// whatever RootClass is set to.
				base.Root.RootClass = GetType();
			}
			if (e.Param != null && e.Param is HudComponent.ResultScreenEventArgs)
			{
				_resultScreenArgs = (e.Param as HudComponent.ResultScreenEventArgs);
			}
			CurrentLevel = GameplayBridge.GetCurrentLevelDecriptor();
			// The request is tied to the menu's task token, so its callback can arrive any time
			// before the offer is needed, or not at all; DoubleRewardAdState then keeps its
			// earlier value.
			base.Root.GetBridge<LiveOpsBridge>().GetAdState("pointcut_endmission_double_reward", GetAdStateCallback, taskTokenSource.Token);
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			// First focus after a push runs the timed intro; later focuses, after a pushed Rewards
			// or incentive menu is removed, take the shorter path below instead.
			if (!IsDataUpToDate)
			{
				_gameplayBridge.SetCurrentLevel(CurrentLevel);
				TouchBeginInMenu = false;
				animationSpeed = 2000f;
				animationCnt = 0;
				list_tween = new List<TweenMax>();
				TeamLoadout = _playerProfileBridge.GetTeamLoadoutVO(_playerProfileBridge.GetLoadoutName(), false);
				// The skip area and input blocker are resized to the stage here, not in Init, so
				// they match the current stage size.
				PositionUtilities.SetFullScreen(mc_skipExp, base.Stage);
				PositionUtilities.SetFullScreen(mc_inputBlocker, base.Stage);
				mc_skipExp.Visible = false;
				PlayVFX("Templates/vfx/menus/victory/vfx_menus_victory_emblem.tx", 1024f, 570f, 100f, 0f, 0f);
				base.Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_victory_wings");
				base.Root.GetControl<Background>().Alpha = 0.1f;
				TweenMax.To(base.Root.GetControl<Background>(), 500, new
				{
					Alpha = 0.8f,
					CancellationToken = this
				}, int.MinValue, null);
				// Timeline of the intro in ms: title at 1580, champion list and XP bars at 2700,
				// reward list at 3400, blocker removed at 4100. The branch decision below fires at
				// 2900, after RefreshData has run.
				Tween.DelayedCall(1580f, PlayTitleAnimation, null, tweenCancellationToken);
				Tween.DelayedCall(2700f, PlayHeroAnimation, null, tweenCancellationToken);
				Tween.DelayedCall(3400f, PlayRewardAnimation, null, tweenCancellationToken);
				Tween.DelayedCall(4100f, RemoveBlocker, null, tweenCancellationToken);
				List<LevelRewardData> rewards = _missionBridge.GetRewards();
				// This BasicRewards value exists only for the comparison below; PlayHeroAnimation
				// rebuilds BasicRewards through RefreshData. ChampionXP here is whatever value it
				// holds at this point.
				BasicRewards = _missionBridge.GetRewardsByIDs(new string[3] { "Hard", "Soft", "Energy" });
				BasicRewards = BasicRewards.Concat(new List<LevelRewardData>
				{
					ChampionXP
				}).ToList();
				// True when the mission has no rewards, or every reward is one of the basic ones,
				// meaning there is nothing to show in the Rewards menu.
				bool miscEqualsBasic = rewards == null || rewards.Count == 0 || rewards.Except(BasicRewards).ToList().Count == 0;
				bool heroesMaxLevel = true;
				foreach (ChampionVO c in TeamLoadout)
				{
					if (c != null)
					{
						// Empty slots are skipped, so a team with only null entries counts as all
						// at max level.
						heroesMaxLevel = heroesMaxLevel && c.Level == c.MaxLevel;
					}
				}
				// When every champion is at max level, ChampionsItemDataHandler starts no XP
				// tween, so ExpAnimationCompleHandler never fires and the next step must be
				// scheduled here on a timer. Otherwise nothing is scheduled and the completion of
				// the last XP tween drives the flow.
				if (heroesMaxLevel && miscEqualsBasic && _playerProfileBridge.PlayerLevelUpData != null)
				{
					// A pending player level-up is shown first. Its close handler continues the flow.
					Tween.DelayedCall(2900f, delegate
					{
						ShowLevelUp();
					}, null, tweenCancellationToken);
				}
				else if (heroesMaxLevel && miscEqualsBasic)
				{
					Tween.DelayedCall(2900f, (GameplayBridge.LevelType == LevelType.Arena) ? new Tween.DelayedDelegate(ShowTapToContine) : new Tween.DelayedDelegate(ShowIncentivizedRewards), null, tweenCancellationToken);
				}
				else if (heroesMaxLevel)
				{
					Tween.DelayedCall(2900f, ShowReward, null, tweenCancellationToken);
				}
				// Marks in the world's temporary cache that the action phase result screen has
				// been reached.
				base.Stage.World.TemporaryCache.SetData("UI_IsPostActionPhase", true);
				IsDataUpToDate = true;
				return;
			}
			// Returning from a pushed menu: the intro is over, so the blocker and skip area are
			// hidden and the step after the one that just closed is chosen.
			RemoveBlocker();
			mc_skipExp.Visible = false;
			if (_playerProfileBridge.PlayerLevelUpData != null)
			{
				ShowLevelUp();
			}
			else if (base.MenuStack.TargetMenu is UserInterface.Controls.Rewards.Rewards)
			{
				Tween.DelayedCall(200f, (GameplayBridge.LevelType == LevelType.Arena) ? new Tween.DelayedDelegate(ShowTapToContine) : new Tween.DelayedDelegate(ShowIncentivizedRewards), null, tweenCancellationToken);
			}
			else if (base.MenuStack.TargetMenu is VictoryIncentivizeRewards)
			{
				// Back from the doubling offer: if the ad was watched, the reward rows are redrawn
				// with the profile multiplier, then the buttons appear in either case.
				if (HasDoubledReward)
				{
					IncreaseBaseRewards(base.Root.Profile.GetAdRewardMultiplier());
				}
				Tween.DelayedCall(200f, PlayButtonsAnimation, null, null);
			}
			base.Root.GetControl<Background>().Alpha = 0.8f;
		}

		/// <summary>
		/// Offers the ad-based doubling only when no tutorial is running, the mode supports it, the
		/// profile multiplier is active and the ad state is READY; otherwise, or when there is
		/// nothing to double, it goes straight to the buttons. Returns early if the menu is
		/// detached.
		/// </summary>
		private void ShowIncentivizedRewards(object param = null)
		{
			if (base.Stage == null || base.Root == null)
			{
				return;
			}
			if (!TutorialBridgeRef.IsTutorialRunning && Root.GetBridge<LiveOpsBridge>().IsGameModeDoubleRewardCompatible(UserInterface.Bridges.Gameplay.GameplayBridge.LevelType) && Root.Profile.IsAdRewardMultiplierActive() && DoubleRewardAdState == global::Game.GameAdsComponent.AdState.READY)
			{
				List<LevelRewardData> list = new List<LevelRewardData>();
				// Merges rewards sharing an Id by adding the later amount into the first entry
				// found, so two Soft rewards of 50 and 30 become one Soft entry of 80; this
				// changes that first object's Amount.
				using (List<LevelRewardData>.Enumerator enumerator = _missionBridge.GetRewardsByIDs(true, "Hard", "Soft", "Energy").GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						LevelRewardData reward = enumerator.Current;
						if (list.FirstOrDefault((LevelRewardData x) => x.Id == reward.Id) == null)
						{
							list.Add(reward);
						}
						else
						{
							list.FirstOrDefault((LevelRewardData x) => x.Id == reward.Id).Amount += reward.Amount;
						}
					}
				}
				VictoryIncentivizeParams victoryIncentivizeParams = new VictoryIncentivizeParams();
				victoryIncentivizeParams.Rewards = list;
				victoryIncentivizeParams.Multiplier = Root.Profile.GetAdRewardMultiplier();
				victoryIncentivizeParams.IncentivizeCallback = IncentivizeCallback;
				victoryIncentivizeParams.IgnoreDuration = Time.FromSeconds(Root.Profile.GetAdRewardMultiplierDisabledTime());
				if (victoryIncentivizeParams.Rewards.Count > 0)
				{
					// The pushed popup reports through IncentivizeCallback, and its removal brings
					// focus back to OnFocusIn, which applies the multiplier and shows the buttons.
					Root.MenuStack.Push(typeof(VictoryIncentivizeRewards), victoryIncentivizeParams);
				}
				else
				{
					PlayButtonsAnimation();
				}
			}
			else
			{
				PlayButtonsAnimation();
			}
		}

		/// <summary>
		/// Records whether the player watched the ad; OnFocusIn reads it when the popup returns
		/// focus here.
		/// </summary>
		private void IncentivizeCallback(bool watchedAd = false)
		{
			HasDoubledReward = watchedAd;
		}

		/// <summary>
		/// Reveals the navigation buttons and sets up their labels and layout for the level type.
		/// The holder stays non-interactive until its fade completes, and the showButtonAnimation
		/// flag makes later calls return at once.
		/// </summary>
		private void PlayButtonsAnimation(object param = null)
		{
			if (base.Root == null || !showButtonAnimation)
			{
				return;
			}
			TutorialBridgeRef.DispatchEnterView("menu_victory_complete", notifyComponent: true);
			// The battle report button is offered only in the battle environment.
			btn_report.Visible = (Root.Environment == RootManager.EnvironmentTypes.Action);
			mc_buttonHolder.Alpha = 0f;
			mc_buttonHolder.Visible = true;
			mc_buttonHolder.Y = 50f;
			mc_buttonHolder.MouseChildren = false;
			mc_buttonHolder.MouseEnabled = false;
			TweenMax.From(btn_report, 300, new
			{
				Alpha = 0,
				CancellationToken = this
			}, int.MinValue, null);
			// Mouse input for this menu and the holder is restored in the fade's OnComplete,
			// together with removing the blocker and resuming notifications, so no button can be
			// pressed mid-fade.
			TweenMax.To(mc_buttonHolder, 400, new
			{
				Delay = 0,
				Alpha = 1,
				Y = 50,
				CancellationToken = this,
				OnComplete = new TweenDelegate(delegate
				{
					mc_skipExp.Visible = false;
					RemoveBlocker();
					base.Root.GetBridge<NotificationBridge>().ResumeNotifications("KEY_ROOT");
					MouseEnabled = true;
					MouseChildren = true;
					mc_buttonHolder.MouseChildren = true;
					mc_buttonHolder.MouseEnabled = true;
				})
			}, int.MinValue, null);
			if (btn_mainMenu != null)
			{
				btn_mainMenu.Visible = true;
				btn_mainMenu.ShowRedDot = (Root.GetBridge<QuestBridge>().CheckUnclaimedQuest() || Root.GetBridge<ChallengeBridge>().CheckUnclaimedChallenge());
			}
			btn_mode.Visible = true;
			PlayerProfileBridge bridge = Root.GetBridge<PlayerProfileBridge>();
			List<ChampionVO> teamLoadoutVO = bridge.GetTeamLoadoutVO(bridge.GetLoadoutName(), true);
			bool hasFriendChampion = false;
			// Replay is hidden in some modes when the loadout holds a champion lent by a friend.
			teamLoadoutVO.ForEach(delegate(ChampionVO x)
			{
				hasFriendChampion = (hasFriendChampion || (x != null && x.IsFriendLending));
			});
			switch (UserInterface.Bridges.Gameplay.GameplayBridge.LevelType)
			{
			case LevelType.SP_ADVENTURE:
				btn_mode.LabelID = "menu.endscenario_adventure";
				// In Adventure the mode button replaces the next button at the right side and is
				// enlarged; replay is shown only for repeatable missions.
				btn_replay.Visible = (!hasFriendChampion && _gameplayBridge.GetMission(LevelType.SP_ADVENTURE).IsRepeatable);
				btn_next.Visible = false;
				btn_mode.X = 1562f;
				btn_mode.Y = 978f;
				btn_mode.ScaleX = (btn_mode.ScaleY = 1.235f);
				break;
			case LevelType.Dungeon:
				btn_mode.LabelID = "menu.bossraids_title";
				btn_replay.Visible = !hasFriendChampion;
				btn_next.Visible = true;
				break;
			case LevelType.Raid:
				btn_mode.LabelID = "menu.bossraids_title";
				btn_mode.X = 1562f;
				btn_mode.Y = 978f;
				btn_mode.ScaleX = (btn_mode.ScaleY = 1.235f);
				btn_replay.Visible = !hasFriendChampion;
				btn_next.Visible = false;
				break;
			case LevelType.Tower:
				btn_mode.LabelID = "menu.endscenario_tower";
				btn_next.Visible = true;
				break;
			case LevelType.Rivals:
				btn_mode.LabelID = "menu.endscenario_rival";
				btn_mode.ShowRedDot = Root.GetBridge<MobaBridge>().IsAnyRivalMissionAvailable();
				break;
			case LevelType.Arena:
				btn_mode.LabelID = "menu.arena_title";
				btn_mode.Visible = true;
				break;
			}
			showButtonAnimation = false;
		}

		/// <summary>
		/// Slides the reward panel in from the right. Only items whose CurrencyValue exceeds 2 get
		/// their own slide, and the list is made visible after the tweens are set up.
		/// </summary>
		private void PlayRewardAnimation(object param)
		{
			TweenMax.From(list_rewards, 300, new
			{
				X = 3072,
				Alpha = 0f,
				CancellationToken = this
			}, int.MinValue, null);
			for (int i = 0; i < list_rewards.ItemCount; i++)
			{
				VictoryRewardItem victoryRewardItem = list_rewards.GetItemByDataIndex(i) as VictoryRewardItem;
				if (victoryRewardItem.CurrencyValue > 2)
				{
					TweenMax.From(victoryRewardItem, 500, new
					{
						X = 100,
						Alpha = 0f,
						CancellationToken = this
					}, int.MinValue, null);
				}
			}
			list_rewards.Visible = true;
		}

		/// <summary>
		/// Loads the mission data first; setting the list item counts inside RefreshData creates
		/// and binds the champion rows, which starts their XP animations.
		/// </summary>
		private void PlayHeroAnimation(object param)
		{
			RefreshData();
			TweenMax.From(list_champions, 300, new
			{
				X = -1024,
				Alpha = 0f,
				CancellationToken = this
			}, int.MinValue, null);
			list_champions.Visible = true;
		}

		/// <summary>
		/// Title intro: the main title scales in from 4x while the deco copy scales out to 4x and
		/// fades, the glow copy pulses once to 0.6 and back, then after about 750 ms the title
		/// moves up to Y 240 as the victory text fades and the mission name fades in.
		/// </summary>
		private void PlayTitleAnimation(object param)
		{
			mc_titleHolder.Y = 785f;
			mc_titleHolder.Alpha = 1f;
			mc_titleHolder.Visible = true;
			mc_decotitleHolder.Visible = true;
			mc_decotitleHolder.Y = 765f;
			tf_victoryDeco.Alpha = 0f;
			tf_missionName.Alpha = 0f;
			TweenMax.To(tf_victoryDeco, 500, new
			{
				Delay = 0,
				Alpha = 0.6f,
				Repeat = 1,
				UseYoyo = true,
				CancellationToken = this
			}, int.MinValue, null);
			TweenMax.From(mc_titleHolder, 200, new
			{
				Delay = 0,
				Alpha = 0f,
				ScaleX = 4f,
				ScaleY = 4f,
				CancellationToken = this
			}, int.MinValue, null);
			TweenMax.To(mc_decotitleHolder, 300, new
			{
				Delay = 0,
				Alpha = 0f,
				ScaleX = 4f,
				ScaleY = 4f,
				CancellationToken = this
			}, int.MinValue, null);
			// The later tweens pass no CancellationToken, so OnPop's KillAllByCancelationToken
			// does not stop them.
			TweenMax.To(mc_titleHolder, 275, new
			{
				Delay = 750,
				Y = 240
			}, int.MinValue, null);
			TweenMax.To(tf_victory, 100, new
			{
				Delay = 725,
				Alpha = 0
			}, int.MinValue, null);
			TweenMax.To(tf_victoryDeco, 100, new
			{
				Delay = 725,
				Alpha = 0
			}, int.MinValue, null);
			TweenMax.To(tf_missionName, 350, new
			{
				Delay = 750,
				Alpha = 1
			}, int.MinValue, null);
		}

		protected override void OnFocusOut(object sender, EventArgs e)
		{
			base.OnFocusOut(sender, e);
			// Leaving focus puts the shared background back to full opacity; OnFocusIn dims it to
			// 0.8 again on return.
			base.Root.GetControl<Background>().Alpha = 1f;
		}

		protected override void OnPop(object sender, EventArgs e)
		{
			base.OnPop(sender, e);
			// Sets again the render filter bit with value 2 that ShowLevelUp clears, so the world
			// renders as before once this menu is gone.
			if ((base.Stage.World.RenderFilterMask & 2) == 0)
			{
				base.Stage.World.RenderFilterMask |= 2;
			}
			MiscRewards?.Clear();
			BasicRewards?.Clear();
			ReleaseVFX();
			// Stops every tween started with this menu as its cancellation token.
			TweenMax.KillAllByCancelationToken(this);
		}

		private void RemoveBlocker(object param = null)
		{
			mc_inputBlocker.Visible = false;
		}

		private void EnergyTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		/// <summary>
		/// Only in the battle environment is the level restarted through the gameplay bridge, with
		/// a throbber transaction closed in ReplayLevelCallback. Elsewhere the stack returns to the
		/// existing MockActionPhase menu or pushes a new one.
		/// </summary>
		private void ReplayTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (!TouchBeginInMenu)
			{
				return;
			}
			if (base.Root.Environment == RootManager.EnvironmentTypes.Action)
			{
				base.Root.GetControl<Throbber>().TransactionBegin("VictoryReplay");
				_gameplayBridge.ReplayLevel(ReplayLevelCallback);
				TrackingBridge.StartMissionRedirection = MissionRedirection.Replay;
				return;
			}
			if (base.MenuStack.GetMenuIndexInStack(typeof(UserInterface.Menus.MockActionPhase.MockActionPhase)) != Ixtarex.Engine.UI.Controls.MenuStack.INVALID_INDEX)
			{
				base.MenuStack.PopAllAbove(typeof(UserInterface.Menus.MockActionPhase.MockActionPhase));
				return;
			}
			base.MenuStack.Push(typeof(UserInterface.Menus.MockActionPhase.MockActionPhase));
		}

		/// <summary>
		/// Moves the gameplay bridge to the next level before choosing a menu, so the team
		/// selection or dialog that follows works on that level. An Adventure level with a new
		/// intro dialog shows the dialog first.
		/// </summary>
		private void NextTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (!TouchBeginInMenu)
			{
				return;
			}
			_gameplayBridge.SetCurrentLevel(_gameplayBridge.GetNextLevelDescriptor());
			TrackingBridge.StartMissionRedirection = MissionRedirection.Next;
			if (GameplayBridge.LevelType == LevelType.SP_ADVENTURE)
			{
				if (base.Root.GetBridge<MissionBridge>().HasNewDialog("unassigned", "unassigned") && base.Root.GetBridge<MissionBridge>().GetMissionDialogs("unassigned", "unassigned", DialogComponent.DialogTrigger.Intro).Count > 0)
				{
					base.Root.MenuStack.Push(typeof(UserInterface.Menus.SOLO.Controls.Dialog), DialogComponent.DialogTrigger.Intro);
					return;
				}
				base.Root.MenuStack.Push(typeof(UserInterface.Menus.TeamSelection.TeamSelection));
			}
			else
			{
				base.Root.MenuStack.Push(typeof(UserInterface.Menus.TeamSelection.TeamSelection));
			}
		}

		/// <summary>
		/// In the battle environment, stores in the world's temporary cache the menu type to open
		/// and the IDs of the level just played, then loads the hub. Outside it, the stack returns
		/// to Adventure if present, or pushes SoloModes and then Adventure above it.
		/// </summary>
		private void AdventureTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (!TouchBeginInMenu)
			{
				return;
			}
			if (base.Root.Environment == RootManager.EnvironmentTypes.Action)
			{
				TutorialBridgeRef.DispatchExitView(ViewId);
				switch (GameplayBridge.LevelType)
				{
				case LevelType.SP_ADVENTURE:
					base.Stage.World.TemporaryCache.SetData("UI_Redirection", typeof(UserInterface.Menus.SOLO.Adventure.Adventure));
					base.Stage.World.TemporaryCache.SetData("UI_PrevScenarioId", GameplayBridge.ScenarioID);
					base.Stage.World.TemporaryCache.SetData("UI_PrevMissionId", GameplayBridge.MissionID);
					base.Stage.World.TemporaryCache.SetData("UI_PrevScenarioDifficulty", GameplayBridge.Difficulty);
					break;
				case LevelType.Dungeon:
				case LevelType.Raid:
					base.Stage.World.TemporaryCache.SetData("UI_Redirection", typeof(UserInterface.Menus.BossDungeon.BossDungeon));
					base.Stage.World.TemporaryCache.SetData("UI_PrevDungeonBossId", GameplayBridge.ScenarioID);
					base.Stage.World.TemporaryCache.SetData("UI_PrevMissionId", GameplayBridge.MissionID);
					break;
				case LevelType.Tower:
					base.Stage.World.TemporaryCache.SetData("UI_Redirection", typeof(UserInterface.Menus.Tower.Tower));
					base.Stage.World.TemporaryCache.SetData("UI_PrevTowerId", GameplayBridge.ScenarioID);
					base.Stage.World.TemporaryCache.SetData("UI_PrevMissionId", GameplayBridge.MissionID);
					break;
				case LevelType.Rivals:
					base.Stage.World.TemporaryCache.SetData("UI_Redirection", typeof(UserInterface.Menus.Arena.Rivals));
					break;
				case LevelType.Arena:
					base.Stage.World.TemporaryCache.SetData("UI_Redirection", typeof(UserInterface.Menus.Arena.Arena));
					break;
				}
				_gameplayBridge.LoadHUB();
			}
			else if (base.MenuStack.GetMenuIndexInStack(typeof(UserInterface.Menus.SOLO.Adventure.Adventure)) != Ixtarex.Engine.UI.Controls.MenuStack.INVALID_INDEX)
			{
				base.MenuStack.PopAllAbove(typeof(UserInterface.Menus.SOLO.Adventure.Adventure));
			}
			else
			{
				base.MenuStack.Push(typeof(SoloModes));
				base.MenuStack.Push(typeof(UserInterface.Menus.SOLO.Adventure.Adventure));
			}
		}

		/// <summary>
		/// Same pattern as the mode button, but stores only the previous level IDs and no
		/// redirection target; outside the battle environment it returns to or pushes
		/// Root.RootClass.
		/// </summary>
		private void MainMenuTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (!TouchBeginInMenu)
			{
				return;
			}
			if (base.Root.Environment == RootManager.EnvironmentTypes.Action)
			{
				TutorialBridgeRef.DispatchExitView(ViewId);
				switch (GameplayBridge.LevelType)
				{
				case LevelType.SP_ADVENTURE:
					base.Stage.World.TemporaryCache.SetData("UI_PrevScenarioId", GameplayBridge.ScenarioID);
					base.Stage.World.TemporaryCache.SetData("UI_PrevMissionId", GameplayBridge.MissionID);
					base.Stage.World.TemporaryCache.SetData("UI_PrevScenarioDifficulty", GameplayBridge.Difficulty);
					break;
				case LevelType.Dungeon:
				case LevelType.Raid:
					base.Stage.World.TemporaryCache.SetData("UI_PrevDungeonBossId", GameplayBridge.ScenarioID);
					base.Stage.World.TemporaryCache.SetData("UI_PrevMissionId", GameplayBridge.MissionID);
					break;
				case LevelType.Tower:
					base.Stage.World.TemporaryCache.SetData("UI_PrevTowerId", GameplayBridge.ScenarioID);
					base.Stage.World.TemporaryCache.SetData("UI_PrevScenarioDifficulty", GameplayBridge.Difficulty);
					break;
				}
				_gameplayBridge.LoadHUB();
				return;
			}
			if (base.MenuStack.GetMenuIndexInStack(base.Root.RootClass) != Ixtarex.Engine.UI.Controls.MenuStack.INVALID_INDEX)
			{
				base.MenuStack.PopAllAbove(base.Root.RootClass);
				return;
			}
			base.MenuStack.Push(base.Root.RootClass);
		}

		/// <summary>
		/// Opens reward details for the tapped row; the row index is used directly as an index into
		/// BasicRewards.
		/// </summary>
		private void RewardsItemTapHandler(object sender, ListViewItemEventArgs e)
		{
			RewardVO vo = new RewardVO(BasicRewards[e.ItemIndex], _inventoryBridge);
			_playerProfileBridge.ShowRewardDetails(vo);
		}

		private void ReportTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			base.MenuStack.Push(typeof(StatReport));
		}

		/// <summary>
		/// Two-row grid filled column by column: the step is 370 * (i - i % 2) / 2, so item 0 is at
		/// (30, 30), item 1 at (30, 260), item 2 at (400, 30) and item 3 at (400, 260).
		/// </summary>
		private Ixtarex.Engine.UI.Flash.Display.DisplayObject CreateListRewardsItemHandler(int itemIndex, object[] args)
		{
			return new VictoryRewardItem
			{
				Name = "item_" + itemIndex,
				X = (float)(30 + 370 * (itemIndex - itemIndex % 2) / 2),
				Y = (float)(30 + 230 * (itemIndex % 2))
			};
		}

		private void RewardsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			VictoryRewardItem victoryRewardItem = (VictoryRewardItem)e.DisplayItem;
			victoryRewardItem.CurrencyIcon = BasicRewards[e.ItemIndex].Id;
			// The amount is read through the profile, and any ad multiplier set by
			// IncreaseBaseRewards is applied on top.
			victoryRewardItem.CurrencyValue = BasicRewards[e.ItemIndex].GetAmount(_gameplayBridge.Profile);
			if (IncentivizedMultiplier.HasValue)
			{
				victoryRewardItem.MultiplyValue(IncentivizedMultiplier.Value);
			}
		}

		/// <summary>
		/// Same two-row, column-first layout as rewards with wider cells: item 2 lands at (474,
		/// 30), item 3 at (474, 264).
		/// </summary>
		private Ixtarex.Engine.UI.Flash.Display.DisplayObject ChampionsItemCreationHandler(int itemIndex, object[] args)
		{
			return new VictoryRewardChampionItem
			{
				Name = "item_" + itemIndex,
				X = (float)(30 + 444 * ((itemIndex - itemIndex % 2) / 2)),
				Y = (float)(30 + 234 * (itemIndex % 2))
			};
		}

		/// <summary>
		/// Binds one champion slot and starts its XP bar. An empty slot is marked empty, and a
		/// friend-lent champion is left unbound. At max level the bar is shown full with no tween.
		/// </summary>
		private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			VictoryRewardChampionItem victoryRewardChampionItem = (VictoryRewardChampionItem)e.DisplayItem;
			ChampionVO championVO = TeamLoadout.ElementAtOrDefault(e.ItemIndex);
			if (championVO == null)
			{
				victoryRewardChampionItem.IsEmpty = true;
				return;
			}
			if (championVO.IsFriendLending)
			{
				return;
			}
			// The profile XP already includes this battle's reward, so subtracting AwardedXP,
			// floored at 0, recovers the level and XP from before the battle to animate from.
			championVO.XP = Math.Max(0, championVO.XP - AwardedXP);
			championVO.Level = _inventoryBridge.GetLevelForXP(championVO.Star, championVO.XP);
			if (championVO.Level == championVO.MaxLevel)
			{
				victoryRewardChampionItem.LevelPercent = 1f;
				victoryRewardChampionItem.ChampionVO = championVO;
				victoryRewardChampionItem.IsEmpty = false;
				victoryRewardChampionItem.HasLeveledUp = false;
				victoryRewardChampionItem.LevelUpTF.Text = LocalizationManager.FromStringID("menu.common_max_level");
				return;
			}
			// Thresholds for the bar: XP needed for the next level, capped at MaxLevel, and XP of
			// the current level. For example, Level 9 of MaxLevel 10 targets level 10.
			championVO.XPForLevel = _inventoryBridge.GetXPForLevel(championVO.Star, (championVO.Level + 1 >= championVO.MaxLevel) ? championVO.MaxLevel : (championVO.Level + 1));
			championVO.XPForPreviousLevel = _inventoryBridge.GetXPForLevel(championVO.Star, championVO.Level);
			victoryRewardChampionItem.ChampionVO = championVO;
			victoryRewardChampionItem.IsEmpty = false;
			victoryRewardChampionItem.Experience = AwardedXP;
			// The bar animates from the pre-battle fraction to the fraction after adding
			// AwardedXP; that target can exceed 1, which PlayExpAnimation clamps and
			// ExpAnimationCompleHandler treats as a level-up.
			float xpFrom = championVO.LevelPercent;
			championVO.XP += AwardedXP;
			float levelPercent = championVO.LevelPercent;
			victoryRewardChampionItem.HasLeveledUp = false;
			PlayExpAnimation(victoryRewardChampionItem, xpFrom, levelPercent, 350);
		}

		/// <summary>
		/// Each skip tap halves the speed for bars started later (2000, 1000, 500, then a floor of
		/// 300 ms) and halves the remaining duration of every unfinished XP tween.
		/// </summary>
		private void BlockerTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			animationSpeed *= 0.5f;
			animationSpeed = Math.Max(animationSpeed, 300f);
			foreach (TweenMax item in list_tween)
			{
				if (!item.IsComplete)
				{
					item.Duration *= 0.5f;
				}
			}
		}

		/// <summary>
		/// Runs when one XP tween ends. A full bar below the last level raises the level,
		/// recomputes thresholds, flashes the bar and starts another tween from 0, so each level
		/// gained costs one more tween before the counter can reach zero.
		/// </summary>
		private void ExpAnimationCompleHandler(ITween tween, object param)
		{
			animationCnt--;
			VictoryRewardChampionItem victoryRewardChampionItem = (VictoryRewardChampionItem)param;
			if (victoryRewardChampionItem.LevelPercent >= 1f && victoryRewardChampionItem.ChampionVO.Level + 1 < victoryRewardChampionItem.ChampionVO.MaxLevel)
			{
				victoryRewardChampionItem.HasLeveledUp = true;
				ChampionVO championVO = victoryRewardChampionItem.ChampionVO;
				// The VO's level is raised in place and written back so the item redraws;
				// LevelPercent is then computed against the new thresholds.
				victoryRewardChampionItem.Level = ++championVO.Level;
				victoryRewardChampionItem.ChampionVO = championVO;
				championVO.XPForLevel = _inventoryBridge.GetXPForLevel(championVO.Star, (championVO.Level + 1 >= championVO.MaxLevel) ? championVO.MaxLevel : (championVO.Level + 1));
				championVO.XPForPreviousLevel = _inventoryBridge.GetXPForLevel(championVO.Star, championVO.Level);
				TweenMax.To(victoryRewardChampionItem.LevelProgressBar, 50, new
				{
					Tint = 12303291,
					amount = 1,
					UseYoyo = true,
					CancellationToken = this
				}, int.MinValue, null);
				base.Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_hero_level_up");
				PlayExpAnimation(victoryRewardChampionItem, 0f, championVO.LevelPercent, 0);
				return;
			}
			victoryRewardChampionItem.KillParticle();
			// A bar that stopped exactly full one level below MaxLevel is labelled as max level
			// with the level-up sound and flash, with no further tween.
			if (victoryRewardChampionItem.LevelPercent == 1f && victoryRewardChampionItem.ChampionVO.Level + 1 == victoryRewardChampionItem.ChampionVO.MaxLevel)
			{
				victoryRewardChampionItem.LevelUpTF.Text = LocalizationManager.FromStringID("menu.common_max_level");
				base.Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_hero_level_up");
				TweenMax.To(victoryRewardChampionItem.LevelProgressBar, 50, new
				{
					Tint = 12303291,
					amount = 1,
					UseYoyo = true,
					CancellationToken = this
				}, int.MinValue, null);
			}
			// After the last bar finishes: other rewards go to the Rewards menu, otherwise the
			// level-up popup, the arena score or the doubling offer follows. The looped XP sound
			// is stopped only at this point.
			if (animationCnt == 0)
			{
				if (MiscRewards.Count > 0)
				{
					Tween.DelayedCall(0f, ShowReward, null, tweenCancellationToken);
				}
				else
				{
					mc_skipExp.Visible = false;
					if (_playerProfileBridge.PlayerLevelUpData != null)
					{
						ShowLevelUp();
					}
					else
					{
						Tween.DelayedCall(200f, (GameplayBridge.LevelType == LevelType.Arena) ? new Tween.DelayedDelegate(ShowTapToContine) : new Tween.DelayedDelegate(ShowIncentivizedRewards), null, tweenCancellationToken);
					}
				}
				base.Root.GetBridge<SoundBridge>().StopLoopedSFX("sfx_ui_hero_XP_increase");
				isExpSFXPlaying = false;
			}
		}

		/// <summary>
		/// Keeps the energy display current, but only for the currency that button shows, which
		/// RefreshData switches to EnergyPVP in PVP modes.
		/// </summary>
		private void ProfileEnergyChangedHandler(object sender, EnergyChangedEventArgs args)
		{
			if (args.ChangedEnergy == btn_energy.Currency)
			{
				btn_energy.CurrencyValue = _playerProfileBridge.GetCurrencyAmount(btn_energy.Currency);
				btn_energy.MaxEnergyValue = _playerProfileBridge.GetEnergyMaxAmount(btn_energy.Currency);
				btn_energy.EnergyRefillTime = _playerProfileBridge.GetEnergyRefillTime(btn_energy.Currency);
			}
		}

		/// <summary>
		/// Ends the throbber transaction opened by ReplayTouchEndHandler, unless the menu was
		/// detached meanwhile. A null result or an unlisted status shows a generic alert; lack of
		/// energy opens a purchase popup on the popup layer.
		/// </summary>
		private void ReplayLevelCallback(StartMissionResult obj)
		{
			if (base.Root == null || base.Stage == null)
			{
				return;
			}
			base.Root.GetControl<Throbber>().TransactionEnd("VictoryReplay");
			if (obj == null)
			{
				base.Root.UnknownAlert();
				return;
			}
			switch (obj.SubStatus)
			{
			case StartMissionStatus.SUCCESS:
				TutorialBridgeRef.DispatchExitView(ViewId);
				break;
			case StartMissionStatus.INVENTORY_GEAR_FULL:
				base.Root.GearInventoryFullAlert();
				break;
			case StartMissionStatus.INVENTORY_CHAMPION_FULL:
				base.Root.ChampionInventoryFullAlert();
				break;
			case StartMissionStatus.NOT_ENOUGH_HC:
			{
				NotEnoughCurrencyPopUp notEnoughCurrencyPopUp = new NotEnoughCurrencyPopUp("Energy", base.MenuStack, null, base.Root);
				notEnoughCurrencyPopUp.Name = "mc_popUp";
				base.Root.LayerPopUps.AddChild(notEnoughCurrencyPopUp);
				notEnoughCurrencyPopUp.Show();
				break;
			}
			default:
				base.Root.UnknownAlert();
				break;
			}
		}

		private void StageCaptureTouchBeginHandler(object sender, TouchEventArgs touchEvent)
		{
			TouchBeginInMenu = true;
		}

		/// <summary>
		/// Unhooks the popup's close button and drops the popup reference, then continues to the
		/// arena score or the doubling offer after 200 ms.
		/// </summary>
		private void LevelUpEndHandler(object sender, TouchEventArgs touchEvent)
		{
			mc_levelUpPopUp.CloseButton.TouchEnd -= LevelUpEndHandler;
			mc_levelUpPopUp = null;
			Tween.DelayedCall(200f, (GameplayBridge.LevelType == LevelType.Arena) ? new Tween.DelayedDelegate(ShowTapToContine) : new Tween.DelayedDelegate(ShowIncentivizedRewards), null, tweenCancellationToken);
		}

		/// <summary>
		/// The back key acts as the main menu button, but only once the buttons are visible; it
		/// sets TouchBeginInMenu first so the handler's guard lets it through.
		/// </summary>
		public override void OnBackKeyPress()
		{
			if (btn_mainMenu.Visible)
			{
				TouchBeginInMenu = true;
				MainMenuTouchEndHandler(null, null);
			}
		}

		/// <summary>
		/// Creates one non-looping VFX instance at the given position, scale and rotation, adds it
		/// to the VFX holder and records it for ReleaseVFX; nothing happens if no manager is
		/// available.
		/// </summary>
		public void PlayVFX(string filename, float posX, float posY, float scale, float rotationX, float rotationY, VFXManager vfxManager = null)
		{
			VfxManager = ((vfxManager != null) ? vfxManager : VfxManager);
			if (VfxManager != null)
			{
				global::Ixtarex.Engine.UI.VFX.VFX vfx = VfxManager.GetInstance(filename);
				vfx.Name = "mc_vfx_" + list_vfxInstances.Count;
				vfx.UniformScale = scale;
				vfx.Loop = false;
				vfx.X = posX;
				vfx.Y = posY;
				vfx.RotationX = rotationX;
				vfx.RotationY = rotationY;
				mc_vfxHolder.AddChild(vfx);
				list_vfxInstances.Add(vfx);
			}
		}

		/// <summary>
		/// Hands every tracked instance back to the root's VFX manager and empties both the list
		/// and the holder; does nothing when the menu has no stage, root or manager.
		/// </summary>
		public void ReleaseVFX()
		{
			if (!(base.Stage == null) && !(base.Root == null) && VfxManager != null)
			{
				foreach (global::Ixtarex.Engine.UI.VFX.VFX list_vfxInstance in list_vfxInstances)
				{
					base.Root.VfxManager.ReleaseInstance(list_vfxInstance);
				}
				list_vfxInstances.Clear();
				mc_vfxHolder.RemoveAllChildren();
			}
		}

		/// <summary>
		/// Stores the multiplier and resets the row count so the rows are bound again through
		/// RewardsItemDataHandler, which applies it.
		/// </summary>
		public void IncreaseBaseRewards(float multiplier)
		{
			IncentivizedMultiplier = multiplier;
			list_rewards.ItemCount = BasicRewards.Count();
		}

		/// <summary>
		/// Starts one bar tween and counts it in animationCnt. Duration is animationSpeed times the
		/// distance, with the target capped at 1: at speed 2000 a bar going from 0.25 to 0.75 takes
		/// 1000 ms. Delay only postpones the start.
		/// </summary>
		private void PlayExpAnimation(VictoryRewardChampionItem item, float xpFrom, float xpTo, int delay = 0)
		{
			mc_skipExp.Visible = true;
			item.LevelPercent = xpFrom;
			animationCnt++;
			item.TurnOnParticle();
			list_tween.Add(TweenMax.To(item, (int)(animationSpeed * (Math.Min(xpTo, 1f) - xpFrom)), new
			{
				Delay = delay,
				levelPercent = Math.Min(xpTo, 1f),
				OnComplete = new TweenDelegate(ExpAnimationCompleHandler),
				OnCompleteParam = item,
				CancellationToken = this
			}, int.MinValue, null));
			if (!isExpSFXPlaying)
			{
				base.Root.GetBridge<SoundBridge>().PlayLoopedSFX("sfx_ui_hero_XP_increase");
				isExpSFXPlaying = true;
			}
		}

		/// <summary>
		/// Reads the finished mission from the bridges and fills both lists, the replay and next
		/// costs, the energy display and the mission name. Setting the lists' ItemCount is what
		/// creates and binds their rows. Does nothing when the menu has no stage or root.
		/// </summary>
		private void RefreshData()
		{
			if (!(base.Stage == null) && base.Root != null)
			{
				DifficultyVO difficulty = _gameplayBridge.GetDifficulty();
				MissionVO nextMission = _gameplayBridge.GetNextMission();
				MissionName = _gameplayBridge.GetMissionName();
				List<LevelRewardData> rewards = _missionBridge.GetRewards();
				BasicRewards = new List<LevelRewardData>();
				// With no rewards at all, both reward lists stay empty and no XP is awarded, so
				// every champion bar shows without gain.
				if (rewards == null || rewards.Count == 0)
				{
					MiscRewards = new List<LevelRewardData>();
					ChampionXP = null;
					AwardedXP = 0;
				}
				else
				{
					List<LevelRewardData> rewardsByIDs = _missionBridge.GetRewardsByIDs("Hard", "Soft", "Energy");
					ChampionXP = _missionBridge.GetRewardsByType("HeroExpReward").FirstOrDefault((LevelRewardData x) => x.Id == "Exp");
					AwardedXP = (ChampionXP == null) ? 0 : (int)Math.Round((float)ChampionXP.GetAmount(_missionBridge.Profile) / (float)TeamLoadout.Count);
					// Other rewards are everything not among the basic IDs or the champion XP
					// entry.
					MiscRewards = rewards.Except(rewardsByIDs.Concat(new List<LevelRewardData>
					{
						ChampionXP
					})).ToList();
					// Basic rewards with a zero amount are dropped, then rewards sharing an Id are
					// merged by adding their Amount into the first one kept.
					rewardsByIDs = rewardsByIDs.Where((LevelRewardData reward) => reward.GetAmount(_missionBridge.Profile) > 0).ToList();
					foreach (LevelRewardData rewardData in rewardsByIDs)
					{
						if (BasicRewards.Exists((LevelRewardData x) => x.Id == rewardData.Id))
						{
							int index = BasicRewards.FindIndex((LevelRewardData x) => x.Id == rewardData.Id);
							BasicRewards[index].Amount += rewardData.Amount;
						}
						else
						{
							BasicRewards.Add(rewardData);
						}
					}
				}
				list_rewards.ItemCount = BasicRewards.Count();
				// The champion list always has as many slots as the maximum loadout size; slots
				// with no champion are marked empty by the item data handler.
				list_champions.ItemCount = _gameplayBridge.GetMaxLoadoutSize();
				btn_replay.CurrencyId = (difficulty != null) ? difficulty.EnergyId : "Energy";
				btn_replay.Cost = difficulty?.EnergyQty ?? 0;
				// More than four champion slots, or more than two reward rows, shrink the list to
				// 0.9 and shift it left to keep it on screen.
				if (list_champions.ItemCount > 4)
				{
					list_champions.ScaleX = (list_champions.ScaleY = 0.9f);
					list_champions.X = 220f;
				}
				if (list_rewards.ItemCount > 2)
				{
					list_rewards.ScaleX = (list_rewards.ScaleY = 0.9f);
					list_rewards.X = 1357f;
				}
				if (nextMission != null)
				{
					DifficultyVO difficulty2 = _missionBridge.GetDifficulty(nextMission, GameplayBridge.Difficulty);
					btn_next.CurrencyId = (difficulty2 != null) ? difficulty2.EnergyId : "Energy";
					btn_next.Cost = difficulty2?.EnergyQty ?? 0;
					// Next stays visible but dimmed and untouchable when an Adventure scenario is
					// cleared and another exists, or when the mission number equals the scenario's
					// mission count; the mode button then pulses its saturation unless a tutorial
					// is running.
					if ((GameplayBridge.LevelType == LevelType.SP_ADVENTURE && _missionBridge.IsScenarioCleared(_missionBridge.GetCurrentScenarioId()) && _missionBridge.HasNextScenario()) || int.Parse(_gameplayBridge.GetMission().Mission) == _gameplayBridge.GetScenario().MissionCount)
					{
						btn_next.MouseChildren = false;
						btn_next.MouseEnabled = false;
						if (!base.Root.GetBridge<TutorialBridge>().IsTutorialRunning)
						{
							TweenMax.To(btn_mode, 500, new
							{
								Saturation = 0.2f,
								Repeat = -1,
								UseYoyo = true,
								CancellationToken = this
							}, int.MinValue, null);
						}
						btn_next.Alpha = 0.3f;
					}
				}
				else
				{
					btn_next.MouseChildren = false;
					btn_next.MouseEnabled = false;
					btn_next.Alpha = 0f;
				}
				switch (GameplayBridge.LevelType)
				{
				case LevelType.Rivals:
				case LevelType.Arena:
					btn_energy.Currency = "EnergyPVP";
					btn_energy.IconPath = CurrencyData.GetCurrencyIconPath("EnergyPVP");
					break;
				case LevelType.Raid:
					// Raid titles append the number of rounds completed, taken from the HUD result
					// arguments.
					MissionName = $"{MissionName} - {LocalizationManager.ParseStringID("menu.endscenario_rounds_completed", _resultScreenArgs?.CompletedRounds)}";
					break;
				}
				btn_energy.CurrencyValue = _playerProfileBridge.GetCurrencyAmount(btn_energy.Currency);
				btn_energy.MaxEnergyValue = _playerProfileBridge.GetEnergyMaxAmount(btn_energy.Currency);
				btn_energy.EnergyRefillTime = _playerProfileBridge.GetEnergyRefillTime(btn_energy.Currency);
				btn_energy.Visible = true;
			}
		}

		/// <summary>
		/// Turns other rewards into RewardVOs, dropping PVP currency and champion shard entries
		/// whose amount is not positive. With nothing left it falls through to the level-up popup,
		/// the arena score or the doubling offer; otherwise it pushes the Rewards menu, whose
		/// removal brings focus back to OnFocusIn.
		/// </summary>
		private void ShowReward(object param = null)
		{
			if (!(base.Stage == null) && base.Root != null)
			{
				List<RewardVO> list = new List<RewardVO>();
				foreach (LevelRewardData miscReward in MiscRewards)
				{
					RewardVO rewardVO = new RewardVO(miscReward, _inventoryBridge);
					if ((rewardVO.Type != RewardType.PvpCurrency && rewardVO.Type != RewardType.ChampionShards) || rewardVO.Amount > 0)
					{
						list.Add(rewardVO);
					}
				}
				if (list.Count == 0)
				{
					if (_playerProfileBridge.PlayerLevelUpData != null)
					{
						ShowLevelUp();
					}
					else if (GameplayBridge.LevelType == LevelType.Arena)
					{
						ShowTapToContine(null);
					}
					else
					{
						ShowIncentivizedRewards();
					}
					return;
				}
				base.MenuStack.Push(typeof(UserInterface.Controls.Rewards.Rewards), new RewardsParams(list));
			}
		}

		/// <summary>
		/// Arena only: disables input on this menu, fades in the tap prompt and waits for the next
		/// stage touch-end.
		/// </summary>
		private void ShowTapToContine(object obj)
		{
			if (!(base.Stage == null) && base.Root != null)
			{
				MouseEnabled = false;
				MouseChildren = false;
				TweenMax.To(tf_continue, 300, new
				{
					Alpha = 1f
				}, int.MinValue, null);
				base.Stage.TouchEnd += StageTouchEndHandler;
			}
		}

		private void StageTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// The handler removes itself first, so the arena score panel is built and requested
			// only once.
			base.Stage.TouchEnd -= StageTouchEndHandler;
			tf_continue.Visible = false;
			AsyncPVPBridge bridge = base.Root.GetBridge<AsyncPVPBridge>();
			mc_arenaScore = new ArenaScore();
			mc_arenaScore.Name = "mc_arenaScore";
			mc_arenaScore.X = 300f;
			mc_arenaScore.Y = 335f;
			AddChild(mc_arenaScore);
			mc_arenaScore.OpponentArenaScoreItem.AsyncPvpVo = bridge.PreSelectedOpponent;
			bridge.GetArenaScore(OnArenaScoreCallback);
		}

		/// <summary>
		/// Fills the player's side with profile data and the returned score. When the arena table
		/// component exists, the player's change is K_Rating plus the failure result; the opponent
		/// loses K_Rating and shows the negated change. With K_Rating 20 and a failure result of
		/// -5, the player shows 15, the opponent's score drops by 20 and shows -15.
		/// </summary>
		private void OnArenaScoreCallback(int score)
		{
			PlayerProfileBridge bridge = base.Root.GetBridge<PlayerProfileBridge>();
			AsyncOpponentVO asyncOpponentVO = new AsyncOpponentVO(null, null);
			asyncOpponentVO.PlayerName = bridge.GetPlayerName();
			asyncOpponentVO.Score = score;
			asyncOpponentVO.Level = bridge.GetPlayerLevel();
			asyncOpponentVO.AvatarPath = bridge.GetPlayerAvatar();
			mc_arenaScore.PlayerArenaScoreItem.AsyncPvpVo = asyncOpponentVO;
			ArenaTableComponent globalComponent = base.Root?.Stage?.World.GetGlobalComponent<ArenaTableComponent>();
			if (globalComponent != null)
			{
				mc_arenaScore.PlayerArenaScoreItem.ScoreDifference = globalComponent.K_Rating + bridge.Profile.ArenaScoreFailureResult;
				mc_arenaScore.OpponentArenaScoreItem.AsyncPvpVo.Score -= mc_arenaScore.PlayerArenaScoreItem.ScoreDifference - bridge.Profile.ArenaScoreFailureResult;
				mc_arenaScore.OpponentArenaScoreItem.ScoreDifference = -mc_arenaScore.PlayerArenaScoreItem.ScoreDifference;
			}
			mc_arenaScore.Show();
			TweenMax.To(mc_rewardHolder, 150, new
			{
				Alpha = 0
			}, int.MinValue, null);
			TweenMax.From(mc_arenaScore, 300, new
			{
				X = 2048
			}, int.MinValue, null);
			// After the score panel slides in, the doubling offer follows after one second.
			Tween.DelayedCall(1000f, ShowIncentivizedRewards, null, tweenCancellationToken);
		}

		/// <summary>
		/// Shows the player level-up popup on the parent, clears the render filter bit with value 2
		/// until OnPop sets it again, and clears PlayerLevelUpData so the popup appears only once;
		/// its close button continues the flow through LevelUpEndHandler.
		/// </summary>
		private void ShowLevelUp()
		{
			if ((base.Stage.World.RenderFilterMask & 2) == 2)
			{
				base.Stage.World.RenderFilterMask &= -3;
			}
			mc_levelUpPopUp = new LevelUpPopUp();
			mc_levelUpPopUp.Name = "mc_levelUpPopUp";
			mc_levelUpPopUp.LevelUpVO = _playerProfileBridge.PlayerLevelUpData;
			base.Parent.AddChild(mc_levelUpPopUp);
			mc_levelUpPopUp.Show();
			mc_levelUpPopUp.CloseButton.TouchEnd += LevelUpEndHandler;
			mc_levelUpPopUp.PlayAnimation();
			_playerProfileBridge.PlayerLevelUpData = null;
		}

		/// <summary>
		/// Only a successful response updates the stored ad state.
		/// </summary>
		private void GetAdStateCallback(global::Game.GameAdsComponent.AdsRequestResponse obj)
		{
			if (base.Root != null && obj.Status == global::Game.UserInterfaceRequestResponse.RequestStatus.OK)
			{
				DoubleRewardAdState = obj.AdState;
			}
		}
	}
}
