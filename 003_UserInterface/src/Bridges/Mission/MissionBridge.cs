/*
 * Serves the single-player adventure screens with data about scenarios, missions, dialogs, rewards
 * and element matchups. It reads level data from the global MissionComponent and map data from
 * AdventureMapComponent, wraps them in view objects, and hands difficulty conversion to
 * GameplayBridge. Progress questions go to Profile, mostly under LevelType.SP_ADVENTURE. Most
 * public methods take scenario and mission IDs that default to UNASSIGNED_ID, and they then fall
 * back to GameplayBridge's current ScenarioID and MissionID. IDs are numeric strings counted from
 * 1, which the next and previous mission methods parse to integers. Which mission narratives have
 * been shown is kept as a list of keys in LocalStorageManager.
 */
using System;
using System.Collections.Generic;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Tutorial;
using UserInterface.Managers;
using Game;
using System.Linq;

namespace UserInterface.Bridges.Mission
{
    /// <summary>
    /// The MissionBridge class provides functions used to retrieve informations about 
    /// scenarios and missions.
    /// </summary>
    public class MissionBridge : Bridge
    {
        /// <summary>
        /// Used only to build DifficultyVOs. The current scenario, mission and difficulty are read
        /// through the GameplayBridge type itself.
        /// </summary>
        private GameplayBridge _gameplayBridge;
        /// <summary>
        /// Source of level data, scenario and mission counts, and rewards. Destroy sets it to null,
        /// so any method that uses it needs the bridge not to be destroyed yet.
        /// </summary>
        private MissionComponent _missionComponent;
        private AdventureMapComponent _adventureMapComponent;

        public MissionBridge(RootManager root) : base(root)
        {
            // Both components and the gameplay bridge are looked up once here and cached for the
            // bridge's lifetime.
            _missionComponent = Stage.World.GetGlobalComponent<MissionComponent>();
            _adventureMapComponent = Stage.World.GetGlobalComponent<AdventureMapComponent>();
            _gameplayBridge = Root.GetBridge<GameplayBridge>();
        }

        public override void Destroy()
        {
            // Only the mission component reference is released; the map component and gameplay
            // bridge references stay set.
            base.Destroy();
            _missionComponent = null;
        }

        /// <summary>
        /// Creates a MissionVO model.
        /// </summary>
        /// <param name="levelData"></param>
        /// <returns></returns>
        private MissionVO CreateMissionVO(LevelData levelData)
        {
            // Null level data is passed straight to the MissionVO constructor. Both branches below
            // then set Difficulties, so this method never leaves it null.
            var missionVO = new MissionVO(levelData);
            if (levelData != null)
            {
                // The component is given the level data before its difficulties are converted.
                _missionComponent.LoadLevelData(levelData);
                // The capacity is preset to the number of difficulties, giving one VO per entry in
                // the source order.
                missionVO.Difficulties = new List<DifficultyVO>(levelData.Difficulties.Count);

                foreach (var difficultyData in levelData.Difficulties)
                {
                    missionVO.Difficulties.Add(CreateDifficultyVO(difficultyData));
                }
            } 
            else
            {
                missionVO.Difficulties = new List<DifficultyVO>();
            }
            
            return missionVO;
        }

        /// <summary>
        /// Creates a DifficultyVO model.
        /// </summary>
        /// <param name="difficultyData"></param>
        /// <returns></returns>
        private DifficultyVO CreateDifficultyVO(DifficultyData difficultyData)
        {
            return _gameplayBridge.CreateDifficultyVO(difficultyData);
        }

        /// <summary>
        /// Create a ChampionVO with all the required informations.
        /// </summary>
        /// <param name="loadoutData"></param>
        /// <returns></returns>
        private ChampionVO CreateEnemyChampionVO(LoadoutData loadoutData)
        {
            // The hero definition is built from the loadout's champion ID and its zero-based tier
            // and level, and IsChampion is cleared on the resulting VO.
            var heroDef = Root.GameDataBase.MakeHeroDef(loadoutData.ChampionID, loadoutData.ZeroBasedTier, loadoutData.ZeroBasedLevel);
            return new ChampionVO(loadoutData.ChampionDef, heroDef, Root) { IsChampion = false };
        }

