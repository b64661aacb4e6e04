/*
 * Scroll bar built from track and handle sprites supplied by the caller, which replace the
 * inherited slot and handle and become its children; RefreshBounds reruns the inherited layout.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine;

namespace UserInterface.Components
{
    public class ScrollSliderBase : ScrollBar
    {
        public Sprite Handle
        {
            get { return handle; }
        }

        public Sprite Track
        {
            get { return slot; }
        }

        public ScrollSliderBase(Sprite track, Sprite handle) : base()
        {
            this.slot = track;
            this.handle = handle;

            AddChild(slot);
            AddChild(handle);
        }

        public void RefreshBounds()
        {
            GetBoundsAndMoveItAllAround();
        }
    }
}
