/*
 * Builds and lays out a shop card for a bundle offer: a background frame, a large icon, a
 * horizontally scrolling list of the bundle's contents, name, limitation and disclaimer texts, and
 * purchase, ad-watch and help buttons. CreateControl builds the children once and wires the list
 * and help-button events, which OnRemoved detaches again. Each RefreshDisplay call clears the
 * list's previous mask, lets the base view fill the shared fields, and then picks one of three
 * list layouts: ads gacha, no promo, or promo. ItemDataHandler feeds each list cell its bundle
 * entry from the same item data the refresh reads.
 */
using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Shop;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Menus.Shop;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.OnlinePlatform;
using UserInterface.Bridges.Gacha;

namespace UserInterface.Menus.Shop.Controls
{
    public class ShopBundleItemView : ShopItemView
    {
        private TextBase tf_adsGachaDisclaimer;
        /// <summary>
        /// Horizontal list whose cells are ShopBundleSubItemView instances; its bounds, mask and Y
        /// are rewritten on every RefreshDisplay.
        /// </summary>
        private ScrollableListBase list_items;

        /// <summary>
        /// Help button, shown only for the item whose ID is "ads_gacha"; it opens a localized web
        /// page.
        /// </summary>
        private SimpleButton btn_hint;
        /// <summary>
        /// Fixed bounds returned by UpdateLocalBounds, so layout does not depend on the measured
        /// size of the children.
        /// </summary>
        public Rectangle BoundsRect { get; set; }

        public ShopBundleItemView()
        {
        }

        protected override void CreateControl()
        {
            mc_background = new BitmapBase(UserInterface.Assets.menuShop.shop_frame_02);
            mc_background.MouseEnabled = false;
            mc_background.MouseChildren = false;
            mc_background.Name = "mc_background";
            AddChild(mc_background);

            mc_iconHolder = new Sprite();
            mc_iconHolder.Name = "mc_iconHolder";
            mc_iconHolder.X = 240;
            mc_iconHolder.Y = 480;
            AddChild(mc_iconHolder);

            mc_icon = new ShopItemIcon(541f, 541f);
            mc_icon.Name = "mc_icon";
            mc_icon.ScaleMode = ImageLoader.ScaleModes.CENTER_INSIDE;
            mc_iconHolder.AddChild(mc_icon);

            // Starting list size and mask; RefreshDisplay replaces both with values for the item's
            // type and promo state.
            var bundleListBound = new Rectangle(0, 0, 338 * 1, 490);
            var maskRect = new Rectangle(0, 24f, 538f, 505 - 0);
            list_items = new ScrollableListBase(ListStrategies.HorizontalList, typeof(ShopBundleSubItemView), bundleListBound, null, 1f, 1, -20, 0, false);
            list_items.Name = "list_items";
            list_items.X = 527;
            list_items.Y = 375;
            // Routes cell creation through a handler that also sets each cell's background by
            // index.
            list_items.CreateItemFunction = ShopBundleSubItemCreationHandler;
            list_items.AddMask(maskRect);
            AddChild(list_items);

            tf_adsGachaDisclaimer = new TextBase();
            tf_adsGachaDisclaimer.Name = "tf_adsGachaDisclaimer";
            tf_adsGachaDisclaimer.X = 547f;
            tf_adsGachaDisclaimer.Y = 165f;
            tf_adsGachaDisclaimer.Width = 350;
            tf_adsGachaDisclaimer.Height = 205;
            tf_adsGachaDisclaimer.FontName = "Roboto";
            tf_adsGachaDisclaimer.FontSize = 35;
            tf_adsGachaDisclaimer.TextColor = 0xEAECF6;
            tf_adsGachaDisclaimer.Multiline = true;
            tf_adsGachaDisclaimer.StringID = "menu.shop_ads_gacha_disclaimer";
            tf_adsGachaDisclaimer.Visible = false;
            AddChild(tf_adsGachaDisclaimer);

            btn_purchase = new ShopPurchaseButton(UserInterface.Assets.commonButton.btn_large_orange);
            btn_purchase.Name = "btn_purchase";
            btn_purchase.X = 10f;
            btn_purchase.Y = 738;
            AddChild(btn_purchase);

            btn_incentivize = new IncentivizeButton();
            btn_incentivize.Name = "btn_incentivize";
            btn_incentivize.X = 10f;
            btn_incentivize.Y = 738;
            btn_incentivize.LabelID = "menu.common_incentivize_watch_ad";
            btn_incentivize.Visible = false;
            AddChild(btn_incentivize);

            tf_amount = new TextBase();
            tf_amount.Name = "tf_amount";
            tf_amount.X = 50f;
            tf_amount.Y = 665;
            tf_amount.Width = 460f;
            tf_amount.FontName = "BebasNeue";
            tf_amount.FontSize = 80;
            tf_amount.TextColor = 0xEAECF6;
            tf_amount.UseDefaultShadow = false;
            AddChild(tf_amount);

            tf_name = new TextBase();
            tf_name.Name = "tf_name";
            tf_name.X = 45f;
            tf_name.Y = 90;
            // Width leaves 45 units of margin on each side of the background, matching the X of
            // 45.
            tf_name.Width = mc_background.Width - 90;
            tf_name.FontName = "BebasNeue";
            tf_name.FontSize = 80;
            tf_name.TextColor = 0xA1BFFE;
            tf_name.UseDefaultShadow = false;
            AddChild(tf_name);

            tf_limitation = new TextBase();
            tf_limitation.Name = "tf_limitation";
            tf_limitation.X = 45f;
            tf_limitation.Y = 700f;
            tf_limitation.Width = mc_background.Width * 0.5f;
            tf_limitation.FontName = "Roboto";
            tf_limitation.FontSize = 30;
            tf_limitation.TextColor = 0xEAECF6;
            tf_limitation.Text = ""; // display nothing by default
            tf_limitation.UseDefaultShadow = false;
            AddChild(tf_limitation);

            btn_hint = new SimpleButton(UserInterface.Assets.commonButton.button_help, true);
            btn_hint.Name = "btn_hint";
            btn_hint.X = 845;
            btn_hint.Y = 80;
            btn_hint.Visible = false;
            AddChild(btn_hint);

            BoundsRect = new Rectangle(0, 0, 930, 948);

            // Handlers subscribed below are removed here when the view leaves the stage.
            RemovedFromStage += OnRemoved;

            list_items.ItemData += ItemDataHandler;
            btn_hint.TouchEnd += HelpTouchEndHandler;
        }

