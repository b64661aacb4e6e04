/*
 * Runs TutorialManager's steps on the hub, rewriting tutorial.json before start-up so each test
 * picks which tutorials count as completed. It then taps through prompts, blockers and buttons. It
 * checks the shown text, the Hard balance and TutorialComponent's state. Every run goes through
 * StartWithTutorials and is disposed by using.
 */
using System.IO;
using Game;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Jobs.Hub
{
	/// <summary>The tutorial steps of tutorial.json run by TutorialManager on the hub, for a profile that has not completed them.</summary>
	[Collection("Engine")]
	public sealed class TutorialTests
	{
		/// <summary>
		/// With no arguments, Completed is empty and the first tutorial starts. With ids, those
		/// tutorials are skipped.
		/// </summary>
		static HubRun StartWithTutorials(params string[] completed)
		{
			return new HubRun("RootMeta", "TutorialManager", editData: dir =>
			{
				var path = Path.Combine(dir, "tutorial.json");
				var tutorial = JObject.Parse(File.ReadAllText(path));
				// Replaces the whole Completed array, so any ids already in the file are dropped
				// rather than merged.
				tutorial["Completed"] = new JArray(completed);
				File.WriteAllText(path, tutorial.ToString());
			});
		}

		[Fact]
		public void TheSummonTutorialHighlightsItsTargetGrantsItsRewardsAndRedirectsToPowerUp()
		{
			using var run = StartWithTutorials("tuto_first_battle");
			var profile = run.World.GetProfile();
			// Read before the tutorial so the reward is checked as a difference of 300, whatever
			// the starting balance.
			int hard = (int)profile.GetCurrencyAmount("Hard");
			run.Shows("ui_genericAlert");
			run.Do("wait 1000", "tap ui_genericAlert/btn_cancel", "wait 1000");
			Assert.Contains("\"tutorial.summon_tap\"", HubRun.Screen);
			// Searching only the text after the tutorialManager entry requires btn_gacha to be
			// listed under the tutorial overlay. If that entry is absent, IndexOf gives -1 and
			// Substring throws, failing the test.
			Assert.Contains("MainIconButton btn_gacha visible", HubRun.Screen.Substring(HubRun.Screen.IndexOf("TutorialManager tutorialManager")));

			run.Do("tap btn_gacha", "wait 1500");
			Assert.Contains("Gacha menu_gacha visible", HubRun.Screen);
			Assert.Contains("\"tutorial.summon_reward\"", HubRun.Screen);
			// Tapping the blocker completes the reward step, which grants the 300 Hard checked
			// next.
			run.Do("tap tutorialManager/mc_blocker", "wait 1500");
			Assert.Equal(hard + 300, (int)profile.GetCurrencyAmount("Hard"));

			Assert.Contains("\"tutorial.powerup_offer\"", run.Shows("TutorialContextualOption"));
			// Confirming the offer and then passing the last tip ends the chain on the power-up
			// screen.
			run.Do("tap menu_tutorialContextualOption/btn_confirm", "wait 1500", "tap tutorialManager/mc_blocker", "wait 1500");
			Assert.Contains("PowerUp menu_champPowerUp visible", HubRun.Screen);
			Assert.False(run.World.GetGlobalComponent<TutorialComponent>().IsTutorialRunning);
		}

		/// <summary>A new profile: the first tutorial's tips on the hub, then the next one's prompt; its skip leaves no tip on screen.</summary>
		[Fact]
		public void SkippingAtThePromptCompletesEveryTutorial()
		{
			using var run = StartWithTutorials();
			run.Do("wait 1000");
			Assert.Contains("\"tutorial.first_battle_welcome\"", HubRun.Screen);
			run.Do("tap tutorialManager/mc_blocker", "wait 1500");
			Assert.Contains("\"tutorial.first_battle_solo\"", HubRun.Screen);
			run.Do("tap tutorialManager/mc_blocker", "wait 1500");
			run.Shows("ui_genericAlert");
			// btn_confirm takes the skip here, unlike btn_cancel in the summon test.
			run.Do("wait 1000", "tap ui_genericAlert/btn_confirm", "wait 1500");
			Assert.Contains("TutorialManager tutorialManager hidden", HubRun.Screen);
			var tutorials = run.World.GetGlobalComponent<TutorialComponent>();
			Assert.False(tutorials.IsTutorialRunning);
			// tuto_powerup is marked completed although its steps never ran.
			Assert.Contains("tuto_powerup", tutorials.Completed);
			// Opening the shop checks that no overlay still blocks taps.
			run.Do("tap btn_shop", "wait 1000");
			Assert.Contains("ShopView menu_shop visible", HubRun.Screen);
		}
	}
}
