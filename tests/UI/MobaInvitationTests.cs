/*
 * Drives a hub run with a queued group-play invite and checks both answers to the invitation menu:
 * accepting reaches the lobby, declining closes it without one.
 */
using Game;
using Tests.Jobs.Hub;
using Xunit;

namespace Tests.UI
{
	[Collection("Engine")]
	public class MobaInvitationTests
	{
		/// <summary>
		/// Adds one invite from owner to the world's MOBA data and asserts the menu shows the
		/// quoted owner name; the caller disposes the returned run.
		/// </summary>
		static HubRun InvitedBy(string owner)
		{
			var run = new HubRun("RootMeta", "JournalToday");
			run.World.GetGlobalComponent<MOBADataComponent>().Invites.Add(new MOBADataComponent.GroupPlayInvite { roomId = "room-" + owner, owner = owner, ownerFedId = "fed-" + owner });
			Assert.Contains("\"" + owner + "\"", run.Shows("menu_mobaInvitation"));
			return run;
		}

		[Fact]
		public void AcceptedInvitationJoinsTheFriendsLobby()
		{
			using var run = InvitedBy("Kai");
			run.Do("tap menu_mobaInvitation/btn_accept", "wait 1500");
			var screen = run.Shows("menu_mobaLobby");
			Assert.DoesNotContain("menu_mobaInvitation", screen);
		}

		[Fact]
		public void DeclinedInvitationClosesAndStaysInTheHub()
		{
			using var run = InvitedBy("Mira");
			run.Do("tap menu_mobaInvitation/btn_decline", "wait 1000");
			var screen = HubRun.Screen;
			Assert.DoesNotContain("menu_mobaInvitation", screen);
			Assert.DoesNotContain("menu_mobaLobby", screen);
		}
	}
}
