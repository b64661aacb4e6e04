// Stand-in of the online platform's server: the rooms a game server makes at the matchmaker, and the room lobby at each room's lobby address (this server).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PlatformServer
{
    public static class Lobby
    {
        /// <summary>matchmaker rooms/{serverType} POST: a room of the caller (owner and first member) with the parameters given; its lobby is this server.</summary>
        public static Reply CreateRoom(State state, Call call)
        {
            var lobby = new Uri(state.BaseUrl);
            var room = new JObject { ["id"] = state.NewId("room"), ["server_type"] = call.Path[1], ["owner"] = call.Account.FedId, ["members"] = new JArray(call.Account.FedId), ["lobby_host"] = lobby.Host, ["lobby_port"] = lobby.Port };
            foreach (var parameter in call.Parameters.Where(p => p.Key != "access_token" && room[p.Key] == null))
                room[parameter.Key] = int.TryParse(parameter.Value, out var number) ? number : parameter.Value;
            state.Rooms.Add(room);
            return Reply.Json(room);
        }

        /// <summary>
        /// rooms/{id} GET (the room), POST (sets the values given), DELETE; rooms/{id}/kick POST (drops the member "user").
        /// The caller is the "credential" parameter: its owner or a member reads the room, only its owner changes it.
        /// </summary>
        public static Reply Handle(State state, Call call)
        {
            var room = state.Rooms.FirstOrDefault(r => (string)r["id"] == call.Path.FirstOrDefault());
            if (room == null)
                return Reply.NotFound("room");
            var caller = state.FindAccount(call.Get("credential"))?.FedId;
            if (caller == null || (caller != (string)room["owner"] && !((JArray)room["members"]).Any(m => (string)m == caller)))
                return Reply.Error(403, "not in the room");
            if (call.PathIs("*") && call.Method == "GET")
                return Reply.Json(room);
            if (caller != (string)room["owner"])
                return Reply.Error(403, "not the owner of the room");
            if (call.PathIs("*") && call.Method == "POST")
            {
                foreach (var parameter in call.Parameters.Where(p => p.Key != "credential"))
                    room[parameter.Key] = parameter.Value;
                return Reply.Json(room);
            }
            if (call.PathIs("*", "kick") && call.Method == "POST")
            {
                ((JArray)room["members"]).Where(m => (string)m == call.Get("user")).ToList().ForEach(m => m.Remove());
                return Reply.Json(room);
            }
            if (call.PathIs("*") && call.Method == "DELETE")
            {
                state.Rooms.Remove(room);
                return Reply.Json(null);
            }
            return Reply.NotFound("lobby path");
        }
    }
}
