/*
 * Builds clan requests for the social service and defines the value types they use, along with the
 * wall service. ClanApi builds each request through Request, with paths formed by Group and
 * Member, so clan ids and member credentials are encoded the same way everywhere. The builders
 * return the request unsent. Creating and updating a clan share SetClanParameters, which sets the
 * common fields and turns custom properties into underscore-prefixed parameters. NamedValue and
 * its converter let membership, type and visibility travel as plain JSON strings while staying
 * distinct types in code. WallService, unlike ClanApi, sends its own requests and parses the
 * replies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// Requests of clans (groups of the social service, scope "social"): groups, groups/{id},
    /// groups/{id}/members[/{credential}], groups/{id}/fields/{name}[/increment|/decrement] and
    /// groups/config.
    /// </summary>
    public static class ClanApi
    {
        private const string Scope = "social";

        /// <summary>
        /// Every clan request uses the social scope; only the method and path vary.
        /// </summary>
        private static FedRequestMessage Request(Session session, HttpMethod method, string path)
        {
            return new FedRequestMessage(OnlineService.Social, path, session, Scope) { Method = method };
        }

        /// <summary>
        /// The id is escaped as one path segment, so an id that contains a slash does not add a
        /// path level. A null id is treated as empty.
        /// </summary>
        private static string Group(string clanId)
        {
            return "groups/" + Uri.EscapeDataString(clanId ?? "");
        }

        /// <summary>
        /// A member is addressed by the clan's path plus the member's URL-encoded credential.
        /// </summary>
        private static string Member(string clanId, Credential member)
        {
            return Group(clanId) + "/members/" + member.ToUrlEncodedString();
        }

        /// <summary>
        /// Type and visibility are sent as their string values, or null when not given.
        /// days_offline_before_demotion is sent only when it has a value. The int? score widens to
        /// long? for the shared setter.
        /// </summary>
        public static FedRequestMessage CreateClan(Session session, string name, string category, string description, int? maxSize, ClanMembership membership,
            ClanType type, ClanVisibility visibility, string avatarUrl, int? score, int? matchmakingScore, int? recommendationScore, string recommendationFilter,
            int? daysOfflineBeforeDemotion, CustomProperties customParams)
        {
            var request = Request(session, HttpMethod.Post, "groups");
            SetClanParameters(request, name, category, description, maxSize, membership, avatarUrl, score, matchmakingScore, recommendationScore, recommendationFilter, customParams);
            request.Parameters["type"] = type?.Value;
            request.Parameters["visibility"] = visibility?.Value;
            if (daysOfflineBeforeDemotion.HasValue)
                request.Parameters["days_offline_before_demotion"] = daysOfflineBeforeDemotion.Value;
            return request;
        }

        /// <summary>
        /// Every field except the id is optional, so a caller can change only some of them. Owner
        /// lists are sent only when not null, joined by commas, so {"u1", "u2"} becomes "u1,u2".
        /// </summary>
        public static FedRequestMessage UpdateClan(Session session, string clanId, string name = null, string category = null, string description = null,
            int? maxSize = null, ClanMembership membership = null, List<string> addOwners = null, List<string> removeOwners = null, string avatarUrl = null,
            long? score = null, int? matchmakingScore = null, int? recommendationScore = null, string recommendationFilter = null, CustomProperties customParams = null)
        {
            var request = Request(session, HttpMethod.Post, Group(clanId));
            SetClanParameters(request, name, category, description, maxSize, membership, avatarUrl, score, matchmakingScore, recommendationScore, recommendationFilter, customParams);
            if (addOwners != null)
                request.Parameters["add_owners"] = string.Join(",", addOwners);
            if (removeOwners != null)
                request.Parameters["remove_owners"] = string.Join(",", removeOwners);
            return request;
        }

        /// <summary>
        /// The string fields and membership are always set, null when absent, while the numeric
        /// ones are set only when they have a value. Each custom property becomes its own
        /// parameter, named with exactly one leading underscore. So "rank", "_rank" and "__rank"
        /// all map to the same name "_rank". Each value is serialized as JSON, so the string gold
        /// is sent with its quotes.
        /// </summary>
        private static void SetClanParameters(FedRequestMessage request, string name, string category, string description, int? maxSize, ClanMembership membership,
            string avatarUrl, long? score, int? matchmakingScore, int? recommendationScore, string recommendationFilter, CustomProperties customParams)
        {
            request.Parameters["name"] = name;
            request.Parameters["category"] = category;
            request.Parameters["description"] = description;
            request.Parameters["membership"] = membership?.Value;
            request.Parameters["avatar"] = avatarUrl;
            request.Parameters["recommendation_filter"] = recommendationFilter;
            if (maxSize.HasValue)
                request.Parameters["member_limit"] = maxSize.Value;
            if (score.HasValue)
                request.Parameters["score"] = score.Value;
            if (matchmakingScore.HasValue)
                request.Parameters["matchmaking_score"] = matchmakingScore.Value;
            if (recommendationScore.HasValue)
                request.Parameters["recommendation_score"] = recommendationScore.Value;
            if (customParams != null)
            {
                foreach (var property in customParams)
                    request.Parameters["_" + property.Key.TrimStart('_')] = JsonConvert.SerializeObject(property.Value);
            }
        }

        public static FedRequestMessage DeleteClan(Session session, string clanId)
        {
            return Request(session, HttpMethod.Delete, Group(clanId));
        }

        public static FedRequestMessage ShowClan(Session session, string clanId)
        {
            return Request(session, HttpMethod.Get, Group(clanId));
        }

        /// <summary>
        /// The member is addressed through the path, and invite is sent as given.
        /// </summary>
        public static FedRequestMessage AddMember(Session session, string clanId, Credential member, bool invite)
        {
            var request = Request(session, HttpMethod.Post, Member(clanId, member));
            request.Parameters["invite"] = invite;
            return request;
        }

        /// <summary>
        /// Joins as the signed-in user through Credential.Me; request_approval is sent as given.
        /// </summary>
        public static FedRequestMessage JoinClan(Session session, string clanId, bool requestApproval)
        {
            var request = Request(session, HttpMethod.Post, Member(clanId, Credential.Me));
            request.Parameters["request_approval"] = requestApproval;
            return request;
        }

        /// <summary>
        /// Same path as JoinClan, but with DELETE instead of POST.
        /// </summary>
        public static FedRequestMessage LeaveClan(Session session, string clanId)
        {
            return Request(session, HttpMethod.Delete, Member(clanId, Credential.Me));
        }

        public static FedRequestMessage DeleteMember(Session session, string clanId, Credential member)
        {
            return Request(session, HttpMethod.Delete, Member(clanId, member));
        }

        public static FedRequestMessage CheckMembership(Session session, string clanId, Credential member)
        {
            return Request(session, HttpMethod.Get, Member(clanId, member));
        }

        /// <summary>
        /// limit, offset and owners_only are always sent, even at their default values.
        /// </summary>
        public static FedRequestMessage ListMembers(Session session, string clanId, int limit, int offset, bool ownersOnly)
        {
            var request = Request(session, HttpMethod.Get, Group(clanId) + "/members");
            request.Parameters["limit"] = limit;
            request.Parameters["offset"] = offset;
            request.Parameters["owners_only"] = ownersOnly;
            return request;
        }

        /// <summary>
        /// Sends all custom properties as one JSON object under custom, unlike SetClanParameters,
        /// which splits them into prefixed parameters. A null set is sent as the JSON text null.
        /// </summary>
        public static FedRequestMessage MemberUpdateCustomFields(Session session, string clanId, Credential member, CustomProperties customParams)
        {
            var request = Request(session, HttpMethod.Post, Member(clanId, member) + "/custom");
            request.Parameters["custom"] = JsonConvert.SerializeObject(customParams);
            return request;
        }

        public static FedRequestMessage GetClanField(Session session, string clanId, string fieldName)
        {
            return Request(session, HttpMethod.Get, Group(clanId) + "/fields/" + Uri.EscapeDataString(fieldName));
        }

        /// <summary>
        /// jsonValue is sent unchanged, so the caller must already have serialized it.
        /// </summary>
        public static FedRequestMessage SetClanField(Session session, string clanId, string fieldName, string jsonValue)
        {
            var request = Request(session, HttpMethod.Post, Group(clanId) + "/fields/" + Uri.EscapeDataString(fieldName));
            request.Parameters["value"] = jsonValue;
            return request;
        }

        /// <summary>
        /// Increment and decrement differ only in the last path segment, and by is sent as given.
        /// </summary>
        public static FedRequestMessage IncrementClanField(Session session, string clanId, string fieldName, int by)
        {
            var request = Request(session, HttpMethod.Post, Group(clanId) + "/fields/" + Uri.EscapeDataString(fieldName) + "/increment");
            request.Parameters["by"] = by;
            return request;
        }

        public static FedRequestMessage DecrementClanField(Session session, string clanId, string fieldName, int by)
        {
            var request = Request(session, HttpMethod.Post, Group(clanId) + "/fields/" + Uri.EscapeDataString(fieldName) + "/decrement");
            request.Parameters["by"] = by;
            return request;
        }

        public static FedRequestMessage GetClanConfiguration(Session session)
        {
            return Request(session, HttpMethod.Get, "groups/config");
        }

        /// <summary>
        /// The whole configuration goes as one compact JSON string under config.
        /// </summary>
        public static FedRequestMessage UpdateClanConfiguration(Session session, JObject config)
        {
            var request = Request(session, HttpMethod.Post, "groups/config");
            request.Parameters["config"] = config.ToCompactString();
            return request;
        }

        /// <summary>
        /// Each of the four searches starts from Search; this one adds offset and random.
        /// </summary>
        public static FedRequestMessage SearchClans(Session session, string category, int limit, int offset, bool random)
        {
            var request = Search(session, category, limit);
            request.Parameters["offset"] = offset;
            request.Parameters["random"] = random;
            return request;
        }

        public static FedRequestMessage SearchClansByKeywords(Session session, string category, string keywords, int limit, int offset)
        {
            var request = Search(session, category, limit);
            request.Parameters["keywords"] = keywords;
            request.Parameters["offset"] = offset;
            return request;
        }

        /// <summary>
        /// Sorts by matchmaking score, and score is sent only when given.
        /// </summary>
        public static FedRequestMessage SearchClansByMatchmakingScore(Session session, string category, int limit, int? score)
        {
            var request = Search(session, category, limit);
            request.Parameters["sort"] = "matchmaking_score";
            if (score.HasValue)
                request.Parameters["score"] = score.Value;
            return request;
        }

        /// <summary>
        /// Works like the matchmaking search, but sorts by recommendation score and also sends the
        /// filter, null when absent.
        /// </summary>
        public static FedRequestMessage SearchClansByRecommendationScore(Session session, string category, string filter, int limit, int? score)
        {
            var request = Search(session, category, limit);
            request.Parameters["sort"] = "recommendation_score";
            request.Parameters["recommendation_filter"] = filter;
            if (score.HasValue)
                request.Parameters["score"] = score.Value;
            return request;
        }

        /// <summary>
        /// A GET on groups with category and limit; each caller adds its own fields on top.
        /// </summary>
        private static FedRequestMessage Search(Session session, string category, int limit)
        {
            var request = Request(session, HttpMethod.Get, "groups");
            request.Parameters["category"] = category;
            request.Parameters["limit"] = limit;
            return request;
        }
    }

    /// <summary>A value the platform writes as a plain string (membership, type, visibility).</summary>
    [JsonConverter(typeof(NamedValueJsonConverter))]
    public abstract class NamedValue
    {
        protected NamedValue(string value)
        {
            Value = value;
        }

        public string Value { get; }

        public override string ToString()
        {
            return Value;
        }

        /// <summary>
        /// Equal only when both have the same runtime type and the same string. So a ClanType and a
        /// ClanMembership holding one value are not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is NamedValue other && other.GetType() == GetType() && other.Value == Value;
        }

        /// <summary>
        /// Hashes only the string, which keeps it consistent with Equals; a null value hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            return Value?.GetHashCode() ?? 0;
        }
    }

    /// <summary>
    /// Picked up through the JsonConverter attribute on NamedValue, so it serves every subclass.
    /// </summary>
    internal class NamedValueJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(NamedValue).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Builds the target type through a constructor that takes one string, which each
            // subclass here has. A JSON null gives null, and a non-string value such as a number
            // is turned into its string first.
            return reader.Value == null ? null : Activator.CreateInstance(objectType, reader.Value.ToString());
        }

        /// <summary>
        /// Writes only the string, so the JSON holds a plain value rather than an object.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(((NamedValue)value).Value);
        }
    }

    public class ClanMembership : NamedValue
    {
        public ClanMembership(string value) : base(value)
        {
        }

        /// <summary>
        /// Returns a new instance on each access; comparisons still work because equality goes by
        /// value.
        /// </summary>
        public static ClanMembership Open => new ClanMembership("open");
    }

    public class ClanType : NamedValue
    {
        public ClanType(string value) : base(value)
        {
        }
    }

    public class ClanVisibility : NamedValue
    {
        public ClanVisibility(string value) : base(value)
        {
        }
    }

    public enum ClanNotifictionType
    {
        UserJoinedClan,
        UserLeftClan,
        KickMember,
        UserPositionChanged,
        UserLevelUp,
        ClanUserContribution,
        LevelUpdate,
    }

    public class ClanMember
    {
        [JsonProperty("credential")]
        public Credential Credential { get; set; }

        [JsonProperty("fed_id")]
        public Credential FedId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("avatar")]
        public string AvatarUrl { get; set; }

        /// <summary>
        /// Starts as an empty set, so it is not null unless the JSON sets it to null.
        /// </summary>
        [JsonProperty("custom")]
        public CustomProperties CustomProperties { get; set; } = new CustomProperties();
    }

    public enum WallObjectType
    {
        Groups,
    }

    public enum WallActivityType
    {
        GamePost,
    }

    public class Wall
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("sender")]
        public ChatUser Sender { get; set; }

        [JsonProperty("date")]
        public DateTimeOffset Date { get; set; }
    }

    /// <summary>Walls of objects (a clan's wall is walls/groups/{id}) on the social service.</summary>
    public class WallService : Service
    {
        /// <summary>
        /// Lowercases the enum name with the invariant culture and escapes the object id as one
        /// segment.
        /// </summary>
        private static string WallPath(WallObjectType type, string objectId)
        {
            return "walls/{0}/{1}".Fmt(type.ToString().ToLowerInvariant(), Uri.EscapeDataString(objectId));
        }

        /// <summary>
        /// Posts the message with its language, the activity's enum name and the alert flag. The
        /// reply is parsed as JSON but not returned.
        /// </summary>
        public async Task PostOnWall(CancellationToken ct, WallObjectType type, string objectId, string message, string language, WallActivityType activity, bool alert)
        {
            using (var request = new FedRequestMessage(OnlineService.Social, WallPath(type, objectId), Session, "social") { Method = HttpMethod.Post })
            {
                request.Parameters["message"] = message;
                request.Parameters["language"] = language;
                request.Parameters["activity"] = activity.ToString();
                request.Parameters["alert"] = alert;
                await JsonRequest(request, ct);
            }
        }

        /// <summary>
        /// limit is sent as a parameter, 100 by default. When the reply is not a JSON array, the
        /// result is an empty list rather than null.
        /// </summary>
        public async Task<List<Wall>> ViewWall(CancellationToken ct, WallObjectType type, string objectId, int limit = 100)
        {
            using (var request = new FedRequestMessage(OnlineService.Social, WallPath(type, objectId), Session, "social"))
            {
                request.Parameters["limit"] = limit;
                var response = await JsonRequest(request, ct);
                return (response.Token as JArray)?.ToObject<List<Wall>>() ?? new List<Wall>();
            }
        }
    }
}
