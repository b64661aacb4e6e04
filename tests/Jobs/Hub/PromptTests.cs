using Game;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Jobs.Hub
{
	/// <summary>The hub's first-focus prompts: PushNotification, then (once asked, for a player past mission 2-7) RatingThisGame.</summary>
	[Collection("Engine")]
	public sealed class PromptTests
	{
		/// <summary>The rating prompt is the Android one on a device of the data whose platform is Android.</summary>
		[Theory]
		[InlineData("STEAM", "menu_ratingApps", "menu.apprating_popup_title")]
		[InlineData("Android", "menu_ratingAppsAndroid", "android.RATEGAME_TITLE")]
		public void AfterThePushPromptTheNextHubLoadAsksForARatingThatOpensTheStoreReview(string platform, string name, string title)
		{
			using var run = new HubRun("RootMeta", "JournalToday", p => { ((JArray)p["CompletedMissions"]).Add("SP_ADVENTURE/2/7/0"); p["Device"]["Platform"] = platform; });
			run.Do("tap menu_journal_today/btn_close", "wait 1500");
			run.Shows("PushNotification");
			run.Do("tap menu_pushNotification/btn_confirm", "wait 1000");
			Assert.False(run.World.GetGlobalComponent<GameNativeNotificationComponent>().ShouldAskForPushNotifications());

			// A language change reloads the hub: Main's first focus again.
			run.Do("tap btn_settings", "wait 1000", "tap menu_setting/list_tabs/item_1", "wait 500", "tap btn_language1", "wait 500", "tap ui_genericAlert/btn_confirm", "wait 4000");
			Assert.Contains("\"" + title + "\"", run.Shows(name));
			run.Do("tap " + name + "/btn_link", "wait 500");
			Assert.Contains(run.World.Browser.GameReviewUrl, run.World.Browser.OpenedUrls);
		}

		[Fact]
		public void APlayerBeforeMission27IsNotAskedForARating()
		{
			using var run = new HubRun("RootMeta", "JournalToday");
			run.Do("tap menu_journal_today/btn_close", "wait 1500");
			run.Shows("PushNotification");
			run.Do("tap menu_pushNotification/btn_cancel", "wait 1000");
			run.Do("tap btn_settings", "wait 1000", "tap menu_setting/list_tabs/item_1", "wait 500", "tap btn_language1", "wait 500", "tap ui_genericAlert/btn_confirm", "wait 4000");
			var screen = run.Shows("Main");
			Assert.DoesNotContain("RatingThisGame", screen);
			Assert.DoesNotContain("PushNotification menu_pushNotification visible", screen);
		}
	}
}
