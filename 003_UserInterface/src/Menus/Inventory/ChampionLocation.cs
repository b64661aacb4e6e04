/*
 * Shows a pop-up listing where one champion can be found. The champion arrives as the push
 * parameter. On the first focus after the data is marked stale, the portrait, the name and the
 * location list are filled from the inventory bridge. The list holds no data itself: it raises
 * ItemData for each row it shows, and the handler gives that row the Locations entry at the same
 * index. Listeners on the close button and the list are attached only while the menu is focused,
 * and closing pops this menu off the menu stack.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using System.Collections.Generic;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Menus.Inventory.Controls;

namespace UserInterface.Menus.Inventory
{
    public class ChampionLocation : PopUpMenu
    {
        private TextBase tf_title;
        private CloseButton btn_close;
        private ChampionPortraitItem btn_champion;
        private TextBase tf_championName;
        private ScrollableListBase list_locations;

        /// <summary>
        /// Set in OnPush from the push parameter and read by RefreshData, so it must hold a
        /// ChampionVO before the first refresh.
        /// </summary>
        public ChampionVO SelectedChampion { get; set; }
        /// <summary>
        /// Replaced as a whole on each refresh; row i of the list shows Locations[i].
        /// </summary>
        public List<ChampionLocationData> Locations { get; set; }

        public ChampionLocation()
            : base()
        {
            Name = "menu_championLocation";
            this.Mockup = "dh6_championLocation.png";
        }

        protected override void Init()
        {
            base.Init();

            this.mc_content.X = 360;
            this.ContentY = 174;

            // The background is added first, so every later child is drawn on top of it.
            var background = new NineSliceBase(menuPopup.popup_strechable, 1334, 890, 2);
            background.Name = "mc_background";
            this.mc_content.AddChild(background);

            var viewport = new Rectangle(0, 0, 1335, 500);
            // Rows are ChampionLocationItem instances created by the list; their content arrives
            // only through the ItemData handler.
            list_locations = new ScrollableListBase(ListStrategies.ROW_NON_HOMOGEN, typeof(ChampionLocationItem), viewport);
            list_locations.Name = "list_locations";
            list_locations.X = 0;
            list_locations.Y = 390;
            // Rows scrolled outside the 1335 by 480 mask area are clipped.
            list_locations.AddMask(new Rectangle(0, 0, 1335, 480));
            this.mc_content.AddChild(list_locations);

            tf_championName = new TextBase();
            tf_championName.Name = "tf_championName";
            tf_championName.X = 650;
            tf_championName.Y = 160;
            tf_championName.Width = 410;
            tf_championName.Height = 200;
            tf_championName.FontName = "BebasNeue";
            tf_championName.FontSize = 50;
            tf_championName.TextColor = 0xEAECF6;
            tf_championName.Align = TextFormatAlign.Center;
            tf_championName.Multiline = true;
            this.mc_content.AddChild(tf_championName);

            btn_champion = new ChampionPortraitItem();
            btn_champion.Name = "btn_champion";
            btn_champion.X = 568;
            btn_champion.Y = 296;
            btn_champion.AnimationEnabled = false;
            this.mc_content.AddChild(btn_champion);

            tf_title = new TextBase();
            tf_title.Name = "tf_title";
            tf_title.X = 148;
            tf_title.Y = 82;
            tf_title.Width = 1038;
            tf_title.FontName = "BebasNeue";
            tf_title.FontSize = 80;
            tf_title.TextColor = 0xEAECF6;
            tf_title.StringID = "menu.collection_book_location_title";
            this.mc_content.AddChild(tf_title);

            btn_close = new CloseButton();
            btn_close.Name = "btn_close";
            btn_close.X = 1245;
            btn_close.Y = 85;
            btn_close.AssetBackground.ScaleX = btn_close.AssetBackground.ScaleY = 1;
            this.mc_content.AddChild(btn_close);
        }

        /// <summary>
        /// Must stay paired with UnregisterFocusedListeners, which removes exactly these handlers,
        /// so a handler is never attached twice.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            btn_close.TouchEnd += CloseTouchEndHandler;
            list_locations.ItemData += LocationsItemDataHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            btn_close.TouchEnd -= CloseTouchEndHandler;
            list_locations.ItemData -= LocationsItemDataHandler;
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);

            // A null or non-ChampionVO parameter fails this check, so the menu raises an alert and
            // pops itself instead of opening without a champion.
            if (e.Param is ChampionVO)
            {
                SelectedChampion = e.Param as ChampionVO;
                return;
            }
            else
            {
                Root.GetControl<GenericAlert>().Alert("No champion selected", "", "menu.common_btn_ok", "menu.common_btn_cancel", null);
                this.MenuStack.Pop();
            }
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            // The flag is set before refreshing, so the bridge call runs once each time the data
            // is marked stale rather than on every focus.
            if (!IsDataUpToDate)
            {
                IsDataUpToDate = true;
                RefreshData();
            }
        }

        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            this.MenuStack.Pop();
        }

        private void LocationsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            // ItemIndex runs from 0 to ItemCount - 1, and RefreshData sets ItemCount from
            // Locations.Count, so the lookup stays in range while Locations matches that count.
            var item = e.DisplayItem as ChampionLocationItem;
            item.Location = Locations[e.ItemIndex];
        }

        private void RefreshData()
        {
            btn_champion.ChampionVO = SelectedChampion;

            tf_championName.StringID = SelectedChampion.NameStrId;
            // Locations is assigned before ItemCount so that any ItemData raised for the new count
            // reads this champion's list, not the previous one.
            Locations = Root.GetBridge<InventoryBridge>().GetChampionLocations(SelectedChampion);

            list_locations.ItemCount = Locations.Count;
        }
    }
}
