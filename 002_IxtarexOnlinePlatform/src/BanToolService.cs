/*
 * Wraps calls to a ban tool backend over the shared Session. Each method builds a request through
 * BanToolApi, or through a BanToolCampaign, using the two credential properties. It sends the
 * request as JSON and returns the body as indented JSON text. The credentials are read on every
 * call, so they must be set before any method runs, and a change takes effect on the next request.
 * Campaign creation and campaign lookup log and rethrow failures, while the action, asset and
 * reason lookups log and return null instead.
 */
using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.Util;
using Http = System.Net.Http;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using System.Threading;
using System.Collections.Generic;

namespace Ixtarex.OnlinePlatform
{
    public class BanToolService : Service
    {
        /// <summary>
        /// Passed, together with BanToolPassword, into every request this class builds; nothing
        /// here checks that it has been set.
        /// </summary>
        public string BanToolCredential { get; set; }

        public string BanToolPassword { get; set; }

        /// <summary>
        /// Hands the whole sanction to a new BanToolCampaign tied to this service's Session; that
        /// campaign object is used for this one call and then dropped.
        /// </summary>
        public async Task ApplyActions(CancellationToken ct, List<SuspiciousUser> users, List<BanToolCampaign.SanctionType> actions, string comment)
        {
            Log.Debug($"{nameof(BanToolService)}.{nameof(ApplyActions)}(users:{users})");

            try
            {
                var campaign = new BanToolCampaign(Session);
                await campaign.CreateCampaign(ct, BanToolCredential, BanToolPassword, users, actions, comment);
            }
            catch (Exception e)
            {
                // The error is logged and the exception rethrown unchanged, so callers still see
                // the original exception and its stack trace.
                Log.ErrorWhen(true, $"{nameof(BanToolService)}.{nameof(ApplyActions)}(users:{users})", e);
                throw;
            }
        }

        /// <summary>
        /// Only page is required; every filter defaults to null and goes to BanToolApi exactly as
        /// given.
        /// </summary>
        public async Task<string> RetrieveCampaigns(CancellationToken ct,
                                            int page, string id = null,
                                            string creatorEmailAddress = null,
                                            string action = null,
                                            DateTime? startDate = null, DateTime? endDate = null, int? pageLimit = null,
                                            List<string> campaignAccountsType = null)
        {
            Log.Debug($"{nameof(BanToolService)}.{nameof(RetrieveCampaigns)}(page:{page}, id:{id}, creatorEmailAddress:{creatorEmailAddress}, action:{action}, startDate:{startDate}, endDate:{endDate}, pageLimit:{pageLimit}, campaignAccountsType:{campaignAccountsType})");
            try
            {
				// The using block disposes the request message after the awaited response arrives,
				// and also when the call throws.
				using (var httpRequestMessage = BanToolApi.RetrieveCampaigns(Session, BanToolCredential, BanToolPassword,
					page, id, creatorEmailAddress, action, startDate, endDate, pageLimit, campaignAccountsType))
                {
                    var response = await Session.JsonRequest(httpRequestMessage, ct);
                    // A body that is not a JSON object gives null here.
                    var result = (response.Token as JObject)?.ToString(Newtonsoft.Json.Formatting.Indented);
                    return result;
                }
            }
            catch (Exception e)
            {
                Log.ErrorWhen(true, $"{nameof(BanToolService)}.{nameof(RetrieveCampaigns)}(page:{page}, id:{id}, creatorEmailAddress:{creatorEmailAddress}, action:{action}, startDate:{startDate}, endDate:{endDate}, pageLimit:{pageLimit}, campaignAccountsType:{campaignAccountsType})", e);
                throw;
            }
        }

        public async Task<string> RetrieveActions(CancellationToken ct)
        {
            Log.Debug($"{nameof(BanToolService)}.{nameof(RetrieveActions)}()");

            try
            {
                using (var httpRequestMessage = BanToolApi.RetrieveActions(Session, BanToolCredential, BanToolPassword))
                {
                    var response = await Session.JsonRequest(httpRequestMessage, ct);
                    // Only a JSON array body yields text; any other shape gives null, which is the
                    // same result as a failed call, so callers cannot tell the two apart.
                    var result = (response.Token as JArray)?.ToString(Newtonsoft.Json.Formatting.Indented);
                    return result;
                }
			}
			catch (Exception e)
			{
				Log.Error($"{nameof(BanToolService)}.{nameof(RetrieveActions)}()", e);
				// Every exception, cancellation included, ends up here: the error is logged and
				// null is returned instead of thrown.
				return await Task.FromResult<string>(null);
			}
		}

        public async Task<string> RetrieveAssets(CancellationToken ct)
        {
            Log.Debug($"{nameof(BanToolService)}.{nameof(RetrieveAssets)}()");

            try
            {
				using (var httpRequestMessage = BanToolApi.RetrieveAssets(Session, BanToolCredential, BanToolPassword))
				{
					var response = await Session.JsonRequest(httpRequestMessage, ct);
					var result = (response.Token as JArray)?.ToString(Newtonsoft.Json.Formatting.Indented);
					return result;
				}
            }
			catch (Exception e)
			{
				Log.Error($"{nameof(BanToolService)}.{nameof(RetrieveAssets)}()", $"{nameof(RetrieveAssets)}", e);
				// Same swallow-and-return-null handling as RetrieveActions, so a null result means
				// failure or a non-array body.
				return await Task.FromResult<string>(null);
			}
		}

		public async Task<string> RetrieveReasons(CancellationToken ct)
        {
            Log.Debug($"{nameof(BanToolService)}.{nameof(RetrieveReasons)}()");

            try
            {
              using (var httpRequestMessage = BanToolApi.RetrieveReasons(Session, BanToolCredential, BanToolPassword))
              {
                var response = await Session.JsonRequest(httpRequestMessage, ct);
                var result = (response.Token as JArray)?.ToString(Newtonsoft.Json.Formatting.Indented);
                return result;
              }
            }
            catch (Exception e)
            {
                Log.Error($"{nameof(BanToolService)}.{nameof(RetrieveReasons)}()", e);
                // As with actions and assets, a cancelled token here produces null rather than an
                // OperationCanceledException.
                return await Task.FromResult<string>(null);
            }
        }
    }
}