        /// <summary>
        /// Returns the number of playable scenarios.
        /// </summary>
        /// <returns></returns>
        public int GetScenarioCount()
        {
            // Only SP_ADVENTURE scenarios are counted; GetCurrentScenarioId,
            // GetCurrentScenarioIndex and GetNextMission use this as the upper bound.
            return _missionComponent.GetScenarioCount(LevelType.SP_ADVENTURE);
        }

        public string GetScenarioNameWithNum(string scenarioID)
        {
            // The raw ID is used as a prefix: for "3", the result is "3 " followed by the string
            // returned by GetScenarioName.
            return scenarioID + " " + GetScenarioName(scenarioID);
        }

        /// <summary>
        /// Returns the name of the scenario.
        /// </summary>
        /// <param name="scenarioID"></param>
        /// <returns></returns>
        public string GetScenarioName(string scenarioID = UNASSIGNED_ID)
        {
            if (scenarioID == UNASSIGNED_ID)
            {
                scenarioID = GameplayBridge.ScenarioID;
            }

            AdventureMapVO adventureMap = GetAdventureMapVO(scenarioID);
            if (adventureMap != null)
            {
                // The scenario's string ID comes from its adventure map data.
                return adventureMap.ScenarioStrID;
            }

            // When no adventure map exists for the scenario, a fixed fallback key is returned
            // instead of null.
            return "worldmap.board_1";
        }

        public int GetTier(string scenarioID)
        {
            // Counts how many of MEDIUM, HARD and EXTREME are unlocked on mission "1" of the
            // scenario, giving 0 to 3; EASY never adds. Each check is independent, so if MEDIUM
            // and HARD are unlocked but EXTREME is not, the tier is 2.
            int tier = 0;
            if (CheckScenarioMissionUnlock(scenarioID, "1", Difficulty.MEDIUM))
                tier++;
            if (CheckScenarioMissionUnlock(scenarioID, "1", Difficulty.HARD))
                tier++;
            if (CheckScenarioMissionUnlock(scenarioID, "1", Difficulty.EXTREME))
                tier++;
            return tier;
        }

        public bool CheckScenarioMissionUnlock(string scenarioID, string missionID, Difficulty difficulty)
        {
            return Profile.IsMissionUnlocked(LevelType.SP_ADVENTURE, scenarioID, missionID, difficulty);
        }

        public bool CheckScenarioMissionClear(string scenarioID, string missionID, Difficulty difficulty)
        {
            // A mission counts as cleared at a difficulty when the enum value one above it is
            // unlocked; for example, clearing EASY is read as MEDIUM being unlocked.
            return Profile.IsMissionUnlocked(LevelType.SP_ADVENTURE, scenarioID, missionID, difficulty + 1);
        }

        public Difficulty GetScenarioHighestUnlockedDifficulty(string scenarioID)
        {
            return Profile.GetScenarioHighestUnlockedDifficulty(LevelType.SP_ADVENTURE, scenarioID);
        }

        /// <summary>
        /// Returns wether the player has already a next scenario to complete or not.
        /// </summary>
        /// <returns></returns>
        public bool HasNextScenario()
        {
            // The index is zero-based while the count is a total. With 5 scenarios and scenario 3
            // the highest unlocked, the index is 2, and 2 + 1 = 3 < 5 gives true.
            return GetCurrentScenarioIndex() + 1 < GetScenarioCount();
        }
        
        public bool IsScenarioCleared(string scenarioID)
        {
            return Profile.IsScenarioCleared(LevelType.SP_ADVENTURE, scenarioID);
        }

        /// <summary>
        /// Returns wether the scenario is unlocked or not.
        /// </summary>
        /// <param name="scenarioID"></param>
        /// <returns></returns>
        public bool IsScenarioUnlocked(string scenarioID)
        {
            // A scenario counts as unlocked when its first mission is unlocked at EASY.
            return Profile.IsMissionUnlocked(LevelType.SP_ADVENTURE, scenarioID, "1", Difficulty.EASY);
        }

