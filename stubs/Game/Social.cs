// Stand-in of the game host: friends (data/social.json), clan (through the platform's ClanService), chat (on the engine's ClientChatComponent), group play, tutorial, notifications, localization.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class SocialDataObject
    {
        public string FedId { get; set; }
        public string RequestId { get; set; }
        public string Name { get; set; }
        public string Alias { get; set; }
        public string Avatar { get; set; }
        public int Level { get; set; }
        public int BattleRating { get; set; }
        public int? ArenaScore { get; set; }
        public int? MobaScore { get; set; }
        public bool IsOnline { get; set; }
        public DateTime LastLogin { get; set; }
        public SocialConnectionType Type { get; set; }
        public SocialConnectionSubtype Subtype { get; set; }
        public HeroDef ChampionLending { get; set; }
        public bool IsChampionLendingLoaded => ChampionLending != null;
        public DateTime LastGift { get; set; }
    }

    /// <summary>The player's friends, requests and suggestions (data/social.json); requests change the lists, and go to the platform's SocialService first when the world has a session.</summary>
    public class GameSocialComponent : SocialComponent
    {
        public class SocialRequestResponse : UserInterfaceRequestResponse { public FriendRequestStatus SubStatus { get; set; } }
        public class FriendRequestResponse : SocialRequestResponse { }
        public class SendGiftResponse : UserInterfaceRequestResponse { }
        public class SuggestedFriendListResponse : SocialRequestResponse { public List<SocialDataObject> SuggestedFriends { get; set; } = new List<SocialDataObject>(); }
        public class ProfileInfo { public string Name { get; set; } public string Avatar { get; set; } public int Level { get; set; } }
        public class ProfileInfoResponse : UserInterfaceRequestResponse { public ProfileInfo ProfileInfo { get; set; } }

        public List<SocialDataObject> SocialData { get; set; } = new List<SocialDataObject>();
        /// <summary>Players that a search by name can find.</summary>
        public List<SocialDataObject> Directory { get; set; } = new List<SocialDataObject>();
        public int MaxFriends { get; set; } = 30;
        public string GiftCurrency { get; set; } = "FriendPoints";
        public int GiftAmount { get; set; } = 5;

        int FriendCount => SocialData.Count(s => s.Type == SocialConnectionType.Friend);
        SocialService Platform => World?.Authentication?.Session?.GetService<SocialService>();

        /// <summary>Runs the platform call (when there is a session), then applies the change and answers on the world's thread.</summary>
        void Through(Func<SocialService, Task> call, Action apply, Action<bool> answer)
        {
            var service = Platform;
            if (service == null) { apply(); answer(true); return; }
            call(service).ContinueWith(t => World.Context.Post(_ => { if (!t.IsFaulted) apply(); answer(!t.IsFaulted); }, null));
        }
        static UserInterfaceRequestResponse.RequestStatus Ok => UserInterfaceRequestResponse.RequestStatus.OK;
        static UserInterfaceRequestResponse.RequestStatus Error => UserInterfaceRequestResponse.RequestStatus.ERROR;

        public void AddFriend(string fedId, string group, string message, bool notify, bool track, Action<SocialRequestResponse> callback, string trackingSource)
        {
            var response = new FriendRequestResponse { Status = Error };
            var existing = SocialData.FirstOrDefault(s => s.FedId == fedId);
            var known = Directory.FirstOrDefault(s => s.FedId == fedId) ?? existing;
            if (known == null) response.SubStatus = FriendRequestStatus.FAILED;
            else if (existing?.Type == SocialConnectionType.SentRequest) response.SubStatus = FriendRequestStatus.ALREADY_SENT;
            else if (existing?.Type == SocialConnectionType.Friend) response.SubStatus = FriendRequestStatus.ALREADY_REQUESTED;
            else if (FriendCount >= MaxFriends) response.SubStatus = FriendRequestStatus.TOO_MANY_FRIENDS;
            else
            {
                SocialRequestObject sent = null;
                Through(async s => sent = await s.GetAddConnectionRequest(new Credential(known.FedId), "friend", null, true, false, CancellationToken), () =>
                {
                    SocialData.Remove(existing);
                    SocialData.Add(new SocialDataObject { FedId = known.FedId, Name = known.Name, Level = known.Level, Avatar = known.Avatar, BattleRating = known.BattleRating, ArenaScore = known.ArenaScore, RequestId = sent?.Id ?? "req-" + known.FedId, Type = SocialConnectionType.SentRequest });
                }, ok => { response.Status = ok ? Ok : UserInterfaceRequestResponse.RequestStatus.Timeout; callback?.Invoke(response); });
                return;
            }
            callback?.Invoke(response);
        }

        public void DeleteFriend(string fedId, string group, string message, bool notify, bool track, Action<SocialRequestResponse> callback)
        {
            if (!SocialData.Any(s => s.FedId == fedId && s.Type == SocialConnectionType.Friend)) { callback?.Invoke(new SocialRequestResponse { Status = Error, SubStatus = FriendRequestStatus.FAILED }); return; }
            Through(s => s.GetDeleteConnectionRequest(new Credential(fedId), "friend", CancellationToken), () => SocialData.RemoveAll(s => s.FedId == fedId && s.Type == SocialConnectionType.Friend),
                ok => callback?.Invoke(new SocialRequestResponse { Status = ok ? Ok : UserInterfaceRequestResponse.RequestStatus.Timeout }));
        }

        public void MakeChoiceOnPendingRequest(SocialApi.RequestOperation operation, string requestId, Action<SocialRequestResponse> callback)
        {
            var request = SocialData.FirstOrDefault(s => s.RequestId == requestId && s.Type == SocialConnectionType.ReceivedRequest);
            var response = new SocialRequestResponse { Status = Error, SubStatus = FriendRequestStatus.FAILED };
            if (request != null)
            {
                bool accept = operation.ToString().IndexOf("accept", StringComparison.OrdinalIgnoreCase) >= 0;
                if (accept && FriendCount >= MaxFriends) response.SubStatus = FriendRequestStatus.TOO_MANY_FRIENDS;
                else
                {
                    Through(s => s.MakeChoiceOnPendingRequest(operation, requestId, CancellationToken), () => { if (accept) request.Type = SocialConnectionType.Friend; else SocialData.Remove(request); },
                        ok => { response.Status = ok ? Ok : UserInterfaceRequestResponse.RequestStatus.Timeout; response.SubStatus = default; callback?.Invoke(response); });
                    return;
                }
            }
            callback?.Invoke(response);
        }

        public void CancelSentPendingRequest(string requestId, Action<SocialRequestResponse> callback)
        {
            if (!SocialData.Any(s => (s.RequestId == requestId || s.FedId == requestId) && s.Type == SocialConnectionType.SentRequest)) { callback?.Invoke(new SocialRequestResponse { Status = Error }); return; }
            Through(s => s.CancelSentPendingRequest(requestId, CancellationToken), () => SocialData.RemoveAll(s => (s.RequestId == requestId || s.FedId == requestId) && s.Type == SocialConnectionType.SentRequest),
                ok => callback?.Invoke(new SocialRequestResponse { Status = ok ? Ok : UserInterfaceRequestResponse.RequestStatus.Timeout }));
        }

        public void SendGift(string fedId, Action<SendGiftResponse> callback)
        {
            var friend = SocialData.FirstOrDefault(s => s.FedId == fedId && s.Type == SocialConnectionType.Friend);
            var profile = World?.GetProfile();
            if (friend == null || friend.LastGift.Date == (profile?.GetServerTime() ?? DateTime.UtcNow).Date) { callback?.Invoke(new SendGiftResponse { Status = Error }); return; }
            friend.LastGift = profile?.GetServerTime() ?? DateTime.UtcNow;
            profile?.AddCurrency(GiftCurrency, GiftAmount);
            callback?.Invoke(new SendGiftResponse { Status = Ok });
        }

        public void GetFriendByName(string name, Action<SuggestedFriendListResponse> callback)
        {
            var found = Directory.Where(s => (s.Name ?? "").IndexOf(name ?? "", StringComparison.OrdinalIgnoreCase) >= 0 || s.FedId == name).ToList();
            // The found players are listed (the add-friend tab's search category) until the next search.
            SocialData.RemoveAll(s => s.Subtype == SocialConnectionSubtype.SearchedByFedID);
            SocialData.AddRange(found.Select(f => new SocialDataObject { FedId = f.FedId, RequestId = f.FedId, Name = f.Name, Level = f.Level, Avatar = f.Avatar, BattleRating = f.BattleRating, ArenaScore = f.ArenaScore, Type = SocialConnectionType.Suggested, Subtype = SocialConnectionSubtype.SearchedByFedID }));
            var response = new SuggestedFriendListResponse { Status = found.Count > 0 ? Ok : Error, SuggestedFriends = found };
            if (found.Count == 0) response.SubStatus = FriendRequestStatus.FAILED;
            else if (found.All(f => SocialData.Any(s => s.FedId == f.FedId && s.Type == SocialConnectionType.SentRequest))) response.SubStatus = FriendRequestStatus.ALREADY_SENT;
            else if (FriendCount >= MaxFriends) response.SubStatus = FriendRequestStatus.TOO_MANY_FRIENDS;
            callback?.Invoke(response);
        }

        /// <summary>With a session, merges the platform's friends and requests into the lists; then answers and raises SocialRefreshed.</summary>
        public async Task Refresh(bool full, bool force, Action<UserInterfaceRequestResponse> callback)
        {
            var service = Platform;
            var status = Ok;
            if (service != null)
            {
                try
                {
                    foreach (var c in await service.ListConnections("friend", ct: CancellationToken))
                        if (!SocialData.Any(s => s.FedId == c.Credential.ToString())) SocialData.Add(new SocialDataObject { FedId = c.Credential.ToString(), Name = c.Name, IsOnline = c.Online, Type = SocialConnectionType.Friend });
                    foreach (var r in await service.GetPendingRequests(ct: CancellationToken) ?? new List<SocialRequestObject>())
                        if (!SocialData.Any(s => s.RequestId == r.Id)) SocialData.Add(new SocialDataObject { FedId = r.From.ToString(), RequestId = r.Id, Name = r.From.ToString(), Type = SocialConnectionType.ReceivedRequest });
                    foreach (var r in await service.GetSentPendingRequests(ct: CancellationToken) ?? new List<SocialRequestObject>())
                        if (!SocialData.Any(s => s.RequestId == r.Id || (s.FedId == r.To.ToString() && s.Type == SocialConnectionType.SentRequest))) SocialData.Add(new SocialDataObject { FedId = r.To.ToString(), RequestId = r.Id, Name = r.To.ToString(), Type = SocialConnectionType.SentRequest });
                }
                catch (Exception e) when (!(e is OperationCanceledException))
                {
                    status = UserInterfaceRequestResponse.RequestStatus.Timeout;
                }
            }
            callback?.Invoke(new UserInterfaceRequestResponse(status));
            World?.GetProfile()?.RaiseSocialRefreshed();
        }

        /// <summary>The public profile of a player of the lists (friends, requests, suggestions, search directory); null for others.</summary>
        public MatcherComponent.MatcherPlayerProfileItem ProfileOf(string fedId)
        {
            var p = SocialData.Concat(Directory).FirstOrDefault(s => s.FedId == fedId);
            return p == null ? null : new MatcherComponent.MatcherPlayerProfileItem { FedId = p.FedId, PlayerName = p.Name, Avatar = p.Avatar, Level = p.Level, BattleRating = p.BattleRating, Score = p.ArenaScore ?? 0 };
        }

        /// <summary>A player's public profile from the platform: the known profile (null for a player of no list) with the name of its social profile
        /// when it has none, and the clan of its first group (none without a group); a player unknown to the platform keeps the known profile.</summary>
        public async void GetPlatformProfile(string fedId, MatcherComponent.MatcherPlayerProfileItem known, Action<GetPlayerProfileResponse> callback)
        {
            MatcherComponent.MatcherPlayerProfileItem item = known;
            var session = World?.Authentication?.Session;
            try
            {
                var p = session == null ? null : await session.GetService<SocialProfileService>().GetSocialProfile(CancellationToken, new Credential(fedId));
                if (p != null)
                {
                    item = item ?? new MatcherComponent.MatcherPlayerProfileItem { FedId = fedId, PlayerName = p.Name ?? fedId };
                    var group = p.Groups?.FirstOrDefault();
                    item.ClanInfoItem = null;
                    if (group != null)
                    {
                        var clan = await session.GetService<ClanService>().GetClan(CancellationToken, group, false);
                        item.ClanInfoItem = new MatcherComponent.ClanInfo { Name = clan.Name, Alias = clan.GetClanAlias(), Level = clan.GetClanLevel() };
                    }
                }
            }
            catch (Exception e) when (!(e is OperationCanceledException)) { Ixtarex.Logs.Log.Warning("profile of " + fedId + ": " + e.Message); }
            World?.Context.Post(_ => callback?.Invoke(new GetPlayerProfileResponse { Status = item != null ? Ok : Error, PlayerProfile = item }), null);
        }

        public Task GetSocialProfileTask(CancellationToken ct, string fedId, Action<ProfileInfoResponse> callback)
        {
            var p = SocialData.Concat(Directory).FirstOrDefault(s => s.FedId == fedId);
            callback?.Invoke(new ProfileInfoResponse { Status = p != null ? Ok : Error, ProfileInfo = p == null ? null : new ProfileInfo { Name = p.Name, Avatar = p.Avatar, Level = p.Level } });
            return Task.CompletedTask;
        }
    }

    public class ClanCreationData
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Avatar { get; set; }
        public ClanMembership Membership { get; set; }
        public CustomProperties CustomProperties { get; } = new CustomProperties();
        public void AddCustomProperty(Dictionary<string, object> values) { foreach (var v in values) CustomProperties.AddOrReplace(v.Key, v.Value); }
    }

    public class ClanCheckInSpecs { public int Steps { get; set; } }
    public class ClanSpecs { public LevelRewardData CreationCost { get; set; } = new LevelRewardData { Id = "Soft", Amount = 1000 }; public int KickHours { get; set; } = 24; public int MinNameLength { get; set; } = 3; }
    public class ClanStat { public Stats.Type Type { get; set; } public float Percent { get; set; } }

    /// <summary>The player's clan, reached through the platform's ClanService of the world's session; without a session clan requests answer CONNECTIVITY.</summary>
    public class GameClanComponent : Ixtarex.Engine.ClanComponent
    {
        public delegate void ClanWallPostUpdateHandler(Ixtarex.Engine.ClanComponent sender, ClanWallPost post);
        public event ClanWallPostUpdateHandler ClanWallPostUpdate;

        Clan clan;
        /// <summary>The player's clan; the clan chat follows it into the clan's room.</summary>
        public Clan Clan { get => clan; private set { if (clan?.Id != value?.Id) World?.Context.Post(_ => World.Social?.GetUserComponent<GameClanChatComponent>()?.Follow(value), null); clan = value; } }
        public bool HasClan => Clan != null;
        public List<Clan> SearchedClans { get; private set; } = new List<Clan>();
        public List<Clan> SuggestedClans { get; private set; } = new List<Clan>();
        public string ClanOrderByBattleRating => "battleRating";
        public string ClanOrderByContribution => "contribution";
        /// <summary>GuildInfo opens sorted by contribution.</summary>
        public string CurrentFilter { get; private set; } = "contribution";
        public ClanSpecs Specs { get; set; } = new ClanSpecs();
        public List<List<ClanStat>> LevelStats { get; set; } = new List<List<ClanStat>>();
        public List<ClanCheckInRewardData> CheckInRewards { get; set; } = new List<ClanCheckInRewardData>();
        public List<int> LevelCosts { get; set; } = new List<int>();
        public int NbCheckIn { get; private set; }
        DateTime lastCheckIn;

        ClanService Service => World?.Authentication?.Session?.GetService<ClanService>();
        PlayerProfileComponent Profile => World?.GetProfile();

        /// <summary>At start the player's clan (the first group of its social profile at the platform) is loaded and its wall watched.</summary>
        public override void OnStart()
        {
            base.OnStart();
            var service = Service;
            if (service != null) _ = Task.Run(() => LoadClan(service));
        }

        async Task LoadClan(ClanService s)
        {
            try
            {
                await PublishName();
                var id = (await World.Authentication.Session.GetService<SocialProfileService>().GetSocialProfile(CancellationToken, FedId))?.Groups?.FirstOrDefault();
                if (id == null || Clan != null) return;
                var clan = await s.GetClan(CancellationToken, id, true);
                await SetRank(clan, clan.Me, clan.Me.GetRank());
                Enter(clan);
            }
            catch (Exception e) when (!(e is OperationCanceledException)) { Ixtarex.Logs.Log.Warning("player's clan: " + e.Message); }
        }

        /// <summary>Runs the operation's platform calls off the world's frames (a join's five calls would each wait for a frame: the console runs
        /// frames only in its commands); what it changes for the UI is posted onto a frame, then it answers on that frame; a fault answers ERROR with TARGET_NOT_FOUND, or with the conflict result when the platform answered 409.</summary>
        void Run(Func<ClanService, Task> operation, Action<ClanOperationRequestResponse> callback, GameClanOperationResult conflict = GameClanOperationResult.TARGET_NOT_FOUND)
        {
            var service = Service;
            if (service == null) { callback?.Invoke(new ClanOperationRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.CONNECTIVITY }); return; }
            Task.Run(() => operation(service)).ContinueWith(t => World.Context.Post(_ =>
                callback?.Invoke(new ClanOperationRequestResponse { Status = t.IsFaulted ? UserInterfaceRequestResponse.RequestStatus.ERROR : UserInterfaceRequestResponse.RequestStatus.OK, ClanOperationResult = !t.IsFaulted ? GameClanOperationResult.OK : t.Exception.Flatten().InnerExceptions.OfType<OnlineRequestFailedException>().Any(e => e.Response?.StatusCode == System.Net.HttpStatusCode.Conflict) ? conflict : GameClanOperationResult.TARGET_NOT_FOUND }), null));
        }

        public void CreateClan(ClanCreationData data, Action<ClanOperationRequestResponse> callback)
        {
            if (data == null || (data.Name ?? "").Trim().Length < Specs.MinNameLength) { callback?.Invoke(new ClanOperationRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.ERROR, ClanOperationResult = GameClanOperationResult.ShortName }); return; }
            var profile = Profile;
            if (profile != null && !profile.HasEnoughCurrency(Specs.CreationCost.Id, Specs.CreationCost.Amount)) { callback?.Invoke(new ClanOperationRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.ERROR, ClanOperationResult = GameClanOperationResult.InsufficientFunds }); return; }
            Run(async s =>
            {
                await PublishName();
                data.CustomProperties.AddIfNotExists("_level", 1);
                var clan = await s.CreateClan(CancellationToken, data.Name, "Clan", data.Description, null, data.Membership, null, null, data.Avatar, customParams: data.CustomProperties);
                await SetRank(clan, clan.Me, ClanHierarchy.LEADER);
                Enter(clan);
                World.Context.Post(_ => profile?.AddCurrency(Specs.CreationCost.Id, -Specs.CreationCost.Amount), null);
            }, callback, GameClanOperationResult.NameTaken);
        }

        public void JoinClan(string clanId, Action<ClanOperationRequestResponse> callback)
        {
            if (Profile != null && Profile.NextAvailableClanJoin > Profile.GetServerTime()) { callback?.Invoke(new ClanOperationRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.ERROR, ClanOperationResult = GameClanOperationResult.JOIN1_DENIED_KICKED_TOO_RECENT }); return; }
            Run(async s =>
            {
                await PublishName();
                var joined = await s.JoinClan(CancellationToken, clanId);
                if (!joined.IsSuccessStatusCode) throw new OnlineRequestFailedException("join refused", joined);
                var clan = await s.GetClan(CancellationToken, clanId, true);
                await SetRank(clan, clan.Me, ClanHierarchy.MEMBER);
                await clan.SendNotification(CancellationToken, ClanNotifictionType.UserJoinedClan, null, null);
                Enter(clan);
            }, callback);
        }

        /// <summary>On the world's frame the clan becomes the player's, sorted, and its wall is watched off the frames.</summary>
        void Enter(Clan clan) => World.Context.Post(_ => { Clan = clan; SortMembers(); _ = Task.Run(() => WatchWall(clan)); }, null);

        public void LeaveClan(Action<ClanOperationRequestResponse> callback)
        {
            if (Clan == null) { callback?.Invoke(new ClanOperationRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.ERROR, ClanOperationResult = GameClanOperationResult.TARGET_NOT_FOUND }); return; }
            var id = Clan.Id;
            var clan = Clan;
            Run(async s => { await clan.SendNotification(CancellationToken, ClanNotifictionType.UserLeftClan, null, null); await s.LeaveClan(id, CancellationToken); World.Context.Post(_ => Clan = null, null); }, callback);
        }

        public void SearchClan(Dictionary<string, object> filters, Action<ClanOperationRequestResponse> callback)
        {
            // JoinGuild's search button passes the typed name as "input"; its first focus passes no filter and gets the suggestions.
            string keywords = filters != null && filters.TryGetValue("input", out var k) ? k?.ToString() : null;
            if (keywords == null) Run(async s => { var found = (await s.SearchClan("Clan")).Where(c => c.Id != Clan?.Id).ToList(); World.Context.Post(_ => SuggestedClans = found, null); }, callback);
            else Run(async s => { var found = await s.SearchClanByKeywords("Clan", keywords); World.Context.Post(_ => SearchedClans = found, null); }, callback);
        }

        public int GetSearchedClanCount(bool fromSearch) => (fromSearch ? SearchedClans : SuggestedClans).Count;
        public Clan GetSearchedClanAtIndex(int index, bool fromSearch) => (fromSearch ? SearchedClans : SuggestedClans).ElementAtOrDefault(index);
        public void SelectFilter(string filter) { CurrentFilter = filter; SortMembers(); }
        /// <summary>The members in the order of the current filter, highest first (the list reads Clan.Members by index).</summary>
        void SortMembers() => Clan?.Members.Sort((a, b) => CurrentFilter == ClanOrderByContribution ? b.GetContribution().CompareTo(a.GetContribution()) : b.GetBattleRating().CompareTo(a.GetBattleRating()));
        public string GetBattleRatingLeaderboardId() => "clan_battle_rating";

        ClanHierarchy RankOf(string fedId) => Member(fedId)?.GetRank() ?? ClanHierarchy.NONE;
        ClanHierarchy MyRank => RankOf(FedId.ToString());
        /// <summary>Leader above officer above member.</summary>
        static int Power(ClanHierarchy rank) => rank == ClanHierarchy.LEADER ? 3 : rank == ClanHierarchy.OFFICER ? 2 : rank == ClanHierarchy.NONE ? 0 : 1;
        public bool CanKick(Clan clan, ClanHierarchy rank) => clan != null && Power(MyRank) >= 2 && Power(MyRank) > Power(rank);
        public bool CanPromote(Clan clan, ClanHierarchy rank) => clan != null && MyRank == ClanHierarchy.LEADER && rank == ClanHierarchy.MEMBER;
        public bool CanDemote(Clan clan, ClanHierarchy rank) => clan != null && MyRank == ClanHierarchy.LEADER && rank == ClanHierarchy.OFFICER;
        public bool CanUpgradeClanLevel() => HasClan && MyRank == ClanHierarchy.LEADER;
        public bool IsFriend(string fedId) => World?.Social?.GetUserComponent<GameSocialComponent>()?.SocialData.Any(s => s.FedId == fedId && s.Type == SocialConnectionType.Friend) ?? false;

        ClanMember Member(string fedId) => Clan?.Members.FirstOrDefault(m => m.FedId.ToString() == fedId);
        public void KickMember(string fedId, Action<ClanOperationRequestResponse> callback) => Run(async s => { var kicked = Member(fedId); await Clan.DeleteMember(kicked.FedId, CancellationToken); await Clan.SendNotification(CancellationToken, ClanNotifictionType.KickMember, kicked, null); World.Context.Post(_ => SortMembers(), null); }, callback);
        /// <summary>An officer is an owner of the platform's clan; the member's "_rank" field says which rank the game shows.</summary>
        public void PromoteMember(string fedId, Action<ClanOperationRequestResponse> callback) => Run(async s => { await Clan.PromoteMemberToOwner(CancellationToken, Member(fedId), World.Authentication.Session); await SetRank(Clan, Member(fedId), ClanHierarchy.OFFICER); World.Context.Post(_ => SortMembers(), null); }, callback);
        public void DemoteMember(string fedId, Action<ClanOperationRequestResponse> callback) => Run(async s => { await Clan.DemoteOwnerToMember(CancellationToken, Member(fedId), World.Authentication.Session); await SetRank(Clan, Member(fedId), ClanHierarchy.MEMBER); World.Context.Post(_ => SortMembers(), null); }, callback);
        async Task SetRank(Clan clan, ClanMember member, ClanHierarchy rank)
        {
            var fields = new CustomProperties { { "_rank", rank.ToString() } };
            if (member == clan.Me && Profile != null) { fields["_level"] = Profile.GetPlayerLevel(); fields["_battle_rating"] = Profile.GetPlayerProfileBattleRating(); }
            await clan.UpdateMemberCustomFields(member, fields, CancellationToken);
            if (member != clan.Me) await clan.SendNotification(CancellationToken, ClanNotifictionType.UserPositionChanged, member, null);
        }

        /// <summary>While the player is in the clan its wall is read every second: a notification posted since (a member joined, left,
        /// was kicked or promoted, a contribution) reloads the clan from the platform and goes to the UI through ClanWallPostUpdate;
        /// a reload without the player in it drops the clan (kicked).</summary>
        async Task WatchWall(Clan clan)
        {
            string last = null;
            bool first = true;
            while (!CancellationToken.IsCancellationRequested && Clan?.Id == clan.Id)
            {
                try
                {
                    var posts = await clan.GetLastAlerts(CancellationToken);
                    var fresh = posts.TakeWhile(p => p.OriginalPost.Id != last).Where(p => p.ExtraFields != null).Reverse().ToList();
                    last = posts.FirstOrDefault()?.OriginalPost.Id ?? last;
                    if (!first && fresh.Count > 0)
                    {
                        var reloaded = await Service.GetClan(CancellationToken, clan.Id, true);
                        World.Context.Post(_ =>
                        {
                            if (Clan?.Id != clan.Id) return;
                            // a kick keeps the player out of clans for Specs.KickHours
                            if (reloaded.Me == null && fresh.Any(p => p.ExtraFields.Type == ClanNotifictionType.KickMember && p.ExtraFields.Receiver?.FedId.ToString() == FedId.ToString()) && Profile != null)
                                Profile.NextAvailableClanJoin = Profile.GetServerTime().AddHours(Specs.KickHours);
                            Clan = reloaded.Me != null ? reloaded : null;
                            SortMembers();
                            foreach (var post in fresh) ClanWallPostUpdate?.Invoke(this, post);
                        }, null);
                    }
                    first = false;
                }
                catch (Exception e) when (!(e is OperationCanceledException)) { Ixtarex.Logs.Log.Warning("clan wall: " + e.Message); }
                try { await Task.Delay(1000, CancellationToken); } catch (OperationCanceledException) { return; }
            }
        }
        /// <summary>The player's name goes to its social profile, which names it in the clan's member list.</summary>
        Task PublishName() => World.Authentication.Session.GetService<SocialProfileService>().UpdateSocialProfile(CancellationToken, Profile?.PlayerName);

        public bool HasCheckedIn() => Profile != null && lastCheckIn.Date == Profile.GetServerTime().Date;
        public int GetCheckInCurrentStep() => Math.Min(NbCheckIn, Math.Max(0, CheckInRewards.Count - 1));
        public ClanCheckInRewardData GetCheckInRewardAtIndex(int index) => CheckInRewards.ElementAtOrDefault(index);
        public void CheckIn(Action<ClanOperationRequestResponse> callback)
        {
            if (!HasClan || HasCheckedIn()) { callback?.Invoke(new ClanOperationRequestResponse { Status = HasClan ? UserInterfaceRequestResponse.RequestStatus.ALREADY_DONE : UserInterfaceRequestResponse.RequestStatus.ERROR }); return; }
            lastCheckIn = Profile.GetServerTime();
            NbCheckIn++;
            var reward = CheckInRewards.LastOrDefault(r => r.Step <= NbCheckIn);
            if (reward != null) Profile.ClanGiftReward = reward.LevelRewardData;
            callback?.Invoke(new ClanOperationRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.OK });
        }

        /// <summary>The bank money that takes the clan to the level (LevelCosts starts at level 2).</summary>
        public int GetClanIncreaseLevelCost(int level) => LevelCosts.ElementAtOrDefault(level - 2);
        public void UpgradeClanLevel(Action<ClanOperationRequestResponse> callback)
        {
            if (!CanUpgradeClanLevel() || Clan.GetClanLevel() >= LevelStats.Count) { callback?.Invoke(new ClanOperationRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.ERROR, ClanOperationResult = GameClanOperationResult.Restricted }); return; }
            int cost = GetClanIncreaseLevelCost(Clan.GetClanLevel() + 1);
            if (Clan.Currency < cost) { callback?.Invoke(new ClanOperationRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.ERROR, ClanOperationResult = GameClanOperationResult.GuildBankMoneyNotEnough }); return; }
            int level = Clan.GetClanLevel() + 1;
            Run(async s => { await Clan.DecrementField("currency", cost, CancellationToken); await Clan.SetField("_level", level, CancellationToken); }, callback);
        }

        public int GetClanStatCount(int level) => LevelStats.ElementAtOrDefault(level - 1)?.Count ?? 0;
        public ClanStat GetClanStatAtIndex(int level, int index) => LevelStats.ElementAtOrDefault(level - 1)?.ElementAtOrDefault(index);
        public ClanSpecs GetClanSpecs() => Specs;
        public Dictionary<string, object> GetClanMemberObject(Clan clan, ClanMember member, PlayerProfileComponent profile)
            => member == null ? null : new Dictionary<string, object> { { "fedId", member.FedId.ToString() }, { "name", member.Name }, { "rank", RankOf(member.FedId.ToString()) }, { "isMe", profile != null && member.FedId.ToString() == profile.FedId.ToString() } };

        public void SendGiftToAllClan(Action<List<ClanGiftOperationRequestResponse>> callback)
        {
            var results = (Clan?.Members ?? new List<ClanMember>()).Where(m => m.FedId.ToString() != FedId.ToString()).Select(m => new ClanGiftOperationRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.OK }).ToList();
            if (Profile != null && results.Count > 0) Profile.LastSentGift = Profile.GetServerTime().Date;
            callback?.Invoke(results);
        }

        public void RaiseWallPost(Ixtarex.Engine.ClanComponent sender, ClanWallPost post) => ClanWallPostUpdate?.Invoke(sender, post);
    }

    /// <summary>The game's readings of a platform clan (its custom properties).</summary>
    public static class ClanExtensions
    {
        public static string GetClanAlias(this Clan clan) => clan?.CustomProperties.TryGetValue("_alias", out var v) == true ? v?.ToString() : "";
        public static int GetClanLevel(this Clan clan) => clan?.CustomProperties.TryGetValue("_level", out var v) == true ? Convert.ToInt32(v) : 1;
        public static int GetClanBattleRating(this Clan clan) => clan?.CustomProperties.TryGetValue("_battleRating", out var v) == true ? Convert.ToInt32(v) : 0;
        public static int GetClanGuildBankMoney(this Clan clan) => clan?.Currency ?? 0;
        public static JObject GetClanKickedMembers(this Clan clan) => clan?.CustomProperties.TryGetValue("_kicked", out var v) == true && v is JObject o ? o : new JObject();
        public static ClanMember GetMe(this Clan clan, Credential me) => clan?.Members.FirstOrDefault(m => m.FedId.Equals(me));
        static T Prop<T>(ClanMember m, string key, T fallback) => m?.CustomProperties.TryGetValue(key, out var v) == true && v != null ? (T)Convert.ChangeType(v, typeof(T)) : fallback;
        public static int GetBattleRating(this ClanMember member) => Prop(member, "_battle_rating", 0);
        public static int GetContribution(this ClanMember member) => Prop(member, "_contribution", 0);
        public static int GetLevel(this ClanMember member) => Prop(member, "_level", 1);
        public static string GetAvatar(this ClanMember member) => member?.AvatarUrl;
        public static ClanHierarchy GetRank(this ClanMember member) => Enum.TryParse(Prop(member, "_rank", "MEMBER"), out ClanHierarchy r) ? r : ClanHierarchy.MEMBER;
    }

    /// <summary>The global chat channel: the engine's chat client on the public "global" room, joined at start when a session is open.</summary>
    public class GameGlobalChatComponent : ClientChatComponent
    {
        protected override void OnCreate()
        {
            base.OnCreate();
            SetChatRoomInfo("global", true);
            AutomaticSelfStart = true;
        }

        public override void OnStart()
        {
            SetCurrentUser(FedId, World?.GetProfile()?.PlayerName ?? FedId.ToString());
            // a rename (ChangeName) is the name the next messages go out under
            if (World?.GetProfile() is PlayerProfileComponent profile) profile.PlayerProfileUpdate += (s, e) => SetCurrentUser(FedId, profile.PlayerName);
            base.OnStart();
        }

        public override Task<ChatOperationResult> SendMessage(CancellationToken ct, string message, CustomProperties customParams = null) => base.SendMessage(ct, message, PlayerProperties(this, customParams));

        /// <summary>The player's own representative hero, level, battle rating and guild tag on what he sends, under the keys ChatBridge reads for its user list.</summary>
        internal static CustomProperties PlayerProperties(ClientChatComponent chat, CustomProperties properties)
        {
            properties = properties ?? new CustomProperties();
            var profile = chat.World?.GetProfile();
            properties.AddOrReplace("RepHeroId", profile?.GetHeroRep()?.HeroID);
            properties.AddOrReplace("PlayerLevel", profile?.GetPlayerLevel() ?? 0);
            properties.AddOrReplace("BattleRating", profile?.GetPlayerProfileBattleRating() ?? 0);
            properties.AddOrReplace("GuildAlias", chat.World?.Clan?.GetUserComponent<GameClanComponent>(chat.FedId)?.Clan.GetClanAlias());
            return properties;
        }
    }

    /// <summary>The clan chat channel: the engine's chat client on the private room of the player's clan (none without a clan).</summary>
    public class GameClanChatComponent : ClientChatComponent
    {
        public override void OnStart()
        {
            var clan = World?.Clan?.GetUserComponent<GameClanComponent>(FedId)?.Clan;
            if (clan != null)
            {
                SetChatRoomInfo("clan-" + clan.Id, false);
                AutomaticSelfStart = true;
            }
            SetCurrentUser(FedId, World?.GetProfile()?.PlayerName ?? FedId.ToString());
            if (World?.GetProfile() is PlayerProfileComponent profile) profile.PlayerProfileUpdate += (s, e) => SetCurrentUser(FedId, profile.PlayerName);
            base.OnStart();
        }

        public override Task<ChatOperationResult> SendMessage(CancellationToken ct, string message, CustomProperties customParams = null) => base.SendMessage(ct, message, GameGlobalChatComponent.PlayerProperties(this, customParams));

        /// <summary>Leaves the room of the clan the player had and joins the new clan's room (none when the player left).</summary>
        public void Follow(Clan clan)
        {
            StopListeningTask();
            if (clan == null) return;
            SetChatRoomInfo("clan-" + clan.Id, false);
            StartListeningTask();
        }
    }

    public class GroupPlayRoomEventArgs : EventArgs { public Room RoomInfo { get; set; } }
    public class GroupPlayRoomInviteAnswerEventArgs : EventArgs { public string FedId { get; set; } public string PlayerName { get; set; } public GameClientComponent.GroupInviteFriendStatus AnswerType { get; set; } }

    /// <summary>Online play (MOBA, group play): rooms, invitations, queue and lobby are played in MobaPlay.cs.</summary>
    public partial class GameClientComponent : ClientComponent
    {
        public enum GroupInviteFriendStatus { None, Online, InvitedInRoom, Declined, TimeOut, TimeOutBusy, DisbaleCoop, DisbaleMoba, Accept, Decline, InModeNotAvailable, InModeOver, InPvp, InRoom }
        public class UIRoomInfo : EventArgs { public string roomId { get; set; } public string owner { get; set; } public string ownerFedId { get; set; } }

        public static bool EnableCoopMode { get; set; }
        public static Difficulty CoopDifficulty { get; set; } = Difficulty.Normal;
        public string ClientIdVersion { get; set; } = "1.0";
        public string ServerClientIdVersion { get; set; } = "1.0";
        public GameMode CurrentGameMode { get; set; } = GameMode.SINGLE_PLAYER_CAMPAIGN;
        public bool IsInMultiplayerGame { get; private set; }
        public bool IsOptionalUpdate { get; set; }
        public class InvitedFriendInfo { public GroupInviteFriendStatus Status { get; set; } public DateTime ExpireTime { get; set; } }
        readonly Dictionary<string, InvitedFriendInfo> invited = new Dictionary<string, InvitedFriendInfo>();
        public string MobaChampion { get; private set; }
        public string MobaAvatar { get; private set; }

        public event EventHandler<GroupPlayRoomEventArgs> GroupPlayRoomCreated;
        public event EventHandler<GroupPlayRoomEventArgs> GroupPlayRoomError;
        public event EventHandler<GroupPlayRoomEventArgs> GroupPlayRoomExit;
        public event EventHandler<GroupPlayRoomEventArgs> GroupPlayRoomInfoUpdate;
        public event EventHandler<GroupPlayRoomEventArgs> GroupPlayRoomInviteAccepted;
        public event EventHandler<GroupPlayRoomInviteAnswerEventArgs> GroupPlayRoomInviteAnswerReceived;
        public event EventHandler<UIRoomInfo> GroupPlayRoomInviteReceived;
        public event EventHandler<GroupPlayRoomEventArgs> GroupPlayRoomStartJoinMatch;
        public event EventHandler<UIRoomInfo> OnAutomatchJoined;
        public event EventHandler<GameMode> StartReloadMultiplayerLevel;

        public void ResetGroupPlay() => invited.Clear();
        public InvitedFriendInfo GetInvitedFriendInfo(string fedId) => invited.TryGetValue(fedId ?? "", out var s) ? s : null;
        public void NativeSetMobaAvatarHero(string heroId) => MobaAvatar = heroId;
        public void DebugMobaSwitchFaction(string team) { }
    }

    public partial class GameMatchmakingComponent : Component
    {
        public enum UserLobbyState { Active, Ready }
        public enum MultiplayerLobbyState { None, CONNECTING, SEARCHING, JOINING_TEAM, CHARACTER_SELECTION, ChooseHero, PickOpposingPlayer, ReadyForHero, ReadyForMatch, ReadyToStartMatch, COUNTDOWN }
        public MultiplayerLobbyState CurrentLobbyState { get; private set; }
        public event EventHandler<MultiplayerLobbyState> LobbyStateChanged;
        public event EventHandler MatchmakingCancelled;
        public event EventHandler<object> OnLobbyInfoUpdated;
        public void StopUpdateLobby() { }
    }

    public partial class MultiplayerComponent : Component
    {
        public class CountdownUpdateEvent : EventArgs { public int NewValue { get; set; } }
        public PlayerComponent MyPlayer { get; set; }
        public List<PlayerComponent> Players { get; set; } = new List<PlayerComponent>();
        public Time GameTime { get; set; }
        public int PingValue { get; set; }
        public event EventHandler<CountdownUpdateEvent> OnCountdownUpdate;
        public event EventHandler OnEnterMobaBeginnerMode;
        public TimeSpan GetRemainingTimeBeforeRespawn(GameObject player) => TimeSpan.Zero;
        public void SendFakeOnlineError(RemoteSource source) { }
    }

    #region Tutorial
    public class TutorialDefData { }
    public class TutorialDef { public List<TutorialDefData> TutorialDataList { get; set; } = new List<TutorialDefData>(); }
    public class TutorialData
    {
        public string Id { get; set; }
        public string NextId { get; set; }
        public string DebugName { get; set; }
        public string Description { get; set; }
        public string FailureId { get; set; }
        public string Icon { get; set; }
        public string TutorialDefName { get; set; }
        public TutorialDef TutorialDef { get; set; } = new TutorialDef();
    }
    public class TutorialEventArgs : EventArgs { public TutorialData Tdata { get; set; } }
    public class SequenceBlock : TutorialDefData { public List<TutorialDefData> Steps { get; set; } = new List<TutorialDefData>(); }
    public class GameCmd : TutorialDefData
    {
        public string Cmd { get; set; }
        public string[] Args { get; set; } = new string[0];
        /// <summary>Runs the command on the profile: "grant ID AMOUNT" grants a reward, "unlock MODE" unlocks a mode; others answer ERROR.</summary>
        public void Execute(PlayerProfileComponent profile, Action<GameCmdResponse> callback)
        {
            var args = Args ?? new string[0];
            bool ok = false;
            if (profile != null && Cmd == "grant" && args.Length == 2 && int.TryParse(args[1], out var amount)) { profile.Grant(new[] { new LevelRewardData { Id = args[0], Amount = amount } }); ok = true; }
            else if (profile != null && Cmd == "unlock" && args.Length == 1 && Enum.TryParse(args[0], out LevelType mode)) { profile.UnlockMode(mode, null); ok = true; }
            callback?.Invoke(new GameCmdResponse { Status = ok ? UserInterfaceRequestResponse.RequestStatus.OK : UserInterfaceRequestResponse.RequestStatus.ERROR });
        }
    }
    public class UICmd : TutorialDefData
    {
        public string TargetId { get; set; }
        public string StringId { get; set; }
        public string TextPosition { get; set; }
        public bool HighlightTarget { get; set; }
        public bool AllowInteractions { get; set; }
        public int ListTargetIndex { get; set; }
        public float Duration { get; set; }
        public string ExitType { get; set; }
        public object ExitParam { get; set; }
        public List<LevelRewardData> RewardsTableList { get; set; } = new List<LevelRewardData>();
    }
    public class HUDCmd : UICmd { public string HintImage { get; set; } public string HintPosition { get; set; } public string HUDDisplayMode { get; set; } }

    /// <summary>The tutorials of data/tutorial.json; a tutorial runs when the profile has not completed it.</summary>
    public class TutorialComponent : Component
    {
        public List<TutorialData> Tutos { get; set; } = new List<TutorialData>();
        public List<string> Completed { get; set; } = new List<string>();
        public bool IsTutorialEnabled { get; set; } = true;
        public TutorialData Current { get; private set; }
        /// <summary>A tutorial runs from the load on while the profile has one not completed (the UI's first focus leaves the hub to it).</summary>
        public bool IsTutorialRunning => Current != null || (IsTutorialEnabled && Tutos.Any(t => !Completed.Contains(t.Id)));

        public event EventHandler<TutorialEventArgs> TutorialBeginEvent;
        public event EventHandler<TutorialEventArgs> TutorialEndedEvent;
        public event EventHandler<TutorialEventArgs> TutorialFailureEvent;
        public event EventHandler<TutorialEventArgs> TutorialReconnectionEvent;
        public event EventHandler<TutorialEventArgs> TutorialRepeatEvent;
        public event EventHandler<TutorialEventArgs> TutorialRunSideStepEvent;

        public void StartTutorial()
        {
            if (!IsTutorialEnabled || Current != null) return;
            Current = Tutos.FirstOrDefault(t => !Completed.Contains(t.Id));
            if (Current != null) TutorialBeginEvent?.Invoke(this, new TutorialEventArgs { Tdata = Current });
        }

        public void CompletedTuto(string id, bool success)
        {
            var tuto = Tutos.FirstOrDefault(t => t.Id == id) ?? Current;
            if (tuto == null) return;
            if (!success) { TutorialFailureEvent?.Invoke(this, new TutorialEventArgs { Tdata = tuto }); return; }
            if (!Completed.Contains(tuto.Id)) Completed.Add(tuto.Id);
            Current = null;
            TutorialEndedEvent?.Invoke(this, new TutorialEventArgs { Tdata = tuto });
            var next = Tutos.FirstOrDefault(t => t.Id == tuto.NextId && !Completed.Contains(t.Id));
            if (next != null) { Current = next; TutorialBeginEvent?.Invoke(this, new TutorialEventArgs { Tdata = next }); }
        }

        public void CompleteTutorialSideBlock(string id) { if (!Completed.Contains(id)) Completed.Add(id); }
        public static void CompleteRemainingTutorial() { var t = GameApplication.Instance?.World?.GetGlobalComponent<TutorialComponent>(); t?.CompleteAll(); }
        void CompleteAll() { var current = Current; foreach (var t in Tutos) if (!Completed.Contains(t.Id)) Completed.Add(t.Id); Current = null; if (current != null) TutorialEndedEvent?.Invoke(this, new TutorialEventArgs { Tdata = current }); }
        public static void JustEndIt() { var t = GameApplication.Instance?.World?.GetGlobalComponent<TutorialComponent>(); if (t?.Current != null) t.CompletedTuto(t.Current.Id, true); }
        public bool OnMenuOpen(string viewId) => Current != null && Current.TutorialDefName == viewId;
        public void OnDeadScreen(LevelType levelType, string missionId, string scenarioId) { if (Current != null) TutorialFailureEvent?.Invoke(this, new TutorialEventArgs { Tdata = Current }); }
    }
    #endregion

    /// <summary>In-game notifications, queued for the UI's banner.</summary>
    public class GameNotificationComponent : Component
    {
        public class Notification
        {
            public int Priority { get; set; }
            public enum NotificationName { TYPE_INBOX_MESSAGE, TYPE_FRIEND_REQUEST, TYPE_ACHIEVEMENT, TYPE_DAILY_QUEST, TYPE_ARENA, TYPE_NEW_GAME_MODE, TYPE_NEW_SCENARIO_UNLOCKED, TYPE_NEW_RIVAL_UNLOCKED, TYPE_NEW_RANKING_RIVAL_UNLOCKED, BuildingInProgress, Challenge, FriendlyDuelFinished }
            public ButtonActionBase ButtonAction { get; set; }
            public NotificationName NotifName { get; set; }
            public string TextID { get; set; }
            public List<string> TextParams { get; set; } = new List<string>();
            public List<object> Variables { get; set; } = new List<object>();
        }
        public List<Notification> NotificationQueue { get; } = new List<Notification>();
        public event Action NotificationReceived;
        public void Push(Notification notification) { NotificationQueue.Add(notification); NotificationReceived?.Invoke(); }
    }

    /// <summary>A notification's button: runs a redirect or a command on the profile.</summary>
    /// <summary>A notification's button: this base is a "go" to the notification's screen; ButtonActionMethod runs an action on the profile.</summary>
    public class ButtonActionBase
    {
        public string TextId { get; set; }
        public virtual void DoAction(PlayerProfileComponent profile, Action<UserInterfaceRequestResponse> callback) => callback?.Invoke(new UserInterfaceRequestResponse(UserInterfaceRequestResponse.RequestStatus.OK));
    }

    public class ButtonActionMethod : ButtonActionBase
    {
        public LevelType? UnlockMode { get; set; }
        public override void DoAction(PlayerProfileComponent profile, Action<UserInterfaceRequestResponse> callback)
        {
            if (profile != null && UnlockMode.HasValue) profile.UnlockMode(UnlockMode.Value, callback);
            else callback?.Invoke(new UserInterfaceRequestResponse(profile != null ? UserInterfaceRequestResponse.RequestStatus.OK : UserInterfaceRequestResponse.RequestStatus.ERROR));
        }
    }

    /// <summary>The game's localization: the engine's LocalizationComponent and its string tables.</summary>
    public class GameLocalizationComponent : LocalizationComponent
    {
        public string ApplyFontAsLengthEncode(string name) => name;
        /// <summary>How many ids of a string table contain the filter.</summary>
        public int CountIdsThatContainsFilter(string tableId, string filter) => GetTable(tableId)?.StringMap.Keys.Count(k => k.Contains(filter ?? "")) ?? 0;
        public string FormatPercentage(object value) => $"{Convert.ToSingle(value):0.#}%";
        public Task SetClientAndServerLanguageAsync(LanguageInfo language, CancellationToken ct) => SetLanguageAsync(language, ct);
        public string FormatNumber(float value) => value.ToString("#,0.##", System.Globalization.CultureInfo.InvariantCulture);
    }

}

