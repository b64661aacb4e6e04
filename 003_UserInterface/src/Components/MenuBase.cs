using System;
using System.Collections.Generic;
using System.Threading;
using Game;
using static Game.PlayerProfileComponent;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.Tracking;
using UserInterface.Bridges.Tutorial;
using UserInterface.Controls.Background;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Components
{
    /// <summary>
    /// Non-memory implementation of a IMenu.
    /// </summary>
    public class MenuBase : Menu
    {
        /// <summary>
        /// The SWF mockup does not work anymore, we don't know why, no time left for UIv2 to make it work.
        /// This feature is not useful outside of testing.
        /// </summary>
        private string _mockup;
        private bool _showMockup;
        protected BitmapBase mockup;
        protected CancellationTokenSource taskTokenSource = new CancellationTokenSource();
        protected TweenCancellationToken tweenCancellationToken = new TweenCancellationToken();
        protected List<string> tutorialTargets = new List<string>();

        /// <summary>
        /// Not to be mistaken with the .NET stage, which is a Base Menu too
        /// </summary>
        public string ViewId { get; set; } = "unassigned";

        /// <summary>
        /// The Root. It provides the link between all interfaces and the game logic. It will be available in all child objects.
        /// Note that having localized resources or having an unfolded parent has no importance: everything is ready to be used at Add.
        /// </summary>
        public RootManager Root { get; protected set; }

        /// <summary>
        /// In some states, the Game Code related to the Menu can set it to true to notify the Views that it can refresh their display
        /// </summary>
        public bool IsDataUpToDate { get; set; }

        /// <summary>
        /// The type of background related to the Menu.
        /// At initialization, it is set to BackgroundType.Default.
        /// </summary>
        public BackgroundType BackgroundType { get; set; }

        /// <summary>
        /// The type of Freemium Bar related to the Menu.
        /// At initialization, it is set to FreemiumDisplayType.Title.
        /// </summary>
        public FreemiumDisplayType FreemiumDisplayType { get; set; }

        /// <summary>
        /// Null by default: if the title Stringkey is set it's no use
        /// </summary>
        public string TitleStrId { get; set; }

        /// <summary>
        /// A menu is in a "first focus" state until this boolean becomes false:
        /// It indicates if the Menu can play "first" transitions before being perpetually focused.
        /// </summary>
        public bool? IsFirstFocus { get; set; }

        public bool IsFullScreen { get; set; }

        /// <summary>
        /// Indicate if the Freemium Bar should display on top of the menu when focused.
        /// The Freemium Bar visibility can also be changed in the SubMenus, by changing its visibility, the game code visibility being the highest priority.
        /// At initialization, it is set to true.
        /// </summary>
        public bool ShowFreemiumBar { get; set; }

        /// <summary>
        /// Indicate if the Minimized Chat should display on top of the menu when focused.
        /// The MinimizedChat visibility can also be changed in the SubMenus, by changing its visibility, the game code visibility being the highest priority.
        /// At initialization, it is set to false.
        /// </summary>
        public bool ShowMinimizedChat { get; set; }

        public List<string> Currencies { get; set; }

        public List<string> Energies { get; set; }

        public TutorialBridge TutorialBridgeRef
        {
            get { return Root?.GetBridge<TutorialBridge>(); }
        }

        /// <summary>
        /// Offers direct links to TrackingBridge
        /// </summary>
        public TrackingBridge TrackingBridgeRef
        {
            get { return Root?.GetBridge<TrackingBridge>(); }
        }

        /// <summary>
        /// The SWF Asset name of the .swf mockup containing the whole Menu Template, which will be converted into .fla/.fy that will be loaded in real time.
        /// A Mockup will only serve for testing/UI realisation. Game won't provide has overload feature for this properties.
        /// When set, the menu will be initialized as a Menu Mockup at the next initialization. See MenuMockup in EXAMPLE folder.
        /// </summary>
        public string Mockup
        {
            get { return _mockup; }
            set
            {
                _mockup = value;
                DisplayMockup();
            }
        }

        /// <summary>
        /// Indicate if the Mockup should display on top of the menu when focused.
        /// </summary>
        public bool ShowMockup
        {
            get { return _showMockup; }
            set
            {
                _showMockup = value;
                DisplayMockup();
            }
        }

        public MenuBase()
        {
            AddedToStage += OnAdded;
            RemovedFromStage += OnRemoved;
            Push += PreparePush;
            FocusIn += PrepareFocusIn;
            FocusOut += PrepareFocusOut;
            Pop += PreparePop;

            BackgroundType = BackgroundType.Default;
            FreemiumDisplayType = FreemiumDisplayType.Title;
            TitleStrId = "";
            Currencies = new List<string> {"Soft", "Hard"};
            Energies = new List<string> {"Energy"};

            ShowFreemiumBar = true;
            ShowMinimizedChat = false;
        }

        private void OnAdded(object sender, EventArgs e)
        {
            // Root is resolved from the stage when the menu is added and cleared again on removal,
            // so it is null outside that window and code reading it must run between Add and
            // Remove.
            Root = base.Stage.GetRoot();
            base.Stage.World.Localization.LanguageChanged += LanguageChangedHandler;

            Init();
        }

        private void OnRemoved(object sender, EventArgs e)
        {
            // Listeners are unregistered before Destroy so no focused or base handler fires while
            // cancellation tokens are being invoked.
            UnregisterFocusedListeners();
            UnregisterBaseListeners();
            base.Stage.World.Localization.LanguageChanged -= LanguageChangedHandler;
            Destroy();
            Root = null;
        }

        protected virtual void Init()
        {
        }

        protected virtual void Destroy()
        {
            // Cancels running tweens and tasks tied to this menu so none of them reach its
            // children after removal.
            InvokeCancellationTokens();
        }

        private void LanguageChangedHandler(Culture? from, Culture to)
        {
            RefreshTexts();
        }

        /// <summary>
        /// The default behavior for handling all listeners (registering listeners at init time for example)
        /// </summary>
        private void PreparePush(object sender, MenuEventArgs e)
        {
            RegisterBaseListeners();
            OnPush(sender, e);
        }

        /// <summary>
        /// The default behavior for handling  Pushed event.
        /// </summary>
        protected virtual void OnPush(object sender, MenuEventArgs e)
        {
            // "unassigned" is the default ViewId; menus that never set one send no tutorial view
            // notifications.
            if (ViewId != "unassigned")
            {
                TutorialBridgeRef.NotifyEnterView(ViewId);
            }
        }

        /// <summary>
        /// The default behavior for handling all FocusIn listeners (started when a Menu is focused - checking the legacy, ...)
        /// </summary>
        private void PrepareFocusIn(object sender, EventArgs e)
        {
            RegisterFocusedListeners();
            OnFocusIn(sender, e);
        }

        /// <summary>
        /// The default behavior for handling  FocusIn FocusChilds event (checking the legacy, ...).
        /// </summary>
        protected virtual void OnFocusIn(object sender, EventArgs e)
        {
            // Popup menus keep the menu below visible, so they leave the background, chat and
            // currency bar as the underlying menu set them.
            if (!IsKeepingBelowVisible)
            {
                Background background = Root.GetControl<Background>();
                if (background != null)
                {
                    // The background change runs without being awaited; it is cancelled through
                    // the stage component's token, not through this menu's tokens.
                    background.SetBackground(BackgroundType, Stage.Component.CancellationToken).FireAndForgetTask();
                }
                RefreshMinimizedChatDisplay();
                RefreshFreemiumBarDisplay();
            }
            if (ViewId != "unassigned")
            {
                TutorialBridgeRef.DispatchEnterView(ViewId);
            }
            // The tracking bridge is looked up through Root and may be absent, so tracking is
            // optional here, unlike the tutorial bridge.
            if (TrackingBridgeRef != null)
                TrackingBridgeRef.FocusMenu(Name);

            Crashlytics.SetStringValue(Name, GameCrashlyticsComponent.kCurrentMenu);

            //hack to deal with popups remained in TutorialBridgeRef when player pressed back key quickly
            Stage.MouseChildren = true;
            Stage.MouseEnabled = true;

            // Three states: null before the first focus, true during the first focus, false from
            // the second focus on. Example: null, then true on focus 1, then false on focus 2, and
            // it stays false.
            if (IsFirstFocus == null)
            {
                IsFirstFocus = true;
            }
            else if (IsFirstFocus == true)
            {
                IsFirstFocus = false;
            }
        }

        /// <summary>
        /// The default behavior for handling all FocusOut listeners (When a Menu is unfocused - unregistering all Events)
        /// </summary>
        private void PrepareFocusOut(object sender, EventArgs e)
        {
            UnregisterFocusedListeners();
            OnFocusOut(sender, e);
        }

        /// <summary>
        /// The default behavior for handling  FocusOut FocusChilds event .
        /// </summary>
        protected virtual void OnFocusOut(object sender, EventArgs e)
        {
            // Input is blocked while another menu is on top, and OnFocusIn re-enables it.
            Stage.MouseChildren = false;
            Stage.MouseEnabled = false;
            if (ViewId != "unassigned")
            {
                TutorialBridgeRef.DispatchExitView(ViewId);
            }
        }

        /// <summary>
        /// The default behavior for handling all Removal listeners (Pop, Switch)
        /// </summary>
        private void PreparePop(object sender, EventArgs e)
        {
            // Tutorial targets are dropped on pop so the tutorial bridge keeps no references to
            // displays of a menu that is leaving the stack.
            UnregisterAllTutorialTargets();
            UnregisterBaseListeners();
            OnPop(sender, e);
        }

        /// <summary>
        /// The default behavior for handling  Pop event.
        /// </summary>
        protected virtual void OnPop(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Called on every Push and undone on Pop and on removal; overrides must be safe to
        /// unregister more than once.
        /// </summary>
        protected virtual void RegisterBaseListeners()
        {
        }

        protected virtual void UnregisterBaseListeners()
        {
        }

        /// <summary>
        /// Called on every FocusIn and undone on every FocusOut and on removal, so focused
        /// listeners exist only while this menu is on top.
        /// </summary>
        protected virtual void RegisterFocusedListeners()
        {
        }

        protected virtual void UnregisterFocusedListeners()
        {
        }

        protected virtual void InvokeCancellationTokens()
        {
            // The token can fire only once, so it is invoked only if it has not been already, then
            // replaced so later tweens get a live token.
            if (!tweenCancellationToken.HasBeenInvoked)
            {
                TweenMax.KillAllByCancelationToken(tweenCancellationToken);
                tweenCancellationToken.Invoke();
            }
            tweenCancellationToken = new TweenCancellationToken();

            // The task source is cancelled but not recreated, so tasks started with it after
            // Destroy see it as already cancelled.
            taskTokenSource.Cancel();
        }

        public void RefreshMinimizedChatDisplay()
        {
            MinimizedChat minimizedChat = Root?.GetControl<MinimizedChat>();
            if (minimizedChat != null)
            {
                // The chat shows only when the menu asks for it and the legal profile is OneParty;
                // in every other case it is hidden.
                if (ShowMinimizedChat && TrackingBridgeRef?.Profile.MyLegalProfile == LegalProfile.OneParty)
                {
                    minimizedChat.Show();
                }
                else
                {
                    minimizedChat.Hide();
                }
            }
        }

        public void RefreshFreemiumBarDisplay()
        {
            FreemiumBar freemiumBar = Root.GetControl<FreemiumBar>();
            if (freemiumBar != null)
            {
                if (ShowFreemiumBar)
                {
                    // Marks the bar as root when the top menu's type is the root class, which the
                    // bar can use for its back behaviour.
                    freemiumBar.IsRootMenu = MenuStack.Top.GetType() == Root.RootClass;
                    freemiumBar.Title = TitleStrId;
                    freemiumBar.DisplayType = FreemiumDisplayType;
                    // The bar receives this menu's lists themselves, so a later change to
                    // Currencies or Energies shows only after the next refresh.
                    freemiumBar.Currencies = Currencies;
                    freemiumBar.Energies = Energies;
                    freemiumBar.Show();
                }
                else
                {
                    freemiumBar.Hide();
                }
            }
        }

        /// <summary>
        /// Launched at Game Init and at language change <br />
        /// Looks for the controls which need refreshing in the DisplayObject descendants mainly : TextBase
        /// </summary>
        public virtual void RefreshTexts()
        {
            // Data is flagged stale first so views relying on IsDataUpToDate refresh after a
            // language change.
            IsDataUpToDate = false;
            List<TextBase> allElements = this.GetChildsByType<TextBase>();
            foreach (TextBase element in allElements)
            {
                element.RefreshText();
            }
        }

        public virtual void OnBackKeyPress()
        {
            FreemiumBar freemiumBar = Root.GetControl<FreemiumBar>();
            // FreemiumBar can be released before the last menu, we must check if it is linked
            if (freemiumBar != null && ShowFreemiumBar && freemiumBar.MouseEnabled && Stage.MouseEnabled)
            {
                if (Root.GetControl<RedirectionHintManager>()?.CurrentTarget != null)
                {
                    Root.GetControl<RedirectionHintManager>()?.ClearAllRedirections();
                }
                freemiumBar.OnBackKeyPress();
            }
        }

        public virtual void RegisterTutorialTarget(string targetId, DisplayObject target, float offsetX = 0, float offsetY = 0, object setupParam = null)
        {
            // The list holds each id at most once, but the bridge gets every registration, so
            // registering an id again replaces its target.
            if (!tutorialTargets.Contains(targetId))
            {
                tutorialTargets.Add(targetId);
            }
            TutorialBridgeRef.RegisterTarget(targetId, target, offsetX, offsetY, setupParam);
        }

        public virtual void UnregisterTutorialTarget(string targetId)
        {
            // Ids not registered through this menu are ignored, so targets belonging to other
            // menus are never removed here.
            if (tutorialTargets.Contains(targetId))
            {
                tutorialTargets.Remove(targetId);
                TutorialBridgeRef.UnregisterTarget(targetId);
            }
        }

        public virtual void UnregisterAllTutorialTargets()
        {
            foreach (string s in tutorialTargets)
            {
                TutorialBridgeRef.UnregisterTarget(s);
            }

            tutorialTargets.Clear();
        }

        public virtual void OnFocusRegained()
        {
        }

        /// <summary>
        /// For Mockups only.
        /// </summary>
        private void DisplayMockup()
        {
        }
        protected static int brk(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => __ne3d4c169e652bd281002979e(fastTokenKey, level);
        protected static int BreakChain(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => brk(fastTokenKey, level);
        protected static int InternalLookupFastToken(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => brk(fastTokenKey, level);
        protected void InternalSetFastValue(int token, int level, object value) => __n93c51a8a61f0a7dde6eca4fe(token, level, value);
        protected object InternalGetFastValue(int token, int level) => __n7e112281d370f3d69a0cd4d1(token, level);
        protected void SetInheritedFastValue(int token, int level, object value) => __n93c51a8a61f0a7dde6eca4fe(token, level, value);
        protected object GetInheritedFastValue(int token, int level) => __n7e112281d370f3d69a0cd4d1(token, level);
        protected void SetBaseFastValue(int token, int level, object value) => __n93c51a8a61f0a7dde6eca4fe(token, level, value);
        protected object GetBaseFastValue(int token, int level) => __n7e112281d370f3d69a0cd4d1(token, level);
        protected void Aspect_SetFastValue(int token, int level, object value) => __n93c51a8a61f0a7dde6eca4fe(token, level, value);
        protected object Aspect_GetFastValue(int token, int level) => __n7e112281d370f3d69a0cd4d1(token, level);
        protected void Aspects_IFastAccess_SetFastValue(int token, int level, object value) => __n93c51a8a61f0a7dde6eca4fe(token, level, value);
        protected object Aspects_IFastAccess_GetFastValue(int token, int level) => __n7e112281d370f3d69a0cd4d1(token, level);
        protected void __setFastValue(int token, int level, object value) => __n93c51a8a61f0a7dde6eca4fe(token, level, value);
        protected object __getFastValue(int token, int level) => __n7e112281d370f3d69a0cd4d1(token, level);
    }
}
