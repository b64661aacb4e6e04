/*
 * Builds a highlight target by copying a tutorial target's id, display object, offsets, mask
 * bounds and setup parameter. It then records where that display object sits in the display tree:
 * its parent, mask, position and index among the parent's children.
 */
using Ixtarex.Engine;
using UserInterface.Bridges.Tutorial;

namespace UserInterface.Managers
{
    public class TutorialHighlightTarget : TutorialTarget
    {
        public Ixtarex.Engine.UI.Flash.Display.DisplayObjectContainer OriginalParent { get; set; }

        public Ixtarex.Engine.UI.Flash.Display.DisplayObject OriginalMask { get; set; }

        public Ixtarex.Engine.UI.Flash.Geom.Vector2 OriginalPosition { get; set; }

        public int OriginalChildIndex { get; set; }

        public Ixtarex.Engine.UI.Flash.Display.DisplayObject TutorialMask { get; set; }

        public TutorialHighlightTarget(TutorialTarget originTarget)
        {
            // When the source target, its display object or that object's parent is null, nothing
            // is copied or recorded, so every property keeps its default.
            if (originTarget == null || originTarget.DisplayObject == null || originTarget.DisplayObject.Parent == null)
                return;

            this.Id = originTarget.Id;
            this.DisplayObject = originTarget.DisplayObject;
            this.OffsetX = originTarget.OffsetX;
            this.OffsetY = originTarget.OffsetY;
            this.MaskBounds = originTarget.MaskBounds;    
            this.SetupParam = originTarget.SetupParam;
            
            this.OriginalParent = this.DisplayObject.Parent;
            this.OriginalMask = this.DisplayObject.Mask;
            this.OriginalPosition = new Ixtarex.Engine.UI.Flash.Geom.Vector2(this.DisplayObject.X, this.DisplayObject.Y);
            // The guard above ensures a parent exists for this lookup.
            this.OriginalChildIndex = this.OriginalParent.GetChildIndex(this.DisplayObject);
        }
    }
}
