/*
 * Keeps one Crm object per credential, built on first request with the service's Session and
 * reused on later calls.
 */
using System.Collections.Generic;
using Ixtarex.Logs;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
    public class CrmService : Service
    {
        private Dictionary<Credential, Crm> configurations = new Dictionary<Credential, Crm>();

        /// <summary>
        /// Shortcut for the current user's Crm.
        /// </summary>
        public Crm GetCRM()
        {
            return GetCRM(Credential.Me);
        }

        public Crm GetCRM(Credential credential)
        {
            if (!configurations.ContainsKey(credential))
            {
                configurations[credential] = new Crm(Session, credential);
            }

            return configurations[credential];
        }
    }
}
