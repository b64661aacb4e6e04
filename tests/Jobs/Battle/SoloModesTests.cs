using System;
using Newtonsoft.Json.Linq;
using Tests.Jobs.Hub;
using Xunit;

namespace Tests.Jobs.Battle
{
	/// <summary>U3, U6: the solo modes' tiles open by the profile's unlocks; the tower's floors come from the data and lead to TeamSelection.</summary>
	[Collection("Engine")]
	public sealed class SoloModesTests
	{
		static HubRun OpenSoloModes(Action<JObject> editProfile = null)
		{
			var run = new HubRun("RootMeta", "JournalToday", editProfile);
			run.Do("tap menu_journal_today/btn_close", "wait 1500");
			run.Shows("PushNotification");
			run.Do("tap menu_pushNotification/btn_cancel", "wait 1000", "tap btn_solo", "wait 3000", "key back", "wait 2000");
			run.Shows("SoloModes");
			return run;
		}

		[Fact]
		public void TheTowerTileOpensTheFloorsOfTheDataAndAFloorsBattleLeadsToTeamSelection()
		{
			using var run = OpenSoloModes();
			run.Do("tap btn_blitz");
			Assert.Contains("\"menu.ultimateblitz_round 1-10\"", run.Shows("Tower"));
			Assert.Contains("tf_debug visible (15, 0) \"knight_fire\"", HubRun.Screen);
			run.Do("wait 2000", "tap list_missions/holder/item_0/btn_battle");
			Assert.Contains("TeamSelection menu_teamSelection visible", run.Shows("TeamSelection"));
		}

		[Fact]
		public void ALockedTileSwallowsTheTap()
		{
			using var run = OpenSoloModes(profile => profile["UnlockedScenarios"]["Tower"] = 0);
			run.Do("tap btn_blitz", "wait 2000");
			Assert.Contains("SoloModes menu_SoloModes visible", HubRun.Screen);
			Assert.DoesNotContain("menu_tower", HubRun.Screen);
		}
	}
}
