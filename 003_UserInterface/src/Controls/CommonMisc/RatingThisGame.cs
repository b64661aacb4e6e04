/*
 * Builds and runs a modal popup asking the player to rate the game, on top of the shared PopUpMenu
 * base. Init creates the background, title, message, two buttons and a mirrored character picture,
 * then centres the content on Global.Master. The button handlers are attached only between
 * RegisterFocusedListeners and UnregisterFocusedListeners, so touches act only while the popup has
 * focus. The close button pops the popup off the menu stack. The rate button asks the browser
 * layer for a review prompt and does not pop the popup.
 */
using Ixtarex.Aspects;
using System;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Controls.CommonMisc
{
    public class RatingThisGame : PopUpMenu, IFastAccess
    {
        private BitmapBase mc_boonSister;
        private BitmapBase mc_background;
        private SimpleButton btn_link;
        private SimpleButton btn_close;
        private TextBase tf_message;
        private TextBase tf_title;

        public RatingThisGame()
        {
            this.TitleStrId = "menu.apprating_popup_title";
            this.Name = "menu_ratingApps";
        }

        protected override void Init()
        {
            base.Init();
            this.BlockerAlpha = 0.9f;

            // init background
            this.mc_background = new BitmapBase(Assets.menuPopup.popup_strechable);
            this.mc_background.Name = "mc_background";
            this.mc_content.AddChild(this.mc_background);

            // tilte
            this.tf_title = new TextBase();
            this.tf_title.Name = "tf_title";
            this.tf_title.FontName = "BebasNeue";
            this.tf_title.FontSize = 60;
            // The title spans the full background width, so the background must be created before
            // this line reads its Width.
            this.tf_title.Width = this.mc_background.Width;
            this.tf_title.Y = 78;

            this.tf_title.TextColor = 0xeaecf6;

            this.tf_title.Filters = (TextColors.DeepBlueShadowLarge);

            this.tf_title.StringID = "menu.apprating_popup_title";
            this.mc_content.AddChild(this.tf_title);

            // message
            this.tf_message = new TextBase();
            this.tf_message.Name = "tf_message";
            this.tf_message.FontName = "Roboto";
            this.tf_message.FontSize = 35;
            this.tf_message.TextColor = 0xd0d6f5;
            this.tf_message.Multiline = true;
            this.tf_message.MouseEnabled = false;
            // The message box is inset 125 on each side: with a 1000-wide background it is 750
            // wide, starting at X 125.
            this.tf_message.Width = this.mc_background.Width - 2 * 125;
            this.tf_message.Height = 150;
            this.tf_message.X = 125;
            this.tf_message.Y = 205;
            this.tf_message.StringID = "menu.apprating_popup_body";
            this.mc_content.AddChild(this.tf_message);

            // btn_link
            this.btn_link = new SimpleButton(Assets.commonButton.btn_large_orange, true, .74f);
            this.btn_link.Name = "btn_link";
            this.btn_link.ScaleX = this.btn_link.ScaleY = .75f;
            // The rate and close buttons sit 190 either side of the background's horizontal
            // middle; with a 1000-wide background, rate lands at 690 and close at 310.
            this.btn_link.X = this.mc_background.Width * .5f + 190;
            this.btn_link.Y = 457;
            this.btn_link.Textfield.FontSize = 60;
            this.btn_link.LabelID = "menu.apprating_btn_yes";
            this.btn_link.Textfield.Y = -22;
            this.mc_content.AddChild(this.btn_link);

            // btn_close
            this.btn_close = new SimpleButton(Assets.commonButton.btn_large_grey, true);
            this.btn_close.RefreshTextField();
            this.btn_close.Name = "btn_close";
            this.btn_close.ScaleX = this.btn_close.ScaleY = .75f;
            this.btn_close.X = this.mc_background.Width * .5f - 190;
            this.btn_close.Y = 440;
            this.btn_close.LabelID = "menu.apprating_btn_no";
            this.btn_close.Textfield.Alpha = .7f;
            this.mc_content.AddChild(this.btn_close);

            #region  boon sister
            this.mc_boonSister = new BitmapBase(Assets.menuPopup.popup_boonSister);
            this.mc_boonSister.Name = "mc_boonSister";
            this.mc_boonSister.X = 730;
            this.mc_boonSister.Y = 0;
            this.mc_boonSister.ScaleX = -1;
            // Added to the popup itself rather than to mc_content, so the content centring below
            // does not move it; ScaleX -1 mirrors the picture horizontally.
            this.AddChild(this.mc_boonSister);
            #endregion

            // set position 
            this.mc_content.X = (Global.Master.Width - this.mc_background.Width) * 0.5f + 30;
            this.mc_content.Y = (Global.Master.Height - this.mc_background.Height) * 0.5f + 25;
        }

        protected override void Destroy()
        {
            base.Destroy();
        }

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            // These subscriptions must mirror those in UnregisterFocusedListeners; a handler added
            // here but not removed there would stay attached after focus leaves and could fire
            // twice on the next focus.
            this.btn_close.TouchEnd += this.CloseBtnTouchEndHandler;
            this.btn_link.TouchEnd += this.LinkBtnTouchEndHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            this.btn_close.TouchEnd -= this.CloseBtnTouchEndHandler;
            this.btn_link.TouchEnd -= this.LinkBtnTouchEndHandler;
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
        }

        private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Closing just pops the popup; nothing is recorded in storage.
            this.MenuStack.Pop();
        }

        private void LinkBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // `?.` yields a nullable bool, so comparing it to true sends both a false answer and a
            // missing Browser to the else branch, where `?.` again turns the call into nothing
            // when Browser is null.
            if (this.Stage.World.Browser?.CanShowNativeReviewPrompt() == true)
            {
                this.Stage.World.Browser?.ShowNativeReviewPrompt();
            }
            else
            {
                this.Stage.World.Browser?.ShowGameReview();
            }
        }
    }
}
