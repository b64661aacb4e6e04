using System;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Utilities
{
    /// <summary>
    /// Builds plain shapes with Graphics. Every method draws into target when one is given (after
    /// clearing it) or into a new Sprite, and returns the sprite drawn into.
    /// Plain colours are 0xRRGGBB and drawn opaque; the outlined shapes take 0xAARRGGBB, so 0 is a
    /// fully transparent fill.
    /// </summary>
    public static class Draw
    {
        private const uint OPAQUE = 0xFF000000;

        private static Sprite Begin(Sprite target)
        {
            Sprite sprite = target ?? new Sprite();
            sprite.Graphics.Clear();
            return sprite;
        }

        public static Sprite DrawRectangle(float width, float height, uint? color = null, Sprite target = null)
        {
            return DrawRectangle(0f, 0f, width, height, color, target);
        }

        public static Sprite DrawRectangle(Rectangle rect, uint? color = null, Sprite target = null)
        {
            return DrawRectangle(rect.X, rect.Y, rect.Width, rect.Height, color, target);
        }

        /// <summary>
        /// Without a colour the rectangle is black.
        /// </summary>
        public static Sprite DrawRectangle(float x, float y, float width, float height, uint? color = null, Sprite target = null)
        {
            Sprite sprite = Begin(target);
            sprite.Graphics.BeginFill(Color32.FromARGB(OPAQUE | (color ?? 0u)));
            sprite.Graphics.DrawRect(x, y, width, height);
            sprite.Graphics.EndFill();
            return sprite;
        }

        public static Sprite DrawRectangleWithOutline(Rectangle rect, uint color, uint lineColor, float lineWidth, bool fill, Sprite target = null)
        {
            return DrawRectangleWithOutline(rect.X, rect.Y, rect.Width, rect.Height, color, lineColor, lineWidth, fill, target);
        }

        /// <summary>
        /// The fill is drawn only when fill is true; a line width of 0 draws no outline.
        /// </summary>
        public static Sprite DrawRectangleWithOutline(float x, float y, float width, float height, uint color, uint lineColor, float lineWidth, bool fill, Sprite target = null)
        {
            Sprite sprite = Begin(target);
            Graphics g = sprite.Graphics;
            if (fill)
            {
                g.BeginFill(Color32.FromARGB(color));
                g.DrawRect(x, y, width, height);
                g.EndFill();
            }
            if (lineWidth > 0)
            {
                g.LineStyle(Color32.FromARGB(lineColor), lineWidth);
                g.MoveTo(x, y);
                g.LineTo(x + width, y);
                g.LineTo(x + width, y + height);
                g.LineTo(x, y + height);
                g.LineTo(x, y);
            }
            return sprite;
        }

        public static Sprite DrawRoundRectangle(float width, float height, float ellipse, uint? color = null, Sprite target = null)
        {
            return DrawRoundRectangle(0f, 0f, width, height, ellipse, color, target);
        }

        public static Sprite DrawRoundRectangle(float x, float y, float width, float height, float ellipse, uint? color = null, Sprite target = null)
        {
            Sprite sprite = Begin(target);
            sprite.Graphics.BeginFill(Color32.FromARGB(OPAQUE | (color ?? 0u)));
            sprite.Graphics.DrawRoundRect(x, y, width, height, ellipse, ellipse);
            sprite.Graphics.EndFill();
            return sprite;
        }

        /// <summary>
        /// An unfilled frame of the given size; ellipse rounds its corners.
        /// </summary>
        public static Sprite DrawOutline(float width, float height, float ellipse = 0f, uint color = 0xFFFFFF, float lineWidth = 1f, Sprite target = null)
        {
            Sprite sprite = Begin(target);
            sprite.Graphics.LineStyle(Color32.FromARGB(OPAQUE | color), lineWidth);
            sprite.Graphics.DrawRoundRect(0f, 0f, width, height, ellipse, ellipse);
            return sprite;
        }

        /// <summary>
        /// The circle is centred on the sprite's origin.
        /// </summary>
        public static Sprite DrawCircle(float radius, uint? color = null, Sprite target = null)
        {
            Sprite sprite = Begin(target);
            sprite.Graphics.BeginFill(Color32.FromARGB(OPAQUE | (color ?? 0u)));
            sprite.Graphics.DrawCircle(0f, 0f, radius);
            sprite.Graphics.EndFill();
            return sprite;
        }

        public static Sprite DrawCircleWithOutline(float radius, uint color, uint lineColor, float lineWidth, bool fill, Sprite target = null)
        {
            Sprite sprite = Begin(target);
            Graphics g = sprite.Graphics;
            if (fill)
            {
                g.BeginFill(Color32.FromARGB(color));
                g.DrawCircle(0f, 0f, radius);
                g.EndFill();
            }
            if (lineWidth > 0)
            {
                g.LineStyle(Color32.FromARGB(lineColor), lineWidth);
                g.DrawCircle(0f, 0f, radius);
            }
            return sprite;
        }

        /// <summary>
        /// A pie slice of the bitmap from startAngle to endAngle (degrees, clockwise from the top),
        /// centred on (radius, radius) so a square bitmap of side 2 * radius is cut as a gauge.
        /// The edge is a polygon with one point every angleStep degrees.
        /// </summary>
        public static Sprite DrawArc(BitmapData bitmapData, float radius, float startAngle, float endAngle, bool clear, float angleStep, Sprite target = null)
        {
            Sprite sprite = target ?? new Sprite();
            Graphics g = sprite.Graphics;
            if (clear)
            {
                g.Clear();
            }
            if (endAngle <= startAngle || bitmapData == null)
            {
                return sprite;
            }
            g.BeginBitmapFill(bitmapData, new Matrix(), false);
            g.MoveTo(radius, radius);
            for (float angle = startAngle; ; angle += angleStep)
            {
                float a = Math.Min(angle, endAngle);
                double rad = (a - 90f) * Math.PI / 180.0;
                g.LineTo(radius + radius * (float)Math.Cos(rad), radius + radius * (float)Math.Sin(rad));
                if (a >= endAngle)
                {
                    break;
                }
            }
            g.LineTo(radius, radius);
            g.EndFill();
            return sprite;
        }
    }
}
