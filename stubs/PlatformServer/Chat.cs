// Stand-in of the online platform's server: chat channels and rooms, with the line-per-object listen stream.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PlatformServer
{
    public static class Chat
    {
        public const int MaxMessages = 100;

        public static Reply Handle(State state, Call call)
        {
            if (call.PathIs("channels", "*", "subscribe") || call.PathIs("rooms", "*", "subscribe"))
                return Subscribe(state, call);
            if (call.PathIs("channels") || call.PathIs("rooms"))
            {
                var kind = call.Path[0] == "channels" ? "channel" : "room";
                return Reply.Json(new JArray(state.ChatRooms.Values.Where(r => r.Kind == kind)
                    .Select(r => new JObject { ["name"] = r.Name, ["language"] = r.Language, ["num_members"] = r.Members.Count })));
            }
            if (call.PathIs("reports") && call.Method == "POST")
            {
                var report = new JObject { ["id"] = state.NewId("report"), ["reporter"] = call.Account.FedId };
                foreach (var p in call.Parameters.Where(p => p.Key != "access_token"))
                    report[p.Key] = p.Value;
                state.ChatReports.Add(report);
                return Reply.Json(report);
            }
            if (call.Path.Length != 3 || call.Path[0] != "rooms" || !state.ChatRooms.TryGetValue(call.Path[1], out var room))
                return Reply.NotFound("chat room");
            var fedId = call.Account.FedId;
            switch (call.Path[2])
            {
                case "messages":
                    if (!room.Members.Contains(fedId))
                        return Reply.Error(403, "not in the room");
                    if (call.Account.ChatBanned || (room.Muted.TryGetValue(fedId, out var until) && until > DateTime.UtcNow))
                        return Reply.Error(403, "muted");
                    var message = new JObject
                    {
                        ["type"] = call.Get("type", "REGULAR"),
                        ["id"] = state.NewId("msg"),
                        ["sender"] = new JObject { ["credential"] = fedId, ["nickname"] = call.Get("nickname") ?? state.DisplayName(fedId), ["avatar"] = call.Get("avatar") },
                        ["message"] = call.Get("message", ""),
                        ["date_sent"] = DateTimeOffset.UtcNow,
                        ["custom"] = JObject.Parse(call.Get("custom", "{}")),
                    };
                    room.Messages.Add(message);
                    if (room.Messages.Count > MaxMessages)
                        room.Messages.RemoveAt(0);
                    Broadcast(room, message, null);
                    return Reply.Json(message);
                case "users":
                    var users = room.Members.Skip(call.GetInt("offset", 0)).Take(call.GetInt("limit", 100));
                    return Reply.Json(new JArray(users.Select(u => new JObject { ["credential"] = u, ["nickname"] = state.DisplayName(u) })));
                case "kick":
                case "mute":
                    var target = state.FindAccount(call.Get("credential"))?.FedId ?? call.Get("credential");
                    var end = DateTime.UtcNow.AddSeconds(call.GetInt("duration", 86400));
                    if (call.Path[2] == "mute")
                        room.Muted[target] = end;
                    else
                    {
                        room.Kicked[target] = end;
                        room.Members.Remove(target);
                        Broadcast(room, new JObject { ["type"] = "disconnect", ["reason"] = "Kicked" }, target, close: true);
                        Broadcast(room, RoomInfo(room), null);
                    }
                    return Reply.Json(new JObject());
                case "unkick":
                case "unmute":
                    var who = state.FindAccount(call.Get("credential"))?.FedId ?? call.Get("credential");
                    (call.Path[2] == "unkick" ? room.Kicked : room.Muted).Remove(who);
                    return Reply.Json(new JObject());
            }
            return Reply.NotFound("chat command");
        }

        private static Reply Subscribe(State state, Call call)
        {
            var kind = call.Path[0] == "channels" ? "channel" : "room";
            var language = call.Get("language", "en");
            var key = kind == "channel" ? $"channel-{call.Path[1]}-{language}" : $"room-{call.Path[1]}";
            if (!state.ChatRooms.TryGetValue(key, out var room))
                state.ChatRooms[key] = room = new ChatRoom { Key = key, Name = call.Path[1], Kind = kind, Language = language };
            var fedId = call.Account.FedId;
            if (room.Kicked.TryGetValue(fedId, out var until) && until > DateTime.UtcNow)
                return Reply.Error(403, "kicked from the room");
            if (room.Members.Add(fedId))
                Broadcast(room, RoomInfo(room), null);
            var url = $"{state.BaseUrl}/groupchat/rooms/{Uri.EscapeDataString(key)}";
            var info = RoomInfo(room);
            info["cmd_url"] = url;
            info["listen_url"] = url + "/listen";
            info["reconnect_key"] = key + "|" + fedId;
            return Reply.Json(info);
        }

        private static JObject RoomInfo(ChatRoom room)
        {
            return new JObject { ["type"] = "room_info", ["num_members"] = room.Members.Count, ["send_quota"] = 10, ["quota_period"] = 60, ["motd"] = "" };
        }

        /// <summary>Sends a line to every listener, or only to the listeners of one account.</summary>
        private static void Broadcast(ChatRoom room, JObject line, string onlyFedId, bool close = false)
        {
            var text = line.ToString(Formatting.None);
            foreach (var listener in room.Listeners.Where(l => onlyFedId == null || l.FedId == onlyFedId).ToList())
            {
                listener.Lines.Writer.TryWrite(text);
                if (close)
                    listener.Lines.Writer.TryComplete();
            }
        }

        /// <summary>The room's stream: the kept messages, then each new line as it comes.</summary>
        public static async Task Listen(State state, Call call, HttpListenerResponse response, CancellationToken stopping)
        {
            var lines = Channel.CreateUnbounded<string>();
            ChatRoom room;
            lock (state)
            {
                if (!state.Authenticate(call))
                {
                    response.StatusCode = 401;
                    response.Close();
                    return;
                }
                if (!state.ChatRooms.TryGetValue(call.Path[1], out room) || !room.Members.Contains(call.Account.FedId))
                {
                    response.StatusCode = 404;
                    response.Close();
                    return;
                }
                foreach (var message in room.Messages)
                    lines.Writer.TryWrite(message.ToString(Formatting.None));
                room.Listeners.Add((call.Account.FedId, lines));
            }
            try
            {
                response.StatusCode = 200;
                response.ContentType = "application/x-ndjson";
                response.SendChunked = true;
                var output = response.OutputStream;
                await output.WriteAsync(new byte[] { (byte)'\n' }, 0, 1, stopping);
                await output.FlushAsync(stopping);
                await foreach (var line in lines.Reader.ReadAllAsync(stopping))
                {
                    var bytes = Encoding.UTF8.GetBytes(line + "\n");
                    await output.WriteAsync(bytes, 0, bytes.Length, stopping);
                    await output.FlushAsync(stopping);
                }
            }
            catch (Exception)
            {
                // the client went away or the server stops
            }
            finally
            {
                lock (state)
                    room.Listeners.RemoveAll(l => l.Lines == lines);
                try { response.Close(); } catch (Exception) { }
            }
        }
    }
}
