using Game;
using Xunit;

namespace Tests.Jobs.Hub
{
	/// <summary>The Main hub of RootMeta, its buttons, tabs, top bar and back key, run as the program runs it.</summary>
	[Collection("Engine")]
	public sealed class MainHubTests
	{
		/// <summary>Starts the hub and answers what its first focus shows: the daily login (JournalToday) and the push notification prompt.</summary>
		static HubRun StartHub()
		{
			var run = new HubRun("RootMeta", "JournalToday");
			run.Do("tap menu_journal_today/btn_close", "wait 1500");
			run.Shows("PushNotification");
			run.Do("tap menu_pushNotification/btn_cancel", "wait 1000");
			return run;
		}

		[Fact]
		public void FirstFocusClaimsTheDailyLoginAndTheButtonsAndTabsOpenTheirMenus()
		{
			using var run = StartHub();
			var profile = run.World.GetProfile();
			Assert.Equal(4, profile.DailyLogin["main"].CurrentRewardIdx);

			run.Do("tap btn_shop", "wait 1000");
			Assert.Contains("ShopView menu_shop visible", run.Shows("ShopView"));
			run.Do("tap btn_home", "wait 1000");
			run.Do("tap btn_tab1", "wait 1000");
			Assert.Contains("Inbox menu_inbox visible", run.Shows("Inbox"));
			run.Do("key back", "wait 1000", "tap btn_tab2", "wait 1000");
			Assert.Contains("DailyQuests menu_dailyQuests visible", run.Shows("DailyQuests"));
		}

		/// <summary>The challenge widget and Rewards: the Awarded challenge of quests.json is claimed once, its hero shown on Rewards and added to the profile.</summary>
		[Fact]
		public void ClaimingTheAwardedChallengeShowsItsRewardsAndGrantsThemOnce()
		{
			using var run = StartHub();
			var profile = run.World.GetProfile();
			int heroes = profile.Heroes.Count;

			run.Do("tap btn_challenge/btn_claim", "wait 1000");
			// The opening sequence plays when no one taps: its buttons come in last.
			Assert.Contains("Sprite mc_btnHolder hidden", run.Shows("Rewards"));
			run.Do("wait 3000");
			Assert.Contains("ChampionPortraitItem mc_championPortrait visible", HubRun.Screen);
			Assert.Equal(heroes + 1, profile.Heroes.Count);

			run.Do("tap menu_rewards/btn_close", "wait 1000");
			Assert.Contains("Main menu_main visible", HubRun.Screen);
			Assert.DoesNotContain("SimpleButton btn_claim visible", HubRun.Screen);
		}

		/// <summary>The notification banner: a mode the host unlocks is announced; its Go button opens the mode.</summary>
		[Fact]
		public void TheBannerOfANewlyUnlockedModeOpensThatMode()
		{
			using var run = StartHub();
			run.World.GetProfile().UnlockMode(LevelType.Tower, null);
			run.Do("wait 1000");
			var screen = run.Shows("ui_notification");
			Assert.Contains("\"notification.new_game_mode\"", screen);
			run.Do("tap ui_notification/btn_action", "wait 1000");
			Assert.Contains("Tower menu_tower visible", run.Shows("Tower"));
			Assert.Contains("SoloModes menu_SoloModes hidden", HubRun.Screen);
			// A banner shown after a tapped one keeps its own four seconds.
			run.World.GetProfile().UnlockMode(LevelType.Rivals, null);
			run.Do("wait 3000");
			Assert.Contains("NotificationManager ui_notification visible", HubRun.Screen);
		}

		/// <summary>MinimizedChat: shown on the hub for a OneParty legal profile only; it opens Chat.</summary>
		[Fact]
		public void TheMinimizedChatOfAOnePartyProfileOpensTheChat()
		{
			using (var adult = StartHub())
			{
				Assert.Contains("MinimizedChat ui_minimizedChat hidden", HubRun.Screen);
			}
			using var run = new HubRun("RootMeta", "JournalToday", p => p["MyLegalProfile"] = "OneParty");
			run.Do("tap menu_journal_today/btn_close", "wait 1500");
			run.Shows("PushNotification");
			run.Do("tap menu_pushNotification/btn_cancel", "wait 1000", "tap ui_minimizedChat/icon_chat", "wait 1500");
			Assert.Contains("Chat menu_chat visible", run.Shows("Chat"));
		}

		/// <summary>
		/// FreemiumBar MOBA queue widget: while the host searches a match the bar shows the search on the next screen; its close
		/// button leaves the queue. The queue is started the way MobaLobby's Battle starts it (MobaModeSelection is issue 11's).
		/// </summary>
		[Fact]
		public void TheQueueWidgetShowsWhileSearchingAndItsCloseLeavesTheQueue()
		{
			using var run = StartHub();
			var matchmaking = run.World.GetGlobalComponent<GameMatchmakingComponent>();
			var root = (UserInterface.Managers.RootManager)Ixtarex.Engine.ConsoleScreen.Find(Ixtarex.Engine.ConsoleScreen.ActiveStage, "root");
			root.GetBridge<UserInterface.Bridges.MOBA.MobaBridge>().GetQueueRequest();
			run.Do("tap btn_shop", "wait 300");
			Assert.Contains("MobaWidget mc_mobaWidget visible", HubRun.Screen);
			Assert.Contains("tf_estimatedTime visible (244.5, 19) \"Searching...\"", HubRun.Screen);

			run.Do("tap mc_mobaWidget/btn_close", "wait 300");
			Assert.Equal(GameMatchmakingComponent.MultiplayerLobbyState.None, matchmaking.CurrentLobbyState);
			Assert.Contains("MobaWidget mc_mobaWidget hidden", HubRun.Screen);
		}

		[Fact]
		public void BackKeyOnTheHubAsksToLeaveTheGame()
		{
			using var run = StartHub();
			run.Do("key back", "wait 500");
			var screen = run.Shows("GenericAlert");
			Assert.Contains("\"android.STR_EXIT_GAME_AND\"", screen);
		}
	}
}
