/*
 * Tower variant of the solo scenario card. Init builds a boss portrait, an unlock reward portrait
 * and a hint button, and replaces the inherited frame with a tinted nine-slice frame that the
 * BgWidth setter resizes together with the background and mask. RefreshControls sets visibility
 * from whether the scenario is known, unlocked and open, fills the mission list from a static pool
 * of TowerMissionItem rows, and records exposure and history through GameplayBridge. The
 * difficulty button cycles the scenario's difficulty, relabels itself from _difficullyLocIds, and
 * redraws the mission list and boss portrait.
 */
using System;

using UserInterface.Bridges.PlayerProfile.VO;
using Game;
using UserInterface.Assets;
using UserInterface.Bridges.Gameplay;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.Rewards;
using UserInterface.Managers;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Menus.Help;
using UserInterface.Menus.SOLO.WorldMap.Controls;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;

namespace UserInterface.Menus.Tower.Controls
{
    public class TowerScenarioItem : SoloScenarioItem, Ixtarex.Aspects.IFastAccess
    {
        private ChampionPortraitItem mc_bossPortrait;
        private RewardPortrait mc_reward;
        private SimpleButton btn_hint;
        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// Localization ids for the difficulty button label, indexed by (int)_difficulty.
        /// </summary>
        private string[] _difficullyLocIds = new string[]{"menu.adventure_difficulty_normal", "menu.adventure_difficulty_epic", "menu.adventure_difficulty_legendary", ""};

        internal static float BG_WIDTH_MAX = 1526f;
        internal static float BG_WIDTH_MIN = 576f;

        /// <summary>
        /// Setting the width clears the background and mask, redraws both at the new width with the
        /// stored height and colour, and resizes the frame to width + 84. This matches the frame
        /// created in Init, which sits at X -82.
        /// </summary>
        public override float BgWidth
        {
            get { return _bgWidth; }
            set
            {
                _bgWidth = value;
                mc_background.Graphics.Clear();
                mc_mask.Graphics.Clear();

                ((NineSliceBase)mc_frame).ResizedWidth = _bgWidth + 84f;

                Draw.DrawRectangle(_bgWidth, _bgHeight, _bgColor, mc_background);
                Draw.DrawRectangle(_bgWidth, _bgHeight, 0, mc_mask);

                // Making sure we animate items
                Visible = true;
            }
        }

        /// <summary>
        /// Reward shown by mc_reward while the scenario is still locked.
        /// </summary>
        public RewardVO UnlockReward { get; set; }

        protected override void Init()
        {
            // base.Init must run first, because the steps below use its list_loots, mc_frame,
            // mc_newsIcon, mc_lock, mc_starComp and btn_lore.
            base.Init();

            mc_bossPortrait = new ChampionPortraitItem();
            mc_bossPortrait.Name = "mc_bossPortrait";
            mc_bossPortrait.ScaleX = 1.2f;
            mc_bossPortrait.ScaleY = 1.2f;
            mc_bossPortrait.X = 275f;
            mc_bossPortrait.Y = 560f;
            mc_bossPortrait.MobaIconVisible = false;
            mc_bossPortrait.Visible = false;
            mc_bossPortrait.MouseChildren = false;
            mc_bossPortrait.MouseEnabled = false;
            // Inserted at the loot list's child index so it draws beneath that list. Mouse input
            // is turned off so touches reach what lies under it.
            AddChildAt(mc_bossPortrait, GetChildIndex(list_loots));

            mc_reward = new RewardPortrait();
            mc_reward.Name = "mc_reward";
            mc_reward.X = 250f;
            mc_reward.Y = 505f;
            mc_reward.ScaleX = mc_reward.ScaleY = 1f;
            mc_reward.Visible = false;
            AddChild(mc_reward);

            btn_hint = new SimpleButton(commonButton.button_help, true);
            btn_hint.Name = "btn_hint";
            btn_hint.X = 600f;
            btn_hint.Y = 98f;
            AddChild(btn_hint);

            // Add the missing cover mc
            RemoveChild(this.mc_frame);
            // The replacement is 84 wider than the background, shifted 82 left and tinted. It is
            // kept in mc_frame so the BgWidth setter keeps resizing it.
            this.mc_frame = new NineSliceBase(menuWorldMap.worldMap_frame_border, _bgWidth + 84f, _bgHeight, 2f);
            this.mc_frame.Name = "mc_cover";
            this.mc_frame.X = -82f;
            this.mc_frame.MouseChildren = false;
            this.mc_frame.MouseEnabled = false;
            Colorize.Tint(mc_frame, 0x484299, 100);
            AddChild(mc_frame);
            // mc_newsIcon is added again after the new frame, which makes it the later child so it
            // draws above the frame.
            AddChild(mc_newsIcon);
            mc_starComp.Visible = false;
            btn_lore.Visible = false;
            mc_lock.ScaleX = mc_lock.ScaleY = 0.5f;
            mc_lock.X = 150f;
            mc_lock.Y = 750f - 25f;
        }

