/*
 * Runs the champion inventory and the screens reached from it (power-up, evolution, awakening,
 * gear, rating, options, collection book) and the shop's black market. Open starts the hub,
 * dismisses the journal and the push notification and taps the champions button; a test may first
 * edit the profile JSON. Helpers chain the taps that reach deeper screens: Evolve, OpenGearPowerUp
 * and OpenBlackMarket. Each test then checks the text dump in HubRun.Screen together with values
 * read from the profile, addressing heroes and gear by their unique IDs (heroes 1 to 5, gear 2 and
 * 3).
 */
using System.Linq;
using Game;
using Newtonsoft.Json.Linq;
using Tests.Jobs.Hub;
using Xunit;

namespace Tests.Jobs.Meta
{
	/// <summary>The champion inventory of RootMeta and the screens it leads to, run as the program runs it.</summary>
	[Collection("Engine")]
	public sealed class ChampionJobsTests
	{
		/// <summary>Starts the hub, closes what its first focus shows and opens the champion inventory.</summary>
		static HubRun Open(System.Action<JObject> editProfile = null)
		{
			// editProfile is handed to HubRun so a test can change the profile JSON before the hub
			// starts.
			var run = new HubRun("RootMeta", "JournalToday", editProfile);
			run.Do("tap menu_journal_today/btn_close", "wait 1500");
			run.Shows("PushNotification");
			run.Do("tap menu_pushNotification/btn_cancel", "wait 1000");
			// Do returns the commands' output; an "error:" line in it fails the open at once
			// rather than at a later assert.
			Assert.DoesNotContain("error:", run.Do("tap btn_champions", "wait 1500"));
			run.Shows("ChampionInventory");
			return run;
		}

		/// <summary>Picks the inventory's champion of that list index and pushes the power-up screen in evolution mode.</summary>
		static void Evolve(HubRun run, int champion, int material)
		{
			// champion is a list index, not a hero ID. Tapping the item's tf_debug selects it, and
			// btn_evolve opens the power-up screen.
			run.Do("tap list_champions/item_" + champion + "/tf_debug", "wait 800", "tap btn_evolve", "wait 1500");
			// material is an index in the power-up screen's own list. btn_action only asks for
			// confirmation; the callers confirm it.
			run.Do("tap menu_champPowerUp/list_champions/item_" + material + "/tf_debug", "wait 800", "tap btn_action", "wait 800");
		}

