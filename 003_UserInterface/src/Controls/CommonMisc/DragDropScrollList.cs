/*
 * A scroll list that decides whether a touch gesture is a scroll or an item drag. Touching an item
 * reserves event args that hold the item's data index and touch position. During scrolling, a
 * number of movement samples equal to Tolerance are summed, and the dominant axis is compared with
 * the strategy's scroll axis. If the axes differ, an item drag starts: ItemDragBegin is raised and
 * scrolling is disabled, and each later scroll step raises ItemDragMove. If the axes match, the
 * gesture stays a scroll. When StopDrag fires, ItemDragEnd is raised if a drag was running,
 * scrolling is re-enabled, and the detection state is cleared.
 */
using System;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Aspects;
using UserInterface.Components;

namespace UserInterface.Controls.CommonMisc
{
	public class DragDropScrollList : ScrollableListBase 
	{        
        public event DragDropList.ItemDragDelegate ItemDragBegin;
        public event DragDropList.ItemDragDelegate ItemDragMove;
        public event DragDropList.ItemDragDelegate ItemDragEnd;

        /// <summary>
        /// Sets how many counted movement samples are gathered before the gesture direction is
        /// decided. The default is 8.
        /// </summary>
        public uint Tolerance
        {
            get { return _tolerance; }
            set { _tolerance = value; }
        }

        private uint _tolerance = 8;

        /// <summary>
        /// These hold the sample count and the summed X and Y deltas for the pending decision. They
        /// are reset after each decision and when the drag stops.
        /// </summary>
        private uint _checkingCount;
        private float _factorX;
        private float _factorY;

        /// <summary>
        /// _isDraggingItem is true from ItemDragBegin until OnStopDrag. _isBlocked is set once a
        /// gesture follows the scroll axis, so that gesture stays a scroll until the touch ends.
        /// </summary>
        private bool _isDraggingItem;
        private bool _isBlocked;
        
        /// <summary>
        /// The args are created when an item is touched. The same instance is passed to the begin,
        /// move and end events, with only StagePos updated between them.
        /// </summary>
        private DragDropListViewItemEventArgs _reservedEventArgs;
        #region constructors

        public DragDropScrollList(
            ListStrategies strategy
            , Type itemType
            , Rectangle listBounds
            , Rectangle? viewBounds = null
            , float itemScale = 1
            , int indexIncrement = 1
            , float verticalSpacing = 0
            , float horizontalSpacing = 0
            , bool looped = false
            , float toNearestMultiplier = 0.1f
            , float valueToValueMultiplier = 0.1f
            , float throwMultiplier = 0.75f
            , float elasticBoundsDistance = 20f)
            : base(strategy, itemType, listBounds, viewBounds, itemScale, indexIncrement, verticalSpacing, horizontalSpacing, looped, toNearestMultiplier, valueToValueMultiplier, throwMultiplier, elasticBoundsDistance)
        {
        }

        public DragDropScrollList(
            IListStrategy strategy
            , Type itemType
            , Rectangle listBounds
            , Rectangle? viewBounds = null
            , float itemScale = 1
            , int indexIncrement = 1
            , float verticalSpacing = 0
            , float horizontalSpacing = 0
            , bool looped = false
            , float toNearestMultiplier = 0.1f
            , float valueToValueMultiplier = 0.1f
            , float throwMultiplier = 0.75f
            , float elasticBoundsDistance = 20f)
            : base(strategy, itemType, listBounds, viewBounds, itemScale, indexIncrement, verticalSpacing, horizontalSpacing, looped, toNearestMultiplier, valueToValueMultiplier, throwMultiplier, elasticBoundsDistance)
        {
        }

        public DragDropScrollList(ListSettings setting) : base(setting)
        {
        }
        #endregion //constructors
        /// <summary>
        /// The StopDrag handler is attached only while the list is on stage and is removed when the
        /// list leaves it. Each attach is therefore paired with a detach.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            AddedToStage += AddedToStageHandler;
            RemovedFromStage += RemovedFromStageHandler;
        }

        private void AddedToStageHandler(object sender, EventArgs e)
        {
            StopDrag += OnStopDrag;
        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            StopDrag -= OnStopDrag;
        }

        /// <summary>
        /// Each interactive item gets the touch handler, so pressing it reserves that item as the
        /// drag candidate. RemoveDisplayItem detaches the handler again.
        /// </summary>
        protected override Ixtarex.Engine.UI.Flash.Display.DisplayObject AddDisplayItem(int index, bool addToEnd)
        {
            var it = base.AddDisplayItem(index, addToEnd);
            if (it is Ixtarex.Engine.UI.Flash.Display.InteractiveObject)
            {
                (it as Ixtarex.Engine.UI.Flash.Display.InteractiveObject).TouchBegin += OnItemTouchBegin;
            }
            return it;
        }

