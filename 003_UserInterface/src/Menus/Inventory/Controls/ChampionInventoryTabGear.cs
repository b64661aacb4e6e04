/*
 * Builds and drives a champion's gear tab: six equipped-gear slots, an inventory list that swaps
 * places with a gear-type filter list, set-bonus and recommendation lists, two gear detail panels
 * and a battle-rating gain popup. Init creates every display object once. The lists lay out rows
 * through creation handlers and fill them through ItemData handlers that index gearSetEffects or
 * recommendedGear, so those lists are assigned before ItemCount is set. IsGearSlotSelected
 * switches between the recommendation and inventory views. The IFastAccess members and beb read
 * and write members by numeric token.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using static Ixtarex.Engine.UI.Controls.ListView;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.VFX;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GearItem;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.Inventory.Controls
{
    public class ChampionInventoryTabGear : ContainerBase, IFastAccess
	{
		private const float BG_WIDTH_FULL = 1112f;

		private const float BG_WIDTH_HALF = 560f;

		/// <summary>
		/// Set-bonus effects shown in list_gearSetBonus. GearSetBonusItemDataHandler reads this by
		/// row index, so it must hold at least list_gearSetBonus.ItemCount entries.
		/// </summary>
		private List<GearSetEffect> gearSetEffects;

		/// <summary>
		/// Recommended set effects shown in list_gearRecommendation.
		/// GearRecommendationItemDataHandler reads this by row index, and RefreshRecommendedGear
		/// keeps its Count and the list's ItemCount equal.
		/// </summary>
		private List<GearSetEffect> recommendedGear;

		protected VFXManager _vfxManager;

		private bool _isGearSlotSelected;

		private int _championBattleRating;

		private ChampionInventoryGearDetail mc_equippedGear;

		private ChampionInventoryGearDetail mc_inventoryGear;

		private Sprite mc_gearSlotHolder;

		private WorldDisplay mc_vfxHolder;

		private Sprite mc_bgHolder;

		private Sprite mc_bgOutline;

		private BitmapBase mc_bgBody;

		private BitmapBase mc_bgChar;

		private BitmapBase mc_bgSeparator;

		private Sprite mc_bgMask;

		private Sprite mc_listHolder;

		private Sprite mc_listMask;

		private TextBase tf_setLabel;

		private WorldDisplay mc_bonusTitlevVfxHolder;

		private TextBase tf_gearRecommendation;

		private TextBase tf_equippedSet;

		private TextBase tf_capacity;

		private TextBase tf_selectSlot;

		private TextBase tf_selectedSet;

		private TextBase tf_emptyInventory;

		private TextBase tf_inventory;

		private SimpleButton btn_filter;

		private SimpleButton btn_back;

		private SimpleButton btn_sell;

		private SimpleScrollIndicator mc_scrollIndicator;

		private ScrollableListBase list_gearInventory;

		private ScrollableListBase list_gearTypes;

		private ListBase list_gearSetBonus;

		private ListBase list_gearSet;

		private ListBase list_gearRecommendation;

		/// <summary>
		/// Shared with every set-bonus row created by GearSetBonusItemCreationHandler. ReleaseVFXs
		/// detaches each animation in it from its parent and then empties it.
		/// </summary>
		private List<SpriteSheetAnimation> list_vfxInstances = new List<SpriteSheetAnimation>();

		private BattleRatingUpgrade mc_battleRatingUpgrade;

		private global::Ixtarex.Engine.UI.VFX.VFX vfx_bonusTitle;

		private TextBase tf_inventoryCount;

		/// <summary>
		/// Lazily built by beb. It maps a type-and-member key to that member's token, and the same
		/// tokens are used by SetFastValue and GetFastValue.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public VFXManager VfxManager
		{
			get
			{
				return _vfxManager;
			}
			set
			{
				_vfxManager = value;
			}
		}

		public string EquippedSetText
		{
			get
			{
				return tf_equippedSet.Text;
			}
			set
			{
				tf_equippedSet.Text = value;
			}
		}

		public string SelectedSetText
		{
			get
			{
				return tf_selectedSet.Text;
			}
			set
			{
				tf_selectedSet.Text = value;
			}
		}

		public string GearInventorySpace
		{
			get
			{
				return tf_capacity.Text;
			}
			set
			{
				tf_capacity.Text = value;
			}
		}

		/// <summary>
		/// The setter always runs RefreshDisplay, even when the value does not change. Writing the
		/// backing field through token 4 skips that refresh.
		/// </summary>
		public bool IsGearSlotSelected
		{
			get
			{
				return _isGearSlotSelected;
			}
			set
			{
				_isGearSlotSelected = value;
				RefreshDisplay();
			}
		}

		/// <summary>
		/// Written only by DisplayFilters and by token 45. GearItemCountHandler reads it to keep
		/// the empty-inventory label hidden while the filter list is up.
		/// </summary>
		public bool ShowFilters { get; private set; }

		public ChampionInventoryGearDetail UIEquippedGear
		{
			get
			{
				return mc_equippedGear;
			}
		}

		public ChampionInventoryGearDetail UIInventoryGear
		{
			get
			{
				return mc_inventoryGear;
			}
		}

		public ListBase ListGearSet
		{
			get
			{
				return list_gearSet;
			}
		}

		public ScrollableListBase ListGearInventory
		{
			get
			{
				return list_gearInventory;
			}
		}

		public ScrollableListBase ListGearTypes
		{
			get
			{
				return list_gearTypes;
			}
		}

		public ListBase ListGearSetBonus
		{
			get
			{
				return list_gearSetBonus;
			}
		}

		public SimpleButton ButtonBack
		{
			get
			{
				return btn_back;
			}
		}

		public SimpleButton ButtonSell
		{
			get
			{
				return btn_sell;
			}
		}

		public GearFilter GearFilter { get; set; }

		public SimpleButton ButtonFilter
		{
			get
			{
				return btn_filter;
			}
		}

		/// <summary>
		/// The setter feeds the gain popup. If the popup is still running, it is ended first, even
		/// when the value is unchanged. A new value while this tab is visible and the value is
		/// above 0 shows the difference. For example, going from 1200 to 1250 sets
		/// currentBattleRating to 50, with oldBattleRating at 0. A hidden tab or a value of 0 or
		/// less only stores the value.
		/// </summary>
		public int ChampionBattleRating
		{
			get
			{
				return _championBattleRating;
			}
			set
			{
				if (mc_battleRatingUpgrade.Visible)
				{
					mc_battleRatingUpgrade.EndAnimation();
				}
				if (_championBattleRating != value)
				{
					if (base.Visible && value > 0)
					{
						// The popup shows only the gain, so its baseline is 0 and its current
						// value is the delta. The delta is negative when the rating drops.
						mc_battleRatingUpgrade.oldBattleRating = 0;
						mc_battleRatingUpgrade.currentBattleRating = value - _championBattleRating;
						// When animations are off, the popup's values are still updated but it
						// stays hidden.
						if (ShowBattleRatingUpgradeAnimation)
						{
							mc_battleRatingUpgrade.ShowAnimation();
						}
						_championBattleRating = value;
					}
					else
					{
						_championBattleRating = value;
					}
				}
			}
		}

		public bool ShowBattleRatingUpgradeAnimation { get; set; } = true;


		/// <summary>
		/// Creates and positions every child, then sets the initial state. IsGearSlotSelected =
		/// false runs RefreshDisplay, which touches the text fields, the lists and btn_filter, so
		/// that line must stay after all of them are created.
		/// </summary>
		protected override void Init()
		{
			base.Init();
			mc_gearSlotHolder = new Sprite();
			mc_gearSlotHolder.Name = "mc_gearSlotHolder";
			AddChild(mc_gearSlotHolder);
			mc_bgHolder = new Sprite();
			mc_bgHolder.Name = "mc_bgHolder";
			mc_bgHolder.X = 212f;
			mc_bgHolder.Y = 210f;
			mc_bgHolder.MouseChildren = false;
			mc_bgHolder.MouseEnabled = false;
			mc_gearSlotHolder.AddChild(mc_bgHolder);
			// The outline and the mask below share the 1112 by 719 frame size, and the body bitmap
			// sits 4 px inside the outline.
			mc_bgOutline = Draw.DrawOutline(1112f, 719f, color: 3039921u, lineWidth: 4f);
			mc_bgOutline.Name = "mc_bgOutline";
			mc_bgHolder.AddChild(mc_bgOutline);
			mc_bgBody = new BitmapBase(menuHeroInventory.gear_frame_bg);
			mc_bgBody.Name = "mc_bgBody";
			mc_bgBody.X = 4f;
			mc_bgBody.Y = 4f;
			mc_bgHolder.AddChild(mc_bgBody);
			mc_bgChar = new BitmapBase(menuHeroInventory.gear_bg_character);
			mc_bgChar.Name = "mc_bgChar";
			mc_bgChar.X = 3f;
			mc_bgChar.Y = 20f;
			mc_bgHolder.AddChild(mc_bgChar);
			mc_bgSeparator = new BitmapBase(menuHeroInventory.gear_bg_frame02_separator);
			mc_bgSeparator.Name = "mc_bgSeparator";
			mc_bgSeparator.X = 558f;
			mc_bgSeparator.Y = 10f;
			// The separator is a child of mc_bgBody rather than of mc_bgHolder, so it moves with
			// the body and is clipped by the body's mask.
			mc_bgBody.AddChild(mc_bgSeparator);
			mc_bgMask = Draw.DrawRectangle(1112f, 719f);
			mc_bgMask.Name = "mc_bgMask";
			mc_bgHolder.AddChild(mc_bgMask);
			// mc_bgMask clips the body, and later also the scroll indicator, to the framed area.
			mc_bgBody.Mask = mc_bgMask;
			mc_listHolder = new Sprite();
			mc_listHolder.X = 825f;
			mc_listHolder.Y = 240f;
			mc_listHolder.Name = "mc_listHolder";
			mc_gearSlotHolder.AddChild(mc_listHolder);
			// The list mask extends 30 px left and 25 px up past the 480 by 605 list bounds, so
			// row content slightly outside the bounds is still drawn.
			mc_listMask = Draw.DrawRectangle(-30f, -25f, 510f, 630f);
			mc_listMask.Name = "mc_listMask";
			mc_listHolder.AddChild(mc_listMask);
			Rectangle viewBounds = new Rectangle(0f, 0f, 480f, 605f);
			Rectangle contentBounds = new Rectangle(0f, 0f, 480f, 605f);
			// The type-filter list shares the inventory list's bounds and slot, and DisplayFilters
			// slides the two in and out of the same 605 px high area. It starts hidden and locked,
			// and only a tap sound is set for it.
			list_gearTypes = new ScrollableListBase(ListStrategies.STACKED_VERTICAL, typeof(GearTypeItem), viewBounds, contentBounds, 0.9f, 3, 18f, 18f, looped: false, 0.1f, 0.1f, 0.75f, 20f);
			list_gearTypes.Name = "list_gearTypes";
			list_gearTypes.DeselectWhenSelected = true;
			list_gearTypes.Visible = false;
			list_gearTypes.IsLocked = true;
			list_gearTypes.SfxItemTap = "sfx_ui_item_select";
			list_gearTypes.SfxItemSelect = null;
			list_gearTypes.SfxItemDeselect = null;
			list_gearTypes.Mask = mc_listMask;
			mc_listHolder.AddChild(list_gearTypes);
			// Same 480 by 605 view as the type list. The Rectangle masks passed to AddMask matches
			// mc_listMask's -30, -25, 510 by 630 area.
			Rectangle inventoryListBounds = new Rectangle(0f, 0f, 480f, 605f);
			Rectangle inventoryViewBounds = new Rectangle(0f, 0f, 480f, 605f);
			Rectangle masks = new Rectangle(-30f, -25f, 510f, 630f);
			list_gearInventory = new ScrollableListBase(ListStrategies.STACKED_VERTICAL, typeof(GearFullInfoItem), inventoryListBounds, inventoryViewBounds, 0.9f, 3, 18f, 18f, looped: false, 0.1f, 0.1f, 0.75f, 20f);
			list_gearInventory.Name = "list_gearInventory";
			list_gearInventory.AddMask(masks);
			list_gearInventory.DeselectWhenSelected = true;
			list_gearInventory.SfxItemTap = null;
			list_gearInventory.SfxItemSelect = null;
			list_gearInventory.SfxItemDeselect = null;
			list_gearInventory.Mask = mc_listMask;
			mc_listHolder.AddChild(list_gearInventory);
			mc_scrollIndicator = new SimpleScrollIndicator(8f, 9f);
			mc_scrollIndicator.Name = "mc_scrollIndicator";
			mc_scrollIndicator.Thumb = new BitmapBase(commonMisc.scrolling01);
			mc_scrollIndicator.Thumb.Name = "mc_thumb";
			mc_scrollIndicator.MouseChildren = false;
			mc_scrollIndicator.MouseEnabled = false;
			mc_scrollIndicator.X = 1083f;
			mc_scrollIndicator.Y = 30f;
			mc_scrollIndicator.FixesThumbHeight = true;
			// The track is as tall as the inventory list's view, 605 px, so indicator positions
			// line up with list scroll positions.
			mc_scrollIndicator.Track.Height = list_gearInventory.ViewBounds.Height;
			mc_scrollIndicator.Mask = mc_bgMask;
			mc_scrollIndicator.Visible = false;
			mc_bgHolder.AddChild(mc_scrollIndicator);
			list_gearRecommendation = new ListBase();
			list_gearRecommendation.Name = "list_gearRecommendation";
			list_gearRecommendation.X = 790f;
			list_gearRecommendation.Y = 358f;
			// Each recommendation row is stacked 95 px apart by
			// GearRecommendationItemCreationHandler, starting at this list's origin. Mouse input
			// is turned off, so the rows only display information.
			list_gearRecommendation.CreateItemFunction = GearRecommendationItemCreationHandler;
			list_gearRecommendation.MouseChildren = false;
			list_gearRecommendation.MouseEnabled = false;
			mc_gearSlotHolder.AddChild(list_gearRecommendation);
			tf_emptyInventory = new TextBase();
			tf_emptyInventory.Name = "tf_emptyInventory";
			tf_emptyInventory.X = 785f;
			tf_emptyInventory.Y = 450f;
			tf_emptyInventory.Width = 515f;
			tf_emptyInventory.FontName = "Roboto";
			tf_emptyInventory.FontSize = 30;
			tf_emptyInventory.TextColor = 10600446u;
			tf_emptyInventory.UseDefaultShadow = false;
			tf_emptyInventory.StringID = "menu.champions_gear_empty";
			mc_gearSlotHolder.AddChild(tf_emptyInventory);
			btn_sell = new SimpleButton(commonButton.btn_large);
			btn_back = new SimpleButton(commonButton.btn_square_small);
			tf_capacity = new TextBase();
			tf_selectedSet = new TextBase();
			tf_selectedSet.Name = "tf_selectedSet";
			tf_selectedSet.X = 790f;
			tf_selectedSet.Y = 190f;
			tf_selectedSet.Width = 700f;
			tf_selectedSet.FontName = "Roboto";
			tf_selectedSet.FontSize = 30;
			tf_selectedSet.TextColor = 10600446u;
			tf_selectedSet.Align = TextFormatAlign.Left;
			tf_selectedSet.UseDefaultShadow = false;
			mc_gearSlotHolder.AddChild(tf_selectedSet);
			tf_selectSlot = new TextBase();
			tf_selectSlot.Name = "tf_selectSlot";
			tf_selectSlot.X = 210f;
			tf_selectSlot.Y = 180f;
			tf_selectSlot.Width = 700f;
			tf_selectSlot.FontName = "Roboto";
			tf_selectSlot.FontSize = 30;
			tf_selectSlot.TextColor = 10600446u;
			tf_selectSlot.Align = TextFormatAlign.Left;
			tf_selectSlot.StringID = "menu.champions_select_gear_piece";
			mc_gearSlotHolder.AddChild(tf_selectSlot);
			tf_gearRecommendation = new TextBase();
			tf_gearRecommendation.Name = "tf_gearRecommendation";
			tf_gearRecommendation.X = 794f;
			tf_gearRecommendation.Y = 292f;
			tf_gearRecommendation.Width = 500f;
			tf_gearRecommendation.FontName = "BebasNeue";
			tf_gearRecommendation.FontSize = 50;
			tf_gearRecommendation.TextColor = 15396086u;
			tf_gearRecommendation.StringID = "menu.champions_gear_recommendation_label";
			mc_gearSlotHolder.AddChild(tf_gearRecommendation);
			tf_inventory = new TextBase();
			tf_inventory.Name = "tf_inventory";
			tf_inventory.X = 780f;
			tf_inventory.Y = 180f;
			tf_inventory.Width = 700f;
			tf_inventory.FontName = "Roboto";
			tf_inventory.FontSize = 30;
			tf_inventory.TextColor = 10600446u;
			tf_inventory.Align = TextFormatAlign.Left;
			tf_inventory.StringID = "menu.champions_gear_inventory";
			mc_gearSlotHolder.AddChild(tf_inventory);
			tf_inventoryCount = new TextBase();
			tf_inventoryCount.Name = "tf_inventoryCount";
			tf_inventoryCount.X = 780f;
			tf_inventoryCount.Y = 180f;
			tf_inventoryCount.Width = 540f;
			tf_inventoryCount.FontName = "Roboto";
			tf_inventoryCount.FontSize = 30;
			tf_inventoryCount.TextColor = 10600446u;
			tf_inventoryCount.Align = TextFormatAlign.Right;
			mc_gearSlotHolder.AddChild(tf_inventoryCount);
			// Holds the six equipped-gear slots. GearItemCreationHandler places each slot at its
			// own fixed position instead of stacking them, and the ItemCount of 6 is set further
			// down in Init.
			list_gearSet = new ListBase();
			list_gearSet.Name = "list_gearSet";
			list_gearSet.X = 232f;
			list_gearSet.Y = 242f;
			list_gearSet.SfxItemTouchEnd = null;
			list_gearSet.SfxItemSelect = null;
			list_gearSet.CreateItemFunction = GearItemCreationHandler;
			list_gearSet.DeselectWhenSelected = true;
			mc_gearSlotHolder.AddChild(list_gearSet);
			tf_equippedSet = new TextBase();
			tf_equippedSet.Name = "tf_equippedSet";
			tf_equippedSet.X = 230f;
			tf_equippedSet.Y = 780f;
			tf_equippedSet.Width = 512f;
			tf_equippedSet.Height = 120f;
			tf_equippedSet.Multiline = true;
			tf_equippedSet.FontName = "Roboto";
			tf_equippedSet.FontSize = 26;
			tf_equippedSet.TextColor = 15396086u;
			tf_equippedSet.Align = TextFormatAlign.Center;
			tf_equippedSet.VAlign = TextFormatVAlign.Center;
			mc_gearSlotHolder.AddChild(tf_equippedSet);
			list_gearSetBonus = new ListBase();
			list_gearSetBonus.Name = "list_gearSetBonus";
			list_gearSetBonus.X = 115f;
			list_gearSetBonus.Y = 780f;
			// Bonus rows are placed 40 px apart and re-centred horizontally in
			// GearSetBonusItemDataHandler.
			list_gearSetBonus.CreateItemFunction = GearSetBonusItemCreationHandler;
			list_gearSetBonus.DeselectWhenSelected = true;
			list_gearSetBonus.MouseChildren = false;
			list_gearSetBonus.MouseEnabled = false;
			mc_gearSlotHolder.AddChild(list_gearSetBonus);
			mc_bonusTitlevVfxHolder = new WorldDisplay();
			mc_bonusTitlevVfxHolder.Name = "mc_bonusTitlevVfxHolder";
			mc_gearSlotHolder.AddChild(mc_bonusTitlevVfxHolder);
			tf_setLabel = new TextBase();
			tf_setLabel.Name = "tf_setLabel";
			tf_setLabel.X = 230f;
			tf_setLabel.Y = 742f;
			tf_setLabel.Width = 512f;
			tf_setLabel.FontName = "BebasNeue";
			tf_setLabel.FontSize = 50;
			tf_setLabel.TextColor = 15396086u;
			tf_setLabel.Align = TextFormatAlign.Center;
			tf_setLabel.UseDefaultShadow = false;
			tf_setLabel.IsUpperCase = true;
			tf_setLabel.StringID = "menu.champions_set_bonuses";
			mc_gearSlotHolder.AddChild(tf_setLabel);
			btn_filter = new SimpleButton(commonButton.btn_large);
			btn_filter.Name = "btn_filter";
			btn_filter.X = 920f;
			btn_filter.Y = 849f;
			btn_filter.ScaleX = (btn_filter.ScaleY = 0.65f);
			btn_filter.Textfield.Filters = TextColors.BasicShadow;
			btn_filter.SfxTouchEnd = "sfx_ui_confirm";
			mc_gearSlotHolder.AddChild(btn_filter);
			// The two detail panels sit side by side at X 1300: the equipped piece at the top (Y
			// 0) and the inventory piece below (Y 460). Animate tweens them back to these same Y
			// values.
			mc_equippedGear = new ChampionInventoryGearDetail();
			mc_equippedGear.Name = "mc_equippedGear";
			mc_equippedGear.X = 1300f;
			mc_equippedGear.Y = 0f;
			mc_equippedGear.IsEquipped = true;
			AddChild(mc_equippedGear);
			mc_inventoryGear = new ChampionInventoryGearDetail();
			mc_inventoryGear.Name = "mc_selectedGear";
			mc_inventoryGear.X = 1300f;
			mc_inventoryGear.Y = 460f;
			mc_inventoryGear.IsEquipped = false;
			AddChild(mc_inventoryGear);
			IsGearSlotSelected = false;
			EquippedSetText = "";
			// Six slots match the six cases in GearItemCreationHandler. The 30 rows of inventory
			// are an initial count, and setting it also raises ItemCountSet once the listeners are
			// registered.
			list_gearSet.ItemCount = 6;
			list_gearInventory.ItemCount = 30;
			btn_sell.SfxTouchEnd = "sfx_ui_confirm";
			mc_vfxHolder = new WorldDisplay();
			mc_vfxHolder.Name = "mc_vfxHolder";
			AddChild(mc_vfxHolder);
			mc_battleRatingUpgrade = new BattleRatingUpgrade();
			mc_battleRatingUpgrade.Name = "mc_battleRatingUpgrade";
			mc_battleRatingUpgrade.Y = 400f;
			mc_battleRatingUpgrade.Visible = false;
			mc_battleRatingUpgrade.ShowPlus = true;
			AddChild(mc_battleRatingUpgrade);
			// Seven tutorial targets are registered here under string keys. OnRemoved unregisters
			// the same seven keys, so any new target needs a matching unregister there.
			Root.GetBridge<TutorialBridge>().RegisterTarget("champion_gear_list_gearinventory", list_gearInventory);
			Root.GetBridge<TutorialBridge>().RegisterTarget("champion_gear_list_geartype", list_gearTypes);
			Root.GetBridge<TutorialBridge>().RegisterTarget("champion_gear_btn_geartype", btn_filter);
			Root.GetBridge<TutorialBridge>().RegisterTarget("champion_gear_list_gearpiece", list_gearSet);
			Root.GetBridge<TutorialBridge>().RegisterTarget("champion_gear_btn_equip", mc_inventoryGear.ButtonEquip);
			Root.GetBridge<TutorialBridge>().RegisterTarget("champion_equipped_gear_btn_powerup", mc_equippedGear.ButtonPowerUp);
			Root.GetBridge<TutorialBridge>().RegisterTarget("champion_inventory_gear_btn_powerup", mc_inventoryGear.ButtonPowerUp);
		}

		protected override void OnRemoved()
		{
		    Root.GetBridge<TutorialBridge>().UnregisterTarget("champion_gear_list_gearinventory");
			Root.GetBridge<TutorialBridge>().UnregisterTarget("champion_gear_list_geartype");
			Root.GetBridge<TutorialBridge>().UnregisterTarget("champion_gear_btn_geartype");
			Root.GetBridge<TutorialBridge>().UnregisterTarget("champion_gear_btn_equip");
			Root.GetBridge<TutorialBridge>().UnregisterTarget("champion_gear_list_gearpiece");
			Root.GetBridge<TutorialBridge>().UnregisterTarget("champion_equipped_gear_btn_powerup");
			Root.GetBridge<TutorialBridge>().UnregisterTarget("champion_inventory_gear_btn_powerup");
            // Returns the bonus-title effect to the VFX manager before the base removal runs.
            ReleaseBonusTitleVFX();
			base.OnRemoved();
		}

		/// <summary>
		/// Hooks the inventory list's count and scroll events and the row-fill events of the bonus
		/// and recommendation lists. UnregisterEventListeners removes exactly these four handlers.
		/// </summary>
		protected override void RegisterEventListeners()
		{
			base.RegisterEventListeners();
			list_gearInventory.ItemCountSet += GearItemCountHandler;
			list_gearInventory.Scroll += GearScrollHandler;
			list_gearSetBonus.ItemData += GearSetBonusItemDataHandler;
			list_gearRecommendation.ItemData += GearRecommendationItemDataHandler;
		}

		protected override void UnregisterEventListeners()
		{
			base.UnregisterEventListeners();
			list_gearInventory.ItemCountSet -= GearItemCountHandler;
			list_gearInventory.Scroll -= GearScrollHandler;
			list_gearSetBonus.ItemData -= GearSetBonusItemDataHandler;
			list_gearRecommendation.ItemData -= GearRecommendationItemDataHandler;
		}

		/// <summary>
		/// Places equipped slot itemIndex (0 to 5) at a fixed spot: 0 at the top centre (178, 8), 4
		/// in the lower centre (178, 210), 2 and 5 in the left column at X 6, and 1 and 3 in the
		/// right column at X 350. An index outside 0 to 5 gets no position.
		/// </summary>
		private DisplayObject GearItemCreationHandler(int itemIndex, params object[] args)
		{
			GearSlotItem gearSlotItem = new GearSlotItem();
			gearSlotItem.Name = "item_" + itemIndex;
			gearSlotItem.SfxTouchEnd = null;
			switch (itemIndex)
			{
			case 0:
				gearSlotItem.X = 178f;
				gearSlotItem.Y = 8f;
				break;
			case 1:
				gearSlotItem.X = 350f;
				gearSlotItem.Y = 65f;
				break;
			case 2:
				gearSlotItem.X = 6f;
				gearSlotItem.Y = 65f;
				break;
			case 3:
				gearSlotItem.X = 350f;
				gearSlotItem.Y = 294f;
				break;
			case 4:
				gearSlotItem.X = 178f;
				gearSlotItem.Y = 210f;
				break;
			case 5:
				gearSlotItem.X = 6f;
				gearSlotItem.Y = 294f;
				break;
			}
			// SlotIndex is one-based, so data index 0 becomes slot 1 and data index 5 becomes slot
			// 6.
			gearSlotItem.SlotIndex = itemIndex + 1;
			return gearSlotItem;
		}

		private DisplayObject GearRecommendationItemCreationHandler(int itemIndex, params object[] args)
		{
			// Recommendation rows get no shared VFX list, and they stack 95 px apart. For example,
			// row 2 goes to Y 190.
			return new ChampionInventoryGearSetItem(null, true)
			{
				Name = "item_" + itemIndex,
				Y = itemIndex * 95
			};
		}

		private void GearRecommendationItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			ChampionInventoryGearSetItem championInventoryGearSetItem = e.DisplayItem as ChampionInventoryGearSetItem;
			// Indexes recommendedGear directly, so it must hold an entry for every row.
			// RefreshRecommendedGear ensures this by assigning the list before setting ItemCount.
			GearSetEffect gearSetEffect = recommendedGear[e.ItemIndex];
			GearStatsDefinition gearStatsDefinition = Root.GetBridge<InventoryBridge>().GetGearStatsDefinition(gearSetEffect.StatsType);
			// Builds a rich-text line: set name and piece count in one font colour, then the stat
			// name and percentage in another, each colour written as six hex digits. StatsValue is
			// a fraction, so 0.25 shows "+25%" and -0.5 shows "-50%". A plus sign is added only
			// for values above 0, so 0 shows "0%".
			string value = string.Format("<font color='#{0:X6}'>{1} ({2}):</font>", 8950472u, LocalizationManager.FromStringID("gear.gear_set_" + gearSetEffect.GearSetType), gearSetEffect.NumGear) + string.Format("<font color='#{0:X6}'> {1} ", 15396086u, LocalizationManager.FromStringID("statsName." + gearStatsDefinition.GameStatsType)) + ((gearSetEffect.StatsValue > 0f) ? "+" : "") + string.Format("{0}%</font>", gearSetEffect.StatsValue * 100f);
			championInventoryGearSetItem.GearSetDescription = value;
			championInventoryGearSetItem.GearSetType = gearSetEffect.GearSetType;
		}

		private DisplayObject GearSetBonusItemCreationHandler(int itemIndex, params object[] args)
		{
			// Bonus rows receive list_vfxInstances, so their animations can be detached together
			// in ReleaseVFXs. The rows stack 40 px apart.
			return new ChampionInventoryGearSetItem(list_vfxInstances, false)
			{
				Name = "item_" + itemIndex,
				Y = itemIndex * 40
			};
		}

		private void GearSetBonusItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			ChampionInventoryGearSetItem championInventoryGearSetItem = e.DisplayItem as ChampionInventoryGearSetItem;
			// Uses the same description format as the recommendation rows, but reads from
			// gearSetEffects, which ApplyGearSetEffects assigns before it sets ItemCount.
			GearSetEffect gearSetEffect = gearSetEffects[e.ItemIndex];
			GearStatsDefinition gearStatsDefinition = Root.GetBridge<InventoryBridge>().GetGearStatsDefinition(gearSetEffect.StatsType);
			string value = string.Format("<font color='#{0:X6}'>{1} ({2}):</font>", 8950472u, LocalizationManager.FromStringID("gear.gear_set_" + gearSetEffect.GearSetType), gearSetEffect.NumGear) + string.Format("<font color='#{0:X6}'> {1} ", 15396086u, LocalizationManager.FromStringID("statsName." + gearStatsDefinition.GameStatsType)) + ((gearSetEffect.StatsValue > 0f) ? "+" : "") + string.Format("{0}%</font>", gearSetEffect.StatsValue * 100f);
			championInventoryGearSetItem.GearSetDescription = value;
			championInventoryGearSetItem.GearSetType = gearSetEffect.GearSetType;
			// Starts the row's effect each time the row is filled.
			championInventoryGearSetItem.VfxInstance.Play();
			// Centres the row by its actual text width. For example, a field width of 512 and a
			// text width of 300 give X = 106.
			championInventoryGearSetItem.X = (championInventoryGearSetItem.Textfield.Width - championInventoryGearSetItem.Textfield.TextWidth) * 0.5f;
		}

		/// <summary>
		/// Detaches every animation collected from the bonus rows and empties the shared list, then
		/// releases the effect on each equipped slot. The cast to GearSlotItem holds because
		/// GearItemCreationHandler creates every list_gearSet item.
		/// </summary>
		public void ReleaseVFXs()
		{
			foreach (SpriteSheetAnimation list_vfxInstance in list_vfxInstances)
			{
				if (list_vfxInstance.Parent != null)
				{
					list_vfxInstance.Parent.RemoveChild(list_vfxInstance);
				}
			}
			list_vfxInstances.Clear();
			for (int i = 0; i < list_gearSet.ItemCount; i++)
			{
				(list_gearSet.GetItemByDataIndex(i) as GearSlotItem).ReleaseVFX();
			}
		}

		/// <summary>
		/// Clears the selected-set text on every call. With a slot selected, it hands the inventory
		/// area to DisplayFilters with filters off. Otherwise it hides the inventory, filter list,
		/// filter button and empty label, and shows the recommendations.
		/// </summary>
		private void RefreshDisplay()
		{
			SelectedSetText = "";
			if (_isGearSlotSelected)
			{
				DisplayFilters(showFilters: false);
				tf_inventory.Visible = true;
				tf_inventoryCount.Visible = true;
				tf_gearRecommendation.Visible = false;
				list_gearRecommendation.Visible = false;
			}
			else
			{
				tf_inventory.Visible = false;
				tf_inventoryCount.Visible = false;
				tf_emptyInventory.Visible = false;
				list_gearTypes.Visible = false;
				list_gearInventory.Visible = false;
				btn_filter.Visible = false;
				tf_gearRecommendation.Visible = true;
				list_gearRecommendation.Visible = true;
			}
			// Moves the inventory rows by -0.01 on Y, a shift too small to see.
			list_gearInventory.MoveItemsBy(new Vector2(0f, -0.01f));
		}

		/// <summary>
		/// Switches the list area between the gear-type filter list and the inventory list. Both
		/// lists and the button are made visible first, so a tween can run. The list being left is
		/// hidden at the end of its tween when the mode changes, or straight away when it does not.
		/// </summary>
		public void DisplayFilters(bool showFilters)
		{
			bool wasShowingFilters = ShowFilters;
			ShowFilters = showFilters;
			mc_scrollIndicator.Visible = !showFilters;
			// The empty label appears only while the inventory is showing and has no rows.
			tf_emptyInventory.Visible = !showFilters && !(list_gearInventory.ItemCount > 0);
			list_gearInventory.Visible = true;
			list_gearTypes.Visible = true;
			btn_filter.Visible = true;
			if (showFilters)
			{
				btn_filter.AssetBackground.Img = commonButton.btn_large_red;
				btn_filter.AssetBackground.ScaleX = (btn_filter.AssetBackground.ScaleY = 0.8f);
				btn_filter.RefreshTextField();
				btn_filter.LabelID = "menu.common_cancel";
				btn_filter.SfxTouchEnd = "sfx_ui_back";
				// Entering filter mode deselects any inventory row and hides the inventory detail
				// panel.
				ListGearInventory.SelectedIndex = ScrollableListView.INVALID_INDEX;
				mc_inventoryGear.Hide();
				if (wasShowingFilters != showFilters)
				{
					// Before tweening, the type list is placed one view height (605 px) above and
					// the inventory at rest. The type list then slides down into place while the
					// inventory slides out below.
					list_gearTypes.Y = -605f;
					list_gearInventory.Y = 0f;
					TweenMax.To(list_gearTypes, 100, new { Y = 0 });
					TweenMax.To(list_gearInventory, 100, new
					{
						Y = 605,
						OnComplete = new TweenDelegate(delegate
						{
							list_gearInventory.Visible = false;
						})
					});
				}
				else
				{
					list_gearInventory.Visible = false;
				}
			}
			else
			{
				btn_filter.AssetBackground.Img = commonButton.btn_large;
				btn_filter.AssetBackground.ScaleX = (btn_filter.AssetBackground.ScaleY = 1f);
				// The label reads "Filter: " followed by "All" when GearFilter.GearSetType is
				// NONE, or the localised set name otherwise. This dereferences GearFilter, so it
				// must be assigned before the inventory view is shown.
				btn_filter.Textfield.Text = LocalizationManager.FromStringID("menu.common_filter") + ": " + ((GearFilter.GearSetType == GearSetData.Type.NONE) ? LocalizationManager.FromStringID("menu.common_element_all") : LocalizationManager.FromStringID($"gear.gear_set_{GearFilter.GearSetType}"));
				btn_filter.SfxTouchEnd = "sfx_ui_confirm";
				list_gearInventory.MoveItemsBy(new Vector2(0f, -0.01f));
				if (wasShowingFilters != showFilters)
				{
					// The reverse of the filter animation: the inventory starts 605 px below and
					// slides up to 0, while the type list slides up out of view and is hidden once
					// its tween ends.
					list_gearInventory.Y = 605f;
					list_gearTypes.Y = 0f;
					TweenMax.To(list_gearTypes, 100, new
					{
						Y = -605,
						OnComplete = new TweenDelegate(delegate
						{
							list_gearTypes.Visible = false;
						})
					});
					TweenMax.To(list_gearInventory, 100, new { Y = 0 });
				}
				else
				{
					list_gearTypes.Visible = false;
				}
			}
		}

		/// <summary>
		/// Keeps the scroll indicator in step with the inventory list only. Events from other lists
		/// are ignored.
		/// </summary>
		private void GearScrollHandler(object sender, ScrollEventArgs e)
		{
			ScrollableListBase inventoryList = list_gearInventory;
			if (inventoryList != sender)
			{
				return;
			}
			// When Percent reaches 1 or more, or the list has no rows, the indicator is hidden and
			// not updated.
			if (e.Percent >= 1f || inventoryList.ItemCount == 0)
			{
				mc_scrollIndicator.Visible = false;
				return;
			}
			mc_scrollIndicator.SetProperties(0f, e.MaxPosition, e.Percent);
			// At either end the thumb is snapped to 0 or MaxPosition. In between, it moves by the
			// opposite of the vertical scroll delta, so content moving up 20 px moves the thumb
			// down 20.
			if (inventoryList.AtBeginning)
			{
				mc_scrollIndicator.SetPosition(0f);
			}
			else if (inventoryList.AtEnd)
			{
				mc_scrollIndicator.SetPosition(e.MaxPosition);
			}
			else
			{
				mc_scrollIndicator.SetPosition(mc_scrollIndicator.Position - e.DeltaPos.Y);
			}
			mc_scrollIndicator.RefreshThumb();
			// The indicator is shown only when the recommendation list is hidden, meaning the
			// inventory view is active.
			mc_scrollIndicator.Visible = !list_gearRecommendation.Visible;
		}

		private void GearItemCountHandler(object sender, EventArgs e)
		{
			// Runs whenever the inventory list's ItemCount is set. The empty label needs all three
			// conditions: filters hidden, zero rows and a slot selected.
			tf_emptyInventory.Visible = !ShowFilters && list_gearInventory.ItemCount <= 0 && _isGearSlotSelected;
		}

		public void UpdateInventoryCount(string count)
		{
			tf_inventoryCount.Text = count;
		}

		/// <summary>
		/// Clearing only releases the effects. gearSetEffects and the bonus list's ItemCount stay
		/// as they were.
		/// </summary>
		public void ClearGearSetEffects()
		{
			ReleaseVFXs();
		}

		/// <summary>
		/// Releases old effects, stores effects by reference and lights the matching equipped
		/// slots. For each effect, it plays the effect on up to NumGear slots whose gear belongs to
		/// that set and whose AssetVfx is not already visible. For example, with NumGear 2 and
		/// three slots of that set, only the first two in slot order light up. effects must not be
		/// null.
		/// </summary>
		public void ApplyGearSetEffects(List<GearSetEffect> effects)
		{
			ReleaseVFXs();
			// An empty list shows the "no set bonuses" message, and any other list clears it.
			EquippedSetText = ((effects.Count == 0) ? LocalizationManager.FromStringID("menu.champions_no_set_bonuses") : "");
			gearSetEffects = effects;
			foreach (GearSetEffect effect in effects)
			{
				int litSlots = 0;
				for (int i = 0; i < list_gearSet.ItemCount; i++)
				{
					GearSlotItem gearSlotItem = list_gearSet.GetItemByDataIndex(i) as GearSlotItem;
					if (gearSlotItem.GearVO != null && gearSlotItem.GearVO.GearSetType == effect.GearSetType && litSlots < effect.NumGear && !gearSlotItem.AssetVfx.Visible)
					{
						gearSlotItem.PlayVFX();
						litSlots++;
					}
				}
			}
			// Set last, so the bonus rows fill from the new gearSetEffects.
			list_gearSetBonus.ItemCount = gearSetEffects.Count;
		}

		public void RefreshRecommendedGear(List<GearSetEffect> effects)
		{
			// Assigned before ItemCount so the row handler reads the new list. Passing null throws
			// at the Count read.
			recommendedGear = effects;
			list_gearRecommendation.ItemCount = recommendedGear.Count;
		}

		/// <summary>
		/// Replaces any current bonus-title effect with a new, non-looping instance placed near the
		/// set-bonus label. If no VFX manager was given, it falls back to Root's. When neither
		/// exists, nothing is created.
		/// </summary>
		public async void ShowBonusTitleVFX()
		{
			ReleaseBonusTitleVFX();
			if (_vfxManager == null)
			{
				_vfxManager = Root?.VfxManager;
			}
			if (!(_vfxManager == null))
			{
				vfx_bonusTitle = _vfxManager.GetInstance("3d/VFX/menus/gear/vfx_menus_gear_set_bonus_title.bdae", VFXManager.ReleaseMode.COMPLETE);
				vfx_bonusTitle.Name = "vfx_bonusTitle";
				vfx_bonusTitle.Loop = false;
				vfx_bonusTitle.UniformScale = 100f;
				vfx_bonusTitle.X = 480f;
				vfx_bonusTitle.Y = 746f;
				mc_bonusTitlevVfxHolder.AddChild(vfx_bonusTitle);
			}
		}

		/// <summary>
		/// Hands the title effect back to the manager, empties its holder and clears the field.
		/// When no instance exists, the manager lookup is the only thing that can happen.
		/// </summary>
		public void ReleaseBonusTitleVFX()
		{
			if (_vfxManager == null)
			{
				_vfxManager = Root?.VfxManager;
			}
			if (_vfxManager != null && vfx_bonusTitle != null)
			{
				_vfxManager.ReleaseInstance(vfx_bonusTitle);
				mc_bonusTitlevVfxHolder.RemoveAllChildren();
				vfx_bonusTitle = null;
			}
		}

		/// <summary>
		/// Entry animation: all three parts start transparent and 10 px below their rest positions,
		/// then tween to full opacity at Y 0, 0 and 460. The inventory detail panel starts 100
		/// later than the others.
		/// </summary>
		internal void Animate()
		{
			mc_equippedGear.Alpha = (mc_inventoryGear.Alpha = (mc_gearSlotHolder.Alpha = 0f));
			mc_gearSlotHolder.Y = 10f;
			mc_equippedGear.Y = 10f;
			mc_inventoryGear.Y = 470f;
			TweenMax.To(mc_gearSlotHolder, 200, new { Alpha = 1, Y = 0 });
			TweenMax.To(mc_equippedGear, 200, new { Alpha = 1, Y = 0, Delay = 0 });
			TweenMax.To(mc_inventoryGear, 200, new { Alpha = 1, Y = 460, Delay = 100 });
		}

		/// <summary>
		/// Writes a member chosen by token. A non-zero level goes to __n93c51a8a61f0a7dde6eca4fe
		/// with the level reduced by one. At level 0, tokens 1 to 5 and 6 to 39 write fields
		/// directly, and 40 to 45, 54, 56 and 57 go through property setters, so 44 refreshes the
		/// display and 56 can show the rating popup.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level != 0)
			{
				__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
				return;
			}
			switch (token)
			{
			case 2:
				recommendedGear = (List<GearSetEffect>)value;
				break;
			default:
				switch (token)
				{
				case 1:
					gearSetEffects = (List<GearSetEffect>)value;
					break;
				case 56:
					ChampionBattleRating = (int)value;
					break;
				default:
					switch (token)
					{
					// Tokens 46 to 53 and 55 are get-only properties, so writing them does nothing
					// and does not throw.
					case 46:
					case 47:
					case 48:
					case 49:
					case 50:
					case 51:
					case 52:
					case 53:
					case 55:
						break;
					default:
						switch (token)
						{
						case 3:
							_vfxManager = (VFXManager)value;
							break;
						case 4:
							_isGearSlotSelected = (bool)value;
							break;
						case 5:
							_championBattleRating = (int)value;
							break;
						case 6:
							mc_equippedGear = (ChampionInventoryGearDetail)value;
							break;
						case 7:
							mc_inventoryGear = (ChampionInventoryGearDetail)value;
							break;
						case 8:
							mc_gearSlotHolder = (Sprite)value;
							break;
						case 9:
							mc_vfxHolder = (WorldDisplay)value;
							break;
						case 10:
							mc_bgHolder = (Sprite)value;
							break;
						case 11:
							mc_bgOutline = (Sprite)value;
							break;
						case 12:
							mc_bgBody = (BitmapBase)value;
							break;
						case 13:
							mc_bgChar = (BitmapBase)value;
							break;
						case 14:
							mc_bgSeparator = (BitmapBase)value;
							break;
						case 15:
							mc_bgMask = (Sprite)value;
							break;
						case 16:
							mc_listHolder = (Sprite)value;
							break;
						case 17:
							mc_listMask = (Sprite)value;
							break;
						case 18:
							tf_setLabel = (TextBase)value;
							break;
						case 19:
							mc_bonusTitlevVfxHolder = (WorldDisplay)value;
							break;
						case 20:
							tf_gearRecommendation = (TextBase)value;
							break;
						case 21:
							tf_equippedSet = (TextBase)value;
							break;
						case 22:
							tf_capacity = (TextBase)value;
							break;
						case 23:
							tf_selectSlot = (TextBase)value;
							break;
						case 24:
							tf_selectedSet = (TextBase)value;
							break;
						case 25:
							tf_emptyInventory = (TextBase)value;
							break;
						case 26:
							tf_inventory = (TextBase)value;
							break;
						case 27:
							btn_filter = (SimpleButton)value;
							break;
						case 28:
							btn_back = (SimpleButton)value;
							break;
						case 29:
							btn_sell = (SimpleButton)value;
							break;
						case 30:
							mc_scrollIndicator = (SimpleScrollIndicator)value;
							break;
						case 31:
							list_gearInventory = (ScrollableListBase)value;
							break;
						case 32:
							list_gearTypes = (ScrollableListBase)value;
							break;
						case 33:
							list_gearSetBonus = (ListBase)value;
							break;
						case 34:
							list_gearSet = (ListBase)value;
							break;
						case 35:
							list_gearRecommendation = (ListBase)value;
							break;
						case 36:
							list_vfxInstances = (List<SpriteSheetAnimation>)value;
							break;
						case 37:
							mc_battleRatingUpgrade = (BattleRatingUpgrade)value;
							break;
						case 38:
							vfx_bonusTitle = (global::Ixtarex.Engine.UI.VFX.VFX)value;
							break;
						case 39:
							tf_inventoryCount = (TextBase)value;
							break;
						case 40:
							VfxManager = (VFXManager)value;
							break;
						case 41:
							EquippedSetText = (string)value;
							break;
						case 42:
							SelectedSetText = (string)value;
							break;
						case 43:
							GearInventorySpace = (string)value;
							break;
						case 44:
							IsGearSlotSelected = (bool)value;
							break;
						case 45:
							ShowFilters = (bool)value;
							break;
						case 54:
							GearFilter = (GearFilter)value;
							break;
						case 57:
							ShowBattleRatingUpgradeAnimation = (bool)value;
							break;
						default:
							// Any token not handled above, such as 0 or 58, throws.
							throw new FastAccessException(token);
						}
						break;
					}
					break;
				}
				break;
			}
		}

		/// <summary>
		/// Reads a member by token, using the same numbering as beb's map (1 to 57). A non-zero
		/// level goes to __n7e112281d370f3d69a0cd4d1 with the level reduced by one, and unknown
		/// tokens throw.
		/// </summary>
		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level != 0)
			{
				return __n7e112281d370f3d69a0cd4d1(token, level - 1);
			}
			switch (token)
			{
			case 1:
				return gearSetEffects;
			case 2:
				return recommendedGear;
			case 3:
				return _vfxManager;
			case 4:
				return _isGearSlotSelected;
			case 5:
				return _championBattleRating;
			case 6:
				return mc_equippedGear;
			case 7:
				return mc_inventoryGear;
			case 8:
				return mc_gearSlotHolder;
			case 9:
				return mc_vfxHolder;
			case 10:
				return mc_bgHolder;
			case 11:
				return mc_bgOutline;
			case 12:
				return mc_bgBody;
			case 13:
				return mc_bgChar;
			case 14:
				return mc_bgSeparator;
			case 15:
				return mc_bgMask;
			case 16:
				return mc_listHolder;
			case 17:
				return mc_listMask;
			case 18:
				return tf_setLabel;
			case 19:
				return mc_bonusTitlevVfxHolder;
			case 20:
				return tf_gearRecommendation;
			case 21:
				return tf_equippedSet;
			case 22:
				return tf_capacity;
			case 23:
				return tf_selectSlot;
			case 24:
				return tf_selectedSet;
			case 25:
				return tf_emptyInventory;
			case 26:
				return tf_inventory;
			case 27:
				return btn_filter;
			case 28:
				return btn_back;
			case 29:
				return btn_sell;
			case 30:
				return mc_scrollIndicator;
			case 31:
				return list_gearInventory;
			case 32:
				return list_gearTypes;
			case 33:
				return list_gearSetBonus;
			case 34:
				return list_gearSet;
			case 35:
				return list_gearRecommendation;
			case 36:
				return list_vfxInstances;
			case 37:
				return mc_battleRatingUpgrade;
			case 38:
				return vfx_bonusTitle;
			case 39:
				return tf_inventoryCount;
			case 40:
				return VfxManager;
			case 41:
				return EquippedSetText;
			case 42:
				return SelectedSetText;
			case 43:
				return GearInventorySpace;
			case 44:
				return IsGearSlotSelected;
			case 45:
				return ShowFilters;
			case 46:
				return UIEquippedGear;
			case 47:
				return UIInventoryGear;
			case 48:
				return ListGearSet;
			case 49:
				return ListGearInventory;
			case 50:
				return ListGearTypes;
			case 51:
				return ListGearSetBonus;
			case 52:
				return ButtonBack;
			case 53:
				return ButtonSell;
			case 54:
				return GearFilter;
			case 55:
				return ButtonFilter;
			case 56:
				return ChampionBattleRating;
			case 57:
				return ShowBattleRatingUpgradeAnimation;
			default:
				throw new FastAccessException(token);
			}
		}

		/// <summary>
		/// Synchronized on a static method locks on the type, so only one thread at a time can
		/// build or read the map.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int beb(FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new Dictionary<FastTokenKey, int>(57)
				{
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "gearSetEffects")] = 1,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "recommendedGear")] = 2,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "_vfxManager")] = 3,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "_isGearSlotSelected")] = 4,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "_championBattleRating")] = 5,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "mc_equippedGear")] = 6,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "mc_inventoryGear")] = 7,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "mc_gearSlotHolder")] = 8,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "mc_vfxHolder")] = 9,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "mc_bgHolder")] = 10,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "mc_bgOutline")] = 11,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "mc_bgBody")] = 12,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "mc_bgChar")] = 13,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "mc_bgSeparator")] = 14,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "mc_bgMask")] = 15,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "mc_listHolder")] = 16,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "mc_listMask")] = 17,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "tf_setLabel")] = 18,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "mc_bonusTitlevVfxHolder")] = 19,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "tf_gearRecommendation")] = 20,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "tf_equippedSet")] = 21,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "tf_capacity")] = 22,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "tf_selectSlot")] = 23,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "tf_selectedSet")] = 24,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "tf_emptyInventory")] = 25,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "tf_inventory")] = 26,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "btn_filter")] = 27,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "btn_back")] = 28,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "btn_sell")] = 29,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "mc_scrollIndicator")] = 30,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "list_gearInventory")] = 31,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "list_gearTypes")] = 32,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "list_gearSetBonus")] = 33,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "list_gearSet")] = 34,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "list_gearRecommendation")] = 35,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "list_vfxInstances")] = 36,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "mc_battleRatingUpgrade")] = 37,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "vfx_bonusTitle")] = 38,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "tf_inventoryCount")] = 39,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "VfxManager")] = 40,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "EquippedSetText")] = 41,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "SelectedSetText")] = 42,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "GearInventorySpace")] = 43,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "IsGearSlotSelected")] = 44,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "ShowFilters")] = 45,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "UIEquippedGear")] = 46,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "UIInventoryGear")] = 47,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "ListGearSet")] = 48,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "ListGearInventory")] = 49,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "ListGearTypes")] = 50,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "ListGearSetBonus")] = 51,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "ButtonBack")] = 52,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "ButtonSell")] = 53,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "GearFilter")] = 54,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "ButtonFilter")] = 55,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "ChampionBattleRating")] = 56,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabGear", "ShowBattleRatingUpgradeAnimation")] = 57
				};
			}
			// A known key returns its token with the level packed into bits 24 and up. For
			// example, "tf_capacity" at level 2 gives 22 | (2 << 24) = 33554454. An unknown key
			// goes to ContainerBase.brj with the level raised by one.
			return __FastAccessMap.TryGetValue(fastTokenKey, out var value) ? (value | (level << 24)) : ContainerBase.brj(fastTokenKey, level + 1);
		}
	}
}
