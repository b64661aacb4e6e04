using System.Collections.Generic;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// Caches one Messaging per transport, so repeated calls return the same instance.
    /// </summary>
    public class MessagingService : Service
    {
        private Dictionary<string, Messaging> messaging = new Dictionary<string, Messaging>();

        public Messaging GetMessaging(string transport)
        {
            if (!messaging.ContainsKey(transport))
            {
                messaging[transport] = new Messaging(Session, transport);
            }

            return messaging[transport];
        }
    }
}