		[Fact]
		public void InventoryListsTheProfileHeroesAndPowerUpConsumesTheMaterial()
		{
			// The arena defense keeps the knight only: its archer is a material whatever scenario an earlier run left (the static GameplayBridge.ScenarioID).
			using var run = Open(p => p["LoadoutInfos"]["Arena_1_defense"]["TeamIds"] = new JArray(1));
			var profile = run.World.GetProfile();
			var screen = HubRun.Screen;
			// Every hero of the profile must appear in the list by its HeroID.
			Assert.All(profile.Heroes, h => Assert.Contains("tf_debug visible (15, 0) \"" + h.HeroID + "\"", screen));
			Assert.Contains("tf_level visible (457, 385) \"menu.common_level_caps 12\"", screen);
			Assert.Contains("tf_maxLevel visible (1082, 390) \"/30\"", screen);
			Assert.Contains("tf_statValue visible (188, 25) \"0%<font color='#65fa23'> +4%</font>\"", screen);
			Assert.Contains("tf_statValue visible (188, 25) \"2.94\"", screen); // AttackSpeed 1 of the data, grown by level and star

			// Selecting one material shows a cost of 300. Four are picked below, so the paid total
			// checked later is 4 × 300 = 1200.
			run.Do("tap btn_powerUp", "wait 1500", "tap menu_champPowerUp/list_champions/item_0", "wait 500");
			Assert.Contains("tf_cost visible (375.5, 64) \"300\"", HubRun.Screen);
			run.Do("tap menu_champPowerUp/list_champions/item_1", "wait 500", "tap menu_champPowerUp/list_champions/item_2", "wait 500", "tap menu_champPowerUp/list_champions/item_3", "wait 500");
			run.Do("tap btn_action", "wait 800");
			Assert.Contains("\"menu.trainchampion_popup_confirm_title\"", HubRun.Screen);
			// The counts are taken just before the confirm, so the deltas below come from the
			// power-up alone.
			int heroes = profile.Heroes.Count, soft = profile.GetCurrencyAmount("Soft");
			run.Do("tap ui_genericAlert/btn_confirm", "wait 3000");

			var result = run.Shows("PowerUpResult");
			Assert.Contains("PowerUpResult menu_powerUpResult visible", result);
			// The four materials' 7,200 XP take the knight from level 12 to 20: its Armor grows.
			Assert.Contains("tf_statValue visible (272, 22) \"132\"", result);
			// The knight's Armor is shown before and after: 132 grows to 183.
			Assert.Contains("tf_statPoweredUp visible (408, 22) \"183\"", result);
			// Each of the four materials is removed from the profile.
			Assert.Equal(heroes - 4, profile.Heroes.Count);
			Assert.Equal(soft - 1200, profile.GetCurrencyAmount("Soft"));

			// The XP bar counts the portrait up to level 20 and stops there; OK then leaves the result.
			run.Do("wait 20000");
			// After the long wait the portrait's level reads 20.
			Assert.Contains("tf_level visible (-20, 28) \"20\"", HubRun.Screen);
			Assert.DoesNotContain("error:", run.Do("tap btn_continue", "wait 1000"));
			Assert.Contains("PowerUp menu_champPowerUp visible", HubRun.Screen);
		}

		[Fact]
		public void EvolutionPaysTheStarsCostTakesTheMaterialAndShowsTheStatDeltas()
		{
			using var run = Open();
			var profile = run.World.GetProfile();
			// Hero 3 is the archer at list index 1. Its Attack is read before evolution for the
			// result's old value.
			var archer = profile.GetHero(3);
			int soft = profile.GetCurrencyAmount("Soft"), attack = (int)System.Math.Round(archer.BaseStats[Stats.Type.Attack]);

			// List index 1 selects the archer and the material at index 0 is hero 5, which is gone
			// afterwards.
			Evolve(run, 1, 0);
			Assert.Contains("\"menu.promotechampion_popup_confirm_title\"", HubRun.Screen);
			run.Do("tap ui_genericAlert/btn_confirm", "wait 3000");

			var result = run.Shows("PowerUpResult");
			// The evolution takes the archer from star 1 to star 2 at a cost of 3000 Soft.
			Assert.Equal(2, archer.Star);
			Assert.Null(profile.GetHero(5));
			Assert.Equal(soft - 3000, profile.GetCurrencyAmount("Soft"));
			// The result shows both the old rounded Attack and the new one read from the evolved
			// hero.
			Assert.Contains("tf_statValue visible (272, 22) \"" + attack + "\"", result);
			Assert.Contains("\"" + (int)System.Math.Round(archer.BaseStats[Stats.Type.Attack]) + "\"", result);
		}

		[Fact]
		public void EvolutionWithoutTheCurrencyOffersTheShopAndKeepsTheHero()
		{
			// With 500 Soft, below the 3000 evolution cost, the confirm must offer the shop
			// instead.
			using var run = Open(p => p["Currencies"]["Soft"] = 500);
			Evolve(run, 1, 0);

			Assert.Contains("NotEnoughCurrencyPopUp", run.Shows("NotEnoughCurrencyPopUp"));
			// Nothing is spent: the archer stays at star 1 and its material, hero 5, remains.
			Assert.Equal(1, run.World.GetProfile().GetHero(3).Star);
			Assert.NotNull(run.World.GetProfile().GetHero(5));
		}

