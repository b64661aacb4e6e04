/*
 * Runs the guild screen. A horizontal tab list switches between four hidden-by-default panels:
 * home/check-in, members, stats/upgrades and ranking. Each panel's list pulls its rows from the
 * player's GameClanComponent and from profile or leaderboard bridges through ItemData handlers.
 * Buttons start a throbber transaction and an asynchronous clan call, and each callback ends the
 * transaction, then refreshes the affected panel or shows an alert. Handlers are attached only
 * while the menu has focus and rely on the controls built in Init. Clan wall-post updates mark the
 * data stale and refresh the affected part, and losing the clan anywhere shows the kicked popup,
 * which returns to the root menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.OnlinePlatform;
using UserInterface.Assets;
using UserInterface.Bridges.Leaderboard.VO;
using UserInterface.Bridges.Leaderboards;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Shop;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Guild.Controls;
using UserInterface.Menus.Help;
using UserInterface.Menus.Inbox;
using UserInterface.Menus.Shop;
using UserInterface.Utilities;


namespace UserInterface.Menus.Guild
{

    /// <summary>
    /// Screen-level state shared by the handlers: the clan component, the cached guild level, the
    /// chosen leaderboard index and the sort mode.
    /// </summary>
    class GuildInfo : MenuBase
    {
        /// <summary>
        /// Assigning this property immediately calls DisplayTab, so setting it swaps the visible
        /// panel. It is set only from TabsItemSelectHandler.
        /// </summary>
        public GuildTabs CurrentTab
        {
            get
            {
                return _currentTab;
            }
            private set
            {
                _currentTab = value;
                DisplayTab();
            }
        }
        
        /// <summary>
        /// True means members are listed by contribution and the rows show contribution; false
        /// means battle rating. The sort button flips it.
        /// </summary>
        private bool sortByContribution = true;
        /// <summary>
        /// The order here maps tab-list indices to tabs. RefreshGuildMembers relies on index 1
        /// being Members when it fetches that tab button for its red dot.
        /// </summary>
        private List<GuildTabs> _activeTabs;
        /// <summary>
        /// Cached by RefreshStats. The stat row handlers read both this level and the next one
        /// (guildLevel + 1).
        /// </summary>
        private int guildLevel;
        /// <summary>
        /// Set when the ranking tab is shown and read by the leaderboard callback, the ranking
        /// header and the rank row handler.
        /// </summary>
        private int leaderboardIndex;
        private GameClanComponent guildComponent;

        private GuildTabs _currentTab;
        private ScrollableListBase list_tabs;
        private GuildMembersTab mc_guildMembers;
        private GuildInfoTabMain mc_mainTab;
        private GuildInfoTabStats mc_statsTab;
        private GuildInfoTabRanking mc_rankig;
        private GuildTooltip mc_guildMembertooltip;
        private SimpleButton btn_sort;
        /// <summary>
        /// The tooltip's bottom edge is clamped to 550 + MAX_HEIGHT, which is 1200.
        /// </summary>
        private static int MAX_HEIGHT = 650;

        public GuildInfo()
        {
            Name = "menu_guildInfo";
            ViewId = "menu_guild_home";
            TitleStrId = "guild.main_info_title";

            Currencies.Add("GuildCurrency");

            _activeTabs = new List<GuildTabs> { GuildTabs.Home, GuildTabs.Members, GuildTabs.Stats,GuildTabs.Ranking };
        }

        protected override void Init()
        {
            // Looked up once for the current user's FedId. Every refresh and action below goes
            // through this component, which is why several handlers return early when it is null.
            guildComponent = Stage.World.Clan.GetUserComponent<GameClanComponent>(Root.Profile.FedId);

            // All four panels start hidden. DisplayTab reveals exactly the one matching the
            // current tab.
            mc_mainTab = new GuildInfoTabMain
            {
                Name = "mc_mainTab",
                Y = 93,
                Visible = false
            };
            AddChild(mc_mainTab);

            mc_statsTab = new GuildInfoTabStats
            {
                Name = "mc_statsTab",
                X = 0,
                Y = 100,
                Visible = false
            };
            AddChild(mc_statsTab);

            mc_guildMembers = new GuildMembersTab
            {
                Name = "mc_guildMembers",
                Y = 110,
                Visible = false
            };
            AddChild(mc_guildMembers);

            mc_rankig = new GuildInfoTabRanking
            {
                Name = "mc_rankig",
                Visible = false
            };
            AddChild(mc_rankig);

            Sprite mc_bottom = new BitmapBase(commonMisc.bottom_frame)
            {
                Name = "mc_bottom",
                MouseChildren = false,
                MouseEnabled = false,
                Y = Global.Master.Bottom - 108f
            };
            AddChild(mc_bottom);

            // The visible and content bounds are the same 1552x144 area, and the tab strip is
            // masked to it.
            Rectangle tabListBounds = new Rectangle(0, 0, 1552, 144);
            list_tabs = new ScrollableListBase(ListStrategies.HORIZONTAL_FIXED_NUMBER, typeof(CommonTabButton), tabListBounds, tabListBounds)
            {
                Name = "list_tabs",
                Y = 1018,
                SfxItemTap = "sfx_ui_tabs",
            };
            list_tabs.AddMask();
            AddChild(list_tabs);

            btn_sort = new SimpleButton(commonButton.btn_large)
            {
                Name = "btn_sort",
                X = 1705,
                Y = 1060,
                ScaleX = 0.8f,
                ScaleY = 0.8f,
                LabelID = "guild.sort_br",
                SfxTouchEnd = "sfx_ui_tabs"
            };
            btn_sort.Textfield.Filters = TextColors.BasicShadow;
            AddChild(btn_sort);

            // Starts the check-in countdown at the time left until the next server midnight. For
            // example, a server time of 22:30:00 gives a midnight-to-midnight span ending tomorrow
            // at 00:00, so the timer gets 5400 seconds.
            var _serverTime = Root.GetBridge<PlayerProfileBridge>().Profile.GetServerTime();
            // Rebuilding the date from year, month and day drops the time of day, which gives
            // today's midnight.
            DateTime startTimeToday = new DateTime(_serverTime.Year, _serverTime.Month, _serverTime.Day);
            var countdownTime = startTimeToday.AddDays(1);
            mc_mainTab.CheckinTimer.Timer = Time.FromSeconds((float)(countdownTime - _serverTime).TotalSeconds);

            // Exposes these controls by name so tutorial steps can point at them.
            RegisterTutorialTarget("guild_list_tabs", list_tabs);
            RegisterTutorialTarget("guild_btn_checkin", mc_mainTab.CheckinButton);
            RegisterTutorialTarget("guild_btn_sendGift", mc_guildMembers.GiftButton);
        }


        /// <summary>
        /// Every subscription here has a matching removal in UnregisterFocusedListeners. The
        /// tooltip's own handlers are not attached here; they are attached when a member is tapped.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            mc_guildMembers.List_members.ItemTap +=MemberListItemTapHandler;
            mc_guildMembers.List_members.ItemSelect +=MemberItemSelectedHandler;
            mc_guildMembers.List_members.ItemDeselect +=MemberItemSelectedHandler;
            mc_guildMembers.List_members.ItemData +=MemberListDataHandler;

            mc_guildMembers.GiftButton.TouchEnd += SendGiftButtonTouchEndHandler;
            mc_guildMembers.CollectButton.TouchEnd += CollectButtonTouchEndHandler;

            
            btn_sort.TouchEnd += SortButtonEndHandler;
            
            list_tabs.ItemData +=TabsItemDataHandler;
            list_tabs.ItemSelect +=TabsItemSelectHandler;
            list_tabs.ItemDeselect +=TabsItemDeselectHandler;

            mc_mainTab.List_checkIn.ItemData +=ListCheckinItemData;
            mc_mainTab.CheckinButton.TouchEnd += CheckinTouchEndHandler;
            mc_mainTab.ShopButton.TouchEnd += ShopTouchEndHandler;
            mc_mainTab.CheckinTimer.TimerComplete +=ChechInTimerCompleteHandler;
            mc_mainTab.LeaveButton.TouchEnd +=LeaveGuildTouchEndHandler;

            mc_statsTab.UpgradeButton.TouchEnd += UpgradeTouchEndHandler;
            mc_statsTab.UpgradeHintButton.TouchEnd += UpgradeHintTouchEndHandler;
            mc_statsTab.GuildStatList.ItemData += GuildStatItemData;
            mc_statsTab.GuildUpgradedStatList.ItemData += GuildUpgradedStatItemData;

            mc_rankig.RankingList.ItemData +=RankingsItemDataHandler;

            // Server-side clan changes arrive here and drive partial refreshes through
            // guildRefresh.
            guildComponent.ClanWallPostUpdate += guildRefresh;

        }

        /// <summary>
        /// Mirrors RegisterFocusedListeners. It also removes and drops the tooltip, so the next
        /// member tap after refocus builds a fresh one.
        /// </summary>
        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            mc_guildMembers.List_members.ItemTap -=MemberListItemTapHandler;
            mc_guildMembers.List_members.ItemSelect -=MemberItemSelectedHandler;
            mc_guildMembers.List_members.ItemDeselect -=MemberItemSelectedHandler;
            mc_guildMembers.List_members.ItemData -=MemberListDataHandler;

            mc_guildMembers.GiftButton.TouchEnd -= SendGiftButtonTouchEndHandler;
            mc_guildMembers.CollectButton.TouchEnd -= CollectButtonTouchEndHandler;

            btn_sort.TouchEnd -= SortButtonEndHandler;

            list_tabs.ItemData -=TabsItemDataHandler;
            list_tabs.ItemSelect -=TabsItemSelectHandler;
            list_tabs.ItemDeselect -=TabsItemDeselectHandler;

            mc_mainTab.List_checkIn.ItemData -=ListCheckinItemData;
            mc_mainTab.CheckinButton.TouchEnd -= CheckinTouchEndHandler;
            mc_mainTab.ShopButton.TouchEnd -= ShopTouchEndHandler;
            mc_mainTab.CheckinTimer.TimerComplete -=ChechInTimerCompleteHandler;
            mc_mainTab.LeaveButton.TouchEnd -=LeaveGuildTouchEndHandler;
            mc_statsTab.UpgradeButton.TouchEnd -= UpgradeTouchEndHandler;
            mc_statsTab.UpgradeHintButton.TouchEnd -= UpgradeHintTouchEndHandler;
            mc_statsTab.GuildStatList.ItemData -= GuildStatItemData;
            mc_statsTab.GuildUpgradedStatList.ItemData -= GuildUpgradedStatItemData;
            mc_rankig.RankingList.ItemData -=RankingsItemDataHandler;

            guildComponent.ClanWallPostUpdate -= guildRefresh;

            if (mc_guildMembertooltip != null)
            {
                mc_guildMembertooltip.HideHandler -= onTooltipHide;
                mc_guildMembertooltip.GuildRefresh -= GuildRefreshHandler;
                RemoveChild(mc_guildMembertooltip);
                mc_guildMembertooltip = null;
            }
          

        }
        /// <summary>
        /// Only stale data triggers a rebuild. The tab list is sized to the active tabs, the first
        /// tab (Home) is selected, and then all panels are refreshed.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            if (!IsDataUpToDate)
            {
                list_tabs.ItemCount = _activeTabs.Count;
                list_tabs.SelectedIndex = 0;
                RefreshData();
            }
        }

        /// <summary>
        /// The flag is set before the refresh calls, so a repeated call does nothing until
        /// something marks the data stale again.
        /// </summary>
        private void RefreshData()
        {
            if (IsDataUpToDate)
                return;
            IsDataUpToDate = true;

            RefreshGuildMembers();
            RefreshCheckIn();
            RefreshStats();
        }

        /// <summary>
        /// Stops with the kicked popup if the user no longer has a clan.
        /// </summary>
        private void RefreshStats()
        {

            if (Root == null || guildComponent == null)
                return;
            if (!guildComponent.HasClan)
            {
                showKickedPopup();
                return;
            }
            // guildLevel must be stored before the counts are set, because the stat row handlers
            // read it. The upgraded list is sized from the next level's stat count.
            guildLevel = guildComponent.Clan.GetClanLevel();
          
            mc_statsTab.GuildStatList.ItemCount = guildComponent.GetClanStatCount(guildLevel);
            mc_statsTab.GuildUpgradedStatList.ItemCount = guildComponent.GetClanStatCount(guildLevel + 1);
            mc_statsTab.RefreshData(guildComponent);
        }
        private void RefreshGuildMembers()
        {
            if (guildComponent == null || Root == null)
            {
                return;
            }

            if (!guildComponent.HasClan)
            {
                showKickedPopup();
                return;
            }


            // Fills "guild.member_amount" with the current member count and the member limit.
            mc_guildMembers.GuildMembersLabel.Text = LocalizationManager.ParseStringID("guild.member_amount", guildComponent.Clan.MemberCount.ToString(), guildComponent.Clan.MemberLimit.ToString());

            RefreshMemberDisplay();

            CommonTabButton btn = list_tabs.GetItemByDataIndex(1) as CommonTabButton;
            bool showRedDot;

            // Sending a gift is allowed when the date of the last sent gift differs from today's
            // server date. For example, a gift sent yesterday gives true: the gift button is
            // enabled, and both the button and the Members tab show a red dot.
            btn.ShowRedDot = mc_guildMembers.GiftButton.ShowRedDot = mc_guildMembers.GiftButton.MouseChildren = mc_guildMembers.GiftButton.MouseEnabled = showRedDot = Root.GetBridge<PlayerProfileBridge>()?.Profile.LastSentGift != Root.GetBridge<PlayerProfileBridge>()?.Profile.GetServerTime().Date;

            // With no pending reward, the collect button is disabled and the amount reads "0".
            // With a reward, the button is enabled, the amount is formatted, and the Members tab
            // dot is forced on even if today's gift was already sent.
            var reward = Root.GetBridge<PlayerProfileBridge>()?.Profile.GetClanGiftReward();
            if (reward == null)
            {
                mc_guildMembers.CollectButton.MouseChildren = mc_guildMembers.CollectButton.MouseEnabled = showRedDot = false;
                mc_guildMembers.GuildRewardsAmount.Text = "0";
                return;
            }
            mc_guildMembers.CollectButton.MouseChildren = mc_guildMembers.CollectButton.MouseEnabled = showRedDot = true;
            mc_guildMembers.GuildRewardsAmount.Text = TextUtilities.FormatNumber(reward.Amount,4);

            btn.ShowRedDot = true;
        }

        private void RefreshCheckIn()
        {
            if (Root == null || guildComponent == null)
                return;
            if (!guildComponent.HasClan)
            {
                showKickedPopup();
                return;
            }

            // The check-in panel always shows four reward steps.
            mc_mainTab.List_checkIn.ItemCount = 4;
            mc_mainTab.RefreshData(guildComponent);
            // The check-in button is clickable and marked with a red dot only until the user has
            // checked in today.
            mc_mainTab.CheckinButton.MouseEnabled = mc_mainTab.CheckinButton.MouseChildren = mc_mainTab.CheckinButton.ShowRedDot = !guildComponent.HasCheckedIn();
        }

        /// <summary>
        /// At most one panel is visible at a time, and the sort button appears only with the
        /// members panel. Each newly shown panel plays its entrance animation.
        /// </summary>
        private void DisplayTab()
        {
            mc_mainTab.Visible = _currentTab == GuildTabs.Home;
            mc_statsTab.Visible = _currentTab == GuildTabs.Stats;
            mc_guildMembers.Visible = _currentTab == GuildTabs.Members;
            btn_sort.Visible = _currentTab == GuildTabs.Members;
            mc_rankig.Visible = _currentTab == GuildTabs.Ranking;



            if (mc_mainTab.Visible)
            {
                mc_mainTab.Animate();
            }


            if (mc_statsTab.Visible)
            {
                mc_statsTab.Animate();
            }

            if (mc_guildMembers.Visible)
            {
                mc_guildMembers.Animate();
            }

            if (mc_rankig.Visible)
            {

                // The ranking data is not cached. Each time the tab is shown, the clan's
                // battle-rating leaderboard is looked up and, only when its index is above 0,
                // fetched behind a throbber that LeaderBoardCallbalck closes.
                Root.GetBridge<LeaderboardsBridge>().Init();
                leaderboardIndex = Root.GetBridge<LeaderboardsBridge>().GetLeaderboardIndexById(guildComponent.GetBattleRatingLeaderboardId());
                if (leaderboardIndex > 0)
                {
                    Root.GetControl<Throbber>().TransactionBegin("LeaderboardFetchData", null, true);

                    Root.GetBridge<LeaderboardsBridge>().GetRawDataRequest(leaderboardIndex, LeaderBoardCallbalck);
                }
            }
        }

        /// <summary>
        /// Ends the "LeaderboardFetchData" transaction. On success, the ranking list is sized from
        /// the bridge's item count and the guild header is filled. A timeout shows the timeout
        /// alert, and any other status empties the list and shows a generic error.
        /// </summary>
        private void LeaderBoardCallbalck(Game.LeaderboardsComponent.UILeaderboardRequestResponse obj)
        {
			Root.GetControl<Throbber>().TransactionEnd("LeaderboardFetchData");
            mc_rankig.Animate();
            switch (obj.Status)
            {
                case Game.LeaderboardsComponent.UILeaderboardRequestResponse.RequestStatus.Success:
                    mc_rankig.RankingList.ItemCount = Root.GetBridge<LeaderboardsBridge>().GetItemCount(leaderboardIndex);
                    refreshGuildRanking();
                    break;
                case Game.LeaderboardsComponent.UILeaderboardRequestResponse.RequestStatus.Timeout:
                    Root.TimeoutAlert();
                    break;
                case Game.LeaderboardsComponent.UILeaderboardRequestResponse.RequestStatus.UnkownFail:
                default:
					mc_rankig.RankingList.ItemCount = 0;
                    Root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_title", "error_transaction_unknown_body");
                    break;
            }
        }

        /// <summary>
        /// If the bridge has no rank for this leaderboard, the header fields keep their previous
        /// values.
        /// </summary>
        private void refreshGuildRanking()
        {
           
            var guildRank = Root.GetBridge<LeaderboardsBridge>().GetPlayerRank(leaderboardIndex);
            if (guildRank == null)
                return;
            mc_rankig.GuildName = guildComponent.Clan.Name;

            mc_rankig.GuildRank = guildRank.Rank.ToString();
            mc_rankig.GuildAlias = guildComponent.Clan.GetClanAlias();
        }

        /// <summary>
        /// Ends the "LeaveGuild" transaction. On OK it closes this menu, since the user is no
        /// longer in the guild.
        /// </summary>
        private void LeaveGuildCallBack(ClanOperationRequestResponse obj)
        {
            Root.GetControl<Throbber>().TransactionEnd("LeaveGuild");
            switch (obj.Status)
            {
                case UserInterfaceRequestResponse.RequestStatus.OK:
                    MenuStack.Pop();
                    break;
                case UserInterfaceRequestResponse.RequestStatus.Timeout:
                    Root.TimeoutAlert();
                    break;
                default:
                    Root.UnknownAlert();
                    break;
            }
        }
        /// <summary>
        /// Closes this menu whatever the popup answer was.
        /// </summary>
        void ShowResultScreenCallback(object sender, PopUpAnswer args)
        {
            MenuStack.Pop();
        }

        /// <summary>
        /// Ends the "GuildCheckin" transaction and, on OK, re-reads the check-in state, which
        /// disables the button. An ERROR caused by the check-in cooldown is ignored silently; every
        /// other failure shows an alert.
        /// </summary>
        private void CheckinCallBack(ClanOperationRequestResponse obj)
        {
            if (Root == null)
                return;
            Root.GetControl<Throbber>().TransactionEnd("GuildCheckin");
            switch (obj.Status)
            {
                case UserInterfaceRequestResponse.RequestStatus.OK:
                    RefreshCheckIn();
                    break;
                case UserInterfaceRequestResponse.RequestStatus.Timeout:
                    Root.TimeoutAlert();
                    break;
                case UserInterfaceRequestResponse.RequestStatus.ERROR:
                    if (obj.ClanOperationResult != GameClanOperationResult.ClanCheckinCooldown)
                    {
                        Root.UnknownAlert();
                    }
                    break;
                default:
                    Root.UnknownAlert();
                    break;
            }
        }
        
        /// <summary>
        /// Ends the "GuildUpgrade" transaction. On OK it refreshes the stats, which recomputes
        /// guildLevel.
        /// </summary>
        private void GuildUpgradeCallBack(ClanOperationRequestResponse obj)
        {
			 Root.GetControl<Throbber>().TransactionEnd("GuildUpgrade");
			switch (obj.Status)
            {
                case UserInterfaceRequestResponse.RequestStatus.OK:
                    RefreshStats();
                    break;
                case UserInterfaceRequestResponse.RequestStatus.Timeout:
                    Root.TimeoutAlert();
                    break;
                case UserInterfaceRequestResponse.RequestStatus.ERROR:
                    // When the guild bank is short, the not-enough-currency popup is shown with
                    // the upgrade button's cost and the bank's current money, instead of a generic
                    // alert.
                    if (obj.ClanOperationResult == GameClanOperationResult.GuildBankMoneyNotEnough)
                    {
                        NotEnoughCurrencyPopUp popUpNot = new NotEnoughCurrencyPopUp("GuildBankMoney", MenuStack, (int?)mc_statsTab.UpgradeButton.Cost, Root, guildComponent.Clan.GetClanGuildBankMoney());
                        popUpNot.Name = "mc_popUp";
                        Root.LayerPopUps.AddChild(popUpNot);
                        popUpNot.Show();
                    }
                    else
                    {
                        Root.UnknownAlert();
                    }
                    break;
                default:
                    Root.UnknownAlert();
                    break;
				}
        }

        /// <summary>
        /// This will call when guild info changed
        /// </summary>
        private void RefreshMemberDisplay()
        {
            if (Root == null || guildComponent == null)
            {
                return;
            }
            if (!guildComponent.HasClan)
            {
                showKickedPopup();
                return;
            }
            
            // Hides any open tooltip and clears the selection before resetting the count, so the
            // rows are rebuilt from Clan.Members in the currently selected order.
            if (mc_guildMembertooltip != null)
                mc_guildMembertooltip.Hide();
            mc_guildMembers.List_members.SelectedIndex = -1;
            mc_guildMembers.List_members.ItemCount = guildComponent.Clan.Members.Count;
        }

        private void showKickedPopup()
        {
            // Closing this alert runs KickedFromGuildPopUpCloseHandler, which leaves the guild
            // menus.
            Root.GetControl<GenericAlert>().Alert("guild.got_kicked_desc", "guild.got_kicked_title", "menu.common_btn_ok", "menu.common_btn_no", KickedFromGuildPopUpCloseHandler, dismissAfter: false);

        }

        private void guildRefresh(Ixtarex.Engine.ClanComponent sender, ClanWallPost data)
        {
            // The hide and refresh handlers are removed before hiding, so this hide does not run
            // onTooltipHide. MemberListItemTapHandler attaches them again on the next tap.
            if (mc_guildMembertooltip != null)
            {
                mc_guildMembertooltip.HideHandler -= onTooltipHide;
                mc_guildMembertooltip.GuildRefresh -= GuildRefreshHandler;
                mc_guildMembertooltip.Hide();
            }
        
            if (guildComponent.HasClan)
            {
                // The data is marked stale first. The member and level cases refresh only their
                // own panel and leave the flag false, so the next focus-in rebuilds everything.
                // Any other notification type refreshes all panels at once.
                IsDataUpToDate = false;
                switch (data.ExtraFields.Type)
                {
                    case ClanNotifictionType.UserLevelUp:
                    case ClanNotifictionType.KickMember:
                    case ClanNotifictionType.UserJoinedClan:
                    case ClanNotifictionType.UserLeftClan:
                    case ClanNotifictionType.UserPositionChanged:
                    case ClanNotifictionType.ClanUserContribution:
						RefreshGuildMembers();
						break;
					case ClanNotifictionType.LevelUpdate:
						RefreshStats();
						break;
                    default:
                        IsDataUpToDate = false;
                        RefreshData();
                        break;
                }
            }
            else
            {
                showKickedPopup();
            }

        }

        /// <summary>
        /// Pops every menu above the root class, which leaves the guild screens entirely.
        /// </summary>
        private void KickedFromGuildPopUpCloseHandler(object sender, PopUpAnswer args)
        {
            if (Root == null)
                return;
            MenuStack.PopAllAbove(Root.RootClass);
        }

        /// <summary>
        /// Each ranking row reads its entry from the bridge by row index within the current
        /// leaderboard.
        /// </summary>
        private void RankingsItemDataHandler(object sender, ListViewItemEventArgs e)
        {

            GuildRankItem itemRenderer = e.DisplayItem as GuildRankItem;
            if (itemRenderer == null)
                return;
            itemRenderer.ItemVO = Root.GetBridge<LeaderboardsBridge>().GetItem(leaderboardIndex,e.ItemIndex);
            itemRenderer.RefreshDisplay();
        }

        /// <summary>
        /// The label always names the mode the next tap will switch to. Starting from contribution
        /// order, the label reads "guild.sort_br"; one tap switches to battle-rating order and
        /// changes the label to "guild.sort_cp". The list is then rebuilt in the new order.
        /// </summary>
        private void SortButtonEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (sortByContribution)
            {
                sortByContribution = false;
                btn_sort.LabelID = "guild.sort_cp";
                guildComponent.SelectFilter(guildComponent.ClanOrderByBattleRating);
            }
            else
            {
                sortByContribution = true;
                btn_sort.LabelID = "guild.sort_br";
                guildComponent.SelectFilter(guildComponent.ClanOrderByContribution);
            }
            RefreshMemberDisplay();
        }

        /// <summary>
        /// Each row reads Clan.Members at its own index, so the list relies on the clan filter
        /// having already put the members in the chosen order. The row shows contribution or battle
        /// rating depending on sortByContribution.
        /// </summary>
        private void MemberListDataHandler(object sender, ListViewItemEventArgs e)
        {

            GuildMemberItem itemRenderer = e.DisplayItem as GuildMemberItem;
            itemRenderer.PlayerbattleRating = guildComponent.Clan.Members[e.ItemIndex].GetBattleRating();
            itemRenderer.PlayerGuildContribution = guildComponent.Clan.Members[e.ItemIndex].GetContribution();
            itemRenderer.ShowContribution = sortByContribution;
            itemRenderer.IsSelected = false;
            itemRenderer.Rank = guildComponent.Clan.Members[e.ItemIndex].GetRank();
            itemRenderer.Level = guildComponent.Clan.Members[e.ItemIndex].GetLevel();
            itemRenderer.PlayerInfo = guildComponent.Clan.Members[e.ItemIndex];
            itemRenderer.PlayerPortrait = guildComponent.Clan.Members[e.ItemIndex].GetAvatar();
        }

        /// <summary>
        /// Opens a tooltip beside the tapped member, creating it lazily on first use.
        /// </summary>
        private void MemberListItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            if (Root == null || guildComponent == null)
                return;
            if (!guildComponent.HasClan)
            {
                showKickedPopup();
                return;
            }
            
            GuildMemberItem temItem = e.DisplayItem as GuildMemberItem;
            temItem.IsSelected = true;
            Rectangle tempRect = temItem.GetBounds(this);

            if (mc_guildMembertooltip == null)
            {
                mc_guildMembertooltip = new GuildTooltip(true)
                {
                    Name = "mc_guildMembertooltip",
                    AutoSize = true,
                    GuildComponent = guildComponent,
                };
                this.AddChild(mc_guildMembertooltip);
            }

            // Rows whose right edge is beyond x = 1500 get the tooltip on their left. Otherwise
            // the tooltip overlaps the row's right edge by 15 pixels.
            if (tempRect.Right > 1500)
            {
                mc_guildMembertooltip.X = tempRect.Left - mc_guildMembertooltip.Width;
				
            }
            else
            {
                mc_guildMembertooltip.X = tempRect.Right - 15;
            }

            // The tooltip sits 40% of its height above the row's centre, but its bottom never goes
            // past 1200. For example, with a height of 400, a centre Y of 900 gives 740, while a
            // centre Y of 1100 gives 940, which is clamped to 800.
            mc_guildMembertooltip.Y = Math.Min(550 + MAX_HEIGHT - mc_guildMembertooltip.Height, tempRect.Center.Y - mc_guildMembertooltip.Height * 0.4f);

            mc_guildMembertooltip.PlayerFedid = (String)temItem.PlayerInfo.FedId;
            mc_guildMembertooltip.PlayerName = temItem.PlayerInfo.Name;
            mc_guildMembertooltip.Rank = temItem.Rank;
            mc_guildMembertooltip.PlayerData = guildComponent.GetClanMemberObject(guildComponent.Clan,temItem.PlayerInfo, Stage.World.GetProfile());
            // Each handler is removed before it is added, so repeated taps never stack duplicate
            // subscriptions.
            mc_guildMembertooltip.HideHandler -= onTooltipHide;
            mc_guildMembertooltip.HideHandler += onTooltipHide;
            mc_guildMembertooltip.GuildRefresh -= GuildRefreshHandler;
            mc_guildMembertooltip.GuildRefresh += GuildRefreshHandler;
            mc_guildMembertooltip.Show();
        }

        /// <summary>
        /// Used for both select and deselect. The row's highlight follows whether it is now the
        /// list's selected index.
        /// </summary>
        private void MemberItemSelectedHandler(object sender, ListViewItemEventArgs e)
        {
            GuildMemberItem temItem = e.DisplayItem as GuildMemberItem;

            if (temItem != null)
            {
                temItem.IsSelected = mc_guildMembers.List_members.SelectedIndex == e.ItemIndex;
            }
        }

        /// <summary>
        /// Closing the tooltip clears the member selection.
        /// </summary>
        private void onTooltipHide(object sender, EventArgs e)
        {
            mc_guildMembers.List_members.SelectedIndex = -1;
           
        }

        /// <summary>
        /// Raised by the tooltip after a member action. It closes the tooltip and re-reads the
        /// member panel.
        /// </summary>
        private void GuildRefreshHandler(object sender,EventArgs args)
        {
            if (Root == null || guildComponent == null)
                return;
            if (mc_guildMembertooltip != null)
                mc_guildMembertooltip.Hide();
            RefreshGuildMembers();
        }

        /// <summary>
        /// The throbber is tied to the gift button until SendGiftCallBack ends the "SendGift"
        /// transaction.
        /// </summary>
        private void SendGiftButtonTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetControl<Throbber>().TransactionBegin("SendGift", mc_guildMembers.GiftButton, true);
            guildComponent.SendGiftToAllClan(SendGiftCallBack);
        }

        private void CollectButtonTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (Root == null)
                return;
            // No throbber is started here. CollectCallBack reports the result.
            Root.GetBridge<PlayerProfileBridge>().Profile.CollectClanGiftReward(CollectCallBack);
        }

        /// <summary>
        /// On OK it asks whether to open the inbox, and a timeout shows the timeout alert. Any
        /// other status shows nothing.
        /// </summary>
        private void CollectCallBack(UserInterfaceRequestResponse obj)
        {
            switch (obj.Status)
            {
                case UserInterfaceRequestResponse.RequestStatus.OK:
                    Root.GetControl<GenericAlert>().Alert("guild.gc_redirect_inbox_desc", "guild.gc_inbox_title", "menu.common_btn_yes", "menu.common_btn_no", CollectPopUpCloseHandler, showCancelButton: true);
                    break;
                case UserInterfaceRequestResponse.RequestStatus.Timeout:
                    Root.TimeoutAlert();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The member panel is refreshed whatever the answer, so the collect button and amount
        /// update. Only a confirm opens the inbox.
        /// </summary>
        private void CollectPopUpCloseHandler(object sender, PopUpAnswer args)
        {
            RefreshGuildMembers();

            if (args != null && args.Action == PopUpAnswer.PopUpAction.Confirm)
                MenuStack.Push(typeof(Inbox.Inbox), null);
        }

        /// <summary>
        /// Takes one response per gift request. If any response is OK, the member panel is
        /// refreshed. If every response timed out, the timeout alert is shown. Any other mix, such
        /// as [Timeout, Error], shows the generic failure alert. A null or empty list shows the
        /// "all alone" alert.
        /// </summary>
        private void SendGiftCallBack(List<ClanGiftOperationRequestResponse> obj)
        {
            Root.GetControl<Throbber>().TransactionEnd("SendGift");
            if (obj != null && obj.Count > 0)
            {
                var okIdx = obj.FindIndex(x => x.Status == UserInterfaceRequestResponse.RequestStatus.OK);

                if (okIdx >=0)
                {
                    RefreshGuildMembers();
                }
                else if (obj.Count(
                        x => x.Status == UserInterfaceRequestResponse.RequestStatus.Timeout) == obj.Count)
                {
                    Root.TimeoutAlert();
                }       
                else
                {
                    Root.GetControl<GenericAlert>().Alert("guild.send_gift_failed_unknown", "guild.send_gift_failed_title");
                }
            }
            else
            {
                Root.GetControl<GenericAlert>().Alert("guild.send_gift_failed_all_alone", "guild.send_gift_failed_title");
            }
            return;

        }


        /// <summary>
        /// Pairs the stat at the same index for the current and next level. The row shows the next
        /// level's percentage and is flagged as a bonus only when that value is higher. If either
        /// stat is missing, the row is left unchanged.
        /// </summary>
        private void GuildUpgradedStatItemData(object sender, ListViewItemEventArgs e)
        {

            if (guildComponent == null)
                return;

            var stat = guildComponent.GetClanStatAtIndex(guildLevel, e.ItemIndex);
            var upgradedStat = guildComponent.GetClanStatAtIndex(guildLevel + 1, e.ItemIndex);


            GuildStatItem renderer = e.DisplayItem as GuildStatItem;
            if (renderer != null && stat != null && upgradedStat != null)
            {
                renderer.StatName = string.Format("statsName.{0}", stat.Type.ToString());
                renderer.Stat = TextUtilities.FormatPercentage(upgradedStat.Percent);
                renderer.HasBonus = upgradedStat.Percent > stat.Percent;
            }

        }

        /// <summary>
        /// Shows the current level's percentage for this stat index. The stat name key is built
        /// from the stat type.
        /// </summary>
        private void GuildStatItemData(object sender, ListViewItemEventArgs e)
        {
            if (guildComponent == null)
                return;

            var stat = guildComponent.GetClanStatAtIndex(guildLevel, e.ItemIndex);

            GuildStatItem renderer = e.DisplayItem as GuildStatItem;

            if (renderer != null)
            {
                renderer.StatName = string.Format("statsName.{0}", stat.Type.ToString());
                renderer.Stat = TextUtilities.FormatPercentage(stat.Percent);
            }
        }

        /// <summary>
        /// The throbber is tied to the upgrade button until GuildUpgradeCallBack ends the
        /// "GuildUpgrade" transaction.
        /// </summary>
        private void UpgradeTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetControl<Throbber>().TransactionBegin("GuildUpgrade", mc_statsTab.UpgradeButton, true);
            guildComponent.UpgradeClanLevel(GuildUpgradeCallBack);
        }

        /// <summary>
        /// Opens the hint screen for the "guild_upgrade" topic.
        /// </summary>
        private void UpgradeHintTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            HintParams hintParam = new HintParams("guild_upgrade");
            MenuStack.Push(typeof(Hints), hintParam);
        }

        /// <summary>
        /// Restarts the countdown to two seconds past the next server midnight, then re-reads the
        /// check-in state. For example, if it fires at 00:00:00.5, the target becomes the next day
        /// at 00:00:02, which is about 86401.5 seconds away.
        /// </summary>
        private void ChechInTimerCompleteHandler(object sender,object param)
        {
            var _serverTime = Root.GetBridge<PlayerProfileBridge>().Profile.GetServerTime();
            DateTime startTimeToday = new DateTime(_serverTime.Year, _serverTime.Month, _serverTime.Day);
            startTimeToday = startTimeToday.AddSeconds(2);
            var countdownTime = startTimeToday.AddDays(1);
           
            mc_mainTab.CheckinTimer.Timer = Time.FromSeconds((float)(countdownTime - _serverTime).TotalSeconds);
			RefreshCheckIn();
        }

        private void ShopTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Dictionary<string, object> properties = new Dictionary<string, object>();
            // Opens the shop on the tab whose category is "menu.shop_tab_guild".
            properties.Add("tabIndex", Root.GetBridge<ShopBridge>().GetCategoryIndex("menu.shop_tab_guild"));
            MenuStack.Push(typeof(ShopView),properties);
        }

        /// <summary>
        /// Does nothing without a clan component. Otherwise the check-in button is locked under the
        /// throbber until CheckinCallBack.
        /// </summary>
        private void CheckinTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (guildComponent == null)
                return;
            Root.GetControl<Throbber>().TransactionBegin("GuildCheckin", mc_mainTab.CheckinButton, true);
            guildComponent.CheckIn(CheckinCallBack);
        }

        /// <summary>
        /// Each check-in row shows its step against the member limit, such as "3 / 20", and is
        /// highlighted when its index is the clan's current check-in step.
        /// </summary>
        private void ListCheckinItemData(object sender, ListViewItemEventArgs e)
        {

            ClanCheckInRewardData data = guildComponent.GetCheckInRewardAtIndex(e.ItemIndex);
            GuildCheckInItem itemRenderer = e.DisplayItem as GuildCheckInItem;
            itemRenderer.Percent = string.Format("{0} / {1}", data.Step.ToString(), guildComponent.Clan.MemberLimit.ToString());
            itemRenderer.checkInData = data.LevelRewardData;
            itemRenderer.IsSelected = e.ItemIndex == guildComponent.GetCheckInCurrentStep();
            itemRenderer.RefreshData();
        }

        /// <summary>
        /// Leaving happens only after the user confirms this dialog.
        /// </summary>
        private void LeaveGuildTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetControl<GenericAlert>().Alert("guild.leave_guild_confirmation", "guild.leave_guild_button", "menu.common_btn_yes", "menu.common_btn_no", LeaveGuildConfirm, showCancelButton: true);
        }

        /// <summary>
        /// Only a Confirm answer starts the leave request. Cancelling or a null answer does
        /// nothing.
        /// </summary>
        private void LeaveGuildConfirm(object sender, PopUpAnswer args)
        {
            if (Root == null || guildComponent == null)
                return;

            if (args != null && args.Action == PopUpAnswer.PopUpAction.Confirm)
            {
                Root.GetControl<Throbber>().TransactionBegin("LeaveGuild", mc_mainTab.LeaveButton, true);
                guildComponent.LeaveClan(LeaveGuildCallBack);
            }
        }

        /// <summary>
        /// Lays the tabs out 296 pixels apart, so item 3 sits at X = 888.
        /// </summary>
        private DisplayObject TabsItemCreationHandler(int itemIndex, object[] args)
        {
            return new CommonTabButton
            {
                Name = "item_" + itemIndex,
                X = itemIndex * 296,
                SfxTouchEnd = "sfx_ui_tabs"
            };
        }

        /// <summary>
        /// Highlights the row that matches the list's selection and labels it according to the tab
        /// at the same index in _activeTabs.
        /// </summary>
        private void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            CommonTabButton itemRenderer = e.DisplayItem as CommonTabButton;
            itemRenderer.IsSelected = list_tabs.SelectedIndex == e.ItemIndex;

            switch (_activeTabs[e.ItemIndex])
            {
                case GuildTabs.Home:
                    itemRenderer.LabelID = "guild.guild_home_tab";
                    break;
                case GuildTabs.Members:
                    itemRenderer.LabelID = "guild.members_tab";
                    break;
                case GuildTabs.Stats:
                    itemRenderer.LabelID = "guild.upgrades_tab";
                    break;
               case GuildTabs.Ranking:
                    itemRenderer.LabelID = "menu.moba_rankings_tab_0";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// If the user has lost the clan, the kicked popup is shown and the tab does not change.
        /// </summary>
        private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            if (!guildComponent.HasClan)
            {
              showKickedPopup();
              return;
            }
			
			String viewId;

            //Going to do an exitview for old one and then an enter view for the new one.
            viewId = "menu_guild_" + CurrentTab.ToString().ToLower();
            TutorialBridgeRef.DispatchExitView(viewId);

            // The property setter runs DisplayTab, so the new panel is shown between the exit and
            // enter notifications.
            CurrentTab = _activeTabs[e.ItemIndex];
            
			viewId = "menu_guild_" + CurrentTab.ToString().ToLower();
            TutorialBridgeRef.DispatchEnterView(viewId);
            
            CommonTabButton itemRenderer = e.DisplayItem as CommonTabButton;
            if (itemRenderer != null)
                itemRenderer.IsSelected = true;
                

        }

        /// <summary>
        /// Clears the highlight on the tab that lost the selection.
        /// </summary>
        private void TabsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            CommonTabButton itemRenderer = e.DisplayItem as CommonTabButton;
            if (itemRenderer != null)
                itemRenderer.IsSelected = false;
        }
    }
}
