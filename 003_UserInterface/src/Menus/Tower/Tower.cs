/*
 * Runs the Tower menu screen: a horizontally scrolling list of tower scenarios, a panel counting
 * down to the tower reset, and a "new" badge. Each time the screen gains focus it restarts the
 * countdown from server time. It then either asks the gameplay bridge to unlock the next scenario
 * when the current one is cleared, or scrolls to the last or furthest scenario and opens it.
 * Tapping an unlocked item widens it and tweens the list so the item is centred, and closing it
 * shrinks it back with the scroll kept near the list ends. _currentScenario is the one open item,
 * shared by the tap, close and dispose handlers, which keep its OnClose subscription in step.
 */
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Util;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Geom;

using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Components.Interfaces;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Controls.CommonMisc;
using UserInterface.Menus.SOLO.WorldMap.Controls;
using UserInterface.Menus.Tower.Controls;
using UserInterface.Controls.CommonMisc;
using UserInterface.Utilities;
using Game;
using static UserInterface.Config.Global;

namespace UserInterface.Menus.Tower
{
  public class Tower : MenuBase, IHasRedDot
  {
      /// <summary>
      /// Taken from Root in Init and set to null in Destroy; every scenario query, unlock request
      /// and the reset time go through it.
      /// </summary>
      [FastAccess]
      private GameplayBridge _gameplayBridge;
      /// <summary>
      /// Holds the X of the item at the moment it was tapped open.
      /// </summary>
      [FastAccess]
      private float originalPosXOfCurrentScenario;
      [FastAccess]
      private NewsIcon mc_newsIcon;
      [FastAccess]
      private Sprite mc_reset;
      [FastAccess]
      private TextBase tf_reset;
      [FastAccess]
      private TimerText tf_timer;
      /// <summary>
      /// The single expanded scenario item, or null when none is open. OnFocusIn only restores or
      /// unlocks a scenario when this is null.
      /// </summary>
      [FastAccess]
      private TowerScenarioItem _currentScenario;
      /// <summary>
      /// Virtualized list: display items are recycled, filled by ScenariosItemDataHandler and
      /// collapsed by ScenariosItemDisposedHandler.
      /// </summary>
      [FastAccess]
      private SlopedItemList list_scenarios;

      [FastAccess]
      public NewsIcon AssetRedDot
      {
          get
          {
              return mc_newsIcon;
          }
          set
          {
              mc_newsIcon = value;
          }
      }

      /// <summary>
      /// The setter returns early when visibility does not change, so the badge animation is
      /// started or released once per real change.
      /// </summary>
      [FastAccess]
      public bool ShowRedDot
      {
          get
          {
              return AssetRedDot.Visible;
          }

          set
          {
              if (AssetRedDot.Visible == value)
              {
                  return;
              }

              AssetRedDot.Visible = value;

              if (AssetRedDot.Visible)
                  mc_newsIcon.PlayAnimation();
              else
                  mc_newsIcon.ReleaseAnimation();
          }
      }

      public Tower() 
      {
          Name = "menu_tower";
          TitleStrId = "menu.ultimateblitz_title";
          ShowMinimizedChat = true;
          ViewId = "menu_tower";
      }

