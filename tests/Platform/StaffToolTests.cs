/*
 * Tests the staff-facing services of an in-process Platform: profanity filtering, the ban tool,
 * CRM configuration and messaging. Each test creates and disposes its own Platform. Some tests
 * write server-side data straight into platform.State, the staff list or the CRM document, before
 * calling the services that read it. The ban tool takes its credential and password as properties,
 * set on the service before ApplyActions is called.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Platform
{
    public class StaffToolTests
    {
        [Fact]
        public async Task ProfanityWordsFilterMessages()
        {
            using var platform = new Platform();
            var profanity = (await platform.Login("device-a")).GetService<ProfanityService>();

            await profanity.AddWord("darn", "en", true, Platform.Timeout);
            var filtered = await profanity.FilterMessage("en", "oh darn it", Platform.Timeout);
            // The four letters of "darn" become four asterisks, and the other words are left
            // alone.
            Assert.Equal("oh **** it", filtered.Message);
            Assert.True(filtered.IsProfane);
            // ShowWords groups the stored words by language code.
            Assert.Contains("darn", (await profanity.ShowWords(Platform.Timeout)).BadWords["en"]);

            await profanity.RemoveWord("darn", "en", Platform.Timeout);
            // After removal, the same message no longer counts as profane.
            Assert.False((await profanity.FilterMessage("en", "oh darn it", Platform.Timeout)).IsProfane);
        }

        [Fact]
        public async Task ABanCampaignLocksTheAccountOut()
        {
            using var platform = new Platform();
            var staff = await platform.Login("staff", "staff-password");
            // The staff account's FedId is added to the platform's staff list before the ban tool
            // is used.
            platform.State.Staff.Add(staff.FedId.ToString());
            var target = await platform.Login("target");
            var banned = false;
            // The handler only sets a flag. It is checked after the banned account's next request
            // fails.
            target.UserBanned += (s, e) => banned = true;
            var banTool = staff.GetService<BanToolService>();
            // The credential names the same device login as the staff account above. A wrong
            // password is set first so the first ApplyActions must fail.
            banTool.BanToolCredential = "device_id:staff";
            banTool.BanToolPassword = "wrong";
            var users = new List<SuspiciousUser> { new SuspiciousUser { Credential = target.FedId, Reason = "botting" } };
            await Assert.ThrowsAsync<OnlineRequestFailedException>(() => banTool.ApplyActions(Platform.Timeout, users, new List<BanToolCampaign.SanctionType> { BanToolCampaign.SanctionType.Ban }, "x"));
            banTool.BanToolPassword = "staff-password";
            await banTool.ApplyActions(Platform.Timeout, users, new List<BanToolCampaign.SanctionType> { BanToolCampaign.SanctionType.Ban }, "bot");

            // A banned account's request fails, with UserBannedException as the inner exception.
            var e = await Assert.ThrowsAsync<OnlineRequestFailedException>(() => target.GetAccountInfo(Credential.Me, Platform.Timeout, true));
            Assert.IsType<UserBannedException>(e.InnerException);
            Assert.True(banned);
            // The ban tool returns raw JSON strings: reasons and actions as arrays, and campaigns
            // as an object holding campaigns[].users[].credential.
            Assert.Contains("botting", JArray.Parse(await banTool.RetrieveReasons(Platform.Timeout)).Values<string>());
            Assert.Contains("Ban", JArray.Parse(await banTool.RetrieveActions(Platform.Timeout)).Values<string>());
            var campaigns = JObject.Parse(await banTool.RetrieveCampaigns(Platform.Timeout, 1, action: "Ban"));
            Assert.Equal(target.FedId.ToString(), (string)campaigns["campaigns"].Single()["users"][0]["credential"]);
        }

        [Fact]
        public async Task CrmConfigAndMessaging()
        {
            using var platform = new Platform();
            var a = await platform.Login("device-a");
            var b = await platform.Login("device-b");
            // The CRM document is placed on the server state before Refresh, which then returns
            // it.
            platform.State.Crm = new JObject { ["shop"] = new JObject { ["tabs"] = new JArray("refill", "pvp") } };

            var crm = a.GetService<CrmService>().GetCRM();
            var config = await crm.Refresh(Platform.Timeout);
            // GetCRM with no argument and with Credential.Me are expected to return the same
            // cached instance.
            Assert.Same(crm, a.GetService<CrmService>().GetCRM(Credential.Me));
            Assert.Equal("pvp", (string)config["shop"]["tabs"][1]);
            // Besides the seeded data, the refreshed config carries the caller's own FedId under
            // "credential".
            Assert.Equal(a.FedId.ToString(), (string)config["credential"]);

            await a.GetService<MessagingService>().GetMessaging("inbox").Send(b.FedId, "hello", Platform.Timeout);
            var inbox = await b.GetService<MessagingService>().GetMessaging("inbox").Receive(Platform.Timeout);
            Assert.Equal("hello", (string)inbox[0]["message"]);
            Assert.Equal(a.FedId.ToString(), (string)inbox[0]["from"]);
            // Sending does not put the message in the sender's own inbox on the same transport.
            Assert.Empty(await a.GetService<MessagingService>().GetMessaging("inbox").Receive(Platform.Timeout));
        }

        [Fact]
        public async Task MessagingIsKeptPerTransport()
        {
            using var platform = new Platform();
            var messaging = (await platform.Login("device-a")).GetService<MessagingService>();

            // Messaging objects are cached by transport name: the same name returns the same
            // instance, and a different name returns another.
            Assert.Same(messaging.GetMessaging("inbox"), messaging.GetMessaging("inbox"));
            Assert.NotSame(messaging.GetMessaging("inbox"), messaging.GetMessaging("guild"));
        }
    }
}
