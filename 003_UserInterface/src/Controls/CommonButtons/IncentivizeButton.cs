/*
 * Shows a button whose video or refresh icon, label and loading throbber follow the ad state of
 * one placement, read from a LiveOpsBridge. Setting Pointcut or ShowRefreshIcon, joining the
 * stage, or an AdsStateUpdated event all lead to RefreshDisplay. RefreshDisplay looks up the state
 * for Pointcut, toggles the throbber and input, then centers the visible icon beside the label. If
 * no bridge is assigned, it is found lazily from the display root; the button subscribes on stage
 * entry and unsubscribes on removal. The IFastAccess members and bpp map member names to integer
 * tokens and read or write members by token, forwarding other levels to the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using static Game.GameAdsComponent;

using Ixtarex.Aspects;

using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;

using UserInterface.Assets;
using UserInterface.Bridges.LiveOps;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Utilities;
using UserInterface.Controls.Throbber;

namespace UserInterface.Controls.CommonButtons
{
    public class IncentivizeButton : SimpleButton, IFastAccess
    {
        /// <summary>
        /// Public and may be assigned before the button joins the stage; when left null, the button
        /// fills it from the display root's bridge the first time a lookup succeeds.
        /// </summary>
        public LiveOpsBridge LiveOpsBridge;

        /// <summary>
        /// Backing store for Pointcut; fast-access token 2 writes it directly, so that path skips
        /// the refresh the property setter triggers.
        /// </summary>
        private string _pointcut;
        private Sprite mc_assets;
        private BitmapBase mc_refreshIcon;
        private BitmapBase mc_incentivizeIcon;

        public string Pointcut
        {
            get
            {
                return _pointcut;
            }

            set
            {
                _pointcut = value;
                RefreshDisplay();
            }
        }

        /// <summary>
        /// Last state read in RefreshDisplay; it keeps its default until a bridge and a non-null
        /// Pointcut are both present.
        /// </summary>
        public AdState State { get; private set; }

        public bool ShowRefreshIcon
        {
            get
            {
                return mc_refreshIcon.Visible;
            }

            // Keeps the two icons mutually exclusive, so the getter reading only the refresh icon
            // also tells which icon is shown, then reruns layout for the newly visible icon.
            set
            {
                mc_refreshIcon.Visible = value;
                mc_incentivizeIcon.Visible = !value;
                RefreshDisplay();
            }
        }

        /// <summary>
        /// When null, the throbber is placed at 35% of the hit area's height instead.
        /// </summary>
        public float? ThrobberY { get; set; }

        public override bool ShowThrobber
        {
            get
            {
                return base.ShowThrobber;
            }
            set
            {
                base.ShowThrobber = value;
                if (mc_throbber != null)
                {
                    // For example, with no ThrobberY and a hit area 100 high, the throbber sits at
                    // Y = 35.
                    mc_throbber.Y = ThrobberY ?? (HitRect.Height * 0.35f);
                }
                // The icons and the label all live in mc_assets, so hiding it leaves the throbber
                // in their place while loading.
                mc_assets.Visible = !value;
            }
        }

        public string LabelID
        {
            get
            {
                return Textfield.StringID;
            }

            set
            {
                Textfield.StringID = value;
            }
        }

        public BitmapBase IconRefresh
        {
            get { return mc_refreshIcon; }
        }
        public BitmapBase IconIncentivize
        {
            get { return mc_incentivizeIcon; }
        }

        /// <summary>
        /// Defaults to the large orange common button background.
        /// </summary>
        public IncentivizeButton() : this(UserInterface.Assets.commonButton.btn_large_orange)
        { }

        public IncentivizeButton(string background) : base(background, false, false, false)
        {
            mc_assets = new Sprite();
            mc_assets.Name = "mc_assets";
            // mc_assets groups the icons and, further down, the label, so ShowThrobber can hide
            // them together.
            mc_content.AddChild(mc_assets);

            mc_incentivizeIcon = new BitmapBase(Assets.commonIcons.icon_video);
            mc_incentivizeIcon.Name = "mc_incentivizeIcon";
            // Starting positions only; RefreshDisplay recomputes X for the visible icon once the
            // text is measured.
            mc_incentivizeIcon.X = 290.0f;
            mc_incentivizeIcon.Y = 28.0f;
            mc_assets.AddChild(mc_incentivizeIcon);

            mc_refreshIcon = new BitmapBase(Assets.commonIcons.icon_refresh);
            mc_refreshIcon.Name = "mc_refreshIcon";
            mc_refreshIcon.X = 100.0f;
            mc_refreshIcon.Y = 24.0f;
            mc_refreshIcon.ScaleX = mc_refreshIcon.ScaleY = 1.5f;
            // Starts hidden, so the video icon is the one shown by default.
            mc_refreshIcon.Visible = false;
            mc_assets.AddChild(mc_refreshIcon);

            Textfield.X = 60;
            Textfield.Y = 65;
            Textfield.Width = 320;
            // Right-aligned for Modern Standard Arabic, left-aligned for every other language.
            Textfield.Align = ((LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode) ? TextFormatAlign.Right : TextFormatAlign.Left);
            Textfield.StringID = "menu.common_incentivize_watch_ad";
            // Reparents the label into mc_assets so it hides and shows together with the icons.
            mc_assets.AddChild(Textfield);

            // The hit area covers the background's bounds expressed in this button's own
            // coordinates.
            HitRect = mc_background.GetBounds(this);

            // Bridge subscription follows stage membership, so a detached button stops receiving
            // ad updates.
            AddedToStage += AddedToStageHandler;
            RemovedFromStage += RemovedFromStageHandler;
        }

        void AddedToStageHandler(object sender, EventArgs e)
        {
            if (LiveOpsBridge == null)
            {
                // Only looks the bridge up when none was assigned; GetRoot may return null, which
                // leaves the field null and skips subscribing.
                LiveOpsBridge = DisplayObjectUtilities.GetRoot(this)?.GetBridge<LiveOpsBridge>();
            }
            if (LiveOpsBridge != null)
            {
                // Removing before adding keeps a single subscription even if the button joins the
                // stage repeatedly or RefreshDisplay already subscribed.
                LiveOpsBridge.AdsStateUpdated -= AdsStateUpdatedHandler;
                LiveOpsBridge.AdsStateUpdated += AdsStateUpdatedHandler;
            }

            RefreshDisplay();
        }

        void RemovedFromStageHandler(object sender, EventArgs e)
        {
            if (LiveOpsBridge != null)
            {
                LiveOpsBridge.AdsStateUpdated -= AdsStateUpdatedHandler;
            }
        }

        void AdsStateUpdatedHandler(object sender, AdsStateEventArgs param)
        {
            RefreshDisplay();
        }

        /// <summary>
        /// Recomputes state and layout; it can be called at any time and returns early while no
        /// bridge can be found.
        /// </summary>
        void RefreshDisplay()
        {
            if (LiveOpsBridge == null)
            {
                // Repeats the lookup and subscription from AddedToStageHandler, so whichever path
                // first finds a bridge subscribes, and only once.
                LiveOpsBridge = DisplayObjectUtilities.GetRoot(this)?.GetBridge<LiveOpsBridge>();
                if (LiveOpsBridge != null)
                {
                    LiveOpsBridge.AdsStateUpdated -= AdsStateUpdatedHandler;
                    LiveOpsBridge.AdsStateUpdated += AdsStateUpdatedHandler;
                }
            }

            if (LiveOpsBridge == null)
            {
                return;
            }

            if (Pointcut != null)
            {
                // Takes the entry whose key equals Pointcut; with no match, FirstOrDefault returns
                // the default entry and State becomes AdState's default value.
                State = LiveOpsBridge.AdStates.FirstOrDefault(x => x.Key == Pointcut).Value;

                switch (State)
                {
                    // While loading, the throbber replaces the icons and label; MouseEnabled is
                    // left as it was.
                    case AdState.Loading:
                        ShowThrobber = true;
                        break;

                    case AdState.Prepared:
                    case AdState.Failed:
                        ShowThrobber = false;
                        MouseEnabled = true;
                        break;

                    default:
                        ShowThrobber = false;
                        MouseEnabled = true;
                        break;
                }
            }

            // With no text there is nothing to measure, so icon and text positions are left
            // unchanged; the state handling above has already run.
            if (tf.Text == "")
            {
                return;
            }

            // Refresh icon goes left of the text: a background 400 wide, text 200 and icon 60 give
            // totalWidth 280, icon X = (400 − 280) × 0.5 = 60 and text X = 60 + 60 + 20 = 140.
            if(mc_refreshIcon.Visible)
            {
                var totalWidth = tf.TextWidth + 20 + mc_refreshIcon.Width;
                mc_refreshIcon.X = (mc_background.Width - totalWidth) * 0.5f;
                tf.X = mc_refreshIcon.X + mc_refreshIcon.Width + 20.0f;
                return;
            }

            // Video icon goes right of the text: with the same sizes the text starts at 60 and the
            // icon at 60 + 200 + 20 = 280.
            if(mc_incentivizeIcon.Visible)
            {
                var totalWidth = tf.TextWidth + 20 + mc_incentivizeIcon.Width;
                tf.X = (mc_background.Width - totalWidth) * 0.5f;
                mc_incentivizeIcon.X = tf.X + tf.TextWidth + 20.0f;
                return;
            }
        }

        #region IFastAccess Members

        /// <summary>
        /// Level 0 addresses this class's own members; a higher level is decremented and passed to
        /// the base class, matching the level that bpp packs into the token.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
                return;
            }

            switch (token)
            {
                // IconRefresh and IconIncentivize have only getters, so their tokens are accepted
                // here but write nothing.
                case 12:
                case 13:
                    break;

                case 1:
                    LiveOpsBridge = (LiveOpsBridge)value;
                    break;

                case 2:
                    _pointcut = (string)value;
                    break;

                case 3:
                    mc_assets = (Sprite)value;
                    break;

                case 4:
                    mc_refreshIcon = (BitmapBase)value;
                    break;

                case 5:
                    mc_incentivizeIcon = (BitmapBase)value;
                    break;

                // Unlike token 2, going through the property also runs RefreshDisplay.
                case 6:
                    Pointcut = (string)value;
                    break;

                case 7:
                    State = (AdState)value;
                    break;

                case 8:
                    ShowRefreshIcon = (bool)value;
                    break;

                case 9:
                    ThrobberY = (float?)value;
                    break;

                case 10:
                    ShowThrobber = (bool)value;
                    break;

                case 11:
                    LabelID = (string)value;
                    break;

                default:
                    throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// Mirrors SetFastValue with the same token numbers and level forwarding; unknown tokens
        /// throw FastAccessException.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            }

            switch (token)
            {
                case 1:
                    return LiveOpsBridge;

                case 2:
                    return _pointcut;

                case 3:
                    return mc_assets;

                case 4:
                    return mc_refreshIcon;

                case 5:
                    return mc_incentivizeIcon;

                case 6:
                    return Pointcut;

                case 7:
                    return State;

                case 8:
                    return ShowRefreshIcon;

                case 9:
                    return ThrobberY;

                case 10:
                    return ShowThrobber;

                case 11:
                    return LabelID;

                case 12:
                    return IconRefresh;

                case 13:
                    return IconIncentivize;

                default:
                    throw new FastAccessException(token);
            }
        }

        #endregion

        #region Fast access support

        /// <summary>
        /// Maps this class's member names to tokens 1 to 13; built on the first call to bpp and
        /// reused afterwards.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// Synchronized on a static method locks on the type, so concurrent first calls build the
        /// map only once.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static int bpp(FastTokenKey fastTokenKey, int level)
        {
            if (IncentivizeButton.__FastAccessMap == null)
            {
                IncentivizeButton.__FastAccessMap = new Dictionary<FastTokenKey, int>()
                {
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.IncentivizeButton", "LiveOpsBridge"), 1},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.IncentivizeButton", "_pointcut"), 2},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.IncentivizeButton", "mc_assets"), 3},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.IncentivizeButton", "mc_refreshIcon"), 4},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.IncentivizeButton", "mc_incentivizeIcon"), 5},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.IncentivizeButton", "Pointcut"), 6},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.IncentivizeButton", "State"), 7},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.IncentivizeButton", "ShowRefreshIcon"), 8},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.IncentivizeButton", "ThrobberY"), 9},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.IncentivizeButton", "ShowThrobber"), 10},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.IncentivizeButton", "LabelID"), 11},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.IncentivizeButton", "IconRefresh"), 12},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonButtons.IncentivizeButton", "IconIncentivize"), 13}
                };
            }

            int result;
            // A name not found here is passed to SimpleButton.bpy with the level raised by one, so
            // the level counts how many classes up the member lives.
            if (!IncentivizeButton.__FastAccessMap.TryGetValue(fastTokenKey, out result))
            {
                return SimpleButton.bpy(fastTokenKey, level + 1);
            }
            else
            {
                // Token in the low bits, level from bit 24 up: LiveOpsBridge at level 0 gives 1,
                // and at level 2 gives 1 | (2 << 24) = 33554433.
                return result | (level << 24);
            }
        }
        #endregion
    }
}
