/*
 * Builds and drives a social menu in which a horizontal tab strip chooses which bridge category
 * fills a vertical scrollable list, with a search box shown only for one category. On first focus
 * it sizes the tabs from the bridge's category count, selects the tab given by the push parameter,
 * and starts a friends refresh behind a throbber. The refresh callback and the bridge's refresh
 * event both rebuild SocialList and the list's item count through RefreshData. Each bound list
 * item gets delegates whose handlers start a bridge request; each callback ends its throbber
 * transaction by the same name, alerts on timeout or error, and otherwise refreshes the data. With
 * the sent-requests debug tweak off, one category has no tab, so tab indices of 2 or more are
 * shifted up by one to reach bridge categories.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using static Game.GameSocialComponent;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using static Ixtarex.OnlinePlatform.SocialApi;
using UserInterface.Assets;
using UserInterface.Bridges;
using UserInterface.Bridges.NotificationBridge;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Social;
using UserInterface.Bridges.Social.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using static UserInterface.Config.Global;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Social;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Social.Controls;
using UserInterface.Utilities;

using Ixtarex.Aspects;

namespace UserInterface.Menus.Social
{
	public class Social : MenuBase
	{
		#region --- VARIABLES ---

		/// <summary>
		/// Set only on push when a parameter is given; the as-cast leaves it null for any other
		/// parameter type, and OnFocusIn then falls back to tab 0.
		/// </summary>
		[FastAccess(Name = "_param")]					private SocialMenuParam _param;
		[FastAccess(Name = "_socialBridge")]			private SocialBridge _socialBridge;

		/// <summary>
		/// Replaced on every RefreshData with the bridge's list for the selected category;
		/// SocialItemDataHandler indexes it by item index, so the list's ItemCount must always come
		/// from this same list's Count.
		/// </summary>
		[FastAccess(Name = "SocialList")]				private List<SocialItemVO> SocialList;

		[FastAccess(Name = "mc_searchBg")]				private Sprite mc_searchBg;
		[FastAccess(Name = "mc_searchLabel")]			private Sprite mc_searchLabel;
		[FastAccess(Name = "tf_inputLabel")]			private TextBase tf_inputLabel;
		[FastAccess(Name = "tf_input")] 				private TextBase tf_input;
		/// <summary>
		/// Almost fully transparent sprite drawn over the search background, so touches on the
		/// search box reach HitzoneTouchEndHandler and give focus to the input.
		/// </summary>
		[FastAccess(Name = "mc_inputHitzone")]			private Sprite mc_inputHitzone;
		[FastAccess(Name = "btn_search")] 				private SimpleButton btn_search;
		[FastAccess(Name = "tf_desc")]					private TextBase tf_desc;
		[FastAccess(Name = "mc_separator")]				private BitmapBase mc_separator;

		[FastAccess(Name = "tf_emptyList")] 			private TextBase tf_emptyList;
		[FastAccess(Name = "list_socialItems")]			private ScrollableListBase list_socialItems;

		[FastAccess(Name = "list_tabs")] 				private ScrollableListBase list_tabs;
		[FastAccess(Name = "btn_manage")]				private SimpleButton btn_manage;

		/// <summary>
		/// Id passed to the most recent SendRequest; SendRequestCallback removes it from the
		/// bridge's sent-request ids on failure, and a second send before the first callback
		/// overwrites it.
		/// </summary>
		[FastAccess(Name = "LastRequestId")]			private string LastRequestId = "";
		/// <summary>
		/// Toggled by the manage button, reset to false on every tab selection, and copied into
		/// each item when it is bound.
		/// </summary>
		[FastAccess(Name = "IsManagingFriends")]		public bool IsManagingFriends { get; set; }

		#endregion

		#region --- ACCESSORS ---


		#endregion

		#region --- NATIVE CALLS & CACHING ---

		#endregion

		#region --- FUNCTIONS ---
		
		public Social()
		{
			Name = "menu_social";
			TitleStrId = "menu.main_btn_friends";
		}

		protected override void Init()
		{
			base.Init();


            // These starting list and view bounds are replaced in RefreshDisplay, which sets both
            // bounds and the mask for each category.
            list_socialItems = new ScrollableListBase(ListStrategies.Vertical, typeof(SocialItem),
                new Rectangle(-3, -3, 1955, 878),
				new Rectangle(0, 0, 1952, 875), 1, 2,
				26, 32);
            list_socialItems.Name = "list_socialItems";
            list_socialItems.X = 48;
            list_socialItems.Y = 176;

			list_socialItems.AddMask();
			AddChild(list_socialItems);


			tf_emptyList = new TextBase();
			tf_emptyList.Name = "tf_emptyList";
			tf_emptyList.X = 50;
			tf_emptyList.Y = 500;
			tf_emptyList.Width = 1998;
			tf_emptyList.FontName = "BebasNeue";
			tf_emptyList.FontSize = 50;
			tf_emptyList.TextColor = 0xEAECF6;
			tf_emptyList.StringID = "menu.social_empty_friends";
			tf_emptyList.Visible = false;
			AddChild(tf_emptyList);


			// Drawn at the list's own position; it and the other search controls stay hidden until
			// RefreshDisplay selects the search category.
			mc_searchBg = Utilities.Draw.DrawRectangle(0, 0, 1550, 89, 0xFFFFFF, null);
			mc_searchBg.Name = "mc_searchBg";
			mc_searchBg.X = 48;
			mc_searchBg.Y = 176;
			mc_searchBg.Visible = false;
			AddChild(mc_searchBg);

			mc_separator = new BitmapBase(menuFriends.friends_addFriends_separator);
			mc_separator.Name = "mc_separator";
			mc_separator.X = 48;
			mc_separator.Y = 349;
			mc_separator.MouseChildren = false;
			mc_separator.MouseEnabled = false;
			mc_separator.Visible = false;
			AddChild(mc_separator);


			tf_desc = new TextBase();
			tf_desc.Name = "tf_desc";
			tf_desc.X = 33;
			tf_desc.Y = 320;
			tf_desc.TextColor = 0x8892C8;
			tf_desc.FontName = "BebasNeue";
			tf_desc.FontSize = 50;
			tf_desc.StringID = "menu.social_search_results";
			tf_desc.Visible = false;
			AddChild(tf_desc);


			btn_search = new SimpleButton(commonButton.btn_large);
			btn_search.Name = "btn_search";
			btn_search.X = 1633;
			btn_search.Y = 168;
			btn_search.LabelID = "menu.social_btn_search";
			btn_search.Visible = false;
			AddChild(btn_search);


			mc_searchLabel = new Sprite();
			mc_searchLabel.Name = "mc_searchLabel";
			mc_searchLabel.X = 94;
			mc_searchLabel.Y = 219;
			mc_searchLabel.MouseChildren = false;
			mc_searchLabel.MouseEnabled = false;
			tf_inputLabel = new TextBase();
			tf_inputLabel.Name = "tf_searchLabel";
			tf_inputLabel.FontName = "Roboto";
			tf_inputLabel.FontSize = 30;
			tf_inputLabel.TextColor = 0x909090;
			tf_inputLabel.X = 30;
			tf_inputLabel.StringID = "menu.social_search_label";
			mc_searchLabel.AddChild(tf_inputLabel);
			
			BitmapBase mc_icon = new BitmapBase(menuFriends.friends_icon_search);
			mc_icon.Name = "mc_icon";
			mc_icon.Center();
			// The icon is centred on the label's origin and nudged 2 pixels down; the placeholder
			// text sits 30 pixels to its right.
			mc_icon.Y += 2;
			mc_searchLabel.AddChild(mc_icon);
			AddChild(mc_searchLabel);
			mc_searchLabel.Visible = false;

			tf_input = new TextBase();
			tf_input.Name = "tf_input";
			tf_input.FontName = "Roboto";
			tf_input.FontSize = 50;
			tf_input.TextColor = 0x3A3532;
			tf_input.Align = TextFormatAlign.Left;
			tf_input.X = 144;
			tf_input.Y = 198;
			tf_input.Width = 1400;
			tf_input.Height = 39;
			// Caps what SearchFriend receives at 12 characters.
			tf_input.MaxChars = 12;
			tf_input.TextfieldType = TextfieldType.Input;
			AddChild(tf_input);

			mc_inputHitzone = new Sprite();
			mc_inputHitzone.Name = "mc_inputHitzone";
			mc_inputHitzone.Graphics.BeginFill(0xFF0000);
			// The search background's bounds are taken in this menu's coordinates, so the hitzone
			// matches the 1550 by 89 box placed at 48,176.
			mc_inputHitzone.Graphics.DrawRect(mc_searchBg.GetBounds(this));
			mc_inputHitzone.Graphics.EndFill();
			mc_inputHitzone.Alpha = 0.001f;
			AddChild(mc_inputHitzone);

			var bottoFrame = new BitmapBase(commonMisc.bottom_frame);
			bottoFrame.Name = "mc_bottom";
			bottoFrame.MouseChildren = false;
			bottoFrame.MouseEnabled = false;
			// Anchors the bottom frame 108 pixels above the master bottom edge, behind the tab
			// strip at Y 1018.
			bottoFrame.Y = Master.Bottom - 108;
			AddChild(bottoFrame);

			Rectangle bounds = new Rectangle(0, 0, 1952, 144);
			list_tabs = new ScrollableListBase(ListStrategies.Horizontal, typeof(CommonTabButton), bounds, bounds, 1, 1, 0, 0);
			list_tabs.Name = "list_tabs";
			list_tabs.Y = 1018;
			list_tabs.AddMask();
			// Tab sounds come from the list; TabsItemDataHandler clears each button's own
			// touch-end sound.
			list_tabs.SfxItemTap = "sfx_ui_tabs";
			AddChild(list_tabs);


			btn_manage = new SimpleButton(commonButton.btn_large);
			btn_manage.Name = "btn_manage";
			btn_manage.X = 1720;
			btn_manage.Y = 1060;
			btn_manage.ScaleX = btn_manage.ScaleY = 0.8f;
			btn_manage.LabelID = "menu.social_btn_manage";
			AddChild(btn_manage);


			// RegisterFocusedListeners and OnFocusIn both dereference this bridge, and Destroy
			// clears it.
			_socialBridge = Root.GetBridge<SocialBridge>();


			RegisterTutorialTarget("social_list_tabs", list_tabs);
		}


		protected override void Destroy()
		{
			// Clears the searched id held by the bridge before dropping the reference, so no
			// search result remains on the bridge after the menu is gone.
			_socialBridge.SearchedFriendFedId = null;
			_socialBridge = null;
			base.Destroy();
		}





		/// <summary>
		/// Every subscription here has a matching removal in UnregisterFocusedListeners; adding one
		/// without the other would stack duplicate handlers on each refocus.
		/// </summary>
		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();


			list_tabs.ItemData += TabsItemDataHandler;
			list_tabs.ItemSelect += TabsItemSelectHandler;
			list_tabs.ItemDeselect += TabsItemDeselectionHandler;

			list_socialItems.ItemData += SocialItemDataHandler;
			list_socialItems.ItemCountSet += SocialItemCountSetHandler;


			// Stage-level capture of every touch begin, so a touch anywhere outside the hitzone
			// takes focus away from the input.
			Stage.CaptureTouchBegin += HitzoneTouchBeginHandler;
			mc_inputHitzone.TouchEnd += HitzoneTouchEndHandler;
			tf_input.TextChanged += InputTextChangedHandler;
			btn_search.TouchEnd += SearchTouchEndHandler;
			btn_manage.TouchEnd += ManageTouchEndHandler;

			_socialBridge.SocialDataRefreshed += OnSocialRefreshedHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();


			list_tabs.ItemData -= TabsItemDataHandler;
			list_tabs.ItemSelect -= TabsItemSelectHandler;
			list_tabs.ItemDeselect -= TabsItemDeselectionHandler;

			list_socialItems.ItemData -= SocialItemDataHandler;
			list_socialItems.ItemCountSet -= SocialItemCountSetHandler;


			Stage.CaptureTouchBegin -= HitzoneTouchBeginHandler;
			mc_inputHitzone.TouchEnd -= HitzoneTouchEndHandler;
			tf_input.TextChanged -= InputTextChangedHandler;
			btn_search.TouchEnd -= SearchTouchEndHandler;
			btn_manage.TouchEnd -= ManageTouchEndHandler;

			_socialBridge.SocialDataRefreshed -= OnSocialRefreshedHandler;
		}





		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);


			if (e.Param != null)
			{
				_param = e.Param as SocialMenuParam;
			}
		}


		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);


			if (!IsDataUpToDate)
			{
				// Marked up to date before the async refresh starts, so a later focus does not
				// start a second refresh.
				IsDataUpToDate = true;

				// Example: a bridge count of 4 with the tweak off gives 3 tabs, and tab 2 then
				// shows bridge category 3.
				list_tabs.ItemCount = _socialBridge.GetCategoryCount() - (DebugTweakers.EnableSocialSentRequests ? 0 : 1);
				// TabIndex is a tab position, not a bridge category, so the same index shift
				// applies to it.
				list_tabs.SelectedIndex = _param != null ? _param.TabIndex : 0;

				// Ended by name in RefreshCallback and in OnSocialRefreshedHandler.
				Root.GetControl<Throbber>().TransactionBegin("RefreshFriends", null, true);
				_socialBridge.RefreshFriends(RefreshCallback);
			}
			else if (MenuStack.TargetMenu is PlayerProfilePopUp)
			{
				// When the stack's target menu is the profile pop-up, the searched id is cleared
				// and the list rebuilt from the bridge.
				Root.GetBridge<SocialBridge>().SearchedFriendFedId = null;
				RefreshData();
			}
		}


		#region EventListeners

		private void HitzoneTouchBeginHandler(object sender, TouchEventArgs touchEvent)
		{
			// Touches that start on the hitzone keep the input focused; any other touch, and a
			// null event, dispatch a focus-out.
			if (touchEvent != null && touchEvent.Target as Sprite == mc_inputHitzone)
			{
				return;
			}

			tf_input.DispatchFocusOut(new FocusEventArgs(true, false));
		}
		private void HitzoneTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// On the MAC platform the input receives a synthetic single-press touch end; every
			// other platform dispatches a focus-in directly.
			if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.MAC)
			{
				tf_input.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.SINGLE_PRESS, true, true, 0, false, Vector2.Zero, Vector2.Zero));
			}
			else
			{
				tf_input.DispatchFocusIn(new FocusEventArgs(true, false));
			}
		}


		private void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var tabButton = e.DisplayItem as CommonTabButton;

			// Selection is taken from the list's selected index on every bind instead of being
			// kept on the button.
			tabButton.IsSelected = list_tabs.SelectedIndex == e.ItemIndex;
			tabButton.SfxTouchEnd = null;

			var index = e.ItemIndex;
			// Maps tab position to bridge category: tabs 0 and 1 map unchanged, tab 2 maps to
			// category 3, and so on.
			if (!DebugTweakers.EnableSocialSentRequests && index >= 2)
			{
				index++;
			}

			tabButton.LabelID = _socialBridge.GetCategoryStringId(index);
		}

		private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			var tabButton = e.DisplayItem as CommonTabButton;

			tabButton.IsSelected = true;

			this.IsManagingFriends = false;
			// Tab position 1 is below the shift, so it is always category 1; RefreshData may show
			// the dot again from HasAnyPendingRequest.
			if (e.ItemIndex == 1)
				tabButton.ShowRedDot = false;

			// RefreshData must run first, because RefreshDisplay reads SocialList.Count for
			// category 0.
			RefreshData();
			RefreshDisplay();
			RefreshInputState();
		}

		private void TabsItemDeselectionHandler(object sender, ListViewItemEventArgs e)
		{
			var tabButton = e.DisplayItem as CommonTabButton;

			tabButton.IsSelected = false;
		}


		private void SocialItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var socialItem = e.DisplayItem as SocialItem;

			// Valid only while the list's ItemCount equals SocialList.Count, which RefreshData
			// keeps.
			socialItem.ItemVO = SocialList[e.ItemIndex];
			socialItem.IsManaging = IsManagingFriends;

			socialItem.RefreshDisplay();

			// The add button stops taking input once the bridge reports the friend limit is
			// reached.
			socialItem.AssetAddBtn.MouseEnabled = !_socialBridge.HasMaximumFriends();

			// Every bind reassigns the item's callbacks, so each item always calls into this menu.
			socialItem.PendingRequestMethod = SendPendingRequestAnswer;
			socialItem.CancelSentRequestMethod = CancelSentRequest;
			socialItem.SendRequestMethod = SendRequest;
			socialItem.GiftMethod = SendGift;
			socialItem.RemoveFriendMethod = RemoveFriend;

            socialItem.ShowProfileMethod = ShowProfile;
		}

        private void ShowProfile(string fedId)
        {
            Root?.GetBridge<PlayerProfileBridge>().ShowPlayerProfile(fedId);
        }

		private void SocialItemCountSetHandler(object sender, EventArgs e)
		{
			// Shows the empty-state text when the list's count is zero or below; RefreshDisplay
			// chooses its string per category.
			tf_emptyList.Visible = list_socialItems.ItemCount <= 0;
		}


		private void InputTextFocusInHandler(object sender, FocusEventArgs e)
		{
			Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
			tf_inputLabel.Visible = false;
		}

		private void InputTextFocusOutHandler(object sender, FocusEventArgs e)
		{
			RefreshInputState();
		}

		private void InputTextChangedHandler(object sender, EventArgs args)
		{
			RefreshInputState();

			// Editing the text after a search drops the searched id and rebuilds the list, so the
			// old result no longer matches the input.
			if (!string.IsNullOrEmpty(_socialBridge.SearchedFriendFedId))
			{
				_socialBridge.SearchedFriendFedId = null;
				RefreshData();
			}
		}

		private void SearchTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Root.GetControl<Throbber>().TransactionBegin("SearchFriend", null, true);
			// Text is sent untrimmed; RefreshInputState keeps this button disabled while the
			// trimmed text is empty.
			_socialBridge.SearchFriend(tf_input.PlainText, SearchFriendCallback);
		}

		private void ManageTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			IsManagingFriends = !IsManagingFriends;

			// RefreshData resets the item count, and items read IsManagingFriends when they are
			// bound.
			RefreshData();
		}

		private void OnSocialRefreshedHandler(object sender, BridgeEventArgs args)
		{
			// Ends the same transaction RefreshCallback ends, so either path clears the throbber.
			Root.GetControl<Throbber>().TransactionEnd("RefreshFriends");
			RefreshData();
		}

		private void RefreshCallback(UserInterfaceRequestResponse obj)
		{
			Root.GetControl<Throbber>().TransactionEnd("RefreshFriends");

			if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
			{
				Root.TimeoutAlert();
				return;
			}

			if (obj.Status == UserInterfaceRequestResponse.RequestStatus.ERROR)
			{
				// An error shows an alert only when the bridge is no longer refreshing.
				if (!_socialBridge.IsRefreshing)
				{
					Root.UnknownAlert();
				}
				return;
			}

			RefreshData();
		}
		#endregion

		#region Data binding

		private void RefreshData()
		{
			var selectedIndex = list_tabs.SelectedIndex;
			// Same tab-to-category shift as TabsItemDataHandler.
			if (!DebugTweakers.EnableSocialSentRequests && selectedIndex >= 2)
			{
				selectedIndex++;
			}

			SocialList = _socialBridge.GetSocialItemList(selectedIndex);
			list_socialItems.ItemCount = SocialList.Count;

			// Data index 1 is the pending-requests tab; the lookup can return null, which the
			// check covers.
			var tabButton = list_tabs.GetItemByDataIndex(1) as CommonTabButton;
			if (tabButton != null)
			{
				tabButton.ShowRedDot = _socialBridge.HasAnyPendingRequest();
			}
		}

		private void RefreshDisplay()
		{
			Rectangle bounds;

			var maskObject = list_socialItems.GetChildByName("mask");

			var selectedIndex = list_tabs.SelectedIndex;
			if (!DebugTweakers.EnableSocialSentRequests && selectedIndex >= 2)
			{
				selectedIndex++;
			}

			// Cases follow bridge categories after the shift; with the tweak off, tab 2 reaches
			// case 3, the search layout.
			switch (selectedIndex)
			{
				case 0:
					tf_emptyList.StringID = "menu.social_empty_friends";
					// The manage button takes input only when there is at least one friend.
					btn_manage.MouseEnabled = SocialList.Count > 0;
					break;
				case 1:
					tf_emptyList.StringID = "menu.social_empty_requests_pending";
					break;
				case 2:
					tf_emptyList.StringID = "menu.social_empty_requests_sent";
					break;
				case 3:
					
					// Search layout: the list area starts 192 pixels down and is 690 high, leaving
					// room for the search box, separator and header above it.
					tf_emptyList.Y = 650;
					tf_emptyList.StringID = "menu.social_empty_searched_friends";

					bounds = list_socialItems.ListBounds;
					bounds.Top = 192;
					bounds.Height = 690;
					list_socialItems.ListBounds = bounds;
					bounds = list_socialItems.ViewBounds;
					bounds.Top = 195;
					bounds.Height = 690;
					list_socialItems.ViewBounds = bounds;
					
					maskObject.Y = 192;
					maskObject.Height = 690;
					list_socialItems.SetHitzone();
					
					// SearchFriendCallback later changes this header to the results string after a
					// successful search.
					tf_desc.StringID = "menu.social_suggested_friends";
					break;
			}

			// Every other category restores the full-height layout; without this block the list
			// would stay shrunk after leaving the search tab.
			if (selectedIndex != 3)
			{
				tf_emptyList.Y = 500;

				list_socialItems.Y = 176;

				bounds = list_socialItems.ListBounds;
				bounds.Top = -63;
				bounds.Height = 945;
				list_socialItems.ListBounds = bounds;
				bounds = list_socialItems.ViewBounds;
				bounds.Top = 0;
				bounds.Height = 925;
				list_socialItems.ViewBounds = bounds;
				
				list_socialItems.SetHitzone();
				maskObject.Y = -60;
				maskObject.Height = 945;
			}
			
			// Search controls appear only for category 3, and the manage button only for category
			// 0.
			mc_searchBg.Visible = selectedIndex == 3;
			mc_searchLabel.Visible = selectedIndex == 3;
			tf_input.Visible = selectedIndex == 3;
			tf_desc.Visible = selectedIndex == 3;
			mc_separator.Visible = selectedIndex == 3;
			mc_inputHitzone.Visible = selectedIndex == 3;
			btn_search.Visible = selectedIndex == 3;
			btn_manage.Visible = selectedIndex == 0;
		}

		private void RefreshInputState()
		{
			// Example: input of three spaces trims to length 0, so the placeholder shows and the
			// search button stops taking input.
			tf_inputLabel.Visible = tf_input.PlainText.Trim().Length == 0;
			btn_search.MouseEnabled = btn_search.MouseChildren = !tf_inputLabel.Visible;
		}

		#endregion

		#region Server requests callbacks

		private void SendPendingRequestAnswer(RequestOperation operation, string id)
		{
			Root.GetControl<Throbber>().TransactionBegin("SendFriendPendingRequest", null, true);
			// The answer goes through the bridge, and PendingRequestAnswerCallback ends the
			// throbber transaction opened here.
			_socialBridge.SendPendingRequestAnswer(operation, id, PendingRequestAnswerCallback);
		}

		private void PendingRequestAnswerCallback(SocialRequestResponse obj)
		{
			Root.GetControl<Throbber>().TransactionEnd("SendFriendPendingRequest");

			if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
			{
				Root.TimeoutAlert();
			}
			else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.ERROR)
			{
				// Hitting the friend limit gets its own alert; any other error gets the generic
				// one.
				if (obj.SubStatus == FriendRequestStatus.TOO_MANY_FRIENDS)
				{
					Root.GetControl<GenericAlert>().Alert("menu.error_friends_too_many_friends", "menu.error_friend_request_title",
						"menu.common_btn_ok", "menu.common_btn_cancel");
				}
				else
				{
					Root.UnknownAlert();
				}
			}
			else
			{
				RefreshData();
			}
		}

		private void CancelSentRequest(string id)
		{
			Root.GetControl<Throbber>().TransactionBegin("CancelSentFriendRequest", null, true);
			_socialBridge.CancelSentRequest(id, CancelSentRequestCallback);
		}

		private void CancelSentRequestCallback(SocialRequestResponse obj)
		{
			Root.GetControl<Throbber>().TransactionEnd("CancelSentFriendRequest");

			if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
			{
				Root.TimeoutAlert();
			}
			else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.ERROR)
			{
				Root.UnknownAlert();
			}
			else
			{
				RefreshData();
			}
		}

		private void SendRequest(string id)
		{
			// A player who already has a pending request with us gets an alert instead of a new
			// request.
			if (_socialBridge.HasAnyPendingRequest(id))
			{
				Root.GetControl<GenericAlert>().Alert("menu.error_friends_players_already_pending", "menu.error_friend_request_title",
					"menu.common_btn_ok", "menu.common_btn_cancel");
			}
			else
			{
				LastRequestId = id;
				// Notifications stay suspended under this key until onPopupCloseHandler runs: at
				// once on any non-OK outcome, or when the success alert closes.
				Root.GetBridge<NotificationBridge>().SuspendNotifications("SendFriendRequest");

				Root.GetControl<Throbber>().TransactionBegin("SendFriendRequest", null, true);
				// The menu's name goes with the request as its third argument.
				_socialBridge.SendFriendRequest(id, SendRequestCallback, this.Name);
			}
		}
		
		private void SendRequestCallback(SocialRequestResponse obj)
		{
			Root.GetControl<Throbber>().TransactionEnd("SendFriendRequest");

			if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
			{
				// A timed-out request drops LastRequestId from the bridge's sent ids before
				// notifications resume and the timeout alert shows.
				_socialBridge.RemoveSentFriendRequestId(LastRequestId);

				onPopupCloseHandler(null, null);
				Root.TimeoutAlert();
			}
			else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.ERROR)
			{
				_socialBridge.RemoveSentFriendRequestId(LastRequestId);
				
				onPopupCloseHandler(null, null);
				if (obj.SubStatus == FriendRequestStatus.ALREADY_SENT)
				{
					Root.GetControl<GenericAlert>().Alert("menu.error_friends_request_already_sent", "menu.error_friend_request_title",
						"menu.common_btn_ok", "menu.common_btn_cancel");
				}
				else if (obj.SubStatus == FriendRequestStatus.TOO_MANY_FRIENDS)
				{
					Root.GetControl<GenericAlert>().Alert("menu.error_friends_too_many_friends", "menu.error_friend_request_title",
						"menu.common_btn_ok", "menu.common_btn_cancel");
				}
				else
				{
					Root.UnknownAlert();
				}
			}
			else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.OK)
			{
				Root.GetControl<GenericAlert>().Alert("menu.social_friend_request_sent_body", "menu.social_friend_request_sent_title",
					"menu.common_btn_ok", "menu.common_btn_cancel", onPopupCloseHandler);
				// On success the searched id is cleared, so the rebuilt list no longer holds the
				// search result.
				Root.GetBridge<SocialBridge>().SearchedFriendFedId = null;


				RefreshData();
			}
			else
			{
				// Any status other than Timeout, ERROR or OK is handled like a failure, then the
				// search is cleared and the list rebuilt.
				_socialBridge.RemoveSentFriendRequestId(LastRequestId);

				onPopupCloseHandler(null, null);
				Root.GetBridge<SocialBridge>().SearchedFriendFedId = null;


				RefreshData();
			}
		}

		/// <summary>
		/// Called with null arguments from failure paths and as the close handler of the success
		/// alert; both resume the key suspended in SendRequest.
		/// </summary>
		private void onPopupCloseHandler(object sender, PopUpAnswer args)
		{
			Root.GetBridge<NotificationBridge>().ResumeNotifications("SendFriendRequest");
		}
		
		private void SendGift(string id)
		{
			Root.GetControl<Throbber>().TransactionBegin("SendFriendGift", null, true);
			// GiftCallback ends the transaction and refreshes on success, so gift state in the
			// list follows the bridge.
			_socialBridge.SendGift(id, GiftCallback);
		}

		private void GiftCallback(SendGiftResponse obj)
		{
			Root.GetControl<Throbber>().TransactionEnd("SendFriendGift");

			if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
			{
				Root.TimeoutAlert();
			}
			else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.ERROR)
			{
				Root.UnknownAlert();
			}
			else
			{
				RefreshData();
			}
		}

		private void RemoveFriend(string id)
		{
			Root.GetControl<Throbber>().TransactionBegin("RemoveFriend", null, true);
			// On success RemoveFriendCallback rebuilds the list, so a removed friend leaves the
			// list.
			_socialBridge.RemoveFriend(id, RemoveFriendCallback);
		}

		private void RemoveFriendCallback(SocialRequestResponse obj)
		{
			Root.GetControl<Throbber>().TransactionEnd("RemoveFriend");

			if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
			{
				Root.TimeoutAlert();
			}
			else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.ERROR)
			{
				Root.UnknownAlert();
			}
			else
			{
				RefreshData();
			}
		}

		private void SearchFriendCallback(SuggestedFriendListResponse obj)
		{
			Root.GetControl<Throbber>().TransactionEnd("SearchFriend");

			if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
			{
				Root.TimeoutAlert();
			}
			else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.ERROR)
			{
				// A FAILED substatus means the search found no one and gets its own alert; other
				// errors get the generic alert.
				if (obj.SubStatus == FriendRequestStatus.FAILED)
				{
					Root.GetControl<GenericAlert>().Alert("menu.social_empty_searched_friends", "menu.social_addfriend_error_search_empty_title",
						"menu.common_btn_ok", "menu.common_btn_cancel");
				}
				else
				{
					Root.UnknownAlert();
				}
			}
			else
			{
				// Keeps the first suggested friend's FedId, or null if the list is null or empty;
				// RefreshData then reads the bridge list for the selected category.
				_socialBridge.SearchedFriendFedId = obj.SuggestedFriends?.FirstOrDefault()?.FedId;
				tf_desc.StringID = "menu.social_search_results";

				RefreshData();
			}
		}
		#endregion

        #endregion
    }
}
