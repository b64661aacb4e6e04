/*
 * Summons through RootMeta's Gacha menu. OpenSummon clears the first screens and opens a tab and
 * group; one test instead pushes GachaResult directly. After a payment tap, the tests compare
 * Soft, FriendPoints, shards and the hero list with the game database's gacha definitions and with
 * the animation and reward screens. The long waits let the summon animations finish before
 * assertions.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Game;
using Tests.Jobs.Hub;
using Xunit;

namespace Tests.Jobs.Meta
{
	/// <summary>Summoning from the Gacha menu of RootMeta, run as the program runs it.</summary>
	[Collection("Engine")]
	public sealed class GachaJobsTests
	{
		/// <summary>Starts the hub, closes what its first focus shows and opens the group of a tab of the Gacha menu.</summary>
		static HubRun OpenSummon(int tab = 1, int group = 0, System.Action<Newtonsoft.Json.Linq.JObject> editProfile = null)
		{
			// Closing JournalToday brings up the push-notification prompt. Shows checks it is
			// present before it is cancelled and btn_gacha is tapped.
			var run = new HubRun("RootMeta", "JournalToday", editProfile);
			run.Do("tap menu_journal_today/btn_close", "wait 1500");
			run.Shows("PushNotification");
			run.Do("tap menu_pushNotification/btn_cancel", "wait 1000", "tap btn_gacha", "wait 1500");
			// tab and group are zero-based item indices. The defaults open the group whose
			// payments match the "basic" gacha.
			run.Do("tap menu_gacha/list_tabs/item_" + tab, "wait 800", "tap menu_gacha/list_gachaGroup/item_" + group, "wait 1500");
			return run;
		}

		static HubRun OpenBasicSummon() => OpenSummon();

		[Fact]
		public void PayingASummonDrawsAHeroFromThePoolAndRevealsIt()
		{
			using var run = OpenBasicSummon();
			var profile = run.World.GetProfile();
			var basic = run.World.GetGameDatabase().Gacha.First(g => g.Id == "basic");
			int soft = (int)profile.GetCurrencyAmount("Soft"), heroes = profile.Heroes.Count;

			// item_0 is the first payment and is matched against Payments[0].
			run.Do("tap list_gachaPayment/item_0/btn_gacha", "wait 10000");

			Assert.Equal(soft - basic.Payments[0].PrimaryCurrencyQty, (int)profile.GetCurrencyAmount("Soft"));
			Assert.Equal(heroes + 1, profile.Heroes.Count);
			var drawn = profile.Heroes.Last().HeroID;
			// The last hero in the list is taken as the new draw and must appear in the basic loot
			// table.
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
			// The popup shows the missing amount in brackets. For example, a 45000 price with
			// 30000 Soft must show "(15000)".
			Assert.Contains("(" + (payment.PrimaryCurrencyQty - soft) + ")\"", run.Shows("NotEnoughCurrencyPopUp"));
			// A refused summon deducts nothing.
			Assert.Equal(soft, (int)profile.GetCurrencyAmount("Soft"));

			run.Do("tap mc_popUp/btn_link", "wait 1500");
			Assert.Contains("ShopView menu_shop visible", run.Shows("ShopView"));
		}

		[Fact]
		public void OpeningAnotherGroupClosesTheFirstAndItsOwnCurrencyShortfallShowsItsTip()
		{
			using var run = OpenBasicSummon();
			run.Do("tap list_gachaGroup/holder/item_1/btn_close", "wait 1500");
			var screen = HubRun.Screen;
			// Splits the dump at the second group's entry. Text before it must show the first
			// group's payment list hidden, and text after must show the second's visible.
			int second = screen.IndexOf("GachaGroupItem item_1");
			Assert.Contains("list_gachaPayment hidden", screen.Substring(0, second));
			Assert.Contains("\"gacha.friendship_title\"", screen.Substring(second));
			Assert.Contains("list_gachaPayment visible", screen.Substring(second));

			run.Do("tap list_gachaGroup/holder/item_1/list_gachaPayment/item_1/btn_gacha", "wait 1500");
			screen = run.Shows("NotEnoughCurrencyPopUp");
			Assert.Contains("tf_title visible (0, 78) \"menu.error_not_enough_disc_generic_title\"", screen);
			Assert.Contains("\"gacha.friendship_tip\"", screen);
			// FriendPoints staying at 15 shows the refused summon spent nothing.
			Assert.Equal(15, (int)run.World.GetProfile().GetCurrencyAmount("FriendPoints"));
		}

		[Fact]
		public void TenDrawsPayOnceAndListEveryDrawnHeroInGachaRewards()
		{
			// Soft is raised to 60000 so the ten-draw, which costs 45000, is affordable.
			using var run = OpenSummon(editProfile: p => p["Currencies"]["Soft"] = 60000);
			var profile = run.World.GetProfile();
			int soft = (int)profile.GetCurrencyAmount("Soft"), heroes = profile.Heroes.Count;

			run.Do("tap list_gachaPayment/item_1/btn_gacha", "wait 8000");

			Assert.Equal(soft - 45000, (int)profile.GetCurrencyAmount("Soft"));
			// Only heroes appended after the recorded count are new. Both sides are sorted so the
			// comparison ignores order.
			var drawn = profile.Heroes.Skip(heroes).Select(h => h.HeroID).OrderBy(h => h);
			// Captures the hero id from each tf_debug line of GachaRewards.
			var shown = Regex.Matches(run.Shows("GachaRewards"), "tf_debug visible \\(15, 0\\) \"(\\w+)\"").Select(m => m.Groups[1].Value).OrderBy(h => h);
			Assert.Equal(10, drawn.Count());
			Assert.Equal(drawn, shown);
		}

		[Fact]
		public void ShardSummonTurnsEnoughShardsIntoTheirHeroAndLeavesAShortStackAlone()
		{
			using var run = OpenSummon(tab: 3);
			var profile = run.World.GetProfile();
			// The shard list shows a stack of 12 against 20.
			Assert.Contains("tf_amount visible (0, 189) \"12 / 20\"", HubRun.Screen);

			run.Do("tap list_championShardsGachaPayment/item_1/btn_summon", "wait 1000");
			// The short stack is left at 12 and no summon happens.
			Assert.Equal(12, profile.GetShardAmount("Shard_mage_water"));

			run.Do("tap list_championShardsGachaPayment/item_0/btn_summon", "wait 10000");
			// The summon leaves 5 knight_fire shards and appends the hero.
			Assert.Equal(5, profile.GetShardAmount("Shard_knight_fire"));
			Assert.Equal("knight_fire", profile.Heroes.Last().HeroID);
			Assert.Contains("\"champions.name_knight_fire\"", run.Shows("GachaAnimation"));
		}

		[Fact]
		public void MissingSummoningStonesLeadToTheAdventureWhereTheyDrop()
		{
			using var run = OpenSummon(tab: 0);
			// Tab 0's first payment cannot be met, so the shortfall popup opens and its link leads
			// to Adventure.
			run.Do("tap list_gachaPayment/item_0/btn_gacha", "wait 1500");
			run.Shows("NotEnoughCurrencyPopUp");

			run.Do("tap mc_popUp/btn_link", "wait 1500");
			Assert.Contains("Adventure menu_adventure visible", run.Shows("Adventure"));
		}

		[Fact]
		public void GachaResultRevealsTheHeroOfAnAdventureRewardAndClosesOnOk()
		{
			using var run = new HubRun("RootMeta", "JournalToday");
			run.Do("tap menu_journal_today/btn_close", "wait 1500");
			// Reaches the RootManager on the active stage to push GachaResult directly, bypassing
			// hub buttons.
			var root = (UserInterface.Managers.RootManager)Ixtarex.Engine.ConsoleScreen.ActiveStage.GetChildByName("root");
			// Adventure.ShowReward pushes a lone hero reward of a claimed mission this way.
			root.MenuStack.Push(typeof(UserInterface.Menus.Gacha.GachaResult), new LevelRewardData { Id = "hero:mage_water:3", Amount = 1 }.Typed());

			run.Do("wait 10000");
			Assert.Contains("\"champions.name_mage_water\"", run.Shows("GachaAnimation"));
			run.Do("tap mc_gachaAnimation/btn_close", "wait 1500");
			// Closing the animation removes GachaResult from the screen entirely.
			Assert.DoesNotContain("GachaResult", HubRun.Screen);
		}
	}
}
