/*
 * Covers the screens opened from the hub's buttons: Inbox, Leaderboards, Challenge, Daily Quests
 * and the shop's inbox delivery, plus the journal's news link. OpenTab is the shared start, and
 * LiveOpsLinkTests also uses it. Assertions compare profile currencies, heroes and inbox messages
 * with values read before the taps, or with leaderboard and CRM component data.
 */
using System.Linq;
using Game;
using Tests.Jobs.Hub;
using Xunit;

namespace Tests.Jobs.Meta
{
	/// <summary>The Inbox and the Leaderboards opened from the hub's tabs, run as the program runs it.</summary>
	[Collection("Engine")]
	public sealed class HubTabJobsTests
	{
		/// <summary>
		/// tab is any display path to tap, such as btn_shop or btn_challenge/mc_hitzone, not only a
		/// tab button. menu is the text Shows must find once it opens.
		/// </summary>
		internal static HubRun OpenTab(string tab, string menu)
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
			// Found by title so the expected Soft comes from that message's own reward list.
			var message = profile.InboxMessages.First(m => m.Title == "inbox.gift_title");
			int soft = (int)profile.GetCurrencyAmount("Soft");

			run.Do("tap menu_inbox/btn_claim", "wait 4000");

			Assert.Contains("Rewards menu_rewards visible", run.Shows("Rewards"));
			Assert.Equal(soft + message.Rewards.First(r => r.Id == "Soft").Amount, (int)profile.GetCurrencyAmount("Soft"));
			// the claim's answer comes on a later frame and ends the InboxClaim throbber: Rewards closes onto the lowered count
			Assert.DoesNotContain("error:", run.Do("tap menu_rewards/btn_close", "wait 1000"));
			Assert.Contains("tf_title visible (228, 55) \"Inbox - 2/3\"", run.Shows("Inbox"));
			bool again = true;
			// again starts true, so the assertion fails both when a second claim reports Claimed
			// and when the callback never runs.
			profile.ClaimInboxMessage(message.Id, r => again = r.SubStatus == InboxMessage.ClaimResult.Claimed);
			run.Do("wait 100");
			Assert.False(again);
		}

		/// <summary>Selecting a message reads it; claim all pays every unclaimed message once; clean up drops the read and claimed ones.</summary>
		[Fact]
		public void InboxReadClaimAllAndCleanUp()
		{
			using var run = OpenTab("btn_tab1", "Inbox");
			var profile = run.World.GetProfile();
			int pvp = (int)profile.GetCurrencyAmount("Pvp");
			run.Do("tap list_message/holder/item_1", "wait 500");
			// Selecting the second list item must mark season-1 as read.
			Assert.True(profile.InboxMessages.First(m => m.Id == "season-1").IsRead);

			run.Do("tap btn_claimAll", "wait 4000");
			Assert.Contains("Rewards menu_rewards visible", run.Shows("Rewards"));
			// Claim all grants 30 Pvp in total across the unclaimed messages.
			Assert.Equal(pvp + 30, (int)profile.GetCurrencyAmount("Pvp"));

			// btn_refresh is the clean up, confirmed through the generic alert. Afterwards item_1
			// is hidden and the welcome message remains.
			run.Do("tap menu_rewards/btn_close", "wait 1000", "tap btn_refresh", "wait 1000", "tap ui_genericAlert/btn_confirm", "wait 1500");
			Assert.Contains("InboxMessageItem item_1 hidden", HubRun.Screen);
			Assert.Contains("\"inbox.welcome_title\"", HubRun.Screen);
			run.Do("tap btn_claimAll", "wait 1500");
			Assert.Contains("\"menu.inbox_popup_nothing_to_claim_body\"", HubRun.Screen);
			// The second claim all finds nothing and grants no more Pvp.
			Assert.Equal(pvp + 30, (int)profile.GetCurrencyAmount("Pvp"));
		}

