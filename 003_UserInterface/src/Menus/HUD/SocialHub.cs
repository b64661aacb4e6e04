/*
 * Runs the full-screen hub menu that sits over the 3D social room and launches the game's other
 * menus. Init builds every control once. The base listeners tie the hub to world, HUD, chat and
 * notification events for its whole life, and the focused listeners attach button handlers only
 * while the hub is on top. Each focus-in refreshes the red-dot badges and the promotion area, then
 * after a delay calls InitializeMainMenu, which feeds queued startup popups and the daily-reward
 * screen one per focus. HudComponent calls back with room events (string menu requests, chest
 * timers, floating rewards, podium names, debug labels); their labels go into mc_debugTextHolder
 * at stage positions scaled up from 0–1 screen coordinates. Stage drags and joystick input are
 * forwarded to HudGamepadComponent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Game;
using Ixtarex.Engine;
using UserInterface.Controls;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Controls.Background;
using UserInterface.Controls.CommonMisc;
using UserInterface.Components;
using UserInterface.Bridges.Animation;
using UserInterface.Bridges.Challenge;
using UserInterface.Bridges.Challenge.VO;
using UserInterface.Bridges.Chat;
using UserInterface.Bridges.Chat.VO;
using UserInterface.Bridges.Gacha;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Inbox;
using UserInterface.Bridges.LiveOps;
using UserInterface.Bridges.MOBA;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.NotificationBridge;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.Social;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Tutorial;
using UserInterface.Managers;
using UserInterface.Utilities;
using UserInterface.Config;
using UserInterface.Menus.Chat;
using UserInterface.Menus.Debug.Cheat;
using UserInterface.Menus.Guild;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.Leaderboards;
using UserInterface.Menus.Main;
using UserInterface.Menus.MOBA;
using UserInterface.Menus.Main.Controls;
using UserInterface.Menus.Social;
using UserInterface.Menus.SOLO.Adventure;
using UserInterface.Menus.SOLO;
using UserInterface.Menus.Gacha;
using UserInterface.Menus.ActivityJournal;
using UserInterface.Menus.Challenge;
using UserInterface.Menus.Shop;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Menus.Inbox;
using UserInterface.Controls.Rewards;

using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash;


namespace UserInterface.Menus.HUD
{
    /// <summary>
    /// Besides the menu behaviour, the class implements IFastAccess: the tokens in atl's map match
    /// the switch cases in SetFastValue and GetFastValue, so a field added to one of the three must
    /// be added to the other two under the same number.
    /// </summary>
    public class SocialHub : MenuBase, IFastAccess
    {
        public string TransitionID { get; set; }
        /// <summary>
        /// Values stored in MainTabButton.TabIndex and matched in TabBtnTouchEndHandler. The switch
        /// goes by this value, not by the item's position in list_tabs. OnFocusIn gives the five
        /// tab items indices 0 to 4.
        /// </summary>
        private const int TAB_IDX_NEWS = 0;
        private const int TAB_IDX_INBOX = 1;
        private const int TAB_IDX_SOCIAL = 2;
        private const int TAB_IDX_LEADERBOARD = 3;
        private const int TAB_IDX_GUILD = 4;
        private const int TAB_IDX_QUEST = 5;
        private const int TAB_IDX_FRIENDS = 6;

        /// <summary>
        /// Current fade tween of the chat ticker. OnChatHandler kills it before it starts a new
        /// one, so the hide callback of an older message cannot hide a newer one.
        /// </summary>
        private TweenMax tween_chat;
        /// <summary>
        /// Screen-fade tween started by ScreenFadeHandler. FadeCompleteHandler sets it back to null
        /// and Destroy kills it if it is still running.
        /// </summary>
        protected TweenMax _fadeTween;
        protected ControlModeManager _controlModeManager;
        protected HudGamepadComponent _gamepadComponent;
        protected SocialHUBRoomComponent socialHubRoomComponent;
        /// <summary>
        /// True between HUD TransitionBegin and TransitionEnd events. While it is set, btn_move and
        /// the debug-text layer are hidden and stage touches and joystick taps are ignored.
        /// </summary>
        protected bool _isInTransition;
        /// <summary>
        /// Characters that were active when a full menu covered the hub. OnFocusOut disables them
        /// and OnFocusIn enables them again unless disposed. The list is null until the first such
        /// focus-out, hence the null-conditional in OnFocusIn.
        /// </summary>
        private List<CharacterComponent> list_characters;
        private HudComponent hudComponent;
        private GameNotificationComponent notificationComponent;
        /// <summary>
        /// Countdown labels of chests in the Waiting state, keyed by the chest id from the HUD
        /// event. A label is created once per id, reused on later updates and removed on NotReady.
        /// </summary>
        private Dictionary<object, TextBase> _waitingTimerByID;
        /// <summary>
        /// Floating "+amount" labels of collected chests, keyed by chest id. Each entry lives for
        /// the 2000 ms of its fade tween.
        /// </summary>
        private Dictionary<object, TextBase> _collectTextByID;
        /// <summary>
        /// Anchor point of each floating collect label, keyed by the label itself. The tween's
        /// update delegate only has the label (tween.Target), so it looks the anchor up here.
        /// Waiting events for the same id overwrite the anchor so the label follows the chest.
        /// </summary>
        private Dictionary<TextBase, Vector2> _collectPositionByID;
        /// <summary>
        /// Name plates above the leaderboard podiums, keyed by the id the HUD passes. They are
        /// created on first update and removed by RemoveSocialHUBLeaderboardhandler.
        /// </summary>
        private Dictionary<object, Sprite> _podiumNameById;
        /// <summary>
        /// Menu types waiting to be shown. InitializeMainMenu adds startup popups on first focus
        /// and pushes at most one per later focus, so queued menus appear one after another as each
        /// is closed.
        /// </summary>
        private List<System.Type> _pendingMenus;
        /// <summary>
        /// Labels created on request of HudComponent.UpdateDebugText, keyed by the caller's string
        /// id.
        /// </summary>
        protected Dictionary<string, TextBase> _debugTextByID;
        protected Sprite mc_fade;
        private PlaceholderButton btn_main;
        private BitmapBase leftFrame;
        private ListBase list_tabs;
        private SocialHubRoundButton btn_champions;
        private SocialHubRoundButton btn_summons;
        private SocialHubRoundButton btn_mission;
        private SocialHubRoundButton btn_shop;
        private SocialHubRoundButton btn_solo;
        private SocialHubRoundButton btn_moba;
        private SocialHubChallengeButton btn_challenge;
        private SocialHubPromoButton btn_promo;
        private SocialHubIncentivizedBoost mc_incentivizedBoost;
        private SimpleButton btn_cheat;
        private SimpleButton btn_chat;
        private Sprite mc_chatHolder;
        private TextBase tf_chat;
        private TextBase tf_username;
        private Sprite mc_chatFrame;
        protected Sprite mc_debugTextHolder;
        protected PlaceholderButton btn_debug;
        protected HUDJoystickButton btn_move;
        private TextBase tf_leaderBoardName;
        private Sprite mc_leaderBoardTitleHolder;
        /// <summary>
        /// The four tab arrays are parallel: TabBtnCreateItemHandler reads entry i of each to build
        /// tab item i, so they must have the same length as list_tabs.ItemCount.
        /// </summary>
        private string[] tabIconUriArr;
        private string[] tabLabelArr;
        private int[] tabIndexArr;
        private NewsIconType[] redDotTypes;
        /// <summary>
        /// Token map shared by all instances. atl fills it on its first call; that method is
        /// synchronized, so two threads cannot build it at once.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Touch id of the stage drag now forwarded to the gamepad component; -1 means no drag is
        /// tracked. Only the touch that started the drag is followed, so a second finger cannot
        /// move it.
        /// </summary>
        protected int _touchMoveTouchID = -1;

        public SocialHub()
        {
            // Called in the constructor, before Init, so it runs as soon as the hub object exists.
            GameOptionManager.MarkApplicationReachedToStage(0);
            Name = "menu_socialHub";
            ShowFreemiumBar = true;
            FreemiumDisplayType = UserInterface.Controls.FreemiumBar.FreemiumDisplayType.SocialHub;
            BackgroundType = BackgroundType.SocialHub;
            // ViewId is the id later sent through TutorialBridgeRef.DispatchEnterView when the hub
            // is ready.
            ViewId = "menu_main";
            // Created in the constructor rather than in Init so the queue exists even before any
            // focus event.
            _pendingMenus = new List<Type>();
        }

        #region Init

        /// <summary>
        /// Builds the whole control tree once. Controls created here are reused across focus
        /// changes; OnFocusIn and StageResizedHandler only move, show, hide or refresh them.
        /// Components found here are subscribed to in RegisterBaseListeners, so they must be
        /// resolved before that runs.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            IsFullScreen = true;
            _shopBridge = Root.GetBridge<ShopBridge>();
            _challengeBridge = Root.GetBridge<ChallengeBridge>();
            _gachaBridge = Root.GetBridge<GachaBridge>();
            _inventoryBridge = Root.GetBridge<InventoryBridge>();
            _inboxBridge = Root.GetBridge<InboxBridge>();
            _questBridge = Root.GetBridge<QuestBridge>();
            _chatBridge = Root.GetBridge<ChatBridge>();

            // Added first, so every control added afterwards is drawn over the debug, chest-timer
            // and podium labels it holds.
            mc_debugTextHolder = new Sprite();
            mc_debugTextHolder.Name = "mc_debugTextHolder";
            AddChild( mc_debugTextHolder );

            btn_move = new HUDJoystickButton();
            btn_move.Name = "btn_move";
            Rectangle tempAnchorBounds;
            BitmapBase temp, temp2;

            // Touch area of the joystick, derived from the screen size. Example with a 1920x1080
            // master: Width = (int)633.6 = 633, Height = 710, X = 633 * -0.3 = -189.9, Y = 710 *
            // -0.75 = -532.5. StageResizedHandler repeats this calculation.
            tempAnchorBounds = new Rectangle();
            tempAnchorBounds.Width = (int)( (float)Global.Master.Width * 0.33f );
            tempAnchorBounds.Height = (int)( (float)Global.Master.Height - 370.0f );
            tempAnchorBounds.X = tempAnchorBounds.Width * -0.3f;
            tempAnchorBounds.Y = tempAnchorBounds.Height * -0.75f;
            btn_move.AnchorBounds = tempAnchorBounds;
            btn_move.Anchor( Control.HAnchorType.Left, 0.0f );
            btn_move.Anchor( Control.VAnchorType.Bottom, 0.0f );
            // Points mode lets the joystick keep its own touch while other fingers act elsewhere.
            btn_move.Multitouch = InteractiveObject.MultitouchMode.Points;
            this.AddChild( btn_move );
            btn_move.UpdateLayout();

            leftFrame = new BitmapBase( UserInterface.Assets.menuSocialHub.socialHub_frame_socialBar );
            leftFrame.Name = "mc_leftFrame";

            // Mouse input is off so touches on the frame fall through to the tab buttons drawn
            // over it.
            leftFrame.MouseChildren = leftFrame.MouseEnabled = false;
            leftFrame.X = 0;
            leftFrame.Y = 100;

            this.AddChild( leftFrame );

            list_tabs = new ListBase();
            list_tabs.Name = "list_tabs";

            list_tabs.X = 17;
            list_tabs.Y = 142;
            // The tab list is laid out inside the frame bitmap's bounds.
            list_tabs.AnchorBounds = leftFrame.LocalBounds;
            // Tab items are created by TabBtnCreateItemHandler from the arrays filled in
            // OnFocusIn. ItemCount is only set after those arrays exist.
            list_tabs.CreateItemFunction = new ListView.CreateItemDelegate( TabBtnCreateItemHandler );
            this.AddChild( list_tabs );

            btn_cheat = new SimpleButton( UserInterface.Assets.commonButton.btn_large_blue, true );
            btn_cheat.Name = "btn_cheat";
            btn_cheat.Textfield.Filters = TextColors.BasicShadow;
            btn_cheat.Label = "Cheat";
            btn_cheat.ScaleX = 0.5f;
            btn_cheat.ScaleY = 0.5f;
            btn_cheat.Anchor( Control.VAnchorType.Bottom, 250.0f );
            btn_cheat.X = 1912;
            AddChild( btn_cheat );
            btn_challenge = new SocialHubChallengeButton();
            btn_challenge.Name = "btn_challenge";
            btn_challenge.Description = "!Finish Dragon Sanctuary Mission 3";
            // Placed 39 px right of the left frame, so it follows the frame asset's width.
            btn_challenge.X = leftFrame.Width + 39;
            btn_challenge.Y = 130;
            AddChild( btn_challenge );

            mc_chatFrame = new Sprite();
            mc_chatFrame.Name = "mc_chatFrame";
            mc_chatFrame.X = 608;
            mc_chatFrame.Y = 130;
            mc_chatFrame.MouseChildren = mc_chatFrame.MouseEnabled = false;
            // Transparent until a chat message arrives; OnChatHandler fades it in and out together
            // with mc_chatHolder.
            mc_chatFrame.Alpha = 0;
            AddChild( mc_chatFrame );
            // Dark 895x124 backdrop at 60% opacity behind the chat ticker text.
            Sprite mc_temp2 = Draw.DrawRectangle( 0, 0, 895, 124, 0x1C1F26, null );

            mc_temp2.Name = "frame";
            mc_temp2.Alpha = 0.6f;
            mc_chatFrame.AddChild( mc_temp2 );

            mc_chatHolder = new Sprite();
            mc_chatHolder.Name = "mc_chatHolder";
            mc_chatHolder.X = 662;
            mc_chatHolder.Y = 152;
            // Hidden until OnChatHandler shows a message, and hidden again when its fade tween
            // ends.
            mc_chatHolder.Visible = false;
            AddChild( mc_chatHolder );

            tf_chat = new TextBase();
            tf_chat.Name = "tf_chat";
            tf_chat.FontName = "Roboto";
            tf_chat.FontSize = 25;
            tf_chat.Align = TextFormatAlign.Left;
            tf_chat.TextColor = 0xEAECF6;
            tf_chat.IsUpperCase = false;
            tf_chat.Width = 680;
            // Start position only: OnChatHandler moves the text to just after the rendered
            // username.
            tf_chat.X = 1224;
            tf_chat.Y = 39;
            tf_chat.AntiSpillType = AntiSpillType.Off;
            mc_chatHolder.AddChild( tf_chat );

            tf_username = new TextBase();
            tf_username.Name = "tf_username";
            tf_username.FontName = "BebasNeue";
            tf_username.FontSize = 35;
            tf_username.Align = TextFormatAlign.Left;
            tf_username.TextColor = 0xEAECF6;
            tf_username.IsUpperCase = false;
            tf_username.Width = 200;
            tf_username.X = 85;
            tf_username.Y = 39;
            mc_chatHolder.AddChild( tf_username );

            mc_leaderBoardTitleHolder = new Sprite();
            mc_leaderBoardTitleHolder.Name = "mc_leaderBoardTitleHolder";
            // Hidden and transparent until the room reports the camera entering the leaderboard
            // section; Entered/Exited handlers fade it in and out.
            mc_leaderBoardTitleHolder.Visible = false;
            AddChild( mc_leaderBoardTitleHolder );

            temp = new BitmapBase( UserInterface.Assets.menuSocialHub.socialHub_frame_hall );

            temp.Name = "leaderBoardTitleBackground";
            mc_leaderBoardTitleHolder.MouseChildren = mc_leaderBoardTitleHolder.MouseEnabled = false;
            mc_leaderBoardTitleHolder.AddChild( temp );
            mc_leaderBoardTitleHolder.Alpha = 0;

            tf_leaderBoardName = new TextBase();
            tf_leaderBoardName.Name = "tf_leaderBoardName";
            tf_leaderBoardName.FontName = "BebasNeue";
            tf_leaderBoardName.FontSize = 50;
            tf_leaderBoardName.Align = TextFormatAlign.Right;
            tf_leaderBoardName.TextColor = 0xEAECF6;
            tf_leaderBoardName.IsUpperCase = true;
            tf_leaderBoardName.Width = 722;
            tf_leaderBoardName.StringID = "menu.arena_hub_leaderboard_title";
            tf_leaderBoardName.X = 0;
            tf_leaderBoardName.Y = 37;
            mc_leaderBoardTitleHolder.AddChild( tf_leaderBoardName );

            btn_chat = new SimpleButton( UserInterface.Assets.menuSocialHub.socialHub_icon_chat_02, true );
            btn_chat.Name = "btn_chat";
            // The chat button is placed relative to the challenge button, and the leaderboard
            // title holder is in turn placed relative to the chat button.
            btn_chat.X = btn_challenge.X + 531;
            btn_chat.Anchor( Control.VAnchorType.Top, 129 );
            AddChild( btn_chat );

            mc_leaderBoardTitleHolder.X = btn_chat.X + 30;
            mc_leaderBoardTitleHolder.Y = btn_chat.Y + 60;

            btn_promo = new SocialHubPromoButton();
            btn_promo.Name = "btn_promo";
            AddChild( btn_promo );
            btn_promo.X = Global.Master.Width - 487;
            // Hidden until RefreshPromotion finds news-feed items to show.
            btn_promo.Hide();
            btn_promo.Anchor( Control.VAnchorType.Top, 124 );

            // The four bottom buttons sit symmetrically around the screen centre at -279, -92, +92
            // and +279 px. With a 1920 master width their X values are 681, 868, 1052 and 1239.
            btn_mission = new SocialHubRoundButton( UserInterface.Assets.menuSocialHub.socialHub_btn_activityJournal );
            btn_mission.Name = "btn_mission";
            btn_mission.Textfield.Y = 70;
            btn_mission.Textfield.FontSize = 37;
            btn_mission.Textfield.TextColor = 0xCADEFE;

            btn_mission.LabelID = "menu.main_btn_missions";
            btn_mission.AssetRedDot.X = 50;
            btn_mission.AssetRedDot.Y = -48;
            btn_mission.AssetRedDot.ScaleX = btn_mission.AssetRedDot.ScaleY = 0.95f;
            btn_mission.AssetRedDot.SetType( NewsIconType.New );
            btn_mission.mc_labelBackground.Height = 37;
            btn_mission.mc_labelBackground.Y = 53;
            AddChild( btn_mission );
            btn_mission.X = Global.Master.Width * 0.5f - 279;
            btn_mission.SfxTouchEnd = "sfx_ui_tap_missions";
            // Bottom margin of 14 px, plus 25 on iPhone X, giving 39.
            btn_mission.Anchor( Control.VAnchorType.Bottom, 14 + ( Root.IsDeviceIphoneX ? 25 : 0 ) );

            btn_champions = new SocialHubRoundButton( UserInterface.Assets.menuSocialHub.socialHub_btn_champions );
            btn_champions.Name = "btn_champions";
            btn_champions.Textfield.Y = 70;
            btn_champions.Textfield.FontSize = 37;
            btn_champions.Textfield.TextColor = 0xCADEFE;

            btn_champions.LabelID = "menu.champions_title";
            btn_champions.AssetRedDot.X = 50;
            btn_champions.AssetRedDot.Y = -48;
            btn_champions.AssetRedDot.ScaleX = btn_champions.AssetRedDot.ScaleY = 0.85f;
            btn_champions.AssetRedDot.SetType( NewsIconType.Upgrade );
            btn_champions.mc_labelBackground.Height = 37;
            btn_champions.mc_labelBackground.Y = 53;
            btn_champions.SfxTouchEnd = "sfx_ui_tap_champions";
            AddChild( btn_champions );
            btn_champions.X = Global.Master.Width * 0.5f - 92;
            btn_champions.Anchor( Control.VAnchorType.Bottom, 14 + ( Root.IsDeviceIphoneX ? 25 : 0 ) );

            btn_summons = new SocialHubRoundButton( UserInterface.Assets.menuSocialHub.socialHub_btn_gacha );
            btn_summons.Name = "btn_summons";
            btn_summons.Textfield.Y = 70;
            btn_summons.Textfield.FontSize = 37;
            btn_summons.Textfield.TextColor = 0xCADEFE;

            btn_summons.LabelID = "menu.main_btn_summon";
            btn_summons.AssetRedDot.X = 50;
            btn_summons.AssetRedDot.Y = -48;
            btn_summons.AssetRedDot.ScaleX = btn_summons.AssetRedDot.ScaleY = 0.95f;
            btn_summons.AssetRedDot.SetType( NewsIconType.New );
            btn_summons.mc_labelBackground.Height = 37;
            btn_summons.mc_labelBackground.Y = 53;
            btn_summons.SfxTouchEnd = "sfx_ui_tap_summons";
            AddChild( btn_summons );
            btn_summons.X = Global.Master.Width * 0.5f + 92;
            btn_summons.Anchor( Control.VAnchorType.Bottom, 14 + ( Root.IsDeviceIphoneX ? 25 : 0 ) );
            btn_shop = new SocialHubRoundButton( UserInterface.Assets.menuSocialHub.socialHub_btn_shop );
            btn_shop.Name = "btn_shop";
            btn_shop.Textfield.Y = 70;
            btn_shop.Textfield.FontSize = 37;
            btn_shop.Textfield.TextColor = 0xCADEFE;

            btn_shop.LabelID = "menu.shop_title";
            btn_shop.AssetRedDot.X = 50;
            btn_shop.AssetRedDot.Y = -48;
            btn_shop.AssetRedDot.ScaleX = btn_shop.AssetRedDot.ScaleY = 0.95f;
            btn_shop.AssetRedDot.SetType( NewsIconType.New );
            btn_shop.mc_labelBackground.Height = 37;
            btn_shop.mc_labelBackground.Y = 53;
            btn_shop.SfxTouchEnd = "sfx_ui_tap_shop";
            AddChild( btn_shop );
            btn_shop.X = Global.Master.Width * 0.5f + 279;
            btn_shop.Anchor( Control.VAnchorType.Bottom, 14 + ( Root.IsDeviceIphoneX ? 25 : 0 ) );

            // Backdrop for the solo and multiplayer buttons; added before them so it is drawn
            // beneath.
            temp2 = new BitmapBase( UserInterface.Assets.menuSocialHub.socialHub_frame_soloPvp );
            temp2.Name = "_soloBackground";
            AddChild( temp2 );
            temp2.X = 1444;
            temp2.Anchor( Control.VAnchorType.Bottom, 0 );
            btn_solo = new SocialHubRoundButton( UserInterface.Assets.menuSocialHub.socialHub_btn_solo );
            btn_solo.Name = "btn_solo";
            btn_solo.Textfield.Y = 93;
            btn_solo.Textfield.FontSize = 46;
            btn_solo.Textfield.TextColor = 0xCADEFE;

            btn_solo.LabelID = "menu.main_btn_solo";
            btn_solo.AssetRedDot.X = 64;
            btn_solo.AssetRedDot.Y = -64;
            btn_solo.AssetRedDot.ScaleX = btn_solo.AssetRedDot.ScaleY = 0.75f;
            // Number type: this badge shows a count rather than a plain marker.
            btn_solo.AssetRedDot.SetType( NewsIconType.Number );
            btn_solo.mc_labelBackground.Height = 44;
            btn_solo.mc_labelBackground.Y = 72;
            btn_solo.SfxTouchEnd = "sfx_ui_tap_adventure";
            AddChild( btn_solo );
            btn_solo.X = 1917;
            btn_solo.Anchor( Control.VAnchorType.Bottom, 30 );

            btn_moba = new SocialHubRoundButton( UserInterface.Assets.menuSocialHub.socialHub_btn_multi );
            btn_moba.Name = "btn_moba";
            btn_moba.Textfield.Y = 93;
            btn_moba.Textfield.FontSize = 46;
            btn_moba.Textfield.TextColor = 0xCADEFE;

            btn_moba.LabelID = "menu.main_btn_multi";
            btn_moba.AssetRedDot.X = 64;
            btn_moba.AssetRedDot.Y = -64;
            btn_moba.AssetRedDot.ScaleX = btn_moba.AssetRedDot.ScaleY = 0.75f;
            btn_moba.AssetRedDot.SetType( NewsIconType.Number );
            btn_moba.mc_labelBackground.Height = 44;
            btn_moba.mc_labelBackground.Y = 72;
            btn_moba.SfxTouchEnd = "sfx_ui_tap_battlefield";
            AddChild( btn_moba );
            btn_moba.X = 1685;
            btn_moba.Anchor( Control.VAnchorType.Bottom, 30 );

            mc_incentivizedBoost = new SocialHubIncentivizedBoost();
            mc_incentivizedBoost.Name = "mc_incentivizedBoost";
            // Right-aligned using its own width. RefreshPromotion later moves it between top
            // offsets 140 and 410 depending on whether the promo button is shown.
            mc_incentivizedBoost.X = Global.Master.Width - mc_incentivizedBoost.LocalBounds.Width;
            mc_incentivizedBoost.Anchor(Control.VAnchorType.Top, 410);
            AddChild( mc_incentivizedBoost );

            // Placeholder buttons for testing; OnFocusIn shows them only when the profile allows
            // cheat menus.
            btn_main = new PlaceholderButton( 200, 100, 0xD36300, 50, false );
            btn_main.Name = "btn_main";
            btn_main.X = Global.Master.Width - btn_main.Width - 200;
            btn_main.Anchor( Control.VAnchorType.Top, 600 );
            btn_main.Label = "Other Main";
            AddChild( btn_main );

            btn_debug = new PlaceholderButton( 150, 100, 0xD36300, 50, false );
            btn_debug.Name = "btn_debug";
            btn_debug.Label = "Debug";
            btn_debug.Multitouch = InteractiveObject.MultitouchMode.Points;
            AddChild( btn_debug );
            btn_debug.Anchor( Control.HAnchorType.None, 0 );
            btn_debug.Anchor( Control.VAnchorType.Top, 600 );
            btn_debug.X = 1868;

            // Replaces the left anchor set earlier with no horizontal anchor and a fixed X of 210.
            // StageResizedHandler sets the left anchor again.
            btn_move.Anchor( Control.HAnchorType.None, 0 );
            btn_move.X = 210;
            _controlModeManager = Stage.World.GetGlobalComponent<ControlModeManager>();
            // The gamepad component is taken from the scene object named "UI", the same object
            // that provides hudComponent below.
            _gamepadComponent = Stage.World.SceneComponents.GetChildByName( "UI" ).GetComponent<HudGamepadComponent>();

            // First SocialHUBRoomComponent found among all components; FirstOrDefault gives null
            // when none exists.
            socialHubRoomComponent = Stage.World.Root.AllComponents.OfType<SocialHUBRoomComponent>().FirstOrDefault();

            _debugTextByID = new Dictionary<string, TextBase>();

            // Lets the tutorial point at these controls by key. Destroy unregisters the same six
            // keys. btn_mission is registered under the key "main_btn_challenge".
            TutorialBridgeRef.RegisterTarget( "main_btn_shop", btn_shop );
            TutorialBridgeRef.RegisterTarget( "main_btn_champions", btn_champions );
            TutorialBridgeRef.RegisterTarget( "main_btn_gacha", btn_summons );
            TutorialBridgeRef.RegisterTarget( "main_btn_solo", btn_solo );
            TutorialBridgeRef.RegisterTarget( "main_btn_challenge", btn_mission );
            TutorialBridgeRef.RegisterTarget( "main_list_tabs", list_tabs );

            hudComponent = Stage.World.SceneComponents.GetChildByName( "UI" ).GetComponent<HudComponent>();
            notificationComponent = Stage.World.GetGlobalComponent<GameNotificationComponent>();
            // Label dictionaries used by the HUD callbacks. They are created here so they exist
            // before RegisterBaseListeners connects those callbacks.
            _waitingTimerByID = new Dictionary<object, TextBase>();
            _collectTextByID = new Dictionary<object, TextBase>();
            _collectPositionByID = new Dictionary<TextBase, Vector2>();
            _podiumNameById = new Dictionary<object, Sprite>();
        }

        #endregion

        #region Destroy

        /// <summary>
        /// Unregisters the tutorial targets before base.Destroy, then stops the fade tween and
        /// drops the references taken in Init.
        /// </summary>
        protected override void Destroy()
        {
            TutorialBridgeRef.UnregisterTarget( "main_btn_shop" );
            TutorialBridgeRef.UnregisterTarget( "main_btn_champions" );
            TutorialBridgeRef.UnregisterTarget( "main_btn_gacha" );
            TutorialBridgeRef.UnregisterTarget( "main_btn_solo" );
            TutorialBridgeRef.UnregisterTarget( "main_btn_challenge" );
            TutorialBridgeRef.UnregisterTarget( "main_list_tabs" );

            base.Destroy();

            if ( _fadeTween != null )
            {
                // Killing the tween stops it from touching mc_fade after the menu is gone.
                _fadeTween.Kill();
                _fadeTween = null;
            }

            _inventoryBridge = null;
            _chatBridge = null;
            _shopBridge = null;
            _challengeBridge = null;
            _gachaBridge = null;
            _inboxBridge = null;
            _questBridge = null;
            _controlModeManager = null;
            _gamepadComponent = null;
            socialHubRoomComponent = null;
            notificationComponent = null;
        }

        #endregion

        #region Event listeners

        // Register general event listeners
        protected override void RegisterBaseListeners()
        {
            // Base listeners stay attached for the menu's lifetime, across focus changes, unlike
            // the focused listeners below.
            base.RegisterBaseListeners();

            // Clears any touch state left from the previous screen before handlers are attached.
            FlashEngine.Instance.TouchManager.Reset();

            this.Stage.World.AppFocusLost += new Action( AppFocusLostHandler );
            this.Stage.StageResized += new Stage.StageResizedDelegate( StageResizedHandler );
            TutorialBridgeRef.TutorialStarted += TutorialStartedHandler;
            hudComponent.FadeInFadeOutEvent += ScreenFadeHandler;
            _chatBridge.GlobalChatMessageReceived += OnChatHandler;
            _controlModeManager.ControlChangeEvent += ControlChangeEventHandler;
            hudComponent.TransitionBeginEvent += TransitionBeginHandler;
            hudComponent.TransitionEndEvent += TransitionEndHandler;

            hudComponent.SocialHUBRequestMenuEvent += SocialHUBRequestMenuHandler;
            hudComponent.SocialHUBChestStatusEvent += SocialHUBChestStatusHandler;
            hudComponent.UpdateSocialHUBLeaderboardName += UpdateSocialHUBLeaderboardHandler;
            hudComponent.RemoveSocialHUBLeaderboardName += RemoveSocialHUBLeaderboardhandler;
            // The HUD asks through this event for icon textures; SocialHUBUIBitmap answers through
            // its out parameters.
            hudComponent.GetSocialHUBIconUIBitmap += SocialHUBUIBitmap;
            socialHubRoomComponent.ExitedLeaderboardSectionEvent += ExitedLeaderboardSectionHandler;
            socialHubRoomComponent.EnteredLeaderboardSectionEvent += EnteredLeaderboardSectionHandler;
            notificationComponent.NotificationReceived += NotificationReceivedHandler;
            // These are plain delegate assignments, not event subscriptions, so they replace
            // whatever the HUD held before. UnregisterBaseListeners sets them back to null.
            hudComponent.UpdateDebugText = UpdateDebugTextHandler;
            hudComponent.RemoveDebugText = RemoveDebugTextHandler;
        }

        protected override void UnregisterBaseListeners()
        {
            // Each subscription from RegisterBaseListeners is removed here. The new delegate
            // instances still match, because C# compares delegates by target and method.
            base.UnregisterBaseListeners();

            this.Stage.World.AppFocusLost -= new Action( AppFocusLostHandler );
            this.Stage.StageResized -= new Stage.StageResizedDelegate( StageResizedHandler );
            TutorialBridgeRef.TutorialStarted -= TutorialStartedHandler;
            hudComponent.FadeInFadeOutEvent -= ScreenFadeHandler;
            _chatBridge.GlobalChatMessageReceived -= OnChatHandler;
            _controlModeManager.ControlChangeEvent -= ControlChangeEventHandler;
            hudComponent.TransitionBeginEvent -= TransitionBeginHandler;
            hudComponent.TransitionEndEvent -= TransitionEndHandler;

            hudComponent.SocialHUBRequestMenuEvent -= SocialHUBRequestMenuHandler;
            hudComponent.SocialHUBChestStatusEvent -= SocialHUBChestStatusHandler;
            hudComponent.UpdateSocialHUBLeaderboardName -= UpdateSocialHUBLeaderboardHandler;
            hudComponent.RemoveSocialHUBLeaderboardName -= RemoveSocialHUBLeaderboardhandler;
            hudComponent.GetSocialHUBIconUIBitmap -= SocialHUBUIBitmap;
            socialHubRoomComponent.ExitedLeaderboardSectionEvent -= ExitedLeaderboardSectionHandler;
            socialHubRoomComponent.EnteredLeaderboardSectionEvent -= EnteredLeaderboardSectionHandler;
            notificationComponent.NotificationReceived -= NotificationReceivedHandler;
            hudComponent.UpdateDebugText = null;
            hudComponent.RemoveDebugText = null;
        }

        // Register event listeners for this menu
        protected override void RegisterFocusedListeners()
        {
            // Button and stage touch handlers are attached only while the hub has focus, so a menu
            // pushed on top cannot trigger hub actions.
            base.RegisterFocusedListeners();

            FlashEngine.Instance.TouchManager.Reset();

            btn_main.TouchEnd += MainTouchEndHandler;
            list_tabs.ItemTouchEnd += TabBtnTouchEndHandler;
            btn_champions.TouchEnd += ChampionsBtnTouchEndHandler;
            btn_summons.TouchEnd += SummonsBtnTouchEndHandler;
            btn_mission.TouchEnd += ChallengeTouchEndHandler;
            btn_solo.TouchEnd += SoloBtnTouchEndHandler;
	        btn_moba.TouchEnd += MobaBtnTouchEndHandler;
            btn_shop.TouchEnd += ShopBtnTouchEndHandler;
            btn_challenge.ClaimButton.TouchEnd += ChallengeClaimTouchEndHandler;
            btn_challenge.ChallengeButton.TouchEnd += ChallengeLinkTouchEndHandler;
            btn_promo.ButtonPurchase.TouchEnd += PromoBtnTouchEndHandler;
            btn_cheat.TouchEnd += CheatBtnTouchEndHandler;
            btn_chat.TouchEnd += this.TouchEndHandler;
            // A tap on the joystick area counts as a tap on the room; dragging drives movement.
            btn_move.TouchTap += JoysticTapHandler;
            btn_move.JoystickChange += MoveJoystickMoveHandler;
            btn_debug.TouchEnd += DebugTouchEndHandler;
            // Starts drag tracking for touches that land on bare stage; see
            // StageTouchBeginHandler.
            Stage.TouchBegin += StageTouchBeginHandler;
            // CRM and inbox refreshes update the promotion area and the red dots while the hub is
            // focused.
            Root.GlobalEventDispatcher.OnCrmRefreshed += OnCrmRefreshedHandler;
            Root.GlobalEventDispatcher.OnInboxRefreshed += OnInboxRefreshedHandler;
        }

        // Unregister event listeners for this menu
        protected override void UnregisterFocusedListeners()
        {
            // Mirrors RegisterFocusedListeners one for one.
            base.UnregisterFocusedListeners();
            btn_main.TouchEnd -= MainTouchEndHandler;
            list_tabs.ItemTouchEnd -= TabBtnTouchEndHandler;
            btn_champions.TouchEnd -= ChampionsBtnTouchEndHandler;
            btn_summons.TouchEnd -= SummonsBtnTouchEndHandler;
            btn_mission.TouchEnd -= ChallengeTouchEndHandler;
            btn_solo.TouchEnd -= SoloBtnTouchEndHandler;
            btn_moba.TouchEnd -= MobaBtnTouchEndHandler;
            btn_shop.TouchEnd -= ShopBtnTouchEndHandler;
            btn_challenge.ClaimButton.TouchEnd -= ChallengeClaimTouchEndHandler;
            btn_challenge.ChallengeButton.TouchEnd -= ChallengeLinkTouchEndHandler;
            btn_promo.ButtonPurchase.TouchEnd -= PromoBtnTouchEndHandler;
            btn_cheat.TouchEnd -= CheatBtnTouchEndHandler;
            btn_chat.TouchEnd -= this.TouchEndHandler;
            btn_move.TouchTap -= JoysticTapHandler;
            btn_move.JoystickChange -= MoveJoystickMoveHandler;
            btn_debug.TouchEnd -= DebugTouchEndHandler;
            Stage.TouchBegin -= StageTouchBeginHandler;
            Root.GlobalEventDispatcher.OnCrmRefreshed -= OnCrmRefreshedHandler;
            Root.GlobalEventDispatcher.OnInboxRefreshed -= OnInboxRefreshedHandler;
        }

        // React to the menu being added to the stage
        protected override void OnPush( object sender, MenuEventArgs e )
        {
            base.OnPush( sender, e );

            // Notification resume uses the "KEY_ROOT" key; the HUD is told it is ready after the
            // menu is pushed.
            Root.GetBridge<NotificationBridge>().ResumeNotifications( "KEY_ROOT" );
            hudComponent.OnHUDReady();
        }

        /// <summary>
        /// Bridges resolved in Init and set to null in Destroy.
        /// </summary>
        private ShopBridge _shopBridge;
        /// <summary>
        /// Challenge shown on btn_challenge when nothing is waiting to be claimed; its link button
        /// redirects to it.
        /// </summary>
        private ChallengeItemVO _currentChallengeVO;
        private ChallengeBridge _challengeBridge;
        /// <summary>
        /// Completed challenge whose reward can be claimed. It takes precedence over
        /// _currentChallengeVO in RefreshAchievementDisplay and is the target of the claim button.
        /// </summary>
        private ChallengeItemVO _unclaimedChallengeVO;
        private GachaBridge _gachaBridge;
        private InventoryBridge _inventoryBridge;
        private InboxBridge _inboxBridge;
        private QuestBridge _questBridge;
        private ChatBridge _chatBridge;
        // Reset and reinitialize the menu when the focus is gained
        protected override void OnFocusIn( object sender, EventArgs e )
        {
            // Runs on every return to the top of the menu stack, including after a popup closes.
            // Everything done here must be safe to repeat.
            base.OnFocusIn( sender, e );

            // Entry i of each array describes tab item i. Example: item 1 gets the mailbox icon,
            // label "menu.main_btn_inbox", TabIndex TAB_IDX_INBOX and a Number badge.
            tabIconUriArr = new string[]
            {
                UserInterface.Assets.menuSocialHub.socialHub_icon_activityJournal,
                UserInterface.Assets.menuSocialHub.socialHub_icon_mailbox,
                UserInterface.Assets.menuSocialHub.socialHub_icon_friends,
                UserInterface.Assets.menuSocialHub.socialHub_icon_ranking,
                UserInterface.Assets.menuSocialHub.socialHub_icon_guild
            };

            tabLabelArr = new string[]
            {
                "menu.main_btn_news",
                "menu.main_btn_inbox",
                "menu.main_btn_friends",
                "menu.main_btn_rankings",
                "Guild"
            };

            tabIndexArr = new int[]
            {
                TAB_IDX_NEWS,
                TAB_IDX_INBOX,
                TAB_IDX_SOCIAL,
                TAB_IDX_LEADERBOARD,
                TAB_IDX_GUILD
            };

            redDotTypes = new NewsIconType[]
            {
                NewsIconType.Number,
                NewsIconType.Number,
                NewsIconType.New,
                NewsIconType.New,
                NewsIconType.New
            };

            // Must equal the length of the tab arrays, or TabBtnCreateItemHandler would index past
            // their end.
            list_tabs.ItemCount = 5;
            list_tabs.Anchor( Control.VAnchorType.Top, 143 );
            // The frame starts 44 px above the first tab and the challenge button 14 px above it,
            // so both follow the tab list's anchored Y.
            leftFrame.Y = list_tabs.Y - 44;
            btn_challenge.Y = list_tabs.Y - 14;

            // Age-gate popups are checked one second after focus; using tweenCancellationToken
            // ties the delayed call to the menu's cancellation token.
            Tween.DelayedCall( 1000, CheckForCoppa, null, tweenCancellationToken );

            // Chat is offered only to Standard legal profiles; OnChatHandler ignores incoming
            // messages for the same condition.
            btn_chat.Visible = _chatBridge.Profile.MyLegalProfile == PlayerProfileComponent.LegalProfile.Standard;

            // The reverb override set in OnFocusOut is removed before the hub's sound snapshot is
            // pushed again.
            Root.GetBridge<SoundBridge>().RemoveReverbOverride();
            FlashEngine.Instance.TouchManager.Reset();

            // Push snapshot
            Root.GetBridge<SoundBridge>().PushSnapshot( "SOCIALHUB_NAVIGATION" );

            // Debug 
            btn_debug.Visible = Root.Profile.ShowCheatMenus;
            // When video capture display is on, debug controls stay in the layout but are fully
            // transparent.
            btn_debug.Alpha = RootManager.VideoCaptureDisplay ? 0.0f : 1.0f;

            // Animation
            Root.GetBridge<AnimationBridge>().SetCurrentRoom( RoomTypes.SocialHUB, true );

            // Re-enables the characters disabled in OnFocusOut; disposed ones stay disabled.
            list_characters?.ForEach( x => x.GameObject.Enabled = !x.GameObject.IsDisposed() );

            // When data is stale, input is blocked with the "BlockInput" throbber transaction and
            // the shop is refreshed. The badges refresh after 100 ms, and RemoveInputBlocker ends
            // the block after 1000 ms and marks the data up to date.
            if ( IsDataUpToDate == false )
            {
                Root.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionBegin(
                    "BlockInput",
                    null,
                    false
                );
                _shopBridge.Refresh();
                Root.GetControl<TutorialManager>().ShowDebugButton( true );
                Tween.DelayedCall( 1000, RemoveInputBlocker, null, tweenCancellationToken );
                Tween.DelayedCall( 100, RefreshNewsIcons, null, tweenCancellationToken );
            }
            else
            {
                // With up-to-date data, a running tutorial only gets the one-second input block;
                // otherwise the badges refresh at once.
                if ( TutorialBridgeRef.IsTutorialRunning )
                {
                    Root.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionBegin(
                        "BlockInput",
                        null,
                        false
                    );
                    Tween.DelayedCall( 1000, RemoveInputBlocker, null, tweenCancellationToken );
                }
                else
                    RefreshNewsIcons();
            }

            RefreshPromotion();

            mc_debugTextHolder.Visible = true;
            // The freemium bar may be absent, so the avatar and battle rate are only set when it
            // is found.
            FreemiumBar fbar = Root.GetControl<FreemiumBar>();
            if ( fbar != null )
            {
                fbar.PlayerAvatar = Root.GetBridge<PlayerProfileBridge>().GetPlayerAvatar();
                fbar.PlayerBattleRate = Root.GetBridge<PlayerProfileBridge>().GetPlayerBattleRate();
            }

            // The tween animates no properties and serves as a timer: 1000 ms on the first focus
            // (a null IsFirstFocus counts as false) and 100 ms otherwise, then InitializeMainMenu
            // runs.
            TweenMax.To(
                this,
                ( IsFirstFocus ?? false ) == true ? 1000 : 100,
                new { OnComplete = new TweenDelegate( ( tween, param ) =>
                {
                    InitializeMainMenu();
                } ) }
            );

            // Final visibility of the debug controls for this focus; the earlier btn_debug
            // assignment is overwritten with the same value.
            btn_main.Visible = Root.Profile.ShowCheatMenus;
            btn_cheat.Visible = Root.Profile.ShowCheatMenus;
            btn_debug.Visible = Root.Profile.ShowCheatMenus;

            btn_cheat.Alpha = RootManager.VideoCaptureDisplay ? 0.0f : 1.0f;
            btn_debug.Alpha = RootManager.VideoCaptureDisplay ? 0.0f : 1.0f;
            // The root manager is looked up by its global name on the stage to read the
            // purchase-after-restart flags.
            var r = Stage.GetChildByName( Global.RootName ) as RootManager;
                if ( r.GetBridge<PlayerProfileBridge>().Profile.HasNewItemsAfterRestartingApp )
                {
                    // If new items went to the inbox, a generic alert is shown. Otherwise the
                    // rewards of the last shop item are shown in a Rewards menu, provided the list
                    // is non-empty.
                    if ( r.GetBridge<PlayerProfileBridge>().Profile.HasNewItemsInInboxAfterRestartingApp )
                    {
                        r.GetControl<UserInterface.Controls.GenericAlert.GenericAlert>().Alert(
                            "menu.shop_purchase_body",
                            "menu.shop_purchase_title",
                            "menu.common_btn_ok",
                            "menu.common_btn_cancel",
                            null
                        );
                    }
                    else
                    {
                        var rewardVOList = _shopBridge.GetRewardsByShopId(
                            r.GetBridge<PlayerProfileBridge>().Profile.LastItemId
                        );

                        if ( rewardVOList != null && rewardVOList.Count > 0 )
                        {
                            MenuStack.Push(
                                typeof( Rewards ),
                                p: new RewardsParams( rewardVOList )
                            );
                        }
                    }

                    // Called after whichever branch ran, whenever HasNewItemsAfterRestartingApp
                    // was true on entry.
                    r.GetBridge<PlayerProfileBridge>().Profile.SetHasNewItemsAfterRestartingApp();
                }
            // Moves the minimized chat into its hub position; OnFocusOut calls SetPosition with
            // false when a full menu covers the hub.
            Root.GetControl<MinimizedChat>().SetPosition(true, 111);
        }

        // Optional code when any popup/sub menu is added over this one.
        protected override void OnFocusOut( object sender, EventArgs e )
        {
            // Runs when any menu or popup is pushed over the hub.
            base.OnFocusOut( sender, e );

            FlashEngine.Instance.TouchManager.Reset();
            // Releasing the joystick keeps movement from continuing while another menu has the
            // input.
            btn_move.ReleaseHandle();

            // Pop snapshot
            Root.GetBridge<SoundBridge>().PopSnapshot( "SOCIALHUB_NAVIGATION" );

            //temporary word around for reverb is not turned off even if the snapshot is poped 
            Root.GetBridge<SoundBridge>().OverrideReverb( "menu" );

            // Hidden here and shown again by RefreshPromotion on the next focus-in.
            btn_promo.Hide();

            // Only a full menu, not a PopUpMenu, stops the room animation, disables the characters
            // and clears the round-button badges; a popup leaves the room running behind it.
            if ( false == ( MenuStack.TargetMenu is PopUpMenu ) )
            {
                // Animation
                Root.GetBridge<AnimationBridge>().SetCurrentRoom( RoomTypes.SocialHUB, false );

                list_characters = Stage.World.EnumerateActiveComponents<CharacterComponent>().ToList();

                list_characters.ForEach( x => x.GameObject.Enabled = false );

                btn_champions.ShowRedDot = false;
                btn_shop.ShowRedDot = false;
                btn_summons.ShowRedDot = false;
                btn_solo.ShowRedDot = false;
                btn_moba.ShowRedDot = false;
                btn_mission.ShowRedDot = false;

                for ( int i = 0 ; i < list_tabs.ItemCount ; i ++ )
                {
                    ( list_tabs.GetItemByDataIndex( i ) as MainTabButton ).ShowRedDot = false;
                }
            }
            // The tab badges are cleared in every case, popup or not. RefreshNewsIcons sets them
            // again when the hub regains focus.
            for ( int i = 0 ; i < list_tabs.ItemCount ; i++ )
            {
                ( list_tabs.GetItemByDataIndex( i ) as MainTabButton ).ShowRedDot = false;
            }
            Root.GetControl<UserInterface.Managers.TutorialManager>().ShowDebugButton( false );

            if ( false == ( MenuStack.TargetMenu is PopUpMenu ) ) Root.GetControl<MinimizedChat>().SetPosition( false, 111 );
            // Any ad shown by the profile is hidden when the hub loses focus.
            Root.Profile?.HideAd(null);
        }

        /// <summary>
        /// Hides the minimized chat only while the hub itself is the top menu.
        /// </summary>
        private void SetMinimizedChatVisibility(){
            if(MenuStack.Top == this){
                ShowMinimizedChat = false;
                RefreshMinimizedChatDisplay();
            }
        }

        /// <summary>
        /// Runs after the focus delay, after a failed daily-reward request and when a tutorial
        /// starts. It does nothing unless the hub is still on top, so a menu pushed during the
        /// delay wins.
        /// </summary>
        private void InitializeMainMenu()
        {
            if(TutorialBridgeRef == null || MenuStack.Top != this)
            {
                return;
            }

            TrackingBridgeRef?.FocusMenu(Name);


            // The tutorial is told the view was entered, and root input is turned back on, before
            // the tutorial check so a running tutorial can take over.
            TutorialBridgeRef.DispatchEnterView(ViewId, true);
            Root.MouseChildren = true;

            if ( TutorialBridgeRef.IsTutorialRunning )
            {
                return;
            }

            // On first focus at most one startup popup is queued: a push-notification request
            // takes precedence over the rating prompt. The Contains checks keep a type from being
            // queued twice.
            if ( ( IsFirstFocus ?? false ) == true )//first time to get focus
            {
                var playerProfileBridge = Root.GetBridge<PlayerProfileBridge>();
                if ( playerProfileBridge.CheckPushNotificationRequest() )
                {
                    if ( _pendingMenus.Contains( typeof( PushNotification ) ) == false )
                        _pendingMenus.Add( typeof( PushNotification ) );
                }
                else if ( playerProfileBridge.CheckRatingAppPopUpNeeded() )
                {
                    if ( PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.Android )
                    {
                        if ( _pendingMenus.Contains( typeof( RatingThisGameAndroid ) ) == false )
                            _pendingMenus.Add( typeof( RatingThisGameAndroid ) );
                    }
                    else
                    {
                        if ( _pendingMenus.Contains( typeof( RatingThisGame ) ) == false )
                            _pendingMenus.Add( typeof( RatingThisGame ) );
                    }
                }

                // The daily-reward result decides what appears next; see DailyRewardCallback.
                playerProfileBridge.ClaimDailyRewards( DailyRewardCallback );
            }
            else
            {
                // Later focuses take the next queued menu. Each closed menu brings focus back
                // here, so queued popups show one at a time.
                var nextMenu = _pendingMenus.Shift();

                if ( nextMenu != null )
                {
                    MenuStack.Push( nextMenu );
                }
                else if ( Root.GetAndReleaseCachedData<bool>( "HackTutorialFailsafe_FirstLogin", false ) == false )
                {
                    GameApplication.Instance.World.CRM?.GetUserComponent<CRMComponent>()?.EnterSection( "main_menu" );

                    // The interstitial is skipped the first time this path runs and only sets the
                    // flag. Example: first arrival sets UI_NotFirstFocus; coming back later shows
                    // the "pointcut_return_to_mainmenu" interstitial.
                    if ( Root.GetCachedData<bool>( "UI_NotFirstFocus", false ) )
                    {
                        Root.Profile?.ShowInterstitial( "pointcut_return_to_mainmenu", null );
                    }
                    else Root.SetCachedData( "UI_NotFirstFocus", true );
                }
            }
        }

        /// <summary>
        /// Result of the daily-reward request started on first focus. It is dropped if no result
        /// came back or the menu has left the root.
        /// </summary>
        private void DailyRewardCallback( PlayerProfileComponent.CalendarResult obj )
        {
            if ( obj == null ) return;
            if ( Root == null ) return;

            // On success the calendars are registered and the journal opens; a developer profile
            // with ForceDailyLogin opens it even when the request failed.
            if ( obj.Status == UserInterfaceRequestResponse.RequestStatus.OK )
            {
                var playerProfileBackend = Root.GetBridge<PlayerProfileBridge>();
                playerProfileBackend.RegisterCalendars( obj.resultList );
                MenuStack.Push( typeof( JournalToday ), true );
            }
            else
            {
                if ( Root.Profile.IsDeveloper && PlayerProfileBridge.ForceDailyLogin )
                {
                    MenuStack.Push( typeof( JournalToday ), true );
                }
                else
                {
                    // Otherwise first focus is marked done and InitializeMainMenu runs again,
                    // taking the not-first branch at once. Example: a rating prompt queued earlier
                    // is pushed right away instead of waiting for another focus.
                    IsFirstFocus = false;
                    InitializeMainMenu();
                }
            }
        }

        /// <summary>
        /// Shows or hides the promo button from the CRM news-feed count and shows the ad-boost
        /// panel when ad shop items exist for a Standard profile.
        /// </summary>
        private void RefreshPromotion()
        {
            var crmComponent = Stage.World.CRM?.GetUserComponent<GameCrmComponent>();

            bool available = false;
            // Without a CRM user component the count is 0, which hides the promo button.
            var length = crmComponent == null ? 0 : crmComponent.GetNewsFeedItemCount();

            int incentibized = _shopBridge?.GetAdsShopItemCount() ?? 0;
            mc_incentivizedBoost.Visible = incentibized > 0 && Root.Profile.MyLegalProfile == PlayerProfileComponent.LegalProfile.Standard;

            // With available false, the promo button hides whenever length is 0 or less, and the
            // boost panel moves up to offset 140 into the freed space.
            if ( !available && length <= 0 )
            {
                btn_promo.Hide();
                mc_incentivizedBoost.Anchor(Control.VAnchorType.Top, 140);
                return;
            }

            //Enable button                        
            btn_promo.Show();
            // With a promo shown, the boost panel moves down to offset 410, below it.
            mc_incentivizedBoost.Anchor(Control.VAnchorType.Top, 410);
            btn_promo.InitData( available, length );
        }

        /// <summary>
        /// Age-gate popups. Outside a tutorial, the checks run directly; during a tutorial they run
        /// only once KEY_COPPA_CHANGE_NAME_PASSED is stored. Both paths apply the same rules.
        /// </summary>
        private void CheckForCoppa( object param )
        {
            if ( !TutorialBridgeRef.IsTutorialRunning )
            {
                // While the popup flag is unset, a Standard profile gets the over-13 alert only if
                // CreationVersion / 100 is below 7 (integer division: 650 gives 6 and shows it,
                // 712 gives 7 and does not); a Restricted profile always gets the under-13 alert.
                // Each sets the flag first so it shows once.
                if(LocalStorageManager.GetData<bool>( LocalStorageManager.KEY_COPPA_POPUP_SHOWN ) == false){
                    int DAYS_PER_YEAR = 7;
                    bool coppaTrigger = Root.Profile.CreationVersion / 100 < DAYS_PER_YEAR;
                    if(Root.Profile.MyLegalProfile == PlayerProfileComponent.LegalProfile.Standard && coppaTrigger){
                        LocalStorageManager.SetData<bool> (LocalStorageManager.KEY_COPPA_POPUP_SHOWN, true);
                        Root.GetControl<GenericAlert>().Alert("menu.ageGating_coppa_popup_over_13_body", 
                                                      "", 
                                                      "menu.ageGating_coppa_popup_btn_playnow",
                                                      "menu.common_btn_cancel",
                                                      null);


                    }else if(Root.Profile.MyLegalProfile == PlayerProfileComponent.LegalProfile.Restricted){
                        LocalStorageManager.SetData<bool> (LocalStorageManager.KEY_COPPA_POPUP_SHOWN, true);
                        Root.GetControl<GenericAlert>().Alert("menu.ageGating_coppa_popup_under_13_body", 
                                                      "", 
                                                      "menu.ageGating_coppa_popup_btn_playnow",
                                                      "menu.common_btn_cancel",
                                                      CoppaAlertRestricted);
                    }
                }else if(Root.Profile.HasLegalProfileChanged == true && Root.Profile.MyLegalProfile == PlayerProfileComponent.LegalProfile.Standard){
                        Root.Profile.HasLegalProfileChanged = false;
                        Root.GetControl<GenericAlert>().Alert("menu.ageGating_coppa_popup_anniversary_1_gdpr_body", 
                                                              "", 
                                                              "menu.moba_btn_continue", 
                                                              "menu.common_btn_cancel", 
                                                              CoppaAnniversaryAlertLegal);
                    }
                    }else{
                        if(LocalStorageManager.GetData<bool>(LocalStorageManager.KEY_COPPA_CHANGE_NAME_PASSED) == true){
                            if(LocalStorageManager.GetData<bool>( LocalStorageManager.KEY_COPPA_POPUP_SHOWN ) == false){
                                int DAYS_PER_YEAR = 7;
                                bool coppaTrigger = Root.Profile.CreationVersion / 100 < DAYS_PER_YEAR;
                                if(Root.Profile.MyLegalProfile == PlayerProfileComponent.LegalProfile.Standard && coppaTrigger){
                                    LocalStorageManager.SetData<bool> (LocalStorageManager.KEY_COPPA_POPUP_SHOWN, true);
                                    Root.GetControl<GenericAlert>().Alert("menu.ageGating_coppa_popup_over_13_body", 
                                                                  "", 
                                                                  "menu.ageGating_coppa_popup_btn_playnow", 
                                                                  "menu.common_btn_cancel",
                                                                  null);


                                }else if(Root.Profile.MyLegalProfile == PlayerProfileComponent.LegalProfile.Restricted){
                                    LocalStorageManager.SetData<bool> (LocalStorageManager.KEY_COPPA_POPUP_SHOWN, true);
                                    Root.GetControl<GenericAlert>().Alert("menu.ageGating_coppa_popup_under_13_body", 
                                                                  "", 
                                                                  "menu.ageGating_coppa_popup_btn_playnow", 
                                                                  "menu.common_btn_cancel",
                                                                  CoppaAlertRestricted);
                                }
                            }else if(Root.Profile.HasLegalProfileChanged == true && Root.Profile.MyLegalProfile == PlayerProfileComponent.LegalProfile.Standard){
                                Root.Profile.HasLegalProfileChanged = false;
                                Root.GetControl<GenericAlert>().Alert("menu.ageGating_coppa_popup_anniversary_1_gdpr_body", 
                                                                      "", 
                                                                      "menu.moba_btn_continue", 
                                                                      "menu.common_btn_cancel", 
                                                                      CoppaAnniversaryAlertLegal);
                            }
                        }
                    }
        }
        
        /// <summary>
        /// Delayed end of the "BlockInput" transaction started in OnFocusIn. The touch reset runs
        /// before the stage checks, so it happens even if the menu has left the stage.
        /// </summary>
        private void RemoveInputBlocker( object param )
        {
            FlashEngine.Instance.TouchManager.Reset();
            if ( Stage == null ) return;
            if ( Root == null ) return;
            Root.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionEnd( "BlockInput" );
            // Marks the hub data as fresh, so the next focus-in skips the shop refresh and input
            // block, and CRM and inbox events refresh the badges.
            this.IsDataUpToDate = true;
        }
        
        /// <summary>
        /// Answer handler for the under-13 alert; args is not read, so it runs for either answer.
        /// It uses the same CreationVersion / 100 &lt; 7 test as CheckForCoppa.
        /// </summary>
        private void CoppaAlertRestricted(object sender, PopUpAnswer args)
        {
            int DAYS_PER_YEAR = 7;
            if(Root.Profile.CreationVersion / 100 < DAYS_PER_YEAR){
                // The player's alias is passed as "name" for substitution in the localized body.
                var dictionaryDetails = new Dictionary<string, object>() { { "name", this.Stage.World.GetProfile().Alias } };

                Root.GetControl<GenericAlert>().Alert(
                    LocalizationManager.ParseStringID( "menu.ageGating_coppa_popup_playername_body", dictionaryDetails ), 
                    "", 
                    "menu.common_btn_ok",
                    "menu.common_btn_cancel",
                    null
                );
            }
        }

        /// <summary>
        /// Answer handler for the anniversary alert; it pushes the connect menu whatever the
        /// answer.
        /// </summary>
        private void CoppaAnniversaryAlertLegal(object sender, PopUpAnswer args)
        {
            Root.MenuStack.Push(typeof(UserInterface.Menus.HUD.Controls.CoppaLegalPlayerConnectFacebook), p: null);
        }

        /// <summary>
        /// Recomputes every badge from the bridges. The early returns cover delayed calls and
        /// events that arrive after the hub has left the stage or root.
        /// </summary>
        private void RefreshNewsIcons( object param = null )
        {
            if ( Parent == null ) return;
            if ( Stage == null ) return;
            if ( Root == null ) return;

            if ( _gachaBridge != null )
            {
                _gachaBridge.ResetVisibleGachaList();
                // The summon badge lights for a new gacha and otherwise falls back to whether a
                // premium gacha is available.
                btn_summons.ShowRedDot = _gachaBridge.HasNewGachaAvailable();
                if ( btn_summons.ShowRedDot == false )
                    btn_summons.ShowRedDot = _gachaBridge.IsGachaAvailable( GachaTab.Premium );
            }

            if ( _shopBridge != null )
            {
                // Shop badge: an expired black market counts only from player level 8; any promo
                // product lights it at any level. Example: level 7, expired market, no promo gives
                // no badge.
                btn_shop.ShowRedDot = ( _shopBridge.IsBlackMarketExpired() && Root.GetBridge<PlayerProfileBridge>().GetPlayerLevel() >= 8 )|| _shopBridge.HasAnyPromoProduct;
            }

            if ( _inventoryBridge != null )
            {
                // An upgrade takes precedence over new champions; the badge type is switched to
                // match the reason it lights.
                if ( _inventoryBridge.HasAnyUpgradable() )
                {
                    btn_champions.AssetRedDot.SetType( NewsIconType.Upgrade );
                    btn_champions.ShowRedDot = true;
                }
                else if ( _inventoryBridge.HasAnyNewChampions() )
                {
                    btn_champions.ShowRedDot = true;
                    btn_champions.AssetRedDot.SetType( NewsIconType.New );
                }
                else
                {
                    btn_champions.ShowRedDot = false;
                }
            }

            // The inbox tab is list item 1.
            MainTabButton inboxBtn = list_tabs.GetItemByDataIndex( 1 ) as MainTabButton;

            if ( _shopBridge != null && inboxBtn != null )
            {
                // A starter pack purchase lights the inbox badge even with no unread mail; the
                // count badge shows the unread number.
                inboxBtn.ShowRedDot = _shopBridge.StarterPackPurchased || _inboxBridge.GetUnreadMessageCount() > 0;

                if ( inboxBtn.ShowRedDot )
                {
                    inboxBtn.AssetRedDot.SetNumber( _inboxBridge.GetUnreadMessageCount() );
                }

                // Cleared after one refresh, so the starter-pack reason shows only once.
                _shopBridge.StarterPackPurchased = false;
            }

            SocialBridge socialBackend = Root.GetBridge<SocialBridge>();

            // If the friend list needs reloading, the badge is set later by
            // OnFriendsRefreshedHandler; otherwise it is set now from pending friend requests (tab
            // item 2).
            if ( socialBackend.IsForceRefreshNeeded && !socialBackend.IsRefreshing )
            {
                socialBackend.RefreshFriends( OnFriendsRefreshedHandler );
            }
            else
            {
                MainTabButton socialBtn = list_tabs.GetItemByDataIndex( 2 ) as MainTabButton;

                if ( socialBtn != null )
                {
                    socialBtn.ShowRedDot = Root.GetBridge<SocialBridge>().HasAnyPendingRequest();
                }
            }

            GameplayBridge gameplayBridge = Root.GetBridge<GameplayBridge>();
            MissionBridge missionBridge = Root.GetBridge<MissionBridge>();
            MobaBridge mobaBridge = Root.GetBridge<MobaBridge>();

            if ( gameplayBridge != null && missionBridge != null )
            {
                // Multiplayer badge: a rival mission counts only when MOBA is unlocked; any of
                // MOBA, BOSS_PVP or CHALLENGE becoming unlockable also lights it.
                btn_moba.ShowRedDot = ( mobaBridge.IsAnyRivalMissionAvailable() && gameplayBridge.IsModeUnlocked( LevelType.MOBA ) ) || gameplayBridge.IsModeUnlockable( LevelType.MOBA ) || gameplayBridge.IsModeUnlockable( LevelType.BOSS_PVP ) || gameplayBridge.IsModeUnlockable( LevelType.CHALLENGE );

                // Solo badge: a new daily dungeon or monthly tower counts only when that mode is
                // unlocked; either mode becoming unlockable also lights it.
                btn_solo.ShowRedDot = ( gameplayBridge.HasNewDailyDungeon() && gameplayBridge.IsModeUnlocked( LevelType.Dungeon ) ) || ( gameplayBridge.HasNewMonthlyTower() && gameplayBridge.IsModeUnlocked( LevelType.Tower ) ) || gameplayBridge.IsModeUnlockable( LevelType.Dungeon ) || gameplayBridge.IsModeUnlockable( LevelType.Tower );
                
                // Challenge data is parsed if already loaded; otherwise it is loaded first and
                // ChallengeDataInitHandler refreshes the display when it arrives.
                if (_challengeBridge.IsInit)
                {
                    RefreshAchievementDisplay();
                }
                else
                {
                    _challengeBridge.InitRawData(ChallengeDataInitHandler);
                }
            }

            // The news tab (item 0) shows the count of unread news from the browser component.
            MainTabButton newsBtn = list_tabs.GetItemByDataIndex( 0 ) as MainTabButton;
            BrowserComponent browserComponent = Stage?.World.GetGlobalComponent<Ixtarex.Engine.BrowserComponent>();

            if ( browserComponent != null && newsBtn != null )
            {
                int unreadMessages = browserComponent.NumberOfUnreadNews;

                newsBtn.ShowRedDot = unreadMessages > 0;
                if ( newsBtn.ShowRedDot )
                {
                    newsBtn.AssetRedDot.SetNumber( unreadMessages );
                }
            }
            
            // Guild tab (item 4): the checks run in order and stop at the first true one: not
            // checked in today, then last gift date differing from the server date, then a pending
            // clan gift reward.
            MainTabButton guildBtn = list_tabs.GetItemByDataIndex(4) as MainTabButton;
            var playerClan = Stage.World.Clan.GetUserComponent<GameClanComponent>( Root.Profile.FedId );
            if ( playerClan != null && guildBtn != null )
            {
                guildBtn.ShowRedDot = playerClan.HasCheckedIn() == false;
                if ( guildBtn.ShowRedDot == false )
                {
                    guildBtn.ShowRedDot = Root.GetBridge<PlayerProfileBridge>()?.Profile.LastSentGift != Root.GetBridge<PlayerProfileBridge>()?.Profile.GetServerTime().Date;
                }

                if ( guildBtn.ShowRedDot == false )
                {
                    guildBtn.ShowRedDot = Root.GetBridge<PlayerProfileBridge>()?.Profile.GetClanGiftReward() != null;
                }
            }
        }

        /// <summary>
        /// Callback of RefreshFriends; the badge is only touched if the request succeeded and the
        /// hub is still on top.
        /// </summary>
        private void OnFriendsRefreshedHandler( UserInterfaceRequestResponse obj )
        {
            if ( obj.Status == UserInterfaceRequestResponse.RequestStatus.OK && Root != null && Root.MenuStack.Top == this )
            {
                SocialBridge socialBackend = Root.GetBridge<SocialBridge>();
                MainTabButton socialBtn = list_tabs.GetItemByDataIndex( 2 ) as MainTabButton;

                if ( socialBtn != null )
                {
                    socialBtn.ShowRedDot = Root.GetBridge<SocialBridge>().HasAnyPendingRequest();
                }
            }
        }

        /// <summary>
        /// Fills btn_challenge from the challenge bridge and sets the mission badge from quests.
        /// Called from RefreshNewsIcons, after challenge data loads and when a challenge
        /// notification arrives.
        /// </summary>
        private void RefreshAchievementDisplay()
        {
            if ( _challengeBridge.IsInit )
            {
                // The pulse is cleared first, so it stays only when a challenge below qualifies.
                btn_challenge.RemovePulse();

                _challengeBridge.ParseRawData();
                _currentChallengeVO = _challengeBridge.GetCurrentChallenge();
                _unclaimedChallengeVO = _challengeBridge.GetUnclaimedChallenge();

                // The assignment inside the condition records on the button whether a claimable
                // challenge exists.
                if ( btn_challenge.HasUnclaimedChallange = ( _unclaimedChallengeVO != null ) )
                {
                    // The button shows the first reward of the claimable challenge.
                    btn_challenge.RewardVo = _unclaimedChallengeVO.Rewards [0];
                    btn_challenge.DescriptionID = _unclaimedChallengeVO.DescriptionStrId;
                    // Only early challenges pulse: ChapterId below 3 and Index below 8. Example:
                    // chapter 2, index 5 pulses; chapter 3, index 0 does not.
                    if ( _unclaimedChallengeVO.ChapterId < 3 && _unclaimedChallengeVO.Index < 8 )
                    {
                        btn_challenge.DisplayPulse();
                    }
                }
                else if ( _currentChallengeVO != null )
                {
                    btn_challenge.DescriptionID = _currentChallengeVO.DescriptionStrId;
                    if ( _currentChallengeVO.ChapterId < 3 && _currentChallengeVO.Index < 8 )
                    {
                        btn_challenge.DisplayPulse();
                    }
                }
                else
                {
                    // With nothing claimable and no current challenge, the all-completed text is
                    // shown and the badge is cleared.
                    btn_challenge.DescriptionID = "menu.main_missions_all_missions_completed";
                    btn_challenge.ShowRedDot = false;
                }
            }

            if ( _questBridge.IsInit )
            {
                _questBridge.ParseRawData();
                btn_mission.ShowRedDot = _questBridge.CheckUnclaimedQuest();
            }
        }

        /// <summary>
        /// Virtual so derived hubs can change what a transition hides.
        /// </summary>
        protected virtual void SetInterfaceVisibility()
        {
            SetMinimizedChatVisibility();
            // The joystick is hidden during transitions, in Combo control mode and under producer
            // capture display.
            btn_move.Visible = !_isInTransition && !( _controlModeManager?.CurrentControlMode == ControlModeManager.ControlMode.Combo ) && !RootManager.ProducerCaptureDisplay;
            // Hides the whole label layer during transitions, including chest timers and podium
            // names, not only debug text.
            mc_debugTextHolder.Visible = RootManager.ShowHUDInterface && !_isInTransition;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Read through token 51 of the fast-access table. Getting always returns true; setting
        /// ignores the value and calls UpdateBitmapData, which adds new sprites on every set.
        /// </summary>
        public bool debugBitmapData
        {
            get { return true; }
            set
            {
                UpdateBitmapData();
            }
        }

        /// <summary>
        /// Renders an icon with a label into a bitmap twice for display. The plain render shows at
        /// (500,500); after a black backdrop is added under it, a render with a colour transform
        /// shows at (1000,500). The holder sprite stays added at the origin.
        /// </summary>
        private void UpdateBitmapData()
        {
            Sprite temp = new Sprite();
            temp.Name = "_holder";
            this.AddChild( temp );

            BitmapBase asset1 = new BitmapBase( UserInterface.Assets.menuSocialHub.socialHub_icon_npc_multiplayer );
            asset1.Center();
            asset1.Y = 130;
            asset1.X = 200;
            temp.AddChild( asset1 );

            TextBase asset2 = new TextBase();
            asset2.Y = 210;
            asset2.Width = 400;
            asset2.FontName = "BebasNeue";
            asset2.FontSize = 50;
            asset2.TextColor = 0xEAECF6;
            asset2.Text = "MULTIPLAYER";
            asset2.Filters = TextColors.LightSkyBlueShadowLarge;
            temp.AddChild( asset2 );

            // An opaque 400x400 bitmap (the false argument turns transparency off) is filled from
            // the holder's current contents.
            BitmapData TestdataBitmapData = new BitmapData( 400, 400, false );
            TestdataBitmapData.Clear();
            TestdataBitmapData.Draw( temp, null, null ); 

            Sprite TestbitmapImage = new Sprite();

            TestbitmapImage.Name = "temp Bitmap data";
            TestbitmapImage.Graphics.BeginBitmapFill( TestdataBitmapData, new Matrix(), true );
            TestbitmapImage.Graphics.DrawRect( 0, 0, TestdataBitmapData.Width, TestdataBitmapData.Height );
            TestbitmapImage.Graphics.EndFill();
                       
            TestbitmapImage.X = 500;
            TestbitmapImage.Y = 500;
            AddChild( TestbitmapImage );

            // Black background
            Sprite blackBackground = new Sprite();
            blackBackground.Name = "_blackBack";
            blackBackground.Graphics.BeginFill( Color32.Black );
            blackBackground.Graphics.DrawRect( 0, 0, 400, 400 ); 
            blackBackground.Graphics.EndFill();
            
            // Index 0 puts the black backdrop under the icon and label for the second render.
            temp.AddChildAt( blackBackground,0 );

            BitmapData dataBitmapData = new BitmapData( 400, 400, false );
            dataBitmapData.Clear();
            ColorTransform colorTransform = new ColorTransform( new Vector2( 1f, -1f), new Vector2( 1f, -1f), new Vector2( 1f, -1f), new Vector2( 1f, 0f ) );

            dataBitmapData.Draw( temp, null, colorTransform );

            Sprite bitmapImage22 = new Sprite();
            bitmapImage22.Name = "temp1 Bitmap data";
            bitmapImage22.Graphics.BeginBitmapFill( dataBitmapData, new Matrix(), true );
            bitmapImage22.Graphics.DrawRect( 0, 0, dataBitmapData.Width, dataBitmapData.Height );
            bitmapImage22.Graphics.EndFill();
            bitmapImage22.X = 1000;
            bitmapImage22.Y = 500;
            AddChild( bitmapImage22 );
            
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Reacts only when the notification queue holds a Challenge notification; other kinds
        /// leave the display alone.
        /// </summary>
        private void NotificationReceivedHandler()
        {
            GameNotificationComponent.Notification n = notificationComponent.NotificationQueue.Where(x => x.NotifName == GameNotificationComponent.Notification.NotificationName.Challenge).FirstOrDefault();
            if (n != null)
            {
                RefreshAchievementDisplay();
            }
        }

        /// <summary>
        /// Fades the leaderboard title out over 300 ms and hides it at the end, so the transparent
        /// holder is not left visible.
        /// </summary>
        private void ExitedLeaderboardSectionHandler( object sender,EventArgs e)
        {
            TweenMax.To(
                 mc_leaderBoardTitleHolder,
                 300,
                 new { Alpha = 0, OnCompleteTarget = this, OnComplete = new TweenDelegate( ( tween1, param ) =>
                     {
                         mc_leaderBoardTitleHolder.Visible = false;
                     })}
            );
        }

        /// <summary>
        /// Made visible before fading in, since the exit handler hid it.
        /// </summary>
        private void EnteredLeaderboardSectionHandler(object sender,string e)
        {
            mc_leaderBoardTitleHolder.Visible = true;

            TweenMax.To(
                 mc_leaderBoardTitleHolder,
                 300,
                 new { Alpha = 1, OnCompleteTarget=this}
            );
        }

        /// <summary>
        /// Renders an icon and a localized label into two 400x400 textures for the HUD, through out
        /// parameters. The sprite is built off-stage and never added to the display list.
        /// </summary>
        void SocialHUBUIBitmap(string iconPath, string text, out BitmapData diffuse, out BitmapData alpha)
        {
            Sprite temp = new Sprite();
            temp.Name = "_holder";

            BitmapBase asset1 = new BitmapBase( iconPath );
            asset1.Center();
            asset1.Y = 130;
            asset1.X = 200;
            temp.AddChild( asset1 );

            TextBase asset2 = new TextBase();
            asset2.Y = 210;
            asset2.Width = 400;
            asset2.FontName = "BebasNeue";
            asset2.FontSize = 50;
            asset2.TextColor = 0xEAECF6;
            asset2.Text = LocalizationManager.FromStringID(text);
            asset2.Filters = TextColors.LightSkyBlueShadowLarge;
            temp.AddChild( asset2 );

            // First render into a transparent bitmap, returned as diffuse; only the icon and text
            // pixels are drawn.
            BitmapData dataBitmapData = new BitmapData( 400, 400, true );
            dataBitmapData.Clear();
            dataBitmapData.Draw( temp, null, null );
            Sprite background = new Sprite();
            background.Name = "_blackBack";
            background.Graphics.BeginFill( Color32.Black );
            background.Graphics.DrawRect( 0, 0, 400, 400 ); 
            background.Graphics.EndFill();

            // The black backdrop goes under the content before the second render, into an opaque
            // bitmap that is returned as alpha.
            temp.AddChildAt( background, 0 );

            BitmapData diffuseData = new BitmapData( 400, 400, false );
            diffuseData.Clear();
            diffuseData.Draw( temp, null, null );

            diffuse = dataBitmapData;
            alpha = diffuseData;
        }


        /// <summary>
        /// After a CRM refresh the shop and promotion are updated; badges wait for IsDataUpToDate
        /// so they do not race the focus-in refresh.
        /// </summary>
        private void OnCrmRefreshedHandler( EventDispatcher sender, Ixtarex.Engine.UI.Flash.Events.Event e )
        {
            _shopBridge.Refresh();
            RefreshPromotion();
            if ( IsDataUpToDate == true )
            {
                RefreshNewsIcons();
            }
        }

        private void OnInboxRefreshedHandler( EventDispatcher sender, Ixtarex.Engine.UI.Flash.Events.Event e )
        {
            if ( IsDataUpToDate == true )
            {
                RefreshNewsIcons();
            }
        }

        /// <summary>
        /// Callback of InitRawData started in RefreshNewsIcons.
        /// </summary>
        private void ChallengeDataInitHandler()
        {
            RefreshAchievementDisplay();
        }

        private void MainTouchEndHandler( object sender, TouchEventArgs touchEvent )
        {
            // Most navigation handlers tell the HUD a menu is being pushed before pushing it.
            hudComponent?.DispatchSocialHubPushMenu();
            MenuStack.Push( typeof( Main.Main ) );
        }

        private void ChampionsBtnTouchEndHandler( object sender, TouchEventArgs touchEvent )
        {
            // Selected indexes in the inventory are cleared so the champion menu opens without a
            // previous selection.
            Root.GetBridge<InventoryBridge>().ClearSelectedIndexes();
            hudComponent?.DispatchSocialHubPushMenu();
            MenuStack.Push( typeof( Inventory.ChampionInventory ) );
        }

        private void SummonsBtnTouchEndHandler( object sender, TouchEventArgs touchEvent )
        {
            hudComponent?.DispatchSocialHubPushMenu();
            TrackingBridgeRef.LastTouchId = "socialhub_btn_invocation";
            MenuStack.Push( typeof( Gacha.Gacha ) );
        }

        private void SoloBtnTouchEndHandler( object sender, TouchEventArgs touchEvent )
        {
            // While a multiplayer queue or match start is in progress (states QueueStart through
            // MatchStart inclusive, by enum order), solo modes are refused with an alert.
            MobaStates mobaState = Root.GetBridge<MobaBridge>().CurrentMobaState;

            if ( mobaState >= MobaStates.QueueStart && mobaState <= MobaStates.MatchStart )
            {
                Root.GetControl<GenericAlert>().Alert( "menu.error_transaction_unknown_body", "menu.error_transaction_offline_title", "menu.common_btn_ok", "menu.common_btn_cancel", null );
                return;
            }
            hudComponent?.DispatchSocialHubPushMenu();
            TrackingBridgeRef.LastTouchId = "socialhub_btn_adventure";
            MenuStack.Push( typeof( SoloModes ) );
        }

        /// <summary>
        /// Opens the champion inventory directly on its Gear tab through ChampionInventoryParams.
        /// </summary>
        private void GearBtnTouchEndHandler( object sender, TouchEventArgs touchEvent )
        {
            ChampionInventoryParams parms = new ChampionInventoryParams();
            parms.Tab = InventoryTab.Gear;
            hudComponent?.DispatchSocialHubPushMenu();
            Root.MenuStack.Push( typeof( Inventory.ChampionInventory ), parms);
        }

        private void MobaBtnTouchEndHandler( object sender, TouchEventArgs touchEvent )
        {
            hudComponent?.DispatchSocialHubPushMenu();
            TrackingBridgeRef.LastTouchId = "socialhub_btn_moba";
            MenuStack.Push( typeof( Menus.MOBA.MobaModeSelection ) );
        }

        private void TabBtnTouchEndHandler( object sender, ListViewItemEventArgs e )
        {
            // Dispatches on the TabIndex stored on the tapped button, so reordering the tab arrays
            // changes positions without changing actions.
            switch ( ( e.DisplayItem as MainTabButton ).TabIndex )
            {

                case TAB_IDX_NEWS:
                    hudComponent?.DispatchSocialHubPushMenu();
                    MenuStack.Push( typeof( UserInterface.Menus.ActivityJournal.JournalToday ) );
                    break;
                case TAB_IDX_INBOX:
                    hudComponent?.DispatchSocialHubPushMenu();
                    MenuStack.Push( typeof( UserInterface.Menus.Inbox.Inbox ) );
                    break;
                case TAB_IDX_QUEST:
                    hudComponent?.DispatchSocialHubPushMenu();
                    MenuStack.Push( typeof( UserInterface.Menus.ActivityJournal.DailyQuests ) );
                    break;
                case TAB_IDX_LEADERBOARD:
                    hudComponent?.DispatchSocialHubPushMenu();
                    TrackingBridgeRef.LastTouchId = "socialhub_btn_leaderboard";
                    MenuStack.Push( typeof( Leaderboards.Leaderboards ) );
                    break;
                case TAB_IDX_SOCIAL:
                    hudComponent?.DispatchSocialHubPushMenu();
                    TrackingBridgeRef.LastTouchId = "socialhub_btn_friend";
                    MenuStack.Push( typeof( Social.Social ) );
                    break;
                case TAB_IDX_GUILD:
                    // The guild tab opens GuildInfo for a player in a clan and the guild browser
                    // otherwise, including when no clan component is found.
                    var playerClan = Stage.World.Clan.GetUserComponent<GameClanComponent>( Root.Profile.FedId );
                    if ( playerClan != null && playerClan.HasClan)
                    {
                        MenuStack.Push( typeof( GuildInfo ) );
                    }
                    else
                    {
                        MenuStack.Push( typeof( Guild.Guild ) );
                    }
                    break;
                default:
                    break;
            }
        }

        private void PromoBtnTouchEndHandler( object sender, TouchEventArgs touchEvent )
        {
            // The promo button redirects to whatever its CurrentRedirection holds, set through
            // InitData.
            Root.GetBridge<LiveOpsBridge>().Redirect( btn_promo.CurrentRedirection );
        }

        private void ShopBtnTouchEndHandler( object sender, TouchEventArgs touchEvent )
        {
            hudComponent?.DispatchSocialHubPushMenu();
            MenuStack.Push(
                typeof( UserInterface.Menus.Shop.ShopView )
            );
        }

        private void ChallengeTouchEndHandler( object sender, TouchEventArgs touchEvent )
        {
            Root.GetBridge<SoundBridge>().PlaySFX( "sfx_ui_confirm" );
            MenuStack.Push( typeof( UserInterface.Menus.Challenge.Challenge ) );
            hudComponent?.DispatchSocialHubPushMenu();
        }

        /// <summary>
        /// With a current challenge, its redirect path goes to the HUD; otherwise the challenge
        /// list opens.
        /// </summary>
        private void ChallengeLinkTouchEndHandler( object sender, TouchEventArgs touchEvent )
        {
            Root.GetBridge<SoundBridge>().PlaySFX( "sfx_ui_item_select" );

            if (_currentChallengeVO != null)
            {
                string redirectPath = _challengeBridge.GetMissionRedirection(_currentChallengeVO);

                hudComponent.OnPressSocialHUBFeature(redirectPath);

            }
            else
            {
                hudComponent?.DispatchSocialHubPushMenu();
                MenuStack.Push(typeof(UserInterface.Menus.Challenge.Challenge));
            }
        }

        /// <summary>
        /// Claims only a completed, unclaimed challenge outside a tutorial. The throbber
        /// transaction is tied to the claim button and ended in OnClaimChallengeRewardHandler.
        /// </summary>
        private void ChallengeClaimTouchEndHandler( object sender, TouchEventArgs touchEvent )
        {
            if ( _unclaimedChallengeVO.IsCompleted && !_unclaimedChallengeVO.IsClaimed && !TutorialBridgeRef.IsTutorialRunning )
            {
                Root.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionBegin( "MainChallengeClaim", btn_challenge.ClaimButton, true );
                Root.GetBridge<ChallengeBridge>().ClaimReward( _unclaimedChallengeVO, OnClaimChallengeRewardHandler );
            }
        }

        /// <summary>
        /// Any response, null or with any status, reaches the TransactionEnd at the end, except
        /// when the menu has already left the root or stage.
        /// </summary>
        private void OnClaimChallengeRewardHandler( UserInterfaceRequestResponse response )
        {
            if ( Root == null || Stage == null ) return;

            if ( response == null )
            {
                Root.UnknownAlert();
            }
            else if ( response.Status == UserInterfaceRequestResponse.RequestStatus.Timeout )
            {
                Root.TimeoutAlert();
            }
            else if ( response.Status == UserInterfaceRequestResponse.RequestStatus.OK )
            {
                // On success the challenge is marked claimed locally and its full reward list is
                // shown.
                if ( _unclaimedChallengeVO != null )
                {
                    _unclaimedChallengeVO.IsClaimed = true;
                    hudComponent?.DispatchSocialHubPushMenu();
                    RewardsParams rewardParam = new RewardsParams( _unclaimedChallengeVO.Rewards );
                    MenuStack.Push( typeof( Rewards ), rewardParam );
                    btn_challenge.RemovePulse();
                }
            }
            else
            {
                Root.UnknownAlert();
            }

            Root.GetControl<UserInterface.Controls.Throbber.Throbber>()?.TransactionEnd( "MainChallengeClaim" );
        }

        private void CheatBtnTouchEndHandler( object sender, TouchEventArgs touchEvent )
        {
            hudComponent?.DispatchSocialHubPushMenu();
            MenuStack.Push( typeof( UserInterface.Menus.Debug.Cheat.Cheat ) );
        }

        /// <summary>
        /// Builds tab item itemIndex from the parallel arrays. Items are stacked 124 px apart: item
        /// 3 sits at Y 372.
        /// </summary>
        private DisplayObject TabBtnCreateItemHandler( Int32 itemIndex, Object[] args )
        {
            MainTabButton tabBtn = new MainTabButton( tabIconUriArr [itemIndex] )
            {
                Name = "btn_tab" + itemIndex,
                TabIndex = tabIndexArr [itemIndex],
            };
            tabBtn.AssetRedDot.SetType( redDotTypes [itemIndex] );
            tabBtn.Y = itemIndex * 124;
            // Touch bounds are set to a 110x110 square starting 10 px up-left of the button's
            // origin.
            tabBtn.ResetBound( new Rectangle( -10, -10, 110, 110 ) );
            return tabBtn;
        }

        /// <summary>
        /// Handles room interactions reported as a string. Requests are ignored unless the hub is
        /// on top and no generic alert is showing.
        /// </summary>
        private void SocialHUBRequestMenuHandler( Object sender, String e )
        {
            if ( MenuStack.Top is SocialHub == false )
                return;

            if ( Root.GetControl<UserInterface.Controls.GenericAlert.GenericAlert>().Visible == true )
                return;

            // Multi-word requests are "friend <fedId> [name]", "shop <category> <itemId>" and
            // "summoning_room <tab> [item]". The friend case returns at once; the others fall
            // through to the single-word switch below.
            var tempList = e.Split( ' ' );
            if ( tempList.Length > 1 )
            {
                if ( tempList [0] == "friend" )
                {
                    ShowPlayerProfile( tempList [1], tempList.Length > 2 ? tempList [2] : null );
                    return;
                }
                else if ( tempList [0] == "shop" )
                {
                    var shopBridge = Root.GetBridge<ShopBridge>();

                    shopBridge.Refresh();
                    // Both the category and the item index are resolved from the shop bridge after
                    // its refresh.
                    Root.MenuStack.Push( typeof( UserInterface.Menus.Shop.ShopView ), new Dictionary<string, object>() {
                            { "tabIndex" , shopBridge.GetCategoryIndex( tempList[1] )  },
                            { "tabItem" , shopBridge.GetItemIndexById(shopBridge.GetCategoryIndex( tempList[1]) ,tempList[2] ) }
                        } );
                    Root.GetBridge<SoundBridge>().PlaySFX( "sfx_ui_confirm" );
                }
                else if ( tempList [0] == "summoning_room" )
                {
                    Root.GetBridge<SoundBridge>().PlaySFX( "sfx_ui_confirm" );
                    // With an item, the Gacha menu gets it as "tabItem"; without one it gets
                    // "notTriggerTutorial" set to "True".
                    Root.MenuStack.Push( typeof( UserInterface.Menus.Gacha.Gacha ), new Dictionary<string, object>() {
                            { "tabIndex" , tempList[1] },
                            { tempList.Length > 2 ? "tabItem" : "notTriggerTutorial" , tempList.Length > 2 ? tempList[2] : bool.TrueString },
                        } );
                }
            }

            // The switch matches the whole string, so only single-word requests reach a case;
            // multi-word ones have already been handled above.
            btn_move.ReleaseHandle();
            switch ( e )
            {
                case "arrived":
                    // "arrived": without a current challenge the list opens; otherwise the bridge
                    // redirects to that challenge's mission.
                    if ( _currentChallengeVO == null )
                        MenuStack.Push( typeof( UserInterface.Menus.Challenge.Challenge ) );
                    else
                        _challengeBridge.MissionRedirection( _currentChallengeVO );
                    break;
                case "bar":
                    Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
                    MenuStack.Push(typeof(UserInterface.Menus.Social.Social));
                    break;

                case "adventure_table":
                    Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
                    MenuStack.Push(typeof(UserInterface.Menus.SOLO.SoloModes));
                    // SoloModes is pushed under Adventure, so leaving Adventure lands on the solo
                    // mode list.
                    MenuStack.Push( typeof( UserInterface.Menus.SOLO.Adventure.Adventure ) );
                    break;

                case "shop":
                    Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
                    MenuStack.Push( typeof( UserInterface.Menus.Shop.ShopView ) );
                    break;

                case "summoning_room":
                    Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
                    MenuStack.Push( typeof( UserInterface.Menus.Gacha.Gacha ) );
                    break;

                case "esport_podiums":
                    Root.GetBridge<SoundBridge>().PlaySFX( "sfx_ui_confirm" );
                    MenuStack.Push( typeof( UserInterface.Menus.Leaderboards.Leaderboards ) );
                    break;
                case "pvp_table":
                    Root.GetBridge<SoundBridge>().PlaySFX( "sfx_ui_confirm" );
                    MenuStack.Push( typeof( UserInterface.Menus.MOBA.MobaModeSelection ) );
                    break;
            }
        }

        /// <summary>
        /// Only the fed id is passed on; name is not used.
        /// </summary>
        private void ShowPlayerProfile(string fedId, string name)
        {
            Root.GetBridge<PlayerProfileBridge>().ShowPlayerProfile(fedId);
        }

        /// <summary>
        /// Chest labels from the HUD. ScreenPosition is in 0–1 screen units scaled by the stage
        /// size: (0.5, 0.25) on a 1920x1080 stage gives (960, 270) before conversion into holder
        /// space.
        /// </summary>
        private void SocialHUBChestStatusHandler( Object sender, HudComponent.SocialHUBChestStatusEventArgs e )
        {
            if ( e.Status == HudComponent.SocialHUBChestStatusEventArgs.ChestStatus.Waiting )
            {
                // A floating collect label for the same chest follows the chest's new position.
                if ( _collectTextByID.ContainsKey( e.ID ) )
                {
                    var test = mc_debugTextHolder.GlobalToLocal( e.ScreenPosition * new Vector2( Stage.StageWidth, Stage.StageHeight ) );
                    _collectPositionByID [_collectTextByID [e.ID]] = test;
                }

                TextBase tf_timer;

                if ( !_waitingTimerByID.TryGetValue( e.ID, out tf_timer ) )
                {
                    tf_timer = new TextBase();
                    tf_timer.Name = "tf_timer" + e.ID.ToString();
                    tf_timer.Width = 400;
                    tf_timer.AntiSpillType = AntiSpillType.Off;
                    tf_timer.Multiline = true;
                    tf_timer.FontSize = 35;
                    tf_timer.TextColor = 0xCADEFE;

                    tf_timer.UseDefaultShadow = true;
                    mc_debugTextHolder.AddChild( tf_timer );
                    _waitingTimerByID.Add( e.ID, tf_timer );
                }
                tf_timer.Text = TextUtilities.FormatTime( e.RemainingTime, true );
                var location = mc_debugTextHolder.GlobalToLocal( e.ScreenPosition * new Vector2( Stage.StageWidth, Stage.StageHeight ) );
                // The 400 px label is shifted left by 200 so it centres on the chest.
                tf_timer.X = location.X - 200;
                tf_timer.Y = location.Y;
            }
            else if ( e.Status == HudComponent.SocialHUBChestStatusEventArgs.ChestStatus.Collect )
            {
                // Each Collect event creates a new label; Add requires that no label for this id
                // is still floating, and the completion callback removes it after 2000 ms.
                TextBase tf_collect = new TextBase();
                tf_collect.Name = "tf_collect" + e.ID.ToString();
                tf_collect.Width = 400;
                tf_collect.AntiSpillType = AntiSpillType.Off;
                tf_collect.Multiline = true;
                tf_collect.FontSize = 60;
                // 0x65FA23 for the "Hard" currency id, 0xFFCB18 for any other.
                tf_collect.TextColor = ( uint ) ( string.Equals( e.CurrencyID, "Hard" ) ? 0x65FA23 : 0xFFCB18 );

                tf_collect.UseDefaultShadow = true;
                mc_debugTextHolder.AddChild( tf_collect );
                tf_collect.Text = "+ " + e.Amount.ToString();

                var location = mc_debugTextHolder.GlobalToLocal( e.ScreenPosition * new Vector2( Stage.StageWidth, Stage.StageHeight ) );

                _collectTextByID.Add( e.ID, tf_collect );
                _collectPositionByID.Add( tf_collect, location );

                tf_collect.X = location.X - 200;
                tf_collect.Y = location.Y - 100;
                tf_collect.Alpha = 1.0f;

                var callBack = new TweenDelegate( ( tween, param ) =>
                    {
                        // Completion receives the chest id through OnCompleteParams and removes
                        // the label and both dictionary entries.
                        mc_debugTextHolder.RemoveChild( _collectTextByID [param] );
                        _collectPositionByID.Remove( _collectTextByID [param] );
                        _collectTextByID.Remove( param );
                    } );
                var update = new TweenDelegate( ( tween, param ) =>
                    {
                        tween.Target.X = _collectPositionByID [( TextBase ) tween.Target].X - 200;
                        // The label rises as it fades: Y = anchor - 100 - (1 - alpha) * 250. At
                        // alpha 0.6 that is 200 above the anchor, at alpha 0 it is 350 above.
                        tween.Target.Y = _collectPositionByID [( TextBase ) tween.Target].Y - ( 1 - tween.Target.Alpha ) * 250 - 100;
                    } );
                TweenMax.To(
                    tf_collect,
                    2000,
                    new
                    {
                        Alpha = 0,
                        OnComplete = callBack,
                        OnCompleteParams = e.ID,
                        OnUpdate = update,
                        OnCompleteTarget = this
                    }
                );

            }
            else if ( e.Status == HudComponent.SocialHUBChestStatusEventArgs.ChestStatus.NotReady )
            {
                // A chest that is not ready loses its countdown label, if one exists.
                TextBase tf_timer;

                if ( _waitingTimerByID.TryGetValue( e.ID, out tf_timer ) )
                {
                    mc_debugTextHolder.RemoveChild( tf_timer );
                    _waitingTimerByID.Remove( e.ID );
                }
            }
        }

        /// <summary>
        /// Shows the latest regular chat message in the ticker for Standard profiles only,
        /// truncated to fit.
        /// </summary>
        private void OnChatHandler( ChatBridge sender, ChatMessageVO message )
        {
            if ( _chatBridge.Profile.MyLegalProfile != PlayerProfileComponent.LegalProfile.Standard )
                return;

            if ( message.ChatType != ChatType.RegularChat )
                return;

            string username = message.OriginalSenderName;
            string message2 = message.OriginalMessage;

            tf_chat.Text = message2;

            string player_message = tf_chat.PlainText;
            string extension = "...";
            bool isEllipsized = false;

            // Drops the last 3 plain-text characters per pass while the rendered width exceeds 580
            // px, at most 500 passes. Replacing inside tf_chat.Text keeps any markup around the
            // plain text.
            for ( int i = 0 ; i < 500 && tf_chat.TextWidth > 580 ; ++i )
            {
                string working_message = tf_chat.PlainText;

                player_message = working_message.Substring( 0, working_message.Length - 3);

                tf_chat.Text = tf_chat.Text.Replace( working_message, player_message );

                isEllipsized = true;
            }

            // "..." is appended only if truncation happened; the font encoding runs on the final
            // string.
            player_message = LocalizationManager.ApplyFontAsLengthEncode( player_message + ( isEllipsized ? extension : "" ) );
            player_message = player_message.Replace( "face='LatinTitle'", "face='LatinRegular'" );

            // The sender name is wrapped in a colour tag; 0xA1BFFE formatted with "X6" gives
            // "A1BFFE".
            username = LocalizationManager.ApplyFontAsLengthEncode( string.Format( "<Font color='#{0}'> {1}: </Font>", 0xA1BFFE.ToString( "X6" ), username ) );

            tf_chat.Text = player_message;
            tf_username.Text = username;
            // The message starts 5 px after the rendered username, so longer names push it right.
            tf_chat.X = tf_username.X + tf_username.TextWidth + 5;

            mc_chatHolder.Alpha = 0;
            mc_chatHolder.Visible = true;
            mc_chatFrame.Alpha = 0;

            TweenDelegate onchatComplete = new TweenDelegate( ( tween, param ) =>
            {
                mc_chatHolder.Visible = false;
                // After the fade-out the chat button's hit area shrinks back to 92 px wide.
                btn_chat.HitRect = new Rectangle( btn_chat.LocalBounds.X, btn_chat.LocalBounds.X, 92, btn_chat.LocalBounds.Height );
            } );
            if ( tween_chat != null ) tween_chat.Kill();
            tween_chat = null;
            // While the ticker shows, the button's hit area widens to 880 px, so tapping the
            // message opens chat.
            btn_chat.HitRect = new Rectangle( btn_chat.LocalBounds.X, btn_chat.LocalBounds.X, 880, btn_chat.LocalBounds.Height );
            // 1500 ms fade-in, then after a 1500 ms delay one yoyo repeat fades it out; the holder
            // is hidden about 4.5 s after the message arrives.
            tween_chat = TweenMax.To(
                 mc_chatHolder,
                 1500,
                 new { RepeatDelay = 1500, Alpha = 1, Repeat = 1, UseYoyo = true, OnComplete = onchatComplete }
            );
            TweenMax.To(
                 mc_chatFrame,
                 1500,
                 new { RepeatDelay = 1500, Alpha = 1, Repeat = 1, UseYoyo = true }
            );
        }

        /// <summary>
        /// Handler for btn_chat: opens the full chat menu.
        /// </summary>
        private void TouchEndHandler( object sender, TouchEventArgs touchEvent )
        {
            hudComponent?.DispatchSocialHubPushMenu();
            Root.MenuStack.Push( typeof( UserInterface.Menus.Chat.Chat ) );
        }

        /// <summary>
        /// Creates a podium name plate on first sight of an id (1000 ms fade-in) and moves it on
        /// every call. Returns true in every case.
        /// </summary>
        private bool UpdateSocialHUBLeaderboardHandler( Object id, String playerName, Vector2 screenPosition )
        {
            Sprite nameContainer;
            if ( !_podiumNameById.TryGetValue( id, out nameContainer ) )
            {
                nameContainer = new Sprite();
                nameContainer.Name = "name_" + id.ToString();
                nameContainer.Alpha = 0;

                TweenMax.To(
                    nameContainer,
                    1000,
                    new
                    {
                        Alpha = 1,
                        OnCompleteTarget = this
                    }
                );

                BitmapBase background = new BitmapBase( UserInterface.Assets.menuSocialHub.socialHub_frame_text );
                background.Name = "textBackground";
                nameContainer.AddChild( background );

                TextBase tf_name = new TextBase();
                tf_name.Name = "tf_name" + id.ToString();
                tf_name.Width = 400;
                tf_name.AntiSpillType = AntiSpillType.Off;
                tf_name.Multiline = false;
                tf_name.FontSize = 55;
                tf_name.TextColor = 0x00CCFF;

                tf_name.UseDefaultShadow = true;
                tf_name.Text = playerName;

                nameContainer.AddChild( tf_name );

                // Background is 50 px wider than the text and centred under it: a 200 px text
                // gives width 250 at X = (400 - 200) / 2 - 25 = 75, spanning 75 to 325 around the
                // label centre 200.
                background.Width = tf_name.TextWidth + 50;
                background.Height = tf_name.TextHeight;
                background.X = ( tf_name.Width - tf_name.TextWidth ) / 2 - 25;
                background.Y = -30;

                mc_debugTextHolder.AddChild( nameContainer );
                _podiumNameById.Add( id, nameContainer );
            }

            // Same conversion as the chest labels; the plate is shifted 200 left and 40 up.
            var location = mc_debugTextHolder.GlobalToLocal( screenPosition * new Vector2( Stage.StageWidth, Stage.StageHeight ) );
            nameContainer.X = location.X - 200;
            nameContainer.Y = location.Y - 40;


            return true;
        }

        private void RemoveSocialHUBLeaderboardhandler( Object id )
        {
            Sprite nameContainer;
            if ( _podiumNameById.TryGetValue( id, out nameContainer ) )
            {
                mc_debugTextHolder.RemoveChild( nameContainer );
                _podiumNameById.Remove( id );
            }
        }

        /// <summary>
        /// Taps during a transition, or in the corner near the joystick origin (local X below 200
        /// and Y above -200), are ignored. Other taps are sent to the gamepad as a released screen
        /// touch.
        /// </summary>
        private void JoysticTapHandler( object sender, TouchEventArgs touchEvent )
        {
            if ( _isInTransition || ( touchEvent.LocalPos.X < 200 && touchEvent.LocalPos.Y > -200 ) )
                return;

            btn_move.ReleaseHandle();
            // Stage position is divided by stage size: (960, 540) on 1920x1080 gives (0.5, 0.5).
            _gamepadComponent.ScreenTouch( touchEvent.StagePos / Stage.StageSize, false );
            return;
        }

        private void MoveJoystickMoveHandler( object sender, JoystickEventArgs e )
        {
            _gamepadComponent.UpdateJoystickButton( e.Ratio, e.IsDragging );
        }

        /// <summary>
        /// Re-lays out the controls after a stage resize; the joystick anchor box uses the same
        /// formula as Init.
        /// </summary>
        protected void StageResizedHandler( object sender, EventArgs e )
        {
            Root.UpdateLayoutByRequest();
            if ( Visible )
                Root.GetControl<FreemiumBar>().Anchor( Control.VAnchorType.Top, 0 );

            Rectangle tempAnchorBounds;
            tempAnchorBounds = new Rectangle();
            tempAnchorBounds.Width = ( int ) ( Global.Master.Width * 0.33f );
            tempAnchorBounds.Height = ( int ) ( Global.Master.Height - 370.0f );
            tempAnchorBounds.X = tempAnchorBounds.Width * -0.3f;
            tempAnchorBounds.Y = tempAnchorBounds.Height * -0.75f;
            btn_move.AnchorBounds = tempAnchorBounds;
            btn_move.Anchor( Control.HAnchorType.Left, 0.0f );
            btn_move.Anchor( Control.VAnchorType.Bottom, 0.0f );
            btn_cheat.X = Global.Master.Width - btn_challenge.Width + 50;
            btn_cheat.Anchor( Control.VAnchorType.Bottom, 250.0f );
            btn_chat.Anchor( Control.VAnchorType.Top, 145f );
            mc_leaderBoardTitleHolder.Y = btn_chat.Y + 60;
            btn_promo.X = Global.Master.Width - btn_promo.Width - 32;
            btn_promo.Anchor( Control.VAnchorType.Top, 140 );
            // Bottom buttons are placed from the screen centre: with a 1920 width they land at
            // 786, 970, 1154 and 1338.
            btn_mission.X = ( Global.Master.Width * 0.5f ) - 174;
            btn_mission.Anchor(Control.VAnchorType.Bottom, 14 + ( Root.IsDeviceIphoneX ? 25 : 0 ) );
            btn_champions.X = ( Global.Master.Width * 0.5f ) + 10;

            btn_champions.Anchor( Control.VAnchorType.Bottom,  14 + ( Root.IsDeviceIphoneX ? 25 : 0 ) );

            btn_summons.X = ( Global.Master.Width * 0.5f ) + 194;

            btn_summons.Anchor( Control.VAnchorType.Bottom,  14 + ( Root.IsDeviceIphoneX ? 25 : 0 ) );

            btn_shop.X = ( Global.Master.Width * 0.5f ) + 378;

            btn_shop.Anchor( Control.VAnchorType.Bottom,  14 + ( Root.IsDeviceIphoneX ? 25 : 0 ) );

            btn_solo.X = 1927;
            btn_solo.Anchor( Control.VAnchorType.Bottom, 30 );
            btn_moba.X = 1715;
            btn_moba.Anchor( Control.VAnchorType.Bottom, 30 );

            btn_debug.X = Global.Master.Width - btn_debug.Width - 30;
            btn_debug.Anchor( Control.VAnchorType.Top, 380.0f );
            btn_main.X = Global.Master.Width - btn_main.Width - 200;
            btn_main.Anchor( Control.VAnchorType.Top, 380.0f );

            list_tabs.Anchor(Control.VAnchorType.Top, 143);
            leftFrame.Y = list_tabs.Y - 44;
            btn_challenge.Y = list_tabs.Y;
        }

        /// <summary>
        /// Back key: during a multiplayer queue (QueueStart through MatchStart) it cancels the
        /// queue; otherwise it asks for exit confirmation.
        /// </summary>
        public override void OnBackKeyPress()
        {
            if ( Root.GetBridge<MobaBridge>().CurrentMobaState >= MobaStates.QueueStart && Root.GetBridge<MobaBridge>().CurrentMobaState <= MobaStates.MatchStart )
            {
                Root.GetBridge<MobaBridge>()?.CancelQueueRequest();
            }
            else
            {
                Root.GetControl<GenericAlert>().Alert(
                    "android.STR_EXIT_GAME_AND",
                    "android.EXIT_CONFIRMATION_AND",
                    "menu.common_btn_ok",
                    "menu.common_btn_cancel",
                    PopUpConfirmationHandler,
                    true
                );
            }
        }

        private void PopUpConfirmationHandler( object sender, PopUpAnswer args )
        {
            // Only the Confirm answer exits; any other answer leaves the app running.
            if ( args.Action == PopUpAnswer.PopUpAction.Confirm )
            {
                MenuManager.ExitAppAndroid();
            }
        }


        #endregion

        #region temp button event handler

        /// <summary>
        /// Only touches on bare stage, not on a control, start a drag, and none during transitions.
        /// Move and end listeners are attached only for the tracked touch's lifetime.
        /// </summary>
        private void StageTouchBeginHandler( object sender, TouchEventArgs touchEvent )
        {
            if ( ( ( Event )touchEvent ).Target != Stage || _isInTransition )
                return;

            _touchMoveTouchID = touchEvent.TouchID;
            Stage.TouchMove += StageTouchMoveHandler;
            Stage.TouchEnd += StageTouchEndHandler;

            // A true flag marks the touch as held; StageTouchEndHandler sends false at the release
            // point.
            _gamepadComponent.ScreenTouch( touchEvent.StagePos / Stage.StageSize, true );
        }

        private void StageTouchMoveHandler( object sender, TouchEventArgs touchEvent )
        {
            if ( _touchMoveTouchID != touchEvent.TouchID )
                return;

            _gamepadComponent.ScreenTouch( touchEvent.StagePos / Stage.StageSize, true );
        }

        private void StageTouchEndHandler( object sender, TouchEventArgs touchEvent )
        {
            // Touches other than the tracked one are ignored, so the listeners stay attached until
            // that touch ends.
            if ( _touchMoveTouchID != touchEvent.TouchID )
                return;

            _touchMoveTouchID = -1;
            Stage.TouchMove -= StageTouchMoveHandler;
            Stage.TouchEnd -= StageTouchEndHandler;

            _gamepadComponent.ScreenTouch( touchEvent.StagePos / Stage.StageSize, false );
        }

        private void TransitionBeginHandler( object sender, HudComponent.SkipTransitionEventArgs e )
        {
            // TransitionID is stored from the event before visibility is recalculated.
            _isInTransition = true;
            TransitionID = e.TransitionID;
            SetInterfaceVisibility();
        }

        private void TransitionEndHandler( object sender, EventArgs e )
        {
            _isInTransition = false;
            SetInterfaceVisibility();
        }

        /// <summary>
        /// Creates a label per id on first use and moves it on every call, using the same screen
        /// scaling and 200 px centring as the chest labels. Returns true in every case.
        /// </summary>
        private bool UpdateDebugTextHandler( String id, String text, Vector2 screenPosition, Color textColor, Int32 fontSize, Boolean glow )
        {
            TextBase tf_temp;

            if ( !_debugTextByID.TryGetValue( id, out tf_temp ) )
            {
                tf_temp = new TextBase();
                tf_temp.Name = "debugText_" + id;
                tf_temp.Width = 400;
                tf_temp.AntiSpillType = AntiSpillType.Off;
                tf_temp.Multiline = true;
                mc_debugTextHolder.AddChild( tf_temp );

                _debugTextByID.Add( id, tf_temp );
            }

            UInt32 temp_TextColor = textColor.ToColor32().ToARGB();

            // Font, colour and text are reassigned only when one of them differs from the label's
            // current values.
            if ( tf_temp.FontSize != fontSize || tf_temp.TextColor != temp_TextColor || tf_temp.Text != text )
            {
                tf_temp.FontSize = fontSize;
                tf_temp.TextColor = textColor.ToColor32().ToARGB();
                tf_temp.Text = LocalizationManager.ApplyIdealFont( text );
            }

            screenPosition = mc_debugTextHolder.GlobalToLocal( screenPosition * new Vector2( Stage.StageWidth, Stage.StageHeight ) );
            tf_temp.X = screenPosition.X - 200;
            tf_temp.Y = screenPosition.Y;

            return true;
        }

        /// <summary>
        /// Unknown ids are ignored.
        /// </summary>
        private void RemoveDebugTextHandler( String id )
        {
            TextBase tf_temp;

            if ( _debugTextByID.TryGetValue( id, out tf_temp ) )
            {
                mc_debugTextHolder.RemoveChild( tf_temp );
                _debugTextByID.Remove( id );
            }
        }

        private void ControlChangeEventHandler( object sender, ControlChangeEventArgs e )
        {
            // Mirrors SetInterfaceVisibility's Combo rule when the control mode changes.
            btn_move.Visible = e.ControlMode != ControlModeManager.ControlMode.Combo;
        }

        private void DebugTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.PushDebugMenu();
        }

        #endregion

        #region Menus specific events  
        /// <summary>
        /// Releases the joystick when the app loses focus, if the hub or a Chat menu is on top.
        /// </summary>
        private void AppFocusLostHandler()
        {
            if ( MenuStack.Top != this && !( MenuStack.Top is Chat.Chat ) )
                return;

            btn_move.ReleaseHandle();
        }

        /// <summary>
        /// The cached failsafe flag makes the next not-first-focus pass of InitializeMainMenu skip
        /// the CRM section and interstitial. The InitializeMainMenu call here stops after the
        /// enter-view dispatch, because the tutorial is now running.
        /// </summary>
        private void TutorialStartedHandler( object sender, UITutorialEventArgs args )
        {
            Root.SetCachedData( "HackTutorialFailsafe_FirstLogin", true );
            InitializeMainMenu();
            SetMinimizedChatVisibility();
        }

        private void ScreenFadeHandler(object sender, Game.HudComponent.FadeInFadeOutEventArgs e)
        {
            // Any earlier overlay is removed so only one fade rectangle exists.
            if(mc_fade != null) RemoveChild(mc_fade);

            // The rectangle covers the whole stage in this menu's coordinates, in the event
            // colour.
            mc_fade = Draw.DrawRectangle(GlobalToLocal(Stage.StageRect), (e.Color).ToColor32().ToARGB());
            mc_fade.Name = "mc_fade";
            // FadeIn starts opaque and fades to clear; otherwise it starts clear and fades to
            // opaque. Duration is in seconds: 0.5 becomes 500 ms.
            mc_fade.Alpha = e.FadeIn ? 1 : 0;
            // The hit area is moved far off screen and mouse input is off, so the overlay never
            // catches touches.
            mc_fade.HitRect = new Rectangle(-2000, -2000, 10, 10);
            mc_fade.MouseEnabled = false;
            AddChild(mc_fade);

            TweenDelegate clb = FadeCompleteHandler; 

            _fadeTween = TweenMax.To(this.mc_fade, (int)(e.Duration * 1000f), new{ Alpha = 1 - mc_fade.Alpha, OnComplete = clb, OnCompleteParams = e.EndCallback});
        }
        
        /// <summary>
        /// Runs the event's end callback when it is an Action, then removes the overlay only if it
        /// ended fully transparent; an opaque overlay stays until the next fade replaces it.
        /// </summary>
        private void FadeCompleteHandler (ITween tween, Object param)
        {
            _fadeTween = null;

            if(param != null && param is Action)
            {
                (param as Action).Invoke();
            } 

            if(mc_fade != null && mc_fade.Alpha == 0)
            {
                RemoveChild( mc_fade );
                mc_fade = null;
            }
        }

        #endregion

        /// <summary>
        /// Level 0 writes this class's field for the token; higher levels go to the base class with
        /// the level decreased by one. An unknown token throws FastAccessException.
        /// </summary>
        void IFastAccess.SetFastValue( int token, int level, object value )
        {
            if ( level != 0 )
            {
                base.__n93c51a8a61f0a7dde6eca4fe( token, level - 1, value );
            }
            else
            {
                switch ( token )
                {
                    case 1 :
                        tween_chat = ( TweenMax )value;
                        break;
                    case 2 :
                        _fadeTween = ( TweenMax )value;
                        break;
                    case 3 :
                        _shopBridge = ( ShopBridge )value;
                        break;
                    case 4 :
                        _currentChallengeVO = ( ChallengeItemVO )value;
                        break;
                    case 5 :
                        _challengeBridge = ( ChallengeBridge )value;
                        break;
                    case 6 :
                        _unclaimedChallengeVO = ( ChallengeItemVO )value;
                        break;
                    case 7 :
                        _gachaBridge = ( GachaBridge )value;
                        break;
                    case 8 :
                        _inventoryBridge = ( InventoryBridge )value;
                        break;
                    case 9 :
                        _inboxBridge = ( InboxBridge )value;
                        break;
                    case 10 :
                        _questBridge = ( QuestBridge )value;
                        break;
                    case 11 :
                        _chatBridge = ( ChatBridge )value;
                        break;
                    case 12 :
                        _controlModeManager = ( ControlModeManager )value;
                        break;
                    case 13 :
                        _gamepadComponent = ( HudGamepadComponent )value;
                        break;
                    case 14 :
                        socialHubRoomComponent = ( SocialHUBRoomComponent )value;
                        break;
                    case 15 :
                        _isInTransition = ( Boolean )value;
                        break;
                    case 16 :
                        list_characters = ( List<CharacterComponent> )value;
                        break;
                    case 17 :
                        hudComponent = ( HudComponent )value;
                        break;
                    case 18 :
                        notificationComponent = ( GameNotificationComponent )value;
                        break;
                    case 19 :
                        _waitingTimerByID = ( Dictionary<object, TextBase> )value;
                        break;
                    case 20 :
                        _collectTextByID = ( Dictionary<object, TextBase> )value;
                        break;
                    case 21 :
                        _collectPositionByID = ( Dictionary<TextBase, Vector2> )value;
                        break;
                    case 22 :
                        _podiumNameById = ( Dictionary<object, Sprite> )value;
                        break;
                    case 23 :
                        _pendingMenus = ( List<System.Type> )value;
                        break;
                    case 24 :
                        _debugTextByID = ( Dictionary<string, TextBase> )value;
                        break;
                    case 25 :
                        _touchMoveTouchID = ( Int32 )value;
                        break;
                    case 26 :
                        mc_fade = ( Sprite )value;
                        break;
                    case 27 :
                        btn_main = ( PlaceholderButton )value;
                        break;
                    case 28 :
                        leftFrame = ( BitmapBase )value;
                        break;
                    case 29 :
                        list_tabs = ( ListBase )value;
                        break;
                    case 30 :
                        btn_champions = ( SocialHubRoundButton )value;
                        break;
                    case 31 :
                        btn_summons = ( SocialHubRoundButton )value;
                        break;
                    case 32 :
                        btn_mission = ( SocialHubRoundButton )value;
                        break;
                    case 33 :
                        btn_shop = ( SocialHubRoundButton )value;
                        break;
                    case 34 :
                        btn_solo = ( SocialHubRoundButton )value;
                        break;
                    case 35 :
                        btn_moba = ( SocialHubRoundButton )value;
                        break;
                    case 36 :
                        btn_challenge = ( SocialHubChallengeButton )value;
                        break;
                    case 37 :
                        btn_promo = ( SocialHubPromoButton )value;
                        break;
                    case 38 :
                        mc_incentivizedBoost = ( SocialHubIncentivizedBoost )value;
                        break;
                    case 39 :
                        btn_cheat = ( SimpleButton )value;
                        break;
                    case 40 :
                        btn_chat = ( SimpleButton )value;
                        break;
                    case 41 :
                        mc_chatHolder = ( Sprite )value;
                        break;
                    case 42 :
                        tf_chat = ( TextBase )value;
                        break;
                    case 43 :
                        tf_username = ( TextBase )value;
                        break;
                    case 44 :
                        mc_chatFrame = ( Sprite )value;
                        break;
                    case 45 :
                        mc_debugTextHolder = ( Sprite )value;
                        break;
                    case 46 :
                        btn_debug = ( PlaceholderButton )value;
                        break;
                    case 47 :
                        btn_move = ( HUDJoystickButton )value;
                        break;
                    case 48 :
                        tf_leaderBoardName = ( TextBase )value;
                        break;
                    case 49 :
                        mc_leaderBoardTitleHolder = ( Sprite )value;
                        break;
                    case 50 :
                        TransitionID = ( String )value;
                        break;
                    case 51 :
                        // Setting this token runs UpdateBitmapData through the property setter,
                        // which adds sprites to the menu.
                        debugBitmapData = ( Boolean )value;
                        break;
                    default :
                        throw new FastAccessException( token );
                }
            }
        }

        /// <summary>
        /// Reads the field for the token with the same level rule as SetFastValue. Token 51 always
        /// returns true.
        /// </summary>
        object IFastAccess.GetFastValue( int token, int level )
        {
            object result;
            if ( level != 0 )
            {
                result = base.__n7e112281d370f3d69a0cd4d1( token, level - 1 );
            }
            else
            {
                switch ( token )
                {
                    case 1 :
                        result = tween_chat;
                        break;
                    case 2 :
                        result = _fadeTween;
                        break;
                    case 3 :
                        result = _shopBridge;
                        break;
                    case 4 :
                        result = _currentChallengeVO;
                        break;
                    case 5 :
                        result = _challengeBridge;
                        break;
                    case 6 :
                        result = _unclaimedChallengeVO;
                        break;
                    case 7 :
                        result = _gachaBridge;
                        break;
                    case 8 :
                        result = _inventoryBridge;
                        break;
                    case 9 :
                        result = _inboxBridge;
                        break;
                    case 10 :
                        result = _questBridge;
                        break;
                    case 11 :
                        result = _chatBridge;
                        break;
                    case 12 :
                        result = _controlModeManager;
                        break;
                    case 13 :
                        result = _gamepadComponent;
                        break;
                    case 14 :
                        result = socialHubRoomComponent;
                        break;
                    case 15 :
                        result = _isInTransition;
                        break;
                    case 16 :
                        result = list_characters;
                        break;
                    case 17 :
                        result = hudComponent;
                        break;
                    case 18 :
                        result = notificationComponent;
                        break;
                    case 19 :
                        result = _waitingTimerByID;
                        break;
                    case 20 :
                        result = _collectTextByID;
                        break;
                    case 21 :
                        result = _collectPositionByID;
                        break;
                    case 22 :
                        result = _podiumNameById;
                        break;
                    case 23 :
                        result = _pendingMenus;
                        break;
                    case 24 :
                        result = _debugTextByID;
                        break;
                    case 25 :
                        result = _touchMoveTouchID;
                        break;
                    case 26 :
                        result = mc_fade;
                        break;
                    case 27 :
                        result = btn_main;
                        break;
                    case 28 :
                        result = leftFrame;
                        break;
                    case 29 :
                        result = list_tabs;
                        break;
                    case 30 :
                        result = btn_champions;
                        break;
                    case 31 :
                        result = btn_summons;
                        break;
                    case 32 :
                        result = btn_mission;
                        break;
                    case 33 :
                        result = btn_shop;
                        break;
                    case 34 :
                        result = btn_solo;
                        break;
                    case 35 :
                        result = btn_moba;
                        break;
                    case 36 :
                        result = btn_challenge;
                        break;
                    case 37 :
                        result = btn_promo;
                        break;
                    case 38 :
                        result = mc_incentivizedBoost;
                        break;
                    case 39 :
                        result = btn_cheat;
                        break;
                    case 40 :
                        result = btn_chat;
                        break;
                    case 41 :
                        result = mc_chatHolder;
                        break;
                    case 42 :
                        result = tf_chat;
                        break;
                    case 43 :
                        result = tf_username;
                        break;
                    case 44 :
                        result = mc_chatFrame;
                        break;
                    case 45 :
                        result = mc_debugTextHolder;
                        break;
                    case 46 :
                        result = btn_debug;
                        break;
                    case 47 :
                        result = btn_move;
                        break;
                    case 48 :
                        result = tf_leaderBoardName;
                        break;
                    case 49 :
                        result = mc_leaderBoardTitleHolder;
                        break;
                    case 50 :
                        result = TransitionID;
                        break;
                    case 51 :
                        result = debugBitmapData;
                        break;
                    default :
                        throw new FastAccessException( token );
                }
            }
            return result;
        }

        /// <summary>
        /// Looks up a field's token for a key, building the 51-entry map on first use.
        /// </summary>
        [MethodImpl( MethodImplOptions.Synchronized )]
        protected static int atl( FastTokenKey fastTokenKey, int level )
        {
            if ( SocialHub.__FastAccessMap == null )
            {
                SocialHub.__FastAccessMap = new Dictionary<FastTokenKey, int>( 51 )
                {{
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "tween_chat" ),
                        1
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "_fadeTween" ),
                        2
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "_shopBridge" ),
                        3
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "_currentChallengeVO" ),
                        4
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "_challengeBridge" ),
                        5
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "_unclaimedChallengeVO" ),
                        6
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "_gachaBridge" ),
                        7
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "_inventoryBridge" ),
                        8
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "_inboxBridge" ),
                        9
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "_questBridge" ),
                        10
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "_chatBridge" ),
                        11
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "_controlModeManager" ), 12
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "_gamepadComponent" ), 13
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "socialHubRoomComponent" ), 14
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "_isInTransition" ), 15
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "list_characters" ), 16
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "hudComponent" ), 17
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "notificationComponent" ), 18
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "_waitingTimerByID" ), 19
                    }
                    , {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "_collectTextByID" ), 20
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "_collectPositionByID" ), 21
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "_podiumNameById" ), 22
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "_pendingMenus" ), 23
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "_debugTextByID" ), 24
                    }
                    , {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "_touchMoveTouchID" ), 25
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "mc_fade" ), 26
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "btn_main" ), 27
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "leftFrame" ), 28
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "list_tabs" ), 29
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "btn_champions" ), 30
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "btn_summons" ), 31
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "btn_mission" ), 32
                    }
                    , {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "btn_shop" ), 33
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "btn_solo" ), 34
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "btn_moba" ), 35
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "btn_challenge" ), 36
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "btn_promo" ), 37
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "mc_incentivizedBoost" ),
                        38
                    }
                    , {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "btn_cheat" ), 39
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "btn_chat" ), 40
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "mc_chatHolder" ), 41
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "tf_chat" ), 42
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "tf_username" ), 43
                    }
                    , {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "mc_chatFrame" ), 44
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "mc_debugTextHolder" ), 45
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "btn_debug" ), 46
                    }
                    , {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "btn_move" ), 47
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "tf_leaderBoardName" ),
                        48
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "mc_leaderBoardTitleHolder" ),
                        49
                    }
                    , {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "TransitionID" ), 50
                    }
                    ,
                    {
                        new FastTokenKey( "[UserInterface.dll]UserInterface.Menus.HUD.SocialHub", "debugBitmapData" ), 51
                    }
                };
            }
            int num;
            if ( !SocialHub.__FastAccessMap.TryGetValue( fastTokenKey, out num ) )
            {
                // Keys not in this class's map go to MenuBase.brk with level + 1.
                num = MenuBase.brk( fastTokenKey, level + 1 );
            }
            else
                num |= ( level << 24 );
            return num;
        }

    }

}
