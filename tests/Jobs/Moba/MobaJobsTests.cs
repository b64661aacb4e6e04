/*
 * Drives the hub through the 5v5 MOBA flow from end to end by replaying taps, waits and key
 * presses on a HubRun, then checking the rendered screen text and the world's components. Lobby
 * starts each case from a profile with MOBA unlocked and returns once the friends list has
 * arrived. Match builds on Lobby: it invites a friend, queues, readies and picks a champion. Until
 * and run.Shows poll frames and read HubRun.Screen, a text dump whose lines carry a node's type,
 * name, visibility, position and quoted text, so the assertions match that exact format. Profile
 * values and reward data are read before and after a match to check currency, Elo and the weekly
 * cap.
 */
using System;
using System.IO;
using Game;
using Newtonsoft.Json.Linq;
using Tests.Jobs.Hub;
using Xunit;

namespace Tests.Jobs.Moba
{
	/// <summary>
	/// The MOBA lobby (invites, kick), the queue, the ready check, champion selection, the match's loading
	/// screen, the MOBA HUD and the result screens, through the host's matchmaking and match (MOBA unlocked in the profile).
	/// </summary>
	[Collection("Engine")]
	public sealed class MobaJobsTests
	{
		/// <summary>Main -> PvP -> 5v5: the lobby, once the friends list has come from the platform server.</summary>
		static HubRun Lobby(Action<JObject> editProfile = null)
		{
			// editProfile runs after the two unlock flags are set, so a test can add fields, as
			// the weekly-cap test does, or override those flags.
			var run = new HubRun("RootMeta", "JournalToday", p => { p["MobaUnlocked"] = true; p["DebugProgressionUnlocked"] = true; editProfile?.Invoke(p); });
			// The platform server reports Bruno online from the start (social.json's IsOnline, seeded by Start), Chen offline.
			run.Do("tap menu_journal_today/btn_close", "wait 1500");
			// The push notification that follows the journal is awaited and then cancelled before
			// the PvP menu is opened.
			run.Shows("PushNotification");
			run.Do("tap menu_pushNotification/btn_cancel", "wait 1000", "tap btn_pvp", "wait 1500", "tap btn_deathmatch", "wait 500");
			// Chen's name in the list is the sign used here that the friends list has come from
			// the platform server.
			Until("\"Chen\"");
			return run;
		}

		/// <summary>Runs frames until the screen holds the text.</summary>
		static string Until(string text, int timeoutMs = 10000)
		{
			// Polls frames until the text appears or timeoutMs elapses (10 seconds by default),
			// then returns that screen so the caller asserts on the same snapshot.
			Tests.Engine.Frames.RunUntil(() => HubRun.Screen.Contains(text), timeoutMs);
			return HubRun.Screen;
		}

		/// <summary>Bruno invited, then the queue, the ready check and the pick: the loading screen lists both teams.</summary>
		static HubRun Match(Action<JObject> editProfile = null)
		{
			var run = Lobby(editProfile);
			// Row 0 is the online friend; inviting him fills lobby slot 1, and Until waits for his
			// name at that slot's position.
			run.Do("tap list_players/holder/item_0/btn_available", "wait 500");
			Until("tf_name_1 visible (-658, 400) \"Bruno\"");
			// Battle raises a confirmation alert, and confirming it enters the queue.
			run.Do("tap btn_battle", "wait 500", "tap ui_genericAlert/btn_confirm");
			run.Shows("menu_mobaMatchmaking");
			run.Do("tap btn_ready");
			run.Shows("menu_mobaChampionSelection");
			// Row 1 of the champion list is picked; the loading-screen test then expects
			// champions.name_mage_water on screen.
			run.Do("tap list_champions/holder/item_1", "wait 300", "tap btn_battle");
			return run;
		}

