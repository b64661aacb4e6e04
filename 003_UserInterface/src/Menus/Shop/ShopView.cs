/*
 * Runs the shop menu. It builds a horizontal item list and a tab bar, then fills the list from
 * ShopBridge for whichever category tab is selected. A purchase goes through a confirmation alert,
 * then a bridge call, and its callback shows a result, a rewards screen or a not-enough-currency
 * pop-up. The black-market tab adds a Ticker-driven countdown that reopens the market when it
 * expires, plus a paid refresh and an ad refresh. Each purchase or refresh opens a Throbber
 * transaction and blocks scrolling until ReleaseThrobber or an explicit TransactionEnd. OnPush
 * records a reserved tab and slot, which OnFocusIn applies while IsDataUpToDate is false.
 */
using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Assets;
using UserInterface.Bridges.LiveOps;
using UserInterface.Bridges.NotificationBridge;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.Shop.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Rewards;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Shop.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.Shop
{
	public class ShopView : MenuBase, IFastAccess
	{
		/// <summary>
		/// Tab to select when focus arrives; null means no reservation. It is set from the push
		/// parameters, applied in OnFocusIn and OnCrmRefreshedHandler, and cleared only by
		/// OnCrmRefreshedHandler.
		/// </summary>
		private int? _reservedTabIndex = 0;
		/// <summary>
		/// Item slot to scroll to after the reserved tab is shown. It is set from "tabItem" or from
		/// the first Gem item when the pusher reports missing Hard currency.
		/// </summary>
		private int? _reservedItemSlotIndex = 0;

		private ShopBridge _shopBridge;
		private PlayerProfileBridge _playerProfileBridge;

		/// <summary>
		/// The view and data of the item last tapped for purchase. OnItemPurchaseHandler sets them,
		/// and the confirm handler and every purchase callback read them. Each new tap overwrites
		/// both.
		/// </summary>
		private ShopItemView _targetItem;
		private ShopItemVO _targetItemVo;

		private Ticker _ticker;

		/// <summary>
		/// Rewards waiting to be shown by ItemPurchasedConfirmationHandler. They are set by the
		/// success paths of the item and black-market purchase callbacks, and cleared after the
		/// rewards screen is pushed.
		/// </summary>
		private List<RewardVO> _purchasedRewards;

		/// <summary>
		/// Stops OnTickHandler from starting another automatic black-market open while one is
		/// pending. It is set only in OnTickHandler and cleared at the end of
		/// BlackMarketOpenCallback.
		/// </summary>
		private bool _isOnBlackMarketTransaction;
		
		private TextBase tf_disclaimer;
		private ScrollableListBase list_shop;
		private ScrollableListBase list_tabs;
		private Sprite mc_refresh;
		private IncentivizeButton btn_incentivize;
		private PurchaseButton btn_refresh;
		private TextBase tf_refresh;
		private TextBase tf_refreshLabel;
		private NotEnoughCurrencyPopUp mc_notEnoughCurrencyPopUp;
		/// <summary>
		/// Set when an IAP with inbox delivery succeeds. Two handlers can show the inbox alert: the
		/// inbox-purchase event and the delayed tween. Whichever runs first shows the alert,
		/// releases the throbber and clears this flag, so the other does nothing.
		/// </summary>
		private bool showPopUP;

		public ShopView()
		{
			Name = "menu_shop";
			ViewId = "menu_shop";
			Mockup = "dh6_shop_01.png";
			TitleStrId = "menu.shop_title";
		}

		/// <summary>
		/// Builds every child once. Children added later are drawn above earlier ones, so the
		/// bottom frame covers the item list and the tab bar sits above the frame.
		/// </summary>
		protected override void Init()
		{
			base.Init();

			Currencies = new List<string> {"Soft", "Hard", "Pvp"};
			Energies = new List<string> {"Energy", "EnergyPVP"};
			
			_shopBridge = Root.GetBridge<ShopBridge>();
			_playerProfileBridge = Root.GetBridge<PlayerProfileBridge>();
			
			// The view bounds are 43 px narrower than the content bounds, so the list is clipped
			// slightly short of the full width.
			var listContentBounds = new Rectangle(0, 0, 2048, 910);
			var listViewBounds = new Rectangle(0, 0, 2005, 910);

			list_shop = new ScrollableListBase(ListStrategies.H_SINGLE, typeof(ShopItemView), listContentBounds, listViewBounds, 1f, 1, 0f, 28f);
			list_shop.Name = "list_shop";
			list_shop.X = 20;
			list_shop.Y = 128;
			list_shop.AddMask();
			// Items are created through ShopItemCreationHandler, so each data index can get a
			// bundle or a plain item view.
			list_shop.CreateItemFunction = ShopItemCreationHandler;
			AddChild(list_shop);
			
			Sprite mc_bottom = new BitmapBase(commonMisc.bottom_frame) {Name = "mc_bottom"};
			// The frame takes no touches, so taps reach the tabs and buttons around it. It is
			// placed 108 px above the master's bottom edge.
			mc_bottom.MouseChildren = false;
			mc_bottom.MouseEnabled = false;
			mc_bottom.Y = Global.Master.Bottom - 108;

			AddChild(mc_bottom);

			var tabsListViewBounds = new Rectangle(0, 0, 1552, 144);
			list_tabs = new ScrollableListBase(ListStrategies.H_SINGLE, typeof(CommonTabButton), tabsListViewBounds,tabsListViewBounds, 1f, 1, 0f, 2f);
			list_tabs.Name = "list_tabs";
			list_tabs.Y = 1018;
			// The mask is 2048 wide while the list bounds are 1552. RefreshDisplay resizes both on
			// every tab change.
			list_tabs.AddMask(new Rectangle(0,0,2048,144));
			list_tabs.SfxItemTap = "sfx_ui_tabs";
			AddChild(list_tabs);

			// Groups the countdown, separator and both refresh buttons, so RefreshDisplay can show
			// or hide them all with one Visible flag on the black-market tab.
			mc_refresh = new Sprite();
			mc_refresh.Name = "mc_refresh";
			mc_refresh.X = 1520;
			mc_refresh.Y = 1000;
			AddChild(mc_refresh);
            
			Sprite separator1 = new BitmapBase(menuAchievements.dailies_frame_top_separator);
			separator1.Name = "mc_separator";
			separator1.X = -5;
			separator1.Y = 55;
			separator1.Height = 95;
			mc_refresh.AddChild(separator1);

			tf_refreshLabel = new TextBase();
			tf_refreshLabel.Name = "tf_refreshLabel"; 
			tf_refreshLabel.Width = 250; 
			tf_refreshLabel.X = 0;
			tf_refreshLabel.Y = 75;
			tf_refreshLabel.FontName = "Roboto";
			tf_refreshLabel.FontSize = 30;
			tf_refreshLabel.TextColor = 0xA1BFFE;
			tf_refreshLabel.IsUpperCase = false;
			// The label text comes from the string id; tf_refresh beneath it is filled by
			// OnTickHandler.
			tf_refreshLabel.StringID = "menu.shop_blackmarket_refresh_in";
			
			mc_refresh.AddChild(tf_refreshLabel);
			
			tf_refresh = new TextBase(); 
			tf_refresh.Name = "tf_refresh";
			tf_refresh.Width = 250; 
			tf_refresh.X = 0;
			tf_refresh.Y = 110;
			tf_refresh.FontName = "BebasNeue";
			tf_refresh.FontSize = 40;
			tf_refresh.TextColor = 0xEAECF6;
			tf_refresh.IsUpperCase = true;
            
			mc_refresh.AddChild(tf_refresh);

			//Refresh Button
			btn_refresh = new ShopRefreshButton();
			btn_refresh.Name = "btn_refresh";
			btn_refresh.X = 240;
			btn_refresh.Y = 60;
			btn_refresh.ScaleX = 0.75f;
			btn_refresh.ScaleY = 0.75f;
			btn_refresh.CurrencyId = "Hard";
			btn_refresh.Cost = 3;
			mc_refresh.AddChild(btn_refresh);
			
			//Watch Ad Button
			btn_incentivize = new IncentivizeButton();
			btn_incentivize.Name = "btn_incentivize";
			btn_incentivize.X = 224;
			btn_incentivize.Y = 62;
			btn_incentivize.ScaleX = btn_incentivize.ScaleY =0.55f;
			btn_incentivize.ShowRefreshIcon = true;
			btn_incentivize.LabelID = "menu.common_btn_refresh";
			btn_incentivize.Pointcut = "pointcut_blackmarket_refresh";
			mc_refresh.AddChild(btn_incentivize);

			tf_disclaimer = new TextBase();
			tf_disclaimer.Name = "tf_disclaimer";
			tf_disclaimer.X = 100;
			tf_disclaimer.Y = 162;
			// Leaves a margin equal to X on each side. On a 2048-wide master the width would be
			// 2048 - 200 = 1848.
			tf_disclaimer.Width = Global.Master.Width - (tf_disclaimer.X*2);
			tf_disclaimer.FontName = "BebasNeue";
			tf_disclaimer.FontSize = 50;
			tf_disclaimer.TextColor = 0x8892C8;
			tf_disclaimer.StringID = "menu.shop_ads_disclaimer";
			// Shown only on the ads tab, by RefreshDisplay; RefreshData moves the list down to 218
			// there so the text fits above it.
			tf_disclaimer.Visible = false;
			AddChild(tf_disclaimer);

			_ticker = Ticker.Instance;
			
			// Unregistered in Destroy together with "shop_btn_purchase", which RefreshDisplay
			// registers.
			TutorialBridgeRef.RegisterTarget("shop_list_tab", list_tabs, 10, 40);
		}

		/// <summary>
		/// Listeners are detached before the bridge fields are nulled. UnregisterFocusedListeners
		/// dereferences _playerProfileBridge, so reversing the order would throw.
		/// </summary>
		protected override void Destroy()
		{
			base.Destroy();
			TutorialBridgeRef.UnregisterTarget("shop_list_tab");
			TutorialBridgeRef.UnregisterTarget("shop_btn_purchase");

			UnregisterFocusedListeners();

			_shopBridge = null;
			_playerProfileBridge = null;
		}

		/// <summary>
		/// Every subscription here has a matching removal in UnregisterFocusedListeners. A handler
		/// added to only one of them would stay attached or fire twice after refocus.
		/// </summary>
		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();

			list_tabs.ItemData += TabsItemDataHandler;
			list_tabs.ItemSelect += TabsItemSelectHandler;
			list_tabs.ItemDeselect += TabsItemDeselectionHandler;
			
			list_shop.ItemData += ShopItemDataHandler;
			
			btn_refresh.TouchEnd += BtnRefreshTouchEndHandler;
			btn_incentivize.TouchEnd += IncentivizeTouchEndHandler;

			// The ticker is a shared singleton, so the countdown runs only while this menu has
			// focus.
			_ticker.Tick += OnTickHandler;

			MouseEnabled = true;
			MouseChildren = true;

			Root.GlobalEventDispatcher.OnCrmRefreshed += OnCrmRefreshedHandler;
			_playerProfileBridge.ItemPurchasedInInbox += ProfileItemPurchasedInInboxHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			// Touches are switched off as soon as focus is lost, before the handlers are removed.
			MouseEnabled = false;
			MouseChildren = false;

			base.UnregisterFocusedListeners();

			list_tabs.ItemData -= TabsItemDataHandler;
			list_tabs.ItemSelect -= TabsItemSelectHandler;
			list_tabs.ItemDeselect -= TabsItemDeselectionHandler;

			list_shop.ItemData -= ShopItemDataHandler;
			
			btn_refresh.TouchEnd -= BtnRefreshTouchEndHandler;
			btn_incentivize.TouchEnd -= IncentivizeTouchEndHandler;

			_ticker.Tick -= OnTickHandler;

			Root.GlobalEventDispatcher.OnCrmRefreshed -= OnCrmRefreshedHandler;
			_playerProfileBridge.ItemPurchasedInInbox -= ProfileItemPurchasedInInboxHandler;
		}
		
		/// <summary>
		/// Applies push parameters, so only the tab and slot indexes change here. The visible lists
		/// are rebuilt later, in OnFocusIn.
		/// </summary>
		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			
			// Any exception from the CRM section call is swallowed, so opening the shop continues
			// even if that call fails.
			try
			{
				GameApplication.Instance.World.CRM?.GetUserComponent<CRMComponent>()?.EnterSection("shop_menu");
			}
			catch
			{
			}
            
			// The bridge is refreshed before the tab count is read, so the reserved indexes below
			// are checked against current categories.
			_shopBridge.Refresh();
			RefreshTabsData();
			
			if (e.Param is Dictionary<string, object>)
			{
				Dictionary<string, object> paramDict = (Dictionary<string, object>)e.Param;

				if (paramDict.ContainsKey("tabIndex"))
				{
					// Negative values clamp to 0; for example -2 becomes 0. Indexes that are too
					// high are rejected later by the bound check in OnFocusIn. The cast throws if
					// the value is not a boxed int.
					_reservedTabIndex = Math.Max(0, (int)paramDict["tabIndex"]);
				}

				if (paramDict.ContainsKey("NotEnoughCurrencyType"))
				{
					// Only the Hard case picks a slot. It scans the reserved tab and takes the
					// first Gem item; if there is none, the slot reservation keeps its previous
					// value.
					if (_reservedTabIndex != null && ((NotEnoughCurrencyType) paramDict["NotEnoughCurrencyType"]) == NotEnoughCurrencyType.Hard)
					{
						var itemCount = _shopBridge.GetItemCount(_reservedTabIndex.Value);

						for (int i = 0; i < itemCount; i++)
						{
							if (_shopBridge.GetItem(_reservedTabIndex.Value, i).Type == ShopItemViewTypes.Gem)
							{
								_reservedItemSlotIndex = i;
								break;
							}
						}
					}
				}
				else if (paramDict.ContainsKey("tabItem") && _reservedTabIndex != null)
				{
					_reservedItemSlotIndex = Math.Max(0, (int)paramDict["tabItem"]);
				}
			}
		}

		/// <summary>
		/// Removes the not-enough-currency pop-up if it is still on the pop-up layer. Setting the
		/// item count to 0 empties the list.
		/// </summary>
		protected override void OnPop(object sender, EventArgs e)
		{
			if (mc_notEnoughCurrencyPopUp != null && Root.LayerPopUps.GetChildIndex(mc_notEnoughCurrencyPopUp) > -1)
			{
				Root.LayerPopUps.RemoveChild(mc_notEnoughCurrencyPopUp);
			}
			
			list_shop.ItemCount = 0;
			
			if (Root.GetControl<GenericAlert>().CurrentGenericAlert != null)
			{
				Root.GetControl<GenericAlert>().Hide();
			}

			// Cancels every tween started with CancellationToken = this. That includes pending
			// throbber releases and the IAP inbox timer from ItemPurchaseCallback.
			TweenMax.KillAllByCancelationToken(this);

			base.OnPop(sender, e);
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);

			// The full rebuild runs only while the data is marked stale. Later refocuses just
			// resume the scrolling that OnFocusOut blocked.
			if (!IsDataUpToDate)
			{
				RefreshTabsData();
				RefreshAdsData();

				// A reserved tab is used only if it exists. For example, tabIndex 5 with 4 tabs
				// falls back to tab 0.
				if (_reservedTabIndex != null &&
				    _reservedTabIndex < list_tabs.ItemCount)
				{
					list_tabs.DisplayList(_reservedTabIndex.Value);
					list_tabs.SelectedIndex = _reservedTabIndex.Value;
				}
				else if (list_tabs.ItemCount > 0)
				{
					list_tabs.SelectedIndex = 0;
				}

				// Compared against list_shop's count as it stands after the tab selection above.
				if (_reservedItemSlotIndex != null &&
				    _reservedItemSlotIndex < list_shop.ItemCount)
				{
					
					list_shop.DisplayList(_reservedItemSlotIndex.Value);
				}

				RefreshDisplay();
				IsDataUpToDate = true;
			}
			else
			{
				list_shop.ResumeScrolling();
			}
		}

		protected override void OnFocusOut(object sender, EventArgs e)
		{
			base.OnFocusOut(sender, e);
			list_shop.BlockScrolling();
		}

		/// <summary>
		/// Runs every tick. It computes the time left as black-market expiration minus server time.
		/// </summary>
		private void OnTickHandler(object sender, EventArgs e)
		{
			// Common Black Market slots refresh
			if (_isOnBlackMarketTransaction)
			{
				return;
			}

			var timeDifference = _shopBridge.GetBlackMarketSlotExpiration() - _playerProfileBridge.Profile.GetServerTime();

			// Update Black Market view if on Black Market
			if (timeDifference.TotalMilliseconds <= 0 && 
				list_tabs.SelectedIndex == _shopBridge.GetCategoryIndex("menu.shop_tab_blackmarket")) {

				_isOnBlackMarketTransaction = true;
				
				Root.GetControl<Throbber>().TransactionBegin("ShopBlackMarketRefresh", btn_refresh);
				list_shop.BlockScrolling();
				
				tf_refresh.Text = "-";
				
				// The automatic paths pass false; the paid confirmation path in
				// RefreshConfirmationHandler passes true.
				_shopBridge.OpenBlackMarket(false, BlackMarketOpenCallback);
			}
			else
			{
				// For example, an expiration of 90,000 ms after server time is formatted by
				// FormatTime. A negative difference, seen on other tabs after expiry, shows "-",
				// while exactly 0 is formatted.
				tf_refresh.Text = timeDifference.TotalMilliseconds < 0 ? "-" : TextUtilities.FormatTime(timeDifference.TotalMilliseconds);
			}
		}

		/// <summary>
		/// Reloads categories after a CRM change. A reserved tab above 0 is selected once and then
		/// dropped, so later CRM refreshes keep the player's current tab.
		/// </summary>
		private void OnCrmRefreshedHandler(EventDispatcher sender, Event e)
		{
			_shopBridge.Refresh();
			RefreshTabsData();

			if (_reservedTabIndex != null &&
				_reservedTabIndex > 0)
			{
				list_tabs.DisplayList(_reservedTabIndex.Value);
				list_tabs.SelectedIndex = _reservedTabIndex.Value;
				_reservedTabIndex = null;
			}
			
			RefreshData();
		}
		
		/// <summary>
		/// Confirms a paid black-market refresh only when the player can afford it; otherwise the
		/// not-enough-currency pop-up opens right away. The currency name falls back to " " when
		/// there is no localization id.
		/// </summary>
		private void BtnRefreshTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			var localization = CurrencyData.GetCurrencyLocId(btn_refresh.CurrencyId);
			var currencyName = string.IsNullOrEmpty(localization) ? " " : LocalizationManager.FromStringID(localization);
			
			if (_playerProfileBridge.HasEnoughCurrency(btn_refresh.CurrencyId, (int) btn_refresh.Cost))
			{
				Root.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("menu.shop_blackmarket_popup_refresh_body", new Dictionary<string, object> {
					{ "num", (int) btn_refresh.Cost }, 
					{ "currency", currencyName }
				}), LocalizationManager.FromStringID("menu.shop_blackmarket_popup_refresh_title"), 
				LocalizationManager.FromStringID("menu.common_btn_yes"), 
				LocalizationManager.FromStringID("menu.common_btn_no"), 
				RefreshConfirmationHandler, true);
			}
			else
			{
				RefreshNEC();
		    }
		}

		/// <summary>
		/// Opens the pop-up without re-checking the balance, unlike ShowNotEnoughCurrencyPopUp. The
		/// field is replaced each time, so OnPop can remove only the latest instance.
		/// </summary>
		void RefreshNEC()
		{
			mc_notEnoughCurrencyPopUp = new NotEnoughCurrencyPopUp(btn_refresh.CurrencyId, MenuStack, (int) btn_refresh.Cost,Root);
			mc_notEnoughCurrencyPopUp.Name = "mc_popUp";
			Root.LayerPopUps.AddChild(mc_notEnoughCurrencyPopUp);
			mc_notEnoughCurrencyPopUp.Show();
		}

		/// <summary>
		/// Also called directly by IncentivizeCallback with a built Confirm answer. Any answer
		/// other than Confirm does nothing.
		/// </summary>
		private void RefreshConfirmationHandler(object sender, PopUpAnswer args)
		{
			if (args.Action == PopUpAnswer.PopUpAction.Confirm && Root != null)
			{
				Root.GetControl<Throbber>().TransactionBegin("ShopBlackMarketRefresh", btn_refresh);
				list_shop.BlockScrolling();
				_shopBridge.OpenBlackMarket(true, BlackMarketOpenCallback);
			}
		}

		/// <summary>
		/// In this alert the confirm label shows the gem refresh cost and the cancel label is the
		/// watch-ad text. IncentivizeCallback therefore treats Cancel as the ad choice and Confirm
		/// as paying gems.
		/// </summary>
		private void IncentivizeTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Root.GetControl<GenericAlert>().Alert("menu.shop_incentivize_optional_popUp_body", 
				"menu.shop_incentivize_optional_popUp_title",
				LocalizationManager.ParseStringID("menu.shop_incentivize_refresh_gems", new object[] { btn_refresh.Cost.ToString() }),
				"menu.common_incentivize_watch_ad",
				IncentivizeCallback, true, true);
		}
		
		private void IncentivizeCallback(object sender, PopUpAnswer args)
		{
			if (args.Action == PopUpAnswer.PopUpAction.Cancel)
			{
				// This throbber key equals the pointcut id and is ended in
				// InventivizeRefreshCallback.
				Root.GetControl<Throbber>().TransactionBegin("pointcut_blackmarket_refresh");
				Root.GetBridge<LiveOpsBridge>().RequestAd("pointcut_blackmarket_refresh", InventivizeRefreshCallback);
			}
			else if (args.Action == PopUpAnswer.PopUpAction.Confirm)
			{
				if (_playerProfileBridge.HasEnoughCurrency(btn_refresh.CurrencyId, (int) btn_refresh.Cost))
				{
				    RefreshConfirmationHandler(null, new PopUpAnswer {Action = PopUpAnswer.PopUpAction.Confirm});
				}
				else
				{
                    RefreshNEC();
                }
			}
		}

		/// <summary>
		/// The throbber is ended before the status is checked, so every outcome releases it. On OK,
		/// slots, items and ad state are all reloaded.
		/// </summary>
		private void InventivizeRefreshCallback(GameAdsComponent.AdsRequestResponse obj)
		{
			if (Root == null)
			{
				return;
			}
			
			Root.GetControl<Throbber>().TransactionEnd("pointcut_blackmarket_refresh");
			
			if (obj.Status == UserInterfaceRequestResponse.RequestStatus.OK)
			{
				_shopBridge.RefreshBlackMarketSlots();
				RefreshData();
				RefreshAdsData();
			}
			else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.CONNECTIVITY)
			{
				Root.TimeoutAlert();
			}
			else
			{
				Root.UnknownAlert();
			}
		}
		
		/// <summary>
		/// Returns early when the view has left the stage. In that case the throbber is not
		/// released here and the transaction flag stays set.
		/// </summary>
		private void BlackMarketOpenCallback(OpenBlackMarketResult result)
		{
			if (Stage == null || Root == null)
			{
				return;
			}
			
			ReleaseThrobber("ShopBlackMarketRefresh");
			
			// Any sub-result not handled by a branch is shown with its enum name as the alert
			// body. ERROR_CONNECTION shows nothing.
			if (result.SubResult == BlackMarketRefreshResult.REFRESH_WATCH_AD)
			{
				Root.GetControl<GenericAlert>().Alert(result.SubResult.ToString(), "", "menu.common_btn_ok", "menu.common_btn_cancel",null);
			}
			else if (result.SubResult == BlackMarketRefreshResult.SUCCESS)
			{
				_shopBridge.RefreshBlackMarketSlots();
				RefreshData();
			}
			else if (result.SubResult == BlackMarketRefreshResult.ERROR_NOT_ENOUGH_CURRENCY)
			{
				ShowNotEnoughCurrencyPopUp("Hard", 3);
			}
			else if (result.SubResult != BlackMarketRefreshResult.ERROR_CONNECTION)
			{
				Root.GetControl<GenericAlert>().Alert(result.SubResult.ToString(), "", "menu.common_btn_ok", "menu.common_btn_cancel",null);
			}

			_isOnBlackMarketTransaction = false;
		}

		/// <summary>
		/// Called each time the tab list binds data to a button. The selected state is recomputed
		/// from SelectedIndex, so a button shows it only when its index matches the current
		/// selection.
		/// </summary>
		private void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			CommonTabButton item = e.DisplayItem as CommonTabButton;
			item.IsSelected = list_tabs.SelectedIndex == e.ItemIndex;
			item.LabelID = _shopBridge.GetCategoryLabel(e.ItemIndex);
		}
		
		private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			// The item list is emptied first, so the previous tab's items vanish even when the
			// black-market reopen is still pending.
			list_shop.ItemCount = 0;
			
			CommonTabButton selectedTab = e.DisplayItem as CommonTabButton;
			
			if(selectedTab == null || selectedTab.LabelID == null) {
				return;
			}
			
			selectedTab.IsSelected = true;

			if (e.ItemIndex == _shopBridge.GetCategoryIndex("menu.shop_tab_blackmarket"))
			{
				selectedTab.ShowRedDot = false;
			}
			
			// An expired market is reopened asynchronously, and its items load in
			// BlackMarketOpenCallback on success. Any other tab reloads slots and items at once.
			if (selectedTab.LabelID.Equals("menu.shop_tab_blackmarket") && _shopBridge.IsBlackMarketExpired())
			{
				Root.GetControl<Throbber>().TransactionBegin("ShopBlackMarketRefresh", btn_refresh);
				list_shop.BlockScrolling();
			
				_shopBridge.OpenBlackMarket(false, BlackMarketOpenCallback);
			}
			else
			{
				_shopBridge.RefreshBlackMarketSlots();
			
				RefreshData();
			}
			
			RefreshDisplay();
			TrackingBridgeRef.FocusTab(e.ItemIndex);
		}

		private void TabsItemDeselectionHandler(object sender, ListViewItemEventArgs e)
		{
			CommonTabButton selectedTab = e.DisplayItem as CommonTabButton;
			
			if (selectedTab == null || selectedTab.LabelID == null)
			{
				return;
			}
			
			selectedTab.IsSelected = false;
		}

		/// <summary>
		/// The item type is read from the currently selected tab, so items must be created after
		/// the tab selection. Bundle and AdsGacha use ShopBundleItemView; every other type uses
		/// ShopItemView.
		/// </summary>
		private DisplayObject ShopItemCreationHandler(int itemIndex, object[] args)
		{
			ShopItemVO itemVo = _shopBridge.GetItem(list_tabs.SelectedIndex, itemIndex);
			
			ShopItemView shopItemView;
			
			if (itemVo.Type == ShopItemViewTypes.Bundle || itemVo.Type == ShopItemViewTypes.AdsGacha)
			{
				shopItemView = new ShopBundleItemView();
			}
			else
			{
				shopItemView = new ShopItemView();
			}

			shopItemView.Name = "item_" + itemIndex;
			// Picks up the scale RefreshData set: 0.9 on the ads tab, 1 elsewhere.
			shopItemView.ScaleX = shopItemView.ScaleY = list_shop.Setting.ItemScale;
			shopItemView.OnItemPurchase = OnItemPurchaseHandler;
			return shopItemView;
		}

		private void ShopItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			// The cast is not null-checked; both classes made by ShopItemCreationHandler derive
			// from ShopItemView.
			var itemView = e.DisplayItem as ShopItemView;
			itemView.ItemVO = _shopBridge.GetItem(list_tabs.SelectedIndex, e.ItemIndex);
			// The buy limit is checked again on every bind, so a limit reached since the last
			// visit is shown.
			itemView.ItemVO.IsOverBuyLimit = _shopBridge.IsOverBuyLimit(itemView.ItemVO);
			itemView.RefreshDisplay(Root);
		}

		/// <summary>
		/// Builds the confirmation text. Real-money items use the bridge's display price and no
		/// currency name; other items format ItemCost and localize the currency name. Only Hard,
		/// Soft and Pvp get an icon.
		/// </summary>
		private void OnItemPurchaseHandler(ShopItemView item)
		{
			
			_targetItem = item;
			_targetItemVo = item.ItemVO;

			string localization = CurrencyData.GetCurrencyLocId(_targetItem.ItemCurrency);
			string currencyName;
			string itemCost = TextUtilities.FormatNumber(_targetItem.ItemCost);

			if (_targetItemVo.Currency == "RealMoney")
			{
				itemCost = _shopBridge.GetDisplayPrice(_targetItemVo.ID);
				currencyName = ""; 
			}
			else
			{
				currencyName = string.IsNullOrEmpty(localization) ? "" : LocalizationManager.FromStringID(localization);
			}

			string currencyIcon = "";
			switch (_targetItemVo.Currency)
			{
				case "Hard":
					currencyIcon = LocalizationManager.FromStringID("menu.common_currencyicon_gems");
					break;
				case "Soft":
					currencyIcon = LocalizationManager.FromStringID("menu.common_currencyicon_gold");
					break;
				case "Pvp":
					currencyIcon = LocalizationManager.FromStringID("menu.common_currencyicon_battle_emblems");
					break;
			}
			
			if (string.IsNullOrEmpty(itemCost))
			{
				itemCost="";
			}
			
			if (string.IsNullOrEmpty(_targetItem.ItemName))
			{
				_targetItem.ItemName="";
			}

			var body = LocalizationManager.ParseStringID("menu.purchase_confirmation_body", new Dictionary<string, object>
			{
				{ "cost", itemCost },
				{ "currencyname", currencyName },
				{ "itemname", _targetItem.ItemName },
				{ "currencyicon", currencyIcon }
			});
			// Collapses whitespace runs into single spaces, so empty placeholders leave no gaps.
			// For example, "Buy  Pack for 4.99" becomes "Buy Pack for 4.99".
			body = System.Text.RegularExpressions.Regex.Replace(body, @"\s+", " ");
			
			Root.GetControl<GenericAlert>().Alert(body, 
				"menu.purchase_confirmation_title", "menu.common_btn_ok", "menu.common_btn_cancel", 
				OnPurchaseConfirmHandler, true);
		}

		/// <summary>
		/// Only Confirm starts a purchase. The "ShopPurchase" throbber is released by the matching
		/// callback, or directly in the "Coming Soon" branch.
		/// </summary>
		private void OnPurchaseConfirmHandler(object sender, PopUpAnswer args)
		{
			if (args.Action == PopUpAnswer.PopUpAction.Confirm)
			{
				if (Root == null)
				{
					return;
				}

				Root.GetControl<Throbber>().TransactionBegin("ShopPurchase", _targetItem.AssetPurchaseButton);
				list_shop.BlockScrolling();
			
				// Notifications stay suspended under "BlackMarketPurchase" until
				// BlackMarketItemPurchasedConfirmationHandler, the one place that resumes them.
				// The slot index is the tapped view's position in the list.
				if (_targetItemVo is BlackMarketSlotVO)
				{
					Root.GetBridge<NotificationBridge>().SuspendNotifications("BlackMarketPurchase");
					_shopBridge.BuyBlackMarketItem(list_shop.GetItemIndex(_targetItem), BlackMarketItemPurchaseCallback);
				}
				else
				{
					var isPurchaseForReal = _targetItemVo.Currency == "RealMoney";
			
					switch (_targetItemVo.Type)
					{
						// Of the refill items, only "cash_refill_energy_pve" can be bought; any
						// other refill shows a placeholder alert.
						case ShopItemViewTypes.RefillEnergy:
							if(_targetItemVo.ID.Equals("cash_refill_energy_pve"))
							{
								_shopBridge.PurchaseItem(_targetItemVo, ItemPurchaseCallback,isPurchaseForReal);
							}
							else
							{
								Root.GetControl<GenericAlert>().Alert("Coming Soon!", "", "menu.common_btn_ok", "menu.common_btn_cancel",null);
								ReleaseThrobber("ShopPurchase");
							}
							break;
						// Unlock buys an extra black-market slot instead of the tapped item
						// itself.
						case ShopItemViewTypes.Unlock:
							_shopBridge.BuyBlackMarketSlot(BlackMarketSlotPurchaseCallback);
							break;
						case ShopItemViewTypes.Gem:
						case ShopItemViewTypes.Gold:
							_shopBridge.PurchaseItem(_targetItemVo, ItemPurchaseCallback,isPurchaseForReal);
							break;
						default:
							_shopBridge.PurchaseItem(_targetItemVo, ItemPurchaseCallback,isPurchaseForReal);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Slots and items are reloaded whatever the outcome. The throbber is released at the end
		/// on every path.
		/// </summary>
		private void BlackMarketItemPurchaseCallback(UserInterfaceRequestResponse obj)
		{
			_shopBridge.RefreshBlackMarketSlots();
			RefreshData();
			
			if (obj.Status == UserInterfaceRequestResponse.RequestStatus.CONNECTIVITY)
			{
				Root.TimeoutAlert(true);
			}
			else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.OK)
			{
				_purchasedRewards = new List<RewardVO> ();
				_purchasedRewards.Add(((BlackMarketSlotVO)_targetItemVo).Reward);
				
				Root.GetControl<GenericAlert>().Alert("menu.shop_item_purchased", "menu.shop_transaction_success", "menu.common_btn_ok", "menu.common_btn_cancel", BlackMarketItemPurchasedConfirmationHandler);
				
			}
			else
			{
				// Any status other than OK or CONNECTIVITY is assumed to arrive as a
				// BlackMarketBuyItemResponse; otherwise this cast throws.
				BlackMarketBuyItemResponse response = ((BlackMarketBuyItemResponse)obj);
				switch (response.BlackMarketStatus)
				{
					case BlackMarketOperationResult.ERROR_NOT_ENOUGH_CURRENCY:
						ShowNotEnoughCurrencyPopUp(_targetItemVo.Currency, (int) _targetItemVo.Cost);
						break;
					case BlackMarketOperationResult.ERROR_BOUGHT:
						Root.GetControl<GenericAlert>().Alert("menu.error_shop_already_bought", "menu.error_transaction_failed_limit_title", "menu.common_btn_ok", "menu.common_btn_cancel",null);
						break;
					// ERROR_EXPIRED and ERROR_INVALID_SLOT show the same expired message.
					case BlackMarketOperationResult.ERROR_EXPIRED:
						Root.GetControl<GenericAlert>().Alert("menu.error_shop_expired", "menu.error_transaction_failed_limit_title", "menu.common_btn_ok", "menu.common_btn_cancel",null);
						break;
					case BlackMarketOperationResult.ERROR_INVALID_SLOT:
						Root.GetControl<GenericAlert>().Alert("menu.error_shop_expired", "menu.error_transaction_failed_limit_title", "menu.common_btn_ok", "menu.common_btn_cancel",null);
						break;
					default:
						Root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_body", "menu.error_transaction_failed_limit_title", "menu.common_btn_ok", "menu.common_btn_cancel",null);
						break;
				}
			}
			
			ReleaseThrobber("ShopPurchase");
		}
		
		void ShowRewardsScreen(List<RewardVO> rewards)
		{
			MenuStack.Push(typeof(Rewards), new RewardsParams(rewards));
		}

		/// <summary>
		/// Same flow for buying a slot. Failures other than CONNECTIVITY are cast to
		/// BlackMarketBuySlotResponse, and only missing currency gets its own pop-up.
		/// </summary>
		private void BlackMarketSlotPurchaseCallback(UserInterfaceRequestResponse obj)
		{
			if (obj.Status == UserInterfaceRequestResponse.RequestStatus.CONNECTIVITY)
			{
				Root.TimeoutAlert(true);
			}
			else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.OK)
			{
				Root.GetControl<GenericAlert>().Alert("menu.shop_slot_purchased_body", "menu.shop_slot_purchased_title", "menu.common_btn_ok", "menu.common_btn_cancel",null);
				
				_shopBridge.RefreshBlackMarketSlots();
				RefreshData();
			}
			else
			{
				BlackMarketBuySlotResponse response = ((BlackMarketBuySlotResponse)obj);
				if (response.SubStatus == BuyBlackMarketSlotResult.ERROR_NOT_ENOUGH_CURRENCY)
				{
					ShowNotEnoughCurrencyPopUp(_targetItemVo.Currency, (int) _targetItemVo.Cost);
				}
				else
				{
					Root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_body", "menu.error_transaction_failed_limit_title", "menu.common_btn_ok", "menu.common_btn_cancel",null);
				}
			}
			
			ReleaseThrobber("ShopPurchase");
		}

		/// <summary>
		/// Acts only while showPopUP is set, so inbox purchase events without a pending inbox IAP
		/// are ignored. It also releases the "ShopPurchase" throbber that ItemPurchaseCallback left
		/// running on that path.
		/// </summary>
		private void ProfileItemPurchasedInInboxHandler(object sender, EventArgs args)
		{
            if (_shopBridge != null)
			{
			    if(showPopUP)
			    {
				    _shopBridge.Refresh();
				    RefreshData();
				    RefreshTabsData();
				    Root.GetControl<GenericAlert>().Alert("menu.shop_purchase_body", 
					    "menu.shop_purchase_title", 
					    "menu.main_btn_inbox", 
					    "menu.common_btn_cancel",
						    LinkPopUpConfirmationHandler, true);
				
				    Root.GetBridge<PlayerProfileBridge>().Profile.SetHasNewItemsAfterRestartingApp(false);
				    ReleaseThrobber("ShopPurchase");
				    showPopUP = false;
			    }
			}
		}
		
		/// <summary>
		/// Fallback for the same pending inbox IAP, run when the tween from ItemPurchaseCallback
		/// completes. It does nothing if the inbox event already handled the purchase.
		/// </summary>
		private void OnPackPurchasedHanlder(ITween tween, object param)
		{
			if (_shopBridge != null)
			{
				if(showPopUP)
				{
					_shopBridge.Refresh();
					RefreshData();
					RefreshTabsData();
					Root.GetControl<GenericAlert>().Alert("menu.shop_purchase_body", 
						"menu.shop_purchase_title", 
						"menu.main_btn_inbox", 
						"menu.common_btn_cancel",
						LinkPopUpConfirmationHandler, true);
				
					Root.GetBridge<PlayerProfileBridge>().Profile.SetHasNewItemsAfterRestartingApp(false);
					ReleaseThrobber("ShopPurchase");
					showPopUP = false;
				}
			}
		}
		/// <summary>
		/// Runs after the CRM config is refreshed for a limit error. It reloads categories and
		/// items, shows a generic error, and releases the throbber that ItemPurchaseCallback left
		/// running when it returned early.
		/// </summary>
		private void OnCrmConfigRefreshed(UserInterfaceRequestResponse response)
		{
			if (_shopBridge != null)
			{
				_shopBridge.Refresh();
				RefreshData();
				RefreshTabsData();
				Root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_body", 
					"menu.error_transaction_failed_limit_title",
					"menu.common_btn_ok", 
					"menu.common_btn_cancel",null);
				
				ReleaseThrobber("ShopPurchase");
			}
		}

		/// <summary>
		/// Turns a purchase response into UI. Most paths end at the final ReleaseThrobber. The
		/// inbox-IAP branch and the three CRM-refresh cases return early and hand the release to
		/// other handlers.
		/// </summary>
		private void ItemPurchaseCallback(BuyItemUserInterfaceRequestResponse obj)
		{
			if (Root == null)
			{
				return;
			}
			
			if (obj.Status == UserInterfaceRequestResponse.RequestStatus.CONNECTIVITY)
			{
				Root.TimeoutAlert(true);
			}
			else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.OK)
			{
				if (_targetItemVo.DeliveryType.Equals("Inbox"))
				{
					// For IAP inbox deliveries the alert waits for either the inbox event or this
					// tween, whichever comes first.
					if(obj.IsIAP)
					{
						showPopUP = true;
						TweenMax.To(this, 10000, new { OnComplete = new TweenDelegate(OnPackPurchasedHanlder), CancellationToken = this });
						return;
					}
					else
					{
						RefreshData();
						Root.GetControl<GenericAlert>().Alert("menu.shop_purchase_body", 
							"menu.shop_purchase_title", 
							"menu.main_btn_inbox", 
							"menu.common_btn_cancel",
							LinkPopUpConfirmationHandler, true);
				
						// Resets the stored inbox read flags to an empty list.
						LocalStorageManager.SetData(LocalStorageManager.KEY_INBOX_MESSAGE_READ, new List<bool>());
				
						Root.GetBridge<PlayerProfileBridge>().Profile.SetHasNewItemsAfterRestartingApp(false);
					}
				}
				else
				{
					RefreshData();
				
					_purchasedRewards = _shopBridge.GetRewardsByShopId(obj.ShopId, obj.IsIAP);

					// With no rewards, no alert is shown, but the throbber is still released
					// below.
					if (_purchasedRewards != null&& _purchasedRewards.Count>0)
						Root.GetControl<GenericAlert>().Alert("menu.shop_item_purchased", 
							"menu.shop_transaction_success", 
							"menu.common_btn_ok", 
							"menu.common_btn_cancel", 
							ItemPurchasedConfirmationHandler);
				}
			}
			else
			{
				switch (obj.Result)
				{
					case ShopItem.BuyResult.NOT_ENOUGH_CURRENCY:
						ShowNotEnoughCurrencyPopUp(_targetItemVo.Currency, (int) _targetItemVo.Cost);
						break;
					case ShopItem.BuyResult.Canceled:
						Root.GetControl<GenericAlert>().Alert("menu.error_transaction_canceled_body", "menu.error_transaction_failed_limit_title", "menu.common_btn_ok", "menu.common_btn_cancel",null);
						break;
					case ShopItem.BuyResult.TIMED_OUT:
						Root.GetControl<GenericAlert>().Alert("menu.error_transaction_offline_body", "menu.error_transaction_offline_title", "menu.common_btn_ok", "menu.common_btn_cancel",null);
						break;
					case ShopItem.BuyResult.OVER_BUY_LIMITATION:
						var overBuyLimitation = _shopBridge.GetItemOverBuyLimitation(_targetItemVo.ID);
						var overBuyLimitationCount = _shopBridge.GetItemOverBuyLimitationCount(_targetItemVo.ID);
						
						string failedLimitTitle = "menu.error_transaction_failed_limit_title";
						string failedLimitBody = "";
						
						// This default is a raw string id built from the lower-cased limitation
						// name. It is used for any limitation kind the switch below does not
						// handle.
						string timeframe = "menu.common_timeperiod_" + _shopBridge.GetItemOverBuyLimitation(_targetItemVo.ID).ToString().ToLower();

						switch (overBuyLimitation)
						{
							// The week count is fixed at 2 here, while MULTIPLE_DAY asks the
							// bridge for its day count.
							case BuyLimitation.MULTIPLE_WEEK:
								timeframe = LocalizationManager.ParseStringID("menu.shop_perweeks_x", new Dictionary<string, object>()
								{
									{"numpurchase", overBuyLimitationCount},
									{"numweeks", 2}
								});
								break;
                        
							// For example, DAILY with a count of 3 fills "menu.shop_perday" with
							// num 3, and that text becomes numperperiod in the limit body.
							case BuyLimitation.DAILY:
								timeframe = LocalizationManager.ParseStringID("menu.shop_perday", new Dictionary<string, object>()
								{
									{"num", overBuyLimitationCount}
								});
								break;
                        
							case BuyLimitation.MULTIPLE_DAY:
								timeframe = LocalizationManager.ParseStringID("menu.shop_perdays_x", new Dictionary<string, object>()
								{
									{"numpurchase", overBuyLimitationCount},
									{"numdays", _shopBridge.GetItemOverBuyLimitationDays(_targetItemVo.ID)}
								});
								break;
                        
							case BuyLimitation.MONTHLY:
								timeframe = LocalizationManager.ParseStringID("menu.shop_permonth", new Dictionary<string, object>()
								{
									{"num", overBuyLimitationCount}
								});
								break;
                        
							case BuyLimitation.WEEKLY:
								timeframe = LocalizationManager.ParseStringID("menu.shop_perweek", new Dictionary<string, object>()
								{
									{"num", overBuyLimitationCount}
								});
								break;
						}

						failedLimitBody = LocalizationManager.ParseStringID("menu.error_transaction_failed_limit_body", new Dictionary<string, object>()
						{
							{"numperperiod", timeframe}
						});
						
						Root.GetControl<GenericAlert>().Alert(failedLimitBody, failedLimitTitle, "menu.common_btn_ok", "menu.common_btn_cancel", null);
						break;
					case ShopItem.BuyResult.ERROR:
						Root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_body", "menu.error_transaction_failed_limit_title", "menu.common_btn_ok", "menu.common_btn_cancel",null);
						break;
					case ShopItem.BuyResult.ERROR_MAX_HEALTH:
						Root.GetControl<GenericAlert>().Alert("menu.error_shop_energy_full_body", "menu.error_shop_energy_full_title", "menu.common_btn_ok", "menu.common_btn_cancel",null);
						break;
					case ShopItem.BuyResult.PAYMENT_STILL_PROCESSING:
						Root.GetControl<GenericAlert>().Alert("UnknownCanceled", "menu.error_transaction_failed_limit_title", "menu.common_btn_ok", "menu.common_btn_cancel",null);
						break;
					case ShopItem.BuyResult.PAYMENT_ALREADY_IN_PROGRESS:
						Root.GetControl<GenericAlert>().Alert("UnknownPendingPurchase", "menu.error_transaction_failed_limit_title", "menu.common_btn_ok", "menu.common_btn_cancel",null);
						break;
					case ShopItem.BuyResult.PAYMENT_LIMIT_EXCEEDED:
						// The three CRM-config cases return without releasing the throbber;
						// OnCrmConfigRefreshed does that after the refresh.
						GameApplication.Instance.World.Profile.GetUserComponent<PlayerProfileComponent>().RefreshCrmConfig(OnCrmConfigRefreshed);
						return;
					case ShopItem.BuyResult.ERROR_INVALID_ITEM:
						Root.GetControl<GenericAlert>().Alert("UnknownOk", "menu.error_transaction_failed_limit_title", "menu.common_btn_ok", "menu.common_btn_cancel",null);
						break;
					case ShopItem.BuyResult.SHOP_CONFIG_LIMIT_UPDATED:
						GameApplication.Instance.World.Profile.GetUserComponent<PlayerProfileComponent>().RefreshCrmConfig(OnCrmConfigRefreshed);
						return;
					case ShopItem.BuyResult.PAYMENT_LEVEL_LIMIT_EXCEEDED:
						GameApplication.Instance.World.Profile.GetUserComponent<PlayerProfileComponent>().RefreshCrmConfig(OnCrmConfigRefreshed);
						return;
					default:
						Root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_body", "menu.error_transaction_failed_limit_title", "menu.common_btn_ok", "menu.common_btn_cancel",null);
						break;
				}
			}
			
			ReleaseThrobber("ShopPurchase");
		}

		/// <summary>
		/// Shows the rewards first, then resumes the notifications suspended in
		/// OnPurchaseConfirmHandler.
		/// </summary>
		private void BlackMarketItemPurchasedConfirmationHandler(object sender, PopUpAnswer args)
		{
			ItemPurchasedConfirmationHandler(sender, args);
			Root.GetBridge<NotificationBridge>().ResumeNotifications("BlackMarketPurchase");
		}

		/// <summary>
		/// Runs for either alert button, so both lead to the rewards screen. The stored rewards are
		/// cleared even when Root is gone.
		/// </summary>
		private void ItemPurchasedConfirmationHandler(object sender, PopUpAnswer args)
		{
			if (Root != null)
			{
				ShowRewardsScreen(_purchasedRewards);
				Root.GetBridge<PlayerProfileBridge>()?.Profile?.SetHasNewItemsAfterRestartingApp(false);
			}

			_purchasedRewards = null;
		}
		
		/// <summary>
		/// On Confirm, pops every menu above the root class and opens the Inbox.
		/// </summary>
		private void LinkPopUpConfirmationHandler(object sender, PopUpAnswer args)
		{
			if (args.Action == PopUpAnswer.PopUpAction.Confirm && MenuStack != null)
			{
				MenuStack.PopAllAbove(Root.RootClass);
				MenuStack.Push(typeof(Inbox.Inbox), null);
			}
		}
		
		/// <summary>
		/// Adjusts the layout for the selected tab. By default the tab list is 1952 wide under a
		/// 2048 mask. The black-market tab narrows both to 1516, which leaves room for mc_refresh
		/// at X 1520.
		/// </summary>
		private void RefreshDisplay()
		{
			mc_refresh.Visible = false;
			tf_disclaimer.Visible = false;
			
			float listWidth = 1952;
			float tabBarWidth = 2048;
            var listContentBounds = new Rectangle(0, 0, listWidth, 144);
			var listViewBounds = new Rectangle(0, 0, tabBarWidth, 144);

			if (list_tabs.SelectedIndex == _shopBridge.GetCategoryIndex("menu.shop_tab_blackmarket"))
			{
				mc_refresh.Visible = true;
				
				listWidth = 1516;
				listContentBounds = new Rectangle(0, 0, listWidth, 144);
				listViewBounds = listContentBounds;
				
				Currencies = new List<string>{"Soft", "Hard"};
			}
			else if (list_tabs.SelectedIndex == _shopBridge.GetCategoryIndex("menu.shop_tab_ads"))
			{
				
				Currencies = new List<string>{"Soft", "Hard"};
				tf_disclaimer.Visible = true;
			}
			else if (list_tabs.SelectedIndex == _shopBridge.GetCategoryIndex("menu.shop_tab_pvp"))
			{
				Currencies = new List<string>{"Soft", "Hard", "Pvp"};
			}
			else if (list_tabs.SelectedIndex == _shopBridge.GetCategoryIndex("menu.shop_tab_guild"))
			{
				Currencies = new List<string>{"Soft", "Hard", "GuildCurrency"};
			}
			else
			{
				Currencies = new List<string>{"Soft", "Hard"};
			}
			
			// Currencies is set first, so the freemium bar shows the current tab's currencies.
			RefreshFreemiumBarDisplay();

			list_tabs.ListBounds = listContentBounds;
			list_tabs.ViewBounds = listContentBounds;
			
			list_tabs.ListMask.Width = listViewBounds.Width;

			DisplayObject[] displayObjectss = list_tabs.GetAllDisplayItems();

			for (int i = 0; i < displayObjectss.Length; i++)
			{
				CommonTabButton menuButton = displayObjectss[i] as CommonTabButton;

				menuButton.ShowRedDot = false;
				// A tab gets a red dot if it is the black-market tab while the market is expired
				// and the player is level 8 or higher, or if its index i has any promo product.
				menuButton.ShowRedDot =
					(menuButton.LabelID.ToLower().Contains("menu.shop_tab_blackmarket")	
					 && _shopBridge.IsBlackMarketExpired()
					 && Root.GetBridge<PlayerProfileBridge>().GetPlayerLevel() >= 8) || _shopBridge.HasAnyPromoProductByCategoryIndex(i);
			}
			
			// The purchase button of the first item is registered again as the tutorial target;
			// the old registration is removed first.
			ShopItemView displayItem = list_shop.GetItemByDataIndex(0) as ShopItemView;
			if (displayItem != null)
			{
				TutorialBridgeRef.UnregisterTarget("shop_btn_purchase");
				TutorialBridgeRef.RegisterTarget(
					"shop_btn_purchase",
					displayItem.AssetPurchaseButton,
					0,
					0);
			}
		}

		/// <summary>
		/// Skips real-money items and checks the balance again, so nothing opens if the player can
		/// now afford the cost.
		/// </summary>
		private void ShowNotEnoughCurrencyPopUp(string currencyId, int cost)
		{
			PlayerProfileBridge playerProfileBridge = Root.GetBridge<PlayerProfileBridge>();

			if (currencyId != "RealMoney" && !playerProfileBridge.HasEnoughCurrency(currencyId, cost))
			{
				mc_notEnoughCurrencyPopUp = new NotEnoughCurrencyPopUp(currencyId, MenuStack, cost, Root);
				mc_notEnoughCurrencyPopUp.Name = "mc_popUp";
				Root.LayerPopUps.AddChild(mc_notEnoughCurrencyPopUp);
				mc_notEnoughCurrencyPopUp.Show();
			}
		}

		private void RefreshTabsData()
		{
			list_tabs.ItemCount = _shopBridge.GetCategoryCount();
		}

		/// <summary>
		/// Does nothing without tabs and selects tab 0 if none is selected. Scale and position are
		/// set before ItemCount because ShopItemCreationHandler reads the scale as items are
		/// created.
		/// </summary>
		private void RefreshData()
		{
			if (list_tabs.ItemCount == 0)
			{
				return;
			}
			
			if (list_tabs.SelectedIndex < 0 && list_tabs.ItemCount > 0)
			{
				list_tabs.SelectedIndex = 0;
			}
			
			list_shop.Setting.ItemScale = (list_tabs.SelectedIndex == _shopBridge.GetCategoryIndex("menu.shop_tab_ads") ? 0.9f : 1f);
			list_shop.Y = (list_tabs.SelectedIndex == _shopBridge.GetCategoryIndex("menu.shop_tab_ads") ? 218 : 128);
			
			list_shop.ItemCount = _shopBridge.GetItemCount(list_tabs.SelectedIndex);
		}

		/// <summary>
		/// The shop pointcut states are requested without a callback. The incentivize button is
		/// shown until GetBlackMarketRefreshAdCallback reports the real state.
		/// </summary>
		private void RefreshAdsData()
		{
			Root.GetBridge<LiveOpsBridge>().GetAdsState(_shopBridge.GetAdPointcuts(), null, taskTokenSource.Token);
			Root.GetBridge<LiveOpsBridge>().GetAdState("pointcut_blackmarket_refresh", GetBlackMarketRefreshAdCallback, taskTokenSource.Token);
			
			btn_incentivize.Visible = true;
			btn_refresh.Visible = false;
		}
        
		/// <summary>
		/// Stores the returned ad state in LiveOpsBridge before choosing which refresh button to
		/// show.
		/// </summary>
		private void GetBlackMarketRefreshAdCallback(GameAdsComponent.AdsRequestResponse obj)
		{
			if (Root == null)
			{
				return;
			}
			
			Root.GetBridge<LiveOpsBridge>().UpdateAdState("pointcut_blackmarket_refresh", obj.AdState);
			RefreshBlackmarketRefreshDisplay(obj.AdState);
		}
		
		private void RefreshBlackmarketRefreshDisplay(GameAdsComponent.AdState state)
		{
			// Only an ENABLED ad state shows the ad button; every other state shows the paid
			// button.
			btn_incentivize.Visible = state == GameAdsComponent.AdState.ENABLED;
			btn_refresh.Visible = !(state == GameAdsComponent.AdState.ENABLED);
		}
		
		/// <summary>
		/// Scrolling resumes at once, and the Throbber transaction ends when a 100-long tween
		/// completes. The tween uses this as its cancellation token, so OnPop can kill it. Nothing
		/// happens while the view is off stage.
		/// </summary>
		private void ReleaseThrobber(string key)
		{
			if (Stage == null || Root == null)
			{
				return;
			}
			
			list_shop.ResumeScrolling();

			TweenMax.To(this, 100, new { OnComplete = new TweenDelegate(delegate(ITween tween, object param){ ((Throbber)param).TransactionEnd(key); }), OnCompleteParam = Root.GetControl<Throbber>(), CancellationToken = this });
		}
	}
}
