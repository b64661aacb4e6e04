/*
 * Debug and test helpers on the same bridge. They load levels directly by path, start levels with
 * explicit hero loadouts or a sandbox spawn list, and fake mission starts and victories through
 * the profile. They also skip or toggle progression and build display names for dungeon and tower
 * scenarios, which GetScenarioName in the main part of the class uses for Dungeon and Tower.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Game;
using System;
using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Mission.VO;
using Rarity = Game.Rarity;
using UserInterface.Managers;

namespace UserInterface.Bridges.Gameplay
{
    public partial class GameplayBridge : Bridge
    {
        /// <summary>
        /// Level path used by DebugStartLevelWithLoadout when no path is passed.
        /// </summary>
        public String DebugLevelToLoad { get; set; }

        public String DebugLevelID { get; internal set; }

        public Difficulty DebugMissionDifficulty { get; internal set; }

        public int DebugDay { get; set; }

        public void DebugReplayLevel()
        {
            // Reloads the level the world currently has loaded, by path, outside the mission start
            // flow.
            Stage.World.GetProfile().LoadLevelTransaction(Stage.World.CurrentLevelPath);
        }

        /// <summary>
        /// For debug, start the level with a specific loadout (using unique IDs).
        /// </summary>
        /// <param name="loadoutUniqueIDs"></param>
        public void DebugStartLevelWithLoadout(List<int> loadoutUniqueIDs, String levelToLoad = null)
        {
            if (String.IsNullOrEmpty(levelToLoad))
                levelToLoad = DebugLevelToLoad;

            // Each unique ID is resolved in order to the player's HeroDef through the profile, and
            // the spawner starts the level with those heroes under the active game mode's name.
            List<HeroDef> heroDefs = new List<HeroDef>();
            foreach (int heroID in loadoutUniqueIDs)
            {
                heroDefs.Add(Profile.GetHero(heroID));
            }

            Stage.World.GetGlobalComponent<PlayerPartySpawnerComponent>().StartLevelWithLoadout(levelToLoad, Root.ActiveGameMode.ToString(), heroDefs);
        }

        public void DebugRestartLevelWithLoadout(List<int> loadoutUniqueIDs)
        {
            DebugStartLevelWithLoadout(loadoutUniqueIDs, Stage.World.CurrentLevelPath);
        }

        public void DebugStartDefaultLevel()
        {
            // Loads the same level index -1 as the single-player LoadHUB path, but with no
            // callback and no throbber.
            Stage.World.GetProfile().LoadLevelTransactionFromIndex(-1);
        }


        public void StartMOBAGame(int heroUniqueID)
        {
            Stage.World.GetGlobalComponent<PlayerPartySpawnerComponent>().StartMOBAGame();
        }   

        /// <summary>
        /// Fetches the current level count in game db.
        /// </summary>
        /// <returns>Number of levels in db.</returns>
        public int DebugGetAllLevelCount()
        {
            return Stage.World.GetGameDatabase().DebugLevelList.Count;
        }

        /// <summary>
        /// Fetches the level path in game db.
        /// </summary>
        /// <returns>Level path.</returns>
        public String DebugGetLevelPath(int index)
        {
            // index must be below DebugGetAllLevelCount.
            return Stage.World.GetGameDatabase().DebugLevelList[index];
        }

        /// <summary>
        /// Locks/Unlocks all missions in the profile, mostly for testing purpose.
        /// </summary>
        /// <param name="isLocked">True: missions are locked, False: missions are unlocked.</param>
        public void DebugUnlockMissions(bool isLocked, Action<UserInterfaceRequestResponse> callback)
        {
            // The profile call takes an "unlock" flag, so the argument is inverted: true locks
            // everything.
            Profile.DebugUnlockProgression(!isLocked, callback);
        }

        /// <summary>
        /// Start sandbox level: level + champions
        /// </summary>
        public void StartSandboxLevel(String levelPath, List<String> championHeroIDs, List<String> enemyHeroIDs = null)
        {
            // Spawn lists go through Root's cache under fixed keys before the level loads; the
            // enemy key is written only for a non-empty list.
            Root.SetCachedData("DebugSpawner_Player", championHeroIDs);
            if(enemyHeroIDs != null && enemyHeroIDs.Count>0)
            {
                Root.SetCachedData("DebugSpawner_Enemy", enemyHeroIDs);
            }
            Profile.LoadLevelTransaction(LevelArguments.FromFile(levelPath));
        }

        public List<ChampionVO> DebugGetFPPMOBALoadout()
        {
            return new List<ChampionVO>();
        }


        public void DebugFakePlayLevel(Action<StartMissionResult> callback, List<int> loadout, LevelType? levelType = null, String scenarioID = UNASSIGNED_ID, String missionID = UNASSIGNED_ID, Difficulty difficulty = Difficulty.ALL)
        {
            if (!levelType.HasValue)
                levelType = LevelType;
            if (scenarioID == UNASSIGNED_ID)
                scenarioID = ScenarioID;
            if (missionID == UNASSIGNED_ID)
                missionID = MissionID;
            if (difficulty == Difficulty.ALL)
                difficulty = Difficulty;

            // Without a loadout, the saved loadout named for this level type is used. The start is
            // sent with no friend, leader trait 0, the Debug redirection and the extra true
            // argument.
            if (loadout == null)
            {
                var bridge = Root.GetBridge<PlayerProfileBridge>();
                loadout = bridge.GetTeamLoadout(bridge.GetLoadoutName(levelType)).TeamIds;
            }

            Profile.StartMission(levelType.Value, scenarioID, missionID, difficulty, loadout, String.Empty, 0, callback, MissionRedirection.Debug, true);
        }

        public void DebugBeatLevel(Action<MissionResult> callback)
        {
            // Ends the running mission as a victory through the profile.
            Profile.EndMission(MissionResult.Status.Victory, false, callback);
        }

        public String DebugGetDungeonScenarioName(String scenarioID = UNASSIGNED_ID)
        {
            if (scenarioID == UNASSIGNED_ID)
                scenarioID = ScenarioID;

            // The numeric ID is cast to DungeonScenario. IDs with no matching case return
            // "Undefined" plus the ID, and a non-numeric ID makes Convert.ToInt32 throw.
            switch ((DungeonScenario)Convert.ToInt32(scenarioID))
            {
                case DungeonScenario.DRAGON:
                    return LocalizationManager.FromStringID("menu.bossraids_dragon_environment_name");
                case DungeonScenario.SPIDER:
                    return LocalizationManager.FromStringID("menu.bossraids_spider_environment_name");
                case DungeonScenario.Bull_Dark:
                    return LocalizationManager.FromStringID("loadingHints.bulldemon_dark_title");
                case DungeonScenario.Bull_Fire:
                    return LocalizationManager.FromStringID("loadingHints.bulldemon_fire_title");
                case DungeonScenario.Bull_Light:
                    return LocalizationManager.FromStringID("loadingHints.bulldemon_light_title");
                case DungeonScenario.Bull_Neutral:
                    return LocalizationManager.FromStringID("loadingHints.bulldemon_neutral_title");
                case DungeonScenario.Bull_Nature:
                    return LocalizationManager.FromStringID("loadingHints.bulldemon_nature_title");
                case DungeonScenario.Bull_Water:
                    return LocalizationManager.FromStringID("loadingHints.bulldemon_water_title");
                default:
                    return "Undefined " + scenarioID;
            }
        }

        public String DebugGetTowerScenarioName(String scenarioID = UNASSIGNED_ID)
        {
            if (scenarioID == UNASSIGNED_ID)
                scenarioID = ScenarioID;

            // Each tower scenario spans ten floors, in line with GetTowerFloor: scenario "4"
            // covers floors 31 to 40. Only "1" to "10" are named.
            switch (scenarioID)
            {
                case "1":   return LocalizationManager.FromStringID("menu.ultimateblitz_round") + " 1-10";
                case "2":   return LocalizationManager.FromStringID("menu.ultimateblitz_round") + " 11-20";
                case "3":   return LocalizationManager.FromStringID("menu.ultimateblitz_round") + " 21-30";
                case "4":   return LocalizationManager.FromStringID("menu.ultimateblitz_round") + " 31-40";
                case "5":   return LocalizationManager.FromStringID("menu.ultimateblitz_round") + " 41-50";
                case "6":   return LocalizationManager.FromStringID("menu.ultimateblitz_round") + " 51-60";
                case "7":   return LocalizationManager.FromStringID("menu.ultimateblitz_round") + " 61-70";
                case "8":   return LocalizationManager.FromStringID("menu.ultimateblitz_round") + " 71-80";
                case "9":   return LocalizationManager.FromStringID("menu.ultimateblitz_round") + " 81-90";
                case "10":  return LocalizationManager.FromStringID("menu.ultimateblitz_round") + " 91-100";
                default:    return "Undefined " + scenarioID; 
            }
        }

        public void DebugSkipProgression(Action<bool> callback, LevelType levelType = LevelType.SP_ADVENTURE, int scenarioID = 0, int missionID = 0, Difficulty difficulty = Difficulty.Normal)
        {
            // Forwards the target progression point to the profile; success arrives as a bool
            // through callback.
            Profile.DebugSkipProgressionTo(levelType, scenarioID, missionID, difficulty, callback);
        }
    }
}
