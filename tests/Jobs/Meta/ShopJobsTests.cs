using System.Linq;
using Game;
using Tests.Jobs.Hub;
using Xunit;

namespace Tests.Jobs.Meta
{
	/// <summary>U22: the shop of RootMeta, its tabs from the CRM configuration and its purchases, run as the program runs it.</summary>
	[Collection("Engine")]
	public sealed class ShopJobsTests
	{
		/// <summary>Starts the hub, closes what its first focus shows and opens the shop.</summary>
		static HubRun OpenShop(System.Action<Newtonsoft.Json.Linq.JObject> editProfile = null)
		{
			var run = new HubRun("RootMeta", "JournalToday", editProfile);
			run.Do("tap menu_journal_today/btn_close", "wait 1500");
			run.Shows("PushNotification");
			run.Do("tap menu_pushNotification/btn_cancel", "wait 1000", "tap btn_shop", "wait 1500");
			run.Shows("ShopView");
			return run;
		}

		static void Buy(HubRun run, string item)
		{
			run.Do("tap menu_shop/" + item + "/btn_purchase", "wait 500", "tap ui_genericAlert/btn_confirm", "wait 1000");
		}

		[Fact]
		public void BuyingWithHardCurrencyPaysThePriceAndShowsTheRewards()
		{
			using var run = OpenShop();
			var profile = run.World.GetProfile();
			var crm = run.World.CRM.GetUserComponent<GameCrmComponent>();
			Assert.Contains("\"menu.shop_tab_blackmarket\"", HubRun.Screen);
			int hard = (int)profile.GetCurrencyAmount("Hard"), soft = (int)profile.GetCurrencyAmount("Soft");

			Buy(run, "item_1");
			Assert.Contains("\"menu.shop_item_purchased\"", HubRun.Screen);
			run.Do("tap ui_genericAlert/btn_confirm", "wait 1500");

			Assert.Contains("Rewards menu_rewards visible", run.Shows("Rewards"));
			Assert.Equal(hard - crm.Entries["Soft"].Price, (int)profile.GetCurrencyAmount("Hard"));
			Assert.Equal(soft + crm.GetOfflineStoreItem("Soft").Quantity, (int)profile.GetCurrencyAmount("Soft"));
		}

		[Fact]
		public void BlackMarketSlotIsPaidInSoftCurrencyAndTheTopBarDrops()
		{
			using var run = OpenShop();
			var profile = run.World.GetProfile();
			var slot = profile.BlackMarket.Slots[1];
			int soft = (int)profile.GetCurrencyAmount("Soft");

			run.Do("tap menu_shop/list_tabs/item_3", "wait 800");
			Buy(run, "item_1");
			run.Do("tap ui_genericAlert/btn_confirm", "wait 1500");

			Assert.Equal(soft - slot.Item.SellPrice, (int)profile.GetCurrencyAmount("Soft"));
			Assert.True(slot.Bought);
			Assert.Contains("Rewards menu_rewards visible", run.Shows("Rewards"));
		}

		[Fact]
		public void RealMoneyIsAnsweredUnpaidAndMissingCurrencyOpensThePopUp()
		{
			using var run = OpenShop(p => p["Currencies"]["Hard"] = 10);
			var profile = run.World.GetProfile();
			int hard = (int)profile.GetCurrencyAmount("Hard");

			run.Do("tap menu_shop/list_tabs/item_4", "wait 800");
			Buy(run, "item_0");
			Assert.Contains("\"menu.error_transaction_canceled_body\"", HubRun.Screen);
			Assert.Equal(hard, (int)profile.GetCurrencyAmount("Hard"));

			run.Do("tap ui_genericAlert/btn_confirm", "wait 500", "tap menu_shop/list_tabs/item_0", "wait 800");
			Buy(run, "item_1");
			Assert.Contains("NotEnoughCurrencyPopUp", run.Shows("NotEnoughCurrencyPopUp"));
			Assert.Equal(hard, (int)profile.GetCurrencyAmount("Hard"));
			Assert.DoesNotContain(profile.Purchases.Keys, k => k == "Soft" || k == "gems_small");
		}

		[Fact]
		public void StarterPackFromThePromoIsAnsweredUnpaidAfterACrmRefresh()
		{
			using var run = new HubRun("RootMeta", "JournalToday");
			run.Do("tap menu_journal_today/btn_close", "wait 1500");
			run.Shows("PushNotification");
			run.Do("tap menu_pushNotification/btn_cancel", "wait 1000", "tap btn_promo", "wait 1500");
			Assert.Contains("\"shop.starter_pack\"", run.Shows("ShopStarterPacks"));

			run.Do("tap menu_starterPacks/item_0/btn_purchase");
			Tests.Engine.Frames.RunUntil(() => HubRun.Screen.Contains("\"menu.error_transaction_unknown_title\""), 10000);
			Assert.Empty(run.World.GetProfile().Purchases);
		}
	}
}
