// Stand-in of the online platform's server: clans (groups), walls, connections, requests, events, social profiles and the profanity filter.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace PlatformServer
{
    public static class Social
    {
        private static readonly Dictionary<string, int> versions = new Dictionary<string, int>();

        public static Reply Handle(State state, Call call)
        {
            if (call.Path.Length == 0)
                return Reply.NotFound("social path");
            switch (call.Path[0])
            {
                case "groups": return Groups(state, call);
                case "walls": return Walls(state, call);
                case "connections": return Connections(state, call);
                case "requests": return Requests(state, call);
                case "events": return Events(state, call);
                case "profiles": return Profiles(state, call);
                case "profanity": return Profanity(state, call);
            }
            return Reply.NotFound("social path");
        }

        // ---- clans ----

        private static JObject Member(State state, JObject member)
        {
            var fedId = (string)member["fed_id"];
            return new JObject
            {
                ["credential"] = fedId,
                ["fed_id"] = fedId,
                ["name"] = state.DisplayName(fedId),
                ["avatar"] = (string)state.FindAccount(fedId)?.SocialProfile["avatar"],
                ["custom"] = member["custom"] ?? new JObject(),
            };
        }

        private static IEnumerable<JObject> Members(JObject clan) => ((JArray)clan["members"]).Cast<JObject>();
        private static bool IsMember(JObject clan, string fedId) => Members(clan).Any(m => (string)m["fed_id"] == fedId);
        private static bool IsOwner(JObject clan, string fedId) => ((JArray)clan["owners"]).Any(o => (string)o == fedId);

        private static JObject ClanJson(State state, JObject clan)
        {
            var o = (JObject)clan.DeepClone();
            var members = Members(clan).Select(m => Member(state, m)).ToList();
            var owners = members.Where(m => IsOwner(clan, (string)m["fed_id"])).ToList();
            o["members"] = new JArray(members);
            o["owners"] = new JArray(owners);
            o["owner"] = owners.FirstOrDefault();
            o["member_count"] = members.Count;
            return o;
        }

        private static void Changed(string clanId)
        {
            versions[clanId] = versions.TryGetValue(clanId, out var v) ? v + 1 : 1;
        }

        private static string ETag(string clanId) => "\"" + (versions.TryGetValue(clanId, out var v) ? v : 0) + "\"";

        private static void SetFields(JObject clan, Call call, IEnumerable<string> names)
        {
            foreach (var name in names.Where(call.Has))
            {
                var value = call.Get(name);
                clan[name] = int.TryParse(value, out var number) ? (JToken)number : value;
            }
            foreach (var custom in call.Parameters.Where(p => p.Key.StartsWith("_")))
                clan[custom.Key] = JToken.Parse(custom.Value);
        }

        private static readonly string[] clanFields = { "name", "category", "description", "membership", "avatar", "member_limit", "score", "matchmaking_score", "recommendation_score", "recommendation_filter", "type", "visibility", "days_offline_before_demotion" };

        private static Reply Groups(State state, Call call)
        {
            var me = call.Account.FedId;
            if (call.PathIs("groups") && call.Method == "POST")
            {
                var name = call.Get("name");
                if (string.IsNullOrWhiteSpace(name))
                    return Reply.Error(400, "a clan needs a name");
                if (state.Clans.Values.Any(c => string.Equals((string)c["name"], name, StringComparison.OrdinalIgnoreCase)))
                    return Reply.Error(409, "clan name taken");
                var clan = new JObject { ["id"] = state.NewId("clan"), ["category"] = "Clan", ["member_limit"] = 50, ["membership"] = "open", ["currency"] = 0, ["score"] = 0 };
                SetFields(clan, call, clanFields);
                clan["members"] = new JArray(new JObject { ["fed_id"] = me, ["custom"] = new JObject() });
                clan["owners"] = new JArray(me);
                state.Clans[(string)clan["id"]] = clan;
                Changed((string)clan["id"]);
                return Reply.Json(ClanJson(state, clan));
            }
            if (call.PathIs("groups"))
                return Search(state, call);
            if (call.PathIs("groups", "config"))
            {
                if (call.Method == "POST")
                    state.ClanConfig = JObject.Parse(call.Get("config", "{}"));
                return Reply.Json(state.ClanConfig);
            }
            if (call.Path.Length < 2 || !state.Clans.TryGetValue(call.Path[1], out var group))
                return Reply.NotFound("clan");
            var id = call.Path[1];
            if (call.PathIs("groups", "*"))
            {
                if (call.Method == "GET")
                    return Reply.Json(ClanJson(state, group));
                if (!IsOwner(group, me))
                    return Reply.Error(403, "only an owner may change the clan");
                if (call.Method == "DELETE")
                {
                    state.Clans.Remove(id);
                    return Reply.Json(ClanJson(state, group));
                }
                SetFields(group, call, clanFields);
                var owners = (JArray)group["owners"];
                foreach (var added in call.Get("add_owners", "").Split(',', StringSplitOptions.RemoveEmptyEntries).Where(o => IsMember(group, o) && !IsOwner(group, o)))
                    owners.Add(added);
                foreach (var removed in call.Get("remove_owners", "").Split(',', StringSplitOptions.RemoveEmptyEntries))
                    owners.Where(o => (string)o == removed).ToList().ForEach(o => o.Remove());
                Changed(id);
                return Reply.Json(ClanJson(state, group));
            }
            if (call.PathIs("groups", "*", "members"))
            {
                var list = Members(group).Where(m => !call.GetBool("owners_only") || IsOwner(group, (string)m["fed_id"]));
                return Reply.Json(new JArray(list.Skip(call.GetInt("offset", 0)).Take(call.GetInt("limit", 100)).Select(m => Member(state, m))));
            }
            if (call.Path.Length >= 4 && call.Path[2] == "members")
                return GroupMember(state, call, group, id);
            if (call.Path.Length >= 4 && call.Path[2] == "fields")
                return Field(state, call, group, id);
            return Reply.NotFound("clan path");
        }

        private static Reply Search(State state, Call call)
        {
            var clans = state.Clans.Values.Where(c => !call.Has("category") || (string)c["category"] == call.Get("category"));
            if (call.Has("keywords"))
                clans = clans.Where(c => ((string)c["name"]).IndexOf(call.Get("keywords"), StringComparison.OrdinalIgnoreCase) >= 0);
            if (call.Has("recommendation_filter"))
                clans = clans.Where(c => (string)c["recommendation_filter"] == call.Get("recommendation_filter"));
            var sort = call.Get("sort");
            if (sort != null)
            {
                var score = call.GetInt("score", 0);
                clans = clans.OrderBy(c => Math.Abs(((int?)c[sort] ?? 0) - score));
            }
            else if (call.GetBool("random"))
                clans = clans.OrderBy(c => Guid.NewGuid());
            var page = clans.Skip(call.GetInt("offset", 0)).Take(call.GetInt("limit", 100));
            return Reply.Json(new JArray(page.Select(c => ClanJson(state, c))));
        }

        private static Reply GroupMember(State state, Call call, JObject group, string id)
        {
            var me = call.Account.FedId;
            var target = call.Path[3] == "me" ? me : state.FindAccount(call.Path[3])?.FedId;
            if (target == null)
                return Reply.NotFound("user");
            var member = Members(group).FirstOrDefault(m => (string)m["fed_id"] == target);
            if (call.Path.Length == 5 && call.Path[4] == "custom")
            {
                if (member == null)
                    return Reply.NotFound("member");
                member["custom"] = JObject.Parse(call.Get("custom", "{}"));
                Changed(id);
                return Reply.Json(Member(state, member));
            }
            if (call.Method == "GET")
                return member == null ? Reply.NotFound("member") : Reply.Json(Member(state, member));
            if (call.Method == "POST")
            {
                if (member != null)
                    return Reply.Json(new JObject { ["group"] = ClanJson(state, group) });
                if (target != me && !IsOwner(group, me))
                    return Reply.Error(403, "only an owner may add a member");
                if (Members(group).Count() >= ((int?)group["member_limit"] ?? 50))
                    return Reply.Error(409, "clan full");
                if (target == me && (string)group["membership"] != "open")
                {
                    var request = new JObject { ["id"] = state.NewId("request"), ["type"] = "membership_approval", ["from"] = me, ["to"] = id, ["status"] = "pending", ["group_id"] = id };
                    state.Requests.Add(request);
                    return Reply.Json(new JObject { ["request"] = RequestJson(state, request) }, 202);
                }
                AddMember(group, target);
                Changed(id);
                return Reply.Json(new JObject { ["group"] = ClanJson(state, group) });
            }
            if (call.Method == "DELETE")
            {
                if (member == null)
                    return Reply.NotFound("member");
                if (target != me && !IsOwner(group, me))
                    return Reply.Error(403, "only an owner may remove a member");
                member.Remove();
                ((JArray)group["owners"]).Where(o => (string)o == target).ToList().ForEach(o => o.Remove());
                if (!((JArray)group["owners"]).Any() && Members(group).Any())
                    ((JArray)group["owners"]).Add(Members(group).First()["fed_id"]);
                if (!Members(group).Any())
                    state.Clans.Remove(id);
                Changed(id);
                return Reply.Json(ClanJson(state, group));
            }
            return Reply.NotFound("member path");
        }

        /// <summary>The clans of the game's data (clan.json "Clans") with their members; a member whose "_rank" is LEADER or OFFICER is an owner, the leader first.
        /// The member "$player" is the player (player's FedId).</summary>
        public static void SeedClans(State state, JArray clans, string player)
        {
            foreach (JObject seed in clans ?? new JArray())
            {
                var clan = (JObject)seed.DeepClone();
                foreach (var member in Members(clan).Where(m => (string)m["fed_id"] == "$player"))
                    member["fed_id"] = player;
                clan["id"] = state.NewId("clan");
                clan["category"] ??= "Clan";
                clan["membership"] ??= "open";
                clan["member_limit"] ??= 50;
                clan["currency"] ??= 0;
                var ranked = Members(clan).Where(m => (string)m["custom"]?["_rank"] == "LEADER").Concat(Members(clan).Where(m => (string)m["custom"]?["_rank"] == "OFFICER"));
                clan["owners"] = new JArray(ranked.Select(m => (string)m["fed_id"]));
                state.Clans[(string)clan["id"]] = clan;
            }
        }

        private static void AddMember(JObject group, string fedId)
        {
            ((JArray)group["members"]).Add(new JObject { ["fed_id"] = fedId, ["custom"] = new JObject() });
        }

        private static Reply Field(State state, Call call, JObject group, string id)
        {
            var name = call.Path[3];
            if (call.Method == "GET")
            {
                if (!group.ContainsKey(name))
                    return Reply.NotFound("field " + name);
                var answer = Reply.Json(group[name]);
                answer.Headers["ETag"] = ETag(id);
                return answer;
            }
            if (!IsMember(group, call.Account.FedId))
                return Reply.Error(403, "only a member may change a field");
            if (call.Path.Length == 4)
            {
                var ifMatch = call.Headers["If-Match"];
                if (ifMatch != null && ifMatch != ETag(id))
                    return Reply.Error(412, "field changed since it was read");
                group[name] = JToken.Parse(call.Get("value", "null"));
            }
            else
            {
                var by = call.GetInt("by", 1) * (call.Path[4] == "decrement" ? -1 : 1);
                group[name] = ((long?)group[name] ?? 0) + by;
            }
            Changed(id);
            var reply = Reply.Json(ClanJson(state, group));
            reply.Headers["ETag"] = ETag(id);
            return reply;
        }

        // ---- walls ----

        private static Reply Walls(State state, Call call)
        {
            if (!call.PathIs("walls", "*", "*"))
                return Reply.NotFound("wall");
            var key = call.Path[1] + "/" + call.Path[2];
            if (!state.Walls.TryGetValue(key, out var wall))
                state.Walls[key] = wall = new List<JObject>();
            if (call.Method == "POST")
            {
                var me = call.Account.FedId;
                var post = new JObject
                {
                    ["id"] = state.NewId("post"),
                    ["message"] = call.Get("message"),
                    ["sender"] = new JObject { ["credential"] = me, ["nickname"] = state.DisplayName(me) },
                    ["date"] = DateTimeOffset.UtcNow,
                    ["activity"] = call.Get("activity"),
                };
                wall.Add(post);
                return Reply.Json(post);
            }
            return Reply.Json(new JArray(Enumerable.Reverse(wall).Take(call.GetInt("limit", 100))));
        }

        // ---- connections and requests ----

        private static JObject RequestJson(State state, JObject request)
        {
            var o = (JObject)request.DeepClone();
            o.Remove("group_id");
            if (request["group_id"] != null && state.Clans.TryGetValue((string)request["group_id"], out var clan))
                o["group"] = ClanJson(state, clan);
            return o;
        }

        private static Reply Connections(State state, Call call)
        {
            var me = call.Account.FedId;
            if (call.Path.Length < 3 || call.Path[2] != "me")
                return Reply.NotFound("connections path");
            var type = call.Path[1];
            if (call.Path.Length == 3)
            {
                var friends = state.Connections.Where(c => c.From == me && c.Type == type).Skip(0).Take(call.GetInt("limit", 1000));
                return Reply.Json(new JArray(friends.Select(c => new JObject { ["credential"] = c.To, ["type"] = type, ["name"] = state.DisplayName(c.To), ["online"] = state.FindAccount(c.To)?.Online == true || state.Tokens.Values.Any(t => t.Account.FedId == c.To) })));
            }
            var target = state.FindAccount(call.Path[3])?.FedId;
            if (target == null)
                return Reply.NotFound("user");
            if (call.Method == "DELETE")
            {
                state.Connections.Remove((me, target, type));
                state.Connections.Remove((target, me, type));
                return Reply.Json(new JObject());
            }
            if (target == me)
                return Reply.Error(400, "cannot connect to oneself");
            if (state.Connections.Contains((me, target, type)))
                return Reply.Error(409, "already connected");
            var request = new JObject { ["id"] = state.NewId("request"), ["type"] = type, ["from"] = me, ["to"] = target, ["status"] = "pending" };
            if (call.GetBool("requires_approval", true))
            {
                var existing = state.Requests.FirstOrDefault(r => (string)r["type"] == type && (string)r["from"] == me && (string)r["to"] == target && (string)r["status"] == "pending");
                if (existing != null)
                    return Reply.Json(RequestJson(state, existing));
                state.Requests.Add(request);
            }
            else
            {
                request["status"] = "accepted";
                Connect(state, me, target, type);
            }
            return Reply.Json(RequestJson(state, request));
        }

        private static void Connect(State state, string a, string b, string type)
        {
            state.Connections.Add((a, b, type));
            state.Connections.Add((b, a, type));
        }

        private static bool IsAddressedTo(State state, JObject request, string fedId)
        {
            if ((string)request["type"] == "membership_approval")
                return state.Clans.TryGetValue((string)request["group_id"], out var clan) && IsOwner(clan, fedId);
            return (string)request["to"] == fedId;
        }

        private static Reply Requests(State state, Call call)
        {
            var me = call.Account.FedId;
            IEnumerable<JObject> list;
            if (call.PathIs("requests", "me"))
                list = state.Requests.Where(r => IsAddressedTo(state, r, me) && (string)r["status"] == call.Get("status", "pending"));
            else if (call.PathIs("requests", "me", "sent"))
                list = state.Requests.Where(r => (string)r["from"] == me && (string)r["status"] == "pending");
            else
            {
                var request = call.Path.Length >= 2 ? state.Requests.FirstOrDefault(r => (string)r["id"] == call.Path[1]) : null;
                if (request == null)
                    return Reply.NotFound("request");
                if (call.PathIs("requests", "*") && call.Method == "DELETE")
                {
                    if ((string)request["from"] != me)
                        return Reply.Error(403, "only the sender may cancel a request");
                    state.Requests.Remove(request);
                    return Reply.Json(RequestJson(state, request));
                }
                if (!call.PathIs("requests", "*", "accept") && !call.PathIs("requests", "*", "reject"))
                    return Reply.NotFound("request path");
                if (!IsAddressedTo(state, request, me))
                    return Reply.Error(403, "the request is not addressed to this account");
                if ((string)request["status"] != "pending")
                    return Reply.Error(409, "request already answered");
                var accept = call.Path[2] == "accept";
                request["status"] = accept ? "accepted" : "rejected";
                if (accept && (string)request["type"] == "membership_approval")
                {
                    if (state.Clans.TryGetValue((string)request["group_id"], out var clan) && !IsMember(clan, (string)request["from"]))
                    {
                        AddMember(clan, (string)request["from"]);
                        Changed((string)request["group_id"]);
                    }
                }
                else if (accept)
                    Connect(state, (string)request["from"], (string)request["to"], (string)request["type"]);
                return Reply.Json(RequestJson(state, request));
            }
            if (call.Has("type"))
                list = list.Where(r => (string)r["type"] == call.Get("type"));
            list = list.Skip(call.GetInt("offset", 0)).Take(call.GetInt("limit", 100));
            return Reply.Json(new JArray(list.Select(r => RequestJson(state, r))));
        }

        // ---- events ----

        private static Reply Events(State state, Call call)
        {
            if (call.PathIs("events"))
                return Reply.Json(new JArray(call.Get("ids", "").Split(',').Where(state.Events.ContainsKey).Select(i => state.Events[i])));
            if (call.Path.Length < 2 || !state.Events.TryGetValue(call.Path[1], out var ev))
                return Reply.NotFound("event");
            if (call.PathIs("events", "*"))
                return Reply.Json(ev);
            if (call.PathIs("events", "*", "awards", "*"))
            {
                var who = state.Resolve(call, call.Path[3])?.FedId;
                var awards = (ev["awards"] as JArray ?? new JArray()).Where(a => (string)a["credential"] == who);
                return Reply.Json(new JArray(awards));
            }
            return Reply.NotFound("event path");
        }

        // ---- social profiles ----

        private static Reply Profiles(State state, Call call)
        {
            if (call.PathIs("profiles", "me", "status") && call.Method == "POST")
            {
                call.Account.SocialProfile["status_line"] = call.Get("status_line");
                return Reply.Json(new JObject());
            }
            if (call.PathIs("profiles", "me") && call.Method == "POST")
            {
                foreach (var field in new[] { "name", "language", "country" }.Where(call.Has))
                    call.Account.SocialProfile[field] = call.Get(field);
                return Reply.Json(new JObject());
            }
            if (call.PathIs("profiles", "*"))
            {
                var account = state.Resolve(call, call.Path[1]);
                if (account == null)
                    return Reply.NotFound("user");
                var profile = (JObject)account.SocialProfile.DeepClone();
                profile["credential"] = account.FedId;
                profile["groups"] = new JArray(state.Clans.Values.Where(c => IsMember(c, account.FedId)).Select(c => (string)c["id"]));
                return Reply.Json(profile);
            }
            return Reply.NotFound("profile path");
        }

        // ---- profanity ----

        private static HashSet<string> Words(Dictionary<string, HashSet<string>> lists, string language)
        {
            if (!lists.TryGetValue(language, out var words))
                lists[language] = words = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            return words;
        }

        private static Reply Profanity(State state, Call call)
        {
            if (call.PathIs("profanity", "words") && call.Method == "POST")
            {
                var language = call.Get("language", "en");
                var word = call.Get("word");
                Words(call.GetBool("bad", true) ? state.BadWords : state.GoodWords, language).Add(word);
                Words(call.GetBool("bad", true) ? state.GoodWords : state.BadWords, language).Remove(word);
                return Reply.Json(new JObject());
            }
            if (call.PathIs("profanity", "words", "*", "*") && call.Method == "DELETE")
            {
                Words(state.BadWords, call.Path[2]).Remove(call.Path[3]);
                Words(state.GoodWords, call.Path[2]).Remove(call.Path[3]);
                return Reply.Json(new JObject());
            }
            if (call.PathIs("profanity", "words"))
                return Reply.Json(new JObject { ["bad"] = JObject.FromObject(state.BadWords), ["good"] = JObject.FromObject(state.GoodWords) });
            if (call.PathIs("profanity", "filter"))
            {
                var language = call.Get("language", "en");
                var message = call.Get("message", "");
                var bad = Words(state.BadWords, language);
                var profane = false;
                var filtered = Regex.Replace(message, @"\w+", m =>
                {
                    if (!bad.Contains(m.Value))
                        return m.Value;
                    profane = true;
                    return new string('*', m.Value.Length);
                });
                return Reply.Json(new JObject { ["message"] = filtered, ["profane"] = profane });
            }
            return Reply.NotFound("profanity path");
        }
    }
}