        /// <summary>
        /// Returns the number of missions within a scenario.
        /// </summary>
        /// <param name="scenarioID"></param>
        /// <returns></returns>
        public int GetScenarioMissionCount(string scenarioID = UNASSIGNED_ID)
        {
            if (scenarioID == UNASSIGNED_ID)
            {
                scenarioID = GameplayBridge.ScenarioID;
            }

            return _missionComponent.GetScenarioMissionCount(LevelType.SP_ADVENTURE, scenarioID);
        }

        public bool IsMissionClaimable(string scenarioID, string mission, Game.Difficulty diff)
        {
            // A mission must both be claimable and not yet claimed at that difficulty.
            return Profile.IsMissionClaimable(scenarioID, mission, diff) && !Profile.IsMissionClaimed(scenarioID, mission, diff);
        }

        /// <summary>
        /// Returns the MissionVO corresponding to the provided scenarioID and missionID.
        /// </summary>
        /// <param name="scenarioID"></param>
        /// <param name="missionID"></param>
        /// <returns></returns>
        public MissionVO GetMission(string scenarioID = UNASSIGNED_ID, string missionID = UNASSIGNED_ID)
        {
            if (scenarioID == UNASSIGNED_ID)
            {
                scenarioID = GameplayBridge.ScenarioID;
            }

            if (missionID == UNASSIGNED_ID)
            {
                missionID = GameplayBridge.MissionID;
            }

            // When no level matches, the null result still yields a MissionVO with an empty
            // difficulty list, through CreateMissionVO.
            var mission = _missionComponent.GetLevelData(LevelType.SP_ADVENTURE, scenarioID, missionID);
            return CreateMissionVO(mission);
        }

        /// <summary>
        /// Returns the MissionVO of the next mission.
        /// </summary>
        /// <returns></returns>
        public MissionVO GetNextMission(string scenarioID = UNASSIGNED_ID, string missionID = UNASSIGNED_ID)
        {
            if (scenarioID == UNASSIGNED_ID)
            {
                scenarioID = GameplayBridge.ScenarioID;
            }

            if (missionID == UNASSIGNED_ID)
            {
                missionID = GameplayBridge.MissionID;
            }

            // This is checked again after defaulting, because GameplayBridge's own IDs may also be
            // unassigned.
            if (scenarioID == UNASSIGNED_ID || missionID == UNASSIGNED_ID)
            {
                return null;
            }

            // Convert.ToInt32 throws on IDs that are not numeric, so both IDs must be integer
            // strings here.
            var _missionID = Convert.ToInt32(missionID);
            var scenarioIndex = Convert.ToInt32(scenarioID);
            _missionID = _missionID + 1;
            // The bound is GetScenarioMissionCount() with no argument, which is the mission count
            // of GameplayBridge's current scenario. With 7 missions, scenario "2" mission "7"
            // becomes scenario 3 mission 1.
            if (_missionID > GetScenarioMissionCount())
            {
                _missionID = 1;
                scenarioIndex = scenarioIndex + 1;
            }

            missionID = _missionID.ToString();
            scenarioID = scenarioIndex.ToString();

            // Stepping past the last scenario means there is no next mission. With 5 scenarios,
            // moving on from mission 7 of scenario 5 gives 6, and the method returns null.
            if (scenarioIndex > GetScenarioCount())
            {
                return null;
            }

            var mission = _missionComponent.GetLevelData(LevelType.SP_ADVENTURE, scenarioID, missionID);
            
            return CreateMissionVO(mission);
        }

