using System.IO;
using System.Linq;
using Game;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Jobs.Hub
{
	/// <summary>The SocialHub of RootSocialHub: its buttons, tabs and the room triggers the host raises through HudComponent.</summary>
	[Collection("Engine")]
	public sealed class SocialHubTests
	{
		static HubRun StartSocialHub(string legalProfile = null)
		{
			var run = new HubRun("RootSocialHub", "JournalToday", legalProfile == null ? null : p => p["MyLegalProfile"] = legalProfile);
			run.Do("tap menu_journal_today/btn_close", "wait 1500");
			run.Shows("PushNotification");
			run.Do("tap menu_pushNotification/btn_cancel", "wait 1000");
			return run;
		}

		[Fact]
		public void FeatureButtonsAndTabsOpenTheirMenus()
		{
			using var run = StartSocialHub();
			run.Do("tap btn_summons", "wait 1000");
			Assert.Contains("Gacha menu_gacha visible", run.Shows("Gacha"));
			run.Do("tap btn_home", "wait 1000", "tap btn_moba", "wait 1000");
			Assert.Contains("MobaModeSelection menu_mobaModeSelection visible", run.Shows("MobaModeSelection"));
			Tests.Engine.Frames.RunUntil(() => run.World.Clan.GetUserComponent<GameClanComponent>().HasClan, 10000);
			run.Do("tap btn_home", "wait 1000", "tap btn_tab4", "wait 1000");
			Assert.Contains("GuildInfo menu_guildInfo visible", run.Shows("GuildInfo"));
			// The challenge link (once the completed challenge is claimed) opens its mission's menu over the hub.
			run.Do("tap btn_home", "wait 1000", "tap btn_challenge/btn_claim", "wait 4000", "tap menu_rewards/btn_close", "wait 2000", "tap btn_challenge/mc_hitzone", "wait 3000");
			Assert.Contains("Adventure menu_adventure visible", run.Shows("Adventure"));
		}

		/// <summary>COPPA alert, then CoppaLegalPlayerConnectFacebook once the profile turns Standard (its anniversary notice).</summary>
		[Fact]
		public void ARestrictedPlayerIsToldOnceAndOnTurningStandardIsOfferedTheLegalPrompt()
		{
			using var run = new HubRun("RootSocialHub", "JournalToday", p => p["MyLegalProfile"] = "Restricted");
			run.Do("tap menu_journal_today/btn_close", "wait 1500");
			// the alert is drawn over the push notification prompt: it is answered first
			Assert.Contains("\"menu.ageGating_coppa_popup_under_13_body\"", run.Shows("ui_genericAlert"));
			run.Do("tap ui_genericAlert/btn_confirm", "wait 500", "tap menu_pushNotification/btn_cancel", "wait 1000");

			var profile = run.World.GetProfile();
			profile.MyLegalProfile = PlayerProfileComponent.LegalProfile.Standard;
			profile.HasLegalProfileChanged = true;
			run.Do("tap btn_shop", "wait 1000", "tap btn_home", "wait 2000");
			Assert.Contains("\"menu.ageGating_coppa_popup_anniversary_1_gdpr_body\"", HubRun.Screen);
			run.Do("tap ui_genericAlert/btn_confirm", "wait 1000");
			Assert.Contains("CoppaLegalPlayerConnectFacebook", run.Shows("CoppaLegalPlayerConnectFacebook"));
			Assert.False(profile.HasLegalProfileChanged);
		}

		/// <summary>The chat ticker: a Standard player sees another player's global chat message on the hub; tapping it opens the chat.</summary>
		[Fact]
		public void AnotherPlayersGlobalMessageShowsOnTheTickerThatOpensTheChat()
		{
			using var run = StartSocialHub("Standard");
			// The hub's chat listens to the global channel at the server stand-in.
			Tests.Engine.Frames.RunUntil(() => { lock (run.Server) return run.Server.ChatRooms.Values.Any(r => r.Listeners.Count > 0); });
			var federation = run.World.Authentication.Session.Federation;
			var other = federation.OpenSession(new Credential(CredentialType.device_id, "device-bruno"), "pw", "device-bruno").GetAwaiter().GetResult();
			var room = other.GetService<ChatService>().SubscribeToChannel("global", "en").GetAwaiter().GetResult();
			// The game's clients mark a player's message "[RegularChat]" (ChatMessageVO).
			room.SendMessage(new ChatUser { Credential = other.FedId, Nickname = "Bruno" }, "[RegularChat]Tower run tonight?", ChatApi.MessageType.REGULAR, null, default).GetAwaiter().GetResult();

			Tests.Engine.Frames.RunUntil(() => HubRun.Screen.Contains("\"Tower run tonight?\""), 10000);
			Assert.Contains("Sprite mc_chatHolder visible", HubRun.Screen);
			Assert.Contains(" Bruno: </Font>\"", HubRun.Screen);
			run.Do("tap btn_chat", "wait 1000");
			Assert.Contains("Chat menu_chat visible", run.Shows("Chat"));
		}

		/// <summary>The boost widget: shown to a Standard player when the CRM config has ads items; with no ad on this device it says so.</summary>
		[Fact]
		public void TheBoostWidgetOfTheAdsItemsAnswersThatNoAdIsAvailable()
		{
			using (var none = new HubRun("RootSocialHub", "JournalToday", p => p["MyLegalProfile"] = "Standard", dir =>
			{
				var crm = JObject.Parse(File.ReadAllText(Path.Combine(dir, "crm.json")));
				foreach (var ad in ((JObject)crm["Entries"]).Properties().Where(e => (string)e.Value["Tab"] == "menu.shop_tab_ads").ToList())
				{
					ad.Remove();
				}
				File.WriteAllText(Path.Combine(dir, "crm.json"), crm.ToString());
			}))
			{
				none.Do("tap menu_journal_today/btn_close", "wait 1500");
				Assert.Contains("SocialHubIncentivizedBoost mc_incentivizedBoost hidden", HubRun.Screen);
			}
			using var run = new HubRun("RootSocialHub", "JournalToday", p => p["MyLegalProfile"] = "Standard");
			run.Do("tap menu_journal_today/btn_close", "wait 1500");
			run.Shows("PushNotification");
			run.Do("tap menu_pushNotification/btn_cancel", "wait 1000");
			Assert.Contains("SocialHubIncentivizedBoost mc_incentivizedBoost visible", HubRun.Screen);
			run.Do("tap btn_incentivize", "wait 500");
			Assert.Contains("\"menu.shop_ads_popup_fail_notAvailable_body\"", HubRun.Screen);
		}

		[Fact]
		public void RoomTriggersOfTheHostOpenTheRoomsMenusOnlyWhileTheHubIsOnTop()
		{
			using var run = StartSocialHub();
			var hud = run.World.SceneComponents.GetChildByName("UI").GetComponent<HudComponent>();
			hud.OnPressSocialHUBFeature("adventure_table");
			run.Do("wait 1000");
			Assert.Contains("Adventure menu_adventure visible", run.Shows("Adventure"));

			// Not on top: the bar trigger is ignored.
			hud.OnPressSocialHUBFeature("bar");
			run.Do("wait 500");
			Assert.DoesNotContain("Social menu_social", HubRun.Screen);

			run.Do("tap btn_home", "wait 1000");
			hud.OnPressSocialHUBFeature("bar");
			run.Do("wait 1000");
			Assert.Contains("Social menu_social visible", run.Shows("Social"));
		}
	}
}
