using System.Collections.Generic;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// Each call returns a new Messaging for the transport; the dictionary is not consulted.
    /// </summary>
    public class MessagingService : Service
    {
        private Dictionary<string, Messaging> messaging = new Dictionary<string, Messaging>();

        public Messaging GetMessaging(string transport)
        {
            return new Messaging(Session, transport);
        }
    }
}
