/*
 * Connects the menus to level selection and the game systems. It reads scenario and mission data
 * from the world's MissionComponent and progression from the profile, and wraps them into
 * ScenarioVO, MissionVO and DifficultyVO objects. The selected level is held in four static
 * properties. Methods that take a null level type, UNASSIGNED_ID or Difficulty.ALL fall back to
 * that shared selection. Starting, replaying and claiming missions are forwarded to the profile
 * with callbacks, and badges come from comparing profile unlock and completion state with tag
 * lists that this class writes to LocalStorageManager and saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Tracking;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.TeamSelection;
using UserInterface.Utilities;
using Rarity = Game.Rarity;
using UserInterface.Bridges.MOBA;

namespace UserInterface.Bridges.Gameplay
{
    public partial class GameplayBridge : Bridge
    {
        /// <summary>
        /// World-global mission data, fetched once in the constructor and set to null in Destroy;
        /// nearly every lookup in this class goes through it.
        /// </summary>
        private MissionComponent _missionComponent;
        /// <summary>
        /// Cache behind DropTableList: null until the first read, then one DropTableVO per loot
        /// info entry.
        /// </summary>
        private List<DropTableVO> _dropTableList;

        /// <summary>
        /// These four are static, so the selection is shared by every GameplayBridge and can be
        /// read by the static GetCurrentLevelDecriptor; SetCurrentLevel writes all four together.
        /// </summary>
        public static LevelType LevelType { get; set; }
        public static String ScenarioID { get; set; }
        public static String MissionID { get; set; }
        public static Difficulty Difficulty { get; set; }

        /// <summary>
        /// Built lazily on first access and assigned nowhere else, so loot info added to
        /// LootInfoComponent afterwards does not appear here. GetDropTableInfo uses its first entry
        /// as a fallback.
        /// </summary>
        public List<DropTableVO> DropTableList
        {
            get
            {
                if (_dropTableList == null)
                {
                    BuildDropTableList();
                }
                return _dropTableList;
            }
        }

        /// <summary>
        /// Server weekday captured each time GetActiveDungeonScenarioIDs runs, so it reflects the
        /// last dungeon list query rather than the current moment.
        /// </summary>
        public DayOfWeek DungeonDayOfWeek { get; private set; }

        /// <summary>
        /// Resolved through Root on every access rather than stored.
        /// </summary>
        public MissionBridge MissionBridge { get { return Root.GetBridge<MissionBridge>(); } }
        /// <summary>
        /// True only when scenario and mission are both set and the difficulty is a concrete one;
        /// Difficulty.ALL acts as the "unset" marker throughout this class.
        /// </summary>
        public bool IsLevelValid { get { return ScenarioID != UNASSIGNED_ID && MissionID != UNASSIGNED_ID && Difficulty != Difficulty.ALL; } }

        public GameplayBridge(RootManager root) : base(root)
        {
            // The world's global components must already exist when the bridge is built, because
            // the mission component is read here once.
            _missionComponent = Stage.World.GetGlobalComponent<MissionComponent>();
        }

        public override void Destroy()
        {
            _missionComponent = null;
            base.Destroy();
        }

        /// <summary>
        /// Builds a scenario summary for the menu. Tower counts as cleared or unlocked if either
        /// Normal or Epic qualifies; other modes check Normal only, since IsScenarioUnlocked with
        /// no difficulty uses Normal. Missions is not set here; FillScenarioMissionVO does that
        /// using the MissionCount stored here.
        /// </summary>
        private ScenarioVO CreateScenarioVO(LevelType levelType, String scenarioID)
        {
            ScenarioVO scenario = new ScenarioVO(Root);

            scenario.LevelType = levelType;
            scenario.ScenarioID = scenarioID;
            scenario.ScenarioNameStrID = GetScenarioName(levelType, scenarioID);
            scenario.MissionCount = _missionComponent.GetScenarioMissionCount(levelType, scenarioID);
            if (levelType == LevelType.Tower)
            {
                scenario.IsCleared = IsScenarioCleared(levelType, scenarioID, Difficulty.Normal) || IsScenarioCleared(levelType, scenarioID, Difficulty.Epic);
                scenario.IsUnlocked = IsScenarioUnlocked(levelType, scenarioID, Difficulty.Normal) || IsScenarioUnlocked(levelType, scenarioID, Difficulty.Epic);
            }
            else
            {
                scenario.IsCleared = IsScenarioCleared(levelType, scenarioID, Difficulty.Normal);
                scenario.IsUnlocked = IsScenarioUnlocked(levelType, scenarioID);
            }
            // No mission or difficulty is passed, so GetDropTableInfo builds the table without
            // per-difficulty gear caps.
            scenario.DropTable = GetDropTableInfo(levelType, scenarioID);

            if (levelType == LevelType.Dungeon)
            {
                // Chain is dungeon scenario ID → dungeon name → SEM event id → profile event; the
                // '?.' leaves ScenarioTime null when the profile has no
                // TimeLimitedElementalDungeonEvent for that id.
                String selectedDungeon = _missionComponent.GetDungeon(scenarioID).DungeonName;
                String dungeonSEMId = _missionComponent.GetDungeonSEMId(selectedDungeon);
                DateTime? startDate = (Profile.GetEventById<TimeLimitedElementalDungeonEvent>(dungeonSEMId) as TimeLimitedElementalDungeonEvent)?.EndDate;
                scenario.ScenarioTime = startDate;
            }
            else if (levelType == LevelType.ChampionEvent)
            {
                // Same chain as the dungeon branch, using champion event data and
                // TimeLimitedChampionEvent.
                String selectedDungeon = _missionComponent.GetChampionEvent(scenarioID).DungeonName;
                String SEMId = _missionComponent.GetChampionEventSEMId(selectedDungeon);
                DateTime? startDate = (Profile.GetEventById<TimeLimitedChampionEvent>(SEMId) as TimeLimitedChampionEvent)?.EndDate;
                scenario.ScenarioTime = startDate;
            }

            return scenario;
        }

        /// <summary>
        /// A null levelData still produces a MissionVO with an empty Difficulties list, rather than
        /// null.
        /// </summary>
        private MissionVO CreateMissionVO(LevelData levelData)
        {
            MissionVO mission = new MissionVO(levelData);

            mission.Difficulties = new List<DifficultyVO>();
            if (levelData != null)
            {
                foreach (var difficultyData in levelData.Difficulties)
                {
                    mission.Difficulties.Add(CreateDifficultyVO(difficultyData));
                }
            }

            return mission;
        }

        public DifficultyVO CreateDifficultyVO(DifficultyData difficultyData)
        {
            var difficulty = new DifficultyVO(Root, difficultyData);

            return difficulty;
        }

        /////////////////////////////////////
        // LEVELS

        public void LoadHUB()
        {
            // Both paths open the "LoadHUB" throbber transaction, and a missing
            // GameClientComponent counts as not multiplayer. In a multiplayer game the HUB is not
            // loaded here: lobby updates and automatch are stopped and a resume message with false
            // is sent to the server. Otherwise level index -1 is loaded through the profile and
            // LoadHUBCallback handles the result.
            var clientComp = Stage.World.GetGlobalComponent<GameClientComponent>();

            if (clientComp != null && clientComp.IsInMultiplayerGame)
            {
                Root.GetControl<Throbber>().TransactionBegin("LoadHUB");
                Stage.World.GetGlobalComponent<GameMatchmakingComponent>().StopUpdateLobby();
                Stage.World.GetGlobalComponent<GameClientComponent>().NativeStopAutomatch();   // Just in case
                Stage.World.GetGlobalComponent<GameClientComponent>().SendResumeTSServer(false);
            }
            else
            {
                Root.GetControl<Throbber>().TransactionBegin("LoadHUB");
                Stage.World.GetProfile().LoadLevelTransactionFromIndex(-1, LoadHUBCallback);
            }
        }

        /// <summary>
        /// Closes the "LoadHUB" throbber only on a server error, after showing the timeout alert; a
        /// null result or a successful load leaves the transaction open at this point. The
        /// null-conditionals tolerate a Root or throbber that is gone by the time the callback
        /// fires.
        /// </summary>
        private void LoadHUBCallback(LoadLevelTransactionResult obj)
        {
            if (obj != null && obj.ServerError)
            {
                this.Root?.TimeoutAlert();
                this.Root?.GetControl<Throbber>()?.TransactionEnd("LoadHUB");
            }
        }


        /// <summary>
        /// Asks profile to start the mission.
        /// </summary>
        /// <param name="callback">Event handler called when the mission start succeeds or fails.</param>
        public void PlayLevel(Action<StartMissionResult> callback, List<int> teamIDs = null, 
                                    String friendRep = null, 
                                    LevelType? levelType = null, String scenarioID = UNASSIGNED_ID, 
                                    String missionID = UNASSIGNED_ID, Difficulty difficulty = Difficulty.ALL, int leaderTraitIdx = -1,
                                    MissionRedirection? redirection = null)
        {
            // Each argument left at its sentinel (null level type, UNASSIGNED_ID, Difficulty.ALL)
            // falls back to the static selection, so PlayLevel(callback) starts exactly what
            // SetCurrentLevel last stored.
            if (!levelType.HasValue)
                levelType = LevelType;
            if (scenarioID == UNASSIGNED_ID)
                scenarioID = ScenarioID;
            if (missionID == UNASSIGNED_ID)
                missionID = MissionID;
            if (difficulty == Difficulty.ALL)
                difficulty = Difficulty;

            // Optional extras default to the saved team loadout, no friend champion (empty
            // string), leader trait 0 and the tracking bridge's current redirection; any negative
            // leader index is clamped to 0.
            if (teamIDs == null)
            {
                teamIDs = Root.GetBridge<PlayerProfileBridge>().GetTeamLoadout().TeamIds;
            }
            if (friendRep == null)
            {
                friendRep = String.Empty;
            }
            if (leaderTraitIdx < 0)
            {
                leaderTraitIdx = 0;
            }

            if (!redirection.HasValue)
            {
                redirection = TrackingBridge.StartMissionRedirection;
            }

            // The outcome arrives asynchronously through callback; starting a mission does not
            // change the static selection.
            Profile.StartMission(levelType.Value, scenarioID, missionID, difficulty, teamIDs, friendRep, leaderTraitIdx, callback, redirection.Value);
        }

        /// <summary>
        /// Replay a level
        /// </summary>
        public void ReplayLevel(Action<StartMissionResult> callback)
        {
            // Unlike PlayLevel, this reads only the static selection and takes the friend and the
            // leader trait from the saved loadout, tagging the start as MissionRedirection.Replay.
            var loadout = Root.GetBridge<PlayerProfileBridge>().GetTeamLoadout();
            Profile.StartMission(LevelType, ScenarioID, MissionID, Difficulty, loadout.TeamIds, loadout.FriendFedId, loadout.LeaderTraitIdx, callback, MissionRedirection.Replay);
        }

        /// <summary>
        /// Asks profile to start arena mission
        /// </summary>
        public void PlayArenaLevel(Action<StartMissionResult> callback, List<int> loadout = null, String oppFedId = "", int leaderTraitIdx = 0, MissionRedirection? redirection = null)
        {
            // Loadout and redirection default as in PlayLevel; the opponent id defaults to an
            // empty string and the leader trait is passed through without clamping.
            if (loadout == null)
                loadout = Root.GetBridge<PlayerProfileBridge>().GetTeamLoadout().TeamIds;
            if (!redirection.HasValue)
            {
                redirection = TrackingBridge.StartMissionRedirection;
            }
            Profile.StartArenaMission(loadout, oppFedId, leaderTraitIdx, callback, redirection.Value);
        }

        /// <summary>
        /// Converts the world's battle report for the UI. Each CharacterComponent key becomes a new
        /// ChampionVO built from its hero ID and its zero-based spawn star and level. New
        /// ChampionVO objects are created on every call.
        /// </summary>
        public Dictionary<ChampionVO, BattleReportComponent.ChampionReport> GetBattleReport()
        {
            Dictionary<ChampionVO, BattleReportComponent.ChampionReport> battleReport = new Dictionary<ChampionVO, BattleReportComponent.ChampionReport>();
            foreach (KeyValuePair<CharacterComponent, BattleReportComponent.ChampionReport> kp in Stage.World.GetGlobalComponent<BattleReportComponent>().ChampionReports)
            {
                var championVO = Root.GetBridge<InventoryBridge>()?.CreateChampionVO(Stage.World.GetGameDatabase()?.GetHeroData(kp.Key.HeroID), Stage.World.GetGameDatabase()?.MakeHeroDef(kp.Key.HeroID, kp.Key.SpawnInfo.ZeroBasedStar, kp.Key.SpawnInfo.ZeroBasedLevel)
                    , false);
                battleReport[championVO] = kp.Value;
            }

            return battleReport;
        }

        /// <summary>
        /// Null resets the selection to SP_ADVENTURE with unassigned IDs and Difficulty.ALL, which
        /// makes IsLevelValid false.
        /// </summary>
        public void SetCurrentLevel(LevelDescriptor levelDescriptor)
        {
            if (levelDescriptor != null)
            {
                LevelType = levelDescriptor.LevelType;
                ScenarioID = levelDescriptor.Scenario;
                MissionID = levelDescriptor.Mission;
                Difficulty = levelDescriptor.Difficulty;
            }
            else
            {
                LevelType = LevelType.SP_ADVENTURE;
                ScenarioID = GameplayBridge.UNASSIGNED_ID;
                MissionID = GameplayBridge.UNASSIGNED_ID;
                Difficulty = Difficulty.ALL;
            }
        }

        /// <summary>
        /// Snapshot of the static selection; later assignments to the statics do not alter the
        /// returned descriptor.
        /// </summary>
        public static LevelDescriptor GetCurrentLevelDecriptor()
        {
            return new LevelDescriptor()
            {
                LevelType = LevelType,
                Scenario = ScenarioID,
                Mission = MissionID,
                Difficulty = Difficulty
            };
        }

        /// <summary>
        /// Built from the profile's PreMissionState; null when the profile has none.
        /// </summary>
        public LevelDescriptor GetPreviousLevelDescriptor()
        {
            if (Profile.PreMissionState == null)
                return null;

            return new LevelDescriptor()
            {
                LevelType = Profile.PreMissionState.LevelType,
                Scenario = Profile.PreMissionState.Scenario,
                Mission = Profile.PreMissionState.Mission,
                Difficulty = Profile.PreMissionState.Difficulty
            };
        }

        /// <summary>
        /// Keeps level type and difficulty and advances only scenario and mission. When
        /// GetNextMission returns null, the current level comes back unchanged rather than null.
        /// </summary>
        public LevelDescriptor GetNextLevelDescriptor()
        {
            MissionVO nextMission = GetNextMission(); 

            return new LevelDescriptor()
            {
                LevelType = LevelType,
                Scenario = nextMission != null ? nextMission.Scenario : ScenarioID,
                Mission = nextMission != null ? nextMission.Mission : MissionID,
                Difficulty = Difficulty
            };
        }


        /////////////////////////////////////
        // MODES

        /// <summary>
        /// Unlocks a mode and calls the server
        /// </summary>
        public void UnlockMode(LevelType levelType, System.Action<UserInterfaceRequestResponse> callback)
        {
            Profile.UnlockMode(levelType, callback);
        }

        /// <summary>
        /// Same server unlock as the other overload, with no callback; the level type falls back to
        /// the static selection.
        /// </summary>
        public void UnlockMode(int numMissions, LevelType? levelType = null)
        {
            if (!levelType.HasValue)
                levelType = LevelType;

            Profile.UnlockMode(levelType.Value, null);
        }

        /// <summary>
        /// A mode counts as unlocked when mission "1" of scenario "1" at Normal is unlocked.
        /// ChampionEvent borrows the Dungeon check and MOBA uses the profile flag instead.
        /// </summary>
        public bool IsModeUnlocked(LevelType levelType)
        {
            if (levelType == LevelType.ChampionEvent)
                return Profile.IsMissionUnlocked(LevelType.Dungeon, "1", "1", Difficulty.Normal);
            else if (levelType == LevelType.MOBA)
                return Profile.MobaUnlocked;
            else
                return Profile.IsMissionUnlocked(levelType, "1", "1", Difficulty.Normal);
        }

        /// <summary>
        /// "Unlockable" here means the profile still flags the mode as new; ClearUnlockable clears
        /// that flag only in this state.
        /// </summary>
        public bool IsModeUnlockable(LevelType levelType)
        {
            return Profile.IsNewMode(levelType);
        }

        public void ClearUnlockable(LevelType levelType, String scenarioId = "")
        {
            if (IsModeUnlockable(levelType))
                Profile.ClearNewStatus(levelType, scenarioId);
        }

        /// <summary>
        /// Returns the string ID describing how to unlock a game mode.
        /// </summary>
        public String GetModeUnlockStringID(LevelType gamemode)
        {
            // Values are localization string IDs. For MOBA, an unlocked mode that IsModeAvailable
            // reports as closed gets the maintenance title instead of an unlock condition.
            switch (gamemode)
            {
                case LevelType.PVP:
                    return "menu.unlock_condition_arena";
                case LevelType.ChampionEvent:
                    return "menu.unlock_condition_ChampionEvent";
                case LevelType.Dungeon:
                    return "menu.unlock_condition_Dungeon";
                case LevelType.MOBA:
                    if (this.IsModeUnlocked(LevelType.MOBA) && !this.IsModeAvailable(LevelType.MOBA))
                        return "menu.error_arena_closed_maintenance_title";
                    else return "menu.unlock_condition_moba";
                case LevelType.Rivals:
                    return "menu.unlock_condition_rivals";
                case LevelType.Tower:
                    return "menu.unlock_condition_Tower";
                case LevelType.Trial:
                    return "menu.common_locked";
                case LevelType.Foo:
                    return "menu.common_locked";
                default:
                    return "menu.common_locked";
            }
        }

        /// <summary>
        /// Modes not listed are always available. ChampionEvent needs at least one active event
        /// scenario. MOBA is available when the debug tweaker is on, when the profile reports it as
        /// always active, or when it is enabled and an event is running.
        /// </summary>
        public bool IsModeAvailable(LevelType gameMode)
        {
            switch (gameMode)
            {
                case LevelType.PVP:
                    return Profile.IsCurrentEventAvailable(PlayerProfileComponent.EventType.Arena);
                case LevelType.ChampionEvent:
                    {
                        var events = GetActiveChampionEventScenarioIDs();
                        return events != null && events.Count > 0;
                    }
                case LevelType.Foo:
                    return false;
                case LevelType.MOBA:
                    return DebugTweakers.TurnOnDebugMobaMenu || Profile.IsMobaAlwaysActive() || (Profile.IsMobaEnabled() && Profile.HasActiveMobaEvent());
                default:
                    return true;
            }
        }

        /// <summary>
        /// Time until the mode reopens, measured from server time and converted to a float
        /// millisecond count, so a date already past gives a negative value. For MOBA,
        /// DateTime.MaxValue from the profile means no upcoming event and yields zero. Modes other
        /// than PVP and MOBA return zero.
        /// </summary>
        public Time GetModeUnavailableTimer(LevelType gameMode)
        {
            DateTime now = Root.Profile.GetServerTime();

            switch(gameMode)
            {
                case LevelType.PVP:
                {
                    // The arena's current event id is looked up in InMaintenanceEvent to get the
                    // date the season begins again.
                    DateTime beginSeasonDate = Root.Profile.InMaintenanceEvent.GetValueOrDefault(Root.Profile.GetCurrentEventId(PlayerProfileComponent.EventType.Arena));
                    TimeSpan span = beginSeasonDate - now;
                    return Time.FromMilliseconds((float)span.TotalMilliseconds);
                }
                case LevelType.MOBA:
                {
                    DateTime beginSeasonDate = Profile.GetNextMobaEventStartDate();
                    if (beginSeasonDate == DateTime.MaxValue)
                        return Time.Zero;
                    TimeSpan span = beginSeasonDate - now;
                    return Time.FromMilliseconds((float)span.TotalMilliseconds);
                }
                default:
                {
                    return Time.Zero;
                }
            }
        }

        /// <summary>
        /// Time left in the running PVP or MOBA season: the current event's date in AvailableEvent
        /// minus server time, in milliseconds. Every other mode returns zero.
        /// </summary>
        public Time GetModeRemainedSeasonTimer(LevelType gameMode)
        {
            DateTime now = Root.Profile.GetServerTime();

            switch (gameMode)
            {
                case LevelType.PVP:
                    {
                        DateTime endSeasonDate = Root.Profile.AvailableEvent.GetValueOrDefault(Root.Profile.GetCurrentEventId(PlayerProfileComponent.EventType.Arena));
                        TimeSpan span = endSeasonDate - now;
                        return Time.FromMilliseconds((float)span.TotalMilliseconds);
                    }
                case LevelType.MOBA:
                    {
                        DateTime endSeasonDate = Root.Profile.AvailableEvent.GetValueOrDefault(Root.Profile.GetCurrentEventId(PlayerProfileComponent.EventType.Moba));
                        TimeSpan span = endSeasonDate - now;
                        return Time.FromMilliseconds((float)span.TotalMilliseconds);
                    }
                default:
                    {
                        return Time.Zero;
                    }
            }
        }

        public DateTime GetNextMobaEventStartDate()
        {
            return Profile.GetNextMobaEventStartDate();
        }

        public DateTime GetActiveMobaEventEndDate()
        {
            return Profile.GetActiveMobaEventEndDate();
        }

        /// <summary>
        /// Whether a friend's champion may be lent for the mode; the level type defaults to the
        /// static selection.
        /// </summary>
        public bool IsFriendRepAllowed(LevelType? levelType = null)
        {
            if (!levelType.HasValue)
                levelType = LevelType;
            return Profile.CanHaveChampionLending(levelType.Value);
        }

        /// <summary>
        /// Asset identifiers for a mode's reward preview icons. Rivals shares PVP's pair.
        /// ChampionEvent, Trial, Foo and any type not listed get an empty list.
        /// </summary>
        public List<String> GetGameModeRewards(LevelType gameMode)
        {
            List<String> rewards = new List<String>();
            switch (gameMode)
            {
                case LevelType.Rivals:
                case LevelType.PVP:
                    rewards.Add(Assets._loaded.Pvp);
                    rewards.Add(Assets._loaded.Hard);
                    break;
                case LevelType.Dungeon:
                    rewards.Add(Assets._loaded.gear_slot_01_4);
                    rewards.Add(Assets._loaded.previewHighGenericEssence);
                    break;
                case LevelType.SP_ADVENTURE:
                    rewards.Add(Assets._loaded.Soft);
                    rewards.Add(Assets._loaded.icon_doubleXP);
                    break;
                case LevelType.MOBA:
                    rewards.Add(Assets._loaded.Pvp);
                    rewards.Add(Assets._loaded.LightDarkShard);
                    break;

                case LevelType.Tower:
                    rewards.Add(Assets._loaded.LegendaryStone);
                    rewards.Add(Assets._loaded.Hard);
                    break;

                case LevelType.Trial:
                case LevelType.Foo:

                    break;
            }

            return rewards;
        }

        /// <summary>
        /// Badge count per mode. ChampionEvent counts every active event scenario, while Dungeon,
        /// Rivals and Tower add at most one. HasNewDailyDungeon and HasNewMonthlyTower can clear
        /// their stored lists as a side effect.
        /// </summary>
        public int GetGameModeRedDots(LevelType gameMode)
        {
            int redDots = 0;
            switch(gameMode)
            {
                case LevelType.ChampionEvent:
                    redDots = redDots + GetActiveChampionEventScenarioIDs().Count;
                    break;
                case LevelType.Dungeon:
                    if(HasNewDailyDungeon())
                    {
                        redDots++;
                    }
                    break;
                case LevelType.Rivals:
                    if(Root.GetBridge<MobaBridge>().IsAnyRivalMissionAvailable())
                    {
                        redDots++;
                    }
                    break;
                case LevelType.Tower:
                    if(HasNewMonthlyTower())
                    {
                        redDots++;
                    }
                    break;
                case LevelType.SP_ADVENTURE:
                case LevelType.MOBA:
                case LevelType.Trial:
                case LevelType.Foo:
                    break;
            }
            return redDots;
        }

        ///////////////////////////////////////////

        // SCENARIOS
        public int GetScenarioCount(LevelType? levelType = null)
        {
            if (!levelType.HasValue)
                levelType = LevelType;

            return _missionComponent.GetScenarioCount(levelType.Value);
        }

        public bool IsScenarioCleared(LevelType levelType, String scenarioID, Difficulty difficulty)
        {
            // The profile tracks clearing by zero-based index, so the ID is parsed and shifted
            // down: "3" becomes 2, while "1" and "0" both become 0. A non-numeric ID makes
            // Convert.ToInt32 throw.
            int index = (int)System.Math.Max((Convert.ToInt32(scenarioID) - 1), 0);
            return Profile.IsScenarioCleared(levelType, index, difficulty);
        }

        public String GetCurrentScenarioId(LevelType levelType, Difficulty? difficulty = null)
        {
            // Scans every scenario from 1 and keeps the last unlocked one, without stopping at a
            // gap. With 5 scenarios of which 1 to 3 are unlocked, it returns "3". It returns "0"
            // when none is unlocked.
            int current = 0;
            int scenarioCount = GetScenarioCount(levelType);
            for (int i = 1; i <= scenarioCount; i++)
            {
                current = IsScenarioUnlocked(levelType, i.ToString(), difficulty) ? i : current;
            }

            return current.ToString();
        }

        public bool HasNextScenario(LevelType levelType, Difficulty? difficulty = null)
        {
            // In the 1-to-3-of-5 example the current index is 2, and 2 + 1 < 5 is true. When
            // nothing is unlocked the index is -1, and the test becomes 0 < count.
            return GetCurrentScenarioIndex(levelType, difficulty) + 1 < GetScenarioCount(levelType);
        }

        public ScenarioVO GetScenario(LevelType? levelType = null, String scenarioID = UNASSIGNED_ID)
        {
            if (!levelType.HasValue)
                levelType = LevelType;
            if (scenarioID == UNASSIGNED_ID)
                scenarioID = ScenarioID;

            return CreateScenarioVO(levelType.Value, scenarioID);
        }

        public void UnlockNextScenarioRequest(LevelType levelType, Difficulty difficulty, System.Action<UserInterfaceRequestResponse> callback)
        {
            // Passes the position after the current zero-based index. With scenario "3" as the
            // highest unlocked, that is 3.
            Profile.UnlockScenarioWithCallback(levelType, GetCurrentScenarioIndex(levelType, difficulty) + 1, difficulty, callback);
        }

        public int GetCurrentScenarioIndex(LevelType levelType, Difficulty? difficulty = null)
        {
            // Same scan as GetCurrentScenarioId, but the result is zero-based: the highest
            // unlocked scenario number minus 1, or -1 when none is unlocked.
            int current = 0, scenarioCount = GetScenarioCount(levelType);
            for (int i = 1; i <= scenarioCount; i++)
            {
                current = IsScenarioUnlocked(levelType, i.ToString(), difficulty) ? i : current;
            }

            return current - 1;
        }

        public bool IsScenarioUnlocked(LevelType levelType, String scenarioID, Difficulty? difficulty = null)
        {
            // A scenario counts as unlocked when its first mission is unlocked; a missing
            // difficulty is treated as Normal.
            return Profile.IsMissionUnlocked(levelType, scenarioID, "1", difficulty.HasValue ? difficulty.GetValueOrDefault() : Difficulty.Normal);
        }

        public String GetScenarioName(LevelType? levelType = null, String scenarioID = UNASSIGNED_ID)
        {
            if (!levelType.HasValue)
                levelType = LevelType;
            if (scenarioID == UNASSIGNED_ID)
                scenarioID = ScenarioID;

            // The return value is not uniform. ChampionEvent returns a string ID, Dungeon and
            // Tower return text already passed through LocalizationManager, SP_ADVENTURE defers to
            // MissionBridge, and other types return an empty string.
            switch (levelType)
            {
                case LevelType.SP_ADVENTURE:
                    return MissionBridge.GetScenarioName(scenarioID);
                case LevelType.Dungeon:
                    return DebugGetDungeonScenarioName(scenarioID);
                case LevelType.Tower:
                    return DebugGetTowerScenarioName(scenarioID);
                case LevelType.ChampionEvent:
                    return "menu.championevent_title";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Return a list of IDs for dungeon scenario that are currently opened for today's weekday. You likely want to call usePriority = true to have dungeons that expires sooner to be first.
        /// </summary>
        /// <param name="usePriority">If false, dungeon scenarios are sorted by the data set.</param>
        public List<String> GetActiveDungeonScenarioIDs(bool usePriority = true)
        {
            // Lists today's dungeon scenarios and drops any whose time-limited event ends within
            // the next five seconds. Dungeons whose event lookup yields DateTime.MinValue, meaning
            // no event, are kept. Each call also refreshes DungeonDayOfWeek.
            List<String> activeScenarios = new List<string>();

            DungeonDayOfWeek = Profile.GetServerTime().DayOfWeek;

            var ids = this._missionComponent.GetTodayActiveDungeonScenario(Profile);
            // OrderByDescending is a stable sort, so dungeons with equal priority keep the order
            // the mission component returned.
            if (usePriority)
                ids = ids.OrderByDescending(GetDungeonPriority).ToList();

            foreach (var id in ids )
            {
                var stringId = id.ToString();

                String selectedDungeon = _missionComponent.GetDungeon(stringId).DungeonName;
                String dungeonSEMId = _missionComponent.GetDungeonSEMId(selectedDungeon);
                // The value held is the event's EndDate despite the variable name; MinValue stands
                // for "no event".
                DateTime startDate = (Profile.GetEventById<TimeLimitedElementalDungeonEvent>(dungeonSEMId) as TimeLimitedElementalDungeonEvent)?.EndDate ?? DateTime.MinValue;
                if (startDate != DateTime.MinValue)
                {
                    // The five-second margin keeps a dungeon that is about to close off the list:
                    // an event ending in 3 s is skipped, one ending in 10 s is kept.
                    if ((startDate - Profile.GetServerTime()).TotalSeconds > 5.0)
                    {
                        activeScenarios.Add(stringId);
                    }
                }
                else
                {
                    activeScenarios.Add(stringId);
                }
            }

            return activeScenarios;
        }

        public int GetDungeonPriority(int dungeonId)
        {
            // Priority comes from dungeon data and is 0 for an unknown dungeon; higher values sort
            // first in GetActiveDungeonScenarioIDs.
            return _missionComponent.GetDungeon(dungeonId.ToString())?.Priority ?? 0;
        }

        public List<String> GetActiveChampionEventScenarioIDs()
        {
            // Same filtering as the dungeon list but with no ordering and no margin: any event
            // whose end is still in the future is kept, as are scenarios with no event.
            List<String> activeScenarios = new List<string>();

            foreach (int id in _missionComponent.GetTodayActiveChampionEventScenario(Profile))
            {
                String stringId = id.ToString();
                String selectedDungeon = _missionComponent.GetChampionEvent(stringId).DungeonName;
                String dungeonSEMId = _missionComponent.GetChampionEventSEMId(selectedDungeon);

                DateTime startDate = (Profile.GetEventById<TimeLimitedChampionEvent>(dungeonSEMId) as TimeLimitedChampionEvent)?.EndDate ?? DateTime.MinValue;
                if (startDate != DateTime.MinValue)
                {
                    if ((startDate - Profile.GetServerTime()).TotalMinutes > 0.0)
                    {
                        activeScenarios.Add(stringId);
                    }
                }
                else
                {
                    activeScenarios.Add(stringId);
                }
            }
            return activeScenarios;
        }

        /// <summary>
        /// Fetches the highest difficulty unlocked for the scenario.
        /// </summary>
        public Difficulty GetScenarioLastDifficulty(LevelType? levelType = null, String scenarioID = UNASSIGNED_ID)
        {
            if (!levelType.HasValue)
                levelType = LevelType;
            if (scenarioID == UNASSIGNED_ID)
                scenarioID = ScenarioID;

            return Profile.GetLastDifficulty(levelType.Value, scenarioID);
        }

        public void FillScenarioMissionVO(ScenarioVO scenario)
        {
            // Fills scenario.Missions from MissionCount, replacing any existing array. Each
            // mission gets three-slot Unlocked and IsCompleted arrays indexed by Difficulty values
            // 0, 1 and 2, and only the last mission is flagged IsLastMission.
            scenario.Missions = new MissionVO[scenario.MissionCount];
            for (int i = 1; i <= scenario.MissionCount; i++)
            {
                scenario.Missions[i - 1] = GetMission(scenario.LevelType, scenario.ScenarioID, i.ToString());
                scenario.Missions[i - 1].Unlocked = new bool[3];
                scenario.Missions[i - 1].IsCompleted = new bool[3];
                scenario.Missions[i - 1].IsLastMission = i == scenario.MissionCount;
                for (int j = 0; j < scenario.Missions[i - 1].Unlocked.Length; j++)
                {
                    // The cast maps j = 0, 1 and 2 onto the first three Difficulty values.
                    scenario.Missions[i - 1].Unlocked[j] = IsMissionUnlocked(scenario.LevelType, scenario.ScenarioID, scenario.Missions[i - 1].Mission, (Difficulty)j);
                    scenario.Missions[i - 1].IsCompleted[j] = IsMissionCompleted(scenario.LevelType, scenario.ScenarioID, i.ToString(), (Difficulty)j);
                }
            }
        }

        public String GetCurrentMissionId(LevelType levelType, String scenarioID = null, Difficulty? difficulty = null)
        {
            // An empty scenario ID is replaced with the current scenario for that difficulty.
            if (string.IsNullOrEmpty(scenarioID))
                scenarioID = GetCurrentScenarioId(levelType, difficulty);

            // Scans all missions and keeps the highest unlocked one. Because the scan starts from
            // 1, "1" comes back even when no mission is unlocked.
            int current = 1, missionCount = GetMissionCount(levelType, scenarioID);
            for (int i = 1; i <= missionCount; i++)
            {
                current = IsMissionUnlocked(levelType, scenarioID, i.ToString(), difficulty.HasValue ? difficulty.GetValueOrDefault() : Difficulty.Normal) ? i : current;
            }
            return current.ToString();
        }

        // MISSIONS
        public int GetMissionCount(LevelType? levelType = null, String scenarioID = null)
        {
            if (!levelType.HasValue)
                levelType = LevelType;
            if (scenarioID == UNASSIGNED_ID)
                scenarioID = ScenarioID;

            return _missionComponent.GetScenarioMissionCount(levelType.Value, scenarioID);
        }

        public MissionVO GetMission(LevelType? levelType = null, String scenarioID = UNASSIGNED_ID, String missionID = UNASSIGNED_ID)
        {
            if (!levelType.HasValue)
                levelType = LevelType;
            if (scenarioID == UNASSIGNED_ID)
                scenarioID = ScenarioID;
            if (missionID == UNASSIGNED_ID)
                missionID = MissionID;

            return CreateMissionVO(_missionComponent.GetLevelData(levelType.Value, scenarioID, missionID));
        }

        public MissionVO GetNextMission(LevelType? levelType = null, String scenarioID = UNASSIGNED_ID, String missionID = UNASSIGNED_ID)
        {
            // Returns the mission after the given one, or null. For SP_ADVENTURE and Tower, the
            // last mission of a scenario rolls over to mission 1 of the next scenario: mission 10
            // of a 10-mission scenario 2 becomes scenario 3 mission 1, and the result is null if
            // scenario 3 does not exist. Other modes only increment the mission and return null
            // when that mission has no level data.
            if (!levelType.HasValue)
                levelType = LevelType;
            if (scenarioID == UNASSIGNED_ID)
                scenarioID = ScenarioID;
            if (missionID == UNASSIGNED_ID)
                missionID = MissionID;

            // Still unassigned after the fallback means no level is selected, so there is nothing
            // to advance from.
            if (scenarioID == UNASSIGNED_ID || missionID == UNASSIGNED_ID)
                return null;

            // IDs are numeric strings; Convert.ToInt32 throws on anything else.
            int mission = Convert.ToInt32(missionID) + 1;
            int scenario = Convert.ToInt32(scenarioID);
            if (levelType == LevelType.SP_ADVENTURE || levelType == LevelType.Tower)
            {
                if (mission > GetMissionCount(levelType.Value, scenarioID))
                {
                    mission = 1;
                    scenario++;
                    if (scenario > GetScenarioCount(levelType.Value))
                    {
                        return null;
                    }
                }
            }
            missionID = mission.ToString();
            scenarioID = scenario.ToString();

            LevelData levelData = _missionComponent.GetLevelData(levelType.Value, scenarioID, missionID);

            if (levelData == null)
                return null;

            return CreateMissionVO(levelData);
        }

        public bool IsMissionUnlocked(LevelType levelType, String scenarioID, String missionID, Difficulty difficulty)
        {
            return Profile.IsMissionUnlocked(levelType, scenarioID, missionID, difficulty);
        }

        public bool IsMissionCompleted(LevelType levelType, String scenarioID, String missionID, Difficulty difficulty = Difficulty.Normal)
        {
            return Profile.IsMissionCompleted(levelType, scenarioID, missionID, difficulty);
        }

        public String GetMissionName(LevelType? levelType = null, String scenarioID = UNASSIGNED_ID, String missionID = UNASSIGNED_ID)
        {
            if (!levelType.HasValue)
                levelType = LevelType;
            if (scenarioID == UNASSIGNED_ID)
                scenarioID = ScenarioID;
            if (missionID == UNASSIGNED_ID)
                missionID = MissionID;

            // Display name per mode. Dungeon appends the mission ID and Tower appends the absolute
            // floor from GetTowerFloor. Rivals reads a per-mission localized name, PVP shows the
            // preselected opponent's name (null if there is none), and ChampionEvent uses the
            // scenario name alone. Other modes use the scenario name plus the mission's index from
            // the mission component.
            switch (levelType)
            {
                case LevelType.Dungeon:
                    return LocalizationManager.FromStringID(GetScenarioName(levelType, scenarioID)) + " - " + missionID;
                case LevelType.Tower:
                    return LocalizationManager.FromStringID("menu.ultimateblitz_title") + " - " + GetTowerFloor(scenarioID, missionID).ToString();
                case LevelType.Rivals:
                    return LocalizationManager.FromStringID(string.Format("scenarios.rival_name_{0}", missionID));
                case LevelType.PVP:
                    var opponent = Root.GetBridge<AsyncPVPBridge>().PreSelectedOpponent;
                    return opponent == null ? null : opponent.PlayerName;
                case LevelType.ChampionEvent:
                    return LocalizationManager.FromStringID(GetScenarioName(levelType, scenarioID));
            }
            return LocalizationManager.FromStringID(GetScenarioName(levelType, scenarioID)) + " - " + _missionComponent.GetMissionIndex(scenarioID, missionID).ToString();

        }

        public void FillDifficultyChampionVO(DifficultyVO difficulty)
        {
            // Replaces LoadoutVO with one ChampionVO per loadout entry, built from the entry's
            // champion ID and its zero-based tier and level. A BattleRatingOverride replaces the
            // computed rating. Nothing happens when the difficulty or its Loadout is null.
            if (difficulty != null && difficulty.Loadout != null)
            {
                difficulty.LoadoutVO = new List<ChampionVO>();
                foreach (LoadoutData heroData in difficulty.Loadout)
                {
                    HeroDef championDef = Root.GameDataBase.MakeHeroDef(heroData.ChampionID, heroData.ZeroBasedTier, heroData.ZeroBasedLevel);
                    var championVO = Root.GetBridge<InventoryBridge>().CreateChampionVO(heroData.ChampionDef, championDef, false);
                    if (heroData.BattleRatingOverride.HasValue)
                    {
                        championVO.BattleRating = heroData.BattleRatingOverride.Value;
                    }
                    difficulty.LoadoutVO.Add(championVO);
                }
            }
        }

        public int GetTowerFloor(String scenarioID = UNASSIGNED_ID, String missionID = UNASSIGNED_ID)
        {
            if (scenarioID == UNASSIGNED_ID)
                scenarioID = ScenarioID;
            if (missionID == UNASSIGNED_ID)
                missionID = MissionID;

            // Absolute tower floor, with ten missions per scenario. Scenario "3", mission "4"
            // gives (3 − 1) × 10 + 4 = 24, which matches the "21-30" range
            // DebugGetTowerScenarioName shows for scenario 3.
            return ((Convert.ToInt32(scenarioID) - 1) * 10) + Convert.ToInt32(missionID);
        }

        // Arena

        public int GetFirstAvailableArenaIndex()
        {
            // FindIndex returns -1 when every opponent is defeated, and a null list also yields
            // -1. Both are clamped to 0, so the first opponent is returned in those cases.
            int index = Profile.ArenaOpponentList?.FindIndex(x => !x.IsDefeated) ?? -1;
            if(index <= 0)
            {
                index = 0;
            }
            return index;
        }

        public int GetFirstAvailableRivalIndex(bool descending, int rangeMin = -1, int rangeMax = -1)
        {
            // Searches the half-open range [rangeMin, rangeMax) of RivalsList positions, from the
            // top when descending; negative bounds mean the whole list. Returns -1 if no rival in
            // the range is available.
            if (rangeMin < 0)
                rangeMin = 0;
            if (rangeMax < 0)
                rangeMax = _missionComponent.RivalsList.Count;

            if (descending)
            {
                for (int i = rangeMax - 1; i >= rangeMin; --i)
                {
                    if (IsRivalAvailable(i))
                        return i;
                }
            }
            else
            {
                for (int i = rangeMin; i < rangeMax; ++i)
                {
                    if (IsRivalAvailable(i))
                        return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Checks if rival is not locked and not in cooldown.
        /// </summary>
        /// <param name="index">Index of the generic rival mission in MissionComponent.RivalsList.</param>
        public bool IsRivalAvailable(int index)
        {
            // Rival positions are zero-based but rival mission IDs are one-based within scenario
            // "1", so position 0 is mission "1".
            return !Profile.IsMissionLocked(LevelType.Rivals, "1", (index + 1).ToString(), 0)
                && !Profile.IsMissionInCooldown(LevelType.Rivals, "1", (index + 1).ToString(), Difficulty.Normal);
        }

        public DifficultyVO GetDifficulty(LevelType? levelType = null, String scenarioID = UNASSIGNED_ID, String missionID = UNASSIGNED_ID, Difficulty difficulty = Difficulty.ALL)
        {
            if (!levelType.HasValue)
                levelType = LevelType;
            if (scenarioID == UNASSIGNED_ID)
                scenarioID = ScenarioID;
            if (missionID == UNASSIGNED_ID)
                missionID = MissionID;
            if (difficulty == Difficulty.ALL)
                difficulty = Difficulty;

            // Picks the DifficultyData whose Level matches. When none matches, or the level data
            // is missing, CreateDifficultyVO receives null.
            return CreateDifficultyVO(_missionComponent.GetLevelData(levelType.Value, scenarioID, missionID)?.Difficulties.FirstOrDefault(x => x.Level == difficulty));
        }

        /// <summary>
        /// Fetches the enemies for a given mission and difficulty.
        /// </summary>
        public List<ChampionVO> GetEnemyLoadout(LevelType? levelType = null, String scenarioID = UNASSIGNED_ID, String missionID = UNASSIGNED_ID, Difficulty difficulty = Difficulty.ALL)
        {
            if (!levelType.HasValue)
                levelType = LevelType;
            if (scenarioID == UNASSIGNED_ID)
                scenarioID = ScenarioID;
            if (missionID == UNASSIGNED_ID)
                missionID = MissionID;
            if (difficulty == Difficulty.ALL)
                difficulty = Difficulty;

            // Enemies are copied from the resolved difficulty's LoadoutVO through GetEnemy; an
            // empty loadout gives an empty list.
            List<ChampionVO> result = new List<ChampionVO>();

            DifficultyVO difficultyVO = GetDifficulty(levelType, scenarioID, missionID, difficulty);
            for (int i = 0; i < difficultyVO.LoadoutVO.Count(); i++)
            {
                result.Add(GetEnemy(difficultyVO, i));
            }

            return result;
        }

        /// <summary>
        /// Fetches a specific enemy.
        /// </summary>
        /// <returns>A champ</returns>
        public ChampionVO GetEnemy(DifficultyVO difficulty, int index)
        {
            // An empty loadout yields null; otherwise index must lie within LoadoutVO's range.
            if (difficulty.LoadoutVO.Count() == 0)
                return null;
            return difficulty.LoadoutVO[index];
        }

        public int GetMaxLoadoutSize(LevelType? levelType = null)
        {
            if (!levelType.HasValue)
                levelType = LevelType;

            // Dungeon and Tower teams take five champions, every other mode four.
            if (levelType == LevelType.Dungeon || levelType == LevelType.Tower)
                return 5;
            return 4;
        }

        public String GetFailureHint()
        {
            // Uses only the static selection and the saved team loadout, so the hint describes the
            // level last set with SetCurrentLevel.
            LevelData levelData = _missionComponent.GetLevelData(LevelType, ScenarioID, MissionID);
            return Profile.GetFailureHint(levelData, Difficulty, Root.GetBridge<PlayerProfileBridge>().GetTeamLoadout().TeamIds);
        }

        public String GetTip(LevelType? levelType = null, String scenarioID = UNASSIGNED_ID, String missionID = UNASSIGNED_ID, bool isForPause = false)
        {
            if (!levelType.HasValue)
                levelType = LevelType;
            if (scenarioID == UNASSIGNED_ID)
                scenarioID = ScenarioID;
            if (missionID == UNASSIGNED_ID)
                missionID = MissionID;

            int intVal;
            // SP_ADVENTURE tips need a positive scenario number; a non-numeric, zero or negative
            // ID falls back to scenario "1".
            if (levelType == LevelType.SP_ADVENTURE && (!Int32.TryParse(scenarioID, out intVal) || intVal < 1))
                scenarioID = "1";

            String tipId;
            switch (levelType)
            {
                case LevelType.SP_ADVENTURE:
                    // In the pause menu, adventure shows one generic body text instead of the
                    // per-mission tip. Dungeon and ChampionEvent read the tip ID from level data
                    // instead of building it.
                    tipId = isForPause ? "hud.hud_pause_generic_body" : ("scenarios.tip_" + scenarioID + "_" + missionID);
                    break;
                case LevelType.Tower:
                    tipId = "scenarios.tip_tower_" + scenarioID + "_" + missionID;
                    break;
                case LevelType.Dungeon:
                    tipId = _missionComponent.GetLevelData(LevelType.Dungeon, scenarioID, missionID).MissionTipStringID;
                    break;
                case LevelType.Rivals:
                    tipId = "scenarios.rival_tip_" + missionID;
                    break;
                case LevelType.ChampionEvent:
                    tipId = _missionComponent.GetLevelData(LevelType.ChampionEvent, scenarioID, missionID).MissionTipStringID;
                    break;
                case LevelType.PVP:
                    tipId = "hud.pause_arena";
                    break;
                default:
                    tipId = "scenarios.tip_" + scenarioID + "_" + missionID;
                    break;
            }

            if (levelType == LevelType.SP_ADVENTURE)
            {

                // The suffix depends on the static Difficulty, not on any argument, and is added
                // only if a localized string with it exists. Scenario "2", mission "5" at Epic
                // gives "scenarios.tip_2_5_epic" when that string is defined, otherwise
                // "scenarios.tip_2_5".
                switch (Difficulty)
                {
                    case Difficulty.Epic:
                        if (LocalizationManager.IsStringValid(tipId + "_epic"))
                            tipId += "_epic";
                        break;
                    case Difficulty.Legend:
                        if (LocalizationManager.IsStringValid(tipId + "_legend"))
                            tipId += "_legend";
                        break;
                }
            }

            return tipId;
        }

        public String GetMenuTitleStrId(LevelType? levelType = null)
        {
            if (!levelType.HasValue)
                levelType = LevelType;

            switch (levelType)
            {
                case LevelType.PVP:
                    return "menu.arena_title";
                case LevelType.Dungeon:
                    return "menu.bossraids_title";
                case LevelType.SP_ADVENTURE:
                    return "menu.adventure_title";
                case LevelType.Rivals:
                    return "menu.challengers_title";
                case LevelType.Tower:
                    return "menu.ultimateblitz_title";
                default:
                    // Unlisted types build the key from the lower-cased enum name: ChampionEvent
                    // gives "menu.championevent_title".
                    return string.Format("menu.{0}_title", levelType.ToString().ToLower());
            }
        }

        public DropTableVO GetDropTableInfo(LevelType levelType, String scenarioId, String missionId = "", Difficulty? difficulty = null)
        {
            DropTableVO dropTable = null;
            // Matches loot info on level type and on WorldId text equal to the scenario ID. With
            // both a mission and a difficulty, gear caps come from the difficulty data at the
            // position given by the Difficulty's integer value. Tiers and slot are passed one
            // lower, and they stay null when no data is found.
            LootInfoComponent.LootInfo dropInfo = this.Stage.World.GetGlobalComponent<LootInfoComponent>().LootInfoCollection.Find(x => x.LevelType == levelType && x.WorldId.ToString() == scenarioId);
            if (dropInfo != null)
            {
                DifficultyData data = null;
                if (!string.IsNullOrEmpty(missionId) && difficulty.HasValue)
                {
                    data = _missionComponent.GetLevelData(levelType, scenarioId, missionId)?.Difficulties.ElementAtOrDefault((int) difficulty.Value);
                }
                dropTable = new DropTableVO(dropInfo, Root.GetBridge<InventoryBridge>(), Stage.World.GetGameDatabase(), data?.GearsMaxRarity, data?.GearsMaxTiers - 1, data?.IndexSlot - 1);
            }

            // Without a match this falls back to the first cached drop table, which is null only
            // when no loot info exists.
            return dropTable ?? DropTableList.FirstOrDefault();
        }
        
        public DateTime GetTowerReset()
        {
            DateTime serverTime = Profile.GetServerTime();
            // Midnight on the first day of the next month; AddMonths rolls December over into
            // January of the following year.
            DateTime firstDayNextMonth = new DateTime(serverTime.Year, serverTime.Month, 1).AddMonths(1);
            
            return firstDayNextMonth;
        }

        public bool IsDifficulyExposed(LevelType levelType, String scenarioID, Difficulty _difficulty)
        {
            // Tags take the form LevelType_scenario_Difficulty, e.g. "Tower_2_Epic".
            // SetDifficulyExposed adds them, so this reports whether that difficulty has been
            // shown before.
            List<string> exposedMissions = LocalStorageManager.GetData<List<string>>(LocalStorageManager.KEY_SOLO_EXPOSED_SCENARIO_DIFFICULTY);
            string tagToSet = levelType.ToString() + "_" + scenarioID + "_" + _difficulty.ToString();

            return exposedMissions.Contains(tagToSet);
        }

        public void SetDifficulyExposed(LevelType levelType, String scenarioID, Difficulty _difficulty)
        {
            List<string> exposedMissions = LocalStorageManager.GetData<List<string>>(LocalStorageManager.KEY_SOLO_EXPOSED_SCENARIO_DIFFICULTY);
            string tagToSet = levelType.ToString() + "_" + scenarioID + "_" + _difficulty.ToString();

            // Adds the tag once and persists immediately, so repeated calls neither duplicate it
            // nor write again.
            if (!exposedMissions.Contains(tagToSet))
            {
                exposedMissions.Add(tagToSet);
                LocalStorageManager.SetData(LocalStorageManager.KEY_SOLO_EXPOSED_SCENARIO_DIFFICULTY, exposedMissions);
                LocalStorageManager.Save();
            }
        }

        public bool IsLootTableExposed(LevelType levelType, String scenarioID)
        {
            List<string> exposedLootTable = LocalStorageManager.GetData<List<string>>(LocalStorageManager.KEY_SOLO_EXPOSED_LOOT_TABLE);
            // Same scheme as the difficulty tags without the difficulty part, e.g. "Dungeon_3".
            string tagToSet = levelType.ToString() + "_" + scenarioID;

            return exposedLootTable.Contains(tagToSet);
        }

        public void SetLootTableExposed(LevelType levelType, String scenarioID)
        {
            List<string> exposedLootTable = LocalStorageManager.GetData<List<string>>(LocalStorageManager.KEY_SOLO_EXPOSED_LOOT_TABLE);
            string tagToSet = levelType.ToString() + "_" + scenarioID;

            if (!exposedLootTable.Contains(tagToSet))
            {
                exposedLootTable.Add(tagToSet);
                LocalStorageManager.SetData(LocalStorageManager.KEY_SOLO_EXPOSED_LOOT_TABLE, exposedLootTable);
                LocalStorageManager.Save();
            }
        }

        public bool HasAnyNewDifficulty(LevelType levelType)
        {
            // True when any scenario of the mode has a new difficulty, stopping at the first hit.
            // Dungeon checks only today's active dungeons, which also updates DungeonDayOfWeek;
            // other modes check scenarios "1" up to the scenario count.
            bool isNew = false;
            if (levelType == LevelType.Dungeon)
            {
                foreach (String scenarioId in GetActiveDungeonScenarioIDs())
                {
                    isNew = HasAnyNewDifficulty(levelType, scenarioId);
                    if (isNew)
                    {
                        return isNew;
                    }
                }
            }
            else
            {
                for (int j = 0; j < GetScenarioCount(levelType); j++)
                {
                    string scenarioId = (j + 1).ToString();

                    isNew = HasAnyNewDifficulty(levelType, scenarioId);
                    if (isNew)
                    {
                        return isNew;
                    }
                }
            }
            return isNew;
        }

        public bool HasAnyNewScenario(LevelType levelType)
        {
            // Same traversal as HasAnyNewDifficulty, but each scenario is tested only on its first
            // mission at Normal.
            bool isNew = false;
            if (levelType == LevelType.Dungeon)
            {
                foreach (String scenarioId in GetActiveDungeonScenarioIDs())
                {
                    isNew = IsNewScenario(levelType, scenarioId);
                    if (isNew)
                    {
                        return isNew;
                    }
                }
            }
            else
            {
                for (int j = 0; j < GetScenarioCount(levelType); j++)
                {
                    string scenarioId = (j + 1).ToString();

                    isNew = IsNewScenario(levelType, scenarioId);
                    if (isNew)
                    {
                        return isNew;
                    }
                }
            }
            return isNew;
        }

        public bool IsNewScenario(LevelType levelType, String scenarioId)
        {
            return IsNewMission(levelType, scenarioId, "1", Difficulty.Normal);
        }

        public bool HasAnyNewDifficulty(LevelType levelType, String scenarioId)
        {
            bool isNew = false;
            // For mission "1", checks difficulty values 0 to 2. A difficulty is new when that
            // mission is unlocked, not completed, and its tag (e.g. "Dungeon_3_1_Epic") is not in
            // the history written by AddScenarioMissionHistory.
            List<string> exposedMissions = LocalStorageManager.GetData<List<string>>(LocalStorageManager.KEY_SOLO_EXPOSED_SCENARIO_MISSION);

            for (int k = 0; k < 3; k++)
            {
                Difficulty diff = (Difficulty)k;

                isNew = !Profile.IsMissionCompleted(levelType, scenarioId, "1", diff) && Profile.IsMissionUnlocked(levelType, scenarioId, "1", diff) && !exposedMissions.Contains(levelType.ToString() + "_" + scenarioId + "_1_" + diff.ToString());
                if (isNew)
                {
                    return isNew;
                }
            }
            return isNew;
        }

        public bool HasAnyNewMission(LevelType levelType)
        {
            // Same scenario traversal as the other mode-wide checks, delegating each scenario to
            // the per-scenario overload.
            bool isNew = false;
            if (levelType == LevelType.Dungeon)
            {
                foreach (String scenarioId in GetActiveDungeonScenarioIDs())
                {
                    isNew = HasAnyNewMission(levelType, scenarioId);
                    if (isNew)
                    {
                        return isNew;
                    }
                }
            }
            else
            {
                for (int j = 0; j < GetScenarioCount(levelType); j++)
                {
                    string scenarioId = (j + 1).ToString();
                
                    isNew = HasAnyNewMission(levelType, scenarioId);
                    if (isNew)
                    {
                        return isNew;
                    }
                }
            }
            return isNew;
        }

        public bool HasAnyNewMission(LevelType levelType, String scenarioId)
        {
            bool isNew = false;
            // Difficulty values 0 to 2 form the outer loop and missions the inner one; the method
            // returns at the first mission IsNewMission reports, and the mission count is queried
            // again on each inner step.
            for (int k = 0; k < 3; k++)
            {
                for (int j = 0; j < GetMissionCount(levelType, scenarioId); j++)
                {
                    isNew = IsNewMission(levelType, scenarioId, (j + 1).ToString(), (Difficulty)k);
                    if (isNew)
                    {
                        return isNew;
                    }
                }
            }

            return isNew;
        }

        public bool IsTodayDungeon(String scenarioId)
        {
            // Passes a null profile to the mission component; the ID must parse as an integer or
            // int.Parse throws.
            return _missionComponent.GetTodayActiveDungeonScenario(null).Contains(int.Parse(scenarioId));
        }

        public bool HasNewDailyDungeon()
        {
            // With no dungeon active today the result is false before storage is read. An empty
            // stored list means the dailies were never shown, so they count as new. A list without
            // today's stamp (year, then two-digit month and day, as written by
            // SetNewDailyDungeonAsExposed) also counts as new, and the list is then cleared in
            // storage without a Save call.
            bool isNew = true;

            if (_missionComponent.GetTodayActiveDungeonScenario(null).Count == 0)
            {
                return false;
            }

            List<string> dailies = LocalStorageManager.GetData<List<string>>(LocalStorageManager.KEY_SOLO_EXPOSED_DAILY_DUNGEON);
            if (dailies.Count > 0)
            {
                DateTime current = Profile.GetServerTime();
                isNew = !dailies.Contains(current.Year.ToString() + current.Month.ToString("D2") + current.Day.ToString("D2"));
                if (isNew)
                {
                    LocalStorageManager.SetData(LocalStorageManager.KEY_SOLO_EXPOSED_DAILY_DUNGEON, new List<string>());
                }
            }

            return isNew;
        }

        public void SetNewDailyDungeonAsExposed()
        {
            DateTime current = Profile.GetServerTime();
            // Overwrites the list with today's stamp in the format HasNewDailyDungeon checks, and
            // saves it.
            LocalStorageManager.SetData(LocalStorageManager.KEY_SOLO_EXPOSED_DAILY_DUNGEON, new List<string>() { current.Year.ToString() + current.Month.ToString("D2") + current.Day.ToString("D2") });
            LocalStorageManager.Save();
        }

        public bool HasNewMonthlyTower()
        {
            // Monthly counterpart using a year plus two-digit month stamp; the rules match
            // HasNewDailyDungeon except that there is no check for an active tower.
            bool isNew = true;

            List<string> monthly = LocalStorageManager.GetData<List<string>>(LocalStorageManager.KEY_SOLO_EXPOSED_MONTHLY_TOWER);
            if (monthly.Count > 0)
            {
                DateTime current = Profile.GetServerTime();
                isNew = !monthly.Contains(current.Year.ToString() + current.Month.ToString("D2"));
                if (isNew)
                {
                    LocalStorageManager.SetData(LocalStorageManager.KEY_SOLO_EXPOSED_MONTHLY_TOWER, new List<string>());
                }
            }

            return isNew;
        }

        public void SetNewMonthlyTowerAsExposed()
        {
            DateTime current = Profile.GetServerTime();
            LocalStorageManager.SetData(LocalStorageManager.KEY_SOLO_EXPOSED_MONTHLY_TOWER, new List<string>()
            {
                current.Year.ToString() + current.Month.ToString("D2")
            });
            LocalStorageManager.Save();
        }

        public void AddScenarioMissionHistory(LevelType levelType, String scenarioID, String missionID, Difficulty difficulty = Difficulty.Normal)
        {
            // Records that a mission was seen at a difficulty, as
            // "LevelType_scenario_mission_Difficulty". These tags stop IsNewMission and
            // HasAnyNewDifficulty from reporting it. Storage is saved only when the tag is added.
            List<string> exposedMissions = LocalStorageManager.GetData<List<string>>(LocalStorageManager.KEY_SOLO_EXPOSED_SCENARIO_MISSION);
            if (!exposedMissions.Contains(levelType + "_" + scenarioID + "_" + missionID + "_" + difficulty.ToString()))
            {
                exposedMissions.Add(levelType + "_" + scenarioID + "_" + missionID + "_" + difficulty.ToString());
                LocalStorageManager.SetData(LocalStorageManager.KEY_SOLO_EXPOSED_SCENARIO_MISSION, exposedMissions);
                LocalStorageManager.Save();
            }
        }

        public bool IsNewDifficulty(LevelType levelType, String scenarioID, Difficulty diff)
        {
            return IsNewMission(levelType, scenarioID, "1", diff);
        }

        public bool IsNewMission(LevelType levelType, String scenarioID, String MissionID, Difficulty diff)
        {
            List<string> exposedMissions = LocalStorageManager.GetData<List<string>>(LocalStorageManager.KEY_SOLO_EXPOSED_SCENARIO_MISSION);

            // A mission is new when it is unlocked, not yet completed, and not recorded by
            // AddScenarioMissionHistory.
            return !Profile.IsMissionCompleted(levelType, scenarioID, MissionID, diff) && Profile.IsMissionUnlocked(levelType, scenarioID, MissionID, diff) && !exposedMissions.Contains(levelType.ToString() + "_" + scenarioID + "_" + MissionID + "_" + diff.ToString());
        }

        public bool IsSlowModeEnabled(LevelType? levelType = null)
        {
            if (!levelType.HasValue)
                levelType = LevelType;

            if (levelType == LevelType.SP_ADVENTURE || levelType == LevelType.Tower)
            {
                return true;
            }

            return true;
        }

        public void ClaimMissionRewards(Action<ClaimScenarioMissionResult> callback, LevelType? levelType = null, String scenarioID = UNASSIGNED_ID, String missionID = UNASSIGNED_ID, Difficulty difficulty = Difficulty.ALL)
        {
            // Missing arguments fall back to the static selection; the claim result arrives
            // through callback.
            if (!levelType.HasValue)
                levelType = LevelType;
            if (scenarioID == UNASSIGNED_ID)
                scenarioID = ScenarioID;
            if (missionID == UNASSIGNED_ID)
                missionID = MissionID;
            if (difficulty == Difficulty.ALL)
                difficulty = Difficulty;

            Profile.ClaimScenarioMission(scenarioID, missionID, difficulty, callback);
        }

        #region loot
        private void BuildDropTableList()
        {
            // Creates one DropTableVO per LootInfo with no gear caps, starting from a fresh list.
            _dropTableList = new List<DropTableVO>();

            List<LootInfoComponent.LootInfo> list = this.Stage.World.GetGlobalComponent<LootInfoComponent>().LootInfoCollection;
            foreach (LootInfoComponent.LootInfo dropInfo in list)
            {
                DropTableVO vo = new DropTableVO(dropInfo, Root.GetBridge<InventoryBridge>(), Stage.World.GetGameDatabase());
                _dropTableList.Add(vo);
            }
        }

        public int GetLatestRepeatableIndexFromScenario(string scenarioID = "", Difficulty? difficulty = null)
        {
            // Returns the zero-based position of the last repeatable mission in the SP_ADVENTURE
            // scenario that is unlocked at the difficulty, or -1 when none is. Defaults come from
            // the static selection. The search relies on Missions being set on the returned
            // ScenarioVO, and the difficulty indexes Unlocked directly.
            if (string.IsNullOrEmpty(scenarioID))
                scenarioID = ScenarioID;

            if (difficulty == null)
                difficulty = Difficulty;

            ScenarioVO scenarioVO = GetScenario(LevelType.SP_ADVENTURE, scenarioID);
            if (scenarioVO == null)
                return -1;
            return scenarioVO.Missions.ToList().FindLastIndex((x) => x.IsRepeatable && x.Unlocked != null && x.Unlocked[(int)difficulty]);
        }

        public string GetLatestRepeatableMissionIDFromScenario(string scenarioID = "", Difficulty? difficulty = null)
        {
            // Same search, returning the mission ID or null. ElementAtOrDefault makes a difficulty
            // beyond the Unlocked array count as locked.
            if (string.IsNullOrEmpty(scenarioID))
                scenarioID = ScenarioID;

            if (difficulty == null)
                difficulty = Difficulty;

            ScenarioVO scenarioVO = GetScenario(LevelType.SP_ADVENTURE, scenarioID);
            if (scenarioVO == null)
                return null;
            return scenarioVO.Missions.ToList().LastOrDefault((x) => x.IsRepeatable && x.Unlocked != null && x.Unlocked.ElementAtOrDefault((int)difficulty.Value))?.Mission;

        }

        #endregion loot

        public void ChooseLeaderFromLoadout(List<ChampionVO> champions, int currentIndex, Action<int> callback)
        {
            // Pushes the leader picker onto the menu stack and passes it the champions, the
            // current leader position and the callback. If the menu cannot be found after the
            // push, the callback receives -1 at once.
            Root.MenuStack.Push(typeof(SetTeamLeader));
            SetTeamLeader setLeaderMenu = Root.MenuStack.GetMenuByType<SetTeamLeader>();
            if (setLeaderMenu == null)
            {
                if (callback != null)
                    callback(-1);
                return;
            }

            setLeaderMenu.Callback = callback;
            setLeaderMenu.RawChampions = champions;
            setLeaderMenu.OriginalIndex = currentIndex;
            setLeaderMenu.RefreshData();
        }

        public RewardVO GetTowerUnlockReward(String scenarioId)
        {
            // Fixed rewards for unlocking tower scenarios "1" to "5": the same champion for "1"
            // and "3" (built with larger zero-based tier and level for "3"), Hard currency for "2"
            // and "4", and a LegendaryStone for "5". Any other ID returns a RewardVO with only
            // default values.
            RewardVO rewardVO = new RewardVO();

            switch (scenarioId)
            {
                case "1":
                    rewardVO.Type = RewardType.Champion;
                    rewardVO.Amount = 1;
                    HeroData heroData0 = Stage.World.GetGameDatabase().GetHeroData("critterevolution_neutral");
                    HeroDef heroDef0 = Stage.World.GetGameDatabase().MakeHeroDef(heroData0.HeroID, 2, 29);
                    rewardVO.ChampionVO = Root.GetBridge<InventoryBridge>().CreateChampionVO(heroData0, heroDef0, true);
                    break;

                case "2":
                    rewardVO.Type = RewardType.Hard;
                    rewardVO.Amount = 100;
                    rewardVO.Id = "Hard";
                    break;

                case "3":
                    rewardVO.Type = RewardType.Champion;
                    rewardVO.Amount = 1;
                    HeroData heroData3 = Stage.World.GetGameDatabase().GetHeroData("critterevolution_neutral");
                    HeroDef heroDef3 = Stage.World.GetGameDatabase().MakeHeroDef(heroData3.HeroID, 3, 39);
                    rewardVO.ChampionVO = Root.GetBridge<InventoryBridge>().CreateChampionVO(heroData3, heroDef3, true);
                    break;

                case "4":
                    rewardVO.Type = RewardType.Hard;
                    rewardVO.Amount = 300;
                    rewardVO.Id = "Hard";
                    break;



                case "5":
                    rewardVO.Type = RewardType.LegendaryStone;
                    rewardVO.Amount = 1;
                    rewardVO.Id = "LegendaryStone";
                    break;
            }

            return rewardVO;
        }
    }
}
