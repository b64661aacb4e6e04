/*
 * Shows a text by fading it in, then tweening it back to zero alpha, then hiding the control.
 * DisplayText resets any running sequence and starts the fade-in. The fade-in's completion handler
 * starts the fade-out, and the fade-out's handler hides the control. The two tween fields hold
 * whichever step is currently running, so a new call can detach it and start over.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using UserInterface.Managers;
using UserInterface.Components;

namespace UserInterface.Controls.CommonTextfields
{
    public class FadingText : TextBase
    {
        #region Fields

        private Tween _fadeInTween;
        private Tween _fadeOutTween;

        #endregion

        #region Public Properties

        public int FadeAnimDuration { get; set; } = 300;
        public int DisplayDuration { get; set; } = 1500;

        #endregion

        #region Public Methods

        public void DisplayStringID(string strId)
        {
            DisplayText(LocalizationManager.FromStringID(strId));
        }

        public void DisplayText(string text)
        {
            // Unhooking the handler before dropping the reference keeps a tween from an earlier
            // call from chaining a fade-out or hiding the new text.
            if (_fadeInTween != null)
            {
                _fadeInTween.Complete -= FadeInCompleteHandler;
                _fadeInTween = null;
            }

            if (_fadeOutTween != null)
            {
                _fadeOutTween.Complete -= FadeOutCompleteHandler;
                _fadeOutTween = null;
            }

            Visible = true;

            // Resetting alpha to zero makes every call fade in from invisible, even if the
            // previous text was still part-way through a fade.
            Alpha = 0;
            Text = text;

            _fadeInTween = Tween.To(this, FadeAnimDuration, new { Alpha = 1 });
            _fadeInTween.Complete += FadeInCompleteHandler;
        }

        #endregion

        #region Handlers

        private void FadeInCompleteHandler(object sender)
        {
            _fadeInTween.Complete -= FadeInCompleteHandler;
            _fadeInTween = null;

            // DisplayDuration is passed as the extra fourth argument. Only this fade-out tween
            // gets it; the fade-in does not.
            _fadeOutTween = Tween.To(this, FadeAnimDuration, new { Alpha = 0 }, DisplayDuration);
            _fadeOutTween.Complete += FadeOutCompleteHandler;
        }

        private void FadeOutCompleteHandler(object sender)
        {
            _fadeOutTween.Complete -= FadeOutCompleteHandler;
            _fadeOutTween = null;

            // Hiding is the final step, and both tween fields are null again at this point.
            Visible = false;
        }

        #endregion
    }
}