        #region Event listeners
        /// <summary>
        /// The hint listener is attached here and detached in RemoveHandlers alongside the base
        /// handlers, keeping the two in step.
        /// </summary>
        protected override void AddHandlers()
        {
            base.AddHandlers();
            btn_hint.TouchEnd += HintTouchEndHandler;
        }

        protected override void RemoveHandlers()
        {
            base.RemoveHandlers();
            btn_hint.TouchEnd -= HintTouchEndHandler;
        }
        #endregion

        #region Event handlers

        protected override DisplayObject MissionItemCreateFunction(int itemIndex, params object[] args)
        {
            SoloMissionItem missionItem = null;
            // Reuses the first pooled item with no parent, meaning one not currently placed in a
            // list. The pool is a static list on SoloScenarioItem, and every entry is cast to
            // TowerMissionItem here, so it must hold only that type.
            foreach (TowerMissionItem item in SoloScenarioItem.missionItemPool)
            {
                if (item.Parent == null)
                {
                    missionItem = item as SoloMissionItem;
                    break;
                }
            }

            // When every pooled item is in use, a new one is created and added to the shared pool.
            if (missionItem == null)
            {
                TowerMissionItem newItem = new TowerMissionItem();
                missionItem = newItem;
                SoloScenarioItem.missionItemPool.Add(newItem);
            }

            // Every returned item, new or reused, gets this scenario and a name built from the
            // list index.
            missionItem.ScenarioVO = _scenarioVO;
            missionItem.Name = "item_" + itemIndex;
            return missionItem;
        }

        protected override void DropInfoBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Base handling runs first. The loot table is then marked as exposed and the red dot
            // cleared, both skipped when no root manager is found.
            base.DropInfoBtnTouchEndHandler(sender, touchEvent);

            RootManager rootMng = Stage?.GetChildByName(Config.Global.RootName) as RootManager;
            if (rootMng != null)
            {
                GameplayBridge gameBridge = rootMng.GetBridge<GameplayBridge>();
                gameBridge.SetLootTableExposed(_scenarioVO.LevelType, _scenarioVO.ScenarioID);
                btn_dropInfos.ShowRedDot = false;
            }
        }

