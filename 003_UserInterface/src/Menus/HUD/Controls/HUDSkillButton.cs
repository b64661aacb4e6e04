/*
 * Runs one round skill button on the HUD. It draws the skill icon, the cooldown sweep and
 * countdown, charge segments, the multicast and channel timers and pulse effects, and it turns
 * touches into joystick events: press, update, release, cancel and lock. Game code pushes state in
 * through the properties and SetCooldownRemainingRatio, and each setter refreshes only the visuals
 * it owns. A drag starts in TouchBeginHandler, which hooks the stage move and end handlers. From
 * there UpdatePosition clamps the handle, the cancel and AI-lock zone handlers flip IsCancelling
 * and IsOverLock, and StageCaptureTouchEndHandler picks the release event and unhooks the stage.
 * Zones and the channeling bar must be attached through the Add methods, and Clear detaches
 * handlers and drops references when the button is retired.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UserInterface.Components;
using UserInterface.Utilities;
using UserInterface.Bridges.Sound;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.Drawing;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.VFX;
using Game;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Menus.HUD.Controls
{
	/// <summary>
	/// This control handles skills
	/// </summary>
	public class HUDSkillButton : HUDJoystickButton, IFastAccess
	{
		#region Instance Fields
		/// <summary>
		/// Idle pulse sprites. Pulse takes one from here or builds a new one, and
		/// PulseFadeCompleteHandler puts it back once it has faded out.
		/// </summary>
		public List<Sprite> PulsePool;

		/// <summary>
		/// Owning HUD, read only for its tactical-mode flag. Clear sets it to null, after which
		/// GetIsTacticalModeOn returns false.
		/// </summary>
		private HUD hudRef;

		/// <summary>
		/// Initial scale of the progress bar pulse
		/// </summary>
		public float PulseInitialScale { get; set; } = 0.5f;
		/// <summary>
		/// Final scale of the progress bar pulse
		/// </summary>
		public float PulseFinalScale { get; set; } = 0.8f;
		/// <summary>
		/// Duration of the progress bar pulse
		/// </summary>
		public float PulseDuration { get; set; } = 350;
		/// <summary>
		/// When to start fading the progress bar pulse [0, 1]
		/// </summary>
		public float PulseFadeStart { get; set; } = 0.3f;
		/// <summary>
		/// Background charge bars. ClearCharges removes every bar in this list from its parent
		/// before emptying it.
		/// </summary>
		List<CircularBar> ChargeBGs = new List<CircularBar>();
		/// <summary>
		/// Visible charge segments built by DrawCharges. CurrentChargeCount indexes this list up to
		/// ChargeCount, so it must hold one bar per charge.
		/// </summary>
		List<CircularBar> ChargeMCs = new List<CircularBar>();

		/// <summary>
		/// Local touch position recorded when a hold is recognised on the tracked touch.
		/// </summary>
		Vector2 TouchHoldStartingPos;

		/// <summary>
		/// Repeating 500 ms delayed call that keeps ShowAutoAttackUsed looping. HideAutoAttackUsed
		/// or Clear kills it.
		/// </summary>
		private Tween TacticalPulseTween;

		/// <summary>
		/// Cooldown-end effect currently borrowed from cmp_vfxPool, or null when none is shown.
		/// </summary>
		VFX CooldownEndVfx;

		/// <summary>
		/// Name-to-token table shared by every instance, built on the first TokenOf call.
		/// </summary>
		private static Dictionary<FastTokenKey, int> FastAccessMap;
		#endregion

		#region Events
		/// <summary>
		/// Raised with true when a hold is recognised and with false when the touch leaves the
		/// button or the drag ends.
		/// </summary>
		public event SkillDetailEvent DisplaySkillDetail;
		#endregion
		public delegate void SkillDetailEvent(object sender, HUDSkillDetailEventArgs e);
		#region Properties
		public HUDDragZone CancelZone { get; private set; }

		public HUDDragZone AILockZone { get; private set; }

		public ProgressBar ChannelingProgressBar { get; private set; }

		public HudGamepadComponent.HudSkillButtonId SkillButtonId { get; set; }

		public bool IsDirectionalButton { get; set; }

		public bool IsNormalAttack { get; set; }

		string _skillID;
		// Used when the user selects a new skill to equip...
		public string SkillID
		{
			get { return _skillID; }
			set
			{
				// Assigning the same id again skips the database lookup.
				if (_skillID == value)
				{
					return;
				}
				_skillID = value;

				// Replaces SkillData from the game database of the stage's world, so Stage.World
				// must be reachable whenever a new id is set.
				SkillData = Stage.World.GetGameDatabase().GetSkillData(_skillID);
			}
		}

		public SkillData SkillData { get; set; }

		public bool AnimationEnabled
		{
			// The press animation plays only while the skill can be used.
			get { return IsSkillInteractable; }
		}

		public bool IsSkillInteractable
		{
			// False when the skill is disabled, when a charge-based skill has no charges left,
			// when a chargeless skill is still cooling down, or when it is passive. For example,
			// ChargeCount 2 with CurrentChargeCount 0 gives false, and so does ChargeCount 0 with
			// CooldownRemainingRatio 0.3.
			get { return !IsSkillDisabled && !(ChargeCount > 0 && CurrentChargeCount == 0) && !(ChargeCount == 0 && CooldownRemainingRatio > 0f) && SkillType != SkillComponent.Type.PASSIVE; }
		}

		bool _isAutoAttackUsed;
		public bool IsAutoAttackUsed
		{
			get { return _isAutoAttackUsed; }
			set
			{
				// Only a change starts or stops the loop, so setting true twice does not start a
				// second 500 ms loop.
				if (_isAutoAttackUsed == value)
				{
					return;
				}
				_isAutoAttackUsed = value;
				if (_isAutoAttackUsed)
				{
					 ShowAutoAttackUsed();
				}
				else
				{
					HideAutoAttackUsed();
				}
			}
		}

		bool _isOverLock;
		public bool IsOverLock
		{
			get { return _isOverLock; }
			set
			{
				// There is no change check, so every write pushes the hover state to the AI-lock
				// zone.
				_isOverLock = value;
				RefreshLockVisuals();
			}
		}

		public bool IsAILockedAtTouchBegin { get; set; }

		bool _isAILocked;
		public bool IsAILocked
		{
			get { return _isAILocked; }
			set
			{
				_isAILocked = value;
				// Even when locked, the badge shows only if the HUD component allows skill
				// locking.
				mc_AILock.Visible = _isAILocked && HudComponent.CanLockSkills;
			}
		}

		bool _isSkillDisabled;
		public bool IsSkillDisabled
		{
			get { return _isSkillDisabled; }
			set
			{
				_isSkillDisabled = value;
				// The silence overlay follows this flag directly. IsSkillInteractable also reads
				// it.
				mc_disabled.Visible = _isSkillDisabled;
			}
		}

		bool _isUltimate;
		public bool IsUltimate
		{
			get { return _isUltimate; }
			set
			{
				if (_isUltimate == value)
				{
					return;
				}
				_isUltimate = value;

				// Swaps the foreground frame between the ultimate art and the normal art.
				RefreshUltimateDisplay();
			}
		}

		bool _isCancelling;
		public bool IsCancelling
		{
			get { return _isCancelling; }
			set
			{
				if (_isCancelling == value)
				{
					return;
				}
				_isCancelling = value;

				// Updates the zone hover state, swaps the drag and handle art, and dims the icon
				// to 0.4 alpha while cancelling.
				RefreshCancelVisuals();
			}
		}

		public bool IsIconUpToDate { get; set; }

		Element _skillElement;
		public Element SkillElement
		{
			get { return _skillElement; }
			set
			{
				if (_skillElement == value)
				{
					return;
				}
				_skillElement = value;

				// A new element matters only for tinted icons, so an untinted icon keeps its
				// current state.
				IsIconUpToDate = IsIconUpToDate && !IsSkillTinted;
			}
		}

		bool _isSkillTinted;
		public bool IsSkillTinted
		{
			get { return _isSkillTinted; }
			set
			{
				if (_isSkillTinted == value)
				{
					return;
				}
				_isSkillTinted = value;

				// A tint change only marks the icon stale. LoadSkillIcon must run again to apply
				// or remove the colour filter.
				IsIconUpToDate = false;
			}
		}

		string _skillIcon;
		public string SkillIcon
		{
			get { return _skillIcon; }
			set
			{
				if (_skillIcon == value)
				{
					return;
				}
				_skillIcon = value;

				// A new icon path takes effect only on the next LoadSkillIcon call.
				IsIconUpToDate = false;
			}
		}

		int _cooldownTime;
		public int CooldownTime
		{
			get { return _cooldownTime; }
			set
			{
				if (_cooldownTime == value)
				{
					return;
				}
				_cooldownTime = value;

				// Shows the whole number derived from the remaining ratio in
				// SetCooldownRemainingRatio.
				Textfield.Text = _cooldownTime.ToString();
			}
		}

		/// <summary>
		/// The default skill icon, used when the skill icon fails to load.
		/// </summary>
		public string DefaultSkillIcon { get; set; }

		/// <summary>
		/// Full cooldown length. It is multiplied by the remaining ratio to give the countdown
		/// number.
		/// </summary>
		public float Cooldown { get; set; }

		public float CooldownRemainingRatio
		{
			get;
			private set;
		}

		/// <summary>
		/// Updates the cooldown sweep and countdown from a ratio where 1 means just used and 0
		/// means ready. Passing characterSwitch true suppresses the ready effect and sound when the
		/// ratio reaches 0.
		/// </summary>
		public void SetCooldownRemainingRatio(float ratio, bool characterSwitch)
		{
			// An unchanged ratio returns before anything else, so a ratio held at 0 calls
			// OnCooldownEnd only once.
			if (CooldownRemainingRatio == ratio)
			{
				return;
			}

			// The sweep shows only when no charge is left and time remains. A skill with a charge
			// in hand hides it even while recharging.
			mc_cooldown.Visible = CurrentChargeCount <= 0 && ratio > 0f;
			mc_cooldown.Ratio = CooldownRemainingRatio = ratio;

			// For example, ratio 0.25 with Cooldown 12 gives CooldownTime 3, while ratio 0.04 with
			// Cooldown 12 rounds 0.48 down to 0.
			CooldownTime = GameMath.RoundInt(ratio * Cooldown);

			// The countdown text is visible exactly when the sweep is.
			Textfield.Visible = mc_cooldown.Visible;

			// Usability may have changed, so an active drag re-evaluates whether the cancel zone
			// should show.
			if (IsDragging)
			{
				RefreshCancelDisplay();
			}

			// Reaching zero, or going below it, plays the ready effect and sound, unless the
			// change comes from a character switch.
			if (CooldownRemainingRatio <= 0f && characterSwitch == false)
			{
				OnCooldownEnd();
			}
		}

		float _multicastDelayRemainingRatio;
		public float MulticastDelayRemainingRatio
		{
			get { return _multicastDelayRemainingRatio; }
			set
			{
				if (_multicastDelayRemainingRatio == value)
				{
					return;
				}
				_multicastDelayRemainingRatio = value;

				// The ratio is clamped to [0, 1] for drawing, but the raw value is kept in the
				// field.
				mc_remainingTime.Ratio = Math.Max(0f, Math.Min(1f, _multicastDelayRemainingRatio));

				// The multicast timer shows for any positive ratio, including values above 1.
				mc_remainingTime.Visible = _multicastDelayRemainingRatio > 0f;
			}
		}

		float _channelingRemainingRatio;
		public float ChannelingRemainingRatio
		{
			get { return _channelingRemainingRatio; }
			set
			{
				if (_channelingRemainingRatio == value)
				{
					return;
				}
				_channelingRemainingRatio = value;

				// Shares mc_remainingTime with the multicast delay, so whichever setter ran last
				// decides the bar's ratio and visibility. The holder scale is set on every change.
				mc_remainingHolder.ScaleX = 0.90f;
				mc_remainingHolder.ScaleY = 0.90f;

				mc_remainingTime.Ratio = Math.Max(0f, Math.Min(1f, _channelingRemainingRatio));

				// Hidden at exactly 0 and at 1 or above. It shows only for ratios strictly between
				// them.
				mc_remainingTime.Visible = _channelingRemainingRatio > 0f && _channelingRemainingRatio < 1f;
			}
		}

		private int _chargeCount;
		public int ChargeCount
		{
			get { return _chargeCount; }
			set
			{
				if (_chargeCount == value)
				{
					return;
				}
				_chargeCount = value;

				// Rebuilds every segment. A change to CurrentChargeCount only toggles visibility.
				DrawCharges();
			}
		}

		private int _currentChargeCount;
		public int CurrentChargeCount
		{
			get { return _currentChargeCount; }
			set
			{
				// There is no change check, so each write reapplies visibility. With ChargeCount 3
				// and value 1, only the first segment stays visible.
				_currentChargeCount = value;
				for (int i = 0; i < _chargeCount; i++)
				{
					ChargeMCs[i].Visible = i < _currentChargeCount;
				}
			}
		}

		SkillComponent.Type _skillType;
		public SkillComponent.Type SkillType
		{
			get { return _skillType; }
			set
			{
				_skillType = value;
				// Passive skills dim the content and hide the frame.
				RefreshTypeDisplay();
			}
		}

		float _channelingPercent;
		public float ChannelingPercent
		{
			get { return _channelingPercent; }
			set
			{
				if (_channelingPercent == value)
				{
					return;
				}

				_channelingPercent = value;
				// Changes are forwarded to the channeling bar only when one is attached.
				RefreshChannelingDisplay();
			}
		}

		/// <summary>
		/// Is this currently performing a character switch operation.
		/// </summary>
		public bool IsCharacterSwitching { get; internal set; }

		#endregion

		#region Components
		/// <summary>
		/// Pool built with one instance of the refresh effect. OnCooldownEnd borrows from it and
		/// RemoveCooldownEndVFX returns to it.
		/// </summary>
		VFXPool cmp_vfxPool;
		#endregion

		#region UI Components
		BitmapBase mc_AILock;
		BitmapBase mc_disabled;
		Sprite mc_chargesHolder;
		BitmapBase mc_foreground;
		CircularBar mc_cooldown;
		Sprite mc_remainingHolder;
		CircularBar mc_remainingTime;
		ImageLoaderBase mc_skillIcon;
		BitmapBase mc_handleValid;
		BitmapBase mc_handleCancel;
		BitmapBase mc_dragValid;
		BitmapBase mc_dragCancel;
		Sprite mc_pulseHolder;
		#endregion

		#region Constructors
		/// <summary>
		/// This constructor requires that the asset manager is loaded
		/// </summary>
		/// <param name="hud">The parent HUD momvcie</param>
		public HUDSkillButton(HUD hud) : base() 
		{
			// Kept so the AI-lock zone can read the HUD's tactical mode.
			hudRef = hud;

			mc_pulseHolder = new Sprite();
			mc_pulseHolder.Name = "mc_pulseHolder";
			mc_pulseHolder.MouseChildren = false;
			mc_pulseHolder.MouseEnabled = false;
			// Index 0 keeps pulses behind every other child of the button.
			AddChildAt(mc_pulseHolder, 0);

			// The 175 by 175 icon is offset by -86 so it sits roughly centred on the button's
			// origin.
			mc_skillIcon = new ImageLoaderBase(0f, 0f, 175f, 175f);
			mc_skillIcon.Name = "mc_skillIcon";
			mc_skillIcon.X = -86f;
			mc_skillIcon.Y = -86f;
			mc_content.AddChild(mc_skillIcon);

			// Cooldown sweep drawn counterclockwise, 180 square and centred by offsetting half its
			// size. It stays hidden until SetCooldownRemainingRatio shows it.
			mc_cooldown = new CircularBar("./Menus/assets/png/" + Assets.menuHUD.hud_skill_bar_cooldown, 90.0f, 100, 0.0f);
			mc_cooldown.Name = "mc_cooldown";
			mc_cooldown.Clockwise = false;
			mc_cooldown.Ratio = 1.0f;
			mc_cooldown.Width = mc_cooldown.Height = 180;
			mc_cooldown.X = mc_cooldown.Width * -0.5f;
			mc_cooldown.Y = mc_cooldown.Height * -0.5f;
			mc_cooldown.Visible = false;
			mc_content.AddChild(mc_cooldown);

			// The timer bar sits in its own holder so ChannelingRemainingRatio can scale the
			// holder without touching the bar's geometry.
			mc_remainingHolder = new Sprite();
			mc_remainingHolder.Name = "mc_remainingHolder";
			mc_remainingHolder.MouseChildren = false;
			mc_remainingHolder.MouseEnabled = false;

			mc_remainingTime = new CircularBar("./Menus/assets/png/" + Assets.menuHUD.hud_skill_bar_charge02, 90.0f, 100, 0.0f);
			mc_remainingTime.Name = "mc_timeIndicator";
			mc_remainingTime.Clockwise = true;
			mc_remainingTime.Ratio = 1.0f;
			mc_remainingTime.Width = 276f;
			mc_remainingTime.Height = 274f;
			mc_remainingTime.X = -136f;
			mc_remainingTime.Y = -134.5f;
			mc_remainingTime.Visible = false;
			mc_remainingHolder.AddChild(mc_remainingTime);
			mc_content.AddChild(mc_remainingHolder);

			// Silence overlay with a shadow inserted at child 0, so the shadow draws underneath
			// the icon art.
			mc_disabled = new BitmapBase(Assets.menuHUD.hud_icon_silence);
			mc_disabled.Name = "mc_disabled";

			var mc_shadow = new BitmapBase(Assets.menuHUD.hud_skill_bar_cooldown);
			mc_shadow.Name = "mc_shadow";
			mc_shadow.X = -16f;
			mc_shadow.Y = -16f;
			mc_shadow.Width = mc_shadow.Height = 180;
			mc_disabled.AddChildAt(mc_shadow, 0);
			mc_disabled.X = -74f;
			mc_disabled.Y = -74f;
			mc_content.AddChild(mc_disabled);

			mc_foreground = new BitmapBase(Assets.menuHUD.hud_skill_top);
			mc_foreground.Name = "mc_foreground";
			mc_foreground.X = -105f;
			mc_foreground.Y = -104f;
			mc_content.AddChild(mc_foreground);

			// The charge segments live here. The holder stays hidden until DrawCharges finds at
			// least one charge.
			mc_chargesHolder = new Sprite();
			mc_chargesHolder.Name = "mc_chargesHolder";
			mc_chargesHolder.ScaleX = 1.5f;
			mc_chargesHolder.ScaleY = 1.5f;
			mc_chargesHolder.X = -108.5f;
			mc_chargesHolder.Y = -107.5f;
			mc_chargesHolder.Visible = false;
			mc_chargesHolder.MouseChildren = false;
			mc_chargesHolder.MouseEnabled = false;
			mc_content.AddChild(mc_chargesHolder);

			// A 200-wide field starting at -100 keeps the centred countdown on the button's
			// vertical axis.
			Textfield.X = -100.0f;
			Textfield.Y = 2.0f;
			Textfield.Width = 200;
			Textfield.FontSize = 80;
			Textfield.TextColor = 0xEAECF6;
			Textfield.Align = TextFormatAlign.Center;
			Textfield.VAlign = TextFormatVAlign.Center;
			Textfield.UseDefaultShadow = true;
			Textfield.AntiSpillType = AntiSpillType.Drop;
			mc_content.AddChild(Textfield);

			// AI-lock badge at 0.6 scale, shown through IsAILocked.
			mc_AILock = new BitmapBase(Assets.menuHUD.hud_locked_grey);
			mc_AILock.Name = "mc_AIlock";
			mc_AILock.X = -152f;
			mc_AILock.Y = -144f;
			mc_AILock.ScaleX = mc_AILock.ScaleY = 0.60f;
			mc_AILock.Visible = false;
			mc_content.AddChild(mc_AILock);

			// The drag ring is shown only during directional drags.
			mc_dragZone.Visible = false;

			// The touch hit area is the foreground frame's bounds in this button's coordinates.
			HitRect = mc_foreground.GetBounds(this);

			PulsePool = new List<Sprite>();

			cmp_vfxPool = new VFXPool("3d/VFX/menus/hud/vfx_menus_hud_button_refresh_attack.bdae", 1, false);
			cmp_vfxPool.Name = "vfxPool";
			AddChild(cmp_vfxPool);

			// Half the drag zone's width becomes the clamp radius used by UpdatePosition.
			DragRadius = mc_dragZone.Width * 0.5f;

			// A touch leaving the button closes the skill detail and re-arms hold detection.
			TouchOut += TouchHoldTouchEndHandler;

			// Hidden until the owner shows it.
			Visible = false;
		}
		#endregion

		/// <summary>
		/// Detaches every handler this button added to itself and to its zones, stops the
		/// auto-attack loop and drops its references. It then removes the charge bars. Call it
		/// before discarding the button.
		/// </summary>
		public void Clear()
		{
			hudRef = null;
			TouchHold -= TouchHoldHandler;
			TouchOut -= TouchHoldTouchEndHandler;
			if (CancelZone != null)
			{
				CancelZone.TouchOver -= CancelTouchOverHandler;
				CancelZone.TouchOut -= CancelTouchOutHandler;
			}
			if (AILockZone != null)
			{
				AILockZone.TouchOver -= AILockTouchOverHandler;
				AILockZone.TouchOut -= AILockTouchOutHandler;
			}

			if (TacticalPulseTween != null)
			{
				// Stops the pending delayed call so ShowAutoAttackUsed does not run on a cleared
				// button.
				TacticalPulseTween.Kill();
				TacticalPulseTween = null;
			}
			if (ChannelingProgressBar != null)
			{
				ChannelingProgressBar = null;
			}
			SkillData = null;

			// Removes the charge bars from the display tree and empties both lists.
			ClearCharges();
		}
		#region Methods
		#region UI
		/// <summary>
		/// Builds the drag area from two images of the same asset, one for valid and one for
		/// cancel. RefreshCancelVisuals toggles which one is visible.
		/// </summary>
		protected override void CreateDragZone()
		{
			//creating the drag area
			mc_dragZone = new Sprite();
			mc_dragZone.Name = "mc_dragZone";
			mc_content.AddChild(mc_dragZone);

			mc_dragValid = new BitmapBase(Assets.menuHUD.hud_dragzone_skill);
			mc_dragValid.X = mc_dragValid.Width * -0.5f;
			mc_dragValid.Y = mc_dragValid.Height * -0.5f;
			mc_dragZone.AddChild(mc_dragValid);

			mc_dragCancel = new BitmapBase(Assets.menuHUD.hud_dragzone_skill);
			mc_dragCancel.X = mc_dragCancel.Width * -0.5f;
			mc_dragCancel.Y = mc_dragCancel.Height * -0.5f;
			mc_dragCancel.Visible = false;
			mc_dragZone.AddChild(mc_dragCancel);
		}

		/// <summary>
		/// Left empty, so this button has no direction indicator.
		/// </summary>
		protected override void CreateIndicator()
		{
		}

		/// <summary>
		/// The handle goes directly under this button rather than mc_content. Its valid and cancel
		/// images are toggled the same way as the drag zone's.
		/// </summary>
		protected override void CreateHandle()
		{
			//creating the drag handle image...
			mc_handle = new Sprite();
			mc_handle.Name = "mc_handle";
			mc_handle.Visible = false;
			AddChild(mc_handle);

			mc_handleValid = new BitmapBase(Assets.menuHUD.hud_dragzone_handle);
			mc_handleValid.X = mc_handleValid.Width * -0.5f;
			mc_handleValid.Y = mc_handleValid.Height * -0.5f;
			mc_handle.AddChild(mc_handleValid);

			mc_handleCancel = new BitmapBase(Assets.menuHUD.hud_dragzone_handle);
			mc_handleCancel.X = mc_handleCancel.Width * -0.5f;
			mc_handleCancel.Y = mc_handleCancel.Height * -0.5f;
			mc_handleCancel.Visible = false;
			mc_handle.AddChild(mc_handleCancel);
		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// Ignores holds from other touches. On the tracked touch it records the position, opens
		/// the skill detail and unhooks itself, so one hold opens the detail once.
		/// </summary>
		private void TouchHoldHandler(object sender, TouchEventArgs touchEvent)
		{
			if (touchEvent.TouchID != _touchID)
			{
				return;
			}
			TouchHoldStartingPos = touchEvent.LocalPos;
			DisplaySkillDetail?.Invoke(this, new HUDSkillDetailEventArgs(true));
			TouchHold -= TouchHoldHandler;
		}
		/// <summary>
		/// Closes the detail and re-arms the hold handler. Removing before adding keeps exactly one
		/// subscription.
		/// </summary>
		private void TouchHoldTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			DisplaySkillDetail?.Invoke(this, new HUDSkillDetailEventArgs(false));
			TouchHold -= TouchHoldHandler;
			TouchHold += TouchHoldHandler;
		}

		/// <summary>
		/// Starts a press. Hold detection is armed first, so even passive skills can open the
		/// detail on a long touch.
		/// </summary>
		protected override void TouchBeginHandler(object sender, TouchEventArgs touchEvent)
		{
			TouchHold -= TouchHoldHandler;
			TouchHold += TouchHoldHandler;

			// Passive skills never start a drag. A second touch is ignored while dragging, unless
			// this is the normal attack.
			if (SkillType == SkillComponent.Type.PASSIVE || (IsDragging && !IsNormalAttack))
			{
				return;
			}

			if (AnimationEnabled)
			{
				PressAnimation();
			}
			IsDragging = true;

			// Unsubscribing first leaves exactly one stage handler of each kind, however many
			// begins occur.
			Stage.TouchMove -= StageTouchMoveHandler;
			Stage.CaptureTouchEnd -= StageCaptureTouchEndHandler;
			Stage.TouchMove += StageTouchMoveHandler;
			Stage.CaptureTouchEnd += StageCaptureTouchEndHandler;

			// From here on, only events carrying this id are treated as this drag.
			_touchID = touchEvent.TouchID;

			//getting the local cords
			Origin = GlobalToLocal(touchEvent.StagePos);

			// Both the drag ring and the handle are centred on the point where the touch landed.
			mc_dragZone.X = mc_handle.X = Origin.X;
			mc_dragZone.Y = mc_handle.Y = Origin.Y;

			//tweening the handle to the mouse position
			TweenLite.To(mc_handle, 250, new TweenLiteArgs { Alpha = 1.0f });
			UpdatePosition(touchEvent);
			// PRESS is sent after UpdatePosition, so Ratio already reflects the touch point, which
			// at the moment of touch is (0, 0).
			DispatchUpdateEvent(new JoystickEventArgs(JoystickEventArgs.JoystickEventType.PRESS, true, true, Ratio, IsDragging));

			// Snapshot taken so the lock zone handlers can toggle relative to the state at press
			// time.
			IsAILockedAtTouchBegin = IsAILocked;
			IsOverLock = false;
			IsCancelling = false;

			// Only directional buttons show the drag ring and handle.
			mc_dragZone.Visible = IsDirectionalButton;

			mc_handle.Visible = IsDirectionalButton;

			RefreshCancelDisplay();
			RefreshAILockDisplay();

			// The normal attack shows a full sweep while held and pulses on press. Other skills
			// pulse on release instead.
			if (IsNormalAttack)
			{
				mc_cooldown.Ratio = 1.0f;
				mc_cooldown.Visible = true;
				Pulse();
			}
		}

		/// <summary>
		/// Non-directional buttons send no UPDATE events while the finger moves.
		/// </summary>
		protected override void StageTouchMoveHandler(object sender, TouchEventArgs touchEvent)
		{
			if (!IsDirectionalButton)
				return;
			
			if(touchEvent.TouchID != _touchID)
			{
				return;
			}

			UpdatePosition(touchEvent);
			DispatchUpdateEvent(new JoystickEventArgs(JoystickEventArgs.JoystickEventType.UPDATE, true, true, Ratio, IsDragging, IsSkillDisabled, IsOverLock));
		}

		/// <summary>
		/// Ends a drag for the tracked touch only. It sends exactly one release event, then resets
		/// the state and unhooks the stage handlers.
		/// </summary>
		protected override void StageCaptureTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (IsDragging && (touchEvent.TouchID == _touchID))
			{
				// Lock beats cancel, and cancel beats a plain release. Over the lock zone,
				// LOCK_RELEASE is sent even if cancelling is set.
				if (IsOverLock)
				{
					DispatchUpdateEvent(new JoystickEventArgs(JoystickEventArgs.JoystickEventType.LOCK_RELEASE, true, true, Ratio, false, IsSkillDisabled, IsOverLock));
				}
				else
				{
					if (IsCancelling)
					{
						DispatchUpdateEvent(new JoystickEventArgs(JoystickEventArgs.JoystickEventType.CANCEL_RELEASE, true, true, Ratio, false, IsSkillDisabled, IsOverLock));
					}
					else
					{
						DispatchUpdateEvent(new JoystickEventArgs(JoystickEventArgs.JoystickEventType.RELEASE, true, true, Ratio, false, IsSkillDisabled, IsOverLock));
					}

				}
				// Whatever the release type, the detail closes and the drag flags reset before the
				// stage handlers are removed.
				DisplaySkillDetail?.Invoke(this, new HUDSkillDetailEventArgs(false));
				IsCancelling = false;
				IsOverLock = false;
				IsDragging = false;
				mc_handle.Visible = false;
				mc_dragZone.Visible = false;
				Stage.TouchMove -= StageTouchMoveHandler;
				Stage.CaptureTouchEnd -= StageCaptureTouchEndHandler;

				RefreshCancelDisplay();
				RefreshAILockDisplay();

				// A usable skill pulses on release. The normal attack instead hides the sweep it
				// showed on press.
				if (!IsNormalAttack && IsSkillInteractable)
				{
					Pulse();
				}
				else if(IsNormalAttack)
				{
					mc_cooldown.Visible = false;
				}

				ReleaseAnimation();
			}
		}

		/// <summary>
		/// After the base release it applies the same visuals as a touch end, but this override
		/// sends no event of its own.
		/// </summary>
		public override void ReleaseHandle()
		{
			base.ReleaseHandle();
			if (!IsNormalAttack && IsSkillInteractable)
			{
				Pulse();
			}
			else if(IsNormalAttack)
			{
				mc_cooldown.Visible = false;
			}

			RefreshCancelDisplay();
			RefreshAILockDisplay();

			mc_handle.Visible = false;
			mc_dragZone.Visible = false;
		}

		/// <summary>
		/// Only the tracked drag can mark cancelling. CANCEL_OVER carries the current drag and lock
		/// state.
		/// </summary>
		void CancelTouchOverHandler(object sender, TouchEventArgs touchEvent)
		{
			if (!IsDragging || touchEvent.TouchID != _touchID)
			{
				return;
			}
			IsCancelling = true;

			DispatchUpdateEvent(new JoystickEventArgs(JoystickEventArgs.JoystickEventType.CANCEL_OVER, true, true, Ratio, IsDragging, IsSkillDisabled, IsOverLock));
		}

		/// <summary>
		/// Leaving the cancel zone during the tracked drag restores the valid visuals.
		/// </summary>
		void CancelTouchOutHandler(object sender, TouchEventArgs touchEvent)
		{
			if (!IsDragging || touchEvent.TouchID != _touchID)
			{
				return;
			}
			IsCancelling = false;

			DispatchUpdateEvent(new JoystickEventArgs(JoystickEventArgs.JoystickEventType.CANCEL_OUT, true, true, Ratio, IsDragging, IsSkillDisabled, IsOverLock));
		}
		#endregion

		/// <summary>
		/// Converts the touch to local space and clamps it to a circle of DragRadius around Origin.
		/// For example, with DragRadius 100, Origin (0,0) and a touch at (300,400), dist is 500.
		/// The point is scaled by 0.2 to (60,80), so Ratio becomes (0.6,0.8).
		/// </summary>
		protected override void UpdatePosition(TouchEventArgs touchEvent)
		{
			_position = GlobalToLocal(touchEvent.StagePos);
			float dist = Vector2.Distance(_position, Origin);

			if (dist > DragRadius)
			{
				// Pulls the point back onto the circle while keeping its direction from Origin.
				_position = Origin + (_position - Origin) * (DragRadius / dist);
			}

			// Ratio is the offset in units of DragRadius, so each component lies in [-1, 1].
			Ratio = (_position - Origin) / DragRadius;

			mc_handle.X = _position.X;
			mc_handle.Y = _position.Y;
		}

		/// <summary>
		/// Toggles each valid/cancel pair so exactly one image of each pair is visible.
		/// </summary>
		void RefreshCancelVisuals()
		{
			if (CancelZone != null)
			{
				CancelZone.IsOver = _isCancelling;
			}

			mc_dragCancel.Visible = _isCancelling;
			mc_dragValid.Visible = !_isCancelling;

			mc_handleCancel.Visible = _isCancelling;
			mc_handleValid.Visible = !_isCancelling;

			mc_skillIcon.Alpha = _isCancelling ? 0.4f : 1f;
		}

		/// <summary>
		/// The cancel zone appears only while dragging a usable skill. With no zone attached, it
		/// does nothing.
		/// </summary>
		public void RefreshCancelDisplay()
		{
			if (CancelZone == null)
			{
				return;
			}
			CancelZone.Visible = IsSkillInteractable && IsDragging;
		}
		#region AI Lock
		/// <summary>
		/// Entering the lock zone flips IsAILocked away from its value at touch begin, so leaving
		/// again restores it.
		/// </summary>
		void AILockTouchOverHandler(object sender, TouchEventArgs touchEvent)
		{
			if (!IsDragging ||touchEvent.TouchID != _touchID)
			{
				return;
			}

			IsOverLock = true;

			IsAILocked = !IsAILockedAtTouchBegin;

			// The last flag, IsAILocked != IsOverLock, works out to IsAILockedAtTouchBegin here.
			// Begin false gives IsAILocked true and IsOverLock true, hence false.
			DispatchUpdateEvent(new JoystickEventArgs(JoystickEventArgs.JoystickEventType.LOCK_OVER, true, true, Ratio, IsDragging, IsSkillDisabled, IsAILocked != IsOverLock));
		}

		void AILockTouchOutHandler(object sender, TouchEventArgs touchEvent)
		{
			if (!IsDragging ||touchEvent.TouchID != _touchID)
			{
				return;
			}

			IsOverLock = false;

			IsAILocked = IsAILockedAtTouchBegin;

			// As in the over handler, IsAILocked != IsOverLock here reduces to
			// IsAILockedAtTouchBegin. Begin true gives true != false.
			DispatchUpdateEvent(new JoystickEventArgs(JoystickEventArgs.JoystickEventType.LOCK_OUT, true, true, Ratio, IsDragging, IsSkillDisabled, IsAILocked != IsOverLock));
		}

		/// <summary>
		/// With no zone attached, IsOverLock changes only the field.
		/// </summary>
		void RefreshLockVisuals()
		{
			if (AILockZone == null)
			{
				return;
			}
			AILockZone.IsOver = IsOverLock;
		}

		void RefreshAILockDisplay()
		{
			if (AILockZone == null)
			{
				return;
			}
			// When locked, the idle state shows yellow and hovering shows white. When unlocked,
			// idle is grey and hovering is yellow.
			AILockZone.IdlePath = IsAILocked ? Assets.menuHUD.hud_locked_yellow : Assets.menuHUD.hud_locked_grey ;
			AILockZone.OverPath = IsAILocked ? Assets.menuHUD.hud_locked_white : Assets.menuHUD.hud_locked_yellow;
			// The zone is visible only while dragging, in tactical mode, and when the HUD
			// component allows locking.
			AILockZone.Visible = IsDragging && GetIsTacticalModeOn() && Game.HudComponent.CanLockSkills;
		}
		#endregion

		/// <summary>
		/// Replaces the icon loader with a new one and loads SkillIcon, falling back to
		/// DefaultSkillIcon if the load fails. It then applies or clears the element tint and marks
		/// the icon up to date.
		/// </summary>
		public async Task LoadSkillIcon()
		{
			// The old loader stays on screen until the new icon has loaded, so the slot is not
			// empty during the await.
			DisplayObject oldIconLoader = mc_skillIcon;

			mc_skillIcon = new ImageLoaderBase(0, 0, 175, 175);
			mc_skillIcon.Name = "mc_skillIcon";
			mc_skillIcon.X = -86;
			mc_skillIcon.Y = -86;
			// Insertion at index 1 keeps the icon below the overlays appended after it in the
			// constructor.
			mc_content.AddChildAt(mc_skillIcon, 1);

			var skillIconResult = await mc_skillIcon.Load(SkillIcon);

			if (!skillIconResult.Success)
			{
				// The fallback load's result is not checked, and both the filter step and the flag
				// update run regardless.
				await mc_skillIcon.Load(DefaultSkillIcon);
			}
			mc_skillIcon.CacheAsBitmap = true;

			if (IsSkillTinted)
			{
				// The element's gradient map bitmap feeds a ColorMapFilter that recolours the
				// icon.
				var gradientMap = new BitmapBase(GetGradienMap(SkillElement));
				mc_skillIcon.Filters = new Filter[] { new ColorMapFilter(gradientMap.Bitmap.BitmapData) };
			}
			else
			{
				// An empty filter array removes any tint left over from an earlier load.
				mc_skillIcon.Filters = new Filter[] { };
			}

			// The old loader is detached only if it is still parented.
			if (oldIconLoader != null && oldIconLoader.Parent != null)
			{
				oldIconLoader.Parent.RemoveChild(oldIconLoader);
			}

			// Set only after the loads and the filter step. A load that throws leaves the flag as
			// it was.
			IsIconUpToDate = true;
		}

		/// <summary>
		/// Removes every bar in both lists from its parent and empties the lists. Each bar is
		/// expected to still have a parent.
		/// </summary>
		private void ClearCharges()
		{
			foreach (var CircularBar in ChargeBGs)
			{
				CircularBar.Parent.RemoveChild(CircularBar);
			}
			foreach (var chargeMC in ChargeMCs)
			{
				chargeMC.Parent.RemoveChild(chargeMC);
			}
			ChargeBGs.Clear();
			ChargeMCs.Clear();
		}

		/// <summary>
		/// Rebuilds one arc per charge inside mc_chargesHolder, showing the first
		/// CurrentChargeCount of them. A count of 0 hides the holder and builds nothing.
		/// </summary>
		private void DrawCharges()
		{
			ClearCharges();

			mc_chargesHolder.Visible = _chargeCount > 0;
			if (_chargeCount == 0)
			{
				return;
			}

			// Degrees left empty between neighbouring segments.
			float gap = 4;
			// This is integer division. 3 charges give 120, and 7 give 51, so seven segments span
			// 357 degrees.
			float chargeAngle = 360 / _chargeCount;

			for (int i = 0; i < _chargeCount; i++)
			{
				// Each segment starts chargeAngle degrees further round than the previous one,
				// beginning at 90.
				var mc_bg = new CircularBar("./Menus/assets/png/" + Assets.menuHUD.hud_skill_bar_charge, 90.0f + (chargeAngle * -i) , 100, 1.0f);
				mc_bg.Name = "mc_charge_" + (i + 1);
				mc_bg.Clockwise = true;
				// A segment fills its share of the circle minus the gap. With 3 charges, 1 / (360
				// / 116) is about 0.322, which is 116 degrees.
				mc_bg.Ratio = 1.0f / (360 / (chargeAngle - gap));
				// Uses the current charge count so a rebuild keeps the right segments lit.
				mc_bg.Visible = i < _currentChargeCount;
				mc_chargesHolder.AddChild(mc_bg);
				// Registered so CurrentChargeCount can toggle it by index.
				ChargeMCs.Add(mc_bg);
			}
		}

		/// <summary>
		/// Passive skills lose the foreground frame and draw the content at 0.75 alpha. Every other
		/// type restores both.
		/// </summary>
		private void RefreshTypeDisplay()
		{
			if (SkillType == SkillComponent.Type.PASSIVE)
			{
				mc_foreground.Visible = false;
				mc_content.Alpha = 0.75f;
			}
			else
			{
				mc_foreground.Visible = true;
				mc_content.Alpha = 1f;
			}
		}

		/// <summary>
		/// Plays one expanding, fading ring. It reuses a pooled sprite when available and runs two
		/// chained linear tweens that return the sprite to the pool.
		/// </summary>
		public void Pulse()
		{
			Sprite mc_pulse;

			// A reused sprite keeps the tint it was given when first built, whatever
			// IsNormalAttack is now.
			if (PulsePool.Count > 0)
			{
				mc_pulse = PulsePool.Pop();
			}
			else
			{
				mc_pulse = new Sprite();
				var mc_vfx = new BitmapBase(Assets.menuHUD.hud_attack_VFX);
				if (!IsNormalAttack)
				{
					// Only pulses built while not the normal attack are tinted yellow.
					Colorize.Tint(mc_vfx.Bitmap, 0xFFFF00);
				}
				mc_vfx.ScaleX = mc_vfx.ScaleY = 1.2f;
				mc_vfx.Center();
				mc_pulse.AddChild(mc_vfx);
			}
			mc_pulseHolder.AddChild(mc_pulse);

			mc_pulse.Alpha = 1.0f;
			// Reset because a pooled sprite comes back with alpha 0 and the final scale.
			mc_pulse.ScaleX = mc_pulse.ScaleY = PulseInitialScale;

			// Scale reached when fading begins. With the defaults 0.5, 0.8 and 0.3, this is 0.5 +
			// 0.3 * 0.3 = 0.59.
			float fadeScale = PulseInitialScale + ((PulseFinalScale - PulseInitialScale) * PulseFadeStart);

			// The first phase lasts PulseDuration * PulseFadeStart, which is 105 ms with the
			// defaults.
			TweenLite.To(mc_pulse, (int)(PulseDuration * PulseFadeStart), new TweenLiteArgs { ScaleX = fadeScale, ScaleY = fadeScale, Ease = Linear.EaseNone, OnComplete = PulseExpandCompleteHandler });
		}

		/// <summary>
		/// The second phase grows to the final scale while fading to 0 over the rest of the
		/// duration, which is 245 ms with the defaults.
		/// </summary>
		private void PulseExpandCompleteHandler(ITween tween, object param)
		{
			TweenLite.To(tween.Target, (int)(PulseDuration * (1.0f - PulseFadeStart)), new TweenLiteArgs { ScaleX = PulseFinalScale, ScaleY = PulseFinalScale, Alpha = 0.0f, Ease = Linear.EaseNone, OnComplete = PulseFadeCompleteHandler });
		}

		/// <summary>
		/// Detaches the faded sprite and returns it to the pool for the next Pulse.
		/// </summary>
		private void PulseFadeCompleteHandler(ITween tween, object param)
		{
			var target = tween.Target as Sprite;

			target.Parent.RemoveChild(target);
			PulsePool.Add(target);
		}

		/// <summary>
		/// Shows the refresh effect and plays the reload sound for the first three skill slots. The
		/// sound differs in RAID_MOBA mode.
		/// </summary>
		private void OnCooldownEnd()
		{
			//Always remove existing one first to prevent leak.
			if (CooldownEndVfx != null)
			{
				RemoveCooldownEndVFX();
			}

			// Placed at the button's origin at scale 100.
			CooldownEndVfx = cmp_vfxPool.GetInstance();
			CooldownEndVfx.X = 0;
			CooldownEndVfx.Y = 0;
			CooldownEndVfx.UniformScale = 100;

			// The delayed call releases whichever instance is current when it fires, after 800 ms.
			Tween.DelayedCall(800,RemoveCooldownEndVFX);

			string soundID = "";

			// The null-conditional chain gives null when the stage, world or gameplay component is
			// missing, and null counts as not RAID_MOBA.
			GameMode? gameMode = Stage?.World?.GetGlobalComponent<GameplayComponent>()?.GameMode;

			// Slots 1 to 3 each have their own RAID_MOBA sound and share one sound in every other
			// mode. Other button ids leave soundID unset.
			switch (SkillButtonId)
			{
				case HudGamepadComponent.HudSkillButtonId.SKILL_1:
					if (gameMode == GameMode.RAID_MOBA)
					{
						soundID = "sfx_moba_reloaded_skill_1";
					}
					else
					{
						soundID = "sfx_ui_skill_reloaded";
					}
					break;
				case HudGamepadComponent.HudSkillButtonId.SKILL_2:
					if (gameMode == GameMode.RAID_MOBA)
					{
						soundID = "sfx_moba_reloaded_skill_2";
					}
					else
					{
						soundID = "sfx_ui_skill_reloaded";
					}
					break;
				case HudGamepadComponent.HudSkillButtonId.SKILL_3:
					if (gameMode == GameMode.RAID_MOBA)
					{
						soundID = "sfx_moba_reloaded_skill_3";
					}
					else
					{
						soundID = "sfx_ui_skill_reloaded";
					}
					break;
			}

			if (!string.IsNullOrEmpty(soundID) )
			{
				// The sound bridge comes from the display root. If there is no root or no bridge,
				// no sound plays.
				var bridge = UserInterface.Utilities.DisplayObjectUtilities.GetRoot(this)?.GetBridge<SoundBridge>();
				bridge?.PlaySFX(soundID);
			}
		}

		/// <summary>
		/// The param is unused and exists to match the delayed-call signature. A second call finds
		/// null and does nothing.
		/// </summary>
		private void RemoveCooldownEndVFX(object param = null)
		{
			if (CooldownEndVfx != null)
			{
				cmp_vfxPool.ReleaseInstance(CooldownEndVfx);
				CooldownEndVfx = null;
			}
		}

		/// <summary>
		/// Runs every 500 ms while IsAutoAttackUsed is true. Each round resets Origin to (0,0),
		/// pulses if this is the normal attack, and reschedules itself.
		/// </summary>
		private void ShowAutoAttackUsed(object param = null)
		{
			Origin = Vector2.Zero;
			if (IsNormalAttack)
			{
				Pulse();
			}
			//Do Next loop
			TacticalPulseTween = Tween.DelayedCall(500, ShowAutoAttackUsed);
		}

		/// <summary>
		/// Stops the loop by killing the pending call. It is reached only through the
		/// IsAutoAttackUsed setter, after a true value started the loop.
		/// </summary>
		private void HideAutoAttackUsed()
		{
			TacticalPulseTween.Kill();
			TacticalPulseTween = null;
		}

		/// <summary>
		/// Without a HUD reference, tactical mode counts as off, which hides the AI-lock zone.
		/// </summary>
		private bool GetIsTacticalModeOn()
		{
			if (hudRef == null)
			{
				return false;
			}

			return hudRef.IsTacticalModeOn;
		}

		/// <summary>
		/// Shows the attached bar only while the channel is strictly between 0 and 1, with a label
		/// from the skill data. Outside that range it hides the bar.
		/// </summary>
		private void RefreshChannelingDisplay()
		{
			if (ChannelingProgressBar != null)
			{
				if (_channelingPercent > 0 && _channelingPercent < 1f)
				{
					ChannelingProgressBar.Visible = true;
					// The bar shows the remaining part. For example, 0.25 channelled shows 0.75.
					ChannelingProgressBar.Percent = 1f - _channelingPercent;
					// Without a localisation id, the raw skill id becomes the label. SkillData
					// must be set whenever the channel is in range.
					if (string.IsNullOrEmpty(SkillData.LocId))
					{
						ChannelingProgressBar.Label = SkillData.SkillID;
					}
					else
					{
						ChannelingProgressBar.TextfieldLabel.StringID = SkillData.LocId;
					}
				}
				else
				{
					ChannelingProgressBar.Visible = false;
				}
			}
		}

		/// <summary>
		/// Maps an element to its gradient map asset. Any element not listed falls back to the none
		/// map.
		/// </summary>
		private string GetGradienMap(Element element)
		{
			switch (element)
			{
				case Element.DARK:
					return Assets.commonMisc.gradientMap_dark;
				case Element.Fire:
					return Assets.commonMisc.gradientMap_fire;
				case Element.LUM:
					return Assets.commonMisc.gradientMap_light;
				case Element.NATURE:
					return Assets.commonMisc.gradientMap_nature;
				case Element.WATER:
					return Assets.commonMisc.gradientMap_water;
				default:
					return Assets.commonMisc.gradientMap_none;
			}
		}

		private void RefreshUltimateDisplay()
		{
			if (_isUltimate)
			{
				mc_foreground.Img = Assets.menuHUD.hud_skill_top_ultimate;
			}
			else
			{
				mc_foreground.Img = Assets.menuHUD.hud_skill_top;
			}
		}
		#endregion
		/// <summary>
		/// Stores the zone and routes its hover events to the cancel handlers. Clear later unhooks
		/// them.
		/// </summary>
		public void AddCancelZone(HUDDragZone cancelZone)
		{
			CancelZone = cancelZone;
			CancelZone.TouchOver += CancelTouchOverHandler;
			CancelZone.TouchOut += CancelTouchOutHandler;
		}

		/// <summary>
		/// Stores the zone and routes its hover events to the lock handlers. RemoveAILockZone or
		/// Clear unhooks them.
		/// </summary>
		public void AddAILockZone(HUDDragZone aiLockZone)
		{
			AILockZone = aiLockZone;
			AILockZone.TouchOver += AILockTouchOverHandler;
			AILockZone.TouchOut += AILockTouchOutHandler;
		}

		/// <summary>
		/// Unhooks and forgets the zone. After this the lock handlers no longer fire and lock
		/// displays do nothing.
		/// </summary>
		public void RemoveAILockZone()
		{
			if(AILockZone != null)
			{
				AILockZone.TouchOver -= AILockTouchOverHandler;
				AILockZone.TouchOut -= AILockTouchOutHandler;
				AILockZone = null;
			}
		}

		/// <summary>
		/// Without a bar, ChannelingPercent changes are only stored.
		/// </summary>
		public void AddChannelingProgressBar(ProgressBar channelingProgressBar)
		{
			ChannelingProgressBar = channelingProgressBar;
		}

		/// <summary>
		/// Does nothing unless a drag is active. Otherwise it marks the drag as cancelling, which
		/// swaps to the cancel art, and releases the handle.
		/// </summary>
		public void CancelRelease()
		{
			if (IsDragging == false)
			{
				return;
			}
			IsCancelling = true;
			ReleaseHandle();
		}

		/// <summary>
		/// Writes the field directly, so RefreshCancelVisuals does not run and the zone and icon
		/// art stay as they were. The CANCEL_RELEASE event reports dragging as false.
		/// </summary>
		public void CancelSkill()
		{
			mc_handle.Visible = false;
			mc_dragZone.Visible = false;
			_isCancelling = true;

			DispatchUpdateEvent(new JoystickEventArgs(JoystickEventArgs.JoystickEventType.CANCEL_RELEASE, true, true, Ratio, false));
		}

		/// <summary>
		/// Writes the member for a token. Level 0 targets this class.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// A non-zero level addresses the base class, lowered by one per step.
			if (level != 0)
			{
				base.SetFastValue(token, level - 1, value);
				return;
			}
			switch (token)
			{
				// Tokens 48 and 49 are read-only computed properties, so writes to them are
				// ignored.
				case 48:
                {
					break;
                }
				case 49:
                {
					break;
                }
				// Tokens 1 to 39 store straight into fields with no refresh. From 40 on, property
				// setters run with their side effects: for example, 46 also reloads SkillData and
				// 67 redraws the charges.
				case 1:
					PulsePool = (List<Sprite>) value;
					break;
				case 2:
					hudRef = (HUD) value;
					break;
				case 3:
					ChargeBGs = (List<CircularBar>) value;
					break;
				case 4:
					ChargeMCs = (List<CircularBar>) value;
					break;
				case 5:
					TouchHoldStartingPos = (Vector2) value;
					break;
				case 6:
					TacticalPulseTween = (Tween) value;
					break;
				case 7:
					CooldownEndVfx = (VFX) value;
					break;
				case 8:
					_skillID = (string) value;
					break;
				case 9:
					_isAutoAttackUsed = (bool) value;
					break;
				case 10:
					_isOverLock = (bool) value;
					break;
				case 11:
					_isAILocked = (bool) value;
					break;
				case 12:
					_isSkillDisabled = (bool) value;
					break;
				case 13:
					_isUltimate = (bool) value;
					break;
				case 14:
					_isCancelling = (bool) value;
					break;
				case 15:
					_skillElement = (Element) value;
					break;
				case 16:
					_isSkillTinted = (bool) value;
					break;
				case 17:
					_skillIcon = (string) value;
					break;
				case 18:
					_cooldownTime = (int) value;
					break;
				case 19:
					_multicastDelayRemainingRatio = (float) value;
					break;
				case 20:
					_channelingRemainingRatio = (float) value;
					break;
				case 21:
					_chargeCount = (int) value;
					break;
				case 22:
					_currentChargeCount = (int) value;
					break;
				case 23:
					_skillType = (SkillComponent.Type) value;
					break;
				case 24:
					_channelingPercent = (float) value;
					break;
				case 25:
					cmp_vfxPool = (VFXPool) value;
					break;
				case 26:
					mc_AILock = (BitmapBase) value;
					break;
				case 27:
					mc_disabled = (BitmapBase) value;
					break;
				case 28:
					mc_chargesHolder = (Sprite) value;
					break;
				case 29:
					mc_foreground = (BitmapBase) value;
					break;
				case 30:
					mc_cooldown = (CircularBar) value;
					break;
				case 31:
					mc_remainingHolder = (Sprite) value;
					break;
				case 32:
					mc_remainingTime = (CircularBar) value;
					break;
				case 33:
					mc_skillIcon = (ImageLoaderBase) value;
					break;
				case 34:
					mc_handleValid = (BitmapBase) value;
					break;
				case 35:
					mc_handleCancel = (BitmapBase) value;
					break;
				case 36:
					mc_dragValid = (BitmapBase) value;
					break;
				case 37:
					mc_dragCancel = (BitmapBase) value;
					break;
				case 38:
					mc_pulseHolder = (Sprite) value;
					break;
				case 39:
					DisplaySkillDetail = (SkillDetailEvent) value;
					break;
				case 40:
					CancelZone = (HUDDragZone) value;
					break;
				case 41:
					AILockZone = (HUDDragZone) value;
					break;
				case 42:
					ChannelingProgressBar = (ProgressBar) value;
					break;
				case 43:
					SkillButtonId = (HudGamepadComponent.HudSkillButtonId) value;
					break;
				case 44:
					IsDirectionalButton = (bool) value;
					break;
				case 45:
					IsNormalAttack = (bool) value;
					break;
				case 46:
					SkillID = (string) value;
					break;
				case 47:
					SkillData = (SkillData) value;
					break;
				case 50:
					IsAutoAttackUsed = (bool) value;
					break;
				case 51:
					IsOverLock = (bool) value;
					break;
				case 52:
					IsAILockedAtTouchBegin = (bool) value;
					break;
				case 53:
					IsAILocked = (bool) value;
					break;
				case 54:
					IsSkillDisabled = (bool) value;
					break;
				case 55:
					IsUltimate = (bool) value;
					break;
				case 56:
					IsCancelling = (bool) value;
					break;
				case 57:
					IsIconUpToDate = (bool) value;
					break;
				case 58:
					SkillElement = (Element) value;
					break;
				case 59:
					IsSkillTinted = (bool) value;
					break;
				case 60:
					SkillIcon = (string) value;
					break;
				case 61:
					CooldownTime = (int) value;
					break;
				case 62:
					DefaultSkillIcon = (string) value;
					break;
				case 63:
					Cooldown = (float) value;
					break;
				case 64:
					// Uses the private setter directly, bypassing SetCooldownRemainingRatio and
					// its visuals.
					CooldownRemainingRatio = (float) value;
					break;
				case 65:
					MulticastDelayRemainingRatio = (float) value;
					break;
				case 66:
					ChannelingRemainingRatio = (float) value;
					break;
				case 67:
					ChargeCount = (int) value;
					break;
				case 68:
					CurrentChargeCount = (int) value;
					break;
				case 69:
					SkillType = (SkillComponent.Type) value;
					break;
				case 70:
					ChannelingPercent = (float) value;
					break;
				case 71:
					PulseInitialScale = (float) value;
					break;
				case 72:
					PulseFinalScale = (float) value;
					break;
				case 73:
					PulseDuration = (float) value;
					break;
				case 74:
					PulseFadeStart = (float) value;
					break;
				case 75:
					IsCharacterSwitching = (bool) value;
					break;
				default:
					// A token that is not listed throws instead of being ignored.
					throw new FastAccessException(token);
			}
		}


		/// <summary>
		/// Mirrors SetFastValue with the same token numbers. Tokens 48 and 49 are readable here and
		/// are computed on each call.
		/// </summary>
		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level != 0)
			{
				// A non-zero level defers to the base class one level down.
				return base.GetFastValue(token, level - 1);
			}
			switch (token)
			{
				case 1:
					return PulsePool;
				case 2:
					return hudRef;
				case 3:
					return ChargeBGs;
				case 4:
					return ChargeMCs;
				case 5:
					return TouchHoldStartingPos;
				case 6:
					return TacticalPulseTween;
				case 7:
					return CooldownEndVfx;
				case 8:
					return _skillID;
				case 9:
					return _isAutoAttackUsed;
				case 10:
					return _isOverLock;
				case 11:
					return _isAILocked;
				case 12:
					return _isSkillDisabled;
				case 13:
					return _isUltimate;
				case 14:
					return _isCancelling;
				case 15:
					return _skillElement;
				case 16:
					return _isSkillTinted;
				case 17:
					return _skillIcon;
				case 18:
					return _cooldownTime;
				case 19:
					return _multicastDelayRemainingRatio;
				case 20:
					return _channelingRemainingRatio;
				case 21:
					return _chargeCount;
				case 22:
					return _currentChargeCount;
				case 23:
					return _skillType;
				case 24:
					return _channelingPercent;
				case 25:
					return cmp_vfxPool;
				case 26:
					return mc_AILock;
				case 27:
					return mc_disabled;
				case 28:
					return mc_chargesHolder;
				case 29:
					return mc_foreground;
				case 30:
					return mc_cooldown;
				case 31:
					return mc_remainingHolder;
				case 32:
					return mc_remainingTime;
				case 33:
					return mc_skillIcon;
				case 34:
					return mc_handleValid;
				case 35:
					return mc_handleCancel;
				case 36:
					return mc_dragValid;
				case 37:
					return mc_dragCancel;
				case 38:
					return mc_pulseHolder;
				case 39:
					return DisplaySkillDetail;
				case 40:
					return CancelZone;
				case 41:
					return AILockZone;
				case 42:
					return ChannelingProgressBar;
				case 43:
					return SkillButtonId;
				case 44:
					return IsDirectionalButton;
				case 45:
					return IsNormalAttack;
				case 46:
					return SkillID;
				case 47:
					return SkillData;
				case 48:
					return AnimationEnabled;
				case 49:
					return IsSkillInteractable;
				case 50:
					return IsAutoAttackUsed;
				case 51:
					return IsOverLock;
				case 52:
					return IsAILockedAtTouchBegin;
				case 53:
					return IsAILocked;
				case 54:
					return IsSkillDisabled;
				case 55:
					return IsUltimate;
				case 56:
					return IsCancelling;
				case 57:
					return IsIconUpToDate;
				case 58:
					return SkillElement;
				case 59:
					return IsSkillTinted;
				case 60:
					return SkillIcon;
				case 61:
					return CooldownTime;
				case 62:
					return DefaultSkillIcon;
				case 63:
					return Cooldown;
				case 64:
					return CooldownRemainingRatio;
				case 65:
					return MulticastDelayRemainingRatio;
				case 66:
					return ChannelingRemainingRatio;
				case 67:
					return ChargeCount;
				case 68:
					return CurrentChargeCount;
				case 69:
					return SkillType;
				case 70:
					return ChannelingPercent;
				case 71:
					return PulseInitialScale;
				case 72:
					return PulseFinalScale;
				case 73:
					return PulseDuration;
				case 74:
					return PulseFadeStart;
				case 75:
					return IsCharacterSwitching;
				default:
					throw new FastAccessException(token);
			}
		}

		/// <summary>
		/// Synchronized on a static method locks the type, so the table is built once even when
		/// several first calls arrive together.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected new static int TokenOf(FastTokenKey fastTokenKey, int level)
		{
			if (FastAccessMap == null)
			{
				// Keys pair the assembly and type text with a member name. Each value matches a
				// case in the accessors above.
				FastAccessMap = new Dictionary<FastTokenKey, int>(75)
				{
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "PulsePool"), 1},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "hudRef"), 2},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "ChargeBGs"), 3},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "ChargeMCs"), 4},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "TouchHoldStartingPos"), 5},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "TacticalPulseTween"), 6},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "CooldownEndVfx"), 7},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "_skillID"), 8},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "_isAutoAttackUsed"), 9},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "_isOverLock"), 10},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "_isAILocked"), 11},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "_isSkillDisabled"), 12},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "_isUltimate"), 13},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "_isCancelling"), 14},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "_skillElement"), 15},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "_isSkillTinted"), 16},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "_skillIcon"), 17},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "_cooldownTime"), 18},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "_multicastDelayRemainingRatio"), 19},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "_channelingRemainingRatio"), 20},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "_chargeCount"), 21},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "_currentChargeCount"), 22},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "_skillType"), 23},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "_channelingPercent"), 24},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "cmp_vfxPool"), 25},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "mc_AILock"), 26},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "mc_disabled"), 27},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "mc_chargesHolder"), 28},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "mc_foreground"), 29},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "mc_cooldown"), 30},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "mc_remainingHolder"), 31},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "mc_remainingTime"), 32},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "mc_skillIcon"), 33},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "mc_handleValid"), 34},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "mc_handleCancel"), 35},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "mc_dragValid"), 36},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "mc_dragCancel"), 37},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "mc_pulseHolder"), 38},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "DisplaySkillDetail"), 39},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "CancelZone"), 40},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "AILockZone"), 41},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "ChannelingProgressBar"), 42},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "SkillButtonId"), 43},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "IsDirectionalButton"), 44},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "IsNormalAttack"), 45},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "SkillID"), 46},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "SkillData"), 47},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "AnimationEnabled"), 48},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "IsSkillInteractable"), 49},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "IsAutoAttackUsed"), 50},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "IsOverLock"), 51},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "IsAILockedAtTouchBegin"), 52},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "IsAILocked"), 53},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "IsSkillDisabled"), 54},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "IsUltimate"), 55},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "IsCancelling"), 56},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "IsIconUpToDate"), 57},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "SkillElement"), 58},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "IsSkillTinted"), 59},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "SkillIcon"), 60},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "CooldownTime"), 61},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "DefaultSkillIcon"), 62},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "Cooldown"), 63},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "CooldownRemainingRatio"), 64},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "MulticastDelayRemainingRatio"), 65},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "ChannelingRemainingRatio"), 66},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "ChargeCount"), 67},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "CurrentChargeCount"), 68},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "SkillType"), 69},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "ChannelingPercent"), 70},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "PulseInitialScale"), 71},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "PulseFinalScale"), 72},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "PulseDuration"), 73},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "PulseFadeStart"), 74},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillButton", "IsCharacterSwitching"), 75}
				};
			}
			// Names not declared here are looked up in HUDJoystickButton, one level higher.
			if (!FastAccessMap.TryGetValue(fastTokenKey, out var value))
			{
				value = HUDJoystickButton.TokenOf(fastTokenKey, level + 1);
			}
			else
			{
				// The level goes into bit 24 and above. Level 1 turns token 5 into 5 | (1 << 24) =
				// 16777221.
				value |= level << 24;
			}
			return value;
		}
	}
}
