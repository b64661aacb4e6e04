/*
 * Connects a client to a chat channel or room, keeps it listening, and relays received messages
 * and nickname changes. On the client, OnStart may start listening at once.
 * StartListeningServerAsync runs ConnectToChatRoom through a shared task only while RoomState is
 * NOT_READY, and that method loads the current user and room language if they are missing,
 * subscribes, hooks message delivery and then listens until the room returns a state. A FAILED or
 * TIMEOUT state schedules RetryTime, which OnConstantUpdate polls to restart the connection. On
 * the server, the component instead follows the owner's social profile and passes nickname changes
 * on through NotifySocialProfileChanged.
 */
using System;
using System.Net;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Aspects;
using System.Threading;
using System.Threading.Tasks;


namespace Ixtarex.Engine
{
    [Component("Online Platform/Social/Client Chat", true)]
    public class ClientChatComponent : UserComponentBase, IFastAccess
    {
        [TemplateIgnore(false)]
        public bool IsPublicRoom { get; protected set; }

        [TemplateIgnore(false)]
        public string ChatRoomName { get; protected set; }

        [TemplateIgnore(false)]
        public bool AutomaticSelfStart { get; protected set; }

        [TemplateIgnore(true)]
        public string RoomLanguage { get; protected set; }

        [TemplateIgnore(true)]
        public ChatRoom Room { get; private set; }

        [TemplateIgnore(true)]
        public ChatRoomState RoomState { get; protected set; }

        /// <summary>
        /// Created with the component and never replaced here, so the message handler can always
        /// update it.
        /// </summary>
        [TemplateIgnore(true)]
        public ChatUsersManager Users { get; private set; } = new ChatUsersManager();

        [TemplateIgnore(true)]
        protected ChatUser CurrentUser { get; set; }

        /// <summary>
        /// Runs ConnectToChatRoom; as the language-change handler relies on, a start made while a
        /// run is in progress gets that run back rather than a new join.
        /// </summary>
        private SharedTask connectToChatRoomTask = new SharedTask(false);

        /// <summary>
        /// Game time after which OnConstantUpdate may retry a failed or timed-out connection.
        /// RetryAttempted grows the wait and is reset only in OnStart.
        /// </summary>
        private Time RetryTime = Time.Zero;
        private int RetryAttempted;
        /// <summary>
        /// Set by SendNotificationServer after a NotFound response to force one resubscription, and
        /// cleared when that call ends.
        /// </summary>
        private bool needsToReconnectToRoom;

        public event EventHandler ChatConnectionError;
        public event EventHandler ChatConnectionSuccess;
        public event ChatRoomJoinedHandler ChatRoomJoined;
        public event ChatMessageReceivedHandler ChatMessageReceived;
        public override void OnStart()
        {
            base.OnStart();
            RetryAttempted = 0;
            // Listening, localization and connectivity tracking happen only on the client; a
            // server instance only watches the owner's social profile.
            if (!World.IsServer())
            {
                if (Session != null && AutomaticSelfStart)
                {
                    StartListeningTask();
                }
                if (World.Localization != null)
                {
                    World.Localization.LanguageChangedAsync += Localization_LanguageChanged;
                }

                ChatConnectionSuccess += ChatComponent_ChatConnectionSuccess;
                ChatConnectionError += ChatComponent_ChatConnectionError;
            }
            else
            {
                SocialProfileComponent socialProfileComponent = World.Social?.GetUserComponent<SocialProfileComponent>(FedId);
                if (socialProfileComponent != null)
                {
                    socialProfileComponent.SocialProfileUpdated += ChatComponentServer_SocialProfileUpdated;
                }
            }
        }
        public override void OnStop()
        {
            base.OnStop();
            if (!World.IsServer())
            {
                if (World.Localization != null)
                {
                    World.Localization.LanguageChangedAsync -= Localization_LanguageChanged;
                }
                ChatConnectionSuccess -= ChatComponent_ChatConnectionSuccess;
                ChatConnectionError -= ChatComponent_ChatConnectionError;
            }
            else
            {
                if (Session != null && World.Social != null && IsInitialized)
                {
                    SocialProfileComponent socialProfileComponent = World.Social.GetUserComponent<SocialProfileComponent>(FedId);
                    if (socialProfileComponent != null)
                    {
                        socialProfileComponent.SocialProfileUpdated -= ChatComponentServer_SocialProfileUpdated;
                    }
                }
            }
        }
        protected override void OnDestroy()
        {
            // Stops listening and drops the room before base teardown; with Room null, a late
            // message no longer raises ChatMessageReceived.
            KillListeningTask();
            base.OnDestroy();
        }

