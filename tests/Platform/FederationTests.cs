/*
 * Checks how the Federation finds service URLs from the datacenter configuration at the
 * environment switcher URL, and how SendRequest answers failures. A 5xx is retried, a 401 brings a
 * new token and the request goes through, and a 4xx fails at once with the response attached to
 * the exception.
 */
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Xunit;

namespace Tests.Platform
{
    public class FederationTests
    {
        [Fact]
        public async Task LocatesAServiceThroughTheConfigurationOfTheDatacenter()
        {
            using var platform = new Platform();

            var url = await platform.Federation.LocateService(OnlineService.Social, ct: Platform.Timeout);

            Assert.Equal("local", platform.Federation.DatacenterName);
            Assert.Equal(platform.Server.BaseUrl + "/social", url);
        }

        [Fact]
        public async Task RetriesA5xxAndThenAnswers()
        {
            using var platform = new Platform();
            // The next two locate calls for auth fail, so the lookup only succeeds on a third
            // attempt.
            platform.State.FailNext("pandora/locate/auth", 2);

            var url = await platform.Federation.LocateService(OnlineService.Authentication, ct: Platform.Timeout);

            Assert.Equal(platform.Server.BaseUrl + "/auth", url);
        }

        [Fact]
        public async Task A401ResetsTheTokenAndTheRequestSucceedsWithANewOne()
        {
            using var platform = new Platform();
            var session = await platform.Login("device-a");
            // With the session's tokens revoked on the server, the forced account read must still
            // come back with the same FedId.
            platform.State.RevokeTokens(session.FedId.ToString());

            var info = await session.GetAccountInfo(Credential.Me, Platform.Timeout, forceRequest: true);

            Assert.Equal(session.FedId, info.FedId);
        }

        [Fact]
        public async Task A4xxIsNotRetriedAndFailsWithTheResponse()
        {
            using var platform = new Platform();
            // A request with no session for an unknown device id; the cast picks the Session
            // overload of the constructor.
            using var request = new FedRequestMessage(OnlineService.Authentication, "users/" + new Credential("device_id:nobody").ToUrlEncodedString(), (Session)null);
            request.Parameters["client_id"] = Platform.ClientId;

            var e = await Assert.ThrowsAsync<OnlineRequestFailedException>(() => platform.Federation.SendRequest(request, Platform.Timeout));

            Assert.Equal(HttpStatusCode.NotFound, e.Response.StatusCode);
        }
    }
}
