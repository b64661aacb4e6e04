// Stand-in of the engine's client side: ClientComponent and its links (remote, embedded server world, automatch), and the ServerManager that hands accepted clients to server worlds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	/// <summary>One link of a client to a server, as its settings describe it.</summary>
	public class ClientLink
	{
		public ClientLink(ClientComponent client, string name)
		{
			Client = client;
			Name = name;
		}

		public ClientComponent Client { get; }
		public string Name { get; }
		public ClientSettings Settings { get; } = new ClientSettings();
		public Room Room { get; set; }
		public bool IsReady { get; internal set; }
		/// <summary>The server world this link started (embedded mode).</summary>
		public World EmbeddedWorld { get; internal set; }
		public JObject HandshakeReply { get; internal set; }

		public override string ToString() => Name;
	}

	[Component("Network/Client", true)]
	public class ClientComponent : Component
	{
		public enum ClientMode
		{
			Offline,
			Remote,
			Embedded,
			QuickLaunch,
			Automatch,
			SSH,
			CreateRoom,
			JoinRoom,
		}

		public ClientLink CurrentClientLink { get; private set; }
		public ClientMode CurrentClientMode => CurrentClientLink?.Settings.ClientMode ?? ClientMode.Offline;
		public Connection Connection { get; private set; }
		public bool IsConnected => Connection?.IsConnected ?? false;

		/// <summary>This client's id on the servers it joins.</summary>
		public string FedId { get; set; } = "client-" + Guid.NewGuid().ToString("N").Substring(0, 8);

		/// <summary>Builds the server world of an embedded link; the default one copies this world's level loader.</summary>
		public Func<ClientLink, World> CreateEmbeddedWorld { get; set; }

		public event EventHandler<Connection.DataReceivedEventArgs> DataReceived;
		public event EventHandler Disconnected;
		public event EventHandler<ClientLink> LinkReady;

		protected override void OnCreate()
		{
			base.OnCreate();
			UpdateOnLoad = true;
			// a client is on an offline link until a link is connected
			CurrentClientLink = new ClientLink(this, "offline");
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			try
			{
				Connection?.Update();
			}
			catch (System.Net.Sockets.SocketException e)
			{
				Connection?.CloseOnError(e);
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			Disconnect();
		}

		/// <summary>Connects the link as its settings say; the returned task ends when the link is ready.</summary>
		public Task ConnectLink(ClientLink link)
		{
			Disconnect();
			CurrentClientLink = link;
			using (World.Context.Scope())
			{
				// the link's steps go on in the frames of the application, like the rest of the world
				return ConnectLinkAsync(link, CancellationToken);
			}
		}

		async Task ConnectLinkAsync(ClientLink link, CancellationToken ct)
		{
			var settings = link.Settings;
			string host = settings.ServerIp;
			int port = settings.ServerPort;
			switch (settings.ClientMode)
			{
				case ClientMode.Offline:
					return;
				case ClientMode.SSH:
					// drives a server that commands other machines: the stand-in has none and connects nowhere
					return;
				case ClientMode.Embedded:
					var server = StartEmbeddedWorld(link);
					host = "127.0.0.1";
					port = server.GetEmbededServerPort();
					break;
				case ClientMode.JoinRoom:
					host = link.Room?.ControllerHost ?? host;
					port = link.Room?.ControllerPort ?? port;
					break;
			}

			var socket = await TcpSocket.ConnectAsync(host, port, ct);
			var session = World.Authentication?.Session;
			var credential = session != null ? session.Credential : new Credential(CredentialType.device_id, FedId);
			AnubisServerSocket.SendHello(socket, credential.ToString(), FedId);
			var connection = new Connection(this, socket, World.Authentication, credential, new Credential(CredentialType.InternalId, FedId));
			connection.StateChanged += Connection_StateChanged;
			connection.DataReceived += (s, e) => DataReceived?.Invoke(this, e);
			Connection = connection;
			connection.StartPing(settings.PingRecurringDelay, settings.PingMaxRetries, settings.PingSlowFrameThresholdMilliseconds);

			link.HandshakeReply = await connection.SendControlRequest(Connection.RequestName.Handshake, new JObject(), ct);
			connection.State = Connection.ConnectionState.Opened;

			if (settings.ClientMode == ClientMode.Automatch)
			{
				var args = new JObject { ["serverType"] = settings.ServerType };
				foreach (var filter in settings.MatchmakingFilters) args[filter.Key] = JToken.FromObject(filter.Value);
				var reply = await connection.SendControlRequest(Connection.RequestName.Automatch, args, ct);
				link.Room = new Room((JObject)reply["room"]);
			}

			link.IsReady = true;
			LinkReady?.Invoke(this, link);
		}

		ServerComponent StartEmbeddedWorld(ClientLink link)
		{
			var world = CreateEmbeddedWorld?.Invoke(link) ?? DefaultEmbeddedWorld(link);
			link.EmbeddedWorld = world;
			var server = world.Server;
			server.StartEmbeddedServer(link.Settings.ServerPort, Math.Max(1, link.Settings.MaxConnections));
			return server;
		}

		World DefaultEmbeddedWorld(ClientLink link)
		{
			var world = new World("EmbeddedServer") { IsServer = true, LevelLoader = World.LevelLoader };
			// the server world runs in this application for this player: it works with the player's session, and
			// the client's remote calls of its localization reach the same components there
			world.AddGlobalComponent<AuthenticationComponent>().SetSession(World.Authentication?.Session);
			foreach (var localization in new Component[] { World.LocalizationFormatter, World.Localization }.Where(c => c != null))
			{
				world.AddGlobalComponent(localization.GetType());
			}
			if (link.Settings.AllowP2P)
			{
				world.AddSceneComponent<P2PServerComponent>();
			}
			world.AddGlobalComponent<ServerComponent>();
			world.AddGlobalComponent<MatchmakingComponent>();
			var level = link.Settings.LoadFromCurrentLevel ? World.CurrentLevelPath : link.Settings.InitialLevel;
			if (!string.IsNullOrEmpty(level))
			{
				world.LoadLevel(LevelArguments.FromFile(level), world.CancellationToken).FireAndForgetTask();
				// the level's synchronization replicates its synchronized components to the clients
				_ = world.Synchronization;
			}
			world.Start();
			return world;
		}

		void Connection_StateChanged(object sender, Connection.ConnectionState previous, Connection.ConnectionState state)
		{
			if (state == Connection.ConnectionState.Closed)
			{
				if (CurrentClientLink != null) CurrentClientLink.IsReady = false;
				Disconnected?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>Asks the server something (pause, resume, close, automatch) and returns its reply.</summary>
		public Task<JObject> SendControlRequest(Connection.RequestName name, JObject args, CancellationToken ct)
		{
			if (Connection == null) throw new InvalidOperationException("not connected");
			return Connection.SendControlRequest(name, args, ct);
		}

		public void Disconnect()
		{
			var connection = Connection;
			Connection = null;
			connection?.Close();
		}

		public int Send(ArraySegment<byte> segment, TransportProtocol transportProtocol)
		{
			return Connection?.Send(segment, transportProtocol) ?? 0;
		}

		public int Send(ArraySegment<byte> segment, TransportProtocol transportProtocol, Connection connection)
		{
			return (connection ?? Connection)?.Send(segment, transportProtocol) ?? 0;
		}

		public int Send(ArraySegment<byte> segment, IChannel channel)
		{
			return channel?.Send(segment) ?? 0;
		}
	}

	/// <summary>Hands clients accepted on a slot (e.g. "EmbeddedServer_&lt;port&gt;") to the server world registered for it.</summary>
	public static class ServerManager
	{
		static readonly Dictionary<string, World> slots = new Dictionary<string, World>();

		/// <summary>True when this process is a dedicated server listening on Port.</summary>
		public static bool LocalServer { get; set; }
		public static int Port { get; set; }

		public static void RegisterSlotInfo(string slot, World world)
		{
			lock (slots) slots[slot] = world;
		}

		public static void RemoveSlotInfo(World world)
		{
			lock (slots)
			{
				foreach (var key in slots.Where(x => x.Value == world).Select(x => x.Key).ToList()) slots.Remove(key);
			}
		}

		public static Task AddClientAsync(ClientConnectionData clientData, ITcpSocket socket, CancellationToken ct)
		{
			World world;
			lock (slots)
			{
				if (!slots.TryGetValue(clientData.Slot, out world))
				{
					socket.Close();
					throw new InvalidOperationException($"no server world on slot {clientData.Slot}");
				}
			}
			world.Server.AddClient(clientData.FedId, new Credential(clientData.Credential), socket);
			return Task.CompletedTask;
		}
	}
}
