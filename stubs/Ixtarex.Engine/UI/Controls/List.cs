// Stand-in of the engine's list controls (Ixtarex.Engine.UI.Controls, .List): lists that create their items from a count, fill them through ItemData, place them by a strategy and report item touches and selection.
using System;
using System.Linq;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using IntList = System.Collections.Generic.List<int>;
using ObjectList = System.Collections.Generic.List<Ixtarex.Engine.UI.Flash.Display.DisplayObject>;

namespace Ixtarex.Engine.UI.Controls
{
	public class ListViewItemEventArgs : EventArgs
	{
		public ListViewItemEventArgs(int itemIndex) { ItemIndex = itemIndex; }
		public ListViewItemEventArgs(int itemIndex, DisplayObject displayItem) { ItemIndex = itemIndex; DisplayItem = displayItem; }

		public int ItemIndex { get; set; }
		public DisplayObject DisplayItem { get; set; }
	}

	public enum ListStrategies
	{
		Vertical,
		Horizontal,
		Grid,
		ALIGN_VERTICAL,
		ARRANGE_VERTICAL,
		CenterView,
		FIXED,
		HORIZONTAL_FIXED_NUMBER,
		HORIZONTAL_SQUARE,
		HORIZONTAL_WRAPPING,
		H_SINGLE,
		HorizontalList,
		LTR_UTD,
		List,
		List2DHorizontal,
		ListStrategiesFixed,
		List_vertical,
		OneLineHorizontalRightToLeft,
		ROW_NON_HOMOGEN,
		STACKED_VERTICAL,
		StrategyGrid,
		StrategyVerticalGrid,
		VERTICAL_LIST,
		VerticalPages,
	}

	public enum ScrollDirections
	{
		VERTICAL,
		Horizontal,
	}

	/// <summary>
	/// A list of ItemCount items: each is made by CreateItemFunction (or from ItemType), filled through
	/// ItemData, added to the holder, and its touches become ItemTap / ItemTouchEnd / ItemHold and
	/// selection changes.
	/// </summary>
	public class ListView : Control
	{
		public const int INVALID_INDEX = -1;

		public delegate DisplayObject CreateItemDelegate(int itemIndex, params object[] args);

		protected Sprite holder;
		protected Sprite hitzone;

		readonly ObjectList items = new ObjectList();
		protected int itemCount;

		public ListView() : this(typeof(Sprite)) { }

		public ListView(Type itemType)
		{
			ItemType = itemType;
			hitzone = new Sprite { Name = "hitzone" };
			AddChild(hitzone);
			holder = new Sprite { Name = "holder" };
			AddChild(holder);
			Init();
		}

		public Type ItemType { get; set; }

		/// <summary>Makes an item; without one set, the list's DefaultCreateItemFunction (callers such as ChatItemList call it to measure items).</summary>
		public CreateItemDelegate CreateItemFunction { get => createItemFunction ?? DefaultCreateItemFunction; set => createItemFunction = value; }
		CreateItemDelegate createItemFunction;

		public object[] CreateItemArgs { get; set; } = new object[0];

		public event ItemDataDelegate ItemData;
		public event ItemSelectDelegate ItemSelect;
		public event ItemDeselectDelegate ItemDeselect;
		public event ItemTapDelegate ItemTap;
		public event ItemTapDelegate ItemTouchEnd;
		public event ItemHoldDelegate ItemHold;
		public event ItemCreatedDelegate ItemCreated;
		public event ItemDisposedDelegate ItemDisposed;
		public event EventHandler ItemCountSet;

		/// <summary>Setting it deselects the old selection and selects the given indexes, raising both events (callers seed a saved selection this way and mute the sound around it).</summary>
		public IntList SelectedIndexes
		{
			get => selectedIndexes;
			set
			{
				var indexes = value.ToArray();
				foreach (var i in selectedIndexes.ToArray())
				{
					Deselect(i);
				}
				foreach (var i in indexes.Where(i => i >= 0 && i < itemCount))
				{
					Select(i);
				}
			}
		}
		readonly IntList selectedIndexes = new IntList();

		/// <summary>0 means no limit.</summary>
		public int MaxSelectableItems { get; set; } = 1;
		public bool DeselectWhenSelected { get; set; }
		public bool DeselectOldest { get; set; } = true;

