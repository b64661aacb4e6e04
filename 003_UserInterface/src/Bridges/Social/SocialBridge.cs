/*
 * Exposes the player's social connections to the user interface. It takes the GameSocialComponent
 * loaded in AsyncLoadDependencies and turns its SocialData entries into view objects, grouped by
 * SocialCategory into friends, received requests, sent requests and add-friend candidates. The
 * count, list and single-item queries filter SocialData with matching predicates, so a list
 * position and a count for a category line up. Actions such as adding, removing, gifting or
 * answering requests are passed to the component with the caller's callback. RefreshFriends
 * batches its callers so that only one server refresh runs at a time, and Profile's
 * SocialRefreshed event is relayed as SocialDataRefreshed until Destroy unhooks it.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using static Ixtarex.OnlinePlatform.SocialApi;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Social.VO;
using UserInterface.Managers;

#endregion

namespace UserInterface.Bridges.Social
{
    /// <summary>
    /// Several queries return an empty list, zero or false when SocialComponent is missing.
    /// GetItem, HasFriendRequestSent, HasMaximumFriends, IsFriend and
    /// GetFirstAvailableFriendLendingIndex read SocialData directly, so AsyncLoadDependencies must
    /// have finished before they are called.
    /// </summary>
    public class SocialBridge : Bridge
    {
        //--------------------------------------------------------------------------

        #region Events, Properties and Attributes

        public event BridgeEventHandler SocialDataRefreshed;

        /// <summary>
        /// Ids passed to SendFriendRequest, held only in this bridge's memory. HasFriendRequestSent
        /// can therefore report true before a refreshed SocialData lists the request. Each id is
        /// stored once, and RemoveSentFriendRequestId drops it.
        /// </summary>
        private readonly List<string> _addFriendHistory = new List<string>();

        /// <summary>
        /// Callbacks waiting for the refresh currently in flight. RefreshFriends adds to this list
        /// and the refresh's completion handler empties it.
        /// </summary>
        private List<Action<UserInterfaceRequestResponse>> onRefreshCallbacks =
            new List<Action<UserInterfaceRequestResponse>>();

        private GameClanComponent _gameClanComponent { get; set; }
        public string SearchedFriendFedId { get; set; }
        public GameSocialComponent SocialComponent { get; set; }
        /// <summary>
        /// Passed to SocialComponent.Refresh as its second argument when the next refresh starts,
        /// and set back to false when that refresh completes.
        /// </summary>
        public bool IsForceRefreshNeeded { get; set; }

        /// <summary>
        /// Filled and returned by DebugGetMobaAvailableFriends. The same list instance is cleared
        /// and refilled on each call, so a reference kept by a caller changes with later calls.
        /// </summary>
        public List<FriendVO> MobaAvailableFriends = new List<FriendVO>();

        /// <summary>
        /// Filled and returned by DebugGetMobaAvailableGuildMembers, and cleared and refilled on
        /// each call in the same way.
        /// </summary>
        public List<FriendVO> MobaAvailableGuildMembers = new List<FriendVO>();

        /// <summary>
        /// True from the moment RefreshFriends starts a refresh until that refresh's completion
        /// callback runs. While it is set, further RefreshFriends calls only queue their callbacks.
        /// </summary>
        public bool IsRefreshing { get; set; }

        #endregion

        //--------------------------------------------------------------------------

        #region Public Methods

        public SocialBridge(RootManager root) : base(root)
        {
            // Subscribed here and removed in Destroy, so the relay lasts exactly as long as the
            // bridge.
            Profile.SocialRefreshed += SocialRefreshedHandler;
        }

        public override async Task AsyncLoadDependencies(CancellationToken ct)
        {
            // Every SocialData read below depends on this component. Until it is set, the guarded
            // methods return empty results and RefreshFriends answers Busy.
            SocialComponent = await Stage.World.Social.GetUserComponentAsync<GameSocialComponent>(ct);
        }

        public override void Destroy()
        {
            // The handler must be removed before the bridge is torn down, or the profile's event
            // would keep a reference to this bridge and keep invoking it.
            if (Profile != null)
                Profile.SocialRefreshed -= SocialRefreshedHandler;

            SocialComponent = null;
            base.Destroy();
        }

        #endregion

        private void SocialRefreshedHandler(object sender, EventArgs e)
        {
            // Each profile social refresh is forwarded to UI listeners as a bridge event built
            // with two true flags.
            SocialDataRefreshed?.Invoke(this, new BridgeEventArgs(true, true));
        }

        /// <summary>
        ///     Get the number of categories in the social tab (friends, send request, etc)
        /// </summary>
        /// <returns>Number of categories</returns>
        public int GetCategoryCount()
        {
            // The count follows the members of the enum, so it changes whenever SocialCategory
            // changes, independently of the four keys mapped in GetCategoryStringId.
            return Enum.GetNames(typeof(SocialCategory)).Count();
        }

        public string GetCategoryStringId(int categoryIndex)
        {
            // Indices 0 to 3 map to the four tab keys in order. Any other index, including a
            // negative one, falls back to the friends tab key.
            switch(categoryIndex)
            {
                case 0:
                    return "menu.social_tab_friends";

                case 1:
                    return "menu.social_tab_requests_pending";

                case 2:
                    return "menu.social_tab_requests_sent";

                case 3:
                    return "menu.social_tab_add_friend";

                default:
                    return "menu.social_tab_friends";
            }
        }


        /// <summary>
        ///     Get the list of people from the specified category
        /// </summary>
        public List<SocialItemVO> GetSocialItemList(int categoryIndex, bool ignoreArtificial = true,
            bool hasChampionLending = false)
        {
            // Before the component or its data exist, the result is an empty list rather than
            // null. Null is returned only for an index outside the four handled categories.
            if(SocialComponent == null || SocialComponent.SocialData == null)
                return new List<SocialItemVO>();

            var socialDataList = new List<SocialItemVO>();

            // Each case uses the same predicate as the matching case in GetSocialItemCount and the
            // positional GetItem, so positions in this list agree with GetItem's itemIndex. With
            // ignoreArtificial true, entries whose subtype is Artificial are dropped; with false,
            // they are kept.
            switch((SocialCategory)categoryIndex)
            {
                case SocialCategory.Friend:

                    // When champion lending is requested, only friends whose ChampionLending is
                    // set are listed. For example, among three friends where only one lends a
                    // champion, one item is returned.
                    if(hasChampionLending == true)
                    {
                        foreach(var data in SocialComponent.SocialData.Where(x =>
                            x.Type == SocialConnectionType.Friend && x.ChampionLending != null &&
                            (!ignoreArtificial || x.Subtype != SocialConnectionSubtype.Artificial)))
                            socialDataList.Add(MakeFriendVO(data));
                    }
                    else
                    {
                        foreach(var data in SocialComponent.SocialData.Where(x =>
                            x.Type == SocialConnectionType.Friend &&
                            (!ignoreArtificial || x.Subtype != SocialConnectionSubtype.Artificial)))
                            socialDataList.Add(MakeFriendVO(data));
                    }

                    return socialDataList;

                case SocialCategory.RequestPending:
                    foreach(var data in SocialComponent.SocialData.Where(x =>
                        x.Type == SocialConnectionType.ReceivedRequest &&
                        (!ignoreArtificial || x.Subtype != SocialConnectionSubtype.Artificial)))
                        socialDataList.Add(new FriendRequestVO(data));
                    return socialDataList;

                case SocialCategory.RequestSent:
                    foreach(var data in SocialComponent.SocialData.Where(x =>
                        x.Type == SocialConnectionType.SentRequest &&
                        (!ignoreArtificial || x.Subtype != SocialConnectionSubtype.Artificial)))
                        socialDataList.Add(new FriendSentRequestVO(data));
                    return socialDataList;

                case SocialCategory.AddFriend:
                    // An empty search id lists suggested players. Once a search id is set, only
                    // entries marked SearchedByFedID are listed, whatever their Type, and the
                    // artificial filter is not applied.
                    if(string.IsNullOrEmpty(SearchedFriendFedId))
                    {
                        foreach(var data in SocialComponent.SocialData.Where(x =>
                            x.Type == SocialConnectionType.Suggested &&
                            (!ignoreArtificial || x.Subtype != SocialConnectionSubtype.Artificial)))
                            socialDataList.Add(new FriendAddVO(data));
                    }
                    else
                    {
                        foreach(SocialDataObject data in SocialComponent.SocialData.Where(x =>
                            x.Subtype == SocialConnectionSubtype.SearchedByFedID))
                            socialDataList.Add(new FriendAddVO(data));
                    }

                    return socialDataList;
            }

            // Reached only for an index that matches none of the four categories.
            return null;
        }


        /// <summary>
        /// Builds a new list on each call, holding online, non-artificial friends. Each entry goes
        /// through MakeFriendVO and is cast back to FriendVO.
        /// </summary>
        public List<FriendVO> GetMobaAvailableFriends()
        {
            var fList = new List<FriendVO>();
            if(SocialComponent == null || SocialComponent.SocialData == null)
                return new List<FriendVO>();
            {
                foreach(SocialDataObject data  in SocialComponent.SocialData
                    .Where(x => x.Type == SocialConnectionType.Friend && x.Subtype != SocialConnectionSubtype.Artificial && x.IsOnline)
                    ) fList.Add((FriendVO)MakeFriendVO(data));
            }

            return fList;
        }

        /// <summary>
        ///     Same as GetSocialItemList, but return only the count
        /// </summary>
        public int GetSocialItemCount(int categoryIndex, bool ignoreArtificial = true, bool hasChampionLanding = false)
        {
            // Mirrors GetSocialItemList case by case, so a count here equals that list's length
            // for the same arguments.
            if(SocialComponent == null || SocialComponent.SocialData == null)
                return 0;

            switch((SocialCategory)categoryIndex)
            {
                case SocialCategory.Friend:
                    if(hasChampionLanding == true)
                    {
                        return SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.Friend &&
                                                                     x.ChampionLending != null && (!ignoreArtificial ||
                                                                                                   x.Subtype !=
                                                                                                   SocialConnectionSubtype
                                                                                                       .Artificial))
                            .Count();
                    }
                    return SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.Friend &&
                                                                 (!ignoreArtificial ||
                                                                  x.Subtype !=
                                                                  SocialConnectionSubtype.Artificial)).Count();

                case SocialCategory.RequestPending:
                    return SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.ReceivedRequest &&
                                                                 (!ignoreArtificial || x.Subtype !=
                                                                  SocialConnectionSubtype.Artificial)).Count();

                case SocialCategory.RequestSent:
                    return SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.SentRequest &&
                                                                 (!ignoreArtificial || x.Subtype !=
                                                                  SocialConnectionSubtype.Artificial)).Count();

                case SocialCategory.AddFriend:
                    if(string.IsNullOrEmpty(SearchedFriendFedId))
                    {
                        return SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.Suggested &&
                                                                     (!ignoreArtificial || x.Subtype !=
                                                                      SocialConnectionSubtype.Artificial)).Count();
                    }
                    return SocialComponent.SocialData.Where(x =>
                        x.Subtype == SocialConnectionSubtype.SearchedByFedID).Count();
            }

            // An index outside the four categories counts as empty.
            return 0;
        }


        public SocialItemVO GetItem(int categoryIndex, int itemIndex, bool ignoreArtificial = true,
            bool hasChampionLending = false)
        {
            // With DebugTweakers.EnableSocialSentRequests false, any index at or above RequestSent
            // is moved up by one, so an index equal to RequestSent resolves to the enum value
            // after it. GetSocialItemList and GetSocialItemCount apply no such shift.
            if(DebugTweakers.EnableSocialSentRequests == false && categoryIndex >= (int)SocialCategory.RequestSent)
                categoryIndex++;

            switch((SocialCategory)categoryIndex)
            {
                case SocialCategory.Friend:
                    // ElementAtOrDefault yields null for an itemIndex past the end of the filtered
                    // sequence instead of throwing, and that null is passed on to the VO builder.
                    SocialDataObject data;
                    if(hasChampionLending == true)
                    {
                        data = SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.Friend &&
                                                                     x.ChampionLending != null && (!ignoreArtificial ||
                                                                                                   x.Subtype !=
                                                                                                   SocialConnectionSubtype
                                                                                                       .Artificial))
                            .ElementAtOrDefault(itemIndex);
                        return MakeFriendVO(data);
                    }

                    data = SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.Friend &&
                                                                 (!ignoreArtificial ||
                                                                  x.Subtype !=
                                                                  SocialConnectionSubtype.Artificial)).ElementAtOrDefault(itemIndex);
                    return MakeFriendVO(data);

                // The request VOs receive whatever ElementAtOrDefault returns, which is null for
                // an out-of-range index.
                case SocialCategory.RequestPending:
                    return new FriendRequestVO(
                        SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.ReceivedRequest &&
                                                              (!ignoreArtificial || x.Subtype !=
                                                               SocialConnectionSubtype.Artificial)).ElementAtOrDefault(
                            itemIndex));

                case SocialCategory.RequestSent:
                    return new FriendSentRequestVO(
                        SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.SentRequest &&
                                                              (!ignoreArtificial || x.Subtype !=
                                                               SocialConnectionSubtype.Artificial)).ElementAtOrDefault(
                            itemIndex));

                case SocialCategory.AddFriend:
                    if(string.IsNullOrEmpty(SearchedFriendFedId))
                    {
                        return new FriendAddVO(
                            SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.Suggested &&
                                                                  (!ignoreArtificial || x.Subtype !=
                                                                   SocialConnectionSubtype.Artificial))
                                .ElementAtOrDefault(itemIndex));
                    }
                    return new FriendAddVO(
                        SocialComponent.SocialData.Where(x =>
                                x.Subtype == SocialConnectionSubtype.SearchedByFedID)
                            .ElementAtOrDefault(itemIndex));
            }

            return null;
        }


        /// <summary>
        /// Looks an item up by id rather than by position. Friends and both request kinds match on
        /// FedId, while add-friend entries match on RequestId. Unlike the positional overload, no
        /// artificial filter is applied.
        /// </summary>
        public SocialItemVO GetItem(int categoryIndex, string id)
        {
            // Same index shift as in the positional overload, so both overloads resolve a given
            // category index to the same category.
            if(DebugTweakers.EnableSocialSentRequests == false && categoryIndex >= (int)SocialCategory.RequestSent)
                categoryIndex++;

            switch((SocialCategory)categoryIndex)
            {
                case SocialCategory.Friend:
                    var data = SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.Friend).FirstOrDefault(x => x.FedId == id);
                    return MakeFriendVO(data);

                case SocialCategory.RequestPending:
                    return new FriendRequestVO(
                        SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.ReceivedRequest)
                            .FirstOrDefault(x => x.FedId == id));

                case SocialCategory.RequestSent:
                    return new FriendSentRequestVO(
                        SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.SentRequest)
                            .FirstOrDefault(x => x.FedId == id));

                case SocialCategory.AddFriend:
                    if(string.IsNullOrEmpty(SearchedFriendFedId))
                    {
                        return new FriendAddVO(
                            SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.Suggested)
                                .FirstOrDefault(x => x.RequestId == id));
                    }
                    return new FriendAddVO(
                        SocialComponent.SocialData.Where(x =>
                                x.Subtype == SocialConnectionSubtype.SearchedByFedID)
                            .FirstOrDefault(x => x.RequestId == id));
            }

            return null;
        }

        /// <summary>
        /// Built from ActivityJournal's top arena friends rather than from SocialData, so it does
        /// not read SocialComponent.
        /// </summary>
        public List<FriendVO> GetTopRankedFriends()
        {
            var fList = new List<FriendVO>();
            foreach(var vo in ActivityJournal.GetTopArenaFriends())
                fList.Add(new FriendVO(vo));
            return fList;
        }

        /// <summary>
        ///     Request social to pull data from server
        /// </summary>
        /// <param name="callback">Success/Fail callback</param>
        public void RefreshFriends(Action<UserInterfaceRequestResponse> callback)
        {
            // Without a component no refresh can start, so the caller gets an immediate Busy
            // response and nothing is queued.
            if(SocialComponent != null)
            {
                // Runs once, when the component's refresh finishes. It clears both flags and
                // answers every queued caller with the same response.
                Action<UserInterfaceRequestResponse> batchCallback = (obj) =>
                {
                    IsForceRefreshNeeded = false;
                    IsRefreshing = false;
                    // Null entries are skipped. The list is cleared before the callbacks run, so
                    // callbacks queued by them wait for the next refresh.
                    var pendingCallbacks = onRefreshCallbacks.ToList();
                    onRefreshCallbacks.Clear();
                    pendingCallbacks.ForEach(x =>
                    {
                        if(x != null)
                            x.Invoke(obj);
                    });
                };

                // A null callback still starts or joins a refresh; it just receives nothing.
                if(callback != null)
                    onRefreshCallbacks.Add(callback);

                // Only the first caller starts a refresh. If caller A starts one and caller B
                // calls before it ends, B's callback is queued and both receive the single
                // response. FireAndForgetTask means this method returns before the refresh
                // completes.
                if(!IsRefreshing)
                {
                    IsRefreshing = true;
                    SocialComponent.Refresh(false, IsForceRefreshNeeded, batchCallback).FireAndForgetTask();
                }
            }
            else
            {
                var responseMsg = new UserInterfaceRequestResponse();
                responseMsg.Status = UserInterfaceRequestResponse.RequestStatus.Busy;

                if(callback != null)
                    callback(responseMsg);
            }
        }


        /// <summary>
        ///     Check if it has at least one pending request
        /// </summary>
        /// <returns>True or false</returns>
        public bool HasAnyPendingRequest()
        {
            // When the component or its data is missing, the null-propagated count compares as
            // false, so the method returns false instead of throwing.
            return SocialComponent?.SocialData?.Where(x => x.Type == SocialConnectionType.ReceivedRequest).Count() > 0;
        }


        /// <summary>
        ///     Check if a particular fed id has a pending request
        /// </summary>
        /// <param name="fedId">The fedid of the other user</param>
        /// <returns>True or false</returns>
        public bool HasAnyPendingRequest(string fedId)
        {
            // A missing component or missing data gives false through the ?? operator.
            return SocialComponent?.SocialData?.Exists(x => x.FedId == fedId && x.Type == SocialConnectionType.ReceivedRequest) ?? false;
        }


        /// <summary>
        ///     Send an answer for a pending request
        /// </summary>
        /// <param name="operation">The choice, possible choices are accept and deny</param>
        /// <param name="id">The request id. Received from social data</param>
        /// <param name="callback">Success/Fail callback</param>
        public void SendPendingRequestAnswer(RequestOperation operation, string id,
            Action<GameSocialComponent.SocialRequestResponse> callback)
        {
            // This call and the other null-conditional forwards below do nothing when
            // SocialComponent is null, and in that case the callback is never invoked.
            SocialComponent?.MakeChoiceOnPendingRequest(operation, id, callback);
        }

        /// <summary>
        ///     Cancels a pending sent request
        /// </summary>
        /// <param name="id">The request id. Received from social data</param>
        /// <param name="callback">Success/Fail callback</param>
        public void CancelSentRequest(string id, Action<GameSocialComponent.SocialRequestResponse> callback)
        {
            SocialComponent?.CancelSentPendingRequest(id, callback);
        }

        public void RemoveSentFriendRequestId(string id)
        {
            // SendFriendRequest never stores an id twice, so a single Remove clears it completely.
            if(_addFriendHistory.Contains(id))
                _addFriendHistory.Remove(id);
        }

        /// <summary>
        ///     Sends a friend request
        /// </summary>
        /// <param name="id">The fedid of the candidate to add to friends</param>
        /// <param name="callback">Success/Fail callback</param>
        /// <param name="trackingSource">The tracking source of the request</param>
        public void SendFriendRequest(string id, Action<GameSocialComponent.SocialRequestResponse> callback,
            string trackingSource)
        {
            // The id is recorded before the component call, even when SocialComponent is null.
            // HasFriendRequestSent therefore turns true at once, whatever the outcome of the
            // request.
            if(!_addFriendHistory.Contains(id))
                _addFriendHistory.Add(id);

            // The literal arguments are passed to AddFriend exactly as given, together with the
            // caller's callback and tracking source.
            SocialComponent?.AddFriend(id, "friend", null, true, true, callback, trackingSource);
        }

        /// <summary>
        ///     Send a gift to a friend
        /// </summary>
        /// <param name="id">The fedid of the friend</param>
        /// <param name="callback">Success/Fail callback</param>
        public void SendGift(string id, Action<GameSocialComponent.SendGiftResponse> callback)
        {
            SocialComponent?.SendGift(id, callback);
        }

        public void SearchFriend(string id, Action<GameSocialComponent.SuggestedFriendListResponse> callback)
        {
            // The search text is forwarded as a name lookup, and results arrive through the
            // callback. SearchedFriendFedId is not set here.
            SocialComponent?.GetFriendByName(id, callback);
        }

        /// <summary>
        ///     Deletes a friend
        /// </summary>
        /// <param name="id">The fedid of the friend</param>
        /// <param name="callback">Success/Fail callback</param>
        public void RemoveFriend(string id, Action<GameSocialComponent.SocialRequestResponse> callback)
        {
            // The cached profile for this id is dropped from PlayerProfileBridge first, even if
            // SocialComponent is null or the delete later fails.
            if(Root.GetBridge<PlayerProfileBridge>().PlayerProfileDict.ContainsKey(id))
                Root.GetBridge<PlayerProfileBridge>().PlayerProfileDict.Remove(id);

            SocialComponent?.DeleteFriend(id, "friend", null, true, false, callback);
        }

        /// <summary>
        ///     Checks if a champion is used
        /// </summary>
        /// <param name="fedId">The fedid of the owner of the champion</param>
        /// <returns>True or false</returns>
        public bool IsRepChampionUsed(string fedId)
        {
            // Delegates entirely to the profile; SocialData is not consulted.
            return Profile.IsChampionUsed(fedId);
        }

        /// <summary>
        ///     Checks if has sent a friend request to another user
        /// </summary>
        /// <param name="fedId">The fedid of the other user</param>
        /// <returns>True or false</returns>
        public bool HasFriendRequestSent(string fedId)
        {
            // True if either the server data lists a sent request or this bridge recorded one
            // locally through SendFriendRequest.
            return SocialComponent.SocialData.Exists(x => x.FedId == fedId && x.Type == SocialConnectionType.SentRequest) ||
                   _addFriendHistory.Contains(fedId);
        }

        /// <summary>
        ///     Checks if its friends limit has been reached
        /// </summary>
        /// <returns>True or false</returns>
        public bool HasMaximumFriends()
        {
            // Artificial friends do not count toward the limit. With 30 real friends and 2
            // artificial ones the result is true; with 29 real friends and 5 artificial ones it is
            // false.
            return SocialComponent.SocialData.FindAll(x => x.Type == SocialConnectionType.Friend &&
                                                           x.Subtype != SocialConnectionSubtype.Artificial).Count >=
                   30;
        }

        /// <summary>
        ///     Checks if a user is already a friend
        /// </summary>
        /// <param name="fedId">The fedid of the other user</param>
        /// <returns>True or false</returns>
        public bool IsFriend(string fedId)
        {
            return SocialComponent.SocialData.Exists(x => x.FedId == fedId && x.Type == SocialConnectionType.Friend);
        }

        /// <summary>
        ///     Returns the index of the first friend that's available for lending a champion
        /// </summary>
        /// <returns>Index of the first available friend</returns>
        public int GetFirstAvailableFriendLendingIndex(bool ignoreArtificial = false)
        {
            // The returned index is a position in the whole SocialData list, not in the filtered
            // friend sequence that GetItem uses, and it is -1 when no friend qualifies. Here
            // ignoreArtificial defaults to false, unlike in the list methods.
            return SocialComponent.SocialData.FindIndex(x => x.Type == SocialConnectionType.Friend && !Profile.IsChampionUsed(x.FedId) && (!ignoreArtificial || x.Subtype != SocialConnectionSubtype.Artificial));
        }

        #region Private

        /// <summary>
        /// Fills in champion-lending state, scores, gift state, the representative champion and the
        /// league image. The return type is SocialItemVO, but the object is always a FriendVO,
        /// which the casts in the Moba list methods rely on.
        /// </summary>
        private SocialItemVO MakeFriendVO(SocialDataObject data)
        {
            var newVO = new FriendVO(data);
            newVO.IsRepChampionLoaded = data.IsChampionLendingLoaded;
            newVO.IsRepAvailable = Profile.IsChampionUsed(newVO.Id);
            
            newVO.ArenaScore = data.ArenaScore;
            // A missing MobaScore counts as 0, so the VO shows 1000, and a stored 250 becomes
            // 1250. The league lookup below uses the unshifted score.
            newVO.MobaScore = (data.MobaScore ?? 0) + 1000;
            // A friend already gifted today shows a greyed gift button.
            newVO.SentGift = data.LastGift.Date == Profile.GetServerTime().Date;
            
            // For a lending friend, the champion is built from the lent data. Otherwise a preview
            // champion is taken from the hero id embedded in the portrait path. IsValidRep records
            // which of the two paths was taken.
            if(data.ChampionLending != null)
            {
                newVO.RepChampion =
                    Root.GetBridge<InventoryBridge>()
                        .CreateChampionVO(null, data.ChampionLending, true);
                newVO.IsValidRep = true;
            }
            else
            {
                // Not lending, use the default champion
                newVO.RepChampion = Root.GetBridge<InventoryBridge>().GetPreviewChampion(DebugMakeHeroId(newVO.Portrait));
                newVO.IsValidRep = false;
            }

            var arenaTable = Root.Stage.World.GetGlobalComponent<ArenaTableComponent>();
            // The league is looked up for the Moba event with the raw score, where a missing score
            // counts as 0. If the arena table or a matching league is missing, MobaLeagueImagePath
            // is left unchanged.
            var _divInfoArena = arenaTable?.GetLeagueInfo(PlayerProfileComponent.EventType.Moba, 1, data.MobaScore ?? 0);
            
            if(_divInfoArena != null)
            {
                newVO.MobaLeagueImagePath = _divInfoArena.LeagueImagePath;
            }

            // Set in both branches, including for the preview champion of a friend who lends
            // nothing.
            newVO.RepChampion.IsFriendLending = true;
            newVO.RepChampion.UniqueID = -2; // -2 for friends rep. champions

            return newVO;
        }
        
        /// <summary>
        /// Builds a friend VO for a guild member. Only the league image is added, using the
        /// member's _mobaScore custom property with 0 as its default.
        /// </summary>
        private FriendVO MakeFriendVO(ClanMember rawData)
        {
            var newVo = new FriendVO(rawData);

            var arenaTable = Root.Stage.World.GetGlobalComponent<ArenaTableComponent>();
            ArenaTableComponent.LeagueInfo _divInfoArena = arenaTable?.GetLeagueInfo(PlayerProfileComponent.EventType.Moba, 1, rawData.CustomProperties.Get("_mobaScore", 0));
            
            if(_divInfoArena != null)
            {
                newVo.MobaLeagueImagePath = _divInfoArena.LeagueImagePath;
            }

            return newVo;
        }

        #endregion

        #region Just for debugging

        public List<FriendVO> DebugGetMobaAvailableFriends()
        {
            // Cleared first so the shared public list holds only this call's result. Unlike
            // GetMobaAvailableFriends, offline friends are included.
            MobaAvailableFriends.Clear();            
            if(SocialComponent != null && SocialComponent.SocialData != null)
            {
                foreach(SocialDataObject data in SocialComponent.SocialData
                    .Where(x => x.Type == SocialConnectionType.Friend && x.Subtype != SocialConnectionSubtype.Artificial)
                    ) MobaAvailableFriends.Add((FriendVO)MakeFriendVO(data));
            }

            return MobaAvailableFriends;
        }
        
        public List<FriendVO> DebugGetMobaAvailableGuildMembers()
        {
            MobaAvailableGuildMembers.Clear();

            // The clan component is fetched again on every call and stored in _gameClanComponent.
            // A missing world, clan or member list leaves the result empty.
            _gameClanComponent = Stage.World?.Clan?.GetUserComponent<GameClanComponent>(Root.Profile.FedId);
            if(_gameClanComponent != null)
            {
                if(_gameClanComponent.Clan?.Members != null)
                {
                    foreach(ClanMember data in _gameClanComponent.Clan.Members)
                    {
                        // The player's own membership entry is skipped, so only other members are
                        // listed.
                        if(data.FedId != Profile.FedId)
                        {
                            MobaAvailableGuildMembers.Add(MakeFriendVO(data));
                        }
                    }
                }
            }

            return MobaAvailableGuildMembers;
        }

        /// <summary>
        ///     Get the link to a preview champion. The server sends the heroid in the portrait property,
        ///     with string replace it can be cleared quickly, no other way for this tweaker
        /// </summary>
        private string DebugMakeHeroId(string portrait)
        {
            // Fallback hero id, used when the portrait is null or empty.
            string heroId = "bountyhunter_fire";

            if(!string.IsNullOrEmpty(portrait))
            {
                // Strips the folder prefix and the extension, so a portrait of
                // heroPortraits/knight.png yields knight. Both Replace calls match anywhere in the
                // string, not only at its start or end.
                heroId = portrait.Replace("heroPortraits/", "").Replace(".png", "");
            }

            return heroId;
        }

        #endregion
    }
}
