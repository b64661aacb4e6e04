using System;
using Game;
using Newtonsoft.Json.Linq;
using Tests.Jobs.Hub;
using Xunit;

namespace Tests.Jobs.Battle
{
	/// <summary>The adventure's chapters, difficulties, boosts and reward chests, from levels.json and the profile.</summary>
	[Collection("Engine")]
	public sealed class AdventureTests
	{
		static HubRun OpenAdventure(Action<JObject> editProfile = null)
		{
			var run = new HubRun("RootMeta", "JournalToday", editProfile);
			run.Do("tap menu_journal_today/btn_close", "wait 1500", "tap menu_pushNotification/btn_cancel", "wait 1000", "tap btn_solo", "wait 3000");
			run.Shows("Adventure");
			return run;
		}

		/// <summary>Epic waits for chapter 1 to be cleared: its missions cannot be started; the locked chapter 2 tab keeps chapter 1.</summary>
		[Fact]
		public void DifficultiesCycleAndALockedOneRefusesItsMissions()
		{
			using var run = OpenAdventure();
			run.Do("tap btn_difficulty", "wait 1500");
			Assert.Contains("\"menu.adventure_difficulty_epic\"", HubRun.Screen);
			Assert.Contains("\"worldmap.error_difficulty_locked_title\"", HubRun.Screen);
			run.Do("tap node_mission1", "wait 1500");
			run.Do("tap mc_missionPopUp/btn_battle", "wait 1000");
			Assert.DoesNotContain("menu_teamSelection", HubRun.Screen);
			run.Do("tap btn_difficulty", "wait 1500", "tap btn_difficulty", "wait 1500");
			Assert.Contains("SimpleTooltip mc_tooltip hidden", HubRun.Screen);
			run.Do("tap list_tabs/item_1", "wait 1500", "tap btn_buff", "wait 1000");
			Assert.Contains("tf_title visible (-35, -19) \"adventure.scenario_1\"", HubRun.Screen);
			Assert.Contains("ActiveBuffItem item_1", run.Shows("ActiveBuffPopUp"));
			Assert.Contains("amountText visible (160, 25) \"+50% Gold (", HubRun.Screen);
		}

		/// <summary>Chapter 1's last node is a chest (no energy cost) holding a champion: its story dialog first, then claimed, it shows in GachaResult, and chapter 2 opens.</summary>
		[Fact]
		public void TheChestOfAClearedChapterGivesItsChampionAndOpensTheNextChapter()
		{
			using var run = OpenAdventure(profile => ((JArray)profile["CompletedMissions"]).Add("SP_ADVENTURE/1/3/0"));
			int heroes = run.World.GetProfile().Heroes.Count;
			run.Do("tap node_mission4", "wait 2000");
			Assert.Contains("\"dialog.1_4_chest\"", run.Shows("tf_content"));
			run.Do("wait 2000", "tap menu_missionDialog", "wait 3000", "tap btn_skipTransition", "wait 3000");
			Assert.Contains("\"champions.name_knight_fire\"", run.Shows("GachaResult"));
			Assert.Equal(heroes + 1, run.World.GetProfile().Heroes.Count);
			run.Do("tap menu_gacha/btn_close", "wait 4000");
			Assert.Contains("tf_title visible (-35, -19) \"adventure.scenario_2\"", HubRun.Screen);
			run.Do("tap list_tabs/item_0", "wait 1500", "tap btn_difficulty", "wait 1500");
			Assert.DoesNotContain("worldmap.error_difficulty_locked_title\"", HubRun.Screen.Replace("SimpleTooltip mc_tooltip hidden", ""));
		}

		/// <summary>A cleared chapter opens the next one on the Adventure's focus; the banner's Go opens the Adventure, not the boss dungeon.</summary>
		[Fact]
		public void TheBannerOfAnOpenedChapterLeadsToTheAdventure()
		{
			using var run = new HubRun("RootMeta", "JournalToday", profile => ((JArray)profile["CompletedMissions"]).Merge(new JArray("SP_ADVENTURE/1/3/0", "SP_ADVENTURE/1/4/0")));
			run.Do("tap menu_journal_today/btn_close", "wait 1500", "tap menu_pushNotification/btn_cancel", "wait 1000", "tap btn_solo", "wait 1500");
			Assert.Contains("\"notification.new_scenario\"", run.Shows("ui_notification"));
			run.Do("tap ui_notification/btn_action", "wait 2000");
			Assert.Contains("tf_title visible (-35, -19) \"adventure.scenario_2\"", run.Shows("Adventure"));
			Assert.DoesNotContain("menu_boss", HubRun.Screen);
		}

		/// <summary>Chapter 2's chest holds currencies: claimed, they show in Rewards and reach the profile.</summary>
		[Fact]
		public void AChestOfCurrenciesShowsTheRewardsAndGrantsThem()
		{
			using var run = OpenAdventure(profile =>
			{
				((JArray)profile["CompletedMissions"]).Add("SP_ADVENTURE/2/1/0");
				profile["UnlockedScenarios"]["SP_ADVENTURE"] = 2;
			});
			var profile = run.World.GetProfile();
			int soft = profile.GetCurrencyAmount("Soft"), hard = profile.GetCurrencyAmount("Hard");
			run.Do("tap node_mission2", "wait 3000");
			Assert.Contains("tf_amount visible (-92, 140) \"3,000\"", run.Shows("Rewards"));
			Assert.Equal((soft + 3000, hard + 30), (profile.GetCurrencyAmount("Soft"), profile.GetCurrencyAmount("Hard")));
		}
	}
}
