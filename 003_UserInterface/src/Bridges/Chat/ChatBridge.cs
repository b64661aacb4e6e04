/*
 * Keeps a local copy of two chat rooms for the UI, one global and one clan room, holding their
 * displayable messages and the users present. AsyncLoadDependencies fetches both chat components
 * from Stage.World.Social and subscribes to their join and message events, and Destroy sends Leave
 * markers and removes those subscriptions, so the two calls pair up. Live messages come in through
 * the handlers and update the lists one at a time, while RefreshChatMessages rebuilds both lists
 * from each room's stored history. Presence travels as ordinary chat messages whose text begins
 * with an Enter or Leave marker, which ChatMessageVO turns into a ChatType.
 */
using System.Threading;
using System.Threading.Tasks;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Bridges.Chat.VO;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;

namespace UserInterface.Bridges.Chat
{
    public class ChatBridge : Bridge
    {
        private const int MINIMIZED_NAME_CHAT_MAX_CHARS = 16;
        
        private const int MINIMIZED_MSG_CHAT_MAX_CHARS = 28;

        /// <summary>
        /// Null until AsyncLoadDependencies resolves it, and it stays null if the lookup finds
        /// none, so every use checks for null first.
        /// </summary>
        private GameGlobalChatComponent _globalChatComponent;
        
        private GameClanChatComponent _guildChatComponent;

        /// <summary>
        /// Users present in the global room. Only RefreshGlobalChatMessages rebuilds this list,
        /// because the live global handler does not track Enter or Leave.
        /// </summary>
        public List<ChatUserVO> GlobalChatUsers = new List<ChatUserVO>();
        
        /// <summary>
        /// Users present in the clan room. Refresh rebuilds it, and GuildChatMessageReceivedHandler
        /// also updates it live on Enter and Leave.
        /// </summary>
        public List<ChatUserVO> GuildUsers = new List<ChatUserVO>();
        
        /// <summary>
        /// Holds only displayable messages: Enter and Leave markers are filtered out both on live
        /// arrival and on refresh.
        /// </summary>
        public List<ChatMessageVO> GlobalChatMessages = new List<ChatMessageVO>();
        
        public List<ChatMessageVO> GuildChatMessages = new List<ChatMessageVO>();

        public event ChatRoomHandler RoomJoined;

        public event ChatEventHandler GlobalChatMessageReceived;

        public event ChatEventHandler GuildChatMessageReceived;
        
        /// <summary>
        /// The bridge itself subscribes to this event in AsyncLoadDependencies and turns each
        /// warning into a generic alert.
        /// </summary>
        public event ChatWarningEventHandler ChatWarningReceived;

        /// <summary>
        /// Exposed as instance properties so callers can read the limits through the bridge;
        /// nothing in this class truncates text with them.
        /// </summary>
        public int MinimizedMsgChatMaxChars { get { return MINIMIZED_MSG_CHAT_MAX_CHARS; } }
        
        public int MinimizedNameChatMaxChars { get { return MINIMIZED_NAME_CHAT_MAX_CHARS; } }

        public ChatRoom GlobalChatRoom
        {
            // Reads as null until the component is loaded, and the refresh methods rely on that to
            // end with empty lists.
            get { return _globalChatComponent?.Room; }
        }

        public ChatRoom GuildChatRoom
        {
            get { return _guildChatComponent?.Room; }
        }

        public ChatBridge(RootManager root) : base(root)
        {

        }

        public override void Destroy()
        {
            // The Leave markers go out before base.Destroy, so other clients can drop this player
            // from their user lists, as GuildChatMessageReceivedHandler does on Leave.
            SendBye();
            // Detaches exactly the handlers that AsyncLoadDependencies attached; without this, the
            // components would keep calling into a destroyed bridge.
            if (_globalChatComponent != null)
            {
                _globalChatComponent.ChatRoomJoined -= RoomJoinedHandler;
                _globalChatComponent.ChatMessageReceived -= GlobalChatMessageReceivedHandler;
            }
            
            if (_guildChatComponent != null)
            {
                _guildChatComponent.ChatRoomJoined -= RoomJoinedHandler;
                _guildChatComponent.ChatMessageReceived -= GuildChatMessageReceivedHandler;
            }

            ChatWarningReceived -= OnChatBridgeChatWarningReceived;

            base.Destroy();
        }

