/*
 * Handles the wire side of synchronization. DataReceived is subscribed to both the server and the
 * client; it turns each received buffer into a NetworkPacket and dispatches it by type to state
 * application, RPC execution or the commander's frame queue. While ShouldBufferMessage is set,
 * packets are copied into bufferedMessages instead, and ProcessQueuedPackets later replays them
 * through the same handler once loading ends. Outgoing traffic goes through the SendPacket
 * overloads, which pack the bit stream and hand it to whichever of client or server is enabled.
 * When SendRPCOncePerUpdate is on, GetRPCNetworkPacket hands out shared packets that RPCs are
 * appended to, and SendRPCNetworkPacket later flushes and resets them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	public partial class SynchronizationComponent
	{
		/// <summary>
		/// Entry point for every incoming buffer, from the server or the client, and also for
		/// messages replayed by ProcessQueuedPackets. Any exception, including one from a malformed
		/// packet, ends in the catch block, which closes the sending connection in the background.
		/// </summary>
		private void DataReceived(object sender, Connection.DataReceivedEventArgs args)
		{
			try
			{
				// Runs before parsing, so even a packet that later fails to parse counts as
				// activity for the watchdog.
				Watchdog.NetworkTimer.KeepAlive();
				BitStream stream = new BitStream(args.Data, this.World.BitstreamContext);

				NetworkPacket packet = NetworkPacket.CreatePacket(stream);

				// In the case of receiving data before loading the map
				if (ShouldBufferMessage)
				{
					// PeekBool looks at the same leading flag that ProcessSynchronizationMessage
					// reads as "reliable", without consuming it. Unreliable synchronization
					// packets that arrive during loading are dropped; every other packet type is
					// kept.
					if (packet.PacketType != NetworkPacketType.Synchronization || packet.BitStream.PeekBool())
					{
						BufferMessage(args);
					}
					return;
				}

				switch (packet.PacketType)
				{
					case NetworkPacketType.Synchronization:
						ProcessSynchronizationMessage(args, packet);
						break;
					case NetworkPacketType.RPC:
						// A single RPC packet may hold several RPCs written back to back, as the
						// batched packets from GetRPCNetworkPacket do, so reading continues until
						// no further RPC can be read. The do-while form reads at least one.
						do
						{
							packet.BitStream.Read<RPC>().Execute(args.Channel);
						}
						while (packet.BitStream.CanRead<RPC>());
						break;
					case NetworkPacketType.Frame:
						CommanderComponent.Frame frame = packet.BitStream.Read<CommanderComponent.Frame>();

						// Frame 0 is the initialization frame, and a server ignores one that a
						// peer sends.
						if (frame.FrameId == 0 && IsServer)
							break;

						AddFrame(frame);
						break;
					case NetworkPacketType.SimpleServerData:
						ProcessSimpleServerMessage(args, packet);
						break;
					case NetworkPacketType.Ping:
						break;
					case NetworkPacketType.Custom:
						break;
				}
			}
			catch (Exception e)
			{
				// Buffered messages are dropped together with the failing connection, so they are
				// not replayed after the error.
				bufferedMessages.Clear();
				OnSynchronizationException(args.Channel.Connection, e, args.Channel.Connection.CancellationToken).FireAndForgetTask();
			}
		}

		/// <summary>
		/// Closes the connection, then raises the SynchronizationException event from the finally
		/// block, so listeners hear about the error even if closing throws or the token was
		/// cancelled.
		/// </summary>
		private async Task OnSynchronizationException(Connection connection, Exception e, CancellationToken ct)
		{
			try
			{
				await connection.CloseOnError(e, ct);
				ct.ThrowIfCancellationRequested();
			}
			finally
			{
				OnSynchronizationException(e);
			}
		}

		/// <summary>
		/// If SynchronizeFromStream returns false, the level changed while the stream was being
		/// applied. All per-connection settings are reset and this connection gets a fresh one,
		/// which forces full values on the next read. The current message is then put at the head
		/// of the buffer, ahead of the messages already waiting, so it is the first replayed once
		/// the new level is ready.
		/// </summary>
		private void ProcessSynchronizationMessage(Connection.DataReceivedEventArgs e, NetworkPacket message)
		{
			if (!SynchronizeFromStream(message.BitStream, e.Channel, message.BitStream.ReadBool()))
			{
				var backupMessages = bufferedMessages.ToArray();
				bufferedMessages.Clear();
				SyncSettings.Clear();
				SyncSettings[e.Channel.Connection] = new SynchronizationSettings(this.World);

				// Snapshot of every object registered at the time of the interruption, compared
				// against the registry after the next successful read.
				previousGameObjects = byGameObject.Keys.ToArray();

				BufferMessage(e);

				backupMessages.ForEach(item =>
				{
					bufferedMessages.Enqueue(item);
				});
				return;
			}

			// Check which objects were created inside the pause or on the client at the moment of pause
			if (previousGameObjects != null)
			{
				// Objects from the snapshot that are no longer registered and still have a parent
				// are destroyed. For example, snapshot {A,B,C} with {A,C} registered after the
				// reload destroys B, provided B is still in a hierarchy.
				foreach (var go in previousGameObjects.Except(byGameObject.Keys).Where(x => x.Parent != null))
				{
					RemoveGameObject(go);
				}
				previousGameObjects = null;
				previousConnection = e.Channel.Connection;
			}
		}

		/// <summary>
		/// Copies the payload into its own array and queues a new args object that points at the
		/// copy, so the queued entry does not share storage with the incoming segment.
		/// </summary>
		private void BufferMessage(Connection.DataReceivedEventArgs args)
		{
			ArraySegment<byte> arraySegment = args.Data;
			byte[] data = new byte[arraySegment.Count];
			Array.Copy(arraySegment.Array, arraySegment.Offset, data, 0, arraySegment.Count);

			args = new Connection.DataReceivedEventArgs(args.Channel, new ArraySegment<byte>(data, 0, arraySegment.Count));
			bufferedMessages.Enqueue(args);
		}

		public virtual void ProcessSimpleServerMessage(Connection.DataReceivedEventArgs e, NetworkPacket message)
		{

		}

		public bool SendPacket(NetworkPacket packet, Connection connection, TransportProtocol transportProtocol = TransportProtocol.Reliable)
		{
			// Success means the transport reported sending the full packed byte count. With
			// neither client nor server enabled the result is false; the client is checked first.
			ArraySegment<byte> data = packet.BitStream.Pack();

			if (IsClient)
			{
				return Client.Send(data, transportProtocol, connection) == data.Count;
			}
			else if (IsServer)
			{
				return Server.Send(data, transportProtocol, connection) == data.Count;
			}
			return false;
		}

		public bool SendPacket(NetworkPacket packet, IChannel channel)
		{
			ArraySegment<byte> data = packet.BitStream.Pack();

			if (IsClient)
			{
				return Client.Send(data, channel) == data.Count;
			}
			else if (IsServer)
			{
				return Server.Send(data, channel) == data.Count;
			}
			return false;
		}

		/// <summary>
		///  This function should be use only for NetworkPacket with RPC data
		/// </summary>
		public bool SendPacket(NetworkPacket packet, TransportProtocol transportProtocol = TransportProtocol.Reliable)
		{
			// When this side is a client, the packet goes to the client's own connection. On the
			// server it is offered to each connected peer that has SynchronizationSettings with
			// the matching transport enabled, and RPC packets also need SynchronizeRPC. Peers that
			// are skipped do not affect the result; one short send makes it false.
			ArraySegment<byte> data = packet.BitStream.Pack();

			if (IsClient)
			{
				return Client.Send(data, transportProtocol) == data.Count;
			}
			else if (IsServer)
			{
				bool result = true;
				// ToArray takes a snapshot so the loop is not affected by connections opening or
				// closing during sends.
				foreach (var channel in Server.Connections.ToArray().Where(x => x.IsConnected))
				{
					SynchronizationSettings settings;

					if (!SyncSettings.TryGetValue(channel, out settings))
						continue;

					if (((transportProtocol == TransportProtocol.Reliable) && !settings.SynchronizeReliable) ||
						((transportProtocol == TransportProtocol.Unreliable) && !settings.SynchronizeUnReliable))
					{
						continue;
					}

					if (packet.PacketType == NetworkPacketType.RPC && !settings.SynchronizeRPC)
					{
						continue;
					}

					if (Server.Send(data, transportProtocol, channel) != data.Count)
						result = false;
				}
				return result;
			}
			return false;
		}

		private void Server_ConnectionClosed(object sender, Connection connection)
		{
			SyncSettings.Remove(connection);
			RemoveConnectionFromDirtyAttributeCache(connection);
		}

		public bool SendRPCOncePerUpdate
		{
			get;
			set;
		} = false;

		/// <summary>
		/// With batching on, a caller gets the packet for its channel, or the one for the RPC's
		/// reliability when no channel is given. It is created lazily and reused until
		/// SendRPCNetworkPacket sends it and sets the slot to null. With batching off, each call
		/// gets a fresh RPC packet.
		/// </summary>
		public NetworkPacket GetRPCNetworkPacket(RPC rpc, IChannel channel = null)
		{
			if (SendRPCOncePerUpdate)
			{
				if (channel != null)
				{
					if (!rpcNetworkPacketByChannel.ContainsKey(channel) || rpcNetworkPacketByChannel[channel] == null)
					{
						rpcNetworkPacketByChannel[channel] = NetworkPacket.CreatePacket(this.World, NetworkPacketType.RPC);
					}
					return rpcNetworkPacketByChannel[channel];
				}

				TransportProtocol transportProtocol = rpc.Reliable ? TransportProtocol.Reliable : TransportProtocol.Unreliable;
				if (rpcNetworkPacketByTransportType[transportProtocol.ToInt()] == null)
				{
					rpcNetworkPacketByTransportType[transportProtocol.ToInt()] = NetworkPacket.CreatePacket(this.World, NetworkPacketType.RPC);
				}
				return rpcNetworkPacketByTransportType[transportProtocol.ToInt()];
			}
			else
			{
				return NetworkPacket.CreatePacket(this.World, NetworkPacketType.RPC);
			}
		}

		/// <summary>
		/// Indexed by TransportProtocol.ToInt(), with one slot per protocol up to
		/// TransportProtocol.Count.
		/// </summary>
		private NetworkPacket[] rpcNetworkPacketByTransportType = new NetworkPacket[TransportProtocol.Count.ToInt()];
		private Dictionary<IChannel, NetworkPacket> rpcNetworkPacketByChannel = new Dictionary<IChannel, NetworkPacket>();

		/// <summary>
		/// Sends the reliable batch, then the unreliable batch, then each per-channel batch, and
		/// nulls each slot after sending so the next RPC starts a new packet. The keys are copied
		/// to a list because the dictionary's values are reassigned inside the loop.
		/// </summary>
		private void SendRPCNetworkPacket()
		{
			if (rpcNetworkPacketByTransportType[TransportProtocol.Reliable.ToInt()] != null)
			{
				SendPacket(rpcNetworkPacketByTransportType[TransportProtocol.Reliable.ToInt()], TransportProtocol.Reliable);
				rpcNetworkPacketByTransportType[TransportProtocol.Reliable.ToInt()] = null;
			}


			if (rpcNetworkPacketByTransportType[TransportProtocol.Unreliable.ToInt()] != null)
			{
				SendPacket(rpcNetworkPacketByTransportType[TransportProtocol.Unreliable.ToInt()], TransportProtocol.Unreliable);
				rpcNetworkPacketByTransportType[TransportProtocol.Unreliable.ToInt()] = null;
			}


			foreach (var channel in rpcNetworkPacketByChannel.Keys.ToList())
			{
				if (rpcNetworkPacketByChannel[channel] != null)
				{
					SendPacket(rpcNetworkPacketByChannel[channel], channel);
					rpcNetworkPacketByChannel[channel] = null;
				}
			}
		}
	}
}