        /// <summary>
        /// Returns a list of DialogVO for the provided mission.
        /// </summary>
        /// <param name="scenarioID"></param>
        /// <param name="missionID"></param>
        /// <param name="dialogTrigger"></param>
        /// <returns></returns>
        public List<DialogVO> GetMissionDialogs(string scenarioID = UNASSIGNED_ID, string missionID = UNASSIGNED_ID, DialogComponent.DialogTrigger dialogTrigger = DialogComponent.DialogTrigger.ON_START)
        {
            if (scenarioID == UNASSIGNED_ID)
            {
                scenarioID = GameplayBridge.ScenarioID;
            }

            if (missionID == UNASSIGNED_ID)
            {
                missionID = GameplayBridge.MissionID;
            }

            var mission = _missionComponent.GetLevelData(LevelType.SP_ADVENTURE, scenarioID, missionID);

            var returnList = new List<DialogVO>();

            if (mission != null && mission.Difficulties != null)
            {
                // Dialogs are always taken from the EASY difficulty entry, whatever difficulty is
                // being played.
                var difficulty = mission.Difficulties.FirstOrDefault(diff => diff.Level == Difficulty.EASY);
                if (difficulty != null && difficulty.DialogMission != null)
                {
                    foreach (var dialogMission in difficulty.DialogMission)
                    {
                        // Only dialog groups with the requested trigger are used, and each
                        // dialog's VO copies its group's IsBoss flag.
                        if (dialogMission.TriggerType == dialogTrigger)
                        {
                            foreach(var dialog in dialogMission.DialogList)
                            {
                                var dialogVO = new DialogVO(dialog);
                                dialogVO.IsBoss = dialogMission.IsBoss;
                                returnList.Add(dialogVO);
                            }
                        }
                    }
                }
            }
            // The list is empty when the mission, its EASY entry or matching dialogs are missing.
            return returnList;
        }

        public bool HasNewDialog(string scenarioID = UNASSIGNED_ID, string missionID = UNASSIGNED_ID)
        {
            // This is the list of narrative keys already marked as shown by UpdateDialogFlag.
            List<string> soloNarratives = LocalStorageManager.GetData<List<string>>(LocalStorageManager.KEY_SOLO_EXPOSED_NARRATIVE);

            if (scenarioID == UNASSIGNED_ID)
            {
                scenarioID = GameplayBridge.ScenarioID;
            }

            if (missionID == UNASSIGNED_ID)
            {
                missionID = GameplayBridge.MissionID;
            }

            var tutorialBridge = Root.GetBridge<TutorialBridge>();
            // While a tutorial runs, every mission reports a new dialog, whatever storage holds.
            if (tutorialBridge.IsTutorialRunning)
            {
                return true;
            }

            // The key is the level type name, scenario and mission joined by underscores; scenario
            // "2", mission "3" gives "SP_ADVENTURE_2_3".
            return !soloNarratives.Contains(LevelType.SP_ADVENTURE.ToString() + "_" + scenarioID + "_" + missionID);
        }

        public void UpdateDialogFlag(string scenarioID = UNASSIGNED_ID, string missionID = UNASSIGNED_ID)
        {
            if (scenarioID == UNASSIGNED_ID)
            {
                scenarioID = GameplayBridge.ScenarioID;
            }

            if (missionID == UNASSIGNED_ID)
            {
                missionID = GameplayBridge.MissionID;
            }

            List<string> soloNarratives = LocalStorageManager.GetData<List<string>>(LocalStorageManager.KEY_SOLO_EXPOSED_NARRATIVE);

            // This uses the same key format as HasNewDialog. The key is added and storage saved
            // only the first time, so repeated calls neither duplicate the entry nor write again.
            if (!soloNarratives.Contains(LevelType.SP_ADVENTURE.ToString() + "_" + scenarioID + "_" + missionID))
            {
                soloNarratives.Add(LevelType.SP_ADVENTURE.ToString() + "_" + scenarioID + "_" + missionID);
                LocalStorageManager.SetData<List<string>>(LocalStorageManager.KEY_SOLO_EXPOSED_NARRATIVE, soloNarratives);
                LocalStorageManager.Save();
            }
        }

        public AdventureMapVO GetAdventureMapVO(string scenarioId)
        {
            AdventureMapData adventureMapData = _adventureMapComponent.GetAdventureMapData(scenarioId);
            if (adventureMapData == null)
            {
                // A null result tells GetScenarioName to use its fallback key.
                return null;
            }
            AdventureMapVO adventureMapVO = new AdventureMapVO(adventureMapData);
            return adventureMapVO;
        }

        public DialogVO GetAdvertisementDialogFromHeroID(string heroID)
        {
            // Only hero IDs containing this text, in any letter case, get an advertisement dialog;
            // every other hero yields null.
            if (heroID.ToLower().Contains("psykomancer"))
            {
                return GetAdvertisementDialogFromCharacter("Dr. Dendryte");
            }

            return null;
        }

