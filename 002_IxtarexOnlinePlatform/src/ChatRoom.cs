/*
 * Keeps one chat channel's connection data and recent message history, and sends its commands to
 * the chat service as ChatApi requests through the Session. The full constructor takes the command
 * and listen URLs from the join data. StartListening then opens a streaming listen response and
 * reads it line by line, routing each JSON line to message, room-info or disconnect handling.
 * Messages go into a sorted set capped at MaxMessages and raise ChatMessageReceived and Changed,
 * while room-info updates are merged into this instance. StopListening cancels and renews a token
 * source that is linked into the running read loop, and the returned ChatRoomState tells the
 * caller how listening ended.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	public class ChatRoom
	{
		public const string SubType = "_sub_type";
		public const string SubTypeMessage = "Message";
		public const string SubTypeNotification = "Notification";

		/// <summary>
		/// Incremented only by the full constructor, so each room built that way gets its own
		/// number for log names; rooms built with the parameterless constructor, such as those
		/// deserialized in ParseRoomInfo, keep InstanceId 0.
		/// </summary>
		private static int IdCounter;
		private int InstanceId;

		public delegate void ChatMessageReceivedDelegate(ChatRoom sender, ChatMessage message);
		public event ChatMessageReceivedDelegate ChatMessageReceived;

		public delegate void ChangedHandler(ChatRoom sender);
		public event ChangedHandler Changed;

		public const int MaxCharactersInMessage = 256;
		public const int MaxMessages = 100;
		public IEnumerable<ChatMessage> ChatMessages { get { return chatMessages.AsEnumerable(); } }

		public string LogCategory { get { return string.Format("ChatRoom{0}", InstanceId); } }
		/// <summary>
		/// For example, with InstanceId 3 and ChannelName "general" this gives "ChatRoom3_general",
		/// and with an empty name just "ChatRoom3".
		/// </summary>
		public string LogChannel { get { return !string.IsNullOrEmpty(ChannelName) ? string.Format("{0}_{1}", LogCategory, ChannelName) : LogCategory; } }

		[SerializeIgnore]
		public Session Session { get; private set; }
		[JsonProperty(PropertyName = "cmd_url"), SerializeIgnore]
		public string CommandUrl { get; private set; }
		[JsonProperty(PropertyName = "listen_url"), SerializeIgnore]
		public string ListenUrl { get; private set; }
		[JsonProperty(PropertyName = "send_quota"), SerializeIgnore]
		public int MaxSendQuotaPerPeriod { get; internal set; }
		[JsonProperty(PropertyName = "quota_period"), SerializeIgnore]
		public int SendQuotaPeriodInSeconds { get; internal set; }
		[JsonProperty(PropertyName = "reconnect_key"), SerializeIgnore]
		public string ReconnectKey { get; internal set; }
		[SerializeIgnore]
		public ChannelType ChannelType { get; internal set; }
		[JsonProperty(PropertyName = "num_members")]
		public int CurrentNumberOfMembers { get; protected set; }
		[JsonProperty(PropertyName = "motd")]
		public string MessageOfTheDay { get; protected set; }
		public string Language { get; protected set; }
		public string ChannelName { get; protected set; }
		public DateTimeOffset ConnectedAt { get; set; }
		/// <summary>
		/// ParseMessage treats First() of this set as the entry to drop once the count passes
		/// MaxMessages.
		/// </summary>
		protected Ixtarex.Collections.SortedSet<ChatMessage> chatMessages = new Ixtarex.Collections.SortedSet<ChatMessage>();

		[SerializeIgnore]
		public bool Listening { get; private set; }
		/// <summary>
		/// StopListening swaps this source for a fresh one, so a later StartListening call is not
		/// cancelled from the start.
		/// </summary>
		private CancellationTokenSource listeningCancellationSource = new CancellationTokenSource();

		internal ChatRoom()
		{
		}

		/// <summary>
		/// The https_listen_url key takes priority over listen_url, and if neither key is present
		/// ListenUrl stays null; data itself must not be null.
		/// </summary>
		internal ChatRoom(Session session, DateTimeOffset connectedAt, JObject data, ChannelType channelType, string channelName, string language)
		{
			InstanceId = ++IdCounter;
			Session = session;
			ConnectedAt = connectedAt;
			ChannelType = channelType;
			ChannelName = channelName;
			Language = language;

			JToken value;
			if (data.TryGetValue("cmd_url", out value))
			{
				CommandUrl = (string)value;
			}
			if (data.TryGetValue("https_listen_url", out value))
			{
				ListenUrl = (string)value;
			}
			else if (data.TryGetValue("listen_url", out value))
			{
				ListenUrl = (string)value;
			}
		}

		/// <summary>
		/// The linked source lets either the caller's token or StopListening end the loop.
		/// Cancellation and the end of the stream give Idle, a disconnect notice gives its parsed
		/// state, and any other exception is logged and reported as DisconnectedReplacedConnection.
		/// Listening is true only while the stream is being read.
		/// </summary>
		public async Task<ChatRoomState> StartListening(CancellationToken ct)
		{
			Log.Info(string.Format("{0}.{1}", LogChannel, "StartListening"), LogCategory);
			var state = ChatRoomState.Idle;
			using (var cts = CancellationTokenSource.CreateLinkedTokenSource(listeningCancellationSource.Token, ct))
			{
				try
				{
					using (var response = await Listen(cts.Token))
					using (var stream = await response.Content.ReadAsStreamAsync(ct))
					using (var streamReader = new StreamReader(stream))
					{
						Listening = true;
						state = ChatRoomState.Listening;
						// Read returns Listening for blank lines and data lines, so only
						// cancellation, the end of the stream or a disconnect notice leaves this loop.
						while (!cts.IsCancellationRequested && state == ChatRoomState.Listening)
						{
							state = await Read(streamReader, cts.Token);
						}
					}
				}
				catch (OperationCanceledException) // Listen can throw an OperationCanceledException
				{
					// A state already set by a disconnect notice is kept; only a loop that was
					// still listening is turned into Idle.
					if (state == ChatRoomState.Listening)
					{
						state = ChatRoomState.Idle;
					}
				}
				catch (Exception e)
				{
					Log.Error(string.Format("{0}.{1}", LogChannel, "StartListening"), LogCategory, null, e);
					state = ChatRoomState.DisconnectedReplacedConnection;
				}
				finally
				{
					Listening = false;
				}
			}
			return state;
		}

		public void StopListening()
		{
			Log.Info(string.Format("{0}.{1}", LogChannel, "StopListening"), LogCategory);
			MoreAsync.CancelAndRenew(ref listeningCancellationSource);
		}

		/// <summary>
		/// The text is cut to 256 characters, and that cut text is stored under the
		/// original-message key unless the caller already set that key. A null customParams is
		/// replaced by an empty set. Returns false only when the token is cancelled by the time the
		/// send finishes.
		/// </summary>
		public async Task<bool> SendMessage(ChatUser sender, string message, ChatApi.MessageType type, CustomProperties customParams, CancellationToken ct)
		{
			if (customParams == null)
			{
				customParams = new CustomProperties();
			}
			message = message.Truncate(MaxCharactersInMessage);
			customParams.AddIfNotExists(ChatMessage.OriginalMessageJsonPropertyName, message);

			using (var request = ChatApi.SendMessage(Session, CommandUrl, sender, message, type, customParams))
			{
				await Session.Federation.SendRequest(request, ct);
				if (ct.IsCancellationRequested)
				{
					return false;
				}
			}

			return true;
		}

		public async Task ReportUser(ChatUser sender, ChatUser reported, ReportType reportType, string reportDescription, CancellationToken ct)
		{
			// The current message history is sent along with the report.
			using (var request = ChatApi.ReportUser(Session, sender, reported, Session.Federation.ClientId, Language, ChannelType, ChannelName, reportType, reportDescription, chatMessages))
			{
				await Session.Federation.SendRequest(request, ct);
				if (ct.IsCancellationRequested)
				{
					return;
				}
			}
		}

		public async Task ListUsers(int offset = 0, int limit = 100, CancellationToken ct = default(CancellationToken))
		{
			Log.Assert(ct != default(CancellationToken));

			using (var request = ChatApi.ListUsers(Session, CommandUrl, offset, limit))
			{
				var response = await Session.JsonRequest(request, ct);
				var token = response.Token;
				if (ct.IsCancellationRequested)
				{
					return;
				}
			}
		}

		/// <summary>
		/// The default duration is 24 * 60 * 60 = 86400 seconds, one day; a null duration is passed
		/// to ChatApi unchanged.
		/// </summary>
		public async Task KickUser(Credential userToKick, string reason, int? durationInSeconds = 24 * 60 * 60, CancellationToken ct = default(CancellationToken))
		{
			Log.Assert(ct != default(CancellationToken));

			using (var request = ChatApi.KickUser(Session, CommandUrl, userToKick, reason, durationInSeconds))
			{
				var response = await Session.JsonRequest(request, ct);
				var token = response.Token;
				if (ct.IsCancellationRequested)
				{
					return;
				}
			}
		}

		public async Task UnkickUser(Credential userToUnkick, CancellationToken ct)
		{
			using (var request = ChatApi.UnkickUser(Session, CommandUrl, userToUnkick))
			{
				var response = await Session.JsonRequest(request, ct);
				var token = response.Token;
				if (ct.IsCancellationRequested)
				{
					return;
				}
			}
		}

		/// <summary>
		/// As with KickUser, the default mute lasts 86400 seconds.
		/// </summary>
		public async Task MuteUser(Credential userToMute, string reason, int? durationInSeconds = 24 * 60 * 60, CancellationToken ct = default(CancellationToken))
		{
			Log.Assert(ct != default(CancellationToken));

			using (var request = ChatApi.MuteUser(Session, CommandUrl, userToMute, reason, durationInSeconds))
			{
				var response = await Session.JsonRequest(request, ct);
				var token = response.Token;
				if (ct.IsCancellationRequested)
				{
					return;
				}
			}
		}

		public async Task UnmuteUser(Credential userToUnmute, CancellationToken ct)
		{
			using (var request = ChatApi.UnmuteUser(Session, CommandUrl, userToUnmute))
			{
				var response = await Session.JsonRequest(request, ct);
				var token = response.Token;
				if (ct.IsCancellationRequested)
				{
					return;
				}
			}
		}

		/// <summary>
		/// Copying ConnectedAt keeps IsHistorical measured from the first connection, and the old
		/// history is added to this room's set, which then holds both sets of messages.
		/// </summary>
		public void MergeRoomsFromDisconnection(ChatRoom oldRoom)
		{
			if (oldRoom == null)
			{
				return;
			}

			ConnectedAt = oldRoom.ConnectedAt;
			foreach (var message in oldRoom.ChatMessages)
			{
				chatMessages.Add(message);
			}
		}

		private async Task<HttpResponseMessage> Listen(CancellationToken ct)
		{
			using (var request = ChatApi.Listen(Session, ListenUrl))
			{
				// The usual request timeout is replaced, and ResponseHeadersRead lets the call
				// return once headers arrive so the body can be read as a stream. Returns null if
				// the token is cancelled by then.
				request.Timeout = (AsyncTimeout)(-1);
				var response = await Session.Federation.SendRequest(request, HttpCompletionOption.ResponseHeadersRead, ct);
				if (ct.IsCancellationRequested)
				{
					return null;
				}
				return response;
			}
		}

		private async Task<ChatRoomState> Read(StreamReader reader, CancellationToken ct)
		{
			var state = ChatRoomState.Listening;
			try
			{
				// Blank keep-alive lines are skipped and leave the state at Listening; the end of
				// the stream (null) ends listening.
				var line = await reader.ReadLineAsync(ct);
				if (line == null)
				{
					state = ChatRoomState.Idle;
				}
				else if (!string.IsNullOrWhiteSpace(line))
				{
					state = ParseLine(line, ct);
				}
			}
			catch (OperationCanceledException)
			{
				// StreamReader has been canceled because the listening request has been canceled
				state = ChatRoomState.Idle;
			}

			return state;
		}

		/// <summary>
		/// REGULAR and NOTIFICATION are matched by their enum names. Malformed JSON is logged and
		/// leaves the state at Listening, so one bad line does not stop the loop; unknown types are
		/// only logged. For example, {"type":"disconnect","reason":"Idle room"} returns
		/// DisconnectedIdleRoom.
		/// </summary>
		private ChatRoomState ParseLine(string line, CancellationToken ct)
		{
			Log.Debug(string.Format("{0}.ParseLine(line:{1})", LogChannel, line), LogCategory);
			var state = ChatRoomState.Listening;
			try
			{
				var response = JObject.Parse(line);
				var type = (string)response["type"];
				if (type == ChatApi.MessageType.REGULAR.ToString() || type == ChatApi.MessageType.NOTIFICATION.ToString())
				{
					ParseMessage(response);
				}
				else if (type == "room_info")
				{
					ParseRoomInfo(response);
				}
				else if (type == "disconnect")
				{
					state = ParseDisconnect(response, ct);
				}
				else
				{
					Log.Warning(string.Format("Unknown message type {0}", type));
				}
			}
			catch (JsonReaderException e)
			{
				Log.Error(string.Format("{0}.{1}{{line:{2}}}", LogChannel, MoreReflection.GetCaller(), line), LogCategory, null, e);
			}

			return state;
		}

		private void ParseRoomInfo(JObject roomInfo)
		{
			// The JSON is read into a temporary ChatRoom through its JsonProperty names, such as
			// num_members and motd, and only its fields are copied over.
			var room = roomInfo.ToObject<ChatRoom>();
			MergeRooms(room);
		}

		private void ParseMessage(JObject message)
		{
			var chatMessage = message.ToObject<ChatMessage>();

			// A message already in the set is dropped without raising any event.
			if (!chatMessages.Contains(chatMessage))
			{
				// A message sent before this room connected is marked historical, for example
				// backlog delivered right after joining.
				chatMessage.IsHistorical = chatMessage.DateSent < ConnectedAt;
				chatMessages.Add(chatMessage);
				// With MaxMessages at 100, adding a 101st message removes the first entry, so the
				// set never holds more than 100 after this step.
				if (chatMessages.Count > MaxMessages)
				{
					chatMessages.Remove(chatMessages.First());
				}

				if (ChatMessageReceived != null)
				{
					ChatMessageReceived(this, chatMessage);
				}
				if (Changed != null)
				{
					Changed(this);
				}
			}
		}

		private ChatRoomState ParseDisconnect(JObject disconnect, CancellationToken ct)
		{
			JToken value;
			// A missing reason stays empty and so falls through to DisconnectedReplacedConnection.
			string reason = "";
			if (disconnect.TryGetValue("reason", out value))
			{
				reason = (string)value;
			}
			Log.Warning(string.Format("{0}.{1}{{reason:{2}}}", LogChannel, "ParseDisconnect", reason), LogCategory);
			// Only these two exact reasons count as an idle disconnect; any other text means the
			// connection was replaced.
			if (reason == "Idle channel" || reason == "Idle room")
			{
				return ChatRoomState.DisconnectedIdleRoom;
			}
			else
			{
				return ChatRoomState.DisconnectedReplacedConnection;
			}
		}

		private void MergeRooms(ChatRoom room)
		{
			if (room == null)
			{
				return;
			}

			// The URLs keep their current values when the update omits them, but the other fields
			// are overwritten, so an update without num_members sets the count to 0.
			CommandUrl = room.CommandUrl ?? CommandUrl;
			ListenUrl = room.ListenUrl ?? ListenUrl;
			CurrentNumberOfMembers = room.CurrentNumberOfMembers;
			MaxSendQuotaPerPeriod = room.MaxSendQuotaPerPeriod;
			SendQuotaPeriodInSeconds = room.SendQuotaPeriodInSeconds;
			ReconnectKey = room.ReconnectKey;
			MessageOfTheDay = room.MessageOfTheDay;

			if (Changed != null)
			{
				Changed(this);
			}
		}
	}
}
