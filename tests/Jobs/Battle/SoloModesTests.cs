using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Tests.Jobs.Hub;
using Xunit;

namespace Tests.Jobs.Battle
{
	/// <summary>The solo modes' tiles open by the profile's unlocks; the tower's floors come from the data and lead to TeamSelection.</summary>
	[Collection("Engine")]
	public sealed class SoloModesTests
	{
		static HubRun OpenSoloModes(Action<JObject> editProfile = null, Action<string> editData = null)
		{
			var run = new HubRun("RootMeta", "JournalToday", editProfile, editData);
			run.Do("tap menu_journal_today/btn_close", "wait 1500");
			run.Shows("PushNotification");
			run.Do("tap menu_pushNotification/btn_cancel", "wait 1000", "tap btn_solo", "wait 3000", "key back", "wait 2000");
			run.Shows("SoloModes");
			return run;
		}

		[Fact]
		public void TheTowerTileOpensTheFloorsOfTheDataAndAFloorsBattleLeadsToTeamSelection()
		{
			using var run = OpenSoloModes();
			run.Do("tap btn_blitz");
			Assert.Contains("\"menu.ultimateblitz_round 1-10\"", run.Shows("Tower"));
			Assert.Contains("tf_debug visible (15, 0) \"knight_fire\"", HubRun.Screen);
			run.Do("wait 2000", "tap list_missions/holder/item_0/btn_battle");
			Assert.Contains("TeamSelection menu_teamSelection visible", run.Shows("TeamSelection"));
			// Back to the solo modes: the tower, popped, empties the mission items' shared pool.
			run.Do("key back", "wait 1000", "key back", "wait 1000");
			Assert.Contains("SoloModes menu_SoloModes visible", HubRun.Screen);
		}

		/// <summary>A cleared floor opens the next one on the tower's focus; its hint and drops are the tower's own.</summary>
		[Fact]
		public void AClearedFloorOpensTheNextWithTheTowersHintAndDrops()
		{
			using var run = OpenSoloModes(profile => ((JArray)profile["CompletedMissions"]).Merge(new JArray("Tower/1/1/0", "Tower/1/2/0")));
			run.Do("tap btn_blitz", "wait 4000");
			Assert.Contains("tf_missionNum visible (140, 84.5) \"11.\"", run.Shows("Tower"));
			run.Do("tap item_1/btn_hint", "wait 1000");
			Assert.Contains("\"hints.blitz_1\"", run.Shows("Hints"));
			run.Do("key back", "wait 1000", "tap item_1/btn_infos", "wait 1000");
			Assert.Contains("\"champions.name_mage_water\"", run.Shows("DropInfosPopUp"));
			// the list, longer than its view, opens at its top: only the arrow down shows
			Assert.Contains("BitmapBase mc_arrowTop hidden", HubRun.Screen);
			Assert.Contains("BitmapBase mc_arrowBottom visible", HubRun.Screen);
		}

		/// <summary>Opens the spider's dungeon (levels.json) on this day of the week only.</summary>
		static Action<string> SpiderOn(DayOfWeek day) => dir =>
		{
			var levels = JObject.Parse(File.ReadAllText(Path.Combine(dir, "levels.json")));
			levels["Dungeons"]["2"]["Days"] = new JArray(day.ToString());
			File.WriteAllText(Path.Combine(dir, "levels.json"), levels.ToString());
		};

		/// <summary>On the spider's day the data's champion event, the spider (still locked) and the dragon (every day) are listed.</summary>
		[Fact]
		public void TheBossTileListsTheScenariosOfTheDayAndTheDragonsSlabLeadsToItsDropsAndTeamSelection()
		{
			using var run = OpenSoloModes(editData: SpiderOn(DateTime.UtcNow.DayOfWeek));
			run.Do("tap btn_boss");
			Assert.Contains("\"menu.championevent_title\"", run.Shows("list_scenarios"));
			Assert.Contains("tf_locked visible (-70, 825) \"menu.unlock_condition_Spider\"", HubRun.Screen);
			run.Do("wait 1000", "tap list_scenarios/item_1/btn_close", "wait 1000");
			Assert.Contains("ScrollableListBase list_missions hidden", HubRun.Screen);

			run.Do("tap list_scenarios/item_2/btn_close", "wait 1000");
			Assert.Contains("\"menu.bossraids_dragon_environment_name\"", HubRun.Screen);
			run.Do("tap list_scenarios/item_2/btn_hint", "wait 1000");
			Assert.Contains("\"hints.dragon_1\"", run.Shows("Hints"));
			run.Do("key back", "wait 1000", "tap list_scenarios/item_2/btn_infos", "wait 1000");
			Assert.Contains("\"champions.name_knight_fire\"", run.Shows("DropInfosPopUp"));
			Assert.Equal("", run.Do("tap mc_popUp/btn_close", "wait 1000", "tap list_scenarios/item_2/list_missions/item_0/btn_battle"));
			Assert.Contains("tf_cost visible (388, 64) \"10\"", run.Shows("TeamSelection"));
		}

		/// <summary>On another day the spider is not listed; the champion event's hint opens its tips from the data.</summary>
		[Fact]
		public void OnAnotherDayOnlyTheDragonStaysAndTheEventsHintShowsItsTips()
		{
			using var run = OpenSoloModes(editData: SpiderOn(DateTime.UtcNow.AddDays(1).DayOfWeek));
			run.Do("tap btn_boss");
			Assert.Contains("\"menu.bossraids_dragon_environment_name\"", run.Shows("list_scenarios"));
			Assert.DoesNotContain("spider", HubRun.Screen);
			Assert.Equal("", run.Do("wait 1000", "tap list_scenarios/item_0/btn_close", "wait 1000", "tap list_scenarios/item_0/btn_hint"));
			Assert.Contains("HintListItem item_1", run.Shows("Hints"));
		}

		/// <summary>The adventure tile opens the Adventure over this menu: one back leads to the solo modes, a second to the hub.</summary>
		[Fact]
		public void TheAdventureTileOpensTheAdventureOverThisMenuOnly()
		{
			using var run = OpenSoloModes();
			run.Do("wait 400", "tap btn_adventure");
			run.Shows("Adventure");
			run.Do("wait 2000", "key back", "wait 2000");
			Assert.Contains("SoloModes menu_SoloModes visible", HubRun.Screen);
			run.Do("key back", "wait 2000");
			Assert.Contains("Main menu_main visible", HubRun.Screen);
			Assert.DoesNotContain("menu_SoloModes", HubRun.Screen);
		}

		[Fact]
		public void ALockedTileSwallowsTheTap()
		{
			using var run = OpenSoloModes(profile => profile["UnlockedScenarios"]["Tower"] = 0);
			run.Do("tap btn_blitz", "wait 2000");
			Assert.Contains("SoloModes menu_SoloModes visible", HubRun.Screen);
			Assert.DoesNotContain("menu_tower", HubRun.Screen);
		}

		/// <summary>A locked mode marked unlockable (a new mode of the profile) is unlocked by its tile and opens.</summary>
		[Fact]
		public void AnUnlockableTileUnlocksItsModeAndOpens()
		{
			using var run = OpenSoloModes(profile => { profile["UnlockedScenarios"]["Tower"] = 0; ((JArray)profile["UnlockedModes"]).Add("Tower"); });
			run.Do("wait 2000", "tap btn_blitz");
			Assert.Contains("\"menu.ultimateblitz_round 1-10\"", run.Shows("Tower"));
		}
	}
}
