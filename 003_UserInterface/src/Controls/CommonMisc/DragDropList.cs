/*
 * Extends a list so that pressing an item and moving the finger raises drag events. Items that are
 * InteractiveObject get a TouchBegin handler as they are created, and a touch on one records the
 * item and position, then hooks stage TouchMove and TouchEnd. OnTouchMove counts movement events
 * until Tolerance is reached, then swaps the stage handler to OnDragging and raises ItemDragBegin.
 * OnDragging raises ItemDragMove with each new position, and OnTouchEnd unhooks everything and
 * raises ItemDragEnd if a drag began. Removal from the stage also detaches the stage handlers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Controls.CommonMisc
{
    /// <summary>
    /// Carries the item index plus the stage position of the touch; DragDropList updates StagePos
    /// in place on a single instance during a drag.
    /// </summary>
    public class DragDropListViewItemEventArgs : ListViewItemEventArgs
    {
        public Vector2 StagePos { get; set; }
        
        public DragDropListViewItemEventArgs(int itemIndex, Vector2 stagePos = default(Vector2))
            : base(itemIndex)
        {
            StagePos = stagePos;
        }
    }
    public class DragDropList : ListBase, IFastAccess
    {
        public event ItemDragDelegate ItemDragBegin;
        public event ItemDragDelegate ItemDragMove;
        public event ItemDragDelegate ItemDragEnd;
        /// <summary>
        /// All three events receive the same args instance for one gesture, so a handler that keeps
        /// it will see StagePos change later.
        /// </summary>
        public delegate void ItemDragDelegate(object sender, DragDropListViewItemEventArgs e);

        /// <summary>
        /// Counted moves since touch begin, compared against _tolerance and reset to 0 when it
        /// matches.
        /// </summary>
        private uint _checkingCount = 0;
        /// <summary>
        /// Sums of per-event move offsets on each axis; reset on touch begin and whenever the count
        /// reaches the tolerance.
        /// </summary>
        private float _factorX = 0;
        private float _factorY = 0;

        private bool _isDraggingItem = false;
        private Vector2 _lastPos;
        /// <summary>
        /// Built on touch begin and cleared on touch end; null when the touched object had no index
        /// in the list.
        /// </summary>
        private DragDropListViewItemEventArgs _reservedEventArgs = null;

        /// <summary>
        /// Number of counted moves needed before a drag starts, 8 by default. With 0, the counter
        /// is already 1 after its first increment and does not match until it wraps past
        /// uint.MaxValue.
        /// </summary>
        private uint _tolerance = 8;
        public uint Tolerance { get { return _tolerance; } set { _tolerance = value; } }

        /// <summary>
        /// Uses Sprite as the item type.
        /// </summary>
        public DragDropList() : this(typeof(Sprite))
        {
        }

        public DragDropList(Type itemType)
            : base(itemType)
        {
            // Without this, stage handlers added during a touch would stay attached after the list
            // leaves the stage.
            RemovedFromStage += RemovedFromStageHandler;
        }

        /// <summary>
        /// Only items that are InteractiveObject receive the TouchBegin hook, so other display
        /// items can never start a drag.
        /// </summary>
        protected override DisplayObject AddDisplayItem(int dataIndex)
        {
            var item = base.AddDisplayItem(dataIndex);
            if (item is InteractiveObject)
                ((InteractiveObject)item).TouchBegin += OnItemTouchBegin;
            return item;
        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            Stage.TouchMove -= OnTouchMove;
            Stage.TouchMove -= OnDragging;
            Stage.TouchEnd -= OnTouchEnd;
        }

        /// <summary>
        /// CurrentTarget is the item the handler was attached to, and it is cast without a check.
        /// An item the list cannot index clears the reserved args and attaches no stage handlers,
        /// so that touch never drags.
        /// </summary>
        private void OnItemTouchBegin(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            InteractiveObject item = (InteractiveObject)touchEvent.CurrentTarget;
            int itemIndex = GetItemIndex(item);
            if (itemIndex == ListView.INVALID_INDEX)
            {
                _reservedEventArgs = null;
                return;
            }
            _reservedEventArgs = new DragDropListViewItemEventArgs(itemIndex, touchEvent.StagePos);
            _reservedEventArgs.DisplayItem = item;
            _lastPos = touchEvent.StagePos;
            _checkingCount = 0;
            _factorX = 0;
            _factorY = 0;

            // Stage-level handlers keep receiving moves and the release even after the finger
            // leaves the item.
            Stage.TouchMove += OnTouchMove;
            Stage.TouchEnd += OnTouchEnd;
        }

        /// <summary>
        /// Each move is measured from the previous event, not from the touch start. An event whose
        /// X and Y offsets are equal, including no movement, returns early and is not counted,
        /// though _lastPos has already been updated.
        /// </summary>
        private void OnTouchMove(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            var currentPos = touchEvent.StagePos;
            var offset = currentPos - _lastPos;
            _lastPos = currentPos;
            if (offset.X == offset.Y) return;

            _checkingCount++;
            // With the default of 8, seven counted moves add their offsets to the sums and the
            // eighth starts the drag; the eighth move's own offset is not added.
            if (_checkingCount == _tolerance)
            {
                _factorX = Math.Abs(_factorX);
                _factorY = Math.Abs(_factorY);
                if (_factorX > TouchManager.TAP_MAX_DISTANCE || _factorY > TouchManager.TAP_MAX_DISTANCE)
                {
                    Stage.TouchMove -= OnTouchMove;
                }
                _factorX = 0;
                _factorY = 0;
                _checkingCount = 0;
                // OnTouchMove is detached here whichever way the distance test went, and the drag
                // begins; later moves go to OnDragging instead.
                Stage.TouchMove -= OnTouchMove;
                // OnTouchEnd reads this flag to decide whether to raise ItemDragEnd.
                _isDraggingItem = true;
                if (ItemDragBegin != null)
                    ItemDragBegin(this, _reservedEventArgs);
                Stage.TouchMove += OnDragging;
            }
            else
            {
                _factorX += offset.X;
                _factorY += offset.Y;
            }
        }

        /// <summary>
        /// Attached only after ItemDragBegin, so _reservedEventArgs is set here. StagePos is
        /// overwritten on the shared args before ItemDragMove is raised.
        /// </summary>
        private void OnDragging(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            _reservedEventArgs.StagePos = touchEvent.StagePos;
            if (ItemDragMove != null)
                ItemDragMove(this, _reservedEventArgs);
        }

        /// <summary>
        /// Releasing before the move count is reached raises no drag event and only clears the
        /// reserved args. After a drag, ItemDragEnd gets the args holding the last position set by
        /// OnDragging.
        /// </summary>
        private void OnTouchEnd(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            Stage.TouchMove -= OnDragging;
            Stage.TouchMove -= OnTouchMove;
            Stage.TouchEnd -= OnTouchEnd;

            if (_isDraggingItem)
            {
                if (ItemDragEnd != null)
                    ItemDragEnd(this, _reservedEventArgs);
                _isDraggingItem = false;
            }
            _reservedEventArgs = null;
        }

        /// <summary>
        /// Any exception from the base lookup is swallowed and turned into null, so callers must
        /// check the result for null.
        /// </summary>
        public override DisplayObject GetItemByDataIndex(int index)
        {
            DisplayObject o;
            try
            {
                o = base.GetItemByDataIndex(index);
            }
            catch
            {
                o = null;
            }
            return o;
        }

        /// <summary>
        /// Tokens 1 to 3 replace the whole event delegate, which drops any handlers already
        /// subscribed. The other tokens write the drag state fields, and 11 goes through Tolerance.
        /// Nonzero levels go to the base with level minus one, and unknown tokens throw
        /// FastAccessException.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
                base.SetFastValue(token, level - 1, value);
            else
                switch (token)
                {
                    case 1:
                        ItemDragBegin = (ItemDragDelegate)value;
                        break;
                    case 2:
                        ItemDragMove = (ItemDragDelegate)value;
                        break;
                    case 3:
                        ItemDragEnd = (ItemDragDelegate)value;
                        break;
                    case 4:
                        _tolerance = (uint)value;
                        break;
                    case 5:
                        _checkingCount = (uint)value;
                        break;
                    case 6:
                        _factorX = (float)value;
                        break;
                    case 7:
                        _factorY = (float)value;
                        break;
                    case 8:
                        _isDraggingItem = (bool)value;
                        break;
                    case 9:
                        _lastPos = (Ixtarex.Engine.UI.Flash.Geom.Vector2)value;
                        break;
                    case 10:
                        _reservedEventArgs = (DragDropListViewItemEventArgs)value;
                        break;
                    case 11:
                        Tolerance = (uint)value;
                        break;
                    default:
                        throw new FastAccessException(token);
                }
        }

        /// <summary>
        /// Tokens 1 to 3 return the current delegate, which is null when nothing is subscribed.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            object result;
            if (level != 0)
                result = base.GetFastValue(token, level - 1);
            else
                switch (token)
                {
                    case 1:
                        result = ItemDragBegin;
                        break;
                    case 2:
                        result = ItemDragMove;
                        break;
                    case 3:
                        result = ItemDragEnd;
                        break;
                    case 4:
                        result = _tolerance;
                        break;
                    case 5:
                        result = _checkingCount;
                        break;
                    case 6:
                        result = _factorX;
                        break;
                    case 7:
                        result = _factorY;
                        break;
                    case 8:
                        result = _isDraggingItem;
                        break;
                    case 9:
                        result = _lastPos;
                        break;
                    case 10:
                        result = _reservedEventArgs;
                        break;
                    case 11:
                        result = Tolerance;
                        break;
                    default:
                        throw new FastAccessException(token);
                }
            return result;
        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        
        /// <summary>
        /// Builds the map once under the type lock. A hit returns the token with the level in bits
        /// 24 and up, so Tolerance at level 0 is just 11. A miss asks ListBase with level plus one.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int GetFastToken(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>
                {
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonMisc.DragDropList", "ItemDragBegin"), 1},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonMisc.DragDropList", "ItemDragMove"), 2},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonMisc.DragDropList", "ItemDragEnd"), 3},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonMisc.DragDropList", "_tolerance"), 4},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonMisc.DragDropList", "_checkingCount"), 5},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonMisc.DragDropList", "_factorX"), 6},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonMisc.DragDropList", "_factorY"), 7},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonMisc.DragDropList", "_isDraggingItem"), 8},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonMisc.DragDropList", "_lastPos"), 9},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonMisc.DragDropList", "_reservedEventArgs"), 10},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonMisc.DragDropList", "Tolerance"), 11}
                };
            }
            int fastAccessToken;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out fastAccessToken))
                fastAccessToken = ListBase.GetFastToken(fastTokenKey, level + 1);
            else
                fastAccessToken |= level <<24;
            return fastAccessToken;
        }
    }
}
