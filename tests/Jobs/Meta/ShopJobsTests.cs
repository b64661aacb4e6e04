/*
 * Runs the shop as a player would. OpenShop starts the hub with optional profile and data edits,
 * clears the first screens and opens ShopView. Buy taps an item's purchase button and confirms the
 * generic alert. Tests compare Hard, Soft, purchase counts and slot availability with crm prices,
 * black-market slot prices and upgrade costs. They also check which alert or popup answers
 * real-money, ad, capped or unaffordable items.
 */
using System.Linq;
using Game;
using Tests.Jobs.Hub;
using Xunit;

namespace Tests.Jobs.Meta
{
	/// <summary>The shop of RootMeta, its tabs from the CRM configuration and its purchases, run as the program runs it.</summary>
	[Collection("Engine")]
	public sealed class ShopJobsTests
	{
		/// <summary>Starts the hub, closes what its first focus shows and opens the shop.</summary>
		static HubRun OpenShop(System.Action<Newtonsoft.Json.Linq.JObject> editProfile = null, System.Action<string> editData = null)
		{
			// editProfile changes the starting profile JSON, and editData receives the data
			// directory before HubRun starts.
			var run = new HubRun("RootMeta", "JournalToday", editProfile, editData);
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
			// The expiry date the CRM component parsed must equal the one in the server's crm
			// data.
			Assert.Equal((System.DateTime)run.Server.Crm["expiry_date"], crm.MyExpiryDate);
			int hard = (int)profile.GetCurrencyAmount("Hard"), soft = (int)profile.GetCurrencyAmount("Soft");

			Buy(run, "item_1");
			Assert.Contains("\"menu.shop_item_purchased\"", HubRun.Screen);
			// The purchased alert must be confirmed before Rewards appears.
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
			// Slot index 1 is paired with list item_1 in the black-market tab and read before the
			// purchase.
			var slot = profile.BlackMarket.Slots[1];
			int soft = (int)profile.GetCurrencyAmount("Soft");

			run.Do("tap menu_shop/list_tabs/item_3", "wait 800");
			Buy(run, "item_1");
			run.Do("tap ui_genericAlert/btn_confirm", "wait 4000");

			Assert.Equal(soft - slot.Item.SellPrice, (int)profile.GetCurrencyAmount("Soft"));
			Assert.Contains("Rewards menu_rewards visible", run.Shows("Rewards"));

			// Leaving the tab and returning redraws the list. The bought slot's purchase button
			// must then take no mouse input.
			run.Do("tap menu_rewards/btn_close", "wait 1500", "tap menu_shop/list_tabs/item_2", "wait 800", "tap menu_shop/list_tabs/item_3", "wait 800");
			var button = (Ixtarex.Engine.UI.Flash.Display.InteractiveObject)Ixtarex.Engine.ConsoleScreen.Find(Ixtarex.Engine.ConsoleScreen.ActiveStage, "menu_shop/item_1/btn_purchase");
			Assert.False(button.MouseEnabled);
		}

		[Fact]
		public void ABundleWithTheSameHeroTwiceShowsOneEntryOfTwoCopies()
		{
			using var run = OpenShop(editData: dir =>
			{
				var path = System.IO.Path.Combine(dir, "crm.json");
				var crm = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(path));
				// Appends a copy of hero_bundle's last bundle item to crm.json, so the bundle
				// lists the same hero twice.
				var items = (Newtonsoft.Json.Linq.JArray)crm["iap_store"]["items"].First(i => (string)i["entry_id"] == "hero_bundle")["bundle_items"];
				items.Add(items.Last.DeepClone());
				System.IO.File.WriteAllText(path, crm.ToString());
			});

			run.Do("tap menu_shop/list_tabs/item_4", "wait 800");

