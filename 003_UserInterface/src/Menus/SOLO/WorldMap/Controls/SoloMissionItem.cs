/*
 * Draws one row of the solo world map for a mission: a tinted background, the mission number,
 * portraits of the enemy loadout, a battle button showing an energy cost, and a lock overlay.
 * Assigning MissionVO drives everything. It first refills the enemy list, then sets the button
 * cost, the text and the lock state, all read at the index given by ScenarioVO.Difficulty, so
 * ScenarioVO must be set before MissionVO. Tapping the battle button, which listens only while the
 * row is on stage, copies the scenario, mission and difficulty level into GameplayBridge and
 * pushes the team selection menu.
 */
using System;
using UserInterface.Managers;
using UserInterface.Config;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonButtons;
using UserInterface.Assets;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Menus.TeamSelection;

using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using static Ixtarex.Engine.UI.Controls.ListView;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface.Menus.SOLO.WorldMap.Controls
{
	public class SoloMissionItem : Sprite
	{
		protected Rectangle _bounds;
		
		public ScenarioVO ScenarioVO;
		
		private MissionVO _missionVO;
		public MissionVO MissionVO {
			get { return _missionVO; }
			// The data refresh runs before the display refresh; both dereference ScenarioVO, so
			// assigning with ScenarioVO still null throws.
			set {
				_missionVO= value;
				RefreshData();
				RefreshDisplay();
			}
		}
		
		// components
		protected ListBase list_enemies;
		protected ActionButton btn_battle;
		protected TextBase tf_missionNum;
		protected Sprite mc_disabled;
		protected Sprite mc_lock;
		
		// Raw components
		protected Sprite mc_background;
		
		// Constructor
		public SoloMissionItem()
		{
			mc_background= new Sprite();
			// Two fills make up the background: a 162-high panel plus a 7-high strip under it,
			// giving a total height of 169 that later layout halves.
			mc_background.Graphics.BeginFill(Color32.FromARGB(0x991D1C2C));
			mc_background.Graphics.DrawRect(new Rectangle(0, 0, 877, 162));
			mc_background.Graphics.EndFill();
			
			mc_background.Graphics.BeginFill(Color32.FromARGB(0xFF99A6C4));
			mc_background.Graphics.DrawRect(new Rectangle(0, 162, 877, 7));
			mc_background.Graphics.EndFill();
			
			mc_background.Name= "mc_background";
			mc_background.MouseEnabled= false;
			mc_background.X= 118;
			AddChild(mc_background);
			
			// list_enemies
			list_enemies= new ListBase();
			list_enemies.Name= "list_enemies";
			list_enemies.MouseEnabled= false;
			list_enemies.MouseChildren= false;
			list_enemies.MaxSelectableItems= 0;
			list_enemies.CreateItemFunction= EnemiesItemCreateFunction;
			list_enemies.X= 295;
			list_enemies.Y= 104;
			AddChild(list_enemies);
			
			// tf_missionNum
			tf_missionNum= new TextBase();
			tf_missionNum.MouseEnabled= false;
			tf_missionNum.Name= "tf_missionNum";
			tf_missionNum.X= 140;
			// Background height is 169, so the number is placed at Y 84.5.
			tf_missionNum.Y= mc_background.Height * 0.5f;
			tf_missionNum.FontName= "LatinTitle";
			tf_missionNum.FontSize= 80;
			tf_missionNum.TextColor= 0xEAECF6;
			tf_missionNum.Width= 490;
			tf_missionNum.Align = TextFormatAlign.Left;
			AddChild(tf_missionNum);
			
			// btn_battle
			btn_battle= new ActionButton("Energy");
			btn_battle.Name= "btn_battle";
			btn_battle.X= 840;
			// Centers the button on the 169-high background and lifts it 2 pixels: 84.5 minus half
			// the button height minus 2.
			btn_battle.Y= mc_background.Height * 0.5f -  btn_battle.Height * 0.5f - 2;
			btn_battle.Textfield.Filters= new Filter[] { new GlowFilter(Color32.FromARGB(0x66000000), 6, 6, 2, false) };
			btn_battle.MouseChildren= false;
			btn_battle.SfxTouchEnd= "sfx_ui_general_button_confirm";
			AddChild(btn_battle);
			
			// mc_disabled
			mc_disabled= new Sprite();
			mc_disabled.Name= "mc_disabled";
			mc_disabled.X= 118;
			mc_disabled.Graphics.BeginFill(Color32.FromARGB(0xD9282A35));
			mc_disabled.Graphics.DrawRect(new Rectangle(0, 0, 877, 169));
			mc_disabled.Graphics.EndFill();
			AddChild(mc_disabled);
			
			// mc_lock
			mc_lock= new BitmapBase(commonIcons.icon_lock_small);
			mc_lock.Name= "mc_lock";
			mc_lock.X= 870;
			mc_lock.Y= 40;
			AddChild(mc_lock);
			
			
			// bounds
			_bounds= mc_background.GetBounds(this);
			
			// event registry
			list_enemies.ItemData += EnemiesItemDataHandler;
			AddedToStage += AddedToStageHandler;
			RemovedFromStage += RemovedFromStageHandler;
		}
		
		// Destructor
		~SoloMissionItem()
		{
			list_enemies.ItemData -= EnemiesItemDataHandler;
			AddedToStage -= AddedToStageHandler;
			RemovedFromStage -= RemovedFromStageHandler;
		}
		
		// event handlers
		private void AddedToStageHandler(object sender, EventArgs e)
		{
			// The tap handler is attached only while the row is on stage and is detached on
			// removal.
			btn_battle.TouchTap += BattleBtnTouchEndHandler;
		}
		
		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
			btn_battle.TouchTap -= BattleBtnTouchEndHandler;
		}
		
		private void BattleBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			StartGame();
		}
		
		// Protected methods
		
		protected virtual void StartGame()
		{
			RootManager rootManager= (RootManager)Stage.GetChildByName(Global.RootName);
			GameplayBridge.ScenarioID= ScenarioVO.ScenarioID;
			GameplayBridge.MissionID= MissionVO.Mission;
			// Difficulty is read through the scenario's difficulty index into the mission's
			// per-difficulty entries. All three bridge values are written before the menu is
			// pushed.
			GameplayBridge.Difficulty= MissionVO.Difficulties[(int)ScenarioVO.Difficulty].Level;
			
			rootManager.ActiveGameMode= RootManager.MenuGameMode.Scenario;
			rootManager.MenuStack.Push(typeof(TeamSelection.TeamSelection), null); // go next menu team selection
		}
		
		// - create list items
		private DisplayObject EnemiesItemCreateFunction(int itemIndex, params object[] args)
		{
			// Portraits sit 140 pixels apart starting at 20, so index 2 lands at X 300.
			return new ChampionPortraitItem() { UseBitmapBase= true, ScaleX= 0.7f, ScaleY= 0.7f, MobaIconVisible= false, X= itemIndex * 140 + 20 };
		}
		
		// - populate list
		private void EnemiesItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			(e.DisplayItem as ChampionPortraitItem).ChampionVO= _missionVO.Difficulties[(int)ScenarioVO.Difficulty].LoadoutVO[e.ItemIndex];
		}
		
		public override Rectangle UpdateLocalBounds()
		{
			return _bounds;
		}
		
		protected virtual void RefreshDisplay()
		{
			// Cost, lock state and enemies all come from the same difficulty entry selected by
			// ScenarioVO.Difficulty.
			btn_battle.Cost= _missionVO.Difficulties[(int)ScenarioVO.Difficulty].EnergyQty;
			// Mission 4 shows as "4.".
			tf_missionNum.Text= _missionVO.Mission.ToString() + ".";
			
			// is unlocked?
			if (_missionVO.Unlocked[(int)ScenarioVO.Difficulty])
			{
				btn_battle.MouseEnabled= true;
				btn_battle.MouseChildren= true;
				mc_lock.Visible= false;
				mc_disabled.Visible= false;
			}
			else
			{
				// A locked mission stops the button from receiving input and shows the dark
				// overlay and the lock icon.
				btn_battle.MouseEnabled= false;
				btn_battle.MouseChildren= false;
				mc_lock.Visible= true;
				mc_disabled.Visible= true;
			}
		}
		
		// - populate helpers - refresh data
		private void RefreshData()
		{
			// The item-data handler is attached around the count change so items created by it get
			// their champion assigned.
			list_enemies.ItemData += EnemiesItemDataHandler;
			if (list_enemies.ItemCount != _missionVO.Difficulties[(int)ScenarioVO.Difficulty].LoadoutVO.Count)
			{
				// Boss levels always show a single portrait. For example, with a 3-entry loadout
				// the count is 1, which never equals 3, so a boss row takes this branch on every
				// refresh.
				list_enemies.ItemCount= ScenarioVO.LevelType == Game.LevelType.Boss ? 1 : _missionVO.Difficulties[(int)ScenarioVO.Difficulty].LoadoutVO.Count;
			}
			else
			{
				// When the count already matches, the existing portraits are reused and given the
				// new champions by index instead of being rebuilt.
				for (int i= 0; i < list_enemies.ItemCount; i++)
				{
					(list_enemies.GetItemByDataIndex(i) as ChampionPortraitItem).ChampionVO= _missionVO.Difficulties[(int)ScenarioVO.Difficulty].LoadoutVO[i];
				}
			}
			list_enemies.ItemData -= EnemiesItemDataHandler;
		}
		protected static int alm(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => __ne3d4c169e652bd281002979e(fastTokenKey, level);
	}
}
