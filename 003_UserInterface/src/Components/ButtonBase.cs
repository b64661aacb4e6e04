/*
 * Implements a base button whose visuals live in a content sprite that tweens scale and shift on
 * touch events, plus one spam guard shared by every button. Being added to the stage resolves the
 * root manager, makes a fresh tween cancellation token, resets the animation and subscribes the
 * capture and touch handlers; removal undoes each step and ends with Destroy. Each touch end plays
 * a sound, records a tracking id and calls FreezeButtons, which sets the static IsSpamDisabled
 * flag until the shared SpamTimer ticks, so capture handlers on buttons that do not opt out stop
 * touches meanwhile. No freeze happens until CreateSpamTimer has built the timer. The IFastAccess
 * methods read and write members by integer token, and brv maps a type and member name to that
 * token.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Aspects;

using Color = Ixtarex.Engine.UI.Flash.Color32;

using UserInterface.Bridges.Sound;
using UserInterface.Bridges.Tracking;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Components
{
	/// Base class for all buttons. The button's text is displayed through a <see cref="TextBase"/> text field placed in the content container.
	public class ButtonBase : Button, IFastAccess
	{
		/// Sets the string ID of the button's text field.
		public override String LabelID
		{
			get
			{
				return labelID;
			}

			set
			{
				labelID = value;
				// Textfield casts tf to TextBase, so this forwarding relies on the constructor
				// having swapped in a TextBase; any other type would make the cast throw.
				Textfield.StringID = value;
			}
		}

		/// Marks if a button has been touched and is waiting for an animation to complete before another touch event can be called. Declared as static since its usage is intended to protect all buttons at the same time against spamming (buggy unintended double taps, seen on iOS)
		public static Boolean IsSpamDisabled { get; set; } = false;
		//Interval for spam protection
		public static int SpamInterval { get; set; } = 350;
		//the timer taking care of the spam interval when we want to enable buttons again. Only one timer is instantiated at a time
		public static Timer SpamTimer { get; set; }
		/// <summary>
		/// Set when added to the stage and cleared on removal; the touch-end sound and tracking
		/// steps are skipped while it is null.
		/// </summary>
		public RootManager Root { get; private set; }
		/// <summary>
		/// A new token is made on each stage add, because removal invokes the previous one and an
		/// invoked token is not reused.
		/// </summary>
		protected TweenCancellationToken _cancellationToken;

		//in case we want to specifically disable the spam protection system for a button
		public Boolean IgnoreSpamDisable { get; set; }

		/// <summary>
		/// Defaults to SetDisabledState and runs on every MouseEnabled assignment; the call is
		/// null-conditional, so assigning null just turns the hook off.
		/// </summary>
		public Action SetDisabledStateMethod;

		/// Button's content container. Add children to this container if you want to add visual elements to a button.
		public Sprite Content { get { return mc_content; } }
		//Refering this base class to textType
		new public TextBase Textfield { get { return (TextBase)tf; } }

		/// <summary>
		/// A null or empty value turns off the touch-end sound.
		/// </summary>
		public String SfxTouchEnd { get; set; } = "sfx_ui_confirm";

		//*************************
		//ANIMATIONS
		//*************************

		public Boolean AnimationEnabled { get; set; } = true;
		/// <summary>
		/// When null, press and release measure the content's bounds in this button's coordinate
		/// space instead.
		/// </summary>
		public Rectangle? AnimationBounds { get; set; }
		/// <summary>
		/// Press, release and out tweens hand these millisecond-style values straight to
		/// TweenLite.To as their duration.
		/// </summary>
		public Int32 PressAnimationDuration { get; set; } = 200;
		public Int32 ReleaseAnimationDuration { get; set; } = 80;
		public Int32 OverAnimationDuration { get; set; } = 200;
		public Int32 OutAnimationDuration { get; set; } = 80;
		/// <summary>
		/// Press shrinks the content below 1 and release overshoots above 1; both tweens add a
		/// position offset derived from the scale.
		/// </summary>
		public Single PressAnimationScale { get; set; } = 0.95f;
		public Single ReleaseAnimationScale { get; set; } = 1.05f;

		/// <summary>
		/// Every animation moves and scales this sprite rather than the button, so the button's own
		/// transform stays untouched.
		/// </summary>
		protected Sprite mc_content;

		//*************************
		//DEBUG
		//*************************

		//Identifier reported as the last touched element when this button is touched (used for tracking/analytics)
		public String TrackingId { get; set; }

		/// <summary>
		/// Changes the interval for all buttons, not just this one; rebuilding the timer also
		/// clears IsSpamDisabled, lifting any freeze in progress.
		/// </summary>
		public Int32 DebugSpamInterval
		{
			get { return ButtonBase.SpamInterval; }
			set
			{
				ButtonBase.SpamInterval = value;
				DestroySpamTimer();
				ButtonBase.CreateSpamTimer();
			}
		}
		/// <summary>
		/// Null while hidden; the DebugShow properties report shown exactly when these are
		/// non-null.
		/// </summary>
		protected Sprite mc_debugBounds;
		protected Sprite mc_debugHitrect;

		public Boolean DebugShowBounds
		{
			get { return mc_debugBounds != null; }
			set { DrawDebugBounds(value); }
		}

		public Boolean DebugShowHitrect
		{
			get { return mc_debugHitrect != null; }
			set { DrawDebugHitrect(value); }
		}

		//*************************
		//TWEENS
		//*************************

		protected ITween tween_press;
		/// <summary>
		/// Each field holds the running tween of its kind; every animation kills and nulls all four
		/// first, so only one tween drives mc_content at a time.
		/// </summary>
		protected ITween tween_release;
		protected ITween tween_over;
		protected ITween tween_out;

		/// <summary>
		/// Hides rather than overrides the base property, so only assignments through a
		/// ButtonBase-typed reference trigger SetDisabledStateMethod.
		/// </summary>
		public new Boolean MouseEnabled
		{
			get { return base.MouseEnabled; }
			set
			{
				base.MouseEnabled = value;
				SetDisabledStateMethod?.Invoke();
			}
		}

		/// <summary>
		/// Builds the content container and hooks stage events; touch handlers are only attached
		/// once the button is on the stage.
		/// </summary>
		public ButtonBase()
		{
			mc_content = new Sprite();
			mc_content.Name = "mc_content";
			AddChild(mc_content);

			AddedToStage += OnAdded;
			RemovedFromStage += OnRemoved;

			//replace the default text field with one placed inside the content container
			RemoveChild(tf);
			// The replacement text field sits inside mc_content, so the label scales and shifts
			// with the press and release animations.
			tf = new TextBase();
			tf.Name = "tf";
			mc_content.AddChild(tf);
			Textfield.SupportsEmbeddedImage = false;

			// Subclasses override SetDisabledState; callers may also replace this delegate
			// outright.
			SetDisabledStateMethod = new Action(SetDisabledState);
		}

		private void OnAdded(Object sender, EventArgs e)
		{
			Root = DisplayObjectUtilities.GetRoot(this);
			// The previous token was invoked on removal, so a fresh one is needed for this stay on
			// the stage.
			_cancellationToken = new TweenCancellationToken();

			ResetAnimation();

			// Capture handlers are attached alongside the touch handlers so the spam guard is live
			// whenever the button is.
			CaptureTouchBegin += SpamCaptureTouchHandler;
			CaptureTouchEnd += SpamCaptureTouchHandler;
			CaptureTouchOver += SpamCaptureTouchHandler;

			TouchOver += TouchOverHandler;
			TouchOut += TouchOutHandler;
			TouchBegin += TouchBeginHandler;
			TouchEnd += TouchEndHandler;
			TouchTap += TouchTapHandler;

			// Runs last so a subclass's Init already sees Root, the token and all handlers in
			// place.
			Init();
		}

		private void OnRemoved(Object sender, EventArgs e)
		{
			Root = null;

			// The guard keeps the token from being killed and invoked twice.
			if (!_cancellationToken.HasBeenInvoked)
			{
				TweenMax.KillAllByCancelationToken(_cancellationToken);
				_cancellationToken.Invoke();
			}

			ResetAnimation();

			CaptureTouchBegin -= SpamCaptureTouchHandler;
			CaptureTouchEnd -= SpamCaptureTouchHandler;
			CaptureTouchOver -= SpamCaptureTouchHandler;

			TouchOver -= TouchOverHandler;
			TouchOut -= TouchOutHandler;
			TouchBegin -= TouchBeginHandler;
			TouchEnd -= TouchEndHandler;
			TouchTap -= TouchTapHandler;

			// Called after all handlers are detached, so subclass cleanup runs with no touch
			// events still arriving.
			Destroy();
		}

		/// Called after display object is in stage and its attached members are created.
		protected virtual void Init()
		{
		}

		/// Called on display object is removed from stage.
		protected virtual void Destroy()
		{
		}

		/// <summary>
		/// Clears the flag and drops any old timer before creating one, so at most one shared timer
		/// exists; the interval is widened to long for the Timer constructor.
		/// </summary>
		public static void CreateSpamTimer()
		{
			IsSpamDisabled = false;
			DestroySpamTimer();
			SpamTimer = new Timer((long)SpamInterval);
		}

		/// <summary>
		/// Detaches UnfreezeButtons and drops the reference; clearing the flag first keeps buttons
		/// from staying frozen with no timer left to release them.
		/// </summary>
		public static void DestroySpamTimer()
		{
			IsSpamDisabled = false;
			if (SpamTimer != null)
			{
				SpamTimer.Tick -= UnfreezeButtons;
				SpamTimer = null;
			}
		}

		//trigger the spam interval delay AFTER an event has been completed, assign the unfreeze button method
		private static void FreezeButtons()
		{
			// With no timer, touches never freeze the buttons.
			if (SpamTimer != null)
			{
				IsSpamDisabled = true;
				// Removing before adding keeps exactly one subscription, even when several touch
				// ends arrive before the first tick.
				SpamTimer.Tick -= UnfreezeButtons;
				SpamTimer.Tick += UnfreezeButtons;
				SpamTimer.Restart();
			}
		}

		//Used only to unfreeze the buttons that use the spam prtoection
		private static void UnfreezeButtons(Object sender, EventArgs e)
		{
			// Stops the timer and detaches itself, so each freeze is released by a single tick.
			IsSpamDisabled = false;
			SpamTimer.Stop();
			SpamTimer.Tick -= UnfreezeButtons;
		}

		//capture the touches before they bubble up and consume a TouchEvent based on the IsSpamDisabled parameter
		private void SpamCaptureTouchHandler(Object sender, TouchEventArgs touchEvent)
		{
			// Buttons with IgnoreSpamDisable set keep getting touches during a freeze.
			if (IsSpamDisabled && !IgnoreSpamDisable)
			{
				touchEvent.StopImmediatePropaggation();
			}
		}

		/// Called when button is touch over.
		protected virtual void TouchOverHandler(Object sender, TouchEventArgs touchEvent)
		{
			if (AnimationEnabled)
			{
				OverAnimation();
			}
		}

		/// Called when button is touch out.
		protected virtual void TouchOutHandler(Object sender, TouchEventArgs touchEvent)
		{
			if (AnimationEnabled)
			{
				OutAnimation();
			}
		}

		/// Called when button is touch begin.
		protected virtual void TouchBeginHandler(Object sender, TouchEventArgs touchEvent)
		{
			if (AnimationEnabled)
			{
				PressAnimation();
			}
		}

		/// Called when button is touch end.
		protected virtual void TouchEndHandler(Object sender, TouchEventArgs touchEvent)
		{
			if (AnimationEnabled)
			{
				ReleaseAnimation();
			}

			// The sound needs both a non-empty id and a root to reach the SoundBridge.
			if (!String.IsNullOrEmpty(SfxTouchEnd) && Root != null)
			{
				Root.GetBridge<SoundBridge>().PlaySFX(SfxTouchEnd);
			}

			// Freezes after every touch end, whether or not animation or sound ran.
			FreezeButtons();

			if (!String.IsNullOrEmpty(TrackingId) && Root != null)
			{
				Root.GetBridge<TrackingBridge>().LastTouchId = TrackingId;
			}
		}

		/// Called when a tap is performed on a button.
		protected virtual void TouchTapHandler(Object sender, TouchEventArgs touchEvent)
		{
			// Tapping replays the release animation through TapAnimation.
			if (AnimationEnabled)
			{
				TapAnimation();
			}
		}

		/// <summary>
		/// Reset all button's animation state.
		/// </summary>
		protected virtual void ResetAnimation()
		{
			// Tweens are created with this button as their last argument, so this call ends them
			// before the content is put back to position 0 and scale 1.
			TweenMax.KillAllByCancelationToken(this);
			this.mc_content.X = this.mc_content.Y = 0;
			this.mc_content.ScaleX = this.mc_content.ScaleY = 1;
		}

		/// Plays the press animation.
		protected virtual void PressAnimation()
		{
			// Kills and nulls all four tweens so no older tween keeps writing to mc_content.
			if (tween_press != null) { tween_press.Kill(); } tween_press = null;
			if (tween_release != null) { tween_release.Kill(); } tween_release = null;
			if (tween_out != null) { tween_out.Kill(); } tween_out = null;
			if (tween_over != null) { tween_over.Kill(); } tween_over = null;

			// Resetting scale first keeps the width and bounds read below from reflecting a
			// half-finished tween.
			mc_content.ScaleX = 1;
			mc_content.ScaleY = 1;
			mc_content.X = 1;
			mc_content.Y = 1;

			Rectangle _animationBounds = AnimationBounds ?? mc_content.GetBounds(this);//if no custom bounds defined, use the content's bounds
			float T_to_0 = this.PressAnimationScale;
			float T_to_1 = this.PressAnimationScale;
			// The offset recentres the shrunk content; width 100, bounds left 0 and scale 0.95
			// give X = 100 × 0.05 × 0.5 = 2.5, and height 40 with top 0 gives Y = 1.
			float T_to_2 = ((mc_content.Width + _animationBounds.Left * 2F) * (1 - this.PressAnimationScale) * 0.5f);
			float T_to_3 = ((mc_content.Height + _animationBounds.Top * 2F) * (1 - this.PressAnimationScale) * 0.5f);
			TweenDelegate T_oc_0 = delegate (ITween tween, Object param)
			{
				tween_press = null;
			};
			// The completion delegate nulls tween_press so a finished tween isn't killed again;
			// passing this lets ResetAnimation find the tween.
			tween_press = TweenLite.To(mc_content, this.PressAnimationDuration, new TweenLiteArgs(T_to_2, T_to_3, T_to_0, T_to_1, null, null, null, null, null, null, null, null, null, null, null, 0, 0, false, false, null, T_oc_0, null, null, null, null, null, null, null, this));
		}

		//releases the button
		protected virtual void ReleaseAnimation()
		{
			if (tween_release != null) { tween_release.Kill(); } tween_release = null;
			if (tween_press != null) { tween_press.Kill(); } tween_press = null;
			if (tween_out != null) { tween_out.Kill(); } tween_out = null;
			if (tween_over != null) { tween_over.Kill(); } tween_over = null;

			mc_content.ScaleX = 1;
			mc_content.ScaleY = 1;
			mc_content.X = 1;
			mc_content.Y = 1;

			Rectangle _animationBounds = AnimationBounds ?? mc_content.GetBounds(this);//if no custom bounds defined, use the content's bounds
			float T_to_0 = this.ReleaseAnimationScale;
			// With scale 1.05 the factor 1 − 1.05 is negative, so width 100 and left 0 give X =
			// −2.5, shifting the content left as it grows.
			float T_to_1 = ((mc_content.Width + _animationBounds.Left * 2F) * (1 - this.ReleaseAnimationScale) * 0.5f);
			float T_to_2 = ((mc_content.Height + _animationBounds.Top * 2F) * (1 - this.ReleaseAnimationScale) * 0.5f);
			TweenDelegate T_oc_0 = delegate (ITween tween, Object param)
			{
				tween_release = null;
			};
			// The same scale value is passed for both axes, so the content grows evenly.
			tween_release = TweenLite.To(mc_content, this.ReleaseAnimationDuration, new TweenLiteArgs(T_to_1, T_to_2, T_to_0, T_to_0, null, null, null, null, null, null, null, null, null, null, null, 0, 1, false, true, null, T_oc_0, null, null, null, null, null, null, null, this));
		}

		//Plays the mouse over animation.
		protected virtual void OverAnimation()
		{
			// Hover reuses the press animation, so its duration and scale come from the press
			// settings.
			PressAnimation();
		}

		//Plays the mouse out animation.
		protected virtual void OutAnimation()
		{
			// Kills every running tween, then eases back to X 0, Y 0 and scale 1, the same state
			// ResetAnimation sets at once.
			if (tween_release != null) { tween_release.Kill(); } tween_release = null;
			if (tween_press != null) { tween_press.Kill(); } tween_press = null;
			if (tween_out != null) { tween_out.Kill(); } tween_out = null;
			if (tween_over != null) { tween_over.Kill(); } tween_over = null;

			// No completion delegate is given, so tween_out stays set until the next animation
			// kills it.
			tween_out = TweenLite.To(mc_content, this.OutAnimationDuration, new TweenLiteArgs(0f, 0f, 1, 1, null, null, null, null, null, null, null, null, null, null, null, 0, 0, false, false, null, null, null, null, null, null, null, null, null, this));
		}

		/// Plays the touch tap animation.
		protected virtual void TapAnimation()
		{
			// A tap replays the release animation, just as a touch end does.
			ReleaseAnimation();
		}

		//debug functions that draw a cyan bound rectangle over the button
		protected virtual void DrawDebugBounds(Boolean show)
		{
			if (show)
			{
				if (mc_debugBounds == null)
				{
					mc_debugBounds = new Sprite();
				}
				mc_debugBounds.Name = "debugBounds";
				// The existing sprite is cleared before redrawing, so repeated shows refresh the
				// rectangle instead of stacking fills.
				mc_debugBounds.Graphics.Clear();
				mc_debugBounds.Graphics.BeginFill(Color.Cyan);
				// Bounds are measured in the button's own coordinate space to match where the
				// sprite is added.
				mc_debugBounds.Graphics.DrawRect(GetBounds(this));
				mc_debugBounds.Graphics.EndFill();
				mc_debugBounds.Alpha = 0.2f;

				AddChild(mc_debugBounds);
			}
			else
			{
				if (mc_debugBounds != null)
				{
					RemoveChild(mc_debugBounds);
					mc_debugBounds = null;
				}
			}
		}

		//debug functions that draw a magenta bound rectangle over the touch hit rect.
		protected virtual void DrawDebugHitrect(Boolean show)
		{
			if (show)
			{
				if (mc_debugHitrect == null)
				{
					mc_debugHitrect = new Sprite();
				}
				mc_debugHitrect.Name = "debugHitrect";
				mc_debugHitrect.Graphics.Clear();
				mc_debugHitrect.Graphics.BeginFill(Color.Magenta);
				// Draws the HitRect of the button, which may differ from its visual bounds drawn
				// in cyan.
				mc_debugHitrect.Graphics.DrawRect(HitRect);
				mc_debugHitrect.Graphics.EndFill();
				mc_debugHitrect.Alpha = 0.2f;

				AddChild(mc_debugHitrect);
			}
			else
			{
				if (mc_debugHitrect != null)
				{
					RemoveChild(mc_debugHitrect);
					mc_debugHitrect = null;
				}
			}
		}

		/// Disable the most relevant display objects to make it easy to handle the disable state of this button
		protected virtual void SetDisabledState()
		{

		}

		//Override the RefreshText() method if we need to show the string ID, NOT the button's text field
		public override void RefreshText()
		{
			// Shows the raw string ID as the label only while the debug flag is on, an ID exists
			// and the button is on a stage; otherwise the base text refresh runs.
			if (DebugTweakers.ShowStringID && labelID != null && Stage != null)
			{
				Label = labelID;
			}
			else
			{
				base.RefreshText();
			}
		}

		/// <summary>
		/// A non-zero level hands the write to the base class with the level lowered by one; level
		/// 0 writes this class's member for the token.
		/// </summary>
		void IFastAccess.SetFastValue(Int32 token, Int32 level, Object value)
		{
			if (level != 0)
			{
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
				return;
			}
			switch (token)
			{
				#region Body
				// Content and Textfield have no setters, so writes to their tokens return silently
				// instead of throwing.
				case 27:
				case 28:
					return;
				case 1:
					_cancellationToken = (TweenCancellationToken)value;
					break;

				case 2:
					SetDisabledStateMethod = (Action)value;
					break;

				case 3:
					mc_content = (Sprite)value;
					break;

				case 4:
					mc_debugBounds = (Sprite)value;
					break;

				case 5:
					mc_debugHitrect = (Sprite)value;
					break;

				case 6:
					tween_press = (ITween)value;
					break;

				case 7:
					tween_release = (ITween)value;
					break;

				case 8:
					tween_over = (ITween)value;
					break;

				case 9:
					tween_out = (ITween)value;
					break;
				case 10:
					this.Root = (RootManager)value;
					break;
				case 11:
					this.SfxTouchEnd = (System.String)value;
					break;
				case 12:
					this.IgnoreSpamDisable = (System.Boolean)value;
					break;
				case 13:
					this.AnimationEnabled = (System.Boolean)value;
					break;
				case 14:
					this.AnimationBounds = (Rectangle?)value;
					break;
				case 15:
					this.PressAnimationDuration = (System.Int32)value;
					break;
				case 16:
					this.ReleaseAnimationDuration = (System.Int32)value;
					break;
				case 17:
					this.OverAnimationDuration = (System.Int32)value;
					break;
				case 18:
					this.OutAnimationDuration = (System.Int32)value;
					break;
				case 19:
					this.PressAnimationScale = (System.Single)value;
					break;
				case 20:
					this.ReleaseAnimationScale = (System.Single)value;
					break;

				case 21:
					this.TrackingId = (System.String)value;
					break;

				case 22:
					// Writing through this token rebuilds the shared spam timer, as the property
					// setter does.
					this.DebugSpamInterval = (System.Int32)value;
					break;

				case 23:
					this.DebugShowBounds = (System.Boolean)value;
					break;

				case 24:
					this.DebugShowHitrect = (System.Boolean)value;
					break;

				case 25:
					// Routed through the hiding property, so the disabled-state hook runs too.
					this.MouseEnabled = (System.Boolean)value;
					break;

				case 26:
					this.LabelID = (System.String)value;
					break;

				#endregion
				default:
					// Any token outside 1 to 28 at level 0 throws.
					throw new FastAccessException(token);
			}
		}

		/// <summary>
		/// Mirrors SetFastValue: non-zero levels go to the base with the level lowered, and
		/// value-type members are returned boxed.
		/// </summary>
		Object IFastAccess.GetFastValue(Int32 token, Int32 level)
		{
			Object obj;

			if (level != 0)
			{
				obj = base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
				return obj;
			}

			switch (token)
			{
				#region Body

				case 1:
					obj = _cancellationToken;
					break;

				case 2:
					obj = SetDisabledStateMethod;
					break;

				case 3:
					obj = mc_content;
					break;

				case 4:
					obj = mc_debugBounds;
					break;

				case 5:
					obj = mc_debugHitrect;
					break;

				case 6:
					obj = tween_press;
					break;

				case 7:
					obj = tween_release;
					break;

				case 8:
					obj = tween_over;
					break;

				case 9:
					obj = tween_out;
					break;

				case 10:
					obj = this.Root;
					break;
				case 11:
					obj = this.SfxTouchEnd;
					break;
				case 12:
					obj = this.IgnoreSpamDisable;
					break;
				case 13:
					obj = this.AnimationEnabled;
					break;
				case 14:
					obj = this.AnimationBounds;
					break;
				case 15:
					obj = this.PressAnimationDuration;
					break;
				case 16:
					obj = this.ReleaseAnimationDuration;
					break;
				case 17:
					obj = this.OverAnimationDuration;
					break;
				case 18:
					obj = this.OutAnimationDuration;
					break;
				case 19:
					obj = this.PressAnimationScale;
					break;
				case 20:
					obj = this.ReleaseAnimationScale;
					break;

				case 21:
					obj = this.TrackingId;
					break;

				case 22:
					obj = this.DebugSpamInterval;
					break;

				case 23:
					obj = this.DebugShowBounds;
					break;

				case 24:
					obj = this.DebugShowHitrect;
					break;

				case 25:
					obj = this.MouseEnabled;
					break;

				case 26:
					obj = this.LabelID;
					break;

				case 27:
					obj = this.Content;
					break;

				// Tokens 27 and 28 can be read here even though writes to them are ignored.
				case 28:
					obj = this.Textfield;
					break;

				#endregion
				default:
					throw new FastAccessException(token);
			}

			return obj;
		}

		/// <summary>
		/// Built on first use and shared by all instances; keys pair an assembly-qualified type
		/// name with a member name.
		/// </summary>
		private static Dictionary<FastTokenKey, Int32> __FastAccessMap;
		/// <summary>
		/// A synchronized static method locks on the type, so two threads cannot both build the
		/// map.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static Int32 brv(FastTokenKey fastTokenKey, Int32 level)
		{
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new Dictionary<FastTokenKey, Int32>(28)
				{
					[new FastTokenKey("[UserInterface.dll]UserInterface.Components.ButtonBase", "_cancellationToken")] = 1,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Components.ButtonBase", "SetDisabledStateMethod")] = 2,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Components.ButtonBase", "mc_content")] = 3,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Components.ButtonBase", "mc_debugBounds")] = 4,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Components.ButtonBase", "mc_debugHitrect")] = 5,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Components.ButtonBase", "tween_press")] = 6,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Components.ButtonBase", "tween_release")] = 7,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Components.ButtonBase", "tween_over")] = 8,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Components.ButtonBase", "tween_out")] = 9,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Components.ButtonBase", "Root")] = 10,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Components.ButtonBase", "SfxTouchEnd")] = 11,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Components.ButtonBase", "IgnoreSpamDisable")] = 12,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Components.ButtonBase", "AnimationEnabled")] = 13,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Components.ButtonBase", "AnimationBounds")] = 14,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Components.ButtonBase", "PressAnimationDuration")] = 15,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Components.ButtonBase", "ReleaseAnimationDuration")] = 16,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Components.ButtonBase", "OverAnimationDuration")] = 17,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Components.ButtonBase", "OutAnimationDuration")] = 18,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Components.ButtonBase", "PressAnimationScale")] = 19,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Components.ButtonBase", "ReleaseAnimationScale")] = 20,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Components.ButtonBase", "TrackingId")] = 21,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Components.ButtonBase", "DebugSpamInterval")] = 22,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Components.ButtonBase", "DebugShowBounds")] = 23,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Components.ButtonBase", "DebugShowHitrect")] = 24,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Components.ButtonBase", "MouseEnabled")] = 25,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Components.ButtonBase", "LabelID")] = 26,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Components.ButtonBase", "Content")] = 27,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Components.ButtonBase", "Textfield")] = 28,
				};
			}

			Int32 index;

			if (!__FastAccessMap.TryGetValue(fastTokenKey, out index))
			{
				// Names not listed here go to the Button lookup with the level raised by one, so
				// the level counts how far up the hierarchy the member lives.
				index = Button.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
			}
			else
			{
				// Packs the level into the top byte above the 24-bit token; token 3 at level 2
				// gives 3 | (2 << 24) = 33554435.
				index = index | (level << 24);
			}

			return index;
		}
	}
}