		[Fact]
		public void AnOnlineFriendJoinsTheLobbyAnOfflineOneDoesNotAndTheHostKicks()
		{
			using var run = Lobby();
			// The lobby timer's text begins with a day count followed by "d " (for example "3d "),
			// and the regex pins only that part.
			Assert.Matches("tf_timer visible \\(15, -17\\) \"[0-9]+d ", HubRun.Screen);
			run.Do("tap list_players/holder/item_0/btn_available", "wait 500");
			Until("tf_name_1 visible (-658, 400) \"Bruno\"");
			// Chen marked online on the host's side still answers as the platform reports him: offline
			run.World.Social.GetUserComponent<GameSocialComponent>().SocialData.Find(f => f.FedId == "friend-chen").IsOnline = true;
			// Inviting row 1 (Chen) leads to a decline alert instead of filling a second slot.
			run.Do("tap list_players/holder/item_1/btn_available", "wait 500");
			Assert.Contains("\"coop.invite_declined_body\"", Until("ui_genericAlert visible"));
			// After the alert is dismissed, kick1 empties slot 1: its name field stays visible at
			// the same position, but its text becomes empty.
			run.Do("tap ui_genericAlert/btn_confirm", "wait 500", "tap btn_kick1", "wait 500");
			Assert.Contains("tf_name_1 visible (-658, 400) \"\"", HubRun.Screen);
		}

		[Fact]
		public void ReadyAndAPickLoadTheMatchWithBothTeamsThenTheMobaHud()
		{
			using var run = Match();
			// Shows returns the loading screen's text, which must hold both teams' player names
			// and the picked champion's name key.
			var loading = run.Shows("MobaLoadingScreen");
			Assert.Contains("RootLoading root visible", loading);
			Assert.Contains("\"Bruno\"", loading);
			Assert.Contains("\"Tarik\"", loading);
			Assert.Contains("\"champions.name_mage_water\"", loading);
			// Once loading is done, the action root and the MOBA HUD replace the loading root.
			Assert.Contains("RootAction root visible", run.Shows("menu_mobaHUD"));
		}

