/*
 * Runs an embedded server in one world and a client in another, and checks them over a loopback
 * connection. The constructor builds both worlds again for every fact, so each test starts with a
 * fresh server. Connect, Request and the Wait helpers run frames until a task has completed before
 * they read its result, so reading Result never blocks on an unfinished task. The facts cover the
 * handshake, the pause and room control requests, raw data, and the server world ending after its
 * last connection closes.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Engine
{
	/// <summary>
	/// Facts in one xUnit collection do not run in parallel; every fact here creates a
	/// GameApplication and its worlds.
	/// </summary>
	[Collection("Engine")]
	public class ServerComponentTests
	{
		readonly World serverWorld;
		readonly ServerComponent server;
		readonly World clientWorld;
		readonly ClientComponent client;

		public ServerComponentTests()
		{
			new GameApplication();
			serverWorld = new World("Server") { IsServer = true };
			serverWorld.AddGlobalComponent<AuthenticationComponent>();
			serverWorld.AddGlobalComponent<MatchmakingComponent>();
			server = serverWorld.AddGlobalComponent<ServerComponent>();
			serverWorld.Start();
			// Called only after the world has started. The client does not reuse the port
			// argument: it reads the port back from the server.
			server.StartEmbeddedServer(0, 4);

			clientWorld = new World("Client") { IsServer = false };
			client = clientWorld.AddGlobalComponent<ClientComponent>();
			clientWorld.Start();
		}

		Task Connect()
		{
			var link = new ClientLink(client, "test");
			link.Settings.ClientMode = ClientComponent.ClientMode.Remote;
			link.Settings.ServerIp = "127.0.0.1";
			link.Settings.ServerPort = server.GetEmbededServerPort();
			var connecting = client.ConnectLink(link);
			Frames.RunUntil(() => connecting.IsCompleted);
			// Wait on the already completed task rethrows a faulted connect, so a failed handshake
			// fails the test here.
			connecting.Wait();
			return connecting;
		}

		JObject Request(Connection.RequestName name, JObject args = null)
		{
			// A null args is replaced by an empty object, so every request carries an argument
			// object.
			var reply = client.SendControlRequest(name, args ?? new JObject(), CancellationToken.None);
			Frames.RunUntil(() => reply.IsCompleted);
			return reply.Result;
		}

		static T Wait<T>(Task<T> task)
		{
			Frames.RunUntil(() => task.IsCompleted);
			return task.Result;
		}

		/// <summary>
		/// Unlike the generic overload, this one reads no result, so a faulted task shows only
		/// through the asserts that follow.
		/// </summary>
		static void Wait(Task task) => Frames.RunUntil(() => task.IsCompleted);

		[Fact]
		public void EmbeddedServerAcceptsHandshakesAndServesControlRequests()
		{
			using var platform = new Tests.Platform.Platform();
			// Crashlytics enabled in the platform's game data comes back to the client as
			// EnableCrashlytics in the handshake reply. With no session set, as in the second
			// fact, it is false.
			platform.State.Crm["game"] = JObject.Parse("{\"CrashlyticsParams\": {\"Enable\": true}}");
			serverWorld.Authentication.SetSession(platform.Login("game-server").Result);
			int opened = 0, paused = 0, resumed = 0;
			byte[] received = null;
			server.ConnectionOpened += (s, c) => opened++;
			server.PausingServer += (s, c) => paused++;
			server.ResumingServer += (s, c) => resumed++;
			server.DataReceived += (s, e) => received = e.Data.ToArray();

			Connect();

			Assert.Equal(1, opened);
			Assert.True((bool)client.CurrentClientLink.HandshakeReply["EnableCrashlytics"]);
			Assert.Equal(1, server.ConnectedClientCount);

			Request(Connection.RequestName.PauseServer);
			// The second pause finds the server already paused, so the pausing event still counts
			// one.
			Request(Connection.RequestName.PauseServer);
			Assert.True(server.IsPaused);
			Request(Connection.RequestName.ResumeServer);
			Assert.Equal(1, paused);
			Assert.Equal(1, resumed);
			Assert.False(server.IsPaused);

			var room = Request(Connection.RequestName.Automatch, new JObject { ["serverType"] = "arena" })["room"];
			Assert.NotNull(room);
			Assert.Single(serverWorld.Matchmaking.Rooms);
			Assert.Equal(serverWorld.Authentication.Session.FedId.ToString(), (string)room["members"][0]);

			// the room is made at the platform: the matchmaker finds it, its lobby refreshes, kicks from and deletes it
			var found = Wait(server.FindRoom("arena", (string)room["id"], CancellationToken.None));
			Assert.Equal((string)room["id"], found.Id);
			Assert.Same(server.Room, serverWorld.Matchmaking.Rooms[0]);
			Assert.Single(Wait(server.RefreshRoom(found, CancellationToken.None)).Members);
			Wait(server.KickUser(found, serverWorld.Authentication.Session.FedId, CancellationToken.None));
			Assert.Empty(platform.State.Rooms[0]["members"]);
			Wait(server.DeleteRoom(found, CancellationToken.None));
			Assert.Empty(platform.State.Rooms);
			Assert.Null(Wait(server.FindRoom("arena", found.Id, CancellationToken.None)));

			// The DataReceived handler copies the data with ToArray, so the bytes stay valid after
			// the handler returns.
			client.Send(new System.ArraySegment<byte>(new byte[] { 1, 2, 3 }), TransportProtocol.Reliable);
			Frames.RunUntil(() => received != null);
			Assert.Equal(new byte[] { 1, 2, 3 }, received);
		}

		[Fact]
		public void HandshakeWithoutASessionReportsCrashlyticsOff()
		{
			Connect();

			Assert.False((bool)client.CurrentClientLink.HandshakeReply["EnableCrashlytics"]);
		}

		[Fact]
		public void ClosingTheLastConnectionEndsTheServerWorld()
		{
			Connection closed = null;
			server.ConnectionClosed += (s, c) => closed = c;
			Connect();

			client.SendControlRequest(Connection.RequestName.CloseConnection, new JObject(), CancellationToken.None);
			// The request is not awaited; frames run until the server has raised ConnectionClosed
			// and the client reports itself disconnected.
			Frames.RunUntil(() => closed != null && !client.IsConnected);

			Assert.Equal(0, server.Connections.Count);

			Frames.RunUntil(() => serverWorld.IsDisposed, 15000);
			Assert.DoesNotContain(serverWorld, GameApplication.Instance.Worlds);
		}
	}
}
