using System.Linq;
using Game;
using Tests.Jobs.Hub;
using Xunit;

namespace Tests.Jobs.Meta
{
	/// <summary>U17 and U18: the champion inventory of RootMeta and the power-up it leads to, run as the program runs it.</summary>
	[Collection("Engine")]
	public sealed class ChampionJobsTests
	{
		[Fact]
		public void InventoryListsTheProfileHeroesAndPowerUpConsumesTheMaterial()
		{
			using var run = new HubRun("RootMeta", "JournalToday");
			run.Do("tap menu_journal_today/btn_close", "wait 1500");
			run.Shows("PushNotification");
			run.Do("tap menu_pushNotification/btn_cancel", "wait 1000", "tap btn_champions", "wait 1500");
			var profile = run.World.GetProfile();
			var screen = run.Shows("ChampionInventory");
			Assert.All(profile.Heroes, h => Assert.Contains("tf_debug visible (15, 0) \"" + h.HeroID + "\"", screen));

			run.Do("tap btn_powerUp", "wait 1500", "tap menu_champPowerUp/list_champions/item_0", "wait 500", "tap btn_action", "wait 800");
			Assert.Contains("\"menu.trainchampion_popup_confirm_title\"", HubRun.Screen);
			int heroes = profile.Heroes.Count;
			run.Do("tap ui_genericAlert/btn_confirm", "wait 3000");

			Assert.Contains("PowerUpResult menu_powerUpResult visible", run.Shows("PowerUpResult"));
			Assert.Equal(heroes - 1, profile.Heroes.Count);
		}

		[Fact]
		public void GearPowerUpFromTheGearTabPaysSoftCurrencyAndRaisesTheLevel()
		{
			using var run = new HubRun("RootMeta", "JournalToday");
			run.Do("tap menu_journal_today/btn_close", "wait 1500");
			run.Shows("PushNotification");
			run.Do("tap menu_pushNotification/btn_cancel", "wait 1000", "tap btn_champions", "wait 1500", "tap btn_gear", "wait 1000");
			run.Do("tap list_gearSet/item_0", "wait 1500", "tap mc_gearTab/btn_powerUp", "wait 1500");
			run.Shows("GearPowerUp");
			var profile = run.World.GetProfile();
			int soft = (int)profile.GetCurrencyAmount("Soft"), levels = profile.Gear.Sum(g => g.Level);

			run.Do("tap menu_gearPowerUp/btn_action", "wait 3000");

			Assert.True(profile.GetCurrencyAmount("Soft") < soft);
			Assert.Equal(levels + 1, profile.Gear.Sum(g => g.Level));
		}
	}
}