		/// <summary>The count of items; setting it makes the items again.</summary>
		public int ItemCount
		{
			get => itemCount;
			set
			{
				itemCount = System.Math.Max(0, value);
				OnItemCountSet();
			}
		}

		/// <summary>Makes the items again for the new count and raises ItemCountSet.</summary>
		protected virtual void OnItemCountSet()
		{
			SelectedIndexes.RemoveAll(i => i >= itemCount);
			Rebuild();
			ItemCountSet?.Invoke(this, EventArgs.Empty);
		}

		protected bool IsIndexOutOfRange(int index) => index < 0 || index >= items.Count;

		public int SelectedIndex
		{
			get => SelectedIndexes.Count > 0 ? SelectedIndexes[SelectedIndexes.Count - 1] : INVALID_INDEX;
			set
			{
				foreach (var i in SelectedIndexes.ToArray())
				{
					if (i != value)
					{
						Deselect(i);
					}
				}
				// Every assignment raises the select, the same index again too (callers set 0 after a new count and expect the item's data).
				if (value >= 0 && value < itemCount)
				{
					SelectedIndexes.Remove(value);
					Select(value);
				}
			}
		}

		/// <summary>
		/// The list keeps the display items it made (a list made with 5 items and set to 4 still has its 5th, hidden, until it is set to 0):
		/// the items of the count are shown and filled again, missing ones are made (and filled), surplus ones are hidden.
		/// </summary>
		void Rebuild()
		{
			// Items taken out of the holder (ListBase.ClearAllItems empties it) are made again.
			items.RemoveAll(item => item.Parent != holder);
			// An emptied list lets its items go, so the next count makes them anew (ShopView makes each tab's kind of item).
			while (itemCount == 0 && items.Count > 0)
			{
				RemoveDisplayItem(holder.GetChildIndex(items[0]));
				items.RemoveAt(0);
			}
			int kept = items.Count;
			for (int i = 0; i < kept; ++i)
			{
				items[i].Visible = i < itemCount;
			}
			for (int i = 0; i < itemCount && i < kept; ++i)
			{
				ItemData?.Invoke(this, new ListViewItemEventArgs(i, items[i]));
			}
			for (int i = kept; i < itemCount; ++i)
			{
				if (AddItem(i) == null)
				{
					break;
				}
			}
		}

		/// <summary>Makes the item of this data index and puts it at the end of the holder.</summary>
		internal virtual DisplayObject AddItem(int dataIndex) => AddDisplayItem(dataIndex);

		public virtual DisplayObject DefaultCreateItemFunction(int itemIndex, params object[] args)
		{
			return (DisplayObject)Activator.CreateInstance(ItemType ?? typeof(Sprite));
		}

		/// <summary>Makes the item of this data index, fills it, adds it to the holder and listens to its touches.</summary>
		protected virtual DisplayObject AddDisplayItem(int dataIndex)
		{
			var item = CreateItemFunction(dataIndex, CreateItemArgs);
			if (item == null)
			{
				return null;
			}
			if (string.IsNullOrEmpty(item.Name))
			{
				// An item its list leaves unnamed is named by its data index, so the console screen can tap it.
				item.Name = "item_" + dataIndex;
			}
			items.Add(item);
			// The item is filled before it joins the holder: items read their data when they reach the stage.
			ItemData?.Invoke(this, new ListViewItemEventArgs(dataIndex, item));
			holder.AddChild(item);
			if (item is InteractiveObject io)
			{
				io.TouchTap += ItemTouchTapHandler;
				io.TouchEnd += ItemTouchEndHandler;
				io.TouchHold += ItemTouchHoldHandler;
			}
			ItemCreated?.Invoke(this, new ListViewItemEventArgs(dataIndex, item));
			return item;
		}

		/// <summary>Removes the holder's child at this index.</summary>
		protected virtual void RemoveDisplayItem(int index)
		{
			var item = holder.GetChildAt(index);
			if (item == null)
			{
				return;
			}
			if (item is InteractiveObject io)
			{
				io.TouchTap -= ItemTouchTapHandler;
				io.TouchEnd -= ItemTouchEndHandler;
				io.TouchHold -= ItemTouchHoldHandler;
			}
			holder.RemoveChild(item);
			ItemDisposed?.Invoke(this, new ListViewItemEventArgs(items.IndexOf(item), item));
		}

