/*
 * Runs a modal alert popup that queues requests and shows them one at a time. The Alert overloads
 * put a PopUpArgs on the queue. When nothing is on screen, ResolveQueue takes the next request,
 * SetupPopUp sizes and places the background, texts, icon and buttons, and Show slides the popup
 * in. A button touch builds a PopUpAnswer and calls the request's callback. If the request has
 * DismissAfter set, the handler clears it and calls Hide, which resolves the next queued request.
 * The _isBusy flag ties these steps together, and Flush empties the queue and hides without moving
 * on to another request.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using System.Collections.Generic;
using UserInterface.Assets;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using static UserInterface.Config.Global;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Menus.HUD;
using UserInterface.Utilities;

namespace UserInterface.Controls.GenericAlert
{
    public class GenericAlert : PopUp
    {
        /// <summary>
        /// The request on screen. TouchEndHandler reads its callback and flags, so ResolveQueue
        /// must set it before any button can be touched.
        /// </summary>
        protected PopUpArgs _currentPopUp;
        /// <summary>
        /// Requests not yet shown, in arrival order. ResolveQueue takes one off each time the popup
        /// is resolved.
        /// </summary>
        protected Queue<PopUpArgs> _queue;
        /// <summary>
        /// True while a request is displayed. Alert only starts the queue when this is false, so a
        /// new alert waits instead of replacing the visible one.
        /// </summary>
        protected bool _isBusy;
        /// <summary>
        /// Resting Y of the content, taken once the constructor has centred it. Show animates back
        /// to this value.
        /// </summary>
        protected float _baseY;

        protected CloseButton btn_close;
        protected SimpleButton btn_confirm;
        protected SimpleButton btn_cancel;

        protected TextBase tf_message;
        protected TextBase tf_title;
        protected NineSliceBase mc_background;
        protected BitmapBase mc_icon;

        /// <summary>
        /// Only the main instance registers its confirm button with the tutorial bridge. The
        /// constructor sets this to true.
        /// </summary>
        public bool IsMainInstance { get; set; }
        public CloseButton ButtonClose { get { return btn_close; } }
        public SimpleButton ButtonConfirm { get { return btn_confirm; } }
        public SimpleButton ButtonCancel { get { return btn_cancel; } }
        public TextBase TextFieldMessage { get { return tf_message; } }
        public TextBase TextFieldTitle { get { return tf_title; } }

        public GenericAlert() : base()
        {
            ViewId = "ui_genericAlert";

            mc_background = new NineSliceBase(menuPopup.popup_strechable);
            mc_background.MouseChildren = false;
            mc_background.MouseEnabled = false;
            mc_background.Name = "mc_background";
            mc_content.AddChild(mc_background);

            btn_confirm = new SimpleButton(commonButton.btn_large, true);
            btn_confirm.Name = "btn_confirm";
            mc_content.AddChild(btn_confirm);

            btn_cancel = new SimpleButton(commonButton.btn_large_red, true);
            btn_cancel.Name = "btn_cancel";
            // Gives the red cancel background the same size as the confirm background, then
            // re-centres, resets scale and refreshes the label for that size.
            btn_cancel.AssetBackground.Bitmap.Width = btn_confirm.AssetBackground.Bitmap.Width;
            btn_cancel.AssetBackground.Bitmap.Height = btn_confirm.AssetBackground.Bitmap.Height;
            btn_cancel.Center();
            btn_cancel.ScaleX = 1.0f;
            btn_cancel.ScaleY = 1.0f;
            btn_cancel.RefreshTextField();
            mc_content.AddChild(btn_cancel);

            tf_message = new TextBase();
            tf_message.Name = "tf_message";
            tf_message.FontName = "Roboto";
            tf_message.FontSize = 35;
            tf_message.TextColor = 0xD0D6F5;
            tf_message.Multiline = true;
            tf_message.MouseEnabled = false;
            tf_message.AntiSpillType = AntiSpillType.CHARACTERS;
            // Line spacing is +3 for Thai and -3 for every other language.
            tf_message.Leading = (LocalizationManager.CurrentLanguage == LanguageInfo.Thai) ? 3 : -3;
            tf_message.EmbedImageSize = 40;
            mc_content.AddChild(tf_message);

            tf_title = new TextBase();
            tf_title.Name = "tf_title";
            tf_title.FontName = "BebasNeue";
            tf_title.FontSize = 80;
            tf_title.TextColor = 0xD0D6F5;
            tf_title.MouseEnabled = false;
            tf_title.Multiline = false;
            tf_title.AntiSpillType = AntiSpillType.Vertical;
            mc_content.AddChild(tf_title);

            mc_icon = new BitmapBase();
            mc_icon.Name = "mc_icon";
            mc_content.AddChild(mc_icon);

            btn_close = new CloseButton();
            btn_close.Name = "btn_close";
            mc_content.AddChild(btn_close);

            // The content origin sits at the centre of the screen, so SetupPopUp places children
            // relative to that centre using negative half-sizes.
            mc_content.X = Master.Width * 0.5f;
            mc_content.Y = Master.Height * 0.5f;

            _baseY = mc_content.Y;
            _queue = new Queue<PopUpArgs>();
            mc_blocker.Alpha = 0.95f;

            AnimateBlocker = false;
            IsMainInstance = true;
        }

        protected override void Destroy()
        {
            base.Destroy();

            // Removes the button registrations that SetupPopUp adds when a HUD is at the top of
            // the menu stack.
            if (Root?.MenuStack.Top is HUD)
            {
                HUD hud = Root.MenuStack.Top as HUD;
                hud.UnregisterTouchMapTarget(btn_cancel);
                hud.UnregisterTouchMapTarget(btn_close);
                hud.UnregisterTouchMapTarget(btn_confirm);
            }
        }

        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();
            btn_close.TouchEnd += TouchEndHandler;
            btn_confirm.TouchEnd += TouchEndHandler;
            btn_cancel.TouchEnd += TouchEndHandler;

            if (IsMainInstance)
            {
                // Uses the same key that UnregisterTarget releases. The bridge may be absent,
                // hence the null-conditional.
                Root.GetBridge<TutorialBridge>()?.RegisterTarget("genericAlert_btn_confirm", btn_confirm);
            }

            Stage.StageResized += StageResizedHandler;
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();
            btn_close.TouchEnd -= TouchEndHandler;
            btn_confirm.TouchEnd -= TouchEndHandler;
            btn_cancel.TouchEnd -= TouchEndHandler;

            if (IsMainInstance)
            {
                Root.GetBridge<TutorialBridge>()?.UnregisterTarget("genericAlert_btn_confirm");
            }

            Stage.StageResized -= StageResizedHandler;
        }

        public override void Show()
        {
            base.Show();
            // Starts 600 units above the resting position and fully transparent, then tweens down
            // to _baseY and full alpha with a duration of 300.
            mc_content.Y = _baseY - 600.0f;
            mc_content.Alpha = 0.0f;
            Tween.To(mc_content, 300, new TweenProperties(new { Y = _baseY, Alpha = 1 }));
        }

        public override void Hide()
        {
            base.Hide();
            // Shows the next queued request straight away, or clears _isBusy if the queue is
            // empty.
            ResolveQueue();
        }

        protected void StageResizedHandler(object sender, EventArgs e)
        {
            Root.UpdateLayoutByRequest();
            // Stretches the blocker to cover the resized stage with no margins.
            PositionUtilities.SetFullScreen(mc_blocker, Stage, 0.0f, 0.0f, 0.0f, 0.0f);
        }

        public void Alert(PopUpArgs args)
        {
            // While busy, the request waits here until the visible one is hidden.
            _queue.Enqueue(args);
            if (!_isBusy)
                ResolveQueue();
        }

        /// <summary>
        /// Convenience overload. With the defaults it shows only a confirm button and dismisses
        /// after any answer.
        /// </summary>
        public void Alert(string message, string title = "", string confirmLabel = "menu.common_btn_ok", string cancelLabel = "menu.common_btn_cancel", PopUpAnswerHandler callback = null, bool showCancelButton = false, bool showCloseButton = false, string iconPath = null, object callbackParam = null, bool showConfirmButton = true, bool dismissAfter = true)
        {
            PopUpArgs args = new PopUpArgs();
            args.MessageStrID = message;
            args.TitleStrID = title;
            args.ConfirmLabelID = confirmLabel;
            args.CancelLabelID = cancelLabel;
            args.Callback = callback;
            args.ShowConfirmButton = showConfirmButton;
            args.ShowCancelButton = showCancelButton;
            args.ShowCloseButton = showCloseButton;
            args.IconPath = iconPath;
            args.DismissAfter = dismissAfter;
            args.CallbackParams = callbackParam;
            Alert(args);
        }

        public void Flush()
        {
            _queue.Clear();
            // Calls base.Hide, not the override, so ResolveQueue does not run and no further
            // request appears. _currentPopUp is left as it was.
            base.Hide();
            _isBusy = false;
        }

        public PopUpArgs CurrentGenericAlert
        {
            get { return _currentPopUp; }
            set { _currentPopUp = value; }
        }

        private void TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            PopUpAnswer answer = new PopUpAnswer();
            // Confirm and cancel are matched directly. Any other sender counts as Close, and
            // btn_close is the only other button wired to this handler.
            ButtonBase target = (ButtonBase)sender;
            if (target == btn_confirm)
            {
                answer.Action = PopUpAnswer.PopUpAction.Confirm;
            }
            else if (target == btn_cancel)
            {
                answer.Action = PopUpAnswer.PopUpAction.Cancel;
            }
            else
            {
                answer.Action = PopUpAnswer.PopUpAction.Close;
            }
            answer.Params = _currentPopUp.CallbackParams;

            if (_currentPopUp.Callback != null)
            {
                // Runs before Hide. If the callback calls Alert, _isBusy is still true, so the new
                // request is queued and shown by the Hide below.
                _currentPopUp.Callback(this, answer);
            }

            // When DismissAfter is false the popup stays up with the same request, and further
            // touches call the callback again.
            if (_currentPopUp.DismissAfter)
            {
                _currentPopUp = null;
                Hide();
            }
        }

        private void ResolveQueue()
        {
            if (_queue.Count == 0)
            {
                // Nothing left to show, so the next Alert call will start the queue again.
                _isBusy = false;
                return;
            }
            _currentPopUp = _queue.Dequeue();
            _isBusy = true;
            SetupPopUp();
            Show();
        }

        protected virtual void SetupPopUp()
        {
            btn_close.Visible = _currentPopUp.ShowCloseButton;
            btn_cancel.Visible = _currentPopUp.ShowCancelButton;
            btn_confirm.Visible = _currentPopUp.ShowConfirmButton;

            btn_confirm.LabelID = _currentPopUp.ConfirmLabelID;
            btn_cancel.LabelID = _currentPopUp.CancelLabelID;

            const float width = 998.0f;
            const float maxWidth = 1280.0f;
            const float height = 559.0f;
            const float maxHeight = 1026.0f;
            const float buttonOffset = 100.0f;
            const float titleHeight = 150.0f;
            const float padding = 50.0f;

            bool hasButtons = btn_confirm.Visible || btn_cancel.Visible;

            // Lets the texts lay out at the full usable width (1280 - 128 = 1152) before shrinking
            // each field to its measured text width plus 50.
            tf_title.Width = maxWidth - 128;
            tf_message.Width = maxWidth - 128;
            tf_message.Height = 1;
            tf_message.StringID = _currentPopUp.MessageStrID;
            tf_title.StringID = _currentPopUp.TitleStrID;

            tf_title.Width = tf_title.TextWidth + 50;
            tf_message.Width = tf_message.TextWidth + 50;

            // Width is the message width plus 200, clamped to 998–1280. A 600-wide message gives
            // max(800, 998) = 998, and a 1200-wide one gives min(1400, 1280) = 1280.
            float backgroundWidth = Math.Min(maxWidth, Math.Max(tf_message.Width + buttonOffset * 2.0f, width));
            // Height is 80 (title font size) + 150 + message height + 50 + confirm height, clamped
            // to 559–1026.
            float backgroundHeight = Math.Min(maxHeight, Math.Max(tf_title.FontSize + titleHeight + tf_message.Height + padding + btn_confirm.Height, height));

            // Top-left corner of the background, since the content origin is its centre.
            float posX = backgroundWidth * -0.5f;
            float posY = backgroundHeight * -0.5f;

            mc_background.Resize(backgroundWidth, backgroundHeight);

            mc_background.X = posX;
            mc_background.Y = posY;

            // A title wider than the background minus 50 is narrowed, and its string is set again
            // so it lays out at the new width.
            if (tf_title.Width > mc_background.Width - 50)
            {
                tf_title.Width = mc_background.Width - 50;
                tf_title.StringID = _currentPopUp.TitleStrID;
            }

            tf_message.X = -tf_message.Width * 0.5f;
            // Centres the message vertically around the origin, raised by 5 when a button is
            // visible and by 50 when none is.
            tf_message.Y = tf_message.TextHeight * -0.5f - (hasButtons ? 5 : padding);

            tf_title.X = -tf_title.Width * 0.5f;
            tf_title.Y = mc_background.Y + 75;

            // With no cancel button, confirm sits at x = 0. Otherwise it moves right by half its
            // width plus 10, and cancel mirrors it on the left. Both align to the bottom edge.
            btn_confirm.X = !_currentPopUp.ShowCancelButton ? btn_confirm.X = 0 : btn_confirm.Width * 0.5f + 10;
            btn_confirm.Y = posY + backgroundHeight - btn_confirm.Height;

            btn_cancel.X = -(btn_cancel.Width * 0.5f) - 10;
            btn_cancel.Y = posY + backgroundHeight - btn_cancel.Height;

            // Places the close button 50 units in from the background's top-right corner.
            btn_close.X = posX + backgroundWidth - buttonOffset * 0.5f;
            btn_close.Y = posY + buttonOffset * 0.5f;

            btn_confirm.SfxTouchEnd = "sfx_ui_confirm";
            btn_cancel.SfxTouchEnd = "sfx_ui_back";

            // Hidden on every setup, so an icon from an earlier request does not carry over.
            mc_icon.Visible = false;
            if (_currentPopUp.IconPath != null && _currentPopUp.IconPath.Length > 0)
            {
                mc_icon.Img = _currentPopUp.IconPath;
                mc_icon.Width = 127.0f;
                mc_icon.Height = 127.0f;
                mc_icon.Center();
                // The icon sits on the left. The message moves right by (127 + 100) / 2 = 113.5,
                // narrows by 127, and the icon is aligned to the message's vertical middle.
                mc_icon.X = (mc_background.Width - mc_icon.Width - 100.0f) * -0.5f;
                tf_message.X += (mc_icon.Width + 100.0f) * 0.5f;
                tf_message.Width -= mc_icon.Width;
                mc_icon.Y = tf_message.Y + tf_message.TextHeight * 0.5f;
                mc_icon.Visible = true;
            }

            // Moves the popup to the last child index so it draws over its siblings.
            Parent.SetChildIndex(this, Parent.NumChildren - 1);

            if (Root.MenuStack.Top is HUD)
            {
                HUD hud = Root.MenuStack.Top as HUD;
                // These registrations are the ones Destroy removes when the HUD is still on top.
                hud.RegisterTouchMapTarget(btn_cancel, false);
                hud.RegisterTouchMapTarget(btn_close, false);
                hud.RegisterTouchMapTarget(btn_confirm, false);
            }
        }
    }
}