        public DialogVO GetAdvertisementDialogFromCharacter(string character)
        {
            var newDialog = new DialogComponent.Dialog
            {
                Character = character
            };
           
            // If no key matches, FirstOrDefault returns a default key/value pair whose Value is
            // null, and the check below turns that into a null result.
            newDialog.CharacterObj          = Stage.World.GetGlobalComponent<DialogComponent>().CharacterDefinitions.FirstOrDefault(x => x.Key == character).Value;
            newDialog.PortraitAlign         = DialogComponent.DialogAlign.RIGHT;

            if (newDialog.CharacterObj == null)
                return null;

            return new DialogVO(newDialog);
        }

        public MissionVO GetPrevMission(string scenarioID = UNASSIGNED_ID, string missionID = UNASSIGNED_ID)
        {
            if (scenarioID == UNASSIGNED_ID)
            {
                scenarioID = GameplayBridge.ScenarioID;
            }

            if (missionID == UNASSIGNED_ID)
            {
                missionID = GameplayBridge.MissionID;
            }

            // Steps back one mission. Going back from mission 1 wraps to mission 7 of the previous
            // scenario, a fixed number, whereas GetNextMission looks its count up. So 3/1 becomes
            // 2/7, while 1/1 becomes 0/7 and returns null.
            var _missionID = Convert.ToInt32(missionID);
            var scenarioIndex = Convert.ToInt32(scenarioID);
            _missionID = _missionID - 1;
            if (_missionID == 0)
            {
                _missionID = 7;
                scenarioIndex = scenarioIndex - 1;
            }

            missionID = _missionID.ToString();
            scenarioID = scenarioIndex.ToString();


            if (scenarioIndex == 0)
            {
                return null;
            }

            var mission = _missionComponent.GetLevelData(LevelType.SP_ADVENTURE, scenarioID, missionID);

            return CreateMissionVO(mission);
        }

        /// <summary>
        /// Returns the DifficultyVO corresponding to the provided parameters.
        /// </summary>
        /// <param name="scenarioID"></param>
        /// <param name="missionID"></param>
        /// <param name="difficulty"></param>
        /// <returns></returns>
        public DifficultyVO GetDifficulty(string scenarioID = UNASSIGNED_ID, string missionID = UNASSIGNED_ID, Difficulty difficulty = Difficulty.EASY)
        {
            if (scenarioID == UNASSIGNED_ID)
            {
                scenarioID = GameplayBridge.ScenarioID;
            }

            if (missionID == UNASSIGNED_ID)
            {
                missionID = GameplayBridge.MissionID;
            }

            // The whole MissionVO is built first, and then the entry for the requested difficulty
            // is picked from it.
            return GetDifficulty(GetMission(scenarioID, missionID), difficulty);
        }
        /// <summary>
        /// Returns the ID of the scenario.
        /// </summary>
        /// <returns></returns>
        public string GetCurrentScenarioId()
        {
            // Scans scenarios 1 to count and keeps the highest unlocked one, not the first. It
            // returns "0" when none is unlocked; with scenarios 1 to 3 unlocked out of 5, it
            // returns "3".
            int currentScenarioIndex = 0;
            int scenarioCount = GetScenarioCount();
            for (int i = 1; i <= scenarioCount; i++)
            {
                currentScenarioIndex = IsScenarioUnlocked(i.ToString()) ? i : currentScenarioIndex;
            }
            return currentScenarioIndex.ToString();
        }

        /// <summary>
        /// Returns the id of the campaign scenario 
        /// </summary>
        /// <returns></returns>
        public int GetCurrentScenarioIndex()
        {
            int currentScenarioIndex = 0;
            int scenarioCount = GetScenarioCount();
            for (int i = 1; i <= scenarioCount; i++)
            {
                currentScenarioIndex = IsScenarioUnlocked(i.ToString()) ? i : currentScenarioIndex;
            }
            // The same scan as GetCurrentScenarioId, minus one for a zero-based index, so none
            // unlocked gives -1 and scenarios 1 to 3 unlocked gives 2.
            return currentScenarioIndex - 1;
        }