        private async Task Localization_LanguageChanged(Culture to)
        {
            // Only public rooms follow the UI language. A private room keeps the language it
            // joined with, and nothing happens before a room exists.
            if (IsPublicRoom == true && Room != null)
            {
                RoomLanguage = to.Language.LanguageCode;
                // The join still listening in the old language ends first: a start before that
                // would get it back from the shared task instead of joining again.
                StopListeningTask();
                await connectToChatRoomTask.RunTask(() => Task.CompletedTask);
                RestartListeningTask();
            }
        }
        private void ChatComponent_ChatConnectionSuccess(object sender, EventArgs e)
        {
            TrackingManager.TrackOnlineConnectivity(ConnectivityType.CHAT, ConnectivityStatus.SUCCESS, string.Empty);
        }

        private void ChatComponent_ChatConnectionError(object sender, EventArgs e)
        {
            TrackingManager.TrackOnlineConnectivity(ConnectivityType.CHAT, ConnectivityStatus.FAIL, "Connection Error");
        }

        public override void OnConstantUpdate()
        {
            base.OnConstantUpdate();

            // NOT_READY and READY never retry here; only a FAILED or TIMEOUT state whose RetryTime
            // has passed restarts the connection.
            if (RoomState == ChatRoomState.FAILED || RoomState == ChatRoomState.TIMEOUT)
            {
                if (RetryTime < World.TotalTime)
                {
                    RestartListeningTask();
                }
            }
        }

        public virtual void StartListeningTask()
        {
            // The task is not awaited; ConnectToChatRoom turns its own failures into RoomState
            // values.
            StartListeningServerAsync(CancellationToken).FireAndForgetTask();
        }

        public virtual void StopListeningTask()
        {
            if(Room != null)
            {
                Room.StopListening();
                Room.ChatMessageReceived -= ChatRoom_ChatMessageReceived;
            }
           
            // Resetting to NOT_READY lets the next StartListeningServerAsync connect again and
            // lets SetChatRoomInfo take effect. Room stays set, so its ReconnectKey can be reused.
            RoomState = ChatRoomState.NOT_READY;
        }

        public void RestartListeningTask()
        {
            StopListeningTask();
            StartListeningTask();
        }

        public void SetChatRoomInfo(string roomName, bool isPublic)
        {
            // Room settings are ignored unless the state is NOT_READY, so a live, failed or
            // timed-out connection keeps its name and type until it is stopped.
            if(RoomState == ChatRoomState.NOT_READY)
            {
                ChatRoomName = roomName;
                IsPublicRoom = isPublic;
            }
        }

