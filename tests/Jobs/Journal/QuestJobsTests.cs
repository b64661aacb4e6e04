/*
 * Drives the journal's screens the way a player would. Each test opens a hub tab through
 * HubTabJobsTests.OpenTab, sends tap and wait commands through HubRun.Do, and then checks two
 * things: the text dump of the stage in HubRun.Screen, and the profile or the AchievementComponent
 * read from run.World. The dump is a static shared by every run, so each check must follow the
 * command that produced it. Currency and level values are read before a claim so that later
 * asserts measure only that claim's change.
 */
using System.Linq;
using Game;
using Tests.Jobs.Hub;
using Tests.Jobs.Meta;
using Xunit;

namespace Tests.Jobs.Journal
{
	/// <summary>The journal's Challenge, DailyQuests, Achievements and JournalGuide screens on quests.json and guide.json.</summary>
	[Collection("Engine")]
	public sealed class QuestJobsTests
	{
		/// <summary>Two claimed dailies fill the "complete all" quest (the first daily); the XP of one levels the player up.</summary>
		[Fact]
		public void ClaimingDailiesLevelsUpAndCompletesTheCompleteAllQuest()
		{
			// OpenTab is given the hub button and the screen it should reach; the using disposes
			// the run when the test ends.
			using var run = HubTabJobsTests.OpenTab("btn_tab2", "DailyQuests");
			var profile = run.World.GetProfile();
			// These values are read before any claim, so each later assert compares against the
			// starting state.
			int level = profile.GetPlayerLevel(), hard = (int)profile.GetCurrencyAmount("Hard");
			// This is the complete-all quest's progress before any claim. After the two claims
			// below it must read "3 / 3".
			Assert.Contains("\"1 / 3\"", HubRun.Screen);

			// the second by the developer's Claim All, which claims the completed dailies
			run.Do("tap list_quests/holder/item_0/btn_claim", "wait 2000", "tap menu_dailyQuests/btn_debugClaimAll", "wait 8000");
			// The claimed XP raises the player exactly one level: the pop-up's top value is the
			// starting level plus one.
			Assert.Contains("LevelUpPopUp mc_levelUpPopUp visible", HubRun.Screen);
			Assert.Contains("tf_levelUpValueTop visible (-512, 0) \"" + (level + 1) + "\"", HubRun.Screen);
			// The pop-up is confirmed first; the quest's progress is checked once it has closed.
			run.Do("tap mc_levelUpPopUp/mc_btnHolder/btn_confirm", "wait 1000");
			Assert.Contains("\"3 / 3\"", HubRun.Screen);

			run.Do("tap item_completeAll/btn_claim", "wait 2000");
			// The quest is looked up by type and id in the global component, not through the
			// screen, so its state is checked directly.
			var all = run.World.GetGlobalComponent<AchievementComponent>().Find(AchievementType.DAILY, "daily_all");
			Assert.Equal(AchievementState.State.CLAIMED, all.state);
			// This is a lower bound. Hard must have grown by at least the quest's first reward,
			// and the other claims of the run may have added more.
			Assert.True(profile.GetCurrencyAmount("Hard") >= hard + all.Rewards[0].Amount);
			// Once every quest is claimed, no claim button is left visible.
			Assert.DoesNotContain("btn_claim visible", HubRun.Screen);
		}

		/// <summary>The level-up pop-up's rewards sound mix ends when its OK closes it.</summary>
		[Fact]
		public void ClosingTheLevelUpPopUpEndsItsRewardsSoundMix()
		{
			using var run = HubTabJobsTests.OpenTab("btn_tab2", "DailyQuests");
			var root = (UserInterface.Managers.RootManager)Ixtarex.Engine.ConsoleScreen.ActiveStage.GetChildByName("root");
			var sound = root.GetBridge<UserInterface.Bridges.Sound.SoundBridge>();
			run.Do("tap list_quests/holder/item_0/btn_claim", "wait 2000");
			// ToList copies the snapshots before the level-up, so the later compares are against a
			// fixed list.
			var before = sound.Snapshots.ToList();
			run.Do("tap menu_dailyQuests/btn_debugClaimAll", "wait 8000");
			Assert.Contains("LevelUpPopUp mc_levelUpPopUp visible", HubRun.Screen);
			// Opening the pop-up appends exactly one "REWARDS" entry after the copied ones.
			Assert.Equal(before.Append("REWARDS"), sound.Snapshots);
			run.Do("tap mc_levelUpPopUp/mc_btnHolder/btn_confirm", "wait 1000");
			// Its OK removes that entry, leaving the list equal to the copy again.
			Assert.Equal(before, sound.Snapshots);
		}