		[Fact]
		public void AwakeningPaysTheDataCostAndTurnsTheHeroIntoItsAwakenedForm()
		{
			using var run = Open();
			var profile = run.World.GetProfile();
			int soft = profile.GetCurrencyAmount("Soft");
			run.Do("tap btn_awaken", "wait 1000");
			// The tab shows 25 Essence owned against 20 needed; after awakening 25 − 20 = 5
			// remain, as checked below.
			Assert.Contains("tf_amount visible (-8, 149) \"25 / 20\"", HubRun.Screen);

			run.Do("tap mc_awakenTab/btn_awaken", "wait 800", "tap ui_genericAlert/btn_confirm", "wait 3000");

			Assert.Contains("PowerUpResult menu_powerUpResult visible", run.Shows("PowerUpResult"));
			// The result's flash turns the portrait into the awakened champion.
			run.Do("wait 3000");
			Assert.Contains("tf_debug visible (15, 0) \"knight_fire_awakened\"", HubRun.Screen);
			// The awakening replaces hero 1's HeroID in the profile and costs 5000 Soft.
			Assert.Equal("knight_fire_awakened", profile.GetHero(1).HeroID);
			Assert.Equal(soft - 5000, profile.GetCurrencyAmount("Soft"));
			Assert.Equal(5, profile.GetCurrencyAmount("Essence_Fire"));
		}

		[Fact]
		public void AwakenTabFadesThePortraitsBackIn()
		{
			using var run = Open();

			run.Do("tap btn_awaken", "wait 1000");

			// One second after the tab opens, the portraits' holder is fully opaque.
			Assert.Equal(1f, Ixtarex.Engine.ConsoleScreen.Find(Ixtarex.Engine.ConsoleScreen.ActiveStage, "mc_awakenTab/portraitHolder").Alpha);
		}

		[Fact]
		public void GearIsEquippedToTheSlotThenUnequippedForItsPrice()
		{
			using var run = Open();
			var profile = run.World.GetProfile();
			// Gear 2 is the item equipped below into slot index 1, the set item tapped.
			var gear = profile.Gear.First(g => g.UniqueID == 2);
			run.Do("tap btn_gear", "wait 1000", "tap list_gearSet/item_1/mc_content", "wait 1500", "tap list_gearInventory/item_0/mc_content", "wait 1500");
			run.Do("tap mc_selectedGear/btn_equip", "wait 1500");
			Assert.Equal(1, gear.HeroUniqueID);
			// The hero's Gear array holds the same instance at the slot index of list_gearSet's
			// item_1.
			Assert.Same(gear, profile.GetHero(1).Gear[1]);
			Assert.Contains("tf_inventoryCount visible (780, 180) \"1/200\"", HubRun.Screen);
			// Soft is read after equipping, so only the removal's price is measured.
			int soft = profile.GetCurrencyAmount("Soft");

			run.Do("tap mc_equippedGear/btn_remove", "wait 800", "tap ui_genericAlert/btn_confirm", "wait 1500");

			Assert.False(gear.Equipped);
			Assert.Null(profile.GetHero(1).Gear[1]);
			// Removal costs 50 × (Star + 1); for a star 2 gear that would be 150.
			Assert.Equal(soft - 50 * (gear.Star + 1), profile.GetCurrencyAmount("Soft"));
		}

		[Fact]
		public void GearFilterListsTheSetAndSellingTheGearPaysItsPrice()
		{
			using var run = Open();
			var profile = run.World.GetProfile();
			run.Do("tap btn_gear", "wait 1000", "tap list_gearSet/item_2/mc_content", "wait 1500");
			// The type filter at item_1 leaves the set's inventory empty; item_0 shows its gear
			// again.
			run.Do("tap mc_gearTab/btn_filter", "wait 800", "tap list_gearTypes/item_1/mc_content", "wait 1000");
			Assert.Contains("tf_emptyInventory visible", HubRun.Screen);
			run.Do("tap mc_gearTab/btn_filter", "wait 800", "tap list_gearTypes/item_0/mc_content", "wait 1000");
			Assert.DoesNotContain("tf_emptyInventory visible", HubRun.Screen);
			int soft = profile.GetCurrencyAmount("Soft");

			run.Do("tap list_gearInventory/item_0/mc_content", "wait 1500", "tap mc_selectedGear/btn_sell", "wait 800", "tap ui_genericAlert/btn_confirm", "wait 1500");

			Assert.DoesNotContain(profile.Gear, g => g.UniqueID == 3);
			// Selling gear 3 pays 100 × 3 × 3 = 900 Soft and removes it from the profile.
			Assert.Equal(soft + 100 * 3 * 3, profile.GetCurrencyAmount("Soft"));
		}

