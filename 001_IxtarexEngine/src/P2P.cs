/*
 * Runs LAN discovery over UDP with two sockets that start and stop with their event subscribers.
 * One socket listens on the fixed port for the discovery string. It hands each sender's endpoint,
 * together with that socket, to OnDiscovering handlers so they can answer from it. The other
 * socket binds an OS-chosen port. Discover sends the discovery string from it to the discovery
 * address on the fixed port, and any other text arriving there is parsed as JSON into a Room and
 * raised through OnRoomDiscovered. Adding the first handler to either event starts its receive
 * loop, and removing the last one cancels it, which closes that socket.
 */
namespace Ixtarex.Engine
{
    using System;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Runtime.CompilerServices;

    using Ixtarex.Util;
    using Ixtarex.OnlinePlatform;

    public static class P2P
    {
        private static CancellationTokenSource discoveringCancellationSource;
        private static CancellationTokenSource discoveredCancellationSource;
        /// <summary>
        /// Used both as the listener's bind port and as the destination port in Discover, so
        /// requesters and responders must agree on it.
        /// </summary>
        private static int port = 50034;

        /// <summary>
        /// Local socket container.
        /// </summary>
        public static UdpClient discoveringSocket;
        /// <summary>
        /// Sends discovery requests from an OS-assigned port, so replies to a request come back to
        /// it. Stays null until the first OnRoomDiscovered subscriber starts its loop.
        /// </summary>
        public static UdpClient discoveredSocket;

        /// <summary>
        /// Determine the received discovery message.
        /// </summary>
        private const string DiscoverString = "Discovering";

        /// <summary>
        /// Broadcast discovery message.
        /// </summary>
        private static Byte[] discoveringMessage = System.Text.Encoding.UTF8.GetBytes(DiscoverString);

        /// <summary>
        /// Backing delegate for OnDiscovering; its invocation count decides when the listener loop
        /// starts and stops.
        /// </summary>
        private static event Action<UdpClient, IPEndPoint> _OnDiscovering;

        /// <summary>
        /// Raised when I get a discovery message.
        /// </summary>
        public static event Action<UdpClient, IPEndPoint> OnDiscovering
        {
            add
            {
                // Must run before the handler is added, because the start check looks for zero
                // subscribers and would never see zero afterwards.
                AddingDiscoveringEvent();
                _OnDiscovering += value;
            }

            remove
            {
                _OnDiscovering -= value;
                // Runs after removal so the count is zero once the last handler leaves, which
                // cancels the listener.
                DiscoveringEventRemoved();
            }
        }

        public static event Action<Room> _OnRoomDiscovered = null;

        /// <summary>
        /// Raised when get a response from remote.
        /// </summary>
        public static event Action<Room> OnRoomDiscovered
        {
            add
            {
                // Same order as OnDiscovering: the check for zero subscribers runs before the add,
                // so only the first handler starts the reply loop.
                AddingDiscoveredEvent();
                _OnRoomDiscovered += value;
            }

            remove
            {
                _OnRoomDiscovered -= value;
                DiscoveredEventRemoved();
            }
        }

        /// <summary>
        /// Set when the type initializes and refreshed by each Discover call, so it holds the time
        /// of the latest request.
        /// </summary>
        public static DateTime DiscoverTime { get; private set; } = DateTime.Now;

        /// <summary>
        /// Discover request: send a message to all peers in local network.
        /// </summary>
        public static async void Discover()
        {
            // Does nothing while discoveredSocket is null, so a request only goes out once an
            // OnRoomDiscovered subscriber has created the socket.
            discoveredSocket?.Send(discoveringMessage, discoveringMessage.Length, new IPEndPoint(IPAddress.Parse(NetworkSettings.DiscoveryAddress), port));
            DiscoverTime = DateTime.Now;
        }

