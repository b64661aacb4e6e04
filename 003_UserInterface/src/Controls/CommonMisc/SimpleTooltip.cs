/*
 * A tooltip panel with a nine-slice frame, a title line and a multi-line body, laid out from a
 * width, height and margin. Show fades it in, plays a pop-up sound and hooks the stage's capture
 * touch-begin, so the next touch anywhere hides it; with AutoDispose it also hides itself after a
 * delayed call. With AutoSize the frame is rebuilt at Show time around the measured text. Hiding,
 * whether from a touch, the timer or Destroy, goes through StageTouchEndHandler, which kills any
 * pending delayed call and detaches the stage listener.
 */
namespace UserInterface.Controls.CommonMisc
{
    using Ixtarex.Engine.UI.Animation;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Text;
    using System;
    using UserInterface;
    using UserInterface.Assets;
    using UserInterface.Bridges.Sound;
    using UserInterface.Components;
    using UserInterface.Utilities;

    public class SimpleTooltip : ContainerBase
    {
        /// <summary>
        /// Pending auto-hide call; null when none is scheduled or after it has been killed.
        /// </summary>
        private Tween tween_delayCall;
        private NineSliceBase mc_background;
        private TextBase tf_title;
        private TextBase tf_text;

        /// <summary>
        /// With the defaults (800, 600, 95) both texts are 610 wide at X 95; the title sits at Y 95
        /// + 40 × 0.5 = 115 and the body at 115 + 20 + 15 = 150.
        /// </summary>
        public SimpleTooltip(float width = 800f, float height = 600f, float margin = 95f, bool autoDispose = false)
        {
            this.AutoDispose = autoDispose;
            this.mc_background = new NineSliceBase(commonMisc.frame_tooltip, width, height, 2f);
            this.mc_background.Name = "mc_background";
            base.AddChild(this.mc_background);
            this.tf_title = new TextBase();
            this.tf_title.Name = "tf_title";
            this.tf_title.FontName = "BebasNeue";
            this.tf_title.FontSize = 40;
            this.tf_title.Width = width - margin * 2f;
            this.tf_title.X = margin;
            this.tf_title.Y = margin + this.tf_title.FontSize * 0.5f;
            this.tf_title.Align = TextFormatAlign.Left;
            this.tf_title.MouseEnabled = false;
            base.AddChild(this.tf_title);
            this.tf_text = new TextBase();
            this.tf_text.Name = "tf_text";
            this.tf_text.FontName = "Roboto";
            this.tf_text.FontSize = 30;
            this.tf_text.TextColor = 0x8892c8;
            this.tf_text.Align = TextFormatAlign.Left;
            this.tf_text.VAlign = TextFormatVAlign.Center;
            this.tf_text.Width = width - margin * 2f;
            // The body gets the inner height left after the title, i.e. 600 − 190 − title height
            // with the defaults.
            this.tf_text.Height = (height - margin * 2f) - this.tf_title.Height;
            this.tf_text.X = margin;
            this.tf_text.Y = this.tf_title.Y + this.tf_title.FontSize * 0.5f + this.tf_text.FontSize * 0.5f;
            this.tf_text.Multiline = true;
            this.tf_text.MouseEnabled = false;
            base.AddChild(this.tf_text);
        }

        /// <summary>
        /// Running the hide path first kills the delayed call and removes the stage listener before
        /// base teardown.
        /// </summary>
        protected override void Destroy()
        {
            this.StageTouchEndHandler(null, null);
            base.Destroy();
        }

        private void removeToolTip(object param)
        {
            this.StageTouchEndHandler(null, null);
        }

        /// <summary>
        /// Does nothing while off stage, so a pending delayed call is only killed when the tooltip
        /// is on a stage.
        /// </summary>
        private void StageTouchEndHandler(object sender = null, TouchEventArgs touchEvent = null)
        {
            if (base.Stage != null)
            {
                if (null != this.tween_delayCall)
                {
                    this.tween_delayCall.Kill(false);
                    this.tween_delayCall = null;
                }
                base.Stage.CaptureTouchBegin -= new TouchEventHandler(this.StageTouchEndHandler);
                this.Hide();
            }
        }

        public override void Show()
        {
            base.Show();
            base.Alpha = 0f;
            if (this.AutoSize)
            {
                base.RemoveChild(this.mc_background);
                // Rebuilt frame: width is the wider of the title and body text widths plus fixed
                // padding, height is the body's bottom edge plus 100; index 0 keeps it behind both
                // texts.
                this.mc_background = new NineSliceBase(commonMisc.frame_tooltip, (float) (0x5f + Math.Max(this.tf_title.TextWidth, this.tf_text.TextWidth) + 100), (this.tf_text.Y + this.tf_text.TextHeight) + 100f, 2f);
                this.mc_background.Name = "mc_background";
                base.AddChildAt(this.mc_background, 0);
            }
            base.Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_pop-up_opening");
            TweenLite.To(this, 250, new TweenLiteArgs {Alpha=1});
            // Removing before adding keeps a single registration if Show is called again while
            // already showing.
            base.Stage.CaptureTouchBegin -= new TouchEventHandler(this.StageTouchEndHandler);
            base.Stage.CaptureTouchBegin += new TouchEventHandler(this.StageTouchEndHandler);
            if (this.AutoDispose)
            {
                this.tween_delayCall = Tween.DelayedCall(4000f, new Tween.DelayedDelegate(this.removeToolTip), null, this._cancellationToken);
            }
        }

        public bool AutoDispose { get; set; }

        public bool AutoSize { get; set; }

        /// <summary>
        /// The setter only swaps the field used by AutoSize measurement; it neither adds the new
        /// text to the container nor removes the old one.
        /// </summary>
        public TextBase TitleAsset
        {
            get
            {
                return this.tf_title;
            }
            set
            {
                this.tf_title = value;
            }
        }

        public TextBase BodyTextAsset
        {
            get
            {
                return this.tf_text;
            }
            set
            {
                this.tf_text = value;
            }
        }
    }
}
