/*
 * A world-map list entry for a boss dungeon or champion-event scenario, built on SoloScenarioItem.
 * Init rearranges the inherited children and adds a tinted nine-slice frame, a hint button, a
 * countdown timer, a reset label and a locked label. RefreshBackground picks the background color,
 * boss image and hint key from the level type and scenario ID, and RefreshControls then lays out
 * the mission list, labels and hint button before calling RefreshTimer. RefreshTimer compares the
 * scenario's end time with the server time from a cached GameplayBridge. When that time has
 * passed, whether found at refresh or signalled by the timer's TimerComplete event, an open item
 * closes itself and shows its lock overlays.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using UserInterface.Assets;
using UserInterface.Bridges.Gameplay;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Menus.Help;
using UserInterface.Menus.SOLO.Controls;
using UserInterface.Menus.SOLO.WorldMap.Controls;
using UserInterface.Utilities;
using static Game.LevelTable;
using static Game.QuestionMarkData;
using Ixtarex.Aspects;

namespace UserInterface.Menus.BossDungeon.Controls
{
    public class DungeonScenarioItem : SoloScenarioItem
    {
        internal static float BG_WIDTH_MAX = 1220;
        internal static float BG_WIDTH_MIN = 576;
        /// <summary>
        /// Looked up through the stage's RootManager on the first RefreshTimer that finds one, then
        /// reused; while it is null RefreshTimer skips all timer and red-dot work.
        /// </summary>
        private GameplayBridge _gameplayBridge;
        /// <summary>
        /// Set by RefreshBackground and used as the key for both the localized hint lookup and the
        /// Hints menu; the default dungeon case leaves it unchanged, and while it is null the hint
        /// button stays hidden.
        /// </summary>
        private string hintType;
        private TextBase tf_reset;
        private TimerText tf_timer;
        private TextBase tf_locked;
        private SimpleButton btn_hint;

        /// <summary>
        /// The setter clears and redraws the background and mask at the new width, using the
        /// current _bgHeight and _bgColor, and widens the frame by 84 to match its X of -82 from
        /// Init. Assigning BgWidth = BgWidth is therefore how a new color gets redrawn.
        /// </summary>
        public override float BgWidth
        {
            get { return _bgWidth; }
            set
            {
                _bgWidth = value;
                mc_background.Graphics.Clear();
                mc_mask.Graphics.Clear();

                ((NineSliceBase)mc_frame).ResizedWidth = _bgWidth + 84;

                Draw.DrawRectangle(_bgWidth, _bgHeight, _bgColor, mc_background);
                Draw.DrawRectangle(_bgWidth, _bgHeight, 0, mc_mask);

                // Every width assignment also makes the item visible.
                Visible = true;
            }
        }

        /// <summary>
        /// Read only by RefreshBackground for the daily bull demon variants, so it must be set
        /// before that runs; for example DayOfWeek.Monday yields the string ID
        /// "menu.bossraids_daily_monday".
        /// </summary>
        public DayOfWeek Day { get; set; }

        /// <summary>
        /// Passes through to tf_locked, which is created in Init with "menu.common_rewards", so
        /// this property only works after Init.
        /// </summary>
        public String LockedStringID
        {
            get { return tf_locked.StringID; }
            set { tf_locked.StringID = value; }
        }

        protected override void Init()
        {
            // Assigned before base.Init(); the lines after it reposition children that the base
            // setup has already created.
            _listWidth = 500;
            base.Init();

            mc_bitmap.X = -83;
            mc_bitmap.Y = 0;

            list_missions.X = 530;

            mc_separator.Img = menuGacha.gacha_separator;
            mc_separator.X = 50;
            mc_separator.Y = 140;

            tf_scenarioName.Y = 90;
            tf_scenarioName.Filters = TextColors.DeepBlueShadowLarge;

            btn_dropInfos.X = 670;
            btn_dropInfos.Y = 120;

            mc_starComp.Visible = false;

            // The inherited frame is replaced by a nine-slice border sized _bgWidth + 84. Mouse
            // input is turned off so the border never intercepts touches, and it is tinted before
            // being added on top of the existing children.
            RemoveChild(mc_frame);
            mc_frame = new NineSliceBase(menuWorldMap.worldMap_frame_border, _bgWidth + 84, _bgHeight, 2);
            mc_frame.Name = "mc_cover";
            mc_frame.X = -82;
            mc_frame.MouseChildren = false;
            mc_frame.MouseEnabled = false;
            Colorize.Tint(mc_frame, 0x484299);
            
            AddChild(mc_frame);

            tf_missionName.X -= 30;

            btn_dropInfos.Visible = false;
            mc_holder.AddChild(btn_dropInfos);

            // Re-added after the frame so the news icon draws above it.
            AddChild(mc_newsIcon);

            btn_hint = new SimpleButton(commonButton.button_help, true);

            btn_hint.Name = "btn_hint";
            btn_hint.X = 1095;
            btn_hint.Y = 175;
            mc_holder.AddChild(btn_hint);

            // Starts hidden and stopped; RefreshTimer later gives it the remaining time and
            // resumes it, and its TimerComplete event is wired in AddedToStageHandler.
            tf_timer = new TimerText();
            tf_timer.Name = "tf_timer";
            tf_timer.X = 865;
            tf_timer.Y = 45;
            tf_timer.Textfield.Width = 260;
            tf_timer.Textfield.Height = 50;
            tf_timer.Textfield.FontName = "BebasNeue";
            tf_timer.Textfield.FontSize = 80;
            tf_timer.Textfield.TextColor = 0xEAECF6;
            tf_timer.Textfield.AntiSpillType = AntiSpillType.LEFT_AND_RIGHT;
            tf_timer.IsRewinding = true;
            tf_timer.Visible = false;
            tf_timer.StopTimer();
            mc_holder.AddChild(tf_timer);

            // Shown next to the timer only while the item is open and time remains.
            tf_reset = new TextBase();
            tf_reset.Name = "tf_reset";
            tf_reset.X = 610;
            tf_reset.Y = 45;
            tf_reset.Width = 250;
            tf_reset.Height = 50;
            tf_reset.FontName = "BebasNeue";
            tf_reset.FontSize = 50;
            tf_reset.TextColor = 0x8892C8;
            tf_reset.Align = TextFormatAlign.Right;
            tf_reset.StringID = "menu.ultimateblitz_reset_label";
            tf_reset.Visible = false;
            mc_holder.AddChild(tf_reset);

            // Shown by RefreshControls only while the scenario is not unlocked; its text can be
            // replaced through LockedStringID.
            tf_locked = new TextBase();
            tf_locked.Name = "tf_locked";
            tf_locked.FontName = "BebasNeue";
            tf_locked.FontSize = 50;
            tf_locked.Filters = TextColors.BasicShadow;
            tf_locked.Width = SoloScenarioItem.BG_WIDTH_MIN;
            tf_locked.TextColor = 0xEAECF6;
            tf_locked.X = -70;
            tf_locked.Y = 825;
            tf_locked.StringID = "menu.common_rewards";
            tf_locked.Visible = false;
            AddChild(tf_locked);
        }

        protected override void AddedToStageHandler(object sender, EventArgs e)
        {
            base.AddedToStageHandler(sender, e);
            // Removing before adding keeps the handler from being attached twice when the item is
            // added to the stage more than once. RefreshTimer then syncs the countdown with the
            // current server time.
            tf_timer.TimerComplete -= OnTimerCompleted;
            tf_timer.TimerComplete += OnTimerCompleted;
            RefreshTimer();
        }

        protected override void RemovedFromStageHandler(Object sender, EventArgs e)
        {
            base.RemovedFromStageHandler(sender, e);
            // Detaching the handler and stopping the timer keeps an item that is off stage from
            // closing or locking itself.
            tf_timer.TimerComplete -= OnTimerCompleted;
            tf_timer.StopTimer();
        }

        protected override void AddHandlers()
        {
            base.AddHandlers();

            // Same remove-then-add pattern, so repeated AddHandlers calls leave exactly one
            // subscription.
            btn_hint.TouchEnd -= HelpTouchEndHandler;
            btn_hint.TouchEnd += HelpTouchEndHandler;
        }

        protected override void RemoveHandlers()
        {
            base.RemoveHandlers();
            btn_hint.TouchEnd -= HelpTouchEndHandler;
        }

        #region Virtual functions
        /// <summary>
        /// Reuses the first pooled item that has no parent and creates and pools a new one only
        /// when none is free. The loop casts every pool entry to DungeonMissionItem, so the pool
        /// must hold only that type. For index 3 the item is named "item_3".
        /// </summary>
        protected override DisplayObject MissionItemCreateFunction(int itemIndex, object[] args)
        {
            SoloMissionItem item = null;

            foreach (DungeonMissionItem missionItem in missionItemPool)
                if (missionItem.Parent == null)
                {
                    item = missionItem;
                    break;
                }

            if (item == null)
                missionItemPool.Add(item = new DungeonMissionItem());

            item.ScenarioVO = _scenarioVO;
            item.Name = "item_" + itemIndex;
            return item;
        }

        protected override void MissionItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            (e.DisplayItem as SoloMissionItem).MissionVO = _scenarioVO.Missions[e.ItemIndex];

            RootManager root = Stage.GetChildByName(Global.RootName) as RootManager;
            if (root != null)
            {
                root.GetBridge<GameplayBridge>();
            }
        }

        protected override void RefreshBackground()
        {
            // ScenarioID is converted to an int and cast to the DungeonScenario enum. The
            // separator position and mission name are reset first, so only the daily variants
            // below move the separator to 170 and fill in a name.
            Game.DungeonScenario credit = (Game.DungeonScenario)Convert.ToInt32(_scenarioVO.ScenarioID);
            mc_separator.Y = 140;
            tf_missionName.Text = "";

            // All five daily bull demon cases take their mission name from Day; the default case
            // falls back to the dragon image without setting hintType.
            if (_scenarioVO.LevelType == Game.LevelType.Dungeon)
            {
                switch (credit)
                {
                    case Game.DungeonScenario.DRAGON:
                        _bgColor = 0x3A4A69;
                        mc_bitmap.LoadBitmap(menuWorldMap.boss_img_dragon);
                        hintType = "dragon";
                        break;
                    case Game.DungeonScenario.SPIDER:
                        _bgColor = 0x3A4A69;
                        mc_bitmap.LoadBitmap(menuWorldMap.boss_img_spider);
                        hintType = "spider";
                        break;
                    case Game.DungeonScenario.BULL_DEMON_GOLD:
                        _bgColor = 0x57596A;
                        mc_bitmap.LoadBitmap(menuWorldMap.boss_img_bulldemon_neutral);
                        hintType = "golden_bull_demon";
                        break;
                    case Game.DungeonScenario.BULL_DEMON_DARK:
                        _bgColor = 0x4D5257;
                        mc_separator.Y = 170;
                        tf_missionName.StringID = "menu.bossraids_daily_" + Day.ToString().ToLower();
                        mc_bitmap.LoadBitmap(menuWorldMap.boss_img_bulldemon_dark);
                        hintType = "dark_bull_demon";
                        break;
                    case Game.DungeonScenario.BULL_DEMON_LIGHT:
                        _bgColor = 0x4A5F5F;
                        mc_separator.Y = 170;
                        tf_missionName.StringID = "menu.bossraids_daily_" + Day.ToString().ToLower();
                        mc_bitmap.LoadBitmap(menuWorldMap.boss_img_bulldemon_light);
                        hintType = "light_bull_demon";
                        break;
                    case Game.DungeonScenario.BULL_DEMON_WATER:
                        _bgColor = 0x4C3F61;
                        mc_separator.Y = 170;
                        tf_missionName.StringID = "menu.bossraids_daily_" + Day.ToString().ToLower();
                        mc_bitmap.LoadBitmap(menuWorldMap.boss_img_bulldemon_water);
                        hintType = "water_bull_demon";
                        break;
                    case Game.DungeonScenario.BULL_DEMON_NATURE:
                        _bgColor = 0x4C3F61;
                        mc_separator.Y = 170;
                        tf_missionName.StringID = "menu.bossraids_daily_" + Day.ToString().ToLower();
                        mc_bitmap.LoadBitmap(menuWorldMap.boss_img_bulldemon_nature);
                        hintType = "nature_bull_demon";
                        break;
                    case Game.DungeonScenario.BULL_DEMON_FIRE:
                        _bgColor = 0x4C3F61;
                        mc_separator.Y = 170;
                        tf_missionName.StringID = "menu.bossraids_daily_" + Day.ToString().ToLower();
                        mc_bitmap.LoadBitmap(menuWorldMap.boss_img_bulldemon_fire);
                        hintType = "fire_bull_demon";
                        break;
                    default:
                        _bgColor = 0x3A4A69;
                        mc_bitmap.LoadBitmap(menuWorldMap.boss_img_dragon);
                        BgWidth = BgWidth;
                        break;
                }
                // Redraws the background in the color just chosen.
                BgWidth = BgWidth;
            }
            else if (_scenarioVO.LevelType == Game.LevelType.ChampionEvent)
            {
                // Scenario IDs 1 to 4 pick a champion image; any other ID keeps the previous
                // bitmap. This branch does not reassign BgWidth, so the new color is not drawn
                // here.
                hintType = "champ_event";
                switch (Convert.ToInt32(_scenarioVO.ScenarioID))
                {
                    case 1:
                        _bgColor = 0x3A4A69;
                        mc_bitmap.LoadBitmap(menuWorldMap.champion_img_archerGirl_dark);
                        break;
                    case 2:
                        _bgColor = 0x3A4A69;
                        mc_bitmap.LoadBitmap(menuWorldMap.champion_img_basilisk_fire);
                        break;
                    case 3:
                        _bgColor = 0x3A4A69;
                        mc_bitmap.LoadBitmap(menuWorldMap.champion_img_raptor_nature);
                        break;
                    case 4:
                        _bgColor = 0x3A4A69;
                        mc_bitmap.LoadBitmap(menuWorldMap.champion_img_psychomancer_water);
                        break;
                }
            }
        }

        /// <summary>
        /// Does nothing when the item is not on a stage with a root. Otherwise it opens the
        /// drop-table popup on the popup layer, marks the loot table as exposed and clears the red
        /// dot, which RefreshTimer then keeps off because IsLootTableExposed now returns true.
        /// </summary>
        protected override void DropInfoBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            RootManager root = Stage?.GetChildByName(Global.RootName) as RootManager;

            if (root != null)
            {
                DropInfosPopUp popUp = new DropInfosPopUp(root.GetBridge<GameplayBridge>().GetDropTableInfo(_scenarioVO.LevelType, _scenarioVO.ScenarioID));
                popUp.Name = "mc_popUp";
                root.LayerPopUps.AddChild(popUp);
                popUp.Show();
                root.GetBridge<GameplayBridge>().SetLootTableExposed(_scenarioVO.LevelType, _scenarioVO.ScenarioID);
                btn_dropInfos.ShowRedDot = false;
            }
        }
        #endregion

        #region Timer handling functions
        /// <summary>
        /// When the item is open, it detaches itself first and disables input before closing, so
        /// the close runs only once and no touch lands in the meantime. The lock and disabled
        /// overlays are shown whether or not it was open.
        /// </summary>
        private void OnTimerCompleted(object sender, object param)
        {
            RootManager root = Stage.GetChildByName(Global.RootName) as RootManager;

            if (IsOpen)
            {
                tf_timer.TimerComplete -= OnTimerCompleted;
                MouseEnabled = MouseChildren = false;
                CloseBtnTouchEndHandler(this, null);
            }

            mc_lock.Visible = mc_disabled.Visible = true;
        }
        #endregion

        public override void RefreshControls()
        {
            base.RefreshControls();

            // The lore button is always hidden for these scenarios.
            this.btn_lore.Visible = false;

            if (ScenarioVO != null)
            {
                if (IsOpen)
                {
                    list_missions.ItemCount = _scenarioVO.MissionCount;

                    // Clamps the focus so the visible window fits the list. With 6 missions, 4
                    // visible and focus 3, 4 + 3 = 7 > 6 gives focus max(0, 2) = 2; with only 2
                    // missions it becomes max(0, -2) = 0.
                    if (ListMissions.VisibleItems + FocusedMissionIndex > ListMissions.ItemCount)
                        FocusedMissionIndex = Math.Max(0, ListMissions.ItemCount - ListMissions.VisibleItems);

                    ListMissions.DisplayList(FocusedMissionIndex);
                }

                // The rewards label shows only for unlocked scenarios that are closed, and the
                // locked label for any scenario that is not unlocked.
                tf_rewardsLabel.Visible = ScenarioVO.IsUnlocked && !IsOpen;
                tf_locked.Visible = !ScenarioVO.IsUnlocked;

                // The button is visible and touchable only when a hint key exists, the item is
                // open and the localization hint list has at least one description ID. A null
                // DescID makes ?.Count > 0 false.
                btn_hint.MouseEnabled = btn_hint.MouseChildren = btn_hint.Visible = (hintType != null && IsOpen
                    && UserInterface.Managers.LocalizationManager.GetHintStringIdsList(hintType) != null
                    && UserInterface.Managers.LocalizationManager.GetHintStringIdsList(hintType).DescID?.Count > 0);

                RefreshTimer();
            }
        }

        #region Misc functions

        /// <summary>
        /// Stage?. lets this run off stage, where it finds no root. It then leaves the timer alone
        /// unless a bridge was already cached.
        /// </summary>
        private void RefreshTimer()
        {
            RootManager root = Stage?.GetChildByName(Global.RootName) as RootManager;

            if (_gameplayBridge == null)
                _gameplayBridge = root?.GetBridge<GameplayBridge>();

            if (_gameplayBridge != null)
            {
                // The countdown applies only to champion events and to dungeons in the active
                // list; a null ScenarioTime leaves the timer as it is.
                if (_scenarioVO.LevelType == Game.LevelType.ChampionEvent ||
                    _gameplayBridge.GetActiveDungeonScenarioIDs(true).Contains(_scenarioVO.ScenarioID))
                {
                    if (_scenarioVO.ScenarioTime != null)
                    {
                        // For example, an end time of 18:00 with a server time of 17:30 leaves
                        // 1800 seconds, which becomes the timer's value through Time.FromSeconds.
                        var timeLeft = _scenarioVO.ScenarioTime.Value - _gameplayBridge.Profile.GetServerTime();

                        if (timeLeft.TotalSeconds > 0)
                        {
                            if (IsOpen)
                            {
                                tf_timer.Visible = true;
                                tf_reset.Visible = true;
                            }

                            tf_timer.Timer = Time.FromSeconds((float)timeLeft.TotalSeconds);
                            tf_timer.ResumeTimer();
                        }
                        else
                        {
                            // The time is up: the timer and reset label are hidden, an open item
                            // is closed, and the lock overlays are shown, just as in
                            // OnTimerCompleted.
                            tf_timer.Visible = false;
                            tf_reset.Visible = false;
                            tf_timer.StopTimer();
                            if (IsOpen)
                                CloseBtnTouchEndHandler(this, null);
                            mc_lock.Visible = mc_disabled.Visible = true;
                        }
                    }
                }

                // The red dot marks drop tables the player has not yet opened, and it is updated
                // only while the item is open.
                if (IsOpen)
                    btn_dropInfos.ShowRedDot = !_gameplayBridge.IsLootTableExposed(_scenarioVO.LevelType, _scenarioVO.ScenarioID);
            }
        }

        /// <summary>
        /// Pushes the Hints menu with the current hintType. RefreshControls shows this button only
        /// when that key has hint text.
        /// </summary>
        private void HelpTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            HintParams hintParams = new HintParams(hintType);
            RootManager root = Stage.GetChildByName(Global.RootName) as RootManager;
            root.MenuStack.Push(typeof(Hints), hintParams);
        }
        #endregion
    }
}
