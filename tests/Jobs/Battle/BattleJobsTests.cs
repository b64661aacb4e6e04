using System;
using System.Linq;
using Game;
using Tests.Jobs.Hub;
using Xunit;

namespace Tests.Jobs.Battle
{
	/// <summary>
	/// An adventure mission from the hub, its team, the battle in the HUD (the host plays it from the
	/// data: enemies attack on their own, the team through the HUD), the result screen and the way back to the hub.
	/// </summary>
	[Collection("Engine")]
	public sealed class BattleJobsTests
	{
		/// <summary>Main -> Solo -> Adventure's first node -> Battle -> TeamSelection (3 of 5, or a friend's lent champion too: the partial-team alert) -> the HUD.</summary>
		static HubRun StartFirstMission(Action<Newtonsoft.Json.Linq.JObject> editProfile = null, string friend = null)
		{
			var run = new HubRun("RootMeta", "JournalToday", editProfile);
			run.Do("tap menu_journal_today/btn_close", "wait 1500");
			run.Shows("PushNotification");
			run.Do("tap menu_pushNotification/btn_cancel", "wait 1000", "tap btn_solo", "wait 3000", "tap node_mission1", "wait 2000");
			Assert.Contains("\"archer_nature\"", run.Shows("mc_missionPopUp"));
			run.Do("tap mc_missionPopUp/btn_battle", "wait 3000");
			if (friend != null)
			{
				run.Do("tap btn_tabFriends", "wait 1000");
				Assert.Contains("tf_friendName visible (0, 270) \"Chen\"", HubRun.Screen);
				run.Do("tap list_friendsRep/" + friend, "wait 1000");
			}
			run.Do("tap btn_battle", "wait 1000");
			Assert.Contains("\"menu.teamselection_warning_partial_loadout\"", run.Shows("TeamSelection"));
			run.Do("tap ui_genericAlert/btn_confirm");
			var hud = run.Shows("mc_healthBar_enemy_2_priest_light");
			Assert.Contains("RootAction root visible", hud);
			Assert.Contains("tf_debugName visible (0, 70) \"mage_water\"", hud);
			return run;
		}

		/// <summary>The enemies' battle rating (a hero's rule on each enemy of levels.json); with too little energy for the mission, Battle offers the energy refill and spends nothing.</summary>
		[Fact]
		public void TooLittleEnergyOffersTheRefill()
		{
			using var run = new HubRun("RootMeta", "JournalToday", profile => profile["Energies"]["Energy"] = 5);
			run.Do("tap menu_journal_today/btn_close", "wait 1500", "tap menu_pushNotification/btn_cancel", "wait 1000", "tap btn_solo", "wait 3000", "tap node_mission1", "wait 2000");
			run.Do("tap mc_missionPopUp/btn_battle", "wait 3000");
			var (db, meta) = (run.World.GetGlobalComponent<GameDatabase>(), run.World.GetGlobalComponent<MetaComponent>());
			int rating = run.World.GetGlobalComponent<MissionComponent>().GetLevelData(LevelType.SP_ADVENTURE, "1", "1").Difficulties[0].Loadouts.Sum(e => meta.GetChampionBattleRating(db.MakeHeroDef(e.ChampionID, e.ZeroBasedTier, e.ZeroBasedLevel)));
			string screen = run.Shows("TeamSelection"), shown = screen.Substring(screen.IndexOf("tf_battleRating", screen.IndexOf("opponentBattleRating")));
			Assert.StartsWith($"tf_battleRating visible (83, 47) \"{rating:#,0}\"\n", shown);
			Assert.NotEqual(0, rating);
			run.Do("tap btn_battle", "wait 1000", "tap ui_genericAlert/btn_confirm");
			Assert.Contains("NotEnoughCurrencyPopUp mc_notEnoughEnergy visible", run.Shows("mc_notEnoughEnergy"));
			Assert.Equal(5, run.World.GetProfile().GetEnergyAmount("Energy"));
		}

		[Fact]
		public void AttackingInTheHudWinsTheMissionAndTheVictoryLeadsBackToTheHub()
		{
			using var run = StartFirstMission(friend: "item_1");
			Assert.Contains("mc_healthBar_ally_4_knight_fire visible", HubRun.Screen);
			var profile = run.World.GetProfile();
			int soft = profile.GetCurrencyAmount("Soft"), xp = profile.XP;
			Assert.Equal(54, profile.GetEnergyAmount("Energy"));

			for (int i = 0; i < 20 && !HubRun.Screen.Contains("menu_victory"); i++)
			{
				run.Do("tap btn_attack", "wait 1000");
			}
			run.Shows("Victory");
			Assert.Equal(soft + 800, profile.GetCurrencyAmount("Soft"));
			Assert.Equal(xp + 60, profile.XP);

			run.Do("tap menu_victory", "wait 6000", "tap btn_mainMenu");
			Assert.Contains("RootMeta root visible", run.Shows("Main"));
		}