        private void OnRemoved(object sender, System.EventArgs e)
        {
            list_items.ItemData -= ItemDataHandler;
            btn_hint.TouchEnd -= HelpTouchEndHandler;
        }

        /// <summary>
        /// Runs the base promo setup first, then resizes and re-aligns the promo label and moves
        /// the timer for this wider card.
        /// </summary>
        protected override void CreatePromoAssets()
        {
            base.CreatePromoAssets();
            mc_promo.GetChildByName("promoBg").ScaleX = 1f;
            tf_promo.Align = TextFormatAlign.Center;
            tf_promo.Width = 400;
            tf_timer.X = 500;
        }

        /// <summary>
        /// Uses the list's default creation, then passes the index to SetBackground so the cell's
        /// background can vary by position.
        /// </summary>
        private DisplayObject ShopBundleSubItemCreationHandler(int itemIndex, object[] args)
        {
            var shopItemView = list_items.DefaultCreateItemFunction(itemIndex, args) as ShopBundleSubItemView;

            shopItemView.SetBackground(itemIndex);
            return shopItemView;
        }

        /// <summary>
        /// Reports BoundsRect rather than computing bounds, so the card always occupies 930 by 948
        /// regardless of child extents.
        /// </summary>
        public override Rectangle UpdateLocalBounds()
        {
            return BoundsRect;
        }

