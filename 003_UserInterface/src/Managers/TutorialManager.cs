/*
 * Runs scripted tutorials as an overlay on top of the menus. A begin event from the tutorial
 * bridge loads a tutorial's steps, turns on stage-wide touch capture and advances one step at a
 * time. A step either runs a command or, after a short delay, plays. A command is a public method
 * of this class found by name through reflection, or else a game command on the profile. Playing a
 * step resolves the highlighted target and may lift it above a dimming blocker; it also shows the
 * tip, hint image and rewards and subscribes one exit-condition handler. That handler unsubscribes
 * itself and calls NextStep, which returns the moved target before advancing; past the last step
 * the tutorial ends and all shared state is cleared. StageCaptureTouchHandler reads CurrentStep,
 * CurrentTarget and IsStepReady on every touch, so these must stay in step with that flow.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Game;
using UserInterface.Bridges;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.LiveOps;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.Tutorial;
using UserInterface.Bridges.Tutorial.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Tutorial;
using UserInterface.Menus;
using UserInterface.Menus.BossDungeon;
using UserInterface.Menus.Debug;
using UserInterface.Menus.HUD;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Menus.Debug.Cheat;
using UserInterface.Menus.PowerUp;
using UserInterface.Menus.Shop;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.SOLO.Adventure;
using UserInterface.Menus.Debug.DebugDisplayContainer.Controls;
using UserInterface.Utilities;

namespace UserInterface.Managers
{
	/// <summary>
	/// Holds the blocker, arrow, tip, rewards and hint views, plus the current tutorial, step and
	/// target that every handler below reads and writes.
	/// </summary>
	public class TutorialManager : ContainerBase
	{
		#region Constants
		/// <summary>
		/// Milliseconds between NextStep choosing a non-command step and PlayCurrentStep running
		/// it; IsStepReady stays false for that time, so touches are filtered as if no target
		/// existed.
		/// </summary>
		public const int STEP_DELAY = 350;
		/// <summary>
		/// Blocker alpha used when a step's TextPosition has no parsable BlockerAlpha entry;
		/// GetBlockerAlpha returns 0 instead for HUD steps.
		/// </summary>
		public const float BLOCKER_ALPHA = 0.75f;
		#endregion
		#region Properties
		private TutorialBridge	_tutorialBridge;
		/// <summary>
		/// Step duration timer started by PlayCurrentStep when Duration is positive; killed on
		/// every step change and by ClearTutorial and Destroy.
		/// </summary>
		private Tween	_timeoutTween;
		/// <summary>
		/// Pending delayed call to PlayCurrentStep; it is also bound to the cancellation token, so
		/// ClearTutorial cancels it before the next tutorial can start.
		/// </summary>
		private Tween	_currentStepTween;
		/// <summary>
		/// Pending delayed removal of the capture listeners scheduled by ClearTutorial;
		/// AddTouchCaptureListeners kills it so a tutorial starting within that 500 ms keeps its
		/// touch filtering.
		/// </summary>
		private Utilities.ITween	tween_removeListenersDelayCall;
		private List<string>	_conditionalTargets;
		#region Debug
		/// <summary>
		/// Mirrors whether capture listeners are off; Add/RemoveTouchCaptureListeners write this
		/// field directly so the setter below is not re-entered.
		/// </summary>
		private bool	_debugAllowInteraction;
		public DebugDisplayText			mc_debugDisplay;
		#endregion

		public TutorialVO CurrentTutorial
		{
			get;
			private set;
		}

		public StepVO CurrentStep
		{
			get;
			private set;
		}

		public TutorialHighlightTarget CurrentTarget
		{
			get;
			set;
		}
		public List<TutorialHighlightTarget> HUDDisplayTargets { get; set; }
		/// <summary>
		/// Starts at -1 so the first NextStep increments it to 0 before reading Steps.
		/// </summary>
		public int CurrentStepIndex { get; set; }
		/// <summary>
		/// False from the moment a step is chosen until PlayCurrentStep runs; while false, touches
		/// outside registered exceptions are stopped even on the future target.
		/// </summary>
		public bool IsStepReady { get; set; }
		/// <summary>
		/// Set when a contextual tutorial is announced so touches are captured before its data
		/// arrives; cleared by the begin handler or, with the listeners removed, by the failure
		/// handler.
		/// </summary>
		public bool IsContextualTutorialPending { get; set; }
		/// <summary>
		/// True only while LockTargetList(true) has locked a scrollable target list; NextStep and
		/// ClearTutorial use it to unlock before the step changes.
		/// </summary>
		public bool HasLockedList { get; set; }

		public bool AreCaptureListenersActive
		{
			get;
			private set;
		}

		/// <summary>
		/// Turning this on removes touch capture and turning it off reinstalls it; because the
		/// listener methods update the backing field, the getter reports the real capture state.
		/// </summary>
		public bool DebugAllowInteraction
		{
			get { return _debugAllowInteraction; }
			set
			{
				if (_debugAllowInteraction != value)
				{
					_debugAllowInteraction = value;
					if (_debugAllowInteraction)
					{
						RemoveTouchCaptureListeners();
					}
					else
					{
						AddTouchCaptureListeners();
					}
				}
			}
		}
		#endregion

		#region View References
		/*********************************************************/
		public TutorialSkillAnimation mc_skillAnimation;
		public TutorialHighlight mc_highlight;
		public TutorialTip mc_tip;
		public BitmapBase mc_hintImage;
		public TutorialRewards mc_rewards;
		public Sprite mc_targetHolder;
		public Sprite mc_blocker;
		public Sprite mc_hudDisplayHolder;
		public PlaceholderButton btn_debug;
		public PlaceholderButton btn_cheat;
		/*********************************************************/
		#endregion

		public TutorialManager() : base()
		{
			_conditionalTargets = new List<string>();
		}

		/// <summary>
		/// Children are added in stacking order. The HUD holder sits at the bottom and the blocker
		/// above it; the target holder sits above the blocker, so a target moved there shows
		/// undimmed. The arrow, tip, rewards and debug controls sit on top. The debug views are
		/// registered as exceptions so the capture handler never blocks them.
		/// </summary>
		protected override void Init()
		{
			base.Init();

			// Hud display target holder: targets are moved here when trying to show targets that are located in the HUD menu
			mc_hudDisplayHolder = new Sprite();
			mc_hudDisplayHolder.Name = "mc_hudDisplayHolder";
			mc_hudDisplayHolder.Visible = false;
			AddChild(mc_hudDisplayHolder);

			// The blocker is only made visible when the step highlights the target 
			mc_blocker = Utilities.Draw.DrawRectangle(Config.Global.Master.Width, Config.Global.Master.Height, 0x1C1F34u);
			mc_blocker.Name = "mc_blocker";
			mc_blocker.Alpha = BLOCKER_ALPHA;
			mc_blocker.Visible = false;
			AddChild(mc_blocker);

			// Text can have an image to supplement the informationn 
			mc_hintImage = new BitmapBase();
			mc_hintImage.Name = "HintImage";
			mc_hintImage.MouseChildren = mc_hintImage.MouseEnabled = false;
			mc_hintImage.Visible = false;
			AddChild(mc_hintImage);

			// The highlight target holder holds the target while it's being highlighted
			mc_targetHolder = new Sprite();
			mc_targetHolder.Name = "mc_targetHolder";
			AddChild(mc_targetHolder);

			// The highlight is simply an arrow
			mc_highlight = new TutorialHighlight();
			mc_highlight.Name = "mc_highlight";
			AddChild(mc_highlight);

			// The tip contains the tutorial text and potentially an "Click Anywhere" message
			mc_tip = new TutorialTip();
			mc_tip.Name = "mc_tip";
			AddChild(mc_tip);

			// The rewards
			mc_rewards = new TutorialRewards();
			mc_rewards.Name = "mc_rewards";
			AddChild(mc_rewards);

			// This is a debug button that toggles the debug display
			btn_debug = new PlaceholderButton(150, 60, (0xD3 << 16) | (0x63 << 8), 50);
			btn_debug.Name = "btn_debug";
			btn_debug.X = 5;
			btn_debug.Y = 5;
			btn_debug.Label = "Debug";
			btn_debug.Visible = false;
			AddChild(btn_debug);

			// This is the cheat button that toggles the cheat menu
			btn_cheat = new PlaceholderButton(150, 60, (0xD3 << 16) | (0x63 << 8), 50);
			btn_cheat.Name = "btn_cheat";
			btn_cheat.X = 5;
			btn_cheat.Y = btn_debug.Y + 65;
			btn_cheat.Label = "Cheat";
			btn_cheat.Visible = false;
			AddChild(btn_cheat);
			// Text display for debugging
			mc_debugDisplay = new DebugDisplayText(600);
			mc_debugDisplay.Name = "mc_debugDisplay";
			// Right-aligned to the master width.
			mc_debugDisplay.X = UserInterface.Config.Global.Master.Width - mc_debugDisplay.Width;
			mc_debugDisplay.Y = 0;
			mc_debugDisplay.Visible = false;
			AddChild(mc_debugDisplay);

			HUDDisplayTargets = new List<TutorialHighlightTarget>();
			_tutorialBridge = Root.GetBridge<TutorialBridge>();
			_tutorialBridge.RegisterExceptionTarget(btn_debug);
			_tutorialBridge.RegisterExceptionTarget(btn_cheat);
			_tutorialBridge.RegisterExceptionTarget(mc_debugDisplay);
			_tutorialBridge.TutorialBegin += TutorialBeginHandler;
			_tutorialBridge.TutorialEnd += TutorialEndHandler;
			_tutorialBridge.TutorialIngameBegin += TutorialIngameBeginHandler;
			_tutorialBridge.TutorialFailed += TutorialFailedHandler;
			_tutorialBridge.ContextualTutorialBegin += ContextualTutorialBeginHandler;
		}

		/// <summary>
		/// Undoes Init; killing the pending tweens keeps their callbacks from running after the
		/// bridge reference is cleared.
		/// </summary>
		protected override void Destroy()
		{
			base.Destroy();

			RemoveTouchCaptureListeners();
			_tutorialBridge.UnregisterExceptionTarget(btn_debug);
			_tutorialBridge.UnregisterExceptionTarget(btn_cheat);
			_tutorialBridge.UnregisterExceptionTarget(mc_debugDisplay);
			_tutorialBridge.TutorialBegin -= TutorialBeginHandler;
			_tutorialBridge.TutorialEnd -= TutorialEndHandler;
			_tutorialBridge.TutorialIngameBegin -= TutorialIngameBeginHandler;
			_tutorialBridge.TutorialFailed -= TutorialFailedHandler;
			_tutorialBridge.ContextualTutorialBegin -= ContextualTutorialBeginHandler;
			_tutorialBridge = null;

			if (mc_skillAnimation != null) {
				RemoveChild(mc_skillAnimation);
				mc_skillAnimation = null;
			}
			if (_currentStepTween != null)
			{
				_currentStepTween.Kill();
				_currentStepTween = null;
			}
			if (_timeoutTween != null)
			{
				_timeoutTween.Kill();
				_timeoutTween = null;
			}
		}

		protected override void RegisterEventListeners()
		{
			base.RegisterEventListeners();
			btn_debug.TouchEnd += DebugTouchEndHandler;
			btn_cheat.TouchEnd += CheatTouchEndHandler;
		}

		protected override void UnregisterEventListeners()
		{
			base.UnregisterEventListeners();
			btn_debug.TouchEnd -= DebugTouchEndHandler;
			btn_cheat.TouchEnd -= CheatTouchEndHandler;
		}

		public override void Show()
		{
			base.Show();
			// Re-fits the blocker to the current stage on every Show, so a resized stage is still
			// fully covered.
			Utilities.PositionUtilities.SetFullScreen(mc_blocker, Stage, true);
		}

		/// <summary>
		/// Uses ClearTutorial rather than EndTutorial, since the bridge already raised the end and
		/// must not be told again.
		/// </summary>
		private void TutorialEndHandler(object sender, UITutorialEventArgs args)
		{
			
			if (CurrentTutorial != null)
			{
				ClearTutorial();
			}
		}

		/// <summary>
		/// Captures touches immediately so the player cannot interact before the contextual
		/// tutorial's begin event arrives.
		/// </summary>
		private void ContextualTutorialBeginHandler(object sender, EventArgs e)
		{
			IsContextualTutorialPending = true;
			AddTouchCaptureListeners();
		}

		/// <summary>
		/// Only a pending contextual tutorial releases touch capture here; a failure at any other
		/// time leaves the listeners as they are.
		/// </summary>
		private void TutorialFailedHandler(object sender, UITutorialEventArgs args)
		{
			Log("Tutorial failed: " + args.TutorialId);
			if (IsContextualTutorialPending)
			{
				IsContextualTutorialPending = false;
				RemoveTouchCaptureListeners();
			}
		}

		/// <summary>
		/// In-game tutorials move the shared GenericAlert into the tutorial layer and register it
		/// as an exception, so alerts stay touchable under capture. A running tutorial is always
		/// replaced here, side-step or not. Its HUD targets are returned first, because
		/// ClearTutorial itself does not return them.
		/// </summary>
		private void TutorialIngameBeginHandler(object sender, UITutorialEventArgs args)
		{
			Root.LayerTutorial.AddChild(Root.GetControl<Controls.GenericAlert.GenericAlert>());
			_tutorialBridge.RegisterExceptionTarget(Root.GetControl<GenericAlert>());
			if (CurrentTutorial != null)
			{
				SetupHUDDisplay(false);
				ClearTutorial();
			}
			TutorialBeginHandler(sender, args);
		}

		/// <summary>
		/// A running main tutorial wins and the new begin is ignored, while a running side-step
		/// tutorial is replaced. A supplied VO takes priority over an id lookup. A tutorial with no
		/// steps is dropped before Show, so nothing is displayed. Otherwise the index is reset to
		/// -1 so NextStep lands on step 0.
		/// </summary>
		private void TutorialBeginHandler(object sender, UITutorialEventArgs args)
		{
			if (CurrentTutorial != null)
			{
				if (CurrentTutorial.IsSideStep)
				{
					ClearTutorial();
				}
				else
				{
					return;
				}
			}

			IsContextualTutorialPending = false;
			if (args.TutorialVO != null)
			{
				CurrentTutorial = args.TutorialVO;
			}
			else if(!string.IsNullOrEmpty(args.TutorialId))
			{
				CurrentTutorial = _tutorialBridge.GetTutorialById(args.TutorialId);
			}
			CurrentStepIndex = -1;
			
			if (CurrentTutorial == null)
				return;
			if (CurrentTutorial.Steps.Count == 0)
			{
				CurrentTutorial = null;
				return;
			}
			Show();
			AddTouchCaptureListeners();
			NextStep();
		}

        /// <summary>
        /// Filters every captured stage touch and stops propagation for those the current step
        /// should not receive. The first test blocks a touch when the step is not ready, has no
        /// target, or the touch is outside the target with an exit other than ClickAnywhere. Three
        /// cases escape this block: non-END touches on capture-mode multitouch objects, stage
        /// touches during HUD steps, and registered exceptions. For ClickAnywhere the current
        /// target is the blocker, so touches on it count as on target.
        /// </summary>
        private void StageCaptureTouchHandler(object sender, TouchEventArgs touchEvent)
        {
            DisplayObject target = touchEvent.Target as DisplayObject;
            DisplayObject currentTargetDisplay = GetCurrentTarget()?.DisplayObject;
			// With no tutorial running or a step that allows interactions, every touch passes
			// untouched.
			if (!_tutorialBridge.IsTutorialRunning || (CurrentStep != null && CurrentStep.AllowInteractions))
				return;

			// Target must be a child of the current target
			if(!IsStepReady || currentTargetDisplay == null ||
			   (target != currentTargetDisplay && 
						  !DisplayObjectUtilities.IsDisplayObjectChildOf(target, currentTargetDisplay)
						  && CurrentStep.ExitType != "ClickAnywhere") )
			{
				// Scroller hack: When trying to use the scroller during the scroll tutorial,
				// multitouch is disabled, so the 2nd touch in a list's capture is denied.						
				if( ! ( touchEvent.Type != TouchEventArgs.TouchType.END &&
					target is InteractiveObject && ((InteractiveObject) target).Multitouch == InteractiveObject.MultitouchMode.MULTITOUCH_MODE_CAPTURE )	)
				{
					//Hack for HUD main root steps
					if (CurrentStep == null || !CurrentStep.IsHUDStep || !(target is Stage))
					{
						// Reached only when the touch failed the target test and matched neither
						// the multitouch nor the HUD stage case; exception targets such as the
						// debug buttons and registered popup layers still get through.
						if (!_tutorialBridge.IsTargetException(target))
						{
							touchEvent.StopImmediatePropaggation();
							return;
						}
					}
				}
			}
			// Target wasn't actually meant to be interactive, so ignore.
			if(CurrentStep != null && !CurrentStep.AllowInteractions && !CurrentStep.IsHUDStep && !_tutorialBridge.IsTargetException(target))
			{
				// Second pass for non-HUD steps that don't allow interaction: target-bound exits
				// block touches outside the target. ClickAnywhere and a null exit let everything
				// through. Any other exit type, such as Timeout or Action, blocks every
				// non-exception touch, including touches on the target.
				switch(CurrentStep.ExitType)
				{
				case "ClickAnywhere":
				case null:
					break;
				case "EnterView":
				case "ExitView":
				case "ListSelect":
				case "ClickTarget":
					if( ! ( target == currentTargetDisplay || DisplayObjectUtilities.IsDisplayObjectChildOf(target, currentTargetDisplay) ) )
					{
						touchEvent.StopImmediatePropaggation();
					}
					break;
				default:
					touchEvent.StopImmediatePropaggation();
					break;
				}
			}
		}

		/// <summary>
		/// For a Timeout step the duration ends the step; for any other exit type it only hides the
		/// tip and the step keeps waiting for its own condition.
		/// </summary>
		private void DurationTimeoutHandler(object param)
		{
			if (CurrentStep.ExitType == "Timeout")
			{
				NextStep();
				return;
			}
			// Hide text.
			mc_tip.Hide();
		}

		/// <summary>
		/// Subscribed on Stage.TouchEnd for ClickTarget and ClickAnywhere steps. The touch must
		/// land on the target or a descendant. For ClickAnywhere, any descendant of this manager
		/// also counts, except the rewards panel, so tapping rewards does not advance.
		/// Unsubscribing before NextStep makes one tap advance exactly one step.
		/// </summary>
		private void ConditionTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Check the target
			DisplayObject touchTarget = touchEvent.Target as DisplayObject;
			DisplayObject currentTargetDisplay = GetCurrentTarget()?.DisplayObject;
			if (touchTarget == currentTargetDisplay ||
				DisplayObjectUtilities.IsDisplayObjectChildOf(touchTarget, currentTargetDisplay) || 
				(CurrentStep.ExitType == "ClickAnywhere" && DisplayObjectUtilities.IsDisplayObjectChildOf(touchTarget, this) && touchTarget != mc_rewards && !DisplayObjectUtilities.IsDisplayObjectChildOf(touchTarget, mc_rewards)))
			{
				Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");

				Stage.TouchEnd -= ConditionTouchEndHandler;
				NextStep();
			}
		}

		/// <summary>
		/// Must unsubscribe before NextStep, because the removal finds the list through
		/// CurrentStep, which NextStep replaces.
		/// </summary>
		private void ConditionListItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			RemoveListItemSelectConditionListener();
			NextStep();
		}

		/// <summary>
		/// Views other than the step's ExitParam are ignored and the handler stays subscribed until
		/// the right one appears.
		/// </summary>
		private void ConditionEnterViewHandler(object sender, UITutorialEventArgs args)
		{
			if (CurrentStep.ExitParam is string && (string) CurrentStep.ExitParam == args.ViewId)
			{
				_tutorialBridge.EnterView -= ConditionEnterViewHandler;
				NextStep();
			}
		}

		private void ConditionExitViewHandler(object sender, UITutorialEventArgs args)
		{
			if (CurrentStep.ExitParam is string && (string) CurrentStep.ExitParam == args.ViewId)
			{
				_tutorialBridge.ExitView -= ConditionExitViewHandler;
				NextStep();
			}
		}

		/// <summary>
		/// Same matching as the view handlers, but against the action id raised by the bridge.
		/// </summary>
		private void ConditionActionHandler(object sender, UITutorialEventArgs args)
		{
			if (CurrentStep.ExitParam is string && (string) CurrentStep.ExitParam == args.ActionId)
			{
				_tutorialBridge.Action -= ConditionActionHandler;
				NextStep();
			}
		}

		/// <summary>
		/// Tears down the old step in order: highlight, list lock, timer and HUD targets.
		/// ClearSelectedState and RefreshSelectState still see the old step here, so the old list's
		/// selection is saved and cleared while its item is returned, then restored. The index then
		/// advances, and running past the last step ends the tutorial.
		/// </summary>
		private void NextStep()
		{
			HideHighlight();
			mc_tip.ShowClickAnywhere = false;
			if (HasLockedList)
				LockTargetList(false);

			if (_timeoutTween != null)
				_timeoutTween.Kill();

			SetupHUDDisplay(false);
			object selectedIndexes = ClearSelectedState();
			MoveBackTarget(CurrentTarget);
			RefreshSelectState(selectedIndexes);
			CurrentTarget = null;
			CurrentStepIndex++;
			if (CurrentTutorial.Steps.Count <= CurrentStepIndex)
			{
				EndTutorial();
				return;
			}

			CurrentStep = CurrentTutorial.Steps[CurrentStepIndex];

			// A first UI-command step that waits to enter menu_main is skipped when the view stack
			// already has menu_main at index 0, since that view would not be entered again; the
			// following step is used, or the tutorial ends if none exists.
			if (StepIsFirstUICmd(CurrentStepIndex) && CurrentStep.ExitType == "EnterView" && CurrentStep.ExitParam.ToString() == "menu_main"
				&& _tutorialBridge.ViewStack.Count > 0 && _tutorialBridge.ViewStack[0] == "menu_main")
			{
                CurrentStepIndex = CurrentStepIndex + 1;
                if (CurrentTutorial.Steps.Count <= CurrentStepIndex)
                {
                    EndTutorial();
                    return;
                }

                CurrentStep = CurrentTutorial.Steps[CurrentStepIndex];
            }

			// Command steps: a public method of this class matching the command name is invoked
			// with CommandArgs. A result of TutorialCommandResult(true) advances at once, and
			// (false) waits for a callback that calls NextStep. Any other return value from a
			// found method also advances. With no matching method the game command runs on the
			// profile, and only GameCmdCallback can advance.
			if (!string.IsNullOrEmpty(CurrentStep.Command))
			{
				object result = null;
				var methodInfo = Utilities.ReflectionUtilities.GetMethodInfo("UserInterface.Managers.TutorialManager", CurrentStep.Command);
				if (methodInfo != null)
				{
					result = Utilities.ReflectionUtilities.InvokeMethod(this, methodInfo, CurrentStep.CommandArgs);
				}
				else
				{
					CurrentStep.GameCommandMethod.Invoke(_tutorialBridge.Profile, GameCmdCallback);
				}
				if (result is TutorialCommandResult)
				{
					if ((result as TutorialCommandResult).PlayNextStep)
					{
						NextStep();
					}
				}
				else if (methodInfo != null)
				{
					// No output or a type returned. We assume the operation worked fine.
					NextStep();
				}
			}
			else
			{
				// Non-command steps are not interactive until PlayCurrentStep runs after
				// STEP_DELAY; the cancellation token lets ClearTutorial drop the call.
				IsStepReady = false;
				_currentStepTween = Tween.DelayedCall(STEP_DELAY, PlayCurrentStep, null, _cancellationToken);
            }
            // Installs the new step's HUD setup and hides the HUD touch map whenever the HUD is
            // the top menu.
            SetupHUDDisplay(true);
			if (Root.MenuStack.Top is HUD)
				(Root.MenuStack.Top as HUD).SetTouchMapVisibility(false);
		}

		/// <summary>
		/// Finds the first step flagged IsUICmd and compares its StepIndex with the given index;
		/// false when no step has the flag. Example: flags [false, true, true] with StepIndex 0..2
		/// give true only for index 1.
		/// </summary>
		private bool StepIsFirstUICmd(int currentStepIndex)
		{
			foreach (StepVO stepVO in CurrentTutorial.Steps)
            {
				if (stepVO.IsUICmd)
                {
					return stepVO.StepIndex == currentStepIndex;
                }
            }
			return false;
		}

		//Callback of the GameCmd call
		//Next step if the command was successful
		//Alert if not
		private void GameCmdCallback(GameCmdResponse response)
		{
			if ( response != null && response.Status == UserInterfaceRequestResponse.RequestStatus.OK)
			{
				NextStep();
			}
			else if(Root.Profile.IsDeveloper)
			{
				var alert = Root?.GetControl<GenericAlert>();
				alert?.Alert(CurrentStep.Command + " failed. Please report to Jordan Smith or the UI team", "GameCmd Callback failed",
							 "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true);
			}
		}

		/// <summary>
		/// Guards against a cleared tutorial, a destroyed manager or the loading root. The
		/// highlight choice has a fixed precedence. ClickAnywhere shows the blocker without moving
		/// any target. HighlightTarget shows the arrow, lifting the target above the blocker only
		/// for non-HUD steps. Otherwise nothing is highlighted. Then the duration timer, exit
		/// listener, hint image, tip and rewards are set up.
		/// </summary>
		private void PlayCurrentStep(object param)
		{
			// Sanity check
			if (_tutorialBridge == null || CurrentTutorial == null || CurrentStep == null)
				return;
			if (Root is RootLoading)
				return;

			// Sanity check: If the tutorial begins with a pop-up showing up, go to the next step
			if (ChecksMainMenuFailsafe())
			{
				NextStep();
				return;
			}

            IsStepReady = true;
			SetCurrentTarget();
			LockTargetList(true);

			// Display highlight?
			if (CurrentStep.ExitType == "ClickAnywhere")
			{
				mc_tip.ShowClickAnywhere = true;
				mc_blocker.Visible = true;
				mc_blocker.Alpha = GetBlockerAlpha();
			}
			else if (CurrentStep.HighlightTarget)
			{
				ShowHighlight(!CurrentStep.IsHUDStep);
			}
			else
			{
				HideHighlight();
			}

			// Duration timer?
			if (CurrentStep.Duration > 0)
			{
				// Duration is in seconds; tweens take milliseconds.
				_timeoutTween = Tween.DelayedCall(CurrentStep.Duration * 1000, DurationTimeoutHandler, null, _cancellationToken);
			}

			// Exit condition?
			switch (CurrentStep.ExitType?.ToString())
			{
			case "ClickAnywhere":
			case "ClickTarget":
				Stage.TouchEnd += ConditionTouchEndHandler;
				break;
			case "ListSelect":
				AddListSelectConditionListener();
				break;
			case "EnterView":
				_tutorialBridge.EnterView += ConditionEnterViewHandler;
				break;
			case "ExitView":
				_tutorialBridge.ExitView += ConditionExitViewHandler;
				break;
			case "Action":
				_tutorialBridge.Action += ConditionActionHandler;
				break;
			}
			
			// Hint image
			if (!string.IsNullOrEmpty(CurrentStep.HintImage))
			{
				// Each HintPosition entry such as "X:40" loses its first two characters before
				// conversion, giving an offset of 40; Convert.ToInt32 throws if the remainder is
				// not a whole number.
				Int32 posX = 0,posY = 0;
				if(CurrentStep.HintPosition != null) {
					foreach (string param1 in CurrentStep.HintPosition) {
						if(param1.IndexOf("X:")>=0)
							posX = Convert.ToInt32(param1.Remove(0,2));
						else if (param1.IndexOf("Y:")>=0)
							posY = Convert.ToInt32(param1.Remove(0,2));
					}
				}
				mc_hintImage.LoadBitmap(CurrentStep.HintImage);
				mc_hintImage.Alpha = 0;
				mc_hintImage.Visible = true;
				// The image is centred on the master bounds and its bitmap is then shifted by the
				// parsed offsets, then faded in over 300 ms from alpha 0.
				mc_hintImage.X = Root.MasterBounds.Width / 2f;
				mc_hintImage.Y = Root.MasterBounds.Height / 2f;
				mc_hintImage.Center ();
                mc_hintImage.Bitmap.X += posX;
                mc_hintImage.Bitmap.Y += posY;
                mc_hintImage.Visible = true;
				Tween.To(mc_hintImage, .3f * 1000, new { Alpha = 1 });
			}

			// Text
			if (!string.IsNullOrEmpty(CurrentStep.TextStrId))
			{
  				mc_tip.StringID = CurrentStep.TextStrId;
  				mc_tip.TextPositionParams = CurrentStep.TextPosition;
  				mc_tip.IsHUDStep = CurrentStep.IsHUDStep;
				mc_tip.Show();
			}
			else
			{
				mc_tip.Hide();
			}
		
			// Rewards
			if (CurrentStep.Rewards?.Count > 0)
			{
				// Rewards take the side opposite the tip so the two panels don't overlap.
				mc_rewards.TextPosition = mc_tip.GetOppositePosition();
				mc_rewards.Rewards = CurrentStep.Rewards;
				mc_rewards.Show();
			}
			else
			{
				mc_rewards.Hide();
			}
			
		}

		/// <summary>
		/// True only on step 0 when that step waits for menu_main and the top menu is already of
		/// the root class; the cast throws if ExitParam is a non-string object.
		/// </summary>
		private bool ChecksMainMenuFailsafe()
		{
			return CurrentStepIndex == 0 && CurrentStep.ExitType == "EnterView" && (string) CurrentStep.ExitParam == "menu_main" && Root.MenuStack.Top.GetType() == Root.RootClass;
		}

		/// <summary>
		/// For list targets, a copy of the registered target is pointed at one item, so the
		/// registered target keeps referring to the list. A negative ListTargetIndex counts from
		/// the end: with 5 items, -1 selects data index 4. An unknown id leaves CurrentTarget null,
		/// which later blocks all non-exception touches.
		/// </summary>
		private void SetCurrentTarget()
		{
			TutorialTarget originalTarget = _tutorialBridge?.GetTargetById(CurrentStep?.TargetID);

			// The target is a list, we must point at the item within the list.
			if (originalTarget?.DisplayObject is ScrollableListBase)
			{
				// Don't modify the original target by getting a new target
				originalTarget = new TutorialTarget(originalTarget.Id, originalTarget.DisplayObject, originalTarget.OffsetX, originalTarget.OffsetY, originalTarget.MaskBounds);
				ScrollableListBase list = originalTarget.DisplayObject as ScrollableListBase;
				// Positive index means index of the candidate in the datalist.
				if (CurrentStep.ListTargetIndex >= 0)
				{
					originalTarget.DisplayObject = list.GetItemByDataIndex(CurrentStep.ListTargetIndex);
				}
				else
				{
					originalTarget.DisplayObject = list.GetItemByDataIndex(list.ItemCount + CurrentStep.ListTargetIndex);
				}
			}
			else if (originalTarget?.DisplayObject is ListBase)
			{
				// Don't modify the original target by getting a new target
				originalTarget = new TutorialTarget(originalTarget.Id, originalTarget.DisplayObject, originalTarget.OffsetX, originalTarget.OffsetY, originalTarget.MaskBounds);
				ListBase list = originalTarget.DisplayObject as ListBase;
				// Positive index means index of the candidate in the datalist.
				if (CurrentStep.ListTargetIndex >= 0)
				{
					originalTarget.DisplayObject = list.GetItemByDataIndex(CurrentStep.ListTargetIndex);
				}
				else
				{
					originalTarget.DisplayObject = list.GetItemByDataIndex(list.ItemCount + CurrentStep.ListTargetIndex);
				}
			}

			if (originalTarget == null)
			{
				CurrentTarget = null;
				return;
			}

			CurrentTarget = new TutorialHighlightTarget(originalTarget);
		}

		/// <summary>
		/// ClickAnywhere steps treat the blocker as the target; a new wrapper is built on every
		/// call, so two calls never return the same object.
		/// </summary>
		private TutorialHighlightTarget GetCurrentTarget()
		{
			if (CurrentStep?.ExitType == "ClickAnywhere")
			{
				return new TutorialHighlightTarget(new TutorialTarget("tutorial_click_anywhere", mc_blocker));
			}
			else
			{
				return CurrentTarget;
			}
		}

		private TutorialTarget GetOriginalTarget()
		{
			return _tutorialBridge.GetTargetById(CurrentStep.TargetID);
		}

		/// <summary>
		/// Only scrollable lists are locked; HasLockedList follows the list only when its lock
		/// state actually changes, and any other target resets it to false.
		/// </summary>
		private void LockTargetList(bool doLock)
		{
			TutorialTarget originalTarget = _tutorialBridge?.GetTargetById(CurrentStep?.TargetID);
			if (originalTarget?.DisplayObject is ScrollableListBase)
			{
				var list = (originalTarget.DisplayObject as ScrollableListBase);
				if (list.IsLocked != doLock)
				{
					list.IsLocked = HasLockedList = doLock;
				}
			}
			else
			{
				HasLockedList = false;
			}
		}

		/// <summary>
		/// Returns the saved selection as List&lt;int&gt; for scrollable lists and int[] for
		/// ListBase; RefreshSelectState casts back by the same list type. Null means the step is
		/// not ListSelect.
		/// </summary>
		private object ClearSelectedState()
		{
			if (CurrentStep == null || CurrentStep.ExitType != "ListSelect") return null;

			if (GetOriginalTarget().DisplayObject is ScrollableListBase)
			{
				var list = (GetOriginalTarget().DisplayObject as ScrollableListBase);
				List<int> selectedIndexes = new List<int>(list.SelectedIndexes);
				list.SelectedIndexes = new List<int>();
				return selectedIndexes;
			}
			else if (GetOriginalTarget().DisplayObject is ListBase)
			{
				var list = (GetOriginalTarget().DisplayObject as ListBase);
				int[] selectedIndexes = list.SelectedIndexes.ToArray();
				list.SelectedIndexes = new List<int>();
				return selectedIndexes;
			}
			return null;
		}

		private void RefreshSelectState(object selectedIndexes)
		{
			if (CurrentStep == null || CurrentStep.ExitType != "ListSelect") return;

			if (GetOriginalTarget().DisplayObject is ScrollableListBase)
			{
				(GetOriginalTarget().DisplayObject as ScrollableListBase).SelectedIndexes = selectedIndexes as List<int>;
			}
			else if (GetOriginalTarget().DisplayObject is ListBase)
			{
				(GetOriginalTarget().DisplayObject as ListBase).SelectedIndexes = new List<int>(selectedIndexes as int[] ?? new int[0]);
			}
		}

		/// <summary>
		/// No-op unless the current step is a HUD step. Setup moves each HiddenTargetIds target
		/// into the HUD holder, which stays invisible, hiding the target in place; unknown ids are
		/// skipped. Teardown pops and returns each one. NextStep calls teardown for the old step
		/// and setup for the new one.
		/// </summary>
		private void SetupHUDDisplay(bool doSetup)
		{
			if (CurrentStep == null || !CurrentStep.IsHUDStep)
				return;

			// Ensure HUD visuals are visible
			Root.MenuStack.GetMenuByType<HUD>()?.RefreshAutomodeDisplay();

			if (doSetup)
			{
				foreach (var targetId in CurrentStep.HiddenTargetIds)
				{
					TutorialTarget target = _tutorialBridge.GetTargetById(targetId);
					if (target != null)
					{
						HUDDisplayTargets.Add(new TutorialHighlightTarget(target));
						MoveTarget(HUDDisplayTargets[HUDDisplayTargets.Count - 1], mc_hudDisplayHolder);
					}
				}

				// Inactivate the HUD buttons if the tutorial step prevents controller interaction
				if (!CurrentStep.AllowInteractions)
				{
					CheckReleaseDPad(_tutorialBridge.GetTargetById("hud_btn_move"), false);
					CheckReleaseDPad(_tutorialBridge.GetTargetById("hud_btn_attack"));
					CheckReleaseDPad(_tutorialBridge.GetTargetById("hud_btn_skill1"));
					CheckReleaseDPad(_tutorialBridge.GetTargetById("hud_btn_skill2"));
					CheckReleaseDPad(_tutorialBridge.GetTargetById("hud_btn_skill3"));
				}
				return;
			}
			while (HUDDisplayTargets.Count > 0)
			{
				MoveBackTarget(HUDDisplayTargets.Pop());
			}
		}

		/// <summary>
		/// Buttons matching the current target are left alone. Skill buttons have IsCancelling and
		/// IsSkillDisabled set only for the duration of ReleaseHandle, then reset. The casts throw
		/// if the display object is not of the expected HUD button type.
		/// </summary>
		private void CheckReleaseDPad(TutorialTarget tutorialTarget, bool isSkillButton = true)
		{
			if (GetCurrentTarget() != tutorialTarget)
			{
				if (isSkillButton)
				{
					var button = (HUDSkillButton) tutorialTarget.DisplayObject;
					button.IsCancelling = true;
					button.IsSkillDisabled = true;
					button.ReleaseHandle();
					button.IsCancelling = false;
					button.IsSkillDisabled = false;
				}
				else
				{
					var button = (HUDJoystickButton)tutorialTarget.DisplayObject;
					button.ReleaseHandle();
				}
			}
		}

		/// <summary>
		/// Reparents the target while keeping it at the same place on screen. Its original position
		/// is taken to global space through the original parent, then into the new parent's space.
		/// Example: original parent at global (100,50) with original position (10,10) gives global
		/// (110,60); a new parent at global (0,0) places it at (110,60). A mask rectangle, when
		/// given, is inserted at index 0 and applied to the target.
		/// </summary>
		private void MoveTarget(TutorialHighlightTarget target, DisplayObjectContainer newParent)
		{
			if (target == null)
				return;
			if (target.OriginalParent == null || target.DisplayObject == null)
			{
				return;
			}
			Vector2 newPosition = newParent.GlobalToLocal(target.OriginalParent.LocalToGlobal(target.OriginalPosition));
			target.DisplayObject.X = newPosition.X;
			target.DisplayObject.Y = newPosition.Y;
			newParent.AddChild(target.DisplayObject);

			if (target.DisplayObject is ContainerBase)
			{
				(target.DisplayObject as ContainerBase).Show();
			}

			if (target.MaskBounds != Rectangle.Invalid)
			{
				target.TutorialMask = Utilities.Draw.DrawRectangle(target.MaskBounds);
				target.TutorialMask.X = newPosition.X;
				target.TutorialMask.Y = newPosition.Y;

				newParent.AddChildAt(target.TutorialMask, 0);
				target.DisplayObject.Mask = target.TutorialMask;
			}
		}

		/// <summary>
		/// Does nothing when the target is already under its original parent. Otherwise it restores
		/// the original mask and position and reinserts the target at its original child index so
		/// sibling order is preserved.
		/// </summary>
		private void MoveBackTarget(TutorialHighlightTarget target)
		{
			if (target == null)
				return;

			if (target.DisplayObject.Parent == target.OriginalParent)
			{
				return;
			}

			if (target.TutorialMask != null)
			{
				target.DisplayObject.Mask = target.OriginalMask;
				mc_targetHolder.RemoveChild(target.TutorialMask);
				target.TutorialMask = null;
			}
			target.DisplayObject.X = target.OriginalPosition.X;
			target.DisplayObject.Y = target.OriginalPosition.Y;

			target.OriginalParent.AddChildAt(target.DisplayObject, target.OriginalChildIndex);

			if (target.DisplayObject is ContainerBase)
			{
				(target.DisplayObject as ContainerBase).Show();
			}
		}

		/// <summary>
		/// With the blocker, the target is lifted into the holder above it and the blocker fades to
		/// the step's alpha over 300 ms. HUD steps pass false: the target stays in the HUD and only
		/// the arrow is shown.
		/// </summary>
		private void ShowHighlight(bool showBlocker = true)
		{
			if (showBlocker)
			{
				MoveTarget(CurrentTarget, mc_targetHolder);
				mc_blocker.Visible = true;
				Tween.To(mc_blocker, .3f * 1000, new { Alpha = GetBlockerAlpha()});
			}

			TutorialHighlightTarget highlightTarget = GetCurrentTarget();
			if (highlightTarget != null && highlightTarget.DisplayObject != null)
			{
				mc_highlight.SetPosition(highlightTarget);
			}
			mc_highlight.Show();
		}

		/// <summary>
		/// Runs on every step change even when the blocker is already hidden; the blocker is set
		/// invisible only when the fade-out completes.
		/// </summary>
		private void HideHighlight()
		{
			Tween.To(mc_blocker, .3f * 1000, new { Alpha = 0 }).Complete += BlockerFadeOutComplete;
			mc_highlight.Hide();
		}

		/// <summary>
		/// Detaches from the finished tween before hiding the blocker so the handler runs once per
		/// fade.
		/// </summary>
		private void BlockerFadeOutComplete(object sender)
		{
			(sender as Tween).Complete -= BlockerFadeOutComplete;
			mc_blocker.Visible = false;
		}


		/// <summary>
		/// Listens on the registered list itself, not on the item copy built by SetCurrentTarget.
		/// </summary>
		private void AddListSelectConditionListener()
		{
			TutorialTarget target = GetOriginalTarget();
			if (target?.DisplayObject is ScrollableListBase)
			{
				(target.DisplayObject as ScrollableListBase).ItemSelect += ConditionListItemSelectHandler;
			}
			else if (target?.DisplayObject is ListBase)
			{
				(target.DisplayObject as ListBase).ItemSelect += ConditionListItemSelectHandler;
			}
		}

		private void RemoveListItemSelectConditionListener()
		{
			TutorialTarget target = GetOriginalTarget();
			if (target?.DisplayObject is ScrollableListBase)
			{
				(target.DisplayObject as ScrollableListBase).ItemSelect -= ConditionListItemSelectHandler;
			}
			else if (target?.DisplayObject is ListBase)
			{
				(target.DisplayObject as ListBase).ItemSelect -= ConditionListItemSelectHandler;
			}
		}

		/// <summary>
		/// Removing first guarantees the handlers are never attached twice, and any delayed removal
		/// is cancelled. RemoveTouchCaptureListeners has just cleared AreCaptureListenersActive, so
		/// the subscription below always runs. All seven capture phases go to the same filter.
		/// </summary>
		private void AddTouchCaptureListeners()
		{
			RemoveTouchCaptureListeners();
			if (tween_removeListenersDelayCall != null) {
				tween_removeListenersDelayCall.Kill();
				tween_removeListenersDelayCall = null;
			}
			if (AreCaptureListenersActive) return;

			Stage.CaptureTouchBegin += StageCaptureTouchHandler;
			Stage.CaptureTouchEnd += StageCaptureTouchHandler;
			Stage.CaptureTouchTap += StageCaptureTouchHandler;
			Stage.CaptureTouchHold += StageCaptureTouchHandler;
			Stage.CaptureTouchMove += StageCaptureTouchHandler;
			Stage.CaptureTouchOver += StageCaptureTouchHandler;
			Stage.CaptureTouchOut += StageCaptureTouchHandler;
			// Written to the backing field so the DebugAllowInteraction setter does not re-enter
			// this method.
			_debugAllowInteraction = false;
			AreCaptureListenersActive = true;
		}

		private void RemoveTouchCaptureListeners()
		{
			Stage.CaptureTouchBegin -= StageCaptureTouchHandler;
			Stage.CaptureTouchEnd -= StageCaptureTouchHandler;
			Stage.CaptureTouchTap -= StageCaptureTouchHandler;
			Stage.CaptureTouchHold -= StageCaptureTouchHandler;
			Stage.CaptureTouchMove -= StageCaptureTouchHandler;
			Stage.CaptureTouchOver -= StageCaptureTouchHandler;
			Stage.CaptureTouchOut -= StageCaptureTouchHandler;
			_debugAllowInteraction = true;
			AreCaptureListenersActive = false;
		}

		/// <summary>
		/// Capture stays on for 500 ms after a tutorial clears, then is removed; the tween is
		/// stored so a new tutorial can cancel it.
		/// </summary>
		private void DelayRemoveTouchCaptureListeners()
		{
			Utilities.TweenDelegate tempTweenHandler = new Utilities.TweenDelegate((tween, param) =>
			{
				RemoveTouchCaptureListeners();
			});

			tween_removeListenersDelayCall = Utilities.TweenMax.To(this, 500, new { OnComplete = tempTweenHandler}, int.MinValue, _cancellationToken);
		}

		/// <summary>
		/// HUD steps never dim. Otherwise the first TextPosition entry containing BlockerAlpha
		/// supplies the text after its first colon, parsed with the invariant culture. Example:
		/// "BlockerAlpha:0.5" gives 0.5, while "BlockerAlpha" alone or "BlockerAlpha:x" gives 0.75.
		/// </summary>
		private float GetBlockerAlpha()
        {
			if (CurrentStep?.IsHUDStep??false)
            {
				return 0;
			}

			return CurrentStep?.TextPosition?.FirstOrDefault((x) => x.IndexOf("BlockerAlpha") >= 0)?.Split(':').ElementAtOrDefault(1) is string blockerAlphaValue && float.TryParse(blockerAlphaValue, NumberStyles.Float, CultureInfo.InvariantCulture, out float blockerAlpha) ? blockerAlpha : BLOCKER_ALPHA;
		}

		/// <summary>
		/// The id and side-step flag are read before ClearTutorial nulls CurrentTutorial, then the
		/// bridge is told which kind of tutorial finished.
		/// </summary>
		public void EndTutorial()
		{
			string tutorialId = CurrentTutorial.Id;
			bool wasSideStep = CurrentTutorial.IsSideStep;
			ClearTutorial();
			if (wasSideStep)
			{
				_tutorialBridge.EndTutorialSideStep(tutorialId);
			}
			else
			{
				_tutorialBridge.EndTutorial(tutorialId);
			}
		}

		/// <summary>
		/// Cancelling and replacing the token drops pending step and delay tweens while letting
		/// later tweens run. Every exit listener is detached whichever was active, and the list
		/// listener is removed before CurrentStep is nulled so its list can still be found. Touch
		/// capture lasts another 500 ms, and HUD targets are not returned here.
		/// </summary>
		private void ClearTutorial()
		{
			if (!_cancellationToken.HasBeenInvoked)
            {
				_cancellationToken.Invoke();
				_cancellationToken = new TweenCancellationToken();
			}
			mc_tip.ShowClickAnywhere = false;
			if (HasLockedList)
				LockTargetList(false);

			if (_timeoutTween != null)
				_timeoutTween.Kill();

			MoveBackTarget(CurrentTarget);
			DelayRemoveTouchCaptureListeners();

			RemoveListItemSelectConditionListener();
			Stage.TouchEnd -= ConditionTouchEndHandler;
			_tutorialBridge.EnterView -= ConditionEnterViewHandler;
			_tutorialBridge.ExitView -= ConditionExitViewHandler;
            _tutorialBridge.Action -= ConditionActionHandler;

            CurrentTutorial = null;
			CurrentTarget = null;
			CurrentStep = null;

			HideHighlight();
			mc_tip.Hide();
			if (mc_hintImage.Visible)
			{
				// The hint image is hidden only when its 300 ms fade-out completes.
				TweenMax.To(mc_hintImage, (int)(.3f * 1000), new { Alpha = 0,  OnComplete = new Utilities.TweenDelegate(delegate(Utilities.ITween t, object param)
				{
					mc_hintImage.Visible = false;
				})});
			}

			// Reset through the field so the DebugTutorialId setter does not dispatch another
			// tutorial.
			_debugTutorialId = "";
			Hide();
		}

		/// <summary>
		/// Lets a list view ask which data index the tutorial points at. If the list is the step's
		/// registered target, it returns ListTargetIndex, with negatives counted from the end. If
		/// instead the current target carries an int SetupParam and came from inside this list,
		/// that value is returned. Otherwise INVALID_INDEX is returned.
		/// </summary>
		public Int32 TryGetListItemIndex(ScrollableListView list, DisplayObject item)
		{
            Int32 listItemIndex = ScrollableListView.INVALID_INDEX;

			if (!_tutorialBridge.IsTutorialRunning || CurrentTutorial == null || CurrentStep == null)
			{
				return listItemIndex;
			}

			if (GetOriginalTarget()?.DisplayObject == list)
			{
				listItemIndex = CurrentStep.ListTargetIndex;
				if (listItemIndex < 0)
				{
					listItemIndex = list.ItemCount + listItemIndex;
					
				}
			}
			else if (GetCurrentTarget()?.SetupParam is int)
			{
				if (GetCurrentTarget().OriginalParent == list || DisplayObjectUtilities.IsDisplayObjectChildOf(GetCurrentTarget().OriginalParent, list))
				{
					return (int) GetCurrentTarget().SetupParam;
				}
			}
			return listItemIndex;
		}

		/// <summary>
		/// Same rules as the scrollable overload for a plain ListView.
		/// </summary>
		public Int32 TryGetListItemIndex(ListView list, DisplayObject item)
		{
            Int32 listItemIndex = ListView.INVALID_INDEX;

			if (!_tutorialBridge.IsTutorialRunning || CurrentTutorial == null || CurrentStep == null)
			{
				return listItemIndex;
			}

			DisplayObject currentTargetDisplay = GetOriginalTarget()?.DisplayObject;
			TutorialHighlightTarget highlightTarget = GetCurrentTarget();
			if (currentTargetDisplay == list)
			{
				listItemIndex = CurrentStep.ListTargetIndex;
				if (listItemIndex < 0)
				{
					listItemIndex = list.ItemCount + listItemIndex;
				}
			}
			else if (highlightTarget?.SetupParam is int)
			{
				if (highlightTarget.OriginalParent == list || DisplayObjectUtilities.IsDisplayObjectChildOf(highlightTarget.OriginalParent, list))
				{
					return (int)highlightTarget.SetupParam;
				}
			}
			return listItemIndex;
		}

		/// <summary>
		/// Returns the highlighted item when the caller's list and data index match the step, and
		/// null otherwise or during HUD steps. For the registered list, index is compared with the
		/// raw ListTargetIndex, and listIndex is filled even when null is returned. On the
		/// SetupParam path the index argument is not checked.
		/// </summary>
		public DisplayObject TryGetListItemByDataIndex(DisplayObject list, Int32 index, out Int32 listIndex)
		{
			listIndex = -1;
			
			if (!_tutorialBridge.IsTutorialRunning || CurrentTutorial == null || CurrentStep == null || CurrentStep.IsHUDStep || GetOriginalTarget() == null || GetCurrentTarget() == null)
			{
				return null;
			}

			DisplayObject currentTargetDisplay = GetOriginalTarget().DisplayObject;
			TutorialHighlightTarget highlightTarget = GetCurrentTarget();
			if (currentTargetDisplay == list)
			{
				listIndex = CurrentStep.ListTargetIndex;
				if (index != CurrentStep.ListTargetIndex)
				{
					return null; 
				}
				return highlightTarget.DisplayObject;
			}
			if (highlightTarget.SetupParam is int)
			{
				if (highlightTarget.OriginalParent == list || DisplayObjectUtilities.IsDisplayObjectChildOf(highlightTarget.OriginalParent, list))
				{
					listIndex = (int) highlightTarget.SetupParam;
					return highlightTarget.DisplayObject;
				}
			}
			return null;
		}

		#region Tutorial Commands
		/// <summary>
		/// Commands below are called by name from NextStep: TutorialCommandResult(true) advances at
		/// once, (false) leaves the step waiting for a callback that calls NextStep.
		/// </summary>
		public TutorialCommandResult Next()
		{
			return new TutorialCommandResult(true);
		}

		/// <summary>
		/// Only profiles showing cheat menus get the prompt; the popup layer is made an exception
		/// so the alert's buttons can be touched through capture.
		/// </summary>
		public TutorialCommandResult PromptSkipTutorial()
		{
			if (Root.Profile.ShowCheatMenus)
			{
				Root.GetControl<GenericAlert>().Alert("Would you like to skip the rest of the tutorial?", "",
													  "Yes", "No",
													  PromptSkipTutorialCallback, true, false);
				_tutorialBridge.RegisterExceptionTarget(Root.LayerPopUps);
				return new TutorialCommandResult(false);
			}
			else
			{
				return Next();
			}
		}

		/// <summary>
		/// Confirm skips through the bridge; any other answer continues the tutorial.
		/// </summary>
		private void PromptSkipTutorialCallback(object sender, PopUpAnswer args)
		{
			_tutorialBridge.UnregisterExceptionTarget(Root.LayerPopUps);
			if (args.Action == PopUpAnswer.PopUpAction.Confirm)
			{
				_tutorialBridge.SkipTutorial();
			}
			else
			{
				NextStep();
			}
		}

		/// <summary>
		/// Opens the name pop-up after 500 ms; the guard covers a manager destroyed in the
		/// meantime. The step waits for SetPlayerNameCallback.
		/// </summary>
		public TutorialCommandResult SetPlayerName()
		{
			Utilities.TweenDelegate tempTweenHandler = new Utilities.TweenDelegate((tween, param) =>
			{
				if (Root == null || _tutorialBridge == null)
					return;

				Root.MenuStack.Push(typeof(ChangeName), null);
				ChangeName ChangePlayerNamePopUp = Root.GetFocusedMenu() as ChangeName;
				ChangePlayerNamePopUp.Callback = SetPlayerNameCallback;
				ChangePlayerNamePopUp.TransactionFunction = _tutorialBridge.TutorialChangePlayerName;
				_tutorialBridge.RegisterExceptionTarget(Root.LayerPopUps);
			});
			Utilities.TweenMax.To(this, 500, new { OnComplete = tempTweenHandler}, int.MinValue, _cancellationToken);
			return new TutorialCommandResult(false);
		}

		/// <summary>
		/// Only success advances; after a timeout or rejection the pop-up layer stays an exception
		/// and the step keeps waiting.
		/// </summary>
		private void SetPlayerNameCallback(UserInterfaceRequestResponse obj)
		{
			if (obj.Status == UserInterfaceRequestResponse.RequestStatus.OK)
			{
				_tutorialBridge.UnregisterExceptionTarget(Root.LayerPopUps);
				NextStep();
			}
			else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
			{
				Root.TimeoutAlert(false, null, null);
			}
			else
			{
				Root.GetControl<GenericAlert>().Alert("menu.error_changeName_profanity_body",
													  "menu.error_changeName_profanity_title",
													  "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false);
			}
		}

		/// <summary>
		/// Negative arguments mean an empty slot. ByIndex maps positions in the sorted champion
		/// list to UniqueIDs and skips positions with no champion, while ById uses the values as
		/// given. Any other mode saves an empty loadout. Example: ("ById", mode, 12, -1, 7, -1)
		/// saves [12, 7].
		/// </summary>
		public TutorialCommandResult SetLoadout(string fetchMode, string gameMode, int champion0, int champion1, int champion2, int champion3)
		{
			InventoryBridge inventoryBridge = Root.GetBridge<InventoryBridge>();
			List<int> loadout = new List<int>();

			if (fetchMode == "ByIndex")
			{
				if (champion0 >= 0 && inventoryBridge.GetChampionFromSortedList(champion0) != null)
					loadout.Add(inventoryBridge.GetChampionFromSortedList(champion0).UniqueID);
				if (champion1 >= 0 && inventoryBridge.GetChampionFromSortedList(champion1) != null)
					loadout.Add(inventoryBridge.GetChampionFromSortedList(champion1).UniqueID);
				if (champion2 >= 0 && inventoryBridge.GetChampionFromSortedList(champion2) != null)
					loadout.Add(inventoryBridge.GetChampionFromSortedList(champion2).UniqueID);
				if (champion3 >= 0 && inventoryBridge.GetChampionFromSortedList(champion3) != null)
					loadout.Add(inventoryBridge.GetChampionFromSortedList(champion3).UniqueID);
			}
			else if (fetchMode == "ById")
			{
				if (champion0 >= 0)
					loadout.Add(champion0);
				if (champion1 >= 0)
					loadout.Add(champion1);
				if (champion2 >= 0)
					loadout.Add(champion2);
				if (champion3 >= 0)
					loadout.Add(champion3);
			}
			Root.GetBridge<PlayerProfileBridge>().TutorialSaveLoadout(gameMode, loadout);
			return new TutorialCommandResult(true);
		}

		/// <summary>
		/// Only HUD skill button targets animate; other or unknown targets do nothing. Either way
		/// the step advances, and the animation stays until EndSkillAnimation or Destroy removes
		/// it.
		/// </summary>
		public TutorialCommandResult PlaySkillAnimation(String targetId)
		{
			TutorialCommandResult result = new TutorialCommandResult(true);
			TutorialTarget originalTarget = _tutorialBridge?.GetTargetById(targetId);

			if (!(originalTarget?.DisplayObject is HUDSkillButton))
			{
				return result;
			}

			mc_skillAnimation = new TutorialSkillAnimation();
			mc_skillAnimation.Name = "mc_skillAnimation";
			mc_skillAnimation.Root = Root;
			mc_skillAnimation.SkillButton = originalTarget.DisplayObject as HUDSkillButton;
			AddChild(mc_skillAnimation);
			mc_skillAnimation.StartAnimation();

			return result;
		}

		public TutorialCommandResult EndSkillAnimation()
		{
			RemoveChild(mc_skillAnimation);
			mc_skillAnimation = null;
			return new TutorialCommandResult(true);
		}

		/// <summary>
		/// Same as PlaySkillAnimation but starts the cancel animation; an unknown target id throws
		/// here, since the lookup result is dereferenced directly.
		/// </summary>
		public TutorialCommandResult PlaySkillCancelAnimation(String targetId)
		{
			TutorialCommandResult result = new TutorialCommandResult(true);
			TutorialTarget originalTarget = _tutorialBridge.GetTargetById(targetId);

			if (!(originalTarget.DisplayObject is HUDSkillButton))
			{
				return result;
			}

			mc_skillAnimation = new TutorialSkillAnimation();
			mc_skillAnimation.Name = "mc_skillAnimation";
			mc_skillAnimation.Root = Root;
			mc_skillAnimation.SkillButton = originalTarget.DisplayObject as HUDSkillButton;
			AddChild(mc_skillAnimation);
			mc_skillAnimation.StartCancelAnimation();
			return result;
		}

		public TutorialCommandResult SetLevelID(String scenarioID, String missionID)
		{

			// Written to static properties, so the values hold for whatever level loads next.
			GameplayBridge.ScenarioID = scenarioID;
			GameplayBridge.MissionID = missionID;

			return new TutorialCommandResult(true);
		}

		public TutorialCommandResult ClearCache(String cacheID)
		{
			Root.ReleaseCachedData(cacheID);
			return new TutorialCommandResult(true);
		}
		
		/// <summary>
		/// Dispatches by target id; the missing-gearset id and unknown ids do nothing, and the step
		/// always advances.
		/// </summary>
		public TutorialCommandResult SetupTarget(String targetID)
		{
			TutorialCommandResult result = new TutorialCommandResult(true);
			switch(targetID)
			{
				case "cID_champion_gear_empty_slot":
					SetupChampionGearEmptySlot();
					break;
					
				case "cID_champion_gear_empty_slot_with_gear":
					SetupChampionGearEmptySlot(true);
					break;
					
				case "cID_champion_gear_lowest_upgrade":
					SetupChampionLowestGearUpgrade();
					break;
					
				case "cID_champion_gear_missing_gearset":
					break;
			}
			return result;
		}
		
		/// <summary>
		/// Uses the open inventory's filter to find a champion with an empty gear slot, narrowed by
		/// withGear when it is set. It selects that champion, switches to the Gear tab and
		/// registers the slot item under the id the step targets. The list index goes as the last
		/// argument. Without such a champion nothing is registered.
		/// </summary>
		private void SetupChampionGearEmptySlot(bool? withGear = null)
		{
			ChampionInventory championInventory = Root.MenuStack.GetMenuByType<ChampionInventory>();
			InventoryBridge inventoryBridge = Root.GetBridge<InventoryBridge>();
			var championID = inventoryBridge.GetFirstChampionIDWithEmptyGearSlot(championInventory?.Filter, hasInventoryGear: withGear);
			if (championID == null)
				return;
			championInventory.SelectChampion(championID.Value);
			championInventory.CurrentTab = InventoryTab.Gear;
			
			int listIndex = inventoryBridge.GetChampionFirstEmptyGearSlot(championID.Value, false, hasInventoryGear: withGear);
			String targetId = withGear == true ?
							  "cID_champion_gear_empty_slot_with_gear" :
							  "cID_champion_gear_empty_slot";
			championInventory
						.RegisterTutorialTarget(targetId, championInventory.TabGear.ListGearSet.GetItemByDataIndex(listIndex), 
												0, 0, listIndex);
 
		}

		/// <summary>
		/// Like the empty-slot setup, but for the champion whose gear level is lowest; the gear
		/// list selection is cleared first so no slot starts selected.
		/// </summary>
		private void SetupChampionLowestGearUpgrade()
		{
			ChampionInventory championInventory = Root.MenuStack.GetMenuByType<ChampionInventory>();
			InventoryBridge inventoryBridge = Root.GetBridge<InventoryBridge>();
			var championVO = inventoryBridge.GetFirstChampionWithLowestGearLevel(championInventory?.Filter);
			if (championVO == null)
				return;
			int championID = championVO.UniqueID;

			championInventory.SelectChampion(championID);
			championInventory.CurrentTab = InventoryTab.Gear;
			championInventory.TabGear.ListGearSet.SelectedIndex = -1;
			int listIndex = inventoryBridge.GetChampionLowestLevelGear(championVO).SlotIndex;

			championInventory
							.RegisterTutorialTarget("cID_champion_gear_lowest_upgrade", 
													championInventory.TabGear.ListGearSet.GetItemByDataIndex(listIndex),
													0, 0, listIndex);
		}

		/// <summary>
		/// Registers the first champion of the given hero in whichever list viewId names, using
		/// that menu's own filter; unknown view ids register nothing.
		/// </summary>
		public TutorialCommandResult SetupChampionTarget(string heroID, string viewId)
		{
			InventoryBridge inventoryBridge = Root.GetBridge<InventoryBridge>();
			switch (viewId)
			{
				case "champion_list_champion":
					ChampionInventory championInventory = Root.MenuStack.GetMenuByType<ChampionInventory>();
					int listIndex = inventoryBridge.GetFirstChampionIndexFromHeroID(championInventory.Filter, heroID);
					championInventory.RegisterTutorialTarget(heroID, championInventory.ListChampions.GetItemByDataIndex(listIndex), 0, 0, listIndex);
					break;
				case "powerup_list_champions":
					PowerUp PowerUp = Root.MenuStack.GetMenuByType<PowerUp>();
					listIndex = inventoryBridge.GetFirstChampionIndexFromHeroID(PowerUp.Filter, heroID);
					PowerUp.RegisterTutorialTarget(heroID, PowerUp.ListChampions.GetItemByDataIndex(listIndex), 0, 0, listIndex);
					break;
			}

			return new TutorialCommandResult(true);
		}

		/// <summary>
		/// Only acts when Adventure is the top menu; the step advances either way.
		/// </summary>
		public TutorialCommandResult ShowChampionAdv()
		{
			if (Root.MenuStack.Top is Adventure)
			{
				(Root.MenuStack.Top as Adventure).UpdateState(AdventureMenuState.CHAMPION_ADS_START);
			}
			return new TutorialCommandResult(true);
		}

		/// <summary>
		/// The message id is prefixed with "tutorial."; the pop-up's popup layer becomes an
		/// exception and the step waits for its answer.
		/// </summary>
		public TutorialCommandResult IngameRedirectionPopUp(string type, string redirection, string messageStrId)
		{
			TutorialContextualOptionParams param = new TutorialContextualOptionParams();
			param.Type = type;
			param.Redirection = redirection;
			param.MessageStrId = "tutorial." + messageStrId;
			param.Callback = IngameRedirectionPopUpCallback;
			Root.MenuStack.Push(typeof(TutorialContextualOption), param); //Pushes on top while in game.
			_tutorialBridge.RegisterExceptionTarget(Root.LayerPopUps);
			return new TutorialCommandResult(false);
		}

		/// <summary>
		/// Confirm advances before redirecting. In the action environment the redirection is cached
		/// and the hub loads; elsewhere LiveOps redirects directly. Cancel aborts the contextual
		/// tutorial.
		/// </summary>
		private void IngameRedirectionPopUpCallback(object sender, PopUpAnswer args)
		{
			_tutorialBridge.UnregisterExceptionTarget(Root.LayerPopUps);

			if (args.Action == PopUpAnswer.PopUpAction.Confirm)
			{
				string redirection = args.Params as string;
				NextStep(); // Done before, otherwise the step will get compromised by the tutorial end.
				if (Root.Environment == RootManager.EnvironmentTypes.Action)
				{
					Root.SetCachedData("UI_liveOpsRedirection", redirection);
					Root.GetBridge<GameplayBridge>().LoadHUB();
				}
				else
				{
					Root.GetBridge<LiveOpsBridge>().Redirect(redirection);
				}
			}
			else
			{
				_tutorialBridge.CancelContextualTutorial();
			}
		}

		/// <summary>
		/// An index past ItemCount minus VisibleItems is pulled back by VisibleItems before
		/// scrolling. Example: 10 items with 4 visible and index 8: 8 is greater than 6, so the
		/// list scrolls to 4.
		/// </summary>
		public TutorialCommandResult FocusListIndex(string listTargetId, int index)
		{
			DisplayObject list = _tutorialBridge.GetTargetById(listTargetId).DisplayObject;
			if (list != null && list is ScrollableListBase)
			{
				ScrollableListBase listBase = list as ScrollableListBase;
				if (listBase.ItemCount - listBase.VisibleItems < index) // hack
				{
					index -= listBase.VisibleItems;
				}
				listBase.Value = index;
			}
			return new TutorialCommandResult(true);
		}

		/// <summary>
		/// Slabs list champion-event scenarios first, so the dungeon's position is offset by their
		/// count. Example: 2 event scenarios and dungeon ids ["5","9"] with scenarioId 9 give 1 + 2
		/// = 3. Without the menu the step waits.
		/// </summary>
		public TutorialCommandResult SetupDungeonScenario(int scenarioId)
		{
            BossDungeon menu = Root.MenuStack.GetMenuByType<BossDungeon>();
			if (menu == null){
				return new TutorialCommandResult(false);
			}
			GameplayBridge bridge = Root.GetBridge<GameplayBridge>();
            int index = bridge.GetActiveDungeonScenarioIDs().FindIndex(x => Convert.ToInt32(x) == scenarioId) + bridge.GetActiveChampionEventScenarioIDs().Count;
            menu.OpenSlab(index);
			return new TutorialCommandResult(true);
		}
		#endregion
		#region Debug
		private string	_debugTutorialId = "";
		/// <summary>
		/// Setting a new id ends any running tutorial and asks the bridge to begin the new one; an
		/// empty id only ends.
		/// </summary>
		public string DebugTutorialId
		{
			get { return _debugTutorialId; }
			set
			{
				if (_debugTutorialId != value)
				{
					_debugTutorialId = value;
					if (CurrentTutorial != null)
					{
						DebugEndTutorial();
					}
					if (!string.IsNullOrEmpty(_debugTutorialId))
					{
						_tutorialBridge.DebugDispatchTutorialBegin(_debugTutorialId);
					}
				}
			}
		}

		/// <summary>
		/// Setting an id highlights that registered target by building a throwaway step; an empty
		/// value clears the target and hides the highlight.
		/// </summary>
		public string DebugTarget
		{
			get
			{
				if (CurrentTarget == null)
					return "";
				return CurrentTarget.Id;
			}
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					CurrentTarget = null;
					HideHighlight();
				}
				else
				{
					Show ();
					CurrentStep = new StepVO(null);
					CurrentStep.TargetID = value;					
					SetCurrentTarget();
                    ShowHighlight();
				}
			}
		}

		/// <summary>
		/// Tears down without ClearTutorial: capture is removed at once, and the end is reported
		/// through the bridge's debug dispatch.
		/// </summary>
		private void DebugEndTutorial()
		{
			RemoveTouchCaptureListeners();
			Stage.TouchEnd -= ConditionTouchEndHandler;
			_tutorialBridge.EnterView -= ConditionEnterViewHandler;
			_tutorialBridge.ExitView -= ConditionExitViewHandler;

			string tutorialId = CurrentTutorial.Id;
			CurrentTutorial = null;
			CurrentStep = null;
			HideHighlight();
			mc_tip.Hide();
			Hide();

			_tutorialBridge.DebugDispatchTutorialEnd(tutorialId);
		}

		private void DebugTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Root.PushDebugMenu();
		}

		private void CheatTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Root.MenuStack.Push(typeof(Cheat));
		}

		/// <summary>
		/// Both buttons appear only when requested and the profile shows cheat menus.
		/// </summary>
		public void ShowDebugButton(bool visible)
		{
			btn_debug.Visible = visible && Root.Profile.ShowCheatMenus;
			btn_cheat.Visible = visible && Root.Profile.ShowCheatMenus;
		}

		public void Log(string text)
		{
		}
		#endregion
	}
}
