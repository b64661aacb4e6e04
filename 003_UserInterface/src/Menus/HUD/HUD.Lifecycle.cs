/*
 * Runs the HUD menu's lifecycle: attaching and detaching handlers in two tiers, resetting state
 * when the menu is pushed, setting up layout and input when focus arrives or leaves, and releasing
 * resources on destroy. The base tier connects the HUD to gameplay components such as the HUD,
 * health bar, potion and control mode components, plus optional kill counter, defend monitor, path
 * progression and off-screen marker components. The focused tier connects buttons, joysticks and
 * the stage touch to their handlers, and starts a tween that repeatedly refreshes debuffs.
 * OnFocusIn turns multitouch on and resumes the world unless the HUD is paused, while OnFocusOut
 * turns multitouch off and releases any held joystick or skill input. Destroy detaches the
 * remaining handlers, drops component references and clears pooled objects.
 */
using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Utilities;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;
using Ixtarex.OnlinePlatform;

namespace UserInterface.Menus.HUD
{
    public partial class HUD : MenuBase, IFastAccess
    {

        protected override void Destroy()
        {
            // Each of these controls is removed as a tutorial exception target, so the tutorial
            // bridge keeps none of them once the HUD is destroyed. The alert is looked up through
            // Root, so Root must still be reachable at this point.
            TutorialBridgeRef.UnregisterExceptionTarget(btn_debug);
            TutorialBridgeRef.UnregisterExceptionTarget(btn_activeFPS);
            TutorialBridgeRef.UnregisterExceptionTarget(btn_skipTransition);
            TutorialBridgeRef.UnregisterExceptionTarget(mc_cancelZone);
            TutorialBridgeRef.UnregisterExceptionTarget(mc_AILockZone);
            TutorialBridgeRef.UnregisterExceptionTarget(Root.GetControl<GenericAlert>());
            // These two handlers are not removed in UnregisterBaseListeners, so they are detached
            // here. In C#, removing a delegate that is not attached does nothing, so this line has
            // no effect if they are already gone.
            _healthBarsComponent.HealthBarRegisterEvent -= HealthBarRegisterHandler;
            _healthBarsComponent.HealthBarInfoChangedEvent -= HealthBarUpdateHandler;
            base.Destroy();
            // This runs after base.Destroy but before _hudComponent is set to null on the next
            // line. If the null assignment were moved above it, this line would throw a
            // NullReferenceException.
            _hudComponent.OnShowTimer -= UpdateTimer;
            _hudComponent = null;
            _healthBarsComponent = null;
            _gamepadComponent = null;
            _controlModeManager = null;
            btn_attack.Clear();
            btn_skill1.Clear();
            btn_skill2.Clear();
            btn_skill3.Clear();
            // The fade tween is stopped before its reference is dropped, so it no longer updates
            // this object. The null check covers a HUD that never started a fade.
            if (tween_fade != null)
            {
                tween_fade.Kill();
                tween_fade = null;
            }
            // The pool pass clears idle bars. The second pass clears every HUDHealthBar child
            // still under the holder. A bar that is both pooled and attached is cleared in both
            // passes.
            foreach (HUDHealthBar healthBar in _healthBarsPool)
            {
                healthBar.Clear();
            }
            foreach (DisplayObject child in ((DisplayObjectContainer)mc_healthBarsHolder).Children)
            {
                // The holder can contain other display objects, and only HUDHealthBar children are
                // cleared.
                if (child is HUDHealthBar)
                {
                    (child as HUDHealthBar).Clear();
                }
            }
            // Pooled combat texts and the touch map registrations are released last, after all
            // handlers and components have been detached.
            _combatTextPool.Clear();
            ClearInteractiveMap();
        }

