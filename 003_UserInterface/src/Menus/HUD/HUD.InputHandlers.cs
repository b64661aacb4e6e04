/*
 * Handles the HUD's reactions to gameplay events and player input: result screens when a mission
 * ends, encounter banner animations, transitions between encounters, error and warning messages,
 * stage touches passed to the gamepad component, and tactical mode with its pause and speed
 * buttons. Handlers subscribed to the HUD component and to buttons update display objects and pass
 * input on to _gamepadComponent, _hudComponent and _tacticalModeComponent. Transition state is
 * shared through TransitionTypes, TransitionID and the _transitionCT token; the skip handler
 * invokes and replaces that token so pending transition tweens and delayed calls stop together.
 * HasBeenPaused is shared by tactical mode, the speed buttons and the pause button, and both
 * places that clear it also pop the "PAUSE_MENU" sound snapshot.
 */
using System;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using static Ixtarex.Engine.Keyboard;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Engine.UI.Controls;
using Game;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Utilities;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.Tutorial;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Managers;
using UserInterface.Menus.ActionResult;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Menus.Chat;
using SoundBridge = UserInterface.Bridges.Sound.SoundBridge;

namespace UserInterface.Menus.HUD
{
    public partial class HUD : MenuBase, IFastAccess
    {
        /// <summary>
        /// Runs as a delayed callback with a boxed result value. A victory in an adventure level
        /// with a scenario either leaves for the dialog screen, when a new post-mission dialog
        /// exists, or plays victory music and schedules ShowVictoryScreenDelayedCall. Every other
        /// result plays the fail sound and goes straight to Defeat.
        /// </summary>
        protected virtual void ShowResultScreenDelayedCall(object param)
        {
            // The delayed call can fire after the HUD has left the stage, so it does nothing
            // without a root and a stage.
            if (Root == null || Stage == null) return;

            btn_move.ReleaseHandle(); // Release the joystick if necessary (can be still pressed if the player wins the mission)

            // Remove Minimized Chat if necessary
            if (Root.MenuStack.Top is Chat.Chat)
                Root.MenuStack.Pop();

            // The unboxing cast needs param to be this enum; any other type throws here.
            Game.HudComponent.ResultScreenEventArgs.Result resulType = (Game.HudComponent.ResultScreenEventArgs.Result)param;
            switch (resulType)
            {
                case Game.HudComponent.ResultScreenEventArgs.Result.Victory:

                    if (GameplayBridge.LevelType == LevelType.SP_ADVENTURE && GameplayBridge.ScenarioID != "unassigned")
                    {
                        // Both conditions must hold: the new-dialog flag and at least one
                        // POSTMISSION dialog. If either fails, play goes on to the normal victory
                        // sequence.
                        if (Root.GetBridge<MissionBridge>().HasNewDialog("unassigned", "unassigned")
                            && Root.GetBridge<MissionBridge>().GetMissionDialogs("unassigned", "unassigned", DialogComponent.DialogTrigger.POSTMISSION).Count > 0)
                        {
                            Root.GetControl<MinimizedChat>().Hide();
                            // The POSTMISSION trigger is passed along as the argument for the
                            // Dialog screen.
                            ExitHUD(typeof(UserInterface.Menus.SOLO.Controls.Dialog), DialogComponent.DialogTrigger.POSTMISSION);
                            Visible = false; // fix: make sure the hud disapeared until we change the context, because the dialog screen can fade out
                        }
                        else
                        {
                            // The victory screen waits VictoryAnimationDelay on _transitionCT, so
                            // invoking that token also ends the wait.
                            Root.GetBridge<SoundBridge>().PlayMusic("m_cin_victory_anim");

                            // Add delay after victory animation
                            Tween.DelayedCall(VictoryAnimationDelay, ShowVictoryScreenDelayedCall, null, _transitionCT);
                        }

                        // Runs after both branches, so the dialog flag is updated whether or not
                        // the dialog screen was opened.
                        Root.GetBridge<MissionBridge>().UpdateDialogFlag("unassigned", "unassigned");
                    }
                    else
                    {
                        Root.GetBridge<SoundBridge>().PlayMusic("m_cin_victory_anim");

                        // Add delay after victory animation
                        Tween.DelayedCall(VictoryAnimationDelay, ShowVictoryScreenDelayedCall, null, _transitionCT);
                    }

                    break;
                // Covers defeat and every other enum value; _resultScreenArgs is passed to the
                // Defeat screen.
                default:
                    Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_gameplay_objective_fail");
                    ExitHUD(typeof(Defeat), _resultScreenArgs);
                    break;
            }
        }

