/*
 * Presents a menu as a pop-up: a dark blocker behind a content sprite that slides up into place.
 * Init builds both sprites when MenuBase adds the menu to the stage. OnPush stretches the blocker
 * to the stage, records the content's resting Y once, runs PushAnimation and plays the opening
 * sound.
 */
using System;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Sound;
using UserInterface.Utilities;
using static UserInterface.Utilities.PositionUtilities;
using static UserInterface.Utilities.Draw;

namespace UserInterface.Components
{
    public class PopUpMenu : MenuBase
    {
        public float? ContentY { get; set; }

        public bool UseDefaultAnimation { get; set; } = true;

        public float BlockerAlpha { get; set; } = 0.9f;

        public string SFXShow { get; set; } = "sfx_ui_pop-up_opening";

        protected Sprite mc_content;

        protected Sprite mc_blocker;

        public PopUpMenu()
        {
            // With this set, MenuBase.OnFocusIn skips the background, freemium bar and minimized
            // chat refresh for this menu.
            IsKeepingBelowVisible = true;
        }

        protected override void Init()
        {
            base.Init();

            // The sprites are created here, not in the constructor, so a BlockerAlpha set before
            // the menu is added is the one applied.
            mc_blocker = DrawRectangle(0, 0, 100, 100, 0x1C1F34);
            mc_blocker.Name = "mc_blocker";
            mc_blocker.Alpha = BlockerAlpha;
            AddChildAt(mc_blocker, 0);

            mc_content = new Sprite();
            mc_content.Name = "mc_content";
            AddChild(mc_content);
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
            mc_blocker.SetFullScreen(Stage);
            // ContentY is captured only on the first push, unless it was set beforehand, so later
            // pushes slide back to the same resting position.
            if (!ContentY.HasValue)
            {
                ContentY = mc_content.Y;
            }
            PushAnimation();

            if (!String.IsNullOrEmpty(SFXShow))
            {
                Root.GetBridge<SoundBridge>().PlaySFX(SFXShow);
            }
        }

        protected virtual void PushAnimation()
        {
            if (UseDefaultAnimation)
            {
                mc_blocker.Alpha = 0;
                // If ContentY is 200, the content starts at 500 and tweens up to 200 while the
                // blocker fades from 0 to BlockerAlpha over the same duration.
                mc_content.Y = (float) ContentY + 300;
                Tween.To(mc_blocker, 300, new TweenProperties(new { alpha = BlockerAlpha }));
                Tween.To(mc_content, 300, new { y = (float)ContentY });
            }
        }

        protected virtual void Center()
        {
            // This uses the master config size. For example, a width of 1280 and content 400 wide
            // gives X = (1280 - 400) * 0.5 = 440.
            mc_content.X = (Config.Global.Master.Width - mc_content.Width) * 0.5f;
            mc_content.Y = (Config.Global.Master.Height - mc_content.Height) * 0.5f;
        }
        protected static int brm(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => brk(fastTokenKey, level);
        protected static int ResolvePopUpMenuFastToken(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => brk(fastTokenKey, level);
        protected static int GetPopUpMenuFastToken(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => brk(fastTokenKey, level);
    }
}