        public override void RefreshDisplay(RootManager root)
        {
            // Each refresh adds a new mask below, so any earlier mask is detached from the holder
            // and removed first to keep masks from stacking.
            if (null != list_items.ListMask)
            {
                list_items.GetChildByName("holder").Mask = null;
                list_items.RemoveChild(list_items.GetChildByName("mask"));
            }

            int itemCount = _itemVO.BundleItems.Count;

            btn_hint.Visible = ItemVO.ID == "ads_gacha"; // new gacha ui is used

            // Runs after the help button's visibility is set but before the fields below, which
            // override values the base refresh may assign.
            base.RefreshDisplay(root);

            tf_reset.X = 520;
            tf_amount.Visible = false;

            // With three or fewer entries the list cannot scroll.
            list_items.IsLocked = itemCount <= 3;
            list_items.ItemCount = itemCount;

            if (ItemVO.LimitationDays > 0)
            {
                // The string ID is built from the limitation period's lowercased name; a period
                // printing as Weekly gives "menu.shop_weekly_x", filled with the purchase count
                // and day count.
                tf_limitation.Text = LocalizationManager.ParseStringID(
                    "menu.shop_" + ItemVO.LimitationTime.ToString().ToLower() + "_x",
                    new Dictionary<string, object>() {
                        { "numpurchase", ItemVO.LimitationCount },
                        { "numdays", ItemVO.LimitationDays } });
            }

            // Red dot shows only for the summoner pack when a root is available, the player can
            // afford the cost (truncated to int), and the stored exposed flag is not yet set.
            btn_purchase.ShowRedDot = _itemVO.ID == "special_summoner_pack" && root != null &&
                                      root.GetBridge<PlayerProfileBridge>().HasEnoughCurrency(_itemVO.Currency, (int)_itemVO.Cost) &&
                                      !LocalStorageManager.GetData<bool>(LocalStorageManager.KEY_SUMMONER_PACK_EXPOSED);

            // Ads gacha cards show the disclaimer above the list, so the list starts lower at 375
            // with height 490; the early return skips the promo layouts.
            if (_itemVO.Type == ShopItemViewTypes.AdsGacha)
            {
                tf_adsGachaDisclaimer.Visible = true;

                list_items.ListBounds = new Rectangle(0, 0, 338 * 1, 490);
                list_items.AddMask(new Rectangle(0, 0, 538f, 505));
                list_items.Y = 375;
                return;
            }

            // In all three layouts the list ends at the same bottom edge, 865: 375 + 490, 156 +
            // 709, and 272 + 593. Without a promo the list starts highest.
            if (!mc_promo.Visible)
            {
                tf_adsGachaDisclaimer.Visible = false;
                list_items.ListBounds = new Rectangle(0, 0, 338 * 1, 709);
                list_items.AddMask(new Rectangle(0, 14f, 538f, 710));
                list_items.Y = 156;
            }
            else
            {
                // With a promo banner visible the list starts at 272, leaving room for the banner.
                tf_adsGachaDisclaimer.Visible = false;
                list_items.ListBounds = new Rectangle(0, 0, 338 * 1, 593);
                list_items.AddMask(new Rectangle(0, 14f, 538f, 594));
                list_items.Y = 272;
            }
        }

        private void ItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            // Binds the cell to the bundle entry at the same index.
            var shopSubItem = e.DisplayItem as ShopBundleSubItemView;
            shopSubItem.BundleItemVO = _itemVO.BundleItems[e.ItemIndex];
            // The first-item flag is never set for ads gacha bundles.
            shopSubItem.IsFirstItem = (e.ItemIndex == 0) && !(_itemVO.Type == ShopItemViewTypes.AdsGacha);
            // The last-item flag is set on the cell whose index equals ItemCount minus one.
            shopSubItem.IsLastItem = e.ItemIndex == list_items.ItemCount - 1;
        }

        /// <summary>
        /// Fills the language placeholder in the help page address with the web language code for
        /// the current language, then opens it; if no browser is available, nothing happens.
        /// </summary>
        private void HelpTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Ixtarex.Engine.GameApplication.Instance.World.Browser
                ?.OpenUrl("https://www.games.example/{LanguageCode}/game/gacha/".Replace(
                    "{LanguageCode}", LocalizationManager.GetWebLanguageCode(LocalizationManager.CurrentLanguage.LanguageCode)), true);
        }
    }
}
