using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Game;
using UserInterface;
using UserInterface.Managers;
using UserInterface.Controls;
using UserInterface.Controls.Throbber;
using UserInterface.Components;
using UserInterface.Bridges;
using UserInterface.Bridges.Tutorial;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Tutorial.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Controls.GenericAlert;
using UserInterface.Utilities;

namespace UserInterface.Bridges.Tutorial
{
	/// <summary>
	/// Provides access to tutorial processes
	/// </summary>
	public class TutorialBridge : Bridge
	{
		/// <summary>
		/// All tutorial events carry UITutorialEventArgs. Each handler reads only the fields set
		/// for that event, such as TutorialId, ViewId or ActionId.
		/// </summary>
		public delegate void TutorialEventHandler(object	sender, UITutorialEventArgs args);

		public event TutorialEventHandler TutorialIngameBegin;
		public event TutorialEventHandler TutorialFailed;
		public event TutorialEventHandler TutorialBegin;
		public event TutorialEventHandler TutorialEnd;
		public event TutorialEventHandler EnterView;
		public event TutorialEventHandler ExitView;
		public event TutorialEventHandler Action;
		public event TutorialEventHandler TutorialStarted;
		public event EventHandler ContextualTutorialBegin;

		/// <summary>
		/// This is false when no TutorialComponent was found at construction, or after Destroy has
		/// cleared the reference.
		/// </summary>
		public bool IsTutorialRunning			{ get { return _tutorialComponent != null && _tutorialComponent.IsTutorialRunning; } }

		public const float  DURATION_NONE						= -1;

		public const int    HUB_ID_MAIN							= 1;
		public const int    HUB_ID_SOCIAL_HUB					= 2;

		public const string EXIT_TYPE_CLICKANYWHERE				= "ClickAnywhere";
		public const string EXIT_TYPE_CLICKTARGET				= "ClickTarget";
		public const string EXIT_TYPE_LISTSELECT				= "ListSelect";
		public const string EXIT_TYPE_ENTERVIEW					= "EnterView";
		public const string EXIT_TYPE_EXITVIEW					= "ExitView";
		public const string EXIT_TYPE_TIMEOUT					= "Timeout";
		public const string EXIT_TYPE_ACTION					= "Action";

		public const string TEXT_POSITION_TOP					= "Top";
		public const string TEXT_POSITION_MIDDLE				= "Middle";
		public const string TEXT_POSITION_BOTTOM				= "Bottom";

		public const string REDIRECTION_TYPE_GO					= "Go";
		public const string REDIRECTION_TYPE_YESNO				= "YesNo";

		public string CurrentTutorialId {
			get;
			set;
		}

		/// <summary>
		/// The top of ViewStack is the view opened most recently. UNASSIGNED_ID is returned when no
		/// view is open.
		/// </summary>
		public string CurrentViewId {
			get {
				if (ViewStack.Count > 0) {
					return ViewStack[ViewStack.Count - 1];
				}

				return UNASSIGNED_ID;
			}
		}

		public List<string> ViewStack { get; set; } = new List<string>();

		public Dictionary<string, TutorialTarget>		Targets					{ get { return _targets; } }
		public List<DisplayObject>						ExceptionTargets		{ get { return _exceptionTargets; } }

		[Debug("Tutorial")]
		public static bool IsTutoDebugMode { get; set; }

		private TutorialComponent						_tutorialComponent;
		private Dictionary<string, TutorialTarget>		_targets;
		private List<DisplayObject>						_exceptionTargets;

