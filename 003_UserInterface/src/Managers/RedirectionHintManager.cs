/*
 * Guides the player through a chain of on-screen steps by highlighting one target at a time and
 * waiting for that step's exit condition before moving on. BeginRedirection loads the steps, and
 * ResolveRedirectionStack takes the next one, starts watching stage touches and schedules
 * DisplayHint after a delay. DisplayHint finds the target through the tutorial bridge, shows the
 * highlight and subscribes the handler for the step's exit type, which calls
 * ResolveRedirectionStack again. A missing target, a touch away from the target or an exhausted
 * chain ends everything through ClearAllRedirections.
 */
#region

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Controls.Tutorial;
using UserInterface.Utilities;

#endregion

namespace UserInterface.Managers
{
	public class RedirectionHint
	{
		public RedirectionHint(string targetID, string exitType = null, string exitParam = null, int listIndex = -1, int delay = 0)
		{
			if(exitType == null)
			{
				// Without an explicit exit type, a non-negative list index means waiting for that
				// list item to be selected, otherwise a tap on the target. For example, listIndex
				// 2 gives ListSelect and -1 gives ClickTarget.
				exitType = listIndex < 0 ? "ClickTarget" : "ListSelect";
			}
			TargetID = targetID;
			ExitType = exitType;
			ExitParam = exitParam;
			ListIndex = listIndex;
			Delay = delay;
		}

		public string TargetID { get; set; }
		public string ExitType { get; set; }
		public object ExitParam { get; set; }
		public int ListIndex { get; set; }
		public int Delay { get; set; }
	}

	[FastAccess]
	public class RedirectionHintManager : ContainerBase
	{
		public TutorialHighlight mc_highlight;

		public RedirectionHintManager()
		{
			mc_highlight = new TutorialHighlight();
			mc_highlight.Name = "mc_highlight";
			AddChild(mc_highlight);
		}

		protected override void Destroy()
		{
			base.Destroy();
			ClearAllRedirections();
		}

		public List<RedirectionHint> RedirectionStack { get; private set; }

		public RedirectionHint CurrentRedirection { get; private set; }

		public TutorialHighlightTarget CurrentTarget { get; private set; }

		public bool HasExitCondition { get; set; }

		[SuppressMessage("ReSharper", "ParameterHidesMember")]
		public void BeginRedirection(params RedirectionHint[] steps)
		{
			// Does nothing while the tutorial runs, and tears down any earlier chain so only one
			// set of handlers is live.
			if(Root.GetBridge<TutorialBridge>().IsTutorialRunning)
			{
				return;
			}

			if(RedirectionStack != null)
			{
				ClearAllRedirections();
			}

			RedirectionStack = steps.ToList();
			ResolveRedirectionStack();
			Show();
		}

		private void ResolveRedirectionStack()
		{
			// Runs before CurrentRedirection is replaced because unsubscribing the list condition
			// looks the target up by the current step's TargetID.
			ClearCurrentRedirection();

			CurrentRedirection = RedirectionStack.Shift();
			// A null step means the chain is used up, which ends the redirection.
			if(CurrentRedirection == null)
			{
				ClearAllRedirections();
				return;
			}

			// Waits at least 350, so a Delay of 0 becomes 350 and 1000 stays 1000. The shared
			// token lets ClearAllRedirections cancel a pending display.
			Tween.DelayedCall(CurrentRedirection.Delay > 350 ? CurrentRedirection.Delay : 350, DisplayHint, null, _cancellationToken);

			// Stage touches are watched from here on, so a tap elsewhere can end the chain.
			Stage.TouchBegin += StageTouchHandler;
			Stage.TouchMove += StageTouchMoveHandler;
			Stage.TouchHold += StageTouchHandler;
		}

		private void DisplayHint(object param)
		{
			if(Stage == null || Root == null)
			{
				return;
			}
			CurrentTarget = GetTarget();
			if(CurrentTarget?.DisplayObject == null)
			{
				ClearAllRedirections();
				return;
			}

			mc_highlight.SetPosition(CurrentTarget);
			mc_highlight.Show();

			switch(CurrentRedirection.ExitType)
			{
				case "ClickTarget":
					HasExitCondition = true;
					(CurrentTarget.DisplayObject as Sprite).TouchEnd += ConditionClickTarget;
					break;
				case "ListSelect":
					HasExitCondition = true;
					RegisterListCondition();
					break;
				case "EnterView":
					HasExitCondition = true;
					Root.GetBridge<TutorialBridge>().EnterView += ConditionEnterView;
					break;
				default:
					// With no exit condition, the next stage touch begin or hold ends the
					// redirection, even when it lands on the target.
					HasExitCondition = false;
					break;
			}
		}

