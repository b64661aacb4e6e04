/*
 * Runs a debug sandbox menu in three steps: pick up to 12 team champions, then enemy champions,
 * then a level, and then asks the gameplay bridge to start that level with both loadouts. The Next
 * button advances CurrentStep, whose setter calls SwitchStep to show either the champion grid with
 * its element and awaken filter rows or the level list, and to refresh data and instruction text.
 * Champion portraits are filled on demand from the inventory bridge using the two filter rows'
 * selected indexes. Select and deselect events add or remove hero IDs in the loadout of the
 * current step. Fields can also be read and written by numeric token through the fast-access
 * methods.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Game;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.Debug.Sandbox.Controls;
using UserInterface.Config;
using UserInterface.Utilities;
using UserInterface.Assets;

namespace UserInterface.Menus.Debug.Sandbox
{
	public class Sandbox : MenuBase, IFastAccess
	{
		/// <summary>
		/// Bridges are fetched from Root in Init and released in Destroy.
		/// </summary>
		private InventoryBridge _inventoryBridge;
		private GameplayBridge _gameplayBridge;
		private MissionBridge _missionBridge;
		/// <summary>
		/// Hero IDs picked in the Champions step; the Enemies step fills _enemyLoadout. Both go to
		/// StartSandboxLevel as they are.
		/// </summary>
		private List<string> _championLoadout;
		private List<string> _enemyLoadout;
		/// <summary>
		/// Path of the selected level, set by LevelsItemSelect; null until a level is picked.
		/// </summary>
		private string _levelPath;
		/// <summary>
		/// True only while SwitchStep runs, so AllChampionsItemDeselectHandler leaves the loadouts
		/// alone during the switch.
		/// </summary>
		private bool _isSwitching;
		private Step _currentStep;
		private TextBase tf_instruction;
		private Sprite mc_backgroundOfTop;
		private ScrollableListBase list_champions;
		private ScrollableListBase list_levels;
		private ListBase list_element;
		private ListBase list_awaken;
		private SimpleButton btn_next;

		public Step CurrentStep
		{
			get { return this._currentStep; }
			// Every assignment reruns SwitchStep, even with the same value; writing _currentStep
			// directly skips the UI update.
			set
			{
				_currentStep = value;
				SwitchStep();
			}
		}

		public Sandbox()
		{
		    TitleStrId = "Sandbox";
			Name = "menu_sandbox";
		}

		/// <summary>
		/// Creates every child widget; list and button handlers are attached later in
		/// RegisterFocusedListeners.
		/// </summary>
		protected override void Init()
		{
			base.Init();

			_inventoryBridge = Root.GetBridge<InventoryBridge>();
			_missionBridge = Root.GetBridge<MissionBridge>();
			_gameplayBridge = Root.GetBridge<GameplayBridge>();

			mc_backgroundOfTop = new BitmapBase(commonMisc.bottom_frame)
			{
				Name = "mc_backgroundOfTop",
				Y = 112
			};
			AddChild(mc_backgroundOfTop);

			tf_instruction = new TextBase()
			{
				Name = "tf_instruction",
				X = 50,
				Y = 162,
				Width = 1948,
				FontName = "Roboto",
				FontSize = 50,
				TextColor = 0xEAECF6,
				Align = TextFormatAlign.Left
			};
			AddChild(tf_instruction);

			// Both scrollable lists share this 1952x800 area and the same position; SwitchStep
			// shows only one at a time.
			Rectangle rect = new Rectangle(0, 0, 1952, 800);

			// Single selection with DeselectOldest, so picking a level replaces the previous pick.
			list_levels = new ScrollableListBase(ListStrategies.CenterView, typeof (SandboxLevelItem), rect, rect,
			    0.75f, 5, 8f, 8f, false, 0.1f, 0.1f, 0.75f, 20)
			{
				Name = "list_levels",
				X = 48,
				Y = 260,
				MaxSelectableItems = 1, 
				DeselectWhenSelected = true,
				DeselectOldest = true
			};
			AddChild(list_levels);

			// Up to 12 portraits may be selected at once, matching the "/12" counters in
			// RefreshInstructions.
			list_champions = new ScrollableListBase(ListStrategies.CenterView, typeof(ChampionPortraitItem), rect, rect,
				0.75f, 5, 8f, 8f, false, 0.1f, 0.1f, 0.75f, 20)
			{
				Name = "list_allChampions",
				X = 48,
				Y = 260,
				MaxSelectableItems = 12,
				DeselectWhenSelected = true,
				DeselectOldest = false
			};
			AddChild(list_champions);

			float listScaleRatio = 0.65f;


			// Element and awaken filter rows, both scaled to 65% and placed 70 units above the
			// bottom of Global.Master; their selected indexes feed the inventory queries.
			list_element = new ListBase(typeof(SimpleButton))
			{
				Name = "list_element",
				CreateItemFunction = ElementCreateItemHandler,
				X = 58,
				Y = Global.Master.Bottom - 70,
				ScaleX = listScaleRatio,
				ScaleY = listScaleRatio
			};
			AddChild(list_element);

			list_awaken = new ListBase(typeof(SimpleButton))
			{
				Name = "list_awaken",
				CreateItemFunction = AwakenCreateItemHandler,
				X = 1200,
				Y = Global.Master.Bottom - 70,
				ScaleX = listScaleRatio,
				ScaleY = listScaleRatio
			};
			AddChild(list_awaken);

			btn_next = new SimpleButton(commonButton.btn_large_blue)
			{
				Name = "btn_next",
				X = 1700,
				Y = 1042,
				ScaleX = 0.9f,
				ScaleY = 0.9f
			};
			AddChild(btn_next);

			// Created once per Init; only the deselect handler removes entries from them.
			_championLoadout = new List<string>();
			_enemyLoadout = new List<string>();
		}

		protected override void Destroy()
		{
			base.Destroy();

			// Releases the bridge references taken in Init.
			_missionBridge = null;
			_gameplayBridge = null;
			_inventoryBridge = null;
		}

		protected override void RegisterFocusedListeners()
		{
			// Each subscription here has a matching removal in UnregisterFocusedListeners; change
			// both together.
			base.RegisterFocusedListeners();

			list_champions.ItemData += AllChampionsItemDataHandler;
			list_champions.ItemSelect += AllChampionsItemSelectHandler;
			list_champions.ItemDeselect += AllChampionsItemDeselectHandler;


			list_levels.ItemData += LevelsItemDataHandler;
			list_levels.ItemSelect += LevelsItemSelect;
			list_levels.ItemDeselect += LevelsItemDeselect;


			// Both filter rows share one pair of handlers, since a change in either rebuilds the
			// champion list the same way.
			list_element.ItemSelect += FilterItemSelectHandler;
			list_element.ItemDeselect += FilterItemDeselectHandler;

			list_awaken.ItemSelect += FilterItemSelectHandler;
			list_awaken.ItemDeselect += FilterItemDeselectHandler;

			btn_next.TouchEnd += NextTouchEnd;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();

			list_champions.ItemData -= AllChampionsItemDataHandler;
			list_champions.ItemSelect -= AllChampionsItemSelectHandler;
			list_champions.ItemDeselect -= AllChampionsItemDeselectHandler;

			list_levels.ItemData -= LevelsItemDataHandler;
			list_levels.ItemSelect -= LevelsItemSelect;
			list_levels.ItemDeselect -= LevelsItemDeselect;

			list_element.ItemSelect -= FilterItemSelectHandler;
			list_element.ItemDeselect -= FilterItemDeselectHandler;

			list_awaken.ItemSelect -= FilterItemSelectHandler;
			list_awaken.ItemDeselect -= FilterItemDeselectHandler;

			btn_next.TouchEnd -= NextTouchEnd;
		}

		protected override void OnFocusIn(object sender, System.EventArgs e)
		{
			base.OnFocusIn(sender, e);

			// Runs only while IsDataUpToDate is false: resets both filters to index 0 ("All") and
			// opens the Champions step.
			if (!IsDataUpToDate)
			{
				// Seven entries: "All" plus indexes 1 to 6, which ElementCreateItemHandler maps to
				// Element values 0 to 5.
				list_element.ItemCount = 7;
				list_element.SelectedIndex = 0;

				list_awaken.ItemCount = 3;
				list_awaken.SelectedIndex = 0;

				// Set after the filters because SwitchStep calls RefreshData, which reads their
				// selected indexes.
				CurrentStep = Step.Champions;

				IsDataUpToDate = true;
			}
		}

		/// <summary>
		/// Builds one filter button per index; list_element calls it for each of its ItemCount
		/// entries.
		/// </summary>
		private DisplayObject ElementCreateItemHandler(int itemIndex, object[] args)
		{
			SimpleButton simpleButton = new SimpleButton(commonButton.btn_small)
			                                     {
			                                         Name = "item_" + itemIndex
			                                     };

			int column = 5;

			// Index 0 is the unfiltered "All" entry, so later indexes are shifted down by one to
			// get an Element value.
			if (itemIndex == 0)
			{
				simpleButton.Label = "All";
			}
			else
			{
				Element element = (Element)(itemIndex - 1);
				simpleButton.Label = element.ToString();
			}

			// Buttons sit edge to edge with one 5-unit offset for the whole row, e.g. width 100
			// puts item 2 at X = 205.
			simpleButton.X = itemIndex * simpleButton.Width + column;

			return simpleButton;
		}

		private DisplayObject AwakenCreateItemHandler(int itemIndex, object[] args)
		{
			SimpleButton simpleButton = new SimpleButton(commonButton.btn_small)
												 {
													 Name = "item_" + itemIndex
												 };

			var column = 5.0f;

			// Only indexes 0 to 2 get a label, matching ItemCount = 3 set in OnFocusIn.
			switch (itemIndex)
			{
				case 0:
					simpleButton.Label = "All";
					break;
				case 1:
					simpleButton.Label = "Awaken";
					break;
				case 2:
					simpleButton.Label = "UnAwaken";
					break;
			}

			simpleButton.X = itemIndex * simpleButton.Width + column;

			return simpleButton;
		}


		/// <summary>
		/// Tints the chosen button and reloads the visible list with the new filter values.
		/// </summary>
		private void FilterItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			Colorize.Tint((e.DisplayItem as SimpleButton), 0xFF0033, 20);
			RefreshData();
		}

		/// <summary>
		/// Identity removes the tint applied by FilterItemSelectHandler.
		/// </summary>
		private void FilterItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			(e.DisplayItem as SimpleButton).ColorTransform = ColorTransform.Identity;
		}

		/// <summary>
		/// Called for each portrait the list shows; the bridge returns the hero at that index
		/// within the list filtered by the element and awaken indexes, so e.ItemIndex is a position
		/// in the filtered list.
		/// </summary>
		private void AllChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var elementFilter = list_element.SelectedIndex;
			var awakenFilter = list_awaken.SelectedIndex;
			var heroVo = this._inventoryBridge.DebugGetChampionFromAllList(e.ItemIndex, elementFilter, awakenFilter);

			var championPortraitItem = (ChampionPortraitItem) e.DisplayItem;
			championPortraitItem.ChampionVO = heroVo;
			championPortraitItem.IsEmpty = false;
			championPortraitItem.IsHoldDisabled = true;
			// Visual selection follows the list's own selected indexes, so a reused portrait shows
			// the right state.
			championPortraitItem.IsSelected = list_champions.SelectedIndexes.Contains(e.ItemIndex);
			// Enemy picks show the inverted selection icon.
			championPortraitItem.IsSelectedIconInverted = CurrentStep == Step.Enemies;
		}

		private void AllChampionsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			ChampionPortraitItem championPortraitItem = e.DisplayItem as ChampionPortraitItem;

			if (championPortraitItem != null)
			{
				championPortraitItem.IsSelected = true;
			}

			// The same grid serves both steps; the hero ID goes to the loadout of the step in
			// progress.
			if (CurrentStep == Step.Champions)
			{
				this._championLoadout.Add(championPortraitItem.ChampionVO.HeroID);
			}
			else
			{
				this._enemyLoadout.Add(championPortraitItem.ChampionVO.HeroID);
			}

			// One pick is enough to allow moving on.
			this.btn_next.MouseEnabled = true;
			RefreshInstructions();
		}

		private void AllChampionsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			ChampionPortraitItem championPortraitItem = e.DisplayItem as ChampionPortraitItem;

			if (championPortraitItem != null)
			{
				championPortraitItem.IsSelected = false;
			}

			// During SwitchStep the visual selection is cleared, but the previous step's loadout
			// must keep its heroes.
			if (_isSwitching)
			{
				return;
			}

			// The team needs at least one champion before Next works; the enemy step may go on
			// with none, which RefreshInstructions labels "Default loadout".
			if (CurrentStep == Step.Champions)
			{
				this._championLoadout.Remove(championPortraitItem.ChampionVO.HeroID);
				this.btn_next.MouseEnabled = (this._championLoadout.Count > 0);
			}
			else
			{
				this._enemyLoadout.Remove(championPortraitItem.ChampionVO.HeroID);
				this.btn_next.MouseEnabled = true;
			}

			RefreshInstructions();
		}

		/// <summary>
		/// Label and path of each row come from the gameplay bridge's level path at that index.
		/// </summary>
		private void LevelsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			(e.DisplayItem as SandboxLevelItem).SetLevelPath(_gameplayBridge.DebugGetLevelPath(e.ItemIndex));
		}

		private void LevelsItemSelect(object sender, ListViewItemEventArgs e)
		{
			// Dims the selected level's content to 40% and keeps its normalized path for
			// StartSandboxLevel.
			var currentLevelItemListButton = e.DisplayItem as SandboxLevelItem;
			currentLevelItemListButton.Content.Alpha = 0.4f;
			_levelPath = currentLevelItemListButton.LevelPath;

			btn_next.MouseEnabled = true;

			RefreshInstructions();
		}

		private void LevelsItemDeselect(object sender, ListViewItemEventArgs e)
		{
			(e.DisplayItem as PlaceholderButton).Content.Alpha = 1;
			// With no level selected, Next stays disabled until another is picked.
			btn_next.MouseEnabled = false;
		}

		private void NextTouchEnd(object sender, TouchEventArgs touchEvent)
		{

			// In the last step Next starts the level; otherwise the increment goes through the
			// CurrentStep setter and so runs SwitchStep.
			if (CurrentStep == Step.Level)
			{
				Root.GetBridge<GameplayBridge>().StartSandboxLevel(this._levelPath,
																   this._championLoadout,
																   this._enemyLoadout);
			}
			else
			{
				CurrentStep++;
			}
		}

		private void RefreshData()
		{
			// The list is chosen by visibility, so SwitchStep must set Visible before calling
			// this.
			if (list_champions.Visible)
			{
				// The count depends on both filter indexes; SelectedIndex -1 drops the old visual
				// selection.
				list_champions.ItemCount = _inventoryBridge.DebugGetAllChampionCount(list_element.SelectedIndex, list_awaken.SelectedIndex);
				list_champions.SelectedIndex = -1;
			}
			else
			{
				list_levels.ItemCount = _gameplayBridge.DebugGetAllLevelCount();
				// The level list reloads with its first entry selected.
				list_levels.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Order matters: NextTouchEnd advances by incrementing, Champions to Enemies to Level.
		/// </summary>
		public enum Step
		{
			Champions,
			Enemies,
			Level
		};

		private void SwitchStep()
		{
			// Held for the refresh below so that clearing the selection leaves the loadouts
			// untouched.
			_isSwitching = true;

			// Next starts disabled only in the Champions step, where a pick is required.
			btn_next.MouseEnabled = CurrentStep != Step.Champions;
			list_champions.Visible = CurrentStep != Step.Level;
			list_element.Visible = CurrentStep != Step.Level;
			list_awaken.Visible = CurrentStep != Step.Level;
			list_levels.Visible = CurrentStep == Step.Level;

			RefreshData();
			RefreshInstructions();

			_isSwitching = false;
		}

		private void RefreshInstructions()
		{
			switch (CurrentStep)
			{
				case Step.Champions:
					tf_instruction.Text =
						string.Format("Choose up to 12 champions for your team ({0}/12)", this._championLoadout.Count.ToString());
					btn_next.Label = "Pick Champions";
					break;
				case Step.Enemies:
					tf_instruction.Text =
						string.Format("Choose up to 12 enemy champions ({0}/12)", this._enemyLoadout.Count.ToString());

					if (this._enemyLoadout.Count > 0)
					{
						btn_next.Label = "Pick enemies";
					}
					else
					{
						btn_next.Label = "Default loadout";
					}
					break;
				case Step.Level:
					// Before any level is picked the path becomes "/", whose last segment is
					// empty, so levelName is "".
					if (_levelPath == null)
					{
						_levelPath = "/";
					}

					// Same extraction as the SandboxLevelItem label: "Maps/Arena.level" gives
					// "Arena".
					var levelName = _levelPath.Substring(_levelPath.LastIndexOf("/") + 1).Replace(".level", "");
					tf_instruction.Text = "Choose a level - " + levelName + " (some level won't support custom enemy loadout)";
					btn_next.Label = levelName;
					break;
			}
		}


		#region IFastAccess

        public override void SetFastValue(int token, int level, object value)
        {
            // A non-zero level means the token belongs to a base class that many steps up; it is
            // forwarded with one step fewer.
            if (level != 0)
            {
                base.SetFastValue(token, level - 1, value);
                return;
            }

            // Indexes match the map in GetFastToken; token 8 writes the field only, while 16 goes
            // through the CurrentStep setter and reruns SwitchStep.
            switch (token)
            {
                case 1/*FastPropertyIndex*/:
                _inventoryBridge = (InventoryBridge)value;
                break;
                case 2/*FastPropertyIndex*/:
                _gameplayBridge = (GameplayBridge)value;
                break;
                case 3/*FastPropertyIndex*/:
                _missionBridge = (MissionBridge)value;
                break;
                case 4/*FastPropertyIndex*/:
                _championLoadout = (List<string>)value;
                break;
                case 5/*FastPropertyIndex*/:
                _enemyLoadout = (List<string>)value;
                break;
                case 6/*FastPropertyIndex*/:
                _levelPath = (string)value;
                break;
                case 7/*FastPropertyIndex*/:
                _isSwitching = (bool)value;
                break;
                case 8/*FastPropertyIndex*/:
                _currentStep = (Step)value;
                break;
                case 9/*FastPropertyIndex*/:
                tf_instruction = (TextBase)value;
                break;
                case 10/*FastPropertyIndex*/:
                mc_backgroundOfTop = (Sprite)value;
                break;
                case 11/*FastPropertyIndex*/:
                list_champions = (ScrollableListBase)value;
                break;
                case 12/*FastPropertyIndex*/:
                list_levels = (ScrollableListBase)value;
                break;
                case 13/*FastPropertyIndex*/:
                list_element = (ListBase)value;
                break;
                case 14/*FastPropertyIndex*/:
                list_awaken = (ListBase)value;
                break;
                case 15/*FastPropertyIndex*/:
                btn_next = (SimpleButton)value;
                break;
                case 16/*FastPropertyIndex*/:
                CurrentStep = (Step)value;
                break;
                default:
                throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// Mirrors SetFastValue token for token.
        /// </summary>
        public override object GetFastValue(int token, int level)
        {
            if (level != 0)
                return base.GetFastValue(token, level - 1);

            switch (token)
            {
                case 1/*FastPropertyIndex*/:
                return _inventoryBridge;
                case 2/*FastPropertyIndex*/:
                return _gameplayBridge;
                case 3/*FastPropertyIndex*/:
                return _missionBridge;
                case 4/*FastPropertyIndex*/:
                return _championLoadout;
                case 5/*FastPropertyIndex*/:
                return _enemyLoadout;
                case 6/*FastPropertyIndex*/:
                return _levelPath;
                case 7/*FastPropertyIndex*/:
                return _isSwitching;
                case 8/*FastPropertyIndex*/:
                return _currentStep;
                case 9/*FastPropertyIndex*/:
                return tf_instruction;
                case 10/*FastPropertyIndex*/:
                return mc_backgroundOfTop;
                case 11/*FastPropertyIndex*/:
                return list_champions;
                case 12/*FastPropertyIndex*/:
                return list_levels;
                case 13/*FastPropertyIndex*/:
                return list_element;
                case 14/*FastPropertyIndex*/:
                return list_awaken;
                case 15/*FastPropertyIndex*/:
                return btn_next;
                case 16/*FastPropertyIndex*/:
                return CurrentStep;
                default:
                throw new FastAccessException(token);
            }
        }


