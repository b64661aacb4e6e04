/*
 * Raises three notifications (debug change, CRM refresh, inbox refresh) as plain C# events; each
 * Dispatch method calls its event's subscribers with this dispatcher as sender and a newly built
 * Event.
 */
using Ixtarex.Engine.UI.Flash.Events;

namespace UserInterface.Managers
{
    public class GlobalEventDispatcher : EventDispatcher
    {
#region Events

        public delegate void GenericEventHandler(EventDispatcher sender, Event e);

        public event GenericEventHandler DebugChanged;

        public void DispatchDebugChanged()
        {
            // The null-conditional invoke makes dispatching a no-op when nobody has subscribed, so
            // callers need no check first.
            DebugChanged?.Invoke(this, new Event(false, false));
        }

        public event GenericEventHandler OnCrmRefreshed;

        public void DispatchOnCrmRefreshed()
        {
            OnCrmRefreshed?.Invoke(this, new Event(false, false));
        }

		public event GenericEventHandler OnInboxRefreshed;

		public void DispatchOnInboxRefreshed()
		{
			OnInboxRefreshed?.Invoke(this, new Event(false, false));
		}

		#endregion
    }
}
