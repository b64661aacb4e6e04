/*
 * Builds a time overlay in code: a translucent blocker rectangle, a background bitmap, an
 * estimated-time label, a large elapsed-time label and a nearly transparent close button. The
 * ElapsedTime and EstimatedTime setters only write the formatted span into the text fields. Their
 * getters return zero, not a stored value. The Asset properties hand the child controls to
 * callers, and their setters ignore what is assigned. Show stretches the blocker to full screen
 * against Stage before making the widget visible, and Hide only clears Visible.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using static UserInterface.Assets.menuMoba;
using static UserInterface.Assets.commonButton;
using static UserInterface.Assets.commonBackgrounds;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Controls.FreemiumBar.Controls
{
    public class MobaWidget : Sprite
    {
        #region  Assets

        private Sprite mc_blocker;
        private BitmapBase mc_background;

        /// <summary>
        /// Title Textfield
        /// </summary>
        private TextBase tf_estimatedTime;

        /// <summary>
        /// Info Textfield
        /// </summary>
        private TextBase tf_elapsedTime;

        /// <summary>
        /// Close Panel Button
        /// </summary>
        private SimpleButton btn_close;

        #endregion

        public TimeSpan ElapsedTime
        {
            private get { return TimeSpan.Zero; }
            // Negative spans are clamped to 0 ms before formatting, so -2500 ms is shown the same
            // as zero.
            set { tf_elapsedTime.Text = TextUtilities.FormatTime(Math.Max(0, value.TotalMilliseconds)); }
        }


        public TimeSpan EstimatedTime
        {
            private get { return TimeSpan.Zero; }
            set
            {
                // The localized prefix and the formatted time are joined by a single space.
                tf_estimatedTime.Text = LocalizationManager.FromStringID("menu.moba_estimated_time") + " " +
                                        TextUtilities.FormatTime(Math.Max(0, value.TotalMilliseconds));
            }
        }

        public SimpleButton AssetCloseButton
        {
            get { return btn_close; }
            set { }
        }


        public TextBase AssetElapsedTimeTf { get { return tf_elapsedTime; } set { } }

        public TextBase AssetEstimatedTimeTf { get { return tf_estimatedTime; } set { } }

        public MobaWidget()
        {
            // The 100x100 size is only a starting size, because Show hands the blocker to
            // PositionUtilities.SetFullScreen.
            mc_blocker = Draw.DrawRectangle(100, 100, 0x1C1F34, null);
            mc_blocker.Name = "mc_blocker";
            mc_blocker.Alpha = 0.75f;
            mc_blocker.X = -710;
            AddChild(mc_blocker);

            mc_background = new BitmapBase(moba_widget);
            mc_background.Name = "mc_background";
            AddChild(mc_background);

            tf_estimatedTime = new TextBase();
            tf_estimatedTime.Name = "tf_estimatedTime";
            tf_estimatedTime.FontName = "Roboto";
            tf_estimatedTime.FontSize = 30;
            tf_estimatedTime.TextColor = 0xB579E1;
            tf_estimatedTime.Align = TextFormatAlign.Left;
            tf_estimatedTime.Width = 400;
            tf_estimatedTime.X = 125;
            tf_estimatedTime.Y = 19;
            AddChild(tf_estimatedTime);

            tf_elapsedTime = new TextBase();
            tf_elapsedTime.Name = "tf_time";
            tf_elapsedTime.FontName = "BebasNeue";
            tf_elapsedTime.FontSize = 80;
            tf_elapsedTime.TextColor = 0xF7BDFB;
            tf_elapsedTime.Width = 450;
            tf_elapsedTime.X = 90;
            tf_elapsedTime.Y = 75;
            AddChild(tf_elapsedTime);

            btn_close = new SimpleButton(button_close);
            btn_close.Name = "btn_close";
            btn_close.X = 480;
            // A near-zero alpha, rather than Visible = false, leaves the button in the display
            // list while it is practically unseen.
            btn_close.Alpha = 0.001f;
            btn_close.AnimationEnabled = false;
            btn_close.SfxTouchEnd = "sfx_ui_back";
            AddChild(btn_close);
        }

        public void Show()
        {
            PositionUtilities.SetFullScreen(mc_blocker, Stage, true);
            Visible = true;
        }

        public void Hide()
        {
            Visible = false;
        }

        /// <summary>
        /// Trims the current estimated-time text, centres the field from the width of that trimmed
        /// text, and then swaps in the localized string for stringID.
        /// </summary>
        public void RepositionSearchinLabel(string stringID)
        {
            string label = tf_estimatedTime.Text;
            // Each pass cuts at the last '.', so the loop ends with the text before the first dot.
            // For example, "Searching..." becomes "Searching", and a label with no dot is kept
            // whole.
            while (label.Contains("."))
            {
                label = label.Substring(0, label.LastIndexOf('.'));
            }
            tf_estimatedTime.Text = label;
            // Centres the trimmed label on x = 312, so a label 200 wide gets X = 212. The new
            // localized text on the next line keeps this X and is not measured again.
            tf_estimatedTime.X = 312 - tf_estimatedTime.TextWidth * 0.5f;
            tf_estimatedTime.Text = LocalizationManager.FromStringID(stringID);
        }
    }
}
