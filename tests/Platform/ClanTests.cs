/*
 * Exercises clan features against an in-process Platform. Each test creates and disposes its own
 * instance, logs users in by name, and calls the ClanService or the returned clan object. Steps
 * are awaited in order because each relies on the last: a join needs the created clan's Id, and a
 * conditional write needs the ETag from an earlier read.
 */
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Xunit;

namespace Tests.Platform
{
    public class ClanTests
    {
        [Fact]
        public async Task CreateSearchJoinAndLeaveAClan()
        {
            using var platform = new Platform();
            var owner = await platform.Login("owner");
            var joiner = await platform.Login("joiner");

            // Open membership lets the join below take effect at once, with no pending request, so
            // the member count can reach 2.
            var clan = await owner.GetService<ClanService>().CreateClan(Platform.Timeout, "Dragons", clanMembership: ClanMembership.Open);
            // A lowercase fragment of "Dragons" is expected to find it; Single() throws if the
            // search returns zero or several clans.
            var found = await joiner.GetService<ClanService>().SearchClanByKeywords("Clan", "drag", ct: Platform.Timeout);
            await joiner.GetService<ClanService>().JoinClan(Platform.Timeout, found.Single().Id);
            var joined = await joiner.GetService<ClanService>().GetClan(Platform.Timeout, clan.Id, true);

            Assert.Equal(2, joined.Members.Count);
            Assert.True(joined.IsOwner(owner.FedId));
            Assert.Equal(joiner.FedId, joined.Me.FedId);

            // The count is read back from the same joined object, so LeaveClan is expected to
            // update it from 2 to 1 without a new GetClan.
            await joined.LeaveClan(Platform.Timeout);
            Assert.Equal(1, joined.MemberCount);
            // The owner still holds "Dragons", and a second creation named "dragons" must be
            // rejected with a request failure.
            await Assert.ThrowsAsync<OnlineRequestFailedException>(() => owner.GetService<ClanService>().CreateClan(Platform.Timeout, "dragons"));
        }

        [Fact]
        public async Task FieldsKeepTheirETagAndTheWallKeepsAlerts()
        {
            using var platform = new Platform();
            var owner = await platform.Login("owner");
            var clan = await owner.GetService<ClanService>().CreateClan(Platform.Timeout, "Dragons");

            // Worked trace: set 1, read it with its ETag, write 2 with that ETag, then a write of
            // 3 reusing the now stale ETag must fail; incrementing 2 by 5 gives 7, held as a long.
            await clan.SetField("_level", 1, Platform.Timeout);
            var read = await clan.GetField(Platform.Timeout, "_level", 0);
            await clan.SetField("_level", 2, Platform.Timeout, read.ETag);
            await Assert.ThrowsAsync<OnlineRequestFailedException>(() => clan.SetField("_level", 3, Platform.Timeout, read.ETag));
            await clan.IncrementField("_level", 5, Platform.Timeout);
            Assert.Equal(7L, clan.CustomProperties["_level"]);
            // An absent field yields the default passed in, here 0, rather than an error.
            Assert.Equal(0, (await clan.GetField(Platform.Timeout, "_missing", 0)).Value);

            // The alert is expected to record both the notification type and the member passed as
            // clan.Me.
            await clan.SendNotification(Platform.Timeout, ClanNotifictionType.LevelUpdate, clan.Me, null);
            var alert = (await clan.GetLastAlerts(Platform.Timeout)).Single();
            Assert.Equal(ClanNotifictionType.LevelUpdate, alert.ExtraFields.Type);
            Assert.Equal(owner.FedId, alert.ExtraFields.TriggeredBy.FedId);
        }

        [Fact]
        public async Task ChangingTheDescriptionKeepsTheScore()
        {
            using var platform = new Platform();
            var owner = await platform.Login("owner");
            var clan = await owner.GetService<ClanService>().CreateClan(Platform.Timeout, "Dragons", score: 120);

            // Only the description is passed, and the score of 120 given at creation must survive
            // the update.
            await clan.UpdateClan(Platform.Timeout, description: "We fly at dawn");
            var read = await owner.GetService<ClanService>().GetClan(Platform.Timeout, clan.Id, false);

            Assert.Equal("We fly at dawn", read.Description);
            Assert.Equal(120, read.Score);
        }

        [Fact]
        public async Task AJoinRequestToAClosedClanWaitsForAnOwner()
        {
            using var platform = new Platform();
            var owner = await platform.Login("owner");
            var joiner = await platform.Login("joiner");
            // A membership built from the string "approval" turns the join into a pending request
            // that the owner must accept.
            var clan = await owner.GetService<ClanService>().CreateClan(Platform.Timeout, "Dragons", clanMembership: new ClanMembership("approval"));

            await joiner.GetService<ClanService>().JoinClan(Platform.Timeout, clan.Id);
            var pending = await clan.GetPendingRequests(owner, Platform.Timeout);
            await clan.AcceptPendingRequest(Platform.Timeout, owner, pending.Single().Id);

            // pending was read before acceptance, so it still shows the request's sender.
            Assert.Equal(joiner.FedId, pending.Single().From);
            Assert.True(clan.IsInClan(joiner.FedId));
        }
    }
}
