/*
 * Stacks a translucent background, a logo and a timer bitmap, putting the timer inside a holder at
 * 64,64 so that rotating the holder spins the timer around that point. StartAnimation resets the
 * rotation and tweens it linearly to 360 over a duration of 1000. Each completion handler detaches
 * itself from the finished tween and starts the next turn, which gives a continuous spin.
 * ClearTween detaches the handler and kills the current tween, which ends the loop.
 */
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Controls.Throbber
{
	public class LogoThrobber : Sprite {
		#region References to visual assets
		UserInterface.Components.BitmapBase _background;
		UserInterface.Components.BitmapBase _circle;
		Sprite _circleHolder;
		UserInterface.Components.BitmapBase _logo;
		#endregion

		Tween _tween;

		public LogoThrobber()  {
			_background = new UserInterface.Components.BitmapBase(UserInterface.Assets.commonMisc.loader_bg);
			_background.Name = "background";
			_background.Alpha = 0.75f;
			AddChild(_background);

			_logo = new UserInterface.Components.BitmapBase(UserInterface.Assets.commonMisc.loader_logo);
			_logo.Name = "logo";
			_logo.X = 20;
			_logo.Y = 16;
			AddChild(_logo);

			_circleHolder = new Sprite();
			_circleHolder.Name = "circleHolder";
			_circleHolder.X = 64;
			_circleHolder.Y = 64;
			AddChild(_circleHolder);

			_circle = new UserInterface.Components.BitmapBase(UserInterface.Assets.commonMisc.loader_timer);
			_circle.Name = "circle";
			// These negative offsets position the bitmap around the holder's origin, which is the
			// rotation pivot.
			_circle.X = -58;
			_circle.Y = -73;
			_circleHolder.AddChild(_circle);
		}

		public void StartAnimation() {
			ClearTween();
			// The reset makes every turn run from 0 to 360, even when a previous spin was stopped
			// midway.
			_circleHolder.RotationZ = 0;			
			_tween = Tween.To(_circleHolder, 1000, new TweenProperties(new { RotationZ = 360 }, 0, Linear.EaseNone));
			_tween.Complete += SpinAgain;
		}

		void SpinAgain(object param) {
			_circleHolder.RotationZ = 0;
			if(_tween != null)
				_tween.Complete -= SpinAgain;

			_tween = Tween.To(_circleHolder, 1000, new TweenProperties(new { RotationZ = 360 }, 0, Linear.EaseNone));
			_tween.Complete += SpinAgain;
		}

		public void ClearTween() {
			if(_tween != null) {
				_tween.Complete -= SpinAgain;
				_tween.Kill(false);
				_tween = null;
			}
		}
	}
}