		/// <summary>
		/// Create tutorial bridge.
		/// </summary>
		/// <param name="root">Ui root manager.</param>
		public TutorialBridge(RootManager root) : base(root)
		{
			// This may be null. Every use of _tutorialComponent in the constructor and Destroy is
			// guarded, but the public end, side-step and view methods dereference it directly.
			_tutorialComponent			= Stage.World.GetGlobalComponent<TutorialComponent>();
			
			if (_tutorialComponent != null)
			{
				// Repeat and begin share one handler, so a repeated tutorial is announced to the
				// menus as a fresh TutorialBegin.
				_tutorialComponent.TutorialBeginEvent += TutorialBeginHandler;
				_tutorialComponent.TutorialRepeatEvent += TutorialBeginHandler;
				_tutorialComponent.TutorialEndedEvent += TutorialEndedHandler;
				_tutorialComponent.TutorialRunSideStepEvent += TutorialIngameStepHandler;
				_tutorialComponent.TutorialFailureEvent += TutorialFailureHandler;
				_tutorialComponent.TutorialReconnectionEvent += TutorialReconnectionHandler;
			}

			_targets = new Dictionary<string, TutorialTarget>();
			_exceptionTargets = new List<DisplayObject>();
		}

		/// <summary>
		/// Unsubscribes from the component and from every exception target. This stops this bridge
		/// from being kept alive or called after it is destroyed.
		/// </summary>
		public override void Destroy()
		{
			if (_tutorialComponent != null)
			{
				_tutorialComponent.TutorialBeginEvent -= TutorialBeginHandler;
				_tutorialComponent.TutorialRepeatEvent -= TutorialBeginHandler;
				_tutorialComponent.TutorialEndedEvent -= TutorialEndedHandler;
				_tutorialComponent.TutorialRunSideStepEvent -= TutorialIngameStepHandler;
				_tutorialComponent.TutorialFailureEvent -= TutorialFailureHandler;
				_tutorialComponent.TutorialReconnectionEvent -= TutorialReconnectionHandler;
			}

			_tutorialComponent = null;

			_targets.Clear();
			
			// The handlers are detached before the list is cleared, because a cleared list no
			// longer holds the objects to detach from.
			foreach (DisplayObject target in _exceptionTargets)
			{
				target.RemovedFromStage -= ExceptionTargetRemovedHandler;
			}

			_exceptionTargets.Clear();

			base.Destroy();
		}

		/// <summary>
		/// Exception target removed from display hierarchy. Unregister it from exceptions.
		/// </summary>
		private void ExceptionTargetRemovedHandler(object sender, EventArgs e)
		{
			DisplayObject obj = sender as DisplayObject;
			UnregisterExceptionTarget(obj);
		}

		private void TutorialBeginHandler(object sender, TutorialEventArgs e)
		{
			// The component is fetched again from the world here instead of using the cached
			// field. A tutorial with no data, or one arriving while tutorials are disabled, is
			// ignored.
			if (!Stage.World.GetGlobalComponent<TutorialComponent>().IsTutorialEnabled || null == e.Tdata)
			{
				return;
			}

			DispatchTutorialBegin(e.Tdata);
		}

		private void DispatchTutorialBegin(TutorialData tdata)
		{
			UITutorialEventArgs utea = new UITutorialEventArgs();
			utea.TutorialVO = CreateTutorialVO(tdata);
			utea.TutorialId = tdata.Id;

			// CurrentTutorialId is set only after listeners run. During TutorialBegin it still
			// holds the previous tutorial's id.
			TutorialBegin?.Invoke(this, utea);
			CurrentTutorialId = tdata.Id;
		}

		/// <summary>
		/// Dispatch the contextual tutorial begin event to be handled by systems that depend on the bridge.
		/// </summary>
		private void DispatchContextualTutorialBegin()
		{
			ContextualTutorialBegin?.Invoke(this, new EventArgs());
		}

		private void TutorialEndedHandler(object sender, TutorialEventArgs e)
		{
			UITutorialEventArgs utea = new UITutorialEventArgs();
			utea.TutorialId = e.Tdata?.Id;
			TutorialEnd?.Invoke(this, utea);
		}

		/// <summary>
		/// Dispatch an ingame tutorial to start playing.
		/// </summary>
		private void TutorialIngameStepHandler(object sender , TutorialEventArgs e)
		{
			// Without data there is nothing to build a step list from, so side steps are dropped.
			if (null == e.Tdata)
			{
				return;
			}

			UITutorialEventArgs utea = new UITutorialEventArgs();
			utea.TutorialVO = CreateTutorialVO(e.Tdata);
			utea.TutorialId = e.Tdata?.Id;
			// Set after CreateTutorialVO, because the VO constructor leaves IsSideStep false.
			utea.TutorialVO.IsSideStep = true;
			TutorialIngameBegin?.Invoke(this, utea);
		}