        /// <summary>
        /// The skip handler is detached from the token before the screen changes, so a later
        /// cancellation of _transitionCT does not call it again.
        /// </summary>
        private void ShowVictoryScreenDelayedCall(object param = null)
        {
            if (_transitionCT != null)
                _transitionCT.CancellationEvent -= ShowResultScreenSkipHandler; // Remove skip event handler

            if (Root == null || Stage == null) return;

            ExitHUD(typeof(Victory), _resultScreenArgs);
        }

        /// <summary>
        /// Resets the banner to a fixed start (x 500, mid-height, scale 1, transparent). It then
        /// starts two tweens with the same delay: a 500 ms fade-in, and a move and scale over
        /// _encounterAnimationDuration whose completion chains the fade-out. Both are tied to
        /// _transitionCT so a skip kills them.
        /// </summary>
        private void ShowEncounterStartHandler(object sender, Game.HudComponent.EncounterStartEventArgs e)
        {
            tf_encounterText.StringID = e.StringToDisplay;

            tf_encounterText.X = 500f;
            tf_encounterText.Y = Global.Master.Height * 0.5f;
            tf_encounterText.ScaleX = tf_encounterText.ScaleY = 1;
            tf_encounterText.Alpha = 0f;
            tf_encounterText.Visible = true;

            TweenLite.To(tf_encounterText, 500, new TweenLiteArgs { Alpha = 1, Delay = _encounterAnimationDelay }, int.MinValue, _transitionCT);
            // The X target keeps the text's centre fixed while it shrinks. Width is read at scale
            // 1: with width 400 and scale 0.5, X = 500 + (400 - 200) * 0.5 = 600, and the centre
            // stays at 700.
            TweenLite.To(tf_encounterText, _encounterAnimationDuration, new TweenLiteArgs
            {
                X = 500f + (tf_encounterText.Width - tf_encounterText.Width * _encounterAnimationScale) * 0.5f,
                Y = Global.Master.Height * 0.3f,
                ScaleX = _encounterAnimationScale,
                ScaleY = _encounterAnimationScale,
                Delay = _encounterAnimationDelay,
                Ease = Quadratic.EaseOut,
                OnComplete = EncounterFadeInComplete
            },
            int.MinValue, _transitionCT);

            // Play Sound
            if (e.Sound != null)
            {
                // A null Sound plays nothing; an empty string plays the default objective sound;
                // any other value is played as given.
                if (e.Sound == "")
                    Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_gameplay_objective");
                else
                    Root.GetBridge<SoundBridge>().PlaySFX(e.Sound);
            }
        }

        private void EncounterFadeInComplete(ITween tween, object param)
        {
            // Fades the banner out over 500 ms with an ease-in; the completion handler then hides
            // it.
            TweenLite.To(tf_encounterText, 500, new TweenLiteArgs { Y = Global.Master.Height * (100f / _encounterAnimationDuration), Alpha = 0, Ease = Quadratic.EaseIn, OnComplete = EncounterFadeOutComplete }, int.MinValue, _transitionCT);
        }

        private void EncounterFadeOutComplete(ITween tween, object param)
        {
            tf_encounterText.Visible = false;
        }

        // This is executed when there is control mode changes to accomodate the change in hud if
        // the control mode changed in game
        private void ControlChangeEventHandler(object sender, Game.ControlChangeEventArgs e)
        {
            // Touch targets are registered or unregistered only when visibility actually changes,
            // so repeated events with the same mode never register the joystick twice.
            bool wasVisibleControl = btn_move.Visible;
            btn_move.Visible = e.ControlMode != ControlModeManager.ControlMode.TAP_TO_MOVE;

            if (wasVisibleControl != btn_move.Visible)
            {
                if (btn_move.Visible)
                {
                    RegisterTouchMapTarget((InteractiveObject)btn_move, false);
                }
                else
                {
                    UnregisterTouchMapTarget((InteractiveObject)btn_move);
                }
            }
        }

