using Game;
using Xunit;

namespace Tests.Jobs.Hub
{
	/// <summary>U2: the SocialHub of RootSocialHub: its buttons, tabs and the room triggers the host raises through HudComponent.</summary>
	[Collection("Engine")]
	public sealed class SocialHubTests
	{
		static HubRun StartSocialHub()
		{
			var run = new HubRun("RootSocialHub", "JournalToday");
			run.Do("tap menu_journal_today/btn_close", "wait 1500");
			run.Shows("PushNotification");
			run.Do("tap menu_pushNotification/btn_cancel", "wait 1000");
			return run;
		}

		[Fact]
		public void FeatureButtonsAndTabsOpenTheirMenus()
		{
			using var run = StartSocialHub();
			run.Do("tap btn_summons", "wait 1000");
			Assert.Contains("Gacha menu_gacha visible", run.Shows("Gacha"));
			run.Do("tap btn_home", "wait 1000", "tap btn_moba", "wait 1000");
			Assert.Contains("MobaModeSelection menu_mobaModeSelection visible", run.Shows("MobaModeSelection"));
			run.Do("tap btn_home", "wait 1000", "tap btn_tab4", "wait 1000");
			Assert.Contains("Guild menu_guild visible", run.Shows("Guild"));
		}

		[Fact]
		public void RoomTriggersOfTheHostOpenTheRoomsMenusOnlyWhileTheHubIsOnTop()
		{
			using var run = StartSocialHub();
			var hud = run.World.SceneComponents.GetChildByName("UI").GetComponent<HudComponent>();
			hud.OnPressSocialHUBFeature("adventure_table");
			run.Do("wait 1000");
			Assert.Contains("Adventure menu_adventure visible", run.Shows("Adventure"));

			// Not on top: the bar trigger is ignored.
			hud.OnPressSocialHUBFeature("bar");
			run.Do("wait 500");
			Assert.DoesNotContain("Social menu_social", HubRun.Screen);

			run.Do("tap btn_home", "wait 1000");
			hud.OnPressSocialHUBFeature("bar");
			run.Do("wait 1000");
			Assert.Contains("Social menu_social visible", run.Shows("Social"));
		}
	}
}