		[Fact]
		public void TheHudHelpsABeginnerSendsPingsAndEndsInTheResultScreens()
		{
			using var run = Match();
			run.Shows("menu_MOBAhelp");
			// The help is dismissed first, then the attack command is issued; the ping holder's
			// newest icon is checked below.
			run.Do("tap menu_MOBAhelp/btn_ok", "wait 1100", "tap btn_commandsAttack", "wait 400");
			var hud = HubRun.Screen;
			// Ally markers sit at x 61.5 and enemy markers at x 348.5 on the minimap, and only x
			// is pinned.
			Assert.Matches("MobaHUDMinimapChampion mc_ally_\\w+ visible \\(61.5, ", hud);
			Assert.Matches("MobaHUDMinimapChampion mc_enemy_\\w+ visible \\(348.5, ", hud);
			// Latency must be a positive integer with no leading zero.
			Assert.Matches("tf_latency visible \\(-30, 35\\) \"[1-9][0-9]*\"", hud);
			Assert.Contains("BitmapBase mc_ring", hud);
			// the attack command is drawn with the attack marker
			var pings = (Ixtarex.Engine.UI.Flash.Display.DisplayObjectContainer)Ixtarex.Engine.ConsoleScreen.Find(Ixtarex.Engine.ConsoleScreen.ActiveStage, "mc_pingHolder");
			// [^1] picks the last mc_icon under the ping holder, which is the most recent ping.
			Assert.Equal(UserInterface.Assets.menuHUDmoba.hudmoba_icon_minimap_ping_attack, ((UserInterface.Components.BitmapBase)Tests.UI.UiTestRoot.FindAll(pings, "mc_icon")[^1]).Img);
			// A finger down on the minimap takes the camera there (the map's ratio); lifted, the camera goes back to the champion.
			var map = (Ixtarex.Engine.UI.Flash.Display.InteractiveObject)Ixtarex.Engine.ConsoleScreen.Find(Ixtarex.Engine.ConsoleScreen.ActiveStage, "mc_hitZone_hitzone");
			var camera = run.World.GetGlobalComponent<MinimapComponent>();
			// The touch is placed at the hit zone's centre, converted to stage coordinates for the
			// global point and kept local for the local one.
			var at = map.LocalToGlobal(map.LocalBounds.Center);
			map.DispatchBeginTouch(new Ixtarex.Engine.UI.Flash.Display.TouchEventArgs(Ixtarex.Engine.UI.Flash.Display.TouchEventArgs.TouchType.BEGIN, true, true, 7, true, at, map.LocalBounds.Center));
			Assert.True(camera.IsCameraDragging);
			// A touch at the centre must give a camera X strictly above zero and at most one.
			Assert.InRange(camera.CameraPosition.X, 0.01f, 1f);
			map.DispatchTouchEnd(new Ixtarex.Engine.UI.Flash.Display.TouchEventArgs(Ixtarex.Engine.UI.Flash.Display.TouchEventArgs.TouchType.END, true, true, 7, true, at, map.LocalBounds.Center));
			Assert.False(camera.IsCameraDragging);
			// Ping mode followed by a tap on the minimap places a new ping icon at (22, 30).
			run.Do("wait 400", "tap btn_ping", "wait 400", "tap mc_hitZone_hitzone", "wait 100");
			Assert.Contains("BitmapBase mc_icon visible (22, 30)", HubRun.Screen);

			var profile = run.World.GetProfile();
			// Currency, Elo and the K factor are captured before the match ends so that the deltas
			// can be checked afterwards.
			int pvp = profile.GetCurrencyAmount("Pvp"), elo = profile.MobaSection.EloScore, k = run.World.GetGlobalComponent<ArenaTableComponent>().K_Rating;
			run.Shows("menu_mobaVictory", 30000);
			// An uncapped win grants 40 Pvp currency.
			Assert.Equal(pvp + 40, profile.GetCurrencyAmount("Pvp"));
			run.Do("wait 3000", "tap menu_mobaVictory", "wait 1000", "key back", "wait 500");
			// back in the rating stage does not run it again: one score panel
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(HubRun.Screen, "ArenaScoreItem mc_mobaScore visible"));
			// The panel shows the new score and the gain: with elo 1000 and k 20 it would read
			// "1020 (+20)".
			Assert.Contains("\"" + (elo + k) + " (+" + k + ")\"", HubRun.Screen);
			run.Do("tap menu_mobaVictory", "wait 2000");
			// That single win accounts for 40 of the 500 weekly cap.
			Assert.Contains("\"(40 / 500 menu.common_timeperiod_perweek)\"", HubRun.Screen);
			run.Do("tap btn_continue", "wait 1500");
			Assert.Contains("tf_playerName visible (153, 31) \"Olaf\"", run.Shows("menu_mobaResult"));
			run.Do("tap btn_main");
			Assert.Contains("RootMeta root visible", run.Shows("menu_main"));
			// The stored Elo ends at elo + k, which matches the rating panel.
			Assert.Equal(elo + k, profile.MobaSection.EloScore);
		}

		/// <summary>Queued while the lobby's friends refresh is in flight: the alert's OK waits under its throbber, as a finger does; Main, the back key and the reopened lobby are left working.</summary>
		[Fact]
		public void CancellingTheQueueLeavesItNoMatchIsFound()
		{
			using var run = Lobby();
			run.Do("tap btn_battle", "wait 400");
			// The alert's OK is tapped while the RefreshMobaFriends job is still listed on screen,
			// and that timing is the case under test.
			Tests.Engine.Frames.RunUntil(() => HubRun.Screen.Contains("- RefreshMobaFriends"));
			run.Do("tap ui_genericAlert/btn_confirm", "wait 500");
			// Confirming enters the queue, which shows on Main as the MOBA widget.
			Assert.Contains("MobaWidget mc_mobaWidget visible", HubRun.Screen);
			// Closing the widget cancels the queue, and the 4-second wait gives a found match time
			// to appear if the queue had kept running.
			run.Do("tap mc_mobaWidget/btn_close", "wait 4000");
			Assert.DoesNotContain("menu_mobaMatchmaking", HubRun.Screen);
			Assert.Equal(GameMatchmakingComponent.MultiplayerLobbyState.None, run.World.GetGlobalComponent<GameMatchmakingComponent>().CurrentLobbyState);
			Assert.Contains("Throbber ui_throbber hidden", HubRun.Screen);
			run.Do("key back", "wait 500");
			// On Main, the back key asks to exit, which shows that input is not left blocked.
			Assert.Contains("\"android.EXIT_CONFIRMATION_AND\"", HubRun.Screen);
			// The lobby must open again through the same path as Lobby.
			run.Do("tap ui_genericAlert/btn_cancel", "wait 500", "tap btn_pvp", "wait 1500", "tap btn_deathmatch", "wait 500");
			Until("\"Chen\"");
		}

