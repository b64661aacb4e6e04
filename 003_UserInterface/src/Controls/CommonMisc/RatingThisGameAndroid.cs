/*
 * Shows a wider three-button rating popup with rate, later and no choices. Init stretches the
 * background and shifts every element by one shared offset, then centres the content on
 * Global.Master. Handlers are attached only while the popup has focus, through the register and
 * unregister pair. Rate and no both store KEY_RATING_APP_POPUP_EXPOSED as true in
 * LocalStorageManager before popping the popup. Later pops it without writing anything, and
 * OnBackKeyPress reuses the no handler when the later button is usable.
 */
using Ixtarex.Aspects;
using System;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Controls.CommonMisc
{
    public class RatingThisGameAndroid : PopUpMenu, IFastAccess
    {
        // if back is pressed, then no is pressed
        private BitmapBase mc_boonSister;
        private BitmapBase mc_background;
        private SimpleButton btn_link;
        private SimpleButton btn_close;
        private SimpleButton btn_later;
        private TextBase tf_message;
        private TextBase tf_title;

        public RatingThisGameAndroid()
        {
            this.TitleStrId = "android.RATEGAME_TITLE";
            this.Name = "menu_ratingAppsAndroid";
        }

        protected override void Init()
        {
            base.Init();
            this.BlockerAlpha = 0.9f;

            // init background
            this.mc_background = new BitmapBase(Assets.menuPopup.popup_strechable);
            this.mc_background.Name = "mc_background";
            this.mc_content.AddChild(this.mc_background);

            // background width
            this.mc_background.ScaleX = 1.25f;
            // offSetWFor1280 is taken after the 1.25 horizontal stretch, as 15% of the Width
            // reported then; a reported width of 1000 gives 150. The same value is added to the X
            // of the background, title, message and all three buttons, so the whole layout shifts
            // together.
            float offSetWFor1280 = this.mc_background.Width * 0.15f;
            this.mc_background.X += offSetWFor1280;

            // tilte
            this.tf_title = new TextBase();
            this.tf_title.Name = "tf_title";
            this.tf_title.FontName = "BebasNeue";
            this.tf_title.FontSize = 60;
            // This is read after the stretch, so the title and message widths follow whatever
            // Width the scaled background reports.
            this.tf_title.Width = this.mc_background.Width;
            this.tf_title.Y = 78;

            this.tf_title.X += offSetWFor1280;

            this.tf_title.TextColor = 0xeaecf6;

            this.tf_title.Filters = (TextColors.DeepBlueShadowLarge);

            this.tf_title.StringID = "android.RATEGAME_TITLE";
            this.mc_content.AddChild(this.tf_title);

            // message
            this.tf_message = new TextBase();
            this.tf_message.Name = "tf_message";
            this.tf_message.FontName = "Roboto";
            this.tf_message.FontSize = 35;
            this.tf_message.TextColor = 0xd0d6f5;
            this.tf_message.Multiline = true;
            this.tf_message.MouseEnabled = false;
            this.tf_message.Width = this.mc_background.Width - 2 * 125;
            this.tf_message.Height = 150;
            this.tf_message.X = 125 + offSetWFor1280;
            this.tf_message.Y = 200;
            this.tf_message.StringID = "android.RAGEGAME_BODY";
            this.mc_content.AddChild(this.tf_message);

            // btn_link
            this.btn_link = new SimpleButton(Assets.commonButton.btn_large, true);
            this.btn_link.Name = "btn_link";
            this.btn_link.ScaleX = this.btn_link.ScaleY = 0.95f;
            // The buttons sit at the background middle minus 400, at the middle, and at the middle
            // plus 400, each then shifted by the offset; with a reported width of 1000 and an
            // offset of 150 that gives X 250, 650 and 1050.
            this.btn_link.X = this.mc_background.Width * 0.5f - 400 + offSetWFor1280;
            this.btn_link.Y = 440;
            this.btn_link.Textfield.FontSize = 45;
            this.btn_link.LabelID = "android.YES_AND";
            this.mc_content.AddChild(this.btn_link);

            // btn_later
            this.btn_later = new SimpleButton(Assets.commonButton.btn_large_grey, true);
            this.btn_later.RefreshTextField();
            this.btn_later.Name = "btn_later";
            this.btn_later.ScaleX = this.btn_later.ScaleY = .75f;
            this.btn_later.X = this.mc_background.Width * .5f + offSetWFor1280;
            this.btn_later.Y = 440;
            this.btn_later.LabelID = "android.LATER";
            this.mc_content.AddChild(this.btn_later);

            // btn_close
            this.btn_close = new SimpleButton(Assets.commonButton.btn_large_red, true);
            this.btn_close.RefreshTextField();
            this.btn_close.Name = "btn_close";
            this.btn_close.ScaleX = this.btn_close.ScaleY = .75f;
            this.btn_close.X = this.mc_background.Width * .5f + 400 + offSetWFor1280;
            this.btn_close.Y = 440;
            this.btn_close.LabelID = "android.NO_AND";
            this.mc_content.AddChild(this.btn_close);

            #region  boon sister
            // Added to the popup rather than to mc_content, so the centring below does not move
            // it; ScaleX -1 mirrors the picture.
            this.mc_boonSister = new BitmapBase(Assets.menuPopup.popup_boonSister);
            this.mc_boonSister.Name = "mc_boonSister";
            this.mc_boonSister.X = 730;
            this.mc_boonSister.Y = 0;
            this.mc_boonSister.ScaleX = -1;
            this.AddChild(this.mc_boonSister);
            #endregion

            // set position 
            this.mc_content.X = (Global.Master.Width - this.mc_background.Width) * 0.5f;
            this.mc_content.Y = (Global.Master.Height - this.mc_background.Height) * 0.5f + 25;
        }

        protected override void Destroy()
        {
            base.Destroy();
        }

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            // This must stay in step with UnregisterFocusedListeners; a subscription added here
            // without its removal there stays live after focus is lost.
            this.btn_close.TouchEnd += this.CloseBtnTouchEndHandler;
            this.btn_link.TouchEnd += this.LinkBtnTouchEndHandler;
            this.btn_later.TouchEnd += this.LaterBtnTouchEndHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            this.btn_close.TouchEnd -= this.CloseBtnTouchEndHandler;
            this.btn_link.TouchEnd -= this.LinkBtnTouchEndHandler;
            this.btn_later.TouchEnd -= this.LaterBtnTouchEndHandler;
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
        }

        private void LaterBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Later only pops the popup; it writes no storage key, so KEY_RATING_APP_POPUP_EXPOSED
            // is left unchanged.
            this.MenuStack.Pop();
        }

        private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The flag is written before the pop, so it is stored even though the popup leaves the
            // stack on the next line.
            UserInterface.Managers.LocalStorageManager.SetData<bool>(UserInterface.Managers.LocalStorageManager.KEY_RATING_APP_POPUP_EXPOSED, true);
            this.MenuStack.Pop();
        }

        private void LinkBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The flag is written first, then the review request is made, then the popup is
            // popped. A null Browser skips both review calls through `?.` and `== true`, but the
            // flag and the pop still happen.
            UserInterface.Managers.LocalStorageManager.SetData<bool>(UserInterface.Managers.LocalStorageManager.KEY_RATING_APP_POPUP_EXPOSED, true);
            if (this.Stage.World.Browser?.CanShowNativeReviewPrompt() == true)
            {
                this.Stage.World.Browser?.ShowNativeReviewPrompt();
            }
            else
            {
                this.Stage.World.Browser?.ShowGameReview();
            }

            this.MenuStack.Pop();
        }

        public override void OnBackKeyPress()
        {
            // Back acts only when the later button is both shown and accepting touches; otherwise
            // the key press is ignored and base.OnBackKeyPress is not called. The handler is
            // passed nulls, which it never reads.
            if(btn_later.Visible && btn_later.MouseEnabled)
            {
                CloseBtnTouchEndHandler(null,null);
            }
        }
    }
}
