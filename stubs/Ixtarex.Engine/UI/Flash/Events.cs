// Stand-in of the engine's Flash events (Ixtarex.Engine.UI.Flash.Events): event arguments, phases and the dispatcher base.
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Flash.Events
{
	public enum EventPhase
	{
		None,
		Capturing,
		Target,
		Bubbling,
	}

	public class Event : EventArgs
	{
		public Event() : this(true, true) { }

		public Event(bool bubbles, bool cancelable)
		{
			Bubbles = bubbles;
			Cancelable = cancelable;
		}

		public bool Bubbles { get; set; }
		public bool Cancelable { get; set; }
		public bool Consumed { get; set; }
		public EventPhase Phase { get; set; }
		public object Target { get; set; }
		public object CurrentTarget { get; set; }

		/// <summary>Stops the capture and bubble walk after the current listener.</summary>
		public void StopPropagation()
		{
			Consumed = true;
			Phase = EventPhase.None;
		}
	}

	/// <summary>
	/// Names one event of a dispatcher: given the dispatcher, gives the delegate of its listeners
	/// (null when none), which DispatchEvent invokes with (sender, event).
	/// </summary>
	public delegate Delegate FunctionDelegate(EventDispatcher dispatcher);

	public delegate void EventDelegate(object sender, Event e);

	public class HyperlinkEventArgs : Event
	{
		public HyperlinkEventArgs(string url) : base(false, false) { Url = url; }
		public string Url { get; }
	}

	/// <summary>
	/// Base of everything that raises Flash events; also the root of the woven fast-access chain of the
	/// engine's UI classes, which declare no fast-access members of their own.
	/// </summary>
	public class EventDispatcher : IFastAccess
	{
		public bool HasListener(FunctionDelegate func)
		{
			return func(this) != null;
		}

		internal virtual void DispatchEvent(FunctionDelegate func, object sender, Event e)
		{
			Invoke(func, sender, e);
		}

		/// <summary>Calls this dispatcher's listeners of the event (no walk to other objects).</summary>
		internal void Invoke(FunctionDelegate func, object sender, Event e)
		{
			var handler = func(this);
			if (handler == null)
			{
				return;
			}
			e.CurrentTarget = this;
			switch (handler)
			{
				case TouchEventHandler touch:
					touch(sender, (TouchEventArgs)e);
					break;
				case FocusEventHandler focus:
					focus(sender, (FocusEventArgs)e);
					break;
				default:
					try
					{
						handler.DynamicInvoke(sender, e);
					}
					catch (System.Reflection.TargetInvocationException ex) when (ex.InnerException != null)
					{
						System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
					}
					break;
			}
		}

		public virtual void SetFastValue(int token, int level, object value)
		{
			__n93c51a8a61f0a7dde6eca4fe(token, level, value);
		}

		public virtual object GetFastValue(int token, int level)
		{
			return __n7e112281d370f3d69a0cd4d1(token, level);
		}

		protected void __n93c51a8a61f0a7dde6eca4fe(int token, int level, object value)
		{
			throw new FastAccessException(token);
		}

		protected object __n7e112281d370f3d69a0cd4d1(int token, int level)
		{
			throw new FastAccessException(token);
		}

		/// <summary>The key of a member of the calling class, as the woven maps write it.</summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected static FastTokenKey GetFastTokenKey(string member)
		{
			var type = new System.Diagnostics.StackFrame(1).GetMethod()?.DeclaringType;
			return new FastTokenKey("[" + type?.Assembly.GetName().Name + ".dll]" + type?.FullName, member);
		}

		protected void BaseSetFastValue(int token, int level, object value) => __n93c51a8a61f0a7dde6eca4fe(token, level, value);
		protected object BaseGetFastValue(int token, int level) => __n7e112281d370f3d69a0cd4d1(token, level);
		protected static int axh(FastTokenKey fastTokenKey, int level) => __ne3d4c169e652bd281002979e(fastTokenKey, level);
		protected void ___SetFastValue(int token, int level, object value) => __n93c51a8a61f0a7dde6eca4fe(token, level, value);
		protected object ___GetFastValue(int token, int level) => __n7e112281d370f3d69a0cd4d1(token, level);
		protected static int ___GetToken(FastTokenKey fastTokenKey, int level) => __ne3d4c169e652bd281002979e(fastTokenKey, level);
		protected static int GetFastToken(FastTokenKey fastTokenKey, int level) => __ne3d4c169e652bd281002979e(fastTokenKey, level);
		protected static int FastAccessToken(FastTokenKey fastTokenKey, int level) => __ne3d4c169e652bd281002979e(fastTokenKey, level);
		protected static int __bdx(FastTokenKey fastTokenKey, int level) => __ne3d4c169e652bd281002979e(fastTokenKey, level);
		protected static int qj(FastTokenKey fastTokenKey, int level) => __ne3d4c169e652bd281002979e(fastTokenKey, level);

		/// <summary>Lookup of the engine level of the chain: it declares no member, so every key is unknown (-1).</summary>
		protected static int __ne3d4c169e652bd281002979e(FastTokenKey fastTokenKey, int level)
		{
			return -1;
		}
	}
}