		[Fact]
		public void WithoutAChampionThatCanPlayTheModeTheLobbyStaysClosed()
		{
			using var run = new HubRun("RootMeta", "JournalToday", p => { p["MobaUnlocked"] = true; p["DebugProgressionUnlocked"] = true; },
				dir => File.WriteAllText(Path.Combine(dir, "database.json"), File.ReadAllText(Path.Combine(dir, "database.json")).Replace("\"MOBACompatible\": true", "\"MOBACompatible\": false")));
			run.Do("tap menu_journal_today/btn_close", "wait 1500");
			run.Shows("PushNotification");
			run.Do("tap menu_pushNotification/btn_cancel", "wait 1000", "tap btn_pvp", "wait 1500", "tap btn_deathmatch", "wait 500");
			// The PvP path shows the not-enough-champions error, and no lobby opens.
			Assert.Contains("\"menu.error_not_enough_moba_champions_body\"", HubRun.Screen);
			Assert.DoesNotContain("menu_mobaLobby", HubRun.Screen);
		}

		[Fact]
		public void TheWeeklyCapLimitsWhatAWinGrants()
		{
			var today = DateTime.UtcNow.Date;
			using var run = Match(p =>
			{
				// This sets the current week's Monday (UTC). DayOfWeek + 6 mod 7 counts the days
				// since Monday: Wednesday (3) gives 2 days back and Sunday (0) gives 6.
				p["MobaLimitsWeek"] = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
				// 480 of the 500 weekly Pvp cap is already acquired this week.
				p["MOBACurrencyLimits"] = JObject.Parse("{ \"Pvp\": { \"AcquiredAmount\": 480 } }");
			});
			run.Shows("menu_MOBAhelp", 15000);
			var profile = run.World.GetProfile();
			// The Win reward entry from the shared MOBA data is kept so its PvPCurrency can be
			// compared at the end.
			var win = run.World.GetGlobalComponent<MOBADataComponent>().MobaRewards["Win"];
			int pvp = profile.GetCurrencyAmount("Pvp"), amount = win.PvPCurrency;
			run.Do("tap menu_MOBAhelp/btn_ok");
			run.Shows("menu_mobaVictory", 30000);
			// Only 20 of the win's 40 fits under the cap (480 + 20 = 500).
			Assert.Equal(pvp + 20, profile.GetCurrencyAmount("Pvp"));
			run.Do("wait 3000", "tap menu_mobaVictory", "wait 1000", "tap menu_mobaVictory", "wait 2000");
			Assert.Contains("\"(500 / 500 menu.common_timeperiod_perweek)\"", HubRun.Screen);
			// The cap trims the amount granted but leaves the reward data unchanged.
			Assert.Equal(amount, win.PvPCurrency);
		}

