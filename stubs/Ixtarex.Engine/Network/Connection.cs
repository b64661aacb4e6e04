// Stand-in of the engine's connection: one framed TCP link between a client world and a server world, with control requests (JSON), data and pings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	public interface IChannel
	{
		Connection Connection { get; }
		int Send(ArraySegment<byte> segment);
	}

	public interface IControlRequestException
	{
	}

	/// <summary>A control request the other side refused or did not answer.</summary>
	public class ControlRequestException : Exception, IControlRequestException
	{
		public ControlRequestException(string message) : base(message) { }
	}

	public class Connection : IChannel
	{
		public enum ConnectionState
		{
			Connecting,
			Opened,
			Closed,
		}

		public enum RequestName
		{
			Handshake,
			PauseServer,
			ResumeServer,
			CloseConnection,
			Automatch,
		}

		public class DataReceivedEventArgs : EventArgs
		{
			public DataReceivedEventArgs(IChannel channel, ArraySegment<byte> data)
			{
				Channel = channel;
				Data = data;
			}

			public IChannel Channel { get; }
			public ArraySegment<byte> Data { get; }
		}

		public class ControlMessageData
		{
			public ControlMessageData(RequestName name, JObject request, JObject reply)
			{
				Name = name;
				Request = request;
				Reply = reply;
			}

			public RequestName Name { get; }
			public JObject Request { get; }
			public JObject Reply { get; }
		}

		public interface IControlMessagePostProcessor
		{
			Task PostProcessControlMessage(Connection connection, ControlMessageData request, CancellationToken ct);
		}

		public delegate Task<bool> ControlMessageDelegate(Connection connection, JObject request, JObject reply, CancellationToken ct);
		public delegate void StateChangedHandler(object connection, ConnectionState previousState, ConnectionState newState);

		readonly ITcpSocket socket;
		readonly AuthenticationComponent authentication;
		readonly IControlMessagePostProcessor postProcessor;
		readonly Dictionary<RequestName, List<ControlMessageDelegate>> controlDelegates = new Dictionary<RequestName, List<ControlMessageDelegate>>();
		readonly Dictionary<int, TaskCompletionSource<JObject>> pendingRequests = new Dictionary<int, TaskCompletionSource<JObject>>();
		readonly CancellationTokenSource cancellation = new CancellationTokenSource();
		int nextRequestId;
		ConnectionState state = ConnectionState.Connecting;

		int pingDelay;
		int pingMaxRetries;
		int pingSlowThreshold;
		DateTime lastPingSent = DateTime.MinValue;
		int missedPings;

		/// <summary>The server's side of a client's link.</summary>
		public Connection(ServerComponent server, ITcpSocket socket, AuthenticationComponent authentication, Credential credential, Credential fedId, string serverType, IControlMessagePostProcessor postProcessor)
		{
			Server = server;
			this.socket = socket;
			this.authentication = authentication;
			Credential = credential;
			FedId = fedId;
			ServerType = serverType;
			this.postProcessor = postProcessor;
		}

		/// <summary>The client's side of its link to a server.</summary>
		internal Connection(ClientComponent client, ITcpSocket socket, AuthenticationComponent authentication, Credential credential, Credential fedId)
		{
			Client = client;
			this.socket = socket;
			this.authentication = authentication;
			Credential = credential;
			FedId = fedId;
		}

		public ServerComponent Server { get; }
		public ClientComponent Client { get; }
		Connection IChannel.Connection => this;
		public Credential Credential { get; }
		public Credential FedId { get; }
		public string ServerType { get; }
		public Session Session => authentication?.Session;
		public CancellationToken CancellationToken => cancellation.Token;
		public Exception LastError { get; private set; }
		public TimeSpan LastRoundTrip { get; private set; }

		public ConnectionState State
		{
			get => state;
			internal set
			{
				if (state == value) return;
				var previous = state;
				state = value;
				StateChanged?.Invoke(this, previous, value);
			}
		}

		public bool IsConnected => State == ConnectionState.Opened;

		public event StateChangedHandler StateChanged;
		public event EventHandler<DataReceivedEventArgs> DataReceived;

		public void RegisterControlMessageDelegate(RequestName name, ControlMessageDelegate handler)
		{
			if (!controlDelegates.TryGetValue(name, out var list))
			{
				controlDelegates[name] = list = new List<ControlMessageDelegate>();
			}
			list.Add(handler);
		}

		public void UnRegisterControlMessageDelegate(RequestName name, ControlMessageDelegate handler)
		{
			if (controlDelegates.TryGetValue(name, out var list))
			{
				list.Remove(handler);
			}
		}

		/// <summary>Pings every delayMs; more than maxRetries pings missing or later than slowThresholdMs close the link (0: never).</summary>
		public void StartPing(int delayMs, int maxRetries, int slowThresholdMs)
		{
			pingDelay = delayMs;
			pingMaxRetries = maxRetries;
			pingSlowThreshold = slowThresholdMs;
			lastPingSent = DateTime.UtcNow;
		}

		/// <summary>Handles what arrived: control requests and replies, data, pings. Called each frame.</summary>
		public void Update()
		{
			if (State == ConnectionState.Closed) return;
			foreach (var (kind, payload) in socket.Poll())
			{
				switch (kind)
				{
					case FrameKind.ControlRequest:
						HandleControlRequest(JObject.Parse(Encoding.UTF8.GetString(payload))).FireAndForgetTask();
						break;
					case FrameKind.ControlReply:
						var reply = JObject.Parse(Encoding.UTF8.GetString(payload));
						if (pendingRequests.Remove((int)reply["id"], out var tcs))
						{
							if ((bool)reply["ok"]) tcs.TrySetResult((JObject)reply["reply"]);
							else tcs.TrySetException(new ControlRequestException($"request {reply["request"]} failed"));
						}
						break;
					case FrameKind.Reliable:
					case FrameKind.Unreliable:
						DataReceived?.Invoke(this, new DataReceivedEventArgs(this, new ArraySegment<byte>(payload)));
						break;
					case FrameKind.Ping:
						socket.SendFrame(FrameKind.Pong, new ArraySegment<byte>(payload));
						break;
					case FrameKind.Pong:
						LastRoundTrip = DateTime.UtcNow - new DateTime(BitConverter.ToInt64(payload, 0), DateTimeKind.Utc);
						if (LastRoundTrip.TotalMilliseconds <= pingSlowThreshold || pingSlowThreshold <= 0) missedPings = 0;
						break;
				}
				if (State == ConnectionState.Closed) return;
			}

			if (pingDelay > 0 && (DateTime.UtcNow - lastPingSent).TotalMilliseconds >= pingDelay)
			{
				if (pingMaxRetries > 0 && missedPings >= pingMaxRetries)
				{
					CloseOnError(new TimeoutException($"{missedPings} pings unanswered"));
					return;
				}
				missedPings++;
				lastPingSent = DateTime.UtcNow;
				socket.SendFrame(FrameKind.Ping, new ArraySegment<byte>(BitConverter.GetBytes(lastPingSent.Ticks)));
			}
		}

		async Task HandleControlRequest(JObject message)
		{
			var reply = new JObject();
			bool ok = false;
			Enum.TryParse((string)message["request"], out RequestName name);
			var args = message["args"] as JObject ?? new JObject();
			try
			{
				if (controlDelegates.TryGetValue(name, out var handlers) && handlers.Count > 0)
				{
					ok = true;
					foreach (var handler in handlers.ToList())
					{
						ok &= await handler(this, args, reply, CancellationToken);
					}
				}
				if (postProcessor != null)
				{
					await postProcessor.PostProcessControlMessage(this, new ControlMessageData(name, args, reply), CancellationToken);
				}
			}
			catch (Exception e) when (!(e is OperationCanceledException))
			{
				ok = false;
				reply["error"] = e.Message;
			}

			if (State == ConnectionState.Closed) return;
			var answer = new JObject { ["id"] = message["id"], ["request"] = name.ToString(), ["ok"] = ok, ["reply"] = reply };
			socket.SendFrame(FrameKind.ControlReply, new ArraySegment<byte>(Encoding.UTF8.GetBytes(answer.ToString())));

			if (ok && name == RequestName.Handshake)
			{
				State = ConnectionState.Opened;
			}
			else if (name == RequestName.CloseConnection)
			{
				Close();
			}
		}

		/// <summary>Sends a control request to the other side and waits for its reply.</summary>
		public Task<JObject> SendControlRequest(RequestName name, JObject args, CancellationToken ct)
		{
			var id = ++nextRequestId;
			var tcs = new TaskCompletionSource<JObject>(TaskCreationOptions.RunContinuationsAsynchronously);
			pendingRequests[id] = tcs;
			ct.Register(() => tcs.TrySetCanceled());
			var message = new JObject { ["id"] = id, ["request"] = name.ToString(), ["args"] = args ?? new JObject() };
			socket.SendFrame(FrameKind.ControlRequest, new ArraySegment<byte>(Encoding.UTF8.GetBytes(message.ToString())));
			return tcs.Task;
		}

		public int Send(ArraySegment<byte> segment, TransportProtocol transportProtocol)
		{
			if (State == ConnectionState.Closed) throw new SocketException((int)SocketError.NotConnected);
			socket.SendFrame(transportProtocol == TransportProtocol.Unreliable ? FrameKind.Unreliable : FrameKind.Reliable, segment);
			return segment.Count;
		}

		public int Send(ArraySegment<byte> segment) => Send(segment, TransportProtocol.Reliable);

		public void Close()
		{
			if (State == ConnectionState.Closed) return;
			socket.Close();
			foreach (var tcs in pendingRequests.Values.ToList()) tcs.TrySetCanceled();
			pendingRequests.Clear();
			cancellation.Cancel();
			State = ConnectionState.Closed;
		}

		public Task CloseOnError(Exception e, CancellationToken ct = default)
		{
			LastError = e;
			Close();
			return Task.CompletedTask;
		}

		public override string ToString() => $"Connection({FedId}, {State})";
	}

	/// <summary>The connections of a server component.</summary>
	public class Connections : IEnumerable<Connection>
	{
		readonly List<Connection> list = new List<Connection>();

		public int Count => list.Count;
		public Connection this[int index] => list[index];
		public int OpenedConnectionCount => list.Count(c => c.State == Connection.ConnectionState.Opened);

		public void Add(Connection connection) => list.Add(connection);
		public bool Remove(Connection connection) => list.Remove(connection);
		public bool Contains(Connection connection) => list.Contains(connection);
		public bool Empty() => list.Count == 0;
		public Connection ByFedId(Credential fedId) => list.FirstOrDefault(c => c.FedId.Equals(fedId));
		public Connection[] ToArray() => list.ToArray();

		public IEnumerator<Connection> GetEnumerator() => list.ToList().GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