        protected override void DifficultyTouchEndHandler(object sender, TouchEventArgs touchEven)
        {
            RootManager rootMng = Stage?.GetChildByName(Config.Global.RootName) as RootManager;

            if (rootMng != null)
            {
                GameplayBridge gameBridge = rootMng.GetBridge<GameplayBridge>();
                // The assignment inside the argument advances _difficulty before the call: HEROIC
                // wraps to Normal and any other value moves to the next enum value.
                gameBridge.SetDifficulyExposed(LevelType.Tower, ScenarioVO.ScenarioID, _difficulty = _difficulty == Difficulty.HEROIC ? Difficulty.Normal : _difficulty + 1);
            }

            // Update difficulty
            btn_difficulty.LabelID = _difficullyLocIds[(int)_difficulty];
            // ScenarioVO.Difficulty is what TowerMissionItem reads to pick its unlock, completion
            // and difficulty entries.
            ScenarioVO.Difficulty = _difficulty;
            // The red dot shows only when the new difficulty is both not yet exposed and reported
            // as new by the bridge.
            btn_difficulty.ShowRedDot = (!rootMng.GetBridge<GameplayBridge>().IsDifficulyExposed(LevelType.Tower, ScenarioVO.ScenarioID, _difficulty) && rootMng.GetBridge<GameplayBridge>().IsNewDifficulty(LevelType.Tower, ScenarioVO.ScenarioID, _difficulty));

            // Update mission list
            list_missions.DisplayList(0);

            // Update boss portrait
            mc_bossPortrait.ChampionVO = ScenarioVO.Missions[ScenarioVO.MissionCount - 1].Difficulties[(int)ScenarioVO.Difficulty].LoadoutVO[0];
        }

        protected override void RefreshBackground()
        {
            // Overwrite base method			
            _bgColor = 0x4A5F5F;
            // Uses its own colour and background image instead of the base ones.
            mc_bitmap.LoadBitmap(menuWorldMap.worldMap_img_collectorsPit);
            Draw.DrawRectangle(_bgWidth, _bgHeight, _bgColor, mc_background);

            // Reassigning the property reruns the setter, which clears and redraws the background
            // and mask with the new colour and resizes the frame.
            BgWidth = BgWidth;
        }

        /// <summary>
        /// Binds each displayed row to the mission at the same index in _scenarioVO.Missions.
        /// </summary>
        protected override void MissionItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            ((SoloMissionItem)e.DisplayItem).MissionVO = _scenarioVO.Missions[e.ItemIndex];