      protected override void Init()
      {
          base.Init();

          _gameplayBridge = Root.GetBridge<GameplayBridge>();
          // Each row is built as a TowerScenarioItem. Its data is supplied later through the
          // ItemData event, not at construction.
          list_scenarios = new SlopedItemList(new SlopedListAlignStrategy(), typeof(TowerScenarioItem),
              new Rectangle(-1024f, 0, 4096f, 1026), new Rectangle(0, 0, 2048, 1026),
              1, 1, 0, 20, false);
          list_scenarios.Name = "list_scenarios";
          list_scenarios.Y = 128;
          list_scenarios.DeselectWhenSelected = false;
          list_scenarios.DeselectOldest = false;
          list_scenarios.MaxSelectableItems = 0;
          AddChild(list_scenarios);

          mc_reset = new global::Ixtarex.Engine.UI.Flash.Display.Sprite();
          mc_reset.Name = "mc_reset";
          mc_reset.X = 15;
          mc_reset.Y = 125;
          AddChild(mc_reset);

          var mc_resetFrame = new BitmapBase(Assets.menuUltimateBlitz.frame_timer);
          mc_resetFrame.Name = "mc_resetFrame";
          mc_resetFrame.Width = 250;
          mc_resetFrame.Height = 140;
          mc_reset.AddChild(mc_resetFrame);

          tf_timer = new TimerText();
          tf_timer.Name = "tf_timer";
          tf_timer.X = 10;
          tf_timer.Y = 75;
          tf_timer.Textfield.Width = 230;
          tf_timer.Textfield.Height = 35;
          tf_timer.Textfield.FontName = "BebasNeue";
          tf_timer.Textfield.FontSize = 50;
          tf_timer.Textfield.TextColor = (uint)15396086;
          tf_timer.Textfield.AntiSpillType = AntiSpillType.ENTIRE_CHAR;
          tf_timer.IsRewinding = true;
          mc_reset.AddChild(tf_timer);

          tf_reset = new TextBase();
          tf_reset.Name = "tf_reset";
          tf_reset.X = 10;
          tf_reset.Y = 18;
          tf_reset.Width = 240;
          tf_reset.Height = 40;
          tf_reset.FontName = "Roboto";
          tf_reset.FontSize = 30;
          tf_reset.TextColor = (uint)8950472;
          tf_reset.AntiSpillType = AntiSpillType.ENTIRE_CHAR;
          tf_reset.StringID = "menu.ultimateblitz_reset_label";
          mc_reset.AddChild(tf_reset);

          mc_newsIcon = new NewsIcon(NewsIconType.New);
          mc_newsIcon.Name = "mc_newsIcon";
          mc_newsIcon.ScaleX = 0.8f;
          mc_newsIcon.ScaleY = 0.8f;
          mc_newsIcon.X = 240;
          mc_newsIcon.Y = 150;
          // Starts hidden, so the first ShowRedDot = true counts as a change and starts the
          // animation.
          mc_newsIcon.Visible = false;
          AddChild(mc_newsIcon);

          // The list is the tutorial target until an opened scenario or OnPop unregisters it.
          RegisterTutorialTarget("tower_list_scenario", list_scenarios, 30, 10);
      }

      protected override void Destroy()
      {
          base.Destroy();

          _gameplayBridge = null;
      }

      /// <summary>
      /// List events are attached only while the menu has focus and are detached in
      /// UnregisterFocusedListeners in the same set of three.
      /// </summary>
      protected override void RegisterFocusedListeners()
      {
          base.RegisterFocusedListeners();

          list_scenarios.ItemData += ScenariosItemDataHandler;
          list_scenarios.ItemTap += ScenariosItemTapHandler;
          list_scenarios.ItemDisposed += ScenariosItemDisposedHandler;
      }

      protected override void UnregisterFocusedListeners()
      {
          base.UnregisterFocusedListeners();

          list_scenarios.ItemData -= ScenariosItemDataHandler;
          list_scenarios.ItemTap -= ScenariosItemTapHandler;
          list_scenarios.ItemDisposed -= ScenariosItemDisposedHandler;
      }

