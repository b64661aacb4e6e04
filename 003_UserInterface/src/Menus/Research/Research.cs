/*
 * Runs the research menu, which has a row of building-type tabs above a paged, scrolling list of
 * ResearchBuildingItem tiles. Init creates both lists and fetches ResearchBridge, and the list
 * event handlers are attached only while the menu has focus. Selecting a tab sets SelectedType.
 * That moves the tab highlight and resets the building list's item count from the bridge. The list
 * then pulls each tile's BuildingVO by index through BuildingItemDataHandler. Tapping a tile asks
 * the bridge to level that building up, and the callback either recounts the list or shows an
 * alert.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using static Ixtarex.Engine.UI.Controls.ListView;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Assets;
using UserInterface.Bridges;
using UserInterface.Bridges.Research;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Menus.Research.Controls;
using Game;
using Ixtarex.Engine;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface.Menus.Research
{
    public class Research : MenuBase
    {
        #region variables

        private ResearchBridge _researchBridge;

        private BuildingType _selectedType;

        private ListBase list_types;
        private ScrollableListBase list_buildings;

        private TextBase tf_debug;

        #endregion

        #region properties

        /// <summary>
        /// The setter always recounts the buildings, even when the same type is assigned again.
        /// </summary>
        public BuildingType SelectedType
        {
            get
            {
                return _selectedType;
            }
            set
            {
                SetSelectedType(value);
                RefreshBuildingData();
            }
        }

        #endregion

        public Research()
        {
            Name = "menu_research";
            TitleStrId = "Research";
        }

        protected override void Init()
        {
            base.Init();
            Rectangle scrollZone = new Rectangle(0, 0, 2048, 840);
            // Both scroll zones are 2048 by 840. The list sits 60 pixels below the 270 baseline,
            // while the tab row sits 112 above it.
            list_buildings = new ScrollableListBase(ListStrategies.VerticalPages, typeof(ResearchBuildingItem), scrollZone, scrollZone, itemScale: 1, indexIncrement: 1, verticalSpacing: 0f, horizontalSpacing: 20, looped: false, toNearestMultiplier: 0.1f, valueToValueMultiplier: 0.1f, throwMultiplier: 0.75f, elasticBoundsDistance: 20f)
            {
                Name = "list_buildings",
                X = 48,
                Y = 270 + 60
            };
            AddChild(list_buildings);

            // Tab buttons are built by TypeItemCreationHandler. Their labels come later from
            // TypeItemDataHandler, once the focused listeners are attached.
            list_types = new ListBase
            {
                Name = "list_types",
                X = 48,
                Y = 270 - 112,
                CreateItemFunction = TypeItemCreationHandler,
            };
            AddChild(list_types);

            tf_debug = new TextBase()
            {
                Name = "tf_debug",
                X = 200,
                Y = 400,
                Width = 600,
                FontName = "Roboto",
                FontSize = 50,
                TextColor = 0xeaecf6,
                Filters = new Filter[]
                {
                    new GlowFilter(Color32.FromARGB(0x3E3E3E), 6, 6, 4),
                },
                Text = "1234567890 12 34 56 78 90"
            };
            AddChild(tf_debug);

            // The bridge is fetched last in Init. Every data and tap handler below reads it.
            // Destroy clears it only after base.Destroy has run.
            _researchBridge = Root.GetBridge<ResearchBridge>();
        }

        protected override void Destroy()
        {
            base.Destroy();

            _researchBridge = null;
        }

        /**
         * Add listeners that are only active when focused 
         */
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            // Because these are attached only while focused, an unfocused menu neither fills list
            // items nor reacts to touches.
            list_types.ItemData += TypeItemDataHandler;
            list_types.ItemTouchEnd += TypeItemTouchEndHandler;

            list_buildings.ItemData += BuildingItemDataHandler;
            list_buildings.ItemTap += BuildingItemTapHandler;
        }

        /**
         * Remove listeners that were registered to run only when focused
         */
        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            list_types.ItemData -= TypeItemDataHandler;
            list_types.ItemTouchEnd -= TypeItemTouchEndHandler;

            list_buildings.ItemData -= BuildingItemDataHandler;
            list_buildings.ItemTap -= BuildingItemTapHandler;
        }

        /**
         * Hook on the menu being focused in
         */
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            if (!IsDataUpToDate)
            {
                // The tab count is fixed at two. Each tab index is cast straight to BuildingType,
                // so the tabs map to the enum values 0 and 1.
                list_types.ItemCount = 2;
                //set selected type

                SelectedType = BuildingType.Money;
            }
        }

        /**
         * Generate a tab button for the TypeList
         */
        private DisplayObject TypeItemCreationHandler(int itemIndex, object[] args)
        {
            CommonTabButton button = new CommonTabButton();
            button.Name = "item_" + itemIndex;
            // Tabs are laid out left to right with a 12-pixel gap. For example, if a button is 300
            // wide, tab 1 sits at X 312 and tab 2 at 624.
            button.X = itemIndex * (button.Width + 12);
            button.Y = 0;
            return button;
        }

        /**
         * Fill data for list type item
         */
        private void TypeItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            ((CommonTabButton) e.DisplayItem).Label = ((BuildingType) e.ItemIndex).ToString();
        }

        /**
         * Handle selecting a building type
         */
        private void TypeItemTouchEndHandler(object sender, ListViewItemEventArgs e)
        {
            // The tab index becomes the type, which relies on tab order matching the enum's
            // numeric order.
            SelectedType = (BuildingType) e.ItemIndex;
        }

        /**
         * Fill data for list buildings item
         */
        private void BuildingItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            ((ResearchBuildingItem) e.DisplayItem).BuildingVO = _researchBridge.GetBuildingByIndex(SelectedType, e.ItemIndex);
        }

        /**
         * Handle tapping building item
         */
        private void BuildingItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            ResearchBuildingItem button = (ResearchBuildingItem) e.DisplayItem;
            // The level-up result arrives through BuildingLevelUpCallback rather than as a return
            // value, so the tile is not updated here.
            _researchBridge.LevelUpBuilding(button.BuildingVO.Id, BuildingLevelUpCallback);
        }

        /**
         * Handle response from server for leveling up a building
         */
        private void BuildingLevelUpCallback(ResearchLevelUpResponse response)
        {
            // On success only the item count is reset from the bridge. On failure the server's
            // error message is shown, falling back to the sub-status name when that message is
            // null or empty.
            if (response.SubStatus == ResearchLevelUpResult.OK)
            {
                RefreshBuildingData();
            }
            else
            {
                Root.GetControl<GenericAlert>().Alert(string.IsNullOrEmpty(response.ErrorMessage)
                    ? response.SubStatus.ToString()
                    : response.ErrorMessage);
            }
        }

        /**
         * Set the selected type and update ui
         */
        private void SetSelectedType(BuildingType type)
        {
            // The previously selected tab is cleared first. On the first call _selectedType still
            // holds the enum's default value, so that tab is the one cleared. A null result, which
            // is a tab the list did not return, is skipped.
            CommonTabButton itemByDataIndex = (CommonTabButton) list_types.GetItemByDataIndex((int) _selectedType);
            if (itemByDataIndex != null)
            {
                itemByDataIndex.IsSelected = false;
            }

            _selectedType = type;

            itemByDataIndex = (CommonTabButton) list_types.GetItemByDataIndex((int) _selectedType);
            if (itemByDataIndex != null)
            {
                itemByDataIndex.IsSelected = true;
            }
        }

        /**
         * Update building list based on selected data
         */
        private void RefreshBuildingData()
        {
            // The bridge supplies the count for the current type. Tile contents are fetched per
            // index in BuildingItemDataHandler.
            list_buildings.ItemCount = _researchBridge.GetBuildingCount(SelectedType);
        }
    }
}
