using Game;
using Xunit;

namespace Tests.Jobs.Hub
{
	/// <summary>U39 developer menus (the data's ShowCheatMenus) and U36 ChangeName reached from the Cheat menu's QA tab.</summary>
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
				run.Do("tap btn_skipProgression", "wait 1000");
				Assert.Contains("SkipProgression", run.Shows("SkipProgression"));
			}
			using (var run = StartHub(false))
			{
				Assert.Contains("SimpleButton btn_cheat hidden", HubRun.Screen);
				Assert.Contains("error: no visible object btn_cheat", run.Do("tap btn_cheat"));
			}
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

			run.Do("type tf_input Brightblade", "tap menu_changeName/btn_confirm", "wait 1000");
			Assert.Equal("Brightblade", profile.PlayerName);
			Assert.DoesNotContain("ChangeName menu_changeName visible", HubRun.Screen);
		}
	}
}