        private void CharacterChangedHandler(object sender, Ixtarex.Engine.GameObject e)
        {
            // Refreshes the portraits for the new character, plays a select sound and reports the
            // swap to the tutorial.
            RefreshSelectedChampionState(e);
            Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_item_select");

            // Tutorial
            TutorialBridgeRef.DispatchAction("menu_hud_action_swap");
        }

        private void TransitionBeginHandler(object sender, Game.HudComponent.SkipTransitionEventArgs e)
        {
            // Each begin adds one entry, and TransitionEndHandler pops one; ShowInterface only
            // acts once the collection is empty again.
            TransitionTypes.Add(TransitionType.Default);
            TransitionID = e.TransitionID;

            // Hide skill details if transition to new encounter starts. Fixes bug with tutorial blocker closing incorrectly
            if (mc_skillDetail != null)
            {
                mc_skillDetail.Visible = false;
                // Detaches the popup and drops the reference, so DisplaySkillDetailHandler builds
                // a new one next time.
                mc_skillDetail.Parent?.RemoveChild(mc_skillDetail);
                mc_skillDetail = null;
            }

            // release joystick ifump is aborted mid-move
            btn_move.ReleaseHandle();

            // same for other buttons
            btn_attack.CancelRelease();
            // Every skill button cancels its pending release, the same as the attack button, so no
            // press carries over into the next encounter.
            btn_skill1.CancelRelease();
            btn_skill2.CancelRelease();
            btn_skill3.CancelRelease();

            SetInterfaceVisibility();
        }

        private void TransitionEndHandler(object sender, EventArgs e)
        {
            // Full screen this until transition is back to idle mode
            PositionUtilities.SetFullScreen(mc_blocker, Stage, true);
            // A near-zero alpha keeps the full-screen blocker visible in the display list while
            // showing nothing. The inputs fade-in in ShowInterface hides it again.
            mc_blocker.Alpha = 0.0001f;
            mc_blocker.Visible = true;

            // Pop first so ShowInterface can see an empty TransitionTypes when this was the last
            // transition.
            TransitionTypes.Pop();
            ShowInterface();
        }

        /// <summary>
        /// Fades the interface and inputs back in after a transition, at most once while the holder
        /// is hidden. The delay is 1700 ms with a tutorial running and 1200 ms otherwise, or 0 ms
        /// with noDelay.
        /// </summary>
        private void ShowInterface(object param = null, bool noDelay = false)
        {
            // Do this once since transition types is not empty until all tweens were killed
            if (TransitionTypes.Count == 0 && !mc_interfaceHolder.Visible)
            {
                SetInterfaceVisibility();
                mc_interfaceHolder.Alpha = 0.0f;
                mc_inputsHolder.Alpha = 0.0f;

                int interfaceTransInterval = (TutorialBridgeRef?.IsTutorialRunning ?? false) ? 100 : 100;
                // Example: no tutorial and noDelay false gives 1200 ms; the inputs below then
                // start at 1200 - 150 = 1050 ms.
                int delay = (TutorialBridgeRef?.IsTutorialRunning ?? false) ? (noDelay ? 0 : 1700) : (noDelay ? 0 : 1200);

                TweenLite.To(mc_interfaceHolder, interfaceTransInterval, new TweenLiteArgs
                {
                    Alpha = 1,
                    Delay = delay
                });

                // The inputs start 150 ms before the interface only when the delay exceeds 150, so
                // a 0 ms delay stays 0. Their completion hides the blocker and clears
                // TransitionID.
                TweenLite.To(mc_inputsHolder, interfaceTransInterval, new TweenLiteArgs
                {
                    Alpha = 1,
                    Delay = ((delay - 150) > 0) ? delay - 150 : delay,
                    OnComplete = (tween, args) =>
                    {
                        mc_blocker.Visible = false;

                        // reset transitionID so ClickStates are reenables
                        this.TransitionID = "";
                    }
                });
            }
        }