        public override async Task AsyncLoadDependencies(CancellationToken ct)
        {
            // The ?? keeps an already loaded component instead of fetching it again, but the
            // handlers below are attached on every call.
            _globalChatComponent = _globalChatComponent ?? await Stage.World.Social.GetUserComponentAsync<GameGlobalChatComponent>(ct);
		
            if (_globalChatComponent != null)
            {
                _globalChatComponent.ChatRoomJoined += RoomJoinedHandler;
                _globalChatComponent.ChatMessageReceived += GlobalChatMessageReceivedHandler;
            }
		    
            _guildChatComponent = _guildChatComponent ?? await Stage.World.Social.GetUserComponentAsync<GameClanChatComponent>(ct);
		
            if (_guildChatComponent != null)
            {
                _guildChatComponent.ChatRoomJoined += RoomJoinedHandler;
                _guildChatComponent.ChatMessageReceived += GuildChatMessageReceivedHandler;
            }	
            
            // The bridge listens to its own warning event, so raising ChatWarningReceived is
            // enough to show an alert.
            ChatWarningReceived += OnChatBridgeChatWarningReceived;

            // The rooms already joined (a reload, the way back from a battle) hear the player again;
            // a room joined later hears him in RoomJoinedHandler, and Destroy says goodbye.
            SendHello();
        }

        #region EventHandlers

        private void OnChatBridgeChatWarningReceived(ChatBridge sender, string message)
        {
            // Root?. skips the alert when the bridge has no root.
            Root?.GetControl<GenericAlert>().Alert(message, "menu.common_alert_title_warning", "menu.common_btn_ok", 
                "menu.common_btn_cancel");
        }

        private void RoomJoinedHandler(ClientChatComponent sender, ChatRoom chatRoom, ChatOperationResult result)
	    {
		    // Any room join, global or clan, announces this player to both rooms, not only to the
		    // room that was joined.
		    SendHello();
		    RoomJoined?.Invoke(this, chatRoom, result);
	    }

	    private void GlobalChatMessageReceivedHandler(ClientChatComponent sender, ChatMessage message, bool usernameChanged)
	    {
		    // The VO decodes the marker. Enter and Leave still reach listeners through the event,
		    // but they are not stored as messages.
		    var msg = new ChatMessageVO(message, Root);
		    
		    if (msg.ChatType != ChatType.Enter 
		        && msg.ChatType != ChatType.Leave)
		    {
			    GlobalChatMessages.Add(msg);
		    }
		    
		    GlobalChatMessageReceived?.Invoke(this, msg);
	    }

	    private void GuildChatMessageReceivedHandler(ClientChatComponent sender, ChatMessage message, bool usernameChanged)
	    {
		    var msg = new ChatMessageVO(message, Root);
		    
		    if (msg.ChatType == ChatType.Enter)
		    {
			    // FedId and SenderId both come from the sender's FormattedCredential, so a
			    // repeated Enter from the same player adds no duplicate.
			    bool found = GuildUsers.Exists(x => x.FedId == msg.SenderId);
			    if (!found)
			    {
				    ChatUserVO obj = new ChatUserVO();
				    obj.PlayerName = message.Sender.Nickname;
				    obj.FedId = message.Sender.Credential.FormattedCredential;
				    obj.Avatar = message.CustomProperties.Get<string>("RepHeroId");
				    obj.PlayerLevel = message.CustomProperties.Get<int>("PlayerLevel");
				    obj.BattleRating = message.CustomProperties.Get<int>("BattleRating");
				    obj.GuildAlias = message.CustomProperties.Get<string>("GuildAlias");
				    GuildUsers.Add(obj);
			    }
		    }
		    else if (msg.ChatType == ChatType.Leave)
		    {
			    // Leave removes the first entry with that FedId, and a Leave for an unknown user
			    // changes nothing.
			    var user = GuildUsers.Find(x => x.FedId == msg.SenderId);
                if(user != null) {
                    GuildUsers.Remove(user);
                }
            }
		    else
		    {
			    // Everything that is not Enter or Leave, including Invalid, is kept for display.
			    GuildChatMessages.Add(msg);
		    }
		    
		    GuildChatMessageReceived?.Invoke(this, msg);
	    }

        #endregion
	    
        #region Actions

        /// <summary>
        /// Refreshes local version of chat context from servers.
        /// </summary>
        public void RefreshChatMessages()
	    {
		    RefreshGlobalChatMessages();
		    RefreshGuildChatMessages();
	    }

