/*
 * Wraps the clan endpoints of the online platform, including creating, leaving, joining, fetching,
 * membership checks and searches. Each method builds a request through ClanApi, disposes it with a
 * using block, sends it through the shared Session and turns the JSON reply into Clan or
 * ClanMember objects. Every Clan handed back gets the service's Session attached, so callers can
 * keep working with it. Some methods throw once the token is cancelled after the reply arrives,
 * while others return null instead.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Logs;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
    public class ClanService : Service
    {
        /// <summary>
        /// Forwards every optional setting unchanged to ClanApi.CreateClan, then deserializes the
        /// reply into a Clan through Session.ObjectRequest.
        /// </summary>
        public async Task<Clan> CreateClan(CancellationToken ct, string clanName, string clanCategory = "Clan",
            string clanDescription = null, int? clanMaxSize = null, ClanMembership clanMembership = null,
            ClanType clanType = null, ClanVisibility clanVisibility = null, string clanAvatarUrl = null,
            int? score = null,
            int? matchmakingScore = null, int? recommendationScore = null, string recommendationFilter = null,
            int? daysOfflineBeforeDemotion = null,
            CustomProperties customParams = null)
        {
            Clan clan;
            using (var request = ClanApi.CreateClan(Session, clanName, clanCategory, clanDescription, clanMaxSize,
                clanMembership, clanType, clanVisibility, clanAvatarUrl, score, matchmakingScore, recommendationScore,
                recommendationFilter, daysOfflineBeforeDemotion, customParams))
            {
                var response = await Session.ObjectRequest<Clan>(request, ct);
                clan = response.Value;
                // Attaches the session to the new clan, as every other Clan-returning method here
                // also does.
                clan.Session = Session;
            }

            return clan;
        }

        public async Task<Clan> LeaveClan(string clanId, CancellationToken ct)
        {
            Log.Debug(string.Format("ClanService.LeaveClan(clanId:{0})", clanId), nameof(ClanService));
            using (var request = ClanApi.LeaveClan(Session, clanId))
            {
                var response = await Session.ObjectRequest<Clan>(request, ct);
                // Throws OperationCanceledException if cancellation came in while the request was
                // running, instead of returning the clan.
                ct.ThrowIfCancellationRequested();
                return response.Value;
            }
        }

        public async Task<Clan> GetClan(CancellationToken ct, string clanId, bool isMyClan)
        {
            Clan clan;
            using (var request = ClanApi.ShowClan(Session, clanId))
            {
                var response = await Session.JsonRequest(request, ct);
                ct.ThrowIfCancellationRequested();
                var body = response.Token as JObject;
                clan = body.ToObject<Clan>();
                // Session is assigned before GetAllMembers is awaited, so the clan already carries
                // the session when that call runs.
                clan.Session = Session;
                // Loads the member list before returning, so GetClan costs at least two round
                // trips.
                await clan.GetAllMembers(ct);
                ct.ThrowIfCancellationRequested();
            }

            return clan;
        }

        /// <summary>
        /// Returns the raw HttpResponseMessage without reading its status, so the caller must check
        /// whether the join succeeded. Only the request is disposed here; the response is not.
        /// </summary>
        public async Task<HttpResponseMessage> JoinClan(CancellationToken ct, string clanId)
        {
            using (var request = ClanApi.JoinClan(Session, clanId, true))
            {
                var response = await Session.Federation.SendRequest(request, ct);
                return response;
            }
        }

        public async Task<ClanMember> GetMemberOfClan(string clanId, Credential credential, CancellationToken ct)
        {
            ClanMember member = null;
            using (var request = ClanApi.CheckMembership(Session, clanId, credential))
            {
                var response = await Session.JsonRequest(request, ct);
                var body = response.Token as JObject;
                // Cancellation here returns null rather than throwing, so callers must handle a
                // null member.
                if (ct.IsCancellationRequested)
                    return null;

                member = body.ToObject<ClanMember>();
            }

            return member;
        }


        /// <summary>
        /// Pages through clans of one category with limit and offset, 100 from offset 0 by default.
        /// Returns null if cancelled once the reply has arrived, otherwise a list with the session
        /// set on each clan.
        /// </summary>
        public async Task<List<Clan>> SearchClan(string category, int limit = 100, int offset = 0,
            bool random = false,
            CancellationToken ct = new CancellationToken())
        {
            var clans = new List<Clan>();
            using (var request = ClanApi.SearchClans(Session, category, limit, offset, random))
            {
                var response = await Session.JsonRequest(request, ct);
                var body = response.Token as JArray;
                if (ct.IsCancellationRequested)
                    return null;

                clans = body.ToObject<List<Clan>>();
                foreach (var clan in clans)
                    clan.Session = Session;
            }

            return clans;
        }

        public async Task<List<Clan>> SearchClanByKeywords(string category, string keywords = null, int limit = 100,
            int offset = 0,
            CancellationToken ct = new CancellationToken())
        {
            // Blank keywords fall back to the plain category search with random turned off. For
            // example, keywords "  " calls SearchClan(category, limit, offset, false, ct).
            if (string.IsNullOrWhiteSpace(keywords))
                return await SearchClan(category, limit, offset, false, ct);

            List<Clan> clans = new List<Clan>();

            using (var request = ClanApi.SearchClansByKeywords(Session, category, keywords, limit, offset))
            {
                var response = await Session.JsonRequest(request, ct);
                var body = response.Token as JArray;
                if (ct.IsCancellationRequested)
                    return null;

                clans = body.ToObject<List<Clan>>();
                foreach (var clan in clans)
                    clan.Session = Session;
            }

            return clans;
        }

        /// <summary>
        /// A null score is passed straight to ClanApi. As with the other searches, cancellation
        /// after the reply yields null.
        /// </summary>
        public async Task<List<Clan>> SearchClansByMatchmakingScore(string category, int limit = 100, int? score = null,
            CancellationToken ct = new CancellationToken())
        {
            List<Clan> clans = new List<Clan>();

            using (var request = ClanApi.SearchClansByMatchmakingScore(Session, category, limit, score))
            {
                var response = await Session.JsonRequest(request, ct);
                var body = response.Token as JArray;
                if (ct.IsCancellationRequested)
                    return null;

                clans = body.ToObject<List<Clan>>();
                foreach (var clan in clans)
                    clan.Session = Session;
            }

            return clans;
        }

        /// <summary>
        /// Takes the token as its first parameter and has no default for it, unlike the other
        /// search methods.
        /// </summary>
        public async Task<List<Clan>> SearchClansByRecommendationScore(CancellationToken ct, string category,
            string filter, int limit = 100, int? score = null)
        {

            List<Clan> clans = new List<Clan>();

            using (var request = ClanApi.SearchClansByRecommendationScore(Session, category, filter, limit, score))
            {
                var response = await Session.JsonRequest(request, ct);
                var body = response.Token as JArray;
                if (ct.IsCancellationRequested)
                    return null;

                clans = body.ToObject<List<Clan>>();
                foreach (var clan in clans)
                    clan.Session = Session;
            }

            return clans;
        }
    }
}
