/*
 * Builds request messages and defines data types for the group chat service. Every builder creates
 * a FedRequestMessage with the chat scope and returns it unsent. Listen takes a listen URL as its
 * path. The message, user and sanction builders take a command URL and append their own segment to
 * it. ChatMessage, ChatUser and CustomProperties are the JSON shapes exchanged. CustomProperties
 * can hold values either already typed or as JSON tokens, and Get converts them when read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// Requests of the chat service (groupchat, scope "chat"). Subscribing answers the room's
    /// listen URL (a stream of one JSON object a line) and its command URL, under which the
    /// room's messages, users, kicks and mutes are.
    /// </summary>
    public static class ChatApi
    {
        /// <summary>
        /// Sent by enum name as the type parameter of SendMessage.
        /// </summary>
        public enum MessageType
        {
            REGULAR,
            NOTIFICATION,
        }

        private const string Scope = "chat";

        public static FedRequestMessage SubscribeToChannel(Session session, string channel, string language, string reconnectKey)
        {
            return Subscribe(session, "channels", channel, language, reconnectKey);
        }

        public static FedRequestMessage SubscribeToRoom(Session session, string room, string language, string reconnectKey)
        {
            return Subscribe(session, "rooms", room, language, reconnectKey);
        }

        /// <summary>
        /// Channels and rooms differ only in the first path segment, and the name is escaped into
        /// one segment. reconnect_key is sent only when it is non-empty; otherwise the parameter is
        /// left out.
        /// </summary>
        private static FedRequestMessage Subscribe(Session session, string kind, string name, string language, string reconnectKey)
        {
            var request = new FedRequestMessage(OnlineService.GroupChat, "{0}/{1}/subscribe".Fmt(kind, Uri.EscapeDataString(name)), session, Scope) { Method = HttpMethod.Post };
            request.Parameters["language"] = language;
            if (!string.IsNullOrEmpty(reconnectKey))
                request.Parameters["reconnect_key"] = reconnectKey;
            return request;
        }

        public static FedRequestMessage ListRooms(Session session)
        {
            return new FedRequestMessage(OnlineService.GroupChat, "rooms", session, Scope);
        }

        public static FedRequestMessage ListChannels(Session session)
        {
            return new FedRequestMessage(OnlineService.GroupChat, "channels", session, Scope);
        }

        /// <summary>
        /// The listen URL becomes the request path as given, with no escaping or slash trimming.
        /// </summary>
        public static FedRequestMessage Listen(Session session, string listenUrl)
        {
            return new FedRequestMessage(OnlineService.GroupChat, listenUrl, session, Scope);
        }

        /// <summary>
        /// Nickname and avatar are null when there is no sender. Custom properties are always sent
        /// as a JSON object, "{}" when none are given.
        /// </summary>
        public static FedRequestMessage SendMessage(Session session, string commandUrl, ChatUser sender, string message, MessageType type, CustomProperties customParams)
        {
            var request = Command(session, commandUrl, "messages");
            request.Parameters["message"] = message;
            request.Parameters["type"] = type.ToString();
            request.Parameters["nickname"] = sender?.Nickname;
            request.Parameters["avatar"] = sender?.AvatarUrl;
            request.Parameters["custom"] = JsonConvert.SerializeObject(customParams ?? new CustomProperties());
            return request;
        }

        /// <summary>
        /// The reporter falls back to Credential.Me when no sender is given. The messages go as a
        /// JSON array, which is empty when messages is null. The reported user's credential is read
        /// directly, so reported has to be set.
        /// </summary>
        public static FedRequestMessage ReportUser(Session session, ChatUser sender, ChatUser reported, string clientId, string language, ChannelType channelType,
            string channelName, ReportType reportType, string description, IEnumerable<ChatMessage> messages)
        {
            var request = new FedRequestMessage(OnlineService.GroupChat, "reports", session, Scope) { Method = HttpMethod.Post };
            request.Parameters["reporter"] = sender?.Credential ?? Credential.Me;
            request.Parameters["reported"] = reported.Credential;
            request.Parameters["client_id"] = clientId;
            request.Parameters["language"] = language;
            request.Parameters["channel_type"] = channelType.ToString();
            request.Parameters["channel"] = channelName;
            request.Parameters["report_type"] = reportType.ToString();
            request.Parameters["description"] = description;
            request.Parameters["messages"] = JsonConvert.SerializeObject(messages?.ToList() ?? new List<ChatMessage>());
            return request;
        }

        /// <summary>
        /// Trailing slashes are trimmed first, so "cmd/" and "cmd" both give "cmd/users"; offset
        /// and limit are always sent.
        /// </summary>
        public static FedRequestMessage ListUsers(Session session, string commandUrl, int offset, int limit)
        {
            var request = new FedRequestMessage(OnlineService.GroupChat, commandUrl.TrimEnd('/') + "/users", session, Scope);
            request.Parameters["offset"] = offset;
            request.Parameters["limit"] = limit;
            return request;
        }

        public static FedRequestMessage KickUser(Session session, string commandUrl, Credential user, string reason, int? durationInSeconds)
        {
            return Sanction(session, commandUrl, "kick", user, reason, durationInSeconds);
        }

        public static FedRequestMessage UnkickUser(Session session, string commandUrl, Credential user)
        {
            return Sanction(session, commandUrl, "unkick", user, null, null);
        }

        public static FedRequestMessage MuteUser(Session session, string commandUrl, Credential user, string reason, int? durationInSeconds)
        {
            return Sanction(session, commandUrl, "mute", user, reason, durationInSeconds);
        }

        public static FedRequestMessage UnmuteUser(Session session, string commandUrl, Credential user)
        {
            return Sanction(session, commandUrl, "unmute", user, null, null);
        }

        /// <summary>
        /// Kick, unkick, mute and unmute differ only in the command segment. The reason is always
        /// set, and it is null for unkick and unmute. duration is added only when a value is given.
        /// </summary>
        private static FedRequestMessage Sanction(Session session, string commandUrl, string action, Credential user, string reason, int? durationInSeconds)
        {
            var request = Command(session, commandUrl, action);
            request.Parameters["credential"] = user;
            request.Parameters["reason"] = reason;
            if (durationInSeconds.HasValue)
                request.Parameters["duration"] = durationInSeconds.Value;
            return request;
        }

        /// <summary>
        /// Every command is a POST to the command URL plus one segment. Trimming any trailing
        /// slashes first keeps exactly one slash between them.
        /// </summary>
        private static FedRequestMessage Command(Session session, string commandUrl, string command)
        {
            return new FedRequestMessage(OnlineService.GroupChat, commandUrl.TrimEnd('/') + "/" + command, session, Scope) { Method = HttpMethod.Post };
        }
    }

    public enum ChatRoomState
    {
        NOT_READY,
        READY,
        FAILED,
        TIMEOUT,
        Idle,
        Listening,
        DisconnectedIdleRoom,
        DisconnectedReplacedConnection,
    }

    /// <summary>
    /// Sent by enum name as channel_type in ReportUser.
    /// </summary>
    public enum ChannelType
    {
        Channel,
        Room,
    }

    /// <summary>
    /// Sent by enum name as report_type in ReportUser.
    /// </summary>
    public enum ReportType
    {
        Spam,
        Offensive,
        Other,
    }

    public interface ICustomProperties
    {
        CustomProperties CustomProperties { get; }
    }

    /// <summary>Free key/value pairs that travel with a message, a clan or a member.</summary>
    public class CustomProperties : Dictionary<string, object>
    {
        /// <summary>
        /// Overwrites any value already stored under the key.
        /// </summary>
        public void AddOrReplace(string key, object value)
        {
            this[key] = value;
        }

        /// <summary>
        /// Keeps the existing value when the key is already present; the new value is then dropped
        /// without an error.
        /// </summary>
        public void AddIfNotExists(string key, object value)
        {
            TryAdd(key, value);
        }

        /// <summary>
        /// The default is used only when the key is missing. A key stored with a null value returns
        /// default(T) instead, so Get("k", 5) on {"k": null} gives 0 for an int.
        /// </summary>
        public T Get<T>(string key, T defaultValue)
        {
            return ContainsKey(key) ? Get<T>(key) : defaultValue;
        }

        /// <summary>
        /// Missing keys and null values give default(T). Otherwise it tries three ways in order: a
        /// value already of type T is returned as is, and a JSON token is converted with ToObject.
        /// Anything else goes through Convert.ChangeType, so a stored long 7 read as int gives 7,
        /// while a value that cannot convert throws.
        /// </summary>
        public T Get<T>(string key)
        {
            if (!TryGetValue(key, out var value) || value == null)
                return default(T);
            if (value is T t)
                return t;
            if (value is JToken token)
                return token.ToObject<T>();
            return (T)Convert.ChangeType(value, typeof(T));
        }
    }

    /// <summary>
    /// Each setter stores the value and raises PropertyChanged with the property's name, which
    /// CallerMemberName supplies. It does so even when the new value equals the old one.
    /// </summary>
    public class ChatUser : INotifyPropertyChanged
    {
        private Credential credential;
        private string nickname;
        private string avatarUrl;

        public event PropertyChangedEventHandler PropertyChanged;

        [JsonProperty("credential")]
        public Credential Credential
        {
            get => credential;
            set { credential = value; OnPropertyChanged(); }
        }

        [JsonProperty("nickname")]
        public string Nickname
        {
            get => nickname;
            set { nickname = value; OnPropertyChanged(); }
        }

        [JsonProperty("avatar")]
        public string AvatarUrl
        {
            get => avatarUrl;
            set { avatarUrl = value; OnPropertyChanged(); }
        }

        private void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>A chat message; messages sort by the date sent, then by id.</summary>
    public class ChatMessage : IComparable<ChatMessage>
    {
        public const string OriginalMessageJsonPropertyName = "original_message";

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("sender")]
        public ChatUser Sender { get; set; }

        [JsonProperty("date_sent")]
        public DateTimeOffset DateSent { get; set; }

        /// <summary>
        /// Starts as an empty set, so it is not null unless the JSON sets it to null.
        /// </summary>
        [JsonProperty("custom")]
        public CustomProperties CustomProperties { get; set; } = new CustomProperties();

        /// <summary>
        /// Excluded from JSON, so it is never read from or written to the payload.
        /// </summary>
        [JsonIgnore]
        public bool IsHistorical { get; set; }

        /// <summary>
        /// Dates are compared first, and ids decide only on equal dates. Ids compare ordinally,
        /// character by character, so "m10" sorts before "m9".
        /// </summary>
        public int CompareTo(ChatMessage other)
        {
            var byDate = DateSent.CompareTo(other.DateSent);
            return byDate != 0 ? byDate : string.CompareOrdinal(Id, other.Id);
        }
    }
}
