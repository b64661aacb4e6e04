/*
 * Lays out list items in rows of Setting.IndexIncrements and shifts each row start sideways in
 * proportion to its Y, so the rows form a slanted column. PlaceItemBack sets a new item's position
 * from the row above it. Move shifts every child by the clamped distance from GetMoveDistance,
 * reapplies the same X rule, and reports the row-start index of the child that now sits at the
 * view's top.
 */
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.Controls.CommonMisc
{
    public class SlidingListAlignStrategy : TopAlignedList
    {
        public override void PlaceItemBack(DisplayObject item, int index)
        {
            DisplayObject[] displayChildren = holder.Children;
            int count = displayChildren.Length - 1;
            float rowHeight = 0F;
            
            // Start of the row above the one that holds index count. With 3 per row and 8
            // children, count is 7 and 7 - 1 - 3 = 3, so children 3 to 5 set the row height. A
            // negative result means the item is in the first row.
            int rowStartIndex = count - (count % Setting.IndexIncrements) - Setting.IndexIncrements; // index row start
            if (rowStartIndex >= 0)
            {
                for (int i = rowStartIndex; i < rowStartIndex + Setting.IndexIncrements; ++i)
                    rowHeight = System.Math.Max(rowHeight, displayChildren[i].Height / displayChildren[i].ScaleY * Setting.ItemScale);
                
                item.Y = displayChildren[rowStartIndex].Y + rowHeight + Setting.RowSpacing;
            }
            else
            {
                item.Y = Setting.ViewBounds.Top - item.LocalBounds.Top + (1 - Setting.ItemScale) * item.LocalBounds.Top;
            }

            // A row start takes X = Y * SlidingFactor. Every other item sits one scaled width plus
            // ColumnSpacing to the right of the child at Length - 2.
            item.X = index % Setting.IndexIncrements == 0? item.Y * SlidingFactor : 
                displayChildren[displayChildren.Length - 2].X + displayChildren[displayChildren.Length - 2].Width / displayChildren[displayChildren.Length - 2].ScaleX * Setting.ItemScale + Setting.ColumnSpacing;
        }
        
        public override void Move(Ixtarex.Engine.UI.Flash.Geom.Vector2 deltaPos, int firstVisibleItemIndex, int firstMainItemIndex, bool applyElasticDistance, out int newFirstMainItemIndex)
        {
            DisplayObject[] displayChildren = holder.Children;
            newFirstMainItemIndex = firstMainItemIndex;

            float delta = deltaPos.Y;
            if (delta == 0)
                return;

            float actualMoveDistance = GetMoveDistance(delta, firstVisibleItemIndex, applyElasticDistance);

            for (int i = 0; i < displayChildren.Length; ++i)
            {
                DisplayObject displayChild = displayChildren[i];
                displayChild.Y += actualMoveDistance;

                // Rounding to two decimals lets a child whose scale-corrected top reaches
                // ViewBounds.Top match despite float drift.
                if ((float)System.Math.Round(displayChild.Y + displayChild.LocalBounds.Top - (1 - Setting.ItemScale) * displayChild.LocalBounds.Top, 2) == Setting.ViewBounds.Top)
                    newFirstMainItemIndex = i + firstVisibleItemIndex;

                if (i % Setting.IndexIncrements == 0)
                    displayChild.X = SlidingFactor * displayChild.Y;
                else
                    displayChild.X = displayChildren[i - 1].X + displayChildren[i - 1].Width / displayChildren[i - 1].ScaleX * Setting.ItemScale + Setting.ColumnSpacing;

                // Snaps the index down to its row start: 7 with 3 per row gives 6.
                int rowIndex = (int) System.Math.Floor((double) ((double) newFirstMainItemIndex / Setting.IndexIncrements));
                newFirstMainItemIndex = rowIndex * Setting.IndexIncrements;
            }
        }
        /// <summary>
        /// Horizontal offset per unit of Y for row starts. A value of 0 keeps the rows in a
        /// straight column.
        /// </summary>
        public float SlidingFactor = 0f;
    }
}
