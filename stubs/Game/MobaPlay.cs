// Stand-in of the game host: MOBA group play and matchmaking (the game's server). The player's party room holds the
// friends who accept (friends the platform reports online accept, offline ones time out); the queue matches the party with players of the
// data (arena.json: the arena opponents, their defense champions as their picks) into two teams and walks the lobby
// through ready check, champion selection and countdown, raising the room, lobby and match events on later frames (the
// lobby runs on the world's clock); then the match loads through the loading level. The match's minimap, latency,
// beginner mode and the weekly count of MOBA rewards are here too.
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;

namespace Game
{
    public partial class MOBADataComponent
    {
        public class GroupPlayInvite { public string roomId { get; set; } public string owner { get; set; } public string ownerFedId { get; set; } public float AfterSeconds { get; set; } }
        public float QueueSeconds { get; set; } = 2;
        public float ReadySeconds { get; set; } = 20;
        public float SelectionSeconds { get; set; } = 30;
        public float CountdownSeconds { get; set; } = 3;
        /// <summary>How long the match takes to load, on the loading level, before its battle level.</summary>
        public float LoadingSeconds { get; set; } = 2;
        /// <summary>Invitations friends send to the player, each once the run has lasted its seconds in a hub level.</summary>
        public List<GroupPlayInvite> Invites { get; set; } = new List<GroupPlayInvite>();
    }

    public partial class GameMatchmakingComponent
    {
        /// <summary>A player of a matched lobby.</summary>
        public class LobbyPlayer
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public int Level { get; set; }
            public string Team { get; set; }
            public bool IsBot { get; set; }
            public bool IsReady { get; set; }
            public bool IsChampionSelected { get; set; }
            public string AvatarHeroId { get; set; }
            public string SelectedHeroId { get; set; }
            public int SelectedHeroLevel { get; set; }
            public int SelectedHeroStar { get; set; }
        }

        public List<LobbyPlayer> Players { get; } = new List<LobbyPlayer>();
        public bool IsMatchStarting { get; set; }
        // The lobby runs on the world's clock (frames), in seconds.
        double Clock => World?.TotalTime.Seconds ?? 0;
        double stateEnd;
        double lobbyStart;

        public void SetState(MultiplayerLobbyState state, float seconds)
        {
            if (state == MultiplayerLobbyState.SEARCHING) lobbyStart = Clock;
            CurrentLobbyState = state;
            stateEnd = Clock + seconds;
        }

        public bool StateTimeOver => Clock >= stateEnd;

        public void RaiseLobbyStateChanged(MultiplayerLobbyState state) => LobbyStateChanged?.Invoke(this, state);

        /// <summary>The lobby's room information, in the form the game's server sends it.</summary>
        public void RaiseLobbyInfo()
        {
            var now = World?.GetWorldServerTime() ?? DateTime.UtcNow;
            var teams = new[] { "Player", "Enemy" }.Select(team => new JArray(Players.Where(p => p.Team == team).Select(p => new JObject
            {
                ["id"] = p.Id, ["orderId"] = Players.IndexOf(p), ["name"] = p.Name, ["level"] = p.Level, ["team"] = p.Team,
                ["isReadyConfirmed"] = p.IsReady, ["isChampionSelected"] = p.IsChampionSelected, ["avatarHeroId"] = p.AvatarHeroId,
                ["selectedHeroId"] = p.SelectedHeroId, ["selectedHeroLevel"] = p.SelectedHeroLevel, ["selectedHeroStar"] = p.SelectedHeroStar,
            })));
            var room = new JObject
            {
                ["lobbyState"] = CurrentLobbyState.ToString(),
                ["expectedLobbyTime"] = TimeSpan.FromSeconds(World?.GetGlobalComponent<MOBADataComponent>()?.QueueSeconds ?? 0),
                ["currentStateEndTime"] = now.AddSeconds(Math.Max(0, stateEnd - Clock)),
                ["serverTime"] = now,
                ["inLobbySince"] = (int)(Clock - lobbyStart),
                ["players"] = new JArray(teams),
            };
            OnLobbyInfoUpdated?.Invoke(this, room);
        }

