/*
 * Renders one starter-pack offer in the shop and runs its purchase flow. Setting ItemVO calls
 * RefreshData, which moves any daily-gem entry out of the bundle into its own panel, sizes the
 * sub-item list and fills the price, timer and pack art; the list then calls SubItemCreateHandler
 * once per remaining bundle entry. A purchase tap starts a shop purchase whose callback either
 * waits for inbox delivery or refreshes the CRM config and shows an error alert. Delivery is
 * confirmed by whichever comes first, the inbox event or a fallback tween, and
 * isWaitingForInboxDelivery makes sure only the first one acts. IFastAccess exposes the fields by
 * numeric token, and aoe resolves those tokens.
 */
using System;
using System.Collections.Generic;
using UserInterface.Bridges;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.Shop.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Controls.Throbber;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.GenericAlert;
using UserInterface.Menus.Inbox;
using UserInterface.Managers;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Controls;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Shop.Controls
{
    public class ShopStarterPackItem : Ixtarex.Engine.UI.Flash.Display.Sprite, Ixtarex.Aspects.IFastAccess
    {
        
        
        /// <summary>
        /// Backing field for ItemVO. RefreshData removes the daily-gem entry from this object's
        /// BundleItems list, so the VO is changed in place, not only read.
        /// </summary>
        private UserInterface.Bridges.Shop.VO.ShopItemVO _itemVO;
        /// <summary>
        /// Position of this pack among the offers. Index 0 and index 1 get different text colors,
        /// and index 1 also gets the pack02 art.
        /// </summary>
        private int _itemIndex;
        private UserInterface.Menus.Shop.Controls.ShopStarterPackPurchaseButton btn_purchase;
        private UserInterface.Components.TextBase tf_name;
        private UserInterface.Components.TextBase tf_time;
        private UserInterface.Components.BitmapBase mc_promotionFrame;
        private UserInterface.Components.ScrollableListBase list_subItems;
        /// <summary>
        /// Daily-gem panel, created on demand by CreateDailyGemItem and replaced each time that
        /// method runs.
        /// </summary>
        private Ixtarex.Engine.UI.Flash.Display.Sprite mc_dailyGem;
        private UserInterface.Components.ImageLoaderBase mc_icon;
        private UserInterface.Components.BitmapBase mc_background;
        /// <summary>
        /// Set once the purchase succeeds and cleared by whichever delivery handler runs first. The
        /// inbox event and the timeout tween both check it, so the second to fire does nothing.
        /// </summary>
        private bool isWaitingForInboxDelivery;
        
        /// <summary>
        /// Token table built lazily by aoe, keyed by assembly-qualified type name plus member name,
        /// holding tokens 1 to 13.
        /// </summary>
        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// The setter refreshes the whole view, so ItemIndex should be assigned first. RefreshData
        /// reads _itemIndex to choose the pack02 styling, and a later index change does not restyle
        /// the item.
        /// </summary>
        public ShopItemVO ItemVO { 
            get {
                return _itemVO;
            }
            set {
                _itemVO = value;
                RefreshData();
            }
        }
        
        public int ItemIndex { 
            get {
                return _itemIndex;
            }
            set {
                _itemIndex = value;
            }
        }
        
        /// <summary>
        /// Builds a fixed layout in pack01 art, with the sub-item list, timer, purchase button and
        /// localized title. Data is only applied later, when ItemVO is set.
        /// </summary>
        public ShopStarterPackItem()
        {
            this.mc_background = new UserInterface.Components.BitmapBase(UserInterface.Assets.menuStarterPack.pack01_bg);
            this.mc_background.Name = "mc_background";
            this.AddChild(this.mc_background);
            this.mc_icon = new UserInterface.Components.ImageLoaderBase();
            this.mc_icon.Name = "mc_icon";
            this.mc_icon.X = 440f;
            this.mc_icon.Y = 25f;
            this.mc_icon.BasePath = "";
            this.AddChild(this.mc_icon);
            UserInterface.Components.BitmapBase mc_separator = new UserInterface.Components.BitmapBase(UserInterface.Assets.menuStarterPack.pack01_separator);
            mc_separator.Name = "mc_separator";
            mc_separator.X = 80f;
            mc_separator.Y = 128f;
            this.AddChild(mc_separator);
            this.mc_promotionFrame = new UserInterface.Components.BitmapBase(UserInterface.Assets.menuStarterPack.pack01_gemFrame);
            this.mc_promotionFrame.Name = "mc_promotionFrame";
            this.mc_promotionFrame.Y = 470f;
            this.AddChild(this.mc_promotionFrame);
            // Vertical list of bundle entries. Rows come from SubItemCreateHandler, and the row
            // count is set in RefreshData.
            this.list_subItems = new UserInterface.Components.ScrollableListBase(Ixtarex.Engine.UI.Controls.ListStrategies.Vertical, typeof(Ixtarex.Engine.UI.Flash.Display.Sprite), new Ixtarex.Engine.UI.Flash.Geom.Rectangle(- 150f, - 50f, 650f, 520f), new Ixtarex.Engine.UI.Flash.Geom.Rectangle(0f, 0f, 500f, 340f), 1f, 1, - 5f, 0f, false, 0.1f, 0.1f, 0.75f, 20f);
            this.list_subItems.Name = "list_subItems";
            this.list_subItems.X = 110f;
            this.list_subItems.Y = 180f;
            // The mask is 360 high, shorter than the 520-high bounds passed above, so rows beyond
            // that height are clipped until scrolled into view.
            this.list_subItems.AddMask(new Ixtarex.Engine.UI.Flash.Geom.Rectangle(- 150f, - 50f, 650f, 360f));
            this.list_subItems.CreateItemFunction = new Ixtarex.Engine.UI.Controls.ScrollableListView.CreateItemDelegate(this.SubItemCreateHandler);
            this.AddChild(this.list_subItems);
            this.tf_time = new UserInterface.Components.TextBase();
            this.tf_time.Name = "tf_time";
            this.tf_time.X = 690f;
            this.tf_time.Y = 675f;
            this.tf_time.Width = 235f;
            this.tf_time.Height = 100f;
            this.tf_time.FontName = "Roboto";
            this.tf_time.FontSize = 35;
            this.tf_time.TextColor = 0xEAECF6;
            this.AddChild(this.tf_time);
            this.btn_purchase = new UserInterface.Menus.Shop.Controls.ShopStarterPackPurchaseButton();
            this.btn_purchase.Name = "btn_purchase";
            this.btn_purchase.X = 196f;
            this.btn_purchase.Y = 656f;
            this.AddChild(this.btn_purchase);
            this.tf_name = new UserInterface.Components.TextBase();
            this.tf_name.Name = "tf_name";
            this.tf_name.X = 78f;
            this.tf_name.Y = 84f;
            this.tf_name.Width = 600f;
            this.tf_name.FontName = "BebasNeue";
            this.tf_name.FontSize = 60;
            this.tf_name.TextColor = 0xEAECF6;
            // Arabic gets an empty filter array, so the title has no shadow there. Every other
            // language uses the large purple shadow. RefreshData changes this again for pack index
            // 1.
            this.tf_name.Filters = (UserInterface.Managers.LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode) ? new Ixtarex.Engine.UI.Flash.Filters.Filter[0] : UserInterface.Config.TextColors.DeepPurpleShadowLarge;
            this.tf_name.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left;
            this.tf_name.Text = UserInterface.Managers.LocalizationManager.FromStringID("menu.main_popup_starter_packs_special_offer");
            this.AddChild(this.tf_name);
            // Both subscriptions are removed in OnRemovedFromStageHandler and nothing here adds
            // them back, so after the item leaves the stage the button no longer starts purchases.
            this.btn_purchase.TouchEnd += new Ixtarex.Engine.UI.Flash.Display.TouchEventHandler(this.PurchaseButtonTouchEnd);
            this.RemovedFromStage += new System.EventHandler(this.OnRemovedFromStageHandler);
        }
        
        /// <summary>
        /// Unhooks itself and the purchase button's handler the first time the item leaves the
        /// stage.
        /// </summary>
        private void OnRemovedFromStageHandler(object sender, System.EventArgs e)
        {
            this.RemovedFromStage -= new System.EventHandler(this.OnRemovedFromStageHandler);
            this.btn_purchase.TouchEnd -= new Ixtarex.Engine.UI.Flash.Display.TouchEventHandler(this.PurchaseButtonTouchEnd);
        }
        
        /// <summary>
        /// Row factory for list_subItems, called with indexes from 0 to ItemCount − 1. It reads
        /// BundleItems[itemIndex], so it depends on ItemCount having been set from
        /// BundleItems.Count after the daily-gem entry was removed. Each row holds an icon holder
        /// with a default image loader and a name field. The name field is filled from the entry's
        /// LocID and either AmountLocID or Amount.
        /// </summary>
        private Ixtarex.Engine.UI.Flash.Display.DisplayObject SubItemCreateHandler(int itemIndex, object[] args)
        {
            Ixtarex.Engine.UI.Flash.Display.Sprite theItem = new ShopStarterPackBundleItem();
            theItem.Name = ("item_" + itemIndex);
            theItem.MouseChildren = false;
            theItem.MouseEnabled = false;
            UserInterface.Bridges.Shop.VO.ShopBundleItemVO subItem = this.ItemVO.BundleItems[itemIndex];
            Ixtarex.Engine.UI.Flash.Display.Sprite iconHolder = new Ixtarex.Engine.UI.Flash.Display.Sprite();
            iconHolder.Name = "mc_iconHolder";
            theItem.AddChild(iconHolder);
            UserInterface.Components.ImageLoaderBase subIcon = new UserInterface.Components.ImageLoaderBase(110f, 110f);
            subIcon.Name = "mc_icon";
            subIcon.X = -55f;
            subIcon.Y = -55f;
            iconHolder.AddChild(subIcon);
            UserInterface.Components.TextBase nameTxtFld = new UserInterface.Components.TextBase();
            nameTxtFld.Name = "tf_name";
            nameTxtFld.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left;
            nameTxtFld.FontName = "Roboto-Bold";
            nameTxtFld.FontSize = 30;
            nameTxtFld.IsUpperCase = false;
            nameTxtFld.Width = 320f;
            // The first row always uses the same name color. Later rows take a second color that
            // depends on which pack this is: one for pack index 0 and another for any other index.
            if ((this._itemIndex == 0))
            {
                nameTxtFld.TextColor = ((uint)(itemIndex == 0 ? 16760398 : 8424702));
            }
            else
            {
                nameTxtFld.TextColor = ((uint)(itemIndex == 0 ? 16760398 : 13005375));
            }
            nameTxtFld.X = 70f;
            nameTxtFld.Y = -5f;
            // Right-to-left layout: the text field is narrowed and moved left, and the default
            // icon is moved to the right of the text.
            if ((UserInterface.Managers.LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode))
            {
                nameTxtFld.Width = 250f;
                nameTxtFld.X = -20f;
                subIcon.X = 250f;
            }
            theItem.AddChild(nameTxtFld);
            // Champion and Gear rows clear the holder and show a scaled portrait instead of the
            // image loader. Essence rows shrink the loader to 70×70. Energy rows set no image
            // path, so their loader stays empty. Any other type loads the entry's Icon.
            switch (subItem.Type)
            {
                case UserInterface.Bridges.Shop.ShopItemViewTypes.Champion:
                    iconHolder.RemoveAllChildren();
                    UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem champPortrait = new UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem();
                    champPortrait.Name = "mc_portrait";
                    champPortrait.MouseEnabled = false;
                    champPortrait.MouseChildren = false;
                    champPortrait.ChampionVO = (subItem.AdditionalVO as UserInterface.Bridges.PlayerProfile.VO.ChampionVO);
                    champPortrait.ScaleX = 0.3f;
                    champPortrait.ScaleY = 0.3f;
                    champPortrait.X = 9f;
                    champPortrait.Y = 7f;
                    iconHolder.AddChild(champPortrait);
                    // Overwrites the bundle entry's LocID with the champion's name string ID, so
                    // the label set below shows the champion's name. This writes into the shared
                    // VO.
                    subItem.LocID = champPortrait.ChampionVO.NameStrId;
                    break;
                case UserInterface.Bridges.Shop.ShopItemViewTypes.Gear:
                    iconHolder.RemoveAllChildren();
                    UserInterface.Menus.Shop.Controls.ShopGearItem gearPortrait = new UserInterface.Menus.Shop.Controls.ShopGearItem();
                    gearPortrait.Name = "mc_gear";
                    gearPortrait.GearVO = (subItem.AdditionalVO as UserInterface.Bridges.PlayerProfile.VO.GearVO);
                    gearPortrait.ScaleX = 0.35f;
                    gearPortrait.ScaleY = 0.35f;
                    gearPortrait.X = -27f;
                    gearPortrait.Y = -26f;
                    iconHolder.AddChild(gearPortrait);
                    break;
                case UserInterface.Bridges.Shop.ShopItemViewTypes.Essence:
                    subIcon.Bounds = new Ixtarex.Engine.UI.Flash.Geom.Rectangle(0f, 0f, 70f, 70f);
                    subIcon.X = -40f;
                    subIcon.Y = -35f;
                    subIcon.ImagePath = subItem.Icon;
                    break;
                case UserInterface.Bridges.Shop.ShopItemViewTypes.Energy:
                    break;
                default:
                    subIcon.ImagePath = subItem.Icon;
                    break;
            }
            // With an amount string ID, the row shows two localized lines (name, then amount) with
            // leading tightened to −4. Otherwise, if LocID is set, it shows the name followed by "
            // +" and the formatted Amount. With both null the row has no text.
            if ((subItem.AmountLocID != null))
            {
                Ixtarex.Engine.UI.Flash.Text.TextFormat nameTxtFormat = nameTxtFld.TextFormat;
                nameTxtFormat.Leading = -4;
                nameTxtFld.TextFormat = nameTxtFormat;
                nameTxtFld.Text = (UserInterface.Managers.LocalizationManager.FromStringID(subItem.LocID) + ("\n" + UserInterface.Managers.LocalizationManager.FromStringID(subItem.AmountLocID)));
            }
            else
            {
                if ((subItem.LocID != null))
                {
                    nameTxtFld.StringID = subItem.LocID;
                    nameTxtFld.Text = (nameTxtFld.Text + (" +" + UserInterface.Utilities.TextUtilities.FormatNumber(subItem.Amount, 3, 2, 1)));
                }
            }
            return theItem;
        }
        
        /// <summary>
        /// Starts the purchase. A throbber transaction keyed "StarterPackPurchase" is opened on the
        /// button, and the last argument is true only when the item's Currency is exactly
        /// "RealMoney". The subscription to the inbox-delivery event is added after the request has
        /// been sent.
        /// </summary>
        private void PurchaseButtonTouchEnd(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            UserInterface.Managers.RootManager rootManager = (UserInterface.Managers.RootManager)(this.Stage.GetChildByName(UserInterface.Config.Global.RootName));
            rootManager.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionBegin("StarterPackPurchase", this.btn_purchase, true);
            rootManager.GetBridge<UserInterface.Bridges.Shop.ShopBridge>().PurchaseItem(this.ItemVO, this.ItemPurchasedCallback, (this.ItemVO.Currency == "RealMoney"));
            rootManager.GetBridge<UserInterface.Bridges.PlayerProfile.PlayerProfileBridge>().ItemPurchasedInInbox += this.ProfileItemPurchasedInInboxHandler;
        }
        
        /// <summary>
        /// Runs after the CRM config refresh that ItemPurchasedCallback starts for failed
        /// purchases. A timeout shows the timeout alert. OK refreshes the shop bridge and this
        /// view, then shows an alert if ErrorMessage is set. Any other status shows the generic
        /// unknown alert. Every path ends with the "StarterPackCRMRefresh" throbber transaction.
        /// </summary>
        private void OnCrmConfigRefreshed(Game.UserInterfaceRequestResponse response)
        {
            UserInterface.Managers.RootManager rootManager = (UserInterface.Managers.RootManager)(this.Stage.GetChildByName(UserInterface.Config.Global.RootName));
            if ((response.Status == Game.UserInterfaceRequestResponse.RequestStatus.Timeout))
            {
                rootManager.TimeoutAlert(true, null, null);
            }
            else
            {
                if ((response.Status == Game.UserInterfaceRequestResponse.RequestStatus.OK))
                {
                    rootManager.GetBridge<UserInterface.Bridges.Shop.ShopBridge>().Refresh();
                    this.RefreshData();
                    if ((response.ErrorMessage != null))
                    {
                        // ErrorMessage must be the exact name of a BuyResult member, because
                        // Enum.Parse throws on any other text.
                        Game.ShopItem.BuyResult result = ((Game.ShopItem.BuyResult)(System.Enum.Parse(typeof(Game.ShopItem.BuyResult), response.ErrorMessage)));
                        switch (result)
                        {
                            // Inventory, crafting, item-count and cancel results all share the
                            // "canceled / limit" alert. No connection and full energy each have
                            // their own alert texts.
                            case Game.ShopItem.BuyResult.NOT_ENOUGH_INVENTORY:
                            case Game.ShopItem.BuyResult.NOT_ENOUGH_ITEM_FOR_CRAFTING:
                            case Game.ShopItem.BuyResult.INVENTORY_IS_FULL:
                            case Game.ShopItem.BuyResult.TOO_MANY_ITEM:
                            case Game.ShopItem.BuyResult.Canceled:
                                rootManager.GetControl<UserInterface.Controls.GenericAlert.GenericAlert>().Alert("menu.error_transaction_canceled_body", "menu.error_transaction_failed_limit_title", "menu.common_btn_ok", "menu.common_btn_cancel", null);
                                break;
                            case Game.ShopItem.BuyResult.NO_CONNECTION:
                                rootManager.GetControl<UserInterface.Controls.GenericAlert.GenericAlert>().Alert("menu.error_transaction_offline_body", "menu.error_transaction_offline_title", "menu.common_btn_ok", "menu.common_btn_cancel", null);
                                break;
                            case Game.ShopItem.BuyResult.ENERGY_FULL:
                                rootManager.GetControl<UserInterface.Controls.GenericAlert.GenericAlert>().Alert("menu.error_shop_energy_full_body", "menu.error_shop_energy_full_title", "menu.common_btn_ok", "menu.common_btn_cancel", null);
                                break;
                            default:
                                rootManager.GetControl<UserInterface.Controls.GenericAlert.GenericAlert>().Alert("menu.error_transaction_unknown_title", "menu.error_transaction_unknown_title", "menu.common_btn_ok", "menu.common_btn_cancel", null);
                                break;
                        }
                    }
                }
                else
                {
                    rootManager.UnknownAlert(false);
                }
            }
            rootManager.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionEnd("StarterPackCRMRefresh");
        }
        
        /// <summary>
        /// Purchase result handler. If the item is off stage, detached or given a null response, it
        /// returns before touching the throbber or the inbox subscription.
        /// </summary>
        private void ItemPurchasedCallback(Game.BuyItemUserInterfaceRequestResponse obj)
        {
            if (((this.Stage == null) 
                        || ((this.Parent == null) || (obj == null))))
            {
                return;
            }
            UserInterface.Managers.RootManager rootManager = ((UserInterface.Managers.RootManager)(this.Stage.GetChildByName(UserInterface.Config.Global.RootName)));
            // On success, the purchase transaction is swapped for a "StarterPackInboxDelivery" one
            // and the method returns early, keeping the inbox subscription so delivery can be
            // detected.
            if ((obj.Status == Game.UserInterfaceRequestResponse.RequestStatus.OK))
            {
                rootManager.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionEnd("StarterPackPurchase");
                rootManager.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionBegin("StarterPackInboxDelivery", null, true);
                this.isWaitingForInboxDelivery = true;
                // Fallback in case the inbox event never comes. When this tween completes it runs
                // OnStarterPackPurchasedHanlder. Using this item as the cancellation token lets
                // the inbox handler kill it.
                UserInterface.Utilities.TweenMax.To(this, 10000, new { OnComplete = (UserInterface.Utilities.TweenDelegate)this.OnStarterPackPurchasedHanlder, CancellationToken = this }, Int32.MinValue, null);
                return;
            }
            else
            {
                if ((obj.Status == Game.UserInterfaceRequestResponse.RequestStatus.Timeout))
                {
                    rootManager.GetControl<UserInterface.Controls.GenericAlert.GenericAlert>().Alert("menu.error_transaction_timeout_body", "menu.error_transaction_offline_title", "menu.common_btn_ok", "menu.common_btn_cancel", null);
                }
                else
                {
                    // Any status other than OK or Timeout opens a CRM-refresh transaction and
                    // passes the result's text to RefreshCrmConfig. OnCrmConfigRefreshed closes
                    // that transaction.
                    rootManager.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionBegin("StarterPackCRMRefresh", null, true);
                    rootManager.GetBridge<UserInterface.Bridges.PlayerProfile.PlayerProfileBridge>().Profile.RefreshCrmConfig(new System.Action<Game.UserInterfaceRequestResponse>(this.OnCrmConfigRefreshed), obj.Result.ToString());
                }
            }
            // Reached only on failure. It closes the purchase transaction and drops the inbox
            // subscription, because no delivery is expected.
            rootManager.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionEnd("StarterPackPurchase");
            rootManager.GetBridge<UserInterface.Bridges.PlayerProfile.PlayerProfileBridge>().ItemPurchasedInInbox -= this.ProfileItemPurchasedInInboxHandler;
        }
        
        /// <summary>
        /// Tween-completion path for delivery. If the inbox handler already ran, the flag is false
        /// and nothing happens. Otherwise it shows the "go to inbox" alert, resets the new-items
        /// flag, refreshes shop data and closes the delivery transaction. Unlike the event path, it
        /// does not unsubscribe from ItemPurchasedInInbox.
        /// </summary>
        private void OnStarterPackPurchasedHanlder(UserInterface.Utilities.ITween tween, object param)
        {
            if (this.isWaitingForInboxDelivery)
            {
                UserInterface.Managers.RootManager rootManager = ((UserInterface.Managers.RootManager)(this.Stage.GetChildByName(UserInterface.Config.Global.RootName)));
                rootManager.GetControl<UserInterface.Controls.GenericAlert.GenericAlert>().Alert("menu.shop_purchase_body", "menu.shop_purchase_title", "menu.main_btn_inbox", "menu.common_btn_cancel", new UserInterface.Controls.GenericAlert.PopUpAnswerHandler(this.LinkPopUpConfirmationHandler), true, false, null, null, true, true);
                rootManager.GetBridge<UserInterface.Bridges.PlayerProfile.PlayerProfileBridge>().Profile.SetHasNewItemsAfterRestartingApp(false, false, null);
                this.isWaitingForInboxDelivery = false;
                rootManager.GetBridge<UserInterface.Bridges.Shop.ShopBridge>().Refresh();
                this.RefreshData();
                rootManager.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionEnd("StarterPackInboxDelivery");
            }
        }
        
        /// <summary>
        /// Event path for delivery. It does the same work as the tween handler, and it also
        /// unsubscribes itself and kills the pending fallback tween, so the delivery alert appears
        /// only once.
        /// </summary>
        private void ProfileItemPurchasedInInboxHandler(object sender, System.EventArgs args)
        {
            if (this.isWaitingForInboxDelivery)
            {
                UserInterface.Managers.RootManager rootManager = ((UserInterface.Managers.RootManager)(this.Stage.GetChildByName(UserInterface.Config.Global.RootName)));
                rootManager.GetControl<UserInterface.Controls.GenericAlert.GenericAlert>().Alert("menu.shop_purchase_body", "menu.shop_purchase_title", "menu.main_btn_inbox", "menu.common_btn_cancel", new UserInterface.Controls.GenericAlert.PopUpAnswerHandler(this.LinkPopUpConfirmationHandler), true, false, null, null, true, true);
                rootManager.GetBridge<UserInterface.Bridges.PlayerProfile.PlayerProfileBridge>().ItemPurchasedInInbox -= this.ProfileItemPurchasedInInboxHandler;
                rootManager.GetBridge<UserInterface.Bridges.PlayerProfile.PlayerProfileBridge>().Profile.SetHasNewItemsAfterRestartingApp(false, false, null);
                this.isWaitingForInboxDelivery = false;
                rootManager.GetBridge<UserInterface.Bridges.Shop.ShopBridge>().Refresh();
                this.RefreshData();
                UserInterface.Utilities.TweenMax.KillAllByCancelationToken(this);
                rootManager.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionEnd("StarterPackInboxDelivery");
            }
        }
        
        /// <summary>
        /// Answer to the purchase-complete alert. It always marks StarterPackPurchased on the shop
        /// bridge first. Action 0 clears the menu stack down to the root class and pushes the Inbox
        /// menu. Any other answer pops one menu.
        /// </summary>
        private void LinkPopUpConfirmationHandler(object sender, UserInterface.Controls.GenericAlert.PopUpAnswer args)
        {
            if (((this.Stage == null) 
                        || (this.Parent == null)))
            {
                return;
            }
            UserInterface.Managers.RootManager rootManager = ((UserInterface.Managers.RootManager)(this.Stage.GetChildByName(UserInterface.Config.Global.RootName)));
            if ((rootManager == null))
            {
                return;
            }
            rootManager.GetBridge<UserInterface.Bridges.Shop.ShopBridge>().StarterPackPurchased = true;
            if ((args.Action == 0))
            {
                rootManager.MenuStack.PopAllAbove(rootManager.RootClass);
                rootManager.MenuStack.Push(typeof(UserInterface.Menus.Inbox.Inbox), null);
            }
            else
            {
                rootManager.MenuStack.Pop();
            }
        }
        
        /// <summary>
        /// Builds or replaces the daily-gem panel. A null entry still adds an empty sprite.
        /// Otherwise the panel shows the gem icon twice (130×130 and 260×260 loaders), a per-day
        /// description and a total.
        /// </summary>
        private void CreateDailyGemItem(UserInterface.Bridges.Shop.VO.ShopBundleItemVO bundleItemVO)
        {
            if ((this.mc_dailyGem != null))
            {
                this.RemoveChild(this.mc_dailyGem);
            }
            this.mc_dailyGem = new Ixtarex.Engine.UI.Flash.Display.Sprite();
            this.mc_dailyGem.Name = "item_dailyGem";
            this.mc_dailyGem.MouseChildren = false;
            this.mc_dailyGem.MouseEnabled = false;
            if ((bundleItemVO != null))
            {
                this.mc_dailyGem.X = 130f;
                this.mc_dailyGem.Y = 580f;
                UserInterface.Components.ImageLoaderBase gemIcon = new UserInterface.Components.ImageLoaderBase(130f, 130f);
                gemIcon.Name = "mc_icon1";
                gemIcon.X = -65f;
                gemIcon.Y = -65f;
                this.mc_dailyGem.AddChild(gemIcon);
                gemIcon.ImagePath = bundleItemVO.Icon;
                gemIcon = new UserInterface.Components.ImageLoaderBase(260f, 260f);
                gemIcon.Name = "mc_icon2";
                gemIcon.X = 415f;
                gemIcon.Y = -135f;
                this.mc_dailyGem.AddChild(gemIcon);
                gemIcon.ImagePath = bundleItemVO.Icon;
                UserInterface.Components.TextBase descTxtFld = new UserInterface.Components.TextBase();
                descTxtFld.Name = "tf_desc";
                descTxtFld.X = 58f;
                descTxtFld.Y = -55f;
                descTxtFld.Width = 415f;
                descTxtFld.Height = 100f;
                descTxtFld.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left;
                descTxtFld.FontName = "Roboto-Bold";
                descTxtFld.FontSize = 35;
                descTxtFld.IsUpperCase = false;
                descTxtFld.Multiline = true;
                if ((this._itemIndex == 0))
                {
                    descTxtFld.TextColor = 0xCA71FE;
                }
                else
                {
                    descTxtFld.TextColor = 0xE2BA5A;
                }
                this.mc_dailyGem.AddChild(descTxtFld);
                Dictionary<string, object> locArgs = new Dictionary<string, object>();
                // The localized text gets the formatted per-day amount and a fixed 15 days. This
                // must match the multiplier used for the total below.
                locArgs.Add("numCurrency", UserInterface.Utilities.TextUtilities.FormatNumber(bundleItemVO.Amount, 4, 2, 1));
                locArgs.Add("numDays", 15);
                descTxtFld.Text = UserInterface.Managers.LocalizationManager.ParseStringID("menu.main_popup_starter_packs_gems_per_day", locArgs);
                UserInterface.Components.TextBase totalTxtFld = new UserInterface.Components.TextBase();
                totalTxtFld.Name = "tf_total";
                totalTxtFld.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Right;
                totalTxtFld.FontName = "LatinTitle";
                totalTxtFld.FontSize = 50;
                totalTxtFld.IsUpperCase = false;
                totalTxtFld.TextColor = 0xEAECF6;
                totalTxtFld.X = 415f;
                totalTxtFld.Y = -2f;
                this.mc_dailyGem.AddChild(totalTxtFld);
                // Total is the per-day amount times 15. For example, Amount 20 shows "300". The
                // total is not passed through FormatNumber.
                totalTxtFld.Text = (bundleItemVO.Amount * 15).ToString();
            }
            this.AddChild(this.mc_dailyGem);
        }
        
        /// <summary>
        /// Applies ItemVO to the view. With an empty bundle it returns before touching the icon,
        /// price or timer.
        /// </summary>
        private void RefreshData()
        {
            if ((this.ItemVO.BundleItems.Count == 0))
            {
                return;
            }
            // Only the first DailyGems entry is found. It is shown in its own panel and then
            // removed from the list, so a later refresh of the same VO will not find it again and
            // keeps the existing panel.
            UserInterface.Bridges.Shop.VO.ShopBundleItemVO dailyGemItemVO = this.ItemVO.BundleItems.Find(delegate (UserInterface.Bridges.Shop.VO.ShopBundleItemVO x)
            {
                return (x.Type == UserInterface.Bridges.Shop.ShopItemViewTypes.DailyGems);
            });
            if ((dailyGemItemVO != null))
            {
                this.CreateDailyGemItem(dailyGemItemVO);
                this.ItemVO.BundleItems.Remove(dailyGemItemVO);
            }
            this.mc_icon.ImagePath = this.ItemVO.Icon;
            // Setting ItemCount makes the list build rows through SubItemCreateHandler. It must
            // come after the daily-gem removal above.
            this.list_subItems.ItemCount = this.ItemVO.BundleItems.Count;
            this.btn_purchase.CurrencyId = this.ItemVO.Currency;
            // The symbol is left empty. The button receives the replaced (struck) price and the
            // current display price.
            this.btn_purchase.CurrencySymbol = "";
            this.btn_purchase.RefreshCosts(this.ItemVO.DisplayReplacedPrice, this.ItemVO.DisplayPrice);
            this.tf_time.HtmlText = (("<font color=\'#808CFE\'>" + UserInterface.Managers.LocalizationManager.FromStringID("menu.main_left")) 
                        + ("</font> \n" + this.ItemVO.RemainedTimeStr));
            this.tf_name.Align = (UserInterface.Managers.LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode) ? Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Right : Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left;
            // Only index 1 switches to the orange shadow, the orange "left" label and the pack02
            // bitmaps. Every other index keeps the pack01 look from the constructor.
            if ((this._itemIndex == 1))
            {
                this.tf_name.Filters = (UserInterface.Managers.LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode) ? new Ixtarex.Engine.UI.Flash.Filters.Filter[0] : UserInterface.Config.TextColors.DeepOrangeShadowLarge;
                this.tf_time.HtmlText = (("<font color=\'#c6723f\'>" + UserInterface.Managers.LocalizationManager.FromStringID("menu.main_left")) 
                                + ("</font> \n" + this.ItemVO.RemainedTimeStr));
                this.mc_background.LoadBitmap(UserInterface.Assets.menuStarterPack.pack02_bg);
                this.mc_promotionFrame.LoadBitmap(UserInterface.Assets.menuStarterPack.pack02_gemFrame);
            }
            // A locked pack is greyed out and stops receiving input, which also disables the
            // purchase button inside it. Nothing here reverses this if IsLocked later becomes
            // false.
            if (this.ItemVO.IsLocked)
            {
                UserInterface.Utilities.Colorize.Desaturate(this);
                this.MouseEnabled = false;
                this.MouseChildren = false;
            }
        }

        /// <summary>
        /// Writes a member by token. A nonzero level is passed on to __n93c51a8a61f0a7dde6eca4fe
        /// with the level reduced by one. At level 0, tokens 1 to 13 match the numbers assigned in
        /// aoe and any other token throws FastAccessException.
        /// </summary>
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                this.__n93c51a8a61f0a7dde6eca4fe(token, level-1, value);
            }
            else
            {
                switch (token)
                {
                    case 1:
                        this._itemVO = (UserInterface.Bridges.Shop.VO.ShopItemVO)value;
                        break;
                    case 2:
                        this._itemIndex = (int)value;
                        break;
                    case 3:
                        this.btn_purchase = (UserInterface.Menus.Shop.Controls.ShopStarterPackPurchaseButton)value;
                        break;
                    case 4:
                        this.tf_name = (UserInterface.Components.TextBase)value;
                        break;
                    case 5:
                        this.tf_time = (UserInterface.Components.TextBase)value;
                        break;
                    case 6:
                        this.mc_promotionFrame = (UserInterface.Components.BitmapBase)value;
                        break;
                    case 7:
                        this.list_subItems = (UserInterface.Components.ScrollableListBase)value;
                        break;
                    case 8:
                        this.mc_dailyGem = (Ixtarex.Engine.UI.Flash.Display.Sprite)value;
                        break;
                    case 9:
                        this.mc_icon = (UserInterface.Components.ImageLoaderBase)value;
                        break;
                    case 10:
                        this.mc_background = (UserInterface.Components.BitmapBase)value;
                        break;
                    case 11:
                        this.isWaitingForInboxDelivery = (bool)value;
                        break;
                    case 12:
                        // Token 12 goes through the ItemVO setter and so runs RefreshData. Token 1
                        // writes _itemVO directly with no refresh.
                        this.ItemVO = (UserInterface.Bridges.Shop.VO.ShopItemVO)value;
                        break;
                    case 13:
                        this.ItemIndex = (int)value;
                        break;
                    default:
                        throw new Ixtarex.Aspects.FastAccessException(token);
                }
            }
        }
        
        /// <summary>
        /// Read counterpart of SetFastValue, using the same token numbering and level handling.
        /// Value-type fields come back boxed.
        /// </summary>
        object Ixtarex.Aspects.IFastAccess.GetFastValue(int token, int level)
        {
            object returnValue;
            if (level != 0)
            {
                returnValue = this.__n7e112281d370f3d69a0cd4d1(token, level-1);
            }
            else
            {
                switch (token)
                {
                    case 1:
                        returnValue = this._itemVO;
                        break;
                    case 2:
                        returnValue = this._itemIndex;
                        break;
                    case 3:
                        returnValue = this.btn_purchase;
                        break;
                    case 4:
                        returnValue = this.tf_name;
                        break;
                    case 5:
                        returnValue = this.tf_time;
                        break;
                    case 6:
                        returnValue = this.mc_promotionFrame;
                        break;
                    case 7:
                        returnValue = this.list_subItems;
                        break;
                    case 8:
                        returnValue = this.mc_dailyGem;
                        break;
                    case 9:
                        returnValue = this.mc_icon;
                        break;
                    case 10:
                        returnValue = this.mc_background;
                        break;
                    case 11:
                        returnValue = this.isWaitingForInboxDelivery;
                        break;
                    case 12:
                        returnValue = this.ItemVO;
                        break;
                    case 13:
                        returnValue = this.ItemIndex;
                        break;
                    default:
                        throw new Ixtarex.Aspects.FastAccessException(token);
                }
            }
            return returnValue;
        }
        
        /// <summary>
        /// Synchronized so that two threads cannot both build __FastAccessMap at the same time.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static int aoe(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
        {
            if ((__FastAccessMap == null))
            {
                __FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>(13);
                __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopStarterPackItem", "_itemVO")] = 1;
                __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopStarterPackItem", "_itemIndex")] = 2;
                __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopStarterPackItem", "btn_purchase")] = 3;
                __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopStarterPackItem", "tf_name")] = 4;
                __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopStarterPackItem", "tf_time")] = 5;
                __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopStarterPackItem", "mc_promotionFrame")] = 6;
                __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopStarterPackItem", "list_subItems")] = 7;
                __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopStarterPackItem", "mc_dailyGem")] = 8;
                __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopStarterPackItem", "mc_icon")] = 9;
                __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopStarterPackItem", "mc_background")] = 10;
                __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopStarterPackItem", "isWaitingForInboxDelivery")] = 11;
                __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopStarterPackItem", "ItemVO")] = 12;
                __FastAccessMap[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Shop.Controls.ShopStarterPackItem", "ItemIndex")] = 13;
            }
            int returnValue;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out returnValue))
            {
                returnValue = Ixtarex.Engine.UI.Flash.Display.Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, (level + 1));
            }
            else
            {
                // Example: ItemVO is token 12. At level 0 this gives 12, and at level 1 it gives
                // 12 | (1 << 24) = 16777228. SetFastValue and GetFastValue take the token and the
                // level as separate arguments.
                returnValue = (returnValue | (level << 24));
            }
            return returnValue;
        }
    }
}
