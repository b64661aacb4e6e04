/*
 * Mission row used inside dungeon slabs. It draws a boss frame bitmap in place of the inherited
 * background and repositions the inherited child controls. Starting a game checks that the mission
 * is unlocked at the scenario's difficulty and that the scenario has not expired. It then stores
 * the selection in GameplayBridge's static fields and pushes team selection. Refreshing dims the
 * row when that difficulty is locked.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Util;
using UserInterface.Assets;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.BossDungeon.Controls;
using UserInterface.Menus.SOLO.WorldMap.Controls;
using UserInterface.Menus.TeamSelection;

namespace UserInterface.Menus.BossDungeon.Controls
{
	public class DungeonMissionItem : SoloMissionItem
	{
		private BitmapBase mc_bgFrame;

		public DungeonMissionItem()
		{
			// The inherited vector background is cleared so the frame bitmap becomes the visible
			// background.
			this.mc_background.Graphics.Clear();
			this.mc_bgFrame = new BitmapBase(menuWorldMap.worldMap_frame_boss);
			this.mc_bgFrame.Y = -3f;
			this.mc_bgFrame.Name = "mc_bgFrame";
			this.mc_background.AddChild(this.mc_bgFrame);
			this.list_enemies.X = 315f;
			this.btn_battle.X = 430f;
			this.tf_missionNum.X = 180f;
			this.tf_missionNum.TextColor = 10600446u;
			this.mc_lock.X = 460f;
			// Bounds are taken from the frame, so layout follows the bitmap size.
			this._bounds = this.mc_bgFrame.GetBounds(this);
		}

		protected override void StartGame()
		{
			// Unlocked is indexed by the scenario's difficulty.
			if (this.MissionVO.Unlocked[(int)this.ScenarioVO.Difficulty])
			{
				RootManager rootManager = (RootManager)base.Stage.GetChildByName(Global.RootName);
				GameplayBridge bridge = rootManager.GetBridge<GameplayBridge>();
				// A scenario whose time is at or before server time has expired. It shows an alert
				// and pops this menu instead of starting.
				if (this.ScenarioVO.ScenarioTime != null && (this.ScenarioVO.ScenarioTime.Value - bridge.Profile.GetServerTime()).TotalSeconds <= 0.0)
				{
					rootManager.UnknownAlert(false);
					rootManager.MenuStack.Pop();
					return;
				}
				// The selection is stored in GameplayBridge's static fields before TeamSelection
				// is pushed.
				GameplayBridge.LevelType = this.ScenarioVO.LevelType;
				GameplayBridge.ScenarioID = this.ScenarioVO.ScenarioID;
				GameplayBridge.MissionID = this.MissionVO.Mission;
				GameplayBridge.Difficulty = this.MissionVO.Difficulties[(int)this.ScenarioVO.Difficulty].Level;
				rootManager.ActiveGameMode = RootManager.MenuGameMode.DungeonBoss;
				rootManager.MenuStack.Push(typeof(TeamSelection.TeamSelection), null);
			}
		}

		protected override void RefreshDisplay()
		{
			base.RefreshDisplay();
			this.mc_disabled.Visible = false;
			// Two-digit mission numbers shift the label left. For example, "12" gives 163 and "7"
			// gives 180. int.Parse throws on a non-numeric Mission value.
			this.tf_missionNum.X = (float)((int.Parse(this.MissionVO.Mission) > 9) ? 163 : 180);
			if (this.MissionVO.Unlocked[(int)this.ScenarioVO.Difficulty])
			{
				this.list_enemies.Alpha = 1f;
				this.mc_bgFrame.Alpha = 1f;
				this.btn_battle.Alpha = 1f;
				this.tf_missionNum.Alpha = 1f;
				return;
			}
			// A locked difficulty dims the enemies, frame, button and number to 0.2 alpha.
			this.list_enemies.Alpha = 0.2f;
			this.mc_bgFrame.Alpha = 0.2f;
			this.btn_battle.Alpha = 0.2f;
			this.tf_missionNum.Alpha = 0.2f;
		}
	}
}
