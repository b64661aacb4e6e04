/*
 * Shows a popup for one guild member with a column of action buttons: view profile, add friend,
 * promote, demote and kick. Show picks the buttons to display from the local player's clan data
 * and the target's Rank, then stacks them top-down in 100-unit steps. It can resize the
 * background, fades the popup in and listens for stage touches so that a touch outside the popup
 * closes it. Each action opens a yes/no alert. On confirm, the handler checks that the target is
 * still a member, begins a throbber transaction and calls the clan component; the matching
 * callback ends that transaction, shows a result alert and raises GuildRefresh on success.
 */
using Game;
using System;
using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Social;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Animation;

namespace UserInterface.Menus.Guild.Controls
{
    internal class GuildTooltip : ContainerBase
	{
		// Other members

		private Dictionary<string, object> _playerData;
		/// <summary>
		/// Holds the auto-dispose timer started by Show. StageTouchBeginHandler kills it and sets
		/// it to null, so a pending timer cannot fire a second close after the popup has already
		/// closed.
		/// </summary>
		private Tween tween_delayCall;

		// Timeline properties
		private NineSliceBase mc_background;
		/// <summary>
		/// The buttons are created once in the constructor and reused on every Show. Show attaches
		/// their TouchEnd handlers and Hide detaches them.
		/// </summary>
		private SimpleButton btn_viewProfile;
		private SimpleButton btn_addFriend;
		private SimpleButton btn_promote;
		private SimpleButton btn_demote;
		private SimpleButton btn_kick;

        /// <summary>
        /// When true, the background is resized to fit the visible buttons
        /// </summary>
        public bool AutoSize { get; internal set; }

        /// <summary>
        /// When true, the component will dispose itself after some time
        /// </summary>
        public bool AutoDispose { get; private set; }

        /// <summary>
        /// The Player Name shown in the confirmation and result messages
        /// </summary>
        public string PlayerName { get; set; }

        /// <summary>
        /// The Fedid of the player the actions apply to
        /// </summary>
        public string PlayerFedid { get; set; }

        /// <summary>
        /// The Player Hierarchy used to decide which actions are available
        /// </summary>
        public ClanHierarchy Rank { get; set; }

        /// <summary>
        /// GuildRefresh is raised only after a successful friend request, promotion, demotion or
        /// kick, so the owner can reload the guild data.
        /// </summary>
        public delegate void GuildRefreshDelegate(object sender, EventArgs args);
        public event GuildRefreshDelegate GuildRefresh;
        /// <summary>
        /// Raised at the end of Hide, including closes triggered by an outside touch, the
        /// auto-dispose timer, having no visible button, or Destroy while Stage is still set.
        /// </summary>
        public event EventHandler HideHandler;

        /// <summary>
        /// Player Passed From Array
        /// </summary>
        public Dictionary<string, object> PlayerData
        {
            get { return _playerData; }
            set
            {
                // The dictionary is stored before anything is checked, so the getter returns it
                // even when it holds no usable name.
                _playerData = value;

                if (_playerData != null)
                {
                    object objTmp;
                    // TryGetValue leaves objTmp null when the key is missing, and the as-cast
                    // yields null for a non-string value. In both cases, and for a null
                    // dictionary, PlayerName keeps whatever value it had before.
                    _playerData.TryGetValue("name", out objTmp);
                    string txtName = objTmp as string;

                    if (!string.IsNullOrEmpty(txtName))
                    {
                        // Every occurrence of the substring "LatinTitle" is replaced before the
                        // name is stored. Setting PlayerData with a name therefore overwrites any
                        // PlayerName assigned earlier.
                        PlayerName = txtName.Replace("LatinTitle", "LatinRegular");
                    }                    
                }
            }
        }

        /// <summary>
        /// btn_viewProfile
        /// </summary>
        /// <value>The view profile button.</value>
        public SimpleButton ViewProfileButton
        {
            get { return btn_viewProfile; }
            // Assigning a new button here does not add it to the display list. Show and Hide
            // subscribe and unsubscribe whichever instance the field holds at the time they run.
            set { btn_viewProfile = value; }
        }

        /// <summary>
        /// btn_addFriend
        /// </summary>
        /// <value>The add friend button.</value>
        public SimpleButton AddFriendButton
        {
            get { return btn_addFriend; }
            set { btn_addFriend = value; }
        }

