/*
 * Drives the game's menus through a HubRun with scripted taps, waits and key presses, then checks
 * the text dump of the screen in HubRun.Screen along with the profile and table components of the
 * run's world. OpenModes starts from the journal and opens the PvP mode selection; OpenArena goes
 * on into the arena. An optional editProfile delegate is passed on to HubRun and edits the profile
 * JSON that a test relies on. Block cuts one object's subtree out of the dump, so an assert looks
 * only under that object.
 */
using System;
using System.Linq;
using Game;
using Newtonsoft.Json.Linq;
using Tests.Jobs.Hub;
using Xunit;

namespace Tests.Jobs.Arena
{
	/// <summary>MobaModeSelection and Arena: Main -> PvP -> the mode slabs -> the arena's tabs, on the data files.</summary>
	[Collection("Engine")]
	public sealed class ArenaJobsTests
	{
		static HubRun OpenModes(Action<JObject> editProfile = null)
		{
			var run = new HubRun("RootMeta", "JournalToday", editProfile);
			// The push notification prompt is expected once the journal closes, and it must be
			// dismissed before the PvP button is tapped.
			run.Do("tap menu_journal_today/btn_close", "wait 1500");
			run.Shows("PushNotification");
			run.Do("tap menu_pushNotification/btn_cancel", "wait 1000", "tap btn_pvp", "wait 1500");
			run.Shows("MobaModeSelection");
			return run;
		}

		static HubRun OpenArena(Action<JObject> editProfile = null)
		{
			var run = OpenModes(editProfile);
			run.Do("tap btn_arena", "wait 2000");
			run.Shows("menu_arena");
			return run;
		}

		/// <summary>The lines of the named object and its children.</summary>
		static string Block(string name)
		{
			var lines = HubRun.Screen.Split('\n');
			// The name is matched with a space on each side, so a name that merely begins a longer
			// one does not match. A missing name leaves i at -1, and the indexing below throws,
			// failing the test.
			int i = Array.FindIndex(lines, l => l.Contains(" " + name + " "));
			int indent = lines[i].Length - lines[i].TrimStart().Length;
			// Keeps the matched line and the lines after it while they are indented deeper than
			// it, stopping at the first sibling or parent. For lines indented 2, 4, 4, 2 with the
			// match first, the first three lines are returned.
			return string.Join("\n", lines.Skip(i).TakeWhile((l, k) => k == 0 || l.Length - l.TrimStart().Length > indent));
		}

		[Fact]
		public void BothSlabsOpenFromTheDataAndTheMobaSlabLeadsToTheLobby()
		{
			using var run = OpenModes();
			Assert.Contains("Sprite mc_available visible", Block("btn_arena"));
			Assert.Contains("TimerText mc_timerAvailable visible", Block("btn_arena"));
			Assert.Contains("Sprite mc_available visible", Block("btn_deathmatch"));
			run.Do("tap btn_deathmatch", "wait 2000");
			Assert.Contains("MobaLobby menu_mobaLobby visible", run.Shows("MobaLobby"));
		}

		[Fact]
		public void ALockedModeRefusesTheTap()
		{
			using var run = OpenModes(profile => profile["MobaUnlocked"] = false);
			Assert.Contains("\"menu.unlock_condition_moba\"", Block("btn_deathmatch"));
			run.Do("tap btn_deathmatch", "wait 2000");
			Assert.Contains("MobaModeSelection menu_mobaModeSelection visible", HubRun.Screen);
			Assert.DoesNotContain("menu_mobaLobby", HubRun.Screen);
		}

		[Fact]
		public void WithoutAMobaChampionTheLobbyStaysShut()
		{
			using var run = OpenModes(profile => profile["Heroes"] = new JArray(((JArray)profile["Heroes"]).Where(h => (string)h["HeroID"] == "archer_nature" || (string)h["HeroID"] == "priest_light")));
			run.Do("tap btn_deathmatch", "wait 1000");
			Assert.Contains("\"menu.error_not_enough_moba_champions_body\"", run.Shows("ui_genericAlert"));
			Assert.DoesNotContain("menu_mobaLobby", HubRun.Screen);
		}

