/*
 * Mission row for the tower mode. It adds two hidden completion icons to the solo mission row,
 * shows a mission number, and swaps the battle button for those icons once the mission is
 * completed at the scenario's current difficulty. Starting a game writes the scenario, mission and
 * difficulty level into GameplayBridge, then switches the root manager to tower mode and pushes
 * the team selection menu. The fast access region maps the two icon fields to integer tokens and
 * reads or writes them by token.
 */
using UserInterface.Components;
using UserInterface.Assets;
using UserInterface.Managers;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Menus.SOLO.WorldMap.Controls;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;

namespace UserInterface.Menus.Tower.Controls
{
    public class TowerMissionItem : SoloMissionItem, Ixtarex.Aspects.IFastAccess
    {
        private BitmapBase mc_completed;
        private BitmapBase mc_completedCheck;
        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Both icons share the same position, scale and alpha, so they overlay each other. They
        /// stay hidden until RefreshDisplay marks the mission completed.
        /// </summary>
        public TowerMissionItem()
        {
            mc_completed = new BitmapBase(menuMissions.mission_icon_completed);
            mc_completed.Name = "mc_completed";
            mc_completed.Center();
            mc_completed.X = 890f;
            mc_completed.Y = 80f;
            mc_completed.ScaleX = mc_completed.ScaleY = 0.8f;
            mc_completed.Alpha = 0.7f;
            mc_completed.Visible = false;
            AddChild(mc_completed);

            mc_completedCheck = new BitmapBase(menuMissions.mission_icon_completed_02);
            mc_completedCheck.Name = "mc_completedCheck";
            mc_completedCheck.Center();
            mc_completedCheck.X = 890f;
            mc_completedCheck.Y = 80f;
            mc_completedCheck.ScaleX = mc_completedCheck.ScaleY = 0.8f;
            mc_completedCheck.Alpha = 0.7f;
            mc_completedCheck.Visible = false;
            AddChild(mc_completedCheck);
            // Widens the inherited number field to fit the label built in RefreshDisplay.
            tf_missionNum.Width = 90f;
        }

        protected override void StartGame()
        {
            // Nothing happens unless the mission is unlocked and not yet completed at the
            // difficulty currently selected on the scenario.
            if (MissionVO.Unlocked[(int)ScenarioVO.Difficulty]
                && !MissionVO.IsCompleted[(int)ScenarioVO.Difficulty])
            {
                RootManager rootMng = Stage.GetChildByName(Config.Global.RootName) as RootManager;
                // Copies the ids and the chosen difficulty's level into static GameplayBridge
                // fields before the mode switch and the menu push.
                Bridges.Gameplay.GameplayBridge.ScenarioID = ScenarioVO.ScenarioID;
                Bridges.Gameplay.GameplayBridge.MissionID = MissionVO.Mission;
                Bridges.Gameplay.GameplayBridge.Difficulty = MissionVO.Difficulties[(int)ScenarioVO.Difficulty].Level;

                rootMng.ActiveGameMode = RootManager.MenuGameMode.Tower;
                rootMng.MenuStack.Push(typeof(TeamSelection.TeamSelection));
            }
        }

        protected override void RefreshDisplay()
        {
            base.RefreshDisplay();

            // Missions are numbered ten per scenario: scenario "3" with mission "4" gives (3 - 1)
            // * 10 + 4 = 24, shown as "24.". Both strings must parse as integers or int.Parse
            // throws.
            int missionNum = ((int.Parse(MissionVO.Scenario) - 1) * 10) + int.Parse(MissionVO.Mission);
            tf_missionNum.Text = missionNum + ".";

            bool isMissionCompleted = MissionVO.IsCompleted[(int)ScenarioVO.Difficulty];
            // Completion is checked at the current difficulty: a completed mission hides the
            // battle button and shows both icons, otherwise the reverse.
            btn_battle.Visible = !isMissionCompleted;
            mc_completed.Visible = isMissionCompleted;
            mc_completedCheck.Visible = isMissionCompleted;
        }

        #region Fast access
        /// <summary>
        /// A nonzero level is forwarded with one less to the inherited handler. At level 0, token 1
        /// or 2 assigns the matching icon field and any other token throws FastAccessException.
        /// </summary>
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value) { if (level != 0) { __n93c51a8a61f0a7dde6eca4fe(token, level - 1, value); return; } switch(token){ case 1 : this.mc_completed = (UserInterface.Components.BitmapBase)value; break; case 2 : this.mc_completedCheck = (UserInterface.Components.BitmapBase)value; break; default: throw new Ixtarex.Aspects.FastAccessException(token); } }
        object Ixtarex.Aspects.IFastAccess.GetFastValue(int token, int level) { if (level != 0) { return __n7e112281d370f3d69a0cd4d1(token, level - 1); } switch(token){ case 1 : return (this.mc_completed); case 2 : return (this.mc_completedCheck); default: throw new Ixtarex.Aspects.FastAccessException(token); } }
        /// <summary>
        /// Under a type-wide lock, the name-to-token map is built on first use. On a hit, level is
        /// ORed into bits 24 and up, so mc_completedCheck at level 1 gives 0x2 | 0x1000000. On a
        /// miss the lookup defers to SoloMissionItem.alm with level + 1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static int ahx(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) { if (__FastAccessMap == null) __FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>(2) { [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Tower.Controls.TowerMissionItem",  "mc_completed")] = 0x1 , [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Tower.Controls.TowerMissionItem",  "mc_completedCheck")] = 0x2  }; int token; if (!__FastAccessMap.TryGetValue(fastTokenKey, out token)) token = SoloMissionItem.alm(fastTokenKey, level + 1); else token |= level << 24; return token; }
        #endregion
    }
}
