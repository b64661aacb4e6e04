using System;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using static UserInterface.Config.Global;
using Game;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission.VO;
/* PROTECTED REGION END */
/// <summary>
/// Summary description for SkipProgression.
/// </summary>
namespace UserInterface.Menus.Debug
{
    /// <summary>
    /// Debug menu that advances saved progress to a chosen mission for the selected level type and
    /// difficulty.
    /// </summary>
    public class SkipProgression : MenuBase
    {
        /* PROTECTED REGION ID(usingStatement) START */
        /* PROTECTED REGION END */

        /* PROTECTED REGION ID(staticVariable) START */
        private GameplayBridge _gameplayBridge;
        /// <summary>
        /// Holds the scenario of the row being filled, so MissionItemDataHandler can read it. It is
        /// only non-null inside LevelsItemDataHandler.
        /// </summary>
        private ScenarioVO _tempScenario;
        /* PROTECTED REGION END */
        private Sprite mc_content;
        private PlaceholderButton btn_reset;
        private ListBase list_levelType;
        private ListBase list_difficulty;
        private ScrollableListBase list_levels;

        /// <summary>
        /// Read by every item data handler, so it must be set before any list ItemCount or
        /// DisplayList call that refills items.
        /// </summary>
        public LevelType CurrentLevelType { get; set; }
        public Difficulty CurrentDifficulty { get; set; }


        /* PROTECTED REGION ID(publicProperties) START */
        /* PROTECTED REGION END */

        /* PROTECTED REGION ID(protected) START */
        /* PROTECTED REGION END */

        /* PROTECTED REGION ID(private) START */
        /* PROTECTED REGION END */

        public SkipProgression()
        {

            /* PROTECTED REGION ID(constructor) START */
            TitleStrId = "Skip Progression";
            Name = "menu_skipProgression";
            /* PROTECTED REGION END */
        }


        override protected void Init()
        {
            base.Init();
            /* PROTECTED REGION ID(preInit) START */
            mc_content = new Sprite();
            mc_content.Name = "mc_content";
            AddChild(mc_content);
            // The list is 100 wide and 200 tall less than the master area, leaving a 50 margin on
            // each side at X = 50.
            var listRect = new Ixtarex.Engine.UI.Flash.Geom.Rectangle(0, 0, Master.Width - 100, Master.Height - 200);
            list_levels = new ScrollableListBase(Ixtarex.Engine.UI.Controls.ListStrategies.Vertical, typeof(DebugScenarioItem), listRect, null, 1, 1, 0, 15);
            list_levels.Name = "list_levels";
            list_levels.X = 50;
            list_levels.Y = 350;
            mc_content.AddChild(list_levels);
            list_difficulty = new ListBase();
            list_difficulty.Name = "list_difficulty";
            list_difficulty.X = 50f;
            list_difficulty.Y = 290f;
            list_difficulty.CreateItemFunction = DifficultyCreateItemHandler;
            mc_content.AddChild(list_difficulty);
            list_levelType = new ListBase();
            list_levelType.Name = "list_levelType";
            list_levelType.X = 50f;
            list_levelType.Y = 150f;
            list_levelType.CreateItemFunction = LevelTypeItemCreationHandler;
            mc_content.AddChild(list_levelType);
            btn_reset = new PlaceholderButton(300f, 100f, 0xD5CCB2);
            btn_reset.Name = "btn_reset";
            btn_reset.X = 1710f;
            btn_reset.Y = 150f;
            btn_reset.Label = "Reset Profile";
            // The reset button stays non-interactive and is never added to mc_content, so its
            // empty handler is never reached by touch.
            btn_reset.MouseEnabled = false;
            // The whole content is scaled to 85%, so the fixed X/Y offsets below are in unscaled
            // units.
            mc_content.ScaleX = .85f;
            mc_content.ScaleY = .85f;
            // The bridge is fetched once per Init and dropped in Destroy. Handlers must not run
            // after Destroy.
            _gameplayBridge = Root.GetBridge<GameplayBridge>();
            /* PROTECTED REGION END */
            /* PROTECTED REGION ID(postInit) START */

            /* PROTECTED REGION END */
        }

