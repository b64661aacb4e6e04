/*
 * Picks a loading-screen hint for the current or pre-mission level and wraps it in a LoadingHintVO
 * for the UI. GetLoadingHint reads the level's hint id list from MissionComponent, chooses one id
 * at random and looks its data up in the game database. A missing prerequisite or an empty id list
 * falls back to one built-in hint. GetLoadingHintById and the debug helpers read the database
 * directly.
 */
using System;
using System.Linq;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Lore.VO;
using UserInterface.Bridges.Gameplay;
using UserInterface.Managers;

namespace UserInterface.Bridges.Lore
{
    public class LoadingHintsBridge : Bridge
    {
        public LoadingHintsBridge(RootManager root) : base(root)
        {
        }

        public LoadingHintVO GetLoadingHint(bool isFromPreMissionState = false)
        {
            var missionComponent = Stage?.World?.GetGlobalComponent<MissionComponent>();
            var playerProfileComponent = Stage?.World?.GetProfile();

            // All these checks run whatever the flag is, so a missing pre-mission state or an
            // unassigned gameplay scenario or mission sends either path to the built-in hint.
            if (missionComponent == null ||
                playerProfileComponent == null ||
                playerProfileComponent.PreMissionState == null ||
                Root.GameDataBase == null ||
                GameplayBridge.ScenarioID == null ||
                GameplayBridge.ScenarioID == UNASSIGNED_ID ||
                GameplayBridge.MissionID == UNASSIGNED_ID ||
                GameplayBridge.MissionID == null)
            {
                return GetHardcodedLoadingHint();
            }

            // The flag picks which level's hint list is used: the profile's stored pre-mission
            // level or the level the gameplay bridge currently holds. A level with no data yields
            // null here.
            var loadingHintsIds = isFromPreMissionState
                ? missionComponent
                    .GetLevelData(playerProfileComponent.PreMissionState.LevelType,
                        playerProfileComponent.PreMissionState.Scenario,
                        playerProfileComponent.PreMissionState.Mission)?.LoadingHintId
                : missionComponent
                    .GetLevelData(GameplayBridge.LevelType,
                        GameplayBridge.ScenarioID,
                        GameplayBridge.MissionID)?.LoadingHintId;

            if (loadingHintsIds == null || loadingHintsIds.Count == 0)
            {
                return GetHardcodedLoadingHint();
            }

            var randomIndex = Root.Random.Next(0, loadingHintsIds.Count);
            // The clamp caps the index at the last element, so with three ids any drawn value
            // above 2 would still read index 2.
            var chosenHintId = loadingHintsIds[Math.Min(randomIndex, loadingHintsIds.Count - 1)];
            // A lookup that finds no data still yields a VO, with every field left unset.
            return new LoadingHintVO(Root.GameDataBase.GetLoadingHintData(chosenHintId));
        }

        public LoadingHintVO GetLoadingHintById(string loadingHintId)
        {
            // Falls back only when the database has no entry for the id. The lookup is then
            // repeated to build the VO.
            if (Root.GameDataBase.GetLoadingHintData(loadingHintId) != null)
            {
                return new LoadingHintVO(Root.GameDataBase.GetLoadingHintData(loadingHintId));
            }

            return GetHardcodedLoadingHint();;
        }


        /// <summary>
        /// Built-in hint used whenever real data is unavailable. Its title key already carries the
        /// loadingHints. prefix, matching how the VO constructor prefixes titles. The subtitle and
        /// description keys are left bare because LoadingHintVO adds the prefix when they are read;
        /// e.g. GetSubTitle(0) returns loadingHints.train_subtitle_1.
        /// </summary>
        private LoadingHintVO GetHardcodedLoadingHint()
        {
            var uiDebugLabel = "train";
            return new LoadingHintVO()
            {
                Id = "PowerUp",
                TitleStrId = $"loadingHints.{uiDebugLabel}_title",
                SubTitle1 = $"{uiDebugLabel}_subtitle_1",
                SubTitle2 = $"{uiDebugLabel}_subtitle_2",
                SubTitle3 = $"{uiDebugLabel}_subtitle_3",
                SubDesc1 = $"{uiDebugLabel}_desc_1",
                SubDesc2 = $"{uiDebugLabel}_desc_2",
                SubDesc3 = $"{uiDebugLabel}_desc_3",
                Image1 = "loadingHint_powerup_01_sa.png",
                Image2 = "loadingHint_powerup_02_sa.png",
                Image3 = "loadingHint_powerup_03_sa.png",
            };
        }

        /// Debug helpers

        public int DebugGetLoadingHintCount()
        {
            return Root.GameDataBase.LoadingHints.Count;
        }

        public LoadingHintVO DebugGetLoadingHintFromIndex(int index)
        {
            // An index past the end makes ElementAtOrDefault return the default element. If that
            // element is null, the VO comes back with no fields set.
            return new LoadingHintVO(Root.GameDataBase.LoadingHints.ElementAtOrDefault(index));
        }
    }
}
