using Game;
using Ixtarex.Engine;
using UserInterface.Managers;
using Xunit;

namespace Tests.Jobs.Hub
{
	/// <summary>
	/// Research is registered by RootManager, but no screen, live-ops link or command of the first commit pushes it;
	/// the test pushes it on the hub's menu stack the way any menu is opened.
	/// </summary>
	[Collection("Engine")]
	public sealed class ResearchTests
	{
		[Fact]
		public void TappingABuildingLevelsItUpUntilItsLastLevel()
		{
			using var run = new HubRun("RootMeta", "JournalToday");
			run.Do("tap menu_journal_today/btn_close", "wait 1500");
			run.Shows("PushNotification");
			run.Do("tap menu_pushNotification/btn_cancel", "wait 1000");
			var root = (RootManager)ConsoleScreen.ActiveStage.GetChildByName("root");
			root.MenuStack.Push(typeof(UserInterface.Menus.Research.Research));
			run.Shows("menu_research");
			var profile = run.World.GetProfile();
			int hard = profile.GetCurrencyAmount("Hard");
			Assert.Contains("tf_cost visible (38, 0) \"40\"", HubRun.Screen);

			// The bank's level 1 is its last: its item is redrawn without a next level's cost.
			Assert.Equal("", run.Do("tap list_buildings/item_0", "wait 500"));
			Assert.Equal(1, profile.BuildingLevels["bank"]);
			Assert.Equal(hard - 40, profile.GetCurrencyAmount("Hard"));
			Assert.Contains("PurchaseButton btn_purchase hidden", HubRun.Screen);

			run.Do("tap list_buildings/item_0", "wait 500");
			Assert.Equal(1, profile.BuildingLevels["bank"]);
			Assert.Contains("GenericAlert ui_genericAlert visible", HubRun.Screen);

			run.Do("tap ui_genericAlert/btn_confirm", "wait 500", "tap list_types/item_0", "wait 800");
			Assert.Contains("tf_description visible (45, 556) \"A fancy building increasing Attack (Fire)\"", HubRun.Screen);
			run.Do("tap list_buildings/item_0", "wait 500");
			Assert.Equal(2, profile.BuildingLevels["forge"]);
			Assert.Equal(hard - 40 - 50, profile.GetCurrencyAmount("Hard"));
		}
	}
}