		public virtual int GetItemIndex(DisplayObject item)
		{
			return items.IndexOf(item);
		}

		public virtual DisplayObject GetItemByDataIndex(int index)
		{
			return index >= 0 && index < items.Count ? items[index] : null;
		}

		public DisplayObject[] GetAllDisplayItems() => items.ToArray();

		/// <summary>Fills every item again through ItemData.</summary>
		public virtual void DisplayList(int startIndex = 0)
		{
			for (int i = 0; i < items.Count && i < itemCount; ++i)
			{
				ItemData?.Invoke(this, new ListViewItemEventArgs(i, items[i]));
			}
		}

		/// <summary>Clips the items to the list bounds (or the given rectangle).</summary>
		public void AddMask(Rectangle? bounds = null)
		{
			var rect = bounds ?? LocalBounds;
			var mask = new Sprite { Name = "mask" };
			mask.Graphics.BeginFill(0xFF000000);
			mask.Graphics.DrawRect(rect);
			mask.Graphics.EndFill();
			AddChild(mask);
			holder.Mask = mask;
		}

		DisplayObject ItemOf(object sender)
		{
			for (var o = sender as DisplayObject; o != null; o = o.Parent)
			{
				if (o.Parent == holder)
				{
					return o;
				}
			}
			return null;
		}

		void ItemTouchTapHandler(object sender, TouchEventArgs e)
		{
			var item = ItemOf(e.CurrentTarget ?? sender);
			int index = GetItemIndex(item);
			if (index == INVALID_INDEX)
			{
				return;
			}
			// The tap is raised before the selection changes: its handlers compare the item with the selection so far.
			ItemTap?.Invoke(this, new ListViewItemEventArgs(index, item));
			if (SelectedIndexes.Contains(index))
			{
				if (DeselectWhenSelected)
				{
					Deselect(index);
				}
			}
			else
			{
				Select(index);
			}
		}

		void ItemTouchEndHandler(object sender, TouchEventArgs e)
		{
			var item = ItemOf(e.CurrentTarget ?? sender);
			int index = GetItemIndex(item);
			if (index != INVALID_INDEX)
			{
				ItemTouchEnd?.Invoke(this, new ListViewItemEventArgs(index, item));
			}
		}

		void ItemTouchHoldHandler(object sender, TouchEventArgs e)
		{
			var item = ItemOf(e.CurrentTarget ?? sender);
			int index = GetItemIndex(item);
			if (index != INVALID_INDEX)
			{
				ItemHold?.Invoke(this, new ListViewItemEventArgs(index, item));
			}
		}

		/// <summary>Selects the item; past MaxSelectableItems the oldest is dropped (DeselectOldest) or nothing happens.</summary>
		void Select(int index)
		{
			if (MaxSelectableItems > 0 && SelectedIndexes.Count >= MaxSelectableItems)
			{
				if (!DeselectOldest)
				{
					return;
				}
				Deselect(SelectedIndexes[0]);
			}
			SelectedIndexes.Add(index);
			ItemSelect?.Invoke(this, new ListViewItemEventArgs(index, GetItemByDataIndex(index)));
		}

		void Deselect(int index)
		{
			if (SelectedIndexes.Remove(index))
			{
				ItemDeselect?.Invoke(this, new ListViewItemEventArgs(index, GetItemByDataIndex(index)));
			}
		}

		public virtual void ClearInteractions() { }
	}

	/// <summary>The layout and scrolling settings of a scrollable list.</summary>
	public class ListSettings
	{
		public ListSettings(IListStrategy strategy, Type itemType, Rectangle listBounds, Rectangle? viewBounds = null, float itemScale = 1, int indexIncrement = 1, float verticalSpacing = 0, float horizontalSpacing = 0, bool looped = false, float toNearestMultiplier = 0.1f, float valueToValueMultiplier = 0.1f, float throwMultiplier = 0.75f, float elasticBoundsDistance = 20)
		{
			Strategy = strategy;
			ItemType = itemType;
			ListBounds = listBounds;
			ViewBounds = viewBounds ?? listBounds;
			ItemScale = itemScale;
			IndexIncrements = System.Math.Max(1, indexIncrement);
			RowSpacing = verticalSpacing;
			ColumnSpacing = horizontalSpacing;
			Looped = looped;
			ToNearestMultiplier = toNearestMultiplier;
			ValueToValueMultiplier = valueToValueMultiplier;
			ThrowMultiplier = throwMultiplier;
			ElasticBoundsDistance = elasticBoundsDistance;
		}

