// Stand-in of the engine's touch manager: turns the console screen's taps and holds into touch and focus events on the active stage.
using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine
{
	public class TouchManager
	{
		/// <summary>Milliseconds a touch must last to be a hold.</summary>
		public static int HOLD_DELAY = 500;

		/// <summary>Milliseconds within which a touch end is also a tap.</summary>
		public static int TAP_DELAY = 300;

		/// <summary>Pixels a touch may move and still be a tap.</summary>
		public static int TAP_MAX_DISTANCE = 20;

		public Stage ActiveStage { get; set; }

		/// <summary>The object that last took focus by a touch (input text fields use it).</summary>
		public InteractiveObject FocusedObject { get; private set; }

		int nextTouchId;

		/// <summary>Forgets the touches in progress and the focus (no event is sent).</summary>
		public void Reset()
		{
			FocusedObject = null;
		}

		/// <summary>Takes the focus away from the focused object, which gets FocusOut.</summary>
		public void ResetFocus()
		{
			var focused = FocusedObject;
			FocusedObject = null;
			focused?.DispatchFocusOut(new FocusEventArgs());
		}

		/// <summary>
		/// The object a touch on this display object reaches: an ancestor that keeps its children
		/// from touches takes it; otherwise the nearest object that takes touches. Null when none.
		/// </summary>
		public static InteractiveObject ResolveTarget(DisplayObject obj)
		{
			InteractiveObject target = null;
			for (DisplayObject o = obj; o != null; o = o.Parent)
			{
				if (o is DisplayObjectContainer c && !c.MouseChildren && o != obj)
				{
					target = c.MouseEnabled ? c : null;
				}
			}
			if (target != null)
			{
				return target;
			}
			for (DisplayObject o = obj; o != null; o = o.Parent)
			{
				if (o is InteractiveObject io && io.MouseEnabled)
				{
					return io;
				}
			}
			return null;
		}

		/// <summary>The stage point a touch on the object is at: the middle of its bounds.</summary>
		public static Vector2 TouchPoint(InteractiveObject target) => target.LocalToGlobal(target.LocalBounds.IsValid ? target.LocalBounds.Center : Vector2.Zero);

		TouchEventArgs Args(TouchEventArgs.TouchType type, InteractiveObject target, int id)
		{
			var local = target.LocalBounds.IsValid ? target.LocalBounds.Center : Vector2.Zero;
			return new TouchEventArgs(type, true, true, id, true, TouchPoint(target), local);
		}

		/// <summary>A finger down and up on the object: touch begin, touch end (focus moves), tap.</summary>
		public void Tap(InteractiveObject target)
		{
			int id = nextTouchId++;
			target.DispatchBeginTouch(Args(TouchEventArgs.TouchType.BEGIN, target, id));
			EndTouch(target, id);
			target.DispatchTouchTap(Args(TouchEventArgs.TouchType.TAP, target, id));
		}

		/// <summary>
		/// A finger held on the object, then lifted: touch begin, <paramref name="wait"/> (the caller runs
		/// HOLD_DELAY milliseconds of frames), hold, end (no tap).
		/// </summary>
		public void Hold(InteractiveObject target, Action<int> wait)
		{
			int id = nextTouchId++;
			target.DispatchBeginTouch(Args(TouchEventArgs.TouchType.BEGIN, target, id));
			wait(HOLD_DELAY);
			target.DispatchTouchHold(Args(TouchEventArgs.TouchType.HOLD, target, id));
			EndTouch(target, id);
		}

		/// <summary>A finger put on the object, moved by <paramref name="delta"/> stage pixels and lifted: touch begin, move, end (no tap).</summary>
		public void Drag(InteractiveObject target, Vector2 delta)
		{
			int id = nextTouchId++;
			target.DispatchBeginTouch(Args(TouchEventArgs.TouchType.BEGIN, target, id));
			var move = Args(TouchEventArgs.TouchType.MOVE, target, id);
			target.DispatchTouchMove(new TouchEventArgs(TouchEventArgs.TouchType.MOVE, true, true, id, true, move.StagePos + delta, move.LocalPos + delta));
			EndTouch(target, id);
		}

		void EndTouch(InteractiveObject target, int id)
		{
			target.DispatchTouchEnd(Args(TouchEventArgs.TouchType.END, target, id));
			if (FocusedObject != target)
			{
				ResetFocus();
				FocusedObject = target;
				target.DispatchFocusIn(new FocusEventArgs());
			}
		}
	}
}