      protected override void OnFocusIn(object sender, EventArgs e)
      {
          base.OnFocusIn(sender, e);

          // Sets the shared static level type before the tower-specific bridge calls below.
          GameplayBridge.LevelType = LevelType.Tower;

          // Countdown is the reset time minus server time, in milliseconds. For example, a reset
          // two hours after server time gives 7,200,000 ms.
          tf_timer.Timer = Time.FromMilliseconds((float)(_gameplayBridge.GetTowerReset() - _gameplayBridge.Profile.GetServerTime()).TotalMilliseconds);
          tf_timer.ResumeTimer();
          // Clears the bridge's unlockable flag for the tower level type.
          _gameplayBridge.ClearUnlockable(LevelType.Tower, "");

          // The badge appears only on the first focus after a new monthly tower. Marking it as
          // exposed stops it showing again on later focuses.
          if (_gameplayBridge.HasNewMonthlyTower())
          {
              ShowRedDot = true;
              _gameplayBridge.SetNewMonthlyTowerAsExposed();
          }

          //fixes the not unlocking next scenario if player exit the app right when he cleared the last unlocked scenario
          if (_currentScenario == null)
          {
              // Item count is set before any DisplayList or GetItemByDataIndex call below, since
              // both depend on it.
              list_scenarios.ItemCount = _gameplayBridge.GetScenarioCount();
              // Normal difficulty is checked first. When an unlock request goes out, the method
              // returns, so the list is positioned by UnlockNextScenario and the unlock animation
              // instead of the restore code below.
              if (_gameplayBridge.IsScenarioCleared(LevelType.Tower, _gameplayBridge.GetCurrentScenarioId(LevelType.Tower, Difficulty.Normal), Difficulty.Normal))
              {
                  if (_gameplayBridge.HasNextScenario(LevelType.Tower))
                  {                        
                      UnlockNextNormalScenarioRequest();
                      return;
                  }
              }
              if (_gameplayBridge.IsScenarioCleared(LevelType.Tower, _gameplayBridge.GetCurrentScenarioId(LevelType.Tower, Difficulty.HARD), Difficulty.HARD))
              {
                  if (_gameplayBridge.HasNextScenario(LevelType.Tower))
                  {                      
                      UnlockNextHardScenarioRequest();
                      return;
                  }
              }

              // The cached id picks the scenario to reopen. With no cached id, the code uses
              // whichever current id is higher across hard and normal. For example, hard "5" and
              // normal "3" give "5".
              string prevTowerScenarioId = Root.GetCachedData<string>("UI_PrevTowerId", null);
              Root.GetCachedData<Difficulty>("UI_PrevScenarioDifficulty", Difficulty.Normal);

              if (prevTowerScenarioId == null)
              {
                  prevTowerScenarioId = _gameplayBridge.GetCurrentScenarioId(LevelType.Tower, Difficulty.HARD);
                  int hardId = int.Parse(prevTowerScenarioId);
                  prevTowerScenarioId = _gameplayBridge.GetCurrentScenarioId(LevelType.Tower, Difficulty.Normal);
                  if (int.Parse(prevTowerScenarioId) < hardId)
                  {
                      prevTowerScenarioId = hardId.ToString();
                  }
              }

              // No scenario is reopened when the id is empty or "unassigned".
              if (prevTowerScenarioId != null && prevTowerScenarioId.Length > 0 && !prevTowerScenarioId.Equals("unassigned"))
              {
                  // Scenario ids are 1-based and list indices are 0-based, so id "5" maps to index
                  // 4. Anything below 0 is clamped to the first item.
                  var itemCenteredIndex = int.Parse(prevTowerScenarioId) - 1;
                  if (itemCenteredIndex < 0)
                    itemCenteredIndex = 0;
                  // The list is displayed around the index first, so GetItemByDataIndex can return
                  // a display item for it.
                  list_scenarios.DisplayList(itemCenteredIndex);
                  var eventArgs = new ListViewItemEventArgs(itemCenteredIndex);
                  eventArgs.DisplayItem = list_scenarios.GetItemByDataIndex(itemCenteredIndex);
                  // Simulates a tap, so the item opens through the same path as a user tap,
                  // including tutorial and tween handling.
                  ScenariosItemTapHandler(list_scenarios, eventArgs);
              }
          }
      }

      /// <summary>
      /// Leaving the menu detaches the open item's close handler and stops the countdown and badge
      /// animation. It clears the static mission item pool shared with solo scenario items, drops
      /// the tutorial targets and saves local storage.
      /// </summary>
      protected override void OnPop(object sender, EventArgs e)
      {
          base.OnPop(sender, e);

          if (_currentScenario != null)
          {
              _currentScenario.OnClose -= ScenariosItemCloseHandler;
          }
          tf_timer.StopTimer();
          mc_newsIcon.ReleaseAnimation();

          SoloScenarioItem.missionItemPool.Clear();

          UnregisterTutorialTarget("tower_list_mission");
          UnregisterTutorialTarget("tower_btn_difficulty");
          UnregisterTutorialTarget("tower_list_scenario");

          LocalStorageManager.Save();
      }

      protected override void OnFocusOut(object sender, EventArgs e)
      {
          base.OnFocusOut(sender, e);

          // Hiding on focus out means the badge only shows during the focus in which a new monthly
          // tower was found.
          ShowRedDot = false;
      }

      /// <summary>
      /// Fills a recycled display item. Data index i maps to scenario id i + 1, so index 0 loads
      /// scenario "1". The red dot is reset because the item may have come from another scenario.
      /// </summary>
      void ScenariosItemDataHandler(object sender, ListViewItemEventArgs e)
      {
          TowerScenarioItem item = e.DisplayItem as TowerScenarioItem;
          item.ScenarioVO = _gameplayBridge.GetScenario(LevelType.Tower, (e.ItemIndex + 1).ToString());          
          item.UnlockReward = _gameplayBridge.GetTowerUnlockReward(item.ScenarioVO.ScenarioID);
          item.RefreshControls();
          item.ShowRedDot = false;
      }

