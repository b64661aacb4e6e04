/*
 * Builds the shared part of a debug cheat tab that shows champions in a wrapping, scrollable grid
 * with three filter buttons for tier, ascension and element. Each filter tap moves the shared
 * _championFilter one step through its cycle, then calls the subclass's RefreshData to rebuild
 * _championList, then redraws the button labels and icons. The list fills each portrait from
 * _championList by index. Selecting a portrait stores it in _targetChampion and shows mc_subMenu
 * beside it. Subclasses supply RefreshData, list_tierFilter and any sub-menu contents by
 * overriding InitSubMenu.
 */
using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Mission;
using UserInterface.Config;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Controls.CommonButtons;
using Game;
using UserInterface.Controls.StarComponent;
using UserInterface.Components;
using UserInterface.Utilities;
using UserInterface.Assets;

namespace UserInterface.Menus.Debug.Cheat
{
	internal abstract class AbstractChampionTab : ContainerBase
	{
        /// <summary>
        /// The fields below are shared with subclasses, which fill _championList and act on
        /// _targetChampion.
        /// </summary>
        protected int _transactionCount;
        protected List<ChampionVO> _championList;
        protected InventoryBridge _inventoryBridge;
        protected PlayerProfileBridge _profileBridge;
        protected MissionBridge _missionBridge;
        protected ChampionVO _targetChampion;
        protected ChampionFilter _championFilter;
        protected ScrollableListBase list_champions;
        protected Sprite mc_subMenu;
        protected SimpleButton btn_tierFilter;
        protected SimpleButton btn_ascentionFilter;
        protected IconTextButton btn_elementFilter;
        protected LinearStarComponent list_tierFilter;

        /// <summary>
        /// Must rebuild _championList from _championFilter; every filter handler calls it before
        /// redrawing the filter buttons.
        /// </summary>
        public abstract void RefreshData();

		public AbstractChampionTab() : base()
		{
		}

        protected override void Init()
        {
            base.Init();
            _inventoryBridge = Root.GetBridge<InventoryBridge>();
            _missionBridge = Root.GetBridge<MissionBridge>();
            _profileBridge = Root.GetBridge<PlayerProfileBridge>();

            // A null Elements array means every element; the element handler treats null as its
            // "All" state.
            _championFilter = new ChampionFilter
            {
                Elements = null
            };

            // The list is 100 px narrower than the master width and 800 px tall; the same
            // rectangle is passed for both bounds arguments.
            var list_champions_bounds = new Rectangle(0, 0, Global.Master.Width - 100f, 800f);

            list_champions = new ScrollableListBase(ListStrategies.HORIZONTAL_WRAPPING, typeof(CheatChampionPortraitItem), list_champions_bounds, list_champions_bounds, 0.625f, 5, 8f, 8f, false, 0.1f, 0.1f, 0.75f, 20f);
            list_champions.Name = "list_champions";
            list_champions.X = 0;
            list_champions.Y = 230;
            // Only one portrait can be selected at a time, and a new selection drops the old one,
            // so the sub-menu only ever follows one champion.
            list_champions.MaxSelectableItems = 1;
            list_champions.DeselectOldest = true;
            list_champions.DeselectWhenSelected = true;
            mc_content.AddChild(list_champions);

            btn_tierFilter = new SimpleButton(commonButton.btn_large_blue);
            btn_tierFilter.Name = "btn_tierFilter";
            btn_tierFilter.X = 10;
            btn_tierFilter.Y = 1055;
            btn_tierFilter.Textfield.Filters = TextColors.BasicShadow;
            btn_tierFilter.LabelID = "menu.collection_book_filter_all_tier";
            btn_tierFilter.ScaleX = btn_tierFilter.ScaleY = 0.8f;
            btn_tierFilter.SfxTouchEnd = "sfx_ui_tabs";
            mc_content.AddChild(btn_tierFilter);

            btn_ascentionFilter = new SimpleButton(commonButton.btn_large_blue);
            btn_ascentionFilter.Name = "btn_ascentionFilter";
            btn_ascentionFilter.X = 315;
            btn_ascentionFilter.Y = 1055;
            btn_ascentionFilter.Textfield.Filters = TextColors.BasicShadow;
            btn_ascentionFilter.ScaleX = btn_ascentionFilter.ScaleY = 0.8f;
            btn_ascentionFilter.SfxTouchEnd = "sfx_ui_tabs";
            mc_content.AddChild(btn_ascentionFilter);

            btn_elementFilter = new IconTextButton(backgroundPath: commonButton.btn_large_blue, iconPath: uiThrobber.loader_all_on, labelId: "menu.common_element_all", padding: 10);
            btn_elementFilter.Name = "btn_elementFilter";
            btn_elementFilter.X = 620;
            btn_elementFilter.Y = 1055;
            btn_elementFilter.Textfield.Filters = TextColors.BasicShadow;
            // Copies the font size from the ascension button, so that button must be built first.
            btn_elementFilter.Textfield.FontSize = btn_ascentionFilter.Textfield.FontSize;
            btn_elementFilter.ScaleX = btn_elementFilter.ScaleY = 0.8f;
            btn_elementFilter.SfxTouchEnd = "sfx_ui_tabs";
            mc_content.AddChild(btn_elementFilter);

            // Called last so the sub-menu is added after the list and buttons and is drawn above
            // them.
            InitSubMenu();
        }

