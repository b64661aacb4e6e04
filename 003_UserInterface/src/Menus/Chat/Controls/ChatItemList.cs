/*
 * Sizes a scrolling chat list so its scroll range fits the chat entries that ChatBridge supplies.
 * GetTotalSize builds and measures one display item per index and sums their sizes along the
 * scroll axis. It keeps the result in _totalSize until the ItemCount setter clears it. The
 * IFastAccess members read and write _totalSize, ItemCount and ChatBridge by numeric token, and
 * pass any token meant for a deeper level to the base list.
 */
using System;
using Ixtarex.Aspects;
using UserInterface.Bridges.Chat;
using UserInterface.Components;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Menus.Chat.Controls
{
    public class ChatItemList : ScrollableListBase, IFastAccess
    {
        #region Fast Access Auto Method

        /// <summary>
        /// Level 0 means the token belongs to this class. Any other level goes to the base class
        /// one level lower, so a token made at level 2 is handled two classes up the chain. The
        /// case numbers match the values in __FastAccessMap.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level == 0)
            {
                int _fastToken = token;
                switch (_fastToken)
                {
                    case 1:
                        _totalSize = (float?)value;
                        break;
                    case 2:
                        ItemCount = (int)value;
                        break;
                    case 3:
                        ChatBridge = (ChatBridge)value;
                        break;
                    default:
                        throw new FastAccessException(token);
                }
            }
            else
            {
                base.SetFastValue(token, level - 1, value);
            }
        }

        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level == 0)
            {
                int _fastToken = token;
                switch (_fastToken)
                {
                    case 1:
                        return _totalSize;
                    case 2:
                        return ItemCount;
                    case 3:
                        return ChatBridge;
                    default:
                        throw new FastAccessException(token);
                }
            }
            else
            {
                return base.GetFastValue(token, level - 1);
            }
        }

        /// <summary>
        /// Looks the key up in this class's map first and, if it is absent, asks the base class
        /// with level + 1. The level is stored from bit 24 upward, so a base key with value 5 found
        /// at level 1 gives 5 | (1 &lt;&lt; 24) = 16777221.
        /// </summary>
        protected new static int GetFastToken(FastTokenKey fastTokenKey, int level)
        {
            if (!__FastAccessMap.ContainsKey(fastTokenKey))
                return (ScrollableListBase.GetFastToken(fastTokenKey, level + 1));
            else
                return (__FastAccessMap[fastTokenKey] | (level << 24));
        }

        private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, int> {
		{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Chat.Controls.ChatItemList", "_totalSize"), 1 },
		{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Chat.Controls.ChatItemList", "ItemCount"), 2 },
		{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Chat.Controls.ChatItemList", "ChatBridge"), 3 },
	};

        #endregion
        /// <summary>
        /// Cached result of GetTotalSize; null means the size must be measured again.
        /// </summary>
        private float? _totalSize;

        public int ItemCount
        {
            get
            {
                return itemCount;
            }
            // Clearing the cache after OnItemCountSet makes the next GetTotalSize measure the new
            // set of items.
            set
            {
                itemCount = value;
                OnItemCountSet();
                _totalSize = null;
            }
        }

        #region Overrode methods
        /// <summary>
        /// With a bridge and at least one item, every item is measured; otherwise the size is only
        /// the elastic margins. Both paths return the cached value first when one exists.
        /// </summary>
        public override float GetTotalSize()
        {
            float sizeOnScrollAxis = 0;
            if (ChatBridge != null && ItemCount > 0)
            {
                if (_totalSize != null)
                    return (float)_totalSize;

                _totalSize = 0;

                // Example for a vertical list with two items 100 high, RowSpacing 10, ItemScale 1,
                // ElasticBoundsDistance 20 and ToNearestMultiplier 0.1: the loop adds 110 twice
                // for 220, then the final step adds 40 plus 110 × 1 × 0.1 = 11, giving 271.
                for (int i = 0; i < ItemCount; i++)
                {
                    // A fresh item is created and filled with this index's chat entry, so that
                    // RefreshDisplay sets its real bounds before they are read.
                    var chatItem = CreateItemFunction(i) as ChatItem;
                    chatItem.ItemVO = ChatBridge.GetGlobalChatItem(i);
                    chatItem.RefreshDisplay();

                    // A vertical list uses item height plus row spacing; any other direction uses
                    // width plus column spacing.
                    sizeOnScrollAxis = (
                        Strategy.GetScrollDirections() != ScrollDirections.VERTICAL ? chatItem.LocalBounds.Width : chatItem.LocalBounds.Height) +
                                (Strategy.GetScrollDirections() == ScrollDirections.VERTICAL ? Setting.RowSpacing : Setting.ColumnSpacing);
                    _totalSize += sizeOnScrollAxis * Setting.ItemScale;
                }
            }
            else
            {
                if (_totalSize != null)
                    return (float)_totalSize;

                _totalSize = 0;
            }
            // Here sizeOnScrollAxis holds only the last item's measure, so the extra slack scales
            // with that item. In the empty path it is 0, leaving twice the elastic distance, for
            // example 40 with the default 20.
            _totalSize += Setting.ElasticBoundsDistance * 2 + sizeOnScrollAxis * Setting.ItemScale * Setting.ToNearestMultiplier;

            return (float)_totalSize;
        }
        #endregion Overrode methods
        public ChatItemList(
            ListStrategies strategy, Type itemType, Rectangle listBounds, Rectangle? viewBounds = null, float itemScale = 1, int indexIncrement = 1,
   float verticalSpacing = 0, float horizontalSpacing = 0, bool looped = false, float toNearestMultiplier = 0.1f, float valueToValueMultiplier = 0.1f,
   float throwMultiplier = 0.75f, float elasticBoundsDistance = 20f)
            : base(strategy, itemType, listBounds, viewBounds, itemScale, indexIncrement, verticalSpacing, horizontalSpacing, looped, toNearestMultiplier, valueToValueMultiplier, throwMultiplier, elasticBoundsDistance)
        {
        }

        public ChatItemList(
   IListStrategy strategy, Type itemType, Rectangle listBounds, Rectangle? viewBounds = null, float itemScale = 1, int indexIncrement = 1,
   float verticalSpacing = 0, float horizontalSpacing = 0, bool looped = false, float toNearestMultiplier = 0.1f, float valueToValueMultiplier = 0.1f,
   float throwMultiplier = 0.75f, float elasticBoundsDistance = 20f)
            : base(strategy, itemType, listBounds, viewBounds, itemScale, indexIncrement, verticalSpacing, horizontalSpacing, looped, toNearestMultiplier, valueToValueMultiplier, throwMultiplier, elasticBoundsDistance)
        {
        }

        public ChatItemList(ListSettings setting)
            : base(setting)
        {
        }

        public ChatBridge ChatBridge { get; set; }
    }
}
