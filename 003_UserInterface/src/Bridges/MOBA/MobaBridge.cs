/*
 * Connects the MOBA and group-play menus to the game's client and matchmaking components. It
 * subscribes to their invite, room and lobby-state events, turns raw room payloads into PlayerVO
 * and MobaRoomVO objects, and moves the menu stack between matchmaking, champion selection and
 * lobby screens as the lobby state changes. For queuing, GetQueueRequest attaches a one-shot
 * automatch handler and starts native automatch, and GetRoomInfoRequest attaches a lobby-info
 * handler that reparses the room on each update. CancelQueueRequest and StopMobaLoop detach these
 * handlers and clear the team lists. Party handlers are swapped as rooms are created, joined and
 * left, so which ones are attached depends on the party step. CurrentMobaState, CurrentRoom, the
 * team lists and the invite-callback dictionary are shared by all these paths.
 */
using Game;
using Ixtarex.Engine;

using Ixtarex.Engine.UI.Controls;
using Ixtarex.OnlinePlatform;

using Newtonsoft.Json.Linq;

using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.MOBA.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.MOBA;
using UserInterface.Utilities;

namespace UserInterface.Bridges.MOBA
{
    /// <summary>
    /// Reads results, ranks, leagues, rivals and latency on request, besides running the
    /// matchmaking and party flow.
    /// </summary>
    public class MobaBridge : Bridge
    {
        /// <summary>
        /// The ranges QueueStart..CountDownEnd and PartyAsHostStart..CountDownEnd are checked with
        /// &gt;= and &lt;=, so those checks depend on the order of the MobaStates values.
        /// CancelQueueRequest and a failed queue start set it back to None.
        /// </summary>
        public MobaStates CurrentMobaState { get; set; }
        public MobaModes Mode { get; set; }
        public PlayerVO CurrentPlayer { get; set; }
        /// <summary>
        /// Can point at the same list object as PlayersTeam1 or PlayersTeam2, because the parsers
        /// assign the list itself. Clearing either team list can therefore also empty this one.
        /// </summary>
        public List<PlayerVO> PlayersUserTeam { get; set; }
        /// <summary>
        /// Only ParseRoomData assigns this, so it stays null until a lobby payload has been parsed.
        /// </summary>
        public List<PlayerVO> PlayersOpponent { get; set; }
        public List<PlayerVO> PlayersTeam1 { get; set; }
        public List<PlayerVO> PlayersTeam2 { get; set; }

        /// <summary>
        /// Read from the payload's "expectedLobbyTime" on each lobby update.
        /// </summary>
        public TimeSpan EstimatedTimeSpanForMatch { get; set; }
        /// <summary>
        /// Built from the payload's "inLobbySince" seconds. For example, 75 becomes 00:01:15.
        /// </summary>
        public TimeSpan ElapsedTimeSpanForMatch { get; set; }
        /// <summary>
        /// Raised with this bridge as sender when the group-play room signals that its match is
        /// starting. The relay is only attached after an invite has been accepted.
        /// </summary>
        public event EventHandler StartMatchmaking;
        /// <summary>
        /// Server time stamped when native automatch starts, or when ReadyForMatch leaves the
        /// matchmaking or champion-selection menu.
        /// </summary>
        public DateTime QueuedTime { get; set; }
        /// <summary>
        /// Difference of two server-supplied times, so the local clock plays no part. For example,
        /// an end of 12:00:30 and a server time of 12:00:10 give 20 seconds.
        /// </summary>
        public TimeSpan TimeSpanForCurrentLobbyState { get; set; }
        /// <summary>
        /// Once created, the same instance is reused and updated by every parse. No code in this
        /// class sets it back to null.
        /// </summary>
        public MobaRoomVO CurrentRoom { get; set; }


        /// <summary>
        /// A single result object that GetMobaResult overwrites and returns, so every caller
        /// receives the same instance.
        /// </summary>
        private MobaResultVO mobaResultVo = new MobaResultVO();
        /// <summary>
        /// Keys come from the string fedId passed to InviteFriend. Only the first callback for a
        /// friend is kept. Answers remove the entry, and GetQueueRequest clears all of them.
        /// </summary>
        private Dictionary<Credential, Action<GroupPlayRoomInviteAnswerEventArgs>> _invitationCallbackDict = new Dictionary<Credential, Action<GroupPlayRoomInviteAnswerEventArgs>>();

        /// <summary>
        /// Kept in a field so the lambda built in GetQueueRequest can later be detached by
        /// ReleaseListeners, StopMobaLoop or by the lambda itself.
        /// </summary>
        private EventHandler<GameClientComponent.UIRoomInfo> OnAutomatchJoinedHandler;
        /// <summary>
        /// Same purpose as the automatch handler field, for the lambda built by GetRoomInfoRequest.
        /// </summary>
        private EventHandler<object> OnRoomReadyHandler;

        /// <summary>
        /// Delay action events
        /// </summary>
        public Action<MobaModes> OnMatched;
        /// <summary>
        /// One-shot: CancelQueueRequest and the queue failure callback invoke it and then set it to
        /// null, so it fires once for each assignment.
        /// </summary>
        public Action OnMatchCanceled;
        public Action<PlayerVO> OnPlayerReady;
        public Action OnAllPlayersReady;
        public Action OnAllChamiponsSelected;
        /// <summary>
        /// Receives the parsed CurrentRoom each time the group-play room info changes. It receives
        /// null when the update carries no room.
        /// </summary>
        public Action<MobaRoomVO> OnGroupRoomUpdated;

        /// <summary>
        /// The three components are looked up once in the constructor. Later code calls them
        /// without re-fetching.
        /// </summary>
        private MissionComponent _missionComponent;
        private GameClientComponent _gameClientComponent;
        private GameMatchmakingComponent _gameMatchComponent;
        /// <summary>
        /// The setter only swaps the field. Handlers attached in the constructor stay on the
        /// instance they were attached to.
        /// </summary>
        public GameClientComponent GameClientComponent
        {
            get { return _gameClientComponent; }
            set { _gameClientComponent = value; }
        }