		private void StageTouchHandler(object sender, TouchEventArgs touchEvent)
		{
			// Touches on the target or any of its children pass through, so the step's own handler
			// can advance.
			if(!HasExitCondition || touchEvent.Target != CurrentTarget?.DisplayObject && !DisplayObjectUtilities.IsDisplayObjectChildOf(touchEvent.Target as DisplayObject, CurrentTarget?.DisplayObject))
			{
				ClearAllRedirections();
			}
		}

		private void StageTouchMoveHandler(object sender, TouchEventArgs touchEvent)
		{
			mc_highlight?.Hide();
		}

		private void ConditionClickTarget(object sender, TouchEventArgs touchEvent)
		{
			ResolveRedirectionStack();
		}

		private void ConditionListSelect(object sender, ListViewItemEventArgs e)
		{
			// Only the item whose index equals the step's ListIndex advances; other selections
			// keep the hint up.
			if(e.ItemIndex == CurrentRedirection?.ListIndex)
			{
				UnregisterListCondition();
				ResolveRedirectionStack();
			}
		}

		private void ConditionEnterView(object sender, UITutorialEventArgs args)
		{
			if(args.ViewId == CurrentRedirection?.ExitParam as string)
			{
				Root.GetBridge<TutorialBridge>().EnterView -= ConditionEnterView;
				ResolveRedirectionStack();
			}
		}

		private void RegisterListCondition()
		{
			var target = Root.GetBridge<TutorialBridge>().GetTargetById(CurrentRedirection.TargetID);
			if(target.DisplayObject is ListBase)
			{
				(target.DisplayObject as ListBase).ItemSelect += ConditionListSelect;
			}
			else if(target.DisplayObject is ScrollableListBase)
			{
				(target.DisplayObject as ScrollableListBase).ItemSelect += ConditionListSelect;
			}
		}

		private void UnregisterListCondition()
		{
			var target = Root?.GetBridge<TutorialBridge>()?.GetTargetById(CurrentRedirection?.TargetID);
			if(target == null)
			{
				return;
			}
			if(target.DisplayObject is ListBase)
			{
				(target.DisplayObject as ListBase).ItemSelect -= ConditionListSelect;
			}
			else if(target.DisplayObject is ScrollableListBase)
			{
				(target.DisplayObject as ScrollableListBase).ItemSelect -= ConditionListSelect;
			}
		}

		public void ClearAllRedirections()
		{
			// A fresh token replaces the invoked one, so delayed calls scheduled by a later
			// BeginRedirection are not cancelled from the start.
			if(!_cancellationToken.HasBeenInvoked)
			{
				_cancellationToken.Invoke();
				_cancellationToken = new TweenCancellationToken();
			}
			mc_highlight.Hide();
			ClearCurrentRedirection();

			CurrentTarget = null;
			CurrentRedirection = null;

			RedirectionStack = null;

			Hide();
		}

		private void ClearCurrentRedirection()
		{
			if(Stage == null || Root == null)
			{
				return;
			}
			mc_highlight?.Hide();
			Stage.TouchBegin -= StageTouchHandler;
			Stage.TouchHold -= StageTouchHandler;
			Stage.TouchMove -= StageTouchMoveHandler;
			// Past this point, all three condition handlers are removed because any one of them
			// may have been added for this step's exit type.
			if(CurrentRedirection == null || CurrentTarget?.DisplayObject == null)
			{
				return;
			}
			(CurrentTarget.DisplayObject as Sprite).TouchEnd -= ConditionClickTarget;
			Root.GetBridge<TutorialBridge>().EnterView -= ConditionEnterView;
			UnregisterListCondition();
			CurrentTarget = null;
		}

		private TutorialHighlightTarget GetTarget()
		{
			if(CurrentRedirection == null)
			{
				return null;
			}
			var target = new TutorialHighlightTarget(Root.GetBridge<TutorialBridge>()?.GetTargetById(CurrentRedirection.TargetID));
			if(target?.DisplayObject is ScrollableListBase)
			{
				var list = target.DisplayObject as ScrollableListBase;
				if(CurrentRedirection.ListIndex >= 0)
				{
					target.DisplayObject = list.GetItemByDataIndex(CurrentRedirection.ListIndex);
				}
				else
				{
					// A negative ListIndex counts from the end, so -1 with 5 items picks data
					// index 4.
					target.DisplayObject = list.GetItemByDataIndex(list.ItemCount + CurrentRedirection.ListIndex);
				}
			}
			else if(target?.DisplayObject is ListBase)
			{
				var list = target.DisplayObject as ListBase;
				if(CurrentRedirection.ListIndex >= 0)
				{
					target.DisplayObject = list.GetItemByDataIndex(CurrentRedirection.ListIndex);
				}
				else
				{
					target.DisplayObject = list.GetItemByDataIndex(list.ItemCount + CurrentRedirection.ListIndex);
				}
			}
			return target;
		}
	}
}
