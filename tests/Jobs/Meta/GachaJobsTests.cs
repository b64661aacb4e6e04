using System.Linq;
using Game;
using Tests.Jobs.Hub;
using Xunit;

namespace Tests.Jobs.Meta
{
	/// <summary>U21: summoning from the Gacha menu of RootMeta, run as the program runs it.</summary>
	[Collection("Engine")]
	public sealed class GachaJobsTests
	{
		/// <summary>Starts the hub, closes what its first focus shows and opens the first summon of the permanent tab.</summary>
		static HubRun OpenBasicSummon()
		{
			var run = new HubRun("RootMeta", "JournalToday");
			run.Do("tap menu_journal_today/btn_close", "wait 1500");
			run.Shows("PushNotification");
			run.Do("tap menu_pushNotification/btn_cancel", "wait 1000", "tap btn_gacha", "wait 1500");
			run.Do("tap menu_gacha/list_tabs/item_1", "wait 800", "tap menu_gacha/list_gachaGroup/item_0", "wait 1500");
			return run;
		}

		[Fact]
		public void PayingASummonDrawsAHeroFromThePoolAndRevealsIt()
		{
			using var run = OpenBasicSummon();
			var profile = run.World.GetProfile();
			var basic = run.World.GetGameDatabase().Gacha.First(g => g.Id == "basic");
			int soft = (int)profile.GetCurrencyAmount("Soft"), heroes = profile.Heroes.Count;

			run.Do("tap list_gachaPayment/item_0/btn_gacha", "wait 10000");

			Assert.Equal(soft - basic.Payments[0].PrimaryCurrencyQty, (int)profile.GetCurrencyAmount("Soft"));
			Assert.Equal(heroes + 1, profile.Heroes.Count);
			var drawn = profile.Heroes.Last().HeroID;
			Assert.Contains(basic.LootTable.LootTableDataList, row => row.HeroId == drawn);
			Assert.Contains("\"champions.name_" + drawn + "\"", run.Shows("GachaAnimation"));
		}

		[Fact]
		public void MissingCurrencyShowsTheShortfallAndLinksToTheShop()
		{
			using var run = OpenBasicSummon();
			var profile = run.World.GetProfile();
			var payment = run.World.GetGameDatabase().Gacha.First(g => g.Id == "basic").Payments[1];
			int soft = (int)profile.GetCurrencyAmount("Soft");

			run.Do("tap list_gachaPayment/item_1/btn_gacha", "wait 2000");
			Assert.Contains("(" + (payment.PrimaryCurrencyQty - soft) + ")\"", run.Shows("NotEnoughCurrencyPopUp"));
			Assert.Equal(soft, (int)profile.GetCurrencyAmount("Soft"));

			run.Do("tap mc_popUp/btn_link", "wait 1500");
			Assert.Contains("ShopView menu_shop visible", run.Shows("ShopView"));
		}
	}
}