		[Fact]
		public void RatingIsCountedOnceADay()
		{
			using var run = Open();
			// The votes object is kept, and its counts are read after each tap.
			var votes = run.World.GetProfile().HeroVotes["knight_fire"];
			run.Do("tap btn_rating", "wait 1500");
			Assert.Contains("TextBase tf_label visible (0, -1.5) \"60%\"", HubRun.Screen);
			run.Do("tap mc_ratingTab/btn_updateRating", "wait 1500");
			run.Do("tap list_ratingActions/item0/mc_content", "wait 300", "tap btn_rateAction", "wait 1500");
			// The first rating adds one Good vote, making 7.
			Assert.Equal(7, votes.Counts[HeroVote.Good]);

			run.Do("tap mc_ratingTab/btn_updateRating", "wait 1500", "tap list_ratingActions/item2/mc_content", "wait 300", "tap btn_rateAction", "wait 1500");

			Assert.Contains("\"menu.champion_rating_error_once_per_day\"", HubRun.Screen);
			// A second rating the same day is refused with the once-per-day error, and the Bad
			// count stays 1.
			Assert.Equal(1, votes.Counts[HeroVote.Bad]);
		}

		[Fact]
		public void OptionsAreSavedToTheProfileAndUnsummonPaysTheStars()
		{
			using var run = Open();
			var profile = run.World.GetProfile();
			// List index 2 is the mage, hero 2; the three checkboxes set its lock, rep and lending
			// flags.
			run.Do("tap list_champions/item_2/tf_debug", "wait 800", "tap btn_option", "wait 1000");
			run.Do("tap mc_checkBox0/mc_empty", "tap mc_checkBox1/mc_empty", "tap mc_checkBox2/mc_empty", "wait 300", "tap ui_championOptions/btn_update", "wait 1500");
			var mage = profile.GetHero(2);
			Assert.True(mage.IsLocked && mage.IsRep && mage.IsLending);
			// After the update hero 1 is checked not to be the rep.
			Assert.False(profile.GetHero(1).IsRep);
			run.Do("tap btn_option", "wait 1000");
			// Splitting on the marker gives one more part than there are markers, so three checked
			// boxes give 4 − 1 = 3.
			Assert.Equal(3, HubRun.Screen.Split("BitmapBase mc_full visible").Length - 1);
			int soft = profile.GetCurrencyAmount("Soft");

			run.Do("tap ui_championOptions/btn_close", "wait 500", "tap list_champions/item_1/tf_debug", "wait 800", "tap btn_option", "wait 1000");
			run.Do("tap ui_championOptions/btn_unsummon", "wait 800", "tap ui_genericAlert/btn_confirm", "wait 1500");
			// Hero 3, at list index 1, cannot be unsummoned and stays in the profile.
			Assert.Contains("tf_title visible (-325, -204.5) \"Cannot unsummon\"", HubRun.Screen);
			Assert.NotNull(profile.GetHero(3));
			run.Do("tap ui_genericAlert/btn_confirm", "wait 500", "tap ui_championOptions/btn_close", "wait 500", "tap list_champions/item_4/tf_debug", "wait 800", "tap btn_option", "wait 1000");
			// The hero at list index 4 is hero 4; unsummoning it removes it and pays 250 Soft.
			run.Do("tap ui_championOptions/btn_unsummon", "wait 800", "tap ui_genericAlert/btn_confirm", "wait 1500");

			Assert.Null(profile.GetHero(4));
			Assert.Equal(soft + 250, profile.GetCurrencyAmount("Soft"));
		}

