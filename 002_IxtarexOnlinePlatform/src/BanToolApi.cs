/*
 * Builds the staff ban tool's requests to the authentication service and defines the data a ban
 * campaign is created from. Request is the shared step: it fixes the service, path, method and the
 * auth scope, and it adds the staff credential and password to every request. The Retrieve methods
 * only build the request and return it for the caller to send. BanToolCampaign.CreateCampaign
 * builds its request the same way and adds the users, sanctions and comment. It then sends the
 * request through the session and disposes of it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// Requests of the staff ban tool (auth service): bantool/campaigns, bantool/actions,
    /// bantool/assets and bantool/reasons, each signed with the staff credential and password.
    /// </summary>
    public static class BanToolApi
    {
        /// <summary>
        /// Each ban tool request carries the staff credential and password as parameters, next to
        /// the session's own authentication.
        /// </summary>
        internal static FedRequestMessage Request(Session session, HttpMethod method, string path, string staffCredential, string staffPassword)
        {
            var request = new FedRequestMessage(OnlineService.Authentication, path, session, "auth") { Method = method };
            request.Parameters["staff_credential"] = staffCredential;
            request.Parameters["staff_password"] = staffPassword;
            return request;
        }

        /// <summary>
        /// Each filter is set straight from its argument. The two dates are written in the
        /// invariant round-trip (ISO 8601) format, and null dates stay null. page_limit and
        /// account_types are added only when given, with the account types joined by commas, so
        /// {"a", "b"} becomes "a,b".
        /// </summary>
        public static FedRequestMessage RetrieveCampaigns(Session session, string staffCredential, string staffPassword, int page, string id, string creatorEmailAddress,
            string action, DateTime? startDate, DateTime? endDate, int? pageLimit, List<string> campaignAccountsType)
        {
            var request = Request(session, HttpMethod.Get, "bantool/campaigns", staffCredential, staffPassword);
            request.Parameters["page"] = page;
            request.Parameters["id"] = id;
            request.Parameters["creator"] = creatorEmailAddress;
            request.Parameters["action"] = action;
            request.Parameters["start_date"] = startDate?.ToString("o", CultureInfo.InvariantCulture);
            request.Parameters["end_date"] = endDate?.ToString("o", CultureInfo.InvariantCulture);
            if (pageLimit.HasValue)
                request.Parameters["page_limit"] = pageLimit.Value;
            if (campaignAccountsType != null)
                request.Parameters["account_types"] = string.Join(",", campaignAccountsType);
            return request;
        }

        public static FedRequestMessage RetrieveActions(Session session, string staffCredential, string staffPassword)
        {
            return Request(session, HttpMethod.Get, "bantool/actions", staffCredential, staffPassword);
        }

        public static FedRequestMessage RetrieveAssets(Session session, string staffCredential, string staffPassword)
        {
            return Request(session, HttpMethod.Get, "bantool/assets", staffCredential, staffPassword);
        }

        public static FedRequestMessage RetrieveReasons(Session session, string staffCredential, string staffPassword)
        {
            return Request(session, HttpMethod.Get, "bantool/reasons", staffCredential, staffPassword);
        }
    }

    /// <summary>
    /// One target of a campaign, serialized as an object with credential and reason fields.
    /// </summary>
    public class SuspiciousUser
    {
        [JsonProperty("credential")]
        public Credential Credential { get; set; }

        [JsonProperty("reason")]
        public string Reason { get; set; }
    }

    /// <summary>A ban campaign: sanctions applied at once to a list of users.</summary>
    public class BanToolCampaign
    {
        /// <summary>
        /// Sent by enum name in the campaign's actions parameter.
        /// </summary>
        public enum SanctionType
        {
            Warning,
            ChatBan,
            Ban,
        }

        private readonly Session session;

        public BanToolCampaign(Session session)
        {
            this.session = session;
        }

        /// <summary>
        /// Users go as one JSON array of credential and reason objects. Sanctions go as their enum
        /// names joined by commas, so Warning then Ban gives "Warning,Ban". The reply is awaited
        /// but not returned, so failures surface only as exceptions from the request.
        /// </summary>
        public async Task CreateCampaign(CancellationToken ct, string staffCredential, string staffPassword, List<SuspiciousUser> users, List<SanctionType> actions, string comment)
        {
            using (var request = BanToolApi.Request(session, HttpMethod.Post, "bantool/campaigns", staffCredential, staffPassword))
            {
                request.Parameters["users"] = JsonConvert.SerializeObject(users);
                request.Parameters["actions"] = string.Join(",", actions.Select(x => x.ToString()));
                request.Parameters["comment"] = comment;
                await session.JsonRequest(request, ct);
            }
        }
    }
}
