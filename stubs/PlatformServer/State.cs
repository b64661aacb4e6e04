// Stand-in of the online platform's server: the in-memory state every answer is computed from.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Channels;
using Newtonsoft.Json.Linq;

namespace PlatformServer
{
    public class Account
    {
        public string FedId;
        public Dictionary<string, string> Passwords = new Dictionary<string, string>();
        public HashSet<string> DeviceIds = new HashSet<string>();
        public HashSet<string> ClientIds = new HashSet<string>();
        public JObject Devices = new JObject();
        public JObject Compliance = new JObject();
        public JObject Profile = new JObject();
        public JObject SocialProfile = new JObject();
        public bool Banned;
        public bool ChatBanned;
        public string Alias;
        /// <summary>Online without a token of this server: the players the data marks online (Start's seed).</summary>
        public bool Online;

        public IEnumerable<string> Credentials => Passwords.Keys;

        public JObject Info() => new JObject { ["account"] = FedId.StartsWith("fed_id:") ? FedId.Substring("fed_id:".Length) : FedId, ["credentials"] = new JArray(Credentials) };
    }

    public class Token
    {
        public Account Account;
        public HashSet<string> Scopes;
    }

    public class ChatRoom
    {
        public string Key;
        public string Name;
        public string Kind;
        public string Language;
        public List<JObject> Messages = new List<JObject>();
        public HashSet<string> Members = new HashSet<string>();
        public Dictionary<string, DateTime> Kicked = new Dictionary<string, DateTime>();
        public Dictionary<string, DateTime> Muted = new Dictionary<string, DateTime>();
        public List<(string FedId, Channel<string> Lines)> Listeners = new List<(string, Channel<string>)>();
    }

    public class State
    {
        public string BaseUrl;
        public List<string> Datacenters = new List<string> { "local" };
        public Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
        public Dictionary<string, Token> Tokens = new Dictionary<string, Token>();
        public Dictionary<string, string> TransferCodes = new Dictionary<string, string>();
        public Dictionary<string, JObject> Assets = new Dictionary<string, JObject>
        {
            ["ban"] = new JObject { ["banned"] = "This account is banned." },
        };
        public Dictionary<string, ChatRoom> ChatRooms = new Dictionary<string, ChatRoom>();
        public List<JObject> ChatReports = new List<JObject>();
        public Dictionary<string, JObject> Clans = new Dictionary<string, JObject>();
        public JObject ClanConfig = new JObject();
        public Dictionary<string, List<JObject>> Walls = new Dictionary<string, List<JObject>>();
        public List<JObject> Requests = new List<JObject>();
        public HashSet<(string From, string To, string Type)> Connections = new HashSet<(string, string, string)>();
        public Dictionary<string, JObject> Events = new Dictionary<string, JObject>();
        public Dictionary<string, HashSet<string>> BadWords = new Dictionary<string, HashSet<string>>();
        public Dictionary<string, HashSet<string>> GoodWords = new Dictionary<string, HashSet<string>>();
        public List<JObject> Campaigns = new List<JObject>();
        /// <summary>The fed ids of the staff accounts: only they may use the ban tool.</summary>
        public HashSet<string> Staff = new HashSet<string>();
        public List<string> BanReasons = new List<string> { "cheating", "abuse", "spam" };
        public JObject Crm = new JObject();
        public Dictionary<string, List<JObject>> Inboxes = new Dictionary<string, List<JObject>>();
        public List<JObject> Rooms = new List<JObject>();

        private readonly Dictionary<string, int> failures = new Dictionary<string, int>();
        private int nextId;

        public string NewId(string prefix) => prefix + (++nextId);

        /// <summary>The next count requests whose service/path starts with prefix answer status.</summary>
        public void FailNext(string prefix, int count, int status = 503)
        {
            lock (failures)
                failures[prefix + "\n" + status] = count;
        }

        public int TakeFailure(string path)
        {
            lock (failures)
            {
                foreach (var entry in failures.ToList())
                {
                    var parts = entry.Key.Split('\n');
                    if (entry.Value > 0 && path.StartsWith(parts[0]))
                    {
                        failures[entry.Key] = entry.Value - 1;
                        return int.Parse(parts[1]);
                    }
                }
                return 0;
            }
        }

        /// <summary>Drops every access token of an account, as an expiry would.</summary>
        public void RevokeTokens(string fedId)
        {
            lock (this)
            {
                foreach (var token in Tokens.Where(x => x.Value.Account.FedId == fedId).ToList())
                    Tokens.Remove(token.Key);
            }
        }

        public bool Authenticate(Call call)
        {
            var token = call.Get("access_token");
            if (token == null || !Tokens.TryGetValue(token, out var record))
                return false;
            call.Account = record.Account;
            call.Scopes = record.Scopes;
            return true;
        }

        public Account FindAccount(string credential)
        {
            if (credential == null)
                return null;
            if (Accounts.TryGetValue(credential, out var byFedId))
                return byFedId;
            return Accounts.Values.FirstOrDefault(a => a.Passwords.ContainsKey(credential));
        }

        /// <summary>The account a credential in a path names; "me" is the caller.</summary>
        public Account Resolve(Call call, string credential) => credential == "me" ? call.Account : FindAccount(credential);

        public Account CreateAccount(string credential, string password)
        {
            var account = new Account { FedId = "fed_id:" + Guid.NewGuid().ToString("N") };
            account.Passwords[credential] = password;
            Accounts[account.FedId] = account;
            return account;
        }

        public string DisplayName(string fedId)
        {
            var account = FindAccount(fedId);
            return (string)account?.SocialProfile["name"] ?? fedId;
        }

        public void CloseStreams()
        {
            lock (this)
            {
                foreach (var room in ChatRooms.Values)
                    foreach (var listener in room.Listeners)
                        listener.Lines.Writer.TryComplete();
            }
        }
    }
}
