/*
 * Runs the champion power-up and evolution screen for the champion whose id the inventory bridge
 * holds as selected. The player picks other champions from a scrollable list as materials, and the
 * screen previews the result through the bridge, showing stat rows, an experience or star preview,
 * and a cost on the action button. The screen has two modes that share one material list and one
 * action button. MaterialIndexes holds positions in the Champions list, so it must be cleared
 * whenever that list is rebuilt with a different filter. OnPush stores the mode, and OnFocusIn
 * applies it through ActiveMode and then calls RefreshData, which recomputes the preview and, when
 * asked, reloads Champions. Confirming sends the request through the bridge, and its callback
 * pushes a result menu and marks the data stale so the next focus reloads everything.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation.Easing;
using static Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Help;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Menus.PowerUp.Controls;
using UserInterface.Utilities;
using Color32 = Ixtarex.Engine.UI.Flash.Color32;
using Filter = Ixtarex.Engine.UI.Flash.Filters.Filter;
using GlowFilter = Ixtarex.Engine.UI.Flash.Filters.GlowFilter;
using Rectangle = Ixtarex.Engine.UI.Flash.Geom.Rectangle;
using Sprite = Ixtarex.Engine.UI.Flash.Display.Sprite;
using TouchEventArgs = Ixtarex.Engine.UI.Flash.Display.TouchEventArgs;

namespace UserInterface.Menus.PowerUp
{
	[FastAccessProvider]
	public class PowerUp : MenuBase
	{
		/// <summary>
		/// Sets the menu identifiers, the three stat types listed under the extra stat rows, and
		/// the filter used in evolution mode.
		/// </summary>
		public PowerUp()
		{
			base.Name = "menu_champPowerUp";
			this.ViewId = "menu_powerUp";
			this.TitleStrId = "menu.champions_info_btn_train";
			this.Mockup = "dh6_powerUp_evolution.png";
			// The order of ShowStats is the order of the base-stat rows after AdditionalStats in
			// StatsItemDataHandler, and its count is part of both stat lists' item counts.
			this.ShowStats = new List<Game.Stats.Type>();
			this.ShowStats.Add(0);
			this.ShowStats.Add((Game.Stats.Type)2);
			this.ShowStats.Add((Game.Stats.Type)3);
			// This filter is used as is in evolution mode. RefreshData replaces it with a power-up
			// filter that differs only in the ninth argument, which is false there and true here.
			this.Filter = new ChampionFilter(-1, -1, null, true, false, null, null, -1, new bool?(true), null, null, null);
		}

		[FastAccess(Name = "ListChampions")]
		public ScrollableListBase ListChampions
		{
			get
			{
				return this.list_champions;
			}
		}

		/// <summary>
		/// Every assignment, even of the current value, runs RefreshModeDisplay. OnPush writes
		/// _activeMode directly, so nothing visual changes until OnFocusIn assigns this property.
		/// </summary>
		[FastAccess(Name = "ActiveMode")]
		public PowerUpModes ActiveMode
		{
			get
			{
				return this._activeMode;
			}
			set
			{
				this._activeMode = value;
				this.RefreshModeDisplay();
			}
		}

		/// <summary>
		/// Filled from the bridge with the current Filter only when RefreshData runs with
		/// refreshAllList true. MaterialIndexes and the list's data indexes are positions in this
		/// list.
		/// </summary>
		[FastAccess(Name = "Champions")]
		public List<ChampionVO> Champions { get; private set; }

		[FastAccess(Name = "SelectedChampion")]
		public ChampionVO SelectedChampion { get; set; }

		/// <summary>
		/// Result of the bridge's preview for the chosen materials. It is set to null when the
		/// champion is already at max star, and both the star animation and the stat rows'
		/// powered-up values read it.
		/// </summary>
		[FastAccess(Name = "PreviewChampion")]
		public ChampionVO PreviewChampion { get; set; }

		/// <summary>
		/// Positions in Champions chosen as materials, kept in pick order. Slot i of list_materials
		/// shows MaterialIndexes[i], and GetMaterialUniqueIds turns these positions into ids for
		/// previews and requests.
		/// </summary>
		[FastAccess(Name = "MaterialIndexes")]
		public List<int> MaterialIndexes { get; set; } = new List<int>();

		/// <summary>
		/// Rows shown before the ShowStats rows. RefreshData rebuilds it with one row in power-up
		/// mode and two in evolution mode.
		/// </summary>
		[FastAccess(Name = "AdditionalStats")]
		public List<PowerUpStat> AdditionalStats { get; set; } = new List<PowerUpStat>();

		[FastAccess(Name = "ShowStats")]
		public List<Game.Stats.Type> ShowStats { get; set; }

		/// <summary>
		/// Taken from the evolution cost data and set to null in power-up mode.
		/// MaterialsItemDataHandler reads only its first key and first value.
		/// </summary>
		[FastAccess(Name = "EvolutionRequirements")]
		public Dictionary<int, int> EvolutionRequirements { get; set; }

		/// <summary>
		/// Cap on material picks, checked in ChampionsItemTapHandler and copied to the champion
		/// list on a full refresh. It is DisplayStar in evolution, the filtered inventory count in
		/// power-up, and 0 at max star.
		/// </summary>
		[FastAccess(Name = "MaxSelectableItems")]
		public int MaxSelectableItems { get; set; }

		[FastAccess(Name = "Filter")]
		public ChampionFilter Filter { get; set; }

		/// <summary>
		/// Builds the whole display tree at fixed coordinates. Mode-specific controls go under
		/// mc_powerUp or mc_evolution so RefreshModeDisplay can switch modes by toggling those two
		/// sprites.
		/// </summary>
		protected override void Init()
		{
			base.Init();
			this.tf_explanation = new TextBase();
			this.tf_explanation.Name = "tf_explanation";
			this.tf_explanation.X = 28f;
			this.tf_explanation.Y = 130f;
			this.tf_explanation.Width = 1000f;
			this.tf_explanation.Height = 120f;
			this.tf_explanation.FontName = "Roboto-Bold";
			this.tf_explanation.FontSize = 35;
			this.tf_explanation.TextColor = 15396086u;
			this.tf_explanation.Align = (TextFormatAlign)2;
			this.tf_explanation.VAlign = (TextFormatVAlign)3;
			this.tf_explanation.UseDefaultShadow = false;
			this.tf_explanation.Multiline = true;
			this.tf_explanation.Visible = true;
			this.AddChild(this.tf_explanation);
			this.mc_listBg = new BitmapBase(commonMisc.frame_background01);
			this.mc_listBg.Name = "mc_listBg";
			this.mc_listBg.X = 104f;
			this.mc_listBg.Y = 285f;
			this.mc_listBg.Width = 845f;
			this.AddChild(this.mc_listBg);
			Rectangle listBounds = new Rectangle(0f, 0f, 780f, 720f);
			Rectangle scrollingMask = new Rectangle(0f, 0f, 780f, 660f);
			// The champion list clips its scrolling to 780x660 inside 780x720 bounds, and the
			// extra mask spans y -27 to 741.
			this.list_champions = new ScrollableListBase((ListStrategies)1, typeof(ChampionInventoryChampionPortraitItem), listBounds, new Rectangle?(scrollingMask), 0.75f, 5, 22f, 14f, false, 0.1f, 0.1f, 0.75f, 20f);
			this.list_champions.Name = "list_champions";
			this.list_champions.X = 152f;
			this.list_champions.Y = 330f;
			this.list_champions.AddMask(new Rectangle(0f, -27f, 780f, 768f));
			this.list_champions.SfxItemSelect = "sfx_ui_item_select";
			this.list_champions.SfxItemDeselect = "sfx_ui_item_deselect";
			this.list_champions.DeselectWhenSelected = true;
			this.list_champions.DeselectOldest = false;
			this.AddChild(this.list_champions);
			this.tf_emptyList = new TextBase();
			this.tf_emptyList.Name = "tf_emptyList";
			// Centred over the list: X = 152 + 10 = 162, Y = 330 + 720 * 0.5 = 690, width = 780 -
			// 20 = 760.
			this.tf_emptyList.X = this.list_champions.X + 10f;
			this.tf_emptyList.Y = this.list_champions.Y + listBounds.Height * 0.5f;
			this.tf_emptyList.Width = listBounds.Width - 20f;
			this.tf_emptyList.FontName = "Roboto";
			this.tf_emptyList.FontSize = 30;
			this.tf_emptyList.TextColor = 8950472u;
			this.tf_emptyList.StringID = "menu.trainchampion_empty_list";
			this.tf_emptyList.Visible = false;
			this.AddChild(this.tf_emptyList);
			this.mc_scrollIndicator = new SimpleScrollIndicator(8f, 9f);
			this.mc_scrollIndicator.Name = "mc_scrollIndicator";
			this.mc_scrollIndicator.Thumb = new BitmapBase(commonMisc.scrolling01);
			this.mc_scrollIndicator.Thumb.Name = "mc_thumb";
			this.mc_scrollIndicator.MouseChildren = false;
			this.mc_scrollIndicator.MouseEnabled = false;
			this.mc_scrollIndicator.X = 920f;
			this.mc_scrollIndicator.Y = 330f;
			this.mc_scrollIndicator.FixesThumbHeight = true;
			// The indicator's thumb range is driven by ChampionsItemsScrollHandler.
			this.mc_scrollIndicator.Track.Height = 700f;
			BitmapBase separator = new BitmapBase(menuHeroInventory.separator01);
			separator.Name = "mc_separator1";
			separator.MouseChildren = false;
			separator.MouseEnabled = false;
			separator.X = 152f;
			separator.Y = 262f;
			separator.Width = 749f;
			separator = new BitmapBase(menuHeroInventory.separator01);
			separator.Name = "mc_separator2";
			separator.MouseChildren = false;
			separator.MouseEnabled = false;
			separator.X = 152f;
			separator.Y = 972f;
			separator.Width = 749f;
			BitmapBase deco = new BitmapBase(menuGearUp.item_ornament);
			deco.Name = "mc_deco";
			deco.MouseChildren = false;
			deco.MouseEnabled = false;
			deco.X = 1197f;
			deco.Y = 113f;
			deco.Alpha = 0.1f;
			this.AddChild(deco);
			this.mc_powerUp = new Sprite();
			this.mc_powerUp.Name = "mc_powerUp";
			this.AddChild(this.mc_powerUp);
			// The listBounds variable is reused. The power-up stat list is one column with a
			// 600x330 area used both as bounds and as scroll rect.
			listBounds = new Rectangle(0f, 0f, 600f, 330f);
			this.list_stats_powerUp = new ScrollableListBase((ListStrategies)1, typeof(PowerUpStatItem), listBounds, new Rectangle?(listBounds), 1f, 1, 16f, 0f, false, 0.1f, 0.1f, 0.75f, 20f);
			this.list_stats_powerUp.Name = "list_stats_powerUp";
			this.list_stats_powerUp.X = 1240f;
			this.list_stats_powerUp.Y = 526f;
			this.list_stats_powerUp.AddMask();
			this.mc_powerUp.AddChild(this.list_stats_powerUp);
			// The progress bar for the selected champion's current level. Its label shows the
			// level-up or max-level text set in RefreshData.
			this.cmp_experience = new ProgressBar(menuHeroInventory.xpBarFill);
			this.cmp_experience.Name = "cmp_experience";
			this.cmp_experience.X = 1220f;
			this.cmp_experience.Y = 415f;
			this.cmp_experience.SetWidth(502f);
			this.cmp_experience.IsFillMoving = true;
			this.cmp_experience.TextfieldLabel.X = 530f;
			this.cmp_experience.TextfieldLabel.Y = 15f;
			this.cmp_experience.TextfieldLabel.FontName = "Roboto-Bold";
			this.cmp_experience.TextfieldLabel.FontSize = 30;
			this.cmp_experience.TextfieldLabel.TextColor = 6683171u;
			this.cmp_experience.TextfieldLabel.Align = 0;
			this.cmp_experience.TextfieldLabel.UseDefaultShadow = false;
			this.cmp_experience.TextfieldLabel.IsUpperCase = true;
			this.mc_powerUp.AddChild(this.cmp_experience);
			this.mc_expGlow = new BitmapBase(menuHeroInventory.xpBarFill02_glow);
			this.mc_expGlow.Name = "mc_expGlow";
			this.mc_expGlow.X = -20f;
			this.mc_expGlow.Y = -20f;
			this.mc_expGlow.Visible = false;
			// Each AddChildAt(..., 0) pushes earlier children up. After the three calls the order
			// from back to front is background rectangle, preview bar, glow, and then the bar's
			// own content, so the preview bar shows behind the current fill.
			this.cmp_experience.AddChildAt(this.mc_expGlow, 0);
			this.cmp_previewExperience = new ProgressBar(menuHeroInventory.xpBarFill02_body);
			this.cmp_previewExperience.Name = "cmp_previewExperience";
			this.cmp_previewExperience.IsFillMoving = false;
			this.cmp_previewExperience.SetWidth(502f);
			// Starts empty, and RefreshData tweens it to the previewed percent.
			this.cmp_previewExperience.Percent = 0f;
			this.cmp_experience.AddChildAt(this.cmp_previewExperience, 0);
			Sprite sprite = Draw.DrawRectangle(0f, -1f, 504f, 41f, 2238783u, null);
			sprite.Name = "mc_xpBarBackground";
			this.cmp_experience.AddChildAt(sprite, 0);
			separator = new BitmapBase(menuHeroInventory.separator01);
			separator.Name = "mc_separator";
			separator.X = 1164f;
			separator.Y = 482f;
			separator.Width = 618f;
			this.mc_powerUp.AddChild(separator);
			// Portrait of the selected champion in power-up mode.
			this.btn_championPowerUp = new ChampionPortraitItem();
			this.btn_championPowerUp.Name = "btn_championPowerUp";
			this.btn_championPowerUp.X = 1495f;
			this.btn_championPowerUp.Y = 300f;
			this.btn_championPowerUp.HolderScale = 0.8f;
			this.btn_championPowerUp.IsMainSelected = true;
			this.btn_championPowerUp.UseTapEvent = true;
			this.mc_powerUp.AddChild(this.btn_championPowerUp);
			this.mc_evolution = new Sprite();
			this.mc_evolution.Name = "mc_evolution";
			this.mc_evolution.Y = 86f;
			this.AddChild(this.mc_evolution);
			listBounds = new Rectangle(0f, 0f, 960f, 330f);
			// The evolution stat list uses two columns over 960x330, so its rows wrap in pairs.
			this.list_stats_evolution = new ScrollableListBase((ListStrategies)1, typeof(PowerUpStatItem), listBounds, new Rectangle?(listBounds), 1f, 2, 12f, 28f, false, 0.1f, 0.1f, 0.75f, 20f);
			this.list_stats_evolution.Name = "list_stats_evolution";
			this.list_stats_evolution.X = 990f;
			this.list_stats_evolution.Y = 660f;
			this.list_stats_evolution.AddMask();
			this.mc_evolution.AddChild(this.list_stats_evolution);
			separator = new BitmapBase(menuHeroInventory.separator01);
			separator.Name = "mc_separator";
			separator.X = 990f;
			separator.Y = 616f;
			this.mc_evolution.AddChild(separator);
			this.tf_evolutionMaxed = new TextBase();
			this.tf_evolutionMaxed.Name = "tf_evolutionMaxed";
			this.tf_evolutionMaxed.X = 1137f;
			this.tf_evolutionMaxed.Y = 460f;
			this.tf_evolutionMaxed.Width = 690f;
			this.tf_evolutionMaxed.FontName = "BebasNeue";
			this.tf_evolutionMaxed.FontSize = 80;
			this.tf_evolutionMaxed.TextColor = 15396086u;
			this.tf_evolutionMaxed.UseDefaultShadow = true;
			this.tf_evolutionMaxed.StringID = "menu.promotechampion_max_star_level";
			this.tf_evolutionMaxed.Visible = false;
			this.mc_evolution.AddChild(this.tf_evolutionMaxed);
			// Holds the material slots. Its ItemCount is the slot count, and
			// MaterialsCreateItemHandler builds each slot.
			this.list_materials = new ListBase();
			this.list_materials.Name = "list_materials";
			this.list_materials.X = 1495f;
			this.list_materials.Y = 290f;
			this.list_materials.CreateItemFunction = new ListView.CreateItemDelegate(this.MaterialsCreateItemHandler);
			this.mc_evolution.AddChild(this.list_materials);
			this.btn_championEvolution = new EvolutionChampionItem();
			this.btn_championEvolution.Name = "btn_championEvolution";
			this.btn_championEvolution.X = 1495f;
			this.btn_championEvolution.Y = 214f;
			this.btn_championEvolution.IsMainSelected = true;
			this.btn_championEvolution.HolderScale = 0.8f;
			this.btn_championEvolution.UseTapEvent = true;
			// Adding EmptyStarAsset and then StarAsset to the same parent puts the filled star
			// above the empty one.
			this.btn_championEvolution.StarAsset.Parent.AddChild(this.btn_championEvolution.EmptyStarAsset);
			this.btn_championEvolution.StarAsset.Parent.AddChild(this.btn_championEvolution.StarAsset);
			this.btn_championEvolution.EmptyStarAsset.Type = UserInterface.Controls.StarComponent.StarType.Weak;
			this.btn_championEvolution.EmptyStarAsset.X = 40f;
			this.btn_championEvolution.EmptyStarAsset.Y = 216f;
			this.mc_evolution.AddChild(this.btn_championEvolution);
			// btn_evolve and btn_powerUp both switch modes through SwitchTouchEndHandler.
			// RefreshModeDisplay disables and dims whichever one matches the current mode.
			this.btn_evolve = new SimpleButton(commonButton.btn_large);
			this.btn_evolve.Name = "btn_evolve";
			this.btn_evolve.ScaleX = 0.95f;
			this.btn_evolve.ScaleY = 0.95f;
			this.btn_evolve.X = 550f;
			this.btn_evolve.Y = 1000f;
			this.btn_evolve.Label = "EVOLVE";
			this.btn_evolve.Textfield.Filters = new Filter[]
			{
				new GlowFilter(Color32.FromARGB(1711276032u), 6f, 6f, 2f, false)
			};
			this.btn_powerUp = new SimpleButton(commonButton.btn_large);
			this.btn_powerUp.Name = "btn_powerUp";
			this.btn_powerUp.ScaleX = 0.95f;
			this.btn_powerUp.ScaleY = 0.95f;
			this.btn_powerUp.X = 150f;
			this.btn_powerUp.Y = 1000f;
			this.btn_powerUp.Label = "POWER-UP";
			this.btn_powerUp.Textfield.Filters = new Filter[]
			{
				new GlowFilter(Color32.FromARGB(1711276032u), 6f, 6f, 2f, false)
			};
			// The purchase button that runs the current mode's action. Cost stays -1 until
			// RefreshData sets it from the preview, and ActionTouchEndHandler compares it with the
			// player's currency.
			this.btn_action = new PurchaseButton2();
			this.btn_action.Name = "btn_action";
			this.btn_action.X = 1206f;
			this.btn_action.Y = 960f;
			this.btn_action.CurrencyId = "Soft";
			this.btn_action.Cost = -1f;
			this.btn_action.LabelID = "menu.champions_info_btn_train";
			this.btn_action.SfxTouchEnd = "sfx_ui_button_purchase";
			// Turkish gets smaller cost and label fonts than other languages.
			this.btn_action.CostFontSize = ((LocalizationManager.CurrentLanguage == LanguageInfo.Turkish) ? 50 : 55);
			this.btn_action.LabelFontSize = ((LocalizationManager.CurrentLanguage == LanguageInfo.Turkish) ? 45 : 50);
			this.AddChild(this.btn_action);
			this.btn_help = new SimpleButton(commonButton.button_help);
			this.btn_help.Name = "btn_help";
			this.btn_help.SfxTouchEnd = null;
			this.btn_help.X = 1940f;
			this.btn_help.Y = 140f;
			this.AddChild(this.btn_help);
			this.mc_arrowHolder = new Sprite();
			this.mc_arrowHolder.Name = "mc_arrowHolder";
			this.mc_arrowHolder.X = 1545f;
			this.mc_arrowHolder.Y = 328f;
			this.mc_arrowHolder.MouseChildren = false;
			this.mc_arrowHolder.MouseEnabled = false;
			this.AddChild(this.mc_arrowHolder);
			// Fetched once here. Destroy sets it to null, and the confirmation and callback
			// handlers return early when it is null.
			this._inventoryBridge = base.Root.GetBridge<InventoryBridge>();
			// Both targets are unregistered in Destroy under the same keys.
			this.TutorialBridgeRef.RegisterTarget("powerup_btn_powerup", this.btn_action, 0f, 0f, null);
			this.TutorialBridgeRef.RegisterTarget("powerup_list_champions", this.list_champions, 0f, 0f, null);
		}

		/// <summary>
		/// Unregisters the tutorial targets and releases the bridge, then stops every running
		/// tween: the arrows, the experience preview and the star chain.
		/// </summary>
		protected override void Destroy()
		{
			this.TutorialBridgeRef.UnregisterTarget("powerup_btn_powerup");
			this.TutorialBridgeRef.UnregisterTarget("powerup_list_champions");
			base.Destroy();
			this._inventoryBridge = null;
			this.ClearArrowTweens();
			if (this.tween_expPreview != null)
			{
				this.tween_expPreview.Kill();
			}
			this.KillStarAnimation();
		}

		/// <summary>
		/// Handlers are attached only while the menu is focused. UnregisterFocusedListeners removes
		/// the same set, so a handler added here must also be removed there.
		/// </summary>
		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			this.btn_action.TouchEnd += this.ActionTouchEndHandler;
			this.btn_evolve.TouchEnd += this.SwitchTouchEndHandler;
			this.btn_powerUp.TouchEnd += this.SwitchTouchEndHandler;
			this.btn_help.TouchEnd += this.HelpBtnTouchEndHandler;
			this.list_materials.ItemData += this.MaterialsItemDataHandler;
			this.list_materials.ItemTouchEnd += this.MaterialsItemTouchEndHandler;
			this.list_stats_powerUp.ItemData += this.StatsItemDataHandler;
			this.list_stats_evolution.ItemData += this.StatsItemDataHandler;
			this.list_champions.ItemData += this.ChampionsItemDataHandler;
			this.list_champions.ItemTap += this.ChampionsItemTapHandler;
			this.list_champions.ItemSelect += this.ChampionsItemSelectionHandler;
			this.list_champions.ItemDeselect += this.ChampionsItemDeselectionHandler;
			this.list_champions.Scroll += this.ChampionsItemsScrollHandler;
			this.list_champions.ItemCountSet += this.ChampionsItemCountSetHandler;
			this.list_champions.ResumeScrolling();
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			this.btn_action.TouchEnd -= this.ActionTouchEndHandler;
			this.btn_evolve.TouchEnd -= this.SwitchTouchEndHandler;
			this.btn_powerUp.TouchEnd -= this.SwitchTouchEndHandler;
			this.btn_help.TouchEnd -= this.HelpBtnTouchEndHandler;
			this.list_materials.ItemData -= this.MaterialsItemDataHandler;
			this.list_materials.ItemTouchEnd -= this.MaterialsItemTouchEndHandler;
			this.list_stats_powerUp.ItemData -= this.StatsItemDataHandler;
			this.list_stats_evolution.ItemData -= this.StatsItemDataHandler;
			this.list_champions.ItemData -= this.ChampionsItemDataHandler;
			this.list_champions.ItemTap -= this.ChampionsItemTapHandler;
			this.list_champions.ItemSelect -= this.ChampionsItemSelectionHandler;
			this.list_champions.ItemDeselect -= this.ChampionsItemDeselectionHandler;
			this.list_champions.Scroll -= this.ChampionsItemsScrollHandler;
			this.list_champions.ItemCountSet -= this.ChampionsItemCountSetHandler;
			this.list_champions.BlockScrolling();
		}

		/// <summary>
		/// The mode defaults to PowerUp for each push and is overridden only by a PowerUpModes
		/// parameter. The field is set rather than the property, which keeps display work out of
		/// the push.
		/// </summary>
		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			this._activeMode = PowerUpModes.PowerUp;
			if (e.Param != null && e.Param is PowerUpModes)
			{
				this._activeMode = (PowerUpModes)e.Param;
			}
		}

		/// <summary>
		/// Returning to this menu from another one, such as help or the result screen, reloads
		/// nothing unless something set IsDataUpToDate to false, as the transaction callbacks do.
		/// </summary>
		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			if (this.IsDataUpToDate)
			{
				return;
			}
			// A SelectedChampionID of -1 means no champion was chosen. In that case the menu shows
			// an error alert and pops back to ChampionInventory instead of loading.
			if (this._inventoryBridge.SelectedChampionID != -1)
			{
				// The id goes into the current filter. In power-up mode RefreshData builds a new
				// filter and sets ExceptionId again there.
				this.Filter.ExceptionId = this._inventoryBridge.SelectedChampionID;
			}
			else
			{
				this.Root.GetControl<GenericAlert>().Alert("PowerUp menu accessed without a selected Champion", "Error", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true);
				base.MenuStack.PopAllAbove(typeof(ChampionInventory));
				return;
			}
			// Reassigning the stored mode through the property applies that mode's visuals before
			// the data refresh.
			this.ActiveMode = this._activeMode;
			this.RefreshData(true);
			this.list_champions.DisplayList(0);
			this.IsDataUpToDate = true;
		}

		/// <summary>
		/// Compares the player's balance with Cost truncated to int, so a cost of 1500.7 needs
		/// 1500. If the balance is enough, the action runs for the current mode, which starts with
		/// a confirmation popup; otherwise the not-enough-currency popup is shown.
		/// </summary>
		private void ActionTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (this._inventoryBridge.Profile.GetCurrencyAmount(this.btn_action.CurrencyId) >= (int)this.btn_action.Cost)
			{
				if (this.ActiveMode == PowerUpModes.Evolution)
				{
					this.EvolutionAction();
					return;
				}
				this.PowerUpAction();
				return;
			}
			else
			{
				this.ShowNotEnoughCurrencyPopUp(this.btn_action.CurrencyId, (int)this.btn_action.Cost);
			}
		}

		private void SwitchTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Materials are cleared first because RefreshData previews them before reloading
			// Champions under the new mode's filter, and old positions would otherwise resolve
			// against the old list.
			this.MaterialIndexes.Clear();
			if (this.ActiveMode == PowerUpModes.Evolution)
			{
				this.ActiveMode = PowerUpModes.PowerUp;
			}
			else
			{
				this.ActiveMode = PowerUpModes.Evolution;
			}
			this.RefreshData(true);
		}

		/// <summary>
		/// Builds one material slot at 0.8 scale with its animation and touch sound turned off.
		/// </summary>
		private DisplayObject MaterialsCreateItemHandler(int itemIndex, object[] args)
		{
			return new EvolutionChampionItem
			{
				Name = "item_" + itemIndex,
				ScaleX = 0.8f,
				ScaleY = 0.8f,
				AnimationEnabled = false,
				SfxTouchEnd = null
			};
		}

		/// <summary>
		/// Fills material slot e.ItemIndex. Slots past the chosen materials are empty, and their
		/// empty-star hint is the first requirement key while the slot index is below the first
		/// requirement value. Example: requirements {3: 2} with no materials gives slots 0 and 1 a
		/// hint of 3, and later slots 0.
		/// </summary>
		private void MaterialsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			EvolutionChampionItem evolutionChampionItem = (EvolutionChampionItem)e.DisplayItem;
			if (e.ItemIndex >= this.MaterialIndexes.Count)
			{
				evolutionChampionItem.IsEmpty = true;
				evolutionChampionItem.ChampionVO = null;
				if (this.EvolutionRequirements != null && this.EvolutionRequirements.Values.FirstOrDefault<int>() > e.ItemIndex)
				{
					evolutionChampionItem.EmptyStar = this.EvolutionRequirements.Keys.FirstOrDefault<int>();
				}
				else
				{
					evolutionChampionItem.EmptyStar = 0;
				}
			}
			else
			{
				// A filled slot shows the champion at the stored list position for that slot.
				ChampionVO championVO = this.Champions.ElementAtOrDefault(this.MaterialIndexes[e.ItemIndex]);
				evolutionChampionItem.IsEmpty = false;
				evolutionChampionItem.ChampionVO = championVO;
			}
			// Every slot carries the selected champion's DisplayStar, and its position on the arc
			// comes from SetMaterialPosition.
			evolutionChampionItem.EvolutionStar = this.SelectedChampion.DisplayStar;
			this.SetMaterialPosition(evolutionChampionItem, e.ItemIndex);
		}

		/// <summary>
		/// Tapping a filled slot removes that material. Slot i maps to MaterialIndexes[i], so
		/// RemoveAt drops the matching pick, and the loop below then finds the same champion among
		/// the list's selected indexes to clear its selection.
		/// </summary>
		private void MaterialsItemTouchEndHandler(object sender, ListViewItemEventArgs e)
		{
			EvolutionChampionItem evolutionChampionItem = (EvolutionChampionItem)e.DisplayItem;
			if (evolutionChampionItem.IsEmpty)
			{
				return;
			}
			base.Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_item_deselect");
			this.MaterialIndexes.RemoveAt(e.ItemIndex);
			int removedIndex = -1;
			foreach (int selectedIndex in this.list_champions.SelectedIndexes)
			{
				// A portrait that is on screen is compared by UniqueID and unselected directly.
				// Otherwise the champion is looked up in Champions by the data index.
				ChampionPortraitItem championPortraitItem = this.list_champions.GetItemByDataIndex(selectedIndex) as ChampionPortraitItem;
				if (championPortraitItem != null)
				{
					if (championPortraitItem.ChampionVO.UniqueID == evolutionChampionItem.UniqueID)
					{
						championPortraitItem.IsSelected = false;
						removedIndex = selectedIndex;
						break;
					}
				}
				else
				{
					ChampionVO championVO = this.Champions.ElementAtOrDefault(selectedIndex);
					if (championVO != null && championVO.UniqueID == evolutionChampionItem.UniqueID)
					{
						removedIndex = selectedIndex;
						break;
					}
				}
			}
			evolutionChampionItem.IsEmpty = true;
			evolutionChampionItem.ChampionVO = null;
			if (removedIndex > -1)
			{
				this.list_champions.SelectedIndexes.Remove(removedIndex);
			}
			// Setting the count to 0 and back forces every slot to request its data again, so the
			// remaining materials shift left into the freed slot.
			this.list_materials.ItemCount = 0;
			this.list_materials.ItemCount = this.SelectedChampion.DisplayStar;
			// A partial refresh updates the preview and cost but keeps the champion list and its
			// scroll position.
			this.RefreshData(false);
		}

		/// <summary>
		/// Shared by both stat lists. Rows below AdditionalStats.Count come from AdditionalStats
		/// and later rows from ShowStats. Example: in evolution mode there are 2 extra rows, so row
		/// 3 shows ShowStats[1].
		/// </summary>
		private void StatsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			PowerUpStatItem powerUpStatItem = (PowerUpStatItem)e.DisplayItem;
			if (e.ItemIndex < this.AdditionalStats.Count)
			{
				int index = e.ItemIndex;
				PowerUpStat powerUpStat = this.AdditionalStats[index];
				powerUpStatItem.StatName = powerUpStat.StatName;
				powerUpStatItem.StatValue = powerUpStat.StatValue;
				powerUpStatItem.StatPoweredUp = powerUpStat.StatModified;
				return;
			}
			int statIndex = e.ItemIndex - this.AdditionalStats.Count;
			powerUpStatItem.StatName = this.SelectedChampion.GetStatName((int)this.ShowStats[statIndex]);
			// Base stats are rounded to whole numbers for display, and the preview value is
			// rounded the same way.
			powerUpStatItem.StatValue = (float)Math.Round((double)this.SelectedChampion.GetBaseStat((int)this.ShowStats[statIndex]));
			if (this.PreviewChampion != null)
			{
				powerUpStatItem.StatPoweredUp = (float)Math.Round((double)this.PreviewChampion.GetBaseStat((int)this.ShowStats[statIndex]));
				return;
			}
			// Without a preview, this constant is assigned in place of a preview value.
			powerUpStatItem.StatPoweredUp = -2.14748365E+09f;
		}

		/// <summary>
		/// Fills a champion portrait. Indexes past Champions and items of another type are left
		/// untouched.
		/// </summary>
		private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			ChampionVO championVO = this.Champions.ElementAtOrDefault(e.ItemIndex);
			ChampionInventoryChampionPortraitItem championInventoryChampionPortraitItem = e.DisplayItem as ChampionInventoryChampionPortraitItem;
			if (championInventoryChampionPortraitItem == null || championVO == null)
			{
				return;
			}
			// An unavailable champion is shown locked and grayed, and the lines below also make it
			// ignore touches.
			championInventoryChampionPortraitItem.IsLocked = (championInventoryChampionPortraitItem.IsGrayedOut = !championVO.IsAvailable);
			championInventoryChampionPortraitItem.ChampionVO = championVO;
			championInventoryChampionPortraitItem.IsEmpty = false;
			championInventoryChampionPortraitItem.IsSelectedIconInverted = true;
			championInventoryChampionPortraitItem.IsMainSelected = false;
			// The selection state is read from MaterialIndexes, so a reused portrait shows the
			// right state after scrolling.
			championInventoryChampionPortraitItem.IsSelected = this.CheckIsChampionSelected(e.ItemIndex);
			championInventoryChampionPortraitItem.IsLending = championVO.IsLending;
			// The material mark is set for champions below 2 stars that are not locked.
			championInventoryChampionPortraitItem.IsMaterial = (championVO.Star < 2 && !championVO.IsLocked);
			championInventoryChampionPortraitItem.MouseEnabled = championVO.IsAvailable;
			championInventoryChampionPortraitItem.MouseChildren = championVO.IsAvailable;
		}

		/// <summary>
		/// Tapping the main-selected portrait refreshes, fully only in evolution mode. Tapping a
		/// chosen champion removes it, and any other tap adds it while under MaxSelectableItems;
		/// taps over the cap change nothing here.
		/// </summary>
		private void ChampionsItemTapHandler(object sender, ListViewItemEventArgs e)
		{
			if (((ChampionPortraitItem)e.DisplayItem).IsMainSelected)
			{
				this.RefreshData(this.ActiveMode == PowerUpModes.Evolution);
				return;
			}
			if (this.MaterialIndexes.Contains(e.ItemIndex))
			{
				this.MaterialIndexes.Remove(e.ItemIndex);
				this.RefreshData(false);
				return;
			}
			if (this.MaterialIndexes.Count < this.MaxSelectableItems)
			{
				this.MaterialIndexes.Add(e.ItemIndex);
				this.RefreshData(false);
			}
		}

		/// <summary>
		/// Mirrors the list's own selection events onto the portrait's selected look.
		/// </summary>
		private void ChampionsItemSelectionHandler(object sender, ListViewItemEventArgs e)
		{
			ChampionPortraitItem championPortraitItem = (ChampionPortraitItem)e.DisplayItem;
			if (championPortraitItem != null)
			{
				championPortraitItem.IsSelected = true;
			}
		}

		private void ChampionsItemDeselectionHandler(object sender, ListViewItemEventArgs e)
		{
			ChampionPortraitItem championPortraitItem = (ChampionPortraitItem)e.DisplayItem;
			if (championPortraitItem != null)
			{
				championPortraitItem.IsSelected = false;
			}
		}

		/// <summary>
		/// The indicator hides when nearly everything fits (Percent of 0.98 or more) or the list is
		/// empty.
		/// </summary>
		private void ChampionsItemsScrollHandler(object sender, ScrollEventArgs e)
		{
			if (e.Percent >= 0.98f || this.list_champions.ItemCount == 0)
			{
				this.mc_scrollIndicator.Visible = false;
				return;
			}
			// The position is pinned to 0 or MaxPosition at either end. In between it moves
			// against the scroll delta, so a position of 100 with DeltaPos.Y = 15 becomes 85.
			this.mc_scrollIndicator.SetProperties(0f, e.MaxPosition, e.Percent);
			if (this.list_champions.AtBeginning)
			{
				this.mc_scrollIndicator.SetPosition(0f);
			}
			else if (this.list_champions.AtEnd)
			{
				this.mc_scrollIndicator.SetPosition(e.MaxPosition);
			}
			else
			{
				this.mc_scrollIndicator.SetPosition(this.mc_scrollIndicator.Position - e.DeltaPos.Y);
			}
			this.mc_scrollIndicator.RefreshThumb();
			this.mc_scrollIndicator.Visible = true;
		}

		/// <summary>
		/// Shows the empty-list text whenever the champion list's item count is set to 0.
		/// </summary>
		private void ChampionsItemCountSetHandler(object sender, EventArgs e)
		{
			this.tf_emptyList.Visible = (this.list_champions.ItemCount == 0);
		}

		private void HelpBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Opens help on the PowerUp group, or the Evolution group in evolution mode.
			HelpParams param = new HelpParams(HelpGroups.PowerUp, 0);
			if (this.ActiveMode == PowerUpModes.Evolution)
			{
				param.Group = HelpGroups.Evolution;
			}
			base.MenuStack.Push(typeof(Help.Help), param);
		}

		/// <summary>
		/// Spawns one arrow that shrinks from scale 4 to 1.5 and fades in over 800 ms after a 150
		/// ms delay. When it finishes, a star particle behind it drifts off at a random angle of 0
		/// to 358 degrees and removes itself. Only the arrow tween is kept in list_arrowTweens; the
		/// particle lives under mc_arrowHolder, so ClearArrowTweens removes it with the holder's
		/// children.
		/// </summary>
		private void PlayArrowAnimation()
		{
			Random rand = new Random();
			this.mc_arrowHolder.Visible = true;
			// The arrow sprite is first added to the menu by GenerateArrowAsset, then added under
			// mc_arrowHolder.
			Sprite arrowContainer = this.GenerateArrowAsset();
			this.mc_arrowHolder.AddChild(arrowContainer);
			arrowContainer.Alpha = 0.25f;
			arrowContainer.ScaleX = 4f;
			arrowContainer.ScaleY = 4f;
			TweenDelegate onCompleteLambda = delegate(ITween token, object param)
			{
				if (token.Target.Parent != null)
				{
					token.Target.Parent.RemoveChild(token.Target);
				}
			};
			TweenDelegate onCompleteExplore = delegate(ITween token, object param)
			{
				BitmapBase bitmapBase = new BitmapBase(commonIcons.emitter_star1);
				Colorize.Tint(bitmapBase, 6156578u, 80);
				bitmapBase.ScaleX = 1.25f;
				bitmapBase.ScaleY = 1.25f;
				bitmapBase.Center();
				this.mc_arrowHolder.AddChildAt(bitmapBase, 0);
				TweenMax.To(bitmapBase, 1000, new
				{
					RotationZ = 90,
					Alpha = 0.25f,
					Physics2D = new
					{
						Velocity = 30,
						Angle = rand.Next(0, 359),
						Gravity = 0,
						Friction = 1.5f
					},
					OnComplete = onCompleteLambda
				}, int.MinValue, null);
			};
			arrowContainer.Visible = true;
			TweenMax item = TweenMax.To(arrowContainer, 800, new
			{
				Delay = 150,
				ScaleX = 1.5f,
				ScaleY = 1.5f,
				Y = -10,
				Alpha = 1f,
				RotationZ = -1,
				Ease = new EaseDelegate(Exponential.EaseOut),
				OnComplete = onCompleteExplore
			}, int.MinValue, null);
			this.list_arrowTweens.Add(item);
		}

		/// <summary>
		/// Hides the holder, removes its arrows and particles, kills the stored arrow tweens and
		/// empties the list. RefreshData calls it before starting a new arrow, and
		/// RefreshModeDisplay and Destroy call it too.
		/// </summary>
		private void ClearArrowTweens()
		{
			this.mc_arrowHolder.Visible = false;
			this.mc_arrowHolder.RemoveAllChildren();
			if (this.list_arrowTweens != null)
			{
				this.list_arrowTweens.ForEach(delegate(TweenMax tween)
				{
					tween.Kill();
				});
			}
			this.list_arrowTweens.Clear();
		}

		/// <summary>
		/// Stacks a plain outline arrow under a tinted filled arrow, both centred at half scale, so
		/// the sprite's origin is the arrow's centre.
		/// </summary>
		private Sprite GenerateArrowAsset()
		{
			Sprite sprite = new Sprite();
			sprite.Name = "mc_arrow";
			this.AddChild(sprite);
			BitmapBase bitmapBase = new BitmapBase(commonIcons.icon_simple_arrow_outline);
			bitmapBase.Name = "mc_arrowAsset";
			bitmapBase.ScaleX = 0.5f;
			bitmapBase.ScaleY = 0.5f;
			bitmapBase.Center();
			sprite.AddChild(bitmapBase);
			bitmapBase = new BitmapBase(commonIcons.icon_simple_arrow);
			bitmapBase.Name = "mc_arrowAsset";
			bitmapBase.ScaleX = 0.5f;
			bitmapBase.ScaleY = 0.5f;
			bitmapBase.Center();
			Colorize.Tint(bitmapBase, 6156578u, 100);
			sprite.AddChild(bitmapBase);
			return sprite;
		}

		/// <summary>
		/// Switches the visible group, disables and dims the switch button for the current mode,
		/// and sets the action label and title. The title is also pushed to the FreemiumBar. A mode
		/// other than these two only clears the arrows and updates the bar title.
		/// </summary>
		private void RefreshModeDisplay()
		{
			this.ClearArrowTweens();
			PowerUpModes activeMode = this._activeMode;
			if (activeMode != PowerUpModes.PowerUp)
			{
				if (activeMode == PowerUpModes.Evolution)
				{
					this.mc_evolution.Visible = true;
					this.mc_powerUp.Visible = false;
					this.mc_arrowHolder.Visible = false;
					this.btn_powerUp.MouseChildren = true;
					this.btn_powerUp.MouseEnabled = true;
					this.btn_powerUp.Alpha = 1f;
					this.btn_evolve.MouseChildren = false;
					this.btn_evolve.MouseEnabled = false;
					this.btn_evolve.Alpha = 0.5f;
					this.btn_action.Y = 972f;
					if (this.SelectedChampion != null)
					{
						// This uses Star, while RefreshData later sets the slot count from
						// DisplayStar.
						this.list_materials.ItemCount = this.SelectedChampion.Star;
					}
					// One assignment sets both the menu title and the action label to the promote
					// string.
					this.btn_action.LabelID = (this.TitleStrId = "menu.champions_info_btn_promote");
					this.Mockup = "dh6_powerUp_evolution.png";
				}
			}
			else
			{
				this.mc_evolution.Visible = false;
				this.mc_powerUp.Visible = true;
				// mc_arrowHolder is made visible here after ClearArrowTweens hid it, so arrows
				// from PlayArrowAnimation show in power-up mode.
				this.mc_arrowHolder.Visible = true;
				this.btn_powerUp.MouseChildren = false;
				this.btn_powerUp.MouseEnabled = false;
				this.btn_powerUp.Alpha = 0.5f;
				this.btn_evolve.MouseChildren = true;
				this.btn_evolve.MouseEnabled = true;
				this.btn_evolve.Alpha = 1f;
				this.btn_action.Y = 972f;
				this.btn_action.LabelID = (this.TitleStrId = "menu.champions_info_btn_train");
				this.Mockup = "dh6_powerUp_powerup.png";
			}
			base.Root.GetControl<FreemiumBar>().Title = this.TitleStrId;
		}

		/// <summary>
		/// Recomputes everything shown for the current mode from a fresh copy of the selected
		/// champion. When refreshAllList is true it also reloads Champions with the mode's filter
		/// and resets the list selection from MaterialIndexes. If the champion can't be found, it
		/// shows an error alert and pops back to ChampionInventory.
		/// </summary>
		private void RefreshData(bool refreshAllList = true)
		{
			this.SelectedChampion = this._inventoryBridge.GetChampionFromUniqueID(this._inventoryBridge.SelectedChampionID);
			if (this.SelectedChampion == null)
			{
				this.Root.GetControl<GenericAlert>().Alert("PowerUp menu accessed without a selected Champion", "Error", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true);
				base.MenuStack.PopAllAbove(typeof(ChampionInventory));
				return;
			}
			// Fills the champion's skill data before any preview or display reads it.
			this._inventoryBridge.FillChampionSkillVO(this.SelectedChampion);
			this.KillStarAnimation();
			this.ClearArrowTweens();
			if (this.ActiveMode == PowerUpModes.Evolution)
			{
				// In evolution mode the filter's star value follows the selected champion's Star.
				this.Filter.Star = this.SelectedChampion.Star;
				this.btn_championEvolution.ChampionVO = this.SelectedChampion;
				this.btn_championEvolution.IsEmpty = false;
				// At max star: no preview and no materials, the action is disabled at zero cost,
				// only the base-stat rows are shown, and the maxed text appears. The early return
				// skips the Champions reload, and the champion list count has already been set to
				// 0.
				if (this.SelectedChampion.Star >= this.SelectedChampion.MaxStar)
				{
					this.PreviewChampion = null;
					this.MaxSelectableItems = 0;
					this.AdditionalStats.Clear();
					this.btn_action.MouseEnabled = false;
					this.btn_action.CurrencyId = "Soft";
					this.btn_action.Cost = 0f;
					this.list_materials.ItemCount = 0;
					this.list_champions.ItemCount = 0;
					this.list_stats_evolution.ItemCount = this.ShowStats.Count;
					this.tf_evolutionMaxed.Visible = true;
					this.btn_championEvolution.Star = this.SelectedChampion.DisplayStar;
					this.btn_championEvolution.EvolutionStar = this.SelectedChampion.DisplayStar;
					this.btn_championEvolution.StarAsset.X = 40f;
					this.btn_championEvolution.StarAsset.Y = 218f;
					this.list_champions.MoveItemsBy(new Vector2(0f, -0.1f));
					return;
				}
				// The star overlay sits at a different offset for awakened champions, matching the
				// offsets PlayStarAnimation uses.
				if (this.SelectedChampion.Awakened)
				{
					this.btn_championEvolution.StarAsset.X = 10f;
					this.btn_championEvolution.StarAsset.Y = 189f;
				}
				else
				{
					this.btn_championEvolution.StarAsset.X = 25f;
					this.btn_championEvolution.StarAsset.Y = 201f;
				}
				EvolutionCostData evolutionCostData;
				int numSkillUps;
				bool hasEnoughExp;
				bool hasEnoughMaterials;
				// The preview is computed from the currently chosen materials. The out values
				// hasEnoughMaterials and numSkillUps are the bridge's results; only hasEnoughMaterials gates the action button here.
				this.PreviewChampion = this._inventoryBridge.PreviewEvolution(this.SelectedChampion.UniqueID, this.GetMaterialUniqueIds(), out evolutionCostData, out numSkillUps, out hasEnoughExp, out hasEnoughMaterials);
				// Both star values show the previewed DisplayStar, and the star animation plays on
				// the star at PreviewChampion.Star.
				this.btn_championEvolution.Star = this.PreviewChampion.DisplayStar;
				this.btn_championEvolution.EvolutionStar = this.PreviewChampion.DisplayStar;
				this.PlayStarAnimation(null, null);
				this.EvolutionRequirements = evolutionCostData.GetEvolutionRequirements();
				this.MaxSelectableItems = this.SelectedChampion.DisplayStar;
				this.list_materials.ItemCount = this.SelectedChampion.DisplayStar;
				// Evolving needs both enough materials and the champion at its max level.
				// Otherwise the button stays disabled and the tip text below asks for max level.
				this.btn_action.MouseEnabled = (hasEnoughMaterials && this.SelectedChampion.Level == this.SelectedChampion.MaxLevel);
				this.btn_action.CurrencyId = evolutionCostData.CurrencyId;
				this.btn_action.Cost = evolutionCostData.CurrencyQty;
				this.tf_evolutionMaxed.Visible = false;
				// The Level row previews 1, and the LevelMax row compares the current and
				// previewed DisplayMaxLevel.
				this.AdditionalStats = new List<PowerUpStat>
				{
					new PowerUpStat("Level", (float)this.SelectedChampion.DisplayLevel, 1f),
					new PowerUpStat("LevelMax", (float)this.SelectedChampion.DisplayMaxLevel, (float)this.PreviewChampion.DisplayMaxLevel)
				};
				this.list_stats_evolution.ItemCount = this.ShowStats.Count + this.AdditionalStats.Count;
				if (this.SelectedChampion != null && this.SelectedChampion.Level != this.SelectedChampion.MaxLevel)
				{
					this.tf_explanation.StringID = "menu.promotechampion_tip_not_max_level";
				}
				else
				{
					this.tf_explanation.StringID = "menu.promotechampion_tip_valid_selection";
				}
			}
			else
			{
				// A new power-up filter is built on each refresh, excluding the selected champion
				// and sorting by availability.
				this.Filter = new ChampionFilter(-1, -1, null, true, false, null, null, -1, new bool?(false), null, null, null);
				this.Filter.ExceptionId = this.SelectedChampion.UniqueID;
				this.Filter.SortAvailable = new bool?(true);
				this.btn_championPowerUp.ChampionVO = this.SelectedChampion;
				this.btn_championPowerUp.IsEmpty = false;
				Dictionary<string, int> cost;
				int numSkillUps;
				this.PreviewChampion = this._inventoryBridge.PreviewPowerUp(this.SelectedChampion.UniqueID, this.GetMaterialUniqueIds(), out cost, out numSkillUps);
				this.EvolutionRequirements = null;
				// The cap is the number of inventory champions matching the filter, so every
				// listed champion can be picked.
				this.MaxSelectableItems = this._inventoryBridge.GetChampionInventoryCount(this.Filter);
				// The previous experience preview tween is stopped before a new one may start
				// below.
				if (this.tween_expPreview != null)
				{
					this.tween_expPreview.Kill();
				}
				this.tween_expPreview = null;
				if (this.SelectedChampion.CanBePoweredUp)
				{
					this.tf_explanation.StringID = "menu.trainchampion_tip_with_selection";
				}
				else
				{
					this.tf_explanation.StringID = "menu.trainchampion_tip_max_level";
				}
				this.cmp_experience.Percent = this.SelectedChampion.LevelPercent;
				// Powering up needs at least one material and CanBePoweredUp. The cost is the
				// "Soft" entry of the preview's cost dictionary.
				this.btn_action.MouseEnabled = (this.MaterialIndexes.Count > 0 && this.SelectedChampion.CanBePoweredUp);
				this.btn_action.CurrencyId = "Soft";
				this.btn_action.Cost = DataUtilities.ExtractCurrencyValue(cost, "Soft");
				this.tf_evolutionMaxed.Visible = false;
				// Once the champion is at max level, the Level row previews the current level
				// instead of the preview's level.
				this.AdditionalStats = new List<PowerUpStat>
				{
					new PowerUpStat("Level", (float)this.SelectedChampion.DisplayLevel, (this.SelectedChampion.Level >= this.SelectedChampion.MaxLevel) ? ((float)this.SelectedChampion.DisplayLevel) : ((float)this.PreviewChampion.DisplayLevel))
				};
				this.list_stats_powerUp.ItemCount = this.ShowStats.Count + this.AdditionalStats.Count;
				this.mc_expGlow.Visible = false;
				if (this.MaterialIndexes.Count == 0)
				{
					this.cmp_previewExperience.Percent = 0f;
				}
				// At max level the bar is full and labelled as maxed. A previewed level-up fills
				// the preview bar in 100 ms and then shows the glow. Otherwise the preview bar
				// moves to the previewed percent.
				if (this.SelectedChampion.Level >= this.SelectedChampion.MaxLevel)
				{
					this.cmp_experience.Label = LocalizationManager.FromStringID("menu.common_max_level_abbr_caps_exclamation");
					this.cmp_experience.Percent = 1f;
					this.tf_explanation.StringID = "menu.trainchampion_tip_max_level";
					this.cmp_previewExperience.Percent = 0f;
				}
				else if (this.PreviewChampion.Level > this.SelectedChampion.Level)
				{
					this.tween_expPreview = TweenMax.To(this.cmp_previewExperience, 100, new
					{
						Percent = 1f,
						OnComplete = new TweenDelegate(delegate(ITween tween, object param)
						{
							this.mc_expGlow.Visible = true;
						})
					}, int.MinValue, null);
					if (this.PreviewChampion.Level >= this.SelectedChampion.MaxLevel)
					{
						this.cmp_experience.Label = LocalizationManager.FromStringID("menu.common_max_level_abbr_caps_exclamation");
						this.tf_explanation.StringID = "menu.trainchampion_tip_max_level";
					}
					else if (this.PreviewChampion.Level - this.SelectedChampion.Level > 1)
					{
						this.cmp_experience.Label = LocalizationManager.FromStringID("menu.common_level_up") + " +" + (this.PreviewChampion.Level - this.SelectedChampion.Level);
					}
					else
					{
						this.cmp_experience.Label = LocalizationManager.FromStringID("menu.common_level_up");
					}
				}
				else
				{
					this.cmp_experience.Label = "";
					this.tween_expPreview = TweenMax.To(this.cmp_previewExperience, 100, new
					{
						Percent = this.PreviewChampion.LevelPercent
					}, int.MinValue, null);
				}
				this.PlayArrowAnimation();
			}
			// A full refresh reloads Champions and gives the list a copy of MaterialIndexes, so
			// later changes to the list's selected indexes don't edit MaterialIndexes.
			if (refreshAllList)
			{
				this.Champions = this._inventoryBridge.GetInventory(this.Filter);
				List<int> list = (from index in this.MaterialIndexes
				select index).ToList<int>();
				this.list_champions.SelectedIndexes = list;
				this.list_champions.ItemCount = this.Champions.Count;
				this.list_champions.MaxSelectableItems = this.MaxSelectableItems;
			}
			this.list_champions.MoveItemsBy(new Vector2(0f, -0.1f));
		}

		/// <summary>
		/// Turns positions into unique ids in pick order: MaterialIndexes [4, 1] gives
		/// [Champions[4].UniqueID, Champions[1].UniqueID].
		/// </summary>
		private List<int> GetMaterialUniqueIds()
		{
			List<int> list = new List<int>(this.MaterialIndexes.Count);
			foreach (int index in this.MaterialIndexes)
			{
				list.Add(this.Champions.ElementAtOrDefault(index).UniqueID);
			}
			return list;
		}

		/// <summary>
		/// True if any filled material slot holds a champion above level 0. EvolutionAction uses it
		/// to pick the warning text for the confirmation.
		/// </summary>
		private bool CheckMaterialsLevelAboveMin()
		{
			for (int i = 0; i < this.list_materials.ItemCount; i++)
			{
				EvolutionChampionItem evolutionChampionItem = this.list_materials.GetItemByDataIndex(i) as EvolutionChampionItem;
				if (!evolutionChampionItem.IsEmpty && evolutionChampionItem.ChampionVO.Level > 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A looping chain on the star bitmap at PreviewChampion.Star. It waits 1200 ms hidden,
		/// flies in from 6x scale along a bezier leaving particles on each update, then bursts 20
		/// falling particles while pulsing once, fades to 0.5 and restarts itself. tween_star
		/// always holds the current step, so KillStarAnimation can stop the chain at any point.
		/// </summary>
		private void PlayStarAnimation(ITween t = null, object p = null)
		{
			this.KillStarAnimation();
			if (this.PreviewChampion == null)
			{
				return;
			}
			Bitmap bitmap = this.btn_championEvolution.StarAsset.StarAssetList[this.PreviewChampion.Star].Bitmap;
			float xOffset = 0f;
			float yOffset = 0f;
			Sprite particleHolder = new Sprite();
			particleHolder.Name = "mc_particleHolder";
			if (bitmap.Parent != null)
			{
				bitmap.Parent.AddChild(particleHolder);
			}
			// Runs on every update of the fly-in and drops one fading particle near the star,
			// offset by -10 to 9 pixels on each axis.
			TweenDelegate onUpdate = delegate(ITween tween, object param)
			{
				if (this.SelectedChampion.Awakened)
				{
					xOffset = 60f;
					yOffset = 40f;
				}
				else
				{
					xOffset = 34f;
					yOffset = 32f;
				}
				BitmapBase bitmapBase = new BitmapBase(commonIcons.emitter_star1);
				bitmapBase.ScaleX = tween.Target.ScaleX * 0.85f;
				bitmapBase.ScaleY = tween.Target.ScaleY * 0.85f;
				bitmapBase.Center();
				Random rand = new Random();
				particleHolder.AddChild(bitmapBase);
				bitmapBase.X = tween.Target.X + xOffset + (float)rand.Next(-10, 10);
				bitmapBase.Y = tween.Target.Y + yOffset + (float)rand.Next(-10, 10);
				TweenMax.To(bitmapBase, 500, new
				{
					RotationZ = 90,
					Alpha = 0f
				}, int.MinValue, null);
			};
			// The last step removes the particle holder, restores alpha and fades to 0.5. Its
			// completion calls PlayStarAnimation again, which resets all stars before starting
			// over.
			TweenDelegate onStep3Lambda = delegate(ITween tween, object param)
			{
				particleHolder.Parent.RemoveChild(particleHolder);
				tween.Target.Alpha = 1f;
				this.tween_star = TweenMax.To(tween.Target, 500, new
				{
					Alpha = 0.5f,
					OnComplete = new TweenDelegate(this.PlayStarAnimation)
				}, int.MinValue, null);
			};
			TweenDelegate onStep2Lambda = delegate(ITween tween, object param)
			{
				if (this.SelectedChampion.Awakened)
				{
					xOffset = 28f;
					yOffset = 17f;
				}
				else
				{
					xOffset = 20f;
					yOffset = 10f;
				}
				Random rand = new Random();
				// Twenty particles are thrown upward at random angles between -180 and -1 degrees
				// and pulled down by gravity while they fade.
				for (int i = 0; i < 20; i++)
				{
					BitmapBase bitmapBase = new BitmapBase(commonIcons.emitter_star1);
					bitmapBase.ScaleX = 1.9f;
					bitmapBase.ScaleY = 1.9f;
					bitmapBase.Center();
					particleHolder.AddChild(bitmapBase);
					bitmapBase.X = tween.Target.X + xOffset + (float)rand.Next(-10, 10);
					bitmapBase.Y = tween.Target.Y + yOffset + (float)rand.Next(-10, 10);
					TweenMax.To(bitmapBase, 950, new
					{
						RotationZ = 90,
						Alpha = 0f,
						Physics2D = new
						{
							Velocity = 60,
							Angle = rand.Next(-180, 0),
							Gravity = 110,
							Friction = 1.5f
						}
					}, int.MinValue, null);
				}
				// Repeat 1 with yoyo plays the pulse out and back once before step three.
				this.tween_star = TweenMax.To(tween.Target, 500, new
				{
					Alpha = 0.4f,
					X = -1,
					Y = -1,
					ScaleX = 1.05f,
					ScaleY = 1.05f,
					Repeat = 1,
					UseYoyo = true,
					OnComplete = onStep3Lambda
				}, int.MinValue, null);
			};
			TweenDelegate onStep1Lambda = delegate(ITween tween, object param)
			{
				tween.Target.Visible = true;
				this.tween_star = TweenMax.From(tween.Target, 800, new
				{
					ScaleX = 6f,
					ScaleY = 6f,
					Bezier = new float[] { 100f, -400f, 200f, -450f },
					RotationZ = 1,
					Alpha = 0.75f,
					OnUpdate = onUpdate,
					OnComplete = onStep2Lambda
				}, int.MinValue, null);
			};
			// This tween only waits. The bitmap is hidden and set to full alpha right away, and
			// step one makes it visible.
			this.tween_star = TweenMax.To(bitmap, 1200, new
			{
				OnComplete = onStep1Lambda
			}, int.MinValue, null);
			bitmap.Visible = false;
			bitmap.Alpha = 1f;
		}

		/// <summary>
		/// Stops the current step of the star chain and resets every star bitmap to visible,
		/// unscaled, fully opaque, unfiltered and at the origin, so a restart begins from a clean
		/// state.
		/// </summary>
		private void KillStarAnimation()
		{
			if (this.tween_star != null)
			{
				this.tween_star.Kill();
			}
			this.tween_star = null;
			foreach (BitmapBase bitmapBase in this.btn_championEvolution.StarAsset.StarAssetList)
			{
				bitmapBase.Bitmap.Visible = true;
				bitmapBase.Bitmap.X = 0f;
				bitmapBase.Bitmap.Y = 0f;
				bitmapBase.Bitmap.ScaleX = 1f;
				bitmapBase.Bitmap.ScaleY = 1f;
				bitmapBase.Bitmap.Alpha = 1f;
				bitmapBase.Bitmap.Filters = new Filter[0];
			}
		}

		private bool CheckIsChampionSelected(int index)
		{
			return this.MaterialIndexes.Contains(index);
		}

		private void PowerUpAction()
		{
			this.Root.GetControl<GenericAlert>().Alert(LocalizationManager.FromStringID("menu.trainchampion_popup_confirm_body"), LocalizationManager.FromStringID("menu.trainchampion_popup_confirm_title"), LocalizationManager.FromStringID("menu.common_btn_yes"), LocalizationManager.FromStringID("menu.common_btn_no"), new PopUpAnswerHandler(this.PowerUpConfirmationHandler), true, true, uiHeroPortrait.icon_portrait_powerup, null, true, true);
		}

		/// <summary>
		/// The popup answer can arrive after the menu's state is gone, so it returns early without
		/// the root, bridge or champion. The Throbber transaction opened under "PowerUp" is closed
		/// under the same key in PowerUpCallbackHandler.
		/// </summary>
		private void PowerUpConfirmationHandler(object sender, PopUpAnswer args)
		{
			if (this.Root == null || this._inventoryBridge == null || this.SelectedChampion == null)
			{
				return;
			}
			if (args.Action == PopUpAnswer.PopUpAction.Confirm)
			{
				this.Root.GetControl<Throbber>().TransactionBegin("PowerUp", this.btn_action, true);
				this.SelectedChampion.Skills = this.SelectedChampion.Skills;
				this._inventoryBridge.PowerUp(this.SelectedChampion.UniqueID, this.GetMaterialUniqueIds(), new Action<PowerUpUserInterfaceRequestResponse>(this.PowerUpCallbackHandler));
			}
		}

		/// <summary>
		/// Closes the Throbber transaction and marks ChampionInventory stale whatever the outcome.
		/// SelectedChampion still holds the state before the request and serves as the "before"
		/// side of the result, while the bridge supplies the "after" side.
		/// </summary>
		private void PowerUpCallbackHandler(PowerUpUserInterfaceRequestResponse response)
		{
			if (this.Root == null)
			{
				return;
			}
			this.Root.GetControl<Throbber>().TransactionEnd("PowerUp");
			this.MenuStack.GetMenuByType<ChampionInventory>().IsDataUpToDate = false;
			if (response.Status == 0)
			{
				List<PowerUpStat> list = new List<PowerUpStat>();
				ChampionVO championFromUniqueID = this._inventoryBridge.GetChampionFromUniqueID(this.SelectedChampion.UniqueID);
				// A Level row is added only when the level actually rose.
				if (championFromUniqueID.Level > this.SelectedChampion.Level)
				{
					list.Add(new PowerUpStat("Level", (float)this.SelectedChampion.DisplayLevel, (float)championFromUniqueID.DisplayLevel));
				}
				PowerUpResultParams powerUpResultParams = new PowerUpResultParams(this.SelectedChampion, championFromUniqueID, list, PowerUpResultType.PowerUp);
				List<SkillVO> skillUps = new List<SkillVO>();
				// Skill-ups are the champion's skills whose SkillID appears in the response's
				// skill list.
				foreach (SkillVO skillUp in championFromUniqueID.Skills.Values)
				{
					if (response.Skills.Find((SkillInstance x) => x.SkillID == skillUp.SkillID) != null)
					{
						skillUps.Add(skillUp);
					}
				}
				powerUpResultParams.SkillUps = skillUps;
				this.MenuStack.Push(typeof(PowerUpResult), powerUpResultParams);
				// Resetting the materials and list and setting IsDataUpToDate to false makes
				// OnFocusIn rebuild everything on returning from the result menu.
				this._inventoryBridge.SelectedChampionID = this.SelectedChampion.UniqueID;
				this.MaterialIndexes.Clear();
				this.list_champions.ItemCount = 0;
				this.list_champions.SelectedIndexes.Clear();
				this.IsDataUpToDate = false;
				return;
			}
			// A status of 2 goes to the root's timeout alert. Other failures are reported by
			// sub-status below.
			if (response.Status == (UserInterfaceRequestResponse.RequestStatus)2)
			{
				this.Root.TimeoutAlert(false, null, null);
				return;
			}
			switch (response.SubStatus)
			{
			case PowerUpStatus.MAX_LEVEL_REACHED:
				this.Root.GetControl<GenericAlert>().Alert("menu.promotechampion_max_star_level", "menu.error_transaction_failed_limit_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true);
				return;
			case PowerUpStatus.NOT_ENOUGH_CURRENCY:
				this.ShowNotEnoughCurrencyPopUp(this.btn_action.CurrencyId, (int)this.btn_action.Cost);
				return;
			default:
				this.Root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_title", "menu.error_transaction_unknown_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true);
				return;
			}
		}

		/// <summary>
		/// The warning body replaces the normal confirmation text when any material is above level
		/// 0.
		/// </summary>
		private void EvolutionAction()
		{
			string stringID = "menu.promotechampion_popup_confirm_body";
			if (this.CheckMaterialsLevelAboveMin())
			{
				stringID = "menu.promotechampion_popup_level_warning";
			}
			this.Root.GetControl<GenericAlert>().Alert(LocalizationManager.FromStringID(stringID), LocalizationManager.FromStringID("menu.promotechampion_popup_confirm_title"), LocalizationManager.FromStringID("menu.common_btn_yes"), LocalizationManager.FromStringID("menu.common_btn_no"), new PopUpAnswerHandler(this.EvolutionConfirmationHandler), true, true, uiHeroPortrait.icon_portrait_powerup, null, true, true);
		}

		/// <summary>
		/// Same guards as the power-up confirmation. This transaction is keyed "PowerUpEvolution"
		/// and anchored to btn_evolve, and EvolutionCallbackHandler ends it under the same key.
		/// </summary>
		private void EvolutionConfirmationHandler(object sender, PopUpAnswer args)
		{
			if (this.Root == null || this._inventoryBridge == null || this.SelectedChampion == null)
			{
				return;
			}
			if (args.Action == PopUpAnswer.PopUpAction.Confirm)
			{
				this.Root.GetControl<Throbber>().TransactionBegin("PowerUpEvolution", this.btn_evolve, true);
				this._inventoryBridge.Evolve(this.SelectedChampion.UniqueID, this.GetMaterialUniqueIds(), new Action<EvolutionUserInterfaceRequestResponse>(this.EvolutionCallbackHandler));
			}
		}

		private void EvolutionCallbackHandler(EvolutionUserInterfaceRequestResponse response)
		{
			if (this.Root == null || this._inventoryBridge == null)
			{
				return;
			}
			this.Root.GetControl<Throbber>().TransactionEnd("PowerUpEvolution");
			this.MenuStack.GetMenuByType<ChampionInventory>().IsDataUpToDate = false;
			if (response.Status == (UserInterfaceRequestResponse.RequestStatus)2)
			{
				this.Root.TimeoutAlert(false, null, null);
				return;
			}
			if (response.Status == 0)
			{
				List<PowerUpStat> list = new List<PowerUpStat>();
				ChampionVO championFromUniqueID = this._inventoryBridge.GetChampionFromUniqueID(this.SelectedChampion.UniqueID);
				// The result rows match the evolution preview: Level to 1, and the old to new
				// DisplayMaxLevel.
				list.Add(new PowerUpStat("Level", (float)this.SelectedChampion.DisplayLevel, 1f));
				list.Add(new PowerUpStat("LevelMax", (float)this.SelectedChampion.DisplayMaxLevel, (float)championFromUniqueID.DisplayMaxLevel));
				PowerUpResultParams powerUpResultParams = new PowerUpResultParams(this.SelectedChampion, championFromUniqueID, list, PowerUpResultType.Evolve);
				List<SkillVO> skillUps = new List<SkillVO>();
				foreach (SkillVO skillUp in championFromUniqueID.Skills.Values)
				{
					if (response.Skills.Find((SkillInstance x) => x.SkillID == skillUp.SkillID) != null)
					{
						skillUps.Add(skillUp);
					}
				}
				powerUpResultParams.SkillUps = skillUps;
				this.MenuStack.Push(typeof(PowerUpResult), powerUpResultParams);
				this.MaterialIndexes.Clear();
				this._inventoryBridge.SelectedChampionID = this.SelectedChampion.UniqueID;
				// The filter's star value goes up by one, and with IsDataUpToDate false the next
				// focus reloads with it.
				this.Filter.Star++;
				this.IsDataUpToDate = false;
				return;
			}
			switch (response.SubStatus)
			{
			case EvolutionStatus.EVO_ATTRIBUTE_MAX_REACHED:
				this.Root.GetControl<GenericAlert>().Alert("menu.promotechampion_tip_max_stars", "menu.error_transaction_failed_limit_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true);
				return;
			case EvolutionStatus.NOT_ENOUGH_CURRENCY:
				this.ShowNotEnoughCurrencyPopUp(this.btn_action.CurrencyId, (int)this.btn_action.Cost);
				return;
			case EvolutionStatus.NOT_ENOUGH_MATERIAL:
				this.Root.GetControl<GenericAlert>().Alert("Not enough Material", "menu.error_transaction_failed_limit_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true);
				return;
			default:
				this.Root.UnknownAlert(false);
				return;
			}
		}

		/// <summary>
		/// Places up to five material slots on an arc of seven fixed points, chosen so the set
		/// stays symmetric. Count 1 uses the centre point; count 2 uses points 3 and 5; count 3
		/// uses 2, 4 and 6; count 4 uses 1, 3, 5 and 7; count 5 uses 1, 2, 4, 6 and 7. Slot indexes
		/// above 4 keep their translation.
		/// </summary>
		private void SetMaterialPosition(EvolutionChampionItem item, int itemIndex)
		{
			int itemCount = this.list_materials.ItemCount;
			Vector3 translation = new Vector3(-264f, -17f, 0f);
			Vector3 translation2 = new Vector3(-186f, 175f, 0f);
			Vector3 translation3 = new Vector3(-106f, 199f, 0f);
			Vector3 translation4 = new Vector3(0f, 215f, 0f);
			Vector3 translation5 = new Vector3(106f, 199f, 0f);
			Vector3 translation6 = new Vector3(186f, 175f, 0f);
			Vector3 translation7 = new Vector3(264f, -17f, 0f);
			switch (itemIndex)
			{
			case 0:
				if (itemCount == 1)
				{
					item.Translation = translation4;
					return;
				}
				if (itemCount == 2)
				{
					item.Translation = translation3;
					return;
				}
				if (itemCount == 3)
				{
					item.Translation = translation2;
					return;
				}
				item.Translation = translation;
				return;
			case 1:
				if (itemCount == 2)
				{
					item.Translation = translation5;
					return;
				}
				if (itemCount == 3)
				{
					item.Translation = translation4;
					return;
				}
				if (itemCount == 4)
				{
					item.Translation = translation3;
					return;
				}
				item.Translation = translation2;
				return;
			case 2:
				if (itemCount == 3)
				{
					item.Translation = translation6;
					return;
				}
				if (itemCount == 4)
				{
					item.Translation = translation5;
					return;
				}
				item.Translation = translation4;
				return;
			case 3:
				if (itemCount == 4)
				{
					item.Translation = translation7;
					return;
				}
				item.Translation = translation6;
				return;
			case 4:
				item.Translation = translation7;
				return;
			default:
				return;
			}
		}

		/// <summary>
		/// Does nothing for "RealMoney", or when the profile bridge reports enough currency.
		/// Otherwise it adds the popup to the root's pop-up layer and shows it.
		/// </summary>
		private void ShowNotEnoughCurrencyPopUp(string currencyId, int cost)
		{
			PlayerProfileBridge bridge = this.Root.GetBridge<PlayerProfileBridge>();
			NotEnoughCurrencyPopUp notEnoughCurrencyPopUp = null;
			if (currencyId != "RealMoney" && !bridge.HasEnoughCurrency(currencyId, cost))
			{
				notEnoughCurrencyPopUp = new NotEnoughCurrencyPopUp(this.btn_action.CurrencyId, this.MenuStack, new int?(cost), this.Root, null);
				notEnoughCurrencyPopUp.Name = "mc_popUp";
				this.Root.LayerPopUps.AddChild(notEnoughCurrencyPopUp);
				notEnoughCurrencyPopUp.Show();
			}
		}

		/// <summary>
		/// Switches mode and reloads everything. MaterialIndexes is cleared first, as in
		/// SwitchTouchEndHandler.
		/// </summary>
		public void SetActiveMode(PowerUpModes mode)
		{
			this.MaterialIndexes.Clear();
			this.ActiveMode = mode;
			// The clear above comes before this full refresh, because RefreshData resolves
			// materials against Champions before reloading that list with the new mode's filter.
			this.RefreshData(true);
		}

		[FastAccess(Name = "_inventoryBridge")]
		private InventoryBridge _inventoryBridge;

		[FastAccess(Name = "_activeMode")]
		private PowerUpModes _activeMode;

		/// <summary>
		/// Group shown only in evolution mode. mc_powerUp is its power-up counterpart.
		/// </summary>
		[FastAccess(Name = "mc_evolution")]
		private Sprite mc_evolution;

		[FastAccess(Name = "btn_championEvolution")]
		private EvolutionChampionItem btn_championEvolution;

		[FastAccess(Name = "list_materials")]
		private ListBase list_materials;

		[FastAccess(Name = "tf_evolutionMaxed")]
		private TextBase tf_evolutionMaxed;

		[FastAccess(Name = "list_stats_evolution")]
		private ScrollableListBase list_stats_evolution;

		[FastAccess(Name = "mc_powerUp")]
		private Sprite mc_powerUp;

		[FastAccess(Name = "btn_championPowerUp")]
		private ChampionPortraitItem btn_championPowerUp;

		[FastAccess(Name = "cmp_experience")]
		private ProgressBar cmp_experience;

		[FastAccess(Name = "cmp_previewExperience")]
		private ProgressBar cmp_previewExperience;

		[FastAccess(Name = "list_stats_powerUp")]
		private ScrollableListBase list_stats_powerUp;

		[FastAccess(Name = "mc_expGlow")]
		private BitmapBase mc_expGlow;

		[FastAccess(Name = "mc_arrowHolder")]
		private Sprite mc_arrowHolder;

		/// <summary>
		/// Stopped before each replacement in RefreshData and in Destroy, so only one preview tween
		/// runs at a time.
		/// </summary>
		[FastAccess(Name = "tween_expPreview")]
		private TweenMax tween_expPreview;

		/// <summary>
		/// Holds arrow tweens only. Particle tweens are not stored and go away with the holder's
		/// children.
		/// </summary>
		[FastAccess(Name = "list_arrowTweens")]
		private List<TweenMax> list_arrowTweens = new List<TweenMax>();

		/// <summary>
		/// The current step of the star chain, replaced at each step and stopped by
		/// KillStarAnimation.
		/// </summary>
		[FastAccess(Name = "tween_star")]
		private TweenMax tween_star;

		[FastAccess(Name = "btn_action")]
		private PurchaseButton2 btn_action;

		[FastAccess(Name = "btn_evolve")]
		private SimpleButton btn_evolve;

		[FastAccess(Name = "btn_powerUp")]
		private SimpleButton btn_powerUp;

		/// <summary>
		/// After a full refresh its SelectedIndexes is a copy of MaterialIndexes. The tap and slot
		/// handlers keep the two in line after that.
		/// </summary>
		[FastAccess(Name = "list_champions")]
		private ScrollableListBase list_champions;

		[FastAccess(Name = "tf_emptyList")]
		private TextBase tf_emptyList;

		[FastAccess(Name = "mc_scrollIndicator")]
		private SimpleScrollIndicator mc_scrollIndicator;

		[FastAccess(Name = "tf_explanation")]
		private TextBase tf_explanation;

		[FastAccess(Name = "btn_help")]
		private SimpleButton btn_help;

		[FastAccess(Name = "mc_listBg")]
		private BitmapBase mc_listBg;
	}
}