        public void CancelMatchmaking()
        {
            Players.Clear();
            IsMatchStarting = false;
            CurrentLobbyState = MultiplayerLobbyState.None;
            LobbyStateChanged?.Invoke(this, CurrentLobbyState);
            MatchmakingCancelled?.Invoke(this, EventArgs.Empty);
        }
    }

    public partial class GameClientComponent
    {
        Room room;
        readonly HashSet<string> readyMembers = new HashSet<string>();
        readonly HashSet<MOBADataComponent.GroupPlayInvite> raisedInvites = new HashSet<MOBADataComponent.GroupPlayInvite>();
        readonly List<UIRoomInfo> receivedInvites = new List<UIRoomInfo>();
        bool queued;
        // The server answers a request with the lobby's information on a later frame.
        bool lobbyInfoDue;
        float time;
        float matchLoadedAt = -1;

        GameMatchmakingComponent Matchmaking => World?.GetGlobalComponent<GameMatchmakingComponent>();
        MOBADataComponent Data => World?.GetGlobalComponent<MOBADataComponent>() ?? new MOBADataComponent();
        PlayerProfileComponent Profile => World?.GetProfile();
        string MyFedId => (string)(Profile?.FedId ?? "");

        Room NewRoom(string id, string ownerFedId, string ownerName)
        {
            var r = new Room(new JObject { ["id"] = id, ["name"] = ownerName, ["owner"] = ownerFedId });
            r.AddMember(new RoomUser(new Credential(ownerFedId)) { Name = ownerName });
            return r;
        }

        RoomUser Member(string fedId, string name, int level, string avatarHeroId)
        {
            var user = new RoomUser(new Credential(fedId)) { Name = name };
            user["level"] = level;
            user["avatarHeroId"] = avatarHeroId;
            user["lobbyReady"] = readyMembers.Contains(fedId);
            return user;
        }

        /// <summary>A friend's avatar champion: the one lent, else the hero of the portrait (the server sends the hero id there).</summary>
        string AvatarOf(SocialDataObject friend) => friend?.ChampionLending?.HeroID ?? (friend?.Avatar != null ? System.IO.Path.GetFileNameWithoutExtension(friend.Avatar) : MobaAvatar ?? Profile?.GetHeroRep()?.HeroID);

        RoomUser Me() => Member(MyFedId, Profile?.PlayerName, Profile?.GetPlayerLevel() ?? 1, MobaAvatar ?? Profile?.GetHeroRep()?.HeroID);

        void RaiseRoom()
        {
            foreach (var m in room?.Members ?? new List<RoomUser>()) m["lobbyReady"] = readyMembers.Contains((string)m.FedId);
            GroupPlayRoomInfoUpdate?.Invoke(this, new GroupPlayRoomEventArgs { RoomInfo = room });
        }

        /// <summary>The player's own party room.</summary>
        public void EnterGroupPlayTeamRoom()
        {
            readyMembers.Clear();
            room = NewRoom("room-" + MyFedId, MyFedId, Profile?.PlayerName);
            room.Members[0] = Me();
            GroupPlayRoomCreated?.Invoke(this, new GroupPlayRoomEventArgs { RoomInfo = room });
        }

        public void ExitGroupPlayTeamRoom()
        {
            invited.Clear();
            readyMembers.Clear();
            room = null;
            GroupPlayRoomExit?.Invoke(this, new GroupPlayRoomEventArgs());
        }

        /// <summary>Joins the room of an invitation received; any other room answers an error. The server answers on a later frame.</summary>
        public void JoinGroupPlayTeamRoom(string roomId) => World.Context.Post(_ =>
        {
            var invite = receivedInvites.FirstOrDefault(i => i.roomId == roomId);
            if (invite == null)
            {
                GroupPlayRoomError?.Invoke(this, new GroupPlayRoomEventArgs());
                return;
            }
            receivedInvites.Remove(invite);
            var friend = World?.Social?.GetUserComponent<GameSocialComponent>()?.SocialData.FirstOrDefault(f => f.FedId == invite.ownerFedId);
            readyMembers.Clear();
            readyMembers.Add(invite.ownerFedId);
            room = NewRoom(invite.roomId, invite.ownerFedId, invite.owner);
            room.Members[0] = Member(invite.ownerFedId, invite.owner, friend?.Level ?? 1, AvatarOf(friend));
            room.AddMember(Me());
            GroupPlayRoomInviteAccepted?.Invoke(this, new GroupPlayRoomEventArgs { RoomInfo = room });
            RaiseRoom();
        }, null);

        /// <summary>
        /// A friend the platform reports online accepts and joins the room; an offline one lets the invitation time out
        /// (without a session, social.json's IsOnline stands). The platform answers on a later frame.
        /// </summary>
        public void SendGroupPlayInvitation(string fedId)
        {
            using (World.Context.Scope()) AnswerGroupPlayInvitation(fedId);
        }

        async void AnswerGroupPlayInvitation(string fedId)
        {
            var friend = World?.Social?.GetUserComponent<GameSocialComponent>()?.SocialData.FirstOrDefault(f => f.FedId == fedId);
            bool online = friend?.IsOnline == true;
            var platform = World?.Authentication?.Session?.GetService<SocialService>();
            if (platform != null)
            {
                try { online = (await platform.ListConnections("friend", ct: CancellationToken)).Any(c => c.Credential.ToString() == fedId && c.Online); }
                catch (Exception e) when (!(e is OperationCanceledException)) { online = false; }
            }
            var answer = friend == null || !online ? GroupInviteFriendStatus.TimeOut : GroupInviteFriendStatus.Accept;
            invited[fedId] = new InvitedFriendInfo { Status = answer, ExpireTime = DateTime.UtcNow.AddMinutes(answer == GroupInviteFriendStatus.Accept ? 0 : 5) };
            GroupPlayRoomInviteAnswerReceived?.Invoke(this, new GroupPlayRoomInviteAnswerEventArgs { FedId = fedId, PlayerName = friend?.Name ?? fedId, AnswerType = answer });
            if (answer == GroupInviteFriendStatus.Accept && room != null && !room.Members.Any(m => (string)m.FedId == fedId))
            {
                room.AddMember(Member(fedId, friend.Name, friend.Level, AvatarOf(friend)));
                RaiseRoom();
            }
        }

        public void KickFriendFromGroupPlay(string fedId)
        {
            invited.Remove(fedId ?? "");
            room?.Members.RemoveAll(m => (string)m.FedId == fedId);
            RaiseRoom();
        }

        public void AnswerGroupPlayInvitation(bool blockFor5Mins, GroupInviteFriendStatus answer, string roomId, string ownerFedId)
        {
            receivedInvites.RemoveAll(i => i.roomId == roomId || i.ownerFedId == ownerFedId || i.roomId == ownerFedId);
        }

        /// <summary>In a friend's room the owner is ready: once the player is ready too, the owner starts the match search.</summary>
        public void SetGroupPlayReady(bool ready)
        {
            if (ready) readyMembers.Add(MyFedId); else readyMembers.Remove(MyFedId);
            RaiseRoom();
            if (room != null && room.Members.All(m => readyMembers.Contains((string)m.FedId))) GroupPlayRoomStartJoinMatch?.Invoke(this, new GroupPlayRoomEventArgs { RoomInfo = room });
        }

        /// <summary>Starts the search: the player needs a champion that can play the mode; the match is found after the data's queue time.</summary>
        public bool NativeStartAutomatch(GameMode mode, Difficulty difficulty, Action<UserInterfaceRequestResponse> failureCallback)
        {
            CurrentGameMode = mode;
            var db = World?.GetGameDatabase();
            bool eligible = Profile?.Heroes.Any(h => db?.GetHeroData(h.HeroID)?.MOBACompatible == true) == true;
            if (!eligible || Matchmaking == null)
            {
                failureCallback?.Invoke(new UserInterfaceRequestResponse(UserInterfaceRequestResponse.RequestStatus.ERROR));
                return false;
            }
            queued = true;
            Matchmaking.Players.Clear();
            Matchmaking.SetState(GameMatchmakingComponent.MultiplayerLobbyState.SEARCHING, Data.QueueSeconds);
            return true;
        }

        /// <summary>A ready check or a pick that ran out drops the match and leaves the queue.</summary>
        void DropMatch(GameMatchmakingComponent mm)
        {
            queued = false;
            IsInMultiplayerGame = false;
            mm.CancelMatchmaking();
        }

        public void NativeStopAutomatch()
        {
            queued = false;
            IsInMultiplayerGame = false;
            if (Matchmaking != null && Matchmaking.CurrentLobbyState != GameMatchmakingComponent.MultiplayerLobbyState.None && !Matchmaking.IsMatchStarting)
            {
                Matchmaking.Players.Clear();
                Matchmaking.SetState(GameMatchmakingComponent.MultiplayerLobbyState.None, 0);
            }
        }

        /// <summary>Teams of the match: the party on the player's side, then the data's players by closest level, each to the smaller team.</summary>
        void MakeTeams()
        {
            var mm = Matchmaking;
            var party = room?.Members.Select(m => (string)m.FedId).ToList() ?? new List<string> { MyFedId };
            if (!party.Contains(MyFedId)) party.Insert(0, MyFedId);
            var social = World?.Social?.GetUserComponent<GameSocialComponent>()?.SocialData ?? new List<SocialDataObject>();
            foreach (var id in party)
            {
                var friend = social.FirstOrDefault(f => f.FedId == id);
                var owner = room?.Members.FirstOrDefault(m => (string)m.FedId == id);
                mm.Players.Add(id == MyFedId
                    ? new GameMatchmakingComponent.LobbyPlayer { Id = id, Name = Profile?.PlayerName, Level = Profile?.GetPlayerLevel() ?? 1, Team = "Player" }
                    : new GameMatchmakingComponent.LobbyPlayer { Id = id, Name = friend?.Name ?? owner?.Name ?? id, Level = friend?.Level ?? 1, Team = "Player", IsBot = true, AvatarHeroId = AvatarOf(friend) });
            }
            int level = Profile?.GetPlayerLevel() ?? 1;
            var pool = World?.GetGlobalComponent<ArenaTableComponent>()?.Opponents.Select(o => o.ArenaOpponentInfo).Where(o => o != null && o.HeroesDefenseList.Count > 0 && !party.Contains(o.FedId)) ?? Enumerable.Empty<MatcherComponent.MatcherPlayerProfileItem>();
            foreach (var p in pool.OrderBy(o => Math.Abs(o.Level - level)).ThenBy(o => o.FedId))
            {
                var hero = p.HeroesDefenseList.First();
                int allies = mm.Players.Count(x => x.Team == "Player"), enemies = mm.Players.Count(x => x.Team == "Enemy");
                mm.Players.Add(new GameMatchmakingComponent.LobbyPlayer { Id = p.FedId, Name = p.PlayerName, Level = p.Level, Team = enemies <= allies ? "Enemy" : "Player", IsBot = true, AvatarHeroId = hero.ChampionID, SelectedHeroId = hero.ChampionID, SelectedHeroLevel = hero.Level, SelectedHeroStar = hero.Tier });
            }
            // Friends play the champion they lend, or the player's avatar.
            foreach (var p in mm.Players.Where(x => x.IsBot && x.SelectedHeroId == null)) { p.SelectedHeroId = p.AvatarHeroId; p.SelectedHeroLevel = p.Level; }
        }

        public void NativeMarkAs(GameMatchmakingComponent.UserLobbyState state)
        {
            var me = Matchmaking?.Players.FirstOrDefault(p => p.Id == MyFedId);
            if (me == null) return;
            if (state == GameMatchmakingComponent.UserLobbyState.Ready) me.IsReady = true;
            else if (me.SelectedHeroId != null) me.IsChampionSelected = true;
            lobbyInfoDue = true;
        }

        /// <summary>Leaving the match server (not resuming it) applies the match's Elo change and takes the player back to the hub level.</summary>
        public void SendResumeTSServer(bool resume)
        {
            if (!resume) { Profile?.ApplyMobaElo(); Profile?.LoadLevelTransactionFromIndex(-1); }
        }

        public void NativeOnStartPrivateMatch() => lobbyInfoDue = true;

        public void NativeSetMobaChampion(int uniqueId)
        {
            MobaChampion = uniqueId.ToString();
            var hero = Profile?.GetHero(uniqueId);
            var me = Matchmaking?.Players.FirstOrDefault(p => p.Id == MyFedId);
            if (me != null && hero != null)
            {
                me.SelectedHeroId = hero.HeroID;
                me.SelectedHeroLevel = hero.Level;
                me.SelectedHeroStar = hero.Star;
                lobbyInfoDue = true;
            }
        }

        /// <summary>Walks the lobby: found after the queue time; a ready check bots answer at once; champion selection; countdown; the match.</summary>
        public override void OnUpdate()
        {
            base.OnUpdate();
            time += (float)(World.DeltaTime.Milliseconds / 1000.0);
            var kind = World.GetGlobalComponent<MissionComponent>()?.GetLevel(World.CurrentLevelPath)?.Kind;
            if (kind == "hub") Profile?.CountMobaWeek();
            foreach (var invite in Data.Invites.Where(i => !raisedInvites.Contains(i) && time >= i.AfterSeconds && kind == "hub").ToList())
            {
                raisedInvites.Add(invite);
                var info = new UIRoomInfo { roomId = invite.roomId, owner = invite.owner, ownerFedId = invite.ownerFedId };
                receivedInvites.Add(info);
                GroupPlayRoomInviteReceived?.Invoke(this, info);
            }

            var missions = World.GetGlobalComponent<MissionComponent>();
            if (matchLoadedAt >= 0 && time >= matchLoadedAt)
            {
                matchLoadedAt = -1;
                Profile?.LoadLevelTransaction(missions?.BattleLevelPath ?? "battle");
            }

            var mm = Matchmaking;
            if (lobbyInfoDue && mm != null)
            {
                lobbyInfoDue = false;
                mm.RaiseLobbyInfo();
            }
            if (mm == null || !queued) return;
            var me = mm.Players.FirstOrDefault(p => p.Id == MyFedId);
            switch (mm.CurrentLobbyState)
            {
                case GameMatchmakingComponent.MultiplayerLobbyState.SEARCHING:
                    if (!mm.StateTimeOver) break;
                    MakeTeams();
                    if (mm.Players.All(p => p.Team == "Player")) break;
                    IsInMultiplayerGame = true;
                    // A match found by the multiplayer search is a MOBA match.
                    if (CurrentGameMode == GameMode.MultiplayerMatchmaking) CurrentGameMode = GameMode.MOBA;
                    mm.SetState(GameMatchmakingComponent.MultiplayerLobbyState.JOINING_TEAM, Data.ReadySeconds);
                    OnAutomatchJoined?.Invoke(this, new UIRoomInfo { roomId = "match-" + MyFedId, owner = Profile?.PlayerName, ownerFedId = MyFedId });
                    // The player's lobby avatar is the one the join made the UI set.
                    foreach (var p in mm.Players.Where(p => p.Id == MyFedId)) p.AvatarHeroId = MobaAvatar;
                    mm.RaiseLobbyStateChanged(GameMatchmakingComponent.MultiplayerLobbyState.ChooseHero);
                    mm.RaiseLobbyInfo();
                    break;
                case GameMatchmakingComponent.MultiplayerLobbyState.JOINING_TEAM:
                    if (me != null && me.IsReady)
                    {
                        foreach (var p in mm.Players.Where(p => p.IsBot)) p.IsReady = true;
                        mm.SetState(GameMatchmakingComponent.MultiplayerLobbyState.CHARACTER_SELECTION, Data.SelectionSeconds);
                        mm.RaiseLobbyStateChanged(GameMatchmakingComponent.MultiplayerLobbyState.ReadyForHero);
                        mm.RaiseLobbyInfo();
                    }
                    else if (mm.StateTimeOver)
                    {
                        // The ready check ran out: the match is dropped.
                        DropMatch(mm);
                    }
                    break;
                case GameMatchmakingComponent.MultiplayerLobbyState.CHARACTER_SELECTION:
                    if (me != null && me.IsChampionSelected)
                    {
                        foreach (var p in mm.Players.Where(p => p.IsBot)) p.IsChampionSelected = true;
                        mm.SetState(GameMatchmakingComponent.MultiplayerLobbyState.COUNTDOWN, Data.CountdownSeconds);
                        mm.RaiseLobbyInfo();
                    }
                    else if (mm.StateTimeOver)
                    {
                        DropMatch(mm);
                    }
                    break;
                case GameMatchmakingComponent.MultiplayerLobbyState.COUNTDOWN:
                    if (!mm.StateTimeOver) break;
                    queued = false;
                    mm.IsMatchStarting = true;
                    mm.RaiseLobbyStateChanged(GameMatchmakingComponent.MultiplayerLobbyState.ReadyToStartMatch);
                    if (Profile != null) Profile.PreMissionState = null;
                    World.GetGlobalComponent<GameplayComponent>().GameMode = GameMode.Moba;
                    CurrentGameMode = GameMode.MOBA;
                    // The match's level has a minimap and pings.
                    foreach (var type in new[] { typeof(MinimapComponent), typeof(PingComponent) })
                        if (!World.AllComponents.Any(c => c.GetType() == type)) World.AddGlobalComponent(type);
                    // The match loads on the loading level (its root shows the teams), then its battle level.
                    var loading = missions?.Levels.FirstOrDefault(l => l.Kind == "loading" && l.RootClass == "RootLoading");
                    if (loading != null)
                    {
                        Profile?.LoadLevelTransaction(loading.Path);
                        matchLoadedAt = time + Data.LoadingSeconds;
                    }
                    else Profile?.LoadLevelTransaction(missions?.BattleLevelPath ?? "battle");
                    break;
            }
        }
    }

    /// <summary>The minimap of the match: each living player's champion by side and slot; the camera goes where a drag puts it.</summary>
    public partial class MinimapComponent
    {
        public Vector2 CameraPosition { get; private set; }
        public bool IsCameraDragging { get; private set; }

        public void UpdateMinimapCameraMovement(bool dragging, Vector2 position)
        {
            IsCameraDragging = dragging;
            CameraPosition = position;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            var players = World?.GetGlobalComponent<MultiplayerComponent>()?.Players;
            if (UpdateMinimap == null || players == null) return;
            var characters = new List<MinimapCharacter>();
            foreach (var side in players.Where(p => p.Character != null && p.Character.Health.Alive).GroupBy(p => p.Faction?.IsAllyWithPlayer() == true))
            {
                int slot = 0;
                foreach (var p in side)
                {
                    p.Character.MinimapIconType = MinimapIconType.CHAMPION;
                    characters.Add(new MinimapCharacter { Character = p.Character, Position = new Vector2(side.Key ? 0.15f : 0.85f, 0.2f + 0.15f * slot++), Rotation = new Rotation { Degrees = side.Key ? 0 : 180 } });
                }
            }
            UpdateMinimap(characters);
        }
    }

    public partial class MultiplayerComponent
    {
        PlayerComponent announced;

        /// <summary>
        /// The match server is the host, which answers on the next frame: the latency is a frame's time. Once the HUD listens, a
        /// player still in the lowest MOBA league is told the match runs in beginner mode.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();
            if (MyPlayer != null) PingValue = (int)World.DeltaTime.Milliseconds;
            if (MyPlayer == null || MyPlayer == announced || OnEnterMobaBeginnerMode == null) return;
            announced = MyPlayer;
            var leagues = World.GetGlobalComponent<ArenaTableComponent>()?.GetLeagueDefinitions(PlayerProfileComponent.EventType.Moba);
            int score = World.GetProfile()?.MobaSection.EloScore ?? 0;
            if (leagues != null && leagues.Count(l => l.MinimumPoints <= score) <= 1) OnEnterMobaBeginnerMode(this, EventArgs.Empty);
        }
    }

    public partial class PlayerProfileComponent
    {
        /// <summary>The Monday the week's MOBA amounts (MOBACurrencyLimits) were counted from.</summary>
        public DateTime MobaLimitsWeek { get; set; }
        readonly Dictionary<string, int> mobaMatchAmounts = new Dictionary<string, int>();

        DateTime CurrentWeek { get { var d = GetServerTime().Date; return d.AddDays(-(((int)d.DayOfWeek + 6) % 7)); } }

        /// <summary>What the week has acquired of a currency before the match (its result screens count its reward on top).</summary>
        int MobaAcquired(string currency) => MobaLimitsWeek == CurrentWeek && MOBACurrencyLimits.TryGetValue(currency, out var l) ? l.AcquiredAmount : 0;

        void CountMobaMatchAmount(string currency, int amount) => mobaMatchAmounts[currency] = (mobaMatchAmounts.TryGetValue(currency, out var m) ? m : 0) + amount;

        /// <summary>Back in the hub, the week's amounts take the match's (a new week counts from zero again).</summary>
        public void CountMobaWeek()
        {
            if (mobaMatchAmounts.Count == 0) return;
            if (MobaLimitsWeek != CurrentWeek)
            {
                MOBACurrencyLimits.Clear();
                MobaLimitsWeek = CurrentWeek;
            }
            foreach (var a in mobaMatchAmounts)
            {
                if (!MOBACurrencyLimits.TryGetValue(a.Key, out var limit)) MOBACurrencyLimits[a.Key] = limit = new CurrencyLimit();
                limit.AcquiredAmount += a.Value;
            }
            mobaMatchAmounts.Clear();
        }
    }
}
