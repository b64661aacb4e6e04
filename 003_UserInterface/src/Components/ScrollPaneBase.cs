/*
 * Scroll pane that, once a drag starts, listens to the stage's capture events and stops touch
 * events aimed outside itself, so controls around it do not react during a scroll. The listeners
 * are added on touch begin and removed on touch end or when the pane leaves the stage. IsLocked
 * keeps a drag from starting at all.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using System;
using UserInterface.Utilities;

namespace UserInterface.Components
{
    public class ScrollPaneBase : ScrollPane
    {    
        public bool IsLocked { get; set; }
        public bool PreventEventPropagation { get; set; } = true;

        public ScrollPaneBase()
        {
            RemovedFromStage += RemovedFromStageHandler;
        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            RemoveTouchListeners();
        }

        private void RemoveTouchListeners()
        {
            Stage.CaptureTouchHold -= StageCaptureTouchHandler;
            Stage.CaptureTouchMove -= StageCaptureTouchHandler;
            Stage.CaptureTouchOut -= StageCaptureTouchHandler;
            Stage.CaptureTouchOver -= StageCaptureTouchHandler;
            Stage.CaptureTouchEnd -= StageCaptureTouchEndHandler;
        }

        protected override void TouchBeginHandler(System.Object sender, TouchEventArgs touchEvent)
        {
            // Returning before the base handler means a locked pane neither scrolls nor adds stage
            // listeners.
            if (IsLocked)
            {
                return;
            }

            base.TouchBeginHandler(sender, touchEvent);
            this.Stage.CaptureTouchHold += StageCaptureTouchHandler;
            this.Stage.CaptureTouchMove += StageCaptureTouchHandler;
            this.Stage.CaptureTouchOut += StageCaptureTouchHandler;
            this.Stage.CaptureTouchOver += StageCaptureTouchHandler;
            this.Stage.CaptureTouchEnd += StageCaptureTouchEndHandler;
        }

        private void StageCaptureTouchHandler(object sender, TouchEventArgs touchEvent)
        {
            CheckPreventPropagation(touchEvent);
        }

        private void StageCaptureTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The listeners are removed before the check, so the end event itself is still
            // filtered but later events are not.
            RemoveTouchListeners();
            CheckPreventPropagation(touchEvent);
        }

        private void CheckPreventPropagation(TouchEventArgs touchEvent)
        {
            // Events on this pane or its children pass; other events are stopped only while
            // PreventEventPropagation is true, which is its default.
            if(PreventEventPropagation && !DisplayObjectUtilities.IsDisplayObjectOrChildOf(touchEvent.Target as DisplayObject, this))
            {
                touchEvent.StopImmediatePropaggation();
            }
        }
    }
}
