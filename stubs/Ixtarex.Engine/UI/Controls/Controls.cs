// Stand-in of the engine's UI controls (Ixtarex.Engine.UI.Controls): anchored controls, containers, buttons, menus and their stack, image loaders, panes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;

namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>A sprite that places itself against the stage by its anchors and paddings.</summary>
	public class Control : Sprite
	{
		public enum HAnchorType
		{
			None,
			Left,
			Center,
			Right,
		}

		public enum VAnchorType
		{
			None,
			Top,
			Middle,
			Bottom,
		}

		public HAnchorType HAnchor { get; set; }
		public VAnchorType VAnchor { get; set; }
		public float HPadding { get; set; }
		public float VPadding { get; set; }

		/// <summary>The area of this control used for anchoring (its local bounds when not set).</summary>
		public Rectangle AnchorBounds
		{
			get => anchorBounds ?? LocalBounds;
			set => anchorBounds = value;
		}

		Rectangle? anchorBounds;

		public Control()
		{
			AddedToStage += (s, e) => { OnAdded(); UpdateLayout(); };
			RemovedFromStage += (s, e) => OnRemoved();
		}

		public void Anchor(HAnchorType type, float padding)
		{
			HAnchor = type;
			HPadding = padding;
			if (Stage != null)
			{
				UpdateLayout();
			}
		}

		public void Anchor(VAnchorType type, float padding)
		{
			VAnchor = type;
			VPadding = padding;
			if (Stage != null)
			{
				UpdateLayout();
			}
		}

		protected virtual void OnAdded() { }
		protected virtual void OnRemoved() { }
		protected virtual void Init() { }

		/// <summary>Places the control against the stage rectangle (seen from its parent) by its anchors.</summary>
		public virtual void UpdateLayout()
		{
			if (Stage == null || Parent == null || (HAnchor == HAnchorType.None && VAnchor == VAnchorType.None))
			{
				return;
			}
			var stageRect = Parent.GlobalToLocal(Stage.StageRect);
			var bounds = AnchorBounds;
			float sx = ScaleX, sy = ScaleY;
			switch (HAnchor)
			{
				case HAnchorType.Left: X = stageRect.Left + HPadding - bounds.Left * sx; break;
				case HAnchorType.Center: X = stageRect.Left + (stageRect.Width - bounds.Width * sx) / 2 - bounds.Left * sx + HPadding; break;
				case HAnchorType.Right: X = stageRect.Right - HPadding - bounds.Right * sx; break;
			}
			switch (VAnchor)
			{
				case VAnchorType.Top: Y = stageRect.Top + VPadding - bounds.Top * sy; break;
				case VAnchorType.Middle: Y = stageRect.Top + (stageRect.Height - bounds.Height * sy) / 2 - bounds.Top * sy + VPadding; break;
				case VAnchorType.Bottom: Y = stageRect.Bottom - VPadding - bounds.Bottom * sy; break;
			}
		}

		public virtual void Show() { Visible = true; }
		public virtual void Hide() { Visible = false; }
	}

	/// <summary>A control shown on demand: it starts hidden, Show and Hide switch it.</summary>
	public class UIContainer : Control
	{
		public UIContainer()
		{
			Visible = false;
		}
	}

	/// <summary>A control with a label text field (tf).</summary>
	public class Button : Control
	{
		protected Textfield tf;
		protected string labelID;

		public Button()
		{
			tf = new Textfield();
			tf.Name = "tf";
			AddChild(tf);
		}

		public Textfield Textfield => tf;

		public virtual string LabelID
		{
			get => labelID;
			set
			{
				labelID = value;
				RefreshText();
			}
		}

		public string Label
		{
			get => tf?.Text;
			set
			{
				if (tf != null)
				{
					tf.Text = value ?? "";
				}
			}
		}

		/// <summary>Shows the label id when no text was given.</summary>
		public virtual void RefreshText()
		{
			if (tf != null && string.IsNullOrEmpty(tf.Text) && labelID != null)
			{
				tf.Text = labelID;
			}
		}
	}

	public class MenuEventArgs : EventArgs
	{
		public MenuEventArgs() { }
		public MenuEventArgs(object param) { Param = param; }
		public MenuEventArgs(int id, object param) { Id = id; Param = param; }
		public int Id { get; set; }
		public object Param { get; set; }
	}

	public delegate void MenuEventHandler(object sender, MenuEventArgs e);

	/// <summary>A screen of the menu stack: told when it is pushed, gains or loses focus, and is popped.</summary>
	public class Menu : Control
	{
		public MenuStack MenuStack { get; set; }

		/// <summary>When set, the menus below stay visible while this one is on top (pop-ups).</summary>
		public bool IsKeepingBelowVisible { get; set; }

		public event MenuEventHandler Push;
		public new event EventHandler FocusIn;
		public new event EventHandler FocusOut;
		public event EventHandler Pop;

		internal void RaisePush(object param) => Push?.Invoke(this, new MenuEventArgs(param));
		internal void RaiseFocusIn() => FocusIn?.Invoke(this, EventArgs.Empty);
		internal void RaiseFocusOut() => FocusOut?.Invoke(this, EventArgs.Empty);
		internal void RaisePop() => Pop?.Invoke(this, EventArgs.Empty);
	}

	/// <summary>
	/// The stack of open menus. Each menu type is registered with the layer (sprite) it is shown on;
	/// Push creates the menu there, Pop removes it. The top menu has the focus; menus below it are
	/// hidden unless the menu above keeps them visible.
	/// </summary>
	public class MenuStack
	{
		public const int INVALID_INDEX = -1;

		readonly Dictionary<Type, Sprite> layers = new Dictionary<Type, Sprite>();
		readonly List<Menu> stack = new List<Menu>();

		public Menu Top => stack.Count > 0 ? stack[stack.Count - 1] : null;

		readonly List<(Type, object)> pending = new List<(Type, object)>();
		bool pushing;

		/// <summary>While a push or pop runs: the other menu of the move (for the pushed or popped menu, the one it covers
		/// or uncovers; for that one, the pushed or popped menu).</summary>
		public Menu TargetMenu { get; private set; }

		public void RegisterMenuType(Type type, Sprite layer)
		{
			layers[type] = layer;
		}

		public Menu Push(Type type, object p = null)
		{
			if (type == null || !layers.TryGetValue(type, out var layer))
			{
				throw new InvalidOperationException("Menu type not registered: " + type);
			}
			if (pushing)
			{
				// A push asked while another push runs (from the new menu's Push) waits until that menu has had focus.
				pending.Add((type, p));
				return null;
			}
			var menu = (Menu)Activator.CreateInstance(type);
			if (string.IsNullOrEmpty(menu.Name))
			{
				menu.Name = type.Name;
			}
			menu.MenuStack = this;
			var previous = Top;
			pushing = true;
			try
			{
				stack.Add(menu);
				layer.AddChild(menu);
				TargetMenu = previous;
				menu.RaisePush(p);
				TargetMenu = menu;
				previous?.RaiseFocusOut();
				UpdateVisibility();
				pushing = false;
				TargetMenu = previous;
				menu.RaiseFocusIn();
			}
			finally
			{
				pushing = false;
				TargetMenu = null;
			}
			while (pending.Count > 0)
			{
				var next = pending[0];
				pending.RemoveAt(0);
				Push(next.Item1, next.Item2);
			}
			return menu;
		}

		public void Pop()
		{
			var menu = Top;
			// The bottom menu of the stack (the root's own) is never popped.
			if (stack.Count < 2)
			{
				return;
			}
			stack.RemoveAt(stack.Count - 1);
			var uncovered = Top;
			try
			{
				TargetMenu = uncovered;
				menu.RaiseFocusOut();
				menu.RaisePop();
				menu.Parent?.RemoveChild(menu);
				menu.Dispose();
				UpdateVisibility();
				TargetMenu = menu;
				uncovered?.RaiseFocusIn();
			}
			finally
			{
				TargetMenu = null;
			}
		}

		/// <summary>Pops the menus above the top-most menu of this type (none when it is not in the stack).</summary>
		public void PopAllAbove(Type type)
		{
			int index = GetMenuIndexInStack(type);
			if (index == INVALID_INDEX)
			{
				return;
			}
			while (stack.Count - 1 > index)
			{
				Pop();
			}
		}

		public T GetMenuByType<T>() where T : Menu => (T)GetMenuByType(typeof(T));

		public Menu GetMenuByType(Type type)
		{
			for (int i = stack.Count - 1; i >= 0; --i)
			{
				if (type.IsInstanceOfType(stack[i]))
				{
					return stack[i];
				}
			}
			return null;
		}

		public int GetMenuIndexInStack(Type type)
		{
			for (int i = stack.Count - 1; i >= 0; --i)
			{
				if (type.IsInstanceOfType(stack[i]))
				{
					return i;
				}
			}
			return INVALID_INDEX;
		}

		/// <summary>Removes every menu, top first, without focus changes.</summary>
		public void Destroy()
		{
			for (int i = stack.Count - 1; i >= 0; --i)
			{
				var menu = stack[i];
				menu.Parent?.RemoveChild(menu);
				menu.Dispose();
			}
			stack.Clear();
			pending.Clear();
			layers.Clear();
		}

		void UpdateVisibility()
		{
			bool visible = true;
			for (int i = stack.Count - 1; i >= 0; --i)
			{
				stack[i].Visible = visible;
				visible = visible && stack[i].IsKeepingBelowVisible;
			}
		}
	}

	public class ImageLoadingResult
	{
		public ImageLoadingResult(bool success) { Success = success; }
		public bool Success { get; }
	}

	/// <summary>Loads an image file into a bitmap that fills its bounds by the scale mode.</summary>
	public class ImageLoader : Control
	{
		public enum ScaleModes
		{
			Stretch,
			ExactFit,
			Centered,
			SizeFit,
			CENTER_INSIDE,
			NO_SCALE,
		}

		public ImageLoader() : this(new Rectangle()) { }

		protected Bitmap bitmap;

		public ImageLoader(Rectangle bounds)
		{
			Bounds = bounds;
			bitmap = new Bitmap();
			bitmap.Name = "bitmap";
			AddChild(bitmap);
		}

		public Bitmap Bitmap => bitmap;
		public BitmapData BitmapData => Bitmap.BitmapData;
		public Rectangle Bounds { get; set; }
		public ScaleModes ScaleMode { get; set; }
		public string BasePath { get; set; } = "";
		public string PrefixPath { get; set; } = "";

		protected string _imagePath;

		public virtual string ImagePath
		{
			get => _imagePath;
			set
			{
				_imagePath = value;
				Load(value);
			}
		}

		/// <summary>Loads the image (BasePath + PrefixPath + path); the result tells whether the file was there.</summary>
		public virtual async Task<ImageLoadingResult> Load(string path = "")
		{
			string full = BasePath + PrefixPath + path;
			var data = path == null ? null : await BitmapData.FromFileAsync(full);
			Bitmap.BitmapData = data;
			Resize();
			return new ImageLoadingResult(data != null && System.IO.File.Exists(full));
		}

		/// <summary>Fits the bitmap into Bounds by the scale mode.</summary>
		public virtual void Resize()
		{
			var data = Bitmap.BitmapData;
			if (data == null || data.Width == 0 || data.Height == 0 || Bounds.Width <= 0 || Bounds.Height <= 0)
			{
				return;
			}
			float sx = Bounds.Width / data.Width, sy = Bounds.Height / data.Height;
			switch (ScaleMode)
			{
				case ScaleModes.Stretch:
				case ScaleModes.ExactFit:
					Bitmap.ScaleX = sx; Bitmap.ScaleY = sy;
					break;
				case ScaleModes.SizeFit:
					Bitmap.ScaleX = Bitmap.ScaleY = System.Math.Min(sx, sy);
					break;
				case ScaleModes.Centered:
				case ScaleModes.CENTER_INSIDE:
				case ScaleModes.NO_SCALE:
					Bitmap.ScaleX = Bitmap.ScaleY = 1;
					break;
			}
			Bitmap.X = Bounds.X + (Bounds.Width - data.Width * Bitmap.ScaleX) / 2;
			Bitmap.Y = Bounds.Y + (Bounds.Height - data.Height * Bitmap.ScaleY) / 2;
		}
	}

	/// <summary>
	/// A pane whose content is dragged to scroll inside the view. The view is the child "mc_bounds"
	/// (Bounds) and the content is clipped by the child "mc_mask"; the UI sizes both (they start 1x1).
	/// </summary>
	public class ScrollPane : Control
	{
		public ScrollPane()
		{
			Bounds = UnitSprite("mc_bounds");
			AddChild(Bounds);
			Content = new Sprite { Name = "mc_content" };
			AddChild(Content);
			var mask = UnitSprite("mc_mask");
			AddChild(mask);
			Content.Mask = mask;
			TouchBegin += TouchBeginHandler;
			TouchMove += TouchMoveHandler;
			TouchEnd += TouchEndHandler;
		}

		static Sprite UnitSprite(string name)
		{
			var sprite = new Sprite { Name = name };
			sprite.Graphics.BeginFill(0xFF000000);
			sprite.Graphics.DrawRect(0, 0, 1, 1);
			sprite.Graphics.EndFill();
			return sprite;
		}

		public Sprite Content { get; }

		/// <summary>The view the content scrolls in.</summary>
		public Sprite Bounds { get; }

		public bool ScrollHorizontally { get; set; }
		public bool ScrollVertically { get; set; } = true;
		public float ThrowMultiplier { get; set; } = 0.75f;

		public delegate void ChangeDelegate(object sender);

		/// <summary>Called when the content moved.</summary>
		public ChangeDelegate Change;

		Vector2 lastPos;

		public float PositionRatioX
		{
			get { float range = Content.Width - Bounds.Width; return range > 0 ? -Content.X / range : 0; }
			set { float range = Content.Width - Bounds.Width; Content.X = range > 0 ? -value * range : 0; Change?.Invoke(this); }
		}

		public float PositionRatioY
		{
			get { float range = Content.Height - Bounds.Height; return range > 0 ? -Content.Y / range : 0; }
			set { float range = Content.Height - Bounds.Height; Content.Y = range > 0 ? -value * range : 0; Change?.Invoke(this); }
		}

		protected virtual void TouchBeginHandler(object sender, TouchEventArgs touchEvent)
		{
			lastPos = touchEvent.StagePos;
		}

		protected virtual void TouchMoveHandler(object sender, TouchEventArgs touchEvent)
		{
			var delta = touchEvent.StagePos - lastPos;
			lastPos = touchEvent.StagePos;
			ScrollBy(delta);
		}

		protected virtual void TouchEndHandler(object sender, TouchEventArgs touchEvent) { }

		/// <summary>Moves the content, kept inside the view.</summary>
		void ScrollBy(Vector2 delta)
		{
			if (ScrollHorizontally)
			{
				Content.X = System.Math.Clamp(Content.X + delta.X, System.Math.Min(0, Bounds.Width - Content.Width), 0);
			}
			if (ScrollVertically)
			{
				Content.Y = System.Math.Clamp(Content.Y + delta.Y, System.Math.Min(0, Bounds.Height - Content.Height), 0);
			}
			Change?.Invoke(this);
		}
	}

	/// <summary>A handle dragged along a slot; Value goes from 0 to 1.</summary>
	public class ScrollBar : Control
	{
		protected Sprite handle;
		protected Sprite slot;
		protected float minPos;
		protected float maxPos;

		float value;
		Vector2 lastPos;
		bool dragging;

		public ScrollBar()
		{
			AddedToStage += (s, e) =>
			{
				GetBoundsAndMoveItAllAround();
				TouchBegin += HandleTouchBegin;
				Stage.TouchMove += StageTouchMove;
				Stage.TouchEnd += StageTouchEnd;
			};
			RemovedFromStage += (s, e) =>
			{
				TouchBegin -= HandleTouchBegin;
				Stage.TouchMove -= StageTouchMove;
				Stage.TouchEnd -= StageTouchEnd;
			};
		}

		public bool YScroll { get; set; } = true;

		public delegate void ChangeDelegate(object sender, float newValue, float prevValue);

		/// <summary>Called when Value changed.</summary>
		public ChangeDelegate Change;

		public float Value
		{
			get => value;
			set
			{
				float previous = this.value;
				this.value = System.Math.Clamp(value, 0, 1);
				PlaceHandle();
				Change?.Invoke(this, this.value, previous);
			}
		}

		/// <summary>Measures the slot the handle runs along (minPos..maxPos in this control's space).</summary>
		protected virtual void GetBoundsAndMoveItAllAround()
		{
			if (handle == null || slot == null)
			{
				return;
			}
			var s = slot.GetBounds(this);
			minPos = YScroll ? s.Top : s.Left;
			maxPos = System.Math.Max(minPos, YScroll ? s.Bottom - handle.Height : s.Right - handle.Width);
			PlaceHandle();
		}

		void PlaceHandle()
		{
			if (handle == null)
			{
				return;
			}
			float pos = minPos + (maxPos - minPos) * value;
			if (YScroll) handle.Y = pos; else handle.X = pos;
		}

		void HandleTouchBegin(object sender, TouchEventArgs e)
		{
			dragging = true;
			lastPos = e.StagePos;
		}

		void StageTouchMove(object sender, TouchEventArgs e)
		{
			if (dragging)
			{
				var delta = e.StagePos - lastPos;
				lastPos = e.StagePos;
				StartDraggingHandle(delta);
			}
		}

		void StageTouchEnd(object sender, TouchEventArgs e)
		{
			dragging = false;
		}

		/// <summary>Moves the handle by the drag between minPos and maxPos and sets Value from where it is.</summary>
		protected virtual void StartDraggingHandle(Vector2 deltaPos)
		{
			if (handle == null)
			{
				return;
			}
			float previous = value;
			float range = maxPos - minPos;
			float pos = System.Math.Clamp(minPos + range * value + (YScroll ? deltaPos.Y : deltaPos.X), minPos, maxPos);
			value = range > 0 ? (pos - minPos) / range : 0;
			if (YScroll) handle.Y = pos; else handle.X = pos;
			Change?.Invoke(this, value, previous);
		}
	}
}

