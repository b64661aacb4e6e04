/*
 * Starts an embedded server world with a P2P server component, then has a client world find it
 * through P2P discovery and connect to it. Discovery is repeated every 200 ms until the
 * OnRoomDiscovered handler records a room. The search runs twice, and the room from the second
 * search is connected through P2PRoom. The finally block unhooks the static event and disposes the
 * server world even when a wait times out.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Xunit;

namespace Tests.Engine
{
	[Collection("Engine")]
	public class P2PTests
	{
		[Fact]
		public void DiscoveryFindsTheServerRoomAndConnectsToIt()
		{
			new GameApplication();
			var serverWorld = new World("Server") { IsServer = true };
			serverWorld.AddGlobalComponent<AuthenticationComponent>();
			var server = serverWorld.AddGlobalComponent<ServerComponent>();
			serverWorld.AddSceneComponent<P2PServerComponent>();
			serverWorld.Start();
			server.StartEmbeddedServer(0, 4);
			// The port is read back after the server starts, because the discovered room must
			// advertise this same controller port.
			int port = server.GetEmbededServerPort();

			var clientWorld = new World("Client") { IsServer = false };
			var client = clientWorld.AddGlobalComponent<ClientComponent>();
			clientWorld.Start();

			Room found = null;
			Action<Room> discovered = room => found = room;
			P2P.OnRoomDiscovered += discovered;
			try
			{
				Func<bool> search = () =>
				{
					// Discover is called again once 200 ms have passed since P2P.DiscoverTime, so
					// the search keeps being retried while no room has arrived.
					if (DateTime.Now - P2P.DiscoverTime > TimeSpan.FromMilliseconds(200)) P2P.Discover();
					return found != null;
				};
				Frames.RunUntil(search);
				// a second room search: the first search's loop closes only its own socket
				P2P.OnRoomDiscovered -= discovered;
				// found is reset so that the second RunUntil waits for a new discovery instead of
				// returning at once with the first room.
				found = null;
				P2P.OnRoomDiscovered += discovered;
				Frames.RunUntil(search);
				new P2PRoom(found, clientWorld).Connect();
				Frames.RunUntil(() => client.IsConnected);
			}
			finally
			{
				// OnRoomDiscovered is static, so the handler has to be removed here or it would
				// still run during later tests.
				P2P.OnRoomDiscovered -= discovered;
				serverWorld.Dispose();
			}

			Assert.Equal("P2P:" + Environment.MachineName, found.Name);
			Assert.Equal(port, found.ControllerPort);
			Assert.Equal("127.0.0.1", found.ControllerHost);
		}
	}
}
