/*
 * Builds and runs the root of the menu interface: a display object that, once added to the stage,
 * waits for a player profile (or starts at once in the loading environment), then builds a fixed
 * stack of layers, system alerts, bridges, controls and menu registrations in a set order. After
 * that it acts as the shared hub other UI code reaches through: controls and bridges are looked up
 * by exact type, menus go through the MenuStack, and short-lived data passes through the world's
 * temporary cache under string keys. It keeps the fixed-size master area scaled to the stage on
 * every resize and fills the leftover bars with filler art. It routes engine requests for error
 * popups and throbbers, and the Back and Menu keys, to the right alert, throbber or menu in
 * priority order. Removal from the stage runs Destroy, which reverses the subscriptions and tears
 * down controls, bridges, tweens and pending async work.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.Util;
using UserInterface.Assets;
using UserInterface.Bridges;
using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.Challenge;
using UserInterface.Bridges.Chat;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Inbox;
using UserInterface.Bridges.LiveOps;
using UserInterface.Bridges.Lore;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.MOBA;
using UserInterface.Bridges.NotificationBridge;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Setting;
using UserInterface.Bridges.Social;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.Tracking;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls;
using UserInterface.Controls.Background;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Social;
using UserInterface.Controls.Throbber;
using UserInterface.Controls.Tutorial;
using UserInterface.Menus.ActionResult;
using UserInterface.Menus.ActivityJournal;
using UserInterface.Menus.Arena;
using UserInterface.Menus.BossDungeon;
using UserInterface.Menus.Chat;
using UserInterface.Menus.Debug;
using UserInterface.Menus.Debug.DebugDisplayContainer;
using UserInterface.Menus.Gacha;
using UserInterface.Menus.Guild;
using UserInterface.Menus.Help;
using UserInterface.Menus.HUD;
using UserInterface.Menus.Inbox;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.Leaderboards;
using UserInterface.Menus.Main;
using UserInterface.Menus.MOBA;
using UserInterface.Menus.MockActionPhase;
using UserInterface.Menus.PowerUp;
using UserInterface.Menus.Research;
using UserInterface.Menus.Setting;
using UserInterface.Menus.Settings;
using UserInterface.Menus.Shop;
using UserInterface.Menus.Social;
using UserInterface.Menus.SOLO;
using UserInterface.Menus.Tower;
using UserInterface.Utilities;
using UserInterface.Controls.Rewards;
using UserInterface.Menus.TeamSelection;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash;
using EventHandler = System.EventHandler;
using Key = Ixtarex.Engine.Keyboard.Key;

namespace UserInterface.Managers
{
    /// <summary>
    /// Root display object of the UI; every layer, control and registered menu sits under it. Its
    /// scale and position map the master-sized design area onto the actual stage.
    /// </summary>
    public class RootManager : MovieClip
    {
        /// <summary>
        /// Decides how the root starts and reacts: Loading makes Init run without waiting for a
        /// profile and lets IsWorldRunning accept a paused world, while Action makes the
        /// inventory-full callbacks redirect through the hub instead of pushing menus directly.
        /// </summary>
        public enum EnvironmentTypes
        {
            Action,
            Metagame,
            Loading,
            AnimationGym
        }

        /// <summary>
        /// Starts as None; GetActiveGameMode maps level types onto these values, and anything it
        /// does not map falls back to DungeonBoss.
        /// </summary>
        public enum MenuGameMode
        {
            None,
            Scenario,
            DungeonBoss,
            Tower,
            Rivals,
            Moba,
            Arena
        }

        /// <summary>
        /// Device identifiers compared exactly against GameApplication.Instance.Device by
        /// GetIsDeviceIphoneX on any device other than "PC".
        /// </summary>
        private List<string> _iPhoneXdevices = new List<string>() {"iPhone10,3", "iPhone10,6"};
        
        [Debug("Menu")]
        public static bool ShowIphonexLoss { get; set; }

        public delegate void RootEventHandler(RootManager sender, object args);

        public MenuStack MenuStack { get; protected set; }
        public Sprite MasterBounds { get; protected set; }
        public EnvironmentTypes Environment { get; protected set; }
        public MenuGameMode ActiveGameMode { get; set; } = MenuGameMode.None;
        public GameDatabase GameDataBase { get; protected set; }
        /// <summary>
        /// Keyed by each control's concrete runtime type, so a lookup only finds a control
        /// registered under exactly that type. Created in Init, so GetControl throws before Init
        /// has run.
        /// </summary>
        public Dictionary<Type, Control> ControlsByType { get; protected set; }
        /// <summary>
        /// Keyed by the concrete bridge type; holds the instances RegisterBridge creates. GetBridge
        /// tolerates this being null, which lets Destroy call it safely even if Init never ran.
        /// </summary>
        public Dictionary<Type, Bridge> BridgesByType { get; protected set; }
        public Random Random { get; protected set; }
        public GlobalEventDispatcher GlobalEventDispatcher { get; protected set; }
        public VFXManager VfxManager { get; set; }
        public Type RootClass { get; set; }
        /// <summary>
        /// Raised once from Init after layers, bridges, controls and menu types exist, but before
        /// InitiateFlow, so subscribers can use GetControl and GetBridge but HasBeenInitialized is
        /// still false.
        /// </summary>
        public event RootEventHandler RootInitialized;
        
        [Debug("Menu")]
        public static bool ShowHUDInterface { get; set; } = true;
        [Debug("Menu")]
        public static bool ShowBossHealthBar { get; set; } = true;
        [Debug("Menu")]
        public static bool ProducerCaptureDisplay { get; set; } = false;
        [Debug("Menu")]
        public static bool VideoCaptureDisplay { get; set; } = false;


        /// <summary>
        /// Created in Init and cancelled in Destroy; the CRM lookups in PreloadIrisAssets and
        /// SetPointcutsState await on its token, so removal ends them through a
        /// TaskCanceledException.
        /// </summary>
        public CancellationTokenSource RootCancellationTokenSource { get; set; }


        public string RootMusic { get; set; }

        protected TextBase tf_debug;
        protected Sprite layer_system; ///< Contains the system alerts and throbber, above everything else
        protected Sprite layer_throbber; ///< Under the Alert HUD but above the Menus

        protected Sprite layer_debug; ///< Contains debug HUD
        protected Sprite layer_filler; ///< Contains the filler borders
        protected Sprite layer_tutorial; ///< Contains the Tutorial overlays
        protected Sprite layer_popUps; ///< In-App popups
        protected Sprite layer_navigation; ///< Contains navigation buttons
        protected Sprite layer_menus; ///< Contains game menus (Adventure, Leaderboards, Inventory, etc.)
        protected Sprite layer_background; ///< Contains game background
        protected Sprite mc_developperStatus;
        protected Sprite mc_annoyingPersonStatus;

        protected Sprite mc_topFiller;
        protected Sprite mc_bottomFiller;
        protected Sprite mc_leftFiller;
        protected Sprite mc_rightFiller;
        protected BitmapBase mc_iphonexDisplay;

        private TextBase tf_startApp;
        private double _debugNumber;

        public Sprite LayerSystem
        {
            get { return layer_system; }
        }

        public Sprite LayerThrobber
        {
            get { return layer_throbber; }
        }

        public Sprite LayerDebug
        {
            get { return layer_debug; }
        }

        public Sprite LayerTutorial
        {
            get { return layer_tutorial; }
        }

        public Sprite LayerPopUps
        {
            get { return layer_popUps; }
        }

        public Sprite LayerNavigation
        {
            get { return layer_navigation; }
        }

        public Sprite LayerMenus
        {
            get { return layer_menus; }
        }

        public Sprite LayerBackground
        {
            get { return layer_background; }
        }

        public PlayerProfileComponent Profile { get; protected set; }

        public bool HasBeenInitialized { get; set; } = false;
        /// <summary>
        /// Set by UpdateLayout: true when the stage is fitted by height with side bars, false when
        /// fitted by width with top and bottom bars. RefreshFillerDisplay and ShowFiller pick which
        /// filler pair to show from it.
        /// </summary>
        public bool IsWiderThanMaster { get; private set; } = false;

        /// <summary>
        /// Recomputed on every read; see GetIsDeviceIphoneX.
        /// </summary>
        public bool IsDeviceIphoneX
        {
            get { return GetIsDeviceIphoneX(); }
        }

        public bool IsWorldRunning
        {
            get
            {
                // && binds tighter than ||, so this is true when the world is in Run mode, or when
                // it is Paused while the environment is Loading; false when there is no stage.
                return Stage != null &&
                       (Stage.World.PlayMode == PlayMode.Run ||
                        (Environment == EnvironmentTypes.Loading) && Stage.World.PlayMode == PlayMode.Paused);
            }
        }

        public double DebugNumberToFormat
        {
            get { return _debugNumber; }
            // Keeps a formatted copy in DebugNumberFormatted, so the string is formatted once per
            // assignment rather than on each read.
            set
            {
                _debugNumber = value;
                DebugNumberFormatted = TextUtilities.FormatNumber(_debugNumber, 4, 2, 1);
            }
        }

        public string DebugNumberFormatted { get; set; }


        /// <summary>
        /// Nothing is built here: the stage is needed for everything, so setup waits for
        /// AddedToStage and teardown is tied to RemovedFromStage.
        /// </summary>
        public RootManager()
            : base(null)
        {
            AddedToStage += WaitForStage;
            RemovedFromStage += Destroy;
        }

        private void WaitForStage(object sender = null, EventArgs e = null)
        {
            // The async setup is not awaited, so the AddedToStage handler returns at once and the
            // rest runs as the profile arrives.
            MoreAsync.FireAndForgetTask(_WaitForStage());
        }

        private async Task _WaitForStage()
        {
            // Unsubscribes first so that being added to the stage again does not run the setup a
            // second time.
            AddedToStage -= WaitForStage;
            // Created before any branch, so the VFX manager exists even when Init is skipped or
            // fails; Destroy relies on it being set.
            VfxManager = new VFXManager(Stage.World);
            // The loading environment builds the UI immediately without a profile; every other
            // environment needs one before Init.
            if (Environment == EnvironmentTypes.Loading)
            {
                Init();
            }
            else
            {
                try
                {
                    // On a multiplayer server no profile is fetched and Init never runs, so the
                    // root stays uninitialized there.
                    if (Stage.World.IsMultiplayerServer() == false)
                    {
                        // Bound to the level's cancellation token; a cancel or any other exception
                        // is caught below and leaves the root without Init and with
                        // HasBeenInitialized false.
                        var profile = await Stage.World.GetAsyncProfile(Stage.World.LevelCancellationToken);

                        // A null profile also skips Init, so RegisterMenus and InitiateFlow, which
                        // read Profile, only run once a profile exists.
                        if (null != profile)
                        {
                            Profile = profile;
                            Init();
                            tf_startApp = null;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            if (DebugTweakers.ShowTouchEventTarget)
            {
                // Removing before adding keeps a single subscription even if this path runs more
                // than once.
                Stage.CaptureTouchEnd -= StageCaptureTouchEndHandler;
                Stage.CaptureTouchEnd += StageCaptureTouchEndHandler;
            }
        }
        
        private void ProfileLoaded(object sender, EventArgs e)
        {
        }

        private void ProfileUnloaded(object sender, EventArgs e)
        {
            // Only reacts when the unloaded profile has the same FedId as the one this root holds;
            // unloads of other profiles are ignored.
            if (Profile != null && (string)((PlayerProfileComponent)((ProfileComponent.ProfileEventArgs) e).Profile).FedId == (string)Profile.FedId)
            {
                Stage.World.RemoveHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileUnloaded,
                    ProfileUnloaded);
                Profile = null;
            }
        }

        /// <summary>
        /// Once the world counts as running it unsubscribes itself and drops the start text, so
        /// later play-mode changes do nothing here.
        /// </summary>
        private void WorldPlayModeChangedHandler(object sender, PlayModeChangedEventArgs e)
        {
            if (IsWorldRunning)
            {
                Stage.World.PlayModeChanged -= WorldPlayModeChangedHandler;
                RemoveChild(tf_startApp);
                tf_startApp = null;
            }
        }

        /// <summary>
        /// Order matters: the dictionaries and cancellation source must exist before anything
        /// registers into them, MasterBounds must exist before UpdateLayout reads its size, layers
        /// before anything is added to them, and bridges and controls before menus, the
        /// RootInitialized event and InitiateFlow.
        /// </summary>
        protected virtual void Init()
        {
            // Fresh containers per Init; Destroy clears and nulls what these hold.
            MenuStack = new MenuStack();

            ControlsByType = new Dictionary<Type, Control>();
            BridgesByType = new Dictionary<Type, Bridge>();
            Random = new Random();
            GlobalEventDispatcher = new GlobalEventDispatcher();
            RootCancellationTokenSource = new CancellationTokenSource();

            
            // Hooks shared systems into the UI: the game database, stage font scaling capped at 1,
            // and the localization component and formatter used by LocalizationManager.
            GameDataBase = Stage.World.SceneComponents.GetComponent<GameDatabase>();
            Stage.Component.FontScale = SWFComponent.GlobalFontScale;
            Stage.Component.FontMaxScale = 1.0f;
            LocalizationManager.LocalizationComponent = Stage.World.Localization as GameLocalizationComponent;
            LocalizationManager.LocalizationFormatter = Stage.World.LocalizationFormatter;

            // Routes the HUD component's error popup, debug popup and throbber requests to this
            // root's SystemAlert, DebugAlert and SystemThrobber.
            Stage.World.GetGlobalComponent<HudComponent>().OnShowErrorPopup = OnShowErrorPopUp;
            Stage.World.GetGlobalComponent<HudComponent>().OnShowDebugPopup = OnShowDebugPopUp;
            Stage.World.GetGlobalComponent<HudComponent>().OnShowThrobber = OnShowThrobber;

            // Creates the button spam timer, paired with DestroySpamTimer in Destroy; also sets
            // the static touch hold delay to 350 and turns off multi-touch for the stage.
            ButtonBase.CreateSpamTimer();
            TouchManager.HOLD_DELAY = 350;
            Stage.Component.MultiTouch = false;

            // A master-sized rectangle, drawn but hidden, whose Width and Height are the reference
            // size UpdateLayout scales the whole root against.
            MasterBounds = new Sprite();
            MasterBounds.Name = "MasterBounds";
            MasterBounds.Graphics.BeginFill(Color32.Cyan);
            MasterBounds.Graphics.DrawRect(0, 0, UserInterface.Config.Global.Master.Width, UserInterface.Config.Global.Master.Height);
            MasterBounds.Graphics.EndFill();
            MasterBounds.Alpha = 0.1f;
            MasterBounds.Visible = false;
            AddChild(MasterBounds);

            // Layers first, then layout, because UpdateLayout adds the filler sprites to
            // layer_filler.
            CreateLayers();
            UpdateLayout();

            // System alerts and the system throbber go on layer_system; bridges are built next so
            // RegisterMenus and InitiateFlow can reach them.
            CreateSystemInstances();
            CreateBridges();
            // Bridge dependency loading runs in the background and is not awaited; Init continues
            // while the bridges load.
            MoreAsync.FireAndForgetTask(AsyncLoadDeps());

            PreloadIrisAssets();

            // CreateControls runs after the bridges exist; RegisterMenus then maps menu types to
            // their layers.
            CreateControls();
            RegisterMenus();

           
            // Null-conditional call, so nothing happens when no handler is attached.
            RootInitialized?.Invoke(this, null);

            // Marks the root initialized and starts the flow only after every subscriber to
            // RootInitialized has run.
            InitiateFlow();

            // A white debug text line at the top left of the master area; it is added after the
            // layers and DebugTweakers, so it draws above them.
            tf_debug = new TextBase();
            tf_debug.Name = "tf_debug";
            tf_debug.X = 5;
            tf_debug.Y = 5;
            tf_debug.Width = Global.Master.Width - 10;
            tf_debug.FontName = "Roboto";
            tf_debug.FontSize = 30;
            tf_debug.TextColor = 0xffffff;
            tf_debug.UseDefaultShadow = true;
            tf_debug.Align = TextFormatAlign.Left;
            tf_debug.VAlign = TextFormatVAlign.Top;
            AddChild(tf_debug);

            GlobalEventDispatcher.DebugChanged += DebugChangedHandler;

            // Stage resize reruns the layout, regaining focus briefly blocks input, and the Back
            // and Menu keys plus HUD key presses are routed here; Destroy removes each of these
            // subscriptions.
            Stage.StageResized += OnStageResize;
            Stage.World.AppFocusGained += AppFocusGainedHandler;
            Stage.World.GetGlobalComponent<GameInputManagerComponent>()
                .AddKeyReleaseListener(OnBackKeyPress, Key.Back);
            Stage.World.GetGlobalComponent<GameInputManagerComponent>()
                .AddKeyReleaseListener(OnMenuKeyPress, Key.Menu);
            Stage.World.GetGlobalComponent<HudComponent>().KeyPressedEvent += KeyPressedEventHandler;
        }

        /// <summary>
        /// Asks the CRM component to preload news feed icons. Skipped in the loading environment,
        /// ended quietly when the root token is cancelled, and does nothing when no component is
        /// returned. Being async void, callers cannot await it.
        /// </summary>
        protected virtual async void PreloadIrisAssets()
        {
            if (Environment == EnvironmentTypes.Loading)
            {
                return;
            }

            try
            {
                var gameCrmComponent = await Stage.World.CRM.GetUserComponentAsync<GameCrmComponent>(RootCancellationTokenSource.Token);
                if (null == gameCrmComponent)
                {
                    return;
                }

                gameCrmComponent.PreloadNewsFeedIcons();
            }
            catch (TaskCanceledException)
            {
                return;
            }
        }

        /// <summary>
        /// Undoes Init in rough reverse: unhooks stage, world and HUD events, destroys the menu
        /// stack, detaches every registered control from its parent, destroys every bridge, then
        /// cancels pending root async work and kills all tweens.
        /// </summary>
        protected virtual void Destroy(object sender, EventArgs e)
        {
            if (DebugTweakers.ShowTouchEventTarget)
            {
                Stage.CaptureTouchEnd -= StageCaptureTouchEndHandler;
            }

            GetBridge<TutorialBridge>()?.UnregisterExceptionTarget(layer_debug);
            GetBridge<TutorialBridge>()?.UnregisterExceptionTarget(GetControl<SystemAlert>());
            GetBridge<TutorialBridge>()?.UnregisterExceptionTarget(GetControl<DebugAlert>());
            
            Stage.World.RemoveHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, ProfileLoaded);
            Stage.World.RemoveHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileUnloaded, ProfileUnloaded);
            Stage.World.GetGlobalComponent<HudComponent>().OnShowErrorPopup = null;
            Stage.World.GetGlobalComponent<HudComponent>().OnShowThrobber = null;
            ButtonBase.DestroySpamTimer();

            AddedToStage -= WaitForStage;
            RemovedFromStage -= Destroy;
            if (null != GlobalEventDispatcher)
            {
                GlobalEventDispatcher.DebugChanged -= DebugChangedHandler;
            }

            Stage.StageResized -= OnStageResize;
            Stage.World.PlayModeChanged -= WorldPlayModeChangedHandler;
            Stage.World.AppFocusGained -= AppFocusGainedHandler;

            GameDataBase = null;

            // Null-checked because Destroy can run without Init ever having run, for example when
            // no profile arrived.
            MenuStack?.Destroy();
            MenuStack = null;

            if (null != ControlsByType)
            {
                // Each control is removed from whatever parent it was added to, which may be a
                // layer or a sub-sprite such as the alert holder on layer_system.
                foreach (KeyValuePair<Type, Control> item in ControlsByType)
                {
                    item.Value.Parent.RemoveChild(item.Value);
                }

                ControlsByType.Clear();
            }

            if (null != BridgesByType)
            {
                // Bridges are destroyed here rather than detached, because they are not display
                // objects.
                foreach (KeyValuePair<Type, Bridge> item in BridgesByType)
                {
                    item.Value.Destroy();
                }

                BridgesByType.Clear();
            }

            // Cancelling the root token makes pending CRM awaits throw TaskCanceledException,
            // which their methods catch and return on.
            RootCancellationTokenSource?.Cancel();
            // Kills every running tween, including the focus-regain timer tween, so
            // OnFocusRegained will not fire after teardown.
            TweenMax.KillAll();
            VfxManager.Destroy();
            Stage.World.GetGlobalComponent<GameInputManagerComponent>()
                .RemoveKeyReleaseListener(OnBackKeyPress, Key.Back);
            Stage.World.GetGlobalComponent<GameInputManagerComponent>()
                .RemoveKeyReleaseListener(OnMenuKeyPress, Key.Menu);
            Stage.World.GetGlobalComponent<HudComponent>().KeyPressedEvent -= KeyPressedEventHandler;
        }

        /// <summary>
        /// Debug aid, active when DebugTweakers.ShowTouchEventTarget is set: at each touch end it
        /// shows the touched object's name in a label at the touch point and briefly squashes the
        /// object.
        /// </summary>
        private void StageCaptureTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (touchEvent.Target is DisplayObject)
            {
                DisplayObject _control = touchEvent.Target as DisplayObject;
                Sprite _label = new Sprite();
                NineSliceBase _background = new NineSliceBase(menuTutorial.tutorial_bark, 400, 110, 2);
                _background.Name = "mc_background";
                _background.Alpha = 0.6f;
                _label.AddChild(_background);
                TextBase _text = new TextBase();
                _text.Name = "tf_name";
                _text.X = 10;
                _text.Y = 48;
                _text.Width = _background.Width - 10;
                _text.FontName = "Roboto";
                _text.FontSize = 25;
                _text.TextColor = 0xffdc76;
                _text.Text = _control.Name;
                _label.AddChild(_text);
                _label.X = touchEvent.StagePos.X;
                _label.Y = touchEvent.StagePos.Y;
                AddChild(_label);
                // The label takes no touches, so it never becomes the target of a later touch.
                _label.MouseChildren = false;
                _label.MouseEnabled = false;
                // After a 1000 delay the label fades to 0.1 alpha and rises 60 over 600; on
                // completion it removes itself from its parent, so labels do not pile up.
                TweenMax.To(_label, 600, new
                {
                    Delay = 1000,
                    Alpha = 0.1f,
                    Y = _label.Y - 60,
                    OnComplete = new TweenDelegate((tween, param) => { tween.Target?.Parent?.RemoveChild(tween.Target); })
                });

                // Squashes the target to half width and yoyos back as a visual pulse.
                TweenMax.To(_control, 50, new {ScaleX = 0.5f, ScaleY = 1, UseYoyo = true});
            }
        }

        /// <summary>
        /// Video capture mode hides the two status dots through alpha only, leaving their Visible
        /// flags, set from the profile in InitiateFlow, untouched.
        /// </summary>
        private void DebugChangedHandler(EventDispatcher sender, Ixtarex.Engine.UI.Flash.Events.Event e)
        {
            if (mc_developperStatus != null)
            {
                mc_developperStatus.Alpha = VideoCaptureDisplay ? 0 : 1;
            }

            if (mc_annoyingPersonStatus != null)
            {
                mc_annoyingPersonStatus.Alpha = VideoCaptureDisplay ? 0 : 1;
            }
        }

        /// <summary>
        /// When the app regains focus, input to the whole UI is blocked and a throbber transaction
        /// is opened; nothing happens if the Throbber control is not registered.
        /// </summary>
        private void AppFocusGainedHandler()
        {
            if (null == GetControl<Throbber>())
            {
                return;
            }

            // Turning off mouse handling on the root blocks touches to every layer until
            // OnFocusRegained turns it back on.
            MouseChildren = false;
            MouseEnabled = false;
            GetControl<Throbber>().TransactionBegin("FOCUS_FORCED_DELAY");

            // A tween with no animated properties acts as a timer of 300 before OnFocusRegained
            // runs.
            TweenMax.To(this, 300, new
            {
                OnComplete = new TweenDelegate(OnFocusRegained)
            });
        }

        /// <summary>
        /// Closes the throbber transaction with the same key opened in AppFocusGainedHandler, tells
        /// the top menu that focus returned, then restores input.
        /// </summary>
        protected virtual void OnFocusRegained(ITween tween, object param)
        {
            GetControl<Throbber>()?.TransactionEnd("FOCUS_FORCED_DELAY");

            (MenuStack?.Top as MenuBase)?.OnFocusRegained();

            MouseChildren = true;
            MouseEnabled = true;
        }

        protected virtual void OnStageResize(object sender, EventArgs e)
        {
            UpdateLayout();
        }

        public void UpdateLayoutByRequest()
        {
            UpdateLayout();
        }

        /// <summary>
        /// Fits the master area to the stage: first by width, centred vertically; if that would
        /// crop the master vertically, by height, centred horizontally. Then sizes the filler bars
        /// that cover the stage outside the master area.
        /// </summary>
        protected virtual void UpdateLayout()
        {
            IsWiderThanMaster = false;

            // Fit by width first. Example with a 1920x1080 master and a 2400x1080 stage: scale
            // 2400/1920 = 1.25 and Y = (1080 - 1080*1.25)*0.5 = -135, which would crop the master.
            ScaleX = ScaleY = Stage.StageWidth / MasterBounds.Width;
            X = 0;
            Y = (Stage.StageHeight - (MasterBounds.Height * ScaleY)) * 0.5f;

            // The stage aspect ratio; on iOS it alone decides whether to fit by height.
            float _ratio = (float) Stage.StageWidth / (float) Stage.StageHeight;


            //Fix for OPP-22326. IOS 10 on iphonex, will give a ration higher than the calculated with (2436, 1125)
            bool _processIncorrectRatio = PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.IOS;
            // On iOS a ratio of 2 or more forces fitting by height, whatever the master size.
            bool _rationIsTooWide = _ratio >= 2 && _processIncorrectRatio;

            // Elsewhere, fitting by width is too big when the height ratio is smaller than the
            // width scale, both rounded to 2 decimals. In the example, 1080/1080 = 1.00 < 1.25, so
            // this is true.
            bool _zoomTooBig = Math.Round((double) (Stage.StageHeight / MasterBounds.Height), 2) < Math.Round((double) ScaleY, 2) &&
                              !_processIncorrectRatio;

            // Switch to fitting by height and centre horizontally. In the example the scale
            // becomes 1.0, X = (2400 - 1920*1.0)*0.5 = 240 and Y = 0.
            if (_rationIsTooWide || _zoomTooBig)
            {
                IsWiderThanMaster = true;

                ScaleX = ScaleY = Stage.StageHeight / MasterBounds.Height;
                X = (Stage.StageWidth - (MasterBounds.Width * ScaleX)) * 0.5f;
                Y = 0;
            }

            if (IsWiderThanMaster)
            {
                // The side fillers are created once, on the first wide layout; each holds one
                // stripe rotated 90 degrees and shifted by its height so it stands upright inside
                // the sprite.
                if (null == mc_leftFiller)
                {
                    mc_rightFiller = new Sprite();
                    mc_rightFiller.Name = "mc_rightFiller";
                    layer_filler.AddChild(mc_rightFiller);

                    BitmapBase rightTopStripe = new BitmapBase(uiBackground.background_topStripe);
                    rightTopStripe.RotationZ = 90;
                    rightTopStripe.X = rightTopStripe.Height;
                    mc_rightFiller.AddChild(rightTopStripe);

                    mc_leftFiller = new Sprite();
                    mc_leftFiller.Name = "mc_leftFiller";
                    layer_filler.AddChild(mc_leftFiller);

                    BitmapBase leftBottomStripe = new BitmapBase(uiBackground.background_bottomStripe);
                    leftBottomStripe.X = leftBottomStripe.Height;
                    leftBottomStripe.RotationZ = 90;
                    mc_leftFiller.AddChild(leftBottomStripe);
                }

                // The stage's top-left corner in root coordinates; in the example (-240, 0), so
                // the bar to cover is 240 wide.
                var _globalTopLeft = GlobalToLocal(new Ixtarex.Engine.UI.Flash.Geom.Vector2(0, 0));
                float leftBarWidth = Math.Abs(_globalTopLeft.X);
                float leftBarHeight = mc_leftFiller.GetChildAt(0).Height;

                // The bar is at least as wide as the stripe art, then scaled uniformly by matching
                // ScaleY to ScaleX.
                mc_leftFiller.Width = leftBarWidth > leftBarHeight ? leftBarWidth : leftBarHeight;
                mc_leftFiller.ScaleY = mc_leftFiller.ScaleX;
                // X = -240 - (W - 240) = -W, so the filler's right edge always sits on the
                // master's left edge at 0 and any extra width spills off screen.
                mc_leftFiller.X = _globalTopLeft.X - (mc_leftFiller.Width - leftBarWidth);
                // Centres the filler vertically on the master height.
                mc_leftFiller.Y = _globalTopLeft.Y + (mc_leftFiller.Height - Global.Master.Height) * -0.5f;

                // The stage's right edge in root coordinates; in the example 2400 maps to 2160.
                var _globalBottomRight =
                    GlobalToLocal(new Ixtarex.Engine.UI.Flash.Geom.Vector2(Stage.StageRect.Width, 0));

                mc_rightFiller.Width = mc_leftFiller.Width;
                mc_rightFiller.ScaleY = mc_rightFiller.ScaleX;
                // X = 2160 - W + (W - 240) = 1920, so the right filler always starts at the
                // master's right edge, mirroring the left one.
                mc_rightFiller.X = _globalBottomRight.X - mc_rightFiller.Width + (mc_rightFiller.Width - leftBarWidth);
                mc_rightFiller.Y = (mc_rightFiller.Height - Global.Master.Height) * -0.5f;
            }
            else
            {
                // Fitting by width leaves bars above and below; the top and bottom fillers are
                // created once on the first such layout, and both pairs can exist after the stage
                // changes shape.
                if (null == mc_topFiller)
                {
                    mc_bottomFiller = new Sprite();
                    mc_bottomFiller.Name = "mc_bottomFiller";
                    layer_filler.AddChild(mc_bottomFiller);

                    BitmapBase leftBottomStripe = new BitmapBase(uiBackground.background_bottomStripe);
                    mc_bottomFiller.AddChild(leftBottomStripe);

                    mc_topFiller = new Sprite();
                    mc_topFiller.Name = "mc_topFiller";
                    layer_filler.AddChild(mc_topFiller);

                    BitmapBase rightTopStripe = new BitmapBase(uiBackground.background_topStripe);
                    mc_topFiller.AddChild(rightTopStripe);
                }


                // Here the bar size is the vertical offset of the stage's top-left corner.
                // Example: a 1920x1440 stage with a 1920x1080 master gives scale 1, Y = 180, so
                // the corner maps to (0, -180).
                var _globalTopLeft = GlobalToLocal(new Ixtarex.Engine.UI.Flash.Geom.Vector2(0, 0));
                float leftBarWidth = Math.Abs(_globalTopLeft.Y);
                float leftBarHeight = mc_topFiller.GetChildAt(0).Height;

                // The top bar is at least as tall as its stripe, scaled uniformly, and centred
                // horizontally on the master width.
                mc_topFiller.Height = leftBarWidth > leftBarHeight ? leftBarWidth : leftBarHeight;
                mc_topFiller.ScaleX = mc_topFiller.ScaleY;
                mc_topFiller.X = _globalTopLeft.X - (mc_topFiller.Width - Global.Master.Width) * 0.5f;
                // Y = -180 - (H - 180) = -H, so the top filler's bottom edge sits on the master's
                // top edge at 0.
                mc_topFiller.Y = _globalTopLeft.Y - (mc_topFiller.Height - leftBarWidth);

                var _globalBottomRight =
                    GlobalToLocal(new Ixtarex.Engine.UI.Flash.Geom.Vector2(0, Stage.StageRect.Height));

                mc_bottomFiller.Width = mc_topFiller.Width;
                mc_bottomFiller.ScaleY = mc_bottomFiller.ScaleX;
                mc_bottomFiller.X = mc_topFiller.X;
                // The bottom filler starts exactly at the master's bottom edge and uses the top
                // filler's width and X.
                mc_bottomFiller.Y = Global.Master.Height;
            }

            // Fillers are only placed above; RefreshFillerDisplay decides which pair shows, so the
            // pair left over from an earlier layout stays hidden.
            RefreshFillerDisplay();

            // Flips mc_iphonexDisplay horizontally when its ScaleX sign disagrees with the device
            // orientation (negative in LandscapeRight, positive in LandscapeLeft), then re-anchors
            // it to the left edge.
            if (mc_iphonexDisplay != null)
            {
                if ((MainLoop.GetOrientation() == MainLoop.Orientation.LandscapeRight && mc_iphonexDisplay.ScaleX < 0) ||
                    (MainLoop.GetOrientation() == MainLoop.Orientation.LandscapeLeft && mc_iphonexDisplay.ScaleX > 0))
                {
                    mc_iphonexDisplay.ScaleX = -1 * mc_iphonexDisplay.ScaleX;
                    mc_iphonexDisplay.Anchor(Control.HAnchorType.Left, 0);
                }
            }
        }

        /// <summary>
        /// Shows the filler pair that matches the current fit, but only when the Background control
        /// shows a background; a missing Background control counts as BackgroundType.None and hides
        /// both pairs.
        /// </summary>
        public void RefreshFillerDisplay()
        {
            BackgroundType _type = GetControl<Background>()?.BackgroundType ?? BackgroundType.None;

            if (mc_leftFiller != null)
            {
                // Each pair is created together, so checking one of its sprites for null covers
                // both.
                mc_leftFiller.Visible = mc_rightFiller.Visible = IsWiderThanMaster && _type != BackgroundType.None;
            }

            if (mc_topFiller != null)
            {
                // The top and bottom pair is also hidden for the SocialHub background, while the
                // side pair is not.
                mc_topFiller.Visible = mc_bottomFiller.Visible =
                    !IsWiderThanMaster && _type != BackgroundType.None && _type != BackgroundType.SocialHub;
            }
        }

        /// <summary>
        /// Like RefreshFillerDisplay, but ignores the background type and shows whichever pair
        /// matches the current fit.
        /// </summary>
        public void ShowFiller()
        {
            if (mc_leftFiller != null)
            {
                mc_leftFiller.Visible = mc_rightFiller.Visible = IsWiderThanMaster;
            }

            if (mc_topFiller != null)
            {
                mc_topFiller.Visible = mc_bottomFiller.Visible = !IsWiderThanMaster;
            }
        }

        /// <summary>
        /// Children added later draw above earlier ones, so this order is the z-order: background
        /// lowest, then menus, navigation, popups, tutorial, fillers, debug, throbber, and system
        /// alerts on top. The fillers sit above the menus so nothing drawn outside the master area
        /// shows.
        /// </summary>
        protected virtual void CreateLayers()
        {
            layer_background = new Sprite();
            layer_background.Name = "layer_background";
            AddChild(layer_background);

            layer_menus = new Sprite();
            layer_menus.Name = "layer_menus";
            AddChild(layer_menus);

            layer_navigation = new Sprite();
            layer_navigation.Name = "layer_navigation";
            AddChild(layer_navigation);

            layer_popUps = new Sprite();
            layer_popUps.Name = "layer_popUps";
            AddChild(layer_popUps);

            layer_tutorial = new Sprite();
            layer_tutorial.Name = "layer_tutorial";
            AddChild(layer_tutorial);

            layer_filler = new Sprite();
            layer_filler.Name = "layer_filler";
            AddChild(layer_filler);

            layer_debug = new Sprite();
            layer_debug.Name = "layer_debug";
            AddChild(layer_debug);

            layer_throbber = new Sprite();
            layer_throbber.Name = "layer_throbber";
            AddChild(layer_throbber);

            layer_system = new Sprite();
            layer_system.Name = "layer_system";
            AddChild(layer_system);
        }

        /// <summary>
        /// Builds the alert holder with SystemAlert and DebugAlert, the SystemThrobber, and two
        /// status dots, all on layer_system above every other layer.
        /// </summary>
        private void CreateSystemInstances()
        {
            Sprite mc_Alert = new Sprite();
            mc_Alert.Name = "mc_Alert";
            LayerSystem.AddChild(mc_Alert);
            
            SystemAlert ui_systemAlert = new SystemAlert();
            ui_systemAlert.Name = "ui_systemAlert";
            mc_Alert.AddChild(ui_systemAlert);
            // Registered by type so OnShowErrorPopUp, OnShowDebugPopUp and OnShowThrobber can
            // reach these instances through GetControl.
            RegisterControl(ui_systemAlert);
            
            DebugAlert ui_debugAlert = new DebugAlert();
            ui_debugAlert.Name = "ui_debugAlert";
            mc_Alert.AddChild(ui_debugAlert);
            RegisterControl(ui_debugAlert);

            SystemThrobber ui_systemThrobber = new SystemThrobber();
            ui_systemThrobber.Name = "ui_systemThrobber";
            LayerSystem.AddChild(ui_systemThrobber);
            RegisterControl(ui_systemThrobber);

            // Two 10-radius dots at the same top-left spot; both start hidden, and InitiateFlow
            // shows each from a profile flag.
            mc_developperStatus = Draw.DrawCircle(10, 0xFF0000);
            mc_developperStatus.Name = "mc_developperStatus";
            mc_developperStatus.X = 10;
            mc_developperStatus.Y = 10;
            mc_developperStatus.Alpha = VideoCaptureDisplay ? 0 : 1;
            mc_developperStatus.Visible = false;
            LayerSystem.AddChild(mc_developperStatus);

            mc_annoyingPersonStatus = Draw.DrawCircle(10, 0x00FF00);
            mc_annoyingPersonStatus.Name = "mc_annoyingPersonStatus";
            mc_annoyingPersonStatus.X = 10;
            mc_annoyingPersonStatus.Y = 10;
            mc_annoyingPersonStatus.Alpha = VideoCaptureDisplay ? 0 : 1;
            mc_annoyingPersonStatus.Visible = false;
            LayerSystem.AddChild(mc_annoyingPersonStatus);

            // Local storage is set up here, once the stage's world is known and before bridges and
            // controls are built.
            LocalStorageManager.Init(this.Stage.World);
        }

        /// <summary>
        /// Each bridge is built with this root as its constructor argument; adding one means adding
        /// its type here. Registering a type twice keeps only the first instance.
        /// </summary>
        protected virtual void CreateBridges()
        {
            RegisterBridge(typeof(AsyncPVPBridge));
            RegisterBridge(typeof(ChallengeBridge));
            RegisterBridge(typeof(ChatBridge));
            RegisterBridge(typeof(GameplayBridge));
            RegisterBridge(typeof(InboxBridge));
            RegisterBridge(typeof(InventoryBridge));
            RegisterBridge(typeof(LiveOpsBridge));
            RegisterBridge(typeof(LoadingHintsBridge));
            RegisterBridge(typeof(MissionBridge));
            RegisterBridge(typeof(MobaBridge));
            RegisterBridge(typeof(NotificationBridge));
            RegisterBridge(typeof(PlayerProfileBridge));
            RegisterBridge(typeof(QuestBridge));
            RegisterBridge(typeof(SocialBridge));
            RegisterBridge(typeof(SoundBridge));
            RegisterBridge(typeof(SettingBridge));
            RegisterBridge(typeof(TrackingBridge));
            RegisterBridge(typeof(TutorialBridge));
        }

        /// <summary>
        /// Each control is added to its layer and registered by type; GetControl later depends on
        /// these exact types, so a subclass registered here is only found under its own type.
        /// </summary>
        protected virtual void CreateControls()
        {
            Background ui_background = new Background();
            ui_background.Name = "ui_background";
            layer_background.AddChild(ui_background);
            RegisterControl(ui_background);

            FreemiumBar ui_freemiumBar = new FreemiumBar();
            ui_freemiumBar.Name = "ui_freemiumBar";
            layer_navigation.AddChild(ui_freemiumBar);
            RegisterControl(ui_freemiumBar);

            GenericAlert ui_genericAlert = new GenericAlert();
            ui_genericAlert.Name = "ui_genericAlert";
            layer_popUps.AddChild(ui_genericAlert);
            RegisterControl(ui_genericAlert);

            MinimizedChat ui_minimizedChat = new MinimizedChat();
            ui_minimizedChat.Name = "ui_minimizedChat";
            layer_navigation.AddChild(ui_minimizedChat);
            RegisterControl(ui_minimizedChat);

            UserInterface.Controls.NotificationManager.NotificationManager ui_notification =
                new UserInterface.Controls.NotificationManager.NotificationManager();
            ui_notification.Name = "ui_notification";
            // Inserted at index 0 so the notification control draws below everything else on the
            // navigation layer.
            layer_navigation.AddChildAt(ui_notification, 0);
            RegisterControl(ui_notification);

            RedirectionHintManager ui_redirectionManager = new RedirectionHintManager();
            ui_redirectionManager.Name = "ui_redirectionManager";
            layer_tutorial.AddChild(ui_redirectionManager);
            RegisterControl(ui_redirectionManager);

            TutorialManager tutorialManager = new TutorialManager();
            tutorialManager.Name = "tutorialManager";
            layer_tutorial.AddChild(tutorialManager);
            RegisterControl(tutorialManager);

            Throbber ui_throbber = new Throbber();
            ui_throbber.Name = "ui_throbber";
            layer_throbber.AddChild(ui_throbber);
            RegisterControl(ui_throbber);

            DebugDisplayContainer ui_debugDisplayContainer = new DebugDisplayContainer();
            layer_debug.AddChild(ui_debugDisplayContainer);
            RegisterControl(ui_debugDisplayContainer);
        }

        /// <summary>
        /// Maps each menu type to the layer it opens on. Debug menus are registered only for
        /// developer profiles, so pushing them otherwise would find no registration. Reads Profile,
        /// so it needs a non-null profile.
        /// </summary>
        protected virtual void RegisterMenus()
        {
            // Developer-only menus open on layer_debug, above menus and popups.
            if (Profile.IsDeveloper)
            {
                MenuStack.RegisterMenuType(typeof(DHDebugMenu), layer_debug);
                MenuStack.RegisterMenuType(typeof(FontTest), layer_debug);
                MenuStack.RegisterMenuType(typeof(MouseEnabledTest), layer_debug);
                MenuStack.RegisterMenuType(typeof(VFXDemoMenu), layer_debug);
                MenuStack.RegisterMenuType(typeof(AnimationSandbox), layer_debug);
                MenuStack.RegisterMenuType(typeof(TweenMaxTest), layer_debug);
                MenuStack.RegisterMenuType(typeof(UserInterface.Menus.Debug.Cheat.Cheat), layer_debug);
                MenuStack.RegisterMenuType(typeof(ChampionSizePositionTest), layer_debug);
                MenuStack.RegisterMenuType(typeof(UserInterface.Menus.Debug.Sandbox.Sandbox), layer_debug);
                MenuStack.RegisterMenuType(typeof(SkipProgression), layer_debug);
                MenuStack.RegisterMenuType(typeof(ChangeLanguage), layer_debug);
                MenuStack.RegisterMenuType(typeof(WelcomeRedirection), layer_debug);
                MenuStack.RegisterMenuType(typeof(LoadingHintsTests), layer_debug);
                MenuStack.RegisterMenuType(typeof(BitmapFontTest), layer_debug);
            }

            //LAYER_POPUP

            MenuStack.RegisterMenuType(typeof(UserInterface.Menus.Wallet.Wallet), layer_popUps);

            //LAYER_MENUS
            MenuStack.RegisterMenuType(typeof(HUD), layer_menus);
            MenuStack.RegisterMenuType(typeof(Defeat), layer_menus);
            MenuStack.RegisterMenuType(typeof(Victory), layer_menus);
            MenuStack.RegisterMenuType(typeof(StatReport), layer_popUps);
            MenuStack.RegisterMenuType(typeof(VictoryIncentivizeRewards), layer_popUps);
            MenuStack.RegisterMenuType(typeof(MobaHUD), layer_menus);
            MenuStack.RegisterMenuType(typeof(MobaDefeat), layer_menus);
            MenuStack.RegisterMenuType(typeof(MobaVictory), layer_menus);
            MenuStack.RegisterMenuType(typeof(MobaScore), layer_menus);
            MenuStack.RegisterMenuType(typeof(JournalToday), layer_popUps);
            MenuStack.RegisterMenuType(typeof(UserInterface.Menus.Challenge.Challenge), layer_menus);
            MenuStack.RegisterMenuType(typeof(DailyQuests), layer_menus);
            MenuStack.RegisterMenuType(typeof(Achievements), layer_menus);
            MenuStack.RegisterMenuType(typeof(JournalGuide), layer_menus);
            MenuStack.RegisterMenuType(typeof(Gacha), layer_menus);
            MenuStack.RegisterMenuType(typeof(GachaResult), layer_menus);
            MenuStack.RegisterMenuType(typeof(Help), layer_popUps);
            MenuStack.RegisterMenuType(typeof(Hints), layer_popUps);
            MenuStack.RegisterMenuType(typeof(MOBAHelp), layer_popUps);
            MenuStack.RegisterMenuType(typeof(ChampionInventory), layer_menus);
            MenuStack.RegisterMenuType(typeof(UserInterface.Menus.Inventory.CollectionBook), layer_menus);
            MenuStack.RegisterMenuType(typeof(BossPreview), layer_popUps);
            MenuStack.RegisterMenuType(typeof(ChampionLocation), layer_popUps);
            MenuStack.RegisterMenuType(typeof(ChampionRating), layer_popUps);
            MenuStack.RegisterMenuType(typeof(ChampionPreview), layer_tutorial);
            MenuStack.RegisterMenuType(typeof(UserInterface.Menus.Inventory.Controls.CurrencyPreview), layer_tutorial);
            MenuStack.RegisterMenuType(typeof(Leaderboards), layer_menus);
            MenuStack.RegisterMenuType(typeof(Inbox), layer_menus);
            MenuStack.RegisterMenuType(typeof(Main), layer_menus);

            MenuStack.RegisterMenuType(typeof(RatingThisGame), layer_popUps);
            MenuStack.RegisterMenuType(typeof(PushNotification), layer_popUps);
            MenuStack.RegisterMenuType(typeof(RatingThisGameAndroid), layer_popUps);
            MenuStack.RegisterMenuType(typeof(MobaLobby), layer_menus);
            MenuStack.RegisterMenuType(typeof(MobaMatchmaking), layer_popUps);
            MenuStack.RegisterMenuType(typeof(MobaInvitationPopUp), layer_popUps);
            MenuStack.RegisterMenuType(typeof(MobaChampionSelection), layer_menus);
            MenuStack.RegisterMenuType(typeof(MobaModeSelection), layer_menus);
            MenuStack.RegisterMenuType(typeof(Rivals), layer_menus);
            MenuStack.RegisterMenuType(typeof(PowerUp), layer_menus);
            MenuStack.RegisterMenuType(typeof(PowerUpResult), layer_menus);
            MenuStack.RegisterMenuType(typeof(GearPowerUp), layer_menus);
            MenuStack.RegisterMenuType(typeof(Arena), layer_menus);
            MenuStack.RegisterMenuType(typeof(Setting), layer_menus);
            MenuStack.RegisterMenuType(typeof(Credits), layer_menus);
            MenuStack.RegisterMenuType(typeof(AgeGating), layer_popUps);
            MenuStack.RegisterMenuType(typeof(AccountConflict), layer_tutorial);
            MenuStack.RegisterMenuType(typeof(Chat), layer_popUps);
            MenuStack.RegisterMenuType(typeof(Social), layer_menus);
            MenuStack.RegisterMenuType(typeof(PlayerProfilePopUp), layer_popUps);
            MenuStack.RegisterMenuType(typeof(SocialHub), layer_menus);
            MenuStack.RegisterMenuType(typeof(UserInterface.Menus.HUD.Controls.CoppaLegalPlayerConnectFacebook), layer_popUps);
            MenuStack.RegisterMenuType(typeof(Research), layer_menus);
            MenuStack.RegisterMenuType(typeof(ShopView), layer_menus);
            MenuStack.RegisterMenuType(typeof(UserInterface.Menus.Shop.Controls.ShopGearDetailPopUp), layer_popUps);
            MenuStack.RegisterMenuType(typeof(ChangeName), layer_popUps);
            MenuStack.RegisterMenuType(typeof(ShopStarterPacks), layer_popUps);
            MenuStack.RegisterMenuType(typeof(UserInterface.Menus.SOLO.Adventure.Adventure), layer_menus);

            MenuStack.RegisterMenuType(typeof(UserInterface.Menus.BossDungeon.BossDungeon), layer_menus);
            MenuStack.RegisterMenuType(typeof(SoloModes), layer_menus);
            MenuStack.RegisterMenuType(typeof(Tower), layer_menus);
            MenuStack.RegisterMenuType(typeof(TeamSelection), layer_menus);
            MenuStack.RegisterMenuType(typeof(SetTeamLeader), layer_popUps);

            MenuStack.RegisterMenuType(typeof(UserInterface.Menus.SOLO.Controls.Dialog), layer_popUps);

            MenuStack.RegisterMenuType(typeof(Rewards), layer_popUps);
            MenuStack.RegisterMenuType(typeof(GachaRewards), layer_popUps);
            MenuStack.RegisterMenuType(typeof(UserInterface.Menus.MockActionPhase.MockActionPhase), layer_menus);

            MenuStack.RegisterMenuType(typeof(Guild), layer_menus);
            MenuStack.RegisterMenuType(typeof(GuildInfo), layer_menus);
            MenuStack.RegisterMenuType(typeof(JoinGuild), layer_menus);
            MenuStack.RegisterMenuType(typeof(CreateGuild), layer_menus);

            MenuStack.RegisterMenuType(typeof(TutorialContextualOption), layer_popUps);
        }

        /// <summary>
        /// Final setup step: flags the root initialized, adds the debug tweakers, shows the status
        /// dots from the profile, and configures the tutorial, notification and MOBA bridges.
        /// </summary>
        protected virtual void InitiateFlow()
        {
            HasBeenInitialized = true;

            DebugTweakers _tweaker = new DebugTweakers();
            _tweaker.Name = "DebugTweakers";
            AddChild(_tweaker);


            mc_developperStatus.Visible = Profile.IsDeveloper;
            mc_annoyingPersonStatus.Visible = Profile.IsAnnoyingPerson;

            // Registers the debug layer and both system-level alerts as tutorial exception
            // targets; Destroy unregisters the same three.
            GetBridge<TutorialBridge>().RegisterExceptionTarget(layer_debug);
            GetBridge<TutorialBridge>().RegisterExceptionTarget(GetControl<SystemAlert>());
            GetBridge<TutorialBridge>().RegisterExceptionTarget(GetControl<DebugAlert>());

            // Suspends notifications under the key "KEY_ROOT".
            GetBridge<NotificationBridge>().SuspendNotifications("KEY_ROOT");
            GetBridge<MobaBridge>().OnMatched = OnMobaMatchedHandler;

            InitializeBitmapCache();
        }

        /// <summary>
        /// Runs when the MOBA bridge reports a match: opens a throbber transaction keyed
        /// "MobaRoomInfo" and sends the avatar and room info requests. This method does not end
        /// that transaction.
        /// </summary>
        private void OnMobaMatchedHandler(MobaModes mode)
        {
            GetControl<Throbber>().TransactionBegin("MobaRoomInfo");
            GetBridge<MobaBridge>().SetMobaAvatarRequest();
            GetBridge<MobaBridge>().GetRoomInfoRequest();
        }


        protected virtual void InitializeBitmapCache()
        {
            Stage.Component.BitmapTextureCacheSize = HudComponent.MenuBitmapTextureCacheSize;
        }

        /// <summary>
        /// Same mapping as OnShowErrorPopUp, but shows the DebugAlert. Both share
        /// OnShowErrorPopUpCallback, so button answers route to the same action callbacks.
        /// </summary>
        private void OnShowDebugPopUp(string title, string message, bool allowClose,
            List<HudComponent.ButtonAction> actions, string icon, bool dismissAfter)
        {
            PopUpArgs _args = new PopUpArgs();
            _args.MessageStrID = message;
            _args.TitleStrID = title;
            _args.ShowCloseButton = allowClose;
            // Buttons follow the action count: none shows neither button, one shows confirm only,
            // two or more show confirm and cancel labelled by the first two actions; extra actions
            // are ignored. The actions list is passed as callback params for the answer handler.
            _args.ShowCancelButton = actions.Count > 1;
            _args.ShowConfirmButton = actions.Count > 0;
            _args.IconPath = icon;
            _args.DismissAfter = dismissAfter;
            _args.Callback = OnShowErrorPopUpCallback;
            _args.CallbackParams = actions;
            if (actions.Count > 0)
            {
                _args.ConfirmLabelID = actions[0].TextId;
            }

            if (actions.Count > 1)
            {
                _args.CancelLabelID = actions[1].TextId;
            }

            GetControl<DebugAlert>().Alert(_args);
        }

        /// <summary>
        /// Turns an error request from the HUD component into a SystemAlert popup; the actions list
        /// must be non-null, since its Count is read.
        /// </summary>
        private void OnShowErrorPopUp(string title, string message, bool allowClose,
            List<HudComponent.ButtonAction> actions, string icon, bool dismissAfter)
        {
            PopUpArgs _args = new PopUpArgs();
            _args.MessageStrID = message;
            _args.TitleStrID = title;
            _args.ShowCloseButton = allowClose;
            _args.ShowCancelButton = actions.Count > 1;
            _args.ShowConfirmButton = actions.Count > 0;
            _args.IconPath = icon;
            _args.DismissAfter = dismissAfter;
            _args.Callback = OnShowErrorPopUpCallback;
            _args.CallbackParams = actions;

            if (actions.Count > 0)
            {
                _args.ConfirmLabelID = actions[0].TextId;
            }

            if (actions.Count > 1)
            {
                _args.CancelLabelID = actions[1].TextId;
            }

            GetControl<SystemAlert>().Alert(_args);
        }

        /// <summary>
        /// Confirm runs the first action's callback; any other answer, including close, runs the
        /// second action's callback if there is one. With a single action, closing or cancelling
        /// runs nothing.
        /// </summary>
        private void OnShowErrorPopUpCallback(object sender, PopUpAnswer args)
        {
            List<HudComponent.ButtonAction> _actions = args.Params as List<HudComponent.ButtonAction>;
            if (args.Action == PopUpAnswer.PopUpAction.Confirm && _actions.Count > 0)
            {
                _actions[0].Callback?.Invoke(_actions[0].TextId);
            }
            else if (args.Action != PopUpAnswer.PopUpAction.Confirm && _actions.Count > 1)
            {
                // Each action callback receives its own TextId.
                _actions[1].Callback?.Invoke(_actions[1].TextId);
            }
        }

        /// <summary>
        /// Shows or hides the system throbber through keyed transactions; a hide must use the same
        /// key as the matching show.
        /// </summary>
        private void OnShowThrobber(bool isVisible, string key, bool alwaysVisible = true)
        {
            if (isVisible)
            {
                GetControl<SystemThrobber>().TransactionBegin(key, alwaysVisible);
            }
            else
            {
                GetControl<SystemThrobber>().TransactionEnd(key);
            }
        }

        /// <summary>
        /// On "PC", compares the stage's width-to-height ratio with that of a 2436 by 1125
        /// rectangle; on any other device, checks the device name against the identifier list. No
        /// GameApplication instance gives false on the non-PC path.
        /// </summary>
        private bool GetIsDeviceIphoneX()
        {
            if (GameApplication.Instance?.Device == "PC")
            {
                // The ratios must be exactly equal for a true result.
                var startAppResolutionRect = new Rectangle(0, 0, 2436, 1125);
                var startAppResolutionRatio = startAppResolutionRect.Width / startAppResolutionRect.Height;
                var stageResolutionRatio = Stage?.StageRect.Width / Stage?.StageRect.Height;
                if (startAppResolutionRatio == stageResolutionRatio)
                {
                    return true;
                }

                return false;
            }
            else
            {
                // Contains on the device string; if the list were null the result would be false.
                var result = _iPhoneXdevices?.Contains(GameApplication.Instance?.Device) ?? false;
                return result;
            }
        }

        /// <summary>
        /// Returns false and keeps the existing control when one of the same concrete type is
        /// already registered; the new control stays wherever it was added but is not reachable
        /// through GetControl.
        /// </summary>
        public bool RegisterControl(Control control)
        {
            if (ControlsByType.ContainsKey(control.GetType()))
            {
                return false;
            }

            ControlsByType.Add(control.GetType(), control);
            return true;
        }

        /// <summary>
        /// The type must derive from Bridge and have a constructor that accepts this root;
        /// otherwise Activator throws. A second call with the same type returns false without
        /// creating anything.
        /// </summary>
        public bool RegisterBridge(Type tp)
        {
            if (BridgesByType.ContainsKey(tp))
            {
                return false;
            }

            Bridge _bridge = (Bridge) Activator.CreateInstance(tp, this);
            BridgesByType.Add(_bridge.GetType(), _bridge);
            return true;
        }

        /// <summary>
        /// Starts every bridge's dependency loading in parallel on the thread pool, under one
        /// shared cancellation token that fires after 5000 or when the world's token is cancelled.
        /// </summary>
        public async Task AsyncLoadDeps()
        {
            
            // No bridges means nothing to load.
            if (BridgesByType.Count == 0)
            {
                return;
            }

            List<Task> tasks = new List<Task>();
            // Links the world token with an empty token; the source is disposed only after every
            // load finishes, since the await sits inside the using block.
            using (var tokenSource =
                CancellationTokenSource.CreateLinkedTokenSource(Stage.World.CancellationToken, default(CancellationToken)))
            {
                // The timeout covers all bridges together, not each one separately.
                tokenSource.CancelAfter(5000);
                foreach (KeyValuePair<Type, Bridge> bridgePair in BridgesByType)
                {
                    var bridge = bridgePair.Value;
                    // The bridge is copied into a local so each lambda captures its own bridge.
                    tasks.Add(Task.Run(async () => { await LoadDependencies(bridge, tokenSource.Token); }));
                }

                // A non-cancellation failure in any bridge surfaces here; since Init fires this
                // and forgets it, no caller sees it.
                await Task.WhenAll(tasks.ToArray());
            }
        }

        /// <summary>
        /// A cancellation, whether from the timeout or the world, is reported to the bridge through
        /// LoadDependenciesFailed instead of propagating; other exceptions still propagate.
        /// </summary>
        private async Task LoadDependencies(Bridge bridge, CancellationToken token)
        {
            try
            {
                await bridge.AsyncLoadDependencies(token);
            }
            catch (OperationCanceledException e)
            {
                bridge.LoadDependenciesFailed(e);
            }
        }

        /// <summary>
        /// Returns null when no control is registered under exactly T; looking up a base type does
        /// not find a registered subclass.
        /// </summary>
        public T GetControl<T>()
            where T : Control
        {
            Control _res = null;
            ControlsByType.TryGetValue(typeof(T), out _res);
            return _res as T;
        }

        /// <summary>
        /// Exact-type lookup like GetControl, but returns null rather than throwing when the
        /// bridges have not been created.
        /// </summary>
        public T GetBridge<T>()
            where T : Bridge
        {
            Bridge _res = null;
            BridgesByType?.TryGetValue(typeof(T), out _res);
            return _res as T;
        }

        /// <summary>
        /// The top of the menu stack as a MenuBase, or null when the top entry is not one.
        /// </summary>
        public MenuBase GetFocusedMenu()
        {
            return MenuStack.Top as MenuBase;
        }

        public T GetCachedData<T>(string key, T defaultValue = default(T))
        {
            return Stage.World.TemporaryCache.GetData(key, defaultValue);
        }

        /// <summary>
        /// One-shot read: returns the value, or the default when absent, and removes the key so a
        /// second read gets the default.
        /// </summary>
        public T GetAndReleaseCachedData<T>(string key, T defaultValue = default(T))
        {
            T res = Stage.World.TemporaryCache.GetData(key, defaultValue);
            Stage.World.TemporaryCache.RemoveData(key);
            return res;
        }

        /// <summary>
        /// Maps a level type to a menu game mode; any level type not listed, including Moba levels,
        /// falls back to DungeonBoss.
        /// </summary>
        protected MenuGameMode GetActiveGameMode(LevelType levelType)
        {
            switch (levelType)
            {
                case LevelType.SP_ADVENTURE: return MenuGameMode.Scenario;
                case LevelType.Dungeon: return MenuGameMode.DungeonBoss;
                case LevelType.Tower: return MenuGameMode.Tower;
                case LevelType.Rivals: return MenuGameMode.Rivals;
                case LevelType.Arena: return MenuGameMode.Arena;
            }

            return MenuGameMode.DungeonBoss;
        }

        public void ReleaseCachedData(string key)
        {
            Stage.World.TemporaryCache.RemoveData(key);
        }

        public void SetCachedData<T>(string key, T value)
        {
            Stage.World.TemporaryCache.SetData(key, value);
        }

        /// <summary>
        /// Answers the open alert as if the player had pressed a button, then clears and hides it.
        /// The answer is Close when the generic alert has a close button, Confirm when the focused
        /// menu is a HUD other than SocialHub, and Cancel otherwise.
        /// </summary>
        public void CloseAlertPopup(bool isSystemAlert)
        {
            GetBridge<SoundBridge>()?.PlaySFX("sfx_ui_back");

            var action = new PopUpAnswer();
            if (GetControl<GenericAlert>().CurrentGenericAlert?.ShowCloseButton == true)
            {
                action.Action = PopUpAnswer.PopUpAction.Close;
            }
            else if (GetFocusedMenu() is HUD && !(GetFocusedMenu() is SocialHub))
            {
                action.Action = PopUpAnswer.PopUpAction.Confirm;
            }
            else
            {
                action.Action = PopUpAnswer.PopUpAction.Cancel;
            }

            // The callback params come from whichever alert is being closed, so
            // OnShowErrorPopUpCallback receives the same action list it was shown with.
            action.Params = isSystemAlert ? GetControl<SystemAlert>().CurrentGenericAlert?.CallbackParams : GetControl<GenericAlert>().CurrentGenericAlert?.CallbackParams;
            if (isSystemAlert)
            {
                // The callback runs before CurrentGenericAlert is cleared, so it still sees the
                // alert as open; clearing it afterwards is what OnBackKeyPress and OnMenuKeyPress
                // check to know no alert is showing.
                GetControl<SystemAlert>().CurrentGenericAlert?.Callback?.Invoke(null, action);
                GetControl<SystemAlert>().CurrentGenericAlert = null;
                GetControl<SystemAlert>().Hide();
            
            }
            else
            {
                GetControl<GenericAlert>().CurrentGenericAlert?.Callback?.Invoke(null, action);
                GetControl<GenericAlert>().CurrentGenericAlert = null;
                GetControl<GenericAlert>().Hide();
            }
        }

        /// <summary>
        /// Shows a timeout alert on the GenericAlert, first registering that alert as a tutorial
        /// exception target; TimeoutCallback unregisters it once the player answers.
        /// </summary>
        public void TimeoutAlert(bool isTransaction = false, string bodyStrId = null, string titleStrId = null)
        {
            if (GetControl<GenericAlert>() != null && GetBridge<TutorialBridge>() != null)
            {
                GetBridge<TutorialBridge>().RegisterExceptionTarget(GetControl<GenericAlert>());
            }

            // A custom body takes priority over the transaction flag; a missing custom title
            // becomes an empty string. Without a body, the flag picks the transaction or generic
            // timeout texts.
            if (!string.IsNullOrEmpty(bodyStrId))
            {
                GetControl<GenericAlert>()?.Alert(bodyStrId, titleStrId ?? "", "menu.common_btn_ok",
                    "menu.common_btn_cancel",
                    TimeoutCallback);
            }
            else if (isTransaction)
            {
                GetControl<GenericAlert>()?.Alert("menu.error_transaction_timeout_body",
                    "menu.error_transaction_offline_title",
                    "menu.common_btn_ok", "menu.common_btn_cancel",
                    TimeoutCallback);
            }
            else
            {
                GetControl<GenericAlert>()?.Alert("menu.error_generic_timeout_body", "menu.error_generic_timeout_title",
                    "menu.common_btn_ok", "menu.common_btn_cancel",
                    TimeoutCallback);
            }
        }

        /// <summary>
        /// Undoes the exception target registration made in TimeoutAlert, whatever button was
        /// pressed.
        /// </summary>
        private void TimeoutCallback(object sender, PopUpAnswer args)
        {
            GetBridge<TutorialBridge>()?.UnregisterExceptionTarget(GetControl<GenericAlert>());
        }

        public void UnknownAlert(bool isTransaction = false)
        {
            GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_body",
                "menu.error_transaction_unknown_title",
                "menu.common_btn_ok", "menu.common_btn_cancel");
        }

        public void ChampionInventoryFullAlert()
        {
            PopUpArgs popupArgs = new PopUpArgs();
            popupArgs.MessageStrID = "menu.error_inventory_full_champion_body";
            popupArgs.TitleStrID = "menu.error_inventory_full_champion_title";
            popupArgs.ShowCloseButton = true;
            popupArgs.ConfirmLabelID = "menu.error_inventory_full_champion_button";
            popupArgs.ShowCancelButton = false;
            popupArgs.ShowConfirmButton = true;
            popupArgs.IconPath = null;
            popupArgs.Callback = championInventoryCallback;
            popupArgs.CallbackParams = null;
            GetControl<GenericAlert>().Alert(popupArgs);
        }

        /// <summary>
        /// Only confirm redirects. In the Action environment the target menu type is left in the
        /// temporary cache under "UI_Redirection" and the hub is loaded; elsewhere the stack is
        /// popped down to RootClass and the inventory pushed.
        /// </summary>
        private void championInventoryCallback(object sender, PopUpAnswer args)
        {
            if (args.Action == PopUpAnswer.PopUpAction.Confirm)
            {
                if (Environment == EnvironmentTypes.Action)
                {
                    Stage.World.TemporaryCache.SetData("UI_Redirection", typeof(ChampionInventory));
                    GetBridge<GameplayBridge>().LoadHUB();
                }
                else
                {
                    // RootClass must be set for this to pop to the right menu.
                    MenuStack.PopAllAbove(RootClass);
                    MenuStack.Push(typeof(ChampionInventory));
                }
            }
        }

        /// <summary>
        /// True when any of the three redirection keys holds a value: a non-empty live-ops target,
        /// a notification, or a menu type.
        /// </summary>
        public bool HasPendingRedirection()
        {
            string _urlTarget = GetCachedData<string>("UI_liveOpsRedirection");
            var _notificationData = GetCachedData<GameNotificationComponent.Notification>("UI_NotificationRedirection");
            Type _type = GetCachedData<Type>("UI_Redirection");
            return !string.IsNullOrEmpty(_urlTarget) || null != _notificationData || null != _type;
        }

        /// <summary>
        /// Removes the three keys HasPendingRedirection checks, so it returns false afterwards.
        /// </summary>
        public void ClearPendingRedirections()
        {
            ReleaseCachedData("UI_liveOpsRedirection");
            ReleaseCachedData("UI_NotificationRedirection");
            ReleaseCachedData("UI_Redirection");
        }

        public void GearInventoryFullAlert()
        {
            PopUpArgs popupArgs = new PopUpArgs();
            popupArgs.MessageStrID = "menu.error_inventory_full_gear_body";
            popupArgs.TitleStrID = "menu.error_inventory_full_gear_title";
            popupArgs.ShowCloseButton = true;
            popupArgs.ConfirmLabelID = "menu.error_inventory_full_gear_button";
            popupArgs.ShowCancelButton = false;
            popupArgs.ShowConfirmButton = true;
            popupArgs.IconPath = null;
            popupArgs.Callback = GearInventoryCallback;
            popupArgs.CallbackParams = null;
            GetControl<GenericAlert>().Alert(popupArgs);
        }

        /// <summary>
        /// Same flow as championInventoryCallback, but opens the inventory on the gear tab: in the
        /// Action environment the tab travels through the cache, otherwise as a push parameter.
        /// </summary>
        private void GearInventoryCallback(object sender, PopUpAnswer args)
        {
            if (args.Action == PopUpAnswer.PopUpAction.Confirm)
            {
                if (Environment == EnvironmentTypes.Action)
                {
                    ChampionInventoryParams _inventoryParams = new ChampionInventoryParams();
                    _inventoryParams.Tab = InventoryTab.Gear;
                    Stage.World.TemporaryCache.SetData("UI_Redirection", typeof(ChampionInventory));
                    // The tab choice is stored next to the redirection type under
                    // "UI_RedirectionDetail".
                    Stage.World.TemporaryCache.SetData("UI_RedirectionDetail", _inventoryParams);
                    GetBridge<GameplayBridge>().LoadHUB();
                }
                else
                {
                    MenuStack.PopAllAbove(RootClass);
                    MenuStack.Push(typeof(ChampionInventory),
                        new ChampionInventoryParams(InventoryTab.Gear));
                }
            }
        }

        private void KeyPressedEventHandler(object sender, HudComponent.KeyPressEventArgs e)
        {
            if (Profile == null || !Profile.IsDeveloper ||
                !((GetFocusedMenu() is Main) ||
                  (GetFocusedMenu() is JournalToday) ||
                  (GetFocusedMenu() is SocialHub)))
            {
                return;
            }

            switch (e.key)
            {
                case Key.I:
                    PushDebugMenu();
                    break;
            }
        }

        /// <summary>
        /// Handles Back in strict priority order; the first case that applies returns: ads, the
        /// system alert, the profanity alert, tutorial or throbber blocks, the generic alert, the
        /// top popup, then the focused menu.
        /// </summary>
        public void OnBackKeyPress()
        {
            // An ads component that handles the key consumes it before any UI logic runs.
            if (!string.IsNullOrEmpty(Profile?.FedId))
            {
                GameAdsComponent adsComponent = Stage.World?.CRM?.GetUserComponent<GameAdsComponent>(Profile.FedId);
                if (adsComponent != null && adsComponent.HandleBackKey())
                {
                    return;
                }
            }

            MenuBase _menu = GetFocusedMenu();

            // While a system alert is open, Back never reaches menus: its title decides between
            // customer care, closing, minimizing the app, or refusing with ShowCannotGoBack.
            if (GetControl<UserInterface.Controls.GenericAlert.SystemAlert>()?.CurrentGenericAlert != null)
            {
                // These are compared against the alert's TitleStrID after localization, so this
                // only matches when the alert holds the localized title text rather than the raw
                // id.
                string bannedAlertTitleStrId = Stage.World.Localization.FormatString(new LocId("tech.error_banned_title"));
                string optionalUpdateAlertTitleStrId = Stage.World.Localization.FormatString(new LocId("tech.message_update_optional_title"));
                string forcedUpdateAlertTitleStrId = Stage.World.Localization.FormatString(new LocId("tech.error_required_update_title"));
                string warningAlertTitleStrId = Stage.World.Localization.FormatString(new LocId("menu.common_alert_title_warning"));

                // A banned alert stays open; Back only opens customer care when a browser is
                // available.
                if (GetControl<SystemAlert>().CurrentGenericAlert.TitleStrID.Equals(bannedAlertTitleStrId))
                {
                    if (Stage.World.Browser != null)
                    {
                        MoreAsync.FireAndForgetTask(Stage.World.Browser.ShowCustomerCareWithBanType(Stage.World.Browser.CancellationToken));
                    }
                }
                else if (GetControl<SystemAlert>().CurrentGenericAlert.TitleStrID.Equals(optionalUpdateAlertTitleStrId) || GetControl<SystemAlert>().CurrentGenericAlert.TitleStrID.Equals(warningAlertTitleStrId))
                {
                    CloseAlertPopup(true);
                }
                else if (GetControl<SystemAlert>().CurrentGenericAlert.TitleStrID.Equals(forcedUpdateAlertTitleStrId))
                {
                    MenuManager.MinimizeAppAndroid();
                }
                else
                {
                    MenuManager.ShowCannotGoBack();
                }
                // Returns in every system-alert case, so nothing below runs while one is open.
                return;
            }
                
            // The name profanity alert closes on Back even while a tutorial or throbber would
            // otherwise block it, because this check comes first.
            if (GetControl<UserInterface.Controls.GenericAlert.GenericAlert>()?.CurrentGenericAlert != null &&
                GetControl<UserInterface.Controls.GenericAlert.GenericAlert>().CurrentGenericAlert.TitleStrID
                    .Equals("menu.error_changeName_profanity_title"))
            {
                CloseAlertPopup(false);
                return;
            }

            // Back is refused while a tutorial runs, either throbber is shown, or the focused
            // menu's topmost child is a Throbber.
            if (GetBridge<TutorialBridge>()?.IsTutorialRunning == true ||
                GetControl<Throbber>()?.Shown == true ||
                GetControl<SystemThrobber>()?.Shown == true ||
                _menu?.NumChildren > 0 && _menu.Children[_menu.NumChildren - 1] is Throbber)
            {
                MenuManager.ShowCannotGoBack();
                return;
            }

            // Any other open generic alert is closed as an answer rather than passing Back to the
            // menu.
            if (GetControl<UserInterface.Controls.GenericAlert.GenericAlert>()?.CurrentGenericAlert != null)
            {
                CloseAlertPopup(false);
                return;
            }

            // The GenericAlert is the first child of layer_popUps, added in CreateControls, so
            // more than one child means something sits above it. The topmost popup is removed only
            // if it is a PopUp and not a GenericAlert.
            if (LayerPopUps.NumChildren > 1 && LayerPopUps.Children[LayerPopUps.NumChildren - 1] is PopUp &&
                !(LayerPopUps.Children[LayerPopUps.NumChildren - 1] is GenericAlert))
            {
                LayerPopUps.RemoveChildAt(LayerPopUps.NumChildren - 1);
                return;
            }

            // Only when nothing else claimed the key does the focused menu handle it; nothing
            // happens if no MenuBase is on top.
            _menu?.OnBackKeyPress();
        }


        /// <summary>
        /// The Menu key acts only on a focused HUD: it closes an open generic alert, or otherwise
        /// behaves like Back on the HUD.
        /// </summary>
        public void OnMenuKeyPress()
        {
            if (GetFocusedMenu() is HUD)
            {
                if (null == GetControl<GenericAlert>()?.CurrentGenericAlert)
                {
                    GetFocusedMenu().OnBackKeyPress();
                }
                else
                {
                    CloseAlertPopup(false);
                }
            }
        }

        /// <summary>
        /// Developer profiles only; needs a profile and the debug menu registration made in
        /// RegisterMenus for developers.
        /// </summary>
        public void PushDebugMenu()
        {
            if (Profile.IsDeveloper)
            {
                this.MenuStack.Push(typeof(DHDebugMenu));
            }
        }

        /// <summary>
        /// Enables or disables pointcuts on the CRM component; returns quietly on cancellation of
        /// the root token or when no component is found. Being async void, callers cannot await or
        /// observe completion.
        /// </summary>
        public async void SetPointcutsState(bool isEnabled)
        {
            try
            {
                var gameCrmComponent =
                    await Stage.World.CRM.GetUserComponentAsync<GameCrmComponent>(RootCancellationTokenSource.Token);
                if (null == gameCrmComponent)
                {
                    return;
                }

                gameCrmComponent.EnablePointcuts(isEnabled);
            }
            catch (TaskCanceledException)
            {
                return;
            }
        }
    }
}
