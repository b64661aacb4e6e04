/*
 * A marker on the adventure map sits at the Bezier point of its second node and can be dragged
 * while editing. It reads and changes menu state only through delegates that its owner sets, and
 * Destroy clears them. A touch in the EDIT_IDLE state starts a drag by hooking stage-level move
 * and end captures. Moves place the marker under the finger. Ending the touch unhooks those
 * captures and, if the state is then EDIT_NODE_MOVING_RUN, returns to idle and asks for the
 * pathways to be updated. Its hit area is the bounds of a centered background asset.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls;
using UserInterface.Assets;

namespace UserInterface.Menus.SOLO.Adventure
{
	internal class AdventureMapPathway : ContainerBase
	{
		AssetBase mc_pivot;

		internal GetCurrentMenuState GetCurrentMenuState { get; set; }
		internal UpdateMenuState UpdateMenuState { get; set; }
		internal UpdatePathways UpdatePathways { get; set;}
		
		public ScenarioVO ScenarioVO { get; set; }
		public MissionVO MissionVO { get; set; }
		public AdventureMapVO AdventureMapVO { get; set; }
		public AdventureMapNodeVO FirstAdventureMapNodeVO { get; set; }
		public AdventureMapNodeVO SecondAdventureMapNodeVO { get; set; }
		public DifficultyVO DifficultyVO { get; set; }

		[DuplicateModify]
		public AdventureMapPathway()
		{
		}

		[DuplicateModify]
		protected override void Init()
		{
			base.Init();
			
			mc_pivot = new AssetBase(UserInterface.Assets.commonBackgrounds.background_notification);
			mc_pivot.Name = "mc_pivot";
			// Centering the pivot on the origin (a width of 120 gives X = -60) makes the
			// container's X and Y the marker's middle.
			mc_pivot.X = mc_pivot.Width * -0.5f;
			mc_pivot.Y = mc_pivot.Height * -0.5f;
			mc_content.AddChild(mc_pivot);
		}
		
		protected override void Destroy()
		{
			GetCurrentMenuState = null;
			UpdateMenuState = null;
			UpdatePathways = null;
			base.Destroy();
		}

		protected override void RegisterEventListeners()
		{
			base.RegisterEventListeners();
			
			TouchBegin += TouchBeginHandler;
		}

		protected override void UnregisterEventListeners()
		{
			base.UnregisterEventListeners();
			
			// The stage captures are removed here as well, so a drag still running when listeners
			// are removed leaves no handlers attached.
			Stage.CaptureTouchMove -= StageTouchMoveHandler;
			Stage.CaptureTouchEnd -= StageTouchEndHandler;
			TouchBegin -= TouchBeginHandler;
		}
		
		private void TouchBeginHandler(object sender, TouchEventArgs touchEvent)
		{
			if (GetCurrentMenuState?.Invoke() == AdventureMenuState.EDIT_IDLE)
			{
				// The stage captures are attached only in this state, so touches at other times
				// never move the marker.
				UpdateMenuState?.Invoke(AdventureMenuState.EDIT_NODE_MOVING_START, null);
				Stage.CaptureTouchMove += StageTouchMoveHandler;
				Stage.CaptureTouchEnd += StageTouchEndHandler;
			}
		}
		
		private void StageTouchMoveHandler(object sender, TouchEventArgs touchEvent)
		{
			// The stage position is converted into the parent's coordinates because X and Y are
			// relative to the parent.
			Vector2 localPos = Parent.GlobalToLocal(touchEvent.StagePos);
			X = localPos.X;
			Y = localPos.Y;
		}
		
		private void StageTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Detaching first ensures each touch begin leaves one pair of handlers, whichever
			// state follows.
			Stage.CaptureTouchMove -= StageTouchMoveHandler;
			Stage.CaptureTouchEnd -= StageTouchEndHandler;
			// If the state is still EDIT_NODE_MOVING_START, or anything other than
			// EDIT_NODE_MOVING_RUN, the captures are dropped without resetting state or updating
			// pathways.
			if (GetCurrentMenuState?.Invoke() == AdventureMenuState.EDIT_NODE_MOVING_RUN)
			{
				UpdateMenuState?.Invoke(AdventureMenuState.EDIT_IDLE, null);
				UpdatePathways?.Invoke();
			}
		}

		public override void Show()
		{
			base.Show();
			RefreshDisplay();
		}

		private void RefreshDisplay()
		{
			// Without both values the position and HitRect are left as they were.
			if (SecondAdventureMapNodeVO != null && MissionVO != null)
			{
				X = SecondAdventureMapNodeVO.BezierX;
				Y = SecondAdventureMapNodeVO.BezierY;
				// The pivot bounds, measured in this container's own space, become the hit area
				// that UpdateLocalBounds reports.
				HitRect = mc_pivot.GetBounds(this);
			}
		}

		public override Rectangle UpdateLocalBounds()
		{
			return HitRect;
		}
	}
}