		/// <summary>Tactical mode stops the fight (x0.5 resumes it slowed); a potion, a skill, a swap to the mage (its second skill); auto mode then wins the fight.</summary>
		[Fact]
		public void TheHudsButtonsActOnTheBattle()
		{
			using var run = StartFirstMission();
			var battle = run.World.SceneComponents.GetChildByName("UI", false).GetComponent<BattleComponent>();
			Func<float> health = () => battle.Allies.Concat(battle.Enemies).Sum(f => f.Character.Health.Amount);
			run.Do("tap btn_tacticalMode", "wait 500");
			Assert.Contains("ContainerBase mc_tacticalMode visible", HubRun.Screen);
			float before = health();
			run.Do("wait 3000");
			Assert.Equal(before, health());
			run.Do("tap list_speedBtns/mc_speedBtn_1", "wait 300");
			Assert.Equal(0.5f, run.World.GetGlobalComponent<GameSpeedComponent>().BaseSpeed);
			run.Do("tap btn_tacticalMode", "wait 2000", "tap btn_potion", "wait 300");
			Assert.Contains("tf_quantity visible (20, 49) \"1\"", HubRun.Screen);
			run.Do("tap btn_skill1");
			Assert.Contains("CircularBar mc_cooldown visible", HubRun.Screen);
			// The HUD's touch map takes the touches and hands each to its target through the target's zone.
			Assert.Equal("", run.Do("tap mc_touchMap/mc_hero_1_hitzone"));
			Assert.Contains("HUDSkillButton btn_skill2 visible", HubRun.Screen);
			// Buttons take no touch for 350 ms after one was released (the UI's double-tap guard).
			run.Do("wait 400", "tap btn_autoMode");
			run.Shows("Victory");
		}

		/// <summary>Mission 3's battle-start lines come before its team selection, its end line before its Victory (dialogs.json).</summary>
		[Fact]
		public void TheStoryDialogsOfTheDataOpenAndCloseTheMission()
		{
			using var run = new HubRun("RootMeta", "JournalToday");
			run.Do("tap menu_journal_today/btn_close", "wait 1500", "tap menu_pushNotification/btn_cancel", "wait 1000", "tap btn_solo", "wait 3000");
			run.Do("tap node_mission3", "wait 2000", "tap mc_missionPopUp/btn_battle");
			Assert.Contains("\"dialog.1_3_ambush\"", run.Shows("tf_content"));
			run.Do("wait 2000", "tap menu_missionDialog", "wait 2000");
			Assert.Contains("\"dialog.1_3_stand\"", HubRun.Screen);
			run.Do("tap menu_missionDialog", "wait 1000", "tap btn_battle", "wait 1000", "tap ui_genericAlert/btn_confirm");
			run.Shows("HUD");
			// This level offers no tactical mode (levels.json): the slow-mode button stands in its place.
			Assert.Contains("HUDTacticalButton btn_tacticalMode hidden", HubRun.Screen);
			run.Do("tap btn_slowMode");
			Assert.Equal(0.5f, run.World.GetGlobalComponent<GameSpeedComponent>().BaseSpeed);
			for (int i = 0; i < 30 && !HubRun.Screen.Contains("menu_missionDialog"); i++)
			{
				run.Do("tap btn_attack", "wait 1000");
			}
			Assert.Contains("\"dialog.1_3_outro\"", run.Shows("tf_content"));
			run.Do("wait 2000", "tap menu_missionDialog/btn_skipTransition");
			run.Shows("Victory");
			// The won gear (a gear of the profile now) is offered for sale on the Rewards screen.
			var profile = run.World.GetProfile();
			int gear = profile.Gear.Count;
			run.Do("wait 8000");
			Assert.Contains("PurchaseButton2 btn_sell visible", HubRun.Screen);
			run.Do("tap btn_sell", "wait 500", "tap ui_genericAlert/btn_confirm", "wait 1000");
			Assert.Equal(gear - 1, profile.Gear.Count);
			// The Rewards of the mission close back to the Victory, which then shows its buttons.
			run.Do("tap menu_rewards/btn_close", "wait 3000");
			run.Do("tap btn_mainMenu");
			Assert.Contains("RootMeta root visible", run.Shows("Main"));
		}

		/// <summary>The Victory shows the mission's rewards and the team's share of its XP; the player's level up pops up; the report and a replay follow.</summary>
		[Fact]
		public void TheVictoryShowsTheMissionsRewardsTheTeamsXpAndALevelUp()
		{
			using var run = StartFirstMission(profile =>
			{
				profile["XP"] = 1450;
				profile["Heroes"][1]["XP"] = 2180;
			});
			run.Do("tap btn_autoMode");
			Assert.Contains("tf_currencyAmount visible (125, 36) \"800\"", run.Shows("VictoryRewardItem"));
			run.Do("wait 6000");
			Assert.Contains("tf_experience visible (80, 12) \"+40 menu.common_xp\"", HubRun.Screen);
			Assert.Equal(2180 + 40, run.World.GetProfile().GetHero(2).XP);
			Assert.Contains("\"menu.common_level_up\"", HubRun.Screen);
			run.Do("wait 10000");
			Assert.Contains("tf_levelUpValueTop visible (-512, 0) \"6\"", run.Shows("LevelUpPopUp"));
			run.Do("tap mc_levelUpPopUp/btn_confirm", "wait 3000", "tap btn_report", "wait 1000");
			Assert.Contains("\"menu.battle_report_damage\"", run.Shows("StatReport"));
			int energy = run.World.GetProfile().GetEnergyAmount("Energy");
			run.Do("key back", "wait 1000", "tap btn_replay", "wait 3000");
			run.Shows("mc_healthBar_enemy_2_priest_light");
			Assert.Equal(energy - 6, run.World.GetProfile().GetEnergyAmount("Energy"));
		}

