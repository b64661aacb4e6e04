/*
 * Drives the chat service with two sessions on one local server: both subscribe to the same
 * channel or room, and one listens while the other sends, reports, mutes or kicks. StartListening
 * returns a task that runs the listen loop and completes with a ChatRoomState when the loop ends.
 * Each test awaits that task after stopping the loop, closing the server's streams or kicking the
 * listener.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Xunit;

namespace Tests.Platform
{
    public class ChatTests
    {
        [Fact]
        public async Task AMessageSentToAChannelComesBackOnTheListenStream()
        {
            using var platform = new Platform();
            var a = await platform.Login("device-a");
            var b = await platform.Login("device-b");
            var roomA = await a.GetService<ChatService>().SubscribeToChannel("global", "en", ct: Platform.Timeout);
            var roomB = await b.GetService<ChatService>().SubscribeToChannel("global", "en", ct: Platform.Timeout);
            // TrySetResult, not SetResult, so a second delivered message does not throw inside the
            // event handler.
            var received = new TaskCompletionSource<ChatMessage>();
            roomA.ChatMessageReceived += (room, message) => received.TrySetResult(message);
            // Started without awaiting and before the send, so the message arrives on an open
            // stream; the task finishes only after StopListening below.
            var listening = roomA.StartListening(Platform.Timeout);

            await roomB.SendMessage(new ChatUser { Credential = b.FedId, Nickname = "Bee" }, new string('x', 300), ChatApi.MessageType.REGULAR, null, Platform.Timeout);

            var got = await received.Task.WaitAsync(Platform.Timeout);
            // The 300-character body is expected back cut to ChatRoom.MaxCharactersInMessage
            // characters.
            Assert.Equal(new string('x', ChatRoom.MaxCharactersInMessage), got.Message);
            Assert.Equal("Bee", got.Sender.Nickname);
            Assert.Equal(b.FedId, got.Sender.Credential);
            // The custom properties carry, under OriginalMessageJsonPropertyName, the same text as
            // the delivered message.
            Assert.Equal(got.Message, got.CustomProperties.Get<string>(ChatMessage.OriginalMessageJsonPropertyName));
            Assert.Contains(got, roomA.ChatMessages);
            roomA.StopListening();
            await listening.WaitAsync(Platform.Timeout);
            Assert.False(roomA.Listening);
        }

        [Fact]
        public async Task TheEndOfTheListenStreamEndsListening()
        {
            using var platform = new Platform();
            var room = await (await platform.Login("device-a")).GetService<ChatService>().SubscribeToChannel("global", "en", ct: Platform.Timeout);
            var listening = room.StartListening(Platform.Timeout);
            // Waits up to 5000 ms for the loop to report Listening, so the streams are closed only
            // after it has connected.
            Assert.True(SpinWait.SpinUntil(() => room.Listening, 5000));

            platform.State.CloseStreams();

            // An ended stream stops the loop with Idle rather than a disconnect state.
            Assert.Equal(ChatRoomState.Idle, await listening.WaitAsync(TimeSpan.FromSeconds(5)));
            Assert.False(room.Listening);
        }

        [Fact]
        public async Task ListReportMuteAndKick()
        {
            using var platform = new Platform();
            var a = await platform.Login("device-a");
            var b = await platform.Login("device-b");
            var roomA = await a.GetService<ChatService>().SubscribeToRoom("guild-1", "en", ct: Platform.Timeout);
            var roomB = await b.GetService<ChatService>().SubscribeToRoom("guild-1", "en", ct: Platform.Timeout);

            await roomB.ListUsers(0, 10, Platform.Timeout);
            await roomB.ReportUser(new ChatUser { Credential = b.FedId }, new ChatUser { Credential = a.FedId }, ReportType.Spam, "spam", Platform.Timeout);
            // The server records exactly one report, and its reported field is a's FedId as a
            // string.
            Assert.Equal(a.FedId.ToString(), (string)platform.State.ChatReports.Single()["reported"]);
            // A 60-second mute on a makes a's next send fail.
            await roomB.MuteUser(a.FedId, "spam", 60, Platform.Timeout);
            await Assert.ThrowsAsync<OnlineRequestFailedException>(() => roomA.SendMessage(new ChatUser { Credential = a.FedId }, "hi", ChatApi.MessageType.REGULAR, null, Platform.Timeout));

            var listening = roomA.StartListening(Platform.Timeout);
            await roomB.SendMessage(new ChatUser { Credential = b.FedId }, "bye", ChatApi.MessageType.NOTIFICATION, null, Platform.Timeout);
            await roomB.KickUser(a.FedId, "spam", 60, Platform.Timeout);

            // The kick ends a's listen loop with DisconnectedReplacedConnection, and a's new
            // subscription to the room comes back null.
            Assert.Equal(ChatRoomState.DisconnectedReplacedConnection, await listening.WaitAsync(Platform.Timeout));
            Assert.Null(await a.GetService<ChatService>().SubscribeToRoom("guild-1", "en", ct: Platform.Timeout));
        }
    }
}