        /// <summary>
        /// Every subscription added here has a matching removal in UnregisterBaseListeners, except
        /// the two health bar handlers, which Destroy removes. A new event added here without a
        /// removal there would stay attached to a dead HUD.
        /// </summary>
        protected override void RegisterBaseListeners()
        {
            base.RegisterBaseListeners();
            base.Stage.World.AppFocusLost += AppFocusLostHandler;
            base.Stage.World.AppFocusGained += AppFocusGainedHandler;
            btn_move.JoystickChange += MoveJoystickMoveHandler;
            // Removing the two health bar handlers before adding them leaves exactly one
            // subscription each, even if this method runs twice. The other events have no such
            // guard, so a repeat call would attach them twice.
            _healthBarsComponent.HealthBarRegisterEvent -= HealthBarRegisterHandler;
            _healthBarsComponent.HealthBarInfoChangedEvent -= HealthBarUpdateHandler;
            _healthBarsComponent.HealthBarRegisterEvent += HealthBarRegisterHandler;
            _healthBarsComponent.HealthBarInfoChangedEvent += HealthBarUpdateHandler;
            _hudComponent.PlayerCharacterInfoUpdateEvent += CharacterInfoUpdateHandler;
            _hudComponent.SkillInfoUpdateEvent += SkillUpdateHandler;
            _hudComponent.SkillUsedByAIEvent += SkillUsedByAIHandler;
            _hudComponent.FadeInFadeOutEvent += ScreenFadeHandler;
            _hudComponent.ShowResultScreenEvent += ShowResultScreenHandler;
            _hudComponent.ShowEncounterStartEvent += ShowEncounterStartHandler;
            _hudComponent.ChangeAutomodeAvailabilityEvent += ChangeAutomodeAvailabilityHandler;
            _hudComponent.CharacterChangedEvent += CharacterChangedHandler;
            _hudComponent.TransitionBeginEvent += TransitionBeginHandler;
            _hudComponent.TransitionEndEvent += TransitionEndHandler;
            _hudComponent.ErrorMessageEvent += ErrorMessageHandler;
            _hudComponent.UpdateCharacterComboEvent += UpdateCharacterComboEventHandler;
            _potionManagerComponent.PotionsChangedEvent += PotionsChangedEventHandler;
            _hudComponent.OrientationChangedEvent += OrientationChangedEventHandler;
            _controlModeManager.ControlChangeEvent += ControlChangeEventHandler;
            base.Stage.StageResized += StageResizedHandler;
            TutorialBridgeRef.TutorialStarted += TutorialStartedHandler;
            // These are plain delegate assignments, not event subscriptions, so each one replaces
            // any callback the component already held. UnregisterBaseListeners sets them back to
            // null.
            _hudComponent.UpdateDebugText = UpdateDebugTextHandler;
            _hudComponent.RemoveDebugText = RemoveDebugTextHandler;
            _hudComponent.UpdateFPSText = UpdateFPSTextHandler;
            _hudComponent.OnRemoveParty = ClearCharacterPortraits;

            // Casting to object makes this a plain reference check, bypassing any == operator the
            // component type might overload. These optional components are checked so the HUD
            // still works in a match that lacks them.
            if ((_characterPathProgressionComponent as object) != null)
            {
                _characterPathProgressionComponent.CharacterPathProgressionUpdateEvent += PathProgressionUpdateEvent;
            }
            if (_killCounterComponents != null)
            {
                // Every kill counter in the list reports to the same handler, so the handler
                // receives changes from all of them.
                _killCounterComponents.ForEach(x =>
                {
                    x.KillCounterChangedEvent += KillCounterChangedHandler;
                });
            }
            if (_defendMonitorComponent as object != null)
            {
                _defendMonitorComponent.DefendMonitorChangedEvent += DefendMonitorChangedEventHandler;
            }
            // Off-screen marker updates and removals are passed in as callbacks rather than
            // events, so only one HUD can receive them at a time.
            if (_offScreenMarkersComponent as object != null)
            {
                _offScreenMarkersComponent.UpdateOffScreenMarker = UpdateOffScreenMarkerHandler;
                _offScreenMarkersComponent.RemoveOffScreenMarker = RemoveOffScreenMarkerHandler;
            }
        }

