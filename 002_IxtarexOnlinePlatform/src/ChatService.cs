/*
 * Subscribes the shared Session to chat channels or rooms, and sends room and channel listing
 * requests, through ChatApi. A subscription sends its request and, on success, wraps the response
 * date and JSON object in a new ChatRoom tagged with the matching ChannelType, name and language.
 * On any request failure it logs the error and returns null. The listing calls send their request
 * but discard the response, and they let exceptions reach the caller.
 */
using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.RestAPI;
using Ixtarex.Util;

using System;

using Http = System.Net.Http;
using Json = Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.OnlinePlatform
{
    public class ChatService : Service
    {
        /// <summary>
        /// reconnectKey is forwarded unchanged to ChatApi; ct defaults to none, so a caller that
        /// omits it cannot cancel the request.
        /// </summary>
        public async Task<ChatRoom> SubscribeToChannel(string channel, string language, string reconnectKey = null, CancellationToken ct = default(CancellationToken))
        {
            ChatRoom ret = null;
            using (var request = ChatApi.SubscribeToChannel(Session, channel, language, reconnectKey))
            {
                JsonResponse response = null;
                JObject chatRoomData = null;

                try
                {
                    response = await Session.JsonRequest(request, ct);
                    // A body that is not a JSON object leaves chatRoomData null, and the ChatRoom
                    // is still built with that null.
                    chatRoomData = response.Token as JObject;
                }
                catch (Exception e)
                {
                    Log.Error($"{nameof(ChatService)}.{nameof(SubscribeToChannel)}(room:{channel}, language:{language}, reconnectKey:{reconnectKey}", $"{nameof(ChatService)}", e);
                    // Cancellation is caught here too, so callers get null rather than an
                    // OperationCanceledException.
                    return null;
                }

                // Built after the try, so only request failures are turned into null; an exception
                // from the ChatRoom constructor reaches the caller.
                ret = new ChatRoom(Session, response.Date, chatRoomData, ChannelType.Channel, channel, language);
            }
            return ret;
        }

        public async Task<ChatRoom> SubscribeToRoom(string room, string language, string reconnectKey = null, CancellationToken ct = default(CancellationToken))
        {
            ChatRoom ret = null;
            using (var request = ChatApi.SubscribeToRoom(Session, room, language, reconnectKey))
            {
                JsonResponse response = null;
                JObject chatRoomData = null;

                try
                {
                    response = await Session.JsonRequest(request, ct);
                    chatRoomData = response.Token as JObject;
                }
                catch (Exception e)
                {
                    Log.Error($"{nameof(ChatService)}.{nameof(SubscribeToRoom)}(room:{room}, language:{language}, reconnectKey:{reconnectKey}", $"{nameof(ChatService)}", e);
                    return null;
                }

                // Same flow as SubscribeToChannel, except the result is tagged ChannelType.Room.
                ret = new ChatRoom(Session, response.Date, chatRoomData, ChannelType.Room, room, language);
            }
            return ret;
        }

        public async Task ListRooms(CancellationToken ct)
        {
             using (var request = ChatApi.ListRooms(Session))
             {
                // Awaited only to complete the round trip; the response content is not kept, and
                // any failure propagates to the caller.
                await Session.JsonRequest(request, ct);
             }
        }

        public async Task ListChannels(CancellationToken ct)
        {
             using (var request = ChatApi.ListChannels(Session))
             {
                await Session.JsonRequest(request, ct);
            }
        }
    }
}
