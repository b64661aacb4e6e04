/*
 * Models rooms and their users, and the two ways of reaching them: matchmaker searches through the
 * platform, and direct HTTP calls to a room's lobby. Room keeps its raw JSON and reads most fields
 * from it on demand. Members are the exception: they are parsed once into a list and written back
 * only when ToJObject builds a copy. Lobby sends form requests to the address given to Login, tags
 * each with the user's credential, and turns non-empty replies into Room objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// A game room: its name and id, members, the controller (game server) address and the lobby
    /// address, plus free values by key. Written and read as one JSON object.
    /// </summary>
    public class Room
    {
        /// <summary>
        /// The JSON the room was built from; its "members" array is read only in the constructor.
        /// </summary>
        private readonly JObject data;

        public Room(JObject data)
        {
            this.data = data ?? new JObject();
            // Members listed as strings become RoomUsers; a missing members array gives an empty
            // list.
            Members = (this.data["members"] as JArray)?.Select(x => new RoomUser(new Credential((string)x))).ToList() ?? new List<RoomUser>();
        }

        public Room(string controllerHost, int controllerPort, string name, string id) : this(new JObject())
        {
            data["controller_host"] = controllerHost;
            data["controller_port"] = controllerPort;
            data["name"] = name;
            data["id"] = id;
        }

        public object this[string key]
        {
            get { return data[key]?.ToObject<object>(); }
            // Null is stored as a JSON null rather than removing the key. Writing "members" here
            // does not change the output, because ToJObject replaces that key from Members.
            set { data[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value); }
        }

        public string Id => (string)data["id"];
        public string Name => (string)data["name"];
        public List<RoomUser> Members { get; }
        public string ControllerHost => (string)data["controller_host"];
        /// <summary>
        /// A missing or null port reads as 0.
        /// </summary>
        public int ControllerPort => (int?)data["controller_port"] ?? 0;
        public string LobbyHost => (string)data["lobby_host"];
        public int LobbyPort => (int?)data["lobby_port"] ?? 0;
        public bool IsValid => !string.IsNullOrEmpty(Id);

        /// <summary>The member who made the room ("owner" credential), or null.</summary>
        public RoomUser Owner => data["owner"] == null ? null : Members.FirstOrDefault(x => x.Credential.ToString() == (string)data["owner"]) ?? new RoomUser(new Credential((string)data["owner"]));

        public void AddMember(RoomUser user)
        {
            Members.Add(user);
        }

        public JObject ToJObject()
        {
            // Works on a deep copy, so the room's own data keeps its original members array.
            var o = (JObject)data.DeepClone();
            // Members are written as credential strings only; RoomUser names and attributes are
            // not included.
            o["members"] = new JArray(Members.Select(x => x.Credential.ToString()));
            return o;
        }

        public override string ToString()
        {
            return ToJObject().ToCompactString();
        }
    }

    public class RoomUser
    {
        public RoomUser(Credential credential)
        {
            Credential = credential;
        }

        /// <summary>
        /// Uses the session's FedId as the credential.
        /// </summary>
        public RoomUser(Session session) : this(session.FedId)
        {
            Session = session;
        }

        public Credential Credential { get; }
        public Session Session { get; }
        public Credential FedId => Credential;
        public string Name { get; set; }

        /// <summary>
        /// Per-user values kept only in memory; Room serialization does not include them.
        /// </summary>
        private readonly JObject attributes = new JObject();

        public object this[string key]
        {
            get { return attributes[key]?.ToObject<object>(); }
            set { attributes[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value); }
        }

        public bool HasAttribute(string key) => attributes[key] != null;
        /// <summary>
        /// A missing key gives default(T).
        /// </summary>
        public T GetAttribute<T>(string key) => attributes[key] == null ? default(T) : attributes[key].ToObject<T>();
    }

    public class RoomFilter
    {
        public RoomFilter(string value)
        {
            Value = value;
        }

        public string Value { get; }

        public override string ToString()
        {
            return Value;
        }
    }

    /// <summary>Finds rooms of a server type (matchmaker service, rooms/{serverType}).</summary>
    public class MatchmakerService : Service
    {
        public async Task<List<Room>> FindRooms(string serverType, Dictionary<string, object> filters, int limit, CancellationToken ct)
        {
            using (var request = new FedRequestMessage(OnlineService.Matchmaker, "rooms/" + Uri.EscapeDataString(serverType ?? ""), Session, "matchmaker"))
            {
                foreach (var filter in filters ?? new Dictionary<string, object>())
                    request.Parameters[filter.Key] = new RequestValue(filter.Value?.ToString());
                // The limit is always sent, even when it is 0.
                request.Parameters["limit"] = limit;
                var response = await JsonRequest(request, ct);
                // A reply that is not an array gives an empty list, and entries that are not
                // objects are skipped.
                return (response.Token as JArray)?.OfType<JObject>().Select(x => new Room(x)).ToList() ?? new List<Room>();
            }
        }
    }

    /// <summary>A connection to a room's lobby (HTTP at the room's lobby host and port).</summary>
    public class Lobby
    {
        private readonly Session session;
        private HttpClient client;
        private RoomUser user;

        public Lobby(Session session)
        {
            this.session = session;
        }

        public Task Login(string host, int port, RoomUser roomUser, CancellationToken ct)
        {
            client = new HttpClient { BaseAddress = new Uri("http://{0}:{1}/".Fmt(host, port)) };
            user = roomUser;
            return Task.CompletedTask;
        }

        private async Task<Room> Send(HttpMethod method, string path, Dictionary<string, string> parameters, CancellationToken ct)
        {
            // The credential field is set after the copy, so it overrides any "credential" entry
            // the caller passed. Without a user it is null.
            var values = new Dictionary<string, string>(parameters ?? new Dictionary<string, string>()) { ["credential"] = user?.Credential.ToString() };
            // Every method, GET and DELETE included, carries the values as a form body.
            using (var request = new HttpRequestMessage(method, path) { Content = new FormUrlEncodedContent(values) })
            using (var response = await client.SendAsync(request, ct))
            {
                var text = await response.GetMessage();
                if (!response.IsSuccessStatusCode)
                    throw new OnlineRequestFailedException("Lobby {0} {1} failed".Fmt(method, path), response, request);
                // An empty reply gives null; any other reply is parsed as a room.
                return string.IsNullOrEmpty(text) ? null : new Room(Json.LoadObject(text));
            }
        }

        public Task<Room> GetRoomInfo(string roomId, CancellationToken ct)
        {
            return Send(HttpMethod.Get, "rooms/" + Uri.EscapeDataString(roomId), null, ct);
        }

        public Task<Room> UpdateRoom(Room room, Dictionary<string, object> roomInfo, CancellationToken ct)
        {
            // Values are sent as their ToString text, and a null value becomes a null form field.
            return Send(HttpMethod.Post, "rooms/" + Uri.EscapeDataString(room.Id), roomInfo.ToDictionary(x => x.Key, x => x.Value?.ToString()), ct);
        }

        public Task KickUser(Room room, Credential fedId, CancellationToken ct)
        {
            return Send(HttpMethod.Post, "rooms/{0}/kick".Fmt(Uri.EscapeDataString(room.Id)), new Dictionary<string, string> { ["user"] = fedId.ToString() }, ct);
        }

        public Task DeleteRoom(Room room, CancellationToken ct)
        {
            return Send(HttpMethod.Delete, "rooms/" + Uri.EscapeDataString(room.Id), null, ct);
        }

        public void Update()
        {
        }

        public void Close()
        {
            // After Close, Login must be called again before any further request.
            client?.Dispose();
            client = null;
        }
    }

    /// <summary>What a game server knows of a connected client.</summary>
    public class ClientConnectionData
    {
        public string Slot { get; set; }
        public string Credential { get; set; }
        public Credential FedId { get; set; }
    }
}
