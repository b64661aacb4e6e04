/*
 * Holds account and ban data types and the storage service's profile requests. A BannedFrom is
 * first built from a 403 response body, and its Text stays null until LoadBanAssetsFromFederation
 * fetches the asset and picks the entry named by TextId. This is why UserBannedException falls
 * back to the text id in its message. StorageService hands out a StorageProfile bound to a
 * credential, and it makes no request until GetStandardProfile. That call fetches the profile's
 * fields and wraps them in a StandardProfile.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
    public class AccountInfo
    {
        /// <summary>
        /// Stores the given array itself as the Credentials list, so later changes to that array
        /// show through the read-only view.
        /// </summary>
        public AccountInfo(Credential[] credentials, Credential fedId)
        {
            Credentials = credentials;
            FedId = fedId;
        }

        public IReadOnlyList<Credential> Credentials { get; }
        public Credential FedId { get; }
    }

    public enum LinkAction
    {
        error,
        replace,
    }

    public class TransferCode
    {
        public TransferCode(JObject data)
        {
            Code = data.SafeGetString("transfer_code");
            ExpiresAt = data.SafeGetDateTime("expires_at");
        }

        public string Code { get; }
        public DateTime ExpiresAt { get; }
    }

    /// <summary>
    /// A ban: the service it applies to ("auth" or "game" ban the whole account) and the text
    /// shown for it, read from the asset service.
    /// </summary>
    public class BannedFrom
    {
        public BannedFrom(string from, string assetName, string textId)
        {
            From = from;
            AssetName = assetName;
            TextId = textId;
        }

        public string From { get; }
        public string AssetName { get; }
        public string TextId { get; }
        /// <summary>
        /// Null until LoadBanAssetsFromFederation sets it; the private setter leaves that method as
        /// the only writer.
        /// </summary>
        public string Text { get; private set; }

        /// <summary>Reads a 403 body: {"banned_from": service, "message": {"asset_name": ..., "text_id": ...}}.</summary>
        public static BannedFrom FromForbiddenHttpRequest(JObject body)
        {
            var message = body["message"] as JObject;
            return new BannedFrom((string)body["banned_from"], message.SafeGetString("asset_name"), message.SafeGetString("text_id"));
        }

        /// <summary>
        /// Returns at once when there is no asset name. Otherwise it fetches that asset from the
        /// session's datacenter, parses the reply as a JSON object and stores the entry keyed by
        /// TextId in Text.
        /// </summary>
        public async Task LoadBanAssetsFromFederation(CancellationToken ct, Session session)
        {
            if (string.IsNullOrEmpty(AssetName))
                return;
            // The asset name is escaped so it stays a single path segment.
            using (var request = new FedRequestMessage(OnlineService.Asset, "assets/{0}".Fmt(Uri.EscapeDataString(AssetName)), session.Federation.DatacenterName, session.ClientId))
            {
                var response = await session.Federation.SendRequest(request, ct);
                var texts = Json.LoadObject(await response.GetMessage());
                Text = texts.SafeGetString(TextId ?? "");
            }
        }
    }

    public class UserBannedException : Exception
    {
        public UserBannedException(BannedFrom bannedFrom, string message) : base(message)
        {
            BannedFrom = bannedFrom;
        }

        /// <summary>
        /// Builds the message from the service name and the loaded ban text, or the text id when
        /// the text has not been loaded yet.
        /// </summary>
        public UserBannedException(BannedFrom bannedFrom, Exception innerException)
            : base("Banned from {0}: {1}".Fmt(bannedFrom.From, bannedFrom.Text ?? bannedFrom.TextId), innerException)
        {
            BannedFrom = bannedFrom;
        }

        public BannedFrom BannedFrom { get; }
    }

    /// <summary>Profile fields of an account, kept by the storage service.</summary>
    public class StorageService : Service
    {
        /// <summary>
        /// Profile of the signed-in account, through Credential.Me.
        /// </summary>
        public StorageProfile GetProfile()
        {
            return GetProfile(Credential.Me);
        }

        public StorageProfile GetProfile(Credential credential)
        {
            return new StorageProfile(this, credential);
        }

        /// <summary>
        /// Posts jsonValue as the new value of one field of the credential's profile under the
        /// given scope. The field name is escaped into the path, and the reply is not read.
        /// </summary>
        public async Task SetProfileField(string field, string jsonValue, string scope, Credential credential, CancellationToken ct)
        {
            var path = "profiles/{0}/{1}".Fmt(credential.ToUrlEncodedString(), Uri.EscapeDataString(field));
            using (var request = new FedRequestMessage(OnlineService.Storage, path, Session, scope) { Method = HttpMethod.Post })
            {
                request.Parameters["value"] = jsonValue;
                await Session.Federation.SendRequest(request, ct);
            }
        }

        /// <summary>
        /// Returns the whole profile as a JSON object, or an empty object when the reply is not an
        /// object, so readers such as StandardProfile need no null check.
        /// </summary>
        internal async Task<JObject> GetProfileFields(Credential credential, CancellationToken ct)
        {
            var path = "profiles/{0}".Fmt(credential.ToUrlEncodedString());
            using (var request = new FedRequestMessage(OnlineService.Storage, path, Session, "storage"))
            {
                var response = await JsonRequest(request, ct);
                return response.Token as JObject ?? new JObject();
            }
        }
    }

    public class StorageProfile
    {
        private readonly StorageService service;

        /// <summary>
        /// Only binds service and credential; the fields are fetched again on each
        /// GetStandardProfile call.
        /// </summary>
        internal StorageProfile(StorageService service, Credential credential)
        {
            this.service = service;
            Credential = credential;
        }

        public Credential Credential { get; }

        public async Task<StandardProfile> GetStandardProfile(CancellationToken ct)
        {
            return new StandardProfile(await service.GetProfileFields(Credential, ct));
        }
    }

    /// <summary>The standard fields of a stored profile.</summary>
    public class StandardProfile
    {
        public StandardProfile(JObject fields)
        {
            Language = fields.SafeGetString("language");
            // Null when the profile has no banned_from field or when that field is not a JSON
            // object.
            BannedFrom = fields["banned_from"] as JObject;
        }

        public string Language { get; }
        public JObject BannedFrom { get; }
    }
}
