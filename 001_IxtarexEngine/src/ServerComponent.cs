/*
 * Runs the server side of a world: it owns the client connections and, on each update, pumps every
 * connection, the ENet socket, an optional embedded TCP listener and any temporary lobby sessions.
 * A client joins through AddClient or through the embedded listener's accept path, which hands it
 * to ServerManager. AddConnection hooks up its control-message handlers and events. It leaves
 * through RemoveConnection, on request, on error or when its state becomes Closed. When the last
 * connection leaves, a grace-period task deletes the room and disposes the world unless a new
 * connection cancels it first. Each room query or change opens its own lobby login, runs one
 * operation and closes it again.
 */
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Acts as the ENet socket owner and as the control-message post-processor passed to each
    /// Connection that AddClient creates, which receives `this` in both roles.
    /// </summary>
    [Component("Network/Server")]
    public class ServerComponent : Component, IEnetSocketOwner, Connection.IControlMessagePostProcessor
    {
        /// <summary>
        /// Re-raised from every managed connection, with this component as the sender instead of
        /// the connection.
        /// </summary>
        public event EventHandler<Connection.DataReceivedEventArgs> DataReceived;
        /// <summary>
        /// Raised when a managed connection's state changes to Opened, which can be some time after
        /// it was added.
        /// </summary>
        public event EventHandler<Connection> ConnectionOpened;
        /// <summary>
        /// Raised only after the connection has left Connections and CloseConnectionAsync has
        /// completed.
        /// </summary>
        public event EventHandler<Connection> ConnectionClosed;
        /// <summary>
        /// Raised when a client sends the CloseConnection control message; raising it does not
        /// remove the connection.
        /// </summary>
        public event EventHandler<Connection> ClosingConnection;
        /// <summary>
        /// Raised once per pause: PauseServer ignores repeated pause requests while IsPaused is
        /// already true.
        /// </summary>
        public event EventHandler<Connection> PausingServer;
        /// <summary>
        /// Raised on every ResumeServer request, even when the server was not paused.
        /// </summary>
        public event EventHandler<Connection> ResumingServer;

        public int NetworkUpdateIntervalDuringLoadingMS { get; set; } = 1000;

        /// <summary>
        /// Passed to the EnetSocket constructor, so changing it affects only sockets created after
        /// the change.
        /// </summary>
        private bool threadedNetwork;
        public bool ThreadedNetwork
        {
            get
            {
                return threadedNetwork;
            }

            set
            {
                this.NotifySet(ref threadedNetwork, value, nameof(this.ThreadedNetwork));
            }
        }

        /// <summary>
        /// Public and mutable; loops here iterate over ToArray snapshots because handlers can
        /// remove entries while a loop is running.
        /// </summary>
        public Connections Connections = new Connections();

        private EnetSocket enetSocket;
        public EnetSocket EnetSocket
        {
            get { return enetSocket; }
            // Moves the SocketDisposing subscription from the old socket to the new one, so only
            // the socket currently held can clear this property.
            set
            {
                var oldEnetSocket = enetSocket;

                if (this.NotifySet(ref enetSocket, value, nameof(this.EnetSocket)))
                {
                    //Unregister to the SocketDisposing of the older EnetSocket
                    if (oldEnetSocket != null)
                    {
                        oldEnetSocket.SocketDisposing -= EnetSocket_SocketDisposing;
                    }

                    if (enetSocket != null)
                    {
                        enetSocket.SocketDisposing += EnetSocket_SocketDisposing;
                    }
                }
            }
        }

        /// <summary>
        /// When the held socket disposes itself, the property is cleared through the setter, which
        /// also detaches this handler, and UpdateNetwork then stops calling it.
        /// </summary>
        private void EnetSocket_SocketDisposing()
        {
            EnetSocket = null;
        }

        /// <summary>
        /// Counts every connection in the collection, including ones not yet Opened, unlike
        /// ConnectedClientCount, which counts only opened connections.
        /// </summary>
        public bool IsConnected { get { return this.Connections.Count != 0; } }
        /// <summary>
        /// One flag for the whole server: a pause or resume request from any connection changes it
        /// for all of them.
        /// </summary>
        public bool IsPaused { get; private set; }

        /// <summary>
        /// Non-null only while DestroyEmptyWorldAfterDelay is running; AddConnection cancels it to
        /// keep the world alive.
        /// </summary>
        private CancellationTokenSource destroyEmptyWorldCancellationTokenSource = null;
        /// <summary>
        /// Seconds that the world stays alive with no connections before
        /// DestroyEmptyWorldAfterDelay removes it.
        /// </summary>
        public int EmptyConnectionsGracePeriodInSeconds { get { return 10; } }
        protected TcpListener embeddedServer;
        public TcpListener EmbeddedServer { get { return embeddedServer; } }

        protected List<ISocket> pendingSockets = new List<ISocket>();

        public int ConnectedClientCount { get { return this.Connections.OpenedConnectionCount; } }

        private string serverType;
        public string ServerType
        {
            get { return serverType; }
            set { this.NotifySet(ref serverType, value); }
        }

        private bool simulateDisconnectionState;
        public bool SimulateDisconnectionState
        {
            get { return simulateDisconnectionState; }
            // Setting true stamps the start time, and UpdateNetwork then skips all network work
            // until SimulateDisconnectionTimeout has passed; setting false resets the stamp to the
            // default value.
            set
            {
                simulateDisconnectionState = value;
                SimulateDisconnectionStartTime = value ? DateTime.UtcNow : default(DateTime);
            }
        }
        public int SimulateDisconnectionTimeout { get; set; } = 10000;
        public int KeepAliveRecurrentDelayMilliseconds { get; set; } = 4000;
        public int KeepAliveRecurrentDelayMillisecondsEditor { get; set; } = 120000;
        /// <summary>
        /// Chooses the ping interval passed to StartPing: 120000 ms by default in the editor, 4000
        /// ms otherwise.
        /// </summary>
        public int KeepAliveRecurrentDelay { get { return MainLoop.IsEditor ? KeepAliveRecurrentDelayMillisecondsEditor : KeepAliveRecurrentDelayMilliseconds; } }
        public int WarnUponPingRetryCount { get; set; }
        public int KeepAliveMaxRetries; //KeepAliveRecurrentDelay * KeepAliveMaxRetries = timeout duration before disconnecting the client
        /// <summary>
        /// Passed to StartPing together with the interval and retry count when each connection is
        /// added.
        /// </summary>
        public int KeepAliveSlowFrameThresholdMilliseconds = 4000;
        public bool KeepAliveIgnoreTimeout { get; set; } = true;
        /// <summary>
        /// Interval between UpdateLobbies calls in the background pump that RefreshRoom runs while
        /// it waits for room info.
        /// </summary>
        public int UpdateLobbyDelayMilliseconds { get; set; } = 100;

        public int DisconnectionDetectedTimeout { get; set; } = 50 * 1000;
        /// <summary>
        /// The room that UpdateRoom changes and that DestroyEmptyWorldAfterDelay deletes when the
        /// world empties.
        /// </summary>
        public Room Room { get; set; }

        private DateTime SimulateDisconnectionStartTime;

        /// <summary>
        /// Lobbies opened through PushLobby and not yet closed; UpdateLobbies pumps each one.
        /// </summary>
        private List<Lobby> lobbies = new List<Lobby>();

        /// <summary>
        /// The setter only moves the disposing subscription; it does not close a socket already
        /// held, which is DestroyEnetSocket's job.
        /// </summary>
        public void CreateEnetSocket()
        {
            EnetSocket = new EnetSocket(ThreadedNetwork);
        }

        /// <summary>
        /// Closes and disposes the socket, then clears it through the setter, which also detaches
        /// the disposing handler; does nothing when no socket is held.
        /// </summary>
        public void DestroyEnetSocket()
        {
            if (EnetSocket != null)
            {
                EnetSocket.Close();
                EnetSocket.Dispose();
                EnetSocket = null;
            }
        }

        public void StartEnetSocket()
        {
        }

        public override void OnActivate()
        {
            // Subscribed only while the component is active, so a deactivated server no longer
            // handles world exceptions.
            World.ExceptionOccured += World_ExceptionOccured;
            base.OnActivate();
        }

        public override void OnDeactivate()
        {
            World.ExceptionOccured -= World_ExceptionOccured;
            base.OnDeactivate();
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            // A null IsServer counts as not a server, so the component stays disabled.
            Enabled = World.IsServer.HasValue && World.IsServer.Value;
            UpdateOnLoad = true;
            // The value from the launch arguments is passed to every Connection that AddClient
            // creates.
            ServerType = GameApplication.Instance.Args.ServerType;

            if (GameApplication.Instance.Args.AllowP2P)
            {
                // With P2P allowed, turns on the first P2PServerComponent found among the world
                // root's components.
                var p2pServerComponent = World.Root.AllComponents.OfType<P2PServerComponent>().FirstOrDefault();
                p2pServerComponent.Enabled = true;
            }
        }

        /// <summary>
        /// When enabled, closes every connection with the world's exception and sets Cancel to mark
        /// the exception as handled; when disabled, leaves the exception untouched.
        /// </summary>
        private void World_ExceptionOccured(object sender, World.ExceptionOccuredArgs e)
        {
            if (Enabled)
            {
                foreach (Connection connection in Connections.ToArray())
                {
                    OnConnectionError(connection, e.Exception);
                }
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Creates a lobby bound to the current authentication session and tracks it for updates;
        /// pair each call with PopLobby.
        /// </summary>
        protected Lobby PushLobby()
        {
            var lobby = new Lobby(World.Authentication.Session);
            lobbies.Add(lobby);
            return lobby;
        }

        /// <summary>
        /// Untracks and closes the lobby, and clears the caller's variable through ref; a null
        /// lobby is a no-op.
        /// </summary>
        protected void PopLobby(ref Lobby lobby)
        {
            if (lobby != null)
            {
                lobbies.Remove(lobby);
                lobby.Close();
                lobby = null;
            }
        }

        private void UpdateLobbies()
        {
            if (lobbies.Any())
            {
                // Iterates over a snapshot so that a PopLobby during an update cannot break the
                // loop.
                foreach (Lobby lobby in lobbies.ToArray())
                {
                    if (lobby != null)
                    {
                        try
                        {
                            // An exception from one lobby is discarded, so the lobbies after it
                            // still get updated.
                            lobby.Update();
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pumps the lobbies every lobbyUpdateDelay ms until the token is cancelled; a cancellation
        /// during Task.Delay ends the loop with a TaskCanceledException.
        /// </summary>
        protected async Task UpdateLobbiesAsync(int lobbyUpdateDelay, CancellationToken ct)
        {
            while (!ct.IsCancellationRequested)
            {
                UpdateLobbies();

                await Task.Delay(lobbyUpdateDelay, ct);
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            UpdateNetwork();
        }

        /// <summary>
        /// Normal order per call: connections, then the ENet socket, then at most one embedded
        /// accept, then the lobbies. While a disconnection is being simulated, only the timeout
        /// check runs.
        /// </summary>
        public void UpdateNetwork()
        {
            if (SimulateDisconnectionState == false)
            {
                // Iterates over a snapshot because a connection's Update can close it, and
                // Connection_StateChanged then removes it from the collection.
                foreach (Connection connection in Connections.ToArray())
                {
                    try
                    {
                        connection.Update();
                    }
                    catch (Exception e)
                    {
                        // Only socket and control-request errors are handled per connection, by
                        // closing that connection. Any other exception leaves UpdateNetwork, so
                        // the remaining connections are not updated on that call.
                        if (!(e is SocketException) && !(e is IControlRequestException))
                        {
                            throw;
                        }
                        //Exception on the server side: close the connection to this client
                        OnConnectionError(connection, e);
                    }
                }

                if (EnetSocket != null)
                {
                    EnetSocket.Update();
                }

                if (embeddedServer?.Pending() ?? false)
                {
                    // Started fire-and-forget so the client handshake awaited inside does not hold
                    // up the update; one accept is started per call while Pending reports a
                    // waiting client.
                    EmbeddedServerAcceptClient(CancellationToken).FireAndForgetTask();
                }

                UpdateLobbies();
            }
            else
            {
                // With the default 10000 ms timeout, a simulation started at time t is cleared by
                // the first update after t+10000 ms, and the next update resumes normal work.
                if ((DateTime.UtcNow - SimulateDisconnectionStartTime).TotalMilliseconds > SimulateDisconnectionTimeout)
                {
                    SimulateDisconnectionState = false;
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();


            // The loop ends because RemoveConnectionAsync removes the connection from Connections
            // synchronously, before its first await.
            while (Connections.Count != 0)
            {
                RemoveConnection(Connections[0]);
            }

            if (embeddedServer != null)
            {
                embeddedServer.Stop();
                embeddedServer = null;
            }

            DestroyEnetSocket();
        }

        /// <summary>
        /// A socket error closes the connection and returns 0 bytes sent; any other exception
        /// propagates to the caller.
        /// </summary>
        public int Send(ArraySegment<byte> segment, TransportProtocol transportProtocol, Connection connection)
        {
            int bytesSent = 0;
            try
            {
                bytesSent = connection.Send(segment, transportProtocol);
            }
            catch (SocketException e)
            {
                OnConnectionError(connection, e);
            }
            return bytesSent;
        }

        /// <summary>
        /// Same as the connection overload, but the connection closed on a socket error is the
        /// channel's connection.
        /// </summary>
        public int Send(ArraySegment<byte> segment, IChannel channel)
        {
            int bytesSent = 0;
            try
            {
                bytesSent = channel.Send(segment);
            }
            catch (SocketException e)
            {
                OnConnectionError(channel.Connection, e);
            }
            return bytesSent;
        }

        /// <summary>
        /// Used for update faults, send failures and world exceptions alike; overrides can change
        /// how a failing connection is dealt with.
        /// </summary>
        public virtual void OnConnectionError(Connection connection, Exception e)
        {
            connection.CloseOnError(e);
        }

        public event EventHandler<Connection> ConnectionAdded;
        /// <summary>
        /// Registers Handshake here; OnConnectionClosed unregisters it when the connection is
        /// removed.
        /// </summary>
        protected virtual void OnConnectionAdded(Connection connection)
        {
            ConnectionAdded?.Invoke(this, connection);

            connection.RegisterControlMessageDelegate(Connection.RequestName.Handshake, Handshake);
        }

        /// <summary>
        /// Reads a remote config value for the session and, when it is a boolean, copies it into
        /// the reply's EnableCrashlytics field; a non-boolean value leaves the field out. Any
        /// failure, including cancellation, sets the field to false. Always returns true.
        /// </summary>
        private async Task<bool> Handshake(Connection connection, JObject request, JObject reply, CancellationToken ct)
        {
            // Getting back the Crashlytics cloud config and setting the enableCrashlytics flag
            try
            {
                var enabled = await CrmSection.GetCrmConfig(connection.Session, "game.CrashlyticsParams.Enable", ct);
                ct.ThrowIfCancellationRequested();
                if (enabled.Type == JTokenType.Boolean)
                {
                    reply["EnableCrashlytics"] = (bool)enabled;
                }
            }
            catch
            {
                reply["EnableCrashlytics"] = false;
            }

            return true;
        }

        protected virtual void OnReconnection(Connection connection)
        {

        }

        /// <summary>
        /// The base accepts every client; overrides can refuse one by fedId.
        /// </summary>
        protected virtual bool IsNewClientAccepted(OnlinePlatform.Credential fedId)
        {
            return true;
        }

        /// <summary>
        /// An accepted client replaces any existing connection with the same fedId: the old one is
        /// removed before the new one is added. A refused client when no connections exist starts
        /// the empty-world countdown, so a world nobody joined does not stay alive.
        /// </summary>
        public void AddClient(OnlinePlatform.Credential fedId, OnlinePlatform.Credential credential, ITcpSocket socket)
        {
            var connection = Connections.ByFedId(fedId);
            if (IsNewClientAccepted(fedId))
            {
                if (connection != null)
                {
                    RemoveConnection(connection);
                }

                AddConnection(new Connection(this, socket, World.Authentication, credential, fedId, ServerType, this));
            }
            else if (Connections.Empty())
            {
                OnEmptyConnections();
            }
        }

        protected SharedTask destroyEmptyWorldAfterDelayTask = new SharedTask(false);
        /// <summary>
        /// Starts the delayed world destruction through the shared task inside an application
        /// context scope, without awaiting it.
        /// </summary>
        protected virtual void OnEmptyConnections()
        {
            using (var scope = GameApplication.Instance.Context.Scope())
            {
                destroyEmptyWorldAfterDelayTask.RunTask(() => DestroyEmptyWorldAfterDelay(TimeSpan.FromSeconds(EmptyConnectionsGracePeriodInSeconds), CancellationToken)).FireAndForgetTask();
            }
        }

        /// <summary>
        /// Example: the world empties at t=0 and a client is added at t=4s. AddConnection cancels
        /// the linked source, Task.Delay throws, and nothing is destroyed. Without a client, at
        /// t=10s the room is deleted and the world is disposed. A cancellation that arrives during
        /// DeleteRoom skips only the disposal.
        /// </summary>
        protected async Task DestroyEmptyWorldAfterDelay(TimeSpan delay, CancellationToken ct)
        {
            try
            {
                using (destroyEmptyWorldCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(ct))
                {
                    await Task.Delay(delay, destroyEmptyWorldCancellationTokenSource.Token);

                    if (Room != null)
                    {
                        try
                        {
                            // Uses ct, not the linked token, so a new connection does not stop a
                            // room deletion that has already begun.
                            await DeleteRoom(Room, ct);
                        }
                        catch (Exception)
                        {
                        }
                        finally
                        {
                            // Room is cleared whether the deletion succeeded or failed; failures
                            // are discarded.
                            Room = null;
                        }
                    }

                    if (destroyEmptyWorldCancellationTokenSource?.IsCancellationRequested == false)
                    {
                        ServerManager.RemoveSlotInfo(World);

                        GameApplication.Instance.Worlds.Remove(World);
                        World.Dispose();
                    }
                }
            }
            finally
            {
                // Cleared on every exit, including a cancelled delay, so AddConnection only
                // cancels a countdown that is still running.
                destroyEmptyWorldCancellationTokenSource = null;
            }
        }

        protected void AddConnection(Connection connection)
        {
            // Step 1: register the control messages delegates
            connection.RegisterControlMessageDelegate(Connection.RequestName.PauseServer, PauseServer);
            // Handlers are registered before the connection joins the collection and starts
            // pinging, so its first control messages find them.
            connection.RegisterControlMessageDelegate(Connection.RequestName.ResumeServer, ResumeServer);
            connection.RegisterControlMessageDelegate(Connection.RequestName.CloseConnection, CloseConnection);
            connection.RegisterControlMessageDelegate(Connection.RequestName.Automatch, Automatch);

            // Step 2: register Socket DataReceived
            connection.DataReceived += Connection_DataReceived;
            connection.StateChanged += Connection_StateChanged;

            Connections.Add(connection);
            OnConnectionAdded(connection);
            connection.StartPing(KeepAliveRecurrentDelay, KeepAliveMaxRetries, KeepAliveSlowFrameThresholdMilliseconds);

            // Cancel the destruction task if any
            destroyEmptyWorldCancellationTokenSource?.Cancel();
        }

        /// <summary>
        /// Closes the connection before detaching its handlers; leaving the collection, the close
        /// hook and the closed event happen in RemoveConnectionAsync.
        /// </summary>
        protected void RemoveConnection(Connection connection)
        {
            // Step 0: Close the connection
            connection.Close();

            // Step 1: unregister Socket DataReceived
            connection.DataReceived -= Connection_DataReceived;
            connection.StateChanged -= Connection_StateChanged;

            // Step 2: unregister the delegates of control messages called by the connection
            connection.UnRegisterControlMessageDelegate(Connection.RequestName.PauseServer, PauseServer);
            connection.UnRegisterControlMessageDelegate(Connection.RequestName.ResumeServer, ResumeServer);
            connection.UnRegisterControlMessageDelegate(Connection.RequestName.CloseConnection, CloseConnection);
            connection.UnRegisterControlMessageDelegate(Connection.RequestName.Automatch, Automatch);

            RemoveConnectionAsync(connection, World.CancellationToken).FireAndForgetTask();
        }

        /// <summary>
        /// A hook for per-connection cleanup, awaited before ConnectionClosed is raised; the base
        /// returns an already completed task.
        /// </summary>
        protected virtual Task CloseConnectionAsync(Connection connection, CancellationToken ct)
        {
            return Task.FromResult<object>(null);
        }

        private async Task RemoveConnectionAsync(Connection connection, CancellationToken ct)
        {
            //The Remove should be done after a possible CloseSession to avoid GameError due to removed services
            Connections.Remove(connection);
            await CloseConnectionAsync(connection, ct);
            // If this was the last connection, the empty-world countdown starts after the closed
            // event is raised.
            OnConnectionClosed(connection);

            if (Connections.Empty())
            {
                OnEmptyConnections();
            }
        }

        /// <summary>
        /// The base only raises PausingServer; overrides can add work and set the reply.
        /// </summary>
        protected virtual Task<bool> DoPauseServer(Connection connection, JObject args, JObject reply, CancellationToken ct)
        {
            OnPausingConnection(connection);
            return Task.FromResult(true);
        }

        /// <summary>
        /// IsPaused is set before DoPauseServer runs, so a second pause request that arrives while
        /// the first is in progress is ignored.
        /// </summary>
        private Task<bool> PauseServer(Connection connection, JObject args, JObject reply, CancellationToken ct)
        {
            if (IsPaused == false)
            {
                IsPaused = true;
                return DoPauseServer(connection, args, reply, ct);
            }
            return Task.FromResult(true);
        }

        /// <summary>
        /// ResumingServer is raised before IsPaused is cleared, so its handlers still see the
        /// server as paused.
        /// </summary>
        protected virtual Task<bool> ResumeServer(Connection connection, JObject args, JObject reply, CancellationToken ct)
        {
            OnResumingConnection(connection);
            IsPaused = false;
            return Task.FromResult(true);
        }

        /// <summary>
        /// Only raises ClosingConnection and returns true; the connection stays until it reaches
        /// the Closed state or is removed elsewhere.
        /// </summary>
        protected virtual Task<bool> CloseConnection(Connection connection, JObject args, JObject reply, CancellationToken ct)
        {
            OnClosingConnection(connection);
            return Task.FromResult(true);
        }

        /// <summary>
        /// On success, writes the matched room as JSON into reply["room"] and returns true; any
        /// failure, including cancellation, returns false without a room.
        /// </summary>
        protected virtual async Task<bool> Automatch(Connection connection, JObject args, JObject reply, CancellationToken ct)
        {
            try
            {
                var room = await World.Matchmaking.DoAutomatch(connection.Session, args, ct);
                ct.ThrowIfCancellationRequested();
                reply["room"] = room.ToJObject();
                return true;
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Derived from the listener's bound port: a listener on port 7777 gives
        /// "EmbeddedServer_7777". It needs a started listener.
        /// </summary>
        private string EmbeddedSlotId
        {
            get
            {
                return createEmbededSlotID(embeddedServer);
            }
        }

        /// <summary>
        /// Reads the bound port, which differs from the requested one when the listener was started
        /// on port 0 and the OS picked a port.
        /// </summary>
        public int GetEmbededServerPort()
        {
            return (EmbeddedServer.LocalEndpoint as IPEndPoint).Port;
        }

        public static string createEmbededSlotID(TcpListener embeddedServer)
        {
            return string.Format("EmbeddedServer_{0}", ((IPEndPoint)embeddedServer.LocalEndpoint).Port);
        }

        /// <summary>
        /// Registers the slot with ServerManager only after the listener has started. On any
        /// failure, the listener is stopped and cleared before the exception is rethrown, so
        /// embeddedServer is never left half-started.
        /// </summary>
        public void StartEmbeddedServer(int port, int backlog)
        {
            try
            {
                embeddedServer = new TcpListener(port);
                embeddedServer.Start(backlog);
                ServerManager.RegisterSlotInfo(EmbeddedSlotId, World);
            }
            catch (Exception e)
            {
                if (embeddedServer != null)
                {
                    embeddedServer.Stop();
                }
                embeddedServer = null;
                throw e;
            }
        }

        protected async Task EmbeddedServerAcceptClient(CancellationToken ct)
        {
            // AcceptSocket blocks until a pending client is taken; UpdateNetwork calls this only
            // when Pending reported one.
            var socket = embeddedServer.AcceptSocket();
            var anubisSocket = new AnubisServerSocket(new TcpSocket(socket));

            // Waits for the client's handshake, which supplies the credential and fedId read
            // below; a cancelled token stops here before the client is registered.
            await anubisSocket.WaitForClientConnection(ct);
            if (ct.IsCancellationRequested)
            {
                return;
            }

            var clientData = new OnlinePlatform.ClientConnectionData();
            clientData.Slot = EmbeddedSlotId;
            clientData.Credential = anubisSocket.Credential.ToString();
            // The fedId from the socket is wrapped as an InternalId credential for
            // ServerManager.AddClientAsync.
            clientData.FedId = new OnlinePlatform.Credential(OnlinePlatform.CredentialType.InternalId, anubisSocket.FedId);

            await ServerManager.AddClientAsync(clientData, anubisSocket, ct);
        }

        protected virtual void OnConnectionOpened(Connection connection)
        {
            ConnectionOpened?.Invoke(this, connection);
        }

        protected virtual void OnConnectionClosed(Connection connection)
        {
            // Removes the Handshake handler added in OnConnectionAdded before the closed event is
            // raised.
            connection.UnRegisterControlMessageDelegate(Connection.RequestName.Handshake, Handshake);
            ConnectionClosed?.Invoke(this, connection);
        }

        protected virtual void OnResumingConnection(Connection connection)
        {
            ResumingServer?.Invoke(this, connection);
        }

        protected virtual void OnClosingConnection(Connection connection)
        {
            ClosingConnection?.Invoke(this, connection);
        }

        protected virtual void OnPausingConnection(Connection connection)
        {
            PausingServer?.Invoke(this, connection);
        }

        /// <summary>
        /// The Contains check makes a Closed state change a no-op for a connection that has already
        /// left the collection.
        /// </summary>
        private void Connection_StateChanged(object connectionObj, Connection.ConnectionState previousState, Connection.ConnectionState newState)
        {
            Connection connection = connectionObj as Connection;

            if (newState == Connection.ConnectionState.Closed && Connections.Contains(connection))
            {
                RemoveConnection(connection);
            }

            if (newState == Connection.ConnectionState.Opened)
            {
                OnConnectionOpened(connection);
            }
        }

        private void Connection_DataReceived(object sender, Connection.DataReceivedEventArgs e)
        {
            DataReceived?.Invoke(this, e);
        }

        /// <summary>
        /// Callers can set this before InitWorld to choose the level; it is cleared after a
        /// successful load, so the next call falls back to GetStartLevelArguments.
        /// </summary>
        public LevelArguments LevelToLoad { get; set; }

        /// <summary>
        /// A cancellation, during argument lookup or during loading, returns quietly; other
        /// exceptions propagate. If loading is cancelled, LevelToLoad keeps its value.
        /// </summary>
        public virtual async Task InitWorld(CancellationToken ct)
        {
            var timer = System.Diagnostics.Stopwatch.StartNew();

            try
            {
                if (LevelToLoad == null)
                {
                    LevelToLoad = await GetStartLevelArguments(ct);
                    if (ct.IsCancellationRequested)
                    {
                        return;
                    }
                }

                await World.LoadLevel(LevelToLoad, ct);

                LevelToLoad = null;
            }
            catch (OperationCanceledException)
            {
                return;
            }
        }

        /// <summary>
        /// Returns null for an empty roomId without any network call. Otherwise it opens a
        /// game-server session if needed and asks the matchmaker for at most one room filtered by
        /// id. Any error, no match or an invalid room all give null.
        /// </summary>
        public virtual async Task<Room> FindRoom(string serverType, string roomId, CancellationToken ct)
        {
            Room room = null;

            if (!string.IsNullOrEmpty(roomId))
            {
                var timer = System.Diagnostics.Stopwatch.StartNew();
                try
                {
                    // A session is mandatory to connect to a lobby.
                    if (World.Authentication.Session == null)
                    {
                        await World.Authentication.OpenGameServerSession(ct);
                        ct.ThrowIfCancellationRequested();
                    }

                    var options = new Dictionary<string, object>();
                    options["id"] = new OnlinePlatform.RoomFilter(roomId);
                    var result = await World.Authentication.Session.GetService<OnlinePlatform.MatchmakerService>().FindRooms(serverType, options, 1, ct);
                    ct.ThrowIfCancellationRequested();
                    room = result != null ? result.FirstOrDefault() : null;
                }
                catch (OperationCanceledException)
                {

                }
                catch (Exception)
                {

                }

                if (room == null)
                {
                    return null;
                }
                if (room.IsValid == false)
                {
                    return null;
                }
            }
            return room;
        }

        /// <summary>
        /// A null room is returned as null and an invalid room is returned unchanged, without a
        /// lookup. For a valid room, any failure in GetRoomInfo makes LobbyOperation return null,
        /// so the method returns null.
        /// </summary>
        public virtual async Task<Room> RefreshRoom(Room room, CancellationToken ct)
        {
            if (room != null && room.IsValid)
            {
                var timer = System.Diagnostics.Stopwatch.StartNew();
                try
                {
                    // A session is mandatory to connect to a lobby.
                    if (World.Authentication.Session == null)
                    {
                        await World.Authentication.OpenGameServerSession(ct);
                        ct.ThrowIfCancellationRequested();
                    }

                    using (var lobbyUpdateCancelTokenSource = CancellationTokenSource.CreateLinkedTokenSource(ct))
                    {
                        // The lobby is pumped every UpdateLobbyDelayMilliseconds while GetRoomInfo
                        // is awaited, so the temporary lobby it opens gets Update calls during the
                        // wait.
                        UpdateLobbiesAsync(UpdateLobbyDelayMilliseconds, lobbyUpdateCancelTokenSource.Token).FireAndForgetTask();
                        room = await GetRoomInfo(room, ct);
                        ct.ThrowIfCancellationRequested();
                        lobbyUpdateCancelTokenSource.Cancel();
                    }
                }
                catch (OperationCanceledException)
                {

                }
                catch (Exception)
                {

                }

                if (room == null)
                {
                    return null;
                }
                if (room.IsValid == false)
                {
                    return null;
                }
            }
            return room;
        }

        protected virtual async Task<Room> GetRoomInfo(Room room, CancellationToken ct)
        {
            return await LobbyOperation(room, async (lobby, r, cancellationToken) => await lobby.GetRoomInfo(r.Id, ct), ct);
        }

        /// <summary>
        /// Always acts on the current Room property, not on a passed-in room.
        /// </summary>
        protected virtual async Task UpdateRoom(Dictionary<string, object> roomInfo, CancellationToken ct)
        {
            await LobbyOperation(Room, async (lobby, room, cancellationToken) => await lobby.UpdateRoom(room, roomInfo, cancellationToken), ct);
        }

        public virtual async Task KickUser(Room room, Credential fedId, CancellationToken ct)
        {
            // Returns the given room from the lambda so LobbyOperation yields non-null on success;
            // the caller discards the result.
            await LobbyOperation(room, async (lobby, r, cancellationToken) => { await lobby.KickUser(r, fedId, ct); return r; }, ct);
        }

        public virtual async Task DeleteRoom(Room room, CancellationToken ct)
        {
            await LobbyOperation(room, async (lobby, r, cancellationToken) => { await lobby.DeleteRoom(r, ct); return r; }, ct);
        }

        /// <summary>
        /// Each call opens its own lobby, logs in to the room's lobby host and port as the current
        /// session user, and runs one operation. The lobby is always popped in finally. Any
        /// exception, including cancellation, makes the result null.
        /// </summary>
        protected virtual async Task<Room> LobbyOperation(Room room, Func<Lobby, Room, CancellationToken, Task<Room>> lobbyOperation, CancellationToken ct, [System.Runtime.CompilerServices.CallerMemberName] string operationName = null)
        {
            var timer = System.Diagnostics.Stopwatch.StartNew();

            Lobby lobby = PushLobby();

            try
            {
                await lobby.Login(room.LobbyHost, room.LobbyPort, new RoomUser(World.Authentication.Session), ct);
                ct.ThrowIfCancellationRequested();
                return await lobbyOperation(lobby, room, ct);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception)
            {
            }
            finally
            {
                PopLobby(ref lobby);
            }

            return null;
        }

        /// <summary>
        /// Uses the Level launch argument as a file when it is non-empty; otherwise uses the level
        /// at index 0.
        /// </summary>
        protected virtual async Task<LevelArguments> GetStartLevelArguments(CancellationToken ct)
        {
            LevelArguments levelToLoad = null;
            if (!string.IsNullOrEmpty(GameApplication.Instance.Args.Level))
            {
                levelToLoad = LevelArguments.FromFile(GameApplication.Instance.Args.Level);
            }
            else
            {
                levelToLoad = LevelArguments.FromIndex(0);
            }
            return await Task.FromResult(levelToLoad);
        }

        /// <summary>
        /// The base post-processing does nothing and returns a completed task; overrides run after
        /// control messages are handled.
        /// </summary>
        public virtual Task PostProcessControlMessage(Connection connection, Connection.ControlMessageData request, CancellationToken ct)
        {
            return Task.FromResult(true);
        }
    }
}
