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

			// The first tap takes the focus from the field, which enables Confirm.
			run.Do("type tf_input Dingbat", "tap menu_changeName/btn_confirm", "tap menu_changeName/btn_confirm");
			Tests.Engine.Frames.RunUntil(() => !HubRun.Screen.Contains("- ChangeName"));
			Assert.Contains("\"menu.error_changeName_profanity_body\"", HubRun.Screen);
			Assert.Equal(before, profile.PlayerName);
			Assert.Contains("ChangeName menu_changeName visible", HubRun.Screen);
		}
	}
}