		[Fact]
		public void AcceptingAFriendsInvitationJoinsHisLobbyAsAGuest()
		{
			using var run = new HubRun("RootMeta", "JournalToday");
			// The invite is placed straight into the MOBA data component, and that alone brings up
			// the invitation menu.
			run.World.GetGlobalComponent<MOBADataComponent>().Invites.Add(new MOBADataComponent.GroupPlayInvite { roomId = "room-bruno", owner = "Bruno", ownerFedId = "friend-bruno" });
			Assert.Contains("tf_owner visible (50, 160) \"Bruno\"", run.Shows("menu_mobaInvitation"));
			run.Do("tap menu_mobaInvitation/btn_accept", "wait 500");
			var lobby = Until("MobaLobby menu_mobaLobby visible");
			// As a guest, the owner holds slot 0 and the player (Aria) holds slot 1.
			Assert.Contains("tf_name_0 visible (-230, 95) \"Bruno\"", lobby);
			Assert.Contains("tf_name_1 visible (-658, 400) \"Aria\"", lobby);
			Assert.DoesNotContain("menu_mobaInvitation", lobby);
		}

		[Fact]
		public void AFoundMatchNotReadiedInTimeIsDropped()
		{
			using var run = Lobby();
			run.Do("tap btn_battle", "wait 500", "tap ui_genericAlert/btn_confirm");
			run.Shows("menu_mobaMatchmaking");
			// For 21 seconds no ready is tapped; after that the match screen is gone and the queue
			// widget is hidden.
			run.Do("wait 21000");
			Assert.DoesNotContain("menu_mobaMatchmaking", HubRun.Screen);
			Assert.Contains("MobaWidget mc_mobaWidget hidden", HubRun.Screen);
		}

		/// <summary>The found match's close button leaves the queue (the back key can't): back on Main, the queue's widget gone.</summary>
		[Fact]
		public void AFoundMatchIsLeftByItsCloseButton()
		{
			using var run = Lobby();
			run.Do("tap btn_battle", "wait 500", "tap ui_genericAlert/btn_confirm");
			run.Shows("menu_mobaMatchmaking");
			// Do's returned text is empty, meaning the close tap reported nothing.
			Assert.Equal("", run.Do("tap menu_mobaMatchmaking/btn_close", "wait 500"));
			Assert.DoesNotContain("menu_mobaMatchmaking", HubRun.Screen);
			Assert.Contains("MobaWidget mc_mobaWidget hidden", HubRun.Screen);
		}

		[Fact]
		public void ASoloQueueLosesAndTheDefeatLeadsToThePvpShop()
		{
			using var run = Lobby();
			run.Do("tap btn_battle", "wait 500", "tap ui_genericAlert/btn_confirm");
			run.Shows("menu_mobaMatchmaking");
			run.Do("tap btn_ready");
			run.Shows("menu_mobaChampionSelection");
			run.Do("tap list_champions/holder/item_1", "wait 300", "tap btn_battle");
			run.Shows("menu_MOBAhelp", 15000);
			run.Do("tap menu_MOBAhelp/btn_ok");
			run.Shows("menu_mobaDefeat", 30000);
			// back during the intro, before the countdown runs
			Assert.DoesNotContain("error", run.Do("key back", "wait 500"));
			run.Do("wait 3000", "tap menu_mobaDefeat", "wait 1000", "tap menu_mobaDefeat", "wait 2000");
			// A defeat grants 15 toward the weekly cap.
			Assert.Contains("\"(15 / 500 menu.common_timeperiod_perweek)\"", HubRun.Screen);
			run.Do("tap btn_continue", "wait 1500", "tap btn_pvpShop");
			Assert.Contains("RootMeta root visible", run.Shows("menu_shop"));
		}

		[Fact]
		public void AGuildMemberWhoIsAnOnlineFriendJoinsFromTheGuildTab()
		{
			// the data's guild (Ember Guard): Bruno, Emil, Dora
			using var run = Lobby();
			// Filter tab item_1 is the guild tab, and Dora appearing shows that its list has
			// loaded.
			run.Do("tap list_filterTabs/holder/item_1", "wait 300");
			Until("\"Dora\"");
			// Row 0 of the guild tab is the online friend, so the invite fills slot 1 exactly as
			// it does from the friends tab.
			run.Do("tap list_players/holder/item_0/btn_available", "wait 500");
			Until("tf_name_1 visible (-658, 400) \"Bruno\"");
		}
	}
}
