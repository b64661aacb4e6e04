using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Flash.Display;
using Game;
using UserInterface.Config;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Menus.Setting.Controls;

namespace UserInterface.Managers
{
    /// <summary>
    /// Tweaks variables in the UI that can be exposed/editable in the debug panel
    /// </summary>
    [Aspects.FastAccess]
    public class DebugTweakers : Sprite
    {
        #region Debug Actions

        /// <summary>
        /// Displays a popup with the data center, the silo and the CRM campaign tags
        /// </summary>
        [Debug("Debug")]
        private static void ShowCrmDebug()
        {
            string text = "";
            text += string.Format("datacenter: {0}\n", GameApplication.Instance.DataCenter);
            text += string.Format("silo: {0}\n", GameApplication.Instance.Silo);
            text += "crm campaigns:\n";

            // Null-conditional access only guards CRM itself; the cast result is used directly, so
            // a missing CRM or component fails at the first use of crm. Disposing at the end of
            // the using block ends this method's use of the component.
            using (GameCrmComponent crm = (GameCrmComponent)GameApplication.Instance.World.CRM?.GetUserComponent<CRMComponent>())
            {
                // Each campaign tag becomes one "- tag" line under the "crm campaigns:" heading
                // built above.
                foreach (string tag in crm.CrmConfig.Tags)
                {
                    text += string.Format("- {0}\n", tag);
                }
            }

            // The popup attaches to the root manager found by name on the SWF stage; if that child
            // is missing or not a RootManager, nothing is shown and the gathered text is dropped.
            RootManager root = GameApplication.Instance.World.LevelComponents.GetComponent<SWFComponent>().Stage.GetChildByName(Global.RootName) as RootManager;
            if (root != null)
            {
                ParentalInfoPopUp popUp = new ParentalInfoPopUp("CRM Debug");
                // The popup is added to the popup layer before its lines are set and it is shown.
                root.LayerPopUps.AddChild(popUp);
                // Every line ends with "\n", so the split leaves a trailing empty entry after the
                // last tag.
                popUp.TextLines = text.Split('\n');
                popUp.Show();
            }
        }

        #endregion

        #region UI Tweakers

        /// <summary>
        /// If turned on, this will display a debug button for the debug moba menu
        /// </summary>
        [Debug("Multiplayer")]
        public static bool TurnOnDebugMobaMenu { get; set; } = false;

        /// <summary>
        /// These switches are static, so one value is shared by every instance and every screen
        /// reading it.
        /// </summary>
        [Debug("Multiplayer")]
        public static bool EnableTeamSwitching { get; set; } = false;

        [Debug("Multiplayer")]
        public static bool DebugTextOnHealthBar { get; set; } = false;

        [Debug("Menu")]
        public static bool EnableSocialSentRequests { get; set; } = false;

        [Debug("Menu")]
        public static bool EnableSocialGifts { get; set; } = false;

        [Debug("Menu")]
        public static bool ShowStringID { get; set; } = false;

        [Debug("Friend")]
        public static bool ShowFriendAlias { get; set; } = false;

        [Debug("Menu")]
        public static bool ShowTouchEventTarget { get; set; } = false;

		/// <summary>
		/// Unlike the other switches, this one starts enabled.
		/// </summary>
		[Debug("Menu")]
		public static bool AddCurrencyOnTap { get; set; } = true;
		
		[Debug("Menu")]
		public static bool DisplayInvalidWSRedirection { get; set; } = false;

		[Debug("Menu")]
		public static bool UseBetaRooms { get; set; } = false;

		/// <summary>
		/// Lifetime duration of a combat text
		/// </summary>
		[FastAccess]
		public float CombatTextDuration
		{
			// Instance properties here forward to static fields, so a change made through any
			// tweaker instance applies to every combat text created afterwards.
			get { return HUDCombatText.AnimationDuration; }
			set { HUDCombatText.AnimationDuration = value; }
		}