        /// <summary>
        /// Sends a request to unlock the scenario next to the current one and passes the response to the callback
        /// </summary>
        public void UnlockNextScenarioRequest(Action<UserInterfaceRequestResponse> callback)
        {
            int currentScenarioIndex = GetCurrentScenarioIndex();
            // The profile receives GetCurrentScenarioIndex() + 1 together with EASY. With
            // scenarios 1 to 3 unlocked, the index is 2 and 3 is passed.
            Profile.UnlockScenarioWithCallback(LevelType.SP_ADVENTURE, currentScenarioIndex + 1, Difficulty.EASY, callback);
        }

        /// <summary>
        /// Returns a DifficultyVO corresponding to the provided parameters.
        /// </summary>
        /// <param name="mission"></param>
        /// <param name="difficulty"></param>
        /// <returns></returns>
        public DifficultyVO GetDifficulty(MissionVO mission, Difficulty difficulty = Difficulty.EASY)
        {
            List<DifficultyVO> difficulties = mission.Difficulties;
            // Returns null when the VO has no difficulty list or no entry at that level; mission
            // itself must not be null.
            return difficulties == null ? null : difficulties.FirstOrDefault(diff => diff.Level == difficulty);
        }

        public List<ChampionVO> GetMissionLoadout()
        {
            var loadout = new List<ChampionVO>();

            if (GameplayBridge.ScenarioID == UNASSIGNED_ID || GameplayBridge.MissionID == UNASSIGNED_ID)
            {
                // With no current scenario or mission, an empty loadout is returned without
                // touching the mission component.
                return loadout;
            }

            var missionVO = GetMission(GameplayBridge.ScenarioID, GameplayBridge.MissionID);
            
            // The current GameplayBridge difficulty picks the entry, and difficultyVO is used
            // directly below, so the current mission must have that difficulty.
            var difficultyVO = GetDifficulty(missionVO, GameplayBridge.Difficulty);
            
            for (int i = 0; i < difficultyVO.LoadoutVO.Count(); i++)
            {
                loadout.Add(GetEnemy(difficultyVO, i));
            }
            
            return loadout;
        }

        /// <summary>
        /// Returns the ChampionVO of the enemy at the provided index.
        /// </summary>
        /// <param name="difficulty"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public ChampionVO GetEnemy(DifficultyVO difficulty, int index)
        {
            // An empty loadout gives null for any index; otherwise index must lie within the list.
            if (difficulty.LoadoutVO.Count() == 0)
            {
                return null;
            }
            
            return difficulty.LoadoutVO[index];
        }

        /// <summary>
        /// Returns a list of all the rewards.
        /// </summary>
        /// <returns></returns>
        public List<LevelRewardData> GetRewards()
        {
            // A null reward list from the component becomes an empty list, so the filtering
            // helpers below can always run Where on the result.
            return _missionComponent.Rewards ?? new List<LevelRewardData>();
        }

        /// <summary>
        /// Returns a list of all the rewards of the provided type.
        /// </summary>
        /// <param name="rewardType"></param>
        /// <returns></returns>
        public List<LevelRewardData> GetRewardsByType(string rewardType)
        {
            return GetRewards().Where(reward => reward.GetRewardType() == rewardType).ToList();
        }

        /// <summary>
        /// Returns a list of all the rewards of the provided types.
        /// </summary>
        /// <param name="rewardTypes"></param>
        /// <returns></returns>
        public List<LevelRewardData> GetRewardsByTypes(params string[] rewardTypes)
        {
            // A reward matches when its type equals any of the given types; with no types given,
            // nothing matches.
            return GetRewards().Where(reward => rewardTypes.Contains(reward.GetRewardType())).ToList();
        }

        /// <summary>
        /// Returns the first reward with the provided ID.
        /// </summary>
        /// <param name="rewardId"></param>
        /// <returns></returns>
        public LevelRewardData GetRewardById(string rewardId)
        {
            // Returns null when no reward has that ID.
            return GetRewards().FirstOrDefault(reward => reward.Id == rewardId);
        }

        /// <summary>
        /// Returns a list of the rewards with the provided ids.
        /// </summary>
        /// <param name="hasAmount">If set to true, the method will return only the ones with an amount greater than 0.</param>
        /// <param name="rewardIds"></param>
        /// <returns></returns>
        public List<LevelRewardData> GetRewardsByIDs(bool hasAmount, params string[] rewardIds)
        {
            if (hasAmount)
            {
                // Rewards with an amount of zero or less are skipped before the ID test.
                return GetRewards().Where(reward => reward.Amount > 0 && rewardIds.Contains(reward.Id)).ToList();
            }
            else
            {
                // This resolves to the params-only overload, which applies no amount filter.
                return GetRewardsByIDs(rewardIds);
            }
        }

