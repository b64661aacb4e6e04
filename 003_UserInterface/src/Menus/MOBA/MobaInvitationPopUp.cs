/*
 * Init builds a 1000 by 500 panel with a title, the owner's name, a body text and two buttons.
 * OnPush reads the room info from the push parameter and writes the owner's name. The two button
 * handlers forward that room info to MobaBridge and pop the menu. OnPush and the handlers all use
 * the fields Init creates, so they rely on Init having run first. The handlers are attached only
 * between RegisterFocusedListeners and UnregisterFocusedListeners.
 */
using System;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.MOBA;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.MOBA
{
    /// <summary>
    /// Pop-up for a team invitation received from another player. MobaBridge pushes it with the
    /// invitation (the room's info: room, owner and owner's id) as the push parameter; Accept joins
    /// the room, Decline answers the owner. Either answer closes the pop-up.
    /// </summary>
    public class MobaInvitationPopUp : PopUpMenu
    {
        private TextBase tf_title;
        /// <summary>
        /// Unlike the title and body, this field has no StringID; OnPush sets its text to the
        /// owner's name.
        /// </summary>
        private TextBase tf_owner;
        private TextBase tf_body;
        private SimpleButton btn_accept;
        private SimpleButton btn_decline;

        /// <summary>
        /// Set in OnPush. The handlers read roomId and ownerFedId from it, so they rely on OnPush
        /// having stored room info here.
        /// </summary>
        public GameClientComponent.UIRoomInfo Invitation { get; private set; }

        public MobaInvitationPopUp()
            : base()
        {
            Name = "menu_mobaInvitation";
        }

        protected override void Init()
        {
            base.Init();

            // The content starts at (524, 327). With the 1000 by 500 background, it spans 524 to
            // 1524 across and 327 to 827 down.
            this.mc_content.X = 524;
            this.ContentY = 327;

            // The text fields sit at X 50 with width 900, which leaves a 50 margin on each side of
            // this 1000-wide background.
            var background = new NineSliceBase(menuPopup.popup_strechable, 1000, 500, 2);
            background.Name = "mc_background";
            this.mc_content.AddChild(background);

            tf_title = new TextBase();
            tf_title.Name = "tf_title";
            tf_title.X = 50;
            tf_title.Y = 50;
            tf_title.Width = 900;
            tf_title.FontName = commonFonts.BebasNeue;
            tf_title.FontSize = commonFonts.FontSize80;
            tf_title.TextColor = 0xEAECF6;
            tf_title.Align = TextFormatAlign.Center;
            tf_title.StringID = "coop.invite_received_title";
            this.mc_content.AddChild(tf_title);

            tf_owner = new TextBase();
            tf_owner.Name = "tf_owner";
            tf_owner.X = 50;
            tf_owner.Y = 160;
            tf_owner.Width = 900;
            tf_owner.FontName = commonFonts.BebasNeue;
            tf_owner.FontSize = commonFonts.FontSize40;
            tf_owner.TextColor = 0xFFBE4E;
            tf_owner.Align = TextFormatAlign.Center;
            this.mc_content.AddChild(tf_owner);

            tf_body = new TextBase();
            tf_body.Name = "tf_body";
            tf_body.X = 50;
            tf_body.Y = 220;
            tf_body.Width = 900;
            tf_body.Height = 110;
            tf_body.FontName = commonFonts.Roboto;
            tf_body.FontSize = commonFonts.FontSize40;
            tf_body.TextColor = 0xEAECF6;
            tf_body.Align = TextFormatAlign.Center;
            tf_body.Multiline = true;
            tf_body.StringID = "coop.invite_received_body";
            this.mc_content.AddChild(tf_body);

            // Both buttons sit at Y 350, below the body text, which ends at 220 + 110 = 330.
            // Decline is placed left at X 100 and accept right at X 550.
            btn_decline = new SimpleButton(commonButton.btn_large_grey);
            btn_decline.Name = "btn_decline";
            btn_decline.X = 100;
            btn_decline.Y = 350;
            btn_decline.LabelID = "menu.common_btn_cancel";
            this.mc_content.AddChild(btn_decline);

            btn_accept = new SimpleButton(commonButton.btn_large);
            btn_accept.Name = "btn_accept";
            btn_accept.X = 550;
            btn_accept.Y = 350;
            btn_accept.LabelID = "menu.common_btn_accept";
            this.mc_content.AddChild(btn_accept);
        }

        /// <summary>
        /// This must stay paired with UnregisterFocusedListeners. Adding a handler twice without
        /// removing it would make one tap send two answers to the bridge.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            btn_accept.TouchEnd += AcceptTouchEndHandler;
            btn_decline.TouchEnd += DeclineTouchEndHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            btn_accept.TouchEnd -= AcceptTouchEndHandler;
            btn_decline.TouchEnd -= DeclineTouchEndHandler;
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);

            // Anything but an invitation leaves nothing to answer, so the pop-up closes at once.
            Invitation = e.Param as GameClientComponent.UIRoomInfo;
            if (Invitation == null)
            {
                this.MenuStack.Pop();
                return;
            }
            // The owner's name is shown exactly as received. The title and body come from their
            // string ids.
            tf_owner.Text = Invitation.owner;
        }

        private void AcceptTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Accept sends only the room id; the owner's id is not used here. The menu pops after
            // the bridge call returns.
            Root.GetBridge<MobaBridge>().AcceptInvitation(Invitation.roomId);
            this.MenuStack.Pop();
        }

        private void DeclineTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The false first argument is passed as is. The owner's id and room id together name
            // the invitation being refused, and the menu pops afterwards.
            Root.GetBridge<MobaBridge>().DeclineInvitation(false, Invitation.ownerFedId, Invitation.roomId);
            this.MenuStack.Pop();
        }
    }
}
