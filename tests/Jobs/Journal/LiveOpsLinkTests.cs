/*
 * Feeds live-ops links to PopUpsComponent.Show on a hub opened at JournalToday and checks what
 * follows. For "iap:" links it compares currency changes with crm prices and quantities. For
 * "goto:" links it checks the screen text, and for unknown kinds it checks that nothing changed.
 * The bare-prefix test instead reaches the link through the developer cheat menu.
 */
using Game;
using Ixtarex.Engine;
using Tests.Jobs.Hub;
using Tests.Jobs.Meta;
using Xunit;

namespace Tests.Jobs.Journal
{
	/// <summary>
	/// LiveOpsBridge: a live-ops popup closed on its link (PopUpsComponent.PopupRedirection, as the engine raises it) buys an
	/// "iap:" item through the profile or opens the screen a "goto:" link names.
	/// </summary>
	[Collection("Engine")]
	public sealed class LiveOpsLinkTests
	{
		/// <summary>
		/// Each test advances frames with a wait after this so the redirect can take effect.
		/// </summary>
		static void Follow(HubRun run, string link) => run.World.GetGlobalComponent<PopUpsComponent>().Show(link);

		[Fact]
		public void AnIapLinkBuysTheItemItNamesAndRealMoneyIsAnsweredUnpaid()
		{
			using var run = HubTabJobsTests.OpenTab("btn_tab0", "JournalToday");
			var profile = run.World.GetProfile();
			var crm = run.World.CRM.GetUserComponent<GameCrmComponent>();
			// Both balances are captured first so price and granted quantity are checked as deltas
			// from crm configuration.
			int hard = (int)profile.GetCurrencyAmount("Hard"), soft = (int)profile.GetCurrencyAmount("Soft");

			Follow(run, "iap:Soft");
			run.Do("wait 1000");
			Assert.Contains("\"menu.shop_item_purchased\"", HubRun.Screen);
			// The price comes from crm.Entries and the amount granted from the offline store item,
			// so both sides of the trade are checked.
			Assert.Equal(hard - crm.Entries["Soft"].Price, (int)profile.GetCurrencyAmount("Hard"));
			Assert.Equal(soft + crm.GetOfflineStoreItem("Soft").Quantity, (int)profile.GetCurrencyAmount("Soft"));

			run.Do("tap ui_genericAlert/btn_confirm", "wait 500");
			// gems_small ends in the canceled alert, and Hard stays at its value after the first
			// purchase.
			Follow(run, "iap:gems_small");
			run.Do("wait 1000");
			Assert.Contains("\"menu.error_transaction_canceled_body\"", HubRun.Screen);
			Assert.Equal(hard - crm.Entries["Soft"].Price, (int)profile.GetCurrencyAmount("Hard"));
		}

		/// <summary>A developer's WelcomeRedirection offers the bare "iap:" prefix: it names no item, and the purchase is refused.</summary>
		[Fact]
		public void TheBareIapPrefixNamesNoItemAndIsRefused()
		{
			using var run = new HubRun("RootMeta", "JournalToday", p => { p["IsDeveloper"] = true; p["ShowCheatMenus"] = true; });
			run.Do("tap menu_journal_today/btn_close", "wait 1500", "tap menu_pushNotification/btn_cancel", "wait 1000");
			// The redirection list follows the order of LiveOpsRedirections' string constants, so
			// the index of "iap:" picks its list item.
			int iap = UserInterface.Utilities.ReflectionUtilities.GetConstantsValues<string>(typeof(UserInterface.Config.LiveOpsRedirections)).IndexOf("iap:");
			run.Do("tap menu_main/btn_cheat", "wait 1000", "tap btn_welcomeRedirection", "wait 1000", "tap list_langugages/item_" + iap, "wait 300", "tap menu_language/btn_confirm", "wait 1500");
			Assert.Contains("\"menu.error_transaction_failed_limit_title\"", HubRun.Screen);
			Assert.Empty(run.World.GetProfile().Purchases);
		}

		/// <summary>
		/// Each row pairs a link with one line expected in the screen dump. The playerguide link
		/// carries two extra ':'-separated values.
		/// </summary>
		[Theory]
		[InlineData("goto:menu_inbox", "Inbox menu_inbox visible")]
		[InlineData("goto:menu_missions", "Challenge menu_challenge visible")]
		[InlineData("goto:menu_achievements", "Achievements menu_achievements visible")]
		[InlineData("goto:menu_playerguide:1:1", "tf_hint visible (0, 0) \"guide.leagues_1\"")]
		[InlineData("goto:menu_tower", "Tower menu_tower visible")]
		[InlineData("goto:menu_shop_bundles", "tf_name visible (45, 90) \"shop.hero_bundle\"")]
		[InlineData("goto:menu_promote", "Sprite mc_evolution visible (0, 86)")]
		public void AGotoLinkOpensTheScreenItNames(string link, string line)
		{
			using var run = HubTabJobsTests.OpenTab("btn_tab0", "JournalToday");
			Follow(run, link);
			run.Do("wait 1500");
			Assert.Contains(line, HubRun.Screen);
		}

		/// <summary>Redirect knows no research kind: "goto:menu_research" (or "exit:") changes no screen.</summary>
		[Theory]
		[InlineData("goto:menu_research")]
		[InlineData("exit:")]
		public void ALinkOfNoKnownKindChangesNothing(string link)
		{
			using var run = HubTabJobsTests.OpenTab("btn_tab0", "JournalToday");
			string before = HubRun.Screen;
			Follow(run, link);
			run.Do("wait 1000");
			// Besides no research screen, the journal must still be visible and no purchase
			// recorded.
			Assert.DoesNotContain("menu_research", HubRun.Screen);
			Assert.Contains("JournalToday menu_journal_today visible", HubRun.Screen);
			Assert.Empty(run.World.GetProfile().Purchases);
		}
	}
}