		/// <summary>Opens the gear power-up of the unequipped gear of the third slot (level 7: a try gives half a level).</summary>
		static GearInstance OpenGearPowerUp(HubRun run)
		{
			run.Do("tap btn_gear", "wait 1000", "tap list_gearSet/item_2/mc_content", "wait 1500", "tap list_gearInventory/item_0/mc_content", "wait 1500");
			// From the selected gear's detail, btn_powerUp pushes the gear power-up screen.
			run.Do("tap mc_selectedGear/btn_powerUp", "wait 1500");
			run.Shows("GearPowerUp");
			// The gear is taken from the profile after the screen opens, so the tests read its
			// live Level.
			return run.World.GetProfile().Gear.First(g => g.UniqueID == 3);
		}

		[Fact]
		public void GearPowerUpTenTriesUntilTheLevelIsGainedAndPaysEachTry()
		{
			using var run = Open();
			var gear = OpenGearPowerUp(run);
			int soft = run.World.GetProfile().GetCurrencyAmount("Soft");

			// The ×10 button runs tries until the level is gained, each try paying 4800 Soft.
			run.Do("tap menu_gearPowerUp/btn_actionX10", "wait 10000");

			// Two half-level tries take level 7 to 8, costing 2 × 4800 = 9600.
			Assert.Equal(8, gear.Level);
			Assert.Equal(soft - 2 * 4800, run.World.GetProfile().GetCurrencyAmount("Soft"));
			Assert.Contains("tf_statValue visible (234, 32) \"+315\"", HubRun.Screen);
			Assert.Contains("tf_statValue visible (310, 32) \"+8%\"", HubRun.Screen);
			// Once the tries end, the ×10 button is shown again.
			Assert.Contains("SimpleButton btn_actionX10 visible", HubRun.Screen);
		}

		[Fact]
		public void StoppingTheTenTriesEndsAfterTheFailedTry()
		{
			using var run = Open();
			var gear = OpenGearPowerUp(run);
			int soft = run.World.GetProfile().GetCurrencyAmount("Soft");

			// The stop is tapped 400 ms in; the run ends after the try under way.
			run.Do("tap menu_gearPowerUp/btn_actionX10", "wait 400", "tap btn_stop", "wait 10000");

			// Only one try is paid, and the level stays 7.
			Assert.Equal(7, gear.Level);
			Assert.Equal(soft - 4800, run.World.GetProfile().GetCurrencyAmount("Soft"));
			Assert.DoesNotContain("btn_stop", HubRun.Screen);
		}

		[Fact]
		public void GearPowerUpBadgeCountsToTheNewRatingWhereItSettled()
		{
			using var run = Open();
			run.Do("tap btn_gear", "wait 1000", "tap list_gearSet/item_0", "wait 1500", "tap mc_gearTab/btn_powerUp", "wait 1500");
			run.Shows("GearPowerUp");
			// The badge is looked up again on each call rather than kept, so the polling below
			// reads the current control.
			UserInterface.Controls.FreemiumBar.Controls.BattleRating Badge() => Ixtarex.Engine.ConsoleScreen.Find(Ixtarex.Engine.ConsoleScreen.ActiveStage, "mc_battleRatingUpgrade/mc_BattleRating") as UserInterface.Controls.FreemiumBar.Controls.BattleRating;

			run.Do("tap menu_gearPowerUp/btn_action");

			// The gear's level 3 to 4 takes its rating from 45 to 50.
			Tests.Engine.Frames.RunUntil(() => Badge()?.BattleRatingAmount == 50, 10000);
			// Once settled, the badge sits at (878, 150).
			Assert.Equal((878f, 150f), (Badge().X, Badge().Y));
		}