namespace Ixtarex.Engine
{
    public enum Sns { FACEBOOK, FB, GAMECENTER, GOOGLE_PLAY_GAMES, GooglePlus }
    public enum SnsResult { SUCCESS, Invalid, NotSignedIn }

    /// <summary>Social-network sign-in: no account is signed in on this device, every sign-in answers Invalid.</summary>
    public partial class SocialComponent : UserComponentBase
    {
        public enum ConflictType { FidConflict, AccountConflict, ConflictPreviousLinked }
        public enum ConflictResolution { AutomaticResolution, Cancel, UseExisting, UseLocal }
        public class AccountInfos { public string FedId { get; set; } }
        public class ConflictingAccountData { public AccountInfos AccountInfo { get; set; } = new AccountInfos(); }
        public class ConflictInfos { public ConflictType Type { get; set; } public ConflictingAccountData ConflictingAccount { get; set; } = new ConflictingAccountData(); }
        public class ConflictEventData : EventArgs { public ConflictInfos Infos { get; set; } public TaskCompletionSource<ConflictResolution> CompletionSource { get; } = new TaskCompletionSource<ConflictResolution>(); }

        public event EventHandler<ConflictEventData> ConflictEvent;
        public event EventHandler<ConflictResolution> ConflicResolved;
        public List<Sns> Attempts { get; } = new List<Sns>();

        public bool IsLoggedIn(Sns sns) => linked.Contains(sns);
        public Task<SnsResult> Login(Sns sns, CancellationToken ct) { Attempts.Add(sns); return SignIn(sns, ct); }
        public Task<SnsResult> Logout(Sns sns, CancellationToken ct, bool all) => Task.FromResult(SnsResult.Invalid);
        public Task<SnsResult> TriggerAutoLogin(Sns sns, CancellationToken ct) => Task.FromResult(SnsResult.NotSignedIn);
        public void ShowAchievement(Sns sns) => Attempts.Add(sns);
        internal void RaiseConflict(ConflictEventData data) => ConflictEvent?.Invoke(this, data);
        internal void RaiseResolved(ConflictResolution resolution) => ConflicResolved?.Invoke(this, resolution);
    }

}
