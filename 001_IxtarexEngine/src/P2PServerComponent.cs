/*
 * Answers LAN discovery requests while active, so a hosting machine shows up to clients that are
 * browsing. Activation subscribes to P2P.OnDiscovering, which starts the shared listener. Each
 * request is answered with a Room, sent as UTF-8 text, that gives this machine's address, the
 * server port, the current connections and the level. The reply goes back from the listener
 * socket. StartServer connects an embedded client link that loads the current level with P2P
 * allowed.
 */
namespace Ixtarex.Engine
{
    using System;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;

    using Ixtarex.Util;
    using Ixtarex.Aspects;
    using Ixtarex.OnlinePlatform;

    [Component("Network/P2P/P2PServer")]
    public class P2PServerComponent : Component
    {
        /// <summary>
        /// Cache for LocalAdress, filled on first read.
        /// </summary>
        public IPAddress localAdress;

        public IPAddress LocalAdress
        {
            get
            {
                if (localAdress == null)
                {
                    localAdress = GetLocalAdress();
                }

                return localAdress;
            }
        }

        private IPAddress GetLocalAdress()
        {
            // Connecting a UDP socket sends nothing. It only makes the OS pick the local interface
            // that routes to the probe address, and that interface's IP is then read from
            // LocalEndPoint.
            using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.IP))
            {
                socket.Connect(NetworkSettings.LocalAddressProbe, 65530);
                return (socket.LocalEndPoint as IPEndPoint).Address;
            }
        }

        private void P2P_OnDiscovering(UdpClient socket, IPEndPoint remoteEndPoint)
        {
            // Stays -1 when neither an embedded server nor a local ServerManager server is
            // running, and then no reply is sent.
            var port = -1;
            if (World.Server.EmbeddedServer != null)
            {
                port = (World.Server.EmbeddedServer.LocalEndpoint as IPEndPoint).Port;
            }
            else if (ServerManager.LocalServer)
            {
                port = ServerManager.Port;
            }

            if (port != -1)
            {
                var name = Environment.MachineName;
                var room = new Room(LocalAdress.ToString(), port, $"P2P:{name}", name);
                // ToArray copies the connections, so the loop walks a snapshot.
                foreach (var connection in World.Server.Connections.ToArray())
                {
                    room.AddMember(new RoomUser(connection.Credential));
                }

                room["Level"] = World.CurrentLevelPath;

                var message = Encoding.UTF8.GetBytes(room.ToString());
                socket.SendAsync(message, message.Length, remoteEndPoint);
            }
        }

        public override void OnActivate()
        {
            base.OnActivate();
            P2P.OnDiscovering += P2P_OnDiscovering;
        }

        public override void OnDeactivate()
        {
            base.OnDeactivate();
            P2P.OnDiscovering -= P2P_OnDiscovering;
        }

        [Verb]
        public void StartServer()
        {
            using (var context = World.Context.Scope())
            {
                // Skipped when this world already acts as the server.
                if (!World.IsServer())
                {
                    var link = new ClientLink(World.Client, $"P2P:{Environment.MachineName}");
                    link.Settings.ClientMode = ClientComponent.ClientMode.Embedded;
                    link.Settings.LoadFromCurrentLevel = true;
                    link.Settings.AllowP2P = true;
                    link.Settings.EnableReliableChannel = true;
                    link.Settings.EnableUnreliableChannel = true;
                    link.Settings.ServerPort = 0;
                    World.Client.ConnectLink(link); // connect as a local client
                }
            }
        }
    }
}