		[Fact]
		public void CollectionBookFiltersByElementAndObtainedAndShowsTheStats()
		{
			using var run = Open();
			run.Do("tap btn_collectionBook", "wait 1500");
			// The book counts 4 of 5 champions obtained.
			Assert.Contains("tf_collectionCount visible (500, 50) \"4/5\"", run.Shows("CollectionBook"));
			run.Do("tap list_champions/item_0", "wait 800", "tap menu_collectionBook/btn_scroll", "wait 1500");
			Assert.Contains("Line0 visible (30, 0) \"The knight guards the old fortress.\"", run.Shows("ChampionLorePopUp"));
			Assert.Contains("\"He has never lost a duel.\"", HubRun.Screen);
			run.Do("tap menu_collectionBook/btn_scroll", "wait 1500");

			// Two taps of the element filter leave only mage_water, counting 1/1.
			run.Do("tap btn_elementFilter", "wait 500", "tap btn_elementFilter", "wait 500");
			Assert.Contains("\"mage_water\"", HubRun.Screen);
			Assert.Contains("tf_collectionCount visible (500, 50) \"1/1\"", HubRun.Screen);
			// One tap of the tier filter leaves nothing to list.
			run.Do("tap btn_tierFilter", "wait 500");
			Assert.Contains("tf_emptyList visible", HubRun.Screen);

			// Five more taps bring back a filter under which the selected champion's stats preview
			// opens.
			run.Do("tap btn_tierFilter", "wait 500", "tap btn_tierFilter", "wait 500", "tap btn_tierFilter", "wait 500", "tap btn_tierFilter", "wait 500", "tap btn_tierFilter", "wait 500");
			run.Do("tap menu_collectionBook/btn_stats", "wait 1500");
			var preview = run.Shows("ChampionPreview");
			Assert.Contains("tf_statValue visible (188, 25) \"140\"", preview);
			Assert.Contains("\"skill.mage_frost\"", preview);
		}

		/// <summary>Without a lore string for the family the lore button is hidden and the stats button takes its place.</summary>
		[Fact]
		public void WithoutLoreStringsTheCollectionBookHidesTheLoreButton()
		{
			// The data edit deletes the English lore strings before the hub starts.
			using var run = new HubRun("RootMeta", "JournalToday", null, dir => System.IO.File.Delete(System.IO.Path.Combine(dir, "strings", "en", "lore.json")));
			run.Do("tap menu_journal_today/btn_close", "wait 1500", "tap menu_pushNotification/btn_cancel", "wait 1000", "tap btn_champions", "wait 1500", "tap btn_collectionBook", "wait 1500");
			Assert.Contains("SimpleButton btn_scroll hidden", run.Shows("CollectionBook"));
			// The stats button is moved to the lore button's place at (1914, 890).
			Assert.Contains("SimpleButton btn_stats visible (1914, 890)", HubRun.Screen);
		}

		[Fact]
		public void HoldingAMaterialInTheCollectionBookOpensTheBossPreviewAndRatingShowsTheVotes()
		{
			using var run = Open();
			// Holding a material champion opens the boss preview rather than the stats.
			run.Do("tap btn_collectionBook", "wait 1500", "hold list_champions/item_3/tf_debug", "wait 1500");
			var preview = run.Shows("BossPreview");
			Assert.Contains("\"champions.name_critterevolution_neutral <font size='50'>[menu.roles_linkersupporter]</font>\"", preview);
			Assert.Contains("tf_statValue visible (188, 25) \"90\"", preview);

			run.Do("tap menu_bossPreview/btn_close", "wait 800", "tap menu_collectionBook/btn_rating", "wait 1500");

			Assert.Contains("ChampionRating menu_championRating visible", run.Shows("ChampionRating"));
		}

