/*
 * A modal popup asks the player whether to allow push notifications. Init builds the background,
 * title, message and a yes/no button pair inside mc_content, centers that content on the screen,
 * and places a mirrored side image on the popup itself. The buttons are hooked in the
 * focused-listener pair; each sends its answer, true or false, through the player-profile bridge
 * and then pops the menu off the stack. The back key counts as yes.
 */
using System.Dynamic;
using System.Collections.Concurrent;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Utilities;

namespace UserInterface.Controls.CommonMisc {
    public class PushNotification : PopUpMenu {
        #pragma warning disable 414
        private BitmapBase mc_boonSister;
        #pragma warning restore 414
        private BitmapBase mc_background;
        private SimpleButton btn_confirm;
        private SimpleButton btn_cancel;
        private TextBase tf_message;
        private TextBase tf_title;
        public PushNotification() {
            Name = "menu_pushNotification";
        }
        
        protected override void Init() {
            base.Init();
            BlockerAlpha = 0.9f;
            mc_background = new BitmapBase(menuPopup.popup_strechable);
            mc_background.Name = "mc_background";
            mc_content.AddChild(mc_background);
            tf_title = new TextBase();
            tf_title.Name = "tf_title";
            tf_title.FontName = "BebasNeue";
            tf_title.FontSize = 60;
            // The title spans the full background width, so it lines up with the panel's edges.
            tf_title.Width = mc_background.Width;
            tf_title.Y = 78;
            tf_title.TextColor = 15396086;
            tf_title.Filters = TextColors.DeepBlueShadowLarge;
            tf_title.StringID = "menu.push_notification_request_title";
            mc_content.AddChild(tf_title);
            tf_message = new TextBase();
            tf_message.Name = "tf_message";
            tf_message.FontName = "Roboto";
            tf_message.FontSize = 35;
            tf_message.TextColor = 13686517;
            tf_message.Multiline = true;
            tf_message.MouseEnabled = false;
            // The message is inset by 125 on each side: its width is the background width minus
            // 250, and its X is 125.
            tf_message.Width = mc_background.Width-250;
            tf_message.Height = 150;
            tf_message.X = 125;
            tf_message.Y = 205;
            tf_message.StringID = "menu.push_notification_request_text";
            mc_content.AddChild(tf_message);
            btn_confirm = new SimpleButton(commonButton.btn_large,true);
            btn_confirm.Name = "btn_confirm";
            // The buttons sit 190 to either side of the background's center, yes on the right and
            // no on the left, on one row at Y 457.
            btn_confirm.X = mc_background.Width*0.5f+190;
            btn_confirm.Y = 457;
            btn_confirm.LabelID = "menu.common_btn_yes";
            mc_content.AddChild(btn_confirm);
            btn_cancel = new SimpleButton(commonButton.btn_large_red,true);
            btn_cancel.RefreshTextField();
            btn_cancel.Name = "btn_cancel";
            // The cancel button takes the confirm button's size so that the two match even though
            // they use different button skins.
            btn_cancel.Width = btn_confirm.Width;
            btn_cancel.Height = btn_confirm.Height;
            btn_cancel.X = mc_background.Width*0.5f - 190;
            btn_cancel.Y = 457;
            btn_cancel.Textfield.FontSize = 62;
            btn_cancel.LabelID = "menu.apprating_btn_no";
            mc_content.AddChild(btn_cancel);
            mc_boonSister = new BitmapBase(menuPopup.popup_boonSister);
            mc_boonSister.Name = "mc_boonSister";
            mc_boonSister.X = 730;
            mc_boonSister.Y = 0;
            // A ScaleX of -1 mirrors the image horizontally.
            mc_boonSister.ScaleX = -1;
            // The image is added to the popup itself, not to mc_content, so the centering offsets
            // set below do not move it.
            AddChild(mc_boonSister);
            // Centers the background on Global.Master's size, then shifts the content 30 to the
            // right and 25 down.
            mc_content.X = (Global.Master.Width -mc_background.Width )*0.5f +30;
            mc_content.Y = (Global.Master.Height -mc_background.Height )*0.5f +25;
        }
        
        protected override void Destroy() {
            base.Destroy();
        }
        
        protected override void RegisterFocusedListeners() {
            base.RegisterFocusedListeners();
            // The handlers are attached here and removed in UnregisterFocusedListeners, so the
            // buttons respond only between those two calls.
            btn_cancel.TouchEnd += CancelTouchEndHandler;
            btn_confirm.TouchEnd += ConfirmTouchEndHandler;
        }
        
        protected override void UnregisterFocusedListeners() {
            base.UnregisterFocusedListeners();
            btn_cancel.TouchEnd -= CancelTouchEndHandler;
            btn_confirm.TouchEnd -= ConfirmTouchEndHandler;
        }
        
        private void CancelTouchEndHandler(object sender,TouchEventArgs touchEvent) {
            // The answer is sent before MenuStack.Pop removes the popup.
            Root.GetBridge<PlayerProfileBridge>().SendPushNotificationRequestAnswer(false);
            MenuStack.Pop();
        }
        
        private void ConfirmTouchEndHandler(object sender,TouchEventArgs touchEvent) {
            Root.GetBridge<PlayerProfileBridge>().SendPushNotificationRequestAnswer(true);
            MenuStack.Pop();
        }
        
        public override void OnBackKeyPress() {
            // The back key takes the same path as the yes button: it sends true and pops the menu.
            ConfirmTouchEndHandler(null,null);
        }
    }
}