		static string Timer() => System.Text.RegularExpressions.Regex.Match(HubRun.Screen, "TextBase tf_timer visible \\(0, 0\\) \"([0-9:]+)\"").Groups[1].Value;

		/// <summary>The pause prompt stops the battle's clock; resume lets it run; give up (and yes) ends the mission in the Defeat screen, granting nothing.</summary>
		[Fact]
		public void PauseStopsTheBattleAndGivingUpEndsItWithoutRewards()
		{
			using var run = StartFirstMission();
			var profile = run.World.GetProfile();
			int soft = profile.GetCurrencyAmount("Soft");
			run.Do("tap btn_pause", "wait 1000");
			Assert.Contains("\"hud.hud_pause_resume\"", run.Shows("ui_genericAlert"));
			string paused = Timer();
			run.Do("wait 3000");
			Assert.Equal(paused, Timer());
			run.Do("tap ui_genericAlert/btn_confirm", "wait 3000");
			Assert.NotEqual(paused, Timer());
			Assert.Contains("GenericAlert ui_genericAlert hidden", HubRun.Screen);

			run.Do("tap btn_pause", "wait 1000", "tap ui_genericAlert/btn_cancel", "wait 1000");
			Assert.Contains("\"hud.hud_pause_popup_giveup_title\"", HubRun.Screen);
			Assert.DoesNotContain("error", run.Do("tap ui_genericAlert/btn_cancel"));
			Assert.Contains("Defeat menu_defeat visible", run.Shows("Defeat"));
			Assert.Equal(soft, profile.GetCurrencyAmount("Soft"));
		}

		/// <summary>A marker of an ally in danger pulses, also when it first shows in danger, and again when it shows after being hidden.</summary>
		[Fact]
		public void AnOffScreenMarkerInDangerPulsesWhenShownAgain()
		{
			using var run = StartFirstMission();
			var markers = run.World.GetGlobalComponent<OffScreenMarkersComponent>();
			var ally = new Ixtarex.Engine.GameObject(run.World, "ally");
			var marker = new OffScreenMarkersComponent.OffscreenMarker { Type = OffscreenMarkerType.Ally, HealthDescription = OffscreenMarkerHealthDescription.NotInDanger, ScreenPosition = new Ixtarex.Engine.UI.Flash.Geom.Vector2(1.2f, 0.5f), Visible = true, Data = 0.5f };
			string Marker() => Ixtarex.Engine.ConsoleScreen.Dump(Ixtarex.Engine.ConsoleScreen.Find(Ixtarex.Engine.ConsoleScreen.ActiveStage, "mc_indicator"));
			markers.UpdateOffScreenMarker(ally, marker);
			run.Do("wait 100");
			Assert.Contains("BitmapBase mc_border hidden", Marker());
			marker.HealthDescription = OffscreenMarkerHealthDescription.InDanger;
			markers.UpdateOffScreenMarker(ally, marker);
			run.Do("wait 100");
			Assert.Contains("BitmapBase mc_border visible", Marker());
			marker.Visible = false;
			markers.UpdateOffScreenMarker(ally, marker);
			marker.Visible = true;
			markers.UpdateOffScreenMarker(ally, marker);
			run.Do("wait 100");
			Assert.Contains("BitmapBase mc_border visible", Marker());

			markers.RemoveOffScreenMarker(ally);
			markers.UpdateOffScreenMarker(ally, marker);
			run.Do("wait 100");
			Assert.Contains("BitmapBase mc_border visible", Marker());
		}

		[Fact]
		public void ATeamThatDoesNotFightFallsAndTheDefeatGrantsNothing()
		{
			using var run = StartFirstMission();
			var profile = run.World.GetProfile();
			int soft = profile.GetCurrencyAmount("Soft"), xp = profile.XP;

			for (int i = 0; i < 30 && !HubRun.Screen.Contains("menu_defeat"); i++)
			{
				run.Do("wait 5000");
			}

			Assert.Contains("Defeat menu_defeat visible", run.Shows("Defeat"));
			Assert.Equal(soft, profile.GetCurrencyAmount("Soft"));
			Assert.Equal(xp, profile.XP);
			// 3 champions of 5: the hint's link brings more to the team.
			run.Do("wait 3000");
			Assert.Contains("tf_tip visible (644, 375) \"menu.failure_hints_team_not_full\"", HubRun.Screen);
			run.Do("tap btn_link", "wait 2000");
			Assert.Contains("TeamSelection menu_teamSelection visible", run.Shows("TeamSelection"));
		}
	}
}
