/*
 * Each test starts the hub through HubRun, dismisses the opening prompts, then drives the screen
 * with tap and wait commands and checks the dumped screen text. The challenge hint is checked
 * against the QuestionMarks topic read from the run's own database.json, so the expected strings
 * follow the data. The PowerUp help is paged forward and back by its counter text, then closed
 * back to its menu.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Jobs.Hub
{
	/// <summary>Hints (topic tips of the game database's QuestionMarks) and the paged Help, opened from the screens that offer them.</summary>
	[Collection("Engine")]
	public sealed class HelpTests
	{
		/// <summary>
		/// The first focus shows JournalToday and then PushNotification; Shows waits for the second
		/// prompt so its cancel tap is not sent before the prompt exists.
		/// </summary>
		static HubRun StartHub()
		{
			var run = new HubRun("RootMeta", "JournalToday");
			run.Do("tap menu_journal_today/btn_close", "wait 1500");
			run.Shows("PushNotification");
			run.Do("tap menu_pushNotification/btn_cancel", "wait 1000");
			return run;
		}

		[Fact]
		public void TheChallengeHintListsTheTipsOfItsTopic()
		{
			using var run = StartHub();
			run.Do("tap btn_challenge/mc_hitzone", "wait 1000", "tap btn_hint", "wait 1000");
			var screen = run.Shows("Hints");
			// No edits are passed, so DataDir is the default data folder the program loaded.
			var topic = JObject.Parse(File.ReadAllText(Path.Combine(run.DataDir, "database.json")))["QuestionMarks"]["missions"];
			Assert.Contains("\"" + (string)topic["TitleID"] + "\"", screen);
			foreach (var tip in topic["DescID"])
			{
				Assert.Contains("\"" + (string)tip + "\"", screen);
			}
		}

		[Fact]
		public void PowerUpHelpPagesForwardAndStopsAtTheFirstPage()
		{
			using var run = StartHub();
			run.Do("tap btn_champions", "wait 1000", "tap btn_powerUp", "wait 1500", "tap menu_champPowerUp/btn_help", "wait 1000");
			Assert.Contains("\"1/4\"", run.Shows("Help"));
			run.Do("tap menu_help/btn_next", "wait 1000");
			Assert.Contains("\"menu.help_powerUp_body_1\"", HubRun.Screen);
			Assert.Contains("\"2/4\"", HubRun.Screen);
			// From page 2 the first prev reaches 1/4; the second, at the first page, must leave it
			// at 1/4.
			run.Do("tap menu_help/btn_prev", "wait 1000", "tap menu_help/btn_prev", "wait 1000");
			Assert.Contains("\"1/4\"", HubRun.Screen);
			run.Do("tap menu_help/btn_close", "wait 1000");
			Assert.Contains("PowerUp menu_champPowerUp visible", HubRun.Screen);
		}
	}
}
