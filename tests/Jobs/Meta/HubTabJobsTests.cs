using System.Linq;
using Game;
using Tests.Jobs.Hub;
using Xunit;

namespace Tests.Jobs.Meta
{
	/// <summary>U28 and U33: the Inbox and the Leaderboards opened from the hub's tabs, run as the program runs it.</summary>
	[Collection("Engine")]
	public sealed class HubTabJobsTests
	{
		static HubRun OpenTab(string tab, string menu)
		{
			var run = new HubRun("RootMeta", "JournalToday");
			run.Do("tap menu_journal_today/btn_close", "wait 1500");
			run.Shows("PushNotification");
			run.Do("tap menu_pushNotification/btn_cancel", "wait 1000", "tap " + tab, "wait 1500");
			run.Shows(menu);
			return run;
		}

		[Fact]
		public void ClaimingAnInboxMessageGrantsItsRewardsOnceAndShowsThem()
		{
			using var run = OpenTab("btn_tab1", "Inbox");
			var profile = run.World.GetProfile();
			var message = profile.InboxMessages.First(m => m.Title == "inbox.gift_title");
			int soft = (int)profile.GetCurrencyAmount("Soft");

			run.Do("tap menu_inbox/btn_claim", "wait 2000");

			Assert.Contains("Rewards menu_rewards visible", run.Shows("Rewards"));
			Assert.Equal(soft + message.Rewards.First(r => r.Id == "Soft").Amount, (int)profile.GetCurrencyAmount("Soft"));
			bool again = true;
			profile.ClaimInboxMessage(message.Id, r => again = r.SubStatus == InboxMessage.ClaimResult.Claimed);
			Assert.False(again);
		}

		[Fact]
		public void LeaderboardShowsTheEventBoardRanksAndTheOwnRank()
		{
			using var run = OpenTab("btn_tab3", "Leaderboards");
			var profile = run.World.GetProfile();
			var board = run.World.GetGlobalComponent<LeaderboardsComponent>().EventLeaderboards.First(b => b.LeaderboardId == profile.GetCurrentEventId(PlayerProfileComponent.EventType.Arena));
			var screen = HubRun.Screen;

			var top = board.Entries.OrderByDescending(e => int.Parse(e["score"])).First();
			Assert.Contains("tf_userName visible (290, -19.5) \"" + top["name"] + "\"", screen);
			int above = board.Entries.Count(e => int.Parse(e["score"]) > profile.ArenaScore);
			Assert.Contains("tf_playerRank visible (-250, 50) \"" + (above + 1) + "\"", screen);
			Assert.Contains("\"" + profile.PlayerName + "\"", screen);
		}

		[Fact]
		public void ChallengeClaimAndCompletedQuestClaimPayTheirRewards()
		{
			using var run = OpenTab("btn_challenge/mc_hitzone", "Challenge");
			var profile = run.World.GetProfile();
			int heroes = profile.Heroes.Count;
			run.Do("tap menu_challenge/item_1/btn_claim", "wait 2500");
			Assert.Contains("Rewards menu_rewards visible", run.Shows("Rewards"));
			Assert.Equal(heroes + 1, profile.Heroes.Count);

			run.Do("tap menu_rewards/btn_close", "wait 1000", "key back", "wait 1000", "tap btn_tab2", "wait 1500");
			run.Shows("DailyQuests");
			int soft = (int)profile.GetCurrencyAmount("Soft");
			run.Do("tap menu_dailyQuests/btn_claim", "wait 2000");
			Assert.True(profile.GetCurrencyAmount("Soft") > soft);
		}

		[Fact]
		public void JournalEventFollowsItsGotoLinkFromTheCrmNewsFeed()
		{
			using var run = new HubRun("RootMeta", "JournalToday");
			var news = run.World.CRM.GetUserComponent<GameCrmComponent>().NewsFeed.First();
			Assert.Equal("goto:menu_gacha", news.Redirection);
			Assert.Contains("\"" + news.Title + "\"", HubRun.Screen);

			run.Do("tap menu_journal_today/btn_event", "wait 2000");
			Assert.Contains("Gacha menu_gacha visible", run.Shows("Gacha"));
		}
	}
}