        /// <summary>
        /// btn_promote
        /// </summary>
        /// <value>The promote button.</value>
        public SimpleButton PromoteButton
        {
            get { return btn_promote; }
            set { btn_promote = value; }
        }

        /// <summary>
        /// btn_demote
        /// </summary>
        /// <value>The demote button.</value>
        public SimpleButton DemoteButton
        {
            get{ return btn_demote; }
            set{ btn_demote = value; }
        }

        /// <summary>
        /// btn_kick
        /// </summary>
        /// <value>The kick button.</value>
        public SimpleButton KickButton
        {
            get { return btn_kick; }
            set { btn_kick = value; }
        }

        /// <summary>
        /// GuildComponent
        /// </summary>
        /// <value>The guild component.</value>
        public GameClanComponent GuildComponent {get; set;}

        /// <summary>
        /// Frame_0
        /// </summary>
        public GuildTooltip(bool autoDispose = false)
        {
            // This guild-menu frame stays in use unless AutoSize is true when Show runs.
            mc_background = new NineSliceBase(UserInterface.Assets.menuGuild.guild_contextualMenu, 475f, 500f, 2f);
            mc_background.Name = "mc_background";
            AddChild(mc_background);

            btn_viewProfile = new SimpleButton(UserInterface.Assets.commonButton.btn_large);
            btn_viewProfile.Name = "btn_viewProfile";
            // All five buttons share the same scale and X = 80. Y is assigned only in Show, and
            // only to the buttons that turn out visible.
            btn_viewProfile.ScaleX = btn_viewProfile.ScaleY = 0.85f;
            btn_viewProfile.X = 80f;
            btn_viewProfile.LabelID = "guild.view_profile_button";
            AddChild(btn_viewProfile);

            btn_addFriend = new SimpleButton(UserInterface.Assets.commonButton.btn_large);
            btn_addFriend.Name = "btn_addFriend";
            btn_addFriend.ScaleX = btn_addFriend.ScaleY = 0.85f;
            btn_addFriend.X = 80f;
            btn_addFriend.LabelID = "menu.playerprofile_friend_invite";
            AddChild(btn_addFriend);

            btn_promote = new SimpleButton(UserInterface.Assets.commonButton.btn_large);
            btn_promote.Name = "btn_promote";
            btn_promote.ScaleX = btn_promote.ScaleY = 0.85f;
            btn_promote.X = 80f;
            btn_promote.LabelID = "guild.promote_button";
            AddChild(btn_promote);

            btn_demote = new SimpleButton(UserInterface.Assets.commonButton.btn_large);
            btn_demote.Name = "btn_demote";
            btn_demote.ScaleX = btn_demote.ScaleY = 0.85f;
            btn_demote.X = 80f;
            btn_demote.LabelID = "guild.demote_button";
            AddChild(btn_demote);

            btn_kick = new SimpleButton(UserInterface.Assets.commonButton.btn_large);
            btn_kick.Name = "btn_kick";
            btn_kick.ScaleX = btn_kick.ScaleY = 0.85f;
            btn_kick.X = 80f;
            btn_kick.LabelID = "guild.kick_button";
            AddChild(btn_kick);
        }

