/*
 * Implements a tutorial pop-up that shows a localized message with either Yes/No buttons or a
 * single Go button. Init builds the layout once. OnPush reads a TutorialContextualOptionParams
 * from the push argument, copies it into the properties and calls RefreshDisplay to choose the
 * button layout. While the pop-up has focus, the button handlers call SendAnswer, which reports
 * the action and the Redirection to Callback and then pops the pop-up if it is still on top of the
 * stack. Destroy drops the callback.
 */
namespace UserInterface.Controls.Tutorial
{
    using Ixtarex.Aspects;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Flash.Display;
    using System;
    using UserInterface.Assets;
    using UserInterface.Components;
    using UserInterface.Config;
    using UserInterface.Controls.CommonButtons;
    using UserInterface.Controls.GenericAlert;
    using UserInterface.Utilities;

    public class TutorialContextualOption : PopUpMenu
    {
        [FastAccess, NeedsParentEntityAccess]
        private BitmapBase mc_boonSister;
        [FastAccess, NeedsParentEntityAccess]
        private BitmapBase mc_background;
        [FastAccess, NeedsParentEntityAccess]
        private SimpleButton btn_confirm;
        [FastAccess, NeedsParentEntityAccess]
        private SimpleButton btn_cancel;
        [FastAccess, NeedsParentEntityAccess]
        private TextBase tf_message;
        [FastAccess, NeedsParentEntityAccess]
        private TextBase tf_title;

        public TutorialContextualOption()
        {
            base.Name = "menu_tutorialContextualOption";
        }

        [ModifiesAccess(ModifiesAccessMode.Extend)]
        protected override void Destroy()
        {
            base.Destroy();
            // Clearing the callback after teardown stops the pop-up from keeping the caller's
            // delegate alive.
            this.Callback = null;
        }

        [ModifiesAccess(ModifiesAccessMode.Extend)]
        protected override void Init()
        {
            base.Init();
            base.BlockerAlpha = 0.9f;
            this.mc_background = new BitmapBase(menuPopup.popup_strechable_02);
            this.mc_background.Name = "mc_background";
            base.mc_content.AddChild(this.mc_background);
            this.tf_title = new TextBase();
            this.tf_title.Name = "tf_title";
            this.tf_title.FontName = "BebasNeue";
            this.tf_title.FontSize = 60;
            // The title spans the full background width.
            this.tf_title.Width = this.mc_background.Width;
            this.tf_title.Y = 78f;
            this.tf_title.TextColor = 0xeaecf6;
            this.tf_title.Filters = TextColors.DeepBlueShadowLarge;
            base.mc_content.AddChild(this.tf_title);
            this.tf_message = new TextBase();
            this.tf_message.Name = "tf_message";
            this.tf_message.FontName = "Roboto";
            this.tf_message.FontSize = 35;
            this.tf_message.TextColor = 0xd0d6f5;
            this.tf_message.Multiline = true;
            this.tf_message.MouseEnabled = false;
            // With X at 145 and a width of the background minus 270, the message leaves a 145
            // margin on the left and 125 on the right; for a background width of 1000, the text
            // runs from 145 to 875.
            this.tf_message.Width = this.mc_background.Width - 270f;
            this.tf_message.Height = 400f;
            this.tf_message.X = 145f;
            this.tf_message.Y = 15f;
            base.mc_content.AddChild(this.tf_message);
            this.btn_confirm = new SimpleButton(commonButton.btn_large, true);
            this.btn_confirm.Name = "btn_confirm";
            // Confirm and cancel sit 190 to either side of the background's midpoint.
            // RefreshDisplay restores this offset in Yes/No mode and moves confirm to the midpoint
            // otherwise.
            this.btn_confirm.X = (this.mc_background.Width * 0.5f) + 190f;
            this.btn_confirm.Y = 457f;
            this.btn_confirm.LabelID = "menu.common_btn_yes";
            base.mc_content.AddChild(this.btn_confirm);
            this.btn_cancel = new SimpleButton(commonButton.btn_large_red, true);
            this.btn_cancel.RefreshTextField();
            this.btn_cancel.Name = "btn_cancel";
            // Cancel copies the confirm button's size so the two buttons match.
            this.btn_cancel.Width = this.btn_confirm.Width;
            this.btn_cancel.Height = this.btn_confirm.Height;
            this.btn_cancel.X = (this.mc_background.Width * 0.5f) - 190f;
            this.btn_cancel.Y = 457f;
            this.btn_cancel.Textfield.FontSize = 0x3e;
            this.btn_cancel.LabelID = "menu.common_btn_no";
            base.mc_content.AddChild(this.btn_cancel);
            this.mc_boonSister = new BitmapBase(menuPopup.popup_boonSister);
            this.mc_boonSister.Name = "mc_boonSister";
            this.mc_boonSister.X = 730f;
            this.mc_boonSister.Y = 0f;
            // A scale of -1 mirrors the image horizontally. It is added to the pop-up itself
            // rather than mc_content, so the centering below does not move it.
            this.mc_boonSister.ScaleX = -1f;
            base.AddChild(this.mc_boonSister);
            // Centers the content on the master area, then shifts it by 30 and 25; for a master
            // width of 1920 and a background width of 1000, X = 460 + 30 = 490.
            base.mc_content.X = ((Global.Master.Width - this.mc_background.Width) * 0.5f) + 30f;
            base.mc_content.Y = ((Global.Master.Height - this.mc_background.Height) * 0.5f) + 25f;
        }