        public void SetCurrentUser(Credential credential, string nickname)
        {
            CurrentUser = new ChatUser();
            CurrentUser.Credential = credential;
            CurrentUser.Nickname = nickname;
        }
        public virtual async Task<ChatOperationResult> SendNotificationServer(CancellationToken ct, string message, CustomProperties customParams)
        {
            ChatOperationResult result = ChatOperationResult.Failed;

            // Without a room name there is nothing to subscribe to, so the result is Failed.
            if (string.IsNullOrEmpty(ChatRoomName))
            {
                return result;
            }

            try
            {
                // Subscribes on demand, passing the old room's ReconnectKey, when no room exists
                // yet or the previous attempt got NotFound.
                if (Room == null || needsToReconnectToRoom)
                {
                    if(IsPublicRoom == true)
                    {
                        Room = await Session.GetService<ChatService>().SubscribeToChannel(ChatRoomName, RoomLanguage, Room?.ReconnectKey, ct);
                        ct.ThrowIfCancellationRequested();
                    }
                    else
                    {
                        Room = await Session.GetService<ChatService>().SubscribeToRoom(ChatRoomName, RoomLanguage, Room?.ReconnectKey, ct);
                        ct.ThrowIfCancellationRequested();
                    }
                }

                if(CurrentUser == null)
                {
                    SocialProfile socialProfile = await Session.GetService<SocialProfileService>().GetSocialProfile(ct, Session.Credential);
                    ct.ThrowIfCancellationRequested();
                    CurrentUser = new ChatUser();
                    CurrentUser.Credential = Session.Credential;
                    CurrentUser.Nickname = socialProfile?.Name;
                }

                customParams = customParams ?? new CustomProperties();
                // Marks the message with the notification subtype and replaces any value the
                // caller set for that key; a caller's object is modified in place.
                customParams.AddOrReplace("_sub_type", "Notification");

                bool messageSentResult = await Room.SendMessage(CurrentUser, message, ChatApi.MessageType.NOTIFICATION, customParams, ct);
                result = messageSentResult ? ChatOperationResult.Success : ChatOperationResult.Failed;

            }
            catch (OnlineRequestFailedException e)
            {
                // A NotFound response triggers exactly one retry with a forced resubscription. A
                // second NotFound, with the flag already set, falls through to Failed.
                if (e.Response?.StatusCode == System.Net.HttpStatusCode.NotFound && needsToReconnectToRoom == false)
                {
                    needsToReconnectToRoom = true;
                    // The nested call clears the flag itself before returning.
                    return await SendNotificationServer(ct, message, customParams);
                }
            }
            catch(Exception)
            {
                // To avoid warning log spam, we don't log here (no warning, no error stuff)
                // Anyway, exception management is should be customer side : separting error to log on the server for each problematic case
                // result is failed in all case here.
            }
            // Reached after a success or a handled failure, so the next call resubscribes only if
            // Room is still null.
            needsToReconnectToRoom = false;

            return result;
        }

        protected async Task StartListeningServerAsync(CancellationToken ct)
        {
            // Any other state means a connection is active, failed or timed out; a restart goes
            // through StopListeningTask first to reset it.
            if (RoomState == ChatRoomState.NOT_READY)
            {
                await connectToChatRoomTask.RunTask(() =>
                {
                    return ConnectToChatRoom(Session, ct);
                });
                ct.ThrowIfCancellationRequested();
            }
        }

        protected void KillListeningTask()
        {
            StopListeningTask();
            Room = null;
        }