        /// <summary>
        /// Subscribes only to the events that matter before any party exists. Exit, info-update and
        /// start-join-match handlers are added later by OnGroupPlayRoomInviteAccepted.
        /// PlayersOpponent and CurrentRoom are left null here.
        /// </summary>
        public MobaBridge(RootManager root) : base(root)
        {
            _gameClientComponent = Stage.World.GetGlobalComponent<GameClientComponent>();
            _gameMatchComponent = Stage.World.GetGlobalComponent<GameMatchmakingComponent>();
            _missionComponent = Stage.World.GetGlobalComponent<MissionComponent>();

            if (_gameClientComponent != null)
            {
                _gameClientComponent.GroupPlayRoomInviteAccepted += OnGroupPlayRoomInviteAccepted;
                _gameClientComponent.GroupPlayRoomInviteReceived += OnGroupPlayRoomInviteReceived;
                _gameClientComponent.GroupPlayRoomInviteAnswerReceived += OnGroupPlayInviteAnswered;
                _gameClientComponent.GroupPlayRoomCreated += OnGroupPlayRoomCreated;
                _gameClientComponent.GroupPlayRoomError += OnGroupPlayRoomError;

                _gameClientComponent.StartReloadMultiplayerLevel += OnStartReloadMultiplayerLevel;
            }
            if (_gameMatchComponent != null)
                _gameMatchComponent.LobbyStateChanged += _gameMatchComponent_LobbyStateChanged;

            PlayersUserTeam = new List<PlayerVO>();
            PlayersTeam1 = new List<PlayerVO>();
            PlayersTeam2 = new List<PlayerVO>();
        }

        /// <summary>
        /// Stores the game mode's enum name as a string in the root cache under
        /// "ReloadGameModeType".
        /// </summary>
        private void OnStartReloadMultiplayerLevel(object sender, GameMode e)
        {
            Root.SetCachedData<string>("ReloadGameModeType", e.ToString());
        }