		/// <summary>
		/// The handler for the failure event that comes from the tutorial component
		/// </summary>
		private void TutorialFailureHandler(object sender , TutorialEventArgs e)
		{
			// Only the id is sent, and it is null when the event has no data.
			UITutorialEventArgs utea = new UITutorialEventArgs();
			utea.TutorialId = e.Tdata?.Id;
			TutorialFailed?.Invoke(this, utea);
		}

		/// <summary>
		/// Order matters here. The current tutorial is ended under its old id, pending redirections
		/// are cleared outside the metagame, the new tutorial is begun, and then the alert is
		/// shown.
		/// </summary>
		private void TutorialReconnectionHandler(object sender, TutorialEventArgs e)
		{
			UITutorialEventArgs utea = new UITutorialEventArgs();
			utea.TutorialId = CurrentTutorialId;
			TutorialEnd?.Invoke(this, utea);

			if (Root.Environment != RootManager.EnvironmentTypes.Metagame)
			{
				Root.ClearPendingRedirections();
			}

			if (Stage.World.GetGlobalComponent<TutorialComponent>().IsTutorialEnabled && null != e.Tdata)
			{
				DispatchTutorialBegin(e.Tdata);
			}

			// The alert is made an exception target so that the tutorial's input blocking does not
			// catch clicks on it. The callback removes it again.
			RegisterExceptionTarget(Root.GetControl<GenericAlert>());

			// The tutorial data is passed as the alert's parameter. The callback reads it back as
			// args.Params to decide whether to re-enter the main menu.
			Root.GetControl<SystemAlert>().Alert("tutorial.reconnection_body", "tutorial.reconnection_title",
			"menu.common_btn_ok", "menu.common_btn_cancel", TutorialReconnectionCallback, false, false, null, e.Tdata, true, true);
		}

		/// <summary>
		/// Outside the metagame the hub is reloaded. Inside it, menus are popped back to the root
		/// and, if needed, "menu_main" is re-entered so the tutorial can match its first view.
		/// </summary>
		private void TutorialReconnectionCallback(object sender, PopUpAnswer args)
		{
			UnregisterExceptionTarget(Root.GetControl<GenericAlert>());
			Root.GetControl<GenericAlert>().Flush();
			Root.GetControl<Controls.Throbber.Throbber>().Flush();

			if (Root.Environment != RootManager.EnvironmentTypes.Metagame)
			{
				Root.GetBridge<GameplayBridge>().LoadHUB();
			}
			else
			{
				Root.MenuStack.PopAllAbove(Root.RootClass);

				if (Stage.World.GetGlobalComponent<TutorialComponent>().IsTutorialEnabled && null != args.Params)
				{
					DispatchEnterView("menu_main");
				}
			}
		}

		/// <summary>
		/// Start tutorial.
		/// </summary>
		public void StartTutorial()
		{
			// The throbber is skipped in the editor. _StartTutorial still calls TransactionEnd for
			// "InitTuto" either way.
			if (!MainLoop.IsEditor)
			{
				Root.GetControl<Throbber>().TransactionBegin("InitTuto", null, true);
			}
	
			// The wait runs as an async loop on the world context, checking every 50 ms. It stops
			// when the profile reports TutorialReady, the stage is gone, or the level is
			// cancelled.
			Stage.World.Context.Post( async (x) =>
			{
				// wait until the profile is initialized or stage is destroyed
				while ( Stage != null && !Stage.World.LevelCancellationToken.IsCancellationRequested && ! ( Profile?.TutorialReady ?? false ) )
				{
					await Task.Delay( 50 );
				}

				// After a cancel the start still runs if the stage exists. It is posted again with
				// a delay so it runs on a later context pass.
				if ( Stage != null )
					Stage.World.Context.DelayedPost( state => _StartTutorial(), null );
			}, null );
		}

