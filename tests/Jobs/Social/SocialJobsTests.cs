using System.Linq;
using Game;
using Tests.Engine;
using Tests.Jobs.Hub;
using Xunit;

namespace Tests.Jobs.Social
{
	/// <summary>U24 guild, U25 friends, U26 chat, U27 profile, run as the program runs them (Start's world, the platform server stand-in).</summary>
	[Collection("Engine")]
	public sealed class SocialJobsTests
	{
		/// <summary>Starts the hub (OneParty shows the chat) and closes what its first focus shows.</summary>
		static HubRun StartHub(string legalProfile = "Adult")
		{
			var run = new HubRun("RootMeta", "JournalToday", p => p["MyLegalProfile"] = legalProfile);
			run.Do("tap menu_journal_today/btn_close", "wait 1500");
			run.Shows("PushNotification");
			run.Do("tap menu_pushNotification/btn_cancel", "wait 1000");
			return run;
		}

		/// <summary>Runs frames (real time passes for the network) until the screen holds the text.</summary>
		static string ShowsText(string text)
		{
			try { Frames.RunUntil(() => HubRun.Screen.Contains(text), 10000); } catch (System.TimeoutException) { Assert.Fail(HubRun.Screen); }
			return HubRun.Screen;
		}

		[Fact]
		public void ChatMessageSentFromTheChatMenuComesBackFromTheServerAndOpensTheSendersProfile()
		{
			using var run = StartHub("OneParty");
			run.Do("tap btn_solo", "wait 1500", "tap ui_minimizedChat/icon_chat", "wait 1000");
			run.Shows("Chat");
			run.Do("type tf_input Hello guild", "tap btn_send");
			var screen = ShowsText("tf_chatText visible (204, 0) \"Hello guild\"");
			Assert.Contains("tf_userName visible (114, 0) \"Aria:\"", screen);

			run.Do("tap list_chatItems/holder/item_0");
			Assert.Contains("tf_userName visible (152.8, 247) \"Aria\"", run.Shows("PlayerProfilePopUp"));
		}

		[Fact]
		public void FriendsTabListsTheFriendsAndAcceptingAPendingRequestMakesAFriend()
		{
			using var run = StartHub();
			run.Do("tap btn_tab4");
			ShowsText("\"Chen\"");
			run.Do("tap list_tabs/holder/item_1", "wait 500", "tap list_socialItems/holder/item_0/btn_add", "wait 500", "tap ui_genericAlert/btn_confirm");
			Frames.RunUntil(() => run.World.Social.GetUserComponent<GameSocialComponent>().SocialData.Exists(s => s.Name == "Dora" && s.Type == SocialConnectionType.Friend));
			run.Do("tap list_tabs/holder/item_0");
			Assert.Contains("\"Dora\"", HubRun.Screen);
		}

		[Fact]
		public void AddingAFoundPlayerSendsARequestToTheServerAndRemovingAFriendDropsTheConnectionThere()
		{
			using var run = StartHub();
			run.Do("tap btn_tab4");
			ShowsText("\"Chen\"");
			Frames.RunUntil(() => !HubRun.Screen.Contains("- RefreshFriends"), 10000);
			run.Do("tap list_tabs/holder/item_2", "wait 500", "type tf_input Fay", "tap btn_search");
			ShowsText("\"Fay\"");
			run.Do("wait 1000", "tap list_socialItems/holder/item_0/btn_add", "wait 500", "tap ui_genericAlert/btn_confirm");
			ShowsText("\"menu.social_friend_request_sent_title\"");
			lock (run.Server)
				Assert.Contains(run.Server.Requests, r => (string)r["to"] == "player-fay" && (string)r["status"] == "pending");

			run.Do("wait 1000", "tap ui_genericAlert/btn_confirm", "wait 1000", "tap list_tabs/holder/item_0", "wait 500", "tap btn_manage", "wait 500", "tap list_socialItems/holder/item_0/btn_remove", "wait 1000", "tap ui_genericAlert/btn_confirm");
			Frames.RunUntil(() => !HubRun.Screen.Contains("\"Bruno\""), 10000);
			lock (run.Server)
				Assert.DoesNotContain(run.Server.Connections, c => c.To == "friend-bruno");
		}

		[Fact]
		public void CreateGuildRefusesAShortNameThenCreatesTheGuildAtTheServerAndTakesTheCost()
		{
			using var run = StartHub();
			var profile = run.World.GetProfile();
			int soft = profile.GetCurrencyAmount("Soft");
			run.Do("tap btn_cheat", "wait 1000", "tap btn_guild", "wait 1000", "tap btn_create", "wait 1000");
			run.Do("type tf_Nameinput AB", "type tf_Aliasinput NRD", "tap menu_createGuild/btn_create");
			ShowsText("\"guild.create_guild_error_short_name\"");

			run.Do("wait 1000", "tap ui_genericAlert/btn_confirm", "wait 1000", "type tf_Nameinput Night Riders", "tap menu_createGuild/btn_create");
			ShowsText("\"guild.create_guild_confirmation\"");
			var clan = run.World.Clan.GetUserComponent<GameClanComponent>().Clan;
			Assert.Equal("Night Riders", clan.Name);
			Assert.Equal(soft - 10000, profile.GetCurrencyAmount("Soft"));

			run.Do("wait 1000", "tap ui_genericAlert/btn_confirm");
			ShowsText("tf_guildName visible (260, 118) \"Night Riders\"");
			run.Do("wait 1000", "tap btn_checkIn", "wait 500");
			Assert.Equal(1, run.World.Clan.GetUserComponent<GameClanComponent>().NbCheckIn);
		}

		[Fact]
		public void FriendsPortraitOpensTheFriendsProfile()
		{
			using var run = StartHub();
			run.Do("tap btn_tab4");
			ShowsText("\"Chen\"");
			run.Do("tap list_socialItems/holder/item_0/mc_portrait");
			Assert.Contains("tf_userName visible (152.8, 260) \"Bruno\"", run.Shows("PlayerProfilePopUp"));
		}
	}
}
