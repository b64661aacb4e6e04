/*
 * Each test opens Setting on one tab, sometimes with the profile's MyLegalProfile replaced in a
 * copy of the data. It then checks the screen dump together with the world's components, browser
 * and server state. Two tests change static engine state: LocalStorage.DefaultPath and
 * SocialComponent.TestSignedInAccounts. Each resets it in a finally block so that later tests in
 * the Engine collection start without it.
 */
using System.IO;
using Game;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Jobs.Hub
{
	/// <summary>Setting, opened from the top bar of the hub; tabs are items 0 General, 1 Language, 2 About.</summary>
	[Collection("Engine")]
	public sealed class SettingTests
	{
		/// <summary>
		/// tab is a list item name; for example, "item_1" taps menu_setting/list_tabs/item_1, the
		/// Language tab. A null legalProfile passes no edit, so HubRun loads the default data
		/// folder without copying it.
		/// </summary>
		static HubRun OpenSetting(string tab, string legalProfile = null)
		{
			var run = new HubRun("RootMeta", "JournalToday", legalProfile == null ? null : p => p["MyLegalProfile"] = legalProfile);
			run.Do("tap menu_journal_today/btn_close", "wait 1500");
			run.Shows("PushNotification");
			run.Do("tap menu_pushNotification/btn_cancel", "wait 1000", "tap btn_settings", "wait 1000", "tap menu_setting/list_tabs/" + tab, "wait 500");
			return run;
		}

		[Fact]
		public void ChangingTheLanguageReloadsTheHubWithTheNewStrings()
		{
			// A fresh temporary file lets the chosen language survive into the second run within
			// this test but into no other test.
			Ixtarex.Engine.LocalStorage.DefaultPath = Path.Combine(Tests.Engine.Frames.TempDir(), "localstorage.json");
			try
			{
				using (var run = OpenSetting("item_1"))
				{
					run.Do("tap btn_language1", "wait 500");
					Assert.Contains("\"settings.popup_change_language_title\"", HubRun.Screen);
					run.Do("tap ui_genericAlert/btn_confirm", "wait 3000");

					// Confirming reloads the hub, so the test waits for Main before reading the
					// language.
					var screen = run.Shows("Main");
					Assert.Equal("fr", run.World.Localization.Language.LanguageCode);
					Assert.Contains("\"Boutique\"", screen);
				}

				// the language is kept: a new start shows the French strings with no language prompt
				using var again = new HubRun("RootMeta", "Main");
				// This run reads the same LocalStorage path, which is why the language is still fr
				// and no prompt is needed.
				Assert.Equal("fr", again.World.Localization.Language.LanguageCode);
				Assert.False(again.World.Localization.LanguagePromptNeeded);
				Assert.Contains("\"Boutique\"", HubRun.Screen);
			}
			finally
			{
				Ixtarex.Engine.LocalStorage.DefaultPath = null;
			}
		}

		[Fact]
		public void CancellingTheLanguagePromptKeepsTheLanguage()
		{
			using var run = OpenSetting("item_1");
			run.Do("tap btn_language1", "wait 500", "tap ui_genericAlert/btn_cancel", "wait 3000");

			Assert.Equal("en", run.World.Localization.Language.LanguageCode);
			Assert.Contains("Setting menu_setting visible", HubRun.Screen);
		}

		[Fact]
		public void GeneralTogglesNotificationsAndCustomerCareOpensTheBrowser()
		{
			using var run = OpenSetting("item_0");
			var preferences = run.World.GetGlobalComponent<Game.GamePreferencesComponent>();
			// The value is read first so that the toggle check holds whatever default the data
			// gives.
			bool before = preferences.EnableNotifications;
			run.Do("tap mc_notificationCheckBox", "wait 300");
			Assert.Equal(!before, preferences.EnableNotifications);
			run.Do("tap list_social/item_0", "wait 300");
			Assert.Contains(run.World.Browser.CustomerCareUrl, run.World.Browser.OpenedUrls);
			Assert.Contains("SocialNetworkButton btn_facebook hidden", HubRun.Screen);
			// The data's device (Gen7) is offered power saving; turning it on overwrites the generation.
			run.Do("tap mc_graphicsCheckBox", "wait 300");
			Assert.True(preferences.PowerSavingMode);
			Assert.Equal(LegacyPerformanceProfileComponent.Generation.Gen6, run.World.GetGlobalComponent<GameLegacyPerformanceProfileComponent>().CurrentGeneration);
		}

		/// <summary>A drag of the music handle sets the volume while it moves; the lift saves it, and the reopened tab shows it.</summary>
		[Fact]
		public void DraggingTheMusicSliderSavesTheVolumeShownOnReopening()
		{
			using var run = OpenSetting("item_0");
			var preferences = run.World.GetGlobalComponent<Game.GamePreferencesComponent>();
			// The volume starts at 1 (as SFX still shows), so a drag of -0.4 gives 1 − 0.4 = 0.6.
			// The key back closes Setting before the saved value is read.
			run.Do("drag cmp_musicVolume/mc_handle -0.4 0", "wait 300", "key back", "wait 1000");
			Assert.Equal(0.6f, preferences.MusicVolume, 3);
			Assert.Equal(1f, preferences.SFXVolume);

			run.Do("tap btn_settings", "wait 1000", "tap menu_setting/list_tabs/item_0", "wait 500");
			// The reopened tab places the handle from the saved volume, so its X equals 0.6 to
			// three decimals.
			Assert.Equal(0.6f, Ixtarex.Engine.ConsoleScreen.Find(Ixtarex.Engine.ConsoleScreen.ActiveStage, "cmp_musicVolume/mc_handle").X, 3);
		}

		[Fact]
		public void SocialSignInOfferedToAT2ProfileAnswersNotSignedIn()
		{
			// With no test-signed-in account, the T2 profile's sign-in answers NotSignedIn.
			using var run = OpenSetting("item_0", "T2");
			run.Do("tap btn_facebook", "wait 2000");
			Assert.Contains("\"menu.settings_facebook_connect_body_NotSignedIn\"", HubRun.Screen);
		}

		/// <summary>
		/// AccountConflict: a social account signed in on the device (a test's own call; otherwise sign-in answers not signed in)
		/// that the platform has linked to another player shows both profiles; keeping this one moves the link at the server stand-in.
		/// </summary>
		[Theory]
		[InlineData("mc_newProfile/btn_action", "SUCCESS", true)]
		[InlineData("btn_cancel", "Invalid", false)]
		public void ASocialAccountLinkedToAnotherPlayerAsksWhichToKeepAndOnlyKeepingThisOneMovesTheLink(string choice, string result, bool moved)
		{
			// Registers fb-fay as the device's signed-in Facebook account; this is static, so the
			// finally block clears it.
			Ixtarex.Engine.SocialComponent.TestSignedInAccounts[Ixtarex.Engine.Sns.FACEBOOK] = "fb-fay";
			try
			{
				using var run = OpenSetting("item_0", "T2");
				PlatformServer.Account fay, me;
				// Giving player-fay the facebook:fb-fay password links the social account to that
				// player. The lock on the server state is also taken at the final check.
				lock (run.Server)
				{
					fay = run.Server.Accounts["player-fay"];
					fay.Passwords["facebook:fb-fay"] = "fb-fay";
					me = run.Server.FindAccount(run.World.Authentication.Session.Credential.ToString());
				}
				run.Do("tap btn_facebook");
				// Fay's name on screen shows that the conflict menu has loaded both profiles.
				Tests.Engine.Frames.RunUntil(() => HubRun.Screen.Contains("\"Fay\""));
				Assert.Contains("\"menu.settings_facebook_conflict_body_ConflictPreviousLinked\"", HubRun.Screen);
				Assert.Contains("\"" + run.World.GetProfile().PlayerName + "\"", HubRun.Screen);

				run.Do("wait 500", "tap menu_accountConflict/" + choice);
				Tests.Engine.Frames.RunUntil(() => HubRun.Screen.Contains("\"menu.settings_facebook_connect_body_" + result + "\""));
				// When kept, the link moves from fay to me; when cancelled, fay keeps it and me
				// has none.
				lock (run.Server) Assert.Equal((!moved, moved), (fay.Passwords.ContainsKey("facebook:fb-fay"), me.Passwords.ContainsKey("facebook:fb-fay")));
			}
			finally
			{
				Ixtarex.Engine.SocialComponent.TestSignedInAccounts.Clear();
			}
		}

		[Fact]
		public void AboutOpensLegalPagesInTheBrowserAndCreditsListTheData()
		{
			using var run = OpenSetting("item_2");
			// Together, these two taps must open the privacy policy URL and then the Credits
			// screen.
			run.Do("tap btn_legal0", "wait 500", "tap btn_legal4", "wait 1000");

			Assert.Contains(run.World.Browser.PrivacyPolicyUrl, run.World.Browser.OpenedUrls);
			var credits = JObject.Parse(File.ReadAllText(Path.Combine(run.DataDir, "credits.json")));
			var screen = run.Shows("Credits");
			foreach (var line in credits["Lines"])
			{
				Assert.Contains("\"" + (string)line + "\"", screen);
			}
		}
	}
}
