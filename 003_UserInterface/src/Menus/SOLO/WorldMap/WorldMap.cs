/*
 * Shows the solo adventure scenarios as a horizontally scrolling sloped list. Tapping an unlocked
 * scenario widens its slab and scrolls the list toward the stage centre; closing it shrinks the
 * slab and scrolls back within bounds. On focus the menu does one of three things: requests an
 * unlock of the next scenario when the current one is cleared and another exists, reopens a cached
 * previous scenario, or opens the gameplay's current scenario. List items are pooled and bound
 * lazily to ScenarioVO data, and _currentScenario holds the single open slab shared by the tap,
 * close, dispose and focus handlers. Stage input is switched off during each animation and back on
 * in its completion callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Game;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using static UserInterface.Config.Global;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Controls.CommonMisc;
using UserInterface.Menus.SOLO.WorldMap.Controls;
using UserInterface.Utilities;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace UserInterface.Menus.SOLO.WorldMap
{
    public class WorldMap : MenuBase, IFastAccess
    {
        #region FastAccessByAspect

        /// <summary>
        /// Lazily built lookup from (type, member name) keys to the integer tokens used by
        /// SetFastValue and GetFastValue below.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap = null;

        /// <summary>
        /// Synchronized so that concurrent first calls build the shared map only once.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static new int GetFastToken(FastTokenKey fastTokenKey, int level)
        {
            if(__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>(8)
                {
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.WorldMap", "scenarioItemPool")] = 1,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.WorldMap", "_gameplayBridge")] = 2,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.WorldMap", "_missionBridge")] = 3,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.WorldMap", "tween_open")] = 4,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.WorldMap", "tween_close")] = 5,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.WorldMap", "_currentScenario")] = 6,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.WorldMap", "list_scenarios")] = 7,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.WorldMap", "CurrentScenario")] = 8,
                };
            }

            int fti;
            // A key not declared here is passed up to the base class with level + 1. A found token
            // gets the level packed into its top byte: token 3 at level 0 stays 3, while at level
            // 1 it becomes 3 | (1 << 24) = 16777219.
            if(!__FastAccessMap.TryGetValue(fastTokenKey, out fti)) fti = BreakChain(fastTokenKey, level + 1);
            else fti = fti | (level << 24);

            return fti;
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // A nonzero level means the token belongs to an ancestor class, so the call is
            // forwarded one level down until it reaches 0.
            if(level != 0) this.SetInheritedFastValue(token, level - 1, value);
            else
            {
                switch(token)
                {
                    // Token 8 is the read-only CurrentScenario property, so a set on it does
                    // nothing.
                    case 8 : break;
                    case 1: this.scenarioItemPool = (List<WorldMapScenarioItem>) value; break;
                    case 2: this._gameplayBridge = (GameplayBridge) value; break;
                    case 3: this._missionBridge = (MissionBridge) value; break;
                    case 4: this.tween_open = (TweenMax) value; break;
                    case 5: this.tween_close = (TweenMax) value; break;
                    case 6: this._currentScenario = (WorldMapScenarioItem) value; break;
                    case 7: this.list_scenarios = (SlopedItemList) value; break;
                    // Any token outside 1–8 at this level is rejected with FastAccessException.
                    default : throw new FastAccessException(token);
                }
            }
        }

        object IFastAccess.GetFastValue(int token, int level)
        {
            if(level != 0) return this.GetInheritedFastValue(token, level - 1);
            else
            {
                switch(token)
                {
                    case 1: return this.scenarioItemPool;
                    case 2: return this._gameplayBridge;
                    case 3: return this._missionBridge;
                    case 4: return this.tween_open;
                    case 5: return this.tween_close;
                    case 6: return this._currentScenario;
                    case 7: return this.list_scenarios;
                    case 8: return this.CurrentScenario;
                    default : throw new FastAccessException(token);
                }
            }
        }

        #endregion


        /// <summary>
        /// Every WorldMapScenarioItem ever created for the list; ScenarioItemCreateHandler reuses
        /// entries that are detached from a parent.
        /// </summary>
        private List<WorldMapScenarioItem> scenarioItemPool;
        /// <summary>
        /// Per-index cache of scenario data, sized to the bridge's scenario count on each focus-in
        /// and filled on demand by ScenariosItemDataHandler.
        /// </summary>
        private ScenarioVO[] scenarioVOList;

        private GameplayBridge _gameplayBridge;
        private MissionBridge _missionBridge;

        /// <summary>
        /// Open and close tweens are kept so OnPop and AppFocusLostHandler can stop them while they
        /// are still running.
        /// </summary>
        private TweenMax tween_open = null;
        private TweenMax tween_close = null;

        /// <summary>
        /// The one scenario slab that is currently expanded, or null when none is open.
        /// </summary>
        private WorldMapScenarioItem _currentScenario;
        private SlopedItemList list_scenarios;

        public WorldMapScenarioItem CurrentScenario
        {
            get { return _currentScenario; }
        }

        public WorldMap()
        {
            Name = "menu_worldMap";
            TitleStrId = "menu.adventure_title";
            Mockup = "dh6_story_mission_01.png";
            ViewId = "menu_worldMap";
            ShowMinimizedChat = true;
        }

        protected override void Init()
        {
            base.Init();

            _missionBridge = Root.GetBridge<MissionBridge>();
            _gameplayBridge = Root.GetBridge<GameplayBridge>();


            // The first rectangle is a content area three view-widths wide starting one width to
            // the left; the second is a visible area 2048 by 1026.
            list_scenarios = new SlopedItemList(new SlopedListAlignStrategy(), typeof(WorldMapScenarioItem), new Rectangle(-2048, 0, 6144, 1026), new Rectangle(0, 0, 2048, 1026));
            list_scenarios.Y = 128;
            list_scenarios.DeselectWhenSelected = false;
            list_scenarios.DeselectOldest = false;
            // Selection is turned off, so taps reach ScenariosItemTapHandler rather than changing
            // list selection.
            list_scenarios.MaxSelectableItems = 0;
            list_scenarios.Name = "list_scenarios";
            list_scenarios.SfxItemTap = "sfx_ui_change_map";
            list_scenarios.CreateItemFunction = ScenarioItemCreateHandler;
            AddChild(list_scenarios);

            // Exposes the list to the tutorial. The mission list and difficulty targets are
            // registered later, only while a slab is open.
            TutorialBridgeRef.RegisterTarget("worldmap_listbtn_scenario", list_scenarios, 100f, 0f, null);
        }

        protected override void Destroy()
        {
            // All three tutorial targets are removed because Destroy can run whether or not a slab
            // is open.
            TutorialBridgeRef.UnregisterTarget("worldmap_listbtn_scenario");
            TutorialBridgeRef.UnregisterTarget("worldmap_listbtn_mission");
            TutorialBridgeRef.UnregisterTarget("worldmap_btn_difficulty");

            // Display items must drop their VFX before the base teardown removes them.
            foreach(var item in list_scenarios.GetAllDisplayItems())
            {
                ((WorldMapScenarioItem) item).ReleaseVFX();
            }

            base.Destroy();
            _missionBridge = null;
            _gameplayBridge = null;
        }

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            // List and focus-loss handlers are attached only while the menu has focus and are
            // detached in UnregisterFocusedListeners.
            Stage.World.AppFocusLost += AppFocusLostHandler;

            list_scenarios.ItemData += ScenariosItemDataHandler;
            list_scenarios.ItemTap += ScenariosItemTapHandler;
            list_scenarios.ItemDisposed += ScenariosItemDisposedHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            Stage.World.AppFocusLost -= AppFocusLostHandler;

            list_scenarios.ItemData -= ScenariosItemDataHandler;
            list_scenarios.ItemTap -= ScenariosItemTapHandler;
            list_scenarios.ItemDisposed -= ScenariosItemDisposedHandler;
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            GameplayBridge.LevelType = LevelType.SP_ADVENTURE;

            // Rebuilt on every focus-in, so scenario data is fetched again from the bridge the
            // next time each item is bound.
            scenarioVOList = new ScenarioVO[_missionBridge.GetScenarioCount()];

            // With no slab open, the menu picks a scenario to open; otherwise it only restarts
            // visuals for the slab that stayed open.
            if(_currentScenario == null)
            {
                // A fresh pool is created here, and setting ItemCount before DisplayList lets the
                // list call ScenarioItemCreateHandler with this pool in place.
                scenarioItemPool = new List<WorldMapScenarioItem>();

                list_scenarios.ItemCount = scenarioVOList.Length;
                int index = 0;

                // A previously visited scenario id handed over through cached data and released on
                // read, so it applies to a single focus-in only.
                string scenarioId = Root.GetAndReleaseCachedData<string>("UI_PrevScenarioId");

                // The unlock path takes priority over any cached scenario id; the slab is opened
                // later, after the request and animation finish.
                if(_missionBridge.IsScenarioCleared(_missionBridge.GetCurrentScenarioId()) && _missionBridge.HasNextScenario())
                {
                    UnlockNextScenarioRequest();
                }
                else
                {
                    if(scenarioId != null && scenarioId.Length > 0 && scenarioId != "unassigned")
                    {
                        // Scenario ids are 1-based while list indices are 0-based, so an id of "3"
                        // selects index 2. An out-of-range result falls back to index 0.
                        index = int.Parse(scenarioId) - 1;

                        if(index < 0 || index >= list_scenarios.ItemCount)
                        {
                            index = 0;
                        }

                        list_scenarios.DisplayList(index);

                        ListViewItemEventArgs eventArgs = new ListViewItemEventArgs(index);
                        eventArgs.DisplayItem = list_scenarios.GetItemByDataIndex(index);

                        // Opens the chosen slab exactly as a user tap would.
                        ScenariosItemTapHandler(list_scenarios, eventArgs);

                        return;
                    }
                    else
                    {
                        index = _gameplayBridge.GetCurrentScenarioIndex(LevelType.SP_ADVENTURE);

                        if(index < 0 || index >= list_scenarios.ItemCount)
                        {
                            index = 0;
                        }

                        list_scenarios.DisplayList(index);

                        ListViewItemEventArgs eventArgs = new ListViewItemEventArgs(index);
                        eventArgs.DisplayItem = list_scenarios.GetItemByDataIndex(index);

                        // While a tutorial runs, the slab is not auto-opened, leaving the tutorial
                        // to drive the first tap on the registered list target.
                        if(!Root.GetBridge<TutorialBridge>().IsTutorialRunning)
                        {
                            ScenariosItemTapHandler(list_scenarios, eventArgs);
                            return;
                        }
                    }
                }
            }
            else
            {
                // On a return with a slab still open, the background VFX of each visible item is
                // restarted and the open slab is put back on its lit idle loop.
                foreach(var item in list_scenarios.GetAllDisplayItems())
                {
                    ((WorldMapScenarioItem)item).PlayBackgroundVFX();
                }
                _currentScenario.ChangeVFXClip("idleon", true);
            }
        }

        protected override void OnFocusOut(object sender, EventArgs e)
        {
            base.OnFocusOut(sender, e);

            // A popup leaves the world map visible underneath, so VFX are released only when focus
            // moves to a menu that is not a PopUpMenu.
            if(!(MenuStack.TargetMenu is PopUpMenu))
            {
                foreach(var item in list_scenarios.GetAllDisplayItems())
                {
                    ((WorldMapScenarioItem)item).ReleaseVFX();
                }
            }
        }

        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);

            // Unfinished tweens are killed where they stand, so their OnComplete callbacks do not
            // run after the menu is popped.
            if(tween_close != null && !tween_close.IsComplete)
            {
                tween_close.Kill();
                tween_close = null;
            }

            if(tween_open != null && !tween_open.IsComplete)
            {
                tween_open.Kill();
                tween_open = null;
            }

            LocalStorageManager.Save();
        }

        #region Action handlers

        /// <summary>
        /// When the app loses focus, any running open or close tween is jumped to its end state
        /// before being killed, so the slab is not left half-resized.
        /// </summary>
        private void AppFocusLostHandler()
        {
            if(tween_close != null && !tween_close.IsComplete)
            {
                tween_close.Duration = 0;
                tween_close.Update();
                tween_close.Kill();
                tween_close = null;
            }
            if(tween_open != null && !tween_open.IsComplete)
            {
                tween_open.Duration = 0;
                tween_open.Update();
                tween_open.Kill();
                tween_open = null;
            }
        }

        #endregion

        #region List view handlers

        /// <summary>
        /// Reuses the first pooled item that has no parent, meaning it is not attached to the list.
        /// A new item is made only when all are in use, and its name carries the index it was first
        /// created for.
        /// </summary>
        private DisplayObject ScenarioItemCreateHandler(int itemIndex, params object[] args)
        {
            WorldMapScenarioItem item = null;

            foreach(var scenario in scenarioItemPool)
            {
                if(scenario.Parent == null)
                {
                    item = scenario;
                    break;
                }
            }

            if(item == null)
            {
                scenarioItemPool.Add(item = new WorldMapScenarioItem());
                item.Name = "ScenarioItem_" + itemIndex;
                item.VfxManager = Root.VfxManager;
            }

            return item;
        }

        private void ScenariosItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            WorldMapScenarioItem item = e.DisplayItem as WorldMapScenarioItem;

            ScenarioVO scenarioVO;

            // Scenario data is fetched from the gameplay bridge on first bind of an index, using
            // the 1-based id (index 4 asks for "5"), and cached for later binds.
            if(scenarioVOList.Count() <= e.ItemIndex || scenarioVOList[e.ItemIndex] == null)
            {
                scenarioVO = scenarioVOList[e.ItemIndex] = _gameplayBridge.GetScenario(LevelType.SP_ADVENTURE, (e.ItemIndex + 1).ToString());
            }
            else
            {
                scenarioVO = scenarioVOList[e.ItemIndex];
            }

            item.ScenarioVO = scenarioVO;
            // The tier is looked up fresh on every bind and is not cached with the scenario data.
            item.Tier = _missionBridge.GetTier(scenarioVO.ScenarioID);

            item.RefreshControls();
            item.PlayBackgroundVFX();
        }

        private void ScenariosItemDisposedHandler(object sender, ListViewItemEventArgs e)
        {
            if(e.DisplayItem != null)
            {
                WorldMapScenarioItem item = e.DisplayItem as WorldMapScenarioItem;

                // An item leaving the list while expanded is reset to its collapsed width and
                // unhooked. _currentScenario is cleared too, so no handler keeps a reference to a
                // recycled item.
                if(item.IsOpen)
                {
                    item.OnClose -= ScenariosItemCloseHandler;
                    item.IsOpen = false;
                    item.RefreshControls();
                    item.BgWidth = WorldMapScenarioItem.BG_WIDTH_MIN;
                    if(item == _currentScenario) _currentScenario = null;
                }
                item.ReleaseVFX();
            }
        }

        #endregion

        #region Menu actions

        private void ScenariosItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            if(e.DisplayItem != null)
            {
                WorldMapScenarioItem item = e.DisplayItem as WorldMapScenarioItem;

                // Taps on locked or already open slabs are ignored.
                if(item.ScenarioVO.IsUnlocked && !item.IsOpen)
                {

                    int tweenDuration = 150;

                    // Scrolling is paused while a slab is open and resumed only in
                    // ScenariosItemCloseHandler.
                    list_scenarios.PauseScrolling();

                    item.OnClose += ScenariosItemCloseHandler;
                    item.IsOpen = true;
                    item.RefreshControls();

                    item.SetDifficulty(_gameplayBridge.GetScenarioLastDifficulty(LevelType.SP_ADVENTURE , item.ScenarioVO.ScenarioID));

                    item.SetCurrentMission();

                    // The scroll offset starts at -750. If the previously open slab lies left of
                    // the new one, its collapse pulls the new slab left by BG_WIDTH_MAX -
                    // BG_WIDTH_MIN, so that difference is added back.
                    float fixX = -750;

                    if(_currentScenario != null)
                    {
                        // The previous slab is kept in a local because _currentScenario is
                        // reassigned before the delayed "turnoff" clip callback runs.
                        WorldMapScenarioItem previousScenario = _currentScenario;
                        _currentScenario.OnClose -= ScenariosItemCloseHandler;
                        _currentScenario.IsOpen = false;
                        _currentScenario.RefreshControls();
                        // A tween on this menu with no animated properties acts as an 80-unit
                        // delay before the previous slab's turnoff clip plays.
                        TweenMax.To(this, 80, new { OnComplete = new TweenDelegate((t, param) => previousScenario.ChangeVFXClip("turnoff", false)) });
                        tween_close = TweenMax.To(_currentScenario, tweenDuration, new { BgWidth = WorldMapScenarioItem.BG_WIDTH_MIN, OnComplete = new TweenDelegate((t, param) => ((WorldMapScenarioItem)t.Target).ChangeVFXClip("idle", true)) });
                        fixX = _currentScenario.X < item.X ? (WorldMapScenarioItem.BG_WIDTH_MAX - WorldMapScenarioItem.BG_WIDTH_MIN) + fixX : fixX;

                        TutorialBridgeRef.DispatchExitView("menu_worldMap_opened");
                        TutorialBridgeRef.UnregisterTarget("worldmap_btn_difficulty");
                        TutorialBridgeRef.UnregisterTarget("worldmap_listbtn_mission");
                    }
                    item.ChangeVFXClip("turnon", false);
                    // Input stays off until the open tween's OnComplete turns it back on.
                    Stage.MouseEnabled = false;
                    Stage.MouseChildren = false;

                    // The scroll distance that centres the tapped slab on the stage, adjusted by
                    // fixX, measured in this menu's coordinate space.
                    float deltaX = Master.Center.X - item.GetBounds(this).Center.X + fixX;

                    tween_open = TweenMax.To(item, tweenDuration, new
                    {
                        BgWidth = WorldMapScenarioItem.BG_WIDTH_MAX,
                        OnComplete = new TweenDelegate((t, param) =>
                        {
                            list_scenarios.DeltaX = deltaX;
                            ((WorldMapScenarioItem)t.Target).ChangeVFXClip("idleon", true);

                            Stage.MouseEnabled = true;
                            Stage.MouseChildren = true;

                        }),
                        OnUpdate = new TweenDelegate((t, param) =>
                        {
                            // The scroll follows the tween ratio, so with a deltaX of 400 the list
                            // sits 200 across at half progress.
                            list_scenarios.DeltaX = deltaX * ((TweenMax) t).Ratio ;
                        })
                    });

                    // The new slab becomes current right away, while its tween is still running,
                    // so a quick second tap sees it as the open one.
                    _currentScenario = item;

                    list_scenarios.deltaX = 0;

                    Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_slab_extended");

                    TutorialBridgeRef.RegisterTarget("worldmap_listbtn_mission", item.ListMissions, 0f, -10f, null);
                    TutorialBridgeRef.RegisterTarget("worldmap_btn_difficulty", item.ButtonDifficulty, 0f, 0f, null);
                    TutorialBridgeRef.DispatchEnterView("menu_worldMap_opened", true);
                }
            }
        }

        /// <summary>
        /// Runs when an open slab raises OnClose. It collapses the slab, re-enables input after the
        /// close tween, and scrolls the list back while keeping its ends inside the view.
        /// </summary>
        private void ScenariosItemCloseHandler(object sender, Event e)
        {
            WorldMapScenarioItem item = sender as WorldMapScenarioItem;
            // The first display item and the last data item are used to clamp the return scroll at
            // both ends of the list.
            WorldMapScenarioItem first = (WorldMapScenarioItem) list_scenarios.GetAllDisplayItems()[0];
            WorldMapScenarioItem last = (WorldMapScenarioItem) list_scenarios.GetItemByDataIndex(list_scenarios.ItemCount - 1);

            item.OnClose -= ScenariosItemCloseHandler;
            item.IsOpen = false;
            item.RefreshControls();
            list_scenarios.deltaX = 0;

            Stage.MouseEnabled = false;
            Stage.MouseChildren = false;

            // An empty tween used as an 80-unit delay before the closing slab plays its turnoff
            // clip.
            TweenMax.To(this, 80, new { OnComplete = new TweenDelegate((t, param) => item.ChangeVFXClip("turnoff", false)) });
            tween_close = TweenMax.To(_currentScenario, 150, new { BgWidth = WorldMapScenarioItem.BG_WIDTH_MIN, OnComplete = new TweenDelegate((t, param) => { Stage.MouseEnabled = true; Stage.MouseChildren = true; ((WorldMapScenarioItem)t.Target).ChangeVFXClip("idle", true); }) });

            float deltaX = Master.Center.X - item.GetBounds(this).Center.X;
            float VFXDiff = WorldMapScenarioItem.BG_WIDTH_MAX - WorldMapScenarioItem.BG_WIDTH_MIN;

            // If recentering would move the first visible item past the left edge, the list is
            // shifted so that item 0 sits 135 from the left instead.
            if(first.X + deltaX > 0)
            {
                deltaX = -list_scenarios.GetItemByDataIndex(0).X + 135f;
            }
            else if(last != null)
            {
                // The last item's right edge is checked after the shift and after the slab shrinks
                // by VFXDiff. For example, a right edge of 1900 with deltaX 0 and VFXDiff 300
                // gives 1600, below the 2048 view width, so deltaX becomes 2048 - 1600 - 54 = 394.
                if( last.GetBounds(this).Right + deltaX - VFXDiff < 2048f)
                {
                    deltaX = 2048f - (last.GetBounds(this).Right + deltaX - VFXDiff) - 54f;
                }
            }

            Tween.To(list_scenarios, 150, new { deltaX = deltaX});

            _currentScenario = null;

            list_scenarios.ResumeScrolling();

            Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_slab_reduced");

            TutorialBridgeRef.DispatchExitView("menu_worldMap_opened");

            TutorialBridgeRef.UnregisterTarget("worldmap_listbtn_mission");
        }

        private void UnlockNextScenarioRequest()
        {
            // The throbber transaction is opened here and closed in OnUnlockScenarioHandler
            // whatever the response status.
            Root.GetControl<Throbber>().TransactionBegin("WorldMapUnlock");
            _missionBridge.UnlockNextScenarioRequest(OnUnlockScenarioHandler);
        }

        private void OnUnlockScenarioHandler(UserInterfaceRequestResponse obj)
        {
            Root.GetControl<Throbber>().TransactionEnd("WorldMapUnlock");

            // A pending status is shown as a timeout alert, and any status other than OK as an
            // unknown-error alert. The unlock animation runs only on OK.
            if(obj.Status == UserInterfaceRequestResponse.RequestStatus.RequestPending)
            {                
                Root.TimeoutAlert();
            }
            else if(obj.Status == UserInterfaceRequestResponse.RequestStatus.OK)
            {
                UnlockNextScenario();
            }
            else
            {
                Root.UnknownAlert(false);                
            }
        }

        private void UnlockNextScenario()
        {
            Stage.MouseEnabled = false;
            Stage.MouseChildren = false;

            // The scenario just before the current one is displayed first, and the current index
            // is the one animated. When the next scenario is the last one, the display start moves
            // back one more: with 5 scenarios and current index 4, the list starts at 2 instead of
            // 3.
            int uiUnlockedLastIndex = _missionBridge.GetCurrentScenarioIndex() - 1;
            int uiNextIndex = uiUnlockedLastIndex + 1;

            if(uiNextIndex == _missionBridge.GetScenarioCount() - 1)
            {
                uiUnlockedLastIndex --;
            }

            list_scenarios.DisplayList(uiUnlockedLastIndex);

            PlayUnlockAnimation(list_scenarios.GetItemByDataIndex(uiNextIndex) as WorldMapScenarioItem);
        }

        private void PlayUnlockAnimation(WorldMapScenarioItem item)
        {
            // If the next item is not among the list's display items, no animation runs and input
            // is simply restored.
            if(item != null)
            {
                // The unlock animation draws its atmosphere on the popup layer so that it appears
                // above the list.
                Sprite atmosphereHolder = Root.GetChildByName("layer_popUps") as Sprite;

                new WorldMapUnlockAnimation(item, atmosphereHolder).PlayAnimation(OnUnlockAnimationCompleteHandler);
            }
            else
            {
                Stage.MouseEnabled = true;
                Stage.MouseChildren = true;
            }
        }

        private void OnUnlockAnimationCompleteHandler(WorldMapScenarioItem item)
        {
            // The unlock is applied to the local scenario data only after the animation, along
            // with the first mission's first unlock flag, so the slab can be opened as unlocked.
            item.ScenarioVO.IsUnlocked = true;
            item.ScenarioVO.Missions[0].Unlocked[0] = true;

            Stage.MouseEnabled = true;
            Stage.MouseChildren = true;

            ListViewItemEventArgs e = new ListViewItemEventArgs(list_scenarios.GetItemIndex(item));
            e.DisplayItem = item;

            // Reuses the tap path to open the newly unlocked slab, which requires IsUnlocked to
            // have been set just above.
            ScenariosItemTapHandler(list_scenarios, e);

            item.PlayFirstEntranceAnimation ();
        }
        #endregion
    }
}
