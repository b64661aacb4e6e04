/*
 * Draws one row of a social list: portrait, name, level, battle rating, a last-seen label and up
 * to three action buttons. The owner sets ItemVO and the callback delegates, then calls
 * RefreshDisplay, which picks the visible buttons and labels from the runtime subtype of ItemVO.
 * Touch handlers are attached when the row is added to the stage and detached when it is removed.
 * Removal also clears every callback, so an owner that re-adds a row must assign them again. Add
 * and remove touches first open a yes/no GenericAlert and call back only on a confirm answer. Gift
 * and portrait touches call their delegates directly.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using static Ixtarex.OnlinePlatform.SocialApi;
using UserInterface.Assets;
using UserInterface.Bridges.Social.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;
using UserInterface.Utilities;
using Game;

namespace UserInterface.Menus.Social.Controls
{
    public class SocialItem : Sprite
    {
        private AssetBase mc_background;
        /// <summary>
        /// Touching the portrait opens a profile through ShowProfileMethod. Its bitmap is loaded in
        /// RefreshDisplay.
        /// </summary>
        private BitmapBase mc_portrait;
        private TextBase tf_userName;
        private TextBase tf_userLevel;
        private TextBase tf_lastLogin;
        /// <summary>
        /// All three buttons start at the same spot, 894,63, so which one the user sees depends
        /// only on visibility. For a FriendRequestVO, RefreshDisplay moves btn_add left so that it
        /// sits beside btn_remove.
        /// </summary>
        private SimpleButton btn_gift;
        private SimpleButton btn_add;
        private SimpleButton btn_remove;
        /// <summary>
        /// Its X is recomputed in RefreshDisplay from the measured width of the name text.
        /// </summary>
        private BattleRating mc_battleRating;
        public SocialItemVO ItemVO { get; set; }
        /// <summary>
        /// Fixed at 961 by 136 in the constructor. It is not measured from the children.
        /// </summary>
        public Rectangle BoundsRect { get; private set; }
        /// <summary>
        /// Called with Accept or Reject and the request's Id when a received friend request is
        /// answered.
        /// </summary>
        public delegate void PendingRequestDelegate(RequestOperation operation, string id);
        public PendingRequestDelegate PendingRequestMethod { get; set; }
        public delegate void FriendInteractionDelegate(string id);
        public FriendInteractionDelegate CancelSentRequestMethod { get; set; }
        public FriendInteractionDelegate SendRequestMethod { get; set; }
        public FriendInteractionDelegate GiftMethod { get; set; }
        public FriendInteractionDelegate RemoveFriendMethod { get; set; }
        public FriendInteractionDelegate ShowProfileMethod { get; set; }
        /// <summary>
        /// Read only by RefreshDisplay for FriendVO items: it shows btn_remove and moves the
        /// last-seen label. Changing it has no visible effect until RefreshDisplay runs again.
        /// </summary>
        public bool IsManaging { get; set; }
        /// <summary>
        /// The setter only replaces the field. It does not add the new button as a child, and touch
        /// handlers attach to whichever button the field holds when the row reaches the stage.
        /// </summary>
        public SimpleButton AssetAddBtn
        {
            get
            {
                return this.btn_add;
            }
            set
            {
                this.btn_add = value;
            }
        }

        /// <summary>
        /// Builds every child at fixed coordinates. The name sits 20 above the background's
        /// vertical middle and the level 23 below it. For example, a background 136 high puts the
        /// name at Y 48 and the level at Y 91.
        /// </summary>
        public SocialItem()
        {
            mc_background = new AssetBase(menuFriends.friends_frame);
            mc_background.Name = "mc_background";
            AddChild(mc_background);
            mc_portrait = new BitmapBase();
            mc_portrait.Name = "mc_portrait";
            mc_portrait.X = 4;
            mc_portrait.Y = 4;
            AddChild(mc_portrait);
            tf_userName = new TextBase();
            tf_userName.Name = "tf_userName";
            tf_userName.X = 160;
            tf_userName.Y = mc_background.Height * 0.5f - 20;
            tf_userName.Width = 450;
            tf_userName.FontName = "BebasNeue";
            tf_userName.FontSize = 50;
            tf_userName.TextColor = 0xEAECF6;
            tf_userName.UseDefaultShadow = false;
            tf_userName.IsUpperCase = true;
            tf_userName.Align = TextFormatAlign.Left;
            AddChild(tf_userName);
            tf_userLevel = new TextBase();
            tf_userLevel.Name = "tf_userLevel";
            tf_userLevel.X = 160;
            tf_userLevel.Y = mc_background.Height * 0.5f + 23;
            tf_userLevel.Width = 600;
            tf_userLevel.FontName = "BebasNeue";
            tf_userLevel.FontSize = 35;
            tf_userLevel.TextColor = 0xA1BFFE;
            tf_userLevel.UseDefaultShadow = false;
            tf_userLevel.IsUpperCase = false;
            tf_userLevel.Align = TextFormatAlign.Left;
            AddChild(tf_userLevel);
            tf_lastLogin = new TextBase();
            tf_lastLogin.Name = "tf_lastLogin";
            tf_lastLogin.X = 530;
            tf_lastLogin.Y = 85;
            tf_lastLogin.Width = 400;
            tf_lastLogin.FontName = "Roboto";
            tf_lastLogin.FontSize = 26;
            tf_lastLogin.TextColor = 0x8892C8;
            tf_lastLogin.UseDefaultShadow = false;
            tf_lastLogin.IsUpperCase = false;
            tf_lastLogin.Align = TextFormatAlign.Center;
            AddChild(tf_lastLogin);
            // Each button starts hidden until RefreshDisplay decides what to show. Each holds a
            // child named "mc_icon", which RefreshDisplay later finds by that name on btn_add.
            btn_gift = new SimpleButton(commonButton.btn_square_small, true);
            btn_gift.Name = "btn_gift";
            // One local is reused for the icon of all three buttons; each new instance is added to
            // its own button before the variable is reassigned.
            BitmapBase mc_icon;
            mc_icon = new BitmapBase(menuFriends.friends_icon_gift);
            mc_icon.Name = "mc_icon";
            mc_icon.Center();
            btn_gift.Content.AddChild(mc_icon);
            btn_gift.X = 894;
            btn_gift.Y = 63;
            btn_gift.Width = 108;
            btn_gift.Height = 103;
            btn_gift.Visible = false;
            AddChild(btn_gift);
            btn_add = new SimpleButton(commonButton.btn_square_small, true);
            btn_add.Name = "btn_add";
            mc_icon = new BitmapBase(menuFriends.friends_icon_addFriends);
            mc_icon.Name = "mc_icon";
            mc_icon.Center();
            btn_add.Content.AddChild(mc_icon);
            btn_add.X = 894;
            btn_add.Y = 63;
            btn_add.Width = 108;
            btn_add.Height = 103;
            btn_add.Visible = false;
            AddChild(btn_add);
            btn_remove = new SimpleButton(commonButton.btn_square_small_red, true);
            btn_remove.Name = "btn_remove";
            mc_icon = new BitmapBase(menuFriends.friends_icon_cancel);
            mc_icon.Name = "mc_icon";
            mc_icon.Center();
            btn_remove.Content.AddChild(mc_icon);
            btn_remove.X = 894;
            btn_remove.Y = 63;
            btn_remove.Width = 108;
            btn_remove.Height = 103;
            btn_remove.Visible = false;
            AddChild(btn_remove);
            mc_battleRating = new BattleRating();
            mc_battleRating.Name = "mc_battleRating";
            mc_battleRating.ScaleX = mc_battleRating.ScaleY = 0.75f;
            mc_battleRating.X = 260;
            mc_battleRating.Y = 11;
            AddChild(mc_battleRating);
            // The row itself is not a mouse target; touches are handled by the buttons and the
            // portrait.
            MouseEnabled = false;
            this.BoundsRect = new Rectangle(0, 0, 961, 136);
            // Input subscriptions follow stage membership, so a row that is off the stage cannot
            // react to touches.
            AddedToStage += AddedToStageHandler;
            RemovedFromStage += RemovedFromStageHandler;
        }

        private void AddedToStageHandler(object sender, EventArgs e)
        {
            btn_add.TouchEnd += AddBtnTouchEndHandler;
            btn_gift.TouchEnd += GiftBtnTouchEndHandler;
            btn_remove.TouchEnd += RemoveBtnTouchEndHandler;
            mc_portrait.TouchEnd += PortraitTouchEndHandler;
        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            btn_add.TouchEnd -= AddBtnTouchEndHandler;
            btn_gift.TouchEnd -= GiftBtnTouchEndHandler;
            btn_remove.TouchEnd -= RemoveBtnTouchEndHandler;
            mc_portrait.TouchEnd -= PortraitTouchEndHandler;
            // Nulling the callbacks means an alert answered after the row leaves the stage finds
            // no delegate and does nothing, because every call below checks for null first.
            PendingRequestMethod = null;
            CancelSentRequestMethod = null;
            SendRequestMethod = null;
            GiftMethod = null;
            RemoveFriendMethod = null;
            ShowProfileMethod = null;
        }

        private void AddBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The root is looked up by name on the stage. This works because the handler is
            // attached only while the row is on the stage.
            RootManager root = Stage.GetChildByName(Global.RootName) as RootManager;
            string title = "";
            string message = "";
            // Only FriendRequestVO and FriendAddVO get localized text here; RefreshDisplay shows
            // btn_add only for these two types.
            if (ItemVO is FriendRequestVO)
            {
                title = LocalizationManager.FromStringID("menu.social_friend_request_accept_confirm_title");
                message = LocalizationManager.ParseStringID("menu.social_friend_request_accept_confirm_body",
                    new Dictionary<string, object>
                    {
                        {"name", ItemVO.LocalizedName}
                    });
            }
            else if (ItemVO is FriendAddVO)
            {
                title = LocalizationManager.FromStringID("menu.social_friend_request_sent_title");
                message = LocalizationManager.ParseStringID("menu.social_friend_request_body",
                    new Dictionary<string, object>
                    {
                        {"name", ItemVO.LocalizedName}
                    });
            }
            // The answer arrives later through FriendRequestConfirm. That method checks ItemVO
            // again at that point, so if ItemVO was replaced while the alert was open, the new
            // item's Id is sent.
            root.GetControl<GenericAlert>().Alert(message, title, "menu.common_btn_yes", "menu.common_btn_no",
                FriendRequestConfirm);
        }

        /// <summary>
        /// A null answer or any action other than Confirm is ignored. For a received request,
        /// confirm means Accept; for a suggested person, confirm sends a friend request.
        /// </summary>
        private void FriendRequestConfirm(object sender, PopUpAnswer args)
        {
            if (args != null)
                if (args.Action == PopUpAnswer.PopUpAction.Confirm)
                {
                    if (ItemVO is FriendRequestVO)
                    {
                        if (PendingRequestMethod != null) PendingRequestMethod(RequestOperation.Accept, ItemVO.Id);
                    }
                    else if (ItemVO is FriendAddVO)
                    {
                        if (SendRequestMethod != null) SendRequestMethod(ItemVO.Id);
                    }
                }
        }

        /// <summary>
        /// The red button has three meanings that depend on the item type. A received request and a
        /// sent request share the reject wording, while an existing friend gets the remove wording.
        /// </summary>
        private void RemoveBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            RootManager root = Stage.GetChildByName(Global.RootName) as RootManager;
            string title = "";
            string message = "";
            // The first matching type check wins. If one of these VO types derives from another,
            // the more specific check has to stay ahead of the more general one.
            if (ItemVO is FriendRequestVO)
            {
                title = LocalizationManager.FromStringID("menu.social_friend_request_reject_confirm_title");
                message = LocalizationManager.ParseStringID("menu.social_friend_request_reject_confirm_body",
                    new Dictionary<string, object>
                    {
                        {"name", ItemVO.LocalizedName}
                    });
            }
            else if (ItemVO is FriendSentRequestVO)
            {
                title = LocalizationManager.FromStringID("menu.social_friend_request_reject_confirm_title");
                message = LocalizationManager.ParseStringID("menu.social_friend_request_reject_confirm_body",
                    new Dictionary<string, object>
                    {
                        {"name", ItemVO.LocalizedName}
                    });
            }
            else if (ItemVO is FriendVO)
            {
                title = LocalizationManager.FromStringID("menu.social_friend_remove_confirm_title");
                message = LocalizationManager.ParseStringID("menu.social_friend_remove_confirm_body",
                    new Dictionary<string, object>
                    {
                        {"name", ItemVO.LocalizedName}
                    });
            }
            root.GetControl<GenericAlert>().Alert(message, title, "menu.common_btn_yes", "menu.common_btn_no",
                RemoveFriendConfirm);
        }

        /// <summary>
        /// Gifting skips confirmation and applies only to FriendVO. RefreshDisplay disables this
        /// button once SentGift is set.
        /// </summary>
        private void GiftBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (ItemVO is FriendVO)
            {
                if (GiftMethod != null) GiftMethod(ItemVO.Id);
            }
        }

        /// <summary>
        /// Mirrors RemoveBtnTouchEndHandler on confirm: it rejects a received request, cancels a
        /// sent one, or removes a friend, each by the item's Id.
        /// </summary>
        private void RemoveFriendConfirm(object sender, PopUpAnswer args)
        {
            if (args != null)
                if (args.Action == PopUpAnswer.PopUpAction.Confirm)
                {
                    if (ItemVO is FriendRequestVO)
                    {
                        if (PendingRequestMethod != null) PendingRequestMethod(RequestOperation.Reject, ItemVO.Id);
                    }
                    else if (ItemVO is FriendSentRequestVO)
                    {
                        if (CancelSentRequestMethod != null) CancelSentRequestMethod(ItemVO.Id);
                    }
                    else if (ItemVO is FriendVO)
                    {
                        if (RemoveFriendMethod != null) RemoveFriendMethod(ItemVO.Id);
                    }
                }
        }

        /// <summary>
        /// For received requests the profile is opened by FedID; every other item type passes Id.
        /// </summary>
        private void PortraitTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (ItemVO is FriendRequestVO)
            {
                if (ShowProfileMethod != null) ShowProfileMethod(ItemVO.FedID);
            }
            else
            {
                if (ShowProfileMethod != null) ShowProfileMethod(ItemVO.Id);
            }
        }

        /// <summary>
        /// Does nothing while ItemVO is null. Every shared visual property is reset before the
        /// per-type branch, so a row refreshed with a different VO type does not keep the previous
        /// type's icon scale or button state.
        /// </summary>
        public void RefreshDisplay()
        {
            if (ItemVO != null)
            {
                tf_userName.Text = ItemVO.Name;
                // The rating is placed 20 past the name's measured width, taken before any debug
                // alias is appended. For example, a name 200 wide at X 160 puts the rating at 380.
                mc_battleRating.X = tf_userName.X + tf_userName.TextWidth + 20;
                if (DebugTweakers.ShowFriendAlias)
                {
                    tf_userName.Text += "-" + ItemVO.Alias;
                }
                tf_userLevel.Text = LocalizationManager.FromStringID("menu.arena_level") + " " + ItemVO.Level;
                // The portrait path is the "./_loaded/" folder followed by the VO's Portrait
                // value. The size is then forced to 118 by 118 regardless of the source image.
                mc_portrait.LoadBitmap(string.Format("./_loaded/{0}", ItemVO.Portrait));
                mc_portrait.Width = 118;
                mc_portrait.Height = 118;
                mc_battleRating.BattleRatingAmount = ItemVO.BattleRating;
                // The cast relies on the child named "mc_icon" that the constructor added to
                // btn_add.
                BitmapBase mc_icon = btn_add.Content.GetChildByName("mc_icon") as BitmapBase;
                mc_icon.Img = menuFriends.friends_icon_addFriends;
                mc_icon.X = 0;
                mc_icon.Y = 0;
                // Undoes the 1.25 scale that a FriendAddVO refresh applies.
                mc_icon.ScaleX = mc_icon.ScaleY = 1;
                btn_add.AssetBackground.Visible = true;
                if (ItemVO is FriendVO)
                {
                    FriendVO item = (FriendVO) ItemVO;
                    btn_add.Visible = false;
                    // Friends can be removed only in managing mode.
                    btn_remove.Visible = IsManaging;
                    btn_gift.Visible = true;
                    if (ItemVO.IsOnline)
                    {
                        tf_lastLogin.StringID = "menu.social_online_label";
                    }
                    else
                    {
                        // Elapsed time is the world server time minus LastLogin, passed to
                        // FormatTime in milliseconds. For example, two hours gives 7,200,000.
                        TimeSpan lastSeen = Ixtarex.Engine.GameApplication.Instance.World.GetWorldServerTime() -
                                            item.LastLogin;
                        tf_lastLogin.Text = LocalizationManager.ParseStringID("menu.social_online_last_seen",
                            new Dictionary<string, object>
                            {
                                {
                                    "time",
                                    TextUtilities.FormatTime(lastSeen.TotalMilliseconds)
                                }
                            });
                    }
                    tf_lastLogin.Visible = true;
                    // When managing, the label moves 105 to the left, from 530 to 425.
                    tf_lastLogin.X = IsManaging ? 425 : 530;
                    // With gifts disabled, the button is hidden and the method returns before any
                    // gift-state styling is applied.
                    if (!DebugTweakers.EnableSocialGifts)
                    {
                        btn_gift.Visible = false;
                        return;
                    }
                    // After a gift has been sent, the button is greyed out and stops taking input.
                    // Otherwise the filters are cleared, which removes any earlier desaturation on
                    // this button.
                    if (item.SentGift)
                    {
                        Colorize.Desaturate(btn_gift);
                        btn_gift.MouseChildren = false;
                        btn_gift.MouseEnabled = false;
                    }
                    else
                    {
                        btn_gift.Filters = new Filter[0];
                        btn_gift.MouseChildren = true;
                        btn_gift.MouseEnabled = true;
                    }
                }
                else if (ItemVO is FriendRequestVO)
                {
                    // At 766 and 108 wide, btn_add ends at 874, just left of btn_remove at 894, so
                    // both buttons show side by side. The position is set back to 894 only by the
                    // FriendAddVO branch.
                    btn_add.X = 766;
                    btn_add.Visible = true;
                    btn_remove.Visible = true;
                    btn_gift.Visible = false;
                    tf_lastLogin.Visible = false;
                }
                else if (ItemVO is FriendSentRequestVO)
                {
                    btn_add.Visible = false;
                    btn_remove.Visible = true;
                    btn_gift.Visible = false;
                    tf_lastLogin.Visible = false;
                }
                else if (ItemVO is FriendAddVO)
                {
                    mc_icon.Img = menuFriends.friends_icon_addFriends;
                    // A suggested person gets a larger add icon than a received request; the reset
                    // above returns it to 1 on the next refresh.
                    mc_icon.ScaleX = mc_icon.ScaleY = 1.25f;
                    btn_add.X = 894;
                    btn_add.Visible = true;
                    btn_remove.Visible = false;
                    btn_gift.Visible = false;
                    tf_lastLogin.Visible = false;
                }
            }
        }
    }
}
