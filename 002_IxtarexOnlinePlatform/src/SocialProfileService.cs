/*
 * Reads and updates the social profile. Failures are logged and swallowed, so callers get either
 * null or silent completion rather than exceptions. LeaveAllGroups chains the profile lookup with
 * ClanService.LeaveClan to leave each group listed on the profile.
 */
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Logs;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
    public class SocialProfileService : Service
    {
        /// <summary>
        /// Returns null both when the reply is not a JSON object and when any exception occurs.
        /// That includes cancellation, which is caught and logged like any other failure.
        /// </summary>
        public async Task<SocialProfile> GetSocialProfile(CancellationToken ct, Credential credential)
        {
            Log.Debug(string.Format("SocialProfileService.GetSocialProfile(credential:{0})", credential),
                nameof(SocialProfileService));
            using (var request = SocialProfileApi.GetSocialProfile(Session, credential))
            {
                JObject body = null;
                try
                {
                    var response = await Session.JsonRequest(request, ct);
                    body = response.Token as JObject;

                    return body?.ToObject<SocialProfile>();
                }
                catch (System.Exception e)
                {
                    Log.Error(string.Format("SocialProfileService.GetSocialProfile(credential:{0})", credential),
                        nameof(SocialProfileService), null, e);
                    return null;
                }
            }
        }

        /// <summary>
        /// Exceptions are logged and not rethrown, so the caller cannot tell whether the update
        /// reached the server.
        /// </summary>
        public async Task UpdateSocialProfile(CancellationToken ct, string name = null, string language = null,
            string country = null)
        {
            Log.Debug(string.Format("SocialProfileService.UpdateSocialProfile(name:{0}, language:{1}, country:{2})",
                name, language, country), nameof(SocialProfileService));
            using (var request = SocialProfileApi.UpdateSocialProfile(Session, name, language, country))
            {
                try
                {
                    await Session.Federation.SendRequest(request, ct);
                }
                catch (System.Exception e)
                {
                    Log.Error(string.Format("SocialProfileService.UpdateSocialProfile(name:{0}, language:{1}, country:{2})",
                    name, language, country), nameof(SocialProfileService), null, e);
                }
            }
        }

        /// <summary>
        /// Like UpdateSocialProfile, it sends the change through Federation.SendRequest and only
        /// logs a failure.
        /// </summary>
        public async Task UpdateStatusLine(CancellationToken ct, string statusLine = null)
        {
            Log.Debug(string.Format("SocialProfileService.UpdateStatusLine(statusLine:{0})",
                statusLine), nameof(SocialProfileService));
            using (var request = SocialProfileApi.UpdateStatusLine(Session, statusLine))
            {
                try
                {
                    await Session.Federation.SendRequest(request, ct);
                }
                catch (System.Exception e)
                {
                    Log.Error(string.Format("SocialProfileService.UpdateStatusLine(statusLine:{0})",
                        statusLine), nameof(SocialProfileService), null, e);
                }
            }
        }

        /// <summary>
        /// Does nothing when the profile lookup fails or is cancelled, because that yields null.
        /// </summary>
        public async Task LeaveAllGroups(CancellationToken ct, Credential credential)
        {
            SocialProfile profile = await GetSocialProfile(ct, credential);
            if (profile != null)
            {
                // Groups are left one at a time in list order. An exception from a LeaveClan call
                // stops the loop, leaving the later groups untouched.
                foreach (string groupId in profile.Groups)
                {
                    await Session.GetService<ClanService>().LeaveClan(groupId, ct);
                }
            }
        }
    }
}
