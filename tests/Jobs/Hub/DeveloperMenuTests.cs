using System.Linq;
using Game;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Jobs.Hub
{
	/// <summary>The developer menus (the data's ShowCheatMenus) and ChangeName reached from the Cheat menu's QA tab.</summary>
	[Collection("Engine")]
	public sealed class DeveloperMenuTests
	{
		static HubRun StartHub(bool developer)
		{
			var run = new HubRun("RootMeta", "JournalToday", p => { p["IsDeveloper"] = developer; p["ShowCheatMenus"] = developer; });
			run.Do("tap menu_journal_today/btn_close", "wait 1500");
			run.Shows("PushNotification");
			run.Do("tap menu_pushNotification/btn_cancel", "wait 1000");
			return run;
		}

		[Fact]
		public void CheatAndDebugMenusOpenForADeveloperOnly()
		{
			using (var run = StartHub(true))
			{
				run.Do("tap menu_main/btn_cheat", "wait 1000");
				Assert.Contains("Cheat menu_cheat visible", run.Shows("Cheat"));
				// Back on a menu with no children of its own (AnimationSandbox) goes back to the Cheat menu.
				run.Do("tap menu_cheat/list_tabs/item_5", "wait 800", "tap btn_ani3d", "wait 1000");
				Assert.Equal("", run.Do("key back", "wait 800"));
				Assert.DoesNotContain("AnimationSandbox", run.Shows("Cheat"));
				run.Do("tap menu_cheat/list_tabs/item_4", "wait 800");
				run.Do("tap btn_skipProgression", "wait 1000");
				Assert.Contains("\"adventure.scenario_2\"", run.Shows("SkipProgression"));
				Assert.Equal("", run.Do("tap list_levels/holder/item_1/list_missions/holder/item_0", "wait 1000"));
				var profile = run.World.GetProfile();
				// Chapter 2's first mission, locked, is sent as -1: progress up to before it.
				Assert.True(profile.IsMissionCompleted(LevelType.SP_ADVENTURE, "1", "4", Difficulty.Normal));
				Assert.False(profile.IsMissionCompleted(LevelType.SP_ADVENTURE, "2", "1", Difficulty.Normal));
				run.Do("tap ui_freemiumBar/btn_home", "wait 1000", "tap menu_main/btn_debug", "wait 1000");
				Assert.Contains("DHDebugMenu DHDebugMenu visible", run.Shows("DHDebugMenu"));
			}
			using (var run = StartHub(false))
			{
				Assert.Contains("SimpleButton btn_cheat hidden", HubRun.Screen);
				Assert.Contains("error: no visible object btn_cheat", run.Do("tap btn_cheat"));
			}
		}

		[Theory]
		[InlineData("btn_ani2d", "TweenMaxTest")]
		[InlineData("btn_ani3d", "AnimationSandbox")]
		[InlineData("btn_vfxSandbox", "VFXDemoMenu")]
		[InlineData("btn_sandbox", "Sandbox")]
		[InlineData("btn_video", "MouseEnabledTest")]
		[InlineData("btn_championSizeTest", "ChampionSizePositionTest")]
		[InlineData("btn_loadingHints", "LoadingHintsTests")]
		[InlineData("btn_bitmapFontTest", "BitmapFontTest")]
		public void TheDevTabOpensItsTestMenus(string button, string menu)
		{
			using var run = StartHub(true);
			run.Do("tap menu_main/btn_cheat", "wait 1000", "tap menu_cheat/list_tabs/item_5", "wait 800", "tap " + button, "wait 1000");
			Assert.Contains(menu + " ", run.Shows(menu));
		}

		[Fact]
		public void TheAddChampTabAddsThePickedChampionToTheProfile()
		{
			using var run = StartHub(true);
			var profile = run.World.GetProfile();
			int mages = profile.Heroes.FindAll(h => h.HeroID == "mage_water").Count;
			run.Do("tap menu_main/btn_cheat", "wait 1000", "tap menu_cheat/list_tabs/item_0", "wait 1000");
			Assert.Contains("\"mage_water\"", run.Shows("ChampionAddTab"));
			run.Do("tap mc_championEditTab/item_1", "wait 300", "tap mc_championEditTab/btn_add", "wait 1000");
			Assert.Equal(mages + 1, profile.Heroes.FindAll(h => h.HeroID == "mage_water").Count);
		}

		/// <summary>WelcomeRedirection lists the live-ops redirections of LiveOpsRedirections; accepting one redirects as a live-ops link does.</summary>
		[Fact]
		public void WelcomeRedirectionRunsTheChosenLiveOpsLink()
		{
			using var run = StartHub(true);
			int shop = UserInterface.Utilities.ReflectionUtilities.GetConstantsValues<string>(typeof(UserInterface.Config.LiveOpsRedirections)).IndexOf("menu_shop");
			run.Do("tap menu_main/btn_cheat", "wait 1000", "tap btn_welcomeRedirection", "wait 1000", "tap list_langugages/item_" + shop, "wait 300", "tap menu_language/btn_confirm", "wait 1500");
			Assert.Contains("ShopView menu_shop visible", run.Shows("ShopView"));
		}

		[Fact]
		public void ChangeNameRefusesATooShortNameAndRenamesThePlayer()
		{
			using var run = StartHub(true);
			var profile = run.World.GetProfile();
			string before = profile.PlayerName;
			run.Do("tap menu_main/btn_cheat", "wait 1000", "tap btn_changeName", "wait 1000");
			run.Shows("ChangeName");

			run.Do("type tf_input Bo", "tap menu_changeName/btn_confirm", "wait 500");
			Assert.Equal(before, profile.PlayerName);
			Assert.Contains("ChangeName menu_changeName visible", HubRun.Screen);

			run.Do("type tf_input Brightblade", "tap menu_changeName/btn_confirm");
			Tests.Engine.Frames.RunUntil(() => !HubRun.Screen.Contains("- ChangeName"));
			Assert.Equal("Brightblade", profile.PlayerName);
			Assert.DoesNotContain("ChangeName menu_changeName visible", HubRun.Screen);
		}

		/// <summary>A blank name leaves Confirm disabled; a name on the platform's bad-word list (profanity.json) is refused by the profanity filter with the profanity alert.</summary>
		[Fact]
		public void ChangeNameRefusesABlankNameAndANameThePlatformFiltersAsProfane()
		{
			using var run = StartHub(true);
			var profile = run.World.GetProfile();
			string before = profile.PlayerName;
			run.Do("tap menu_main/btn_cheat", "wait 1000", "tap btn_changeName", "wait 1000");
			run.Shows("ChangeName");
			run.Do("type tf_input", "tap menu_changeName/btn_confirm", "wait 500");
			Assert.DoesNotContain("- ChangeName", HubRun.Screen);

			run.Do("type tf_input Dingbat", "tap menu_changeName/btn_confirm");
			Tests.Engine.Frames.RunUntil(() => !HubRun.Screen.Contains("- ChangeName"));
			Assert.Contains("\"menu.error_changeName_profanity_body\"", HubRun.Screen);
			Assert.Equal(before, profile.PlayerName);
			Assert.Contains("ChangeName menu_changeName visible", HubRun.Screen);
		}

		/// <summary>TeamSelection's Fake battle (developer only) starts the mission without its level and opens MockActionPhase.</summary>
		static HubRun FakeBattle()
		{
			var run = StartHub(true);
			run.Do("tap btn_solo", "wait 3000", "tap node_mission1", "wait 2000", "tap mc_missionPopUp/btn_battle", "wait 3000", "tap btn_fakeBattle", "wait 1500");
			Assert.Contains("MockActionPhase menu_actionPhase visible", run.Shows("MockActionPhase"));
			return run;
		}

		[Fact]
		public void MockActionPhaseWinGrantsTheMissionsRewardsAndReplayComesBackToLose()
		{
			using var run = FakeBattle();
			var profile = run.World.GetProfile();
			int soft = profile.GetCurrencyAmount("Soft");
			run.Do("tap btn_win", "wait 1500");
			Assert.Contains("Victory menu_victory visible", run.Shows("Victory"));
			Assert.True(profile.GetCurrencyAmount("Soft") > soft);

			run.Do("wait 6000", "tap btn_replay", "wait 1000");
			Assert.Contains("MockActionPhase menu_actionPhase visible", HubRun.Screen);
			run.Do("tap btn_lose", "wait 1500");
			Assert.Contains("Defeat menu_defeat visible", run.Shows("Defeat"));
		}

		[Fact]
		public void MockActionPhasePlayStartsTheMissionsBattle()
		{
			using var run = FakeBattle();
			Assert.Contains("RootMeta root", HubRun.Screen);
			run.Do("tap btn_play", "wait 3000");
			Assert.Contains("HUD menu_HUD visible", run.Shows("HUD"));
		}

		/// <summary>The top bar's wallet (developer only): a tapped row adds its step, Take All tops every row up, Reset All empties the currencies.</summary>
		[Fact]
		public void TheWalletAddsToOneCurrencyTakesAllAndResetsAll()
		{
			using var run = StartHub(true);
			var profile = run.World.GetProfile();
			int hard = profile.GetCurrencyAmount("Hard"), soft = profile.GetCurrencyAmount("Soft");
			run.Do("tap btn_wallet", "wait 1000");
			Assert.Contains("tf_currencyName visible (0, 80) \"Hard\"", run.Shows("Wallet"));
			run.Do("tap menu_wallet/list_currencies/item_3", "wait 300");
			Assert.Equal(hard + 100, profile.GetCurrencyAmount("Hard"));
			// Two grants of one currency in one frame: the top bar ends at the second amount.
			profile.AddCurrency("Soft", 1000);
			profile.AddCurrency("Soft", 2000);
			run.Do("wait 500");
			Assert.Equal(((soft + 3000) / 1000.0).ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + "K", Item<Ixtarex.Engine.UI.Flash.Text.Textfield>("ui_freemiumBar/list_currencies/holder/item_2/mc_content/tf").Text);
			run.Do("tap btn_takeAll", "wait 300");
			Assert.Equal(soft + 3000 + 9999, profile.GetCurrencyAmount("Soft"));
			run.Do("tap btn_resetAll", "wait 300");
			Assert.All(profile.Currencies.Values, amount => Assert.Equal(0, amount));
		}

		static T Item<T>(string path) where T : class => ConsoleScreen.Find(ConsoleScreen.ActiveStage, path) as T;

		/// <summary>The Edit Champ tab: a picked champion's star and level change in the profile (not past its max level); each action clears the pick.</summary>
		[Fact]
		public void TheEditChampTabRaisesThePickedChampionsStarAndLevelUpToItsMax()
		{
			using var run = StartHub(true);
			var profile = run.World.GetProfile();
			run.Do("tap menu_main/btn_cheat", "wait 1000", "tap menu_cheat/list_tabs/item_1", "wait 1000");
			// The list is sorted by the champions' state: find a champion's item each time.
			string ItemOf(HeroDef h) => "mc_championEditTab/list_champions/item_" + Enumerable.Range(0, profile.Heroes.Count).First(i => Item<UserInterface.Controls.ChampionPortraitItem.ChampionPortraitView>("list_champions/item_" + i).ChampionVO.UniqueID == h.UniqueID);
			var atMax = profile.Heroes.First(h => h.Level == h.MaxLevel);
			var below = profile.Heroes.First(h => h.Level < h.MaxLevel);
			int star = atMax.Star, level = below.Level;

			run.Do("tap " + ItemOf(atMax), "wait 300", "tap btn_starUp", "wait 500");
			Assert.Equal(star + 1, atMax.Star);
			Assert.Contains("Sprite mc_subMenu hidden", HubRun.Screen);
			run.Do("tap " + ItemOf(atMax), "wait 300", "tap btn_levelUp", "wait 500", "tap " + ItemOf(below), "wait 300", "tap btn_levelUp", "wait 500");
			Assert.Equal(atMax.MaxLevel, atMax.Level);
			Assert.Equal(level + 1, below.Level);
		}

		/// <summary>The Add Gear tab takes the gear of the picked set, slot and level; the Edit Gear tab powers a gear up and removes it.</summary>
		[Fact]
		public void TheGearTabsAddThePickedGearAndPowerUpAndRemoveAGear()
		{
			using var run = StartHub(true);
			var profile = run.World.GetProfile();
			int count = profile.Gear.Count;
			run.Do("tap menu_main/btn_cheat", "wait 1000", "tap menu_cheat/list_tabs/item_2", "wait 1000", "tap list_gearSet/item_2", "tap list_gearSlot/item_3", "tap list_gearLevel/item_2", "wait 300");
			Assert.Contains("\"statsName.Defense +10%\"", HubRun.Screen);
			run.Do("tap mc_gearDetail/btn_remove", "wait 500");
			var added = profile.Gear[count];
			Assert.Equal((GearSetData.Type.Type2, 2, 6), (added.GearSetType, added.SlotIndex, added.Level));

			run.Do("tap menu_cheat/list_tabs/item_3", "wait 1000", "tap list_inventoryGears/item_0", "wait 300");
			int uid = Item<UserInterface.Controls.GearItem.GearItem>("list_inventoryGears/item_0").GearVO.UniqueID;
			var gear = profile.Gear.Find(g => g.UniqueID == uid);
			int gearLevel = gear.Level;
			run.Do("tap mc_gearPreview/btn_powerUp", "wait 500");
			Assert.Equal(gearLevel + 1, gear.Level);
			run.Do("tap list_inventoryGears/item_0", "wait 300", "tap mc_gearPreview/btn_remove", "wait 500");
			Assert.DoesNotContain(gear, profile.Gear);
		}

		/// <summary>QA tab: the player level stepper applies a level (a level down is not taken back), the energy stepper sets the energy, Elo +50 and the reset to 1000;
		/// Reset Account hides the root, and the host reads the profile again from the run's data and loads the hub with a new root.</summary>
		[Fact]
		public void TheQaTabSetsThePlayerLevelEnergyAndElo()
		{
			using var run = StartHub(true);
			var profile = run.World.GetProfile();
			int level = profile.GetPlayerLevel(), energy = profile.GetEnergyAmount("Energy"), elo = profile.MobaSection.EloScore;
			run.Do("tap menu_main/btn_cheat", "wait 1000", "tap cmp_playerLevelUpDown/btn_up", "wait 300", "tap cmp_playerLevelUpDown/btn_up", "wait 300", "tap btn_levelApply", "wait 300");
			Assert.Equal(level + 2, profile.GetPlayerLevel());
			run.Do("tap cmp_playerLevelUpDown/btn_down", "wait 300", "tap btn_levelApply", "wait 300");
			Assert.Equal(level + 2, profile.GetPlayerLevel());

			run.Do("tap cmp_pveEnergyUpDown/btn_down", "wait 300", "tap btn_pveEnergyApply", "wait 300", "tap btn_eloPlus", "wait 300");
			Assert.Equal((energy - 1, elo + 50), (profile.GetEnergyAmount("Energy"), profile.MobaSection.EloScore));
			run.Do("tap btn_eloReset");
			Assert.Equal(1000, profile.MobaSection.EloScore);

			run.Do("wait 400", "tap mc_qaTab/mc_content/mc_buttonHolder/btn_resetAll");
			Assert.Contains("RootMeta root visible", run.Shows("JournalToday"));
			Assert.Equal((level, energy, elo), (profile.GetPlayerLevel(), profile.GetEnergyAmount("Energy"), profile.MobaSection.EloScore));
		}
	}
}
