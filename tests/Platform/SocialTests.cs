/*
 * Tests the social, event and profile services against the local server. A friend request goes
 * from pending to an accepted connection and is then deleted. Events are seeded straight into the
 * server state and read back with their rewards. A profile shows its name, status line and clan
 * membership until it leaves all groups.
 */
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Platform
{
    public class SocialTests
    {
        [Fact]
        public async Task AFriendRequestAcceptedMakesAConnection()
        {
            using var platform = new Platform();
            var a = await platform.Login("device-a");
            var b = await platform.Login("device-b");

            await a.GetService<SocialService>().GetAddConnectionRequest(b.FedId, ct: Platform.Timeout);
            // The request shows as one sent pending request for a and one received pending request
            // for b.
            Assert.Single(await a.GetService<SocialService>().GetSentPendingRequests(ct: Platform.Timeout));
            var pending = await b.GetService<SocialService>().GetPendingRequests(ct: Platform.Timeout);
            var answer = await b.GetService<SocialService>().MakeChoiceOnPendingRequest(SocialApi.RequestOperation.Accept, pending.Single().Id, Platform.Timeout);

            Assert.Equal("accepted", answer.Status);
            Assert.Equal(b.FedId, (await a.GetService<SocialService>().ListConnections(ct: Platform.Timeout)).Single().Credential);
            // The request is no longer pending once accepted, so a second choice on its id returns
            // null.
            Assert.Null(await b.GetService<SocialService>().MakeChoiceOnPendingRequest(SocialApi.RequestOperation.Reject, pending.Single().Id, Platform.Timeout));

            await a.GetService<SocialService>().GetDeleteConnectionRequest(b.FedId, ct: Platform.Timeout);
            // Deleting from a's side also empties b's connection list.
            Assert.Empty(await b.GetService<SocialService>().ListConnections(ct: Platform.Timeout));
        }

        [Fact]
        public async Task EventsAndTheirRewards()
        {
            using var platform = new Platform();
            var a = await platform.Login("device-a");
            platform.State.Events["arena"] = new JObject { ["id"] = "arena", ["name"] = "Arena week", ["awards"] = new JArray(new JObject { ["credential"] = a.FedId.ToString(), ["reward"] = "gems" }) };

            var social = a.GetService<SocialService>();

            Assert.Equal("Arena week", (await social.GetEvent("arena", "en", Platform.Timeout)).Name);
            // The unknown id is left out, so only the arena event comes back.
            Assert.Single(await social.GetEvents(new[] { "arena", "unknown" }, "en", Platform.Timeout));
            Assert.Equal("gems", (string)(await social.GetEventRewards("arena", Platform.Timeout))[0]["reward"]);
        }

        [Fact]
        public async Task SocialProfileNameStatusAndGroups()
        {
            using var platform = new Platform();
            var a = await platform.Login("device-a");
            var profiles = a.GetService<SocialProfileService>();
            // The clan is created before the profile is read, so its id is the profile's only
            // group.
            var clan = await a.GetService<ClanService>().CreateClan(Platform.Timeout, "Dragons");

            await profiles.UpdateSocialProfile(Platform.Timeout, "Alice", "fr", "FR");
            await profiles.UpdateStatusLine(Platform.Timeout, "ready");
            var profile = await profiles.GetSocialProfile(Platform.Timeout, a.FedId);

            Assert.Equal("Alice", profile.Name);
            Assert.Equal("ready", profile.StatusLine);
            Assert.Equal(clan.Id, profile.Groups.Single());
            // Leaving all groups empties the group list on the next profile read.
            await profiles.LeaveAllGroups(Platform.Timeout, a.FedId);
            Assert.Empty((await profiles.GetSocialProfile(Platform.Timeout, a.FedId)).Groups);
        }
    }
}