		[Fact]
		public void GoOnAnUnfinishedDailyOpensItsScreenAndAnAchievementIsClaimedOnce()
		{
			using var run = HubTabJobsTests.OpenTab("btn_tab2", "DailyQuests");
			var profile = run.World.GetProfile();
			run.Do("tap ui_journalNavigation/list_tabs/holder/item_2", "wait 1500");
			run.Shows("Achievements");
			int hard = (int)profile.GetCurrencyAmount("Hard");
			run.Do("tap list_quests/holder/item_0/btn_claim", "wait 2000");
			// The first achievement's claim pays 100 Hard.
			Assert.Equal(hard + 100, (int)profile.GetCurrencyAmount("Hard"));
			bool again = true;
			// again starts true, so the assert also fails if the callback never runs. A second
			// claim through the profile must answer with a status other than OK.
			profile.ClaimAchievement(AchievementType.ACHIEVEMENT, "ach_collector", r => again = r.Status == UserInterfaceRequestResponse.RequestStatus.OK);
			Assert.False(again);
			// Achievements' Claim All claims the completed quests of every type, the dailies too
			run.Do("tap menu_achievements/btn_debugClaimAll", "wait 8000", "tap mc_levelUpPopUp/mc_btnHolder/btn_confirm", "wait 1000");
			// The dailies are claimed from the Achievements screen too, as the component's state
			// of daily_arena shows.
			Assert.Equal(AchievementState.State.CLAIMED, run.World.GetGlobalComponent<AchievementComponent>().Find(AchievementType.DAILY, "daily_arena").state);

			// The tab of item_1 lists an unfinished daily; its info button must lead to that
			// daily's screen.
			run.Do("tap ui_journalNavigation/list_tabs/holder/item_1", "wait 1500", "tap list_quests/holder/item_0/btn_info", "wait 1500");
			Assert.Contains("Gacha menu_gacha visible", run.Shows("Gacha"));
		}

		[Fact]
		public void ChallengeChaptersPageAndStartRedirectsToTheMission()
		{
			using var run = HubTabJobsTests.OpenTab("btn_challenge/mc_hitzone", "Challenge");
			Assert.Contains("\"challenge.chapter1_1_desc\"", HubRun.Screen);
			// The next page shows chapter 2, where list_items1 is hidden.
			run.Do("tap menu_challenge/btn_next", "wait 1500");
			Assert.Contains("tf_desc visible (10, 155) \"challenge.chapter2_1_desc\"", HubRun.Screen);
			Assert.Contains("list_items1 hidden", HubRun.Screen);

			// prev returns to chapter 1, whose first start button redirects to the Adventure.
			run.Do("tap menu_challenge/btn_prev", "wait 1500", "tap list_items1/holder/item_0/btn_start", "wait 1500");
			Assert.Contains("Adventure menu_adventure visible", run.Shows("Adventure"));

			// The current challenge done and claimed, the next locked one becomes current; the developer's Claim All claims the Awarded one.
			run.Do("tap ui_freemiumBar/btn_home", "wait 1000", "tap btn_challenge/mc_hitzone", "wait 1500", "tap menu_challenge/btn_debug", "wait 3000");
			// The extra wait leaves time for the claim's effects before the developer's Claim All
			// is tapped.
			run.Do("tap list_items1/holder/item_0/btn_claim", "wait 2000", "wait 400", "tap menu_challenge/btn_debugClaimAll", "wait 5000");
			// After the claims, chapter 1's third challenge is the current one and no claim button
			// remains.
			Assert.Contains("tf_desc visible (10, 132) \"challenge.chapter1_3_desc\"", HubRun.Screen);
			Assert.DoesNotContain("btn_claim visible", HubRun.Screen);
			Assert.Contains("tf_label visible (0, 360) \"menu.missions_completed\"", HubRun.Screen);
			run.Do("tap ui_freemiumBar/btn_back", "wait 2500");
			// The Main screen's challenge slot shows the same current challenge once the menu is
			// left.
			Assert.Contains("tf_description visible (20, 200) \"challenge.chapter1_3_desc\"", run.Shows("Main"));
		}

		[Fact]
		public void GuideTopicsShowTheirTabsAndOnlyATabWithALinkRedirects()
		{
			using var run = HubTabJobsTests.OpenTab("btn_tab2", "DailyQuests");
			// The tab of item_3 is the guide. Its topic item_1 opens on its first tab's hint.
			run.Do("tap ui_journalNavigation/list_tabs/holder/item_3", "wait 1500", "tap list_topics/holder/item_1", "wait 800");
			Assert.Contains("tf_hint visible (0, 0) \"guide.arena_2\"", run.Shows("JournalGuide"));
			run.Do("tap list_tabs/holder/item_1", "wait 800");
			// The second tab of the topic has a hint but no link, so its redirection button stays
			// hidden.
			Assert.Contains("tf_hint visible (0, 0) \"guide.leagues_1\"", HubRun.Screen);
			Assert.Contains("btn_redirection hidden", HubRun.Screen);

			// The first tab has a link: its redirection button opens the arena.
			run.Do("tap list_tabs/holder/item_0", "wait 800", "tap btn_redirection", "wait 1500");
			Assert.Contains("Arena menu_arena visible", run.Shows("menu_arena"));
		}
	}
}