        /// <summary>
        /// Three cases: no Id shows the skill error text, "tower_warning" shows the warning panel
        /// for 2500 ms, and a hide request clears both and stops any running warning timer.
        /// </summary>
        private void ErrorMessageHandler(object sender, Game.HudComponent.ErrorMessageEventArgs args)
        {
            if (args.Visible)
            {
                if (string.IsNullOrEmpty(args.Id))
                {
                    tf_skillError.DisplayStringID(args.Message);
                    tf_skillError.Visible = true;
                }
                else if (args.Id == "tower_warning")
                {
                    tf_warning.StringID = args.Message;
                    mc_warning.Visible = true;

                    // Killing the previous tween restarts the 2500 ms timer, so a repeated warning
                    // stays up the full time instead of vanishing early.
                    if (tween_warning != null)
                    {
                        tween_warning.Kill();
                        tween_warning = null;
                    }
                    // The tween animates no properties; it only serves as a timer whose completion
                    // hides the panel. The HUD is its cancellation token.
                    tween_warning = TweenLite.To(mc_warning, 2500, new TweenLiteArgs { OnComplete = (tween, param) => { mc_warning.Visible = false; tween_warning = null; }, CancellationToken = this });
                }
            }
            else
            {
                tf_skillError.Visible = false;
                mc_warning.Visible = false;
                if (tween_warning != null)
                {
                    tween_warning.Kill();
                    tween_warning = null;
                }
            }
        }

        private void StageTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            // && binds tighter than ||, so the touch is ignored during a transition, or when it
            // lands on anything other than the stage, the map blocker or the move button.
            if (touchEvent.Target != Stage && touchEvent.Target != mc_mapBlocker && touchEvent.Target != btn_move
                || IsInTransition)
            {
                return;
            }

            // Touches are tracked only in tap-to-move, auto mode or focus-fire. The touch ID is
            // stored so move and end events from other fingers are ignored.
            if (_controlModeManager.CurrentControlMode == ControlModeManager.ControlMode.TAP_TO_MOVE || _hudComponent.IsAutomodeEnabled() || _hudComponent.ShouldFocusFire())
            {
                _touchMoveTouchID = touchEvent.TouchID;
                Stage.TouchMove += StageTouchMoveHandler;
                Stage.TouchEnd += StageTouchEndHandler;

                // Position is normalised by stage size: a touch at (960, 540) on a 1920x1080 stage
                // is sent as (0.5, 0.5).
                _gamepadComponent.ScreenTouch(touchEvent.StagePos / Stage.StageSize, true);
            }
        }

        private void StageTouchMoveHandler(object sender, TouchEventArgs touchEvent)
        {
            // Only the finger that started the tracked touch updates the gamepad position.
            if (_touchMoveTouchID != touchEvent.TouchID) return;

            _gamepadComponent.ScreenTouch(touchEvent.StagePos / Stage.StageSize, true);
        }

        private void StageTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (_touchMoveTouchID != touchEvent.TouchID) return;

            // Resetting the ID and unsubscribing lets the next touch begin subscribe again without
            // stacking handlers. The final call reports the touch as released.
            _touchMoveTouchID = -1;
            Stage.TouchMove -= StageTouchMoveHandler;
            Stage.TouchEnd -= StageTouchEndHandler;

