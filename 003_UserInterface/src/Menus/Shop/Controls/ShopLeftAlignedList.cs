/*
 * A left-aligned scrolling list that clamps each drag step so the list stops at its ends. Positive
 * drags are clamped only while item 0 is the first visible item, and negative drags only once the
 * last item is visible; all other drags pass through unchanged.
 */
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;

using Math = System.Math;

namespace UserInterface.Menus.Shop.Controls
{
    /// <summary>
    /// Done to override GetMoveDistance and make a left aligned scroll
    /// with the bounce back from LeftAlignedList
    /// </summary>
    public class ShopLeftAlignedList : LeftAlignedList
    {
        /// <summary>
        /// Returns the distance to actually move for a requested delta; a zero delta returns 0, and
        /// a nonzero delta reads the holder's children, so at least one must exist.
        /// </summary>
        protected override float GetMoveDistance(float delta, int firstVisibleItemIndex, bool applyElasticDistance)
        {
            DisplayObject[] visibleItems = this.holder.Children;
            float distance = 0;
            if (delta > 0)
            {
                DisplayObject firstItem = visibleItems[0];
                if (firstVisibleItemIndex == 0)
                {
                    // resist the positive distance drag if first item is out of left screen bound
                    distance =
                        firstItem.X + firstItem.LocalBounds.Left
                        - (1f - Setting.ItemScale) * firstItem.LocalBounds.Left + delta
                        > Setting.ViewBounds.Left 
                        ? Setting.ViewBounds.Left
                        - firstItem.X
                        - firstItem.LocalBounds.Left
                        + (1f - Setting.ItemScale) * firstItem.LocalBounds.Left
                        : delta;
                }
                else
                {
                    distance = delta;
                }
            }
            else if (delta < 0)
            {
                DisplayObject lastItem;
                // The last child is only treated as the list's last item when the visible run
                // reaches ItemCount; otherwise there is more content to scroll and no clamp
                // applies.
                if (firstVisibleItemIndex + visibleItems.Length == ItemCount)
                {
                    lastItem = visibleItems[visibleItems.Length - 1];
                }
                else
                {
                    lastItem = null;
                }
                if (lastItem != null)
                {
                    // Example: right edge 1000, ViewBounds.Right 900, ColumnSpacing 20 gives a
                    // limit of 935; delta -100 reaches 900<=935, so distance is 935-1000=-65.
                    if (lastItem.X + lastItem.LocalBounds.Width + delta <= Setting.ViewBounds.Right + Setting.ColumnSpacing + 15)
                    {
                        distance = Setting.ViewBounds.Right + Setting.ColumnSpacing + 15 - (lastItem.X + lastItem.LocalBounds.Width);
                    }
                    else
                    {
                        distance = delta;
                    }
                }
                else
                {
                    distance = delta;
                }
            }
            return distance;

        }
    }
}
