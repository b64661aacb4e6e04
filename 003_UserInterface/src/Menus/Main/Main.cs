/*
 * Drives the game's main menu screen: it builds the mode, shop, summon and champion buttons, the
 * promo and mission panels and a five-entry tab column, then routes each touch to a menu pushed on
 * the menu stack. Controls are created once in Init, while touch and data listeners are attached
 * and detached with focus. Each focus gain refreshes red-dot badges, the promo panel and the
 * mission panel from the bridges fetched in Init. It then runs a first-focus chain: daily-reward
 * claim, the daily journal, and queued popups pushed one at a time. IFastAccess exposes the fields
 * by integer token.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UserInterface.Bridges.Animation;
using UserInterface.Bridges.Challenge;
using UserInterface.Bridges.Challenge.VO;
using UserInterface.Bridges.Gacha;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Inbox;
using UserInterface.Bridges.MMOMap;
using UserInterface.Bridges.MOBA;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.Social;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.Background;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Rewards;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.ActivityJournal;
using UserInterface.Menus.Challenge;
using UserInterface.Menus.Debug.Cheat;
using UserInterface.Menus.Gacha;
using UserInterface.Menus.Inbox;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.Leaderboards;
using UserInterface.Menus.Main.Controls;
using UserInterface.Menus.MOBA;
using UserInterface.Menus.Shop;
using UserInterface.Menus.SOLO;
using UserInterface.Menus.Social;
using UserInterface.Utilities;

namespace UserInterface.Menus.Main
{
    /// <summary>
    /// Menu stack entry for the main screen; it also answers IFastAccess reads and writes of its
    /// own fields by token.
    /// </summary>
    public class Main : MenuBase, IFastAccess
    {
        /// <summary>
        /// Bridges are fetched from the root in Init and read by the refresh and touch handlers;
        /// SetFastValue can also replace them.
        /// </summary>
        private AnimationBridge _animationBridge;

        private ChallengeBridge _challengeBridge;

        private InventoryBridge _inventoryBridge;

        private QuestBridge _questBridge;

        private GachaBridge _gachaBridge;

        private InboxBridge _inboxBridge;

        private ShopBridge _shopBridge;

        private MobaBridge _mobaBridge;

        private MMOMapBridge _mmoMapBridge;

        /// <summary>
        /// Next mission to show when nothing is waiting to be claimed; RefreshAchievementDisplay
        /// sets it and the Go button redirects to it.
        /// </summary>
        private ChallengeItemVO _currentChallengeVO;

        /// <summary>
        /// Completed mission whose reward is not yet claimed; RefreshAchievementDisplay sets it and
        /// the Claim button acts on it.
        /// </summary>
        private ChallengeItemVO _unclaimedChallengeVO;

        /// <summary>
        /// Glint tween currently running on the solo or PvP button; BtnTouchOverHandler kills it
        /// before starting a new one, so at most one runs.
        /// </summary>
        private TweenMax tween;

        /// <summary>
        /// Queue of popup menu types. A first focus fills it, and each later InitializeMainMenu
        /// call pushes one entry from it.
        /// </summary>
        private List<Type> _pendingMenus;

        /// <summary>
        /// When no starter pack is available, this flag makes RefreshPromotion still show the
        /// starter-pack frame; in this class only SetFastValue assigns it.
        /// </summary>
        private bool _debugStarterPackOn;

        /// <summary>
        /// Vertical tab column whose items are MainTabButton instances made by
        /// TabBtnCreateItemHandler.
        /// </summary>
        private ListBase list_tabs;

        private MainChallengeButton btn_challenge;

        private MainButtonFull btn_pvp;

        private MainButtonFull btn_solo;

        private MainPromoButton btn_promo;

        private MainIconButton btn_champions;

        private MainIconButton btn_shop;

        private MainIconButton btn_gacha;

        private SimpleButton btn_cheat;

        private SimpleButton btn_debug;

        /// <summary>
        /// Lazily built map from (type, field) keys to fast-access tokens, shared by all instances;
        /// see GetFastAccessToken.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Tab indices must follow the order of tabIconUriArr, tabLabelArr and redDotTypes, and the
        /// cases in TabBtnTouchEndHandler.
        /// </summary>
        private const int TAB_IDX_NEWS = 0;

        private const int TAB_IDX_INBOX = 1;

        private const int TAB_IDX_QUEST = 2;

        private const int TAB_IDX_LEADERBOARD = 3;

        private const int TAB_IDX_SOCIAL = 4;

        /// <summary>
        /// Icon per tab, indexed by item index; five entries to match the ItemCount of 5 set in
        /// OnFocusIn.
        /// </summary>
        private string[] tabIconUriArr = new string[]
        {
            Assets.menuMain.main_icon_news,
            Assets.menuMain.main_icon_inbox,
            Assets.menuMain.main_icon_quests,
            Assets.menuMain.main_icon_rankings,
            Assets.menuMain.main_icon_friends
        };

        /// <summary>
        /// Localization ids for the tab labels, in the same order as the icons.
        /// </summary>
        private string[] tabLabelArr = new string[]
        {
            "menu.main_btn_news",
            "menu.main_btn_inbox",
            "menu.main_btn_quests",
            "menu.main_btn_rankings",
            "menu.main_btn_friends"
        };

        /// <summary>
        /// Badge style per tab. News and inbox use Number because their dots get counts through
        /// SetNumber; the others show a plain New marker.
        /// </summary>
        private NewsIconType[] redDotTypes = new NewsIconType[]
        {
            NewsIconType.Number,
            NewsIconType.Number,
            NewsIconType.New,
            NewsIconType.New,
            NewsIconType.New
        };

        /// <summary>
        /// Only sets menu metadata; the controls it names do not exist until Init runs.
        /// </summary>
        public Main()
        {
            this.Mockup = "dh6_mainMenu04.png";
            this.Name = "menu_main";
            this.ShowMinimizedChat = true;
            this.FreemiumDisplayType = FreemiumDisplayType.Player;
            this.Energies.Add("EnergyPVP");
            this.ViewId = "menu_main";
            // Created here, not in Init, so that InitializeMainMenu and SetFastValue always find a
            // list.
            this._pendingMenus = new List<Type>();
        }

        /// <summary>
        /// Builds every control with fixed pixel positions and registers tutorial targets. It must
        /// run before RegisterFocusedListeners and OnFocusIn, which dereference these controls.
        /// </summary>
        protected override void Init()
        {
            // Blocks input to the whole root until InitializeMainMenu turns it back on, so nothing
            // can be touched during the entry delay.
            this.Root.MouseChildren = false;
            base.Init();
            // Bridge lookups are cached once here, and the refresh methods use these fields rather
            // than repeating GetBridge.
            this._animationBridge = base.Root.GetBridge<AnimationBridge>();
            this._inventoryBridge = base.Root.GetBridge<InventoryBridge>();
            this._mmoMapBridge = base.Root.GetBridge<MMOMapBridge>();
            this._challengeBridge = base.Root.GetBridge<ChallengeBridge>();
            this._inboxBridge = base.Root.GetBridge<InboxBridge>();
            this._questBridge = base.Root.GetBridge<QuestBridge>();
            this._gachaBridge = base.Root.GetBridge<GachaBridge>();
            this._shopBridge = base.Root.GetBridge<ShopBridge>();
            this._mobaBridge = base.Root.GetBridge<MobaBridge>();
            BitmapBase bottomFrame = new BitmapBase(Assets.commonMisc.bottom_frame);
            bottomFrame.Name = "mc_bottomFrame";
            // Decorative frames take no touches, so they never hide the buttons placed under or
            // over them.
            bottomFrame.MouseChildren = (bottomFrame.MouseEnabled = false);
            bottomFrame.X = 0f;
            // Anchors the frame's bottom edge at y 1154: a frame 200 pixels tall gets Y 954.
            bottomFrame.Y = 1154f - bottomFrame.Height;
            base.AddChild(bottomFrame);
            this.btn_gacha = new MainIconButton(Assets.commonButton.btn_large, Assets.menuMain.icon_summon);
            this.btn_gacha.Name = "btn_gacha";
            this.btn_gacha.Textfield.Filters = TextColors.BasicShadow;
            this.btn_gacha.LabelID = "menu.main_btn_summon";
            this.btn_gacha.SfxTouchEnd = "sfx_ui_confirm";
            this.btn_gacha.X = 580f;
            this.btn_gacha.Y = 1070f;
            base.AddChild(this.btn_gacha);
            this.btn_champions = new MainIconButton(Assets.commonButton.btn_large, Assets.menuMain.icon_champions);
            this.btn_champions.Name = "btn_champions";
            this.btn_champions.Textfield.Filters = TextColors.BasicShadow;
            this.btn_champions.LabelID = "menu.champions_title";
            this.btn_champions.SfxTouchEnd = "sfx_ui_confirm";
            this.btn_champions.X = 1036f;
            this.btn_champions.Y = 1070f;
            base.AddChild(this.btn_champions);
            this.btn_shop = new MainIconButton(Assets.commonButton.btn_large, Assets.menuMain.icon_shop);
            this.btn_shop.Name = "btn_shop";
            this.btn_shop.Textfield.Filters = TextColors.BasicShadow;
            this.btn_shop.LabelID = "menu.shop_title";
            this.btn_shop.SfxTouchEnd = "sfx_ui_confirm";
            this.btn_shop.X = 1494f;
            this.btn_shop.Y = 1070f;
            base.AddChild(this.btn_shop);
            // The PvP panel shifts its background and text inward and narrows its description to
            // 450, unlike the solo panel, which keeps its defaults.
            this.btn_pvp = new MainButtonFull(Assets.menuMain.main_frame_moba);
            this.btn_pvp.Name = "btn_pvp";
            this.btn_pvp.X = 1446f;
            this.btn_pvp.Y = 144f;
            this.btn_pvp.LabelID = "menu.multiplayer_title";
            this.btn_pvp.DescriptionStringID = "menu.main_multiplayer_desc";
            this.btn_pvp.AssetBackground.X = 26f;
            this.btn_pvp.TextFieldLabel.X = 46f;
            this.btn_pvp.TextFieldDescription.X = 65f;
            this.btn_pvp.TextFieldDescription.Width = 450f;
            this.btn_pvp.SfxTouchEnd = "sfx_ui_game_mode_select";
            base.AddChild(this.btn_pvp);
            this.btn_solo = new MainButtonFull(Assets.menuMain.main_frame_solo);
            this.btn_solo.Name = "btn_solo";
            this.btn_solo.X = 802f;
            this.btn_solo.Y = 144f;
            this.btn_solo.LabelID = "menu.singleplayer_title";
            this.btn_solo.DescriptionStringID = "menu.main_singleplayer_desc";
            this.btn_solo.SfxTouchEnd = "sfx_ui_game_mode_select";
            base.AddChild(this.btn_solo);
            this.btn_promo = new MainPromoButton();
            this.btn_promo.Name = "btn_promo";
            this.btn_promo.X = 193f;
            this.btn_promo.Y = 550f;
            base.AddChild(this.btn_promo);
            this.btn_challenge = new MainChallengeButton();
            this.btn_challenge.Name = "btn_challenge";
            this.btn_challenge.X = 200f;
            this.btn_challenge.Y = 144f;
            this.btn_challenge.LabelID = "menu.missions_title";
            this.btn_challenge.DescriptionID = "menu.main_missions_desc";
            this.btn_challenge.ChallengeStringID = "menu.main_missions_all_missions_completed";
            base.AddChild(this.btn_challenge);
            BitmapBase leftFrame = new BitmapBase(Assets.menuHeroInventory.tab_frame);
            leftFrame.Name = "mc_leftFrame";
            leftFrame.MouseChildren = (leftFrame.MouseEnabled = false);
            leftFrame.X = 0f;
            leftFrame.Y = 100f;
            base.AddChild(leftFrame);
            this.list_tabs = new ListBase();
            this.list_tabs.Name = "list_tabs";
            this.list_tabs.X = 20f;
            this.list_tabs.Y = 166f;
            // Tab items are built lazily by the list through this delegate, one per index from 0
            // up to ItemCount.
            this.list_tabs.CreateItemFunction = new Ixtarex.Engine.UI.Controls.ListView.CreateItemDelegate(this.TabBtnCreateItemHandler);
            base.AddChild(this.list_tabs);
            // Cheat and debug buttons are always created and laid out; OnFocusIn decides whether
            // they are visible.
            this.btn_cheat = new SimpleButton(Assets.commonButton.btn_large_blue, true);
            this.btn_cheat.Name = "btn_cheat";
            this.btn_cheat.Textfield.Filters = TextColors.BasicShadow;
            this.btn_cheat.Label = "Cheat";
            this.btn_cheat.ScaleX = 0.5f;
            this.btn_cheat.ScaleY = 0.5f;
            this.btn_cheat.X = 1848f;
            this.btn_cheat.Y = 1030f;
            base.AddChild(this.btn_cheat);
            this.btn_debug = new SimpleButton(Assets.commonButton.btn_large_blue, true);
            this.btn_debug.Name = "btn_debug";
            this.btn_debug.Textfield.Filters = TextColors.BasicShadow;
            this.btn_debug.Label = "Debug";
            this.btn_debug.ScaleX = 0.5f;
            this.btn_debug.ScaleY = 0.5f;
            this.btn_debug.X = 1848f;
            this.btn_debug.Y = 1100f;
            base.AddChild(this.btn_debug);
            // The tutorial finds these controls by string id; Destroy must unregister exactly the
            // same ids.
            this.TutorialBridgeRef.RegisterTarget("main_btn_shop", this.btn_shop, 0f, 0f, null);
            this.TutorialBridgeRef.RegisterTarget("main_btn_champions", this.btn_champions, 0f, 0f, null);
            this.TutorialBridgeRef.RegisterTarget("main_btn_gacha", this.btn_gacha, 0f, 0f, null);
            this.TutorialBridgeRef.RegisterTarget("main_btn_solo", this.btn_solo, 0f, 0f, null);
            // The mission panel's tutorial highlight is offset 40 pixels upward, while the others
            // use no offset.
            this.TutorialBridgeRef.RegisterTarget("main_btn_challenge", this.btn_challenge, 0f, -40f, null);
        }

        /// <summary>
        /// Removes the tutorial targets before base teardown, then drops some bridge references.
        /// </summary>
        protected override void Destroy()
        {
            this.TutorialBridgeRef.UnregisterTarget("main_btn_shop");
            this.TutorialBridgeRef.UnregisterTarget("main_btn_champions");
            this.TutorialBridgeRef.UnregisterTarget("main_btn_gacha");
            this.TutorialBridgeRef.UnregisterTarget("main_btn_solo");
            this.TutorialBridgeRef.UnregisterTarget("main_btn_challenge");
            base.Destroy();
            this._inventoryBridge = null;
            this._animationBridge = null;
            this._mmoMapBridge = null;
        }

        /// <summary>
        /// Attaches every touch and data listener for the time the menu has focus. Each line here
        /// must have a matching removal in UnregisterFocusedListeners, or handlers would pile up
        /// across focus cycles.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            this.btn_champions.TouchEnd += new TouchEventHandler(this.ChampionsBtnTouchEndHandler);
            this.btn_shop.TouchEnd += new TouchEventHandler(this.ShopBtnTouchEndHandler);
            this.btn_gacha.TouchEnd += new TouchEventHandler(this.GachaBtnTouchEndHandler);
            this.btn_cheat.TouchEnd += new TouchEventHandler(this.CheatBtnTouchEndHandler);
            this.btn_debug.TouchEnd += new TouchEventHandler(this.DebugBtnTouchEndHandler);
            this.btn_solo.TouchEnd += new TouchEventHandler(this.SoloBtnTouchEndHandler);
            this.btn_pvp.TouchEnd += new TouchEventHandler(this.MobaBtnTouchEndHandler);
            // Solo and PvP share one handler for both hover and touch-begin, so either gesture
            // starts the glint.
            this.btn_solo.TouchOver += new TouchEventHandler(this.BtnTouchOverHandler);
            this.btn_solo.TouchBegin += new TouchEventHandler(this.BtnTouchOverHandler);
            this.btn_pvp.TouchOver += new TouchEventHandler(this.BtnTouchOverHandler);
            this.btn_pvp.TouchBegin += new TouchEventHandler(this.BtnTouchOverHandler);
            this.btn_promo.TouchEnd += new TouchEventHandler(this.PromoBtnTouchEndHandler);
            this.btn_challenge.GoButton.TouchEnd += new TouchEventHandler(this.ChallengeLinkTouchEndHandler);
            this.btn_challenge.ClaimButton.TouchEnd += new TouchEventHandler(this.ChallengeClaimTouchEndHandler);
            this.btn_challenge.ChallengeButton.TouchEnd += new TouchEventHandler(this.ChallengeTouchEndHandler);
            // Global CRM and inbox refreshes re-run the badge and promo logic while this menu is
            // focused.
            base.Root.GlobalEventDispatcher.OnCrmRefreshed += this.OnCrmRefreshedHandler;
            base.Root.GlobalEventDispatcher.OnInboxRefreshed += this.OnInboxRefreshedHandler;
            // The inbox-purchase listener exists only on Android; the platform check is repeated
            // on removal so the pair stays balanced.
            if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.Android)
            {
                base.Root.GetBridge<PlayerProfileBridge>().ItemPurchasedInInbox += new EventHandler(this.ProfileItemPurchasedInInboxHandler);
            }
            // News count updates arrive from the browser component with the unread total.
            base.Stage.World.GetGlobalComponent<BrowserComponent>().NewsRefreshed += this.NewsRefreshedHandler;
            this.list_tabs.ItemTouchEnd += new ItemTapDelegate(this.TabBtnTouchEndHandler);
        }

        /// <summary>
        /// Mirror of RegisterFocusedListeners. It removes the same delegates, so focus changes do
        /// not leave stale handlers behind.
        /// </summary>
        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            this.btn_champions.TouchEnd -= new TouchEventHandler(this.ChampionsBtnTouchEndHandler);
            this.btn_shop.TouchEnd -= new TouchEventHandler(this.ShopBtnTouchEndHandler);
            this.btn_gacha.TouchEnd -= new TouchEventHandler(this.GachaBtnTouchEndHandler);
            this.btn_cheat.TouchEnd -= new TouchEventHandler(this.CheatBtnTouchEndHandler);
            this.btn_debug.TouchEnd -= new TouchEventHandler(this.DebugBtnTouchEndHandler);
            this.btn_solo.TouchEnd -= new TouchEventHandler(this.SoloBtnTouchEndHandler);
            this.btn_pvp.TouchEnd -= new TouchEventHandler(this.MobaBtnTouchEndHandler);
            this.btn_solo.TouchOver -= new TouchEventHandler(this.BtnTouchOverHandler);
            this.btn_solo.TouchBegin -= new TouchEventHandler(this.BtnTouchOverHandler);
            this.btn_pvp.TouchOver -= new TouchEventHandler(this.BtnTouchOverHandler);
            this.btn_pvp.TouchBegin -= new TouchEventHandler(this.BtnTouchOverHandler);
            this.btn_promo.TouchEnd -= new TouchEventHandler(this.PromoBtnTouchEndHandler);
            this.btn_challenge.GoButton.TouchEnd -= new TouchEventHandler(this.ChallengeLinkTouchEndHandler);
            this.btn_challenge.ClaimButton.TouchEnd -= new TouchEventHandler(this.ChallengeClaimTouchEndHandler);
            this.btn_challenge.ChallengeButton.TouchEnd -= new TouchEventHandler(this.ChallengeTouchEndHandler);
            base.Root.GlobalEventDispatcher.OnCrmRefreshed -= this.OnCrmRefreshedHandler;
            base.Root.GlobalEventDispatcher.OnInboxRefreshed -= this.OnInboxRefreshedHandler;
            if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.Android)
            {
                base.Root.GetBridge<PlayerProfileBridge>().ItemPurchasedInInbox -= new EventHandler(this.ProfileItemPurchasedInInboxHandler);
            }
            this.list_tabs.ItemTouchEnd -= new ItemTapDelegate(this.TabBtnTouchEndHandler);
            base.Stage.World.GetGlobalComponent<BrowserComponent>().NewsRefreshed -= new BrowserComponent.NewsRefreshedHandler(this.NewsRefreshedHandler);
        }

        /// <summary>
        /// Shows a one-time notice when the profile marks an inbox purchase as a Google redeem. It
        /// then clears both the redeem flag and the new-items flags so the notice does not repeat.
        /// </summary>
        private void ProfileItemPurchasedInInboxHandler(object sender, EventArgs args)
        {
            if (base.Root.GetBridge<PlayerProfileBridge>().Profile.IsGoogleRedeem)
            {
                base.Root.GetControl<GenericAlert>().Alert("android.GOOGLE_REDEEM_MESS", "android.GOOGLE_REDEEM_TITLE", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true);
                base.Root.GetBridge<PlayerProfileBridge>().Profile.SetHasNewItemsAfterRestartingApp(false, false, null);
                base.Root.GetBridge<PlayerProfileBridge>().Profile.IsGoogleRedeem = false;
            }
        }

        /// <summary>
        /// Each push onto the stack resumes notifications under the key "KEY_ROOT".
        /// </summary>
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
            base.Root.GetBridge<UserInterface.Bridges.NotificationBridge.NotificationBridge>().ResumeNotifications("KEY_ROOT");
        }

        /// <summary>
        /// Runs on every focus gain: it reports the CRM section, refreshes data and badges, starts
        /// button VFX, schedules menu initialization and handles pending purchase notices.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
            // A failing CRM lookup or section report is swallowed, so it can never stop the menu
            // from opening.
            try
            {
                GameApplication.Instance.World.CRM?.GetUserComponent<CRMComponent>()?.EnterSection("main_menu");
            }
            catch
            {
            }
            // The first focus, or any focus after IsDataUpToDate is cleared, does the heavy
            // refresh and delays the badge refresh by 100. Later focuses refresh the badges at
            // once.
            if (!this.IsDataUpToDate)
            {
                this._shopBridge.Refresh();
                base.Root.GetControl<TutorialManager>().ShowDebugButton(true);
                Tween.DelayedCall(100f, new Tween.DelayedDelegate(this.RefreshNewsIcons), null, null);
                base.Root.GetControl<Background>().PlayVFX();
                this.IsDataUpToDate = true;
            }
            else
            {
                this.RefreshNewsIcons(null);
            }
            // Populates the five tabs; the tab-based refresh methods cast GetItemByDataIndex
            // results and expect these items to exist.
            this.list_tabs.ItemCount = 5;
            this.RefreshPromotion();
            // VFX are started on every focus and released in OnFocusOut, so they run only while
            // the menu is focused.
            this.btn_shop.PlayVFX("3d/VFX/menus/main/vfx_menus_main_shop.bdae", -119f, -16f, 96f, 0f, 0f, null);
            this.btn_gacha.PlayVFX("3d/VFX/menus/main/vfx_menus_main_summons.bdae", -119f, -5f, 100f, 0f, 0f, null);
            this.btn_solo.PlayVFX("3d/VFX/menus/main/vfx_menus_main_button_flare_orange.bdae", 328f, 827f, 70f, 0f, 0f, null);
            this.btn_solo.PlayVFX("3d/VFX/menus/main/vfx_menus_main_single_character.bdae", 218f, 455f, 100f, 0f, 0f, null);
            this.btn_solo.PlayVFX("3d/VFX/menus/main/vfx_menus_main_single_embers.bdae", 220f, 410f, 100f, 0f, 0f, null);
            this.btn_pvp.PlayVFX("3d/VFX/menus/main/vfx_menus_main_button_flare_yellow.bdae", 292f, 827f, 35f, 0f, 0f, null);
            this.btn_pvp.PlayVFX("3d/VFX/menus/main/vfx_menus_main_multi_character.bdae", -400f, 452f, 94f, 0f, 0f, null);
            FreemiumBar freemiumBar = base.Root.GetControl<FreemiumBar>();
            if (freemiumBar != null)
            {
                freemiumBar.PlayerAvatar = base.Root.GetBridge<PlayerProfileBridge>().GetPlayerAvatar();
            }
            RootManager rootManager = base.Stage.GetChildByName(Global.RootName) as RootManager;
            bool? isFirstFocus = this.IsFirstFocus;
            bool expected = true;
            // Only a focus whose IsFirstFocus is exactly true initializes at once. False or null
            // defers InitializeMainMenu through a tween delegate on this menu, with a duration
            // argument of 1000.
            if (isFirstFocus.GetValueOrDefault() != expected || isFirstFocus == null)
            {
                TweenDelegate method = delegate (ITween tween, object param)
                {
                    this.InitializeMainMenu();
                };
                TweenMax.To(this, 1000, method, int.MinValue, null);
            }
            else
            {
                this.InitializeMainMenu();
            }
            // Cheat and debug buttons follow the profile's ShowCheatMenus flag. During video
            // capture they are made fully transparent but stay visible.
            this.btn_cheat.Visible = base.Root.Profile.ShowCheatMenus;
            this.btn_debug.Visible = base.Root.Profile.ShowCheatMenus;
            this.btn_cheat.Alpha = (float)(RootManager.VideoCaptureDisplay ? 0 : 1);
            this.btn_debug.Alpha = (float)(RootManager.VideoCaptureDisplay ? 0 : 1);
            // Handles purchases flagged as new after a restart. Items that went to the inbox get a
            // purchase alert; otherwise the shop rewards for the last item id are shown, and only
            // when that list is non-empty.
            if (rootManager.GetBridge<PlayerProfileBridge>().Profile.HasNewItemsAfterRestartingApp)
            {
                if (rootManager.GetBridge<PlayerProfileBridge>().Profile.HasNewItemsInInboxAfterRestartingApp)
                {
                    rootManager.GetControl<GenericAlert>().Alert("menu.shop_purchase_body", "menu.shop_purchase_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true);
                }
                else
                {
                    List<RewardVO> rewardsByShopId = this._shopBridge.GetRewardsByShopId(rootManager.GetBridge<PlayerProfileBridge>().Profile.LastItemId, true);
                    if (rewardsByShopId != null && rewardsByShopId.Count > 0)
                    {
                        base.MenuStack.Push(typeof(Rewards), new RewardsParams(rewardsByShopId));
                    }
                }
                // Clears the flag afterwards so the notice appears only on the first focus that
                // sees it.
                rootManager.GetBridge<PlayerProfileBridge>().Profile.SetHasNewItemsAfterRestartingApp(false, false, null);
            }
        }

        /// <summary>
        /// Releases button VFX and clears badges when focus leaves. Main-button and challenge dots
        /// are kept when the target is a PopUpMenu, so they stay visible under a popup.
        /// </summary>
        protected override void OnFocusOut(object sender, EventArgs e)
        {
            base.OnFocusOut(sender, e);
            this.btn_solo.ReleaseVFX();
            this.btn_pvp.ReleaseVFX();
            this.btn_challenge.ReleaseVFX();
            this.btn_promo.ReleaseVFX();
            this.btn_shop.ReleaseVFX();
            this.btn_gacha.ReleaseVFX();
            this.btn_champions.ReleaseVFX();
            if (!(base.MenuStack.TargetMenu is PopUpMenu))
            {
                this.btn_champions.ShowRedDot = false;
                this.btn_shop.ShowRedDot = false;
                this.btn_gacha.ShowRedDot = false;
                this.btn_solo.ShowRedDot = false;
                this.btn_pvp.ShowRedDot = false;
                this.btn_challenge.ShowRedDot = false;
                for (int i = 0; i < this.list_tabs.ItemCount; i++)
                {
                    (this.list_tabs.GetItemByDataIndex(i) as MainTabButton).ShowRedDot = false;
                }
            }
            // Tab dots are cleared on every focus loss, whatever the target menu is.
            for (int j = 0; j < this.list_tabs.ItemCount; j++)
            {
                (this.list_tabs.GetItemByDataIndex(j) as MainTabButton).ShowRedDot = false;
            }
            // Hides the tutorial debug button that OnFocusIn shows on a data refresh.
            base.Root.GetControl<TutorialManager>().ShowDebugButton(false);
        }

        /// <summary>
        /// A CRM refresh may change shop offers, so the shop is refreshed before the promo and
        /// badges are rebuilt from it.
        /// </summary>
        private void OnCrmRefreshedHandler(EventDispatcher sender, Event e)
        {
            this._shopBridge.Refresh();
            this.RefreshPromotion();
            this.RefreshNewsIcons(null);
        }

        private void OnInboxRefreshedHandler(EventDispatcher sender, Event e)
        {
            this.RefreshNewsIcons(null);
        }

        /// <summary>
        /// Callback from ChallengeBridge.InitRawData: once the raw data exists, the mission panel
        /// can be built.
        /// </summary>
        private void ChallengeDataInitHandler()
        {
            this.RefreshAchievementDisplay();
        }

        private void SocialDataInitHandler()
        {
        }

        /// <summary>
        /// Updates only the news tab. A count of 0 hides the dot, and any positive count, for
        /// example 3, shows that number.
        /// </summary>
        private void NewsRefreshedHandler(int unreadNews)
        {
            MainTabButton mainTabButton = this.list_tabs.GetItemByDataIndex(TAB_IDX_NEWS) as MainTabButton;
            mainTabButton.ShowRedDot = (unreadNews > 0);
            if (mainTabButton.ShowRedDot)
            {
                mainTabButton.AssetRedDot.SetNumber(unreadNews);
            }
        }

        /// <summary>
        /// Tab touches map by index to their menus: 0 news journal, 1 inbox, 2 daily quests, 3
        /// leaderboards, 4 social. Any other index does nothing.
        /// </summary>
        private void TabBtnTouchEndHandler(object sender, ListViewItemEventArgs e)
        {
            switch (e.ItemIndex)
            {
                case 0:
                    // The news tab also sends a tracking hit, fired without waiting, before
                    // opening the journal.
                    base.Stage.World.TrackingHits.HitCustom(base.Stage.World.CancellationToken, "NEWS_DISPLAY").FireAndForgetTask("C:\\DH6\\trunk\\UserInterface\\Menus\\Main\\Main.cs", "TabBtnTouchEndHandler", 475);
                    base.MenuStack.Push(typeof(JournalToday), null);
                    return;
                case 1:
                    base.MenuStack.Push(typeof(Inbox.Inbox), null);
                    return;
                case 2:
                    base.MenuStack.Push(typeof(DailyQuests), null);
                    return;
                case 3:
                    base.MenuStack.Push(typeof(Leaderboards.Leaderboards), null);
                    return;
                case 4:
                    base.MenuStack.Push(typeof(UserInterface.Menus.Social.Social), null);
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Builds one tab from the three per-index arrays, so itemIndex must be 0 through 4. Tabs
        /// stack 174 pixels apart, so index 3 sits at Y 522.
        /// </summary>
        private DisplayObject TabBtnCreateItemHandler(int itemIndex, object[] args)
        {
            MainTabButton mainTabButton = new MainTabButton(this.tabIconUriArr[itemIndex]);
            mainTabButton.Name = "btn_tab" + itemIndex;
            mainTabButton.LabelID = this.tabLabelArr[itemIndex];
            mainTabButton.AssetRedDot.SetType(this.redDotTypes[itemIndex]);
            mainTabButton.Y = (float)(itemIndex * 174);
            return mainTabButton;
        }

        /// <summary>
        /// Selection in the inventory bridge is cleared first, so the champion inventory opens with
        /// nothing selected.
        /// </summary>
        private void ChampionsBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            base.Root.GetBridge<InventoryBridge>().ClearSelectedIndexes();
            base.MenuStack.Push(typeof(ChampionInventory), null);
        }

        /// <summary>
        /// Only an availability of exactly true opens the starter packs. False or unknown (null)
        /// opens the summon menu.
        /// </summary>
        private void PromoBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            bool? starterPackAvailable = this._shopBridge.IsStarterPackAvailable();
            bool expected = true;
            if (starterPackAvailable.GetValueOrDefault() == expected && starterPackAvailable != null)
            {
                base.MenuStack.Push(typeof(ShopStarterPacks), null);
                return;
            }
            base.MenuStack.Push(typeof(Gacha.Gacha), null);
        }

        private void GachaBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            base.MenuStack.Push(typeof(Gacha.Gacha), null);
        }

        /// <summary>
        /// Plays the confirm sound itself, because these challenge sub-buttons are given no
        /// SfxTouchEnd in Init.
        /// </summary>
        private void ChallengeTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            base.Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
            base.MenuStack.Push(typeof(UserInterface.Menus.Challenge.Challenge), null);
        }

        /// <summary>
        /// The Go button redirects to the current mission's target. While the tutorial is pointing
        /// at the mission panel it opens the mission menu instead, and it does the same when there
        /// is no current mission.
        /// </summary>
        private void ChallengeLinkTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (this.TutorialBridgeRef.IsTutorialRunning && base.Root.GetControl<TutorialManager>().CurrentTarget?.DisplayObject == this.btn_challenge)
            {
                this.ChallengeTouchEndHandler(sender, touchEvent);
                return;
            }
            if (this._currentChallengeVO == null)
            {
                base.MenuStack.Push(typeof(UserInterface.Menus.Challenge.Challenge), null);
                return;
            }
            this._challengeBridge.MissionRedirection(this._currentChallengeVO, false);
        }

        /// <summary>
        /// Claims the unclaimed mission's reward. It does nothing without a mission or once the
        /// menu has left the stage, and it defers to the tutorial as the Go button does.
        /// </summary>
        private void ChallengeClaimTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (this._unclaimedChallengeVO == null || this.Root == null || this.Stage == null)
            {
                return;
            }
            if (this.TutorialBridgeRef.IsTutorialRunning && base.Root.GetControl<TutorialManager>().CurrentTarget?.DisplayObject == this.btn_challenge)
            {
                this.ChallengeTouchEndHandler(sender, touchEvent);
                return;
            }
            // Only a completed, not yet claimed mission is sent. The throbber key must match the
            // TransactionEnd in the response handler.
            if (this._unclaimedChallengeVO.IsCompleted && !this._unclaimedChallengeVO.IsClaimed)
            {
                base.Root.GetControl<Throbber>().TransactionBegin("MainChallengeClaim", null, true);
                base.Root.GetBridge<ChallengeBridge>().ClaimReward(this._unclaimedChallengeVO, new Action<Game.UserInterfaceRequestResponse>(this.OnClaimChallengeRewardHandler));
            }
        }

        /// <summary>
        /// Ends the throbber before branching, so every outcome releases it. A timeout shows the
        /// timeout alert, OK marks the claim and shows the rewards, and any other status shows a
        /// generic transaction error.
        /// </summary>
        private void OnClaimChallengeRewardHandler(Game.UserInterfaceRequestResponse response)
        {
            base.Root.GetControl<Throbber>().TransactionEnd("MainChallengeClaim");
            if (response.Status == Game.UserInterfaceRequestResponse.RequestStatus.Timeout)
            {
                base.Root.TimeoutAlert(false, null, null);
                return;
            }
            if (response.Status == Game.UserInterfaceRequestResponse.RequestStatus.OK)
            {
                // Marks the claim locally so a second tap does nothing before the next data
                // refresh rebuilds the panel.
                this._unclaimedChallengeVO.IsClaimed = true;
                RewardsParams param = new RewardsParams(this._unclaimedChallengeVO.Rewards);
                base.MenuStack.Push(typeof(Rewards), param);
                this.btn_challenge.RemovePulse();
                return;
            }
            base.Root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_body", "menu.error_transaction_unknown_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true);
        }

        private void ShopBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            base.MenuStack.Push(typeof(ShopView), null);
        }

        /// <summary>
        /// Asks the user about an optional update with Update and Cancel buttons that share one
        /// callback. Update opens the game-update page when a browser exists, and Cancel only
        /// closes the prompt.
        /// </summary>
        private void ShowOptionalUpdate()
        {
            TaskCompletionSource<bool> source = new TaskCompletionSource<bool>();
            Action<bool> action = delegate (bool result)
            {
                if (result)
                {
                    this.Stage.World.Browser?.ShowGameUpdate();
                }
                // SetResult throws when the task has already completed, so this check lets the
                // callback run more than once without failing.
                if (!source.Task.IsCompleted && !source.Task.IsCanceled && !source.Task.IsFaulted)
                {
                    source.SetResult(true);
                }
            };
            base.Stage.World.GetGlobalComponent<Game.HudComponent>().OnShowErrorPopup?.Invoke(base.Stage.World.Localization.FormatString(new LocId("tech.message_update_optional_title")), base.Stage.World.Localization.FormatString(new LocId("tech.message_update_optional_body")), false, new List<Game.HudComponent.ButtonAction>
            {
                new Game.HudComponent.ButtonAction
                {
                    TextId = "tech.error_required_update_btn_update",
                    Callback = delegate (string r)
                    {
                        action(true);
                    }
                },
                new Game.HudComponent.ButtonAction
                {
                    TextId = "menu.common_btn_cancel",
                    Callback = delegate (string r)
                    {
                        action(false);
                    }
                }
            }, null, true);
        }

        /// <summary>
        /// On Android, a pending optional update shows the update prompt instead of the mode
        /// selection. Neither answer then opens the mode selection.
        /// </summary>
        private void MobaBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (base.Stage.World.GetGlobalComponent<Game.GameClientComponent>().IsOptionalUpdate && PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.Android)
            {
                this.ShowOptionalUpdate();
                return;
            }
            base.MenuStack.Push(typeof(MobaModeSelection), null);
        }

        /// <summary>
        /// Solo play is refused with an alert while the MOBA state lies in the inclusive range
        /// QueueStart to QueueEnd. This depends on the queue states being ordered contiguously in
        /// the enum.
        /// </summary>
        private void SoloBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            MobaStates currentMobaState = base.Root.GetBridge<MobaBridge>().CurrentMobaState;
            if (currentMobaState >= MobaStates.QueueStart && currentMobaState <= MobaStates.QueueEnd)
            {
                base.Root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_body", "menu.error_transaction_offline_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true);
                return;
            }
            // Pushes SoloModes and then Adventure, so Adventure sits above SoloModes on the stack.
            base.MenuStack.Push(typeof(SoloModes), null);
            base.MenuStack.Push(typeof(UserInterface.Menus.SOLO.Adventure.Adventure), null);
        }

        private void CheatBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            base.MenuStack.Push(typeof(Cheat), null);
        }

        private void DebugBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            this.Root.PushDebugMenu();
        }

        /// <summary>
        /// Restarts the glint on whichever button was touched. Any previous glint is killed and
        /// both buttons' color matrices are zeroed, so a half-finished glint never stays on the
        /// other button.
        /// </summary>
        private void BtnTouchOverHandler(object sender, TouchEventArgs touchEvent)
        {
            if (this.tween != null)
            {
                this.tween.Kill();
                this.tween = null;
                Colorize.SetColorMatrix(this.btn_pvp, 0f, 0f, 0f);
                Colorize.SetColorMatrix(this.btn_solo, 0f, 0f, 0f);
            }
            this.tween = TweenMax.To((DisplayObject)((Event)touchEvent).Target, 600, new RepeatGlint(0.03f, 0.25f, 3, true), int.MinValue, null);
        }

        /// <summary>
        /// Finishes entry into the menu. A deferred call does nothing if the tutorial bridge is
        /// gone or another menu is now on top; otherwise input is re-enabled and the view entry is
        /// reported to the tutorial.
        /// </summary>
        private void InitializeMainMenu()
        {
            if (this.TutorialBridgeRef == null)
            {
                return;
            }
            if (base.MenuStack.Top != this)
            {
                return;
            }
            this.TutorialBridgeRef.DispatchEnterView(this.ViewId, true);
            this.Root.MouseChildren = true;
            // While a tutorial runs, no daily rewards or popups are started, so nothing covers the
            // tutorial.
            if (this.TutorialBridgeRef.IsTutorialRunning)
            {
                return;
            }
            PlayerProfileBridge bridge = base.Root.GetBridge<PlayerProfileBridge>();
            bool? isFirstFocus = this.IsFirstFocus;
            bool expected = true;
            // On a first focus, at most one popup is queued, push-notification request before app
            // rating, and Contains keeps repeated calls from queueing it twice. The daily claim
            // then continues in DailyRewardCallback.
            if (isFirstFocus.GetValueOrDefault() == expected && isFirstFocus != null)
            {
                if (bridge.CheckPushNotificationRequest())
                {
                    if (!this._pendingMenus.Contains(typeof(PushNotification)))
                    {
                        this._pendingMenus.Add(typeof(PushNotification));
                    }
                }
                else if (bridge.CheckRatingAppPopUpNeeded())
                {
                    if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.Android)
                    {
                        if (!this._pendingMenus.Contains(typeof(RatingThisGameAndroid)))
                        {
                            this._pendingMenus.Add(typeof(RatingThisGameAndroid));
                        }
                    }
                    else if (!this._pendingMenus.Contains(typeof(RatingThisGame)))
                    {
                        this._pendingMenus.Add(typeof(RatingThisGame));
                    }
                }
                bridge.ClaimDailyRewards(new Action<Game.PlayerProfileComponent.CalendarResult>(this.DailyRewardCallback));
                return;
            }
            // On a non-first focus, one queued popup is pushed per call, taken from the head of
            // the list; a null result pushes nothing. For example, a queue holding only
            // RatingThisGame pushes it once, and the next call finds it empty.
            Type item = this._pendingMenus.Shift<Type>();
            if (item != null)
            {
                base.MenuStack.Push(item, null);
            }
        }

        /// <summary>
        /// Continues the first-focus chain. A successful claim registers the calendars and opens
        /// the journal with true as its parameter. Developers with ForceDailyLogin get the journal
        /// even when the claim fails.
        /// </summary>
        private void DailyRewardCallback(Game.PlayerProfileComponent.CalendarResult obj)
        {
            if (obj == null || this.Root == null)
            {
                return;
            }
            if (obj.Status == Game.UserInterfaceRequestResponse.RequestStatus.OK)
            {
                base.Root.GetBridge<PlayerProfileBridge>().RegisterCalendars(obj.resultList);
                // The journal is opened as the first login only after a successful claim has
                // registered the calendars.
                base.MenuStack.Push(typeof(JournalToday), true);
                return;
            }
            if (base.Root.Profile.IsDeveloper && UserInterface.Bridges.PlayerProfile.PlayerProfileBridge.ForceDailyLogin)
            {
                base.MenuStack.Push(typeof(JournalToday), true);
                return;
            }
            // Otherwise the first focus is marked done and initialization runs again. For example,
            // a failed claim with RatingThisGameAndroid queued makes the recursive call push that
            // popup straight away.
            this.IsFirstFocus = new bool?(false);
            this.InitializeMainMenu();
        }

        /// <summary>
        /// Sets the promo panel from the starter-pack availability. While it is unknown (null), the
        /// panel shows a throbber and takes no input, and the method stops there.
        /// </summary>
        private void RefreshPromotion()
        {
            MainPromoButton mainPromoButton = this.btn_promo;
            bool? starterPackAvailable = this._shopBridge.IsStarterPackAvailable();
            mainPromoButton.ShowThrobber = (starterPackAvailable == null);
            MainPromoButton mainPromoButton2 = this.btn_promo;
            MainPromoButton mainPromoButton3 = this.btn_promo;
            starterPackAvailable = this._shopBridge.IsStarterPackAvailable();
            bool flag2;
            mainPromoButton3.MouseEnabled = (flag2 = (starterPackAvailable != null));
            mainPromoButton2.MouseChildren = flag2;
            starterPackAvailable = this._shopBridge.IsStarterPackAvailable();
            if (starterPackAvailable == null)
            {
                return;
            }
            starterPackAvailable = this._shopBridge.IsStarterPackAvailable();
            flag2 = true;
            // An available pack shows the pack frame and its VFX with the remaining time, or "-"
            // once the remaining milliseconds are 0 or less.
            if (starterPackAvailable.GetValueOrDefault() == flag2 && starterPackAvailable != null)
            {
                Time remainedTimeForStarterPack = this._shopBridge.GetRemainedTimeForStarterPack(null);
                this.btn_promo.AssetBackground.Img = Assets.menuMain.main_frame_promo_02;
                this.btn_promo.RemainedTimeStr = ((remainedTimeForStarterPack.Milliseconds > 0f) ? TextUtilities.FormatTime(remainedTimeForStarterPack, true) : "-");
                this.btn_promo.PlayVFX("3d/VFX/menus/main/vfx_menus_main_starter_pack.bdae", 298f, 190f, 100f, 0f, 0f, null);
                this.btn_promo.MouseEnabled = true;
                return;
            }
            // With the debug flag on and no pack available, the same frame shows a time 24 hours
            // after the server time.
            if (this._debugStarterPackOn)
            {
                this.btn_promo.AssetBackground.Img = Assets.menuMain.main_frame_promo_02;
                this.btn_promo.RemainedTimeStr = TextUtilities.FormatTime(base.Root.GetBridge<UserInterface.Bridges.PlayerProfile.PlayerProfileBridge>().Profile.GetServerTime().AddHours(24.0));
                this.btn_promo.PlayVFX("3d/VFX/menus/main/vfx_menus_main_starter_pack.bdae", 298f, 190f, 100f, 0f, 0f, null);
                this.btn_promo.MouseEnabled = true;
                return;
            }
            // Otherwise the regular promo is shown and any starter-pack VFX is stopped.
            this.btn_promo.ShowPromo();
            this.btn_promo.ReleaseVFX();
        }

        /// <summary>
        /// Recomputes every badge from bridge data. The guard covers the delayed call from
        /// OnFocusIn, which can fire after the menu has left the stage.
        /// </summary>
        private void RefreshNewsIcons(object param = null)
        {
            if (base.Parent == null || base.Stage == null || this.Root == null)
            {
                return;
            }
            // The visible gacha list is reset before the new-gacha check, so the check runs on
            // fresh data.
            this._gachaBridge.ResetVisibleGachaList();
            this.btn_gacha.ShowRedDot = this._gachaBridge.HasNewGachaAvailable();
            // The shop dot needs an expired black market and player level of at least 8: level 7
            // gets no dot, and level 8 does.
            this.btn_shop.ShowRedDot = (this._shopBridge.IsBlackMarketExpired() && !(this.Root.GetBridge<PlayerProfileBridge>().GetPlayerLevel() < 8));
            // Upgradable champions take priority over new ones, so the champion badge shows
            // Upgrade whenever both apply.
            if (this._inventoryBridge.HasAnyUpgradable())
            {
                this.btn_champions.AssetRedDot.SetType(NewsIconType.Upgrade);
                this.btn_champions.ShowRedDot = true;
            }
            else if (this._inventoryBridge.HasAnyNewChampions())
            {
                this.btn_champions.ShowRedDot = true;
                this.btn_champions.AssetRedDot.SetType(NewsIconType.New);
            }
            else
            {
                this.btn_champions.ShowRedDot = false;
            }
            MainTabButton mainTabButton = this.list_tabs.GetItemByDataIndex(TAB_IDX_INBOX) as MainTabButton;
            // The inbox dot also lights for a starter-pack purchase. Its number still shows the
            // unread count, which can be 0 when only the purchase is the cause.
            mainTabButton.ShowRedDot = (this._shopBridge.StarterPackPurchased || this._inboxBridge.GetUnreadMessageCount() > 0);
            if (mainTabButton.ShowRedDot)
            {
                mainTabButton.AssetRedDot.SetNumber(this._inboxBridge.GetUnreadMessageCount());
            }
            // The purchase flag is consumed here, so it lights the inbox dot for only one refresh.
            this._shopBridge.StarterPackPurchased = false;
            // The social dot is only ever turned on here. Clearing it relies on OnFocusOut or
            // OnFriendsRefreshedHandler.
            if (this.Root.GetBridge<SocialBridge>().HasAnyPendingRequest())
            {
                mainTabButton = (this.list_tabs.GetItemByDataIndex(TAB_IDX_SOCIAL) as MainTabButton);
                mainTabButton.ShowRedDot = this.Root.GetBridge<SocialBridge>().HasAnyPendingRequest();
            }
            GameplayBridge bridge = this.Root.GetBridge<GameplayBridge>();
            base.Root.GetBridge<MissionBridge>();
            // A mode button is badged when a new item is present in a mode already unlocked, or
            // when the mode can now be unlocked.
            this.btn_pvp.ShowRedDot = ((this.Root.GetBridge<MobaBridge>().IsAnyRivalMissionAvailable() && bridge.IsModeUnlocked(Game.LevelType.MOBA)) || bridge.IsModeUnlockable(Game.LevelType.MOBA));
            this.btn_solo.ShowRedDot = ((bridge.HasNewDailyDungeon() && bridge.IsModeUnlocked(Game.LevelType.SinglePlayer)) || bridge.IsModeUnlockable(Game.LevelType.SinglePlayer));
            // Without challenge data, the raw data is loaded first, and ChallengeDataInitHandler
            // builds the mission panel once it arrives.
            if (this._challengeBridge.IsInit)
            {
                this.RefreshAchievementDisplay();
            }
            else
            {
                this._challengeBridge.InitRawData(new Action(this.ChallengeDataInitHandler));
            }
            mainTabButton = (this.list_tabs.GetItemByDataIndex(TAB_IDX_NEWS) as MainTabButton);
            // News count comes straight from the browser component; when the component is missing,
            // the news dot is left as it was.
            BrowserComponent globalComponent = base.Stage?.World.GetGlobalComponent<BrowserComponent>();
            if (globalComponent != null)
            {
                int numberOfUnreadNews = globalComponent.NumberOfUnreadNews;
                mainTabButton.ShowRedDot = (numberOfUnreadNews > 0);
                if (mainTabButton.ShowRedDot)
                {
                    mainTabButton.AssetRedDot.SetNumber(numberOfUnreadNews);
                }
            }
        }

        /// <summary>
        /// Asks the server for the friend list; only the response updates the social tab.
        /// </summary>
        public void RefreshFriends()
        {
            base.Root.GetBridge<SocialBridge>().RefreshFriends(new Action<Game.UserInterfaceRequestResponse>(this.OnFriendsRefreshedHandler));
        }

        /// <summary>
        /// Applies only to a successful response while this menu is still on top of the stack, so a
        /// late reply does not touch a menu in the background.
        /// </summary>
        private void OnFriendsRefreshedHandler(Game.UserInterfaceRequestResponse obj)
        {
            if (obj.Status == Game.UserInterfaceRequestResponse.RequestStatus.OK && this.Root != null && this.Root.MenuStack.Top == this)
            {
                (this.list_tabs.GetItemByDataIndex(TAB_IDX_SOCIAL) as MainTabButton).ShowRedDot = this.Root.GetBridge<SocialBridge>().HasAnyPendingRequest();
            }
        }

        /// <summary>
        /// Rebuilds the mission panel and the quest-tab dot from parsed bridge data. Each part is
        /// skipped while its bridge is not initialized.
        /// </summary>
        private void RefreshAchievementDisplay()
        {
            if (this._challengeBridge.IsInit)
            {
                // The pulse is removed first, so it comes back only when the current data calls
                // for it.
                this.btn_challenge.RemovePulse();
                this._challengeBridge.ParseRawData();
                this._unclaimedChallengeVO = this._challengeBridge.GetUnclaimedChallenge();
                this.btn_challenge.HasUnclaimedChallange = (this._unclaimedChallengeVO != null);
                if (this.btn_challenge.HasUnclaimedChallange)
                {
                    this.btn_challenge.DescriptionID = this._unclaimedChallengeVO.DescriptionStrId;
                    // Early missions pulse: chapter 2 index 7 pulses, but chapter 3 index 0 or
                    // chapter 1 index 8 does not.
                    if (this._unclaimedChallengeVO.ChapterId < 3 && this._unclaimedChallengeVO.Index < 8)
                    {
                        this.btn_challenge.DisplayPulse();
                    }
                }
                else
                {
                    // Only with nothing to claim does the panel show the current mission, with a
                    // dot if that mission is new.
                    this._currentChallengeVO = this._challengeBridge.GetCurrentChallenge();
                    if (this._currentChallengeVO != null)
                    {
                        this.btn_challenge.DescriptionID = this._currentChallengeVO.DescriptionStrId;
                        this.btn_challenge.ShowRedDot = this._currentChallengeVO.IsNew;
                        if (this._currentChallengeVO.ChapterId < 3 && this._currentChallengeVO.Index < 8)
                        {
                            this.btn_challenge.DisplayPulse();
                        }
                    }
                    else
                    {
                        // All missions done: default text, no dot, and the Go button reads View
                        // and, with no current mission, opens the mission menu.
                        this.btn_challenge.DescriptionID = "menu.main_missions_all_missions_completed";
                        this.btn_challenge.ShowRedDot = false;
                        this.btn_challenge.GoButton.LabelID = "menu.common_btn_view";
                    }
                }
            }
            if (this._questBridge.IsInit)
            {
                this._questBridge.ParseRawData();
                MainTabButton mainTabButton = this.list_tabs.GetItemByDataIndex(TAB_IDX_QUEST) as MainTabButton;
                mainTabButton.ShowRedDot = this._questBridge.CheckUnclaimedQuest();
            }
        }

        /// <summary>
        /// Back key: while in a MOBA queue state it cancels the queue; otherwise it asks for
        /// confirmation to leave the app.
        /// </summary>
        public override void OnBackKeyPress()
        {
            if (base.Root.GetBridge<MobaBridge>().CurrentMobaState >= MobaStates.QueueStart && base.Root.GetBridge<MobaBridge>().CurrentMobaState <= MobaStates.QueueEnd)
            {
                base.Root.GetBridge<MobaBridge>()?.CancelQueueRequest(true, null);
                return;
            }
            base.Root.GetControl<GenericAlert>().Alert("android.STR_EXIT_GAME_AND", "android.EXIT_CONFIRMATION_AND", "menu.common_btn_ok", "menu.common_btn_cancel", new PopUpAnswerHandler(this.PopUpConfirmationHandler), true, false, null, null, true, true);
        }

        /// <summary>
        /// Only a Confirm answer exits the app; any other answer leaves the menu as it is.
        /// </summary>
        private void PopUpConfirmationHandler(object sender, PopUpAnswer args)
        {
            if (args.Action == PopUpAnswer.PopUpAction.Confirm)
            {
                MenuManager.ExitAppAndroid();
            }
        }

        /// <summary>
        /// Writes a field by token at level 0, using the numbering of GetFastAccessToken. An
        /// unknown token throws FastAccessException, and a higher level is passed to the base with
        /// the level reduced by one.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level == 0)
            {
                switch (token)
                {
                    case 1:
                        // Each cast must match the field's type, or the write throws
                        // InvalidCastException.
                        this._animationBridge = (AnimationBridge)value;
                        return;
                    case 2:
                        this._inventoryBridge = (InventoryBridge)value;
                        return;
                    case 3:
                        this._challengeBridge = (ChallengeBridge)value;
                        return;
                    case 4:
                        this._questBridge = (QuestBridge)value;
                        return;
                    case 5:
                        this._gachaBridge = (GachaBridge)value;
                        return;
                    case 6:
                        this._inboxBridge = (InboxBridge)value;
                        return;
                    case 7:
                        this._shopBridge = (ShopBridge)value;
                        return;
                    case 8:
                        this._mobaBridge = (MobaBridge)value;
                        return;
                    case 9:
                        this._mmoMapBridge = (MMOMapBridge)value;
                        return;
                    case 10:
                        this._currentChallengeVO = (ChallengeItemVO)value;
                        return;
                    case 11:
                        this._unclaimedChallengeVO = (ChallengeItemVO)value;
                        return;
                    case 12:
                        this.tween = (TweenMax)value;
                        return;
                    case 13:
                        this._pendingMenus = (List<Type>)value;
                        return;
                    case 14:
                        this._debugStarterPackOn = (bool)value;
                        return;
                    case 15:
                        this.list_tabs = (ListBase)value;
                        return;
                    case 16:
                        this.btn_challenge = (MainChallengeButton)value;
                        return;
                    case 17:
                        this.btn_pvp = (MainButtonFull)value;
                        return;
                    case 18:
                        this.btn_solo = (MainButtonFull)value;
                        return;
                    case 19:
                        this.btn_promo = (MainPromoButton)value;
                        return;
                    case 20:
                        this.btn_champions = (MainIconButton)value;
                        return;
                    case 21:
                        this.btn_shop = (MainIconButton)value;
                        return;
                    case 22:
                        this.btn_gacha = (MainIconButton)value;
                        return;
                    case 23:
                        this.btn_cheat = (SimpleButton)value;
                        return;
                    case 24:
                        this.btn_debug = (SimpleButton)value;
                        return;
                }
                throw new FastAccessException(token);
            }
            base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
        }

        /// <summary>
        /// Read counterpart of SetFastValue, with the same token numbering, level forwarding and
        /// exception for unknown tokens.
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
                    return this._animationBridge;
                case 2:
                    return this._inventoryBridge;
                case 3:
                    return this._challengeBridge;
                case 4:
                    return this._questBridge;
                case 5:
                    return this._gachaBridge;
                case 6:
                    return this._inboxBridge;
                case 7:
                    return this._shopBridge;
                case 8:
                    return this._mobaBridge;
                case 9:
                    return this._mmoMapBridge;
                case 10:
                    return this._currentChallengeVO;
                case 11:
                    return this._unclaimedChallengeVO;
                case 12:
                    return this.tween;
                case 13:
                    return this._pendingMenus;
                case 14:
                    return this._debugStarterPackOn;
                case 15:
                    return this.list_tabs;
                case 16:
                    return this.btn_challenge;
                case 17:
                    return this.btn_pvp;
                case 18:
                    return this.btn_solo;
                case 19:
                    return this.btn_promo;
                case 20:
                    return this.btn_champions;
                case 21:
                    return this.btn_shop;
                case 22:
                    return this.btn_gacha;
                case 23:
                    return this.btn_cheat;
                case 24:
                    return this.btn_debug;
                default:
                    throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// Synchronized, so concurrent callers are serialized and the static map is built only
        /// once.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int GetFastAccessToken(FastTokenKey fastTokenKey, int level)
        {
            // Keys pair this type's assembly-qualified name with a field name. The tokens 1 to 24
            // must match the switch cases in SetFastValue and GetFastValue.
            if (Main.__FastAccessMap == null)
            {
                Main.__FastAccessMap = new Dictionary<FastTokenKey, int>(24)
                {
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Main", "_animationBridge"),
                        1
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Main", "_inventoryBridge"),
                        2
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Main", "_challengeBridge"),
                        3
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Main", "_questBridge"),
                        4
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Main", "_gachaBridge"),
                        5
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Main", "_inboxBridge"),
                        6
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Main", "_shopBridge"),
                        7
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Main", "_mobaBridge"),
                        8
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Main", "_mmoMapBridge"),
                        9
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Main", "_currentChallengeVO"),
                        10
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Main", "_unclaimedChallengeVO"),
                        11
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Main", "tween"),
                        12
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Main", "_pendingMenus"),
                        13
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Main", "_debugStarterPackOn"),
                        14
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Main", "list_tabs"),
                        15
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Main", "btn_challenge"),
                        16
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Main", "btn_pvp"),
                        17
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Main", "btn_solo"),
                        18
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Main", "btn_promo"),
                        19
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Main", "btn_champions"),
                        20
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Main", "btn_shop"),
                        21
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Main", "btn_gacha"),
                        22
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Main", "btn_cheat"),
                        23
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Main", "btn_debug"),
                        24
                    }
                };
            }
            int num;
            // Names not declared here are looked up through MenuBase.brk with the level raised by
            // one.
            if (!Main.__FastAccessMap.TryGetValue(fastTokenKey, out num))
            {
                num = MenuBase.brk(fastTokenKey, level + 1);
            }
            else
            {
                // The level is packed above bit 24 of the token: btn_shop at level 2 gives 21 | (2
                // << 24) = 33554453.
                num |= level << 24;
            }
            return num;
        }
    }
}
