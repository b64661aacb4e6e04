// Stand-in of the engine's Flash display list (Ixtarex.Engine.UI.Flash.Display): interactive objects, containers, sprites, movie clips, the stage, touch events.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Flash.Display
{
	public enum BlendMode
	{
		Normal,
		Layer,
		Multiply,
		Screen,
		Lighten,
		Darken,
		Difference,
		ADD,
		Subtract,
		Invert,
		Alpha,
		Erase,
		Overlay,
		Hardlight,
	}

	/// <summary>The class of a display object instance.</summary>
	public struct ClassType
	{
		public ClassType(Type type) { Type = type; }
		public Type Type { get; }
		public string Name => Type?.Name;
		public override string ToString() => Type?.FullName;
	}

	public class TouchEventArgs : Event
	{
		public enum TouchType
		{
			BEGIN,
			END,
			MOVE,
			HOLD,
			OUT,
			OVER,
			TAP,
			CLICK,
			SINGLE_PRESS,
			e_TouchCancel,
		}

		public TouchEventArgs(TouchType type) : this(type, true, true, 0, false, Vector2.Zero, Vector2.Zero) { }

		public TouchEventArgs(TouchType type, bool bubbles, bool cancelable, int touchID, bool isPrimary, Vector2 stagePos, Vector2 localPos)
			: base(bubbles, cancelable)
		{
			Type = type;
			TouchID = touchID;
			IsPrimary = isPrimary;
			StagePos = stagePos;
			LocalPos = localPos;
		}

		public TouchType Type { get; set; }
		public int TouchID { get; set; }
		public bool IsPrimary { get; set; }
		public Vector2 StagePos { get; set; }
		public Vector2 LocalPos { get; set; }
		public Vector2 DeltaPos { get; set; }

		/// <summary>Stops the event here: no further capture, target or bubble listener gets it.</summary>
		public void StopImmediatePropaggation()
		{
			Consumed = true;
			Bubbles = false;
			Phase = EventPhase.None;
		}
	}

	public class FocusEventArgs : Event
	{
		public FocusEventArgs() : base(false, false) { }
		public FocusEventArgs(bool bubbles, bool cancelable) : base(bubbles, cancelable) { }
	}

	public delegate void TouchEventHandler(object sender, TouchEventArgs e);
	public delegate void FocusEventHandler(object sender, FocusEventArgs e);

	/// <summary>A display object that takes touches: touch and focus events, dispatched with capture and bubble.</summary>
	public abstract class InteractiveObject : DisplayObject
	{
		public enum MultitouchMode
		{
			Disable,
			Activated,
			General,
			PointOnly,
			Points,
			Zone,
			EVERYWHERE,
			MULTITOUCH_MODE_CAPTURE,
			MultitouchInside,
			NONE,
			Private,
			Simple,
		}

		public InteractiveObject()
		{
			AddedToStage += (s, e) => UpdateNeedsAdvance();
		}

		/// <summary>Sets NeedsAdvance for objects that change with time (called when added to a stage and when text is laid out).</summary>
		protected virtual void UpdateNeedsAdvance()
		{
		}

		public bool MouseEnabled { get; set; } = true;
		public MultitouchMode Multitouch { get; set; } = MultitouchMode.Disable;

		/// <summary>When set (valid), touches inside this local rectangle hit the object.</summary>
		public Rectangle HitRect { get; set; } = Rectangle.Invalid;

		TouchEventHandler touchBegin, touchEnd, touchMove, touchTap, touchOut, touchOver, touchHold;
		TouchEventHandler captureTouchBegin, captureTouchEnd, captureTouchMove, captureTouchTap, captureTouchOut, captureTouchOver, captureTouchHold;
		FocusEventHandler focusIn, focusOut;

		public event TouchEventHandler TouchBegin { add => touchBegin += value; remove => touchBegin -= value; }
		public event TouchEventHandler TouchEnd { add => touchEnd += value; remove => touchEnd -= value; }
		public event TouchEventHandler TouchMove { add => touchMove += value; remove => touchMove -= value; }
		public event TouchEventHandler TouchTap { add => touchTap += value; remove => touchTap -= value; }
		public event TouchEventHandler TouchOut { add => touchOut += value; remove => touchOut -= value; }
		public event TouchEventHandler TouchOver { add => touchOver += value; remove => touchOver -= value; }
		public event TouchEventHandler TouchHold { add => touchHold += value; remove => touchHold -= value; }
		public event TouchEventHandler CaptureTouchBegin { add => captureTouchBegin += value; remove => captureTouchBegin -= value; }
		public event TouchEventHandler CaptureTouchEnd { add => captureTouchEnd += value; remove => captureTouchEnd -= value; }
		public event TouchEventHandler CaptureTouchMove { add => captureTouchMove += value; remove => captureTouchMove -= value; }
		public event TouchEventHandler CaptureTouchTap { add => captureTouchTap += value; remove => captureTouchTap -= value; }
		public event TouchEventHandler CaptureTouchOut { add => captureTouchOut += value; remove => captureTouchOut -= value; }
		public event TouchEventHandler CaptureTouchOver { add => captureTouchOver += value; remove => captureTouchOver -= value; }
		public event TouchEventHandler CaptureTouchHold { add => captureTouchHold += value; remove => captureTouchHold -= value; }
		public event FocusEventHandler FocusIn { add => focusIn += value; remove => focusIn -= value; }
		public event FocusEventHandler FocusOut { add => focusOut += value; remove => focusOut -= value; }

		static readonly FunctionDelegate TouchBeginFunc = d => (d as InteractiveObject)?.touchBegin;
		static readonly FunctionDelegate TouchEndFunc = d => (d as InteractiveObject)?.touchEnd;
		static readonly FunctionDelegate TouchMoveFunc = d => (d as InteractiveObject)?.touchMove;
		static readonly FunctionDelegate TouchTapFunc = d => (d as InteractiveObject)?.touchTap;
		static readonly FunctionDelegate TouchOutFunc = d => (d as InteractiveObject)?.touchOut;
		static readonly FunctionDelegate TouchOverFunc = d => (d as InteractiveObject)?.touchOver;
		static readonly FunctionDelegate TouchHoldFunc = d => (d as InteractiveObject)?.touchHold;
		static readonly FunctionDelegate CaptureTouchBeginFunc = d => (d as InteractiveObject)?.captureTouchBegin;
		static readonly FunctionDelegate CaptureTouchEndFunc = d => (d as InteractiveObject)?.captureTouchEnd;
		static readonly FunctionDelegate CaptureTouchMoveFunc = d => (d as InteractiveObject)?.captureTouchMove;
		static readonly FunctionDelegate CaptureTouchTapFunc = d => (d as InteractiveObject)?.captureTouchTap;
		static readonly FunctionDelegate CaptureTouchOutFunc = d => (d as InteractiveObject)?.captureTouchOut;
		static readonly FunctionDelegate CaptureTouchOverFunc = d => (d as InteractiveObject)?.captureTouchOver;
		static readonly FunctionDelegate CaptureTouchHoldFunc = d => (d as InteractiveObject)?.captureTouchHold;
		static readonly FunctionDelegate FocusInFunc = d => (d as InteractiveObject)?.focusIn;
		static readonly FunctionDelegate FocusOutFunc = d => (d as InteractiveObject)?.focusOut;

		/// <summary>
		/// In the capture phase each object on the path gets the event once, from the root down
		/// (DisplayObject.DispatchCaptureEvent walks the path); the other phases bubble up.
		/// </summary>
		internal override void DispatchEvent(FunctionDelegate func, object sender, Event e)
		{
			if (e.Phase == EventPhase.Capturing)
			{
				Invoke(func, sender, e);
				return;
			}
			base.DispatchEvent(func, sender, e);
		}

		public virtual void DispatchBeginTouch(TouchEventArgs e) => DispatchCaptureEvent(CaptureTouchBeginFunc, TouchBeginFunc, this, e);
		public virtual void DispatchTouchEnd(TouchEventArgs e) => DispatchCaptureEvent(CaptureTouchEndFunc, TouchEndFunc, this, e);
		public virtual void DispatchTouchMove(TouchEventArgs e) => DispatchCaptureEvent(CaptureTouchMoveFunc, TouchMoveFunc, this, e);
		public virtual void DispatchTouchTap(TouchEventArgs e) => DispatchCaptureEvent(CaptureTouchTapFunc, TouchTapFunc, this, e);
		public virtual void DispatchTouchOut(TouchEventArgs e) => DispatchCaptureEvent(CaptureTouchOutFunc, TouchOutFunc, this, e);
		public virtual void DispatchTouchOver(TouchEventArgs e) => DispatchCaptureEvent(CaptureTouchOverFunc, TouchOverFunc, this, e);
		public virtual void DispatchTouchHold(TouchEventArgs e) => DispatchCaptureEvent(CaptureTouchHoldFunc, TouchHoldFunc, this, e);

		public virtual void DispatchFocusIn(FocusEventArgs e)
		{
			e.Target = this;
			e.Phase = EventPhase.Target;
			DispatchEvent(FocusInFunc, this, e);
		}

		public virtual void DispatchFocusOut(FocusEventArgs e)
		{
			e.Target = this;
			e.Phase = EventPhase.Target;
			DispatchEvent(FocusOutFunc, this, e);
		}

		internal override bool CanHandleTouchEvents() => MouseEnabled;

		public override DisplayObject GetTopMost(Vector2 localPos)
		{
			if (HitRect.IsValid && HitRect.ContainsPoint(localPos))
			{
				return this;
			}
			return null;
		}

		public bool Disposed { get; private set; }

		public virtual void Dispose()
		{
			Disposed = true;
		}

		protected static int hpq(FastTokenKey fastTokenKey, int level)
		{
			return __ne3d4c169e652bd281002979e(fastTokenKey, level);
		}
	}

	/// <summary>Holds children in draw order (index 0 is drawn first).</summary>
	public class DisplayObjectContainer : InteractiveObject
	{
		readonly List<DisplayObject> children = new List<DisplayObject>();

		public bool MouseChildren { get; set; } = true;

		public DisplayObject[] Children => children.ToArray();

		public int NumChildren => children.Count;

		public DisplayObject AddChild(DisplayObject child) => AddChildAt(child, children.Count);

		public DisplayObject AddChildAt(DisplayObject child, int index)
		{
			if (child == null)
			{
				throw new ArgumentNullException(nameof(child));
			}
			if (child.Parent == this)
			{
				SetChildIndex(child, index > children.IndexOf(child) ? index - 1 : index);
				return child;
			}
			child.Parent?.RemoveChild(child);
			index = System.Math.Clamp(index, 0, children.Count);
			children.Insert(index, child);
			child.Parent = this;
			ReindexChildren();
			InvalidateCache();
			if (Stage != null)
			{
				SetStageOfTree(child, Stage);
			}
			return child;
		}

		public DisplayObject RemoveChild(DisplayObject child)
		{
			if (child == null || !children.Contains(child))
			{
				return child;
			}
			if (child.Stage != null)
			{
				SetStageOfTree(child, null);
			}
			children.Remove(child);
			child.Parent = null;
			child.cachedIndex = -1;
			ReindexChildren();
			InvalidateCache();
			return child;
		}

		public DisplayObject RemoveChildAt(int index) => RemoveChild(children[index]);

		public void RemoveAllChildren()
		{
			for (int i = children.Count - 1; i >= 0; --i)
			{
				RemoveChild(children[i]);
			}
		}

		public DisplayObject GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

		public int GetChildIndex(DisplayObject child) => children.IndexOf(child);

		public void SetChildIndex(DisplayObject child, int index)
		{
			if (children.Remove(child))
			{
				children.Insert(System.Math.Clamp(index, 0, children.Count), child);
				ReindexChildren();
				InvalidateCache();
			}
		}

		public bool Contains(DisplayObject child)
		{
			for (var o = child; o != null; o = o.Parent)
			{
				if (o == this) return true;
			}
			return false;
		}

		/// <summary>The first child with this name.</summary>
		public DisplayObject GetChildByName(string name)
		{
			foreach (var child in children)
			{
				if (child.Name == name)
				{
					return child;
				}
			}
			return null;
		}

		void ReindexChildren()
		{
			for (int i = 0; i < children.Count; ++i)
			{
				children[i].cachedIndex = i;
			}
		}

		/// <summary>Adding to or removing from a staged parent tells the object, then its subtree. Setting Stage itself
		/// tells the object only: SWFComponent clears its root's stage before disposing the stage, so that the tree is not told.</summary>
		internal static void SetStageOfTree(DisplayObject obj, Stage value)
		{
			obj.Stage = value;
			if (obj is DisplayObjectContainer container)
			{
				foreach (var child in container.children.ToArray())
				{
					SetStageOfTree(child, value);
				}
			}
		}

		public override Rectangle UpdateLocalBounds()
		{
			Rectangle bounds = Rectangle.Invalid;
			foreach (var child in children)
			{
				if (child.Visible && !child.IsMask)
				{
					var childBounds = child.WorldBounds;
					if (childBounds.IsValid && (childBounds.Width > 0 || childBounds.Height > 0))
					{
						bounds = Rectangle.Union(bounds, childBounds);
					}
				}
			}
			return bounds.IsValid ? bounds : new Rectangle();
		}

		/// <summary>The top-most child under the point (last drawn first); the container itself when its children are closed to touches.</summary>
		public override DisplayObject GetTopMost(Vector2 localPos)
		{
			for (int i = children.Count - 1; i >= 0; --i)
			{
				var child = children[i];
				if (!child.Visible || child.IsMask)
				{
					continue;
				}
				var childPos = child.Matrix.Inverse() * localPos;
				var hit = child.GetTopMost(childPos);
				if (hit != null)
				{
					if (!MouseChildren)
					{
						return this;
					}
					return hit;
				}
			}
			return base.GetTopMost(localPos);
		}

		internal override void DoDisplay(DisplayParams displayParams)
		{
			foreach (var child in children.ToArray())
			{
				if (child.Visible)
				{
					child.Display(displayParams);
				}
			}
		}

		internal override bool PreRender()
		{
			bool ready = true;
			foreach (var child in children.ToArray())
			{
				ready &= child.PreRender();
			}
			return ready;
		}

		public override void Dispose()
		{
			foreach (var child in children.ToArray())
			{
				(child as InteractiveObject)?.Dispose();
			}
			base.Dispose();
		}
	}

	public class Sprite : DisplayObjectContainer
	{
		public Sprite()
		{
			Graphics = new Graphics(this);
		}

		public Graphics Graphics { get; }

		public override Rectangle UpdateLocalBounds()
		{
			var childBounds = base.UpdateLocalBounds();
			if (!Graphics.Bounds.IsValid)
			{
				return childBounds;
			}
			if (NumChildren == 0 || (childBounds.Width == 0 && childBounds.Height == 0))
			{
				return Graphics.Bounds;
			}
			return Rectangle.Union(childBounds, Graphics.Bounds);
		}

		public override DisplayObject GetTopMost(Vector2 localPos)
		{
			var hit = base.GetTopMost(localPos);
			if (hit != null)
			{
				return hit;
			}
			if (Graphics.Bounds.IsValid && Graphics.Bounds.ContainsPoint(localPos))
			{
				return this;
			}
			return null;
		}
	}

	public class MovieClip : Sprite
	{
		public MovieClip() : this(null) { }

		/// <summary>The UI builds its clips by code: a definition gives no timeline content.</summary>
		public MovieClip(MovieClipDefinition definition)
		{
		}

		public bool IsPlaying { get; private set; }

		public void Play() { IsPlaying = true; }
		public void Stop() { IsPlaying = false; }
	}

	/// <summary>
	/// The root of the display list, hosted by a SWFComponent. It advances the objects that ask for it
	/// each frame and is the last stop of bubbling events.
	/// </summary>
	public class Stage : DisplayObjectContainer
	{
		public delegate void StageResizedDelegate(object sender, EventArgs e);

		readonly List<DisplayObject> advancing = new List<DisplayObject>();

		public Stage(SWFComponent component)
		{
			Component = component;
			Name = "stage";
			Stage = this;
		}

		public SWFComponent Component { get; }

		public World World => Component?.World;

		public int StageWidth { get; private set; }
		public int StageHeight { get; private set; }
		public Rectangle StageRect => new Rectangle(0, 0, StageWidth, StageHeight);
		public Vector2 StageSize => new Vector2(StageWidth, StageHeight);

		public event StageResizedDelegate StageResized;

		public void Resize(float width, float height)
		{
			if (width == StageWidth && height == StageHeight)
			{
				return;
			}
			StageWidth = (int)width;
			StageHeight = (int)height;
			InvalidateCache();
			StageResized?.Invoke(this, EventArgs.Empty);
		}

		public override float Width { get => StageWidth; set { } }
		public override float Height { get => StageHeight; set { } }

		/// <summary>Calls Advance on every object on this stage that asked for it.</summary>
		public void DoAdvance(ref TimeSpan dt)
		{
			DisplayObject[] list;
			lock (advancing)
			{
				list = advancing.ToArray();
			}
			foreach (var obj in list)
			{
				if (obj.Advancing)
				{
					obj.Advance(ref dt);
				}
			}
		}

		public bool DoPreRender() => PreRender();

		internal void OnHierarchyChanged(DisplayObject obj, bool added) { }

		internal void OnDisplayObjectAdvancingStatusChanged(DisplayObject obj, bool isAdvancing)
		{
			lock (advancing)
			{
				advancing.Remove(obj);
				if (isAdvancing)
				{
					advancing.Add(obj);
				}
			}
		}

		public override void Dispose()
		{
			foreach (var child in Children)
			{
				if (child.Stage != null)
				{
					SetStageOfTree(child, null);
				}
			}
			base.Dispose();
			RemoveAllChildren();
		}
	}

	/// <summary>Records what is drawn: the bounds of the shapes give the owner its size.</summary>
	public class Graphics
	{
		readonly DisplayObject owner;

		public Graphics(DisplayObject owner) { this.owner = owner; }

		/// <summary>The box around everything drawn since the last Clear (invalid when nothing is).</summary>
		public Rectangle Bounds { get; private set; } = Rectangle.Invalid;

		Vector2 pen;

		void Add(Rectangle r)
		{
			Bounds = Rectangle.Union(Bounds, r);
			owner?.InvalidateCache();
		}

		public void Clear()
		{
			Bounds = Rectangle.Invalid;
			owner?.InvalidateCache();
		}

		public bool EnableAntiAliasing { get; set; }

		/// <summary>
		/// BeginFill, BeginBitmapFill, EndFill and both LineStyle overloads have empty bodies in
		/// this stub, so no colour, bitmap, matrix or stroke is kept and nothing is painted. Only
		/// the shape calls below leave a trace, and only as bounds. A Flash-style Graphics instead
		/// applies the current fill and line style to the shapes drawn after it.
		/// </summary>
		public void BeginFill(uint color, float alpha = 1) { }
		public void BeginFill(Color32 color) { }
		public void BeginBitmapFill(BitmapData bitmap, Matrix matrix, bool repeat = false, bool smooth = false) { }
		public void BeginBitmapFill(BitmapData bitmap, Rectangle rect) { }
		public void EndFill() { }

		public void LineStyle(uint color, float thickness) { }
		public void LineStyle(Color32 color, float thickness) { }

		public void MoveTo(float x, float y) { pen = new Vector2(x, y); }

		public void LineTo(float x, float y)
		{
			var from = pen;
			pen = new Vector2(x, y);
			Add(new Rectangle(System.Math.Min(from.X, x), System.Math.Min(from.Y, y), System.Math.Abs(x - from.X), System.Math.Abs(y - from.Y)));
		}

		public void DrawRect(float x, float y, float width, float height) => Add(new Rectangle(x, y, width, height));
		public void DrawRect(Rectangle rect) => Add(rect);
		public void DrawRoundRect(float x, float y, float width, float height, float ellipseWidth, float ellipseHeight = float.NaN) => Add(new Rectangle(x, y, width, height));
		public void DrawCircle(float x, float y, float radius) => Add(new Rectangle(x - radius, y - radius, radius * 2, radius * 2));
		public void DrawEllipse(float x, float y, float width, float height) => Add(new Rectangle(x, y, width, height));
	}

	/// <summary>
	/// Pixel data. No image is decoded: a PNG file gives its size from its header, a missing file
	/// gives a blank 1x1 placeholder.
	/// </summary>
	public class BitmapData
	{
		public BitmapData(int width, int height, bool transparent)
		{
			Width = width;
			Height = height;
			Transparent = transparent;
		}

		public int Width { get; private set; }
		public int Height { get; private set; }
		public bool Transparent { get; }
		public string Path { get; private set; }
		public bool IsDisposed { get; private set; }

		public static BitmapData FromFile(string path)
		{
			int w = 1, h = 1;
			try
			{
				if (path != null && System.IO.File.Exists(path))
				{
					using var s = System.IO.File.OpenRead(path);
					var header = new byte[24];
					if (s.Read(header, 0, 24) == 24 && header[1] == 'P' && header[2] == 'N' && header[3] == 'G')
					{
						w = (header[16] << 24) | (header[17] << 16) | (header[18] << 8) | header[19];
						h = (header[20] << 24) | (header[21] << 16) | (header[22] << 8) | header[23];
					}
				}
			}
			catch (System.IO.IOException)
			{
			}
			return new BitmapData(w, h, true) { Path = path };
		}

		public static Task<BitmapData> FromFileAsync(string path) => Task.FromResult(FromFile(path));

		public void Clear() { FlashEngine.Instance.AddDirtyBitmapData(this); }
		/// <summary>
		/// In this stub Draw only registers the bitmap as dirty with FlashEngine.Instance: the
		/// source object, matrix and colour transform are ignored and no pixels change. A
		/// Flash-style BitmapData.Draw renders the source into the bitmap's pixels.
		/// </summary>
		public void Draw(DisplayObject source, Matrix matrix) { FlashEngine.Instance.AddDirtyBitmapData(this); }
		public void Draw(DisplayObject source, Matrix? matrix, ColorTransform? colorTransform) { FlashEngine.Instance.AddDirtyBitmapData(this); }
		public void RenderList() { }
		public void Display(DisplayParams displayParams) { }
		public void Dispose() { IsDisposed = true; }
	}

	public class Bitmap : DisplayObject
	{
		BitmapData bitmapData;

		public Bitmap() : this((BitmapData)null) { }

		public Bitmap(BitmapData bitmapData)
		{
			this.bitmapData = bitmapData;
		}

		public BitmapData BitmapData
		{
			get => bitmapData;
			set
			{
				bitmapData = value;
				InvalidateCache();
			}
		}

		public override Rectangle UpdateLocalBounds()
			=> bitmapData != null ? new Rectangle(0, 0, bitmapData.Width, bitmapData.Height) : new Rectangle();

		public override DisplayObject GetTopMost(Vector2 localPos) => null;
	}
}