      /// <summary>
      /// An open item that is recycled is collapsed at once by setting its width directly, with no
      /// tween, so the reused row does not appear expanded. If it was the tracked open item, the
      /// reference and its close subscription are dropped.
      /// </summary>
      void ScenariosItemDisposedHandler(object sender, ListViewItemEventArgs e)
      {
          var item = e.DisplayItem;
          if (item != null)
          {
              var scenarioItem = item as TowerScenarioItem;
              if (scenarioItem.IsOpen)
              {
                  scenarioItem.IsOpen = false;
                  scenarioItem.RefreshControls();
                  scenarioItem.ShowRedDot = false;
                  scenarioItem.BgWidth = TowerScenarioItem.BG_WIDTH_MIN;
                  if (scenarioItem == _currentScenario)
                  {
                      UnregisterTutorialTarget("tower_btn_difficulty");
                      UnregisterTutorialTarget("tower_list_scenario");
                      _currentScenario.OnClose -= ScenariosItemCloseHandler;
                      _currentScenario = null;
                  }
              }
          }
      }

      /// <summary>
      /// Only unlocked items that are not already open react to a tap. Scrolling stays paused until
      /// ScenariosItemCloseHandler resumes it.
      /// </summary>
      void ScenariosItemTapHandler(object sender, ListViewItemEventArgs e)
      {
          var item = e.DisplayItem;
          if (item != null)
          {
              var scenarioItem = item as TowerScenarioItem;
              if (scenarioItem.ScenarioVO.IsUnlocked && (!scenarioItem.IsOpen))
              {
                  float duration = 150;
                  list_scenarios.PauseScrolling();

                  // Open the new scenario that was clicked on
                  scenarioItem.OnClose += ScenariosItemCloseHandler;
                  scenarioItem.IsOpen = true;
                  scenarioItem.RefreshControls();                  

                  _gameplayBridge.AddScenarioMissionHistory(LevelType.Tower, scenarioItem.ScenarioVO.ScenarioID, "1");

                  scenarioItem.ShowRedDot = false;

                  // Base horizontal offset for centring the expanded item. When an item to the
                  // left is collapsing at the same time, the tapped item will move left by the
                  // width difference, so that amount is added back.
                  float dimDeltaX = -550;
                  // Close the previous scenario (if there was one opened other than the one clicked on)
                  // This only applies when user taps on a scenario when the animation to close the previous scenario hasn't finished yet
                  if (_currentScenario != null)
                  {
                      _currentScenario.OnClose -= ScenariosItemCloseHandler;
                      _currentScenario.IsOpen = false;
                      _currentScenario.RefreshControls();
                      Tween.To(_currentScenario, duration, new { BgWidth = TowerScenarioItem.BG_WIDTH_MIN });

                      UnregisterTutorialTarget("tower_list_mission");
                      UnregisterTutorialTarget("tower_btn_difficulty");

                      if (_currentScenario.X < scenarioItem.X)
                          dimDeltaX += TowerScenarioItem.BG_WIDTH_MAX - TowerScenarioItem.BG_WIDTH_MIN;
                  }

                  UnregisterTutorialTarget("tower_list_mission");
                  UnregisterTutorialTarget("tower_btn_difficulty");

                  originalPosXOfCurrentScenario = scenarioItem.X;
                  // Input is blocked until the expand tween finishes and its OnComplete turns it
                  // back on.
                  Stage.MouseEnabled = false;
                  Stage.MouseChildren = false;

                  // Distance the list must move to bring the item's centre to the Master centre,
                  // plus the offset. For example, centre 1024, item centre 1400 and offset -550
                  // give -926. Halfway through the tween, OnUpdate applies -463, and OnComplete
                  // sets the exact value.
                  var deltaX = Master.Center.X - scenarioItem.GetBounds(this).Center.X + dimDeltaX;
                  TweenMax.To(scenarioItem, 150, new
                                        {
                                            BgWidth = TowerScenarioItem.BG_WIDTH_MAX,
                                            OnComplete = new TweenDelegate((tween, param) =>
                                            {
                                                list_scenarios.DeltaX = deltaX;
                                                Stage.MouseEnabled = true;
                                                Stage.MouseChildren = true;
                                                TutorialBridgeRef.DispatchEnterView("menu_tower_opened", true);
                                            }),
                                            OnUpdate = new TweenDelegate((tween, param) =>
                                            {
                                                list_scenarios.DeltaX = deltaX * ((TweenMax)tween).Ratio;
                                            })
                                        });

                  // The item becomes the tracked open item right away, so a second tap before the
                  // tween ends collapses it in the branch above.
                  _currentScenario = scenarioItem;
                  list_scenarios.deltaX = 0;

                  Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_slab_extended");
              }
          }
      }