            _gamepadComponent.ScreenTouch(touchEvent.StagePos / Stage.StageSize, false);
        }

        /// <summary>
        /// Tells the HUD component which transition was skipped and hides the skip button and
        /// banner. It then kills the tweens tied to the current token and invokes it to raise its
        /// cancellation handlers. Work started afterwards gets a fresh token.
        /// </summary>
        private void SkipTransitionTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            _hudComponent.OnSkipTransition(TransitionID);

            btn_skipTransition.Visible = false;
            tf_encounterText.Visible = false;

            TweenMax.KillAllByCancelationToken(_transitionCT);
            if (_transitionCT != null) _transitionCT.Invoke();

            _transitionCT = new TweenCancellationToken();
        }

        private void ActiveFPSTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Each tap flips the FPS text visibility and calls StartMeasureFPS, whether the text
            // is being shown or hidden.
            tf_fps.Visible = !tf_fps.Visible;
            _hudComponent.StartMeasureFPS();
        }

        private void DebugTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.PushDebugMenu();
        }

        private void OnlineDisconnectTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The null is cast to RemoteSource so the call binds to that overload of
            // SendFakeOnlineError.
            Stage.World.GetGlobalComponent<MultiplayerComponent>().SendFakeOnlineError((RemoteSource)null);
        }

        private void AutoModeTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // A locked button only shows its lock bubble; otherwise auto mode is toggled.
            if (btn_autoMode.IsLocked)
            {
                btn_autoMode.ShowLockedBubble();
            }
            else
            {
                ToggleAutomode();
            }
        }

        private void SlowModeTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The glow's visibility holds the slow-mode state: visible means base speed 0.5,
            // hidden means 1.0. Without an "mc_glow" child the tap does nothing.
            DisplayObject tacticalGlow = btn_slowMode.Content.GetChildByName("mc_glow") as BitmapBase;
            if (tacticalGlow != null)
            {
                tacticalGlow.Visible = !tacticalGlow.Visible;
                Root.Stage.World.GetGlobalComponent<GameSpeedComponent>().BaseSpeed = (tacticalGlow.Visible) ? 0.5f : 1.0f;
            }
        }

        /// <summary>
        /// Toggles first, then reads the new state to choose which tutorial action to report.
        /// </summary>
        private void ToggleAutomode()
        {
            _hudComponent.ToggleAutomode();
            RefreshAutomodeDisplay();
            if (_hudComponent.IsAutoModeEnabled())
            {
                TutorialBridgeRef.DispatchAction("menu_hud_action_automode_on");
            }
            else
            {
                TutorialBridgeRef.DispatchAction("menu_hud_action_automode_off");
            }
        }

        private void TacticalModeTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            ToggleTacticalMode();
        }

        private void ToggleTacticalMode()
        {
            // When tactical mode is already on, it is turned off at once.
            if (_tacticalModeComponent.IsTacticalModeEnabled)
            {
                DisableTacticalMode();
                return;
            }

            // Disable this button from Pressing - It will be renabled 
            // after the Game is paused.
            btn_tacticalMode.MouseEnabled = false;
            // Entering is delayed 100 ms with no cancellation token, so skipping a transition does
            // not cancel it; the button stays disabled until then.
            Tween.DelayedCall(100, EnableTacticalMode, null, null);
        }

        /// <summary>
        /// Pushes the pause sound snapshot and marks the HUD paused before entering tactical mode.
        /// The pause item is selected only when EnterTacticalMode returns true.
        /// OnTacticalModeDisabled is subscribed here and unsubscribes itself when it runs.
        /// </summary>
        private void EnableTacticalMode(object param)
        {
            if (Root == null || Stage == null) return;

            // Enable this back.. Now the game is pused.
            btn_tacticalMode.MouseEnabled = true;

            Root.GetBridge<SoundBridge>().PushSnapshot("PAUSE_MENU");
            HasBeenPaused = true;
            if (_tacticalModeComponent.EnterTacticalMode())
            {
                list_speedBtns.SelectedIndex = 0;
            }

            _tacticalModeComponent.TacticalModeDisabledEvent += OnTacticalModeDisabled;
            RefreshTacticalDisplay();

            // Indices 0 to 2 are the pause, x0.5 and x1 items handled in SpeedBtnsSelectHandler;
            // DisableTacticalMode unregisters the same four targets.
            RegisterTouchMapTarget(list_speedBtns.GetItemByDataIndex(0) as InteractiveObject, false);
            RegisterTouchMapTarget(list_speedBtns.GetItemByDataIndex(1) as InteractiveObject, false);
            RegisterTouchMapTarget(list_speedBtns.GetItemByDataIndex(2) as InteractiveObject, false);
            RegisterTouchMapTarget(mc_AILockZone, false);
        }

        private void DisableTacticalMode()
        {
            // Resuming play and resetting speed happen in OnTacticalModeDisabled, not here.
            _tacticalModeComponent.ExitTacticalMode();

            UnregisterTouchMapTarget(list_speedBtns.GetItemByDataIndex(0) as InteractiveObject);
            UnregisterTouchMapTarget(list_speedBtns.GetItemByDataIndex(1) as InteractiveObject);
            UnregisterTouchMapTarget(list_speedBtns.GetItemByDataIndex(2) as InteractiveObject);
            UnregisterTouchMapTarget(mc_AILockZone);
        }

        private bool CheckSomeoneWounded()
        {
            // Returns true when any champion portrait has HealthPercent below 1. Once wounded is
            // true, || short-circuits and later portraits are not read.
            bool wounded = false;
            for (int i = 0; i < list_champions.ItemCount; i++)
            {
                HUDChampionPortrait hudChampionPortrait = list_champions.GetItemByDataIndex(i) as HUDChampionPortrait;
                wounded = wounded || hudChampionPortrait.HealthPercent < 1;
            }

            return wounded;
        }

        private void OnTacticalModeDisabled(object sender, EventArgs e)
        {
            // Undoes EnableTacticalMode: pops the pause snapshot, resumes the world, clears
            // HasBeenPaused and resets base speed to 1.
            Root.GetBridge<SoundBridge>().PopSnapshot("PAUSE_MENU");
            Stage.World.ResumeGame();
            HasBeenPaused = false;
            Root.Stage.World.GetGlobalComponent<GameSpeedComponent>().BaseSpeed = 1f;
            _tacticalModeComponent.TacticalModeDisabledEvent -= OnTacticalModeDisabled;
            RefreshTacticalDisplay();
        }

        private void SpeedBtnsSelectHandler(object sender, ListViewItemEventArgs e)
        {
            SpeedBtnsSelectHandler(e.ItemIndex);
        }

        /// <summary>
        /// Index 0 pauses and returns early. Indices 1 and 2 set speed 0.5 or 1 and, if the game
        /// was paused, resume it. Example: after pausing, choosing 1 sets speed 0.5, pops the
        /// snapshot, resumes the world and calls PlayInTacticalMode.
        /// </summary>
        private void SpeedBtnsSelectHandler(int itemIndex)
        {
            // Hide tactical glows from the previous state and show glow in the current state
            for (int i = 0; i < list_speedBtns.ItemCount; ++i)
            {
                DisplayObject tacticalGlow = (list_speedBtns.GetItemByDataIndex(i) as SimpleButton).Content.GetChildByName("mc_tacticalGlow");
                if (tacticalGlow != null)
                {
                    // Glows follow the list's SelectedIndex, not itemIndex, so a keyboard call
                    // moves the glow only if the list selection also changed.
                    tacticalGlow.Visible = (i == list_speedBtns.SelectedIndex);
                }
            }

            switch (itemIndex)
            {
                case 0: // pause
                    Root.GetBridge<SoundBridge>().PushSnapshot("PAUSE_MENU");
                    Stage.World.PauseGame();
                    HasBeenPaused = true;

                    if (_tacticalModeComponent != null)
                    {
                        _tacticalModeComponent.PauseInTacticalMode();
                    }
                    return;
                case 1: // x0.5
                    Root.Stage.World.GetGlobalComponent<GameSpeedComponent>().BaseSpeed = 0.5f;
                    tf_timer.ResumeTimer();
                    break;
                case 2: // x1
                    Root.Stage.World.GetGlobalComponent<GameSpeedComponent>().BaseSpeed = 1f;
                    tf_timer.ResumeTimer();
                    break;
            }

            if (HasBeenPaused)
            {
                Root.GetBridge<SoundBridge>().PopSnapshot("PAUSE_MENU");
                Stage.World.ResumeGame();
                HasBeenPaused = false;
                tf_timer.ResumeTimer();

                if (_tacticalModeComponent != null)
                {
                    _tacticalModeComponent.PlayInTacticalMode();
                }
            }
        }

        private void OnKeyPress(Ixtarex.Engine.Keyboard.Key key)
        {
            switch (key)
            {
                case Key.NUM4: // pause
                    SpeedBtnsSelectHandler(0);
                    break;
                case Key.I: // x1
                    SpeedBtnsSelectHandler(2);
                    break;
                case Key.END: // auto mode
                    ToggleAutomode();
                    break;
            }
        }

        private void KeyPressHandler(object sender, Game.HudComponent.KeyPressEventArgs key)
        {
            OnKeyPress(key.key);
        }

        private void PauseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Pauses when neither the world nor the HUD is paused, or when tactical mode is on
            // with the HUD paused.
            if (!Stage.World.Paused && !HasBeenPaused || // Pause on the first case
                IsTacticalModeOn && HasBeenPaused)       // Pause to exit Tactical Mode in the second (pause button is the swap hero button)
            {
                Pause();
            }
        }

        private void MoveJoystickMoveHandler(object sender, JoystickEventArgs e)
        {
            _gamepadComponent.UpdateJoystickButton(e.Ratio, e.IsDragging);
        }

        protected void SkillJoystickChangeHandler(object sender, JoystickEventArgs e)
        {
            // Skill input is dropped entirely while the HUD component says skills should not
            // update.
            if (!_hudComponent.ShouldUpdateSkills()) return;

            var skillButton = (HUDSkillButton)sender;
            // The pick-up button leaves the cancel and AI-lock zone flags unchanged; every other
            // skill button writes them before the update.
            if (skillButton.SkillButtonId != HudGamepadComponent.HudSkillButtonId.PICK_UP)
            {
                _gamepadComponent.IsInCancelZone = skillButton.IsCancelling;
                _gamepadComponent.IsInLockZone = e.IsAILocked;
            }

            _gamepadComponent.UpdateSkillButton(skillButton.SkillButtonId, e.Ratio, e.IsDragging, e.IsDisabled);

            if (e.Type == JoystickEventArgs.JoystickEventType.CANCEL_RELEASE)
            {
                TutorialBridgeRef.DispatchAction("menu_hud_action_skillCancel");
            }
        }

        /// <summary>
        /// On show, any existing popup is replaced by a new non-interactive one, so touches pass
        /// through it. Its level and description come from the first active main-character
        /// component. On hide, the popup is removed and the reference cleared.
        /// </summary>
        protected void DisplaySkillDetailHandler(object sender, HUDSkillDetailEventArgs e)
        {
            HUDSkillButton hudBtn = sender as HUDSkillButton;
            if (e.Show)
            {
                TutorialBridgeRef.DispatchEnterView("menu_hud_skillDetail", true);

                if (mc_skillDetail != null) RemoveChild(mc_skillDetail);
                mc_skillDetail = new HUDSkillDetail(hudBtn.SkillData);
                mc_skillDetail.Name = "mc_skillDetail";
                mc_skillDetail.Multitouch = InteractiveObject.MultitouchMode.NONE;
                mc_skillDetail.MouseChildren = false;
                mc_skillDetail.MouseEnabled = false;

                var mainCharacter = Stage.World.EnumerateActiveComponents<MainCharacterHudInterfaceComponent>().FirstOrDefault();
                mc_skillDetail.Level = mainCharacter.GetSkillLevel(hudBtn.SkillData.SkillID);

                var skillConstants = mainCharacter.GetSkillConstants(hudBtn.SkillData.SkillID);
                // With skill constants, ParseStringID fills them into the description; otherwise
                // the plain localized string is used.
                if (skillConstants != null && skillConstants.Count > 0)
                {
                    mc_skillDetail.SkillDescription = LocalizationManager.ParseStringID(hudBtn.SkillData.DescriptionLocId, skillConstants);
                }
                else
                {
                    mc_skillDetail.SkillDescription = LocalizationManager.FromStringID(hudBtn.SkillData.DescriptionLocId);
                }

                // Places the popup to the left of and above the button: button X 1500 and popup
                // width 300 give X = 1500 - 300 - 80 = 1120.
                mc_skillDetail.X = hudBtn.X - mc_skillDetail.Width - 80f;
                mc_skillDetail.Y = hudBtn.Y - mc_skillDetail.Height;

                AddChild(mc_skillDetail);
            }
            else if (mc_skillDetail != null)
            {
                TutorialBridgeRef.DispatchExitView("menu_hud_skillDetail");

                RemoveChild(mc_skillDetail);
                mc_skillDetail = null;
            }
        }

        protected virtual void ChampionsItemTouchEndHandler(object sender, ListViewItemEventArgs e)
        {
            HUDChampionPortrait hudCP = (HUDChampionPortrait)e.DisplayItem;

            // Switches to the tapped champion. During a tutorial, an open skill popup is also
            // closed and its exit reported.
            _gamepadComponent.OnSwitchCharacter(hudCP.CharacterID);

            // Tutorial close skill detail when ally clicked
            if (Root.GetBridge<TutorialBridge>().IsTutorialRunning && mc_skillDetail != null)
            {
                TutorialBridgeRef.DispatchExitView("menu_hud_skillDetail");

                RemoveChild(mc_skillDetail);
                mc_skillDetail = null;
            }
        }
    }
}
