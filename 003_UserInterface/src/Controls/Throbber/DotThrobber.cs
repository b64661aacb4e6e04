/*
 * Builds a row of rectangular dots inside a holder sprite and gives each dot an endless fade-out
 * and fade-in that starts a fixed step later than the previous dot's, so the blink travels along
 * the row. The constructor schedules one delayed call per dot, and each call adds that dot's
 * looping alpha tween to the shared list. Removal from the stage kills the tweens registered under
 * this throbber as cancellation token, then every tween in the list.
 */
using System;
using System.Collections.Generic;

using UserInterface.Utilities;

using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Controls.Throbber
{
	#region Class declaration ..................................................
	public class DotThrobber : Sprite {
	#endregion

		#region Declarations ...................................................
		List<ITween> tweens = new List<ITween>();
		int _dotCount;
		int _duration;
		int _timeInterval;

		float _ratio;

		#endregion
		#region References to visual assets ....................................
		Sprite mc_holder = new Sprite();
		#endregion

		public DotThrobber(int dotCount = 3, uint color = 0xffffff, float dotWidth = 6, float dotHeight = 6, float distance = 20, int frameInterval = 15) {
			mc_holder.Name = "mc_holder";
			AddChild(mc_holder);

			// Keeping at least two dots keeps the divisor below above zero; dotCount 3 and
			// frameInterval 15 give 15 / 2 = 7 by integer division.
			_dotCount = Math.Max(2, dotCount);
			_duration = frameInterval;
			_timeInterval = _duration / (_dotCount - 1);
			_ratio = 1 - (float)(_dotCount - 1) / _dotCount;

			int delay = 0;
			// One dot per pass of the given dotCount, with start delays of 0, 7, 14 for the
			// defaults.
			while(--dotCount >= 0) {
				var dot = CreateDot(dotWidth, dotHeight, color, distance);				
				TweenLite.To(this, delay, new TweenLiteArgs(
					onComplete: StartBlink,
					onCompleteParams: dot,
					cancellationToken: this
				));
				delay += _timeInterval;
			}

			// Runs after all dots exist so the full row width is used to centre it on the origin.
			mc_holder.X = -mc_holder.Width * 0.5f;

			RemovedFromStage += RemovedFromStageHandler;
		}

		void StartBlink(ITween tween, object param) {
			// A delayed start that fires after the throbber was detached adds no tween.
			if(Parent != null) {
				tweens.Add(TweenLite.To(param as DisplayObject, _duration, new TweenLiteArgs(
					alpha: 0,
					repeat: -1,
					yoyo: true,
					cancellationToken: this
				)));
			}
		}

		Sprite CreateDot(float dotWidth, float dotHeight, uint color, float distance) {			
			var dot = Utilities.Draw.DrawRectangle(0, -dotHeight * 0.5f, dotWidth, dotHeight, color);
			dot.MouseChildren = false;
			dot.MouseEnabled = false;

			dot.Name = "mc_dot";
			// Spacing follows how many dots the holder already has: 0, 20, 40 with the defaults.
			dot.X = distance * mc_holder.NumChildren;
			mc_holder.AddChild(dot);

			return dot;
		}

		void RemovedFromStageHandler(object sender, System.EventArgs e) {		
			RemovedFromStage -= RemovedFromStageHandler;

			TweenMax.KillAllByCancelationToken(this);

			foreach (var tween in tweens) {
				tween.Kill();
			}

			tweens.Clear();
		}
	
	#region Class end ..........................................................
	}
	#endregion
}
