/*
 * Checks that a replicated property and a remote call on a server world reach a client world
 * through an embedded server. ScoreComponent is added as a scene component to both worlds
 * alongside SynchronizationComponent. The server sets Score before the client connects and again
 * afterwards, and its Announce is expected to run on the client only.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Engine
{
	/// <summary>A component with a replicated value and a call that runs on the client.</summary>
	public class ScoreComponent : Component
	{
		int score;

		[SyncReliable]
		public int Score
		{
			get => score;
			// Set through NotifySet rather than on the field directly, so the change is picked up
			// for synchronization; each server-side set is expected to reach the client.
			set => this.NotifySet(ref score, value);
		}

		public List<string> Messages { get; } = new List<string>();

		[Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Client)]
		public void Announce(string message)
		{
			// On the server the call is handed on and the method returns early: the test expects
			// the server's Messages to stay empty while the client's receives the message.
			if (this.RemoteCall().CheckAndInvoke(message))
				return;
			Messages.Add(message);
		}
	}

	[Collection("Engine")]
	public class SynchronizationComponentTests
	{
		[Fact]
		public void ServerStateAndCallsReachTheClientWorld()
		{
			new GameApplication();
			var serverWorld = new World("Server") { IsServer = true };
			serverWorld.AddGlobalComponent<AuthenticationComponent>();
			var server = serverWorld.AddGlobalComponent<ServerComponent>();
			serverWorld.AddSceneComponent<SynchronizationComponent>();
			var serverScore = serverWorld.AddSceneComponent<ScoreComponent>();
			serverWorld.Start();
			server.StartEmbeddedServer(0, 4);
			// Set before any client exists, so the client must receive the current value when it
			// connects, not only later changes.
			serverScore.Score = 7;

			var clientWorld = new World("Client") { IsServer = false };
			var client = clientWorld.AddGlobalComponent<ClientComponent>();
			clientWorld.AddSceneComponent<SynchronizationComponent>();
			var clientScore = clientWorld.AddSceneComponent<ScoreComponent>();
			clientWorld.Start();

			var link = new ClientLink(client, "sync");
			link.Settings.ClientMode = ClientComponent.ClientMode.Remote;
			link.Settings.ServerIp = "127.0.0.1";
			link.Settings.ServerPort = server.GetEmbededServerPort();
			client.ConnectLink(link);

			Frames.RunUntil(() => clientScore.Score == 7);

			serverScore.Score = 12;
			serverScore.Announce("round two");
			Frames.RunUntil(() => clientScore.Score == 12 && clientScore.Messages.Count == 1);

			Assert.Equal("round two", clientScore.Messages[0]);
			Assert.Empty(serverScore.Messages);
		}
	}
}