		/// <summary>Horizontal strategies scroll from the left, the others from the top.</summary>
		public static IListStrategy StrategyFor(ListStrategies strategy)
			=> strategy.ToString().StartsWith("H", StringComparison.OrdinalIgnoreCase) || strategy == ListStrategies.List2DHorizontal || strategy == ListStrategies.OneLineHorizontalRightToLeft || strategy == ListStrategies.LTR_UTD
				? new LeftAlignedList() : new TopAlignedList();

		public IListStrategy Strategy { get; set; }
		public Type ItemType { get; set; }
		public Rectangle ListBounds { get; set; }
		public Rectangle ViewBounds { get; set; }
		public float ItemScale { get; set; }
		public int IndexIncrements { get; set; }
		public float RowSpacing { get; set; }
		public float ColumnSpacing { get; set; }
		public bool Looped { get; set; }
		public float ToNearestMultiplier { get; set; }
		public float ValueToValueMultiplier { get; set; }
		public float ThrowMultiplier { get; set; }
		public float ElasticBoundsDistance { get; set; }
	}

	/// <summary>A list placed by a strategy inside a view, scrolled by dragging.</summary>
	public class ScrollableListView : ListView
	{
		protected Vector2 lastPos;
		protected bool isMoving;
		protected bool isThrowing;
		float scrollPosition;

		public ScrollableListView(ListStrategies strategy, Type itemType, Rectangle listBounds, Rectangle? viewBounds = null, float itemScale = 1, int indexIncrement = 1, float verticalSpacing = 0, float horizontalSpacing = 0, bool looped = false, float toNearestMultiplier = 0.1f, float valueToValueMultiplier = 0.1f, float throwMultiplier = 0.75f, float elasticBoundsDistance = 20)
			: this(new ListSettings(ListSettings.StrategyFor(strategy), itemType, listBounds, viewBounds, itemScale, indexIncrement, verticalSpacing, horizontalSpacing, looped, toNearestMultiplier, valueToValueMultiplier, throwMultiplier, elasticBoundsDistance)) { }

		public ScrollableListView(IListStrategy strategy, Type itemType, Rectangle listBounds, Rectangle? viewBounds = null, float itemScale = 1, int indexIncrement = 1, float verticalSpacing = 0, float horizontalSpacing = 0, bool looped = false, float toNearestMultiplier = 0.1f, float valueToValueMultiplier = 0.1f, float throwMultiplier = 0.75f, float elasticBoundsDistance = 20)
			: this(new ListSettings(strategy, itemType, listBounds, viewBounds, itemScale, indexIncrement, verticalSpacing, horizontalSpacing, looped, toNearestMultiplier, valueToValueMultiplier, throwMultiplier, elasticBoundsDistance)) { }

		public ScrollableListView(ListSettings setting) : base(setting.ItemType)
		{
			Setting = setting;
			Strategy = setting.Strategy;
			Strategy.Attach(this, holder);
			hitzone.Graphics.BeginFill(0, 0);
			hitzone.Graphics.DrawRect(setting.ViewBounds);
			hitzone.Graphics.EndFill();
			TouchBegin += TouchBeginHandler;
			TouchMove += TouchMoveHandler;
			TouchEnd += TouchEndHandler;
		}

		/// <summary>When set (the default), a touch end on the list goes no further up the display list.</summary>
		public bool PreventsTouchEndPropagation { get; set; } = true;

		protected virtual void TouchBeginHandler(object sender, TouchEventArgs e)
		{
			lastPos = e.StagePos;
		}

		protected virtual void TouchMoveHandler(object sender, TouchEventArgs e)
		{
			var delta = e.StagePos - lastPos;
			lastPos = e.StagePos;
			isMoving = true;
			MoveItemsBy(delta);
		}

