// Stand-in of the online platform's server: environment switcher, discovery, assets, authentication, storage and the ban tool.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace PlatformServer
{
    public static class Federation
    {
        public static readonly string[] Services = { "auth", "storage", "leaderboard", "alert", "config", "groupchat", "lobby", "matchmaker", "message", "social", "asset", "game_stats" };

        public static Reply Eve(State state, Call call)
        {
            if (call.PathIs("config", "*", "datacenters"))
                return Reply.Json(new JArray(state.Datacenters.Select((name, i) => new JObject { ["name"] = name, ["prefered"] = i == 0 })));
            if (call.PathIs("config", "*", "datacenters", "*", "urls"))
            {
                if (!state.Datacenters.Contains(call.Path[3]))
                    return Reply.NotFound("datacenter " + call.Path[3]);
                var services = new JObject();
                foreach (var name in new[] { "pandora", "game_portal", "ads_agency", "marketing_site", "ecomm_api_root", "crm_iap", "etsv2" })
                    services[name] = state.BaseUrl + "/" + name;
                return Reply.Json(new JObject { ["status"] = "ok", ["services"] = services });
            }
            return Reply.NotFound("eve path");
        }

        public static Reply Pandora(State state, Call call)
        {
            if (call.PathIs("locate", "*") && Services.Contains(call.Path[1]))
                return Reply.Text(state.BaseUrl + "/" + call.Path[1]);
            return Reply.NotFound("service");
        }

        public static Reply Asset(State state, Call call)
        {
            if (call.PathIs("assets", "*") && state.Assets.TryGetValue(call.Path[1], out var asset))
                return Reply.Json(asset);
            return Reply.NotFound("asset");
        }
    }

    public static class Auth
    {
        public static Reply Handle(State state, Call call)
        {
            if (call.PathIs("authorize"))
                return Authorize(state, call);
            if (call.PathIs("encrypt_token"))
                return Reply.Text(Convert.ToBase64String(Encoding.UTF8.GetBytes(call.Get("access_token") + ":" + call.Get("nonce"))));
            if (call.Path.Length > 0 && call.Path[0] == "bantool")
                return BanTool(state, call);
            if (call.PathIs("users") && call.Method == "GET")
            {
                var deviceId = call.Get("device_id");
                return Reply.Json(new JArray(state.Accounts.Values.Where(a => a.DeviceIds.Contains(deviceId) && (call.GetBool("all_games") || a.ClientIds.Contains(call.Account.ClientIds.FirstOrDefault()))).Select(a => a.Info())));
            }
            if (call.PathIs("users", "me", "credentials") && call.Method == "POST")
                return LinkCredential(state, call);
            if (call.PathIs("users", "me", "transfer_code") && call.Method == "POST")
            {
                var code = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
                state.TransferCodes[code] = call.Account.FedId;
                return Reply.Json(new JObject { ["transfer_code"] = code, ["expires_at"] = DateTime.UtcNow.AddMinutes(10) });
            }
            var user = call.Path.Length >= 2 && call.Path[0] == "users" ? state.Resolve(call, call.Path[1]) : null;
            if (call.PathIs("users", "*"))
                return user == null ? Reply.NotFound("user") : Reply.Json(user.Info());
            if (call.PathIs("users", "*", "compliance"))
            {
                if (user == null)
                    return Reply.NotFound("user");
                if (call.Method == "POST")
                    user.Compliance[call.Get("country")] = new JObject { ["date"] = DateTime.UtcNow, ["compliant"] = call.GetInt("age", 0) >= 13 };
                return Reply.Json(user.Compliance);
            }
            if (call.PathIs("users", "*", "games", "*"))
                return user != null && user.ClientIds.Contains(call.Path[3]) ? Reply.Json(new JObject()) : Reply.NotFound("user game");
            if (call.PathIs("games", "mygame", "alias") && call.Method == "POST")
            {
                call.Account.Alias = call.Account.Alias ?? call.Account.FedId.Substring("fed_id:".Length, 6).ToUpperInvariant();
                return Reply.Json(new JObject { ["alias"] = call.Account.Alias });
            }
            if (call.PathIs("games", "mygame", "alias", "*"))
            {
                var owner = state.Accounts.Values.FirstOrDefault(a => a.Alias == call.Path[3]);
                return owner == null ? Reply.NotFound("alias") : Reply.Json(new JObject { ["credential"] = owner.FedId });
            }
            if (call.PathIs("devices", "mydevice") && call.Method == "POST")
            {
                foreach (var p in call.Parameters.Where(p => p.Key != "access_token"))
                    call.Account.Devices[p.Key] = p.Value;
                return Reply.Json(call.Account.Devices);
            }
            return Reply.NotFound("auth path");
        }

        private static Reply Authorize(State state, Call call)
        {
            Account account;
            if (call.Get("grant_type") == "transfer_code")
            {
                if (!state.TransferCodes.Remove(call.Get("transfer_code") ?? "", out var fedId))
                    return Reply.Error(401, "unknown transfer code");
                account = state.Accounts[fedId];
            }
            else
            {
                var type = call.Get("credential_type");
                var credential = type + ":" + call.Get("username");
                account = state.FindAccount(credential);
                if (account == null && type == "fed_id")
                    return Reply.Error(401, "unknown account");
                if (account == null)
                    account = state.CreateAccount(credential, call.Get("password"));
                else if (account.Passwords.TryGetValue(credential, out var password) ? password != call.Get("password") : !account.Passwords.ContainsValue(call.Get("password")))
                    return Reply.Error(401, "wrong password");
                if (call.Has("for_user"))
                {
                    account = state.FindAccount(call.Get("for_user"));
                    if (account == null)
                        return Reply.NotFound("user");
                }
            }
            if (account.Banned)
                return Reply.Json(new JObject { ["banned_from"] = "auth", ["message"] = new JObject { ["asset_name"] = "ban", ["text_id"] = "banned" } }, 403);
            if (call.Has("device_id"))
                account.DeviceIds.Add(call.Get("device_id"));
            if (call.Has("client_id"))
                account.ClientIds.Add(call.Get("client_id"));
            var scope = call.Get("scope", "auth");
            var token = Guid.NewGuid().ToString("N");
            state.Tokens[token] = new Token { Account = account, Scopes = new HashSet<string>(scope.Split(' ')) };
            return Reply.Json(new JObject { ["access_token"] = token, ["scope"] = scope });
        }

        private static Reply LinkCredential(State state, Call call)
        {
            var credential = call.Get("credential");
            var owner = state.FindAccount(credential);
            if (owner == call.Account)
                return Reply.Json(call.Account.Info());
            if (owner != null && call.Get("if_exists") != "replace")
                return Reply.Error(409, "credential already linked to another account");
            owner?.Passwords.Remove(credential);
            call.Account.Passwords[credential] = call.Get("password");
            return Reply.Json(call.Account.Info());
        }

        /// <summary>Staff actions; the staff credential and password must be those of a staff account of the state.</summary>
        private static Reply BanTool(State state, Call call)
        {
            var staff = state.FindAccount(call.Get("staff_credential"));
            if (staff == null || !state.Staff.Contains(staff.FedId) || !staff.Passwords.TryGetValue(call.Get("staff_credential"), out var password) || password != call.Get("staff_password"))
                return Reply.Error(403, "not a staff account");
            if (call.PathIs("bantool", "campaigns") && call.Method == "POST")
            {
                var users = JArray.Parse(call.Get("users", "[]"));
                var actions = call.Get("actions", "").Split(',', StringSplitOptions.RemoveEmptyEntries);
                foreach (var user in users)
                {
                    var account = state.FindAccount((string)user["credential"]);
                    if (account == null)
                        return Reply.NotFound("user " + user["credential"]);
                    account.Banned |= actions.Contains("Ban");
                    account.ChatBanned |= actions.Contains("ChatBan");
                    if (account.Banned)
                        state.RevokeTokens(account.FedId);
                }
                var campaign = new JObject
                {
                    ["id"] = state.NewId("campaign"),
                    ["creator"] = call.Get("staff_credential"),
                    ["users"] = users,
                    ["actions"] = new JArray(actions),
                    ["comment"] = call.Get("comment"),
                    ["date"] = DateTime.UtcNow,
                };
                state.Campaigns.Add(campaign);
                return Reply.Json(campaign);
            }
            if (call.PathIs("bantool", "campaigns"))
            {
                var found = state.Campaigns.Where(c => (!call.Has("id") || (string)c["id"] == call.Get("id"))
                    && (!call.Has("action") || c["actions"].Any(a => (string)a == call.Get("action")))
                    && (!call.Has("creator") || (string)c["creator"] == call.Get("creator"))).ToList();
                var limit = call.GetInt("page_limit", 20);
                var page = call.GetInt("page", 1);
                return Reply.Json(new JObject { ["page"] = page, ["total"] = found.Count, ["campaigns"] = new JArray(found.Skip((page - 1) * limit).Take(limit)) });
            }
            if (call.PathIs("bantool", "actions"))
                return Reply.Json(new JArray("Warning", "ChatBan", "Ban"));
            if (call.PathIs("bantool", "assets"))
                return Reply.Json(new JArray(state.Assets.Keys));
            if (call.PathIs("bantool", "reasons"))
                return Reply.Json(new JArray(state.BanReasons.Concat(state.Campaigns.SelectMany(c => c["users"].Select(u => (string)u["reason"]))).Where(r => r != null).Distinct()));
            return Reply.NotFound("ban tool path");
        }
    }

    public static class Storage
    {
        public static Reply Handle(State state, Call call)
        {
            if (call.Path.Length < 2 || call.Path[0] != "profiles")
                return Reply.NotFound("storage path");
            var account = state.Resolve(call, call.Path[1]);
            if (account == null)
                return Reply.NotFound("user");
            if (account != call.Account && !call.Scopes.Contains("storage_admin"))
                return Reply.Error(403, "profile of another account");
            if (call.PathIs("profiles", "*") && call.Method == "GET")
            {
                var profile = (JObject)account.Profile.DeepClone();
                if (account.ChatBanned)
                    profile["banned_from"] = new JObject { ["groupchat"] = new JObject { ["message"] = new JObject { ["asset_name"] = "ban", ["text_id"] = "banned" } } };
                return Reply.Json(profile);
            }
            if (call.PathIs("profiles", "*", "*") && call.Method == "POST")
            {
                account.Profile[call.Path[2]] = JToken.Parse(call.Get("value", "null"));
                return Reply.Json(account.Profile);
            }
            return Reply.NotFound("storage path");
        }
    }
}
