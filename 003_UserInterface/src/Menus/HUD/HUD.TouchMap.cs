/*
 * Builds the HUD widgets for the current game mode and keeps a touch map: a layer of invisible
 * HUDTouchZone hit areas, each paired in _touchMap with a HUD element, that catches touches and
 * forwards them to that element. RegisterTouchMapTarget sizes a zone to its target's bounds and
 * reuses the zone if the target already has one. MappedTouchHandler drops touches the target
 * should not get and relays the rest by event type. SetTouchMapVisibility switches input between
 * the zone layer and Root's own hit testing, so only one path handles touches at a time.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Utilities;
using UserInterface.Controls.CommonButtons;
using Ixtarex.Engine.UI.Diagnostics;

namespace UserInterface.Menus.HUD
{
	public partial class HUD : MenuBase, IFastAccess
	{
		private void AddSpecificGameModeUIs()
		{
			if( _potionManagerComponent.CanUsePotions )
			{
				btn_potion = new HUDPotionButton();
				btn_potion.Name = "btn_potion";
				btn_potion.Multitouch = InteractiveObject.MultitouchMode.EVERYWHERE;
				// The right camera offset is added once, plus 30 more whenever it is positive: an
				// offset of 44 gives 100 + 44 + 30 = 174, and an offset of 0 gives 100.
				btn_potion.HPadding = 100 + IphonexRightCameraOffset + ( IphonexRightCameraOffset > 0 ? 30 : 0);
				btn_potion.VPadding = 570;
				btn_potion.HAnchor = Control.HAnchorType.Right;
				btn_potion.VAnchor = Control.VAnchorType.Bottom;
				btn_potion.UpdateLayout();
				mc_inputsHolder.AddChild( btn_potion );
				btn_potion.Show();

				// The stock is looked up by the health potion type's name string.
				int CurrentPotionAmount = _potionManagerComponent.GetCurrentPotionAmount(Boon.BoonType.HealthPotion.ToString());

				btn_potion.Quantity = CurrentPotionAmount;
			}

			// Each listed mode adds at most one progress widget. Modes that are not listed get
			// none.
			switch( _gameMode )
			{
				case Game.GameMode.SINGLE_PLAYER_CAMPAIGN:
				case Game.GameMode.SAFE_ZONE:
				case Game.GameMode.GAUNTLET:
				case Game.GameMode.COMBAT_TRAINING:
					{
						mc_objectives = new HUDObjectives();
						mc_objectives.Name = "mc_objectives";
						mc_objectives.Objectives = _hudComponent.GetCurrentMissionObjectiveString();
						mc_objectives.HAnchor = Control.HAnchorType.Right;
						mc_objectives.VAnchor = Control.VAnchorType.Top;
						mc_objectives.VPadding = 150;
						mc_objectives.HPadding = IphonexRightCameraOffset;
						mc_objectives.UpdateLayout();
						mc_interfaceHolder.AddChild( mc_objectives );
						// Turning off mouse input lets touches pass through the panel to whatever
						// lies beneath it.
						mc_objectives.MouseChildren = mc_objectives.MouseEnabled = false;
						mc_objectives.Show();
					}
					break;
				case Game.GameMode.PRINCESS:
					{
						mc_objectives = new HUDObjectives();
						mc_objectives.Name = "mc_objectives";
						mc_objectives.Objectives = _hudComponent.GetCurrentMissionObjectiveString();
						mc_objectives.HAnchor = Control.HAnchorType.Right;
						mc_objectives.VAnchor = Control.VAnchorType.Top;
						mc_objectives.VPadding = 150;
						mc_objectives.HPadding = IphonexRightCameraOffset;
						mc_objectives.UpdateLayout();

						mc_interfaceHolder.AddChild( mc_objectives );
						mc_objectives.MouseChildren = mc_objectives.MouseEnabled = false;
						mc_objectives.Show();

						// PRINCESS pauses the timer and also adds a kill-race score anchored
						// top-left. Its padding is the negated Root.X, so a Root.X of 40 gives
						// -40.
						tf_timer.PauseTimer();

						mc_killRace = new HUDKillRaceScore();
						mc_killRace.Name = "mc_killRace";
						mc_killRace.HAnchor = Control.HAnchorType.Left;
						mc_killRace.VAnchor = Control.VAnchorType.Top;
						mc_killRace.HPadding = -Root.X;
						mc_killRace.VPadding = 0;
						mc_killRace.UpdateLayout();
						mc_killRace.MouseChildren = mc_killRace.MouseEnabled = false;

						mc_interfaceHolder.AddChild( mc_killRace );
					}
					break;
				case Game.GameMode.GAUNTLET_KILLCOUNT:
					{
						mc_killcount = new HUDKillCount();
						mc_killcount.Name = "mc_killcount";
						mc_killcount.Objectives = _hudComponent.GetCurrentMissionObjectiveString();
						mc_killcount.HAnchor = Control.HAnchorType.Right;
						mc_killcount.VAnchor = Control.VAnchorType.Top;
						mc_killcount.HPadding = IphonexRightCameraOffset;
						mc_killcount.VPadding = 150;
						mc_killcount.UpdateLayout();
						mc_killcount.MouseChildren = mc_killcount.MouseEnabled = false;

						mc_interfaceHolder.AddChild( mc_killcount );
					}
					break;

				case Game.GameMode.ESCORT_PRINCESS:
					{
						mc_escort = new HUDEscort();
						mc_escort.Name = "mc_escort";
						mc_escort.Objectives = _hudComponent.GetCurrentMissionObjectiveString();
						mc_escort.HAnchor = Control.HAnchorType.Right;
						mc_escort.VAnchor = Control.VAnchorType.Top;
						mc_escort.HPadding = IphonexRightCameraOffset;
						mc_escort.VPadding = 150;
						mc_escort.UpdateLayout();
						mc_escort.MouseChildren = mc_escort.MouseEnabled = false;

						mc_interfaceHolder.AddChild( mc_escort );
					}
					break;

				case Game.GameMode.CHASE:
					{
						mc_chaseBar = new HUDChaseBar();
						mc_chaseBar.Name = "mc_chaseBar";
						mc_chaseBar.Objectives = _hudComponent.GetCurrentMissionObjectiveString();
						mc_chaseBar.HAnchor = Control.HAnchorType.Right;
						mc_chaseBar.VAnchor = Control.VAnchorType.Top;
						mc_chaseBar.VPadding = 128;
						mc_chaseBar.HPadding = IphonexRightCameraOffset;
						mc_chaseBar.UpdateLayout();
						mc_chaseBar.MouseChildren = mc_chaseBar.MouseEnabled = false;

						mc_interfaceHolder.AddChild( mc_chaseBar );
					}
					break;
				case Game.GameMode.PREY:
					{
						// The prey bar is stored in the same mc_chaseBar field as the chase bar,
						// so code that uses that field reaches whichever of the two was created.
						mc_chaseBar = new HUDPreyBar();
						mc_chaseBar.Name = "mc_preyBar";
						mc_chaseBar.Objectives = _hudComponent.GetCurrentMissionObjectiveString();
						mc_chaseBar.HAnchor = Control.HAnchorType.Right;
						mc_chaseBar.VAnchor = Control.VAnchorType.Top;
						mc_chaseBar.HPadding = IphonexRightCameraOffset;
						mc_chaseBar.VPadding = 128;
						mc_chaseBar.UpdateLayout();
						mc_chaseBar.MouseChildren = mc_chaseBar.MouseEnabled = false;

						mc_interfaceHolder.AddChild( mc_chaseBar );
					}
					break;

				case Game.GameMode.CRYSTAL_DEFENCE:
					{
						mc_crystalDefence = new HUDDefence ();
						mc_crystalDefence.Name = "mc_crystalDefence";
						mc_crystalDefence.Objectives = _hudComponent.GetCurrentMissionObjectiveString();
						mc_crystalDefence.HAnchor = Control.HAnchorType.Right;
						mc_crystalDefence.VAnchor = Control.VAnchorType.Top;
						mc_crystalDefence.VPadding = 150;
						mc_crystalDefence.HPadding = IphonexRightCameraOffset;
						mc_crystalDefence.UpdateLayout();
						mc_crystalDefence.MouseChildren = mc_crystalDefence.MouseEnabled = false;

						mc_interfaceHolder.AddChild( mc_crystalDefence );
					}
					break;
				default:
					break;
			}
		}

		public override void OnBackKeyPress()
		{
			// Pausing happens only when the pause button is visible, no transition is running and
			// the game is not already paused. The handler is called with null sender and null
			// args.
			if (btn_pause.Visible && !IsInTransition && !HasBeenPaused)
			{
				PauseTouchEndHandler(null, null);
			}
		}

		/// <summary>
		/// A null target is ignored. If the target already has a zone, that zone is only moved and
		/// resized. Events are subscribed only when the zone is created, so repeated calls never
		/// dispatch twice, and ignoreBlocker takes effect only on that first call.
		/// </summary>
		public void RegisterTouchMapTarget( InteractiveObject target, bool ignoreBlocker = false )
		{
			if( target == null )
			{
				return;
			}
			// The bounds are taken in mc_touchMap's space, so they map straight onto the zone.
			// Bounds of (200, 50, 80, 40) put the zone at X=200, Y=50 with HitRect (0, 0, 80, 40).
			Rectangle bounds = target.GetBounds( mc_touchMap );

			// The zone is found by scanning for the target as a value, since the map is keyed by
			// zone.
			HUDTouchZone hitzone = _touchMap.FirstOrDefault ( x => x.Value == target ).Key;

			if( hitzone == null )
			{
				hitzone = new HUDTouchZone();
				hitzone.Name = target.Name + "_hitzone";
				hitzone.Multitouch = target.Multitouch;
				hitzone.IgnoreBlocker = ignoreBlocker;

				RegisterTouchEvents( hitzone );

				_touchMap.Add( hitzone, target );
			}
			hitzone.X = bounds.X;
			hitzone.Y = bounds.Y;
			hitzone.HitRect = new Rectangle( 0, 0, bounds.Width, bounds.Height );
			hitzone.UpdateWorldHitRect();
			mc_touchMap.AddChild( hitzone );
		}

		/// <summary>
		/// Removes the zone's handlers, its map entry and its display child. A target with no zone
		/// is a no-op.
		/// </summary>
		public void UnregisterTouchMapTarget( InteractiveObject target )
		{
			if( target == null )
			{
				return;
			}
			HUDTouchZone hitzone = _touchMap.FirstOrDefault ( x => x.Value == target ).Key;

			if( hitzone != null )
			{
				UnregisterTouchEvents( hitzone );
				_touchMap.Remove( hitzone );

				mc_touchMap.RemoveChild( hitzone );
			}
		}

		/// <summary>
		/// All seven touch types share one handler, which branches on the event type.
		/// </summary>
		protected void RegisterTouchEvents( HUDTouchZone hitzone )
		{
			hitzone.TouchBegin += MappedTouchHandler;
			hitzone.TouchEnd += MappedTouchHandler;
			hitzone.TouchHold += MappedTouchHandler;
			hitzone.TouchMove += MappedTouchHandler;
			hitzone.TouchOut += MappedTouchHandler;
			hitzone.TouchOver += MappedTouchHandler;
			hitzone.TouchTap += MappedTouchHandler;
		}

		/// <summary>
		/// This must unsubscribe the same seven events RegisterTouchEvents adds, or a removed zone
		/// could still forward touches.
		/// </summary>
		protected void UnregisterTouchEvents( HUDTouchZone hitzone )
		{
			hitzone.TouchBegin -= MappedTouchHandler;
			hitzone.TouchEnd -= MappedTouchHandler;
			hitzone.TouchHold -= MappedTouchHandler;
			hitzone.TouchMove -= MappedTouchHandler;
			hitzone.TouchOut -= MappedTouchHandler;
			hitzone.TouchOver -= MappedTouchHandler;
			hitzone.TouchTap -= MappedTouchHandler;
		}

		protected void MappedTouchHandler( object sender, TouchEventArgs touchEvent )
		{
			// The zone comes from CurrentTarget rather than sender.
			HUDTouchZone hitzone = touchEvent.CurrentTarget as HUDTouchZone;
			InteractiveObject target;

			// The touch is dropped if the zone has no mapped target, the target has mouse input
			// off, DisplayObjectUtilities.IsTargetAbsoluteVisible rejects it, or the blocker is
			// showing and this zone does not ignore it.
			if( !_touchMap.TryGetValue( hitzone, out target ) ||
				!target.MouseEnabled ||
				!DisplayObjectUtilities.IsTargetAbsoluteVisible( target ) ||
				( mc_blocker.Visible && !hitzone.IgnoreBlocker ) )
			{
				return;
			}

			// Touch types not listed here are silently ignored.
			switch( touchEvent.Type )
			{
				case TouchEventArgs.TouchType.BEGIN:
					target.DispatchBeginTouch( touchEvent );
					break;
				case TouchEventArgs.TouchType.END:
					target.DispatchTouchEnd( touchEvent );
					break;
				case TouchEventArgs.TouchType.HOLD:
					target.DispatchTouchHold( touchEvent );
					break;
				case TouchEventArgs.TouchType.MOVE:
					target.DispatchTouchMove( touchEvent );
					break;
				case TouchEventArgs.TouchType.OUT:
					target.DispatchTouchOut( touchEvent );
					break;
				case TouchEventArgs.TouchType.OVER:
					target.DispatchTouchOver( touchEvent );
					break;
				case TouchEventArgs.TouchType.TAP:
					target.DispatchTouchTap( touchEvent );
					break;
			}
		}

		/// <summary>
		/// Recomputes every zone's position and size from its target's current bounds. Each target
		/// already has a zone, so no entries are added while the values are being enumerated.
		/// </summary>
		protected void RefreshInteractiveMap()
		{
			foreach( InteractiveObject interactive in _touchMap.Values )
			{
				RegisterTouchMapTarget( interactive );
			}
		}

		/// <summary>
		/// Handlers are removed before the map is cleared, while the zones can still be reached.
		/// The touch layer is then detached from the Stage.
		/// </summary>
		protected void ClearInteractiveMap()
		{
			foreach( HUDTouchZone hitzone in _touchMap.Keys )
			{
				UnregisterTouchEvents( hitzone );
			}
			_touchMap.Clear();
			Stage.RemoveChild( mc_touchMap );
		}

		public void SetTouchMapVisibility( bool visible )
		{
			// The layer shows only if the caller asks for it and UseTouchMap is on. For example,
			// SetTouchMapVisibility(true) with UseTouchMap false hides it.
			visible = visible && UseTouchMap;
			mc_touchMap.Visible = visible;
			// While the layer is visible, Root's own mouse handling is off, so touches reach
			// elements only through the zones. Hiding the layer turns it back on.
			Root.MouseEnabled = ! mc_touchMap.Visible;
			Root.MouseChildren = ! mc_touchMap.Visible;
		}

		private void TutorialTouchEnd( object sender, TouchEventArgs touchEvent )
		{
			var image = sender as BitmapBase;
			// The handler is detached before the image is removed, so the image holds no reference
			// back to the HUD.
			image.TouchEnd -= TutorialTouchEnd;

			RemoveChild( image );
		}

		/// <summary>
		/// Debug-tunable under "Sounds", with a default of 3000.
		/// </summary>
		[Ixtarex.Engine.UI.Diagnostics.Debug( "Sounds" )]
		[DebugRange( 0.0f, 6000.0f, 4000.0f, 250.0f )]
		public static float VictoryAnimationDelay { get; set; } = 3000f;

		/// <summary>
		/// Debug-tunable under "Menu". SetTouchMapVisibility checks it, so setting it false keeps
		/// the touch layer hidden.
		/// </summary>
		[Ixtarex.Engine.UI.Diagnostics.Debug( "Menu" )]
		public static bool UseTouchMap { get; set; } = true;
	}
}