        /// <summary>
        /// Overrides should call this base version or create mc_subMenu themselves, because the
        /// selection handlers read its bounds and visibility.
        /// </summary>
        protected virtual void InitSubMenu()
        {
            mc_subMenu = new Sprite();
            mc_subMenu.Name = "mc_subMenu";
            mc_subMenu.Visible = false;
            mc_content.AddChild(mc_subMenu);
        }

		protected override void Destroy()
		{
            // Removes the list, buttons and sub-menu before the base teardown runs.
            mc_content.RemoveAllChildren();
			base.Destroy();
		}

		protected override void RegisterEventListeners()
		{
			base.RegisterEventListeners();

            list_champions.ItemData += OnChampionsItemDataRefreshed;
            list_champions.ItemSelect += OnChampionsItemSelected;
            list_champions.ItemDeselect += OnChampionsItemDeselected;

            btn_tierFilter.TouchEnd += OnTierFilterTouchEnd;
            btn_ascentionFilter.TouchEnd += OnAscentionFilterTouchEnd;
            btn_elementFilter.TouchEnd += OnElementFilterTouchEnd;
		}

		/// <summary>
		/// Detaches exactly the handlers attached in RegisterEventListeners, so the two methods
		/// must stay paired.
		/// </summary>
		protected override void UnregisterEventListeners()
		{
			base.UnregisterEventListeners();

            list_champions.ItemData -= OnChampionsItemDataRefreshed;
            list_champions.ItemSelect -= OnChampionsItemSelected;
            list_champions.ItemDeselect -= OnChampionsItemDeselected;

            btn_tierFilter.TouchEnd -= OnTierFilterTouchEnd;
            btn_ascentionFilter.TouchEnd -= OnAscentionFilterTouchEnd;
            btn_elementFilter.TouchEnd -= OnElementFilterTouchEnd;
		}

        /// <summary>
        /// A Star value of -1 means all tiers; otherwise it is zero-based. With TierMax 6 the cycle
        /// is -1, 5, 4, 3, 2, 1, 0, then -1 again, because decrementing 0 gives -1. TierMax is read
        /// from list_tierFilter, so a subclass must create that component before the first tap.
        /// </summary>
        void OnTierFilterTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            //从All开始 → 最大星级 ... → 中级 → 初级 → All
            if (_championFilter.Star == -1)
            {
                _championFilter.Star = list_tierFilter.TierMax - 1;
            }
            else
            {
                _championFilter.Star--;
            }

            RefreshData();
            RefreshFiltersDisplay();
        }

        void OnElementFilterTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            //从All开始 → Fire → Water ... → Dark → Neutral → All
            if (_championFilter.Elements == null)
            {
                // The single slot starts at the enum's zero value. Later taps increment it until
                // it reaches ELEMENT_COUNT, and that value resets the filter to null.
                _championFilter.Elements = new Game.Element[1];
            }
            else
            {
                _championFilter.Elements[0]++;
                if (_championFilter.Elements[0] == Game.Element.ELEMENT_COUNT) { _championFilter.Elements = null; }
            }

