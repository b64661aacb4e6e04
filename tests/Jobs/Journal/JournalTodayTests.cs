using System;
using System.Linq;
using System.Text.RegularExpressions;
using Game;
using Tests.Jobs.Hub;
using Xunit;

namespace Tests.Jobs.Journal
{
	/// <summary>JournalToday, the daily-login calendars its first push claims, the news events, today's dungeon and the announcement.</summary>
	[Collection("Engine")]
	public sealed class JournalTodayTests
	{
		static int Count(string screen, string line) => Regex.Matches(screen, Regex.Escape(line)).Count;

		/// <summary>RootSocialHub pushes JournalToday as a first login: each calendar of the day shows its claim, last calendar first, then Today.</summary>
		[Fact]
		public void TheFirstLoginClaimsTodaysRewardOfEachCalendarAndShowsItClaimed()
		{
			using var run = new HubRun("RootSocialHub", "JournalToday");
			var profile = run.World.GetProfile();
			Assert.Equal(new[] { 4, 1 }, new[] { profile.DailyLogin["main"].CurrentRewardIdx, profile.DailyLogin["event_winter"].CurrentRewardIdx });
			Assert.Contains("\"calendar.main_tab\"", HubRun.Screen);

			run.Do("wait 9000");
			Assert.Contains("Sprite mc_inputBlocker hidden", HubRun.Screen);
			Assert.Contains("tf_title visible (275, 75) \"menu.journal_title_today\"", HubRun.Screen);
			run.Do("tap menu_journal_today/list_tabs/holder/item_2", "wait 500");
			Assert.Equal(4, Count(HubRun.Screen, "ClaimText mc_claim visible"));
			run.Do("tap menu_journal_today/list_tabs/holder/item_1", "wait 500");
			Assert.Contains("\"champions.name_archer_nature\"", HubRun.Screen);
			Assert.Equal(1, Count(HubRun.Screen, "ClaimText mc_claim visible"));
		}

		[Fact]
		public void AFurtherLoginTheSameDayClaimsNothingAndOpensNoJournal()
		{
			using var run = new HubRun("RootMeta", "Main", p => p["LastLoginForCalendar"] = DateTime.UtcNow);
			run.Do("wait 1500");
			Assert.DoesNotContain("menu_journal_today", HubRun.Screen);
			Assert.Equal(3, run.World.GetProfile().DailyLogin["main"].CurrentRewardIdx);
		}

		[Fact]
		public void TheNewsCycleToAnEventWhoseDetailsLeadToItsLink()
		{
			using var run = new HubRun("RootMeta", "JournalToday");
			run.Do("wait 9000"); // the first login of the day plays each calendar's claim, then shows Today
			var news = run.World.CRM.GetUserComponent<GameCrmComponent>().NewsFeed;
			run.Do("tap menu_journal_today/btn_next", "wait 500");
			Assert.Contains("tf_eventName visible (58, 149) \"" + news[1].Title + "\"", HubRun.Screen);

			run.Do("tap menu_journal_today/btn_event", "wait 500");
			Assert.Contains("tf_eventFullDescription visible (0, 0) \"" + news[1].LongDescription + "\"", HubRun.Screen);
			run.Do("tap btn_eventFull", "wait 1500");
			Assert.Equal("goto:menu_arena", news[1].Redirection);
			Assert.Contains("Arena menu_arena visible", run.Shows("menu_arena"));
		}

		[Fact]
		public void TodaysDungeonOpensTheBossDungeonOverSoloModes()
		{
			using var run = new HubRun("RootMeta", "JournalToday");
			run.Do("wait 9000"); // the first login of the day plays each calendar's claim, then shows Today
			Assert.Contains("tf_dungeonName visible (51, 88) \"menu.bossraids_dragon_environment_name\"", HubRun.Screen);
			Assert.Contains("CurrencyIcon item_0 visible", HubRun.Screen);

			// BossDungeon takes the focus as it is pushed and marks the mode seen, so today's team selection goes on top of it
			run.Do("tap menu_journal_today/mc_dungeonHolder", "wait 1500");
			Assert.Contains("TeamSelection menu_teamSelection visible", run.Shows("TeamSelection"));
			Assert.Contains("SoloModes menu_SoloModes hidden", HubRun.Screen);
			Assert.Contains("BossDungeon menu_boss hidden", HubRun.Screen);
			Assert.Contains("seen:Dungeon", run.World.GetProfile().UnlockedModes);
		}

		[Fact]
		public void ALockedDungeonAnswersWithItsUnlockCondition()
		{
			using var run = new HubRun("RootMeta", "JournalToday", p => p["UnlockedScenarios"]["Dungeon"] = 0);
			run.Do("wait 9000"); // the first login of the day plays each calendar's claim, then shows Today
			run.Do("tap menu_journal_today/mc_dungeonHolder", "wait 1000");
			Assert.Contains("\"menu.unlock_condition_Dungeon_long\"", HubRun.Screen);
			Assert.DoesNotContain("menu_boss", HubRun.Screen);
		}

		/// <summary>The announcement's link follows its type (EventVO): a dungeon notice leads to the exotic summon.</summary>
		[Fact]
		public void TheAnnouncementRedirectsByItsType()
		{
			using var run = new HubRun("RootMeta", "JournalToday");
			run.Do("wait 9000"); // the first login of the day plays each calendar's claim, then shows Today
			Assert.Equal(ActivityJournalType.Dungeon, ActivityJournal.GetAnnouncementSectionEvent().Type);
			Assert.Contains("tf_announcementName visible (51, 109) \"menu.journal_event_name_dungeon\"", HubRun.Screen);
			run.Do("tap menu_journal_today/mc_announcementHolder", "wait 1500");
			Assert.Contains("Gacha menu_gacha visible", run.Shows("Gacha"));
		}
	}
}