		public void _StartTutorial()
		{
			if (null != _tutorialComponent)
			{
				_tutorialComponent.StartTutorial();
				TutorialStarted?.Invoke(this, new UITutorialEventArgs() );
			}

			// Always ends the "InitTuto" transaction, even when no component exists, so the
			// throbber never stays up.
			Root.GetControl<Throbber>().TransactionEnd("InitTuto");
		}

		/// <summary>
		/// Get tutorial data.
		/// </summary>
		/// <returns>List of tutorial data.</returns>
		private List<TutorialData> GetTutorials()
		{
			return _tutorialComponent.Tutos;
		}

		/// <summary>
		/// Create tutorial from data VO.
		/// </summary>
		/// <returns>Tutorial vo.</returns>
		/// <param name="data">Tutorial data.</param>
		private TutorialVO CreateTutorialVO(TutorialData data)
		{
			TutorialVO vo = new TutorialVO(data);

			// The lifted comparison is false when any link in the chain is null. In that case the
			// loop does not run and the VO has no steps.
			for (int i = 0; i < data?.TutorialDef?.TutorialDataList?.Count; i++)
			{
				StepVO step = CreateStepVO(data.TutorialDef.TutorialDataList[i]);
				// StepIndex is the position in TutorialDataList, so steps keep their definition
				// order.
				step.StepIndex = i;
				step.TutorialID = data.Id;
				vo.Steps.Add(step);
			}

			return vo;
		}

		/// <summary>
		/// Create step VO from tutorial data.
		/// </summary>
		/// <returns>Step VO.</returns>
		/// <param name="defData">Tutorial step data.</param>
		private StepVO CreateStepVO(TutorialDefData defData)
		{
			StepVO vo = new StepVO(defData);

			// Only UI commands carry rewards. Other steps leave Rewards null, because StepVO
			// creates the list only for UICmd.
			if (defData != null && defData is UICmd)
			{
				UICmd uiCmd = defData as UICmd;
				InventoryBridge inventoryBridge = Root.GetBridge<InventoryBridge>();

				foreach (LevelRewardData rewardData in uiCmd.RewardsTableList)
				{
					vo.Rewards.Add(new RewardVO(rewardData, inventoryBridge, true));
				}
			}

			return vo;
		}

		public TutorialVO GetTutorialById(string tutorialId)
		{
			List<TutorialData> tutorials = GetTutorials();

			foreach (TutorialData data in tutorials)
			{
				if (data.Id == tutorialId)
				{
					return CreateTutorialVO(data);
				}
			}

			// An unknown id returns an empty VO with a null Id, not null.
			return new TutorialVO();
		}

		public TutorialTarget GetTargetById(string targetID)
		{
			if (string.IsNullOrEmpty(targetID))
			{
				return null;
			}

			// A null or empty id returns null before any dictionary lookup.
			return _targets.GetValueOrDefault(targetID, null);
		}

		public void EndTutorial(string id, bool success = true)
		{
			_tutorialComponent.CompletedTuto(id, success);
		}

		public void EndTutorialSideStep(string id)
		{
			_tutorialComponent.CompleteTutorialSideBlock(id);
		}

		public void CancelContextualTutorial()
		{
			TutorialComponent.JustEndIt();
		}


		/// <summary>
		/// Skip remaining tutorials.
		/// </summary>
		public void SkipTutorial()
		{
			TutorialComponent.CompleteRemainingTutorial();
		}

		/// <summary>
		/// Notify the tutorial component that a view was opened.
		/// </summary>
		/// <param name="viewId">The view Id.</param>
		public void NotifyEnterView(string viewId)
		{
			if (_tutorialComponent.OnMenuOpen(viewId))
			{
				// On "menu_victory_complete", a contextual tutorial is announced only under
				// RootAction. OnMenuOpen has still been called.
				if(viewId == "menu_victory_complete" && !(Root is RootAction))
				{
					return;
				}

				DispatchContextualTutorialBegin();
			}

			if (viewId == "menu_defeat")
			{
				_tutorialComponent.OnDeadScreen(GameplayBridge.LevelType, GameplayBridge.MissionID, GameplayBridge.ScenarioID);
			}
		}

