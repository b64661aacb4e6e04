/*
 * Wraps two account-scoped platform calls: reading an account's CRM configuration, and sending or
 * fetching messages on a named transport. Both classes keep the session they were built with and
 * send each request through Session.JsonRequest. The request's scope, "config" or "message", is
 * what the token step uses. Paths carry the credential URL-encoded, so "device_id:abc" appears as
 * "device_id%3Aabc".
 */
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>The CRM configuration of an account (config service, crm/{credential}).</summary>
    public class Crm
    {
        private readonly Session session;

        public Crm(Session session, Credential credential)
        {
            this.session = session;
            Credential = credential;
        }

        public Credential Credential { get; }

        public JObject Config { get; private set; }

        public async Task<JObject> Refresh(CancellationToken ct)
        {
            using (var request = new FedRequestMessage(OnlineService.Configuration, "crm/" + Credential.ToUrlEncodedString(), session, "config"))
            {
                var response = await session.JsonRequest(request, ct);
                // Each call replaces Config. A reply whose body is not a JSON object leaves Config
                // as an empty object rather than null.
                Config = response.Token as JObject ?? new JObject();
                return Config;
            }
        }
    }

    /// <summary>Messages between accounts over one transport (message service, messages/{transport}/{credential}).</summary>
    public class Messaging
    {
        private readonly Session session;

        public Messaging(Session session, string transport)
        {
            this.session = session;
            Transport = transport;
        }

        public string Transport { get; }

        private string Path(Credential credential)
        {
            // Both segments are escaped, so a transport name containing a slash stays a single
            // path segment.
            return "messages/{0}/{1}".Fmt(System.Uri.EscapeDataString(Transport), credential.ToUrlEncodedString());
        }

        public async Task Send(Credential to, string message, CancellationToken ct)
        {
            // A POST with no content, so the message parameter goes into the form body.
            using (var request = new FedRequestMessage(OnlineService.Message, Path(to), session, "message") { Method = System.Net.Http.HttpMethod.Post })
            {
                request.Parameters["message"] = message;
                await session.JsonRequest(request, ct);
            }
        }

        public async Task<JArray> Receive(CancellationToken ct)
        {
            // Reads the session's own inbox through the "me" credential. A reply that is not an
            // array yields an empty array.
            using (var request = new FedRequestMessage(OnlineService.Message, Path(Credential.Me), session, "message"))
            {
                var response = await session.JsonRequest(request, ct);
                return response.Token as JArray ?? new JArray();
            }
        }
    }
}