		[Fact]
		public void TheArenaListsTheClosestOpponentsAndRefreshesFreeThenForGems()
		{
			using var run = OpenArena();
			var profile = run.World.GetProfile();
			// Opponents are sorted by how far their score is from the profile's. The list is
			// expected to show the first three, and a free refresh brings in the fourth,
			// closest[3].
			var closest = run.World.GetGlobalComponent<ArenaTableComponent>().Opponents.OrderBy(o => Math.Abs(o.ArenaOpponentInfo.Score - profile.ArenaScore)).ToList();
			foreach (var o in closest.Take(3))
			{
				Assert.Contains("tf_playerName visible (164, 47) \"" + o.ArenaOpponentInfo.PlayerName + "\"", Block("list_attack"));
			}
			int hard = profile.GetCurrencyAmount("Hard");

			run.Do("tap mc_refreshHolder/btn_refresh", "wait 800");
			Assert.Contains("\"" + closest[3].ArenaOpponentInfo.PlayerName + "\"", Block("list_attack"));
			Assert.Equal(hard, profile.GetCurrencyAmount("Hard"));

			// With the free refresh used, the next refresh asks for confirmation and, once
			// confirmed, costs ArenaRefreshCost in Hard currency.
			run.Do("tap mc_refreshHolder/btn_refresh", "wait 800");
			Assert.Contains("\"menu.arena_refresh_gem_body\"", Block("ui_genericAlert"));
			run.Do("tap ui_genericAlert/btn_confirm", "wait 800");
			Assert.Equal(hard - profile.ArenaRefreshCost, profile.GetCurrencyAmount("Hard"));
		}

		[Fact]
		public void APaidRefreshWithoutEnoughGemsOffersTheShop()
		{
			// No free refreshes, the next free one far off, and a cost beyond the held Hard
			// currency make the refresh paid and unaffordable. The shop popup opens and nothing is
			// spent.
			using var run = OpenArena(profile => { profile["FreeArenaRefreshes"] = 0; profile["NextFreeRefresh"] = "2099-01-01T00:00:00Z"; profile["ArenaRefreshCost"] = 100000; });
			var profile = run.World.GetProfile();
			int hard = profile.GetCurrencyAmount("Hard");
			run.Do("tap mc_refreshHolder/btn_refresh", "wait 800", "tap ui_genericAlert/btn_confirm", "wait 800");
			Assert.Contains("NotEnoughCurrencyPopUp mc_popUp visible", HubRun.Screen);
			Assert.Equal(hard, profile.GetCurrencyAmount("Hard"));
		}

