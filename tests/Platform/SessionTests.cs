/*
 * Covers session opening and account calls against the local server: login and credentials, user
 * lookups, access tokens per scope, a token request after server failures, password refusal,
 * single-use transfer codes, aliases, credential linking, compliances and bans. The accounts exist
 * only in the state of each test's own Platform.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Xunit;

namespace Tests.Platform
{
    public class SessionTests
    {
        [Fact]
        public async Task LogsInAndReadsItsAccount()
        {
            using var platform = new Platform();

            var session = await platform.Login("device-a");

            Assert.True(session.IsOpen);
            // The session is identified by a fed_id credential, while the device credential it
            // logged in with shows up in its credential list.
            Assert.Equal(CredentialType.fed_id, session.FedId.CredentialType);
            Assert.Contains(new Credential("device_id:device-a"), await session.GetCredentialList(Platform.Timeout));
            Assert.True(await platform.Federation.CheckIfUserExists(Platform.Timeout, "device_id:device-a"));
            Assert.False(await platform.Federation.CheckIfUserExists(Platform.Timeout, "device_id:nobody"));
            var storageToken = await session.GetAccessToken(new[] { "storage" }, ct: Platform.Timeout);
            Assert.NotEqual(await session.GetAccessToken(new[] { "auth" }, ct: Platform.Timeout), storageToken);
            // Tokens differ between the storage and auth scopes, and a second storage request
            // returns the same token.
            Assert.Equal(storageToken, await session.GetAccessToken(new[] { "storage" }, ct: Platform.Timeout));
        }

        [Fact]
        public async Task ATokenThatTheServerFailedIsAskedForAgain()
        {
            using var platform = new Platform();
            var session = await platform.Login("device-a");
            // the server answers 503 to the token request and to each of its retries
            platform.State.FailNext("auth/authorize", 6);

            await Assert.ThrowsAsync<OnlineRequestFailedException>(() => session.GetAccessToken(new[] { "storage" }, ct: Platform.Timeout));

            // Once the six failures are spent, the same request returns a non-empty token, so the
            // earlier failure does not stick.
            Assert.False(string.IsNullOrEmpty(await session.GetAccessToken(new[] { "storage" }, ct: Platform.Timeout)));
        }

        [Fact]
        public async Task AWrongPasswordIsRefused()
        {
            using var platform = new Platform();
            await platform.Login("device-a", "right");

            // The account first opened with "right" refuses "wrong".
            await Assert.ThrowsAsync<OnlineRequestFailedException>(() => platform.Login("device-a", "wrong"));
        }

        [Fact]
        public async Task TransferCodeAliasCredentialsAndCompliance()
        {
            using var platform = new Platform();
            var a = await platform.Login("device-a");
            var b = await platform.Login("device-b");

            var code = await a.GetTransferCode(Platform.Timeout);
            Assert.False(string.IsNullOrEmpty(await b.AuthorizeTransferCode(code.Code, Platform.Timeout)));
            // A transfer code authorizes once; using it again fails.
            await Assert.ThrowsAsync<OnlineRequestFailedException>(() => b.AuthorizeTransferCode(code.Code, Platform.Timeout));

            // An alias created by a resolves to a's FedId from b's session.
            Assert.Equal(a.FedId, await b.LookupAlias(await a.CreateAlias(Platform.Timeout), Platform.Timeout));

            await a.LinkCredential("username:alice", "pw", LinkAction.error, Platform.Timeout);
            Assert.Contains(new Credential("username:alice"), (await a.GetAccountInfo(Credential.Me, Platform.Timeout, true)).Credentials);
            // A credential linked to a's account cannot then be linked by b.
            await Assert.ThrowsAsync<OnlineRequestFailedException>(() => b.LinkCredential("username:alice", "pw", LinkAction.error, Platform.Timeout));

            var compliances = await a.AddCompliances(Credential.Me, "FR", 12, Platform.Timeout);
            // FR with age 12 is reported as not compliant.
            Assert.False(compliances["FR"].Compliant);
            await a.SetDeviceInfo(new Dictionary<string, object> { ["model"] = "test" }, Platform.Timeout);
        }

        [Fact]
        public async Task ABannedAccountGets403AndTheBanText()
        {
            using var platform = new Platform();
            var session = await platform.Login("device-a");
            // The ban is set straight on the server's account record, so the next login runs into
            // it.
            platform.State.FindAccount(session.FedId.ToString()).Banned = true;

            var e = await Assert.ThrowsAsync<UserBannedException>(() => platform.Login("device-a"));

            Assert.Equal("auth", e.BannedFrom.From);
            Assert.Equal("This account is banned.", e.BannedFrom.Text);
        }
    }
}