        /// <summary>
        /// Only the exact string "YesNo" gives two buttons; null or any other Type gives one Go
        /// button. Every field is reset on each call because a reused pop-up keeps the previous
        /// mode's label, position and visibility.
        /// </summary>
        public void RefreshDisplay()
        {
            this.tf_message.StringID = this.MessageStrId;
            if (this.Type == "YesNo")
            {
                this.btn_confirm.LabelID = "menu.common_btn_yes";
                this.btn_confirm.X = (this.mc_background.Width * 0.5f) + 190f;
                this.btn_cancel.Visible = true;
            }
            else
            {
                this.btn_confirm.LabelID = "menu.common_btn_go";
                this.btn_confirm.X = this.mc_background.Width * 0.5f;
                this.btn_cancel.Visible = false;
            }
        }

        /// <summary>
        /// Button handlers exist only while the pop-up has focus; UnregisterFocusedListeners
        /// removes the same method pairs, since delegates with the same target and method compare
        /// equal.
        /// </summary>
        [ModifiesAccess(ModifiesAccessMode.Extend)]
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            this.btn_cancel.TouchEnd += new TouchEventHandler(this.CancelBtnTouchEndHandler);
            this.btn_confirm.TouchEnd += new TouchEventHandler(this.ConfirmBtnTouchEndHandler);
        }

        [ModifiesAccess(ModifiesAccessMode.Extend)]
        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            this.btn_cancel.TouchEnd -= new TouchEventHandler(this.CancelBtnTouchEndHandler);
            this.btn_confirm.TouchEnd -= new TouchEventHandler(this.ConfirmBtnTouchEndHandler);
        }

        private void CancelBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            this.SendAnswer(PopUpAnswer.PopUpAction.Cancel);
        }

        private void ConfirmBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            this.SendAnswer(PopUpAnswer.PopUpAction.Confirm);
        }

        [ModifiesAccess(ModifiesAccessMode.Extend)]
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
            // A missing or differently typed parameter leaves the earlier values and layout
            // unchanged.
            if ((e.Param != null) && (e.Param is TutorialContextualOptionParams))
            {
                TutorialContextualOptionParams optionParams = e.Param as TutorialContextualOptionParams;
                this.Type = optionParams.Type;
                this.Redirection = optionParams.Redirection;
                this.MessageStrId = optionParams.MessageStrId;
                this.Callback = optionParams.Callback;
                this.RefreshDisplay();
            }
        }

        /// <summary>
        /// Passes Redirection back untouched in the answer's Params. The callback runs before the
        /// pop, and the pop happens only if this pop-up is still on top, so a menu pushed by the
        /// callback is not popped instead.
        /// </summary>
        private void SendAnswer(PopUpAnswer.PopUpAction action)
        {
            PopUpAnswer answer = new PopUpAnswer {
                Action = action,
                Params = this.Redirection
            };
            this.Callback?.Invoke(this, answer);
            if (base.MenuStack.Top == this)
            {
                base.MenuStack.Pop();
            }
        }

        public Action<object, PopUpAnswer> Callback { get; set; }

        /// <summary>
        /// "YesNo" selects the two-button layout; any other value selects the single Go button.
        /// </summary>
        public string Type { get; set; }

        public string Redirection { get; set; }

        public string MessageStrId { get; set; }
    }
}