        private async Task ConnectToChatRoom(Session session, CancellationToken ct)
        {
            try
            {
                if(CurrentUser == null)
                {
                    SocialProfile socialProfile = await session.GetService<SocialProfileService>().GetSocialProfile(ct, session.Credential);
                    ct.ThrowIfCancellationRequested();
                    SetCurrentUser(session.Credential, socialProfile?.Name);
                }

                // A language set earlier, for example by a language change, is kept; the stored
                // profile is read only when none is known.
                if (string.IsNullOrEmpty(RoomLanguage))
                {
                    StandardProfile standardProfile = await session.GetService<StorageService>().GetProfile().GetStandardProfile(ct);
                    ct.ThrowIfCancellationRequested();
                    RoomLanguage = standardProfile.Language;
                }
                // The previous room supplies the reconnect key and is merged into the new one, so
                // its data carries over across the reconnection.
                ChatRoom oldRoom = Room;
                if(IsPublicRoom == true)
                {
                    Room = await session.GetService<ChatService>().SubscribeToChannel(ChatRoomName, RoomLanguage, oldRoom?.ReconnectKey, ct);
                    ct.ThrowIfCancellationRequested();
                }
                else
                {
                    Room = await session.GetService<ChatService>().SubscribeToRoom(ChatRoomName, RoomLanguage, oldRoom?.ReconnectKey, ct);
                    ct.ThrowIfCancellationRequested();
                }

                // A null subscription is reported as an error but left NOT_READY, so
                // OnConstantUpdate schedules no retry.
                if (Room == null)
                {
                    RoomState = ChatRoomState.NOT_READY;
                    ChatConnectionError?.Invoke(this, EventArgs.Empty);
                    return;
                }

                Room.MergeRoomsFromDisconnection(oldRoom);

                Room.ChatMessageReceived += ChatRoom_ChatMessageReceived;

                // READY is set and the events are raised before listening starts, because
                // StartListening returns only when listening ends.
                RoomState = ChatRoomState.READY;
                ChatRoomJoined?.Invoke(this, Room, ChatOperationResult.Success);
                ChatConnectionSuccess?.Invoke(this, EventArgs.Empty);

                // The state returned when listening ends decides whether the finally block
                // schedules a retry.
                RoomState = await Room.StartListening(ct);
                ct.ThrowIfCancellationRequested();
            }
            catch (OperationCanceledException)
            {
                // A cancellation after a room exists counts as TIMEOUT and is retried. One before
                // any room exists leaves NOT_READY with an error event and no retry.
                if (Room != null)
                {
                    RoomState = ChatRoomState.TIMEOUT;
                }
                else
                {
                    RoomState = ChatRoomState.NOT_READY;
                    ChatConnectionError?.Invoke(this, EventArgs.Empty);
                }
            }
            catch (Exception)
            {
                RoomState = ChatRoomState.FAILED;
                ChatConnectionError?.Invoke(this, EventArgs.Empty);
            }
            finally
            {
                if (RoomState == ChatRoomState.FAILED || RoomState == ChatRoomState.TIMEOUT)
                {
                    // Quadratic backoff of at least one second: with RetryAttempted at 0, 1, 2 and
                    // 3, the wait is 1, 3, 12 and 27 seconds.
                    RetryTime = Time.FromSeconds(World.TotalTime.Seconds + GameMath.Max(1, 3 * RetryAttempted * RetryAttempted));
                    ++RetryAttempted;
                }
            }
        }

        public virtual async Task<ChatOperationResult> SendMessage(CancellationToken ct, string message, CustomProperties customParams = null)
        {
            ChatOperationResult result = ChatOperationResult.Failed;

            // Without a room the send fails at once; unlike SendNotificationServer, it does not
            // subscribe on demand.
            if (Room != null)
            {
                try
                {
                    var messageSentResult = await Room.SendMessage(CurrentUser, message, ChatApi.MessageType.REGULAR, customParams, ct);
                    result = messageSentResult ? ChatOperationResult.Success : ChatOperationResult.Failed;
                    ct.ThrowIfCancellationRequested();
                }
                catch(Exception)
                {
                    // To avoid warning log spam, we don't log here (no warning, no error stuff)
                    // Anyway, exception management is should be customer side : separting error to log on the server for each problematic case
                    // result is failed in all case here.
                }
            }

            return result;
        }

        private void ChatRoom_ChatMessageReceived(ChatRoom sender, ChatMessage message)
        {
            // The user list is updated for every message, even after the room was dropped;
            // subscribers hear of it only while Room is set.
            bool usernameChanged = Users.OnChatMessageReceived(message);
            
            if (Room != null)
            {
                ChatMessageReceived?.Invoke(this, message, usernameChanged);
            }
        }

        private void ChatComponentServer_SocialProfileUpdated(SocialProfileComponent sender, SocialProfile socialProfile)
        {
            // Empty or missing names are not passed on.
            if(string.IsNullOrEmpty(socialProfile?.Name) == false)
            {
                NotifySocialProfileChanged(socialProfile.Name);
            }
        }

        [Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Client, true)]
        private void NotifySocialProfileChanged(string newNickname)
        {
            // Renames the local user and every cached message sent under the session's credential,
            // so earlier messages show the new nickname.
            if (CurrentUser != null)
            {
                CurrentUser.Nickname = newNickname;
            }
            if(Room != null)
            {
                foreach(var message in Room.ChatMessages)
                {
                    if(message.Sender.Credential == Session.Credential)
                    {
                        message.Sender.Nickname = newNickname;
                    }
                }
            }
        }

        public delegate void ChatMessageReceivedHandler(ClientChatComponent sender, ChatMessage message, bool usernameChanged);

        public delegate void ChatRoomJoinedHandler(ClientChatComponent sender, ChatRoom chatRoom, ChatOperationResult result);
    }

}