        /// <summary>
        /// Returns a list of the rewards with the provided ids.
        /// </summary>
        /// <param name="rewardIds"></param>
        /// <returns></returns>
        public List<LevelRewardData> GetRewardsByIDs(params string[] rewardIds)
        {
            return GetRewards().Where(reward => rewardIds.Contains(reward.Id)).ToList();
        }

        /// <summary>
        /// Returns the elements recommended against the provided loadout.
        /// </summary>
        /// <param name="loadout"></param>
        /// <returns></returns>
        public List<Element> GetRecommendedElements(List<ChampionVO> loadout)
        {
            // Reduces the loadout to its distinct elements, then computes counters for that set.
            return GetRecommendedElements(GetUniqueElements(loadout));
        }

        /// <summary>
        /// Returns the distinct elements of the provided loadout.
        /// </summary>
        /// <param name="loadout"></param>
        /// <returns></returns>
        public List<Element> GetUniqueElements(List<ChampionVO> loadout)
        {
            var ret = new List<Element>();
            loadout.ForEach(vo =>
            {
                // Null champions are skipped, and the first-seen order of elements is kept.
                if (vo != null && !ret.Contains(vo.Element))
                {
                    ret.Add(vo.Element);
                }
            });
            return ret;
        }

        /// <summary>
        /// Returns the elements recommended against the provided elements.
        /// </summary>
        /// <param name="targetList"></param>
        /// <returns></returns>
        public List<Element> GetRecommendedElements(List<Element> targetList)
        {
            var counterList = new List<Element>();
            // With more than one target, DARK and LIGHT are dropped first and the remaining count
            // decides the result. If only DARK and LIGHT were given, or four or more elements
            // remain, the list stays empty.
            if (targetList.Count > 1)
            {
                targetList = targetList.Where(element => element != Element.DARK && element != Element.LIGHT).ToList();
                switch (targetList.Count)
                {
                    case 1:
                        counterList.Add(GetRecommendedElement(targetList[0]));
                        break;
                    case 2:
                        // Two elements give a recommendation only when one counters the other, and
                        // that counter is returned. For Fire and WATER, WATER counters Fire, so
                        // WATER is recommended; a pair where neither counters the other yields
                        // nothing.
                        if (GetRecommendedElement(targetList[0]) == targetList[1])
                        {
                            counterList.Add(targetList[1]);
                        }
                        else if (GetRecommendedElement(targetList[1]) == targetList[0])
                        {
                            counterList.Add(targetList[0]);
                        }
                        break;
                    case 3:
                        // With three elements, each one's counter is added, so Fire, WATER and
                        // NATURE give WATER, NATURE and Fire.
                        targetList.ForEach(element => counterList.Add(GetRecommendedElement(element)));
                        break;
                }
            }
            else if (targetList.Count == 1)
            {
                // A single target, including DARK or LIGHT, is countered directly; an empty target
                // list gives an empty result.
                counterList.Add(GetRecommendedElement(targetList[0]));
            }
            return counterList;
        }

        /// <summary>
        /// Returns the element recommended against the provided element.
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public Element GetRecommendedElement(Element target)
        {
            // Fire, WATER and NATURE counter each other in a cycle, DARK and LIGHT counter each
            // other, NEUTRAL maps to itself, and any other element gives Element.None.
            Element recommended = Element.None;
            switch (target)
            {
                case Element.Fire:
                    recommended = Element.WATER;
                    break;
                case Element.WATER:
                    recommended = Element.NATURE;
                    break;
                case Element.NATURE:
                    recommended = Element.Fire;
                    break;
                case Element.LIGHT:
                    recommended = Element.DARK;
                    break;
                case Element.DARK:
                    recommended = Element.LIGHT;
                    break;
                case Element.NEUTRAL:
                    recommended = Element.NEUTRAL;
                    break;
            }
            return recommended;
        }
    }
}
