/*
 * Near-invisible touch area that turns a drag into step-by-step position deltas passed to
 * MoveMethod. A touch begin records the stage position and subscribes to the stage's capture
 * events. Each move then reports the change since the previous one, and a touch end or removal
 * from the stage unsubscribes. While a drag is active, events that target anything else are
 * stopped, so other controls do not react to it.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using System;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Components
{
    public class SlideZone : ControlBase
    {
        public Action<Vector2> MoveMethod { get; set; }
        public Vector2 LastPosition { get; set; }

        public bool DoSlide { get; set; } = true;

        public SlideZone(float width, float height) : base()
        {
            Graphics.Clear();
            Graphics.BeginFill(0xFF00U);
            Graphics.DrawRect(0f, 0f, width, height);
            Graphics.EndFill();

            // The alpha is tiny but not zero, so the filled rectangle stays in place while being
            // practically invisible.
            Alpha = .0001f;

            AddedToStage += AddedToStageHandler;
            RemovedFromStage += RemovedFromStageHandler;
        }

        private void AddedToStageHandler(object sender, EventArgs e)
        {
            // TouchBegin is only subscribed while the zone is on the stage, matching its removal
            // in RemovedFromStageHandler.
            TouchBegin += TouchBeginHandler;
        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            TouchBegin -= TouchBeginHandler;
            RemoveTouchCaptureListeners();
        }

        private void TouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            LastPosition = touchEvent.StagePos;
            // Removing first keeps a second touch begin from subscribing the handlers twice.
            RemoveTouchCaptureListeners();
            AddTouchCaptureListeners();
        }

        private void StageTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            RemoveTouchCaptureListeners();
        }

        private void StageTouchMoveHandler(object sender, TouchEventArgs touchEvent)
        {
            // Example: a last position of (100, 50) and a move at (110, 45) give a delta of (10,
            // -5), and (110, 45) becomes the new reference.
            Vector2 delta = touchEvent.StagePos - LastPosition;
            LastPosition = touchEvent.StagePos;

            MoveMethod?.Invoke(delta);
        }

        private void AddTouchCaptureListeners()
        {
            Stage.CaptureTouchBegin += StageCaptureTouchHandler;
            Stage.CaptureTouchEnd += StageCaptureTouchHandler;
            Stage.CaptureTouchTap += StageCaptureTouchHandler;
            Stage.CaptureTouchHold += StageCaptureTouchHandler;
            Stage.CaptureTouchMove += StageCaptureTouchHandler;
            Stage.CaptureTouchOver += StageCaptureTouchHandler;
            Stage.CaptureTouchOut += StageCaptureTouchHandler;
        }

        private void RemoveTouchCaptureListeners()
        {
            Stage.CaptureTouchBegin -= StageCaptureTouchHandler;
            Stage.CaptureTouchEnd -= StageCaptureTouchHandler;
            Stage.CaptureTouchTap -= StageCaptureTouchHandler;
            Stage.CaptureTouchHold -= StageCaptureTouchHandler;
            Stage.CaptureTouchMove -= StageCaptureTouchHandler;
            Stage.CaptureTouchOver -= StageCaptureTouchHandler;
            Stage.CaptureTouchOut -= StageCaptureTouchHandler;
        }

        private void StageCaptureTouchHandler(object sender, TouchEventArgs touchEvent)
        {
            // With DoSlide false, moves are ignored, but END still ends the drag and propagation
            // is still stopped.
            if (touchEvent.Type == TouchEventArgs.TouchType.MOVE && DoSlide)
            {
                StageTouchMoveHandler(this, touchEvent);
            }
            else if (touchEvent.Type == TouchEventArgs.TouchType.END)
            {
                StageTouchEndHandler(this, touchEvent);
            }

            if (touchEvent.Target != this)
            {
                touchEvent.StopImmediatePropaggation();
            }
        }
    }
}