#pragma warning disable 414
	    private static Dictionary<FastTokenKey, int> __FastAccessMap;
#pragma warning restore 414

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		protected static int GetFastToken(FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				// Built lazily with 16 entries, one per token; Synchronized locks the type while
				// it is built.
				__FastAccessMap = new Dictionary<FastTokenKey, int>(16)
				{
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Sandbox.Sandbox", "_inventoryBridge"), 1/*FastPropertyIndex*/},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Sandbox.Sandbox", "_gameplayBridge"), 2/*FastPropertyIndex*/},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Sandbox.Sandbox", "_missionBridge"), 3/*FastPropertyIndex*/},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Sandbox.Sandbox", "_championLoadout"), 4/*FastPropertyIndex*/},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Sandbox.Sandbox", "_enemyLoadout"), 5/*FastPropertyIndex*/},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Sandbox.Sandbox", "_levelPath"), 6/*FastPropertyIndex*/},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Sandbox.Sandbox", "_isSwitching"), 7/*FastPropertyIndex*/},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Sandbox.Sandbox", "_currentStep"), 8/*FastPropertyIndex*/},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Sandbox.Sandbox", "tf_instruction"), 9/*FastPropertyIndex*/},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Sandbox.Sandbox", "mc_backgroundOfTop"), 10/*FastPropertyIndex*/},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Sandbox.Sandbox", "list_champions"), 11/*FastPropertyIndex*/},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Sandbox.Sandbox", "list_levels"), 12/*FastPropertyIndex*/},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Sandbox.Sandbox", "list_element"), 13/*FastPropertyIndex*/},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Sandbox.Sandbox", "list_awaken"), 14/*FastPropertyIndex*/},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Sandbox.Sandbox", "btn_next"), 15/*FastPropertyIndex*/},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Sandbox.Sandbox", "CurrentStep"), 16/*FastPropertyIndex*/}
				};
			}

			int superResult;

			if (!__FastAccessMap.TryGetValue (fastTokenKey, out superResult))
			{
				// Keys not listed here are resolved by MenuBase, one level further up.
				superResult = MenuBase.GetFastToken(fastTokenKey, level + 1);
			}
			else
			{
				// The level goes from bit 24 up: "_levelPath" asked at level 1 gives 6 | 1<<24 =
				// 16777222.
				superResult |= level << 24;
			}

			return superResult;
		} 
        #endregion
	}
}