			var bundle = HubRun.Screen;
			// One mage_water name with an x2 amount shows that the two copies are merged into one
			// entry.
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(bundle, "\"mage_water\""));
			Assert.Contains("tf_amount visible (120, 90) \"x2\"", bundle);
		}

		[Fact]
		public void RealMoneyIsAnsweredUnpaidAndMissingCurrencyOpensThePopUp()
		{
			// Hard is set to 10 so the later gem-priced item cannot be paid.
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
			// Purchases is keyed by entry id, and neither refused item may appear in it.
			Assert.DoesNotContain(profile.Purchases.Keys, k => k == "Soft" || k == "hero_bundle");
		}

		[Fact]
		public void StarterPacksFromThePromoAreAnsweredUnpaidWithTheCanceledAlert()
		{
			using var run = new HubRun("RootMeta", "JournalToday");
			run.Do("tap menu_journal_today/btn_close", "wait 1500");
			run.Shows("PushNotification");
			run.Do("tap menu_pushNotification/btn_cancel", "wait 1000", "tap btn_promo", "wait 1500");
			var screen = run.Shows("ShopStarterPacks");
			Assert.Contains("\"9.99\"", screen);
			Assert.Contains("\"19.99\"", screen);
			Assert.DoesNotContain("\"0.00\"", screen);

			run.Do("tap menu_starterPacks/item_1/btn_purchase");
			// Runs frames until the canceled alert appears, within a limit of 10000, rather than
			// using a fixed wait.
			Tests.Engine.Frames.RunUntil(() => HubRun.Screen.Contains("\"menu.error_transaction_canceled_body\""), 10000);
			Assert.Empty(run.World.GetProfile().Purchases);
		}

		[Fact]
		public void AnItemBoughtUpToItsDailyLimitTakesNoMorePurchases()
		{
			// Seeds three earlier Energy purchases. A further Buy must raise no alert and leave
			// Hard and the count unchanged.
			using var run = OpenShop(p => p["Purchases"] = new Newtonsoft.Json.Linq.JObject { ["Energy"] = 3 });
			var profile = run.World.GetProfile();
			int hard = (int)profile.GetCurrencyAmount("Hard");

			Buy(run, "item_0");
			Assert.DoesNotContain("ui_genericAlert visible", HubRun.Screen);
			Assert.Equal(hard, (int)profile.GetCurrencyAmount("Hard"));
			Assert.Equal(3, profile.Purchases["Energy"]);
		}

		[Fact]
		public void AnItemDeliveredToTheInboxIsPaidAndItsAlertOpensTheInbox()
		{
			using var run = OpenShop();
			var profile = run.World.GetProfile();
			int soft = (int)profile.GetCurrencyAmount("Soft"), messages = profile.InboxMessages.Count;

			run.Do("tap menu_shop/list_tabs/item_2", "wait 800");
			Buy(run, "item_0");
			// The inbox item costs 15000 Soft and adds exactly one message.
			Assert.Equal(soft - 15000, (int)profile.GetCurrencyAmount("Soft"));
			Assert.Equal(messages + 1, profile.InboxMessages.Count);

			run.Do("tap ui_genericAlert/btn_confirm", "wait 1500");
			Assert.Contains("\"shop.hero_archer\"", run.Shows("Inbox"));
			// No "null" text checks that the new message's fields are filled.
			Assert.DoesNotContain("\"null\"", HubRun.Screen);
		}

		[Fact]
		public void AnExpiredBlackMarketOpensWithNewSlotsAndRefreshAndANewSlotArePaidInGems()
		{
			// Sets SlotExpiration so the market is treated as expired. Opening the tab must renew
			// it, since IsBlackMarketExpired is false afterwards.
			using var run = OpenShop(p => p["BlackMarket"]["SlotExpiration"] = "2026-01-01T00:00:00Z");
			var profile = run.World.GetProfile();
			int hard = (int)profile.GetCurrencyAmount("Hard");

			run.Do("tap menu_shop/list_tabs/item_3", "wait 1500");
			Assert.False(profile.IsBlackMarketExpired());
			Assert.Contains("btn_refresh visible", HubRun.Screen);

			run.Do("tap menu_shop/mc_refresh/btn_refresh", "wait 500", "tap ui_genericAlert/btn_confirm", "wait 1500");
			// The refresh costs 3 Hard.
			Assert.Equal(hard - 3, (int)profile.GetCurrencyAmount("Hard"));

			// Read before the purchase, because the call reports the cost of the next slot to
			// open.
			var cost = profile.GetNextBlackMarketSlotUpgradeCost()["Hard"];
			Buy(run, "item_3");
			Assert.Contains("\"menu.shop_slot_purchased_body\"", HubRun.Screen);
			Assert.Equal(hard - 3 - cost, (int)profile.GetCurrencyAmount("Hard"));
			// The bought slot makes four available slots.
			Assert.Equal(4, profile.BlackMarket.Slots.Count(s => s.Available));
		}

		[Fact]
		public void AdItemsAreAnsweredNotAvailable()
		{
			using var run = OpenShop();
			int soft = (int)run.World.GetProfile().GetCurrencyAmount("Soft");
			// btn_incentivize on the ad tab answers not available and grants no Soft.
			run.Do("tap menu_shop/list_tabs/item_5", "wait 800", "tap menu_shop/item_0/btn_incentivize", "wait 800");
			Assert.Contains("\"menu.shop_ads_popup_fail_notAvailable_body\"", HubRun.Screen);
			Assert.Equal(soft, (int)run.World.GetProfile().GetCurrencyAmount("Soft"));
		}

		[Fact]
		public void MissingGemsLeadToTheGemPacksAndMissingEmblemsToThePvpModes()
		{
			using var run = OpenShop(p => { p["Currencies"]["Hard"] = 10; p["Currencies"]["Pvp"] = 10; });
			run.Do("tap menu_shop/list_tabs/item_2", "wait 800");
			Buy(run, "item_1");
			run.Do("tap mc_popUp/btn_link", "wait 1500");
			// The gem shortfall link selects the gems_small item in the gem tab.
			Assert.Contains("ShopItemView item_2 visible (0, 0)", HubRun.Screen);
			Assert.Contains("\"shop.gems_small\"", HubRun.Screen);

			run.Do("tap menu_shop/list_tabs/item_1", "wait 800");
			Buy(run, "item_0");
			run.Do("tap mc_popUp/btn_link", "wait 1500");
			// The Pvp shortfall link leads to the moba mode selection.
			Assert.Contains("MobaModeSelection menu_mobaModeSelection visible", run.Shows("MobaModeSelection"));
		}

		[Fact]
		public void ABlackMarketGearOpensItsDetailsAndCloseReturnsToTheShop()
		{
			using var run = OpenShop();
			run.Do("tap menu_shop/list_tabs/item_3", "wait 800", "tap menu_shop/item_2/mc_gear", "wait 1500");
			Assert.Contains("ShopGearDetailPopUp mc_gearDetailPopUp visible", HubRun.Screen);
			Assert.Contains("tf_gearName visible", HubRun.Screen);

			run.Do("tap mc_gearDetailPopUp/btn_close", "wait 1000");
			// Closing the detail popup removes it and leaves the shop visible.
			Assert.DoesNotContain("ShopGearDetailPopUp", HubRun.Screen);
			Assert.Contains("ShopView menu_shop visible", HubRun.Screen);
		}
	}
}
