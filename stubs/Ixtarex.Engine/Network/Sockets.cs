// Stand-in of the engine's sockets: framed TCP (length, kind, payload) on real sockets, the server-side hello ("Anubis") and a UDP socket standing for ENet.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	/// <summary>Addresses the networking code uses instead of the fixed ones it names (127.0.0.1 in every run and test).</summary>
	public static class NetworkSettings
	{
		/// <summary>Where P2P discovery requests go (instead of the broadcast address).</summary>
		public static string DiscoveryAddress { get; set; } = "127.0.0.1";
		/// <summary>The address a UDP socket is pointed at to learn the local address (instead of 10.0.2.4).</summary>
		public static string LocalAddressProbe { get; set; } = "127.0.0.1";
	}

	public enum TransportProtocol
	{
		Reliable,
		Unreliable,
		Count,
	}

	/// <summary>What a frame on a link carries.</summary>
	public enum FrameKind : byte
	{
		Hello,
		ControlRequest,
		ControlReply,
		Reliable,
		Unreliable,
		Ping,
		Pong,
	}

	public interface ISocket : IDisposable
	{
		bool Connected { get; }
		void Close();
	}

	public interface ITcpSocket : ISocket
	{
		EndPoint RemoteEndPoint { get; }
		void SendFrame(FrameKind kind, ArraySegment<byte> payload);
		/// <summary>The frames fully received so far (does not wait).</summary>
		List<(FrameKind, byte[])> Poll();
		Task<(FrameKind, byte[])> ReceiveFrameAsync(CancellationToken ct);
	}

	public class TcpSocket : ITcpSocket
	{
		readonly Socket socket;
		readonly MemoryStream pending = new MemoryStream();
		readonly object sendLock = new object();
		bool closed;

		public TcpSocket(Socket socket)
		{
			this.socket = socket;
			socket.NoDelay = true;
		}

		public static async Task<TcpSocket> ConnectAsync(string host, int port, CancellationToken ct)
		{
			var s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			await s.ConnectAsync(IPAddress.Parse(host), port, ct);
			return new TcpSocket(s);
		}

		public bool Connected => !closed && socket.Connected;
		public EndPoint RemoteEndPoint => socket.RemoteEndPoint;

		public void SendFrame(FrameKind kind, ArraySegment<byte> payload)
		{
			var frame = new byte[5 + payload.Count];
			BitConverter.GetBytes(payload.Count + 1).CopyTo(frame, 0);
			frame[4] = (byte)kind;
			if (payload.Count > 0) Array.Copy(payload.Array, payload.Offset, frame, 5, payload.Count);
			lock (sendLock)
			{
				if (closed) throw new SocketException((int)SocketError.NotConnected);
				socket.Send(frame);
			}
		}

		public List<(FrameKind, byte[])> Poll()
		{
			var frames = new List<(FrameKind, byte[])>();
			if (closed) return frames;
			int available = socket.Available;
			if (available == 0 && socket.Poll(0, SelectMode.SelectRead))
			{
				// readable with nothing to read: the peer closed the link
				Close();
				throw new SocketException((int)SocketError.ConnectionReset);
			}
			if (available > 0)
			{
				var buffer = new byte[available];
				int read = socket.Receive(buffer);
				pending.Seek(0, SeekOrigin.End);
				pending.Write(buffer, 0, read);
			}
			return TakeFrames(frames, int.MaxValue);
		}

		List<(FrameKind, byte[])> TakeFrames(List<(FrameKind, byte[])> frames, int max)
		{
			var data = pending.ToArray();
			int pos = 0;
			while (frames.Count < max && data.Length - pos >= 4)
			{
				int length = BitConverter.ToInt32(data, pos);
				if (data.Length - pos - 4 < length) break;
				var payload = new byte[length - 1];
				Array.Copy(data, pos + 5, payload, 0, length - 1);
				frames.Add(((FrameKind)data[pos + 4], payload));
				pos += 4 + length;
			}
			pending.SetLength(0);
			pending.Write(data, pos, data.Length - pos);
			return frames;
		}

		public async Task<(FrameKind, byte[])> ReceiveFrameAsync(CancellationToken ct)
		{
			var buffer = new byte[4096];
			while (true)
			{
				var frames = TakeFrames(new List<(FrameKind, byte[])>(), 1);
				if (frames.Count > 0)
				{
					return frames[0];
				}
				int read = await socket.ReceiveAsync(buffer, SocketFlags.None, ct);
				if (read == 0) throw new SocketException((int)SocketError.ConnectionReset);
				pending.Seek(0, SeekOrigin.End);
				pending.Write(buffer, 0, read);
			}
		}

		public void Close()
		{
			lock (sendLock)
			{
				if (closed) return;
				closed = true;
			}
			try { socket.Shutdown(SocketShutdown.Both); } catch (SocketException) { } catch (ObjectDisposedException) { }
			socket.Close();
		}

		public void Dispose() => Close();
	}

	/// <summary>The server side of a client's first message: the client says who it is (credential and fed id).</summary>
	public class AnubisServerSocket : ITcpSocket
	{
		readonly ITcpSocket inner;

		public AnubisServerSocket(ITcpSocket inner) { this.inner = inner; }

		public OnlinePlatform.Credential Credential { get; private set; }
		public string FedId { get; private set; }

		public async Task WaitForClientConnection(CancellationToken ct)
		{
			var (kind, payload) = await inner.ReceiveFrameAsync(ct);
			if (kind != FrameKind.Hello)
			{
				throw new InvalidDataException($"expected a hello, got {kind}");
			}
			var hello = JObject.Parse(Encoding.UTF8.GetString(payload));
			Credential = new OnlinePlatform.Credential((string)hello["credential"]);
			FedId = (string)hello["fedId"];
		}

		/// <summary>The client's side: the hello it sends first.</summary>
		public static void SendHello(ITcpSocket socket, string credential, string fedId)
		{
			var hello = new JObject { ["credential"] = credential, ["fedId"] = fedId };
			socket.SendFrame(FrameKind.Hello, new ArraySegment<byte>(Encoding.UTF8.GetBytes(hello.ToString())));
		}

		public bool Connected => inner.Connected;
		public EndPoint RemoteEndPoint => inner.RemoteEndPoint;
		public void SendFrame(FrameKind kind, ArraySegment<byte> payload) => inner.SendFrame(kind, payload);
		public List<(FrameKind, byte[])> Poll() => inner.Poll();
		public Task<(FrameKind, byte[])> ReceiveFrameAsync(CancellationToken ct) => inner.ReceiveFrameAsync(ct);
		public void Close() => inner.Close();
		public void Dispose() => inner.Dispose();
	}

	public interface IEnetSocketOwner
	{
	}

	/// <summary>Stands for the ENet (reliable UDP) host: a UDP socket on 127.0.0.1 whose datagrams Update hands out.</summary>
	public class EnetSocket : IDisposable
	{
		readonly UdpClient udp;

		public EnetSocket(bool threaded)
		{
			Threaded = threaded;
			udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
		}

		public bool Threaded { get; }
		public IPEndPoint LocalEndPoint => (IPEndPoint)udp.Client.LocalEndPoint;
		public event Action SocketDisposing;
		public event Action<IPEndPoint, byte[]> Received;

		public void Send(IPEndPoint to, byte[] data) => udp.Send(data, data.Length, to);

		public void Update()
		{
			while (udp.Available > 0)
			{
				IPEndPoint from = null;
				var data = udp.Receive(ref from);
				Received?.Invoke(from, data);
			}
		}

		public void Close() => udp.Close();

		public void Dispose()
		{
			SocketDisposing?.Invoke();
			udp.Dispose();
		}
	}
}