        private static void AddingDiscoveringEvent()
        {
            // Starts a loop only on the change from zero to one subscriber; later subscribers
            // share the running loop. A new token source is made each time so a cancelled one is
            // not reused.
            if ((_OnDiscovering?.GetInvocationList()?.Length ?? 0) == 0)
            {
                discoveringCancellationSource = new CancellationTokenSource();

                using (var context = GameApplication.Instance.Context.Scope())
                {
                    UpdateAsyncDiscovering(discoveringCancellationSource.Token).FireAndForgetTask();
                }
            }
        }

        private static void AddingDiscoveredEvent()
        {
            if ((_OnRoomDiscovered?.GetInvocationList()?.Length ?? 0) == 0)
            {
                discoveredCancellationSource = new CancellationTokenSource();

                using (var context = GameApplication.Instance.Context.Scope())
                {
                    UpdateAsyncDiscovered(discoveredCancellationSource.Token).FireAndForgetTask();
                }
            }
        }

        private static void DiscoveringEventRemoved()
        {
            if ((_OnDiscovering?.GetInvocationList()?.Length ?? 0) == 0)
            {
                // Cancelling makes the pending ReceiveAsync throw OperationCanceledException,
                // which ends the loop; the finally then closes the socket.
                discoveringCancellationSource?.Cancel();
            }
        }

        private static void DiscoveredEventRemoved()
        {
            if ((_OnRoomDiscovered?.GetInvocationList()?.Length ?? 0) == 0)
            {
                discoveredCancellationSource?.Cancel();
            }
        }

        private static async Task UpdateAsyncDiscovering(CancellationToken ct)
        {
            try
            {
                // The fixed port is bound only while someone subscribes, and it is released when
                // the loop ends.
                discoveringSocket = new UdpClient(port);
                try
                {
                    discoveringSocket.EnableBroadcast = true;
                    while (!ct.IsCancellationRequested)
                    {
                        try
                        {
                            var result = await discoveringSocket.ReceiveAsync(ct);
                            if (result.Buffer?.Length > 0)
                            {
                                try
                                {
                                    //Raise the discovering event when a discovery message is received.
                                    if (string.Compare(Encoding.UTF8.GetString(result.Buffer), DiscoverString) == 0)
                                    {
                                        // Handlers get the listening socket itself, so a reply
                                        // leaves from the fixed port and reaches the requester's
                                        // ephemeral port.
                                        _OnDiscovering?.Invoke(discoveringSocket, result.RemoteEndPoint);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // An exception from a handler is swallowed, and the loop waits
                                    // for the next datagram.
                                    continue;
                                }
                            }
                        }
                        catch (OperationCanceledException) //cancel event.
                        {
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception)
                {
                }
                finally
                {
                    discoveringSocket.Close();
                }
            }
            catch (OperationCanceledException e)
            {
            }
            catch (Exception e)
            {
            }
        }

        private static async Task UpdateAsyncDiscovered(CancellationToken ct)
        {
            try
            {
                // Port 0 lets the OS choose. The local copy makes the finally close exactly the
                // socket this loop created, even if the static field is assigned again later.
                var socket = discoveredSocket = new UdpClient(0);
                try
                {
                    discoveredSocket.EnableBroadcast = true;
                    while (!ct.IsCancellationRequested)
                    {
                        try
                        {
                            var result = await discoveredSocket.ReceiveAsync(ct);
                            if (result.Buffer?.Length > 0)
                            {
                                try
                                {
                                    //Any message other than a discovery message is a room response.
                                    var bufferString = System.Text.Encoding.UTF8.GetString(result.Buffer);
                                    // Text equal to the discovery string is ignored.
                                    if (string.Compare(bufferString, DiscoverString) != 0)
                                    {
                                        _OnRoomDiscovered?.Invoke(new Room(Json.LoadObject(bufferString)));
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failure while parsing or in a handler drops only this
                                    // datagram.
                                    continue;
                                }
                            }
                        }
                        catch (OperationCanceledException)
                        { //cancel event.
                        }
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    socket.Close();
                }
            }
            catch (Exception e)
            {
            }
        }
    }
}