      /// <summary>
      /// Called by the open item's OnClose. It shrinks the item, resumes the scrolling paused in
      /// the tap handler and scrolls the list to a resting offset.
      /// </summary>
      void ScenariosItemCloseHandler(object sender, Ixtarex.Engine.UI.Flash.Events.Event e)
      {            
          if (_currentScenario != null)
          {
              _currentScenario.OnClose -= ScenariosItemCloseHandler;
          }

          list_scenarios.ResumeScrolling();

          var scenarioItem = sender as TowerScenarioItem;
          // The first item is the first display item. The last item is looked up by data index and
          // is null when the final scenario is not on screen, which the branch below checks.
          TowerScenarioItem firstItem = (TowerScenarioItem)list_scenarios.GetAllDisplayItems()[0];
          TowerScenarioItem lastItem = (TowerScenarioItem)list_scenarios.GetItemByDataIndex(list_scenarios.ItemCount - 1);
          scenarioItem.OnClose -= ScenariosItemCloseHandler;
          scenarioItem.IsOpen = false;
          scenarioItem.RefreshControls();
          scenarioItem.ShowRedDot = false;

          // Make sure list is not moving
          list_scenarios.deltaX = 0;
          Stage.MouseEnabled = false;
          Stage.MouseChildren = false;
          TweenMax.To(scenarioItem, 200, new
                                            {
                                                BgWidth = TowerScenarioItem.BG_WIDTH_MIN,
                                                OnComplete = new TweenDelegate((tween, param) =>
                                                {
                                                    Stage.MouseEnabled = true;
                                                    Stage.MouseChildren = true;
                                                })
                                            });

          // Offset that would centre the closing item. dimDeltaX is the width the item loses as it
          // shrinks.
          float deltaX = Master.Center.X - scenarioItem.GetBounds(this).Center.X;
          var dimDeltaX = TowerScenarioItem.BG_WIDTH_MAX - TowerScenarioItem.BG_WIDTH_MIN;

          // Add a bit of delta to center it on screen
          if (firstItem.X + deltaX > 0)
          {
              deltaX = -list_scenarios.GetItemByDataIndex(0).X + 135;
          }
          else if (lastItem != null)
          {
              // Right edge of the last item after the shift and collapse. If it falls short of
              // 2048, the list view width set in Init, the offset becomes 2048 minus that edge
              // minus 54. For example, an edge of 1900 gives 94.
              float lastItemRightBounds = lastItem.GetBounds(this).Right + deltaX - dimDeltaX;
              if (lastItemRightBounds < 2048f)
              {
                  deltaX = (2048f -
                      (lastItemRightBounds)) - 54;
              }
          }

          Tween.To(list_scenarios, 200.0f, new { DeltaX = deltaX });

          // Cleared right away while the shrink tween runs, so the next tap does not try to
          // collapse this item again.
          _currentScenario = null;
          Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_slab_reduced");

          UnregisterTutorialTarget("tower_list_mission");
          UnregisterTutorialTarget("tower_btn_difficulty");
      }

      /// <summary>
      /// Response to either unlock request. It closes the throbber transaction opened in the
      /// request methods. On success, the unlock animation plays only if the item at the bridge's
      /// current index is not yet marked unlocked. On failure, the error message is shown in an
      /// alert.
      /// </summary>
      private void OnUnlockScenarioHandler(UserInterfaceRequestResponse obj)
      {
            Root.GetControl<Throbber>().TransactionEnd("TowerUnlock");

            if (obj.Status == UserInterfaceRequestResponse.RequestStatus.OK)
            {                                
                int lastNormalScenarioIndex = _gameplayBridge.GetCurrentScenarioIndex(LevelType.Tower);
                SoloScenarioItem lastNormalScenarioItem = list_scenarios.GetItemByDataIndex(lastNormalScenarioIndex) as SoloScenarioItem;
                if (lastNormalScenarioItem != null && !lastNormalScenarioItem.ScenarioVO.IsUnlocked)
                {                    
                    UnlockNextScenario();
                }
             }
            else
            {
                Root.GetControl<GenericAlert>().Alert(obj.ErrorMessage, "", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false);
            }
      }

