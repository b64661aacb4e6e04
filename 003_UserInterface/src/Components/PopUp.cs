/*
 * Shows a container over a dark full-screen blocker sprite that sits behind all its other
 * children. Each time it is shown, the blocker is stretched to the stage, can fade in to
 * BlockerAlpha, and an opening sound plays.
 */
using System;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Sound;
using UserInterface.Utilities;
using static UserInterface.Utilities.PositionUtilities;

namespace UserInterface.Components
{
    public class PopUp : ContainerBase
    {
        public bool ShowBlocker
        {
            get { return mc_blocker.Visible; }
            set { mc_blocker.Visible = value; }
        }

        public string SFXShow { get; set; } = "sfx_ui_pop-up_opening";

        public bool AnimateBlocker { get; set; } = true;

        public float BlockerAlpha { get; set; } = 0.6f;

        protected Sprite mc_blocker;

        public PopUp()
        {
            // The 100x100 size only lasts until Show, which resizes the blocker to the stage every
            // time the pop-up appears.
            mc_blocker = Draw.DrawRectangle(0, 0, 100, 100, 0x1C1F34);
            mc_blocker.Name = "mc_blocker";
            // This reads the initializer value 0.6. A later change to BlockerAlpha only shows
            // through the fade in Show.
            mc_blocker.Alpha = BlockerAlpha;
            // Index 0 keeps the blocker beneath every other child.
            AddChildAt(mc_blocker, 0);
        }

        public override void Show()
        {
            base.Show();

            mc_blocker.SetFullScreen(Stage);
            if (AnimateBlocker)
            {
                mc_blocker.Alpha = 0;
                Tween.To(mc_blocker, 300, new TweenProperties(new { alpha = BlockerAlpha }));
            }

            // A null or empty SFXShow skips the sound.
            if (!String.IsNullOrEmpty(SFXShow))
            {
                Root.GetBridge<SoundBridge>().PlaySFX(SFXShow);
            }
        }
        protected static int brl(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => brj(fastTokenKey, level);
    }
}