		protected virtual void TouchEndHandler(object sender, TouchEventArgs e)
		{
			if (isMoving)
			{
				isMoving = false;
				StopDrag?.Invoke(this, EventArgs.Empty);
			}
			if (PreventsTouchEndPropagation)
			{
				e.StopImmediatePropaggation();
			}
		}

		public ListSettings Setting { get; }
		public IListStrategy Strategy { get; }

		public Rectangle ListBounds { get => Setting.ListBounds; set => Setting.ListBounds = value; }
		public Rectangle ViewBounds { get => Setting.ViewBounds; set => Setting.ViewBounds = value; }

		public bool IsScrollable { get; set; } = true;
		public bool IsLocked { get; set; }

		/// <summary>The data index of the holder's child at this index (every item is a child here, so the same).</summary>
		protected int ConvertToDataIndex(int displayIndex) => GetItemIndex(holder.GetChildAt(displayIndex));

		/// <summary>How far the items have been scrolled (0 at the start).</summary>
		public float ScrollPosition => scrollPosition;

		public int FirstVisibleItemIndex
		{
			get
			{
				var all = GetAllDisplayItems();
				for (int i = 0; i < all.Length; ++i)
				{
					if (IsInView(all[i]))
					{
						return i;
					}
				}
				return 0;
			}
		}

		/// <summary>The index of the first item in view; setting it scrolls there.</summary>
		public int Value
		{
			get => FirstVisibleItemIndex;
			set => DisplayList(value);
		}

		/// <summary>The count of items in view.</summary>
		public int VisibleItems => GetAllDisplayItems().Count(IsInView);

		public bool AtBeginning => scrollPosition <= 0;
		public bool AtEnd
		{
			get
			{
				float view = Strategy.GetScrollDirections() == ScrollDirections.VERTICAL ? ViewBounds.Height : ViewBounds.Width;
				return scrollPosition >= GetContentSize() - view;
			}
		}

		bool IsInView(DisplayObject item)
		{
			var b = item.WorldBounds;
			return b.Intersects(ViewBounds);
		}

		internal float GetContentSize()
		{
			var b = holder.LocalBounds;
			return (Strategy.GetScrollDirections() == ScrollDirections.VERTICAL ? b.Bottom - ViewBounds.Top : b.Right - ViewBounds.Left) + scrollPosition;
		}

		internal override DisplayObject AddItem(int dataIndex) => AddDisplayItem(dataIndex, true);

		/// <summary>Makes the item, scales it and lets the strategy place it after the others.</summary>
		protected virtual DisplayObject AddDisplayItem(int index, bool addToEnd)
		{
			var item = AddDisplayItem(index);
			if (item != null)
			{
				item.ScaleX = item.ScaleY = Setting.ItemScale;
				Strategy.PlaceItemBack(item, index);
			}
			return item;
		}

		public virtual void MoveItemsBy(Vector2 deltaPos)
		{
			if (IsLocked)
			{
				return;
			}
			float before = Strategy.GetScrollDirections() == ScrollDirections.VERTICAL ? FirstItemPos(true) : FirstItemPos(false);
			Strategy.Move(deltaPos, FirstVisibleItemIndex, FirstVisibleItemIndex, false, out _);
			float after = Strategy.GetScrollDirections() == ScrollDirections.VERTICAL ? FirstItemPos(true) : FirstItemPos(false);
			scrollPosition -= after - before;
		}

		float FirstItemPos(bool vertical)
		{
			var all = holder.Children;
			return all.Length == 0 ? 0 : vertical ? all[0].Y : all[0].X;
		}

		/// <summary>Scrolls so that the item of this index is the first in view, then fills every item.</summary>
		public override void DisplayList(int startIndex = 0)
		{
			var item = GetItemByDataIndex(startIndex);
			if (item != null)
			{
				bool vertical = Strategy.GetScrollDirections() == ScrollDirections.VERTICAL;
				float offset = vertical ? ViewBounds.Top - item.WorldBounds.Top : ViewBounds.Left - item.WorldBounds.Left;
				foreach (var child in holder.Children)
				{
					if (vertical) child.Y += offset; else child.X += offset;
				}
				scrollPosition -= offset;
			}
			base.DisplayList(startIndex);
		}

