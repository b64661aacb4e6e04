using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.Utilities
{
    public static class PositionUtilities
    {
        /// <summary>
        /// Moves and sizes target so that it covers the whole stage, whatever the scale and offset
        /// of its parents. With snapToPixels the position is floored and the size ceiled, so no
        /// fraction of the stage stays uncovered.
        /// </summary>
        public static void SetFullScreen(this DisplayObject target, Stage stage, bool snapToPixels = false)
        {
            SetFullScreen(target, stage, 0f, 0f, 0f, 0f);
            if (snapToPixels)
            {
                float x = (float)Math.Floor(target.X);
                float y = (float)Math.Floor(target.Y);
                target.Width = (float)Math.Ceiling(target.Width + target.X - x);
                target.Height = (float)Math.Ceiling(target.Height + target.Y - y);
                target.X = x;
                target.Y = y;
            }
        }

        /// <summary>
        /// Covers the stage grown by the given margins (in the parent's units).
        /// </summary>
        public static void SetFullScreen(this DisplayObject target, Stage stage, float left, float top, float right, float bottom)
        {
            if (target == null || stage == null)
            {
                return;
            }
            Rectangle area = new Rectangle(0, 0, stage.StageWidth, stage.StageHeight);
            if (target.Parent != null && target.Parent != stage)
            {
                area = target.Parent.GlobalToLocal(area);
            }
            target.X = area.X - left;
            target.Y = area.Y - top;
            target.Width = area.Width + left + right;
            target.Height = area.Height + top + bottom;
        }

        /// <summary>
        /// Puts text right of icon, distance apart; iconBounds is the icon's box in its own units.
        /// A given iconX moves the icon there first. With centerVertically the text's middle lines
        /// up with the icon's middle.
        /// </summary>
        public static void AlignTextWithIcon(Textfield text, DisplayObject icon, Rectangle iconBounds, float distance, bool centerVertically, float? iconX = null)
        {
            if (text == null || icon == null)
            {
                return;
            }
            if (iconX.HasValue)
            {
                icon.X = iconX.Value;
            }
            text.X = icon.X + (iconBounds.X + iconBounds.Width) * icon.ScaleX + distance;
            if (centerVertically)
            {
                text.Y = icon.Y + (iconBounds.Y + iconBounds.Height * 0.5f) * icon.ScaleY - text.Height * 0.5f;
            }
        }

        /// <summary>
        /// As above, with the icon's bounds measured in its parent.
        /// </summary>
        public static void AlignTextWithIcon(Textfield text, DisplayObject icon, float distance, bool centerVertically, float? iconX = null)
        {
            if (text == null || icon == null)
            {
                return;
            }
            if (iconX.HasValue)
            {
                icon.X = iconX.Value;
            }
            Rectangle bounds = icon.Parent != null ? icon.GetBounds(icon.Parent) : new Rectangle(icon.X, icon.Y, icon.Width, icon.Height);
            text.X = bounds.X + bounds.Width + distance;
            if (centerVertically)
            {
                text.Y = bounds.Y + bounds.Height * 0.5f - text.Height * 0.5f;
            }
        }

        public static float GetDistance(float x1, float y1, float x2, float y2)
        {
            float dx = x2 - x1;
            float dy = y2 - y1;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// Angle in degrees of the line from (x1, y1) to (x2, y2): 0 points right, 90 down.
        /// </summary>
        public static float GetRotationAngle(float x1, float y1, float x2, float y2)
        {
            return (float)(Math.Atan2(y2 - y1, x2 - x1) * 180.0 / Math.PI);
        }
    }
}
