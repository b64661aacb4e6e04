/*
 * Describes what a tutorial step points at: an id, a display object, an x/y offset and mask
 * bounds, plus a free setup parameter. The shorter constructors chain to the full one, defaulting
 * to an empty id, no display object, zero offsets and Rectangle.Invalid bounds.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Bridges.Tutorial
{
    public class TutorialTarget
    {
        public String Id { get; set; }
        public DisplayObject DisplayObject { get; set; }
        public float OffsetX { get; set; }
        public float OffsetY { get; set; }
        public Rectangle MaskBounds { get; set; }
        /// <summary>
        /// No constructor sets this, so it stays null until assigned.
        /// </summary>
        public Object SetupParam { get; set; }

        public TutorialTarget() : this("", null) { }
        public TutorialTarget(String id, DisplayObject displayObject) : this(id, displayObject, 0f, 0f, Rectangle.Invalid) { }
        public TutorialTarget(String id, DisplayObject displayObject, float offsetX, float offsetY, Rectangle maskBounds)
        {
            this.Id = id;
            this.DisplayObject = displayObject;
            this.OffsetX = offsetX;
            this.OffsetY = offsetY;
            this.MaskBounds = maskBounds;
        }
    }
}