		/// <summary>Raised when a drag of the items ends.</summary>
		public event EventHandler StopDrag;

		public void StopThrowEffect() { }
		public void StopToNearest() { }
		public void StartToNearest() { }
		public void StopAnimateToValue() { }
	}

	/// <summary>A scrollable list of text lines (one text field a line).</summary>
	public class TextPane : ScrollableListView
	{
		public TextPane(ListSettings setting) : base(setting)
		{
			ItemData += LineDataHandler;
		}

		string[] lines = new string[0];

		public string[] Lines
		{
			get => lines;
			set
			{
				lines = value ?? new string[0];
				ItemCount = lines.Length;
			}
		}

		public float LineSpacing { get; set; }
		public StyleSheet StyleSheet { get; set; }
		public float AutoScrollSpeed { get; set; }

		protected virtual void LineDataHandler(object sender, ListViewItemEventArgs e)
		{
			if (e.DisplayItem is Textfield line && e.ItemIndex < lines.Length)
			{
				line.HtmlText = lines[e.ItemIndex];
			}
		}
	}
}

namespace Ixtarex.Engine.UI.Controls.List
{
	public delegate void ItemDataDelegate(object sender, ListViewItemEventArgs e);
	public delegate void ItemTapDelegate(object sender, ListViewItemEventArgs e);
	public delegate void ItemSelectDelegate(object sender, ListViewItemEventArgs e);
	public delegate void ItemDeselectDelegate(object sender, ListViewItemEventArgs e);
	public delegate void ItemHoldDelegate(object sender, ListViewItemEventArgs e);
	public delegate void ItemCreatedDelegate(object sender, ListViewItemEventArgs e);
	public delegate void ItemDisposedDelegate(object sender, ListViewItemEventArgs e);

	/// <summary>How a scrollable list places and moves its items.</summary>
	public interface IListStrategy
	{
		void Attach(ScrollableListView list, DisplayObjectContainer holder);
		ScrollDirections GetScrollDirections();
		void PlaceItemBack(DisplayObject item, int index);
		void Move(Vector2 deltaPos, int firstVisibleItemIndex, int firstMainItemIndex, bool applyElasticDistance, out int newFirstMainItemIndex);
	}

	/// <summary>What both aligned strategies share: the list they lay out and its holder.</summary>
	public abstract class AlignedListStrategy : IListStrategy
	{
		protected ScrollableListView list;
		protected DisplayObjectContainer holder;

		protected ListSettings Setting => list.Setting;
		protected int ItemCount => list.ItemCount;

		public void Attach(ScrollableListView list, DisplayObjectContainer holder)
		{
			this.list = list;
			this.holder = holder;
		}

		public abstract ScrollDirections GetScrollDirections();
		public abstract void PlaceItemBack(DisplayObject item, int index);
		public abstract void Move(Vector2 deltaPos, int firstVisibleItemIndex, int firstMainItemIndex, bool applyElasticDistance, out int newFirstMainItemIndex);
	}

	/// <summary>Rows from the top of the view, IndexIncrements items a row; scrolls vertically.</summary>
	public class TopAlignedList : AlignedListStrategy
	{
		public override ScrollDirections GetScrollDirections() => ScrollDirections.VERTICAL;

		public override void PlaceItemBack(DisplayObject item, int index)
		{
			var children = holder.Children;
			int column = index % Setting.IndexIncrements;
			if (children.Length <= 1)
			{
				item.X = Setting.ViewBounds.Left - item.LocalBounds.Left * Setting.ItemScale;
				item.Y = Setting.ViewBounds.Top - item.LocalBounds.Top * Setting.ItemScale;
				return;
			}
			var previous = children[children.Length - 2];
			if (column == 0)
			{
				float rowBottom = children.Take(children.Length - 1).Skip(System.Math.Max(0, children.Length - 1 - Setting.IndexIncrements)).Max(c => c.WorldBounds.Bottom);
				item.X = Setting.ViewBounds.Left - item.LocalBounds.Left * Setting.ItemScale;
				item.Y = rowBottom + Setting.RowSpacing - item.LocalBounds.Top * Setting.ItemScale;
			}
			else
			{
				item.X = previous.WorldBounds.Right + Setting.ColumnSpacing - item.LocalBounds.Left * Setting.ItemScale;
				item.Y = previous.Y;
			}
		}