        /// <summary>
        /// This mirrors RegisterBaseListeners event by event; the health bar handlers are the
        /// exception.
        /// </summary>
        protected override void UnregisterBaseListeners()
        {
            base.UnregisterBaseListeners();
            base.Stage.World.AppFocusLost -= AppFocusLostHandler;
            base.Stage.World.AppFocusGained -= AppFocusGainedHandler;
            btn_move.JoystickChange -= MoveJoystickMoveHandler;
            _hudComponent.PlayerCharacterInfoUpdateEvent -= CharacterInfoUpdateHandler;
            _hudComponent.SkillInfoUpdateEvent -= SkillUpdateHandler;
            _hudComponent.SkillUsedByAIEvent -= SkillUsedByAIHandler;
            _hudComponent.FadeInFadeOutEvent -= ScreenFadeHandler;
            _hudComponent.ShowResultScreenEvent -= ShowResultScreenHandler;
            _hudComponent.ChangeAutomodeAvailabilityEvent -= ChangeAutomodeAvailabilityHandler;
            _hudComponent.ShowEncounterStartEvent -= ShowEncounterStartHandler;
            _hudComponent.CharacterChangedEvent -= CharacterChangedHandler;
            _hudComponent.TransitionBeginEvent -= TransitionBeginHandler;
            _hudComponent.TransitionEndEvent -= TransitionEndHandler;
            _hudComponent.ErrorMessageEvent -= ErrorMessageHandler;
            _hudComponent.UpdateCharacterComboEvent -= UpdateCharacterComboEventHandler;
            _potionManagerComponent.PotionsChangedEvent -= PotionsChangedEventHandler;
            _hudComponent.OrientationChangedEvent -= OrientationChangedEventHandler;
            _controlModeManager.ControlChangeEvent -= ControlChangeEventHandler;
            base.Stage.StageResized -= StageResizedHandler;
            TutorialBridgeRef.TutorialStarted -= TutorialStartedHandler;

            if (_characterPathProgressionComponent as object != null)
            {
                _characterPathProgressionComponent.CharacterPathProgressionUpdateEvent -= PathProgressionUpdateEvent;
            }
            if (_killCounterComponents != null)
            {
                _killCounterComponents.ForEach(x =>
                {
                    x.KillCounterChangedEvent -= KillCounterChangedHandler;
                });
            }
            if (_defendMonitorComponent as object != null)
            {
                _defendMonitorComponent.DefendMonitorChangedEvent -= DefendMonitorChangedEventHandler;
            }
            if (_offScreenMarkersComponent as object != null)
            {
                _offScreenMarkersComponent.UpdateOffScreenMarker = null;
                _offScreenMarkersComponent.RemoveOffScreenMarker = null;
            }
            // The skip handler on the transition cancellation token is removed whenever a token
            // exists, so a cancellation after this point no longer reaches this HUD.
            if (_transitionCT != null)
            {
                _transitionCT.CancellationEvent -= ShowResultScreenSkipHandler;
            }
            // Clearing the callbacks means the HUD component no longer calls debug, FPS or
            // party-removal code on this menu.
            _hudComponent.UpdateDebugText = null;
            _hudComponent.RemoveDebugText = null;
            _hudComponent.UpdateFPSText = null;
            _hudComponent.OnRemoveParty = null;
        }

        /// <summary>
        /// Input handlers attached here are removed in UnregisterFocusedListeners, so touches,
        /// joysticks and the champion list reach the HUD only between those two calls.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            btn_skipTransition.TouchEnd += SkipTransitionTouchEndHandler;
            btn_debug.TouchEnd += DebugTouchEndHandler;
            btn_activeFPS.TouchEnd += ActiveFPSTouchEndHandler;
            btn_onlineDisconnect.TouchEnd += OnlineDisconnectTouchEndHandler;
            btn_autoMode.TouchEnd += AutoModeTouchEndHandler;
            btn_slowMode.TouchEnd += SlowModeTouchEndHandler;
            btn_tacticalMode.TouchEnd += TacticalModeTouchEndHandler;
            list_speedBtns.ItemSelect += SpeedBtnsSelectHandler;
            btn_pause.TouchEnd += PauseTouchEndHandler;
            // All four skill buttons share SkillJoystickChangeHandler and
            // DisplaySkillDetailHandler.
            btn_attack.JoystickChange += SkillJoystickChangeHandler;
            btn_skill1.JoystickChange += SkillJoystickChangeHandler;
            btn_skill2.JoystickChange += SkillJoystickChangeHandler;
            btn_skill3.JoystickChange += SkillJoystickChangeHandler;
            btn_attack.DisplaySkillDetail += DisplaySkillDetailHandler;
            btn_skill1.DisplaySkillDetail += DisplaySkillDetailHandler;
            btn_skill2.DisplaySkillDetail += DisplaySkillDetailHandler;
            btn_skill3.DisplaySkillDetail += DisplaySkillDetailHandler;
            base.Stage.TouchBegin += StageTouchBeginHandler;
            list_champions.ItemTouchEnd += ChampionsItemTouchEndHandler;
            // btn_potion can be null, and both this method and UnregisterFocusedListeners check it
            // before touching its event.
            if (btn_potion != null)
            {
                btn_potion.TouchEnd += PotionTouchEndHandler;
            }
            _hudComponent.CharacterIntroEvent += CharacterIntroEventHandler;
            // The tween animates no property. It serves as a ticker that calls OnRefreshDebuffs on
            // every update for its duration of 100, and UnregisterFocusedListeners kills it.
            tick_buff = TweenLite.To(this, 100, new TweenLiteArgs
            {
                OnUpdate = OnRefreshDebuffs
            });
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            btn_skipTransition.TouchEnd -= SkipTransitionTouchEndHandler;
            btn_debug.TouchEnd -= DebugTouchEndHandler;
            btn_activeFPS.TouchEnd -= ActiveFPSTouchEndHandler;
            btn_onlineDisconnect.TouchEnd -= OnlineDisconnectTouchEndHandler;
            btn_autoMode.TouchEnd -= AutoModeTouchEndHandler;
            btn_slowMode.TouchEnd -= SlowModeTouchEndHandler;
            btn_tacticalMode.TouchEnd -= TacticalModeTouchEndHandler;
            list_speedBtns.ItemSelect -= SpeedBtnsSelectHandler;
            btn_pause.TouchEnd -= PauseTouchEndHandler;
            btn_attack.JoystickChange -= SkillJoystickChangeHandler;
            btn_skill1.JoystickChange -= SkillJoystickChangeHandler;
            btn_skill2.JoystickChange -= SkillJoystickChangeHandler;
            btn_skill3.JoystickChange -= SkillJoystickChangeHandler;
            btn_attack.DisplaySkillDetail -= DisplaySkillDetailHandler;
            btn_skill1.DisplaySkillDetail -= DisplaySkillDetailHandler;
            btn_skill2.DisplaySkillDetail -= DisplaySkillDetailHandler;
            btn_skill3.DisplaySkillDetail -= DisplaySkillDetailHandler;
            base.Stage.TouchBegin -= StageTouchBeginHandler;
            list_champions.ItemTouchEnd -= ChampionsItemTouchEndHandler;
            if (btn_potion != null)
            {
                btn_potion.TouchEnd -= PotionTouchEndHandler;
            }
            _hudComponent.CharacterIntroEvent -= CharacterIntroEventHandler;
            // The null-conditional skips the kill when no ticker was ever created.
            tick_buff?.Kill();
        }