        protected override void RemoveDisplayItem(int index)
        {
            // The child is fetched before the base call removes it. After removal, the handler
            // could no longer be detached.
            var it = holder.GetChildAt(index);
            if (it is Ixtarex.Engine.UI.Flash.Display.InteractiveObject)
            {
                (it as Ixtarex.Engine.UI.Flash.Display.InteractiveObject).TouchBegin -= OnItemTouchBegin;
            }
            
            base.RemoveDisplayItem(index);
        }


		/// <summary>
		/// Listeners receive the list's last pointer position rather than the step delta.
		/// </summary>
		void ProcessDrag(Vector2 deltaPos)
        {
            _reservedEventArgs.StagePos = this.lastPos;
            ItemDragMove?.Invoke(this, _reservedEventArgs);
        }




        
        private void OnItemTouchBegin(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            Ixtarex.Engine.UI.Flash.Display.InteractiveObject touchObj = touchEvent.CurrentTarget as Ixtarex.Engine.UI.Flash.Display.InteractiveObject;
            int displayIndex = GetItemIndex(touchObj);
            // A touch that does not map to a list item clears the candidate, so no drag can start
            // from it.
            if (displayIndex == ScrollableListView.INVALID_INDEX)
            {
                _reservedEventArgs = null;
                return;
            }
            _reservedEventArgs = new DragDropListViewItemEventArgs(ConvertToDataIndex(displayIndex), touchEvent.StagePos);
            _reservedEventArgs.DisplayItem = touchObj;
            
        }

        /// <summary>
        /// Runs at the end of every gesture. It emits ItemDragEnd only when a drag actually began.
        /// If no drag began, the reserved args stay until the next item touch replaces them.
        /// </summary>
        private void OnStopDrag(object sender, EventArgs e)
        {
            if (_reservedEventArgs != null && _isDraggingItem)
            {
                _reservedEventArgs.StagePos = this.lastPos;
                ItemDragEnd?.Invoke(this, _reservedEventArgs);
                _isDraggingItem = false;
                _reservedEventArgs = null;
                
            }

            if (IsScrollable == false)
            {
                IsScrollable = true;
            }
            _isBlocked = false;
            _checkingCount = 0;
            _factorX = 0;
            _factorY = 0;
        }

        protected override void ProcessScroll(Vector2 deltaPos)
        {
            base.ProcessScroll(deltaPos);
            // Detection and drag updates happen only while the base reports that the list is
            // moving.
            if (isMoving == false)
            {
                return;
            }

            // Once an item drag has started, every scroll step is forwarded as a drag move and no
            // longer counts toward detection.
            if (_isDraggingItem)
            {
                ProcessDrag(deltaPos);
                return;
            }

            // Some samples are not counted. These are samples whose X and Y deltas are equal
            // (including no motion at all), samples after the gesture was blocked, and samples
            // taken during a throw.
            if (deltaPos.X == deltaPos.Y || _isBlocked || isThrowing)
            {
                return;
            }
            _checkingCount += 1;
            // The decision uses the absolute values of the summed deltas, so back-and-forth motion
            // cancels out. The sample on which the count reaches Tolerance is not added. With
            // Tolerance 8, seven samples of (3, 1) sum to 21 and 7, which reads as horizontal. If
            // the strategy scrolls vertically, that starts a drag.
            if (_checkingCount == Tolerance)
            {
                ScrollDirections scrollDirections = Strategy.GetScrollDirections();
                _factorX = Math.Abs(_factorX);
                _factorY = Math.Abs(_factorY);
                if ((_factorX > _factorY ? Ixtarex.Engine.UI.Controls.ScrollDirections.Horizontal : Ixtarex.Engine.UI.Controls.ScrollDirections.VERTICAL) != scrollDirections)
                {
                    // A drag starts only if an item touch reserved the args and scrolling is still
                    // on. Turning scrolling off keeps the list still while the item moves.
                    if (_isDraggingItem == false && _reservedEventArgs != null && IsScrollable)
                    {
                        ItemDragBegin?.Invoke(this, _reservedEventArgs);
                        _isDraggingItem = true;
                        IsScrollable = false;
                    }
                }
                else
                {
                    // The gesture matches the scroll axis, so no drag can start until OnStopDrag
                    // clears this flag.
                    _isBlocked = true;
                }

                _factorX = 0;
                _factorY = 0;
                _checkingCount = 0;
                return;
            }
            _factorX += deltaPos.X;
            _factorY += deltaPos.Y;
        }
    }
}
