// Stand-in of the engine's UI animation (Ixtarex.Engine.UI.Animation): the frame ticker, property tweens, delayed calls and their cancellation tokens. Tweens advance with the frames (FlashEngine.UpdateActiveTimers).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Ixtarex.Engine.UI.Animation
{
	/// <summary>The UI clock: advanced once a frame by the engine; raises Tick and advances the tweens.</summary>
	public class Ticker
	{
		public static Ticker Instance { get; } = new Ticker();

		long elapsedMs;

		public event EventHandler Tick;

		/// <summary>Milliseconds of UI time since the start.</summary>
		public long GetElapsedTime() => elapsedMs;

		public void Advance(TimeSpan dt)
		{
			elapsedMs += (long)dt.TotalMilliseconds;
			Tick?.Invoke(this, EventArgs.Empty);
			Tween.AdvanceAll((float)dt.TotalMilliseconds);
		}
	}

	/// <summary>Cancels the tweens and delayed calls it was given to.</summary>
	public class TweenCancellationToken
	{
		public bool HasBeenInvoked { get; private set; }

		public bool IsCancellationRequested => HasBeenInvoked;

		public event EventHandler CancellationEvent;

		public void Invoke()
		{
			if (HasBeenInvoked)
			{
				return;
			}
			HasBeenInvoked = true;
			CancellationEvent?.Invoke(this, EventArgs.Empty);
		}
	}

	/// <summary>End values of a tween (an object whose properties name the target's), with its delay and ease.</summary>
	public class TweenProperties
	{
		public TweenProperties(object properties, float delay = 0, Tween.EaseDelegate ease = null)
		{
			Properties = properties;
			Delay = delay;
			Ease = ease;
		}

		public object Properties { get; }
		public float Delay { get; }
		public Tween.EaseDelegate Ease { get; }
	}

	/// <summary>
	/// Moves numeric properties of a target to end values over a duration (milliseconds), or calls a
	/// function after a delay. Property names are matched without regard to case (alpha -> Alpha).
	/// </summary>
	public class Tween
	{
		public delegate double EaseDelegate(double t, double b, double c, double d);
		public delegate void DelayedDelegate(object param);

		public static EaseDelegate DefaultEase { get; set; } = Easing.Quadratic.EaseOut;

		static readonly List<Tween> active = new List<Tween>();

		class Channel
		{
			public PropertyInfo Property;
			public FieldInfo Field;
			public double From;
			public double To;
		}

		readonly object endValues;
		List<Channel> channels;
		readonly EaseDelegate ease;
		readonly DelayedDelegate delayedCall;
		readonly object param;
		readonly TweenCancellationToken cancellationToken;
		float elapsed;

		Tween(object target, float duration, float delay, object endValues, EaseDelegate ease, DelayedDelegate delayedCall, object param, TweenCancellationToken token)
		{
			Target = target;
			Duration = duration;
			Delay = delay;
			this.endValues = endValues;
			this.ease = ease ?? DefaultEase;
			this.delayedCall = delayedCall;
			this.param = param;
			cancellationToken = token;
			FlashEngine.Instance.OnObjectCreated(this);
			lock (active)
			{
				active.Add(this);
			}
		}

		public object Target { get; }
		public float Duration { get; }
		public float Delay { get; }
		public bool IsComplete { get; private set; }
		public bool IsKilled { get; private set; }

		/// <summary>Raised when the tween ends (with the tween) or the delayed call has run (with its parameter).</summary>
		public event DelayedDelegate Complete;

		public static Tween To(object target, float duration, object properties, TweenCancellationToken cancellationToken)
			=> To(target, duration, properties, 0, null, cancellationToken);

		public static Tween To(object target, float duration, object properties, float delay = 0, EaseDelegate ease = null, TweenCancellationToken cancellationToken = null)
		{
			if (properties is TweenProperties tp)
			{
				return new Tween(target, duration, delay + tp.Delay, tp.Properties, ease ?? tp.Ease, null, null, cancellationToken);
			}
			return new Tween(target, duration, delay, properties, ease, null, null, cancellationToken);
		}

		public static Tween DelayedCall(float delay, DelayedDelegate callback, object param = null, TweenCancellationToken tweenCancellationToken = null)
			=> new Tween(null, 0, delay, null, null, callback, param, tweenCancellationToken);

		/// <summary>Stops every tween of the target (without completing them).</summary>
		public static void KillTweensOf(object target)
		{
			foreach (var t in Snapshot())
			{
				if (t.Target == target)
				{
					t.Kill();
				}
			}
		}

		public static void KillAll()
		{
			foreach (var t in Snapshot())
			{
				t.Kill();
			}
		}

		static Tween[] Snapshot()
		{
			lock (active)
			{
				return active.ToArray();
			}
		}

		/// <summary>Stops the tween; with complete, its end values are set and Complete is raised.</summary>
		public void Kill(bool complete = false)
		{
			if (IsComplete || IsKilled)
			{
				return;
			}
			if (complete)
			{
				Finish();
				return;
			}
			IsKilled = true;
			Remove();
		}

		void Remove()
		{
			lock (active)
			{
				active.Remove(this);
			}
		}

		internal static void AdvanceAll(float dtMs)
		{
			foreach (var t in Snapshot())
			{
				t.Advance(dtMs);
			}
		}

		void Advance(float dtMs)
		{
			if (IsComplete || IsKilled)
			{
				return;
			}
			if (cancellationToken != null && cancellationToken.HasBeenInvoked)
			{
				Kill();
				return;
			}
			elapsed += dtMs;
			if (elapsed < Delay)
			{
				return;
			}
			float t = elapsed - Delay;
			if (t >= Duration)
			{
				Finish();
				return;
			}
			Apply(ease(t, 0, 1, Duration));
		}

		void Finish()
		{
			Apply(1);
			IsComplete = true;
			Remove();
			delayedCall?.Invoke(param);
			Complete?.Invoke(delayedCall != null ? param : this);
		}

		/// <summary>The most derived member of that name (a class may hide its base's with "new").</summary>
		static PropertyInfo FindProperty(Type type, string name, BindingFlags flags)
		{
			for (var t = type; t != null; t = t.BaseType)
			{
				var found = t.GetProperty(name, flags | BindingFlags.DeclaredOnly);
				if (found != null) return found;
			}
			return null;
		}

		static FieldInfo FindField(Type type, string name, BindingFlags flags)
		{
			for (var t = type; t != null; t = t.BaseType)
			{
				var found = t.GetField(name, flags | BindingFlags.DeclaredOnly);
				if (found != null) return found;
			}
			return null;
		}

		static bool IsNumber(Type t) => t == typeof(float) || t == typeof(double) || t == typeof(int) || t == typeof(long);

		void Apply(double ratio)
		{
			if (Target == null || endValues == null)
			{
				return;
			}
			if (channels == null)
			{
				channels = new List<Channel>();
				foreach (var p in endValues.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
				{
					var channel = new Channel { To = Convert.ToDouble(p.GetValue(endValues)) };
					var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase;
					// Flash's "rotation" turns about the Z axis.
					string name = string.Equals(p.Name, "rotation", StringComparison.OrdinalIgnoreCase) ? "RotationZ" : p.Name;
					channel.Property = FindProperty(Target.GetType(), name, flags);
					if (channel.Property == null || !channel.Property.CanWrite || !IsNumber(channel.Property.PropertyType))
					{
						channel.Property = null;
						channel.Field = FindField(Target.GetType(), name, flags);
					}
					if (channel.Property == null && (channel.Field == null || !IsNumber(channel.Field.FieldType)))
					{
						continue;
					}
					channel.From = Convert.ToDouble(channel.Property != null ? channel.Property.GetValue(Target) : channel.Field.GetValue(Target));
					channels.Add(channel);
				}
			}
			foreach (var c in channels)
			{
				double v = c.From + (c.To - c.From) * ratio;
				var type = c.Property?.PropertyType ?? c.Field.FieldType;
				object value = Convert.ChangeType(type == typeof(int) ? System.Math.Round(v) : v, type);
				if (c.Property != null)
				{
					c.Property.SetValue(Target, value);
				}
				else
				{
					c.Field.SetValue(Target, value);
				}
			}
		}
	}
}

namespace Ixtarex.Engine.UI.Animation.Easing
{
	using static System.Math;

	public static class Linear
	{
		public static double EaseNone(double t, double b, double c, double d) => c * t / d + b;
		public static double EaseIn(double t, double b, double c, double d) => EaseNone(t, b, c, d);
		public static double EaseOut(double t, double b, double c, double d) => EaseNone(t, b, c, d);
		public static double EaseInOut(double t, double b, double c, double d) => EaseNone(t, b, c, d);
	}

	public static class Sine
	{
		public static double EaseIn(double t, double b, double c, double d) => -c * Cos(t / d * (PI / 2)) + c + b;
		public static double EaseOut(double t, double b, double c, double d) => c * Sin(t / d * (PI / 2)) + b;
		public static double EaseInOut(double t, double b, double c, double d) => -c / 2 * (Cos(PI * t / d) - 1) + b;
	}

	public static class Quadratic
	{
		public static double EaseIn(double t, double b, double c, double d) { t /= d; return c * t * t + b; }
		public static double EaseOut(double t, double b, double c, double d) { t /= d; return -c * t * (t - 2) + b; }
		public static double EaseInOut(double t, double b, double c, double d) { t /= d / 2; return t < 1 ? c / 2 * t * t + b : -c / 2 * ((t - 1) * (t - 3) - 1) + b; }
	}

	public static class Cubic
	{
		public static double EaseIn(double t, double b, double c, double d) { t /= d; return c * t * t * t + b; }
		public static double EaseOut(double t, double b, double c, double d) { t = t / d - 1; return c * (t * t * t + 1) + b; }
		public static double EaseInOut(double t, double b, double c, double d) { t /= d / 2; if (t < 1) return c / 2 * t * t * t + b; t -= 2; return c / 2 * (t * t * t + 2) + b; }
	}

	public static class Quartic
	{
		public static double EaseIn(double t, double b, double c, double d) { t /= d; return c * t * t * t * t + b; }
		public static double EaseOut(double t, double b, double c, double d) { t = t / d - 1; return -c * (t * t * t * t - 1) + b; }
		public static double EaseInOut(double t, double b, double c, double d) { t /= d / 2; if (t < 1) return c / 2 * t * t * t * t + b; t -= 2; return -c / 2 * (t * t * t * t - 2) + b; }
	}

	public static class Quintic
	{
		public static double EaseIn(double t, double b, double c, double d) { t /= d; return c * t * t * t * t * t + b; }
		public static double EaseOut(double t, double b, double c, double d) { t = t / d - 1; return c * (t * t * t * t * t + 1) + b; }
		public static double EaseInOut(double t, double b, double c, double d) { t /= d / 2; if (t < 1) return c / 2 * t * t * t * t * t + b; t -= 2; return c / 2 * (t * t * t * t * t + 2) + b; }
	}

	public static class Exponential
	{
		public static double EaseIn(double t, double b, double c, double d) => t == 0 ? b : c * Pow(2, 10 * (t / d - 1)) + b;
		public static double EaseOut(double t, double b, double c, double d) => t == d ? b + c : c * (-Pow(2, -10 * t / d) + 1) + b;
		public static double EaseInOut(double t, double b, double c, double d)
		{
			if (t == 0) return b;
			if (t == d) return b + c;
			t /= d / 2;
			return t < 1 ? c / 2 * Pow(2, 10 * (t - 1)) + b : c / 2 * (-Pow(2, -10 * (t - 1)) + 2) + b;
		}
	}

	public static class Circular
	{
		public static double EaseIn(double t, double b, double c, double d) { t /= d; return -c * (Sqrt(1 - t * t) - 1) + b; }
		public static double EaseOut(double t, double b, double c, double d) { t = t / d - 1; return c * Sqrt(1 - t * t) + b; }
		public static double EaseInOut(double t, double b, double c, double d) { t /= d / 2; if (t < 1) return -c / 2 * (Sqrt(1 - t * t) - 1) + b; t -= 2; return c / 2 * (Sqrt(1 - t * t) + 1) + b; }
	}

	public static class Elastic
	{
		public static double EaseIn(double t, double b, double c, double d)
		{
			if (t == 0) return b;
			if ((t /= d) == 1) return b + c;
			double p = d * 0.3, s = p / 4;
			t -= 1;
			return -(c * Pow(2, 10 * t) * Sin((t * d - s) * (2 * PI) / p)) + b;
		}

		public static double EaseOut(double t, double b, double c, double d)
		{
			if (t == 0) return b;
			if ((t /= d) == 1) return b + c;
			double p = d * 0.3, s = p / 4;
			return c * Pow(2, -10 * t) * Sin((t * d - s) * (2 * PI) / p) + c + b;
		}

		public static double EaseInOut(double t, double b, double c, double d)
		{
			if (t == 0) return b;
			if ((t /= d / 2) == 2) return b + c;
			double p = d * (0.3 * 1.5), s = p / 4;
			t -= 1;
			if (t < 0) return -0.5 * (c * Pow(2, 10 * t) * Sin((t * d - s) * (2 * PI) / p)) + b;
			return c * Pow(2, -10 * t) * Sin((t * d - s) * (2 * PI) / p) * 0.5 + c + b;
		}
	}

	public static class Back
	{
		const double S = 1.70158;
		public static double EaseIn(double t, double b, double c, double d) { t /= d; return c * t * t * ((S + 1) * t - S) + b; }
		public static double EaseOut(double t, double b, double c, double d) { t = t / d - 1; return c * (t * t * ((S + 1) * t + S) + 1) + b; }
		public static double EaseInOut(double t, double b, double c, double d)
		{
			double s = S * 1.525;
			t /= d / 2;
			if (t < 1) return c / 2 * (t * t * ((s + 1) * t - s)) + b;
			t -= 2;
			return c / 2 * (t * t * ((s + 1) * t + s) + 2) + b;
		}
	}

	public static class Bounce
	{
		public static double EaseOut(double t, double b, double c, double d)
		{
			if ((t /= d) < 1 / 2.75) return c * (7.5625 * t * t) + b;
			if (t < 2 / 2.75) { t -= 1.5 / 2.75; return c * (7.5625 * t * t + .75) + b; }
			if (t < 2.5 / 2.75) { t -= 2.25 / 2.75; return c * (7.5625 * t * t + .9375) + b; }
			t -= 2.625 / 2.75;
			return c * (7.5625 * t * t + .984375) + b;
		}

		public static double EaseIn(double t, double b, double c, double d) => c - EaseOut(d - t, 0, c, d) + b;

		public static double EaseInOut(double t, double b, double c, double d)
			=> t < d / 2 ? EaseIn(t * 2, 0, c, d) * .5 + b : EaseOut(t * 2 - d, 0, c, d) * .5 + c * .5 + b;
	}
}
