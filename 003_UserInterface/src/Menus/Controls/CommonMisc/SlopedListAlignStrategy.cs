/*
 * Clamps horizontal scroll steps so the list's first item cannot move past the view's left edge
 * and its trailing edge cannot move past the right edge, with an optional elastic margin. Only the
 * ends are checked. When neither the first nor the last data item is displayed, the requested
 * delta passes through unchanged, and a zero delta yields 0.
 */
using System;

using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.Controls.CommonMisc
{
    public class SlopedListAlignStrategy : LeftAlignedList
    {
        protected override float GetMoveDistance(float delta, int firstVisibleItemIndex, bool applyElasticDistance)
        {
            DisplayObject[] displayChildren = holder.Children;
            float actualMoveDistance = 0F;
            if (delta > 0)
            {
                DisplayObject first = displayChildren[0];
                if (firstVisibleItemIndex == 0)
                {
                    if (applyElasticDistance)
                    {
                        // The elastic margin is capped at the first item's width.
                        float elasticDistance = Math.Min(Setting.ElasticBoundsDistance, first.LocalBounds.Width);
                        // The leading edge is X plus LocalBounds.Left, corrected by ItemScale.
                        // With Left 0, scale 1, view left 0, X -10 and delta 30, the edge would
                        // reach 20, so the step becomes 10 and lands the edge exactly on the
                        // bound.
                        actualMoveDistance = first.X + first.LocalBounds.Left - (1 - Setting.ItemScale) * first.LocalBounds.Left + delta > Setting.ViewBounds.Left + elasticDistance ? Setting.ViewBounds.Left + elasticDistance - first.X - first.LocalBounds.Left + (1 - Setting.ItemScale) * first.LocalBounds.Left : delta;
                    }
                    else
                        actualMoveDistance = first.X + first.LocalBounds.Left - (1 - Setting.ItemScale) * first.LocalBounds.Left + delta > Setting.ViewBounds.Left ? Setting.ViewBounds.Left - first.X - first.LocalBounds.Left + (1 - Setting.ItemScale) * first.LocalBounds.Left : delta;
                }
                else
                    actualMoveDistance = delta;
            }
            else if (delta < 0)
            {
                // The last child counts only when the displayed children end at the final data
                // item.
                DisplayObject last = firstVisibleItemIndex + displayChildren.Length == ItemCount ? displayChildren[displayChildren.Length - 1] : null;
                if (last != null)
                {
                    float lastFirstMainItemDistance = GetLastFirstMainItemDistance();
                    if (applyElasticDistance)
                    {
                        float elasticDistance = Math.Min(Setting.ElasticBoundsDistance, last.LocalBounds.Width);
                        // The trailing edge is the last child's left edge plus
                        // GetLastItemsMaxWidth. The bound is the view's right edge, shifted by
                        // GetLastFirstMainItemDistance and pulled in by the elastic margin.
                        if (last.X + last.LocalBounds.Left - (1 - Setting.ItemScale) * last.LocalBounds.Left + GetLastItemsMaxWidth() + delta < Setting.ViewBounds.Right - elasticDistance + lastFirstMainItemDistance)
                            actualMoveDistance = Setting.ViewBounds.Right - elasticDistance + lastFirstMainItemDistance - last.X - last.LocalBounds.Left + (1 - Setting.ItemScale) * last.LocalBounds.Left - GetLastItemsMaxWidth();
                        else
                            actualMoveDistance = delta;
                    }
                    else
                    {
                        // Without elasticity the comparison is inclusive, so an exact hit also
                        // returns the computed distance, which then equals delta.
                        if (last.X + last.LocalBounds.Left - (1 - Setting.ItemScale) * last.LocalBounds.Left + GetLastItemsMaxWidth() + delta <= Setting.ViewBounds.Right + lastFirstMainItemDistance)
                            actualMoveDistance = Setting.ViewBounds.Right + lastFirstMainItemDistance - last.X - last.LocalBounds.Left + (1 - Setting.ItemScale) * last.LocalBounds.Left - GetLastItemsMaxWidth();
                        else
                            actualMoveDistance = delta;
                    }
                }
                else
                    actualMoveDistance = delta;
            }
            return actualMoveDistance;
        }
    }
}
