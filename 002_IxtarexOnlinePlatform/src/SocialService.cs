/*
 * Calls the social endpoints for events, rewards, connections and pending connection requests.
 * Each method builds a request through SocialApi, sends it with JsonRequest or
 * Federation.SendRequest, and maps the JSON token into result objects. Most readers turn a null
 * token into an empty object or list instead of null. MakeChoiceOnPendingRequest instead logs
 * failures and returns null.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Logs;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
    public class SocialService : Service
    {
        public async Task<SocialEvent> GetEvent(string eventId, string lang, CancellationToken ct)
        {
            using (var request = SocialApi.GetEventRequest(Session, eventId, lang))
            {
                var response = await JsonRequest(request, ct);
                return new SocialEvent(response.Token);
            }
        }

        public async Task<List<SocialEvent>> GetEvents(IEnumerable<string> eventIDs, string lang, CancellationToken ct)
        {
            using (var request = SocialApi.GetEventsRequest(Session, eventIDs, lang))
            {
                var response = await JsonRequest(request, ct);
                var body = response.Token;
                var events = new List<SocialEvent>();
                // An empty reply has no values and yields an empty list. Otherwise each child
                // token becomes one SocialEvent.
                if (body.HasValues)
                {
                    foreach (var ev in body.Children())
                    {
                        events.Add(new SocialEvent(ev));
                    }
                }

                return events;
            }
        }

        /// <summary>
        /// Takes the credential as a plain string defaulting to "me" and returns the raw token
        /// unparsed.
        /// </summary>
        public async Task<JToken> GetEventRewards(string eventId, CancellationToken ct, string credential = "me")
        {
            using (var request = SocialApi.GetAwardParticipantsRequest(Session, eventId, credential))
            {
                var response = await JsonRequest(request, ct);
                return response.Token;
            }
        }

        public async Task<SocialRequestObject> GetAddConnectionRequest(Credential targetCredential,
            string connectionType = "friend", Credential? requesterCredential = null, bool requiredApproval = true,
            bool alertKairos = false, CancellationToken ct = default(CancellationToken))
        {
            SocialRequestObject connectionRequest = null;
            using (var request = SocialApi.GetAddConnectionRequest(Session, targetCredential, connectionType,
                requesterCredential, requiredApproval, alertKairos))
            {
                var response = await JsonRequest(request, ct);
                connectionRequest = response.Token?.ToObject<SocialRequestObject>();
            }

            // A null token still gives the caller a non-null, empty SocialRequestObject.
            return connectionRequest ?? new SocialRequestObject();
        }

        public async Task<List<SocialConnection>> ListConnections(string connectionType = "friend",
            TimeSpan? timeSinceLastLogin = null, uint? limit = null, bool? online = null,
            CancellationToken ct = default(CancellationToken))
        {
            var socialConnections = new List<SocialConnection>();
            using (var request =
                SocialApi.GetConnectionListRequest(Session, connectionType, timeSinceLastLogin, limit, online))
            {
                var response = await JsonRequest(request, ct);
                var dataToken = response.Token;
                // Only an array reply is read, and any entry that is not a JSON object is skipped.
                // Any other shape returns an empty list.
                if (dataToken is JArray)
                {
                    foreach (var item in (JArray)dataToken)
                    {
                        if (item is JObject)
                        {
                            var conn = item.ToObject<SocialConnection>();
                            socialConnections.Add(conn);
                        }
                    }
                }
            }

            return socialConnections;
        }

        public async Task<List<SocialRequestObject>> GetPendingRequests(string requestType = null,
            uint? limit = null, uint? offset = null,
            CancellationToken ct = default(CancellationToken),
            string status = null)
        {
            List<SocialRequestObject> connectionRequests = null;
            using (var request = SocialApi.GetPendingRequests(Session, requestType, limit, offset, status))
            {
                var response = await JsonRequest(request, ct);
                connectionRequests = response.Token?.ToObject<List<SocialRequestObject>>();
            }

            // A null token becomes an empty list, so callers never receive null.
            return connectionRequests ?? new List<SocialRequestObject>();
        }

        public async Task<List<SocialRequestObject>> GetSentPendingRequests(string requestType = null,
            uint? limit = null, uint? offset = null,
            CancellationToken ct = default(CancellationToken))
        {
            List<SocialRequestObject> socialRequestObjects = null;
            using (var request = SocialApi.GetSentPendingRequests(Session, requestType, limit, offset))
            {
                var response = await JsonRequest(request, ct);
                socialRequestObjects = response.Token?.ToObject<List<SocialRequestObject>>();
            }

            return socialRequestObjects ?? new List<SocialRequestObject>();
        }

        public async Task CancelSentPendingRequest(string requestId, CancellationToken ct)
        {
            using (var request = SocialApi.CancelSentPendingRequest(Session, requestId))
            {
                // The server's reply is awaited but not inspected.
                await Session.Federation.SendRequest(request, ct);
            }
        }

        public async Task GetDeleteConnectionRequest(Credential targetCredential,
            string connectionType = "friend",
            CancellationToken ct = default(CancellationToken))
        {
            // Sends the delete and discards the reply. Errors from SendRequest are not caught
            // here.
            using (var request = SocialApi.GetDeleteConnectionRequest(Session, targetCredential, connectionType))
            {
                await Session.Federation.SendRequest(request, ct);
            }
        }

        public async Task<SocialRequestObject> MakeChoiceOnPendingRequest(SocialApi.RequestOperation op,
            string requestId, CancellationToken ct)
        {
            SocialRequestObject pendingAnswer = null;
            using (var request = SocialApi.MakeChoiceOnPendingRequest(Session, op, requestId))
            {
                // Any failure is logged and swallowed, so null means either an error or an empty
                // reply.
                try
                {
                    var response = await JsonRequest(request, ct);
                    pendingAnswer = response.Token?.ToObject<SocialRequestObject>();
                }
                catch (Exception e)
                {
                    Log.Error(string.Format("{0}.MakeChoiceOnPendingRequest", nameof(SocialService)),
                        nameof(SocialService), null, e);
                }
            }

            return pendingAnswer;
        }
    }
}