        /// <summary>
        /// Show
        /// </summary>
        public override void Show()
        {
            // Show does nothing, not even base.Show, unless the clan data, the local member entry,
            // Root and Stage are all present. Set GuildComponent, PlayerFedid and Rank before
            // calling it.
            if (GuildComponent == null || !GuildComponent.HasClan || GuildComponent.Clan.Me == null || Root == null || Stage == null)
            {
                return;
            }

            base.Show();
            // Removing each handler before adding it leaves exactly one subscription per button,
            // even when Show is called twice without a Hide in between.
            btn_viewProfile.TouchEnd -= OnViewProfileTouchEndHandler;
            btn_viewProfile.TouchEnd += OnViewProfileTouchEndHandler;
            btn_addFriend.TouchEnd -= OnAddFriendTouchEndHandler;
            btn_addFriend.TouchEnd += OnAddFriendTouchEndHandler;
            btn_promote.TouchEnd -= OnPromoteTouchEndHandler;
            btn_promote.TouchEnd += OnPromoteTouchEndHandler;
            btn_demote.TouchEnd -= OnDemoteTouchEndHandler;
            btn_demote.TouchEnd += OnDemoteTouchEndHandler;
            btn_kick.TouchEnd -= OnKickTouchEndHandler;
            btn_kick.TouchEnd += OnKickTouchEndHandler;

            // Alpha starts at 0 so the TweenLite call below can fade the popup in to 1.
            Alpha = 0.0f;
            // buttonY is the next free row: each visible button takes this Y, then buttonY grows
            // by 100. Example: the target is another member who is already a friend and only kick
            // is allowed. View profile goes at 80, add friend is hidden, kick goes at 180, and
            // buttonY ends at 280.
            int buttonY = 80;

            // The view-profile button shows only when the target's FedId differs from the local
            // player's. The add-friend check below requires this, so your own entry never offers a
            // friend request.
            btn_viewProfile.Visible = GuildComponent.Clan.Me.FedId != PlayerFedid;

            if (btn_viewProfile.Visible)
            {
                btn_viewProfile.Y = buttonY;
                buttonY += 100;
            }
            btn_addFriend.Visible = btn_viewProfile.Visible && !GuildComponent.IsFriend(PlayerFedid);

            if (btn_addFriend.Visible)
            {
                // When a request to this player is already recorded as sent, the add-friend button
                // stays visible but stops taking touches.
                btn_addFriend.MouseEnabled = !Root.GetBridge<SocialBridge>().HasFriendRequestSent(PlayerFedid);
                btn_addFriend.Y = buttonY;
                buttonY += 100;
            }

            // Promote, demote and kick visibility comes from the clan component's rules applied to
            // the stored Rank. These checks do not depend on the view-profile result.
            btn_promote.Visible = GuildComponent.CanPromote(GuildComponent.Clan, Rank);

            if (btn_promote.Visible)
            {
                btn_promote.Y = buttonY;
                buttonY += 100;
            }

            btn_demote.Visible = GuildComponent.CanDemote(GuildComponent.Clan, Rank);

            if (btn_demote.Visible)
            {
                btn_demote.Y = buttonY;
                buttonY += 100;
            }

            btn_kick.Visible = GuildComponent.CanKick(GuildComponent.Clan, Rank);

            if (btn_kick.Visible)
            {
                btn_kick.Y = buttonY;
                buttonY += 100;
            }

            // A buttonY still at 80 means no button became visible. The popup then closes through
            // the outside-touch path, before the sound, the fade-in, the stage listener and the
            // timer are set up.
            if (buttonY == 80)
            {
                removeToolTip(null);
                return;
            }

            if (AutoSize)
            {
                RemoveChild(mc_background);
                // The new frame's height is buttonY + 70. For example, with three visible buttons
                // buttonY is 380, giving a height of 450. Adding it at index 0 keeps it behind the
                // buttons.
                mc_background = new NineSliceBase(UserInterface.Assets.commonMisc.frame_tooltip, 475f, buttonY + 70f, 2f);
                mc_background.Name = "mc_background";
                AddChildAt(mc_background, 0);
            }

            Root.GetBridge<Bridges.Sound.SoundBridge>().PlaySFX("sfx_ui_pop-up_opening");

            TweenLite.To(this, 250, new TweenLiteArgs(alpha: 1f));

            // The handler is removed before it is added, so Stage holds at most one subscription.
            // Touches inside the popup are ignored; any other touch closes it.
            Stage.CaptureTouchBegin -= StageTouchBeginHandler;
            Stage.CaptureTouchBegin += StageTouchBeginHandler;

            if (AutoDispose)
            {
                // The delay is 4.0f * 1000, in the same time unit as the 250 used for the fade.
                // When it ends, removeToolTip runs the normal close path.
                tween_delayCall = Tween.DelayedCall(4.0f * 1000, removeToolTip, null, _cancellationToken);
            }
        }

        /// <summary>
        /// Runs the close path first, which releases the stage listener and timer and calls Hide
        /// when Stage is set. Only then does it drop the clan component and call the base Destroy.
        /// </summary>
        protected override void Destroy()
        {
            StageTouchBeginHandler();
            GuildComponent = null;
            base.Destroy();
        }

        /// <summary>
        /// Has the signature the delayed call expects, so the timer can close the popup. The
        /// parameter is ignored, and the handler's null arguments force a close.
        /// </summary>
        private void removeToolTip(object param)
        {
            StageTouchBeginHandler();
        }

