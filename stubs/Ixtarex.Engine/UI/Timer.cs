// Stand-in of the engine's UI timer and soft-keyboard events: a timer ticks with the frames (FlashEngine.UpdateActiveTimers); the keyboard shows while an input text field has focus.
using System;
using Ixtarex.Engine.UI.Animation;

namespace Ixtarex.Engine
{
	/// <summary>Raises Tick once each Interval milliseconds of frames, from Restart (or creation) on.</summary>
	public class Timer
	{
		long startMs;
		long lastTickMs;
		bool running;

		public Timer(long interval)
		{
			Interval = interval;
			Restart();
			Ticker.Instance.Tick += OnFrame;
		}

		public long Interval { get; set; }

		public event EventHandler Tick;

		public void Restart()
		{
			startMs = lastTickMs = Ticker.Instance.GetElapsedTime();
			running = true;
		}

		public void Stop() { running = false; }

		public void Dispose()
		{
			running = false;
			Ticker.Instance.Tick -= OnFrame;
		}

		void OnFrame(object sender, EventArgs e)
		{
			long now = Ticker.Instance.GetElapsedTime();
			if (running && Interval > 0 && now - lastTickMs >= Interval)
			{
				lastTickMs = now;
				Tick?.Invoke(this, EventArgs.Empty);
			}
		}
	}

	public class KeyboardEventArgs : EventArgs
	{
		public KeyboardEventArgs(float keyboardHeight, float screenHeight) { KeyboardHeight = keyboardHeight; ScreenHeight = screenHeight; }
		public float KeyboardHeight { get; }
		public float ScreenHeight { get; }
	}

	/// <summary>The device's soft keyboard: shown while an input text field has focus.</summary>
	public static class InputManager
	{
		/// <summary>Height of the soft keyboard in stage units.</summary>
		public static float SoftKeyboardHeight = 400;

		public static bool IsKeyboardVisible { get; private set; }

		public static event EventHandler<KeyboardEventArgs> KeyboardWillShow;
		public static event EventHandler<KeyboardEventArgs> KeyboardWillHide;

		internal static void SetKeyboardVisible(bool visible)
		{
			if (visible == IsKeyboardVisible)
			{
				return;
			}
			IsKeyboardVisible = visible;
			var handler = visible ? KeyboardWillShow : KeyboardWillHide;
			float screen = FlashEngine.Instance.TouchManager.ActiveStage?.StageHeight ?? 0;
			handler?.Invoke(null, new KeyboardEventArgs(visible ? SoftKeyboardHeight : 0, screen));
		}

		/// <summary>Shows or hides the soft keyboard.</summary>
		public static void ShowKeyboard(bool show) => SetKeyboardVisible(show);
	}
}