        /// <summary>
        /// Pushing the HUD resets the match timer to zero, tells the HUD component the HUD is
        /// ready, and picks the name under which FPS is recorded.
        /// </summary>
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
            tf_timer.Timer = Ixtarex.Engine.Time.Zero;
            _hudComponent.OnHUDReady();

            var _cachedResults = base.Stage.World.GetGlobalComponent<LocalStorageComponent>();
            // The name is chosen in order. The "mission" entry of a stored
            // "tracking_match_started" dictionary comes first, then "Arena" if an arena entry is
            // stored, then "Moba". With no LocalStorageComponent, both lookups give null and the
            // name is "Moba". A stored dictionary without a "mission" key makes the indexer throw
            // KeyNotFoundException.
            Dictionary<string, string> _matchParameters = _cachedResults?.Get("tracking_match_started", default(Dictionary<string, string>));
            if (_matchParameters != null)
            {
                HudComponent.recordFpsName = _matchParameters["mission"];
            }
            else if (_cachedResults?.Get("tracking_match_started_arena", default(Dictionary<string, string>)) != null)
            {
                HudComponent.recordFpsName = "Arena";
            }
            else
            {
                HudComponent.recordFpsName = "Moba";
            }

            // FPS recording starts only after recordFpsName is set, so the recording carries the
            // name chosen above.
            Ixtarex.Engine.MenuManager.RecordFpsStart(HudComponent.recordFpsName);
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
            // The minimized chat is anchored to the right-middle, with a horizontal padding of 300
            // and a vertical padding of 36. UpdateLayout applies the new anchors immediately.
            Control minimized =Root.GetControl<UserInterface.Controls.FreemiumBar.MinimizedChat>();
            minimized.HAnchor = Control.HAnchorType.Right;
            minimized.HPadding = 300f;
            minimized.VAnchor = Control.VAnchorType.Middle;
            minimized.VPadding = 36f;
            minimized.UpdateLayout();
            RegisterTouchMapTarget(Root.GetControl< MinimizedChat>().ChatIconAsset, false);
            list_speedBtns.ItemCount = 3;
            // Focus returning does not undo a pause that HasBeenPaused records; otherwise the
            // world resumes.
            if (!HasBeenPaused)
            {
                base.Stage.World.Unpause();
            }
            // Exactly one of the tactical and slow buttons is visible. A missing tactical
            // component counts as unavailable, which shows the slow button.
            bool tacticalAvailable = _tacticalModeComponent?.IsAvailable() ?? false;
            btn_tacticalMode.Visible = tacticalAvailable;
            btn_slowMode.Visible = !btn_tacticalMode.Visible;
            RefreshSelectedChampionState(_hudComponent.GetPlayerObject());
            RefreshAutomodeDisplay();
            RefreshSlowDisplay();
            RefreshTacticalDisplay();
            RefreshPauseDisplay();
            SetInterfaceVisibility();
            // While focused, the map pieces and the chat accept touches in point-only multitouch
            // mode. OnFocusOut sets them to Disable and turns stage multitouch off again.
            mc_mapBlocker.Multitouch = InteractiveObject.MultitouchMode.PointOnly;
            mc_touchMap.Multitouch = InteractiveObject.MultitouchMode.PointOnly;
            base.Stage.Component.MultiTouch = true;
            UserInterface.Controls.FreemiumBar.MinimizedChat minimizedChat = Root?.GetControl<MinimizedChat>();
            if (minimizedChat != null)
            {
                minimizedChat.Multitouch = InteractiveObject.MultitouchMode.PointOnly;
            }
            // The debug and disconnect buttons appear only when cheat menus are enabled. In video
            // capture mode, these and several other controls keep their visibility but are drawn
            // at alpha 0.
            btn_debug.Visible = Root.Profile.ShowCheatMenus;
            btn_debug.Alpha = RootManager.VideoCaptureDisplay ? 0 : 1;
            btn_activeFPS.Visible = _hudComponent.IsEnableFPSMeasure();
            btn_onlineDisconnect.Visible = Root.Profile.ShowCheatMenus;
            btn_onlineDisconnect.Alpha = RootManager.VideoCaptureDisplay ? 0 : 1;
            btn_autoMode.Alpha = RootManager.VideoCaptureDisplay ? 0 : 1;
            btn_pause.Alpha = RootManager.VideoCaptureDisplay ? 0 : 1;
            tf_timer.Alpha = RootManager.VideoCaptureDisplay ? 0 : 1;
            btn_skipTransition.Alpha = RootManager.VideoCaptureDisplay ? 0 : 1;
            ModifyTimer();
            // This one-time setup is guarded by IsDataUpToDate, which is set at the end. Later
            // focus gains therefore skip counter initialization and do not stop the loading music
            // again.
            if (!IsDataUpToDate)
            {
                if (_killCounterComponents != null)
                {
                    _killCounterComponents.ForEach(x =>
                    {
                        // Each kill counter gets its own delayed call of 1000, with itself passed
                        // as the argument to InitKillCounterComponent. The defend monitor, by
                        // contrast, is initialized immediately.
                        Tween.DelayedCall(1000, InitKillCounterComponent, x);
                    });
                }
                if (_defendMonitorComponent != null)
                {
                    InitDefendMonitorComponent(_defendMonitorComponent);
                }
                Root.GetBridge<SoundBridge>().StopLoadingMusic();
                IsDataUpToDate = true;
            }
            // The touch map is hidden while a tutorial runs and shown otherwise.
            SetTouchMapVisibility(!TutorialBridgeRef.IsTutorialRunning);
        }

        /// <summary>
        /// Losing focus reverses the input setup from OnFocusIn and moves the minimized chat back
        /// with SetPosition.
        /// </summary>
        protected override void OnFocusOut(object sender, EventArgs e)
        {
            base.OnFocusOut(sender, e);  Root.GetControl< MinimizedChat>().SetPosition(false, 110f);
            base.Stage.Component.MultiTouch = false;
            mc_mapBlocker.Multitouch = InteractiveObject.MultitouchMode.Disable;
            mc_touchMap.Multitouch = InteractiveObject.MultitouchMode.Disable;
            UserInterface.Controls.FreemiumBar.MinimizedChat minimizedChat = Root?.GetControl<MinimizedChat>();
            if (minimizedChat != null)
            {
                minimizedChat.Multitouch = InteractiveObject.MultitouchMode.Disable;
            }
            // The move joystick is released and every skill button cancels its skill, so an input
            // held at the moment focus is lost does not stay active.
            btn_move.ReleaseHandle();
            btn_attack.CancelSkill();
            btn_skill1.CancelSkill();
            btn_skill2.CancelSkill();
            btn_skill3.CancelSkill();
            SetTouchMapVisibility(false);
        }
    }
}
