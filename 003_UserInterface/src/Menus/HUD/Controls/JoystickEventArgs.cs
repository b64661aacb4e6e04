/*
 * Carries one joystick event through the event system. It holds one of nine event kinds, a ratio
 * vector, and flags for the dragging, disabled and AI-locked states. All fields are readonly and
 * set once in the constructor.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Menus.HUD.Controls
{
    public class JoystickEventArgs : Event
    {
        public enum JoystickEventType
        {
            PRESS,
            UPDATE,
            RELEASE,
            CANCEL_OVER,
            CANCEL_OUT,
            CANCEL_RELEASE,
            LOCK_OVER,
            LOCK_OUT,
            LOCK_RELEASE
        }

        public readonly JoystickEventType Type;

        public readonly Vector2 Ratio;

        public readonly bool IsDragging;
        
        public readonly bool IsDisabled;

        public readonly bool IsAILocked;

        /// <summary>
        /// Bubbles and cancelable default to true and are passed on to the base Event; the other
        /// values are stored as given.
        /// </summary>
        public JoystickEventArgs(JoystickEventType type, bool bubbles = true, bool cancelable = true,
            Vector2 ratio = default(Vector2), bool isDragging = false, bool isDisabled = false, bool isAILocked = false) : base(bubbles, cancelable)
        {
            Type = type;
            Ratio = ratio;
            IsDragging = isDragging;
            IsDisabled = isDisabled;
            IsAILocked = isAILocked;
        }
    }
}
