/*
 * Drives a champion collection menu: a filterable grid of champion portraits on the left and a
 * detail panel on the right with a 3D model, name, element, stars, obtained date and action
 * buttons. Init builds the whole display tree and fetches the inventory and animation bridges;
 * button and list listeners are attached only while the menu has focus. On a focus with stale
 * data, OnFocusIn resets ChampionFilter and calls RefreshData and RefreshFiltersDisplay, and the
 * list's selection change then drives ChampionsItemSelectHandler into RefreshChampionData. Each
 * filter button changes ChampionFilter in place, then redraws the filter labels and re-queries the
 * champion list. The rating, stats, lore and location buttons all act on SelectedChampion, which
 * RefreshChampionData sets.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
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
using UserInterface.Config;
using UserInterface.Controls.Background;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.StarComponent;
using UserInterface.Managers;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.Inventory{
    public class CollectionBook : MenuBase{

        /// <summary>
        /// Both bridges are fetched at the end of Init and cleared in Destroy; the focus handlers
        /// and refresh methods use them without null checks, so they only work between those two
        /// calls.
        /// </summary>
        AnimationBridge _animationBridge;
        InventoryBridge _inventoryBridge;

        /// <summary>
        /// Holds the current filtered result, replaced on every RefreshData; list item indices map
        /// one-to-one onto it, so ItemCount must always equal its Count.
        /// </summary>
        List<ChampionVO> _championList;

        //Contents
        TextBase tf_subtitle;
        TextBase tf_collectionCount;
        TextBase tf_tierFilterAll;
        LinearStarComponent list_tierFilter;
        SimpleButton btn_tierFilter;
        IconTextButton btn_elementFilter;
        SimpleButton btn_ascentionFilter;
        ScrollableListBase list_champions;
        TextBase tf_emptyList;

        TextBase tf_championName;
        Sprite mc_separator;
        BitmapBase mc_role;
        Sprite mc_starElementHolder;
        ElementIcon mc_element;
        LinearStarComponent list_tier;
        TextBase tf_obtained;
        ButtonBase btn_rating;
        ButtonBase btn_stats; 
        ButtonBase btn_scroll; 
        ButtonBase btn_location; 

        SlideZone mc_modelHitzone;
        ChampionLorePopUp mc_championLorePopUp;

        /// <summary>
        /// Changed in place by the three filter handlers. Star == -1 means no tier filter, Elements
        /// == null means all elements, and HasBeenObtained == true takes precedence over Awakened
        /// when the label is chosen.
        /// </summary>
        public ChampionFilter ChampionFilter{ get; set; }
        public String SelectedChampionHeroID{ get; set; }
        /// <summary>
        /// Set only by RefreshChampionData; the rating, stats, lore, location and model-tap
        /// handlers read it.
        /// </summary>
        public ChampionVO SelectedChampion{ get; set; }

        public CollectionBook(){
            Name = "menu_collectionBook";
            ViewId = "menu_collectionBook";
			TitleStrId = "menu.collection_book_title";
            BackgroundType = BackgroundType.SeeThrough;
            FreemiumDisplayType = FreemiumDisplayType.CollectionBook;

            Mockup = "dh6_collectionBook.png";
        }

        protected override void Init(){
           base.Init();


           #region model

           // The hit zone is 1122 x 1042 px at X 926, covering the model area to the right of the
           // list; its MoveMethod receives the drag delta that ModelTouchMoveHandler turns into
           // rotation.
           mc_modelHitzone = new SlideZone(979 + 143, 980 + 62);
           mc_modelHitzone.Name = "mc_modelHitzone";
           mc_modelHitzone.X = 79 + 847;
           mc_modelHitzone.Y = 112;
           mc_modelHitzone.MoveMethod = ModelTouchMoveHandler;
           AddChild(mc_modelHitzone);

           #endregion


            #region buttons

            // Action buttons are stacked upward from btn_location at Y 1020 in 130 px steps: lore
            // at 890, stats at 760, rating at 630. RefreshChampionData repositions stats and
            // rating with the same 130 literal, so a change here must be matched there.
            float sep = 130;
            btn_location = new SimpleButton(menuCollectionBook.collectionBook_btn_location);
            btn_location.Name = "btn_location";
            btn_location.X = 1914;
            btn_location.Y = 1020;
            AddChild(btn_location);

            btn_scroll = new SimpleButton(menuCollectionBook.collectionBook_btn_lore);
            btn_scroll.Name = "btn_scroll";
            btn_scroll.X = 1914;
            btn_scroll.Y = btn_location.Y - sep;
            AddChild(btn_scroll);


            btn_stats = new SimpleButton(menuCollectionBook.collectionBook_btn_infos);
            btn_stats.Name = "btn_stats";
            btn_stats.X = 1914;
            btn_stats.Y = btn_scroll.Y - sep;
            AddChild(btn_stats);


            btn_rating = new SimpleButton(menuCollectionBook.collectionBook_btn_rating);
            btn_rating.Name = "btn_rating";
            btn_rating.X = 1914;
            btn_rating.Y = btn_stats.Y   - sep;
            AddChild(btn_rating);

            #endregion

            // Shown only when the selected champion has an obtained date; RefreshChampionData
            // toggles it.
            tf_obtained = new TextBase();
			tf_obtained.Name = "tf_obtained";
            tf_obtained.X = 980;
            tf_obtained.Y = 1110;
			tf_obtained.Width = 1000;
			tf_obtained.FontName = "BebasNeue";
			tf_obtained.FontSize = 50;
            tf_obtained.TextColor = 0xeaecf6;
			tf_obtained.Align = TextFormatAlign.Left;
			AddChild(tf_obtained);

            // Groups the name, separator, role icon and star/element block so they move together;
            // children are positioned relative to X 985, Y 795.
            Sprite mc_championHolder = new Sprite();
            mc_championHolder.Name = "mc_championHolder";
            mc_championHolder.X = 125 + 860;
            mc_championHolder.Y = 818 - 23;
            AddChild(mc_championHolder);


			mc_starElementHolder = new Sprite();
			mc_starElementHolder.Name = "mc_starElementHolder";
			mc_starElementHolder.Y = 30;
			mc_championHolder.AddChild(mc_starElementHolder);

			BitmapBase mc_background = new BitmapBase(menuCollectionBook.collectionBook_stats_bg);
			mc_background.Name = "mc_background";
			mc_background.X = 0f;
            mc_background.Y = 45f + 52f;
			mc_starElementHolder.AddChild(mc_background);


            // Shows the selected champion's star type and display star count, up to a maximum of
            // five.
            list_tier = new LinearStarComponent(61, true, false);
            list_tier.Name = "list_tier";
            list_tier.X = 148f;
            list_tier.Y = 170 - 4;
            list_tier.ScaleX = list_tier.ScaleY = 0.85f;
            list_tier.TierMax = 5;
            mc_starElementHolder.AddChild(list_tier);

			mc_element = new ElementIcon();
			mc_element.Name = "mc_element";
            mc_element.X = 65f;
            mc_element.Y = 162;
			mc_element.ScaleX = mc_element.ScaleY = 0.65f;
			mc_starElementHolder.AddChild(mc_element);


			mc_role = new BitmapBase();
			mc_role.Name = "mc_role";
			mc_role.X = 440;
			mc_role.Y = 0;
			mc_championHolder.AddChild(mc_role);


            // The separator and role icon are hidden on every RefreshChampionData call.
            mc_separator = Draw.DrawRectangle(4, 84, 0x315282U);
			mc_separator.Name = "mc_separator";
			mc_separator.X = 380;
			mc_separator.Y = -45;
			mc_championHolder.AddChild(mc_separator);


			tf_championName = new TextBase();
			tf_championName.Name = "tf_championName";
            tf_championName.X = 0;
			tf_championName.Y = 0;
			tf_championName.Width = 940;
			tf_championName.FontName = "BebasNeue";
			tf_championName.FontSize = 100;
			tf_championName.TextColor = 0xeaecf6;
			tf_championName.Filters = TextColors.LightBlueShadowLarge;
			tf_championName.Align = TextFormatAlign.Left;
			tf_championName.VAlign = TextFormatVAlign.BOTTOM;
			mc_championHolder.AddChild(tf_championName);


			// Container for the whole left panel; every coordinate of its children is relative to
			// Y 112.
			Sprite mc_listHolder = new Sprite();
			mc_listHolder.Name = "mc_listHolder";
			mc_listHolder.X = 0;
            mc_listHolder.Y = 112;
			AddChild(mc_listHolder);

			Sprite mc_background2 = Draw.DrawRectangle(901 + 25, 936 + 108, 0x202642);
			mc_background2.Name = "mc_background";
			mc_background2.X = 0;
            mc_background2.Y = 0 + 0;
			mc_listHolder.AddChild(mc_background2);

            BitmapBase filterBackground = new BitmapBase(menuCollectionBook.collectionBook_bg_filter);
            filterBackground.Name = "filterBackground";
            filterBackground.X = 1;
            filterBackground.Y = 933;
            mc_listHolder.AddChild(filterBackground);

            // A 3 px vertical line, 1042 px tall, at X 926 on the right edge of the list
            // background.
            Sprite mc_border = Draw.DrawRectangle(0, 0, 0 + 3f, 936 + 108 - 2, 0x526EA9);
            mc_border.Name = "mc_border";
            mc_border.X = 936 - 10f;
            mc_listHolder.AddChild(mc_border);

            BitmapBase mc_arrow = new BitmapBase(menuHeroInventory.tab_frame_selection);
            mc_arrow.Name = "mc_arrow";
            mc_arrow.Center();
            mc_arrow.X = 936;
            mc_arrow.Y = 396 + 122;
            mc_listHolder.AddChild(mc_arrow);

            BitmapBase mc_separator2 = new BitmapBase(menuCollectionBook.collectionBook_leftFrame_separator);
            mc_separator2.Name = "mc_separator";
            mc_separator2.X = 34;
            mc_separator2.Y = 94;
            mc_listHolder.AddChild(mc_separator2);

            // Made visible by RefreshData only when the filtered list is empty.
            tf_emptyList = new TextBase();
            tf_emptyList.Name = "tf_emptyList";
            tf_emptyList.X = 35;
            tf_emptyList.Y = 585;
            tf_emptyList.Width = 901 + 25;
            tf_emptyList.FontName = "BebasNeue";
            tf_emptyList.FontSize = 50;
            tf_emptyList.TextColor = 0xeaecf6;
            tf_emptyList.StringID = "menu.collection_book_empty";

            tf_emptyList.Visible = false;
            mc_listHolder.AddChild(tf_emptyList);


            // list2DMask is passed twice to the list constructor; list2DMask2, which starts 24 px
            // higher and is 3 px taller, is added afterwards with AddMask.
            Rectangle list2DMask = new Rectangle(0,0, 901, 828);
            Rectangle list2DMask2 = new Rectangle(0, -24, 901, 831);
            list_champions = new ScrollableListBase(ListStrategies.List2DHorizontal, typeof(CollectionBookChampionPortraitItem), list2DMask, list2DMask, 0.85f, 5, 18, 18, false, 0.1f, 0.1f, 0.75f, 20f);
            list_champions.Name = "list_champions";
            // The list's own select, tap and deselect sounds are cleared; each portrait gets its
            // own touch sound in ChampionsItemDataHandler instead.
            list_champions.SfxItemSelect = null;
            list_champions.SfxItemTap = null;
            list_champions.SfxItemDeselect = null;
            list_champions.X = 35;
            list_champions.Y = 125;
            list_champions.AddMask(list2DMask2);
            mc_listHolder.AddChild(list_champions);


            // Shows its text label while no tier filter is set; otherwise RefreshFiltersDisplay
            // hides the label and shows list_tierFilter inside the button's Content.
            btn_tierFilter = new SimpleButton(commonButton.btn_large_blue);
			btn_tierFilter.Name = "btn_tierFilter";
			btn_tierFilter.X = 10;
			btn_tierFilter.Y = 946;
			btn_tierFilter.Textfield.Filters = TextColors.BasicShadow;
			btn_tierFilter.LabelID = "menu.collection_book_filter_all_tier";

			btn_tierFilter.ScaleX = btn_tierFilter.ScaleY = 0.8f;
			btn_tierFilter.SfxTouchEnd = "sfx_ui_tabs";
			mc_listHolder.AddChild(btn_tierFilter);



            btn_ascentionFilter = new SimpleButton(commonButton.btn_large_blue);
			btn_ascentionFilter.Name = "btn_ascentionFilter";
			btn_ascentionFilter.X = 315;
			btn_ascentionFilter.Y = 946;
			btn_ascentionFilter.Textfield.Filters = TextColors.BasicShadow;

			btn_ascentionFilter.ScaleX = btn_ascentionFilter.ScaleY = 0.8f;
			btn_ascentionFilter.SfxTouchEnd = "sfx_ui_tabs";
			mc_listHolder.AddChild(btn_ascentionFilter);

            // Starts with the "all" icon and label; RefreshFiltersDisplay swaps icon and text on
            // each element change. The font size is copied from the ascension button so both
            // filter buttons match.
            btn_elementFilter = new IconTextButton(commonButton.btn_large_blue, uiThrobber.loader_all_on, "menu.collection_book_filter_all_elements",10F, true);
			btn_elementFilter.Name = "btn_elementFilter";
            btn_elementFilter.X = 625 - 5;
			btn_elementFilter.Y = 946;
			btn_elementFilter.Textfield.Filters = TextColors.BasicShadow;
            btn_elementFilter.Textfield.FontSize = btn_ascentionFilter.Textfield.FontSize;

			btn_elementFilter.ScaleX = btn_elementFilter.ScaleY = 0.8f;
			btn_elementFilter.SfxTouchEnd = "sfx_ui_tabs";
			mc_listHolder.AddChild(btn_elementFilter);





            // Lives inside the tier button's Content. A 1x1 HitRect leaves the star row almost no
            // touch area of its own inside the button.
            list_tierFilter = new LinearStarComponent(61, true, false);
			list_tierFilter.Name = "list_tierFilter";
            list_tierFilter.X = 55 + 9;
            list_tierFilter.Y = 50;
            list_tierFilter.TierMax = 5;
            list_tierFilter.HitRect = new Rectangle(0,0,1,1);
            btn_tierFilter.Content.AddChild(list_tierFilter);

            tf_tierFilterAll = new TextBase();
            tf_tierFilterAll.Name = "tf_tierFilterAll";
            tf_tierFilterAll.X = 55+5;
            tf_tierFilterAll.Y = 122;
            tf_tierFilterAll.Width = 180;
            tf_tierFilterAll.FontName = "Roboto";
            tf_tierFilterAll.FontSize = 26;
            tf_tierFilterAll.TextColor = 0xeaecf6;
            tf_tierFilterAll.StringID = "menu.collection_book_filter_all_tier";



            // Right-aligned "obtained/total" counter written by RefreshData.
            tf_collectionCount = new TextBase();
            tf_collectionCount.Name = "tf_collectionCount";
            tf_collectionCount.X = 355 + 145f;
            tf_collectionCount.Y = 50;
            tf_collectionCount.Width = 400 + 2;
            tf_collectionCount.FontName = "BebasNeue";
            tf_collectionCount.FontSize = 50;
            tf_collectionCount.TextColor = 0x8892c8;
            tf_collectionCount.Align = TextFormatAlign.Right;
            mc_listHolder.AddChild(tf_collectionCount);

            tf_subtitle = new TextBase();
            tf_subtitle.Name = "tf_subtitle";
            tf_subtitle.X = 27;
            tf_subtitle.Y = 50;
            tf_subtitle.Width = 475;
            tf_subtitle.FontName = "BebasNeue";
            tf_subtitle.FontSize = 50;
            tf_subtitle.TextColor = 0xeaecf6;
            tf_subtitle.Align = TextFormatAlign.Left;
            tf_subtitle.StringID = "menu.collection_book_champions";
            mc_listHolder.AddChild(tf_subtitle);




            // The bridges must be fetched here, before any focus event calls OnFocusIn or a
            // refresh method.
            _inventoryBridge = Root.GetBridge<InventoryBridge>();
            _animationBridge = Root.GetBridge<AnimationBridge>();
        }

        /// <summary>
        /// Releases the bridges and empties the champion list before the base teardown.
        /// </summary>
        protected override void Destroy(){
            _inventoryBridge = null;
            _animationBridge = null;
            _championList.Clear();
            _championList = null;
            base.Destroy();
        }

        /// <summary>
        /// Every handler attached here has a matching removal in UnregisterFocusedListeners; adding
        /// one without the other would leave duplicate or dangling subscriptions across focus
        /// changes.
        /// </summary>
        protected override void RegisterFocusedListeners() {
			base.RegisterFocusedListeners();

            btn_tierFilter.TouchEnd += TierFilterTouchEndHandler;
            btn_ascentionFilter.TouchEnd += AscentionFilterTouchEndHandler;
            btn_elementFilter.TouchEnd += ElementFilterTouchEndHandler;
            list_champions.ItemData += ChampionsItemDataHandler;
            list_champions.ItemSelect += ChampionsItemSelectHandler;
            list_champions.ItemDeselect += ChampionsItemDeselectHandler;
			btn_rating.TouchEnd += RatingTouchEndHandler;
			btn_stats.TouchEnd += StatsTouchEndHandler;
			btn_scroll.TouchEnd += ScrollTouchEndHandler;
			btn_location.TouchEnd += LocationTouchEndHandler;
            mc_modelHitzone.TouchTap += ModelTouchTapHandler;
		}

        protected override void UnregisterFocusedListeners() {
			base.UnregisterFocusedListeners();
			btn_tierFilter.TouchEnd -= TierFilterTouchEndHandler;
			btn_elementFilter.TouchEnd -= ElementFilterTouchEndHandler;
			btn_ascentionFilter.TouchEnd -= AscentionFilterTouchEndHandler;
			list_champions.ItemData -= ChampionsItemDataHandler;
			list_champions.ItemSelect -= ChampionsItemSelectHandler;
			list_champions.ItemDeselect -= ChampionsItemDeselectHandler;
			btn_rating.TouchEnd -= RatingTouchEndHandler;
			btn_stats.TouchEnd -= StatsTouchEndHandler;
			btn_scroll.TouchEnd -= ScrollTouchEndHandler;
			btn_location.TouchEnd -= LocationTouchEndHandler;
			mc_modelHitzone.TouchTap -= ModelTouchTapHandler;
		}

        /// <summary>
        /// The inventory room and default background are set on every focus. The filter and list
        /// are rebuilt only while IsDataUpToDate is false, so returning from a pushed menu such as
        /// the rating or preview keeps the current filters and selection.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e){
			base.OnFocusIn(sender, e);

            _animationBridge.SetCurrentRoom(RoomTypes.Inventory, true);
            _animationBridge.Room.BackgroundType = Game.MainMenuRoomComponent.RoomBackgroundType.FullScreenScene;
            _animationBridge.Room.ChangeBackgroundScene("default");

            if (!IsDataUpToDate){
                // Star -1 turns the tier filter off and Elements null allows every element;
                // together they make the filter buttons start in their "all" states.
                ChampionFilter = new ChampionFilter(-1, -1, null, true, true, null, null, -1, null, null, null, null)
                {
                    Elements = null
                };

                // Loading the list before selecting index 0 is required, because the select
                // handler indexes _championList.
                RefreshData();
                RefreshFiltersDisplay();

                list_champions.SelectedIndex = 0; //this fires onitemselect
                IsDataUpToDate = true;
            }
		}

        /// <summary>
        /// Stops any champion voice line that is still playing when the menu loses focus.
        /// </summary>
        protected override void OnFocusOut(object sender, EventArgs e){
			base.OnFocusOut(sender, e);
            Root.GetBridge<SoundBridge>().StopVOSFX();
		}

        //listeners
        private void RatingTouchEndHandler(object sender, TouchEventArgs touchEvent){
            // A champion counts as obtained when its date is later than DateTime.MinValue, the
            // same test RefreshData uses for the counter.
            var p = new ChampionRatingParams(SelectedChampion.HeroID, SelectedChampion.Obtained > DateTime.MinValue  , true);
            MenuStack.Push(typeof(ChampionRating), p);
		}

        private void StatsTouchEndHandler(object sender, TouchEventArgs touchEvent){
            var p = new ChampionPreviewParams(SelectedChampion);
            MenuStack.Push(typeof(ChampionPreview), p);
        }

        /// <summary>
        /// Toggles the lore popup. With no popup, a new one is created and shown. While one is
        /// opening, taps are ignored. When it has closed, a fresh one is created for the current
        /// champion. In any other state the open popup is hidden and the reference dropped, so the
        /// next tap creates a new one.
        /// </summary>
        private void ScrollTouchEndHandler(object sender, TouchEventArgs touchEvent){
            if (mc_championLorePopUp == null)
            {
                mc_championLorePopUp = new ChampionLorePopUp(SelectedChampion);
                AddChild(mc_championLorePopUp);
                mc_championLorePopUp.Show();
            }else
            {
                if (mc_championLorePopUp.IsOpening == true)
                    return;
                if (mc_championLorePopUp.IsClosed == true)
                {
                    mc_championLorePopUp = new ChampionLorePopUp(SelectedChampion);
                    AddChild(mc_championLorePopUp);
                    mc_championLorePopUp.Show();
                    return;
                }

                    mc_championLorePopUp.Hide();
                    mc_championLorePopUp = null;
            }

        }

        private void LocationTouchEndHandler(object sender, TouchEventArgs touchEvent){
            // Passes the champion object itself as the push argument, unlike the rating and stats
            // handlers, which wrap it in a params object.
            MenuStack.Push(typeof(ChampionLocation), SelectedChampion);
        }

        /// <summary>
        /// Cycles the tier filter -1 → 4 → 3 → 2 → 1 → 0 → -1. Because the star display shows Star
        /// + 1, the button reads all, 5, 4, 3, 2, 1 stars, then all again.
        /// </summary>
        private void TierFilterTouchEndHandler(object sender, TouchEventArgs touchEvent){
            if (ChampionFilter.Star == -1)
            {
                ChampionFilter.Star = 4;
            }
            else
            {
                ChampionFilter.Star -= 1;
            }

            // The labels are redrawn first, then the list is re-queried with the changed filter.
            RefreshFiltersDisplay();
            RefreshData();
        }

		/// <summary>
		/// Builds a 70 x 70 centered icon per index: 0 through 5 map to the off-state icons for
		/// all, fire, water, nature, light and dark, and any other index leaves Img unset. Icons
		/// sit 70 px apart, so index 3 lands at X 210.
		/// </summary>
		DisplayObject ElementFilterItemCreationHandler(int itemIndex, object[] args){
			BitmapBase img = new BitmapBase();
			img.Name = "item_" + itemIndex;
            switch (itemIndex)
            {
                case 0:
                    img.Img = uiThrobber.loader_all_off ;
                    break;
                case 1:
                    img.Img = uiThrobber.loader_fire_off;
                    break;
                case 2:
                    img.Img = uiThrobber.loader_water_off;
                    break;
                case 3:
                    img.Img = uiThrobber.loader_nature_off;
                    break;
                case 4:
                    img.Img = uiThrobber.loader_light_off;
                    break;
                case 5:
                    img.Img = uiThrobber.loader_dark_off;
                    break;
            }

			img.Width = 70;
			img.Height = 70;
			img.Center();
			img.X = itemIndex * 70;

			return img;
		}

		/// <summary>
		/// Cycles the element filter. From null it creates a one-item array holding the enum's
		/// default (zero) value, and each further tap increments that value. Once it passes NEUTRAL
		/// the filter returns to null, meaning all elements.
		/// </summary>
		void ElementFilterTouchEndHandler(object sender, TouchEventArgs touchEvent){
            if (ChampionFilter.Elements == null)
            {
                ChampionFilter.Elements = new Game.Element[1];
            }
            else
            {
                ChampionFilter.Elements[0] += 1;
                // Relies on NEUTRAL being the highest element value that should be offered; any
                // value between the default and NEUTRAL that RefreshFiltersDisplay does not handle
                // leaves the button's icon and text unchanged.
                if (ChampionFilter.Elements[0] > Game.Element.NEUTRAL)
                {
                    ChampionFilter.Elements = null;
                }
            }

            RefreshFiltersDisplay();
            RefreshData();
        }

        /// <summary>
        /// Cycles the ascension filter through four states. Starting from all (Awakened null,
        /// HasBeenObtained not true): unascended (Awakened false), then ascended (true), then
        /// obtained (Awakened null, HasBeenObtained true). Clearing HasBeenObtained on the next tap
        /// returns it to all.
        /// </summary>
        private void AscentionFilterTouchEndHandler(object sender, TouchEventArgs touchEvent){
            if (ChampionFilter.HasBeenObtained == true)
            {
                ChampionFilter.HasBeenObtained = null;
            }else
            {
                if (ChampionFilter.Awakened == null)
                {
                    ChampionFilter.Awakened = false;
                }else if(ChampionFilter.Awakened == false)
                {
                    ChampionFilter.Awakened = true;
                }else if(ChampionFilter.Awakened == true)
                {
                    ChampionFilter.Awakened = null;
                    ChampionFilter.HasBeenObtained = true;
                }
            }

            RefreshFiltersDisplay();
            RefreshData();
		}

		/// <summary>
		/// Binds the portrait at e.ItemIndex to its champion. IsSelected is recomputed from
		/// SelectedIndex each time, so the highlight follows the selection rather than whichever
		/// display object is bound.
		/// </summary>
		void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e){
			CollectionBookChampionPortraitItem itemComp = e.DisplayItem as CollectionBookChampionPortraitItem;
			itemComp.ChampionVO = _championList[e.ItemIndex];
			itemComp.SfxTouchEnd = "sfx_ui_item_select";
			itemComp.IsSelected = (list_champions.SelectedIndex == e.ItemIndex);
		}

		/// <summary>
		/// Highlights the portrait, refreshes the detail panel, and replaces any playing voice line
		/// with the new champion's.
		/// </summary>
		void ChampionsItemSelectHandler(object sender, ListViewItemEventArgs e){

			CollectionBookChampionPortraitItem itemComp = e.DisplayItem as CollectionBookChampionPortraitItem;
			itemComp.IsSelected = true;
			RefreshChampionData();

            Root.GetBridge<SoundBridge>().StopVOSFX();
			// Voice is skipped for a Dryad that is not awakened. The cue name is the family
			// lowercased with spaces removed; a family "Sea Witch" gives
			// "vo_seawitch_rt_idle_break".
			if (!(itemComp.ChampionVO.Family == "Dryad" && !itemComp.ChampionVO.Awakened)){
			Root.GetBridge<SoundBridge>().PlayVO("vo_" + itemComp.ChampionVO.Family.ToLower().Replace(" ", string.Empty) + "_rt_idle_break");
			}
		}

		/// <summary>
		/// Tolerates a display item that is missing or is not a portrait, since the cast yields
		/// null in those cases.
		/// </summary>
		void ChampionsItemDeselectHandler(object sender, ListViewItemEventArgs e){
			CollectionBookChampionPortraitItem itemComp = e.DisplayItem as CollectionBookChampionPortraitItem;
            if (itemComp != null){
                itemComp.IsSelected = false;
            }
		}

        /// <summary>
        /// A tap replays the GiftOpening animation on the model in slot 0, then repeats the voice
        /// line under the same Dryad rule as selection.
        /// </summary>
        void ModelTouchTapHandler(object sender, TouchEventArgs touchEvent){
            _animationBridge.PlayAnimationAt(Game.MorphemeMessage.GiftOpening, 0);

            if (SelectedChampion != null){
                Root.GetBridge<SoundBridge>().StopVOSFX();
                if (!(SelectedChampion.Family == "Dryad" && !SelectedChampion.Awakened))
                {
                    Root.GetBridge<SoundBridge>().PlayVO("vo_" + SelectedChampion.Family.ToLower().Replace(" ", string.Empty) + "_rt_idle_break");
                }

            }
        }

        /// <summary>
        /// Only the horizontal drag component rotates the model in slot 0; vertical movement is
        /// ignored.
        /// </summary>
        void ModelTouchMoveHandler(Vector2 deltaPos){
            _animationBridge.RotatePositionAt(0, deltaPos.X);
        }

        //methods
        void RefreshData(){
            // The bridge returns a new list for the current filter; ItemCount is updated before
            // any selection so indices stay within range.
            _championList = _inventoryBridge.GetAllChampions(ChampionFilter);

			list_champions.ItemCount = _championList.Count;
            if (_championList.Count > 0)
            {
				tf_emptyList.Visible = false;

                // If index 0 is already selected, setting it to 0 again would not count as a
                // change, so the selection is cleared first to force the select handler to run for
                // the new list's first item.
                if (list_champions.SelectedIndex == 0)
                {
                    list_champions.SelectedIndex = ScrollableListView.INVALID_INDEX;
                }

				list_champions.Value = list_champions.SelectedIndex = 0;
            }
            else
            {
                // On an empty result the selection is not touched, so the detail panel and model
                // keep showing the previously selected champion.
                tf_emptyList.Visible = true;
            }

            // Counts obtained champions within the filtered list only. With 12 of 40 shown
            // champions obtained, the counter reads "12/40".
            int count = 0;
            foreach (var champion in _championList)
            {
                if (champion.Obtained > DateTime.MinValue)
                {
                    count++;
                }
            }
            tf_collectionCount.Text = count + "/" + _championList.Count;
		}

		void RefreshChampionData(){
			// Requires SelectedIndex to be a valid index into _championList; it is reached only
			// from the select handler after RefreshData has filled the list.
			SelectedChampion = _championList[list_champions.SelectedIndex];

			// The localized type is appended in brackets inside a font tag, so it renders at size
			// 50 beside the size-100 name.
			tf_championName.Text = LocalizationManager.FromStringID(SelectedChampion.NameStrId) + " <font size='50'>[" + LocalizationManager.FromStringID(SelectedChampion.TypeStrId) + "]</font>";

			mc_separator.Visible= false;
			mc_role.Visible = false;

            mc_element.Element = SelectedChampion.Element;
			list_tier.Type = SelectedChampion.StarType;
			list_tier.Tier = SelectedChampion.DisplayStar;

            // default(DateTime) equals DateTime.MinValue, so this matches the "> MinValue"
            // obtained test used elsewhere.
            if (SelectedChampion.Obtained != default(DateTime))
            {
                tf_obtained.Visible = true;
			    tf_obtained.Text = LocalizationManager.ParseStringID("menu.collection_book_obtained_at", TextUtilities.FormatDate(SelectedChampion.Obtained));
            }else
            {
				tf_obtained.Visible = false;
            }

            // Spawns the champion's model in slot 0, the same slot the tap and drag handlers
            // drive, and switches the room backdrop to the champion's universe background.
            _animationBridge.SpawnCharacterAt(SelectedChampion.HeroID, 0, Game.MorphemeMessage.GiftOpening);    
            _animationBridge.SetRoomBackground(SelectedChampion.UniverseBackgroundPath, SelectedChampion.UniverseOffset);

            // Without lore, the gap is closed: stats moves into the lore slot (890) and rating to
            // 760. With lore, the default 890/760/630 stack is restored. btn_location is never
            // moved.
            if(_inventoryBridge.HasLore(SelectedChampion)){
                btn_scroll.Visible = true;
                btn_stats.Y = btn_scroll.Y - 130;
                btn_rating.Y = btn_stats.Y - 130;
            }else {
                btn_scroll.Visible = false;
                btn_stats.Y = btn_scroll.Y;
                btn_rating.Y = btn_scroll.Y - 130;
            }
		}

        /// <summary>
        /// Only reads ChampionFilter, so it can run before or after RefreshData.
        /// </summary>
        void RefreshFiltersDisplay(){
			if (ChampionFilter.Star == -1)
            {
                list_tierFilter.Visible = false;
                btn_tierFilter.Textfield.Visible = true;
            }
            else
            {
                list_tierFilter.Visible = true;
                btn_tierFilter.Textfield.Visible = false;
                // Star is stored zero-based, so Star 4 shows five stars and Star 0 shows one.
                list_tierFilter.Tier = ChampionFilter.Star + 1;
            }

            if (ChampionFilter.Elements == null)
            {
                // AddIcon is called on every refresh, swapping the button's icon for the one
                // matching the current element.
                btn_elementFilter.AddIcon(uiThrobber.loader_all_on);
                btn_elementFilter.Textfield.StringID = "menu.common_element_all";
            }else
            {
                switch (ChampionFilter.Elements[0])
                {
                    case Game.Element.Fire:
                        btn_elementFilter.AddIcon(uiThrobber.loader_fire_on);
                        btn_elementFilter.Textfield.StringID = "menu.common_element_fire";
                        break;
                    case Game.Element.WATER:
                        btn_elementFilter.AddIcon(uiThrobber.loader_water_on);
                        btn_elementFilter.Textfield.StringID = "menu.common_element_water";
                        break;
                    case Game.Element.NATURE:
                        btn_elementFilter.AddIcon(uiThrobber.loader_nature_on);
                        btn_elementFilter.Textfield.StringID = "menu.common_element_nature";
                        break;
                    case Game.Element.LIGHT:
                        btn_elementFilter.AddIcon(uiThrobber.loader_light_on);
                        btn_elementFilter.Textfield.StringID = "menu.common_element_light";
                        break;
                    case Game.Element.DARK:
                        btn_elementFilter.AddIcon(uiThrobber.loader_dark_on);
                        btn_elementFilter.Textfield.StringID = "menu.common_element_dark";
                        break;
                    case Game.Element.NEUTRAL:
                        // Neutral has no icon, so an empty image name is passed and only the text
                        // changes.
                        btn_elementFilter.AddIcon(string.Empty);
                        btn_elementFilter.Textfield.StringID = "menu.common_element_neutral";
                        break;
                    default:
                        break;
                }
            }

            // Re-lays out the icon and text after either one changes, since the label length
            // differs per element.
            btn_elementFilter.UpdateAlign();

            // HasBeenObtained is checked first, so the "obtained" label wins whatever Awakened
            // holds; Awakened null otherwise means all.
            if (ChampionFilter.HasBeenObtained == true)
            {
                btn_ascentionFilter.LabelID = "menu.collection_book_filter_obtained";
            }else if (ChampionFilter.Awakened == null)
            {
                btn_ascentionFilter.LabelID = "menu.collection_book_filter_all_ascended";
            }else if (ChampionFilter.Awakened == true)
            {
                btn_ascentionFilter.LabelID = "menu.collection_book_filter_ascended";
            }else
            {
                btn_ascentionFilter.LabelID = "menu.collection_book_filter_unascended";
            }
        }
    }
}