		/// <summary>
		/// Tells the bridge that a new menu was opened.
		/// Dispatches an event that allows the tutorial view controller to
		/// begin the corresponding tutorial (if there is one).
		/// </summary>
		public void DispatchEnterView(string viewId, bool notifyComponent = true)
		{
			// The view is pushed before anything is notified, so CurrentViewId already names it
			// for the listeners.
			ViewStack.Add(viewId);
			if (notifyComponent)
			{
				NotifyEnterView(viewId);
			}

			UITutorialEventArgs utea = new UITutorialEventArgs();
			utea.ViewId = viewId;
			EnterView?.Invoke(this, utea);
		}

		/// <summary>
		/// Tells the bridge that a menu was closed.
		/// Dispatches an event that allows the tutorial view controller to
		/// end the tutorial for that menu if there is one active.
		/// </summary>
		public void DispatchExitView(string viewId)
		{
			// Removes the first match only. If a view id was entered twice, one copy stays on the
			// stack.
			ViewStack.Remove(viewId);
			UITutorialEventArgs utea = new UITutorialEventArgs();
			utea.ViewId = viewId;
			ExitView?.Invoke(this, utea);
		}

		/// <summary>
		/// Tells the bridge that a certain action was triggered.
		/// Dispatches an event that allows the tutorial view controller to
		/// end the tutorial for that menu if it was waiting on that action.
		/// </summary>
		/// <param name="actionId">The action the tutorial was waiting on to end</param>
		public void DispatchAction(string actionId)
		{
			UITutorialEventArgs utea = new UITutorialEventArgs();
			utea.ActionId = actionId;
			Action?.Invoke(this, utea);
		}

		/// <summary>
		/// Register a target for tutorials. Target ID should match 'TargetID' field in tutorial definition.
		/// </summary>
		/// <param name="targetId">Target ID.</param>
		/// <param name="target">Target display object.</param>
		/// <param name="offsetX">Target base's x offest.</param>
		/// <param name="offsetY">Target base's y offest.</param>
		public void RegisterTarget(string targetId, DisplayObject target, float offsetX = 0, float offsetY = 0, object setupParam = null)
		{
			RegisterTarget(targetId, target, offsetX, offsetY, Rectangle.Invalid, setupParam);
		}

		/// <summary>
		/// Register a target for tutorials. Target ID should match 'TargetID' field in tutorial definition.
		/// </summary>
		/// <param name="targetId">Target ID.</param>
		/// <param name="target">Target display object.</param>
		/// <param name="offsetX">Target base's x offest.</param>
		/// <param name="offsetY">Target base's y offest.</param>
		/// <param name="maskBounds">The target's bounds to use to place mask around.</param>
		public void RegisterTarget(string targetId, DisplayObject target, float offsetX, float offsetY, Rectangle maskBounds, object setupParam = null)
		{
			// The first registration for an id wins. Later calls with the same id are ignored, not
			// replaced.
			if (GetTargetById(targetId) != null)
			{
				return;
			}

			TutorialTarget tgt =  new TutorialTarget(targetId, target);

			tgt.OffsetX = offsetX;
			tgt.OffsetY = offsetY;
			tgt.MaskBounds = maskBounds;
			tgt.SetupParam = setupParam;

			RegisterTarget(tgt);
		}

		/// <summary>
		/// Register a target for tutorials.
		/// </summary>
		/// <param name="target">Target data.</param>
		public void RegisterTarget(TutorialTarget target)
		{
			if (GetTargetById(target.Id) != null)
			{
				return;
			}

			// This is never reached for an existing id, because the check above already returned.
			if (_targets.ContainsKey(target.Id))
			{
				UnregisterTarget(target.Id);
			}

			_targets.Add(target.Id, target);

			// In debug mode the target id is drawn over containers to help place steps.
			if (IsTutoDebugMode && target.DisplayObject is DisplayObjectContainer)
			{
				CreateTargetDebugText(target.Id, target.DisplayObject as DisplayObjectContainer);
			}
		}

