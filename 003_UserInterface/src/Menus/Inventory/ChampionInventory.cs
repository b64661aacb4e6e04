/*
 * Drives the champion inventory menu: a scrolling strip of owned champions, a 3D model of the
 * selected one, and five tab buttons that swap between info/stats, skills, gear, awakening and
 * rating panels. Init builds the display tree once, RegisterFocusedListeners and
 * UnregisterFocusedListeners wire and unwire every handler while the menu has focus, and OnPush
 * picks the starting tab before OnFocusIn loads data. The selection lives in
 * SelectedChampionUniqueID and is mirrored into the inventory bridge's SelectedChampionID so it
 * survives a reload; RefreshChampionData turns it into SelectedChampion and feeds every tab. Gear
 * equip, unequip, sell, option updates and awakening go through bridge requests whose callbacks
 * end a throbber transaction and refresh the affected panels.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.Animation;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.Background;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.GearItem;
using UserInterface.Controls.StarComponent;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Gacha.Controls;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Menus.Help;
using UserInterface.Menus.PowerUp;
using UserInterface.Utilities;


#endregion

namespace UserInterface.Menus.Inventory
{
  using Game;
  using System.Collections.Generic;
  /// <summary>
  /// Menu class; the tab panels only hold display state, and this class pushes champion and gear
  /// data into them from the bridges and reacts to all of their buttons and lists.
  /// </summary>
  public class ChampionInventory : MenuBase
  {
    private            InventoryBridge                _inventoryBridge;
    private            AnimationBridge                _animationBridge;
    /// <summary>
    /// Stat types shown in the stats tab, in row order; RefreshChampionData sets the stats list
    /// count to its size (eight) and StatsItemDataHandler maps each row index straight into it.
    /// </summary>
    private            List<Stats.Type>               _shownStats;
    /// <summary>
    /// First visible portrait index remembered by RatingTouchEndHandler before the rating menu
    /// opens; OnFocusIn uses it to restore the list's scroll and resets it to -1. Only values above
    /// zero are acted on.
    /// </summary>
    private            int                            _reservedDisplayItemIndex = -1;
    private            MetaComponent                  metaComponent;
    /// <summary>
    /// Stays true until the end of the first OnFocusIn, so the first data load turns off the gear
    /// tab's battle-rating upgrade animation.
    /// </summary>
    private            bool                           isFirstTime               = true;
    /// <summary>
    /// Hides the base member so callers can read and set it through this type; reads and writes go
    /// straight to the base value. False makes the next OnFocusIn reload the whole champion list.
    /// </summary>
    public new         bool                           IsDataUpToDate
    {
      get { return base.IsDataUpToDate; }
      set { base.IsDataUpToDate = value; }
    }
    public             ChampionFilter                 Filter            { get; private set; }
    public             List<ChampionVO>               Champions         { get; private set; }
    public             ChampionVO                     SelectedChampion  { get; set; }
    /// <summary>
    /// Unique ID of the champion being shown; -1 until OnFocusIn picks one. SelectedChampion is
    /// only resolved from it inside RefreshChampionData, so changing this alone does not change
    /// what is displayed.
    /// </summary>
    public             int                            SelectedChampionUniqueID { get; set; } = -1;
    public             HeroVote                       UserVote          { get; set; }
    /// <summary>
    /// Rating percentages per vote type for the selected hero, read by RatingItemDataHandler; an
    /// empty dictionary makes every row show zero.
    /// </summary>
    public             Dictionary<HeroVote, float>    Rating            { get; set; }
    private            InventoryTab                   _currentTab;

    /// <summary>
    /// Changing the tab runs the whole switch sequence even when the value equals the current tab:
    /// tutorial exit event for the old tab, gear selection cleared when leaving Gear, panel and
    /// button update, then the tutorial enter event for the new tab.
    /// </summary>
    public InventoryTab CurrentTab
    {
      get { return _currentTab; }
      set
      {
        TutorialBridgeRef.DispatchExitView("menu_championInventory_tab_" + _currentTab.ToString().ToLower());

        // Computed before _currentTab changes because it must look at both the old and the new
        // tab; SpawnCharacter shows a different model in the Awaken tab, so only switches into or
        // out of it need a respawn.
        var isAwakenSwitch = _currentTab == InventoryTab.Awaken || value == InventoryTab.Awaken;

        if (_currentTab == InventoryTab.Gear)
          GearSetCloseTouchEndHandler(null, null);

        _currentTab = value;
        DisplayTab(isAwakenSwitch);

        TutorialBridgeRef.DispatchEnterView("menu_championInventory_tab_" + _currentTab.ToString().ToLower(), true);
      }
    }

        private Sprite               mc_tabButtonHolder;
        private ChampionInventoryTabButton    btn_stats;
        private ChampionInventoryTabButton    btn_skills;
        private ChampionInventoryTabButton    btn_gear;
        private ChampionInventoryTabButton    btn_awaken;
        private ChampionInventoryTabButton    btn_rating;

        private ChampionInventoryTabInfos     mc_infosTab;
        private ChampionInventoryTabStats     mc_statsTab;
        private ChampionInventoryTabSkills    mc_skillsTab;
        private ChampionInventoryTabGear      mc_gearTab;
        private ChampionInventoryTabAwaken    mc_awakenTab;
        private ChampionInventoryTabRating    mc_ratingTab;

        private ButtonBase              btn_collectionBook;
        private ScrollableListBase      list_champions;
        private SlideZone               mc_modelHitzone;
        private SimpleButton            btn_option;
        private BitmapBase              mc_gradientBackground;
        private SimpleButton            btn_hint;

        private TextBase                tf_championCount;

    public ChampionInventoryTabGear TabGear
    {
      get { return mc_gearTab; }
    }

    public ChampionInventoryTabButton GearTabButton
    {
      get { return btn_gear; }
    }

    public ScrollableListBase ListChampions
    {
      get { return list_champions; }
    }

        public ChampionInventory ()
        {
            // Name and ViewId share one string; the tab tutorial events built in CurrentTab use
            // the same prefix followed by the lowercase tab name.
            Name = "menu_championInventory";
            ViewId = "menu_championInventory";
            TitleStrId = "Hall of Champions";
            // Reads the tab before anything has set it, so the field's default enum value picks
            // the first mockup; DisplayTab rebuilds this string on every tab change.
            Mockup = "dh6_heroes_select_" + CurrentTab.ToString().ToLower() + ".png";

            BackgroundType = BackgroundType.SeeThrough;
            FreemiumDisplayType = UserInterface.Controls.FreemiumBar.FreemiumDisplayType.Champion;

            _shownStats = new List<Stats.Type>
                     {
                         Stats.Type.MaxHp,
                         Stats.Type.Attack,
                         Stats.Type.Defense,
                         Stats.Type.AttackSpeed,
                         Stats.Type.MoveSpeed,
                         Stats.Type.CritChance,
                         Stats.Type.Armor,
                         Stats.Type.Magic
                     };
        }

        /// <summary>
        /// Builds the full display tree in a fixed order; every field used by the handlers and
        /// refresh methods is created here, so none of them may run before Init.
        /// </summary>
        protected override void Init ()
        {
            base.Init();

            _inventoryBridge = Root.GetBridge<InventoryBridge>();
            _animationBridge = Root.GetBridge<AnimationBridge>();

            mc_gradientBackground = new BitmapBase(menuHeroInventory.bg_gradient)
            {
                Name    = "mc_gradientBackground",
                X       = 0,
                Y       = 0,
                ScaleX  = 1.3f
            };
            AddChild(mc_gradientBackground);

            mc_tabButtonHolder = new Sprite
            {
                Name    = "mc_tabButtonHolder",
                X       = 0,
                Y       = 82
            };
            AddChild(mc_tabButtonHolder);

            var tabBackground = new BitmapBase(menuHeroInventory.tab_frame)
            {
                Name = "mc_background"
            };
            mc_tabButtonHolder.AddChild(tabBackground);

            // Tab buttons are stacked vertically inside mc_tabButtonHolder at fixed Y offsets,
            // from stats at 39 down to rating at 703; each one takes an off icon, an on icon and a
            // label string ID.
            btn_rating = new ChampionInventoryTabButton(menuHeroInventory.icon_rating_off,
                                                        menuHeroInventory.icon_rating,
                                                        "menu.champions_tab_rating")
            {
                Name    = "btn_rating",
                Y       = 703,

                SfxTouchEnd = "sfx_ui_tabs"
            };
            mc_tabButtonHolder.AddChild(btn_rating);

            btn_awaken = new ChampionInventoryTabButton(menuHeroInventory.icon_awaken_off,
                                                        menuHeroInventory.icon_awaken,
                                                        "menu.champions_tab_ascend")
            {
                Name    = "btn_awaken",
                Y       = 542,

                SfxTouchEnd = "sfx_ui_tabs"
            };
            mc_tabButtonHolder.AddChild(btn_awaken);

            btn_gear = new ChampionInventoryTabButton(menuHeroInventory.icon_gear_off,
                                                      menuHeroInventory.icon_gear,
                                                      "menu.champions_tab_gear")
            {
                Name    = "btn_gear",
                Y       = 381,

                SfxTouchEnd = "sfx_ui_tabs"
            };
            mc_tabButtonHolder.AddChild(btn_gear);

            btn_skills = new ChampionInventoryTabButton(menuHeroInventory.icon_skill_off,
                                                        menuHeroInventory.icon_skill,
                                                        "menu.champions_tab_skills")
            {
                Name    = "btn_skills",
                Y       = 208,

                SfxTouchEnd = "sfx_ui_tabs"
            };
            mc_tabButtonHolder.AddChild(btn_skills);

            btn_stats = new ChampionInventoryTabButton(menuHeroInventory.icon_info_off,
                                                       menuHeroInventory.icon_info,
                                                       "menu.champions_tab_info")
            {
                Name    = "btn_stats",
                Y       = 39,

                SfxTouchEnd = "sfx_ui_tabs"
            };
            mc_tabButtonHolder.AddChild(btn_stats);

            // Touch area over the 3D model; its MoveMethod is set here rather than through an
            // event, so drag rotation is not part of the focus-time listener wiring, while taps
            // are.
            mc_modelHitzone = new SlideZone(800, 900)
            {
                Name        = "mc_championHitzone",
                X           = 1220,
                Y           = 150,

                MoveMethod = ModelTouchMoveHandler
            };
            AddChild(mc_modelHitzone);

            // The list sits 32 units to the right, its mask is 32 units narrower (1844 - 32 =
            // 1812) and the item bounds start 32 units to the left, so the bounds start at stage X
            // 0 while the visible strip starts at 32.
            const float ListOffset    = 32;
            var         listMask      = new Rectangle(0,           0, 1844 - ListOffset, 180);
            var         itemBounds    = new Rectangle(-ListOffset, 0, 1844,              180);
            var         listSetting   = new ListSettings(new LeftAlignedList(), typeof(ChampionInventoryChampionPortraitItem), itemBounds, listMask, 0.75f, 1, 0f, 13f, false, 0.1f, 0.1f, 0.75f, 20);
            list_champions = new ScrollableListBase(listSetting)
                                 {
                                     Name    = "list_champions",
                                     X       = ListOffset,
                                     Y       = 974,

                                     SfxItemSelect   = null,
                                     SfxItemDeselect = null,
                                     SfxItemTap      = null
                                 };
            // A second, larger mask extends 100 units left and 50 up beyond the list origin,
            // covering 1950 by 225.
            list_champions.AddMask(new Rectangle(-100, -50, 1950, 225));
            AddChild(list_champions);

            btn_collectionBook = new ButtonBase
            {
                Name    = "btn_collectionBook",
                X       = 1856,
                Y       = 964,

                LabelID = "menu.collection_book_btn_label",

                SfxTouchEnd = "sfx_ui_tabs"
            };
            AddChild(btn_collectionBook);

            var colBookButtonBg = new BitmapBase(commonButton.btn_square_small)
            {
                Name = "mc_background",

                Width  = 172,
                Height = 163
            };
            // Background goes in at child index 0 and the icon at index 1 of the button content,
            // ahead of anything the button already holds there.
            btn_collectionBook.Content.AddChildAt(colBookButtonBg, 0);

            var colBookButtonIcon = new BitmapBase(menuCollectionBook.collectionBook_icon)
            {
                Name = "mc_icon"
            };
            colBookButtonIcon.Center();
            colBookButtonIcon.X = 88;
            colBookButtonIcon.Y = 66;
            btn_collectionBook.Content.AddChildAt(colBookButtonIcon, 1);

            btn_collectionBook.Textfield.Y     = 126;
            // The label is placed under the icon and given the background's width of 172.
            btn_collectionBook.Textfield.Width = colBookButtonBg.Width;

            // Champion count label sits just above the collection book button and takes that
            // button's width after its content was added; RefreshChampionData fills it as
            // owned/max.
            tf_championCount = new TextBase
            {
                Name      = "tf_championCount",
                X         = 1856,
                Y         = 935,
                Width     = btn_collectionBook.Width,
                FontName  = "Roboto",
                FontSize  = 30,
                TextColor = 0xA1BFFE,
                Align     = TextFormatAlign.Right,
            };
            AddChild(tf_championCount);

            // Tab panels are added in reverse tab order after the list and buttons; the infos
            // panel is added last and is shown for both the Stats and Rating tabs.
            mc_ratingTab = new ChampionInventoryTabRating
            {
                Name = "mc_ratingTab"
            };
            AddChild(mc_ratingTab);

            mc_awakenTab = new ChampionInventoryTabAwaken
            {
                Name = "mc_awakenTab"
            };
            AddChild(mc_awakenTab);

            mc_gearTab = new ChampionInventoryTabGear
            {
                Name = "mc_gearTab"
            };
            AddChild(mc_gearTab);

            mc_skillsTab = new ChampionInventoryTabSkills
            {
                Name = "mc_skillsTab"
            };
            AddChild(mc_skillsTab);

            mc_statsTab = new ChampionInventoryTabStats
            {
                Name="mc_statsTab"
            };
            AddChild(mc_statsTab);

            mc_infosTab = new ChampionInventoryTabInfos
            {
                Name = "mc_infosTab"
            };
            AddChild(mc_infosTab);

            btn_option = new SimpleButton(uiFreemiumBar.icon_settings, true)
            {
                Name = "btn_option"
            };

            // The 85 by 85 rectangle starts at -42, -42, so it is centred on the button origin,
            // where the icon is drawn.
            var optionBg = Draw.DrawRectangleWithOutline(-42, -42, 85, 85, 0x22000000, 0x22FFFFFF, 2, true);
            optionBg.Name = "mc_btnBg";
            btn_option.Content.AddChildAt(optionBg, 0);

            btn_option.X = 1958;
            btn_option.Y = 69;
            AddChild(btn_option);

            btn_hint = new SimpleButton(commonButton.button_help, true)
            {
                Name = "btn_hint",
                X    = 1959,
                Y    = 170
            };
            AddChild(btn_hint);

            // Global meta component fetched from the world at build time; it is stored here and
            // not read anywhere else in this class.
            metaComponent = Stage.World.GetGlobalComponent<MetaComponent>();

            // Tutorial Registration
            RegisterTutorialTarget("champion_btn_gear",          btn_gear,    0,   -19);
            RegisterTutorialTarget("champion_btn_stats",         btn_stats,   -27, -19);
            RegisterTutorialTarget("champion_btn_awaken",        btn_awaken,  -17, 0);
            // These targets expose inner panel buttons and the champion list to the tutorial
            // system by name; the three tab buttons also take X and Y offsets.
            RegisterTutorialTarget("champion_btn_powerup",       mc_statsTab.ButtonPowerUp);
            RegisterTutorialTarget("champion_btn_evolve",        mc_statsTab.ButtonEvolve);
            RegisterTutorialTarget("champion_awaken_btn_awaken", mc_awakenTab.ButtonAwaken);
            RegisterTutorialTarget("champion_list_champion",     list_champions);
            RegisterTutorialTarget("champion_btn_collection",    btn_collectionBook);
        }

        /// <summary>
        /// Only the bridge references are dropped here; display children and listeners are handled
        /// by the base class and UnregisterFocusedListeners.
        /// </summary>
        protected override void Destroy ()
        {
            base.Destroy();

            _inventoryBridge = null;
            _animationBridge = null;
        }

        /// <summary>
        /// Every handler added here has a matching removal in UnregisterFocusedListeners; any new
        /// subscription must be added to both, or it will be attached twice after focus returns.
        /// </summary>
        protected override void RegisterFocusedListeners ()
        {
            base.RegisterFocusedListeners();

            // Btn Collection Book
            btn_collectionBook.TouchEnd += CollectionBookTouchEndHandler;

            // Tabs
            btn_skills.TouchEnd += SkillsTabTouchEndHandler;
            btn_stats.TouchEnd  += StatsTabTouchEndHandler;
            btn_gear.TouchEnd   += GearTabTouchEndHandler;
            btn_awaken.TouchEnd += AwakenTabTouchEndHandler;
            btn_rating.TouchEnd += RatingTabTouchEndHandler;

            // Champion List
            list_champions.ItemData          += ChampionsItemDataHandler;
            list_champions.ItemTap           += ChampionsItemTapHandler;
            // Selection and deselection share one handler, which tells them apart by comparing the
            // event's index with the list's SelectedIndex.
            list_champions.ItemSelect        += ChampionsItemSelectionHandler;
            list_champions.ItemDeselect      += ChampionsItemSelectionHandler;

            // Model Hitzone
            mc_modelHitzone.TouchTap += ModelTouchTapHandler;

            // Stats Tab
            mc_statsTab.ListStats.ItemData    += StatsItemDataHandler;
            mc_statsTab.ListTabs.ItemSelect   += mc_statsTab.TabsItemSelectHandler;
            mc_statsTab.ListTabs.ItemDeselect += mc_statsTab.TabsItemSelectHandler;

            mc_statsTab.ButtonPowerUp.TouchEnd += PowerUpTouchEndHandler;
            mc_statsTab.ButtonEvolve.TouchEnd  += EvolveTouchEndHandler;

            // Skill Tab
            mc_skillsTab.ListSkills.ItemData      += SkillsItemDataHandler;
            mc_skillsTab.ListSkills.ItemSelect    += SkillsItemSelectHandler;
            mc_skillsTab.ListSkills.ItemDeselect  += SkillsItemDeselectHandler;
            // Some panel lists and buttons are routed to the panel's own handlers rather than to
            // this class.
            mc_skillsTab.ListSkillUp.ItemData     += mc_skillsTab.SkillStatsItemDataHandler;
            mc_skillsTab.AdvancedBtn.TouchTap     += mc_skillsTab.AdvancedBtnTouchEndHandler;

            // Gear
            mc_gearTab.UIEquippedGear.ButtonClose.TouchEnd    += GearSetCloseTouchEndHandler;
            mc_gearTab.UIEquippedGear.ButtonRemove.TouchEnd   += GearUnequipTouchEndHandler;
            mc_gearTab.UIEquippedGear.ButtonPowerUp.TouchEnd  += GearSetPowerUpTouchEndHandler;
            mc_gearTab.UIInventoryGear.ButtonClose.TouchEnd   += GearInventoryCloseTouchEndHandler;
            mc_gearTab.UIInventoryGear.ButtonPowerUp.TouchEnd += GearInventoryPowerUpTouchEndHandler;
            mc_gearTab.UIInventoryGear.ButtonEquip.TouchEnd   += GearEquipTouchEndHandler;
            mc_gearTab.UIInventoryGear.ButtonSell.TouchEnd    += GearSellTouchEndHandler;

            mc_gearTab.ListGearSet.ItemData       += GearSetItemDataHandler;
            mc_gearTab.ListGearSet.ItemTouchEnd   += GearSetItemTouchEndHandler;
            mc_gearTab.ListGearSet.ItemSelect     += GearSetItemSelectHandler;
            mc_gearTab.ListGearSet.ItemDeselect   += GearSetItemDeselectHandler;

            mc_gearTab.ListGearInventory.ItemData     += GearInventoryItemDataHandler;
            mc_gearTab.ListGearInventory.ItemTap      += GearInventoryItemTapHandler;
            mc_gearTab.ListGearInventory.ItemSelect   += GearInventoryItemSelectHandler;
            mc_gearTab.ListGearInventory.ItemDeselect += GearInventoryItemDeselectHandler;

            mc_gearTab.ListGearTypes.ItemData += GearTypesItemDataHandler;
            mc_gearTab.ListGearTypes.ItemTap  += GearTypesItemTapHandler;

            mc_gearTab.ButtonFilter.TouchEnd += FilterTouchEndHandler;

            // Awaken
            mc_awakenTab.ButtonAwaken.TouchEnd  += AwakenTouchEndHandler;
            mc_awakenTab.ListMaterials.ItemData += AwakenMaterialsItemDataHandler;
            mc_awakenTab.ListMaterials.ItemTouchEnd  += AwakenMaterialsItemTouchEndHandler;

            // Rating
            mc_ratingTab.ButtonRating.TouchEnd     += RatingTouchEndHandler;
            mc_ratingTab.ListRating.ItemData       += RatingItemDataHandler;
            mc_ratingTab.ListStrengths.ItemData    += StrengthItemDataHandler;
            mc_ratingTab.ListStrengths.ItemTouchEnd  += StrengthItemTouchEndHandler;

            // Option
            btn_option.TouchEnd    += OptionTouchEndHandler;

            // Hint
            btn_hint.TouchEnd += HintTouchEndHandler;
        }

        /// <summary>
        /// Mirror of RegisterFocusedListeners, removing the same handlers from the same sources.
        /// </summary>
        protected override void UnregisterFocusedListeners ()
        {
            base.UnregisterFocusedListeners();

            // Btn Collection Book
            btn_collectionBook.TouchEnd -= CollectionBookTouchEndHandler;

            // Tabs
            btn_skills.TouchEnd -= SkillsTabTouchEndHandler;
            btn_stats.TouchEnd  -= StatsTabTouchEndHandler;
            btn_gear.TouchEnd   -= GearTabTouchEndHandler;
            btn_awaken.TouchEnd -= AwakenTabTouchEndHandler;
            btn_rating.TouchEnd -= RatingTabTouchEndHandler;

            // Champion List
            list_champions.ItemData          -= ChampionsItemDataHandler;
            list_champions.ItemTap           -= ChampionsItemTapHandler;
            list_champions.ItemSelect        -= ChampionsItemSelectionHandler;
            list_champions.ItemDeselect      -= ChampionsItemSelectionHandler;

            // Model Hitzone
            mc_modelHitzone.TouchTap -= ModelTouchTapHandler;

            // Stats Tab
            mc_statsTab.ListStats.ItemData     -= StatsItemDataHandler;
            mc_statsTab.ListTabs.ItemSelect    -= mc_statsTab.TabsItemSelectHandler;
            mc_statsTab.ListTabs.ItemDeselect  -= mc_statsTab.TabsItemSelectHandler;

            mc_statsTab.ButtonPowerUp.TouchEnd -= PowerUpTouchEndHandler;
            mc_statsTab.ButtonEvolve.TouchEnd  -= EvolveTouchEndHandler;

            // Skill Tab
            mc_skillsTab.ListSkills.ItemData     -= SkillsItemDataHandler;
            mc_skillsTab.ListSkills.ItemSelect   -= SkillsItemSelectHandler;
            mc_skillsTab.ListSkills.ItemDeselect -= SkillsItemDeselectHandler;
            mc_skillsTab.ListSkillUp.ItemData    -= mc_skillsTab.SkillStatsItemDataHandler;
            mc_skillsTab.AdvancedBtn.TouchTap    -= mc_skillsTab.AdvancedBtnTouchEndHandler;

            mc_gearTab.UIEquippedGear.ButtonClose.TouchEnd    -= GearSetCloseTouchEndHandler;
            mc_gearTab.UIEquippedGear.ButtonRemove.TouchEnd   -= GearUnequipTouchEndHandler;
            mc_gearTab.UIEquippedGear.ButtonPowerUp.TouchEnd  -= GearSetPowerUpTouchEndHandler;
            mc_gearTab.UIInventoryGear.ButtonClose.TouchEnd   -= GearInventoryCloseTouchEndHandler;
            mc_gearTab.UIInventoryGear.ButtonPowerUp.TouchEnd -= GearInventoryPowerUpTouchEndHandler;
            mc_gearTab.UIInventoryGear.ButtonEquip.TouchEnd   -= GearEquipTouchEndHandler;
            mc_gearTab.UIInventoryGear.ButtonSell.TouchEnd    -= GearSellTouchEndHandler;

            mc_gearTab.ListGearSet.ItemData       -= GearSetItemDataHandler;
            mc_gearTab.ListGearSet.ItemTouchEnd   -= GearSetItemTouchEndHandler;
            mc_gearTab.ListGearSet.ItemSelect     -= GearSetItemSelectHandler;
            mc_gearTab.ListGearSet.ItemDeselect   -= GearSetItemDeselectHandler;

            mc_gearTab.ListGearInventory.ItemData     -= GearInventoryItemDataHandler;
            mc_gearTab.ListGearInventory.ItemTap      -= GearInventoryItemTapHandler;
            mc_gearTab.ListGearInventory.ItemSelect   -= GearInventoryItemSelectHandler;
            mc_gearTab.ListGearInventory.ItemDeselect -= GearInventoryItemDeselectHandler;

            mc_gearTab.ListGearTypes.ItemData -= GearTypesItemDataHandler;
            mc_gearTab.ListGearTypes.ItemTap  -= GearTypesItemTapHandler;

            mc_gearTab.ButtonFilter.TouchEnd -= FilterTouchEndHandler;

            // Awaken
            mc_awakenTab.ButtonAwaken.TouchEnd  -= AwakenTouchEndHandler;
            mc_awakenTab.ListMaterials.ItemData -= AwakenMaterialsItemDataHandler;
            mc_awakenTab.ListMaterials.ItemTouchEnd -= AwakenMaterialsItemTouchEndHandler;
            
            // Rating
            mc_ratingTab.ButtonRating.TouchEnd   -= RatingTouchEndHandler;
            mc_ratingTab.ListRating.ItemData     -= RatingItemDataHandler;
            mc_ratingTab.ListStrengths.ItemData  -= StrengthItemDataHandler;
            mc_ratingTab.ListStrengths.ItemTouchEnd  -= StrengthItemTouchEndHandler;

            // Option
            btn_option.TouchEnd -= OptionTouchEndHandler;

            // Hint
            btn_hint.TouchEnd -= HintTouchEndHandler;
        }

        /// <summary>
        /// Runs before OnFocusIn, so the tab is set while SelectedChampion may still be null;
        /// SpawnCharacter and RefreshNewsIcons both check for that.
        /// </summary>
        protected override void OnPush ( object sender, MenuEventArgs e )
        {
            base.OnPush(sender, e);

            // A cast rather than an 'as', so a non-null Param of another type throws; a null Param
            // opens the Stats tab.
            var param = (ChampionInventoryParams)e.Param;

            if (param != null)
                CurrentTab = param.Tab;
            else
                CurrentTab = InventoryTab.Stats;

            // Setup filter for Gear tab. Only unequipped gears.
            mc_gearTab.GearFilter = new GearFilter(null, -1, -1, -1, GearSetData.Type.Unknown)
            {
                IsEquipped = false
            };
        }

        /// <summary>
        /// When data is stale, reloads the list, picks the selected champion, scrolls and selects
        /// it, then fills every tab; otherwise only refreshes red dots and respawns the model. Ends
        /// with the selected champion's idle voice line.
        /// </summary>
        protected override void OnFocusIn ( object sender, EventArgs e )
        {
            base.OnFocusIn(sender, e);

            // The inventory room and its default background scene are set on every focus,
            // including returns from menus pushed on top of this one.
            _animationBridge.SetCurrentRoom(RoomTypes.Inventory);
            _animationBridge.Room.BackgroundType = MainMenuRoomComponent.RoomBackgroundType.VisualNovel;
            _animationBridge.Room.ChangeBackgroundScene("default");

            if (!IsDataUpToDate)
            {
                // A new default filter is created on every reload before the list is fetched.
                Filter = new ChampionFilter();

                RefreshChampionListData();

                // With no champions the menu pops itself and shows an alert, and returns before
                // isFirstTime and the voice line are touched.
                if (Champions.Count == 0)
                {
                    ///NOTE: This condition should not happen if you've done the tutorial properly!!!
                    MenuStack.Pop();

                    Root.GetControl<GenericAlert>()
                        .Alert("I'm sorry Dave, I'm afraid I can't do that. \n(Your inventory is empty, silly goose)");
                    return;
                }
                
                // The bridge's ID wins so that selections made before a reload (a tapped portrait,
                // a power-up, an awakened hero) are kept; with -1 the first champion in the list
                // is used.
                if (_inventoryBridge.SelectedChampionID != -1)
                    SelectedChampionUniqueID = _inventoryBridge.SelectedChampionID;
                else
                    SelectedChampionUniqueID = Champions[0].UniqueID;

                // FindIndex gives -1 when the ID is not in the new list; the non-reserved branch
                // below falls back to index 0 and the first champion.
                var index = GetSelectedChampionIndex();

                // Center the list on the item to display.
                if (_reservedDisplayItemIndex > 0)
                {
                    // Restores the scroll one past the remembered item, capped at ItemCount - 11.
                    // With 40 items and a remembered index of 5, 6 <= 29 so DisplayList(6); with
                    // 12 items and index 5, 6 > 1 so DisplayList(1).
                    if (_reservedDisplayItemIndex + 1 <= (list_champions.ItemCount - 11))
                        list_champions.DisplayList(_reservedDisplayItemIndex + 1);
                    else
                        list_champions.DisplayList(list_champions.ItemCount - 11);

                    _reservedDisplayItemIndex = -1;
                }
                else
                {
                    if (index < 0 || index >= list_champions.ItemCount)
                    {
                        index = 0;
                        SelectedChampionUniqueID = Champions[0].UniqueID;
                    }
                
                    // Scroll Value is only moved when the index lies beyond the visible count, and
                    // is clamped so the list does not scroll past its end. With 30 items, 10
                    // visible and index 25: 25 > 20, so Value becomes 20.
                    if (index > list_champions.VisibleItems)
                    {
                        if (index > ( list_champions.ItemCount - list_champions.VisibleItems ))
                            list_champions.Value = list_champions.ItemCount - list_champions.VisibleItems;
                        else
                            list_champions.Value = index;
                    }

                    // Same cap as the reserved branch: with 30 items and index 25, 25 > 19 so
                    // DisplayList(19).
                    if (index <= (list_champions.ItemCount - 11))
                        list_champions.DisplayList(index);
                    else
                        list_champions.DisplayList(list_champions.ItemCount - 11);
                }

                // Select index.
                list_champions.SelectedIndex = index;
                // The first load after construction gets no battle-rating upgrade animation; later
                // reloads do.
                mc_gearTab.ShowBattleRatingUpgradeAnimation = !isFirstTime;

                // Order matters: RefreshChampionData sets SelectedChampion, which the skill, gear
                // and selected-gear refreshes all read.
                RefreshChampionData();
                RefreshSkillData();
                RefreshGearData();
                RefreshSelectedGearDisplay();

                IsDataUpToDate = true;
            }
            else
            {
                // Data already loaded: only the red dots and the 3D model are renewed.
                RefreshNewsIcons();
                SpawnCharacter();
            }
            
            isFirstTime = false;

            //vo 
            Root.GetBridge<SoundBridge>().StopVOSFX();

            // Dryad champions play no idle voice unless awakened. The clip key is the family
            // lowercased with spaces removed, so family "Iron Golem" gives
            // "vo_irongolem_rt_idle_break".
            if (SelectedChampion.Family != "Dryad" || SelectedChampion.Awakened)
                Root.GetBridge<SoundBridge>().PlayVO(string.Format("vo_{0}_rt_idle_break", SelectedChampion.Family.ToLower().Replace(" ", string.Empty)));
        }

        protected override void OnFocusOut ( object sender, EventArgs e )
        {
            base.OnFocusOut(sender, e);

            Root.GetBridge<SoundBridge>().StopVOSFX();
        }

        /// <summary>
        /// Leaving for good: the model is removed, gear set effects cleared, new tags dropped, and
        /// the bridge selection reset to -1 so the next open starts from the first champion unless
        /// something sets it again.
        /// </summary>
        protected override void OnPop ( object sender, EventArgs e )
        {
            base.OnPop(sender, e);

            _animationBridge.UnspawnCharacterAt(0);
            mc_gearTab.ClearGearSetEffects();

            _animationBridge.SetCurrentRoom(RoomTypes.Inventory, false);

            list_champions.ClearInteractions();
            _inventoryBridge.RemoveAllNewTags();
            _inventoryBridge.SelectedChampionID = -1;
        }

        #region Handlers

        /// <summary>
        /// Gear selection is cleared first so its detail panels are not left open behind the
        /// collection book.
        /// </summary>
        private void CollectionBookTouchEndHandler ( object sender, TouchEventArgs touchEvent )
        {
            // Force unselect any item in gear tab
            GearSetCloseTouchEndHandler(null, null);

            MenuStack.Push(typeof (CollectionBook));
        }

        private void SkillsTabTouchEndHandler ( object sender, TouchEventArgs touchEvent )
        {
            CurrentTab = InventoryTab.Skills;
        }

        private void StatsTabTouchEndHandler ( object sender, TouchEventArgs touchEvent )
        {
            CurrentTab = InventoryTab.Stats;
        }

        private void GearTabTouchEndHandler ( object sender, TouchEventArgs touchEvent )
        {
            CurrentTab = InventoryTab.Gear;
        }

        private void AwakenTabTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            CurrentTab = InventoryTab.Awaken;
        }

        private void RatingTabTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            CurrentTab = InventoryTab.Rating;
        }

        #region Champion List Handlers
        /// <summary>
        /// Fills a recycled portrait slot from the champion at that index; the main selected
        /// portrait is drawn 16 units higher than the others, matching the offset
        /// ChampionsItemSelectionHandler tweens to.
        /// </summary>
        private void ChampionsItemDataHandler ( object sender, ListViewItemEventArgs e )
        {
            var champion = Champions.ElementAtOrDefault(e.ItemIndex);
            var item     = (ChampionInventoryChampionPortraitItem)e.DisplayItem;

            item.SfxTouchEnd = null;
            item.IsLocked    = champion.IsLocked;
            item.IsLending   = champion.IsLending;
            item.ChampionVO  = champion;
            item.IsMainSelected = list_champions.SelectedIndex == e.ItemIndex;
            item.Content.Y = item.IsMainSelected ? -16 : 0;
            item.IsUpgradable = _inventoryBridge.IsChampionUpgradable(champion);
        }

        /// <summary>
        /// Tapping the already selected portrait does nothing. Otherwise the new ID is stored both
        /// locally and in the bridge, and the champion data, gear lists and gear selection are
        /// refreshed without the rating upgrade animation.
        /// </summary>
        private void ChampionsItemTapHandler ( object sender, ListViewItemEventArgs e )
        {
            if (list_champions.SelectedIndex == e.ItemIndex)
                return;

            var item = e.DisplayItem as ChampionPortraitItem;

            SelectedChampionUniqueID  = item.UniqueID;
            _inventoryBridge.SelectedChampionID = item.UniqueID;

            mc_gearTab.ShowBattleRatingUpgradeAnimation = false;
            mc_gearTab.ChampionBattleRating = item.ChampionVO.BattleRating;

            RefreshChampionData();
            RefreshGearData();
            ClearSelectedGear();
        }

        /// <summary>
        /// Handles both select and deselect. The selected portrait rises by 16 and the others
        /// return to 0, tweened over 250 when data is already shown and set directly during a
        /// reload.
        /// </summary>
        private void ChampionsItemSelectionHandler ( object sender, ListViewItemEventArgs e )
        {
            var item = (ChampionInventoryChampionPortraitItem)e.DisplayItem;
            bool updated = false;
            if (item != null)
            {
                if (list_champions.SelectedIndex == e.ItemIndex)
                {
                    item.IsMainSelected = true;

                    if (IsDataUpToDate)
                        TweenMax.To(item.Content, 250, new { Y = -16 });
                    else
                        item.Content.Y = -16;

                    // The gear tab button is disabled and drawn at half alpha for a champion that
                    // cannot be used in combat.
                    btn_gear.Enable = btn_gear.MouseEnabled = item.ChampionVO.CanBeUsedInCombat;
                    btn_gear.Alpha = item.ChampionVO.CanBeUsedInCombat ? 1 : .5f;

                    // If the gear tab is open when such a champion is selected, both assignments
                    // switch to Stats, so the disabled gear panel does not stay visible.
                    if (btn_gear.IsSelected && !item.ChampionVO.CanBeUsedInCombat)
                    {
                        var currTab = InventoryTab.Stats;
                        CurrentTab = InventoryTab.Stats;
                        CurrentTab = currTab;
                    }

                    updated = true;


                    //sfx
                    if (IsDataUpToDate)
                        Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_item_select");

                    // vo
                    Root.GetBridge<SoundBridge>().StopVOSFX();

                    if (item.ChampionVO.Family != "Dryad" || item.ChampionVO.Awakened)
                        Root.GetBridge<SoundBridge>().PlayVO(string.Format("vo_{0}_rt_idle_break", item.ChampionVO.Family.ToLower().Replace(" ", string.Empty)));
                }
                else
                {
                    item.IsMainSelected = false;

                    if (IsDataUpToDate)
                        TweenMax.To(item.Content, 250, new { Y = 0 });
                    else
                        item.Content.Y = 0;

                    updated = true;
                }

                // The upgradable flag is refreshed for every portrait that went through either
                // branch, and for any event while data is up to date.
                if (updated || IsDataUpToDate)
                    item.IsUpgradable = _inventoryBridge.IsChampionUpgradable(item.ChampionVO);
            }
        }
        #endregion

        /// <summary>
        /// Tapping the model replays its intro idle animation and, with the same Dryad rule as
        /// OnFocusIn, its idle voice line.
        /// </summary>
        private void ModelTouchTapHandler ( object sender, TouchEventArgs touchEvent )
        {
            _animationBridge.PlayAnimationAt(MorphemeMessage.IntroIdle, 0);

            //vo 
            if (SelectedChampion != null)
            {
                Root.GetBridge<SoundBridge>().StopVOSFX();

                if (SelectedChampion.Family != "Dryad" || SelectedChampion.Awakened)
                    Root.GetBridge<SoundBridge>().PlayVO(string.Format("vo_{0}_rt_idle_break", SelectedChampion.Family.ToLower().Replace(" ", string.Empty)));
            }
        }

        /// <summary>
        /// Drag rotates the model at spawn slot 0 by the horizontal delta only.
        /// </summary>
        private void ModelTouchMoveHandler ( Ixtarex.Engine.UI.Flash.Geom.Vector2 deltaPos )
        {
            _animationBridge.RotatePositionAt(0, deltaPos.X);
        }

        /// <summary>
        /// The option pop-up is only opened when a champion is selected; its close callback
        /// receives the chosen flags and its unsummon callback runs when the champion is removed.
        /// </summary>
        private void OptionTouchEndHandler ( object sender, TouchEventArgs touchEvent )
        {
            if (SelectedChampion != null)
            {
                var popUp = new ChampionOptionPopUp
                            {
                                ChampionVO        = SelectedChampion,
                                OnClosedCallback  = OptionPopUpClosedHandler,
                                UnsummonCallback  = OptionPopUpUnsummon
                            };

                Root.LayerPopUps.AddChild(popUp);
                popUp.Show();
            }
        }

        /// <summary>
        /// Checks run in order and the last match wins, though only one tab button is selected at a
        /// time. With the rating tab open none match and page stays empty, but DisplayTab hides the
        /// hint button on that tab.
        /// </summary>
        private void HintTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            string page = "";

            if (btn_gear.IsSelected)
                page = "gear";

            if (btn_awaken.IsSelected)
                page = "awaken";

            if (btn_skills.IsSelected)
                    page = "skills";

            if (btn_stats.IsSelected)
                page = "infos";


            var param = new HintParams(page);

            MenuStack.Push(typeof(Hints), param);
        }

        /// <summary>
        /// Root is null once the menu has been torn down, so a pop-up closing after that does
        /// nothing.
        /// </summary>
        private void OptionPopUpClosedHandler ( List<bool> results )
        {
            if (Root == null)
                return;

            if (SelectedChampion != null)
            {
                // Results are read by position: locked, then repable, then lending; the list must
                // hold at least three entries.
                var isLocked  = results[0];
                var isRepable = results[1];
                var isLending = results[2];

                // Make sure one of the options has changed
                if (SelectedChampion.IsLocked != isLocked ||
                    SelectedChampion.IsRep    != isRepable ||
                    SelectedChampion.IsLending != isLending)
                {
                    // A server request is only made when at least one flag differs; the throbber
                    // transaction opened here is closed by ChampionUpdateCallback in every
                    // outcome.
                    Root.GetControl<Throbber>().TransactionBegin("InventoryUpdateChampionOptions");

                    _inventoryBridge.UpdateChampionOptions(SelectedChampion.UniqueID, isLocked, isRepable, isLending, ChampionUpdateCallback);
                }
            }
        }

        /// <summary>
        /// The champion is gone, so the list is reloaded and the selection clamped to the last
        /// item. With 10 items and index 9 selected, 9 items remain and the index becomes 8; when
        /// the list becomes empty, 0 &gt; -1 but 0 &gt; 0 fails, so it is left alone.
        /// </summary>
        private void OptionPopUpUnsummon()
        {
            if(Root == null)
                return;

            RefreshChampionListData();

            if (list_champions.SelectedIndex > list_champions.ItemCount - 1 &&
                list_champions.SelectedIndex > 0)
            {
                list_champions.SelectedIndex = list_champions.ItemCount - 1;
            }

            var inventoryBridge = Root.GetBridge<InventoryBridge>();
            // ElementAtOrDefault gives null past the end, and the selection then becomes -1 in
            // both this menu and the bridge.
            var champion = Champions.ElementAtOrDefault(list_champions.SelectedIndex);
            var index = champion?.UniqueID ?? -1;
            SelectedChampionUniqueID = index;
            inventoryBridge.SelectedChampionID = index;
            mc_gearTab.ShowBattleRatingUpgradeAnimation = true;
            RefreshChampionData();
        }

        /// <summary>
        /// Success reloads the list and the selected champion; a material-hero refusal gets its own
        /// message, and timeouts and other errors use the root's shared alerts.
        /// </summary>
        private void ChampionUpdateCallback ( SetHeroPropertiesResponse obj )
        {
            if (obj.Status == SetHeroPropertiesResponse.RequestStatus.OK)
            {
                RefreshChampionListData();
                mc_gearTab.ShowBattleRatingUpgradeAnimation = true;
                RefreshChampionData();
            }
            else if (obj.Status == SetHeroPropertiesResponse.RequestStatus.Timeout)
                Root.TimeoutAlert();
            else if (obj.SubStatus == SetHeroPropertiesStatus.ErrorIsMaterialHero)
                Root.GetControl<GenericAlert>()
                    .Alert("menu.champions_update_error_IsMaterialHero_body",
                           "menu.champions_update_error_title");
            else
                Root.UnknownAlert();

            Root.GetControl<Throbber>().TransactionEnd("InventoryUpdateChampionOptions");
        }

        /// <summary>
        /// The selected ID is written to the bridge before pushing, and a cached flag marks the
        /// power-up screen as visited; EvolveTouchEndHandler does the same for evolution.
        /// </summary>
        private void PowerUpTouchEndHandler ( object sender, TouchEventArgs touchEvent )
        {
            _inventoryBridge.SelectedChampionID = SelectedChampion.UniqueID;
            Root.SetCachedData(LocalStorageManager.KEY_TRAIN_VISITED, true);
            MenuStack.Push(typeof (PowerUp.PowerUp), PowerUpModes.PowerUp);
        }

        private void EvolveTouchEndHandler ( object sender, TouchEventArgs touchEvent )
        {
            _inventoryBridge.SelectedChampionID = SelectedChampion.UniqueID;
            Root.SetCachedData(LocalStorageManager.KEY_PROMOTE_VISITED, true);
            MenuStack.Push(typeof (PowerUp.PowerUp), PowerUpModes.Evolution);
        }

        /// <summary>
        /// The stat sub-tab picks which values fill the row. Tab 0 shows the base value plus the
        /// difference to the final value: base 100 and final 130 give value 100 and modifier 30.
        /// Tabs 1 and 2 set only the value, and exist only for MOBA-compatible champions.
        /// </summary>
        private void StatsItemDataHandler ( object sender, ListViewItemEventArgs e )
        {
            var item = (ChampionStatItem)e.DisplayItem;

            item.StatName  = SelectedChampion.GetStatName((int)_shownStats[e.ItemIndex]);
            item.StatType  = _shownStats[e.ItemIndex];

            switch (mc_statsTab.ListTabs.SelectedIndex)
            {
                // Base tab
                case 0:
                    var baseStat  = SelectedChampion.GetBaseStat((int)_shownStats[e.ItemIndex]);
                    var finalStat = SelectedChampion.GetFinalStat((int)_shownStats[e.ItemIndex]);

                    item.StatValue    = baseStat;
                    item.StatModifier = finalStat - baseStat;

                    break;

                // Stats when not in MOBA match
                case 1:
                    item.StatValue    = SelectedChampion.GetMobaBaseStat((int)_shownStats[e.ItemIndex]);
               
                    break;

                // Projected stats when in MOBA match
                case 2:
                    item.StatValue    = SelectedChampion.GetMobaFinalStat((int)_shownStats[e.ItemIndex]);
              
                    break;
            }
        }

        /// <summary>
        /// Skill rows come from ValidSkills by index, while RefreshSkillData looks the selected
        /// skill up in the Skills dictionary by that same index.
        /// </summary>
        private void SkillsItemDataHandler ( object sender, ListViewItemEventArgs e )
        {
            var item = (ChampionInventorySkillItem)e.DisplayItem;

            item.SkillVO = SelectedChampion.ValidSkills[e.ItemIndex];
        }

        /// <summary>
        /// Selecting a row marks it and pushes the matching skill into the skill detail view.
        /// </summary>
        private void SkillsItemSelectHandler ( object sender, ListViewItemEventArgs e )
        {
            var item = (ChampionInventorySkillItem)e.DisplayItem;
            if (item != null)
                item.IsSelected = true;

            RefreshSkillData();
        }

        private void SkillsItemDeselectHandler ( object sender, ListViewItemEventArgs e )
        {
            var item = (ChampionInventorySkillItem)e.DisplayItem;
            if (item != null)
                item.IsSelected = false;
        }

        /// <summary>
        /// Also called with null arguments from the CurrentTab setter and the collection book
        /// handler to drop any gear selection.
        /// </summary>
        private void GearSetCloseTouchEndHandler ( object sender, TouchEventArgs touchEvent )
        {
            mc_gearTab.ListGearSet.SelectedIndex = ScrollableListView.INVALID_INDEX;

            ClearSelectedGear();
        }

        private void GearInventoryCloseTouchEndHandler ( object sender, TouchEventArgs touchEvent )
        {
            mc_gearTab.ListGearInventory.SelectedIndex = ScrollableListView.INVALID_INDEX;
        }

        /// <summary>
        /// The two power-up buttons push the gear power-up menu with the gear shown in the equipped
        /// panel or in the inventory panel.
        /// </summary>
        private void GearSetPowerUpTouchEndHandler ( object sender, TouchEventArgs touchEvent )
        {
            MenuStack.Push(typeof (GearPowerUp), mc_gearTab.UIEquippedGear.GearVO);
        }

        private void GearInventoryPowerUpTouchEndHandler ( object sender, TouchEventArgs touchEvent )
        {
            MenuStack.Push(typeof (GearPowerUp), mc_gearTab.UIInventoryGear.GearVO);
        }

        /// <summary>
        /// Equips the selected inventory gear into its slot. An empty slot equips directly; an
        /// occupied slot must unequip first, for free when its cost is zero or less, otherwise
        /// after the player confirms the cost shown in an alert.
        /// </summary>
        private void GearEquipTouchEndHandler ( object sender, TouchEventArgs touchEvent )
        {
            // With no inventory selection the slot index is -1 and the bridge is asked for the
            // gear equipped at -1.
            var gear = _inventoryBridge.GetEquippedGear(SelectedChampion, GetInventorySelectedGear()?.SlotIndex ?? -1);

            if (gear != null)
            {
                var cost = _inventoryBridge.GetGearUnequipCost(gear);

                if (cost.Value <= 0)
                {
                    // This one transaction spans both requests when swapping: the unequip callback
                    // starts the equip, and GearEquipCallbackHandler ends the transaction.
                    Root.GetControl<Throbber>().TransactionBegin("InventoryEquipGear");

                    _inventoryBridge.UnequipGear(
                        _inventoryBridge.GetEquippedGear(SelectedChampion, GetInventorySelectedGear().SlotIndex).UniqueID,
                        SelectedChampion.UniqueID,
                        GearEquipSwapCallbackHandler);
                }
                else
                {
                    var currencyIconStrId = UserInterface.Bridges.PlayerProfile.CurrencyData.GetCurrencyLocId( cost.Key );
                    // A blank currency name is used when the currency has no localisation ID.
                    var currencyName      = string.IsNullOrEmpty( currencyIconStrId ) ? " " : LocalizationManager.FromStringID( currencyIconStrId );

                    Root.GetControl<GenericAlert>()
                        .Alert(LocalizationManager.ParseStringID("menu.champions_gear_remove_popup_confirm_body", new Dictionary<string, object> { { "cost", cost.Value }, { "currencynamecolored", currencyName } }),
                               LocalizationManager.FromStringID("menu.champions_gear_remove_popup_confirm_title"),
                               LocalizationManager.FromStringID("menu.champions_gear_btn_remove"),
                               LocalizationManager.FromStringID("menu.common_cancel"),
                               GearEquipSwapConfirmationHandler, true);
                }
            }
            else
            {
                Root.GetControl<Throbber>().TransactionBegin("InventoryEquipGear");

                _inventoryBridge.EquipGear(
                    GetInventorySelectedGear().UniqueID,
                    SelectedChampion.UniqueID,
                    GearEquipCallbackHandler);
            }
        }

        /// <summary>
        /// Only a confirm answer starts the swap; cancelling leaves both gear pieces where they
        /// are.
        /// </summary>
        private void GearEquipSwapConfirmationHandler ( object sender, PopUpAnswer args )
        {
            if (args.Action == PopUpAnswer.PopUpAction.Confirm)
            {
                Root.GetControl<Throbber>().TransactionBegin("InventoryEquipGear");

                _inventoryBridge.UnequipGear(
                    _inventoryBridge.GetEquippedGear(SelectedChampion, GetInventorySelectedGear().SlotIndex).UniqueID,
                    SelectedChampion.UniqueID,
                    GearEquipSwapCallbackHandler);
            }
        }

        /// <summary>
        /// Second step of a swap: after a successful unequip the selected inventory gear is
        /// equipped, and the transaction stays open for GearEquipCallbackHandler. Timeouts and
        /// failures end it here.
        /// </summary>
        private void GearEquipSwapCallbackHandler(UserInterfaceRequestResponseUnequipGearStatus obj)
        {
            if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
            {
                Root.GetControl<Throbber>().TransactionEnd("InventoryEquipGear");
                Root.TimeoutAlert();
                return;
            }

            if (obj.Status == UserInterfaceRequestResponse.RequestStatus.OK)
            {
                _inventoryBridge.EquipGear(
                    GetInventorySelectedGear().UniqueID,
                    SelectedChampion.UniqueID,
                    GearEquipCallbackHandler);

            }
            else
            {
                Root.GetControl<Throbber>().TransactionEnd("InventoryEquipGear");

                // A shortage of resources opens the not-enough-currency pop-up for the soft
                // currency; other failures get the generic transaction error.
                if ( obj.SubStatus == UnequipGearStatus.ErrorNotEnoughResources ) 
				{
          var notEnoughCurrencyPopUp   = new NotEnoughCurrencyPopUp ("Soft", MenuStack, null, Root);
          notEnoughCurrencyPopUp.Name = "mc_popUp";

            Root.LayerPopUps.AddChild(notEnoughCurrencyPopUp);
            notEnoughCurrencyPopUp.Show();
				}
				else
				{
					Root.GetControl<GenericAlert>()
                      .Alert("menu.error_transaction_unknown_body",
                             "menu.error_transaction_unknown_title");
				}
            }
        }

        /// <summary>
        /// Finishes an equip or swap. On success the set bonus list is counted before and after the
        /// refresh; a new entry means a set bonus was gained and is animated.
        /// </summary>
        private void GearEquipCallbackHandler(UserInterfaceRequestResponse obj)
        {
            if (Root == null || obj == null)
                return;

            if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
            {
                Root.GetControl<Throbber>().TransactionEnd("InventoryEquipGear");
                Root.TimeoutAlert();
                return;
            }

            if (obj.Status == UserInterfaceRequestResponse.RequestStatus.OK)
            {
                Root.GetBridge<SoundBridge>().PlaySFX( "sfx_ui_gear_equip" );
                
                mc_gearTab.ListGearInventory.SelectedIndex = ScrollableListView.INVALID_INDEX;
                // Taken before the refresh so the later comparison can detect a newly added set
                // bonus row.
                var count = mc_gearTab.ListGearSetBonus.ItemCount;

                mc_gearTab.ShowBattleRatingUpgradeAnimation = true;

                RefreshChampionData();
                RefreshGearData();
                RefreshSelectedGearDisplay();

                if (count < mc_gearTab.ListGearSetBonus.ItemCount)
                {
                    // And animation for the new star
                    var item = mc_gearTab.ListGearSetBonus.GetItemByDataIndex(mc_gearTab.ListGearSetBonus.ItemCount - 1);

                    item.Alpha  = 0.3f;
                    item.ScaleX = 3;
                    item.ScaleY = 4;

                    var itemX = item.X;
                    var itemY = item.Y;

                    // some tweak to make the transpose center 
                    item.X -= ( item.Width  * 0.25f );
                    item.Y -= ( item.Height * 0.15f );

                    TweenMax.To(item, 250, new { Alpha = 1, X = itemX, Y = itemY, ScaleX = 1f, ScaleY = 1f, Ease = new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Ixtarex.Engine.UI.Animation.Easing.Back.EaseOut) });

                    // sfx
                    Root.GetBridge<SoundBridge >().PlaySFX("sfx_ui_gain-star");

                    mc_gearTab.ShowBonusTitleVFX();
                }
            }
            else
                Root.GetControl<GenericAlert>()
                    .Alert("menu.error_transaction_unknown_body",
                           "menu.error_transaction_unknown_title");

			// Reached on success and on non-timeout failure; the timeout path ended the
			// transaction before returning.
			Root.GetControl<Throbber>().TransactionEnd("InventoryEquipGear");
        }

        /// <summary>
        /// Removes the gear in the selected slot, for free when its unequip cost is zero or less,
        /// otherwise after a confirmation alert showing the cost and currency.
        /// </summary>
        private void GearUnequipTouchEndHandler ( object sender, TouchEventArgs touchEvent )
        {
            var cost = _inventoryBridge.GetGearUnequipCost(GetGearSetSelectedGear().UniqueID);

            if (cost.Value <= 0)
            {
                Root?.GetControl<Throbber>()
                    .TransactionBegin("InventoryUnequipGear");

                _inventoryBridge?.UnequipGear(GetGearSetSelectedGear().UniqueID,
                                    SelectedChampion.UniqueID,
                                    GearUnequipCallbackHandler);
            }
            else
            {
                var currencyIconStrId = UserInterface.Bridges.PlayerProfile.CurrencyData.GetCurrencyLocId( cost.Key );
                var currencyName      = string.IsNullOrEmpty( currencyIconStrId ) ? " " : LocalizationManager.FromStringID( currencyIconStrId );

                Root.GetControl<GenericAlert>()
                    .Alert(LocalizationManager.ParseStringID("menu.champions_gear_remove_popup_confirm_body", new Dictionary<string, object> { { "cost", cost.Value }, { "currencynamecolored", currencyName } }),
                           LocalizationManager.FromStringID("menu.champions_gear_remove_popup_confirm_title"),
                           LocalizationManager.FromStringID("menu.champions_gear_btn_remove"),
                           LocalizationManager.FromStringID("menu.common_cancel"),
                           GearUnequipConfirmationHandler, true);
            }
        }

        private void GearUnequipConfirmationHandler ( object sender, PopUpAnswer args )
        {
            if (args.Action == PopUpAnswer.PopUpAction.Confirm)
            {
                Root?.GetControl<Throbber>()
                    .TransactionBegin("InventoryUnequipGear");

                _inventoryBridge?.UnequipGear(GetGearSetSelectedGear().UniqueID,
                                    SelectedChampion.UniqueID,
                                    GearUnequipCallbackHandler);
            }
        }

        /// <summary>
        /// Ends the unequip transaction in every outcome once Root exists; only success refreshes
        /// the champion, gear lists and selected gear display.
        /// </summary>
        private void GearUnequipCallbackHandler(UserInterfaceRequestResponseUnequipGearStatus obj)
        {
            if (Root == null)
                return;

            if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
                Root.TimeoutAlert();
            else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.OK)
            {
                Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_gear_remove");
                
                mc_gearTab.ShowBattleRatingUpgradeAnimation = true;

                RefreshChampionData();
                RefreshGearData();
                RefreshSelectedGearDisplay();
            }
            else if (obj.SubStatus == UnequipGearStatus.ErrorNotEnoughResources)
            {
                var notEnoughCurrencyPopUp   = new NotEnoughCurrencyPopUp ("Soft", MenuStack, null, Root);
                notEnoughCurrencyPopUp.Name = "mc_popUp";

                Root.LayerPopUps.AddChild(notEnoughCurrencyPopUp);
                notEnoughCurrencyPopUp.Show();
            }
            else
                Root.GetControl<GenericAlert>()
                    .Alert("menu.error_transaction_unknown_body",
                           "menu.error_transaction_unknown_title");

            Root.GetControl<Throbber>()
                .TransactionEnd("InventoryUnequipGear");
        }

        /// <summary>
        /// Selling needs a selected inventory gear; the alert shows its sell price and currency
        /// name before anything is sent.
        /// </summary>
        private void GearSellTouchEndHandler ( object sender, TouchEventArgs touchEvent )
        {
            var gear = GetInventorySelectedGear();
            if(gear == null)
                return;

            var cost = _inventoryBridge.GetGearSellPrice(gear.UniqueID);
            var currencyIconStrId = UserInterface.Bridges.PlayerProfile.CurrencyData.GetCurrencyLocId( cost.Key );
            var currencyName      = string.IsNullOrEmpty( currencyIconStrId ) ? " " : LocalizationManager.FromStringID( currencyIconStrId );

            Root.GetControl<GenericAlert>()
                .Alert(LocalizationManager.ParseStringID("menu.champions_gear_popup_sell_body", new Dictionary<string, object> { { "cost", cost.Value }, { "currencyname", currencyName } }),
                       LocalizationManager.FromStringID("menu.champions_gear_popup_sell_title"),
                       LocalizationManager.FromStringID("menu.common_btn_sell"),
                       LocalizationManager.FromStringID("menu.common_cancel"),
                       GearSellConfirmationHandler, true);
        }

        private void GearSellConfirmationHandler ( object sender, PopUpAnswer args )
        {
            if (args.Action == PopUpAnswer.PopUpAction.Confirm && _inventoryBridge != null)
            {
                Root?.GetControl<Throbber>().TransactionBegin("InventorySellGear");
                _inventoryBridge?.SellGear(GetInventorySelectedGear().UniqueID, GearSellCallbackHandler);
            }
        }

        /// <summary>
        /// The transaction is ended before the status is checked, and the inventory selection is
        /// cleared and the gear views refreshed whatever the outcome.
        /// </summary>
        private void GearSellCallbackHandler( UserInterfaceRequestResponse obj )
        {
            if (Root == null)
                return;

            Root.GetControl<Throbber>().TransactionEnd("InventorySellGear");

            if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
                Root.TimeoutAlert();
            else if (obj.Status != UserInterfaceRequestResponse.RequestStatus.OK)
                Root.GetControl<GenericAlert>().Alert(obj.ErrorMessage ?? "Unspecified error");

            mc_gearTab.ListGearInventory.SelectedIndex = ScrollableListView.INVALID_INDEX;

            RefreshChampionPortraitIcons();
            RefreshGearData();
            RefreshSelectedGearDisplay();
        }

        /// <summary>
        /// Each gear set row is a slot index; it shows the gear the selected champion has in that
        /// slot, or an empty slot when there is none or no champion is selected.
        /// </summary>
        private void GearSetItemDataHandler ( object sender, ListViewItemEventArgs e )
        {
            var item = (GearSlotItem)e.DisplayItem;

            GearVO gear = null;

            if(SelectedChampion != null)
                gear = _inventoryBridge.GetEquippedGear(SelectedChampion.UniqueID, e.ItemIndex);

            if (item != null)
            {
                item.GearVO     = gear;
                item.IsEquipped = gear != null;
            }
        }

        /// <summary>
        /// Touching an unselected slot clears both slot and inventory selections; touching the
        /// selected one plays the deselect sound. Both detail panels are hidden either way, and
        /// GearSetItemSelectHandler shows the equipped panel again when a slot becomes selected.
        /// </summary>
        private void GearSetItemTouchEndHandler ( object sender, ListViewItemEventArgs e )
        {
            var item = (GearSlotItem)e.DisplayItem;

            if (!item.IsSelected)
            {
                mc_gearTab.ListGearSet.SelectedIndex       = ListView.INVALID_INDEX;
                mc_gearTab.ListGearInventory.SelectedIndex = ScrollableListView.INVALID_INDEX;

                if (IsDataUpToDate)
                    Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_item_select");
            }
            else
            {
                Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_item_deselect");
            }

            mc_gearTab.UIEquippedGear.Hide();
            mc_gearTab.UIInventoryGear.Hide();
        }

        /// <summary>
        /// Selecting a slot narrows the inventory filter to that slot with no set type, shows the
        /// equipped gear, reloads the inventory list and clears the new-gear markers for the slot.
        /// </summary>
        private void GearSetItemSelectHandler ( object sender, ListViewItemEventArgs e )
        {
            var item = (GearSlotItem)e.DisplayItem;
            item.IsSelected = true;

            mc_gearTab.GearFilter.SlotIndex    = e.ItemIndex;
            mc_gearTab.GearFilter.GearSetType  = GearSetData.Type.Unknown;
            RefreshSelectedGearDisplay();
            mc_gearTab.IsGearSlotSelected      = true;

            RefreshGearData();

            _inventoryBridge?.ClearNewGearInfos( e.ItemIndex );

            item.RefreshNewsIcon();
            RefreshNewsIcons();
        }

        private void GearSetItemDeselectHandler ( object sender, ListViewItemEventArgs e )
        {
            var item = (GearSlotItem)e.DisplayItem;
            item.IsSelected = false;

            mc_gearTab.IsGearSlotSelected  = false;
        }

        /// <summary>
        /// Rows past the filtered inventory count get no gear. Within range, a red dot marks gear
        /// that beats the equipped piece of the selected slot: same slot, set type and main stat
        /// type, with a strictly higher value, such as inventory Attack 60 against equipped Attack
        /// 50.
        /// </summary>
        private void GearInventoryItemDataHandler ( object sender, ListViewItemEventArgs e )
        {
            var item = (GearFullInfoItem)e.DisplayItem;

            item.IsSelected = mc_gearTab.ListGearInventory.SelectedIndex == e.ItemIndex;

            item.SfxTouchEnd = null;

            if (_inventoryBridge.GetGearInventoryCount(mc_gearTab.GearFilter) > e.ItemIndex)
            {
                item.GearVO = _inventoryBridge.GetGearFromSortedList(e.ItemIndex, mc_gearTab.GearFilter);
                item.IsSelected = mc_gearTab.ListGearInventory.SelectedIndex == e.ItemIndex;

                if (mc_gearTab.ListGearSet.SelectedIndex >= 0)
                {
                    var setItem = mc_gearTab.ListGearSet.GetItemByDataIndex(mc_gearTab.ListGearSet.SelectedIndex) as GearSlotItem;

                    item.ShowRedDot = setItem != null &&
                                      setItem.GearVO != null                                      &&
                                      setItem.GearVO.SlotIndex     == item.GearVO.SlotIndex       &&
                                      item.GearVO.GearSetType      == setItem.GearVO.GearSetType  &&
                                      ((GearStats)item.GearVO.MainStats).Type   == ((GearStats)setItem.GearVO.MainStats).Type     &&
                                      ((GearStats)item.GearVO.MainStats).Value > ((GearStats)setItem.GearVO.MainStats).Value;
                }
            }
            else
                item.GearVO = null;
        }

        /// <summary>
        /// Tapping the selected inventory item hides its panel; tapping another item only plays the
        /// select sound when data is up to date.
        /// </summary>
        private void GearInventoryItemTapHandler ( object sender, ListViewItemEventArgs e )
        {
            if (((GearItem) e.DisplayItem).IsSelected)
            {
                mc_gearTab.UIInventoryGear.Hide();

                Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_item_deselect");
            }
            else
            {
                if (IsDataUpToDate)
                    Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_item_select");
            }
        }

        private void GearInventoryItemSelectHandler ( object sender, ListViewItemEventArgs e )
        {
            var item = (GearItem)e.DisplayItem;
            if (item != null)
                item.IsSelected = true;

            RefreshSelectedGearDisplay();
        }

        private void GearInventoryItemDeselectHandler ( object sender, ListViewItemEventArgs e )
        {
            var item = (GearItem)e.DisplayItem;
            if (item != null)
                item.IsSelected = false;

            // With no inventory gear selected the sell button stops taking input;
            // RefreshSelectedGearDisplay turns it back on.
            mc_gearTab.ButtonSell.MouseEnabled = false;
        }

        /// <summary>
        /// Each row's index is cast to a gear set type, and its amount is the count from a fresh
        /// filter built with the selected slot index and that type.
        /// </summary>
        private void GearTypesItemDataHandler ( object sender, ListViewItemEventArgs e )
        {
            var item = e.DisplayItem as GearTypeItem;

            item.GearType    = (GearSetData.Type)e.ItemIndex;
            item.HasNewItems = false;
            item.SfxTouchEnd = null;

            int setIndex = mc_gearTab.ListGearSet.SelectedIndex;
            var type     = item.GearType;
            item.Amount  =_inventoryBridge.GetGearInventoryCount(new GearFilter(false, -1, -1, setIndex, type));
        }

        /// <summary>
        /// Choosing a set type filters the inventory to it, closes the filter list and reloads the
        /// inventory.
        /// </summary>
        private void GearTypesItemTapHandler ( object sender, ListViewItemEventArgs e )
        {
            mc_gearTab.GearFilter.GearSetType = (GearSetData.Type)e.ItemIndex;
            mc_gearTab.DisplayFilters(false);
            RefreshGearData();
        }

        /// <summary>
        /// Closing the filter list clears any set type filter, so the inventory shows every set
        /// again; opening it keeps the current filter.
        /// </summary>
        private void FilterTouchEndHandler ( object sender, TouchEventArgs touchEvent )
        {
            if (mc_gearTab.ShowFilters)
                mc_gearTab.GearFilter.GearSetType = GearSetData.Type.Unknown;

            mc_gearTab.DisplayFilters(!mc_gearTab.ShowFilters);
            RefreshGearData();
        }

        /// <summary>
        /// Awakening always asks for confirmation first; AwakenConfirmHandler sends the request
        /// only on a confirm answer.
        /// </summary>
        private void AwakenTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetControl<GenericAlert>()
                    .Alert( LocalizationManager.FromStringID( "menu.champions_ascend_popup_confirm_ascension_body" ),
                            LocalizationManager.FromStringID( "menu.champions_ascend_popup_confirm_ascension_title" ),
                            LocalizationManager.FromStringID( "menu.common_btn_yes" ),
                            LocalizationManager.FromStringID( "menu.common_btn_no" ),
                            AwakenConfirmHandler, true);

        }

        private void AwakenConfirmHandler(object sender, PopUpAnswer args)
        {
            if (Root == null)
                return;

            if (args.Action == PopUpAnswer.PopUpAction.Confirm)
            {
                // The transaction is tied to the awaken button and ended at the start of
                // AwakenCallbackHandler.
                Root.GetControl<Throbber>().TransactionBegin("InventoryAwaken", mc_awakenTab.ButtonAwaken);
                _inventoryBridge.Awaken(SelectedChampion.UniqueID, AwakenCallbackHandler);
            }
        }

        /// <summary>
        /// Success and timeout both mark the data stale so OnFocusIn reloads the list. Success
        /// selects the new hero and pushes the result menu; a resource shortage opens a pop-up for
        /// the first material the player lacks.
        /// </summary>
        private void AwakenCallbackHandler(AwakeningUserInterfaceRequestResponse obj)
        {
            Root.GetControl<Throbber>().TransactionEnd("InventoryAwaken");
                
            if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
            {
                IsDataUpToDate = false;
                _inventoryBridge.SelectedChampionID = -1;
                Root.TimeoutAlert();
            }
            else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.OK)
            {
                IsDataUpToDate = false;
                // SelectedChampion is not refreshed here, so the result menu receives the champion
                // as it was before awakening, alongside the new hero looked up by its instance ID.
                SelectedChampionUniqueID = ((InventoryInstance)obj.NewHero).Instance;
                _inventoryBridge.SelectedChampionID = ((InventoryInstance)obj.NewHero).Instance;
                Root.SetCachedData(LocalStorageManager.KEY_ASCEND_VISITED, true);

                MenuStack.Push(typeof(PowerUpResult), new PowerUpResultParams(
                                                                           SelectedChampion,
                                                                           _inventoryBridge.GetChampionFromUniqueID(((InventoryInstance)obj.NewHero).Instance)
                                                                           , null, PowerUpResultType.Awaken));
            }
            else if (obj.SubStatus == AwakeningStatus.ErrorNotEnoughResources)
            {
                var items = mc_awakenTab.ListMaterials.ItemCount;
                // Stops at the first material the player cannot afford, so at most one pop-up is
                // shown.
                for (int i = 0; i < items; i++)
                {
                    var item = mc_awakenTab.ListMaterials.GetItemByDataIndex(i) as AwakeningMaterialItem;

                    if (Root.GetBridge<PlayerProfileBridge>().HasEnoughCurrency(item.Currency, item.RequiredAmount ) == false)
                    {
                        NotEnoughCurrencyPopUp popup = null;

                        popup = new NotEnoughCurrencyPopUp (item.Currency, MenuStack, item.RequiredAmount, Root);

            
                        popup.Name = "mc_popUp";

                        Root.LayerPopUps.AddChild(popup);
                        popup.Show();
                        return;
                    }
                }
            }            
            else
                Root.UnknownAlert();
        }

        /// <summary>
        /// Material rows come from the bridge as currency and required amount pairs; the current
        /// amount is read from the player profile.
        /// </summary>
        private void AwakenMaterialsItemDataHandler ( object sender, ListViewItemEventArgs e )
        {
            var material = _inventoryBridge.GetAwakeningMaterial(SelectedChampion.HeroID, e.ItemIndex);
            var item     = (AwakeningMaterialItem)e.DisplayItem;
            item.Currency = material.Key;
            item.RequiredAmount = material.Value;
            item.CurrentAmount = Root.GetBridge<PlayerProfileBridge>().GetCurrencyAmount(material.Key);
        }

        /// <summary>
        /// Tapping any material opens the currency pop-up for it, whether or not the player already
        /// has enough.
        /// </summary>
        private void AwakenMaterialsItemTouchEndHandler ( object sender, ListViewItemEventArgs e )
        {
            var item = e.DisplayItem as AwakeningMaterialItem;
            if (item != null)
            {
                NotEnoughCurrencyPopUp popup = null;

                popup = new NotEnoughCurrencyPopUp(item.Currency, MenuStack, item.RequiredAmount, Root);

                popup.Name = "mc_popUp";

                Root.LayerPopUps.AddChild(popup);
                popup.Show();
            }
        }

        /// <summary>
        /// The first visible portrait's index is saved before pushing the rating menu, so OnFocusIn
        /// can restore the scroll position if the data is reloaded.
        /// </summary>
        private void RatingTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (list_champions.ItemCount > 0)
                _reservedDisplayItemIndex = list_champions.GetItemIndex(list_champions.GetAllDisplayItems()[0]);

            var param = new ChampionRatingParams(SelectedChampion.HeroID, true, false);
            MenuStack.Push(typeof(ChampionRating), param);
        }

        /// <summary>
        /// Rating rows map their index to a vote type through the profile bridge; an empty Rating
        /// shows zero for every row.
        /// </summary>
        private void RatingItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var item = e.DisplayItem as ChampionRatingItem;
            item.HideUpdateLabel();

            if (this.Rating.Count == 0)
                item.Percent = 0;
            else
                item.Percent = this.Rating[PlayerProfileBridge.GetRatingType( e.ItemIndex )];
        }

        private void StrengthItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var item = e.DisplayItem as GachaResultStrenghtItem;

            item.Strength = SelectedChampion.Strengths.ElementAtOrDefault(e.ItemIndex);
            item.StrengthData = _inventoryBridge.GetStrengthData(item.Strength.Tag);

            item.RefreshDisplay(Root);
        }

        /// <summary>
        /// Opens the preview for the tapped strength and looks up its data by tag.
        /// </summary>
        private void StrengthItemTouchEndHandler(object sender, ListViewItemEventArgs e)
        {
            var strength = SelectedChampion.Strengths?.ElementAtOrDefault(e.ItemIndex);
            mc_ratingTab.ShowPreview(e.DisplayItem as GachaResultStrenghtItem, strength,
                                     _inventoryBridge.GetStrengthData(strength.Tag));
        }

        #endregion

        #region Data Refresh
        /// <summary>
        /// Gives -1 when the selected ID is not in the current list.
        /// </summary>
        public int GetSelectedChampionIndex ()
        {
            return Champions.FindIndex(x => x.UniqueID == SelectedChampionUniqueID);
        }

        /// <summary>
        /// Replaces the champion list with the bridge's filtered inventory and sizes the portrait
        /// list to match, so any index held from before may point elsewhere.
        /// </summary>
        private void RefreshChampionListData ()
        {
            Champions                 = _inventoryBridge.GetInventory(Filter);
            list_champions.ItemCount  = Champions.Count;
        }

        /// <summary>
        /// Resolves SelectedChampion from the ID and pushes it into the freemium bar, model, info,
        /// stats, skills, gear, awaken and rating panels. Only the count label is updated when no
        /// champion matches the ID.
        /// </summary>
        private void RefreshChampionData ()
        {
            // Count label reads owned over maximum, such as "12/50".
            tf_championCount.Text = Champions.Count + "/" + _inventoryBridge.GetChampionMaxInventory();

            SelectedChampion = _inventoryBridge.GetChampionFromUniqueID(SelectedChampionUniqueID);
            if (SelectedChampion == null)
                return;

            // setup freemiumbar data for info screen
            var fbar = Root.GetControl<FreemiumBar>();
            fbar.ChampionNameStrId = SelectedChampion.NameStrId;
            fbar.ChampionLevel     = SelectedChampion.DisplayLevel;
            fbar.ChampionStar      = SelectedChampion.DisplayStar;

            // Star type precedence is awakened, then weak, then regular; the info tab repeats the
            // same rule.
            if (SelectedChampion.Awakened)
                fbar.ChampionStarType = StarType.Awakened;
            else if (SelectedChampion.IsWeak)
                fbar.ChampionStarType = StarType.Weak;
            else
                fbar.ChampionStarType = StarType.Regular;

            // Change 3D model
            SpawnCharacter();

            // Champ Infos Tab
            mc_infosTab.ChampionName      = SelectedChampion.NameStrId;
            mc_infosTab.BattleRatingAsset.Visible = SelectedChampion.CanBeUsedInCombat;
            mc_infosTab.BattleRating      = SelectedChampion.BattleRating;
            mc_infosTab.ChampionElement   = SelectedChampion.Element;
            mc_infosTab.ChampionType      = SelectedChampion.Type.ToString();
            mc_infosTab.ChampionTypeStrId = SelectedChampion.TypeStrId;

            mc_infosTab.ChampionLevel     = SelectedChampion.DisplayLevel;
            mc_infosTab.IsChampionLevelMaxed = SelectedChampion.Level >= SelectedChampion.MaxLevel;
            mc_infosTab.ChampionTier      = SelectedChampion.DisplayStar;
            mc_infosTab.ChampionTierMax   = SelectedChampion.DisplayMaxStar;

            if (SelectedChampion.Awakened)
                mc_infosTab.ChampionStarType = StarType.Awakened;
            else if (SelectedChampion.IsWeak)
                mc_infosTab.ChampionStarType = StarType.Weak;
            else
                mc_infosTab.ChampionStarType = StarType.Regular;

            // Adjust the level bar according if the champion is at max level or not
            if (SelectedChampion.Level >= SelectedChampion.MaxLevel)
                mc_infosTab.ChampionLevelPercent = 1;
            else
                mc_infosTab.ChampionLevelPercent = SelectedChampion.LevelPercent;

            // Stat Tab
            mc_statsTab.ListStats.ItemCount = _shownStats.Count;
            mc_skillsTab.ListSkills.ItemCount = SelectedChampion.ValidSkills.Count;
            mc_skillsTab.ListSkills.SelectedIndex = 0;
            mc_gearTab.ListGearSet.ItemCount = ( int )GearSetData.Slot.Count;
            mc_gearTab.ChampionBattleRating = SelectedChampion.BattleRating;


            // Awakened
            if (SelectedChampion.CanBeAwakened)
            {
                mc_awakenTab.CanBeAwakened   = true;
                mc_awakenTab.Awakened       = false;
                mc_awakenTab.ChampionVO = SelectedChampion; // Unawakened champ
                mc_awakenTab.AwakenedVO = _inventoryBridge.GetAwakenedChampion(SelectedChampion);
                mc_awakenTab.HasEnoughMaterials = _inventoryBridge.GetAwakeningHasEnoughMaterials(SelectedChampion.HeroID);
                mc_awakenTab.ListMaterials.ItemCount = _inventoryBridge.GetAwakeningMaterialCount(SelectedChampion.HeroID);
                mc_awakenTab.DisplayAwakeningBonus(_inventoryBridge.GetAwakeningBonus(SelectedChampion.HeroID, 0), SelectedChampion.Element);
            }
            else if (SelectedChampion.Awakened)
            {
                mc_awakenTab.CanBeAwakened = false;
                mc_awakenTab.Awakened = true;
                mc_awakenTab.ChampionVO = _inventoryBridge.GetUnawakenedChampion(SelectedChampion);
                mc_awakenTab.AwakenedVO = SelectedChampion; // Awakened champ
                mc_awakenTab.DisplayAwakeningBonus(_inventoryBridge.GetAwakeningBonus(mc_awakenTab.ChampionVO.HeroID, 0), mc_awakenTab.ChampionVO.Element);
            }
            else
            {
                mc_awakenTab.CanBeAwakened = false;
                mc_awakenTab.Awakened = false;
                mc_awakenTab.ChampionVO = SelectedChampion;
                mc_awakenTab.DisplayAwakeningBonus(null, Element.Count);
            }

            mc_awakenTab.RefreshDisplay();

            RefreshChampionPortraitIcons();

            // Non-MOBA champions get only the base stats sub-tab; the selection is reset to the
            // first sub-tab each time.
            mc_statsTab.ListTabs.ItemCount = SelectedChampion.IsMOBACompatible ? 3 : 1;
            mc_statsTab.ListTabs.SelectedIndex = 0;

            // Rating
            var bridge                   = Root.GetBridge<PlayerProfileBridge>();
            this.UserVote                = bridge.GetUserRating( SelectedChampion.HeroID );
            this.Rating                  = bridge.GetChampionRating( SelectedChampion.HeroID );

            mc_ratingTab.ListRating.ItemCount = System.Enum.GetNames(typeof( HeroVote )).Length - 1; // -1 because we dont weant to display the rating type None

            // Vote button
            if( UserVote == HeroVote.None )
                mc_ratingTab.ButtonRating.LabelID = @"menu.champion_rating_rate";
            else
                mc_ratingTab.ButtonRating.LabelID = @"menu.champion_rating_goto_rate";

            mc_ratingTab.ListStrengths.ItemCount = SelectedChampion.Strengths.Count;
            mc_ratingTab.ClosePreview();
        }

        /// <summary>
        /// The visible portrait of the selected champion is given the freshly loaded VO, and every
        /// visible portrait's upgradable flag is recomputed.
        /// </summary>
        private void RefreshChampionPortraitIcons()
        {
            foreach (ChampionInventoryChampionPortraitItem item in list_champions.GetAllDisplayItems())
            {
                if (item.ChampionVO.UniqueID == SelectedChampion.UniqueID )
                    item.ChampionVO = SelectedChampion;

                item.IsUpgradable = _inventoryBridge.IsChampionUpgradable(item.ChampionVO);
            }
        }

        /// <summary>
        /// Leaves the skill view unchanged when the Skills dictionary has no entry for the selected
        /// row index.
        /// </summary>
        private void RefreshSkillData ()
        {
            SkillVO skillVo;

            if (SelectedChampion.Skills.TryGetValue(mc_skillsTab.ListSkills.SelectedIndex, out skillVo))
                mc_skillsTab.SkillVO = skillVo;
        }

        /// <summary>
        /// Resizes the gear inventory, slot and set type lists, updates the total gear count over
        /// capacity, applies the champion's active set effects and recommended gear bonuses, then
        /// refreshes the red dots.
        /// </summary>
        private void RefreshGearData ()
        {
            var count = _inventoryBridge.GetGearInventoryCount(mc_gearTab.GearFilter);

            mc_gearTab.ListGearInventory.ItemCount = count;
            mc_gearTab.ListGearSet.ItemCount = ( int )GearSetData.Slot.Count;
            mc_gearTab.ListGearInventory.MoveItemsBy(new Ixtarex.Engine.UI.Flash.Geom.Vector2(0, -0.01f));

            mc_gearTab.ListGearTypes.ItemCount = ( int )GearSetData.Type.Count;
            // A null filter counts all gear, unlike the list above, which is sized from the
            // current filter.
            mc_gearTab.UpdateInventoryCount(_inventoryBridge.GetGearInventoryCount(null) + "/" + _inventoryBridge.GetGearMaxInventory());


            // EFFECT PORTIONS
            // display active set effect for current champ
            var activeEffect = _inventoryBridge.GetChampionActiveGearSetEffects(SelectedChampion.UniqueID);

            // display recommended gear effect list
            var recommendedEffect = Root.Profile.GetGearEffectByTypes(SelectedChampion.RecommendedGear);

            mc_gearTab.ApplyGearSetEffects(activeEffect);  // Apply active effect on the GearSetItem

            mc_gearTab.RefreshRecommendedGear(recommendedEffect); // Display bonus for recommended gears...
            RefreshNewsIcons();
        }

        /// <summary>
        /// Shows or hides the equipped and inventory gear panels from the current selections. The
        /// inventory main stat starts in the default colour and, when both pieces share a main stat
        /// type, turns red if the equipped value is higher and green if it is lower.
        /// </summary>
        private void RefreshSelectedGearDisplay ()
        {
            if (GetGearSetSelectedGear() != null)
            {
                mc_gearTab.UIEquippedGear.GearVO = GetGearSetSelectedGear();
                mc_gearTab.UIEquippedGear.RefreshNewsIcons(null);

                mc_gearTab.UIEquippedGear.Show();
            }
            else
                mc_gearTab.UIEquippedGear.Hide();

            if (GetInventorySelectedGear() != null)
            {
                mc_gearTab.UIInventoryGear.AssetMainStatTF.TextColor = 0xEAECF6;
                mc_gearTab.UIInventoryGear.GearVO = GetInventorySelectedGear();
                mc_gearTab.UIInventoryGear.RefreshNewsIcons(SelectedChampion);
                mc_gearTab.UIInventoryGear.Show();
                mc_gearTab.ButtonSell.MouseEnabled = true;

                if (GetGearSetSelectedGear() != null &&
                    ((GearStats)mc_gearTab.UIEquippedGear.GearVO.MainStats).Type == ((GearStats)mc_gearTab.UIInventoryGear.GearVO.MainStats).Type)
                {
                    if (((GearStats)mc_gearTab.UIEquippedGear.GearVO.MainStats).Value > ((GearStats)mc_gearTab.UIInventoryGear.GearVO.MainStats).Value)
                    {
                        mc_gearTab.UIInventoryGear.AssetMainStatTF.TextColor = 0xF63535;
                    }
                    else if (((GearStats)mc_gearTab.UIEquippedGear.GearVO.MainStats).Value < ((GearStats)mc_gearTab.UIInventoryGear.GearVO.MainStats).Value)
                    {
                        mc_gearTab.UIInventoryGear.AssetMainStatTF.TextColor = 0x65FA23;
                    }
                }
            }
            else
            {
                mc_gearTab.UIInventoryGear.Hide();
                mc_gearTab.ButtonSell.MouseEnabled = false;
            }
        }

        /// <summary>
        /// Drops both selections and hides both detail panels without touching the filter.
        /// </summary>
        private void ClearSelectedGear ()
        {
            mc_gearTab.IsGearSlotSelected              = false;
            mc_gearTab.ListGearSet.SelectedIndex       = ListView.INVALID_INDEX;
            mc_gearTab.ListGearInventory.SelectedIndex = ScrollableListView.INVALID_INDEX;

            mc_gearTab.UIEquippedGear.Hide();
            mc_gearTab.UIInventoryGear.Hide();
        }

        /// <summary>
        /// Tab red dots follow the bridge's material and gear checks for the selected champion; the
        /// power-up, evolve and awaken button dots only show while their own tab is open.
        /// </summary>
        private void RefreshNewsIcons()
        {
            if (SelectedChampion != null)
            {
              btn_gear.ShowRedDot = _inventoryBridge.HasAvailableGears(SelectedChampion) && SelectedChampion.CanBeUsedInCombat;
                    btn_stats.ShowRedDot = _inventoryBridge.HasEnoughPowerUpMaterials(SelectedChampion) ||
                                           _inventoryBridge.HasEnoughEvolutionMaterials(SelectedChampion);
                btn_awaken.ShowRedDot = _inventoryBridge.HasEnoughAwakenMaterials(SelectedChampion);

                mc_statsTab.ButtonPowerUp.ShowRedDot = _currentTab == InventoryTab.Stats &&
                                                       _inventoryBridge.HasEnoughPowerUpMaterials(SelectedChampion);
                mc_statsTab.ButtonEvolve.ShowRedDot = _currentTab == InventoryTab.Stats && _inventoryBridge.HasEnoughEvolutionMaterials(SelectedChampion);
                mc_awakenTab.ButtonAwaken.ShowRedDot = _currentTab == InventoryTab.Awaken && _inventoryBridge.HasEnoughAwakenMaterials(SelectedChampion);
            }

            foreach (ChampionInventoryChampionPortraitItem item in list_champions.GetAllDisplayItems())
            {
                item.IsUpgradable = _inventoryBridge.IsChampionUpgradable(item.ChampionVO);
            }
        }

        #endregion


        /// <summary>
        /// Sets visibility of every panel and the selected state of every tab button from the
        /// current tab, respawns the model when asked, refreshes red dots and the mockup, then
        /// animates whichever panels are visible.
        /// </summary>
        private void DisplayTab(bool doRespawn)
        {
            TrackingBridgeRef.FocusTab((int)CurrentTab);

            // Display buttons
            btn_option.Visible = CurrentTab != InventoryTab.Gear;

            // Display content
            mc_infosTab.Visible = _currentTab == InventoryTab.Rating || _currentTab == InventoryTab.Stats;
            mc_skillsTab.Visible = btn_skills.IsSelected = _currentTab == InventoryTab.Skills;
            mc_statsTab.Visible = btn_stats.IsSelected = _currentTab == InventoryTab.Stats;
            mc_gearTab.Visible = btn_gear.IsSelected = _currentTab == InventoryTab.Gear;
            mc_awakenTab.Visible = btn_awaken.IsSelected = _currentTab == InventoryTab.Awaken;
            mc_ratingTab.Visible = btn_rating.IsSelected = _currentTab == InventoryTab.Rating;
            btn_hint.Visible = !btn_rating.IsSelected;

            // Despawn/Spawn models
            if(doRespawn)
                SpawnCharacter();

            // Force the tabs to refresh news icon
            RefreshNewsIcons();

            // Refresh background mockup
            Mockup = "dh6_heroes_select_" + CurrentTab.ToString().ToLower() + ".png";

            // Animate any tabs that is visible
            if (mc_infosTab.Visible)
                mc_infosTab.Animate();

            if (mc_statsTab.Visible)
                mc_statsTab.Animate();

            if (mc_skillsTab.Visible)
                mc_skillsTab.Animate();

            if (mc_awakenTab.Visible)
                mc_awakenTab.Animate();

            if (mc_ratingTab.Visible)
                mc_ratingTab.Animate();

            if (mc_gearTab.Visible)
                mc_gearTab.Animate();
        }

        /// <summary>
        /// In the Awaken tab, a champion that can awaken and has not yet shows its awakened model;
        /// every other case shows the champion's own model. The room background follows the
        /// selected champion.
        /// </summary>
        void SpawnCharacter()
        {
            if (SelectedChampion == null)
                return;

            // display awakened model if in awakened tab
            if (_currentTab == InventoryTab.Awaken && !SelectedChampion.Awakened && SelectedChampion.CanBeAwakened)
                _animationBridge.SpawnCharacterAt(_inventoryBridge.GetAwakenedChampion(SelectedChampion.UniqueID)?.HeroID, 0, MorphemeMessage.IntroIdle);
            else
                _animationBridge.SpawnCharacterAt(SelectedChampion.HeroID, 0, MorphemeMessage.IntroIdle);

            // Set room background depending on champion
            _animationBridge.SetRoomBackground(SelectedChampion.UniverseBackgroundPath, SelectedChampion.UniverseOffset);
        }

        #region Accesseur

        /// <summary>
        /// Both accessors give null when their list has no selection.
        /// </summary>
        private GearVO GetGearSetSelectedGear ()
        {
            if (mc_gearTab.ListGearSet.SelectedIndex < 0)
                return null;

            var item = mc_gearTab.ListGearSet.GetItemByDataIndex(mc_gearTab.ListGearSet.SelectedIndex) as GearItem;
            return item.GearVO;
        }

        private GearVO GetInventorySelectedGear ()
        {
            if (mc_gearTab.ListGearInventory.SelectedIndex < 0)
                return null;

            var item = mc_gearTab.ListGearInventory.GetItemByDataIndex(mc_gearTab.ListGearInventory.SelectedIndex) as GearItem;
            return item?.GearVO;
        }

        /// <summary>
        /// With no set type selected, shows a prompt and the list count over gear capacity;
        /// otherwise shows the set description with no space text.
        /// </summary>
        private void RefreshGearTypeDisplay ()
        {
            if (mc_gearTab.GearFilter.GearSetType == GearSetData.Type.Unknown)
            {
                mc_gearTab.SelectedSetText   = "Select a Gear Set";
                mc_gearTab.GearInventorySpace = mc_gearTab.ListGearInventory.ItemCount + "/" + _inventoryBridge.GetGearCapacity();
            }
            else
            {
                mc_gearTab.SelectedSetText   = _inventoryBridge.GetGearSetTypeDescription(mc_gearTab.GearFilter.GearSetType);
                mc_gearTab.GearInventorySpace = "";
            }
        }

        /// <summary>
        /// Marks the rating row for the given vote type with its update label.
        /// </summary>
        public void UpdateRating(HeroVote voteType)
        {
            var item = mc_ratingTab.ListRating.GetItemByDataIndex( PlayerProfileBridge.GetRatingIndex(voteType) ) as ChampionRatingItem;
            item.DisplayUpdateLabel();
        }

        /// <summary>
        /// Scrolls to the champion and then runs the normal tap handling, which does nothing if
        /// that index is already selected.
        /// </summary>
        public void SelectChampion(int uniqueID)
        {
            CenterOnChampion(uniqueID);

            var index = Champions.FindIndex(x => x.UniqueID == uniqueID);
            var item = list_champions.GetItemByDataIndex(index);
            ChampionsItemTapHandler(list_champions, new ListViewItemEventArgs(index) { DisplayItem = item });
        }

        /// <summary>
        /// Scrolls only when the index is before the first visible item or past Value +
        /// VisibleItems - 2, then centres it. With Value 10 and 8 visible, index 20 exceeds 16, so
        /// the list shows from round(20 - 4) = 16.
        /// </summary>
        public void CenterOnChampion(int uniqueID)
        {
            var index = Champions.FindIndex(x => x.UniqueID == uniqueID);

            if (index > list_champions.Value + list_champions.VisibleItems - 2 || index < list_champions.Value)
                list_champions.DisplayList((int) Math.Round(index - (list_champions.VisibleItems * 0.5f)));
        }
        #endregion
    }
}
