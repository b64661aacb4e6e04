/*
 * Builds request messages for the social service, covering events, connections, pending requests,
 * social profiles and a profanity word list and filter, and defines the types that hold the
 * replies. Each builder creates a FedRequestMessage for OnlineService.Social with scope "social",
 * sets the HTTP method where one is needed, and fills Parameters. Variable path segments are
 * escaped with Uri.EscapeDataString, or with ToUrlEncodedString for credentials. Nothing here
 * sends a request. Reply types either read chosen fields from a JToken or JObject, or are mapped
 * by JsonProperty names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// Requests of the social service (scope "social"): events/{id}[/awards/{credential}],
    /// connections/{type}/me[/{credential}], requests/me[/sent] and requests/{id}[/{operation}].
    /// </summary>
    public static class SocialApi
    {
        /// <summary>
        /// The lower-cased name of the value becomes the last path segment in
        /// MakeChoiceOnPendingRequest, so Accept goes out as "accept".
        /// </summary>
        public enum RequestOperation
        {
            Accept,
            Reject,
        }

        private const string Scope = "social";

        /// <summary>
        /// Every SocialApi builder goes through this helper, so the service and scope stay the
        /// same. SocialProfileApi and ProfanityApi write the literal "social" instead of Scope, so
        /// changing Scope does not reach them.
        /// </summary>
        private static FedRequestMessage Request(Session session, HttpMethod method, string path)
        {
            return new FedRequestMessage(OnlineService.Social, path, session, Scope) { Method = method };
        }

        public static FedRequestMessage GetEventRequest(Session session, string eventId, string language)
        {
            // Escaping keeps the id inside one path segment, so "a/b" becomes "events/a%2Fb"
            // instead of adding a level.
            var request = Request(session, HttpMethod.Get, "events/" + Uri.EscapeDataString(eventId));
            request.Parameters["language"] = language;
            return request;
        }

        public static FedRequestMessage GetEventsRequest(Session session, IEnumerable<string> eventIds, string language)
        {
            var request = Request(session, HttpMethod.Get, "events");
            // The ids are joined with commas and are not escaped. An empty sequence gives an empty
            // ids value.
            request.Parameters["ids"] = string.Join(",", eventIds);
            request.Parameters["language"] = language;
            return request;
        }

        public static FedRequestMessage GetAwardParticipantsRequest(Session session, string eventId, string credential)
        {
            return Request(session, HttpMethod.Get, "events/{0}/awards/{1}".Fmt(Uri.EscapeDataString(eventId), Uri.EscapeDataString(credential)));
        }

        public static FedRequestMessage GetAddConnectionRequest(Session session, Credential target, string connectionType, Credential? requester,
            bool requiredApproval, bool alertKairos)
        {
            // The target credential is encoded by its own ToUrlEncodedString. With a null
            // connectionType the path is "connections/friend/me/" followed by the encoded target.
            var request = Request(session, HttpMethod.Post, Connections(connectionType) + "/" + target.ToUrlEncodedString());
            // The requester is added only when one is given, while requires_approval and alert are
            // always set.
            if (requester.HasValue)
                request.Parameters["requester"] = requester.Value;
            request.Parameters["requires_approval"] = requiredApproval;
            request.Parameters["alert"] = alertKairos;
            return request;
        }

        public static FedRequestMessage GetDeleteConnectionRequest(Session session, Credential target, string connectionType)
        {
            return Request(session, HttpMethod.Delete, Connections(connectionType) + "/" + target.ToUrlEncodedString());
        }

        public static FedRequestMessage GetConnectionListRequest(Session session, string connectionType, TimeSpan? timeSinceLastLogin, uint? limit, bool? online)
        {
            var request = Request(session, HttpMethod.Get, Connections(connectionType));
            if (timeSinceLastLogin.HasValue)
                request.Parameters["since_last_login"] = (long)timeSinceLastLogin.Value.TotalSeconds;
            if (limit.HasValue)
                request.Parameters["limit"] = (long)limit.Value;
            if (online.HasValue)
                request.Parameters["online"] = online.Value;
            return request;
        }

        private static string Connections(string connectionType)
        {
            // A null type falls back to "friend", giving "connections/friend/me". An empty string
            // is not replaced and gives "connections//me".
            return "connections/{0}/me".Fmt(Uri.EscapeDataString(connectionType ?? "friend"));
        }

        public static FedRequestMessage GetPendingRequests(Session session, string requestType, uint? limit, uint? offset, string status)
        {
            // The status is set on every call, even when it is null, unlike limit and offset.
            var request = Requests(session, "requests/me", requestType, limit, offset);
            request.Parameters["status"] = status;
            return request;
        }

        public static FedRequestMessage GetSentPendingRequests(Session session, string requestType, uint? limit, uint? offset)
        {
            return Requests(session, "requests/me/sent", requestType, limit, offset);
        }

        private static FedRequestMessage Requests(Session session, string path, string requestType, uint? limit, uint? offset)
        {
            var request = Request(session, HttpMethod.Get, path);
            // The type is set on every call, whatever its value, while limit and offset are added
            // only when given.
            request.Parameters["type"] = requestType;
            if (limit.HasValue)
                request.Parameters["limit"] = (long)limit.Value;
            if (offset.HasValue)
                request.Parameters["offset"] = (long)offset.Value;
            return request;
        }

        public static FedRequestMessage CancelSentPendingRequest(Session session, string requestId)
        {
            return Request(session, HttpMethod.Delete, "requests/" + Uri.EscapeDataString(requestId));
        }

        public static FedRequestMessage MakeChoiceOnPendingRequest(Session session, RequestOperation operation, string requestId)
        {
            // For example, operation Reject with id "42" builds "requests/42/reject".
            return Request(session, HttpMethod.Post, "requests/{0}/{1}".Fmt(Uri.EscapeDataString(requestId), operation.ToString().ToLowerInvariant()));
        }
    }

    /// <summary>
    /// Keeps the whole reply in Data and lifts only the id and name out of it. With null data, Id
    /// and Name are null too because of the ?. operator.
    /// </summary>
    public class SocialEvent
    {
        public SocialEvent(JToken data)
        {
            Data = data;
            Id = (string)data?["id"];
            Name = (string)data?["name"];
        }

        public string Id { get; }
        public string Name { get; }
        public JToken Data { get; }
    }

    /// <summary>
    /// Filled by a JSON deserializer through the JsonProperty names. The credential, type, name and
    /// online fields of the reply map to these properties.
    /// </summary>
    public class SocialConnection
    {
        [JsonProperty("credential")]
        public Credential Credential { get; set; }

        [JsonProperty("type")]
        public string ConnectionType { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("online")]
        public bool Online { get; set; }
    }

    /// <summary>
    /// Wraps a request type name. MembershipApproval is the only predefined value.
    /// </summary>
    public class RequestObjectType : NamedValue
    {
        public RequestObjectType(string value) : base(value)
        {
        }

        /// <summary>
        /// Each read builds a new instance, so two reads do not return the same object.
        /// </summary>
        public static RequestObjectType MembershipApproval => new RequestObjectType("membership_approval");

        public static explicit operator string(RequestObjectType type)
        {
            // A null type converts to null, so callers can pass a missing type straight to a
            // string parameter.
            return type?.Value;
        }
    }

    /// <summary>A request between players (a friend request, a clan join request...).</summary>
    public class SocialRequestObject
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("type")]
        public RequestObjectType Type { get; set; }

        [JsonProperty("from")]
        public Credential From { get; set; }

        [JsonProperty("to")]
        public Credential To { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// The reply's "group" field maps to Clan.
        /// </summary>
        [JsonProperty("group")]
        public Clan Clan { get; set; }
    }

    /// <summary>Requests of social profiles (social service): profiles/{credential}, profiles/me[/status].</summary>
    public static class SocialProfileApi
    {
        public static FedRequestMessage GetSocialProfile(Session session, Credential credential)
        {
            // No method is set here, so the request keeps FedRequestMessage's default.
            // UpdateSocialProfile and UpdateStatusLine set POST instead.
            return new FedRequestMessage(OnlineService.Social, "profiles/" + credential.ToUrlEncodedString(), session, "social");
        }

        public static FedRequestMessage UpdateSocialProfile(Session session, string name, string language, string country)
        {
            // Name, language and country are always set, even when null.
            var request = new FedRequestMessage(OnlineService.Social, "profiles/me", session, "social") { Method = HttpMethod.Post };
            request.Parameters["name"] = name;
            request.Parameters["language"] = language;
            request.Parameters["country"] = country;
            return request;
        }

        public static FedRequestMessage UpdateStatusLine(Session session, string statusLine)
        {
            var request = new FedRequestMessage(OnlineService.Social, "profiles/me/status", session, "social") { Method = HttpMethod.Post };
            request.Parameters["status_line"] = statusLine;
            return request;
        }
    }

    public class SocialProfile
    {
        [JsonProperty("credential")]
        public Credential Credential { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("language")]
        public string Language { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("status_line")]
        public string StatusLine { get; set; }

        /// <summary>
        /// Starts as an empty list, so Groups is not null when the reply has no groups field.
        /// </summary>
        [JsonProperty("groups")]
        public List<string> Groups { get; set; } = new List<string>();
    }

    /// <summary>Requests of the profanity filter (social service): profanity/words[/{language}/{word}], profanity/filter.</summary>
    public static class ProfanityApi
    {
        public static FedRequestMessage AddWord(Session session, string word, string language, bool isBadWord)
        {
            var request = new FedRequestMessage(OnlineService.Social, "profanity/words", session, "social") { Method = HttpMethod.Post };
            request.Parameters["word"] = word;
            request.Parameters["language"] = language;
            request.Parameters["bad"] = isBadWord;
            return request;
        }

        public static FedRequestMessage RemoveWord(Session session, string word, string language)
        {
            // Language comes before the word in the path, and each is escaped on its own. For
            // example, language "en" and word "a b" give "profanity/words/en/a%20b".
            return new FedRequestMessage(OnlineService.Social, "profanity/words/{0}/{1}".Fmt(Uri.EscapeDataString(language), Uri.EscapeDataString(word)), session, "social")
            {
                Method = HttpMethod.Delete
            };
        }

        public static FedRequestMessage ShowWords(Session session)
        {
            // No method is set, as in GetSocialProfile. AddWord posts to this same path.
            return new FedRequestMessage(OnlineService.Social, "profanity/words", session, "social");
        }

        public static FedRequestMessage FilterMessage(Session session, string language, string message)
        {
            // The language and message are sent as parameters, not in the path.
            var request = new FedRequestMessage(OnlineService.Social, "profanity/filter", session, "social") { Method = HttpMethod.Post };
            request.Parameters["language"] = language;
            request.Parameters["message"] = message;
            return request;
        }
    }

    /// <summary>The word lists: {"bad": {language: [words]}, "good": {language: [words]}}.</summary>
    public class Profanity
    {
        /// <summary>
        /// Both maps are always non-null.
        /// </summary>
        public Profanity(JObject data)
        {
            // A null data, a missing "bad" key or a JSON null all end as an empty dictionary,
            // because the ?? operator catches the null from either step.
            BadWords = data?["bad"]?.ToObject<Dictionary<string, List<string>>>() ?? new Dictionary<string, List<string>>();
            GoodWords = data?["good"]?.ToObject<Dictionary<string, List<string>>>() ?? new Dictionary<string, List<string>>();
        }

        public Dictionary<string, List<string>> BadWords { get; }
        public Dictionary<string, List<string>> GoodWords { get; }
    }

    public class FilteredMessage
    {
        public FilteredMessage(JObject data, string language, string message)
        {
            Language = language;
            OriginalMessage = message;
            // When the reply gives no filtered message, the original text is kept, so Message is
            // never null for a non-null input.
            Message = data.SafeGetString("message") ?? message;
            // IsProfane is read from the "profane" field through SafeGetBool.
            IsProfane = data.SafeGetBool("profane");
        }

        public string Language { get; }
        public string OriginalMessage { get; }
        public string Message { get; }
        public bool IsProfane { get; }
    }
}