		/// <summary>
		/// Unregister a target that was previosly registered.
		/// </summary>
		/// <param name="targetId">Target ID.</param>
		public void UnregisterTarget(string targetId)
		{
			if (GetTargetById(targetId) == null)
			{
				return;
			}

			_targets.Remove(targetId);
		}

		/// <summary>
		/// Register an object as an exception. It is unregistered automatically
		/// when removed from the stage.
		/// </summary>
		/// <param name="target">Target.</param>
		public void RegisterExceptionTarget(DisplayObject target)
		{
			// Duplicates are ignored, so the RemovedFromStage handler is attached at most once per
			// object.
			if (_exceptionTargets.Contains(target))
			{
				return;
			}

			_exceptionTargets.Add(target);
			target.RemovedFromStage += ExceptionTargetRemovedHandler;
		}

		/// <summary>
		/// Unregister a tutorial exception.
		/// </summary>
		/// <param name="target">Target.</param>
		public void UnregisterExceptionTarget(DisplayObject target)
		{
			if ( !_exceptionTargets.Contains(target))
			{
				return;
			}

			_exceptionTargets.Remove(target);
			target.RemovedFromStage -= ExceptionTargetRemovedHandler;
		}

		/// <summary>
		/// Check a display object is within an exception object's scope.
		/// </summary>
		/// <param name="target">Tested object.</param>
		/// <returns>TRUE if the tested object is within an exception object's scope.</returns>
		public bool IsTargetException(DisplayObject target)
		{

			foreach(DisplayObject exceptionTarget in _exceptionTargets)
			{
				// An object counts as an exception when it is an exception target itself or any
				// descendant of one.
				if (exceptionTarget == target || DisplayObjectUtilities.IsDisplayObjectChildOf(target, exceptionTarget))
				{
					return true;
				}
			}

			return false;
		}

		public void TutorialChangePlayerName(string playerName, Action<PlayerProfileComponent.ChangePlayerNameResponse> callback = null)
		{
			Profile.ChangePlayername(playerName, true, callback);
		}

		public void DebugDispatchTutorialBegin(string tutorialId)
		{
			UITutorialEventArgs utea = new UITutorialEventArgs();
			utea.TutorialId = tutorialId;
			TutorialBegin?.Invoke(this, utea);
		}

		public void DebugDispatchTutorialEnd(string tutorialId)
		{
			UITutorialEventArgs utea = new UITutorialEventArgs();
			utea.TutorialId = tutorialId;
			TutorialEnd?.Invoke(this, utea);
		}

		private void CreateTargetDebugText(string targetId, DisplayObjectContainer target)
		{
			// The centre is taken in the target's own space, because the label is added as the
			// target's child.
			Vector2 bounds = target.GetBounds(target).Center;

			TextBase tf = new TextBase();
			tf.Name = "tf_tutoDebugText";
			tf.Width = 500;
			tf.FontName = "Roboto";
			tf.FontSize = 20;
			tf.TextColor = 0xFF0000;
			tf.Text = targetId;
			// Width starts at 500 so the text measures unwrapped, then shrinks to fit. For
			// example, a text width of 90 gives a width of 100, and the label's X becomes centre −
			// 50.
			tf.Width = tf.TextWidth + 10;
			tf.X = bounds.X - tf.Width * 0.5f;
			tf.Y = bounds.Y - 15;
			tf.MouseEnabled = false;

			target.AddChild(tf);

			Sprite mc = Draw.DrawRectangle(tf.Width, tf.Height, 0xFFFFFF);
			mc.Name = "mc_tutoDebugBg";
			mc.X = tf.X;
			mc.Y = tf.Y - tf.Height * 0.5f + 3;
			mc.MouseEnabled = false;
			mc.MouseChildren = false;

			// Inserted at the label's index, which pushes the label up one, so the background
			// draws beneath it.
			target.AddChildAt(mc, target.GetChildIndex(tf));
		}
	}
}
