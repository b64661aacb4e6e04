/*
 * Extends the engine's scrollable list with item sound effects, a Scroll event, a scroll lock and
 * tutorial-aware item lookups. Sound handlers are attached to the list's item events only while it
 * is on stage: Init subscribes to the stage events and those handlers add or remove the item
 * handlers. Item lookups consult the root's TutorialManager when one exists, and size helpers
 * measure content and view along the strategy's scroll direction. The IFastAccess members map ten
 * named members to tokens 1 to 10 at level 0 and forward all other levels to ScrollableListView.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Aspects;
using UserInterface.Bridges.Sound;
using UserInterface.Managers;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface.Components
{
    public class ScrollableListBase : ScrollableListView, IFastAccess
    {
        /// <summary>
        /// Filled once, on first use, by ResolveFastToken with the ten member names of this class.
        /// </summary>
        private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;

        #region Public Fields

        public string SfxItemSelect { get; set; }
        public string SfxItemDeselect { get; set; }
        public string SfxItemTap { get; set; }
        public event ScrollDelegate Scroll;
        public bool IsMute { get; set; }
        /// <summary>
        /// When false, drag deltas no longer move the items, but Scroll is still raised.
        /// </summary>
        public bool IsScrollable { get; set; } = true;
        /// <summary>
        /// Copied onto each ButtonBase item as it is created; see DefaultCreateItemFunction.
        /// </summary>
        public bool IgnoreSpamDisable { get; set; } = true;

        public Sprite Hitzone
        {
            get { return hitzone; }
        }
        public DisplayObject ListMask
        {
            get { return holder.Mask; }
        }
        public Sprite Holder
        {
            get { return holder; }
        }
        #endregion

        #region Public Delegates

        public delegate void ScrollDelegate(object sender, ScrollEventArgs e);
        #endregion

        #region Constructors

        public ScrollableListBase(ListStrategies strategy, Type itemType, Rectangle listBounds, Rectangle? viewBounds = null, float itemScale = 1, int indexIncrement = 1, float verticalSpacing = 0, float horizontalSpacing = 0, bool looped = false, float toNearestMultiplier = 0.1f, float valueToValueMultiplier = 0.1f, float throwMultiplier = 0.75f, float elasticBoundsDistance = 20) : base(strategy, itemType, listBounds, viewBounds, itemScale, indexIncrement, verticalSpacing, horizontalSpacing, looped, toNearestMultiplier, valueToValueMultiplier, throwMultiplier, elasticBoundsDistance)
        {
        }
        public ScrollableListBase(IListStrategy strategy, Type itemType, Rectangle listBounds, Rectangle? viewBounds = null, float itemScale = 1, int indexIncrement = 1, float verticalSpacing = 0, float horizontalSpacing = 0, bool looped = false, float toNearestMultiplier = 0.1f, float valueToValueMultiplier = 0.1f, float throwMultiplier = 0.75f, float elasticBoundsDistance = 20) : base(strategy, itemType, listBounds, viewBounds, itemScale, indexIncrement, verticalSpacing, horizontalSpacing, looped, toNearestMultiplier, valueToValueMultiplier, throwMultiplier, elasticBoundsDistance)
        {
        }
        public ScrollableListBase(ListSettings setting) : base(setting)
        {
        }
        #endregion

        #region Protected Methods

        protected override void Init()
        {
            base.Init();
            // Subscribing here rather than to the item events directly keeps sound handlers off
            // while the list is off stage.
            this.AddedToStage += AddedToStageHandler;
            this.RemovedFromStage += RemovedFromStageHandler;
        }
        #endregion

        #region Private Methods

        private void AddedToStageHandler(object sender, EventArgs e)
        {
            this.ItemSelect += ItemSelectHandler;
            this.ItemDeselect += ItemDeselectHandler;
            this.ItemTap += ItemTapHandler;
        }
        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            // Mirrors AddedToStageHandler so a list added and removed repeatedly does not stack
            // duplicate handlers.
            this.ItemSelect -= ItemSelectHandler;
            this.ItemDeselect -= ItemDeselectHandler;
            this.ItemTap -= ItemTapHandler;
        }
        private void ItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            // A null or empty sound name, or IsMute, skips playback; the sound bridge is looked up
            // from the root each time.
            if (!string.IsNullOrEmpty(SfxItemSelect) && !IsMute)
            {
                ((SoundBridge)DisplayObjectUtilities.GetRoot(this).GetBridge<SoundBridge>()).PlaySFX(SfxItemSelect);
            }
        }
        private void ItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            if (!string.IsNullOrEmpty(SfxItemDeselect) && !IsMute)
            {
                ((SoundBridge)DisplayObjectUtilities.GetRoot(this).GetBridge<SoundBridge>()).PlaySFX(SfxItemDeselect);
            }
        }
        private void ItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            if (!string.IsNullOrEmpty(SfxItemTap) && !IsMute)
            {
                ((SoundBridge)DisplayObjectUtilities.GetRoot(this).GetBridge<SoundBridge>()).PlaySFX(SfxItemTap);
            }
        }

        /// <summary>
        /// Scroll is raised even when IsScrollable is false, so listeners still see attempted drags
        /// while scrolling is blocked.
        /// </summary>
        public override void MoveItemsBy(Vector2 deltaPos)
        {
            if (IsScrollable)
            {
                base.MoveItemsBy(deltaPos);
            }
            ProcessScroll(deltaPos);
        }
        protected virtual void ProcessScroll(Vector2 deltaPos)
        {
            if (Scroll != null)
            {
                // lastPos is read from the base list; the args carry the delta, that position and
                // this list.
                this.Scroll(this, new ScrollEventArgs(deltaPos, this.lastPos, this));
            }
        }
        /// <summary>
        /// Estimates content length from the first display item, assuming all items share its size.
        /// With 7 items, IndexIncrements 2, item height 50, row spacing 10, scale 1, elastic
        /// distance 20 and multiplier 0.1: ceil(3.5) = 4 rows, 4 × 60 = 240, plus 40 elastic, plus
        /// 6 = 286. With no items the result is only twice the elastic distance.
        /// </summary>
        public virtual float GetTotalSize()
        {
            float totalSize = 0;
            float itemSize = 0;
            if (ItemCount > 0)
            {
                DisplayObject itemDO = GetAllDisplayItems()[0];
                // Items are grouped IndexIncrements to a row or column, so a partial last group
                // still counts as a full one.
                double totalCount = Math.Ceiling(1.0 * ItemCount / Setting.IndexIncrements);
                itemSize = (Strategy.GetScrollDirections() == ScrollDirections.VERTICAL ? itemDO.LocalBounds.Height : itemDO.LocalBounds.Width) + (Strategy.GetScrollDirections() == ScrollDirections.VERTICAL ? Setting.RowSpacing : Setting.ColumnSpacing);
                totalSize = (float)totalCount * (itemSize * Setting.ItemScale);
            }
            return totalSize + this.Setting.ElasticBoundsDistance * 2 + itemSize * Setting.ItemScale * Setting.ToNearestMultiplier;
        }

        internal float GetViewSize()
        {
            float viewSize = 0;
            if (holder.Mask != null)
            {
                // A mask, when present, defines the visible length; otherwise ViewBounds is used.
                viewSize = Strategy.GetScrollDirections() == ScrollDirections.VERTICAL ? holder.Mask.Height : holder.Mask.Width;
            }
            else
            {
                viewSize = Strategy.GetScrollDirections() == ScrollDirections.VERTICAL ? this.ViewBounds.Height : this.ViewBounds.Width;
            }
            return viewSize;
        }

        public override int GetItemIndex(DisplayObject item)
        {
            // Without a stage or a TutorialManager on the root, lookup is plain base behaviour.
            if (Stage == null || DisplayObjectUtilities.GetRoot(this).GetControl<TutorialManager>() == null)
            {
                return base.GetItemIndex(item);
            }
            int listItemIndex = base.GetItemIndex(item);
            if (listItemIndex == ScrollableListView.INVALID_INDEX)
            {
                // Only asked when the base list cannot find the item, so the tutorial manager can
                // report an index for items the list does not hold itself.
                listItemIndex = DisplayObjectUtilities.GetRoot(this).GetControl<TutorialManager>().TryGetListItemIndex((ScrollableListView)this, item);
            }
            return listItemIndex;
        }

        public override DisplayObject GetItemByDataIndex(int index)
        {
            if (Stage == null || DisplayObjectUtilities.GetRoot(this).GetControl<TutorialManager>() == null)
            {
                return base.GetItemByDataIndex(index);
            }
            int tutorialIndex = -1;
            DisplayObject itemToGet = null;
            // The tutorial manager is only asked when the list reports more items than the holder
            // has children.
            if (ItemCount > holder.NumChildren)
            {
                itemToGet = (DisplayObject)DisplayObjectUtilities.GetRoot(this).GetControl<TutorialManager>().TryGetListItemByDataIndex(this, index, out tutorialIndex);
            }
            if (itemToGet == null)
            {
                // When the manager reports an index but returns no item, later indices shift down
                // by one before the base lookup: tutorialIndex 2 and index 5 ask the base for 4,
                // while index 2 or lower is unchanged.
                if (tutorialIndex > -1 && index > tutorialIndex)
                {
                    index--;
                }
                itemToGet = base.GetItemByDataIndex(index);
            }
            return itemToGet;
        }

        public override DisplayObject DefaultCreateItemFunction(int itemIndex, params object[] args)
        {
            DisplayObject dispObj = base.DefaultCreateItemFunction(itemIndex, args);
            // Only sets the flag to true; a false IgnoreSpamDisable on the list leaves the
            // button's own value untouched.
            if (dispObj is ButtonBase && this.IgnoreSpamDisable)
            {
                (dispObj as ButtonBase).IgnoreSpamDisable = true;
            }
            return dispObj;
        }
        /// <summary>
        /// Stops the scroll activated by dragging the list with a finger
        /// </summary>
        public void BlockScrolling()
        {
            // Locking and stopping the throw, snap and value animations ends any motion in
            // progress, not just future drags.
            this.IsLocked = true;
            this.IsScrollable = false;
            StopThrowEffect();
            StopToNearest();
            StopAnimateToValue();
        }
        /// <summary>
        /// Resume the functionality of the list to react to drag
        /// </summary>
        public void ResumeScrolling()
        {
            this.IsLocked = false;
            this.IsScrollable = true;
            StopThrowEffect();
            StopToNearest();
            StopAnimateToValue();
            // After clearing leftover animations it calls StartToNearest, the one step
            // BlockScrolling does not take.
            StartToNearest();
        }
        /// <summary>
        /// Sets the interactive area of the list
        /// </summary>
        /// <param name="bounds">The area where the gesture will result in the List related events</param>
        public void SetHitzone(Rectangle? bounds = null)
        {
            // A null argument falls back to ViewBounds, so SetHitzone() makes the touch area match
            // the visible area.
            if (bounds == null)
            {
                bounds = this.ViewBounds;
            }
            hitzone.X = bounds.Value.X;
            hitzone.Y = bounds.Value.Y;
            hitzone.Width = bounds.Value.Width;
            hitzone.Height = bounds.Value.Height;
        }

        public override void ClearInteractions()
        {
            // Skipped when the list is off stage or no FlashEngine instance exists.
            if (Stage == null || FlashEngine.Instance == null)
            {
                return;
            }
            base.ClearInteractions();
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Level 0 addresses this class; any higher level is passed to the base with one level
            // fewer.
            if (level != 0)
            {
                base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
            }
            else
            {
                switch (token)
                {
                    case 1:
                        // Assigning the event field replaces all current subscribers rather than
                        // adding one.
                        this.Scroll = (ScrollDelegate)value;
                        break;
                    case 2:
                        this.SfxItemSelect = (string)value;
                        break;
                    case 3:
                        this.SfxItemDeselect = (string)value;
                        break;
                    case 4:
                        this.SfxItemTap = (string)value;
                        break;
                    case 5:
                        this.IsScrollable = (bool)value;
                        break;
                    case 6:
                        this.IsMute = (bool)value;
                        break;
                    case 7:
                        this.IgnoreSpamDisable = (bool)value;
                        break;
                    // Hitzone, ListMask and Holder have no setters, so writes to tokens 8 to 10
                    // are silently ignored.
                    case 8:
                    case 9:
                    case 10:
                        break;
                    default:
                        // Tokens outside 1 to 10 at level 0 are not members of this class and
                        // throw.
                        throw new FastAccessException(token);
                }
            }
        }

        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            }
            switch (token)
            {
                case 1:
                    return Scroll;
                case 2:
                    return SfxItemSelect;
                case 3:
                    return SfxItemDeselect;
                case 4:
                    return SfxItemTap;
                case 5:
                    return IsScrollable;
                case 6:
                    return IsMute;
                case 7:
                    return IgnoreSpamDisable;
                case 8:
                    return Hitzone;
                case 9:
                    return ListMask;
                case 10:
                    return Holder;
                default:
                    throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// Synchronized on a static method locks on the type, so the map is built only once even
        /// under concurrent first calls.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static int ResolveFastToken(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                // Keys pair the assembly-qualified class name with a member name; their numbers
                // must match the switch cases in SetFastValue and GetFastValue.
                __FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, int>(10)
                {
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Components.ScrollableListBase", "Scroll")] = 1,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Components.ScrollableListBase", "SfxItemSelect")] = 2,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Components.ScrollableListBase", "SfxItemDeselect")] = 3,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Components.ScrollableListBase", "SfxItemTap")] = 4,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Components.ScrollableListBase", "IsScrollable")] = 5,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Components.ScrollableListBase", "IsMute")] = 6,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Components.ScrollableListBase", "IgnoreSpamDisable")] = 7,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Components.ScrollableListBase", "Hitzone")] = 8,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Components.ScrollableListBase", "ListMask")] = 9,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Components.ScrollableListBase", "Holder")] = 10,
                };
            }
            int token;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
            {
                // Unknown names go to the ScrollableListView resolver with the level raised by
                // one.
                token = ScrollableListView.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
            }
            else
            {
                // The level is stored in the top bits: IsMute at level 2 gives 6 | (2 << 24) =
                // 33554438.
                token |= (level << 24);
            }
            return token;
        }
        #endregion

    }
}