        override protected void Destroy()
        {
            /* PROTECTED REGION ID(beforeDestroy) START */

            /* PROTECTED REGION END */
            base.Destroy();
            /* PROTECTED REGION ID(afterDestroy) START */
            _gameplayBridge = null;
            /* PROTECTED REGION END */
        }

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            /* PROTECTED REGION ID(registerListeners) START */
            btn_reset.TouchEnd += ResetTouchEndHandler;

            // Select and deselect share one handler, which recomputes MouseEnabled from
            // SelectedIndex, so both transitions are covered.
            list_levelType.ItemData += LevelTypeItemDataHandler;
            list_levelType.ItemTouchEnd += LevelTypeItemTouchEndHandler;
            list_levelType.ItemSelect += LevelTypeItemSelectionHandler;
            list_levelType.ItemDeselect += LevelTypeItemSelectionHandler;

            list_difficulty.ItemData += DifficultyItemDataHandler;
            list_difficulty.ItemTouchEnd += DifficultyItemTouchEndHandler;
            list_difficulty.ItemSelect += DifficultyItemSelectionHandler;
            list_difficulty.ItemDeselect += DifficultyItemSelectionHandler;

            list_levels.ItemData += LevelsItemDataHandler;
            /* PROTECTED REGION END */
        }

        /// <summary>
        /// This must mirror RegisterFocusedListeners one for one, or handlers pile up across focus
        /// cycles.
        /// </summary>
        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            /* PROTECTED REGION ID(unregisterListeners) START */
            btn_reset.TouchEnd -= ResetTouchEndHandler;

            list_levelType.ItemData -= LevelTypeItemDataHandler;
            list_levelType.ItemTouchEnd -= LevelTypeItemTouchEndHandler;
            list_levelType.ItemSelect -= LevelTypeItemSelectionHandler;
            list_levelType.ItemDeselect -= LevelTypeItemSelectionHandler;

            list_difficulty.ItemData -= DifficultyItemDataHandler;
            list_difficulty.ItemTouchEnd -= DifficultyItemTouchEndHandler;
            list_difficulty.ItemSelect -= DifficultyItemSelectionHandler;
            list_difficulty.ItemDeselect -= DifficultyItemSelectionHandler;