        /// <summary>
        /// The target's fedid arrives as args.Params, passed as the last argument to Alert in
        /// OnAddFriendTouchEndHandler. A cancel or a missing param sends nothing. The throbber
        /// transaction begun here is ended in FriendRequestCallback.
        /// </summary>
        private void FriendRequestConfirm(object sender, PopUpAnswer args)
        {
            if (args != null && args.Action == PopUpAnswer.PopUpAction.Confirm && args.Params != null)
            {
                Root?.GetControl<Throbber>().TransactionBegin("GuildMemberFriendRequest");
                Root?.GetBridge<SocialBridge>().SendFriendRequest(args.Params as string, FriendRequestCallback, this.Name);
            }
        }

        /// <summary>
        /// The transaction is ended before the status is read, so the throbber clears for every
        /// outcome. ERROR and ALREADY_DONE remove PlayerFedid from the sent-request record, so the
        /// next Show enables the add-friend button again.
        /// </summary>
        private void FriendRequestCallback(GameSocialComponent.SocialRequestResponse obj)
        {
            if (Root == null)
            {
                return;
            }

            Root.GetControl<Throbber>().TransactionEnd("GuildMemberFriendRequest");

            if (obj.Status == UserInterfaceRequestResponse.RequestStatus.ERROR)
            {
                Root.TimeoutAlert();
                Root?.GetBridge<SocialBridge>().RemoveSentFriendRequestId(PlayerFedid);
            }
            else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.ALREADY_DONE)
            {
                Root?.GetBridge<SocialBridge>().RemoveSentFriendRequestId(PlayerFedid);

                // ALREADY_DONE responses are cast to FriendRequestResponse to read the sub-status.
                // Sub-statuses other than the two checked here show no alert.
                if (((GameSocialComponent.FriendRequestResponse)obj).SubStatus == FriendRequestStatus.ALREADY_REQUESTED)
                {
                    Root.GetControl<GenericAlert>().Alert("menu.error_friends_request_already_sent", "menu.error_friend_request_title", "menu.common_btn_ok", "menu.common_btn_cancel");
                }
                else if (((GameSocialComponent.FriendRequestResponse)obj).SubStatus == FriendRequestStatus.FRIENDS_LIST_FULL)
                {
                    Root.GetControl<GenericAlert>().Alert("menu.error_friends_too_many_friends", "menu.error_friend_request_title", "menu.common_btn_ok", "menu.common_btn_cancel");
                }
            }
            else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.OK)
            {
                Root.GetControl<GenericAlert>().Alert("menu.social_friend_request_sent_body", "menu.social_friend_request_sent_title", "menu.common_btn_ok", "menu.common_btn_cancel");
                // Of all the statuses, only OK raises GuildRefresh.
                GuildRefresh?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Ends the "PromoteMember" transaction begun in PromoteConfirm. On OK, PlayerName fills
        /// the name parameter of the success text. ERROR shows the timeout alert, and any other
        /// status only clears the throbber.
        /// </summary>
        private void PromoteCallBack(ClanOperationRequestResponse obj)
        {
            if (Root == null)
            {
                return;
            }

            Root.GetControl<Throbber>().TransactionEnd("PromoteMember");

            switch (obj.Status)
            {
                case UserInterfaceRequestResponse.RequestStatus.OK:
                    Dictionary<string, object> parameters = new Dictionary<string, object>();

                    parameters["name"] = PlayerName;
                    Root.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("guild.promote_success", parameters), "guild.promote_success_title", "menu.common_btn_ok", "menu.common_btn_cancel");
                    GuildRefresh?.Invoke(this, new EventArgs());
                    break;
                case UserInterfaceRequestResponse.RequestStatus.ERROR:
                    Root.TimeoutAlert();
                    break;
            }
        }

