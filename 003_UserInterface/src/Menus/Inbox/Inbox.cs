/*
 * Displays the player's inbox as a scrolling message list beside a body panel for the selected
 * message, with buttons to claim one message's rewards, claim all rewards, or remove read
 * messages. Message data lives in InboxBridge: RefreshData reloads it and sets the list's item
 * count, and MessageItemDataHandler fills each row by reading the bridge at that row's item index.
 * Each server action opens a named Throbber transaction and calls the bridge with a callback. That
 * callback closes the same transaction name, refreshes the list and selection, and may push the
 * Rewards menu or show an alert. Listeners are attached only while the menu is focused, and
 * OnFocusIn reloads data only when IsDataUpToDate is false.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Assets;
using UserInterface.Bridges.Inbox;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Rewards;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;

namespace UserInterface.Menus.Inbox
{
    public class Inbox : MenuBase, IFastAccess
    {
        /// <summary>
        /// Resolved in Init and set to null in Destroy; RefreshData and RefreshFreeiumBar check for
        /// null, so after Destroy they do nothing.
        /// </summary>
        [FastAccess]
        private InboxBridge _inboxBridge;
        private const int MSG_LIST_X = 48;
        private const int MSG_LIST_Y = 176;
        private const int MSG_BODY_X = 1047;
        private const int MSG_BODY_Y = 176;
        private const int CLAIM_ALL_BTN_X = 1780;
        private const int CLAIM_ALL_BTN_Y = 1068;
        private const int REFRESH_BTN_X = 1545;
        private const int REFRESH_BTN_Y = 1068;
        [FastAccess]
        private ScrollableListBase list_message;
        [FastAccess]
        private Controls.InboxMessageBody messageBody;
        [FastAccess]
        private SimpleButton btn_refresh;
        [FastAccess]
        private SimpleButton btn_claimAll;
        [FastAccess]
        private TextBase tf_empty;

        public Inbox()
        {
            base.Name = "menu_inbox";
            TitleStrId = "menu.main_btn_inbox";
            Mockup = @"dh6_inbox_v1.png";
            ViewId = "menu_inbox";
        }

        /// <summary>
        /// Builds every child control in code. The empty-inbox text sits at the list's X position
        /// (48), so it shows in the list's area when there are no messages.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            _inboxBridge = Root.GetBridge<InboxBridge>();

            tf_empty = new TextBase();
            tf_empty.Name = "tf_empty";
            tf_empty.FontName = "BebasNeue";
            tf_empty.FontSize = 100;
            tf_empty.TextColor = 0xEAECF6;
            tf_empty.Width = 974;
            tf_empty.X = 48;
            tf_empty.Y = 550;
            tf_empty.StringID = "menu.inbox_no_messages";
            tf_empty.Visible = false;

            // Messages list
            list_message = new ScrollableListBase(new TopAlignedList(), typeof(Controls.InboxMessageItem), new Rectangle(0, -30, 1024, 1043), new Rectangle(0, 0, 1024, 876));
            list_message.Name = "list_message";
            list_message.X = MSG_LIST_X;
            list_message.Y = MSG_LIST_Y;
            list_message.AddMask(new Rectangle(-30, -65, 1054, 1043));
            // The list's own select, deselect and tap sounds are cleared; MessageItemSelectHandler
            // plays its own sound, and only in some cases.
            list_message.SfxItemSelect = null;
            list_message.SfxItemDeselect = null;
            list_message.SfxItemTap = null;

            // Message body
            messageBody = new Controls.InboxMessageBody();
            messageBody.Name = "mc_messageBody";
            messageBody.X = MSG_BODY_X;
            messageBody.Y = MSG_BODY_Y;

            // Claim all btn
            btn_claimAll = new SimpleButton( commonButton.btn_large);
            btn_claimAll.Name = "btn_claimAll";
            btn_claimAll.LabelID = "menu.inbox_btn_claim_all";
            btn_claimAll.X = 1629;
            btn_claimAll.Y = 1018;
            btn_claimAll.SfxTouchEnd = "sfx_ui_button_claim_reward";

            // Refresh button
            btn_refresh = new SimpleButton( commonButton.btn_large);
            btn_refresh.Name = "btn_refresh";
            btn_refresh.LabelID = "menu.inbox_btn_clean_up";
            btn_refresh.SfxTouchEnd = "sfx_ui_confirm";
            btn_refresh.X = 1220;
            btn_refresh.Y = 1018;

            // Children are added in this order, so tf_empty is added before the list and the
            // buttons are added last.
            this.AddChild(tf_empty);
            this.AddChild(list_message);
            this.AddChild(messageBody);
            this.AddChild(btn_claimAll);
            this.AddChild(btn_refresh);
        }

        protected override void Destroy()
        {
            base.Destroy();
            _inboxBridge = null;
        }

        /// <summary>
        /// Every subscription made here has a matching unsubscription in
        /// UnregisterFocusedListeners. If one were missing, refocusing would attach a second copy
        /// of that handler, and each event would then run it twice.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            list_message.ItemData += MessageItemDataHandler;
            list_message.ItemSelect += MessageItemSelectHandler;
            list_message.ItemDeselect += MessageItemDeselectionHandler;

            messageBody.Btn_claim.TouchEnd += ClaimBtnTouchEndHandler;
            messageBody.Btn_go.TouchEnd += GoBtnTouchEndHandler;

            btn_claimAll.TouchEnd += ClaimAllBtnTouchEndHandler;
            btn_refresh.TouchEnd += RefreshBtnTouchEndHandler;

            messageBody.RegisterListeners();
        }
        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            list_message.ItemData -= MessageItemDataHandler;
            list_message.ItemSelect -= MessageItemSelectHandler;
            list_message.ItemDeselect -= MessageItemDeselectionHandler;

            messageBody.Btn_claim.TouchEnd -= ClaimBtnTouchEndHandler;
            btn_claimAll.TouchEnd -= ClaimAllBtnTouchEndHandler;
            btn_refresh.TouchEnd -= RefreshBtnTouchEndHandler;
            messageBody.Btn_go.TouchEnd -= GoBtnTouchEndHandler;

            messageBody.UnregisterListeners();
        }

        /// <summary>
        /// Reloads only when IsDataUpToDate is false. The first message is selected before
        /// SetAllMessageRead is called and before the flag is set, so the select sound in
        /// MessageItemSelectHandler is skipped for this selection. With no messages, the body is
        /// cleared instead.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            if (!IsDataUpToDate)
            {
                RefreshData();
                if (list_message.ItemCount > 0)
                {
                    list_message.SelectedIndex = 0;
                }
                else
                {
                    messageBody.MessageVO = null;
                }
                _inboxBridge.SetAllMessageRead();
                IsDataUpToDate = true;
            }
        }

        /// <summary>
        /// Claims the rewards of the currently selected message. If no item exists at the selected
        /// data index, or the item has no data, nothing is sent and no throbber is started.
        /// </summary>
        private void ClaimBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            var item = list_message.GetItemByDataIndex(list_message.SelectedIndex) as Controls.InboxMessageItem;
            if (item == null || item.ItemVO == null)
            {
                return;
            }

            _inboxBridge.Claim(item.ItemVO.Id, OnClaimInboxMessageHandler);
            Root.GetControl<Throbber>().TransactionBegin("InboxClaim", messageBody.Btn_claim, true);
        }
        /// <summary>
        /// Returns early when Root is null, for example when the menu has gone away while the
        /// request was pending. On a Claimed result, the local copy is marked claimed, and the list
        /// row and body are redrawn. The Rewards menu is pushed only if the message has at least
        /// one reward. Any other result reloads the data and shows a canceled-transaction alert.
        /// Every non-null-Root path then updates the title counts and the claim-all button state.
        /// </summary>
        private void OnClaimInboxMessageHandler(Game.ClaimInboxMessageResponse obj)
        {
            if (Root == null)
            {
                return;
            }

            Root.GetControl<Throbber>().TransactionEnd("InboxClaim");

            if (obj.SubStatus == Game.InboxMessage.ClaimResult.Claimed)
            {
                var item = list_message.GetItemByDataIndex(list_message.SelectedIndex) as Controls.InboxMessageItem;
                if (item != null && item.ItemVO != null && item.ItemVO.Rewards != null && item.ItemVO.Rewards.Count > 0)
                {
                    item.ItemVO.IsClaimed = true;
                    item.RefreshDisplay();

                    // The same data object is assigned to the body again, so the body shows the
                    // claimed state that was just set.
                    messageBody.MessageVO = item.ItemVO;

                    MenuStack.Push(typeof(Rewards), new RewardsParams(item.ItemVO.Rewards));
                }
            }
            else
            {
                RefreshData();
                Root.GetControl<GenericAlert>().Alert("menu.error_transaction_canceled_body", "menu.error_shop_title_generic", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true);
            }
            RefreshFreeiumBar();
            btn_claimAll.MouseEnabled = _inboxBridge.HasUnclaimedRewards(-1);
            btn_claimAll.MouseChildren = btn_claimAll.MouseEnabled;
        }
        /// <summary>
        /// Handles three outcomes. A CONNECTIVITY status shows the timeout alert, and a Claimed
        /// sub-status reloads the data and shows the grouped rewards. Any other result shows the
        /// nothing-to-claim alert. The InboxClaimAll throbber is ended after whichever branch ran,
        /// but not when Root is null.
        /// </summary>
        private void OnClaimAllInboxMessageHandler(Game.ClaimAllInboxMessagesResponse obj)
        {
            if (Root == null)
            {
                return;
            }

            if (obj.Status == Game.UserInterfaceRequestResponse.RequestStatus.CONNECTIVITY)
            {
                Root.TimeoutAlert();
            }
            else if (obj.SubStatus == Game.InboxMessage.ClaimResult.Claimed)
            {
                RefreshData();
                if (list_message.ItemCount > 0)
                {
                    // Unlike OnFocusIn, this first-item selection is made with the list's IsMute
                    // flag set, and the flag is cleared right after.
                    list_message.IsMute = true;
                    list_message.SelectedIndex = 0;
                    list_message.IsMute = false;
                }
                else
                {
                    messageBody.MessageVO = null;
                }

                var inventoryBridge = Root.GetBridge<InventoryBridge>();
                var rewardsVO = new List<RewardVO>();

                // Same-type, same-id rewards are first merged by GetGroupedRewards. Champion
                // rewards are then merged by HeroID: an earlier entry for the same hero is
                // removed, and the new entry's Amount becomes the earlier Amount plus one. For
                // example, two rewards for one hero, the first with Amount 1, end as one entry
                // with Amount 2.
                foreach (var reward in GetGroupedRewards(obj.Rewards))
                {
                    var vo = new RewardVO(reward, inventoryBridge, false);
                    if (vo.Type == RewardType.Champion)
                    {
                        var other = rewardsVO.Find(x => (x.ChampionVO != null && x.ChampionVO != null && x.ChampionVO.HeroID == vo.ChampionVO.HeroID));
                        if (other != null)
                        {
                            rewardsVO.Remove(other);
                            vo.Amount = other.Amount + 1;
                        }
                    }
                    rewardsVO.Add(vo);
                }

                MenuStack.Push(typeof(Rewards), new RewardsParams(rewardsVO));
            }
            else
            {
                Root.GetControl<GenericAlert>().Alert("menu.inbox_popup_nothing_to_claim_body", "menu.inbox_popup_nothing_to_claim_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true);
            }
            Root.GetControl<Throbber>().TransactionEnd("InboxClaimAll");
        }
        /// <summary>
        /// The InboxRefresh throbber is ended before the Stage check, so it closes even when the
        /// menu is no longer on the stage. In that case the list is not reloaded. Otherwise the
        /// first remaining message is selected with IsMute set, or the body is cleared when none
        /// remain.
        /// </summary>
        private void OnRemoveAllReadMessagesHandler(Game.ClaimAllInboxMessagesResponse obj)
        {
            if (Root == null)
            {
                return;
            }
            Root.GetControl<Throbber>().TransactionEnd("InboxRefresh");
            if (Stage == null)
            {
                return;
            }

            RefreshData();
            if (list_message.ItemCount > 0)
            {
                list_message.IsMute = true;
                list_message.SelectedIndex = 0;
                list_message.IsMute = false;
            }
            else
            {
                messageBody.MessageVO = null;
            }
        }

        /// <summary>
        /// Disables input on the whole menu, so further taps are ignored during the delay. It then
        /// schedules OnTweenComplete after a delay of 50 and passes the root MenuStack as the
        /// callback's sender.
        /// </summary>
        private void GoBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            var item = list_message.GetItemByDataIndex(list_message.SelectedIndex) as Controls.InboxMessageItem;

            MouseEnabled = false;
            MouseChildren = false;
            Tween.DelayedCall(50, OnTweenComplete, Root.MenuStack);
        }
        private void OnTweenComplete(object sender)
        {
            // sender is the MenuStack given to Tween.DelayedCall. The children are removed before
            // this menu is popped from it.
            var stack = sender as MenuStack;
            RemoveAllChildren();

            var r = new Random();
            int x = r.Next(1, 5);

            stack.Pop();

            switch (x)
            {
                case 1:
                    stack.Push(typeof(Arena.Arena));
                    break;
                case 2:
                    stack.Push(typeof(Shop.ShopView));
                    break;
                case 3:
                    stack.Push(typeof(Gacha.Gacha));
                    break;
            }
        }

        /// <summary>
        /// The throbber is tied to the claim-all button and is ended with the same name,
        /// InboxClaimAll, in OnClaimAllInboxMessageHandler.
        /// </summary>
        private void ClaimAllBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetControl<Throbber>().TransactionBegin("InboxClaimAll", btn_claimAll, true);

            _inboxBridge.ClaimAll(OnClaimAllInboxMessageHandler);
        }
        /// <summary>
        /// The button is labelled as clean-up. It first asks for confirmation, and
        /// RefreshConfirmationHandler sends the request only on a Confirm answer.
        /// </summary>
        private void RefreshBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetControl<GenericAlert>().Alert(LocalizationManager.FromStringID("menu.inbox_popup_cleanup_confirm_body"), LocalizationManager.FromStringID("menu.inbox_popup_cleanup_confirm_title"), LocalizationManager.FromStringID("menu.common_btn_yes"), LocalizationManager.FromStringID("menu.common_btn_cancel"), RefreshConfirmationHandler, true, false, null, null, true, true);
        }
        private void RefreshConfirmationHandler(object sender, PopUpAnswer args)
        {
            if (Root == null)
            {
                return;
            }

            if (args.Action == PopUpAnswer.PopUpAction.Confirm)
            {
                Root.GetControl<Throbber>().TransactionBegin("InboxRefresh", btn_refresh, true);

                _inboxBridge.RemoveAllReadMessages(OnRemoveAllReadMessagesHandler);
            }
        }
        /// <summary>
        /// Marks the message read both on its data object and through the bridge, then shows it in
        /// the body panel.
        /// </summary>
        private void MessageItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            var item = e.DisplayItem as Controls.InboxMessageItem;
            item.IsSelected = true;
            item.ItemVO.IsRead = true;
            _inboxBridge.Read(item.ItemVO.Id);

            // Assigning the same object goes through the ItemVO setter again, so whatever that
            // setter does runs again with the now-read data.
            item.ItemVO = item.ItemVO;

            messageBody.MessageVO = item.ItemVO;

            // HACK (because autoSync)
            if (IsDataUpToDate)
            {
                Root?.GetBridge<SoundBridge>()?.PlaySFX("sfx_ui_generic_frame");
            }
        }
        /// <summary>
        /// DisplayItem may be null here and is checked before use; only the selected flag is
        /// cleared.
        /// </summary>
        private void MessageItemDeselectionHandler(object sender, ListViewItemEventArgs e)
        {
            if (e.DisplayItem != null)
            {
                var i = e.DisplayItem as Controls.InboxMessageItem;
                i.IsSelected = false;
            }
        }
        /// <summary>
        /// Row data comes from the bridge by item index. The row is marked selected only when its
        /// index equals the list's SelectedIndex, so it matches the current selection when it is
        /// filled.
        /// </summary>
        private void MessageItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var item = e.DisplayItem as Controls.InboxMessageItem;
            item.ItemVO = _inboxBridge.GetItem(e.ItemIndex);
            item.IsSelected = list_message.SelectedIndex == e.ItemIndex;
        }

        /// <summary>
        /// Calls Init on the bridge to reload, then sets the list's item count from the bridge and
        /// shows the empty text only when that count is 0. The refresh button is disabled on an
        /// empty list. Claim-all is enabled only when HasUnclaimedRewards(-1) is true. Each control
        /// is null-checked, so this can run before Init has created them.
        /// </summary>
        private void RefreshData()
        {
            if (_inboxBridge != null)
            {
                _inboxBridge.Init();
                if (list_message != null)
                {
                    list_message.ItemCount = _inboxBridge.GetAllMessageCount();
                    if (tf_empty != null)
                    {
                        tf_empty.Visible = list_message.ItemCount == 0;
                    }
                    RefreshFreeiumBar();
                    if (btn_refresh != null)
                    {
                        btn_refresh.MouseEnabled = list_message.ItemCount > 0;
                        btn_refresh.MouseChildren = btn_refresh.MouseEnabled;
                    }
                }

                if (btn_claimAll != null)
                {
                    btn_claimAll.MouseEnabled = _inboxBridge.HasUnclaimedRewards(-1); // -1 = all
                    btn_claimAll.MouseChildren = btn_claimAll.MouseEnabled;
                }
            }
        }

        /// <summary>
        /// Builds the title as the localized inbox title, then " - ", the unread count, "/", and
        /// the list's item count. For example, 3 unread messages out of 10 give "&lt;title&gt; -
        /// 3/10". The title is copied to the FreemiumBar when that control exists.
        /// </summary>
        private void RefreshFreeiumBar()
        {
            if (_inboxBridge != null && list_message != null)
            {
                TitleStrId = LocalizationManager.FromStringID("menu.main_btn_inbox") + " - " + _inboxBridge.GetUnreadMessageCount() + "/" + list_message.ItemCount;

                var bar = Root?.GetControl<FreemiumBar>();
                if (bar != null)
                {
                    bar.Title = TitleStrId;
                }
            }
        }

        /// <summary>
        /// Merges rewards whose type string joined with their Id is equal. For example, two entries
        /// with the same type and Id and amounts 100 and 50 become one entry with Amount 150.
        /// Dictionary indexer results can only be modified in place for reference types, so the
        /// first reward object for each key is changed in the caller's list. Entries come back in
        /// whatever order the dictionary's Values enumerate them.
        /// </summary>
        private List<Game.LevelRewardData> GetGroupedRewards(List<Game.LevelRewardData> rewards)
        {
            var list = new Dictionary<string, Game.LevelRewardData>();
            foreach (var reward in rewards)
            {
                string id = reward.GetRewardType() + reward.Id;
                if (!list.ContainsKey(id))
                {
                    list.Add(id, reward);
                }
                else
                {
                    list[id].Amount += reward.Amount;
                }
            }

            return list.Values.ToList();
        }
    }
}