            list_levels.ItemData -= LevelsItemDataHandler;
            /* PROTECTED REGION END */
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
            /* PROTECTED REGION ID(afterFocusIn) START */
            CurrentLevelType = LevelType.SP_ADVENTURE;
            CurrentDifficulty = Difficulty.Normal;
            // One button per LevelType name. Item index is cast straight back to LevelType, so
            // this relies on the enum values being 0..n-1.
            list_levelType.ItemCount = Enum.GetNames(typeof(LevelType)).Length;
            // Three difficulty buttons map by index: 0 NORMAL, 1 VERY_HARD, 2 ELITE. This must
            // match the switches in the difficulty handlers.
            list_difficulty.ItemCount = 3;
            list_levels.ItemCount = _gameplayBridge.GetScenarioCount(CurrentLevelType);
            list_levelType.SelectedIndex = 0;
            list_difficulty.SelectedIndex = 0;
            /* PROTECTED REGION END */
        }

        /* PROTECTED REGION ID(otherMethods) START */
        private void ResetTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private Ixtarex.Engine.UI.Flash.Display.DisplayObject LevelTypeItemCreationHandler(int itemIndex, params object[] args)
        {
            var displayItem = new PlaceholderButton(300, 100, 0xD5CCB2)
            {
                Name = "item_" + itemIndex,
            };
            // Buttons are laid out in a row: with width 300 and a 10 gap, item 2 sits at X = 620.
            displayItem.X = (displayItem.Width + 10) * itemIndex;
            displayItem.Textfield.TextColor = 0x3A3532;
            return displayItem;
        }

        private void LevelTypeItemDataHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {
            var item = e.DisplayItem as PlaceholderButton;
            item.Label = ((LevelType)e.ItemIndex).ToString();
        }

        private void LevelTypeItemSelectionHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {
            var button = e.DisplayItem as PlaceholderButton;
            // The selected button is disabled so it cannot be tapped again. The others stay
            // tappable.
            button.MouseEnabled = list_levelType.SelectedIndex != e.ItemIndex;
        }

        private void LevelTypeItemTouchEndHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {
            // Difficulty is reset before the difficulty list redraws, so its buttons are
            // re-enabled or disabled for the new type.
            CurrentDifficulty = Difficulty.Normal;
            CurrentLevelType = (LevelType)e.ItemIndex;
            list_difficulty.DisplayList();
            list_difficulty.SelectedIndex = 0;
            // Resetting ItemCount rebuilds the scenario rows for the new type and difficulty.
            list_levels.ItemCount = _gameplayBridge.GetScenarioCount(CurrentLevelType);
        }

        private Ixtarex.Engine.UI.Flash.Display.DisplayObject DifficultyCreateItemHandler(int itemIndex, params object[] args)
        {
            var displayItem = new PlaceholderButton(300, 50, 0xD8EE95)
            {
                Name = "item_" + itemIndex,
            };
            displayItem.X = (displayItem.Width + 10) * itemIndex;
            displayItem.Textfield.TextColor = 0x3A3532;
            return displayItem;
        }

        private void DifficultyItemDataHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {
            var button = e.DisplayItem as PlaceholderButton;
            // RAID disables every difficulty button, so RAID only ever uses the NORMAL default.
            button.MouseEnabled = CurrentLevelType != LevelType.Raid && list_difficulty.SelectedIndex != e.ItemIndex;

            switch (e.ItemIndex)
            {
                case 0:
                    button.Label = Difficulty.Normal.ToString();
                    break;
                case 1:
                    button.Label = Difficulty.VERY_HARD.ToString();
                    break;
                case 2:
                    button.Label = Difficulty.ELITE.ToString();
                    // CHALLENGE has no ELITE button that can be tapped.
                    if (CurrentLevelType == LevelType.CHALLENGE)
                    {
                        button.MouseEnabled = false;
                    }
                    break;
            }
        }

        private void DifficultyItemSelectionHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {
            var button = e.DisplayItem as PlaceholderButton;
            // The same rules as DifficultyItemDataHandler must be applied here, or selection
            // changes would re-enable RAID or CHALLENGE ELITE buttons.
            button.MouseEnabled = CurrentLevelType != LevelType.Raid && list_difficulty.SelectedIndex != e.ItemIndex;

            if (CurrentLevelType == LevelType.CHALLENGE && e.ItemIndex == 2)
            {
                button.MouseEnabled = false;
            }
        }

        private void DifficultyItemTouchEndHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {
            switch (e.ItemIndex)
            {
                case 0:
                    CurrentDifficulty = Difficulty.Normal;
                    break;
                case 1:
                    CurrentDifficulty = Difficulty.VERY_HARD;
                    break;
                case 2:
                    CurrentDifficulty = Difficulty.ELITE;
                    break;
            }
            // The count is reassigned even when unchanged, to force the rows to refill with the
            // new difficulty's unlock and completion state.
            list_levels.ItemCount = _gameplayBridge.GetScenarioCount(CurrentLevelType);
        }

        private void LevelsItemDataHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {
            var debugScenarioItem = e.DisplayItem as DebugScenarioItem;
            // Scenario IDs are 1-based strings: row 0 asks for scenario "1".
            _tempScenario = _gameplayBridge.GetScenario(CurrentLevelType, (e.ItemIndex + 1).ToString());
            debugScenarioItem.ScenarioVo = _tempScenario;
            debugScenarioItem.tf_scenario.StringID = _tempScenario.ScenarioNameStrID;
            // MissionItemDataHandler is attached only around the ItemCount assignment, while
            // _tempScenario holds this row's scenario. Rows are reused, so leaving it attached
            // would fill one row's missions from another row's data.
            debugScenarioItem.list_missions.ItemData += MissionItemDataHandler;
            debugScenarioItem.list_missions.ItemCount = _tempScenario.MissionCount;
            // Removing before adding keeps exactly one tap handler on a reused row.
            debugScenarioItem.list_missions.ItemTap -= MissionsItemTapHandler;
            debugScenarioItem.list_missions.ItemTap += MissionsItemTapHandler;
            debugScenarioItem.list_missions.ItemData -= MissionItemDataHandler;
            // Cleared so no later mission fill can pick up a stale scenario.
            _tempScenario = null;
        }

        private void MissionItemDataHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {
            var skipProgressionItem = e.DisplayItem as SkipProgressionItem;
            skipProgressionItem.ScenarioVo = _tempScenario;
            // The scenario index passed is 0-based: ScenarioID "3" gives 2.
            skipProgressionItem.Label = GetMissionName(e.ItemIndex, Convert.ToInt32(_tempScenario.ScenarioID) - 1);
            skipProgressionItem.IsUnlocked = _gameplayBridge.IsMissionUnlocked(CurrentLevelType, _tempScenario.ScenarioID, _tempScenario.Missions[e.ItemIndex].Mission, CurrentDifficulty);
            skipProgressionItem.IsCompleted = _gameplayBridge.IsMissionCompleted(CurrentLevelType, _tempScenario.ScenarioID, _tempScenario.Missions[e.ItemIndex].Mission, CurrentDifficulty);
        }

        private void MissionsItemTapHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {
            var skipProgressionItem = e.DisplayItem as SkipProgressionItem;
            // The bridge expects 0-based scenarios, while ScenarioVO numbers from 1.
            var scenarioID = skipProgressionItem.ScenarioVo.GetScenarioInt() - 1;//converting to 0 based
            var missionID = e.ItemIndex;
            // A locked first mission is sent as -1, meaning progress is set to before the
            // scenario's first mission.
            if (missionID == 0 && !skipProgressionItem.IsUnlocked)//if it's the first one and is locked, we use -1
            {
                missionID = -1;
            }
            _gameplayBridge.DebugSkipProgression(SkipProgressionCallback, CurrentLevelType, scenarioID, missionID, CurrentDifficulty);
            // This redraws from the top straight away. The callback redraws again at the current
            // scroll position once the bridge reports back.
            list_levels.DisplayList(0);
        }

        private void SkipProgressionCallback(bool success)
        {
            if (success)
            {
                // The null-conditional is there because the callback may arrive after the menu is
                // gone.
                list_levels?.DisplayList(list_levels.Value);
            }
            else
            {
                Root?.GetControl<GenericAlert>().Alert("Something went wrong ... sorry.", "", "menu.common_btn_ok", "menu.common_btn_cancel");
            }
        }

        private string GetMissionName(int index, int scenarioIndex)
        {
            switch (CurrentLevelType)
            {
                case LevelType.Raid:
                    return "Basement " + (index + 1);
                case LevelType.CHALLENGE:
                    // CHALLENGE floors number continuously at 10 per scenario: scenarioIndex 2
                    // with index 3 gives Floor 24.
                    return "Floor " + ((scenarioIndex * 10) + (index + 1));
                case LevelType.Boss:
                    return "Rival #" + (index + 1);
                case LevelType.SP_ADVENTURE:
                default:
                    return "Mission " + (index + 1);
            }
        }
        /* PROTECTED REGION END */

    }
}
