/*
 * Client-side model of a clan that the online platform stores as a group, filled from its JSON and
 * kept current through requests sent over the attached Session. Most changing calls take the same
 * path: build a request with ClanApi, send it with Session.JsonRequest, merge the returned JSON
 * into this object through PopulateClan, reload the member list through GetAllMembers when Members
 * and MemberCount disagree, then raise Changed. Notifications are wall posts on the clan's group
 * wall whose message is a serialized ClanWallPostExtraFields, and GetLastAlerts reads them back
 * into the same shape. Session must be set before the network methods are used, since most of them
 * dereference it directly. Members and MemberCount are state shared by the local cached-member
 * methods and GetAllMembers, which compare the two to decide whether to reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Ixtarex.OnlinePlatform
{
    public class Clan : ICustomProperties
    {
        /// <summary>
        /// Backing field for Session; assign it through the Session property so SessionFedId is
        /// kept as well.
        /// </summary>
        [SerializeIgnore] private Session session;
        
        public delegate void ChangedHandler(Clan sender);
        /// <summary>
        /// Raised after local state has been refreshed by most changing calls and by the cached
        /// member edits; DeleteClan, DeclinePendingRequest, GetOwners and the configuration calls
        /// do not raise it.
        /// </summary>
        public event ChangedHandler Changed;

        #region Serialized properties
        
        [JsonProperty(PropertyName = "id")]
        public string Id { get; protected set; }
        
        [JsonProperty(PropertyName = "name")]
        public string Name { get; protected set; }
        
        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }
        
        [JsonProperty(PropertyName = "category")]
        public string Category { get; protected set; }
        
        [JsonProperty(PropertyName = "currency")]
        public int Currency { get; set; }
        
        [JsonProperty(PropertyName = "score")]
        public long Score { get; set; }
        
        [JsonProperty(PropertyName = "inventory")]
        public Dictionary<string, object> Inventory { get; set; }
        
        [JsonProperty(PropertyName = "avatar")]
        public string AvatarUrl { get; set; }
        
        [JsonProperty(PropertyName = "member_count")]
        public int MemberCount { get; protected set; }
        
        /// <summary>
        /// With NullValueHandling.Ignore a null member_limit in the JSON is skipped, so the
        /// property keeps its previous value, which is 0 on a new instance.
        /// </summary>
        [JsonProperty(PropertyName = "member_limit", NullValueHandling = NullValueHandling.Ignore)]
        public int MemberLimit { get; protected set; }
        
        [JsonProperty(PropertyName = "owner")]
        public ClanMember Owner { get; protected set; }
        
        [JsonProperty(PropertyName = "owners")]
        public List<ClanMember> Owners { get; protected set; }
        
        [JsonProperty(PropertyName = "members")]
        public List<ClanMember> Members { get; protected set; }

        [JsonProperty(PropertyName = "membership")]
        public ClanMembership Membership { get; set; }
        [SerializeIgnore]
        [JsonProperty(PropertyName = "edit_permissions")]
        public string EditPermission { get; protected set; }
        
        [JsonProperty(PropertyName = "recommendation_score")]
        [SerializeIgnore]
        public float RecommendationScore { get; protected set; }
        
        [JsonProperty(PropertyName = "matchmaking_score")]
        [SerializeIgnore]
        public int MatchmakingScore { get; protected set; }
        
        [JsonProperty(PropertyName = "days_offline_before_demotion")]
        [SerializeIgnore]
        public int DaysOfflineBeforeDemotion { get; protected set; }
        
        [SerializeIgnore]
        [JsonProperty(PropertyName = "recommendation_filter")]
        public string RecommendationFilter { get; protected set; }
        
        [SerializeIgnore]
        [JsonProperty(PropertyName = "participations")]
        public List<string> Participations { get; protected set; }
        
        [JsonProperty(PropertyName = "visibility")]
        [SerializeIgnore]
        public ClanVisibility Visibility { get; protected set; }
        
        [SerializeIgnore]
        [JsonProperty(PropertyName = "type")]
        public ClanType Type { get; protected set; }

        /// <summary>
        /// Newtonsoft places JSON properties that match no member of this class into this
        /// collection. PopulateClan also copies underscore-prefixed properties into it.
        /// </summary>
        [JsonExtensionData]
        public CustomProperties CustomProperties { get; protected set; } = new CustomProperties();

        #endregion

        /// <summary>
        /// The lists start empty rather than null because IsOwner, GetAllMembers and the cached
        /// member methods use them without null checks.
        /// </summary>
        internal Clan()
        {
            CustomProperties = new CustomProperties();
            Owners = new List<ClanMember>();
            Members = new List<ClanMember>();
        }


        [SerializeIgnore]
        public Session Session
        {
            get => session;
            // SessionFedId is only overwritten by a non-null session. Clearing the session keeps
            // the last FedId, which lets Me still find the local player's member entry.
            internal set
            {
                session = value;
                if (session != null) SessionFedId = session.FedId;
            }
        }

        public Credential SessionFedId { get; protected set; }

        /// <summary>
        /// The sender falls back to the member whose FedId matches the current session. If no
        /// sender can be found, an error is logged and nothing is posted. The post is also skipped
        /// without notice when there is no WallService or the clan has no Id.
        /// </summary>
        public async Task SendNotification(CancellationToken ct, ClanNotifictionType type, ClanMember receiver, ClanMember sender)
        {
            ClanWallPostExtraFields postFields = new ClanWallPostExtraFields()
            {
                Type = type,
                Receiver = receiver,
                TriggeredBy = sender ?? GetMember(Session?.FedId),
            };
            WallService wallService = Session?.GetService<WallService>();
            if (postFields.TriggeredBy == null)
            {
                Log.Error("Empty sender was provided in SendNotification", "Clan.Alerts");
                return;
            }
            if (wallService != null && !string.IsNullOrEmpty(Id))
            {
                await wallService.PostOnWall(ct, WallObjectType.Groups, Id, JsonConvert.SerializeObject(postFields), "en", WallActivityType.GamePost, true);
            }
        }
        
        /// <summary>
        /// Reads up to three posts from the clan's group wall and returns one ClanWallPost for each
        /// of them. A message that does not parse as ClanWallPostExtraFields is still returned,
        /// with ExtraFields left null. A missing or invalid sender is rebuilt from the parsed
        /// TriggeredBy member.
        /// </summary>
        public async Task<List<ClanWallPost>> GetLastAlerts(CancellationToken ct)
        {
            List<ClanWallPost> clanWalls = new List<ClanWallPost>();
            WallService wallService = Session?.GetService<WallService>();
            if (wallService != null && !string.IsNullOrEmpty(Id))
            {
                foreach (Wall wall in await wallService.ViewWall(ct, WallObjectType.Groups, Id, limit: 3))
                {
                    ClanWallPostExtraFields postFields = null;
                    try
                    {
                        postFields = JsonConvert.DeserializeObject<ClanWallPostExtraFields>(wall.Message);
                        if (wall.Sender == null || !wall.Sender.Credential.IsValid)
                        {
                            // Fallback when profile of the triggered has been deleted
                            // otherwise Social service returns a fallback object "Unknown User" empty param
                            if (postFields.TriggeredBy != null)
                            {
                                wall.Sender = new ChatUser
                                {
                                    Credential = postFields.TriggeredBy.Credential,
                                    Nickname = postFields.TriggeredBy.Name,
                                    AvatarUrl = postFields.TriggeredBy.AvatarUrl
                                };
                            }
                        }
                    }
                    catch
                    {
                        // do nothing will be a system text
                    }

                    clanWalls.Add( new ClanWallPost()
                    {
                        OriginalPost = wall,
                        ExtraFields = postFields
                    });
                }
            }

            return clanWalls;
        }

        /// <summary>
        /// The category defaults to "Clan" rather than null, so calls that leave it out still send
        /// that value. After the server replies, the returned clan JSON is merged in, members are
        /// reloaded if the count changed, and Changed is raised.
        /// </summary>
        public async Task UpdateClan(
            CancellationToken ct, 
            string name = null, 
            string category = "Clan",
            string description = null, 
            int? clanMaxSize = null, 
            ClanMembership membership = null, 
            string avatarUrl = null,
            long? score = null,
            int? matchmakingScore = null,
            int? recommendationScore = null,
            string recommendationFilter = null,
            CustomProperties customParams = null
        )
        {
            // The two null arguments are the add-owners and remove-owners lists, left unchanged
            // here.
            using (var request = ClanApi.UpdateClan(Session, Id, name, category, description, clanMaxSize, membership, null, null, avatarUrl, score, matchmakingScore, recommendationScore, recommendationFilter, customParams))
            {
                // The response token is expected to be the clan object itself; it is passed to
                // PopulateClan as it is.
                JsonResponse res = await Session.JsonRequest(request, ct);
                JObject jObject = res.Token as JObject;
                PopulateClan(jObject);
                await GetAllMembers(ct);
                Changed?.Invoke(this);
            }
        }

        /// <summary>
        /// Only the server request is made: local fields stay as they are and Changed is not
        /// raised.
        /// </summary>
        public async Task DeleteClan(CancellationToken ct)
        {
            using (var request = ClanApi.DeleteClan(Session, Id))
            {
                await Session.JsonRequest(request, ct);
            }
        }

        /// <summary>
        /// The true flag is passed to ClanApi.AddMember as it stands. Unlike the other update
        /// calls, this response carries the clan under the "group" key, and that is what is merged.
        /// </summary>
        public async Task InviteMember(CancellationToken ct, Credential memberToAdd)
        {
            using (var request = ClanApi.AddMember(Session, Id, memberToAdd, true))
            {
                JsonResponse res = await Session.JsonRequest(request, ct);
                JObject jObject = res.Token as JObject;
                PopulateClan(jObject.Value<JObject>("group"));
                await GetAllMembers(ct);
                Changed?.Invoke(this);
            }
        }
        
        /// <summary>
        /// The request is built with this clan's Session but sent through ownerSession. Returns
        /// null when the response has no token. Otherwise the clan under "group" is merged, members
        /// are reloaded if needed, and the whole token is returned as a SocialRequestObject.
        /// </summary>
        public async Task<SocialRequestObject> AcceptPendingRequest(CancellationToken ct, Session ownerSession, string requestId)
        {
            using (FedRequestMessage request = SocialApi.MakeChoiceOnPendingRequest(Session, SocialApi.RequestOperation.Accept, requestId))
            {
                JsonResponse response = await ownerSession.JsonRequest(request, ct);
                if (response?.Token != null)
                {
                    PopulateClan(response.Token.Value<JObject>("group"));
                    await GetAllMembers(ct);
                    Changed?.Invoke(this);
                    return response.Token.ToObject<SocialRequestObject>();
                }

                return null;
            }
        }
        
        /// <summary>
        /// Nothing is merged into the clan and Changed is not raised; the response token, if any,
        /// is returned as a SocialRequestObject.
        /// </summary>
        public async Task<SocialRequestObject> DeclinePendingRequest(CancellationToken ct, Session ownerSession, string requestId)
        {
            using (FedRequestMessage request = SocialApi.MakeChoiceOnPendingRequest(Session, SocialApi.RequestOperation.Reject, requestId))
            {
                JsonResponse response = await ownerSession.JsonRequest(request, ct);
                return response?.Token?.ToObject<SocialRequestObject>();
            }
        }

        public async Task DeleteMember(Credential memberToDelete, CancellationToken ct)
        {
            using (var request = ClanApi.DeleteMember(Session, Id, memberToDelete))
            {
                JsonResponse res = await Session.JsonRequest(request, ct);
                JObject jObject = res.Token as JObject;
                PopulateClan(jObject);
                await GetAllMembers(ct);
                Changed?.Invoke(this);
            }
        }

        public async Task LeaveClan(CancellationToken ct)
        {
            using (var request = ClanApi.LeaveClan(Session, Id))
            {
                JsonResponse res = await Session.JsonRequest(request, ct);
                JObject jObject = res.Token as JObject;
                PopulateClan(jObject);
                await GetAllMembers(ct);
                Changed?.Invoke(this);
            }
        }
        /// <summary>
        /// Local-only edit with no server call. Null members and members already matched through
        /// IsInClan by FedId are ignored. MemberCount rises with the list, for example 5/5 becomes
        /// 6/6, so GetAllMembers still sees the two as equal and does not reload.
        /// </summary>
        public void AddCachedMember(ClanMember member)
        {
            if (member != null && !IsInClan(member.FedId))
            {
                Members.Add(member);
                MemberCount++;
                Changed?.Invoke(this);
            }
        }
        
        /// <summary>
        /// Looks the member up by FedId and removes the instance held in Members, which may be a
        /// different object from the argument, then lowers MemberCount to keep it equal to
        /// Members.Count.
        /// </summary>
        public void RemoveCachedMember(ClanMember member)
        {
            ClanMember memberToRemove = GetMember(member?.FedId);
            if (memberToRemove != null)
            {
                Members.Remove(memberToRemove);
                MemberCount--;
                Changed?.Invoke(this);
            }
        }

        /// <summary>
        /// Forwards the member's Credential, so member must not be null.
        /// </summary>
        public async Task PromoteMemberToOwner(CancellationToken ct, ClanMember member, Session ownerSession)
        {
            await PromoteMemberToOwner(ct, member.Credential, ownerSession);
        }

        public async Task PromoteMemberToOwner(CancellationToken ct, Credential member, Session ownerSession)
        {
            // The Credential is converted to its string form for the addOwners list. The request
            // is built with ownerSession but sent through this clan's Session.
            using (var request = ClanApi.UpdateClan(ownerSession, Id, addOwners: new List<string>() { (string)member }))
            {
                JsonResponse res = await Session.JsonRequest(request, ct);
                JObject jObject = res.Token as JObject;
                PopulateClan(jObject);
                await GetAllMembers(ct);
                Changed?.Invoke(this);
            }
        }

        public async Task DemoteOwnerToMember(CancellationToken ct, ClanMember member, Session ownerSession)
        {
            await DemoteOwnerToMember(ct, member.Credential, ownerSession);
        }

        public async Task DemoteOwnerToMember(CancellationToken ct, Credential owner, Session ownerSession)
        {
            // Mirrors the promotion path, passing the owner's string form in removeOwners instead.
            using (var request = ClanApi.UpdateClan(ownerSession, Id, removeOwners: new List<string>() { (string)owner }))
            {
                JsonResponse res = await Session.JsonRequest(request, ct);
                JObject jObject = res.Token as JObject;
                PopulateClan(jObject);
                await GetAllMembers(ct);
                Changed?.Invoke(this);
            }
        }
        
        public async Task<List<SocialRequestObject>> GetPendingRequests(Session ownerSession, CancellationToken ct)
        {
            // Fetches membership-approval requests through ownerSession's SocialService and keeps
            // only those whose Clan.Id equals this clan's Id.
            return (await ownerSession.GetService<SocialService>()?.GetPendingRequests((string)RequestObjectType.MembershipApproval, ct: ct)).Where(
                request => request.Clan?.Id == Id
            ).ToList() ?? new List<SocialRequestObject>();
        }
        
        public async Task<List<SocialRequestObject>> GetSentPendingRequests(CancellationToken ct)
        {
            // Same filtering as GetPendingRequests, but covers requests sent from this clan's own
            // Session.
            return (await Session.GetService<SocialService>()?.GetSentPendingRequests((string)RequestObjectType.MembershipApproval, ct: ct)).Where(
                request => request.Clan?.Id == Id
            ).ToList() ?? new List<SocialRequestObject>();
        }

        /// <summary>
        /// Reloads only when the list size differs from MemberCount, which PopulateClan sets from
        /// the server's member_count. A change that leaves the count the same is therefore not
        /// fetched. The page size is the larger of MemberLimit + 1 and 100, starting at offset 0: a
        /// limit of 50 asks for 100 and a limit of 150 asks for 151. The fetched list replaces
        /// Members, and MemberCount is set to its size.
        /// </summary>
        internal async Task GetAllMembers(CancellationToken ct)
        {
            if (Members.Count != MemberCount) // Supposed to load only if members numbers are invalid
            {
                using (var request = ClanApi.ListMembers(Session, Id, Math.Max(MemberLimit + 1, 100), 0, false))
                {
                    JsonResponse res = await Session.JsonRequest(request, ct);
                    var membersList = (res.Token as JArray).ToObject<List<ClanMember>>();
                    Members = membersList;
                    MemberCount = membersList.Count;
                }
            }
        }
        
        public async Task GetOwners(CancellationToken ct)
        {
            // Uses the same page size as GetAllMembers with the owners flag set. It always sends
            // the request, replaces Owners, and does not raise Changed.
            using (var request = ClanApi.ListMembers(Session, Id, Math.Max(MemberLimit + 1, 100), 0, true))
            {
                JsonResponse res = await Session.JsonRequest(request, ct);
                var ownersList = (res.Token as JArray).ToObject<List<ClanMember>>();
                Owners = ownersList;
            }
        }

        public async Task<JObject> GetConfiguration(CancellationToken ct)
        {
            // Takes only the Session and no clan Id. Returns null when the response token is not a
            // JSON object.
            using (var request = ClanApi.GetClanConfiguration(Session))
            {
                JsonResponse res = await Session.JsonRequest(request, ct);
                return res.Token as JObject;
            }
        }

        public async Task UpdateConfiguration(CancellationToken ct, JObject config)
        {
            using (var request = ClanApi.UpdateClanConfiguration(Session, config))
            {
                await Session.JsonRequest(request, ct);
            }
        }

        #region ClanFields
        
        /// <summary>
        /// Compares the argument's string form against both the Credential and the FedId of each
        /// member. Returns false when Members is null.
        /// </summary>
        public bool IsInClan(Credential? credentialOrFedId)
        {
            return Members?.Any((x) => (string)x.Credential == (string)credentialOrFedId || (string)x.FedId == (string)credentialOrFedId) ?? false;
        }
        public ClanMember GetMember(Credential? credentialOrFedId)
        {
            return Members?.FirstOrDefault((x) => (string)x.Credential == (string)credentialOrFedId || (string)x.FedId == (string)credentialOrFedId);
        }

        /// <summary>
        /// With a live session, a member matches on either Credential or FedId. Without one, only
        /// the FedId cached in SessionFedId is tried. Returns null when neither is available or
        /// nothing matches.
        /// </summary>
        public ClanMember Me
        {
            get
            {
                if (Session != null)
                {
                    return Members.FirstOrDefault((x) => (string)x.Credential == (string)Session.Credential || (string)x.FedId == (string)Session.FedId);
                }
                else if ((string)SessionFedId != null)
                {
                    return Members.FirstOrDefault((x) => (string)x.FedId == (string)SessionFedId);
                }

                return null;
            }
        }
        
        /// <summary>
        /// Checks only the Owners list, which is filled by GetOwners or by an "owners" array in
        /// merged JSON. It matches on either FedId or Credential.
        /// </summary>
        public bool IsOwner(Credential credential)
        {
            return Owners.Any((x) => (string)x.FedId == (string)credential || (string)x.Credential == (string)credential);
        }

        /// <summary>
        /// On success the value is merged into this clan through UpdateField and Changed is raised.
        /// On a 404 a warning is logged and a response wrapping defaultValue is returned, but that
        /// value is not merged. Any other OnlineRequestFailedException is logged and null is
        /// returned. Other exceptions propagate to the caller.
        /// </summary>
        public async Task<ObjectResponse<T>> GetField<T>(CancellationToken ct, string fieldName, T defaultValue)
        {
            ObjectResponse<T> response = null;
            using (FedRequestMessage request = ClanApi.GetClanField(Session, Id, fieldName))
            {
                try
                {
                    response = await Session.ObjectRequest<T>(request, ct);
                    UpdateField(fieldName, response.Value);
                    Changed?.Invoke(this);
                }
                catch (OnlineRequestFailedException e)
                {
                    if (e.Response?.StatusCode == HttpStatusCode.NotFound)
                    {
                        Log.Warning($"Clan field \"{fieldName}\" does not exists");
                        return new ObjectResponse<T>(defaultValue);
                    }
                    else
                    {
                        Log.Error("GetField Error", "Clan", null, e);
                    }
                }

                return response;
            }
        }
        
        public async Task SetField(string fieldName, object fieldValue, CancellationToken ct, EntityTagHeaderValue etag = null, bool loadMembers = true)
        {
            // The value is JSON-serialized before sending, so strings arrive quoted and objects
            // arrive as JSON text.
            using (FedRequestMessage request = ClanApi.SetClanField(Session, Id, fieldName, JsonConvert.SerializeObject(fieldValue)))
            {
                if (etag != null)
                {
                    // An If-Match entity tag makes the write conditional under standard HTTP
                    // semantics: it applies only if the server's current tag still matches.
                    request.Headers.IfMatch.Add(etag);
                }
                JsonResponse res = await Session.JsonRequest(request, ct);
                JObject jObject = res.Token as JObject;
                PopulateClan(jObject);
                if (loadMembers)
                {
                    await GetAllMembers(ct);
                }
                else
                {
                    // Aligning MemberCount with the cached list marks that list as current. Later
                    // GetAllMembers calls then skip the reload even if the merged JSON reported
                    // another count.
                    MemberCount = Members.Count;
                }
                Changed?.Invoke(this);
            }
        }
        
        /// <summary>
        /// Follows the same merge and member-reload steps as SetField, with the server applying the
        /// increment.
        /// </summary>
        public async Task IncrementField(string fieldName, int incrementBy, CancellationToken ct, bool loadMembers = true)
        {
            using (FedRequestMessage request = ClanApi.IncrementClanField(Session, Id, fieldName, incrementBy))
            {
                JsonResponse res = await Session.JsonRequest(request, ct);
                JObject jObject = res.Token as JObject;
                PopulateClan(jObject);
                if (loadMembers)
                {
                    await GetAllMembers(ct);
                }
                else
                {
                    MemberCount = Members.Count;
                }
                Changed?.Invoke(this);
            }
        }
        
        /// <summary>
        /// Follows the same steps as IncrementField, with the server applying the decrement
        /// instead.
        /// </summary>
        public async Task DecrementField(string fieldName, int decrementBy, CancellationToken ct, bool loadMembers = true)
        {
            using (FedRequestMessage request = ClanApi.DecrementClanField(Session, Id, fieldName, decrementBy))
            {
                JsonResponse res = await Session.JsonRequest(request, ct);
                JObject jObject = res.Token as JObject;
                PopulateClan(jObject);
                if (loadMembers)
                {
                    await GetAllMembers(ct);
                }
                else
                {
                    MemberCount = Members.Count;
                }
                Changed?.Invoke(this);
            }
        }

        public async Task UpdateMemberCustomFields(ClanMember member, CustomProperties newCustomProperties, CancellationToken ct)
        {
            var newProperties = member.CustomProperties;
            // Each entry from newCustomProperties is written onto the member's current properties
            // through AddOrReplace, so keys already present are overwritten and other keys are
            // kept.
            MoreLinq.ForEach(newCustomProperties, (x) => newProperties.AddOrReplace(x.Key, x.Value));
            
            using (var request = ClanApi.MemberUpdateCustomFields(Session, Id, member.Credential, newProperties))
            {
                // Sent through Session.Federation.SendRequest; the response body is not read and
                // no clan JSON is merged.
                await Session.Federation.SendRequest(request, ct);
                member.CustomProperties = newProperties;
                Changed?.Invoke(this);
            }
        }
        
        #endregion
        
        /// <summary>
        /// After data.Populate runs on this instance, every top-level property whose name starts
        /// with an underscore is also stored in CustomProperties by its full name, replacing an
        /// earlier value. For example, {"_rank": 3} sets CustomProperties["_rank"] to 3.
        /// </summary>
        private void PopulateClan(JObject data)
        {
            data.Populate(this);
            foreach (JProperty property in data.Properties().Where((x) => x.Name.StartsWith("_")))
            {
                CustomProperties.AddOrReplace(property.Name, property.Value.ToObject<object>());
            }
        }

        private void UpdateField(string fieldName, object fieldValue)
        {
            // Wraps one value as {fieldName: value} so it takes the same path as a full clan
            // response. "_motto" lands in CustomProperties, while "score" goes through Populate
            // onto Score.
            JObject jObject = new JObject(new JProperty(fieldName, fieldValue));
            PopulateClan(jObject);
        }

        public override int GetHashCode()
        {
            // The hash comes from Id alone, so Id must be set before a clan is placed in a hashed
            // collection.
            return Id.GetHashCode();
        }
    }
}