		/// <summary>
		/// Horizontal distance traveled by a combat text relative to its target position
		/// </summary>
		[FastAccess]
		public float CombatTextDistanceX
		{
			get { return HUDCombatText.AnimationDistanceX; }
			set { HUDCombatText.AnimationDistanceX = value; }
		}

		/// <summary>
		/// Vertical distance traveled by a combat text relative to its target position
		/// </summary>
		[FastAccess]
		public float CombatTextDistanceY
		{
			get { return HUDCombatText.AnimationDistanceY; }
			set { HUDCombatText.AnimationDistanceY = value; }
		}

		/// <summary>
		/// Vertical distance the combat text will travel in its second stage
		/// </summary>
		[FastAccess]
		public float CombatTextFallOffDistanceY
		{
			get { return HUDCombatText.AnimationFallOffDistanceY; }
			set { HUDCombatText.AnimationFallOffDistanceY = value; }
		}

		/// <summary>
		/// Initial scale of the combat text
		/// </summary>
		[FastAccess]
		public float CombatTextInitialScale
		{
			get { return HUDCombatText.AnimationInitialScale; }
			set { HUDCombatText.AnimationInitialScale = value; }
		}

		/// <summary>
		/// Final scale of the combat text
		/// </summary>
		[FastAccess]
		public float CombatTextFinalScale
		{
			get { return HUDCombatText.AnimationFinalScale; }
			set { HUDCombatText.AnimationFinalScale = value; }
		}

		/// <summary>
		/// Type of easing displayed on the combat text
		/// </summary>
		[FastAccess]
		public Menus.HUD.Controls.CombatTextEasingTypes CombatTextEasing
		{
			get { return HUDCombatText.AnimationEasing; }
			set { HUDCombatText.AnimationEasing = value; }
		}

		/// <summary>
		/// The duration in millisecond of the health bar chip animation
		/// </summary>
		[FastAccess]
		public int HealthBarChipAnimationDuration
		{
			// Milliseconds, as stated above; the setter passes the value through without any range
			// check.
			get { return HUDHealthBar.DefaultFullChipDuration; }
			set { HUDHealthBar.DefaultFullChipDuration = value; }
		}

		/// <summary>
		/// Minimum health difference in percent to trigger a health chip animation
		/// </summary>
		[FastAccess]
		public float HealthBarChipAnimationThreshold
		{
			// Expressed in percent, as stated above, and stored unchanged.
			get { return HUDHealthBar.ChipDisplayThreshold; }
			set { HUDHealthBar.ChipDisplayThreshold = value; }
		}
		/// <summary>
		/// How long (in milliseconds) a user can remain in a tap-valid state when pressing the touchscreen
		/// </summary>
		[FastAccess]
		public int TapDelay
		{ 
			// Writes straight into the shared touch timing, so it affects all touch input at once,
			// not just one control.
			get { return TouchManager.TAP_DELAY; }
			set { TouchManager.TAP_DELAY = value; }
		}

		/// <summary>
		/// How far (in percent of a unit) a touch input can move until it is considered invalid for a tap action or a hold action
		/// </summary>
		[FastAccess]
		public int TapDistance
		{
			get { return TouchManager.TAP_MAX_DISTANCE; }
			set { TouchManager.TAP_MAX_DISTANCE = value; }
		}

		/// <summary>
		/// How long (in milliseconds) a user can remain in a tap-invalid state when pressing the touchscreen for a valid "press and held" tap action
		/// </summary>
		[FastAccess]
		public int TapHoldDelay
		{
			get { return TouchManager.HOLD_DELAY; }
			set { TouchManager.HOLD_DELAY = value; }
		}

		/// <summary>
		/// How far (in percent of a unit) a touch input can move until it is considered invalid for a touch-move action
		/// </summary>
		[FastAccess]
		public int TouchDistance
		{
			// Backed by the same field as TapDistance, so setting either one changes both values.
			get { return TouchManager.TAP_MAX_DISTANCE; }
			set { TouchManager.TAP_MAX_DISTANCE = value; }
		}

	    #endregion
    }
}
