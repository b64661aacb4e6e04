/*
 * A non-interactive waiting overlay: a 55% black rectangle centred on the origin, with three 12x12
 * dots at X -20, 0 and 20. PlayAnimation staggers a repeating fade-and-return blink across the
 * three dots. Every tween carries the throbber as its cancellation token, so ReleaseAnimation
 * stops them all together. Leaving the stage triggers that release automatically.
 */
namespace UserInterface.Menus.MOBA.Controls
{
	using System;
	using Ixtarex.Aspects;
	using static Ixtarex.Engine.UI.Animation.Tween;
	using Ixtarex.Engine.UI.Flash.Display;

	using UserInterface.Utilities;

	internal class PortraitThrobber : Sprite, IFastAccess
	{
		private Sprite mc_background;
		private Sprite mc_dot1;
		private Sprite mc_dot2;
		private Sprite mc_dot3;

		public PortraitThrobber(float bgWidth, float bgHeight)
		{
			this.MouseChildren = false;
			this.MouseEnabled = false;
			mc_background = Draw.DrawRectangle(bgWidth * -0.5f, bgHeight * -0.5f, bgWidth, bgHeight, 0, null);
			mc_background.Name = "mc_background";
			mc_background.Alpha = 0.55f;
			AddChild(mc_background);

			mc_dot1 = Draw.DrawRectangle(-6, -6, 12, 12, 0xB3B4FC, null);
			mc_dot1.Name = "mc_dot1";
			mc_dot1.X = -20;
			AddChild(mc_dot1);

			mc_dot2 = Draw.DrawRectangle(-6, -6, 12, 12, 0xB3B4FC, null);
			mc_dot2.Name = "mc_dot2";
			mc_dot2.X = 0;
			AddChild(mc_dot2);

			mc_dot3 = Draw.DrawRectangle(-6, -6, 12, 12, 0xB3B4FC, null);
			mc_dot3.Name = "mc_dot3";
			mc_dot3.X = 20;
			AddChild(mc_dot3);
			RemovedFromStage += RemovedFromStageHandler;
		}

		public void PlayAnimation()
		{
			// These tweens animate no property and serve only as delays of 0, 300 and 600. Each
			// one starts the blink of one dot when it completes, which offsets the three dots from
			// each other.
			TweenMax.To(this, 0, new { OnComplete = new TweenDelegate(StartBlink), OnCompleteParam = mc_dot1, CancellationToken = this });
			TweenMax.To(this, 300, new { OnComplete = new TweenDelegate(StartBlink), OnCompleteParam = mc_dot2, CancellationToken = this });
			TweenMax.To(this, 600, new { OnComplete = new TweenDelegate(StartBlink), OnCompleteParam = mc_dot3, CancellationToken = this });
		}

		private void StartBlink(ITween tween, object param)
		{
			// param is the dot passed as OnCompleteParam. Repeat -1 with yoyo fades it out and
			// back until the token's tweens are killed.
			TweenMax.To(param as DisplayObject, 600, new { Alpha = 0f, Repeat = -1, UseYoyo = true, CancellationToken = this });
		}

		public void ReleaseAnimation()
		{
			TweenMax.KillAllByCancelationToken(this);
		}

		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
			// The handler unsubscribes itself, so after one removal from the stage later removals
			// no longer release the animation.
			RemovedFromStage -= RemovedFromStageHandler;
			ReleaseAnimation();
		}
	}
}