        private void DemoteCallBack(ClanOperationRequestResponse obj)
        {
            // Like the other callbacks, this returns early only when Root is null.
            if (Root == null)
            {
                return;
            }

            // Ends the "DemoteMember" transaction begun in DemoteConfirm, before the status is
            // examined.
            Root.GetControl<Throbber>().TransactionEnd("DemoteMember");

            switch (obj.Status)
            {
                case UserInterfaceRequestResponse.RequestStatus.OK:

                    Dictionary<string, object> parameters = new Dictionary<string, object>();

                    parameters["name"] = PlayerName;

                    Root.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("guild.demote_success", parameters), "guild.demote_success_title", "menu.common_btn_ok", "menu.common_btn_cancel");
                    GuildRefresh?.Invoke(this, new EventArgs());
                    break;
                case UserInterfaceRequestResponse.RequestStatus.ERROR:
                    Root.TimeoutAlert();
                    break;
            }
        }

        private void KickCallBack(ClanOperationRequestResponse obj)
        {
            if (Root == null)
            {
                return;
            }

            // Ends the "KickMember" transaction begun in KickConfirm. It has the same OK and ERROR
            // handling as the promote and demote callbacks.
            Root.GetControl<Throbber>().TransactionEnd("KickMember");

            switch (obj.Status)
            {
                case UserInterfaceRequestResponse.RequestStatus.OK:

                    Dictionary<string, object> parameters = new Dictionary<string, object>();

                    parameters["name"] = PlayerName;

                    Root.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("guild.kick_success_body", parameters), "guild.kick_success_title", "menu.common_btn_ok", "menu.common_btn_cancel");
                    GuildRefresh?.Invoke(this, new EventArgs());
                    break;
                case UserInterfaceRequestResponse.RequestStatus.ERROR:
                    Root.TimeoutAlert();
                    break;
            }
        }

        /// <summary>
        /// Serves as both the stage touch listener and the general close routine. When
        /// removeToolTip or Destroy calls it with no arguments, the inside-popup check is skipped,
        /// so it always closes as long as Stage is set.
        /// </summary>
        private void StageTouchBeginHandler(object sender = null, TouchEventArgs touchEvent = null)
        {
            if (Stage == null)
            {
                return;
            }

            // A touch whose target is the popup or any of its descendants, such as a button, keeps
            // the popup open so the button's TouchEnd handler can run.
            if (touchEvent != null && DisplayObjectUtilities.IsDisplayObjectChildOf((DisplayObject)touchEvent.Target, this))
            {
                return;
            }

            // The pending auto-dispose timer is killed and set to null so it cannot trigger
            // another close later.
            if (tween_delayCall != null)
            {
                tween_delayCall.Kill(false);
                tween_delayCall = null;
            }

            // The stage listener is detached before Hide so it does not keep catching touches
            // while the popup is hidden.
            Stage.CaptureTouchBegin -= StageTouchBeginHandler;
            Hide();
        }

        /// <summary>
        /// Detaches the button handlers that Show attached, then notifies HideHandler. The stage
        /// listener and the timer are released in StageTouchBeginHandler, not here.
        /// </summary>
        public override void Hide()
        {
            base.Hide();
            btn_viewProfile.TouchEnd -= OnViewProfileTouchEndHandler;
            btn_addFriend.TouchEnd -= OnAddFriendTouchEndHandler;
            btn_promote.TouchEnd -= OnPromoteTouchEndHandler;
            btn_demote.TouchEnd -= OnDemoteTouchEndHandler;
            btn_kick.TouchEnd -= OnKickTouchEndHandler;
            HideHandler?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The confirmation text takes the name directly from PlayerData's "name" entry. The user's
        /// answer is routed to KickConfirm.
        /// </summary>
        private void OnKickTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            object tempObject;
            PlayerData.TryGetValue("name", out tempObject);

            Dictionary<string, object> parameters = new Dictionary<string, object>();

            parameters["name"] = tempObject;
            Root.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("guild.kick_approval", parameters), "guild.kick_button", "menu.common_btn_yes", "menu.common_btn_no", KickConfirm, true);
        }

        /// <summary>
        /// Checks the clan state again, because the answer can arrive after the clan data changed.
        /// The target must still be in Clan.Members, matched by FedId; otherwise a not-in-guild
        /// alert appears and no request is sent. The kick button is passed to the throbber
        /// transaction.
        /// </summary>
        private void KickConfirm(object sender, PopUpAnswer args)
        {
            if (Root == null || GuildComponent == null || !GuildComponent.HasClan || GuildComponent.Clan.Members == null || args == null)
            {
                return;
            }

            if (args.Action == PopUpAnswer.PopUpAction.Confirm)
            {
                if (GuildComponent.Clan.Members.FindIndex((x) => x.FedId == PlayerFedid) > -1)
                {
                    Root.GetControl<Throbber>().TransactionBegin("KickMember", btn_kick);
                    GuildComponent.KickMember(PlayerFedid, KickCallBack);
                }
                else
                {
                    Root.GetControl<GenericAlert>().Alert("guild.action_fail_not_in_guild_body", "guild.action_fail_not_in_guild_title", "menu.common_btn_ok", "menu.common_btn_cancel");
                }
            }
        }

        /// <summary>
        /// The confirmation text uses PlayerName. The answer is routed to DemoteConfirm.
        /// </summary>
        private void OnDemoteTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            object tempObject;
            PlayerData.TryGetValue("name", out tempObject);

            Dictionary<string, object> parameters = new Dictionary<string, object>();

            parameters["name"] = PlayerName;
            Root.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("guild.demote_approval", parameters), "guild.demote_button", "menu.common_btn_yes", "menu.common_btn_no", DemoteConfirm, true);
        }

        /// <summary>
        /// Follows the same pattern as KickConfirm: a confirm sends the request only when
        /// PlayerFedid is still in the member list, and DemoteCallBack ends the "DemoteMember"
        /// transaction.
        /// </summary>
        private void DemoteConfirm(object sender, PopUpAnswer args)
        {
            if (Root == null || GuildComponent == null || !GuildComponent.HasClan || args == null)
            {
                return;
            }

            if (args.Action == PopUpAnswer.PopUpAction.Confirm)
            {
                if (GuildComponent.Clan.Members.FindIndex((x) => x.FedId == PlayerFedid) > -1)
                {
                    Root.GetControl<Throbber>().TransactionBegin("DemoteMember", btn_demote);
                    GuildComponent.DemoteMember(PlayerFedid, DemoteCallBack);
                }
                else
                {
                    Root.GetControl<GenericAlert>().Alert("guild.action_fail_not_in_guild_body", "guild.action_fail_not_in_guild_title", "menu.common_btn_ok", "menu.common_btn_cancel");
                }
            }
        }

        /// <summary>
        /// Soldier rank gets the "guild.promote_officer" prompt and every other rank gets
        /// "guild.promote_approval". Both prompts route the answer to PromoteConfirm.
        /// </summary>
        private void OnPromoteTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (Rank == ClanHierarchy.Soldier)
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();

                parameters["name"] = PlayerName;
                Root.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("guild.promote_officer", parameters), "guild.promote_button", "menu.common_btn_yes", "menu.common_btn_no", PromoteConfirm, true);
            }
            else
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();

                parameters["name"] = PlayerName;
                Root.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("guild.promote_approval", parameters), "guild.promote_button", "menu.common_btn_yes", "menu.common_btn_no", PromoteConfirm, true);
            }
        }

        /// <summary>
        /// A confirm starts the "PromoteMember" transaction on the promote button and sends the
        /// request only if PlayerFedid is still among Clan.Members; PromoteCallBack ends the
        /// transaction.
        /// </summary>
        private void PromoteConfirm(object sender, PopUpAnswer args)
        {
            if (Root == null || GuildComponent == null || !GuildComponent.HasClan || args == null)
            {
                return;
            }

            if (args.Action == PopUpAnswer.PopUpAction.Confirm)
            {
                if (GuildComponent.Clan.Members.FindIndex((x) => x.FedId == PlayerFedid) > -1)
                {
                    Root.GetControl<Throbber>().TransactionBegin("PromoteMember", btn_promote);
                    GuildComponent.PromoteMember(PlayerFedid, PromoteCallBack);
                }
                else
                {
                    Root.GetControl<GenericAlert>().Alert("guild.action_fail_not_in_guild_body", "guild.action_fail_not_in_guild_title", "menu.common_btn_ok", "menu.common_btn_cancel");
                }
            }
        }

        /// <summary>
        /// PlayerFedid is passed as the last Alert argument and comes back as args.Params in
        /// FriendRequestConfirm.
        /// </summary>
        private void OnAddFriendTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            object tempObject;
            PlayerData.TryGetValue("name", out tempObject);

            Dictionary<string, object> parameters = new Dictionary<string, object>();

            parameters["name"] = PlayerName;
            Root.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("menu.social_friend_request_body", parameters), "menu.social_tab_add_friend", "menu.common_btn_yes", "menu.common_btn_no", FriendRequestConfirm, true, false, null, PlayerFedid);
        }

        /// <summary>
        /// The null-conditional call makes this do nothing when no PlayerProfileBridge is returned.
        /// Like the other button handlers, it does not close the popup.
        /// </summary>
        private void OnViewProfileTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetBridge<PlayerProfileBridge>()?.ShowPlayerProfile(PlayerFedid);
        }
    }
}