        /// <summary>
        /// Ends the "JoinGroupPlayTeamRoom" spinner started by AcceptInvitation, so a failed join
        /// does not leave it running, then shows the kick popup.
        /// </summary>
        void OnGroupPlayRoomError(object sender, EventArgs e)
        {
            Root.GetControl<Throbber>().TransactionEnd("JoinGroupPlayTeamRoom");
            Root.GetControl<GenericAlert>().Alert("menu.moba_lobby_kick_popup_body", "menu.moba_lobby_kick_popup_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null);
        }

        public GameMatchmakingComponent.MultiplayerLobbyState CurrentLobbyState
        {
            // Reports None when no matchmaking component was found at construction.
            get { return _gameMatchComponent?.CurrentLobbyState ?? GameMatchmakingComponent.MultiplayerLobbyState.None; }
        }
        /// <summary>
        /// Drives menu changes from the matchmaking lobby state and keeps timeSpentWaiting as the
        /// start of the current step. Every case except ReadyToStartMatch restamps it, and
        /// ReadyToStartMatch reports the time since the last stamp.
        /// </summary>
        private void _gameMatchComponent_LobbyStateChanged(object sender, GameMatchmakingComponent.MultiplayerLobbyState e)
        {
            switch (e)
            {
                case GameMatchmakingComponent.MultiplayerLobbyState.PickOpposingPlayer:
                    // The first stamp of a lobby run, which later states measure from.
                    timeSpentWaiting = Profile.GetServerTime();
                    break;
                case GameMatchmakingComponent.MultiplayerLobbyState.ReadyForMatch:
                    // Leaving the matchmaking menu and leaving champion selection are handled
                    // differently. Only a pop happens for the former, while the latter unwinds to
                    // the root menu.
                    if (Root.MenuStack.Top is MobaMatchmaking)
                    {
                        Root.MenuStack.Pop();
                        QueuedTime = Profile.GetServerTime();
                    }
                    else if (Root != null && Root.MenuStack.Top.GetType() == typeof(MobaChampionSelection))
                    {

                        // Unwinds the menu stack down to the root menu class, removing champion
                        // selection and anything pushed over it.
                        Root.MenuStack.PopAllAbove(Root.RootClass);
                        QueuedTime = Profile.GetServerTime();
                    }

                    var timeSpent = Profile.GetServerTime() - timeSpentWaiting;
                    // Restamps the timer so the next state measures from this transition.
                    timeSpentWaiting = Profile.GetServerTime();
                    break;
                case GameMatchmakingComponent.MultiplayerLobbyState.ChooseHero:
                    // Entering hero choice opens the matchmaking menu and ends the "MobaRoomInfo"
                    // spinner, which CancelQueueRequest also ends.
                    Root.MenuStack.Push(typeof(MobaMatchmaking), null);
                    Root.GetControl<Throbber>().TransactionEnd("MobaRoomInfo");
                    timeSpent = Profile.GetServerTime() - timeSpentWaiting;
                    timeSpentWaiting = Profile.GetServerTime();

                    break;
                case GameMatchmakingComponent.MultiplayerLobbyState.ReadyForHero:
                    // Detaches the automatch and lobby-info handlers before the screen switch.
                    // Lobby payloads are not reparsed again until GetRoomInfoRequest is called
                    // anew.
                    ReleaseListeners();
                    var stack = Root.MenuStack;
                    // Replaces the top menu with champion selection. The stack captured above is
                    // the same object, so the pop and the push act on one stack.
                    Root.MenuStack.Pop();
                    stack.Push(typeof(MobaChampionSelection), null);
                    timeSpent = Profile.GetServerTime() - timeSpentWaiting;
                    timeSpentWaiting = Profile.GetServerTime();

                    break;
                case GameMatchmakingComponent.MultiplayerLobbyState.ReadyToStartMatch:
                    // Two tracking events are sent. The second carries the seconds since the last
                    // stamp: ReadyForHero at 10:00:00 and match start at 10:00:45.5 send "45.5".
                    TrackingManager.TrackOnlineConnectivity(ConnectivityType.MultiplayerMatchStarting, ConnectivityStatus.SUCCESS, "");
                    timeSpent = Profile.GetServerTime() - timeSpentWaiting;
                    TrackingManager.TrackOnlineConnectivity(ConnectivityType.MultiplayerMatchStarted, ConnectivityStatus.SUCCESS, timeSpent.TotalSeconds.ToString());

                    break;
            }
        }

        /// <summary>
        /// Holds default(DateTime) until the first lobby state that stamps it.
        /// </summary>
        private DateTime timeSpentWaiting;

        /// <summary>
        /// Detaches every handler this class can attach, including the party handlers that only
        /// some states add. ReleaseListeners runs before the client field is nulled because it
        /// reads that field.
        /// </summary>
        public override void Destroy()
        {
            _missionComponent = null;
            ReleaseListeners();
            _gameMatchComponent.MatchmakingCancelled -= OnMatchmakingCancelled;
            _gameMatchComponent.LobbyStateChanged -= _gameMatchComponent_LobbyStateChanged;
            if (_gameClientComponent != null)
            {
                _gameClientComponent.GroupPlayRoomError -= OnGroupPlayRoomError;
                _gameClientComponent.GroupPlayRoomInviteAccepted -= OnGroupPlayRoomInviteAccepted;
                _gameClientComponent.GroupPlayRoomInviteReceived -= OnGroupPlayRoomInviteReceived;
                _gameClientComponent.GroupPlayRoomInviteAnswerReceived -= OnGroupPlayInviteAnswered;
                _gameClientComponent.GroupPlayRoomCreated -= OnGroupPlayRoomCreated;
                _gameClientComponent.GroupPlayRoomExit -= OnGroupPlayRoomExit;
                _gameClientComponent.GroupPlayRoomInfoUpdate -= OnGroupPlayRoomInfoUpdate;
                _gameClientComponent.GroupPlayRoomStartJoinMatch -= OnGroupPlayRoomStartJoinMatch;

                _gameClientComponent.StartReloadMultiplayerLevel -= OnStartReloadMultiplayerLevel;
            }
            // After this, handlers that check _gameClientComponent for null do nothing, and
            // members that use it without a check must not be called.
            _gameClientComponent = null;


            base.Destroy();
        }

        /// <summary>
        /// Handles answers only for invites that have a stored callback. The entry is removed
        /// before any popup, so each callback runs at most once. Declined and TimeOut share one
        /// popup. TimeOutBusy, InvitedInRoom, DisbaleMoba and DisbaleCoop each show their own popup
        /// with the friend's name. Online and None show nothing. The callback runs after the popup
        /// for every status.
        /// </summary>
        void OnGroupPlayInviteAnswered(object sender, EventArgs e)
        {
            var eva = e as GroupPlayRoomInviteAnswerEventArgs;

            if (_invitationCallbackDict.ContainsKey(eva.FedId))
            {
                var callback = _invitationCallbackDict[eva.FedId];
                _invitationCallbackDict.Remove(eva.FedId);
                switch (eva.AnswerType)
                {
                    //                    Declined,    2
                    case GameClientComponent.GroupInviteFriendStatus.Declined:
                        Root?.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("coop.invite_declined_body", LocalizationManager.ApplyIdealFont(eva.PlayerName)), "coop.invite_declined_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null);
                        break;
                    //                    TimeOut,     5
                    case GameClientComponent.GroupInviteFriendStatus.TimeOut:
                        Root?.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("coop.invite_declined_body", LocalizationManager.ApplyIdealFont(eva.PlayerName)), "coop.invite_declined_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null);
                        break;
                    //                    TimeOutBusy, 3
                    case GameClientComponent.GroupInviteFriendStatus.TimeOutBusy:
                        Root?.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("coop.invite_declined_arena_body", LocalizationManager.ApplyIdealFont(eva.PlayerName)), "coop.invite_declined_busy_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null);
                        break;
                    //                    InvitedInRoom, 4
                    case GameClientComponent.GroupInviteFriendStatus.InvitedInRoom:
                        Root?.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("coop.invite_declined_moba_body", LocalizationManager.ApplyIdealFont(eva.PlayerName)), "coop.invite_declined_busy_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null);
                        break;
                    //                    DisbaleMoba, 6
                    case GameClientComponent.GroupInviteFriendStatus.DisbaleMoba:
                        Root?.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("coop.grouplobby_invite_fail_moba_locked_body", LocalizationManager.ApplyIdealFont(eva.PlayerName)), "coop.grouplobby_invite_fail_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null);
                        break;
                    //                    DisbaleCoop, 7
                    case GameClientComponent.GroupInviteFriendStatus.DisbaleCoop:
                        Root?.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("coop.grouplobby_invite_fail_coop_locked_body", LocalizationManager.ApplyIdealFont(eva.PlayerName)), "coop.grouplobby_invite_fail_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null);
                        break;
                    //                    Online
                    case GameClientComponent.GroupInviteFriendStatus.Online:
                        break;
                    //                    None
                    case GameClientComponent.GroupInviteFriendStatus.None:
                        break;
                }
                if (callback != null)
                    callback(eva);
            }

        }

        /// <summary>
        /// Opens the invitation popup with the event args as menu data. In the Metagame environment
        /// the popup is held back while the current level type is GroupPlay or MOBA. In any other
        /// environment it always opens.
        /// </summary>
        void OnGroupPlayRoomInviteReceived(object sender, EventArgs e)
        {
            if (_gameClientComponent != null && Root != null)
            {
                if (Root.Environment == RootManager.EnvironmentTypes.Metagame)
                {
                    switch (GameplayBridge.LevelType)
                    {
                        case LevelType.GroupPlay:
                        case LevelType.MOBA:
                            break;
                        default:
                            Root.MenuStack.Push(typeof(MobaInvitationPopUp), e);
                            break;
                    }

                }
                else
                {
                    Root.MenuStack.Push(typeof(MobaInvitationPopUp), e);
                }
            }

        }

        /// <summary>
        /// For the guest side of a party, rebuilds the menus as root, then mode selection, then
        /// lobby, with the mode forced to DeathMatch. It then swaps handlers: further accepts are
        /// ignored, and exit, room-info and start-join-match events are handled until
        /// OnGroupPlayRoomExit reverses this.
        /// </summary>
        void OnGroupPlayRoomInviteAccepted(object sender, EventArgs e)
        {
            if (Root != null)
            {
                Root.GetControl<Throbber>().TransactionEnd("JoinGroupPlayTeamRoom");

                // The stack is unwound first so the mode-selection and lobby menus sit directly on
                // the root menu.
                Root.MenuStack.PopAllAbove(Root.RootClass);

                Root.MenuStack.Push(typeof(MobaModeSelection), null);
                Root.GetBridge<MobaBridge>().Mode = MobaModes.DeathMatch;
                // The lobby is pushed while the state is PartyAsGuestStart. The state becomes
                // PartyAsGuestRun only after pending alerts are flushed.
                CurrentMobaState = MobaStates.PartyAsGuestStart;
                Root.MenuStack.Push(typeof(MobaLobby), null);

                Root.GetControl<GenericAlert>().Flush();

                CurrentMobaState = MobaStates.PartyAsGuestRun;
            }

            if (_gameClientComponent != null)
            {
                _gameClientComponent.GroupPlayRoomInviteAccepted -= OnGroupPlayRoomInviteAccepted;
                _gameClientComponent.GroupPlayRoomExit += OnGroupPlayRoomExit;
                _gameClientComponent.GroupPlayRoomInfoUpdate += OnGroupPlayRoomInfoUpdate;
                _gameClientComponent.GroupPlayRoomStartJoinMatch += OnGroupPlayRoomStartJoinMatch;
            }
        }

        /// <summary>
        /// Reads through the client component on every access, so it cannot be used once Destroy
        /// has nulled that field.
        /// </summary>
        public GameMode CurrentGameMode => _gameClientComponent.CurrentGameMode;


        /// <summary>
        /// Restores the pre-party subscriptions (accept and room-created) and drops the party ones.
        /// If the state is within QueueStart..CountDownEnd, it cancels the queue locally without
        /// stopping native automatch and closes the lobby when the lobby is on top.
        /// </summary>
        void OnGroupPlayRoomExit(object sender, EventArgs e)
        {
            if (_gameClientComponent != null)
            {
                _gameClientComponent.GroupPlayRoomInviteAccepted += OnGroupPlayRoomInviteAccepted;
                _gameClientComponent.GroupPlayRoomCreated += OnGroupPlayRoomCreated;
                _gameClientComponent.GroupPlayRoomExit -= OnGroupPlayRoomExit;
                _gameClientComponent.GroupPlayRoomInfoUpdate -= OnGroupPlayRoomInfoUpdate;
                _gameClientComponent.GroupPlayRoomStartJoinMatch -= OnGroupPlayRoomStartJoinMatch;
            }
            if (CurrentMobaState >= MobaStates.QueueStart && CurrentMobaState <= MobaStates.CountDownEnd)
            {
                CancelQueueRequest(false);
                if (Root.MenuStack.Top is MobaLobby)
                {
                    Root.MenuStack.Pop();
                }
            }
        }

        void OnGroupPlayRoomStartJoinMatch(object sender, EventArgs e)
        {
            if (StartMatchmaking != null)
                StartMatchmaking.Invoke(this, e);
        }
        void OnGroupPlayRoomInfoUpdate(object sender, EventArgs e)
        {
            // A null RoomInfo makes ParseGroupRoomData return null, which is then passed to the
            // listener.
            GroupPlayRoomEventArgs eva = e as GroupPlayRoomEventArgs;
            var vo = ParseGroupRoomData(eva.RoomInfo);
            if (OnGroupRoomUpdated != null)
                OnGroupRoomUpdated(vo);
        }

        /// <summary>
        /// Host side: once the player's own room exists, accept and room-created events are no
        /// longer handled and room-info updates start flowing. ExitGroupPlayTeamRoom restores the
        /// first two.
        /// </summary>
        void OnGroupPlayRoomCreated(object sender, EventArgs e)
        {
            if (_gameClientComponent != null)
            {
                _gameClientComponent.GroupPlayRoomInviteAccepted -= OnGroupPlayRoomInviteAccepted;
                _gameClientComponent.GroupPlayRoomCreated -= OnGroupPlayRoomCreated;
                _gameClientComponent.GroupPlayRoomInfoUpdate += OnGroupPlayRoomInfoUpdate;
            }
        }
        /// <summary>
        /// Null data yields an empty RivalVO. Locking is checked at EasyMode. NextAvailableTime is
        /// only set for an unlocked mission that is in cooldown, and otherwise keeps the RivalVO
        /// default.
        /// </summary>
        private RivalVO CreateRivalVO(RivalData levelData)
        {
            if (levelData == null)
            {
                return new RivalVO(null);
            }
            RivalVO rivalVO = new RivalVO(levelData);
            rivalVO.IsLocked = Profile.IsMissionLocked(LevelType.Rivals, ((LevelData)levelData).Scenario,
                ((LevelData)levelData).Mission, Difficulty.EasyMode.ToInt());

            if (!rivalVO.IsLocked)
            {
                bool inCooldown = Profile.IsMissionInCooldown(LevelType.Rivals, ((LevelData)levelData).Scenario,
                    ((LevelData)levelData).Mission, Difficulty.EasyMode);

                if (inCooldown)
                {
                    rivalVO.NextAvailableTime = Profile.GetMissionNextAttemptDateTime(LevelType.Rivals,
                        ((LevelData)levelData).Scenario, ((LevelData)levelData).Mission, Difficulty.EasyMode);
                }
            }
            return rivalVO;
        }

        /// <summary>
        /// Group rooms have one team, so every member goes into PlayersTeam1. OwnerId is written
        /// before members are parsed because the host test compares each member with
        /// CurrentRoom.OwnerId. OrderBy is stable, so members [A, B(host), C] become [B, A, C].
        /// Players, PlayersUserTeam and PlayersTeam1 then all refer to that sorted list.
        /// </summary>
        private MobaRoomVO ParseGroupRoomData(Room rawData)
        {
            if (rawData == null)
                return null;

            PlayersTeam1.Clear();
            PlayersTeam2.Clear();
            MobaRoomVO output = null;
            if (CurrentRoom == null)
            {
                output = new MobaRoomVO();
                CurrentRoom = output;
            }
            else
            {
                output = CurrentRoom;
            }
            output.OwnerId = (string)rawData.Owner.FedId;
            output.OwnerName = rawData.Owner.Name;

            ParseGroupPlayerData(rawData.Members);
            PlayersTeam1 = PlayersTeam1.OrderBy(x => x.IsHost ? 0 : 1).ToList();

            output.Players = PlayersUserTeam = PlayersTeam1;
            return output;
        }

        /// <summary>
        /// Converts the lobby payload to a JObject and updates the reused CurrentRoom and the
        /// timing properties. The lobby state is replaced only when "lobbyState" parses as an enum
        /// name; otherwise the previous state stays. Players is reset to an empty list, and the
        /// teams are filled into PlayersTeam1 and PlayersTeam2 instead.
        /// </summary>
        private MobaRoomVO ParseRoomData(object rawData)
        {
            PlayersTeam1.Clear();
            PlayersTeam2.Clear();
            JObject roomData = JObject.FromObject(rawData);


            MobaRoomVO output = null;
            if (CurrentRoom == null)
            {
                output = new MobaRoomVO();
                CurrentRoom = output;
            }
            else
            {
                output = CurrentRoom;
            }

            GameMatchmakingComponent.MultiplayerLobbyState state;
            if (Enum.TryParse<GameMatchmakingComponent.MultiplayerLobbyState>((string)roomData["lobbyState"], out state))
            {
                output.CurrentLobbyState = state;
            }

            output.Players = new List<PlayerVO>();
            EstimatedTimeSpanForMatch = (TimeSpan)roomData["expectedLobbyTime"];
            TimeSpanForCurrentLobbyState = (DateTime)roomData["currentStateEndTime"] - (DateTime)roomData["serverTime"];

            ElapsedTimeSpanForMatch = TimeSpan.FromSeconds((int)roomData["inLobbySince"]);

            // The payload holds two player arrays. Team membership still comes from each entry's
            // "team" value, not from which array it sits in.
            ParsePlayerData((JArray)roomData["players"][0]);
            ParsePlayerData((JArray)roomData["players"][1]);

            // CurrentPlayer was set to the very object ParsePlayerData added, so Contains finds it
            // in Team1 when the local player was placed there. Otherwise Team2 is treated as the
            // user's team.
            if (PlayersTeam1.Contains(CurrentPlayer))
            {
                PlayersUserTeam = PlayersTeam1;
                PlayersOpponent = PlayersTeam2;
            }
            else
            {
                PlayersUserTeam = PlayersTeam2;
                PlayersOpponent = PlayersTeam1;
            }



            return output;
        }

        /// <summary>
        /// Appends to PlayersTeam1 without clearing it, because the caller clears it. Null members
        /// do nothing. CurrentRoom must be non-null for the host test, which ParseGroupRoomData
        /// ensures. The "level" attribute minus one goes into both PlayerLevel and the avatar
        /// level, so level 12 gives 11 for each.
        /// </summary>
        private void ParseGroupPlayerData(List<RoomUser> members)
        {
            if (members == null)
                return;

            foreach (var member in members)
            {
                var player = new PlayerVO();
                player.PlayerId = (string)member.FedId;
                player.PlayerName = member.Name;

                if ((string)Profile.FedId == player.PlayerId)
                {
                    player.IsActivePlayer = true;
                    CurrentPlayer = player;
                }

                // Only the member whose id equals the room owner's id is marked as host.
                if (CurrentRoom.OwnerId == player.PlayerId)
                {
                    player.IsHost = true;
                }

                if (member.HasAttribute("avatarHeroId"))
                {
                    player.PlayerChampionVo = Root.GetBridge<InventoryBridge>().GetPreviewChampion((string)member["avatarHeroId"]);
                    player.PlayerChampionVo.Level = player.PlayerLevel = player.PlayerLevel = member.GetAttribute<int>("level") - 1;
                }

                // When the attribute is absent, IsLobbyReady keeps the PlayerVO default.
                if (member.HasAttribute("lobbyReady"))
                {
                    player.IsLobbyReady = member.GetAttribute<bool>("lobbyReady");
                }

                PlayersTeam1.Add(player);
            }

        }

        /// <summary>
        /// Id, orderId, name, level, team and the two ready flags are cast to non-nullable types,
        /// so every entry must carry them. Avatar level is the player level minus one, so level 20
        /// gives 19. The selected hero's level and star are overwritten only when their keys hold a
        /// value.
        /// </summary>
        private void ParsePlayerData(JArray rawData)
        {
            foreach (JObject member in rawData)
            {
                var player = new PlayerVO();
                player.PlayerId = (string)member["id"];

                if ((string)Profile.FedId == player.PlayerId)
                {
                    player.IsActivePlayer = true;
                    CurrentPlayer = player;
                }

                player.Index = (int)member["orderId"];
                player.PlayerName = (string)member["name"];
                player.PlayerLevel = (int)member["level"];
                player.TeamName = (string)member["team"];
                player.IsReady = (bool)member["isReadyConfirmed"];
                player.IsChampionSelected = (bool)member["isChampionSelected"];

                if (!member["avatarHeroId"].IsNullOrEmpty())
                {
                    player.PlayerChampionVo = Root.GetBridge<InventoryBridge>().GetPreviewChampion((string)member["avatarHeroId"]);
                    player.PlayerChampionVo.Level = player.PlayerLevel - 1;
                }


                if (!member["selectedHeroId"].IsNullOrEmpty())
                {
                    player.SelectedChampionVo = Root.GetBridge<InventoryBridge>().GetPreviewChampion((string)member["selectedHeroId"]);
                    if (!member["selectedHeroLevel"].IsNullOrEmpty())
                        player.SelectedChampionVo.Level = (int)member["selectedHeroLevel"];
                    if (!member["selectedHeroStar"].IsNullOrEmpty())
                        player.SelectedChampionVo.Star = (int)member["selectedHeroStar"];

                }


                // Team "Player" goes to Team1 and any other non-empty name to Team2. An entry with
                // no team joins neither list but can still become CurrentPlayer.
                if (player.TeamName != null && player.TeamName.Length > 0)
                {
                    if (player.TeamName.Equals("Player"))
                    {
                        PlayersTeam1.Add(player);
                    }
                    else
                    {
                        PlayersTeam2.Add(player);
                    }
                }
            }
        }

        public int GetRivalsCount()
        {
            // Rival count is the mission count of the Rivals scenario "1".
            return Root.GetBridge<GameplayBridge>().GetScenario(LevelType.Rivals, "1").MissionCount;
        }

        /// <summary>
        /// Takes a zero-based index, while mission ids are one-based strings, so index 0 loads
        /// mission "1". With 5 rivals, index 5 or more returns null. Level data that is not
        /// RivalData yields an empty RivalVO.
        /// </summary>
        public RivalVO GetRival(int index)
        {
            if (GetRivalsCount() <= index)
            {
                return null;
            }
            return CreateRivalVO(_missionComponent.GetLevelData(LevelType.Rivals, "1", (index + 1).ToString(), true, default(int?)) as RivalData);
        }

        /// <summary>
        /// Checks missions "1" to the count at EasyMode. For example, with mission 1 locked,
        /// mission 2 in cooldown and mission 3 free, it returns true. Once a match is found, ||
        /// skips the profile queries for the remaining missions.
        /// </summary>
        public bool IsAnyRivalMissionAvailable()
        {
            bool anyAvailable = false;
            int rivalsCount = GetRivalsCount();
            for (int i = 1; i <= rivalsCount; i++)
            {
                anyAvailable = (anyAvailable || (!Profile.IsMissionLocked(LevelType.Rivals, "1", i.ToString(), Difficulty.EasyMode.ToInt()) && !Profile.IsMissionInCooldown(LevelType.Rivals, "1", i.ToString(), Difficulty.EasyMode)));
            }
            return anyAvailable;
        }


        public void SetLobbyReady(bool isReady)
        {
            _gameClientComponent.SetGroupPlayReady(isReady);
        }

        /// <summary>
        /// Starts the "JoinGroupPlayTeamRoom" spinner, which the invite-accepted and room-error
        /// handlers end.
        /// </summary>
        public void AcceptInvitation(string roomId)
        {
            Root.GetControl<Throbber>().TransactionBegin("JoinGroupPlayTeamRoom", null, true);
            _gameClientComponent.JoinGroupPlayTeamRoom(roomId);
        }

        /// <summary>
        /// blocksFor5mins picks the TimeOut status instead of Declined. The inviter's bridge shows
        /// the same declined popup for either status, and group play is reset afterwards.
        /// </summary>
        public void DeclineInvitation(bool blocksFor5mins, string fedId, string roomId)
        {
            _gameClientComponent?.AnswerGroupPlayInvitation(blocksFor5mins, (blocksFor5mins ? GameClientComponent.GroupInviteFriendStatus.TimeOut : GameClientComponent.GroupInviteFriendStatus.Declined), fedId, roomId);
            _gameClientComponent?.ResetGroupPlay();
        }


        /// <summary>
        /// Host path. It does not wait for the room to be created: the user team is seeded with
        /// only the local player, whose avatar level is the player level minus one, and the
        /// callback runs right away.
        /// </summary>
        public void EnterPartyRoomRequest(Action callback)
        {
            CurrentMobaState = MobaStates.PartyAsHostStart;
            _gameClientComponent.EnterGroupPlayTeamRoom();

            PlayersUserTeam.Clear();
            var player = new PlayerVO();
            player.PlayerId = (string)Profile.FedId;
            player.IsActivePlayer = true;
            player.PlayerChampionVo = Root.GetBridge<PlayerProfileBridge>().GetPlayerAvatarChampionVo();
            player.PlayerName = Profile.PlayerName;
            player.PlayerLevel = Profile.GetPlayerLevel();
            player.PlayerChampionVo.Level = player.PlayerLevel - 1;
            PlayersUserTeam.Add(player);

            if (callback != null)
                callback();
        }

        /// <summary>
        /// Within PartyAsHostStart..CountDownEnd, the accept and room-created handlers are detached
        /// before being re-added, so a handler still attached does not end up attached twice.
        /// Room-info updates are dropped. The queue is then cancelled without stopping native
        /// automatch, and the room is left.
        /// </summary>
        public void ExitGroupPlayTeamRoom()
        {
            if (CurrentMobaState >= MobaStates.PartyAsHostStart && CurrentMobaState <= MobaStates.CountDownEnd)
            {
                _gameClientComponent.GroupPlayRoomInviteAccepted -= OnGroupPlayRoomInviteAccepted;
                _gameClientComponent.GroupPlayRoomCreated -= OnGroupPlayRoomCreated;

                _gameClientComponent.GroupPlayRoomInviteAccepted += OnGroupPlayRoomInviteAccepted;
                _gameClientComponent.GroupPlayRoomCreated += OnGroupPlayRoomCreated;
                _gameClientComponent.GroupPlayRoomInfoUpdate -= OnGroupPlayRoomInfoUpdate;
            }
            CancelQueueRequest(false);
            _gameClientComponent.ExitGroupPlayTeamRoom();
        }


        /// <summary>
        /// Starts queuing: pending invite callbacks are dropped and the previous automatch handler
        /// is replaced. The state ends at QueueRun with QueuedTime stamped when native automatch
        /// starts, or at None when it refuses.
        /// </summary>
        public void GetQueueRequest(Action callback = null)
        {
            _invitationCallbackDict.Clear();
            CurrentMobaState = MobaStates.QueueStart;


            _gameClientComponent.OnAutomatchJoined -= OnAutomatchJoinedHandler;
            OnAutomatchJoinedHandler = (object sender, GameClientComponent.UIRoomInfo e) =>
            {
                // The handler detaches itself on its first call, so a null room also ends
                // listening without a match.
                _gameClientComponent.OnAutomatchJoined -= OnAutomatchJoinedHandler;

                if (e != null)
                {
                    CurrentMobaState = MobaStates.MatchStart;
                    // An existing CurrentRoom keeps its old id and owner. Only a missing room is
                    // built from the automatch info.
                    if (CurrentRoom == null) {
                        CurrentRoom = new MobaRoomVO();
                        CurrentRoom.RoomId = e.roomId;
                            CurrentRoom.OwnerName = e.owner;
                            CurrentRoom.OwnerId = e.ownerFedId;
                    }
                    
                    if (OnMatched != null)
                        OnMatched(Mode);
                    if (callback != null)
                        callback();
                }
            };

            _gameClientComponent.OnAutomatchJoined += OnAutomatchJoinedHandler;

            Action<UserInterfaceRequestResponse> failureCallback = (response) =>
            {
                // On a non-OK response the cancel action runs and is cleared first. The
                // CancelQueueRequest reached through OnMatchmakingCancelled then finds it null and
                // does not fire it again.
                if (response.Status != UserInterfaceRequestResponse.RequestStatus.OK)
                {
                    if (OnMatchCanceled != null)
                        OnMatchCanceled();
                    OnMatchCanceled = null;


                    OnMatchmakingCancelled(this, null);
                }
            };

            _gameMatchComponent.MatchmakingCancelled += OnMatchmakingCancelled;
            // Coop matchmaking is requested when coop mode is enabled, otherwise multiplayer
            // matchmaking, with the coop difficulty passed either way.
            bool QueueStarted = _gameClientComponent.NativeStartAutomatch(GameClientComponent.EnableCoopMode ? GameMode.CoopMatchmaking : GameMode.MultiplayerMatchmaking
                , GameClientComponent.CoopDifficulty, failureCallback);
            if (QueueStarted)
            {
                QueuedTime = Profile.GetServerTime();
                CurrentMobaState = MobaStates.QueueRun;
            }
            else
            {
                CurrentMobaState = MobaStates.None;
            }
        }
        /// <summary>
        /// Cancels the queue and also stops native automatch. It returns to the root menu when
        /// champion selection is on top. It is called with null args from the queue failure
        /// callback.
        /// </summary>
        void OnMatchmakingCancelled(object sender, EventArgs e)
        {
            CancelQueueRequest(true);

            if (Root != null && Root.MenuStack.Top.GetType() == typeof(MobaChampionSelection))
            {
                Root.MenuStack.PopAllAbove(Root.RootClass);
            }

        }

        /// <summary>
        /// Replaces the lobby-info handler. Each non-null payload is reparsed into CurrentRoom, and
        /// the callback runs on every update whose state is neither None nor ReadyForMatch, not
        /// just once. When doesTransaction is false, the listener is attached without asking for
        /// the private match.
        /// </summary>
        public void GetRoomInfoRequest(Action<MobaRoomVO> callback = null, bool doesTransaction = true)
        {
            _gameMatchComponent.OnLobbyInfoUpdated -= OnRoomReadyHandler;

            OnRoomReadyHandler = (object sender, object e) =>
            {
                MobaRoomVO output = null;
                if (e != null)
                {
                    // If the bridge's root or profile is gone, both listeners are detached and the
                    // payload is ignored.
                    if (Root == null || Profile == null)
                    {
                        ReleaseListeners();
                        return;
                    }

                    CurrentRoom = output = ParseRoomData(e);
                }
                // A null first payload is skipped when no room has been parsed yet, because
                // CurrentRoom is still null at that point.
                if (CurrentRoom != null
                    && CurrentRoom.CurrentLobbyState != GameMatchmakingComponent.MultiplayerLobbyState.None
                    && CurrentRoom.CurrentLobbyState != GameMatchmakingComponent.MultiplayerLobbyState.ReadyForMatch)
                {
                    // A null payload after a room exists still reaches this point, and the
                    // callback then receives null.
                    if (callback != null)
                        callback(output);
                }
            };
            _gameMatchComponent.OnLobbyInfoUpdated += OnRoomReadyHandler;
            if (doesTransaction)
                _gameClientComponent.NativeOnStartPrivateMatch();
        }


        /// <summary>
        /// Stores the callback only on the first invite to a friend. If an earlier invite to that
        /// friend has not yet expired, a too-soon popup shows the remaining time and nothing is
        /// sent. For example, 90 seconds left formats 90000 ms. ExpireTime is compared with UtcNow,
        /// so it must be in UTC.
        /// </summary>
        public void InviteFriend(string fedId, Action<GroupPlayRoomInviteAnswerEventArgs> callback)
        {
            if (!_invitationCallbackDict.ContainsKey(fedId))
                _invitationCallbackDict.Add(fedId, callback);

            var info = _gameClientComponent.GetInvitedFriendInfo(fedId);
            if (info != null)
            {
                var timeSpan = info.ExpireTime - DateTime.UtcNow;
                if (timeSpan.TotalMilliseconds > 0)
                {
                    Root.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("coop.grouplobby_invite_fail_too_soon_body", (TextUtilities.FormatTime(timeSpan.TotalMilliseconds))), "coop.grouplobby_invite_fail_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null);
                    return;
                }
                else
                    _gameClientComponent.SendGroupPlayInvitation(fedId);
            }
            else
                _gameClientComponent.SendGroupPlayInvitation(fedId);
        }

        public void KickFriend(string fedId)
        {
            _gameClientComponent.KickFriendFromGroupPlay(fedId);
        }

        /// <summary>
        /// Marks the user Ready in the matchmaking lobby.
        /// </summary>
        public void MobaReadyRequest()
        {
            _gameClientComponent.NativeMarkAs(GameMatchmakingComponent.UserLobbyState.Ready);
        }

        /// <summary>
        /// Caches the action-phase flag and both team lists for later screens before marking the
        /// user Active.
        /// </summary>
        public void MobaChampionSelectedRequest()
        {
            Root.SetCachedData<bool>("UI_IsMobaActionPhase", true);
            Root.SetCachedData<List<PlayerVO>>("UI_MobaTeam1", PlayersUserTeam);
            Root.SetCachedData<List<PlayerVO>>("UI_MobaTeam2", PlayersOpponent);

            _gameClientComponent.NativeMarkAs(GameMatchmakingComponent.UserLobbyState.Active);
        }

        /// <summary>
        /// CurrentPlayer must already be set by a room parse. The choice is stored locally before
        /// the native call.
        /// </summary>
        public void SelectChampionRequest(ChampionVO selectedChampion)
        {
            CurrentPlayer.SelectedChampionVo = selectedChampion;
            _gameClientComponent.NativeSetMobaChampion(selectedChampion.UniqueID);
        }

        /// <summary>
        /// Used only by DebugGetMobaResult to pick portrait names.
        /// </summary>
        string[] fakeHeroIds = new string[] {"bountyhunter_fire",
            "dragonguard_nature_awk",
            "faerie_water_awk",
            "archergirl_water_awk",
            "dragonguard_fire_awk",
            "archergirl_fire_awk",
            "dryad_water",
            "archergirl_nature_awk",
            "boonsister_fire",
            "boonsister_nature",
            "dinorider_nature_awk",
            "faerie_fire_awk",
            "dinorider_fire_awk",
            "dinorider_water_awk",
            "faerie_nature_awk",
            "bountyhunter_water",
            "bountyhunter_nature",
            "candygirl_fire",
            "candygirl_water",
            "candygirl_nature",
            "dryad_nature",
            "skandengine_fire",
            "invoker_water_awk",
            "invoker_fire_awk",
            "symbiot_nature",
            "symbiot_water",
            "dryad_fire",
            "boonsister_water",
            "dragonguard_water_awk"
            };

        /// <summary>
        /// With heroes in the profile, it prefers the representative hero, then the first unsorted
        /// inventory hero including locked ones, then a fixed id. A profile without heroes sends a
        /// different fixed id.
        /// </summary>
        public void SetMobaAvatarRequest()
        {
            if (Profile != null && Profile.Heroes != null && Profile.Heroes.Count > 0)
            {
                var hero = Profile.GetHeroRep() ?? Root.GetBridge<InventoryBridge>().GetUnsortedInventoryDef(new ChampionFilter() { ShowLocked = true }).ElementAtOrDefault(0);
                var selectedAvatar = hero?.HeroID ?? "bountyhunter_fire";
                _gameClientComponent.NativeSetMobaAvatarHero(selectedAvatar);
            }
            else
                _gameClientComponent.NativeSetMobaAvatarHero("mercenary_fire");
        }

        /// <summary>
        /// The state is set to None first, so range checks elsewhere stop matching. StopMobaLoop
        /// detaches all three queue handlers and clears the team lists. OnMatchCanceled fires
        /// before the callback and is then cleared, so a second cancel does not repeat it.
        /// </summary>
        public void CancelQueueRequest(bool cancelAutomatch = true, Action callback = null)
        {
            CurrentMobaState = MobaStates.None;

            if (cancelAutomatch)
                _gameClientComponent.NativeStopAutomatch();
            StopMobaLoop();
            Root.GetControl<Throbber>().TransactionEnd("MobaRoomInfo");

            if (OnMatchCanceled != null)
                OnMatchCanceled();

            if (callback != null)
                callback();

            OnMatchCanceled = null;
        }

        public void CancelMatchmakingRequest()
        {
            _gameMatchComponent.CancelMatchmaking();
        }

        /// <summary>
        /// Null-checked and narrower than StopMobaLoop: the MatchmakingCancelled handler stays
        /// attached and the team lists are kept.
        /// </summary>
        public void ReleaseListeners()
        {
            if (_gameClientComponent != null)
            {
                _gameClientComponent.OnAutomatchJoined -= OnAutomatchJoinedHandler;
            }
            if (_gameMatchComponent != null)
            {
                _gameMatchComponent.OnLobbyInfoUpdated -= OnRoomReadyHandler;
            }
        }

        public void StopMobaLoop()
        {
            _gameClientComponent.OnAutomatchJoined -= OnAutomatchJoinedHandler;
            _gameMatchComponent.OnLobbyInfoUpdated -= OnRoomReadyHandler;
            _gameMatchComponent.MatchmakingCancelled -= OnMatchmakingCancelled;
            PlayersUserTeam.Clear();
            PlayersTeam1.Clear();
            PlayersTeam2.Clear();
        }

        /// <summary>
        /// Refills the shared result from the multiplayer component. Without a stage, world or
        /// component, it returns the previous contents unchanged. Every player gets a record, but
        /// only players with both a Character and a Faction are listed or scored. Blue is the
        /// player or the player's faction. Scores sum kills per side, so blue kills of 3 and 5 give
        /// 8.
        /// </summary>
        public MobaResultVO GetMobaResult()
        {
            if (Stage != null && Stage.World != null)
            {
                var component = Stage.World.GetGlobalComponent<MultiplayerComponent>();
                if (component != null)
                {
                    mobaResultVo.ElapsedTime = component.GameTime;
                    mobaResultVo.MatchEndTime = Profile.GetServerTime();
                    int scoreBlue = 0, scoreRed = 0;
                    if (component.Players != null)
                    {
                        // New lists are made only when Players is non-null. Otherwise both scores
                        // become 0 and the old record lists stay.
                        mobaResultVo.PlayerRecordsBlue = new List<PlayerRecordVO>();
                        mobaResultVo.PlayerRecordsRed = new List<PlayerRecordVO>();
                        foreach (var p in component.Players)
                        {
                            var d = new PlayerRecordVO();
                            d.PlayerName = p.PlayerName;

                            d.KillCount = p.Kills;
                            d.DeathCount = p.Deaths;
                            d.AssistCount = p.Assists;
                            d.ActionItems = new List<string>();
                            d.Grade = 0;
                            if (p.Character != null && p.Faction != null)
                            {
                                d.Portrait = "heroPortraits/" + p.Character.HeroID + ".png";

                                d.GoldAmout = p.Character.NumberOfGoldDrops;


                                if (p.Character.IsPlayer || p.Faction.IsPlayerFaction)
                                {
                                    scoreBlue += p.Kills;
                                    mobaResultVo.PlayerRecordsBlue.Add(d);

                                }
                                else
                                {
                                    scoreRed += p.Kills;
                                    mobaResultVo.PlayerRecordsRed.Add(d);

                                }
                            }
                        }
                    }

                    mobaResultVo.ScoreBlue = scoreBlue;
                    mobaResultVo.ScoreRed = scoreRed;
                }
            }

            return mobaResultVo;
        }

        public void GetMobaRank(Action<PlayerProfileComponent.ArenaRankResult> callback)
        {
            Profile.GetMobaRank(callback);
        }
        /// <summary>
        /// Answers synchronously with the profile's Elo score. A null callback does nothing.
        /// </summary>
        public void GetMobaScore(Action<int> callback)
        {
            if (callback != null)
                callback(Profile.MobaSection.EloScore);
        }

        public int GetLeagueCount()
        {

            return Stage.World.GetGlobalComponent<ArenaTableComponent>().GetLeagueDefinitions(PlayerProfileComponent.EventType.Moba).Count;
        }

        /// <summary>
        /// With isDescending, index 0 maps to the last definition: with 6 leagues, 0 becomes 5.
        /// Maintenance type is None when no CRM component is found. An out-of-range index passes a
        /// default entry to ArenaLeagueVO, and a missing reward list leaves Rewards empty.
        /// </summary>
        public ArenaLeagueVO GetMobaLeagueByIndex(int index, bool isDescending = true)
        {
            if (isDescending)
                index = GetLeagueCount() - 1 - index;
            var eventType = PlayerProfileComponent.EventType.Moba;

            var leagueInfoList = Stage.World.GetGlobalComponent<ArenaTableComponent>().GetLeagueDefinitions(eventType);

            var c = Stage.World.CRM?.GetUserComponent<GameCrmComponent>(Profile.FedId);
            var mType = c == null ? PlayerProfileComponent.MaintenanceType.None : c.GetMaintenanceType(eventType);
            var currentEventIndex = Profile.GetCurrentEventIndex(eventType);

            var rewardList = Stage.World.GetGlobalComponent<ArenaTableComponent>()?.GetRewardListByIndex(mType, eventType, currentEventIndex, index);
            var vo = new ArenaLeagueVO(leagueInfoList?.ElementAtOrDefault(index));

            vo.Rewards = new List<RewardVO>();
            if (rewardList != null)
            {
                foreach (LevelRewardData data in rewardList)
                {
                    vo.Rewards.Add(new RewardVO(data, Root.GetBridge<InventoryBridge>(), false));
                }
            }
            return vo;
        }

        /// <summary>
        /// Keeps leagues with MinimumPoints at or below the points and, when rank is 0 or more, a
        /// MinimumRank not below the rank. The last match in list order is returned. With minimums
        /// 0, 100 and 500, 250 points gives the second league. It returns null when none match.
        /// </summary>
        public ArenaTableComponent.LeagueInfo GetMobaInfoByPoints(int points, int rank = -1)
        {
            return Stage.World.GetGlobalComponent<ArenaTableComponent>().GetLeagueDefinitions(PlayerProfileComponent.EventType.Moba).Where(x => x.MinimumPoints <= points
            && (rank < 0 || !(x.MinimumRank < rank))).LastOrDefault();
        }

        public void DebugSelectTeamRequest(string teamName)
        {
            _gameClientComponent.DebugMobaSwitchFaction(teamName);
        }

        /// <summary>
        /// Builds a random result for testing: ten players, the first five blue, with scores of 0
        /// to 44 drawn independently of the records' kills.
        /// </summary>
        public MobaResultVO DebugGetMobaResult()
        {


            Random a = new System.Random();
            var r = new MobaResultVO();

            r.MatchEndTime = Profile.GetServerTime();

            r.ScoreBlue = a.Next(45);
            r.ScoreRed = a.Next(45);
            r.PlayerRecordsBlue = new List<PlayerRecordVO>();
            r.PlayerRecordsRed = new List<PlayerRecordVO>();


            for (int i = 0; i < 10; i++)
            {
                var d = new PlayerRecordVO();
                d.PlayerName = "Player_" + i;
                d.KillCount = a.Next(10);
                d.DeathCount = a.Next(10);
                d.AssistCount = a.Next(100);
                int index = a.Next(0, fakeHeroIds.Length - 1);
                d.Portrait = "heroPortraits/" + fakeHeroIds[index] + ".png";
                d.GoldAmout = a.Next(9999);
                d.ActionItems = new List<string>();
                d.IsBlueTeam = i < 5;

                if (i < 5)
                {
                    r.PlayerRecordsBlue.Add(d);
                }
                else
                {
                    r.PlayerRecordsRed.Add(d);
                }
                d.Grade = a.Next(5);
            }



            return r;
        }

        /// <summary>
        /// Returns 0 when there is no stage or no multiplayer component.
        /// </summary>
        public int GetLatencyValue()
        {
            int ret = 0;
            if (Stage != null)
            {
                ret = Stage.World.GetGlobalComponent<MultiplayerComponent>()?.PingValue ?? 0;


            }

            return ret;
        }

        /// <summary>
        /// The HUD latency colour: 0 (green) under 150 ms, 1 (yellow) under 300 ms, else 2 (red).
        /// </summary>
        public int GetLatencyCondition()
        {
            int latency = GetLatencyValue();
            // For example, 149 gives 0, 150 and 299 give 1, and 300 gives 2.
            return latency < 150 ? 0 : (latency < 300 ? 1 : 2);
        }
    }
}