		public override void Move(Vector2 deltaPos, int firstVisibleItemIndex, int firstMainItemIndex, bool applyElasticDistance, out int newFirstMainItemIndex)
		{
			newFirstMainItemIndex = firstMainItemIndex;
			float distance = GetMoveDistance(deltaPos.Y, firstVisibleItemIndex, applyElasticDistance);
			foreach (var child in holder.Children)
			{
				child.Y += distance;
			}
		}

		/// <summary>The drag distance, kept so the items do not leave the view at either end.</summary>
		protected virtual float GetMoveDistance(float delta, int firstVisibleItemIndex, bool applyElasticDistance)
		{
			var children = holder.Children;
			if (children.Length == 0)
			{
				return 0;
			}
			float top = children.Min(c => c.WorldBounds.Top);
			float bottom = children.Max(c => c.WorldBounds.Bottom);
			float maxUp = System.Math.Min(0, Setting.ViewBounds.Bottom - bottom);
			float maxDown = Setting.ViewBounds.Top - top;
			return System.Math.Clamp(delta, System.Math.Min(maxUp, 0), System.Math.Max(maxDown, 0));
		}
	}

	/// <summary>Columns from the left of the view, IndexIncrements items a column; scrolls horizontally.</summary>
	public class LeftAlignedList : AlignedListStrategy
	{
		public override ScrollDirections GetScrollDirections() => ScrollDirections.Horizontal;

		public override void PlaceItemBack(DisplayObject item, int index)
		{
			var children = holder.Children;
			int row = index % Setting.IndexIncrements;
			if (children.Length <= 1)
			{
				item.X = Setting.ViewBounds.Left - item.LocalBounds.Left * Setting.ItemScale;
				item.Y = Setting.ViewBounds.Top - item.LocalBounds.Top * Setting.ItemScale;
				return;
			}
			var previous = children[children.Length - 2];
			if (row == 0)
			{
				float columnRight = children.Take(children.Length - 1).Skip(System.Math.Max(0, children.Length - 1 - Setting.IndexIncrements)).Max(c => c.WorldBounds.Right);
				item.X = columnRight + Setting.ColumnSpacing - item.LocalBounds.Left * Setting.ItemScale;
				item.Y = Setting.ViewBounds.Top - item.LocalBounds.Top * Setting.ItemScale;
			}
			else
			{
				item.X = previous.X;
				item.Y = previous.WorldBounds.Bottom + Setting.RowSpacing - item.LocalBounds.Top * Setting.ItemScale;
			}
		}

		public override void Move(Vector2 deltaPos, int firstVisibleItemIndex, int firstMainItemIndex, bool applyElasticDistance, out int newFirstMainItemIndex)
		{
			newFirstMainItemIndex = firstMainItemIndex;
			float distance = GetMoveDistance(deltaPos.X, firstVisibleItemIndex, applyElasticDistance);
			foreach (var child in holder.Children)
			{
				child.X += distance;
			}
		}

		protected virtual float GetMoveDistance(float delta, int firstVisibleItemIndex, bool applyElasticDistance)
		{
			var children = holder.Children;
			if (children.Length == 0)
			{
				return 0;
			}
			float left = children.Min(c => c.WorldBounds.Left);
			float right = children.Max(c => c.WorldBounds.Right);
			float maxLeft = System.Math.Min(0, Setting.ViewBounds.Right - right);
			float maxRight = Setting.ViewBounds.Left - left;
			return System.Math.Clamp(delta, System.Math.Min(maxLeft, 0), System.Math.Max(maxRight, 0));
		}

		/// <summary>The distance between the last item and the first item shown at the start.</summary>
		protected float GetLastFirstMainItemDistance()
		{
			var children = holder.Children;
			return children.Length < 2 ? 0 : children[children.Length - 1].X - children[0].X;
		}

		/// <summary>The widest of the items of the last column.</summary>
		protected float GetLastItemsMaxWidth()
		{
			var children = holder.Children;
			return children.Length == 0 ? 0 : children.Skip(System.Math.Max(0, children.Length - Setting.IndexIncrements)).Max(c => c.LocalBounds.Width * Setting.ItemScale);
		}
	}
}