            RootManager rootMng = Stage.GetChildByName(Config.Global.RootName) as RootManager;
            if (rootMng != null)
            {
                rootMng.GetBridge<GameplayBridge>();
            }
        }
        #endregion

        #region Public methods
        public override void RefreshControls()
        {
            // Base refresh runs first, and the lines below override part of its visibility
            // choices.
            base.RefreshControls();

            // Unlock reward
            mc_reward.RewardVO = UnlockReward;
            mc_reward.Show();
            // The unlock reward appears only for a known scenario that is still locked.
            mc_reward.Visible = ScenarioVO != null && !ScenarioVO.IsUnlocked;

            // Boss mc
            if (ScenarioVO != null && ScenarioVO.MissionCount > 0 && ScenarioVO.IsUnlocked)
            {
                // The boss is the first loadout entry of the last mission at the current
                // difficulty. It needs an unlocked scenario with at least one mission.
                mc_bossPortrait.ChampionVO = ScenarioVO.Missions[ScenarioVO.MissionCount - 1].Difficulties[(int)ScenarioVO.Difficulty].LoadoutVO[0];
                mc_bossPortrait.Visible = true;
            }
            else
            {
                mc_bossPortrait.Visible = false;
            }
            // Kept hidden after the base refresh, as in Init.
            btn_lore.Visible = false;

            if (ScenarioVO != null)
            {
                if (IsOpen)
                {
                    ListMissions.ItemCount = ScenarioVO.MissionCount;
                    // Clamps the focus to at most ItemCount - 3: with 10 missions, a focus of 9
                    // becomes 7.
                    FocusedMissionIndex = Math.Min(ListMissions.ItemCount - 3, FocusedMissionIndex);

                    ListMissions.DisplayList(FocusedMissionIndex);
                }

                // The hint button is shown and touchable only while the scenario is open.
                btn_hint.Visible = btn_hint.MouseChildren = btn_hint.MouseEnabled = IsOpen;
                if (IsOpen)
                {
                    RootManager rootMng = Stage?.GetChildByName(Config.Global.RootName) as RootManager;
                    if (rootMng != null)
                    {
                        GameplayBridge gameBridge = rootMng.GetBridge<GameplayBridge>();
                        btn_dropInfos.ShowRedDot = !gameBridge.IsLootTableExposed(_scenarioVO.LevelType, _scenarioVO.ScenarioID);
                        btn_difficulty.ShowRedDot = !gameBridge.IsDifficulyExposed(LevelType.Tower, ScenarioVO.ScenarioID, _difficulty);
                        // Opening records mission history with mission "1" at the current
                        // difficulty, then clears this card's own red dot.
                        gameBridge.AddScenarioMissionHistory(LevelType.Tower, ScenarioVO.ScenarioID, "1", _difficulty);
                        ShowRedDot = false;
                    }
                }
                else
                {
                    // A closed card empties the mission list by setting the count to 0, and shows
                    // the rewards label only when the scenario is unlocked.
                    ListMissions.ItemCount = 0;
                    tf_rewardsLabel.Visible = ScenarioVO.IsUnlocked;
                }
            }
        }
        #endregion

        #region Private methods
        private void HintTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Opens the Hints menu with the "blitz" parameters pushed onto the root manager's menu
            // stack.
            HintParams hp = new HintParams("blitz");
            (Stage.GetChildByName(Config.Global.RootName) as RootManager).MenuStack.Push(typeof(Hints), hp);
        }
        #endregion

        #region Fast access
        /// <summary>
        /// Tokens 1 to 5 cover the three controls, BgWidth and UnlockReward. Token 4 goes through
        /// the BgWidth setter, so writing it also redraws the background. Nonzero levels are
        /// forwarded with one less.
        /// </summary>
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value) { if (level != 0) { __n93c51a8a61f0a7dde6eca4fe(token, level - 1, value); return; } switch(token){ case 1 : this.mc_bossPortrait = (UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem)value; break; case 2 : this.mc_reward = (UserInterface.Controls.Rewards.RewardPortrait)value; break; case 3 : this.btn_hint = (UserInterface.Controls.CommonButtons.SimpleButton)value; break; case 4 : this.BgWidth = (float)value; break; case 5 : this.UnlockReward = (UserInterface.Bridges.PlayerProfile.VO.RewardVO)value; break; default: throw new Ixtarex.Aspects.FastAccessException(token); } }
        object Ixtarex.Aspects.IFastAccess.GetFastValue(int token, int level) { if (level != 0) { return __n7e112281d370f3d69a0cd4d1(token, level - 1); } switch(token){ case 1 : return (this.mc_bossPortrait); case 2 : return (this.mc_reward); case 3 : return (this.btn_hint); case 4 : return ((float)this.BgWidth); case 5 : return (this.UnlockReward); default: throw new Ixtarex.Aspects.FastAccessException(token); } }
        /// <summary>
        /// Works like the mission row's lookup: the map is built on first use under a type-wide
        /// lock, and a hit ORs level into bits 24 and up. A miss passes to SoloScenarioItem.aln
        /// with level + 1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static int ahy(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) { if (__FastAccessMap == null) __FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>(5) { [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Tower.Controls.TowerScenarioItem",  "mc_bossPortrait")] = 0x1 , [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Tower.Controls.TowerScenarioItem",  "mc_reward")] = 0x2 , [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Tower.Controls.TowerScenarioItem",  "btn_hint")] = 0x3 , [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Tower.Controls.TowerScenarioItem",  "BgWidth")] = 0x4 , [new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Tower.Controls.TowerScenarioItem",  "UnlockReward")] = 0x5  }; int token; if (!__FastAccessMap.TryGetValue(fastTokenKey, out token)) token = SoloScenarioItem.aln(fastTokenKey, level + 1); else token |= level << 24; return token; }
        #endregion
    }
}