		[Fact]
		public void AWonArenaFightMovesTheScoreAndReturnsToTheArena()
		{
			using var run = OpenArena();
			var profile = run.World.GetProfile();
			int score = profile.ArenaScore, energy = profile.GetEnergyAmount("EnergyPVP"), pvp = profile.GetCurrencyAmount("Pvp");
			// The tokens for a win come from the league table at the current score; item_2's row
			// is expected to show them before the fight.
			int tokens = run.World.GetGlobalComponent<ArenaTableComponent>().GetLeagueInfo(PlayerProfileComponent.EventType.Arena, -1, score).CurrencyWon.Value;
			Assert.Contains("tf_pvpTokens visible (806, 64) \"" + tokens + "\"", Block("item_2"));
			run.Do("tap list_attack/holder/item_2/btn_action", "wait 2000");
			run.Shows("TeamSelection");
			run.Do("tap list_champions/holder/item_0", "wait 500", "tap list_champions/holder/item_2", "wait 500", "tap menu_teamSelection/btn_battle", "wait 1000", "tap ui_genericAlert/btn_confirm");
			Assert.Contains("mc_healthBar_enemy_1_archer_nature", run.Shows("HUD"));
			Assert.Equal(energy - 1, profile.GetEnergyAmount("EnergyPVP"));
			// At most 20 attacks, stopping as soon as the Victory menu is in the dump.
			for (int i = 0; i < 20 && !HubRun.Screen.Contains("menu_victory"); i++)
			{
				run.Do("tap btn_attack", "wait 1000");
			}
			run.Shows("Victory");
			// The expected score is the old one plus K_Rating plus ArenaScoreFailureResult. With a
			// score of 1000, a K_Rating of 30 and a failure result of -10, it is 1020, and the
			// Victory then shows "1020 (+20)".
			int won = score + run.World.GetGlobalComponent<ArenaTableComponent>().K_Rating + profile.ArenaScoreFailureResult;
			Assert.Equal(won, profile.ArenaScore);
			Assert.Equal(pvp + tokens, profile.GetCurrencyAmount("Pvp"));
			// the Victory shows the won tokens among the mission's rewards, then goes on to its tap to continue
			run.Shows("Rewards", 15000);
			run.Do("wait 3000");
			Assert.Contains("tf_amount visible (-92, 140) \"" + tokens + "\"", Block("menu_rewards"));
			run.Do("tap menu_rewards/btn_close");

			run.Do("wait 3000", "tap menu_victory", "wait 2000");
			Assert.Contains("\"" + won + " (+" + (won - score) + ")\"", Block("mc_playerArenaScoreItem"));
			run.Do("tap btn_adventure");
			Assert.Contains("RootMeta root visible", run.Shows("menu_arena", 15000));
			Assert.Contains("\"" + won + "\"", Block("tf_attackPvpTrophies"));
			Assert.Contains("Sprite mc_defeated visible", Block("item_2"));
			var board = run.World.GetGlobalComponent<LeaderboardsComponent>().EventLeaderboards.First(b => b.LeaderboardId == profile.GetCurrentEventId(PlayerProfileComponent.EventType.Arena));
			// The rank is one more than the number of entries scoring above the new score: entries
			// of 1500, 1100 and 900 against 1020 give rank 3.
			Assert.Contains("MENU.ARENA_RANK <font color='#EAECF6'>" + (board.Entries.Count(e => int.Parse(e["score"]) > won) + 1) + "</font>", HubRun.Screen);
		}

		[Fact]
		public void WithoutPvpEnergyTheFightDoesNotStart()
		{
			// With no PvP energy, the battle is refused after team selection: the
			// not-enough-energy popup shows and no opponent is kept as selected.
			using var run = OpenArena(profile => profile["Energies"]["EnergyPVP"] = 0);
			run.Do("tap list_attack/holder/item_0/btn_action", "wait 2000", "tap list_champions/holder/item_0", "wait 500", "tap menu_teamSelection/btn_battle", "wait 1000", "tap ui_genericAlert/btn_confirm", "wait 1000");
			Assert.Contains("\"menu.common_not_enough_energy_desc\"", Block("mc_notEnoughEnergy"));
			Assert.Contains("RootMeta root visible", HubRun.Screen);
			Assert.Null(run.World.GetProfile().SelectedArenaOpponent);
		}

		[Fact]
		public void SetDefenseSavesThePickedTeamToTheProfile()
		{
			using var run = OpenArena();
			var profile = run.World.GetProfile();
			// This is the key of the arena defense loadout in LoadoutInfos. Its TeamIds hold hero
			// ids, which are turned into HeroIDs with GetHero below.
			var saved = profile.MakeLoadoutName(LevelType.Arena, "1", profile.ArenaDefenseLoadoutParamName);
			var before = profile.LoadoutInfos[saved].TeamIds.ToList();
			run.Do("tap list_tabs/holder/item_1", "wait 1000");
			// The saved team is drawn on open, its leader's skill under it; unchanged, it is not sent again
			Assert.Contains("\"knight_fire\"", Block("list_team"));
			Assert.Contains("\"archer_nature\"", Block("list_team"));
			Assert.Contains("\"skill.knight_lead_desc\"", Block("mc_leaderSkillHolder"));
			run.Do("tap mc_defense/btn_setDefense", "wait 500");
			Assert.Equal(before, profile.LoadoutInfos[saved].TeamIds);

			// Tapping item_1 and item_2 changes the team; after saving, the loadout holds
			// knight_fire and mage_water in that order.
			run.Do("tap mc_defense/list_champions/holder/item_1", "wait 300", "tap mc_defense/list_champions/holder/item_2", "wait 300", "tap mc_defense/btn_setDefense", "wait 800");
			Assert.Contains("\"mage_water\"", Block("list_team"));
			Assert.Equal(new[] { "knight_fire", "mage_water" }, profile.LoadoutInfos[saved].TeamIds.Select(id => profile.GetHero(id).HeroID));
		}