		[Fact]
		public void ChampionLocationLinkOpensTheAdventureWhereTheStoneIsFound()
		{
			using var run = Open();
			run.Do("tap btn_collectionBook", "wait 1500", "tap menu_collectionBook/btn_location", "wait 1500");
			Assert.Contains("\"menu.collection_book_location_gacha_adventure\"", run.Shows("ChampionLocation"));

			// The first location's link opens the Adventure where the stone is found.
			run.Do("tap list_locations/item_0/btn_link", "wait 2000");

			Assert.Contains("Adventure menu_adventure visible", run.Shows("Adventure"));
		}

		/// <summary>Starts the hub and opens the shop's black market tab.</summary>
		static HubRun OpenBlackMarket()
		{
			var run = new HubRun("RootMeta", "JournalToday");
			run.Do("tap menu_journal_today/btn_close", "wait 1500");
			run.Shows("PushNotification");
			// The shop's tab at item_3 is the black market.
			run.Do("tap menu_pushNotification/btn_cancel", "wait 1000", "tap btn_shop", "wait 1500", "tap menu_shop/list_tabs/item_3", "wait 800");
			return run;
		}

		[Fact]
		public void RewardOfStonesOpensTheCurrencyPreviewWithTheAmountOwned()
		{
			using var run = OpenBlackMarket();
			// The purchase needs two confirms before its reward list shows.
			run.Do("tap menu_shop/item_1/btn_purchase", "wait 500", "tap ui_genericAlert/btn_confirm", "wait 1000", "tap ui_genericAlert/btn_confirm", "wait 3000");

			run.Do("tap list_rewardItems/item_0", "wait 1500");

			var preview = run.Shows("CurrencyPreview");
			// The preview states the SummoningStone amount owned, read from the profile after the
			// purchase.
			Assert.Contains("\"menu.common_currencypreview_amount " + run.World.GetProfile().GetCurrencyAmount("SummoningStone") + "\"", preview);
			Assert.Contains("tf_amount hidden (-92, 140) \"5\"", preview);
		}

		[Fact]
		public void BlackMarketGearOpensItsDetailWithTheSetEffectOfTheData()
		{
			using var run = OpenBlackMarket();

			// Tapping the gear of the shop's item_2 opens its detail with the set effect and main
			// stat.
			run.Do("tap menu_shop/item_2/mc_gear", "wait 1500");

			var detail = run.Shows("ShopGearDetailPopUp");
			Assert.Contains("tf_setEffect visible (40, 406) \"statsName.Defense +10%\"", detail);
			Assert.Contains("tf_gearMainStat visible (200, 115) \"statsName.CritChance +30%\"", detail);
		}

		[Fact]
		public void HintOfTheGearTabListsTheTipsOfItsPage()
		{
			using var run = Open();

			// The hint button opened on the gear tab lists that page's tips.
			run.Do("tap btn_gear", "wait 1000", "tap menu_championInventory/btn_hint", "wait 1500");

			var hints = run.Shows("Hints");
			Assert.Contains("tf_title visible (632, 230) \"hints.gear_title\"", hints);
			Assert.Contains("\"hints.gear_3\"", hints);
		}

		[Fact]
		public void GearPowerUpFromTheGearTabPaysSoftCurrencyAndRaisesTheLevel()
		{
			using var run = Open();
			run.Do("tap btn_gear", "wait 1000", "tap list_gearSet/item_0", "wait 1500", "tap mc_gearTab/btn_powerUp", "wait 1500");
			run.Shows("GearPowerUp");
			var profile = run.World.GetProfile();
			// The sum of all gear levels is read first, so that one level gained anywhere is
			// detected.
			int soft = (int)profile.GetCurrencyAmount("Soft"), levels = profile.Gear.Sum(g => g.Level);

			run.Do("tap menu_gearPowerUp/btn_action", "wait 3000");

			Assert.True(profile.GetCurrencyAmount("Soft") < soft);
			// One power-up tap raises the total by exactly one and spends Soft.
			Assert.Equal(levels + 1, profile.Gear.Sum(g => g.Level));
		}
	}
}