namespace Ixtarex.Engine.UI.Controls.Drawing
{
	/// <summary>An image cut in nine parts that keeps its corners when resized.</summary>
	public class NineSlice : Control
	{
		public NineSlice(string path, float width, float height, float centerSize = 2)
			: this(path, width, height, new Rectangle(0, 0, centerSize, centerSize)) { }

		public NineSlice(string path, float width, float height, Rectangle center)
		{
			Path = path;
			Center = center;
			BitmapData = BitmapData.FromFile(path);
			Resize(width, height);
		}

		public string Path { get; }
		public Rectangle Center { get; }
		public BitmapData BitmapData { get; }
		float resizedWidth;
		float resizedHeight;

		public float ResizedWidth
		{
			get => resizedWidth;
			set => Resize(value, resizedHeight);
		}

		public float ResizedHeight
		{
			get => resizedHeight;
			set => Resize(resizedWidth, value);
		}

		public void Resize(float width, float height)
		{
			resizedWidth = width > 0 ? width : BitmapData.Width;
			resizedHeight = height > 0 ? height : BitmapData.Height;
			Graphics.Clear();
			Graphics.BeginBitmapFill(BitmapData, new Rectangle(0, 0, resizedWidth, resizedHeight));
			Graphics.DrawRect(0, 0, resizedWidth, resizedHeight);
			Graphics.EndFill();
		}
	}
}
