// Stand-in of the engine core: the world's online components (authentication, user-component managers, matchmaking, CRM config, tracking, browser).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	public enum ChatOperationResult
	{
		Success,
		Failed,
	}

	public enum ConnectivityType
	{
		CHAT,
		MultiplayerMatchStarting,
		MultiplayerMatchStarted,
	}

	public enum ConnectivityStatus
	{
		SUCCESS,
		FAIL,
	}

	/// <summary>Keeps the tracking events the game sends, in order.</summary>
	public static class TrackingManager
	{
		public static readonly List<string> Events = new List<string>();

		public static void TrackOnlineConnectivity(ConnectivityType type, ConnectivityStatus status, string message)
		{
			lock (Events) Events.Add($"{type} {status} {message}".TrimEnd());
		}
	}

	/// <summary>The world's platform session.</summary>
	[Component("Online Platform/Authentication", true)]
	public class AuthenticationComponent : Component
	{
		public delegate void OpenSessionHandler(AuthenticationComponent sender, Session session);
		public event OpenSessionHandler OpenSessionSucceded;

		public Session Session { get; private set; }

		/// <summary>Makes the session current and tells the listeners.</summary>
		public void SetSession(Session session)
		{
			Session = session;
			if (session != null) OpenSessionSucceded?.Invoke(this, session);
		}

		/// <summary>A game server opens its session with its own credential; the stand-in has none to give.</summary>
		public Task OpenGameServerSession(CancellationToken ct)
		{
			if (Session != null) return Task.CompletedTask;
			throw new InvalidOperationException("no game server credential is configured");
		}
	}

	/// <summary>Creates and keeps one user component of each type per user (FedId).</summary>
	public class ManagerBase : Component
	{
		public Session Session => World.Authentication?.Session;

		public T GetUserComponent<T>() where T : UserComponentBase => GetUserComponent<T>(Session?.FedId ?? default(Credential));

		public T GetUserComponent<T>(Credential fedId) where T : UserComponentBase
		{
			var existing = GameObject.AllComponents.OfType<T>().FirstOrDefault(c => c.FedId.Equals(fedId));
			if (existing != null) return existing;
			var holder = GameObject.GetChildByName(fedId.ToString() ?? "", false) ?? GameObject.AddChild(fedId.ToString() ?? "");
			return (T)World.CreateComponent(typeof(T), holder, c => { ((UserComponentBase)c).Manager = this; ((UserComponentBase)c).FedId = fedId; });
		}

		/// <summary>Sends a chat message through the current user's chat component of type T.</summary>
		public Task<ChatOperationResult> SendMessage<T>(string message, CustomProperties customProperties) where T : ClientChatComponent
		{
			return GetUserComponent<T>().SendMessage(CancellationToken, message, customProperties);
		}

		/// <summary>The user component once it is initialized (on a later frame if need be).</summary>
		public async Task<T> GetUserComponentAsync<T>(CancellationToken ct) where T : UserComponentBase
		{
			var component = GetUserComponent<T>();
			while (!component.IsInitialized)
			{
				await Task.Delay(10, ct);
			}
			return component;
		}
	}

	[Component("Online Platform/CRM", true)]
	public class CrmManagerComponent : ManagerBase { }

	[Component("Online Platform/Social", true)]
	public class SocialManagerComponent : ManagerBase { }

	[Component("Online Platform/Clan", true)]
	public class ClanManagerComponent : ManagerBase { }

	[Component("Online Platform/Profile", true)]
	public class ProfileManagerComponent : ManagerBase { }

	/// <summary>A user's social profile (nickname, avatar) as the platform pushes it.</summary>
	public class SocialProfileComponent : UserComponentBase
	{
		public delegate void SocialProfileUpdatedHandler(SocialProfileComponent sender, SocialProfile socialProfile);
		public event SocialProfileUpdatedHandler SocialProfileUpdated;

		public SocialProfile SocialProfile { get; private set; }

		public void UpdateSocialProfile(SocialProfile profile)
		{
			SocialProfile = profile;
			SocialProfileUpdated?.Invoke(this, profile);
		}
	}

	public static class CrmSection
	{
		/// <summary>The value at the dotted key of the session's CRM configuration (JSON null when absent).</summary>
		public static async Task<JToken> GetCrmConfig(Session session, string key, CancellationToken ct)
		{
			var crm = session.GetService<CrmService>().GetCRM();
			var config = crm.Config ?? await crm.Refresh(ct);
			return config.SelectToken(key) ?? JValue.CreateNull();
		}
	}

	/// <summary>
	/// Matches players into rooms: joins the first room of the server type with a free seat, else opens one. With a session
	/// the room is made at the platform's matchmaker (its id, owner, members and lobby come from there) and becomes the
	/// server's room, which the server finds, refreshes, updates and deletes through the platform.
	/// </summary>
	[Component("Network/Matchmaking", true)]
	public class MatchmakingComponent : Component
	{
		public List<Room> Rooms { get; } = new List<Room>();
		public int MaxPlayersPerRoom { get; set; } = 2;
		public string RoomHost { get; set; } = "127.0.0.1";

		public async Task<Room> DoAutomatch(Session session, JObject args, CancellationToken ct)
		{
			ct.ThrowIfCancellationRequested();
			var serverType = (string)args?["serverType"] ?? World.Server?.ServerType ?? "";
			Room room;
			lock (Rooms)
			{
				room = Rooms.FirstOrDefault(r => (string)r["serverType"] == serverType && r.Members.Count < MaxPlayersPerRoom);
			}
			if (room == null)
			{
				var port = World.Server?.EmbeddedServer != null ? World.Server.GetEmbededServerPort() : 0;
				var name = $"Automatch:{serverType}:{Rooms.Count + 1}";
				if (session != null)
				{
					using (var request = new FedRequestMessage(OnlineService.Matchmaker, "rooms/" + Uri.EscapeDataString(serverType), session, "matchmaker") { Method = System.Net.Http.HttpMethod.Post })
					{
						request.Parameters["name"] = name;
						request.Parameters["controller_host"] = RoomHost;
						request.Parameters["controller_port"] = port;
						room = new Room((JObject)(await session.JsonRequest(request, ct)).Token);
					}
					if (World.Server != null && World.Server.Room == null) World.Server.Room = room;
				}
				else
				{
					room = new Room(RoomHost, port, name, serverType);
				}
				room["serverType"] = serverType;
				lock (Rooms) Rooms.Add(room);
			}
			if (session != null && room.Members.All(m => m.Credential.ToString() != session.FedId.ToString()))
			{
				lock (Rooms) room.AddMember(new RoomUser(session));
			}
			return room;
		}
	}

	/// <summary>Web pages the game opens: the stand-in records the address and opens nothing.</summary>
	[Component("Platform/Browser", true)]
	public class BrowserComponent : Component
	{
		public List<string> OpenedUrls { get; } = new List<string>();
		public string CustomerCareUrl { get; set; } = "https://support.example/";
		public string EulaUrl { get; set; } = "https://legal.example/eula";
		public string PrivacyPolicyUrl { get; set; } = "https://legal.example/privacy";
		public string TermsOfUseUrl { get; set; } = "https://legal.example/terms";

		public void OpenUrl(string url, bool external = false) { lock (OpenedUrls) OpenedUrls.Add(url); }
		public void ShowCustomerCare() => OpenUrl(CustomerCareUrl);
		public Task ShowCustomerCareWithBanType(CancellationToken ct) { OpenUrl(CustomerCareUrl + "?ban=1"); return Task.CompletedTask; }
		public void ShowEULA() => OpenUrl(EulaUrl);
		public void ShowPrivacyPolicy() => OpenUrl(PrivacyPolicyUrl);
		public void ShowTermsOfUse() => OpenUrl(TermsOfUseUrl);
		public string GameReviewUrl { get; set; } = "https://store.example/review";
		public string GameUpdateUrl { get; set; } = "https://store.example/update";
		/// <summary>No store account on the device: the native review prompt is never available.</summary>
		public bool CanShowNativeReviewPrompt() => false;
		public void ShowNativeReviewPrompt() { }
		public void ShowGameReview() => OpenUrl(GameReviewUrl);
		public void ShowGameUpdate() => OpenUrl(GameUpdateUrl);
		public delegate void NewsRefreshedHandler(int unreadNews);
		public event NewsRefreshedHandler NewsRefreshed;
		int unreadNews;
		/// <summary>Set by the host when news arrive; raises NewsRefreshed.</summary>
		public int NumberOfUnreadNews { get => unreadNews; set { unreadNews = value; NewsRefreshed?.Invoke(value); } }
	}

	/// <summary>Custom analytics hits, recorded in order.</summary>
	[Component("Platform/Tracking Hits", true)]
	public class TrackingHitsComponent : Component
	{
		public List<string> Hits { get; } = new List<string>();
		public Task HitCustom(CancellationToken ct, string name) { lock (Hits) Hits.Add(name); return Task.CompletedTask; }
	}

	/// <summary>The credits' lines, set by the host from its data.</summary>
	[Component("Game Definition/Credits", true)]
	public class CreditsComponent : Component
	{
		public List<string> Lines { get; set; } = new List<string>();
		public IEnumerable<string> GetCredits() => Lines;
	}
}