		/// <summary>A shop item delivered to the inbox (crm.json "ToInbox") waits there as a message and its claim grants the hero.</summary>
		[Fact]
		public void AShopItemBoughtIsDeliveredToTheInboxAndClaimedFromIt()
		{
			using var run = OpenTab("btn_shop", "ShopView");
			var profile = run.World.GetProfile();
			int heroes = profile.Heroes.Count;
			run.Do("tap menu_shop/list_tabs/item_2", "wait 800", "tap menu_shop/item_0/btn_purchase", "wait 500", "tap ui_genericAlert/btn_confirm", "wait 1000");
			// The hero count is unchanged because the item waits in the inbox.
			Assert.Equal(heroes, profile.Heroes.Count);

			run.Do("tap ui_genericAlert/btn_confirm", "wait 500", "tap btn_home", "wait 1000", "tap btn_tab1", "wait 1500");
			Assert.Contains("\"shop.hero_archer\"", run.Shows("Inbox"));
			// the inbox lists its messages by category, then latest expiry first
			int index = profile.InboxMessages.OrderBy(m => m.MessageCategory).ThenByDescending(m => m.ExpirationDate).ToList().FindIndex(m => m.From == "Shop");
			// The computed index selects the Shop message in list order before claiming it.
			run.Do("tap list_message/holder/item_" + index, "wait 500", "tap menu_inbox/btn_claim", "wait 2000");
			Assert.Contains("Rewards menu_rewards visible", run.Shows("Rewards"));
			Assert.Equal(heroes + 1, profile.Heroes.Count);
		}

		/// <summary>Each tab fetches its board; a player row with a platform id opens that player's profile, a row without one answers the unknown alert.</summary>
		[Fact]
		public void LeaderboardTabsOpenAPlayersProfileFromARow()
		{
			using var run = OpenTab("btn_tab3", "Leaderboards");
			run.Do("tap list_rankItems/holder/item_0", "wait 2000");
			Assert.Contains("tf_userName visible (152.8, 260) \"Yuna\"", run.Shows("PlayerProfilePopUp"));
			// Switching to tab 4 loads another board, checked by an alias in its rows.
			run.Do("tap menu_playerProfile/btn_close", "wait 1000", "tap menu_leaderboard/list_tabs/holder/item_4", "wait 1500");
			Assert.Contains("tf_alias visible (110, 60) \"DRG\"", HubRun.Screen);

			run.Do("tap menu_leaderboard/list_tabs/holder/item_1", "wait 1500");
			Assert.Contains("tf_desc visible (48, 180) \"menu.moba_rankings_desc_0\"", HubRun.Screen);
			run.Do("tap list_rankItems/holder/item_1", "wait 1000");
			// This row has no platform id and answers the unknown alert.
			Assert.Contains("\"menu.error_transaction_unknown_title\"", HubRun.Screen);
		}

		[Fact]
		public void LeaderboardShowsTheEventBoardRanksAndTheOwnRank()
		{
			using var run = OpenTab("btn_tab3", "Leaderboards");
			var profile = run.World.GetProfile();
			// Picks the board whose id matches the profile's current Arena event.
			var board = run.World.GetGlobalComponent<LeaderboardsComponent>().EventLeaderboards.First(b => b.LeaderboardId == profile.GetCurrentEventId(PlayerProfileComponent.EventType.Arena));
			var screen = HubRun.Screen;

			// Scores are stored as strings and parsed to int. The highest score fills the top row.
			var top = board.Entries.OrderByDescending(e => int.Parse(e["score"])).First();
			Assert.Contains("tf_userName visible (290, -19.5) \"" + top["name"] + "\"", screen);
			// Own rank is one plus the entries strictly above the player's score, so ties do not
			// lower it. For example, 3 higher entries give rank 4.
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
			run.Do("tap menu_challenge/item_1/btn_claim", "wait 4000");
			Assert.Contains("Rewards menu_rewards visible", run.Shows("Rewards"));
			Assert.Equal(heroes + 1, profile.Heroes.Count);

			// key back leaves Challenge before btn_tab2 opens Daily Quests.
			run.Do("tap menu_rewards/btn_close", "wait 1000", "key back", "wait 1000", "tap btn_tab2", "wait 1500");
			run.Shows("DailyQuests");
			int soft = (int)profile.GetCurrencyAmount("Soft");
			run.Do("tap menu_dailyQuests/btn_claim", "wait 2000");
			// Only an increase is checked, not the exact reward.
			Assert.True(profile.GetCurrencyAmount("Soft") > soft);
		}

		[Fact]
		public void JournalEventFollowsItsGotoLinkFromTheCrmNewsFeed()
		{
			using var run = new HubRun("RootMeta", "JournalToday");
			run.Do("wait 9000"); // the first login of the day plays each calendar's claim, then shows Today
			var news = run.World.CRM.GetUserComponent<GameCrmComponent>().NewsFeed.First();
			// btn_event follows the news item currently shown, which is the first item of the
			// feed.
			Assert.Equal("goto:menu_gacha", news.Redirection);
			Assert.Contains("\"" + news.Title + "\"", HubRun.Screen);

			run.Do("tap menu_journal_today/btn_event", "wait 2000");
			Assert.Contains("Gacha menu_gacha visible", run.Shows("Gacha"));
		}
	}
}