      /// <summary>
      /// Marks the scenario and its first mission's first flag as unlocked, turns input back on
      /// after it was blocked in UnlockNextScenario, and opens the item through the tap handler.
      /// </summary>
      void OnUnlockAnimationCompleteHandler(SoloScenarioItem item)
      {
          item.ScenarioVO.IsUnlocked = true;
          item.ScenarioVO.Missions[0].Unlocked[0] = true;
          Stage.MouseEnabled = true;
          Stage.MouseChildren = true;

          var entryArg = new ListViewItemEventArgs(list_scenarios.GetItemIndex((DisplayObject)item));
          entryArg.DisplayItem = item;
          ScenariosItemTapHandler(list_scenarios, entryArg);
      }

      /// <summary>
      /// Shows the list around the scenario before reading its display item, then sets which
      /// mission inside it gets focus.
      /// </summary>
      public void CenterOnScenario(int scenarioIndex, int missionIndex)
      {
          list_scenarios.DisplayList(scenarioIndex);
          (list_scenarios.GetItemByDataIndex(scenarioIndex) as SoloScenarioItem).FocusedMissionIndex = missionIndex;
      }

      /// <summary>
      /// Begins the "TowerUnlock" throbber transaction, which OnUnlockScenarioHandler ends whatever
      /// the outcome.
      /// </summary>
      private void UnlockNextNormalScenarioRequest()
      {
          Root.GetControl<Throbber>().TransactionBegin("TowerUnlock");
          _gameplayBridge.UnlockNextScenarioRequest(LevelType.Tower, Difficulty.Normal, OnUnlockScenarioHandler);
      }

      private void UnlockNextHardScenarioRequest()
      {
          Root.GetControl<Throbber>().TransactionBegin("TowerUnlock");
          _gameplayBridge.UnlockNextScenarioRequest(LevelType.Tower, Difficulty.HARD, OnUnlockScenarioHandler);
      }

      /// <summary>
      /// Blocks input, scrolls to the unlocked scenarios and plays the unlock animation on the
      /// newly unlocked item.
      /// </summary>
      void UnlockNextScenario()
      {
          Stage.MouseEnabled = false;
          Stage.MouseChildren = false;
          int lastUnlockedScenarioIndex = _gameplayBridge.GetCurrentScenarioIndex(LevelType.Tower) - 1;
          int newScenarioIndex = lastUnlockedScenarioIndex + 1;
          // When the new scenario is the last one, the list is shown one index earlier. For
          // example, with 10 scenarios and current index 9, it shows index 7. With current index
          // 4, it shows index 3.
          int towDisplayIndex = newScenarioIndex == (_gameplayBridge.GetScenarioCount() - 1) ? lastUnlockedScenarioIndex - 1 : lastUnlockedScenarioIndex;
          list_scenarios.DisplayList(towDisplayIndex);

          PlayUnlockAnimation(list_scenarios.GetItemByDataIndex(newScenarioIndex) as SoloScenarioItem);
      }
      
      /// <summary>
      /// The animation is placed in a new holder on the "layer_popUps" layer. The claim sound is
      /// scheduled 800 ms later with the menu's cancellation token. With no item, input is turned
      /// back on, since no animation callback will do it.
      /// </summary>
      void PlayUnlockAnimation(SoloScenarioItem item)
      {
          if (item != null)
          {
              var popCanvas = ((DisplayObjectContainer)Root).GetChildByName("layer_popUps") as Sprite;
              var animationHolder = new Sprite();
              animationHolder.Name = "animationHolder";
              popCanvas.AddChild(animationHolder);

              var anim = new SoloScenarioUnlockAnimation(item, animationHolder);
              anim.PlayAnimation(OnUnlockAnimationCompleteHandler);

              Ixtarex.Engine.UI.Animation.Tween.DelayedCall(800.0f, PlayDelayedSound, null, tweenCancellationToken);
          }
          else
          {
              Stage.MouseEnabled = true;
              Stage.MouseChildren = true;
          }             
      }

      /// <summary>
      /// The delayed call may fire after the menu has left the stage, so a missing Stage or Root
      /// skips the sound.
      /// </summary>
      private void PlayDelayedSound(object param)
      {
          if (Stage == null || Root == null)
              return;
          Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_button_claim_reward");
      }
  }
}
