// Stand-in of the online platform's server: CRM configuration, messaging and the matchmaker's rooms.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PlatformServer
{
    public static class Misc
    {
        /// <summary>crm/{credential}: the CRM configuration, with the account it was asked for.</summary>
        public static Reply Crm(State state, Call call)
        {
            if (!call.PathIs("crm", "*"))
                return Reply.NotFound("config path");
            var account = state.Resolve(call, call.Path[1]);
            if (account == null)
                return Reply.NotFound("user");
            var config = (JObject)state.Crm.DeepClone();
            config["credential"] = account.FedId;
            return Reply.Json(config);
        }

        /// <summary>messages/{transport}/{credential}: POST sends to that account, GET of "me" reads the inbox.</summary>
        public static Reply Messages(State state, Call call)
        {
            if (!call.PathIs("messages", "*", "*"))
                return Reply.NotFound("message path");
            var account = state.Resolve(call, call.Path[2]);
            if (account == null)
                return Reply.NotFound("user");
            var key = call.Path[1] + "|" + account.FedId;
            if (!state.Inboxes.TryGetValue(key, out var inbox))
                state.Inboxes[key] = inbox = new List<JObject>();
            if (call.Method == "POST")
            {
                var message = new JObject { ["id"] = state.NewId("message"), ["from"] = call.Account.FedId, ["message"] = call.Get("message"), ["date"] = DateTimeOffset.UtcNow };
                inbox.Add(message);
                return Reply.Json(message);
            }
            if (account != call.Account)
                return Reply.Error(403, "inbox of another account");
            return Reply.Json(new JArray(inbox));
        }

        /// <summary>rooms/{serverType}: the known rooms of that server type, filtered by the other parameters (POST makes one, Lobby.CreateRoom).</summary>
        public static Reply Rooms(State state, Call call)
        {
            if (!call.PathIs("rooms", "*"))
                return Reply.NotFound("matchmaker path");
            if (call.Method == "POST")
                return Lobby.CreateRoom(state, call);
            var filters = call.Parameters.Where(p => p.Key != "access_token" && p.Key != "limit").ToList();
            var rooms = state.Rooms.Where(r => (string)r["server_type"] == call.Path[1] && filters.All(f => (string)r[f.Key] == f.Value));
            return Reply.Json(new JArray(rooms.Take(call.GetInt("limit", 100))));
        }
    }
}
