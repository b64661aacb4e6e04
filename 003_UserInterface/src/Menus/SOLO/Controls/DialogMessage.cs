/*
 * Shows one dialog line as a title plate with a localized name and a content bubble whose text
 * reveals glyph by glyph. Assigning VO localizes both texts, widens the text box until it wraps to
 * a target line count, sizes the stretchable frame to match, lays the content out for right
 * alignment, restarts the glyph reveal and starts a looping scroll sound. AnimIn slides the title
 * and then the content in from the side given by VO.Align, while EndAnim jumps straight to the
 * final layout and reveals all text. Either the text animation finishing or EndAnim runs
 * CompleteMe, which stops the sound, sets IsCompleted and raises Complete. VO must be set before
 * AnimIn or EndAnim, since both read its Align.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Managers;

namespace UserInterface.Menus.SOLO.Controls
{
    public class DialogMessage : Sprite, IFastAccess
    {
        /// <summary>
        /// Assigned only through the VO setter, which relays out the dialog.
        /// </summary>
        private DialogVO vo;

        private Sprite mc_content;
        private NineSliceBase mc_contentBackground;
        private BitmapBase mc_glow;
        private TextAnimated tf_content;

        private Sprite mc_title;
        private BitmapBase mc_titleBackground;
        private TextBase tf_title;

        /// <summary>
        /// Set to true by CompleteMe, which runs when the text reveal finishes or EndAnim is
        /// called.
        /// </summary>
        public bool IsCompleted;

        private TweenCancellationToken tweenCancelationToken = new TweenCancellationToken();
        public event EventHandler Complete;

        /// <summary>
        /// The setter runs RefreshDisplay, so each assignment restarts the reveal and the scroll
        /// sound.
        /// </summary>
        public DialogVO VO 
        { 
            get { return vo; }
            set 
            {
                vo = value;
                RefreshDisplay();
            }
        }
        public Sprite Content 
        {
            get { return mc_content; }
            set { mc_content = value; }
        }

        /// <summary>
        /// Sets the vertical layout: content at Y 615 and title at Y 570, with X values left for
        /// AnimIn.
        /// </summary>
        public DialogMessage()
        {
            Content = new Sprite();
            Content.Name = "mc_content";
            Content.Y = 615;
            AddChild(Content);

            mc_title = new Sprite();
            mc_title.Name = "mc_title";
            mc_title.Y = 570;
            AddChild(mc_title);

            mc_titleBackground = new BitmapBase(menuDialog.dialog_frame_championName);
            mc_titleBackground.Name = "mc_titleBackground";
            mc_title.AddChild(mc_titleBackground);

            tf_title = new TextBase();
            tf_title.Name = "tf_title";
            tf_title.Width = 330;
            tf_title.FontName = "BebasNeue";
            tf_title.FontSize = 50;
            tf_title.TextColor = 0xeaecf6;
            tf_title.X = 50;
            tf_title.Y = 42;
            tf_title.IsUpperCase = true;
            tf_title.StringID = "Character Name";
            mc_title.AddChild(tf_title);

            mc_contentBackground = new NineSliceBase(menuDialog.dialog_frame_strechable);
            mc_contentBackground.Name = "mc_contentBackground";
            //Position will be set when text is populated
            mc_contentBackground.ResizedWidth = 880;
            Content.AddChild(mc_contentBackground);

            mc_glow = new BitmapBase(menuDialog.dialog_frame_glow);
            mc_glow.Name = "mc_glow";
            mc_glow.X = 70;
            mc_glow.Y = 133;
            // Created hidden, and no method in this class makes it visible.
            mc_glow.Visible = false;
            Content.AddChild(mc_glow);

            tf_content = new TextAnimated();
            tf_content.Name = "tf_content";
            tf_content.Width = 660;
            tf_content.Height = 218;
            tf_content.Align = TextFormatAlign.Center;
            tf_content.VAlign = TextFormatVAlign.Center;
            tf_content.Multiline = true;
            tf_content.FontName = "Roboto";
            tf_content.FontSize = 39;
            tf_content.TextColor = 0xd0d6f5;
            tf_content.Y = 15;
            // Thai and Korean text get a leading of 3, every other language gets -3.
            tf_content.Leading = (LocalizationManager.CurrentLanguage == LanguageInfo.Thai || LocalizationManager.CurrentLanguage == LanguageInfo.Korean) ? 3 : -3;
            Content.AddChild(tf_content);

            // Each glyph fades from alpha 0 to 1 with no move, rotation or scaling. RefreshDisplay
            // sets this again before StartAnimating.
            tf_content.SetAnimation(
                new GlyphTransform() { Alpha = 0, Rotation = 0, RotationX = 0, RotationY = 0, ScaleX = 1, ScaleY = 1, X = 0, Y = 0, Z = 0 },
                new GlyphTransform() { Alpha = 1, Rotation = 0, RotationX = 0, RotationY = 0, ScaleX = 1, ScaleY = 1, X = 0, Y = 0, Z = 0 }, 1, 1);
            // The end of the text reveal is routed to CompleteMe.
            tf_content.Complete += Tf_content_Complete;
        }

        public override void Dispose()
        {
            base.Dispose();

            // Unsubscribing keeps a later text completion from raising Complete on a disposed
            // dialog.
            tf_content.Complete -= Tf_content_Complete;

            if (tweenCancelationToken.HasBeenInvoked == false)
                tweenCancelationToken.Invoke();
        }

        /// <summary>
        /// Left alignment slides the title from X 315 to 115 and the content from 480 to 280, both
        /// by 200, with the content starting 200 after the title.
        /// </summary>
        public void AnimIn()
        {
            if (VO.Align == DialogAlign.Left)
            {
                // The inner X offsets are set here because RefreshDisplay positions them only for
                // right alignment.
                tf_content.X = -85;
                tf_content.Y = 15;
                mc_glow.X = -115;
                mc_glow.Y = 133;
                mc_contentBackground.X = -185;
                mc_contentBackground.Y = 0;
                mc_title.X = 315;
                mc_title.Y = 570;
                mc_title.Alpha = 0;
                Content.X = 480;
                Content.Alpha = 0;

                Tween.To(mc_title, 300, new { Alpha = 1, X = 115 });
                Tween.To(Content, 300, new { Alpha = 1, X = 280 }, 200);
            }
            else
            {
                // Right alignment drops the content block 80 lower (text 15 to 95, glow 133 to
                // 213, frame 0 to 80) and slides it rightwards by 200, keeping the inner X offsets
                // from RefreshDisplay.
                tf_content.Y = 95;
                mc_glow.Y = 213;
                mc_contentBackground.Y = 80;
                mc_title.X = -720;
                mc_title.Y = 651;
                mc_title.Alpha = 0;
                Content.X = -1225;
                Content.Alpha = 0;

                Tween.To(mc_title, 300, new { Alpha = 1, X = -520 });
                Tween.To(Content, 300, new { Alpha = 1, X = -1025 }, 200);
            }
        }

        /// <summary>
        /// Places title and content at AnimIn's end positions, shows the whole text and completes
        /// at once.
        /// </summary>
        public void EndAnim()
        {
            if (VO.Align == DialogAlign.Left)
            {
                mc_title.X = 115;
                mc_title.Alpha = 1;
                Content.X = 280;
                Content.Alpha = 1;
            }
            else
            {
                mc_title.X = -520;
                mc_title.Alpha = 1;
                Content.X = -1025;
                Content.Alpha = 1;
            }

            tf_content.GoToEnd();
            CompleteMe();
        }

        /// <summary>
        /// Disposes only the text field and leaves the dialog itself alive.
        /// </summary>
        public void Kill()
        {
            tf_content.Dispose();
        }
        
        private void RefreshDisplay()
        {
            tf_title.StringID = VO.TitleLocId;
            tf_content.HtmlText = LocalizationManager.FromStringID(VO.ContentLocId);
            // Measuring at unbounded width counts only the lines forced by explicit breaks, which
            // becomes the floor for the loop below.
            tf_content.Width = float.MaxValue;
            var minLineNumber = tf_content.NumLines;
            tf_content.Width = 660;

            //Expand width until text fits in 3 lines 
            //However, the arabic text has a larger width at each line, so it fits better into 2 rows
            var targetLineNumber = 3;
            if (LocalizationManager.CurrentLanguage == LanguageInfo.ArabicModernStandard)
            {
                targetLineNumber = 2;
            }
            // Width grows by 20% per pass until the text wraps to the target line count, e.g. 660
            // becomes 792, then about 950. Text whose explicit line breaks exceed the target stops
            // once it reaches its unwrapped line count.
            while (tf_content.NumLines > Math.Max(targetLineNumber, minLineNumber))
            {
                tf_content.Width *= 1.2f;
            }
            // The frame is 220 wider than the text, 110 on each side, which matches the X offset
            // used below.
            mc_contentBackground.ResizedWidth = tf_content.Width + 220;

            tf_content.SetAnimation(
                new GlyphTransform() { Alpha = 0, Rotation = 0, RotationX = 0, RotationY = 0, ScaleX = 1, ScaleY = 1, X = 0, Y = 0, Z = 0 },
                new GlyphTransform() { Alpha = 1, Rotation = 0, RotationX = 0, RotationY = 0, ScaleX = 1, ScaleY = 1, X = 0, Y = 0, Z = 0 }, 1, 1);
            tf_content.StartAnimating();

            if (VO.Align == DialogAlign.Right)
            {
                // The text's right edge is pinned at 770. For example, width 792 gives text X -22,
                // frame X -132 and glow X -62.
                tf_content.X = 770 - tf_content.Width;
                mc_contentBackground.X = tf_content.X - 110;
                mc_glow.X = mc_contentBackground.X + 70;
            }

            //Play the scrolling sfx
            ((RootManager)Stage?.GetChildByName(Global.RootName))?.GetBridge<SoundBridge>().PlayLoopedSFX("sfx_ui_text_scroll", false);
        }

        private void CompleteMe()
        {
            //Stop the scrolling sfx
            ((RootManager)Stage?.GetChildByName(Global.RootName))?.GetBridge<SoundBridge>().StopLoopedSFX("sfx_ui_text_scroll");

            IsCompleted = true;
            Complete?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Forwards the text field's completion to CompleteMe.
        /// </summary>
        private void Tf_content_Complete(object sender)
        {
            CompleteMe();
        }
    }
}