		[Fact]
		public void ARankingRowOpensThatPlayersProfile()
		{
			using var run = OpenArena();
			run.Do("tap list_tabs/holder/item_2", "wait 1500");
			Assert.Contains("tf_userName visible (290, -19.5) \"Yuna\"", Block("list_rankings"));
			run.Do("tap list_rankings/holder/item_1", "wait 1500");
			var popUp = run.Shows("PlayerProfilePopUp");
			Assert.Contains("tf_userName visible (152.8, 260) \"Olaf\"", popUp);
			Assert.Contains("\"MENU.ARENA_RANK: 2\"", popUp);
		}

		[Fact]
		public void TheRewardsTabListsTheLeaguesOfTheData()
		{
			using var run = OpenArena();
			run.Do("tap list_tabs/holder/item_3", "wait 1500");
			var list = Block("list_rewards");
			var leagues = run.World.GetGlobalComponent<ArenaTableComponent>().GetLeagueDefinitions(PlayerProfileComponent.EventType.Arena);
			// For each league, highest MinimumPoints first, this finds the position of its trophy
			// text in the list. No -1 means every league is shown, and rising positions mean the
			// list runs from the highest league down.
			var places = leagues.OrderByDescending(l => l.MinimumPoints).Select(l => list.IndexOf("tf_leagueTrophies visible (728, 85) \"" + l.MinimumPoints + "\"")).ToList();
			Assert.DoesNotContain(-1, places);
			Assert.Equal(places.OrderBy(p => p), places);
			Assert.Contains("\"" + leagues.Last().StringLeagueName + "\"", list);
		}

		[Fact]
		public void ARivalInCooldownOffersAnAdThatIsNotAvailable()
		{
			using var run = OpenArena();
			run.Do("tap list_tabs/holder/item_4", "wait 1500");
			// The first rival is in cooldown: its ad button is shown, yet tapping it reports the
			// ad as unavailable.
			Assert.Contains("IncentivizeButton btn_incentivize visible", Block("list_rivals"));
			Assert.Contains("\"menu.challengers_unlocks_at_level\"", Block("list_rivals"));
			run.Do("tap list_rivals/holder/item_0/btn_incentivize", "wait 800");
			Assert.Contains("\"menu.shop_ads_popup_fail_notAvailable_body\"", Block("ui_genericAlert"));
		}

		[Fact]
		public void TheHintAndThePvpShopOpenFromTheArena()
		{
			using var run = OpenArena();
			run.Do("tap menu_arena/btn_hint", "wait 1500");
			Assert.Contains("\"hints.arena_1\"", run.Shows("Hints"));
			run.Do("key back", "wait 1000", "tap btn_pvpShop", "wait 2500");
			Assert.Contains("tf_name visible (45, 90) \"shop.pvp_bundle\"", run.Shows("ShopView"));

			// the bundle is priced in the PvP tokens the profile holds (60 of 120)
			var profile = run.World.GetProfile();
			int held = profile.GetCurrencyAmount("Pvp");
			// Buying goes through a confirmation alert, followed by a purchased alert.
			run.Do("tap menu_shop/item_0/btn_purchase", "wait 1000", "tap ui_genericAlert/btn_confirm", "wait 1500");
			Assert.Contains("\"menu.shop_item_purchased\"", Block("ui_genericAlert"));
			Assert.Equal(held - 60, profile.GetCurrencyAmount("Pvp"));
		}
	}
}