	    private void RefreshGuildChatMessages()
	    {
		    // Both lists are cleared first, so when there is no clan room the bridge ends with
		    // empty lists rather than stale ones.
		    GuildChatMessages.Clear();
		    GuildUsers.Clear();
		    if(GuildChatRoom == null)
			    return;
		    
		    ChatMessage greetingMessage;
		    var greets = new List<ChatMessage>();
		    var saidGoodbyes = new List<ChatMessage>();
		    
		    // Replays the room history to find, for each sender credential, the latest Enter and
		    // the latest Leave; all other messages are copied in history order.
		    foreach (var message in GuildChatRoom.ChatMessages)
		    {
			    var chatMessageVO = new ChatMessageVO(message, Root);
			    switch(chatMessageVO.ChatType)
			    {
				    case ChatType.Enter:
					    // greets holds at most one Enter per credential. A strictly later Enter
					    // replaces the stored one and moves to the end, while an earlier or
					    // equal-time one is dropped; for example, Enters at t=5 and t=9 leave only
					    // the t=9 one.
					    greetingMessage = greets.Find(x => x.Sender.Credential == message.Sender.Credential);
					    if (greetingMessage != null) // remove greetingMessage, and add the latest guy that's greeting
					    {
						    if (greetingMessage.DateSent < message.DateSent)
						    {
							    greets.Remove(greetingMessage);
							    greets.Add(message);
						    }
					    }
					    else
					    {
							greets.Add(message);
						}
						break;
				    case ChatType.Leave:
					    // Keeps the latest Leave per credential by the same rule used for Enter.
					    greetingMessage = saidGoodbyes.Find(x => x.Sender.Credential == message.Sender.Credential);
					    if (greetingMessage != null) // remove greetingMessage, and add the latest guy
					    {
						    if (greetingMessage.DateSent < message.DateSent)
						    {
							    saidGoodbyes.Remove(greetingMessage);
							    saidGoodbyes.Add(message);
						    }
					    }
					    else
					    {
						    saidGoodbyes.Add(message);
					    }
					    break;
				    default:
					    GuildChatMessages.Add(chatMessageVO);
					    break;
			    }
		    }

		    ChatMessage leftGuildAfterGreetingMessage;
		    // A user is listed unless their latest Leave is at or after their latest Enter. For
		    // example, Enter t=9 with Leave t=5 keeps the user, while Enter t=5 with Leave t=5
		    // drops them.
		    foreach(var message in greets)
		    {
			    leftGuildAfterGreetingMessage = saidGoodbyes.Find(x => x.Sender.Credential == message.Sender.Credential);
			    if (leftGuildAfterGreetingMessage != null &&
			        leftGuildAfterGreetingMessage.DateSent >= message.DateSent) // if player left the guild after greeting, dont add to list.
				    continue;
			    
			    // The profile comes from the latest Enter message's custom properties, so values
			    // in older Enters are ignored.
			    var player = new ChatUserVO();
			    player.PlayerName = message.Sender.Nickname;
			    player.FedId = message.Sender.Credential.FormattedCredential;
			    player.Avatar = message.CustomProperties.Get<string>("RepHeroId");
			    player.PlayerLevel = message.CustomProperties.Get<int>("PlayerLevel");
			    player.BattleRating = message.CustomProperties.Get<int>("BattleRating");
			    player.GuildAlias = message.CustomProperties.Get<string>("GuildAlias");
			    GuildUsers.Add(player);
		    }
	    }

	    /// <summary>
	    /// Uses the same algorithm as RefreshGuildChatMessages, applied to the global room and
	    /// GlobalChatUsers.
	    /// </summary>
	    private void RefreshGlobalChatMessages()
	    {
		    GlobalChatMessages.Clear();
		    GlobalChatUsers.Clear();
		    if(GlobalChatRoom == null)
			    return;
		    
		    ChatMessage greetingMessage;
		    var greets = new List<ChatMessage>();
		    var saidGoodbyes = new List<ChatMessage>();
		    
		    foreach (var message in GlobalChatRoom.ChatMessages)
		    {
			    var chatMessageVO = new ChatMessageVO(message, Root);
			    switch(chatMessageVO.ChatType)
			    {
				    case ChatType.Enter:
					    greetingMessage = greets.Find(x => x.Sender.Credential == message.Sender.Credential);
					    if (greetingMessage != null) // remove greetingMessage, and add the latest guy that's greeting
					    {
						    if (greetingMessage.DateSent < message.DateSent) {
							    greets.Remove (greetingMessage);
							    greets.Add (message);
						    }
					    }
					    else
					    {
						    greets.Add (message);
					    }
						break;
				    case ChatType.Leave:
					    greetingMessage = saidGoodbyes.Find(x => x.Sender.Credential == message.Sender.Credential);
					    if (greetingMessage != null) // remove greetingMessage, and add the latest guy
					    {
						    if (greetingMessage.DateSent < message.DateSent) {
							    saidGoodbyes.Remove (greetingMessage);
							    saidGoodbyes.Add (message);
						    }
					    }
					    else
					    {
						    saidGoodbyes.Add (message);
					    }
					    break;
				    default:
					    GlobalChatMessages.Add(chatMessageVO);
					    break;
			    }
		    }

		    ChatMessage leftGuildAfterGreetingMessage;
		    foreach(var message in greets)
		    {
			    leftGuildAfterGreetingMessage = saidGoodbyes.Find(x => x.Sender.Credential == message.Sender.Credential);
			    if (leftGuildAfterGreetingMessage != null &&
			        leftGuildAfterGreetingMessage.DateSent >= message.DateSent) // if player left the guild after greeting, dont add to list.
					continue;

				var player = new ChatUserVO();
			    player.PlayerName = message.Sender.Nickname;
			    player.FedId = message.Sender.Credential.FormattedCredential;
			    player.Avatar = message.CustomProperties.Get<string>("RepHeroId");
			    player.PlayerLevel = message.CustomProperties.Get<int>("PlayerLevel");
			    player.BattleRating = message.CustomProperties.Get<int>("BattleRating");
			    player.GuildAlias = message.CustomProperties.Get<string>("GuildAlias");
			    GlobalChatUsers.Add(player);
		    }
	    }
	    
