using Game;
using Xunit;

namespace Tests.Jobs.Hub
{
	/// <summary>U2: the SocialHub of RootSocialHub: its buttons, tabs and the room triggers the host raises through HudComponent.</summary>
	[Collection("Engine")]
	public sealed class SocialHubTests
	{
		static HubRun StartSocialHub(string legalProfile = null)
		{
			var run = new HubRun("RootSocialHub", "JournalToday", legalProfile == null ? null : p => p["MyLegalProfile"] = legalProfile);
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

		/// <summary>U2 COPPA alert, then U36 CoppaLegalPlayerConnectFacebook once the profile turns Standard (its anniversary notice).</summary>
		[Fact]
		public void ARestrictedPlayerIsToldOnceAndOnTurningStandardIsOfferedTheLegalPrompt()
		{
			using var run = StartSocialHub("Restricted");
			run.Do("wait 1500");
			Assert.Contains("\"menu.ageGating_coppa_popup_under_13_body\"", run.Shows("ui_genericAlert"));
			run.Do("tap ui_genericAlert/btn_confirm", "wait 500");

			var profile = run.World.GetProfile();
			profile.MyLegalProfile = PlayerProfileComponent.LegalProfile.Standard;
			profile.HasLegalProfileChanged = true;
			run.Do("tap btn_shop", "wait 1000", "tap btn_home", "wait 2000");
			Assert.Contains("\"menu.ageGating_coppa_popup_anniversary_1_gdpr_body\"", HubRun.Screen);
			run.Do("tap ui_genericAlert/btn_confirm", "wait 1000");
			Assert.Contains("CoppaLegalPlayerConnectFacebook", run.Shows("CoppaLegalPlayerConnectFacebook"));
			Assert.False(profile.HasLegalProfileChanged);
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