            RefreshData();
            RefreshFiltersDisplay();
        }

        /// <summary>
        /// The check order matters. Obtained is tested first, so the step after Obtained clears it
        /// and leaves Awakened null, which is the "All" state. The states run null, then false,
        /// then true on Awakened, and then Awakened is cleared while HasBeenObtained is set.
        /// </summary>
        void OnAscentionFilterTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            //从All开始 → Unascended → Ascended → Obtained → All
            if (_championFilter.HasBeenObtained == true)
            { _championFilter.HasBeenObtained = null; }
            else if (_championFilter.Awakened == null)
            { _championFilter.Awakened = false; }
            else if (_championFilter.Awakened == false)
            { _championFilter.Awakened = true; }
            else if (_championFilter.Awakened == true)
            { _championFilter.Awakened = null; _championFilter.HasBeenObtained = true; }

            RefreshData();
            RefreshFiltersDisplay();
        }

        /// <summary>
        /// Indexes _championList directly, so the list's item count must not go past
        /// _championList.Count. The highlight is recomputed from SelectedIndex on every data bind,
        /// so it follows the selected index and not the display object.
        /// </summary>
        void OnChampionsItemDataRefreshed(object sender, ListViewItemEventArgs e)
        {
            var champion = _championList[e.ItemIndex];
            var item = (CheatChampionPortraitItem)e.DisplayItem;
            item.ChampionVO = champion;
            item.IsSelected = (e.ItemIndex == list_champions.SelectedIndex);
        }

        void OnChampionsItemSelected(object sender, ListViewItemEventArgs e)
        {
            var itemRenderer = (CheatChampionPortraitItem)e.DisplayItem;
            // A null renderer is ignored and leaves _targetChampion and the sub-menu unchanged.
            if (itemRenderer == null) { return; }

            itemRenderer.IsSelected = true;
            _targetChampion = itemRenderer.ChampionVO;

            // Both rectangles are taken in mc_content's space, so the sub-menu can be placed as a
            // sibling of the list.
            var rect_item = itemRenderer.GetBounds(mc_content);
            var rect_menu = mc_subMenu.UpdateLocalBounds();

            //居中显示到选中元素右边
            mc_subMenu.X = rect_item.Right - rect_menu.Left - 6f;
            // Lines up the two vertical centres. With an item centre of 500 and a menu local
            // centre of 80, Y is 420.
            mc_subMenu.Y = rect_item.Center.Y - rect_menu.Center.Y;
            mc_subMenu.Visible = true;
        }

        void OnChampionsItemDeselected(object sender, ListViewItemEventArgs e)
        {
            var itemRenderer = (CheatChampionPortraitItem)e.DisplayItem;
            if (itemRenderer == null) { return; }
            itemRenderer.IsSelected = false;
            // Hides the sub-menu but leaves _targetChampion pointing at the last selected
            // champion.
            mc_subMenu.Visible = false;
        }

        /// <summary>
        /// Redraws all three buttons from _championFilter alone, so it can be called at any time to
        /// resync the labels.
        /// </summary>
        void RefreshFiltersDisplay()
        {
            //STAR STATE
            if (_championFilter.Star == -1)
            {
                list_tierFilter.Visible = false;
                btn_tierFilter.Textfield.Visible = true;
            }
            else
            {
                list_tierFilter.Visible = true;
                btn_tierFilter.Textfield.Visible = false;
                // Star is zero-based, so Star 5 shows 6 stars.
                list_tierFilter.Tier = _championFilter.Star + 1;
            }

            //ELEMENTS STATE
            if (_championFilter.Elements == null)
            {
                btn_elementFilter.AddIcon(uiThrobber.loader_all_on);
                btn_elementFilter.Textfield.StringID = "menu.common_element_all";
            }
            else
            {
                switch (_championFilter.Elements[0])
                {
                    case Element.Fire:
                        btn_elementFilter.AddIcon(uiThrobber.loader_fire_on);
                        btn_elementFilter.Textfield.StringID = "menu.common_element_fire";
                        break;
                    case Element.WATER:
                        btn_elementFilter.AddIcon(uiThrobber.loader_water_on);
                        btn_elementFilter.Textfield.StringID = "menu.common_element_water";
                        break;
                    case Element.NATURE:
                        btn_elementFilter.AddIcon(uiThrobber.loader_nature_on);
                        btn_elementFilter.Textfield.StringID = "menu.common_element_nature";
                        break;
                    case Element.LIGHT:
                        btn_elementFilter.AddIcon(uiThrobber.loader_light_on);
                        btn_elementFilter.Textfield.StringID = "menu.common_element_light";
                        break;
                    case Element.DARK:
                        btn_elementFilter.AddIcon(uiThrobber.loader_dark_on);
                        btn_elementFilter.Textfield.StringID = "menu.common_element_dark";
                        break;
                    case Element.NEUTRAL:
                        // Neutral gets an empty icon path instead of an element icon.
                        btn_elementFilter.AddIcon(string.Empty);
                        btn_elementFilter.Textfield.StringID = "menu.common_element_neutral";
                        break;
                }
            }

            // Re-lays out the icon and label after either one has changed.
            btn_elementFilter.UpdateAlign();

            //ASCENTION STATE
            if (_championFilter.HasBeenObtained == true)
            {
                btn_ascentionFilter.LabelID = "menu.collection_book_filter_obtained";
            }
            else if (_championFilter.Awakened == null)
            {
                btn_ascentionFilter.LabelID = "menu.collection_book_filter_all_ascended";
            }
            else if (_championFilter.Awakened == true)
            {
                btn_ascentionFilter.LabelID = "menu.collection_book_filter_ascended";
            }
            else
            {
                btn_ascentionFilter.LabelID = "menu.collection_book_filter_unascended";
            }
        }

        /// <summary>
        /// Public entry point so code outside the tab can resync the filter buttons.
        /// </summary>
        public void RefreshDisplay() { RefreshFiltersDisplay(); }
	}
}