	    public int GetGlobalChatItemCount()
	    {
		    return GlobalChatMessages.Count();
	    }
	    
	    public int GetGuildChatItemCount()
	    {
		    return GuildChatMessages.Count();
	    }

	    /// <summary>
	    /// Only the upper bound is checked: an index at or past Count returns null, while a
	    /// negative index reaches the list indexer.
	    /// </summary>
	    public ChatMessageVO GetGlobalChatItem(int index)
	    {
		    return GlobalChatMessages.Count > index ? GlobalChatMessages[index] : null;
	    }
	    
	    public ChatMessageVO GetGuildChatItem(int index)
	    {
		    return GuildChatMessages.Count > index ? GuildChatMessages[index] : null;
	    }
	    
	    public void SendMessageToGlobalChat(string message)
	    {
		    var customProperties = new CustomProperties();
            // The RegularChat marker is prepended so ChatMessageVO on the receiving side
            // classifies the text. Social?. makes the call do nothing when there is no social
            // service.
            Stage.World.Social?.SendMessage<GameGlobalChatComponent>($"[{ChatType.RegularChat}]{message}", customProperties);
	    }
	    
	    public void SendMessageToGuildChat(string message)
	    {
		    var customProperties = new CustomProperties();
		    Stage.World.Social?.SendMessage<GameClanChatComponent>($"[{ChatType.RegularChat}]" + message, customProperties);
	    }

	    public void SendHello()
	    {
		    var properties = new CustomProperties();
		    // The Enter marker is sent with no text after it and with empty custom properties.
		    Stage.World.Social?.SendMessage<GameGlobalChatComponent>($"[{ChatType.Enter}]", properties);
		    Stage.World.Social?.SendMessage<GameClanChatComponent>($"[{ChatType.Enter}]", properties);
	    }

	    public void SendBye()
	    {
		    var properties = new CustomProperties();
		    Stage.World.Social?.SendMessage<GameGlobalChatComponent>($"[{ChatType.Leave}]", properties);
		    Stage.World.Social?.SendMessage<GameClanChatComponent>($"[{ChatType.Leave}]", properties);
	    }

	    /// <summary>
	    /// Get Global Chat User Info
	    /// </summary>
	    /// <param name="index"></param>
	    /// <returns></returns>
	    public ChatUserVO GetGlobalChatUser(int index)
	    {
		    // Unlike the message getters, an index at or past Count yields a new ChatUserVO with
		    // default fields instead of null.
		    return GlobalChatUsers.Count > index ? GlobalChatUsers[index] : new ChatUserVO();
	    }
	    
	    /// <summary>
	    /// Get Guild Chat User Info
	    /// </summary>
	    /// <param name="index"></param>
	    /// <returns></returns>
	    public ChatUserVO GetGuildChatUser(int index)
	    {
		    return GuildUsers.Count > index ? GuildUsers[index] : new ChatUserVO();
	    }

        #endregion
        
        public delegate void ChatRoomHandler(ChatBridge sender, ChatRoom chatRoom, ChatOperationResult result);
	    
        public delegate void ChatEventHandler(ChatBridge sender, ChatMessageVO message);
        
        public delegate void ChatWarningEventHandler(ChatBridge sender, string message);
    }
}
