/*
 * Builds and runs the arena menu, a five-tab screen for attacking queued PVP opponents, setting a
 * defense, browsing rankings and league rewards, and fighting rivals. Init creates every display
 * object once and groups them into per-tab holders, and DisplayTab shows only the holders for the
 * selected tab. On each focus, OnFocusIn points the static GameplayBridge fields at arena play and
 * asks the PVP bridge to refresh arena state. The first time, or whenever IsDataUpToDate has been
 * cleared, it also builds the tab list and calls InitData, which loads opponents, player identity,
 * score, rank, leagues and rivals. Most server work is asynchronous: each request opens a named
 * Throbber transaction that its callback closes before it updates lists, labels or alerts.
 * Listeners are attached only while the menu has focus, and tutorial targets exist from Init to
 * Destroy.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Game;
using System;
using System.Collections.Generic;
using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.Leaderboards;
using UserInterface.Bridges.MOBA;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.LiveOps;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Arena.Controls;
using UserInterface.Menus.Leaderboards.Controls;
using UserInterface.Menus.Shop;
using UserInterface.Menus.TeamSelection;
using UserInterface.Menus.Shop.Controls;
using UserInterface.Menus.Help;
using UserInterface.Utilities;
using UserInterface.Menus.MOBA;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface.Menus.Arena
{
  public class Arena : MenuBase, IFastAccess
  {
    /// <summary>
    /// Bridges are cached in Init and set to null in Destroy.
    /// </summary>
    private AsyncPVPBridge _pvpBridge;
    private InventoryBridge _inventoryBridge;
    private PlayerProfileBridge _playerProfileBridge;
    /// <summary>
    /// The order of this list fixes the tab indices. The tab button at index i is labelled and
    /// selected by _activeTabs[i], so Rivals is at index 4, which is the index OnFocusIn uses for
    /// the red dot. Any "tabIndex" pushed to this menu refers to this order.
    /// </summary>
    private List<ArenaTab> _activeTabs;
    /// <summary>
    /// Remaining attempts for the skip-challenger ad state request. GetAdStateCallback decrements
    /// it on each failed response and stops retrying when it reaches zero. The count is shared by
    /// every InitData call on this instance.
    /// </summary>
    private int _retryNumForAds = 3;
    private int _playerLevel;
    private int _PVPtrophyAmount;
    private ArenaTab _currentTab;
    private int _currentSeason;
    private Sprite mc_topHolder;
    private ImageLoaderBase mc_attackPlayerAvatar;
    private ImageLoaderBase mc_attackLeagueIcon;
    private TextBase tf_attackPlayerName;
    private TextBase tf_attackPlayerLevel;
    private ImageLoaderBase mc_attackPvpTrophies;
    private TextBase tf_attackPvpTrophies;
    private TextBase tf_attackRank;
    private Sprite mc_titleHolder;
    private TextBase tf_title;
    private TextBase tf_arenaSeason;
    private Sprite mc_arenaHolder;
    /// <summary>
    /// Opponent list of the Attack tab. Its ItemCount comes from GetAttackTargetCount in
    /// RefreshData, and AttackItemDataHandler fills each row.
    /// </summary>
    private ScrollableListBase list_attack;
    private Sprite mc_arenaUnavailable;
    private TimerText mc_arenaUnavailableTimer;
    private ArenaDefense mc_defense;
    /// <summary>
    /// This list is filled only after RankingDataCallback succeeds. DisplayTab treats an ItemCount
    /// of zero as the signal to request the rankings.
    /// </summary>
    private ScrollableListBase list_rankings;
    private ScrollableListBase list_rewards;
    private Sprite mc_rivalsHolder;
    private Sprite mc_rivalsLocked;
    private TextBase tf_instructions;
    private ScrollableListBase list_rivals;
    private Sprite mc_bannerHolder;
    private ImageLoaderBase mc_leagueIcon;
    private TextBase tf_playerName;
    private TextBase tf_playerRankLabel;
    private TextBase tf_playerRank;
    private BitmapBase mc_banner;
    private Sprite mc_seasonEnd;
    private TextBase tf_seasonEndLabel;
    private TimerText mc_seasonEndTimer;
    private SimpleButton btn_hint;
    private SimpleButton btn_pvpShop;
    private ListBase list_tabs;
    private Sprite mc_refreshHolder;
    private TextBase tf_refreshLabel;
    /// <summary>
    /// Countdown set from GetRefreshTimer. When it completes, RefreshTimerCompleteHandler reads the
    /// bridge again.
    /// </summary>
    private TimerText mc_refresh;
    private ShopRefreshButton btn_refresh;
    private BitmapBase mc_portrait;
    /// <summary>
    /// Tab index handed in through OnPush under "tabIndex". The next OnFocusIn selects it after the
    /// default tab 0 and then clears it, so it is applied only once.
    /// </summary>
    private int? _reservedTabIndex;
    /// <summary>
    /// Avatar path shown only in the top strip of the Attack tab. The getter reads back the
    /// loader's current path.
    /// </summary>
    public string Avatar
    {
      get => this.mc_attackPlayerAvatar.ImagePath;
      set => this.mc_attackPlayerAvatar.ImagePath = value;
    }

    /// <summary>
    /// Set by SetLeagueInfos from the arena score. It stays null until that asynchronous score
    /// arrives, and while it is null the attack rows show 0 tokens.
    /// </summary>
    public ArenaTableComponent.LeagueInfo League { get; set; }

    /// <summary>
    /// Writes one path to both the Attack strip icon and the rankings banner icon, so the two show
    /// the same league. The getter reads the Attack icon.
    /// </summary>
    public string LeagueIcon
    {
      get => this.mc_attackLeagueIcon.ImagePath;
      set => this.mc_attackLeagueIcon.ImagePath = this.mc_leagueIcon.ImagePath = value;
    }

    /// <summary>
    /// The setter applies the localization manager's font choice to the name and copies the result
    /// into the banner and Attack strip fields. The getter returns the banner's text.
    /// </summary>
    public string PlayerName
    {
      get => this.tf_playerName.Text;
      set
      {
        string name = LocalizationManager.ApplyIdealFont(value);
        this.tf_playerName.Text = this.tf_attackPlayerName.Text = name;
      }
    }

    /// <summary>
    /// Stores the number and rebuilds the Attack strip text as the localized level label, a space
    /// and the number. For level 12 that is the label followed by " 12".
    /// </summary>
    public int PlayerLevel
    {
      get => this._playerLevel;
      set
      {
        this._playerLevel = value;
        this.tf_attackPlayerLevel.Text = LocalizationManager.FromStringID("menu.arena_level") + " " + (object) this._playerLevel;
      }
    }

    /// <summary>
    /// Because of the null check, the value is stored even when it is set before Init has created
    /// the text field. In that case the field shows it only on the next assignment.
    /// </summary>
    public int PVPtrophyAmount
    {
      get => this._PVPtrophyAmount;
      set
      {
        this._PVPtrophyAmount = value;
        if (this.tf_attackPvpTrophies == null)
          return;
        this.tf_attackPvpTrophies.Text = this._PVPtrophyAmount.ToString();
      }
    }

    public string PVPtrophyIcon
    {
      get => this.mc_attackPvpTrophies.ImagePath;
      set => this.mc_attackPvpTrophies.ImagePath = value;
    }

    /// <summary>
    /// One-based rank written by SetPVPRank. A value of zero or less counts as unranked for the
    /// rank labels and for the player highlight in the rankings list.
    /// </summary>
    public int PVPrank { get; set; }

    /// <summary>
    /// The setter is private, so the tab changes only through TabsItemSelectHandler. Every
    /// assignment runs DisplayTab, even when the same tab is set again.
    /// </summary>
    public ArenaTab CurrentTab
    {
      get => this._currentTab;
      private set
      {
        this._currentTab = value;
        this.DisplayTab();
      }
    }

    public ScrollableListBase ListOpponents => this.list_attack;

    public ScrollableListBase ListRivals => this.list_rivals;

    public ListBase ListTabs => this.list_tabs;

    /// <summary>
    /// The setter formats the season title string with the number and puts the result in
    /// tf_arenaSeason.
    /// </summary>
    public int CurrentSeason
    {
      get => this._currentSeason;
      set
      {
        this._currentSeason = value;
        this.tf_arenaSeason.Text = LocalizationManager.ParseStringID("menu.arena_season_title", this._currentSeason);
      }
    }

    /// <summary>
    /// Sets only names, ids, energy and currency lists and the tab order. No display objects exist
    /// until Init runs, so the property setters that write to text fields cannot be used before
    /// then.
    /// </summary>
    public Arena()
    {
      this.Name = "menu_arena";
      this.TitleStrId = "menu.arena_title";
      // Energies is replaced by a fresh list, whereas "Pvp" is appended to whatever Currencies
      // already holds.
      this.Energies = new List<string>()
      {
        "EnergyPVP"
      };
      this.Currencies.Add("Pvp");
      this._activeTabs = new List<ArenaTab>()
      {
        ArenaTab.Attack,
        ArenaTab.SetDefense,
        ArenaTab.Rankings,
        ArenaTab.Rewards,
        ArenaTab.Rivals
      };
      this.ViewId = "menu_arena";
    }

    /// <summary>
    /// Builds the whole screen once: per-tab holders and lists, the shared banner, bottom frame,
    /// refresh row, tab list, help button and title. It then registers three tutorial targets.
    /// OnFocusIn and InitData fill in the data later.
    /// </summary>
    protected override void Init()
    {
      base.Init();
      // Bridges are cached here and released in Destroy. The callbacks that can arrive later check
      // for that before using them.
      this._pvpBridge = Root.GetBridge<AsyncPVPBridge>();
      this._playerProfileBridge = Root.GetBridge<PlayerProfileBridge>();
      this._inventoryBridge = Root.GetBridge<InventoryBridge>();
      // Portrait that DisplayTab shows only on the Attack and Rivals tabs.
      this.mc_portrait = new BitmapBase(Assets.menuRivals.rivals_picture);
      this.mc_portrait.Name = "mc_portrait";
      this.mc_portrait.X = 1000f;
      this.mc_portrait.Y = 20f;
      this.AddChild(this.mc_portrait);
      // All Attack tab content goes under mc_arenaHolder, so DisplayTab can hide the list, the
      // unavailable overlay, the shop button and the top strip with one flag.
      this.mc_arenaHolder = new Sprite();
      this.mc_arenaHolder.Name = "mc_arenaHolder";
      this.AddChild(this.mc_arenaHolder);
      Rectangle attackArea = new Rectangle(0.0f, 0.0f, 1300f, 704f);
      // The mask starts 10 left of and 23 above the list area and is 23 taller (704 + 23 = 727),
      // so content drawn just above the list's top edge is not clipped.
      Rectangle attackMask = new Rectangle(-10f, -23f, attackArea.Width, attackArea.Height + 23f);
      this.list_attack = new ScrollableListBase(ListStrategies.Grid, typeof (ArenaAttackItem), attackArea, new Rectangle?(), 1f, 1, 23f, 0.0f, false, 0.1f, 0.1f, 0.75f, 20f);
      this.list_attack.Name = "list_attack";
      this.list_attack.X = 46f;
      this.list_attack.Y = 342f;
      this.list_attack.AddMask(attackMask);
      this.mc_arenaHolder.AddChild(this.list_attack);
      // The unavailable overlay is added after list_attack in the same holder. In display-list
      // order it is therefore drawn over the opponent list when InitData or
      // ArenaStateRefreshedCallback makes it visible.
      this.mc_arenaUnavailable = new Sprite();
      this.mc_arenaUnavailable.Name = "mc_arenaUnavailable";
      this.mc_arenaUnavailable.Visible = false;
      this.mc_arenaHolder.AddChild(this.mc_arenaUnavailable);
      // Full-screen rectangle built from the master size at 85% alpha, which dims the whole Attack
      // tab behind the lock message.
      Sprite unavailableOverlay = Draw.DrawRectangle(Config.Global.Master, new uint?(1184811U));
      unavailableOverlay.Name = "mc_arenaUnavailableOverlay";
      unavailableOverlay.Alpha = 0.85f;
      this.mc_arenaUnavailable.AddChild(unavailableOverlay);
      this.mc_arenaUnavailableTimer = new TimerText();
      this.mc_arenaUnavailableTimer.Name = "mc_arenaUnavailableTimer";
      this.mc_arenaUnavailableTimer.X = 824f;
      this.mc_arenaUnavailableTimer.Y = 750f;
      this.mc_arenaUnavailableTimer.Textfield.Width = 400f;
      this.mc_arenaUnavailableTimer.Textfield.FontSize = 80;
      // The timer counts down. InitData shows it only when the mode's unavailable time is above
      // zero.
      this.mc_arenaUnavailableTimer.IsRewinding = true;
      this.mc_arenaUnavailable.AddChild(this.mc_arenaUnavailableTimer);
      BitmapBase unavailableIcon = new BitmapBase(Assets.menuSlabs.icon_locked);
      unavailableIcon.Name = "mc_arenaUnavailableIcon";
      unavailableIcon.X = 1024f;
      unavailableIcon.Y = 483f;
      unavailableIcon.Center();
      this.mc_arenaUnavailable.AddChild(unavailableIcon);
      TextBase unavailableText = new TextBase();
      unavailableText.Name = "tf_arenaUnavailableText";
      unavailableText.X = 150f;
      unavailableText.Y = 647f;
      // The width leaves a 150 margin on each side of the master width: the X offset of 150 on the
      // left and the same amount again on the right.
      unavailableText.Width = Config.Global.Master.Width - unavailableText.X * 2f;
      unavailableText.FontName = "Roboto";
      unavailableText.FontSize = 35;
      unavailableText.TextColor = 15638071U;
      unavailableText.StringID = "menu.arena_unavailable";
      this.mc_arenaUnavailable.AddChild(unavailableText);
      this.btn_pvpShop = new SimpleButton(Assets.commonButton.btn_large);
      this.btn_pvpShop.Name = "btn_pvpShop";
      this.btn_pvpShop.X = 1520f;
      this.btn_pvpShop.Y = 920f;
      this.btn_pvpShop.LabelID = "menu.mobarewards_btn_pvp_shop";
      this.mc_arenaHolder.AddChild(this.btn_pvpShop);
      this.mc_topHolder = new Sprite();
      this.mc_topHolder.Name = "mc_topHolder";
      this.mc_arenaHolder.AddChild(this.mc_topHolder);
      BitmapBase topBackground = new BitmapBase(Assets.menuArena.arena_bg_top);
      topBackground.Name = "mc_backgroundOfTop";
      topBackground.Y = 112f;
      this.mc_topHolder.AddChild(topBackground);
      BitmapBase separator1 = new BitmapBase(Assets.menuArena.arena_separator_top);
      separator1.Name = "mc_separator01";
      separator1.X = 635f;
      separator1.Y = 140f;
      this.mc_topHolder.AddChild(separator1);
      BitmapBase separator2 = new BitmapBase(Assets.menuArena.arena_separator_top);
      separator2.Name = "mc_separator02";
      separator2.X = 918f;
      separator2.Y = 140f;
      this.mc_topHolder.AddChild(separator2);
      this.tf_attackRank = new TextBase();
      this.tf_attackRank.Name = "tf_rank";
      this.tf_attackRank.X = 976f;
      this.tf_attackRank.Y = 216f;
      this.tf_attackRank.Width = 700f;
      this.tf_attackRank.TextColor = 8950472U;
      this.tf_attackRank.FontName = "BebasNeue";
      this.tf_attackRank.FontSize = 100;
      this.tf_attackRank.Align = TextFormatAlign.Left;
      this.tf_attackRank.IsUpperCase = true;
      this.mc_topHolder.AddChild(this.tf_attackRank);
      // The loader rectangle is offset by half of its 180 size, so the trophy icon is centered on
      // its X, Y point.
      this.mc_attackPvpTrophies = new ImageLoaderBase(new Rectangle(-90f, -90f, 180f, 180f));
      this.mc_attackPvpTrophies.Name = "mc_pvpCurrency";
      this.mc_attackPvpTrophies.X = 740f;
      this.mc_attackPvpTrophies.Y = 206f;
      this.mc_topHolder.AddChild(this.mc_attackPvpTrophies);
      this.tf_attackPvpTrophies = new TextBase();
      this.tf_attackPvpTrophies.Name = "tf_attackPvpTrophies";
      this.tf_attackPvpTrophies.TextColor = 15396086U;
      this.tf_attackPvpTrophies.FontSize = 50;
      this.tf_attackPvpTrophies.Width = 250f;
      this.tf_attackPvpTrophies.X = 786f;
      this.tf_attackPvpTrophies.Y = 216f;
      this.tf_attackPvpTrophies.Align = TextFormatAlign.Left;
      this.tf_attackPvpTrophies.UseDefaultShadow = false;
      this.mc_topHolder.AddChild(this.tf_attackPvpTrophies);
      this.tf_attackPlayerName = new TextBase();
      this.tf_attackPlayerName.Name = "tf_attackPlayerName";
      this.tf_attackPlayerName.X = 408f;
      this.tf_attackPlayerName.Y = 198f;
      this.tf_attackPlayerName.Width = 220f;
      this.tf_attackPlayerName.FontName = "BebasNeue";
      this.tf_attackPlayerName.FontSize = 50;
      this.tf_attackPlayerName.TextColor = 15396086U;
      this.tf_attackPlayerName.Align = TextFormatAlign.Left;
      this.tf_attackPlayerName.IsUpperCase = true;
      this.mc_topHolder.AddChild(this.tf_attackPlayerName);
      this.tf_attackPlayerLevel = new TextBase();
      this.tf_attackPlayerLevel.Name = "tf_attackPlayerLevel";
      this.tf_attackPlayerLevel.X = 408f;
      this.tf_attackPlayerLevel.Y = 237f;
      this.tf_attackPlayerLevel.Width = 220f;
      this.tf_attackPlayerLevel.FontName = "Roboto";
      this.tf_attackPlayerLevel.FontSize = 30;
      this.tf_attackPlayerLevel.TextColor = 8950472U;
      this.tf_attackPlayerLevel.Align = TextFormatAlign.Left;
      this.mc_topHolder.AddChild(this.tf_attackPlayerLevel);
      this.mc_attackLeagueIcon = new ImageLoaderBase(170f, 168f);
      this.mc_attackLeagueIcon.Name = "mc_leagueIcon";
      this.mc_attackLeagueIcon.X = 222f;
      this.mc_attackLeagueIcon.Y = 128f;
      this.mc_topHolder.AddChild(this.mc_attackLeagueIcon);
      // A 150 square behind the 146 avatar loader. The loader sits 2 in from each side, which
      // leaves a 2-wide border.
      Sprite avatarBackground = Draw.DrawRectangle(0.0f, 0.0f, 150f, 150f, new uint?(6651329U));
      avatarBackground.Name = "mc_playerAvatarBg";
      avatarBackground.X = 50f;
      avatarBackground.Y = 145f;
      this.mc_topHolder.AddChild(avatarBackground);
      this.mc_attackPlayerAvatar = new ImageLoaderBase(146f, 146f);
      this.mc_attackPlayerAvatar.Name = "mc_avatar";
      this.mc_attackPlayerAvatar.X = 52f;
      this.mc_attackPlayerAvatar.Y = 147f;
      this.mc_topHolder.AddChild(this.mc_attackPlayerAvatar);
      // The defense tab lays out its own content. This menu only toggles its visibility and calls
      // its InitData.
      this.mc_defense = new ArenaDefense();
      this.mc_defense.Name = "mc_defense";
      this.AddChild(this.mc_defense);
      // Rankings and rewards share rankingsArea. The rewards list reuses rankingsView as its view
      // rectangle but has a wider mask and passes 62 where the rankings list passes 23.
      Rectangle rankingsArea = new Rectangle(-3f, -3f, 1295f, 878f);
      Rectangle rankingsView = new Rectangle(0.0f, 0.0f, 1295f, 805f);
      Rectangle rankingsMask = new Rectangle(-40f, -6f, 1330f, 875f);
      this.list_rankings = new ScrollableListBase(ListStrategies.Grid, typeof (RankItem), rankingsArea, new Rectangle?(rankingsView), 1f, 1, 23f, 0.0f, false, 0.1f, 0.1f, 0.75f, 20f);
      this.list_rankings.Name = "list_rankings";
      this.list_rankings.X = 48f;
      this.list_rankings.Y = 248f;
      this.list_rankings.AddMask(rankingsMask);
      this.AddChild(this.list_rankings);
      Rectangle rewardsView = rankingsView;
      Rectangle rewardsMask = new Rectangle(-50f, -28f, 1355f, 875f);
      this.list_rewards = new ScrollableListBase(ListStrategies.Grid, typeof (ArenaLeagueItem), rankingsArea, new Rectangle?(rewardsView), 1f, 1, 62f, 0.0f, false, 0.1f, 0.1f, 0.75f, 20f);
      this.list_rewards.Name = "list_rewards";
      this.list_rewards.X = 49f;
      this.list_rewards.Y = 269f;
      this.list_rewards.AddMask(rewardsMask);
      this.AddChild(this.list_rewards);
      this.mc_rivalsHolder = new Sprite();
      this.mc_rivalsHolder.Name = "mc_rivalsHolder";
      this.AddChild(this.mc_rivalsHolder);
      BitmapBase rivalsSeparator = new BitmapBase(Assets.menuRivals.rivals_separator);
      rivalsSeparator.Name = "mc_separator";
      rivalsSeparator.X = 47f;
      rivalsSeparator.Y = 252f;
      this.mc_rivalsHolder.AddChild(rivalsSeparator);
      Rectangle rivalsArea = new Rectangle(0.0f, 0.0f, 1290f, 852f);
      // Rivals use a top-aligned list strategy instead of Grid, and play a confirm sound when a
      // row is tapped.
      this.list_rivals = new ScrollableListBase((IListStrategy) new TopAlignedList(), typeof (RivalItem), rivalsArea, new Rectangle?(), 1f, 1, 24f, 0.0f, false, 0.1f, 0.1f, 0.75f, 20f);
      this.list_rivals.Name = "list_rivals";
      this.list_rivals.X = 48f;
      this.list_rivals.Y = 302f;
      this.list_rivals.SfxItemTap = "sfx_ui_confirm";
      this.list_rivals.AddMask(new Rectangle(0.0f, -37f, 1360f, 889f));
      this.mc_rivalsHolder.AddChild(this.list_rivals);
      this.tf_instructions = new TextBase();
      this.tf_instructions.Name = "tf_instructions";
      this.tf_instructions.X = 45f;
      this.tf_instructions.Y = 200f;
      this.tf_instructions.Width = 1300f;
      this.tf_instructions.FontName = "Roboto";
      this.tf_instructions.FontSize = 35;
      this.tf_instructions.TextColor = 8950472U;
      this.tf_instructions.Align = TextFormatAlign.Left;
      this.tf_instructions.StringID = "menu.challengers_menu_desc";
      this.mc_rivalsHolder.AddChild(this.tf_instructions);
      // The locked overlay mirrors the arena-unavailable overlay but shows the unlock message that
      // GameplayBridge returns for Rivals. InitData shows it while Rivals is not unlocked.
      this.mc_rivalsLocked = new Sprite();
      this.mc_rivalsLocked.Name = "mc_rivalsLocked";
      this.mc_rivalsLocked.Visible = false;
      this.mc_rivalsHolder.AddChild(this.mc_rivalsLocked);
      Sprite rivalsLockedOverlay = Draw.DrawRectangle(Config.Global.Master, new uint?(1184811U));
      rivalsLockedOverlay.Name = "mc_rivalsLockedOverlay";
      rivalsLockedOverlay.Alpha = 0.85f;
      this.mc_rivalsLocked.AddChild(rivalsLockedOverlay);
      BitmapBase rivalsLockedIcon = new BitmapBase(Assets.menuSlabs.icon_locked);
      rivalsLockedIcon.Name = "mc_rivalsLockedIcon";
      rivalsLockedIcon.X = 1024f;
      rivalsLockedIcon.Y = 483f;
      rivalsLockedIcon.Center();
      this.mc_rivalsLocked.AddChild(rivalsLockedIcon);
      TextBase rivalsLockedText = new TextBase();
      rivalsLockedText.Name = "tf_rivalsLockedText";
      rivalsLockedText.X = 150f;
      rivalsLockedText.Y = 647f;
      rivalsLockedText.Width = Config.Global.Master.Width - rivalsLockedText.X * 2f;
      rivalsLockedText.FontName = "Roboto";
      rivalsLockedText.FontSize = 35;
      rivalsLockedText.TextColor = 15638071U;
      rivalsLockedText.StringID = Root.GetBridge<GameplayBridge>().GetModeUnlockStringID(LevelType.Rivals);
      this.mc_rivalsLocked.AddChild(rivalsLockedText);
      // The banner holder at 1700, 635 is shared by Rankings and Rewards. Its children are
      // positioned relative to that point, so negative offsets place them above or left of it.
      this.mc_bannerHolder = new Sprite();
      this.mc_bannerHolder.Name = "mc_bannerHolder";
      this.mc_bannerHolder.X = 1700f;
      this.mc_bannerHolder.Y = 635f;
      this.AddChild(this.mc_bannerHolder);
      this.mc_banner = new BitmapBase(Assets.menuLeaderboards.leaderboard_banner);
      this.mc_banner.Name = "mc_banner";
      this.mc_banner.Center();
      this.mc_bannerHolder.AddChild(this.mc_banner);
      this.tf_playerRankLabel = new TextBase();
      this.tf_playerRankLabel.Name = "tf_playerRankLabel";
      this.tf_playerRankLabel.StringID = "menu.arena_rank";
      this.tf_playerRankLabel.X = -150f;
      this.tf_playerRankLabel.Y = -70f;
      this.tf_playerRankLabel.FontName = "Roboto";
      this.tf_playerRankLabel.FontSize = 30;
      this.tf_playerRankLabel.TextColor = 9869556U;
      this.mc_bannerHolder.AddChild(this.tf_playerRankLabel);
      this.tf_playerName = new TextBase();
      this.tf_playerName.Name = "tf_playerName";
      this.tf_playerName.X = -150f;
      this.tf_playerName.Y = -200f;
      // The placeholder texts "PLAYER NAME" and "999" remain until PlayerName and SetPVPRank
      // overwrite them.
      this.tf_playerName.Text = "PLAYER NAME";
      this.tf_playerName.TextColor = 9869556U;
      this.tf_playerName.FontName = "BebasNeue";
      this.tf_playerName.FontSize = 60;
      this.mc_bannerHolder.AddChild(this.tf_playerName);
      this.tf_playerRank = new TextBase();
      this.tf_playerRank.Name = "tf_playerRank";
      this.tf_playerRank.Width = 500f;
      this.tf_playerRank.X = -250f;
      this.tf_playerRank.Y = 50f;
      this.tf_playerRank.Text = "999";
      this.tf_playerRank.FontName = "LatinTitle";
      this.tf_playerRank.FontSize = 235;
      this.tf_playerRank.Filters = new Filter[1]
      {
        (Filter) new GlowFilter(Color32.FromARGB(2862437553U), 52f, 36f, 2f)
      };
      this.mc_bannerHolder.AddChild(this.tf_playerRank);
      // The loader rectangle is offset by half of 250 x 247, so the league icon is centered on the
      // holder's X and sits 370 above its origin.
      this.mc_leagueIcon = new ImageLoaderBase(-125f, -123.5f, 250f, 247f);
      this.mc_leagueIcon.Name = "mc_leagueIcon";
      this.mc_leagueIcon.X = 0.0f;
      this.mc_leagueIcon.Y = -370f;
      this.mc_bannerHolder.AddChild(this.mc_leagueIcon);
      BitmapBase bottomFrame = new BitmapBase(Assets.commonMisc.bottom_frame);
      bottomFrame.Name = "mc_background";
      // Aligns the frame's bottom edge with the master height. The refresh row and the tab list
      // are then placed relative to its Y.
      bottomFrame.Y = Config.Global.Master.Height - bottomFrame.Height;
      this.AddChild(bottomFrame);
      this.mc_refreshHolder = new Sprite();
      this.mc_refreshHolder.Name = "mc_refreshHolder";
      this.mc_refreshHolder.Y = bottomFrame.Y;
      this.AddChild(this.mc_refreshHolder);
      this.btn_refresh = new ShopRefreshButton();
      this.btn_refresh.Name = "btn_refresh";
      this.btn_refresh.X = 1760f;
      this.btn_refresh.Y = 20f;
      this.btn_refresh.ScaleX = 0.75f;
      this.btn_refresh.ScaleY = 0.75f;
      this.btn_refresh.LabelID = "menu.common_btn_refresh";
      // The starting cost is 10 Hard. RefreshData and RefreshTimerCompleteHandler later set it to
      // 0 when CanRefreshOpponents is true and to 10 otherwise.
      this.btn_refresh.CurrencyId = "Hard";
      this.btn_refresh.Cost = 10f;
      this.btn_refresh.LabelAsset.Y = 48f;
      this.mc_refreshHolder.AddChild(this.btn_refresh);
      this.mc_refresh = new TimerText();
      this.mc_refresh.Name = "tf_refresh";
      this.mc_refresh.X = 1480f;
      this.mc_refresh.Y = 58f;
      this.mc_refresh.IsRewinding = true;
      this.mc_refresh.Textfield.Width = 260f;
      this.mc_refresh.Textfield.FontName = "BebasNeue";
      this.mc_refresh.Textfield.FontSize = 40;
      this.mc_refresh.Textfield.TextColor = 15396086U;
      this.mc_refreshHolder.AddChild(this.mc_refresh);
      this.tf_refreshLabel = new TextBase();
      this.tf_refreshLabel.Name = "tf_refreshLabel";
      this.tf_refreshLabel.X = 1480f;
      this.tf_refreshLabel.Y = 34f;
      this.tf_refreshLabel.Width = 260f;
      this.tf_refreshLabel.FontName = "Roboto";
      this.tf_refreshLabel.FontSize = 30;
      this.tf_refreshLabel.TextColor = 8950472U;
      this.tf_refreshLabel.StringID = "menu.arena_refresh_in";
      this.mc_refreshHolder.AddChild(this.tf_refreshLabel);
      this.list_tabs = new ListBase();
      this.list_tabs.Name = "list_tabs";
      this.list_tabs.X = 5f;
      this.list_tabs.Y = bottomFrame.Y - 4f;
      // OnFocusIn sets ItemCount, and TabsItemCreationHandler then creates each tab button on
      // demand.
      this.list_tabs.CreateItemFunction = new Ixtarex.Engine.UI.Controls.ListView.CreateItemDelegate(this.TabsItemCreationHandler);
      this.AddChild(this.list_tabs);
      this.btn_hint = new SimpleButton(Assets.commonButton.button_help, true);
      this.btn_hint.Name = "btn_hint";
      this.btn_hint.X = 1980f;
      this.btn_hint.Y = 175f;
      this.btn_hint.SfxTouchEnd = null;
      this.AddChild(this.btn_hint);
      this.mc_titleHolder = new Sprite();
      this.mc_titleHolder.Name = "mc_titleHolder";
      this.AddChild(this.mc_titleHolder);
      BitmapBase leaguesSeparator = new BitmapBase(Assets.menuArena.arena_leagues_separator);
      leaguesSeparator.Name = "mc_separator";
      leaguesSeparator.X = 50f;
      leaguesSeparator.Y = 238f;
      this.mc_titleHolder.AddChild(leaguesSeparator);
      this.tf_title = new TextBase();
      this.tf_title.Name = "tf_title";
      this.tf_title.X = 48f;
      this.tf_title.Y = 194f;
      this.tf_title.Width = 1290f;
      this.tf_title.FontName = "BebasNeue";
      this.tf_title.FontSize = 50;
      this.tf_title.TextColor = 15396086U;
      this.tf_title.Filters = new Filter[1]
      {
        (Filter) new GlowFilter(Color32.Cyan, 20f, 20f, 1f, false)
      };
      this.tf_title.Align = TextFormatAlign.Left;
      this.mc_titleHolder.AddChild(this.tf_title);
      this.tf_arenaSeason = new TextBase();
      this.tf_arenaSeason.Name = "tf_arenaSeason";
      this.tf_arenaSeason.X = 48f;
      this.tf_arenaSeason.Y = 194f;
      this.tf_arenaSeason.Width = 1290f;
      this.tf_arenaSeason.FontName = "BebasNeue";
      this.tf_arenaSeason.FontSize = 50;
      this.tf_arenaSeason.TextColor = 15396086U;
      this.tf_arenaSeason.Align = TextFormatAlign.Center;
      this.mc_seasonEnd = new Sprite();
      this.mc_seasonEnd.Name = "mc_seasonEnd";
      // The season end row ignores mouse input for itself and for its children.
      this.mc_seasonEnd.MouseChildren = false;
      this.mc_seasonEnd.MouseEnabled = false;
      this.mc_seasonEnd.X = 1140f;
      this.mc_seasonEnd.Y = 205f;
      this.AddChild(this.mc_seasonEnd);
      this.tf_seasonEndLabel = new TextBase();
      this.tf_seasonEndLabel.Name = "tf_seasonEndLabel";
      this.tf_seasonEndLabel.FontName = "BebasNeue";
      this.tf_seasonEndLabel.FontSize = 40;
      this.tf_seasonEndLabel.Width = 350f;
      this.tf_seasonEndLabel.X = -350f;
      this.tf_seasonEndLabel.Align = TextFormatAlign.Center;
      this.tf_seasonEndLabel.TextColor = 8950472U;
      this.tf_seasonEndLabel.StringID = "menu.arena_season_end_in";
      this.mc_seasonEnd.AddChild(this.tf_seasonEndLabel);
      this.mc_seasonEndTimer = new TimerText();
      this.mc_seasonEndTimer.Name = "mc_seasonEndTimer";
      this.mc_seasonEndTimer.IsRewinding = true;
      this.mc_seasonEndTimer.Textfield.Width = 260f;
      this.mc_seasonEndTimer.Textfield.FontName = "BebasNeue";
      this.mc_seasonEndTimer.Textfield.FontSize = 40;
      this.mc_seasonEndTimer.Textfield.Align = TextFormatAlign.Left;
      this.mc_seasonEndTimer.Textfield.TextColor = 15396086U;
      this.mc_seasonEndTimer.Textfield.X = 15f;
      // Moves the timer text up by half its height, so it is vertically centered on the row's
      // origin. The label to its left spans -350 to 0, and the timer starts 15 to the right.
      this.mc_seasonEndTimer.Textfield.Y = -0.5f * this.mc_seasonEndTimer.Textfield.Height;
      this.mc_seasonEnd.AddChild(this.mc_seasonEndTimer);
      // Tutorial targets are registered under fixed keys, and Destroy unregisters the same three
      // keys.
      TutorialBridgeRef.RegisterTarget("arena_list_opponent", (DisplayObject) this.list_attack, 470f);
      TutorialBridgeRef.RegisterTarget("arena_list_tabs", (DisplayObject) this.list_tabs, 10f, 10f);
      TutorialBridgeRef.RegisterTarget("rivals_list_rivals", (DisplayObject) this.list_rivals, 490f);
    }

    /// <summary>
    /// Removes the tutorial targets before the base teardown, then drops the bridge references.
    /// LoadOpponentsCallback checks _pvpBridge for null, so a response that arrives after this
    /// point returns early.
    /// </summary>
    protected override void Destroy()
    {
      TutorialBridgeRef.UnregisterTarget("arena_list_opponent");
      TutorialBridgeRef.UnregisterTarget("arena_list_tabs");
      TutorialBridgeRef.UnregisterTarget("rivals_list_rivals");
      base.Destroy();
      this._playerProfileBridge = null;
      this._inventoryBridge = null;
      this._pvpBridge = null;
    }

    /// <summary>
    /// Handlers are attached only while this menu has focus. UnregisterFocusedListeners removes
    /// each one with a new delegate for the same target and method, which C# treats as equal, so
    /// the two lists must stay in step.
    /// </summary>
    protected override void RegisterFocusedListeners()
    {
      base.RegisterFocusedListeners();
      this.btn_refresh.TouchEnd += new TouchEventHandler(this.RefreshTouchEndHandler);
      this.mc_refresh.TimerComplete += new TimerText.TimerEventDelegate(this.RefreshTimerCompleteHandler);
      this.list_attack.ItemData += new ItemDataDelegate(this.AttackItemDataHandler);
      this.list_rankings.ItemData += new ItemDataDelegate(this.RankingsItemDataHandler);
      this.list_rankings.ItemTap += new ItemTapDelegate(this.RankItemTapHandler);
      this.list_rewards.ItemData += new ItemDataDelegate(this.RewardsItemDataHandler);
      this.list_rivals.ItemData += new ItemDataDelegate(this.RivalsItemDataHandler);
      this.list_rivals.ItemTap += new ItemTapDelegate(this.RivalsItemTapHandler);
      this.list_tabs.ItemSelect += new ItemSelectDelegate(this.TabsItemSelectHandler);
      this.list_tabs.ItemDeselect += new ItemDeselectDelegate(this.TabsItemDeselectHandler);
      this.btn_pvpShop.TouchEnd += new TouchEventHandler(this.PvpShopTouchEndHandler);
      this.btn_hint.TouchEnd += new TouchEventHandler(this.HelpTouchEndHandler);
      // Application focus handlers open a Throbber transaction when focus is lost and close it
      // some time after focus returns.
      this.Stage.World.AppFocusLost += new System.Action(this.AppFocusLostHandler);
      this.Stage.World.AppFocusGained += new System.Action(this.AppFocusGainedHandler);
    }

    protected override void UnregisterFocusedListeners()
    {
      base.UnregisterFocusedListeners();
      this.btn_refresh.TouchEnd -= new TouchEventHandler(this.RefreshTouchEndHandler);
      this.mc_refresh.TimerComplete -= new TimerText.TimerEventDelegate(this.RefreshTimerCompleteHandler);
      this.list_attack.ItemData -= new ItemDataDelegate(this.AttackItemDataHandler);
      this.list_rankings.ItemData -= new ItemDataDelegate(this.RankingsItemDataHandler);
      this.list_rankings.ItemTap -= new ItemTapDelegate(this.RankItemTapHandler);
      this.list_rewards.ItemData -= new ItemDataDelegate(this.RewardsItemDataHandler);
      this.list_rivals.ItemData -= new ItemDataDelegate(this.RivalsItemDataHandler);
      this.list_rivals.ItemTap -= new ItemTapDelegate(this.RivalsItemTapHandler);
      this.list_tabs.ItemSelect -= new ItemSelectDelegate(this.TabsItemSelectHandler);
      this.list_tabs.ItemDeselect -= new ItemDeselectDelegate(this.TabsItemDeselectHandler);
      this.btn_pvpShop.TouchEnd -= new TouchEventHandler(this.PvpShopTouchEndHandler);
      this.btn_hint.TouchEnd -= new TouchEventHandler(this.HelpTouchEndHandler);
      this.Stage.World.AppFocusLost -= new System.Action(this.AppFocusLostHandler);
      this.Stage.World.AppFocusGained -= new System.Action(this.AppFocusGainedHandler);
    }

    /// <summary>
    /// Runs on every focus. A Rivals tap overwrites the static GameplayBridge fields, so they are
    /// set back to the arena setup here each time.
    /// </summary>
    protected override void OnFocusIn(object sender, EventArgs e)
    {
      base.OnFocusIn(sender, e);
      Root.ActiveGameMode = RootManager.MenuGameMode.Arena;
      GameplayBridge.LevelType = LevelType.Arena;
      GameplayBridge.ScenarioID = "1";
      GameplayBridge.MissionID = "1";
      GameplayBridge.Difficulty = Difficulty.Normal;
      Root.GetBridge<GameplayBridge>().ClearUnlockable(LevelType.Arena, "");
      // The "RefreshArenaState" transaction is ended in ArenaStateRefreshedCallback, which also
      // updates the unavailable overlay.
      Root.GetControl<Throbber>().TransactionBegin("RefreshArenaState", null, true);
      this._pvpBridge.RefreshArenaState(new System.Action<PlayerProfileComponent.EventStatusResponse>(this.ArenaStateRefreshedCallback));
      // Runs on the first focus, or whenever IsDataUpToDate has been cleared, and rebuilds the
      // tabs and their data.
      if (!this.IsDataUpToDate)
      {
        this.list_tabs.ItemCount = this._activeTabs.Count;
        // Setting ItemCount creates the five tab buttons. Selecting index 0 runs
        // TabsItemSelectHandler, which shows the Attack tab before InitData fills it. The next
        // statement casts the button at index 4, the Rivals tab, and shows its red dot when
        // GameplayBridge reports any Rivals red dots.
        this.list_tabs.SelectedIndex = 0;
        ((CommonTabButton) this.list_tabs.GetItemByDataIndex(4)).ShowRedDot = Root.GetBridge<GameplayBridge>().GetGameModeRedDots(LevelType.Rivals) > 0;
        this.InitData();
        // The season countdown is armed only when time remains. OnArenaSeasonEnd unsubscribes
        // itself when it fires.
        Time remainedSeasonTimer = Root.GetBridge<GameplayBridge>().GetModeRemainedSeasonTimer(LevelType.PVP);
        if (remainedSeasonTimer.Milliseconds > 0.0)
        {
          this.mc_seasonEndTimer.Timer = remainedSeasonTimer;
          this.mc_seasonEndTimer.TimerComplete += new TimerText.TimerEventDelegate(this.OnArenaSeasonEnd);
        }
        this.IsDataUpToDate = true;
      }
      // A tab requested through OnPush is applied last, overriding the tab 0 chosen above, and is
      // then cleared.
      if (!this._reservedTabIndex.HasValue)
        return;
      this.list_tabs.SelectedIndex = this._reservedTabIndex.Value;
      this._reservedTabIndex = new int?();
    }

    protected override void OnPush(object sender, MenuEventArgs e)
    {
      base.OnPush(sender, e);
      // Only a Dictionary<string, object> param that has a "tabIndex" key is used. The value is
      // unboxed to int, so it must have been stored as a boxed int, or the cast throws
      // InvalidCastException.
      if (!(e.Param is Dictionary<string, object> dictionary) || !dictionary.ContainsKey("tabIndex"))
        return;
      this._reservedTabIndex = new int?((int) dictionary["tabIndex"]);
    }

    /// <summary>
    /// Opens an "AppFocusLost" transaction, which AppFocusGainedHandler closes after a delay. The
    /// null-conditional operator skips the call when Root is null.
    /// </summary>
    protected virtual void AppFocusLostHandler() => Root?.GetControl<Throbber>().TransactionBegin("AppFocusLost", null, true);

    private void AppFocusGainedHandler()
    {
      // The transaction end is delayed by the 4000 passed to Tween.DelayedCall, and it checks Root
      // and the Throbber again at that point. The attack display is refreshed at once from cached
      // bridge values.
      Tween.DelayedCall(4000f, (Tween.DelayedDelegate) (param =>
      {
        Throbber control = Root?.GetControl<Throbber>();
        if (control == null)
          return;
        control.TransactionEnd("AppFocusLost");
      }));
      this.RefreshData();
    }

    /// <summary>
    /// When the season ends, the handler detaches itself so it runs only once, then pops every menu
    /// above MobaModeSelection.
    /// </summary>
    private void OnArenaSeasonEnd(object sender, object param)
    {
      this.mc_seasonEndTimer.TimerComplete -= new TimerText.TimerEventDelegate(this.OnArenaSeasonEnd);
      this.MenuStack.PopAllAbove(typeof (MobaModeSelection));
    }

    /// <summary>
    /// When CanRefreshOpponents is true, opponents are requested directly, passing true, behind a
    /// throbber. Otherwise the player is asked to confirm paying GetRefreshCost in Hard currency,
    /// and RefreshGemConfirm then requests with false.
    /// </summary>
    private void RefreshTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {
      if (this._pvpBridge.CanRefreshOpponents())
      {
        Root.GetControl<Throbber>().TransactionBegin("RequestArenaOpponents", null, true);
        this._pvpBridge.RequestOpponents(true, new System.Action<PlayerProfileComponent.RefreshArenaOpponentListResult>(this.GetOpponentsCallback));
      }
      else
        Root.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("menu.arena_refresh_gem_body", this._pvpBridge.GetRefreshCost(), CurrencyData.GetCurrencyLocId("Hard")), "menu.arena_refresh_gem_title", "menu.common_btn_yes", "menu.common_btn_cancel", new PopUpAnswerHandler(this.RefreshGemConfirm), true, false, null, null, true, true);
    }

    /// <summary>
    /// Runs when the refresh countdown reaches zero. If the bridge still reports time left, the
    /// timer restarts from that value; otherwise the countdown and its label are hidden. The button
    /// is then switched as in RefreshData: cost 0 with only the label shown when refreshing is
    /// allowed, or cost 10 with the cost and icons shown otherwise.
    /// </summary>
    private void RefreshTimerCompleteHandler(object sender, object param)
    {
      if (this._pvpBridge.GetRefreshTimer() > Time.Zero)
      {
        this.mc_refresh.Timer = this._pvpBridge.GetRefreshTimer();
        this.mc_refresh.ResumeTimer();
        this.mc_refresh.Visible = this.tf_refreshLabel.Visible = true;
      }
      else
        this.mc_refresh.Visible = this.tf_refreshLabel.Visible = false;
      bool canRefresh = this._pvpBridge.CanRefreshOpponents();
      this.btn_refresh.Cost = canRefresh ? 0 : 10;
      this.btn_refresh.CostAsset.Visible = !canRefresh;
      this.btn_refresh.IconAsset.Visible = !canRefresh;
      this.btn_refresh.RefreshIconAsset.Visible = !canRefresh;
      this.btn_refresh.LabelAsset.Visible = canRefresh;
    }

    /// <summary>
    /// Runs for each attack row. The opponent comes from the bridge by row index and the tokens
    /// from the current League, and the row's battle callback is set to OnActionButtonReleased.
    /// </summary>
    private void AttackItemDataHandler(object sender, ListViewItemEventArgs e)
    {
      ArenaAttackItem displayItem = (ArenaAttackItem) e.DisplayItem;
      AsyncOpponentVO opponent = this._pvpBridge.GetOpponent(e.ItemIndex);
      displayItem.OpponentVO = opponent;
      // If League or its CurrencyWon is null, the row gets 0 tokens. SetLeagueInfos redraws the
      // list when the score arrives, which updates rows built before then.
      int? currencyWon = this.League?.CurrencyWon;
      displayItem.PvpTokens = currencyWon.HasValue ? currencyWon.GetValueOrDefault() : 0;
      displayItem.StartBattleMethod = new ArenaAttackItem.StartBattleDelegate(this.OnActionButtonReleased);
    }

    private void RankingsItemDataHandler(object sender, ListViewItemEventArgs e)
    {
      RankItem displayItem = (RankItem) e.DisplayItem;
      displayItem.ItemVO = Root.GetBridge<LeaderboardsBridge>().GetOnlineLeaderboardItem<TimeLimitedArenaEvent>(e.ItemIndex);
      // PVPrank is one-based and ItemIndex is zero-based, so rank 5 highlights the row at index 4.
      // A rank of 0 or less highlights no row.
      displayItem.IsPlayer = this.PVPrank > 0 && e.ItemIndex == this.PVPrank - 1;
      displayItem.RefreshDisplay();
    }

    private void RankItemTapHandler(object sender, ListViewItemEventArgs e)
    {
      RankItem displayItem = e.DisplayItem as RankItem;
      // Opens the profile of the tapped row's leaderboard entry, using its Id.
      Root?.GetBridge<PlayerProfileBridge>().ShowPlayerProfile(displayItem.ItemVO.Id);
    }

    /// <summary>
    /// League index equals row index, and every rewards row passes true as the second argument.
    /// </summary>
    private void RewardsItemDataHandler(object sender, ListViewItemEventArgs e) => ((ArenaLeagueItem) e.DisplayItem).RefreshDisplay(this._pvpBridge.GetArenaLeagueByIndex(e.ItemIndex, true));

    /// <summary>
    /// Fills a rival row: the rival by index from MobaBridge, the cooldown computed against the
    /// server time, and the pointcut name used by the row's incentive button.
    /// </summary>
    private void RivalsItemDataHandler(object sender, ListViewItemEventArgs e)
    {
      MobaBridge bridge = Root.GetBridge<MobaBridge>();
      RivalItem displayItem = (RivalItem) e.DisplayItem;
      displayItem.RivalVO = bridge.GetRival(e.ItemIndex);
      displayItem.RefreshCooldown(bridge.Profile.GetServerTime());
      displayItem.ButtonIncentivize.Pointcut = "pointcut_skip_challenger";
      // Only rows that are available and not locked are recorded in the Rivals scenario mission
      // history; other rows return here.
      if (!displayItem.IsAvailable || displayItem.RivalVO.IsLocked)
        return;
      Root.GetBridge<GameplayBridge>().AddScenarioMissionHistory(LevelType.Rivals, displayItem.RivalVO.ScenarioId, displayItem.RivalVO.MissionId, displayItem.RivalVO.Difficulty);
    }

    private void RivalsItemTapHandler(object sender, ListViewItemEventArgs e)
    {
      RivalItem displayItem = e.DisplayItem as RivalItem;
      // An available rival starts a Rivals battle. The static GameplayBridge fields must be
      // set before TeamSelection is pushed, because that menu reads them.
      if (displayItem.IsAvailable)
      {
        GameplayBridge.LevelType = LevelType.Rivals;
        GameplayBridge.ScenarioID = displayItem.RivalVO.ScenarioId;
        GameplayBridge.MissionID = displayItem.RivalVO.MissionId;
        GameplayBridge.Difficulty = displayItem.RivalVO.Difficulty;
        Root.ActiveGameMode = RootManager.MenuGameMode.Rivals;
        this.MenuStack.Push(typeof (UserInterface.Menus.TeamSelection.TeamSelection), null);
      }
      else
      {
        // For an unavailable rival, the cached ad state for the skip-challenger pointcut chooses
        // the popup. LimitReached and NotAvailable show an OK notice and stop. Any other state, or
        // no cached state, offers to watch an ad and passes the row index, so IncentivizeCallback
        // knows which rival was tapped.
        LiveOpsBridge bridge = Root.GetBridge<LiveOpsBridge>();
        if (bridge.AdStates.TryGetValue("pointcut_skip_challenger", out GameAdsComponent.AdState adState))
        {
          if (adState == GameAdsComponent.AdState.LimitReached)
          {
            Root.GetControl<GenericAlert>().Alert("menu.shop_ads_popup_fail_limit_body", "menu.shop_ads_popup_fail_limit_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true);
            return;
          }
          if (adState == GameAdsComponent.AdState.NotAvailable)
          {
            Root.GetControl<GenericAlert>().Alert("menu.shop_ads_popup_fail_notAvailable_body", "menu.shop_ads_popup_fail_notAvailable_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true);
            return;
          }
          Root.GetControl<GenericAlert>().Alert("menu.challengers_incentivize_popUp_body", "menu.challengers_incentivize_popUp_title", "menu.common_incentivize_watch_ad", "menu.common_btn_cancel", new PopUpAnswerHandler(this.IncentivizeCallback), true, false, null, e.ItemIndex, true, true);
        }
        else
          Root.GetControl<GenericAlert>().Alert("menu.challengers_incentivize_popUp_body", "menu.challengers_incentivize_popUp_title", "menu.common_incentivize_watch_ad", "menu.common_btn_cancel", new PopUpAnswerHandler(this.IncentivizeCallback), true, false, null, e.ItemIndex, true, true);
      }
    }

    /// <summary>
    /// Continues only on a Confirm answer. The row index from the popup params is sent with the ad
    /// request, and the throbber transaction is named after the pointcut so
    /// IncentivizeRefreshCallback can close it.
    /// </summary>
    private void IncentivizeCallback(object sender, PopUpAnswer args)
    {
      if (Root == null)
        return;
      if (args.Action != PopUpAnswer.PopUpAction.Confirm)
        return;
      this.list_rivals.GetItemByDataIndex((int) args.Params);
      Root.GetControl<Throbber>().TransactionBegin("pointcut_skip_challenger", null, true);
      Root.GetBridge<LiveOpsBridge>().RequestAd("pointcut_skip_challenger", new System.Action<GameAdsComponent.AdsRequestResponse>(this.IncentivizeRefreshCallback), new int?((int) args.Params));
    }

    /// <summary>
    /// Closes the pointcut transaction first, so the throbber clears for every status. On OK the
    /// rivals list is redrawn at its current scroll value to show the changed rival. Timeout and
    /// all other statuses show their alerts.
    /// </summary>
    private void IncentivizeRefreshCallback(GameAdsComponent.AdsRequestResponse obj)
    {
      if (Root == null)
        return;
      Root.GetControl<Throbber>().TransactionEnd("pointcut_skip_challenger");
      if (obj.Status == UserInterfaceRequestResponse.RequestStatus.OK)
        this.list_rivals.DisplayList(this.list_rivals.Value);
      else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
        Root.TimeoutAlert();
      else
        Root.UnknownAlert();
    }

    /// <summary>
    /// On success, the state is passed to LiveOpsBridge under the pointcut name, and
    /// RivalsItemTapHandler reads AdStates under that same name. Each failure uses up one attempt:
    /// starting from 3, the first two failures leave 2 and 1 and each retries, and the third
    /// failure leaves 0 and stops.
    /// </summary>
    private void GetAdStateCallback(GameAdsComponent.AdsRequestResponse obj)
    {
      if (Root == null)
        return;
      if (obj.Status == UserInterfaceRequestResponse.RequestStatus.OK)
      {
        Root.GetBridge<LiveOpsBridge>().UpdateAdState("pointcut_skip_challenger", obj.AdState);
        return;
      }
      int retriesLeft = this._retryNumForAds - 1;
      this._retryNumForAds = retriesLeft;
      if (retriesLeft <= 0)
        return;
      Root.GetBridge<LiveOpsBridge>().GetAdState("pointcut_skip_challenger", new System.Action<GameAdsComponent.AdsRequestResponse>(this.GetAdStateCallback), taskTokenSource.Token);
    }

    /// <summary>
    /// Creates one tab button per index, spaced 296 apart, so index 3 sits at X 888. The label
    /// comes from the tab type at that index in _activeTabs, and a type that is not in the switch
    /// keeps the button's default label.
    /// </summary>
    private DisplayObject TabsItemCreationHandler(int itemIndex, object[] args)
    {
      CommonTabButton child = new CommonTabButton();
      child.Name = "item_" + (object) itemIndex;
      child.X = (float) (itemIndex * 296);
      child.SfxTouchEnd = "sfx_ui_tabs";
      switch (this._activeTabs[itemIndex])
      {
        case ArenaTab.Attack:
          child.LabelID = "menu.arena_attack";
          break;
        case ArenaTab.SetDefense:
          child.LabelID = "menu.arena_defense";
          break;
        case ArenaTab.Rankings:
          child.LabelID = "menu.moba_rankings_tab_0";
          break;
        case ArenaTab.Rewards:
          child.LabelID = "menu.moba_rankings_tab_1";
          break;
        case ArenaTab.Rivals:
          child.LabelID = "menu.challengers_title";
          break;
      }
      return (DisplayObject) child;
    }

    /// <summary>
    /// Sets CurrentTab first, which runs DisplayTab, then marks the button as selected if it is a
    /// CommonTabButton.
    /// </summary>
    private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
    {
      this.CurrentTab = this._activeTabs[e.ItemIndex];
      if (!(e.DisplayItem is CommonTabButton displayItem))
        return;
      displayItem.IsSelected = true;
    }

    private void TabsItemDeselectHandler(object sender, ListViewItemEventArgs e)
    {
      if (!(e.DisplayItem is CommonTabButton displayItem))
        return;
      displayItem.IsSelected = false;
    }

    /// <summary>
    /// Opens the shop at the category index that ShopBridge gives for the pvp tab key, using the
    /// same "tabIndex" dictionary form that OnPush reads in this menu.
    /// </summary>
    private void PvpShopTouchEndHandler(object sender, TouchEventArgs touchEvent) => this.MenuStack.Push(typeof (ShopView), new Dictionary<string, object>()
    {
      {
        "tabIndex",
        Root.GetBridge<ShopBridge>().GetCategoryIndex("menu.shop_tab_pvp")
      }
    });

    /// <summary>
    /// Uses the same hint key that DisplayTab checks: "challengers" on the Rivals tab and "arena"
    /// on every other tab.
    /// </summary>
    private void HelpTouchEndHandler(object sender, TouchEventArgs touchEvent) => this.MenuStack.Push(typeof (Hints), new HintParams(this._currentTab == ArenaTab.Rivals ? "challengers" : "arena"));

    /// <summary>
    /// Applies the current tab to every holder, fetches rankings only when needed, and sets the
    /// title string and mockup name to match the tab.
    /// </summary>
    private void DisplayTab()
    {
      // The refresh row and mc_arenaHolder are visible only on Attack, the portrait on Attack and
      // Rivals, and the banner, title and season end row on Rankings and Rewards.
      this.mc_refreshHolder.Visible = this._currentTab == ArenaTab.Attack;
      this.mc_portrait.Visible = this._currentTab == ArenaTab.Attack || this._currentTab == ArenaTab.Rivals;
      this.mc_bannerHolder.Visible = this._currentTab == ArenaTab.Rankings || this._currentTab == ArenaTab.Rewards;
      this.mc_titleHolder.Visible = this._currentTab == ArenaTab.Rankings || this._currentTab == ArenaTab.Rewards;
      SimpleButton btnHint = this.btn_hint;
      // The help button is visible only when the hint list for the key has at least one
      // description id. A null list hides it.
      int showHint;
      if (this._currentTab == ArenaTab.Rivals)
      {
        List<string> descId = LocalizationManager.GetHintStringIdsList("challengers").DescID;
        showHint = descId != null ? (descId.Count > 0 ? 1 : 0) : 0;
      }
      else
      {
        List<string> descId = LocalizationManager.GetHintStringIdsList("arena").DescID;
        showHint = descId != null ? (descId.Count > 0 ? 1 : 0) : 0;
      }
      btnHint.Visible = showHint != 0;
      this.mc_seasonEnd.Visible = this._currentTab == ArenaTab.Rankings || this._currentTab == ArenaTab.Rewards;
      this.mc_arenaHolder.Visible = this._currentTab == ArenaTab.Attack;
      this.list_rankings.Visible = this._currentTab == ArenaTab.Rankings;
      this.list_rewards.Visible = this._currentTab == ArenaTab.Rewards;
      this.mc_defense.Visible = this._currentTab == ArenaTab.SetDefense;
      this.mc_rivalsHolder.Visible = this._currentTab == ArenaTab.Rivals;
      // Rankings are requested only while the list is empty. Once RankingDataCallback sets a
      // count, later visits do not request again.
      if (this._currentTab == ArenaTab.Rankings && this.list_rankings.ItemCount == 0)
      {
        Root.GetControl<Throbber>().TransactionBegin("GetArenaRankings", null, true);
        Root.GetBridge<LeaderboardsBridge>().GetOnlineLeaderboardRequest<TimeLimitedArenaEvent>(new System.Action<LeaderboardsComponent.UILeaderboardRequestResponse>(this.RankingDataCallback));
      }
      // Titles for tabs other than Rivals use the enum name, so Rankings gives
      // "menu.arena_title_Rankings".
      if (this._currentTab == ArenaTab.Rivals)
        this.tf_title.StringID = "menu.challengers_title";
      else
        this.tf_title.StringID = "menu.arena_title_" + this._currentTab.ToString();
      // The mockup file name uses the lower-cased enum name, for example "dh6_arena_rewards.png"
      // for Rewards.
      this.Mockup = string.Format("dh6_arena_{0}.png", this._currentTab.ToString().ToLower());
    }

    /// <summary>
    /// Opponent loading takes one of three paths: load from the bridge when nothing is loaded,
    /// request a fresh list when the loaded list is empty, or show what is cached. The rest is
    /// filled synchronously from bridges, except the score and rank, which arrive through
    /// SetLeagueInfos and SetPVPRank, and the ad state request.
    /// </summary>
    private void InitData()
    {
      if (!this._pvpBridge.IsOpponentLoaded())
      {
        Root.GetControl<Throbber>().TransactionBegin("LoadArenaOpponents", null, true);
        this._pvpBridge.LoadOpponents(new System.Action<UserInterfaceRequestResponse>(this.LoadOpponentsCallback));
      }
      else if (this._pvpBridge.GetAttackTargetCount() == 0)
      {
        Root.GetControl<Throbber>().TransactionBegin("RequestArenaOpponents", null, true);
        this._pvpBridge.RequestOpponents(true, new System.Action<PlayerProfileComponent.RefreshArenaOpponentListResult>(this.GetOpponentsCallback));
      }
      else
        this.RefreshData();
      GameplayBridge bridge = Root.GetBridge<GameplayBridge>();
      // Overlay visibility comes from the bridge's current flag. ArenaStateRefreshedCallback
      // updates it again when the refresh started in OnFocusIn completes.
      this.mc_arenaUnavailable.Visible = !this._pvpBridge.IsArenaAvailable;
      this.mc_arenaUnavailableTimer.Timer = bridge.GetModeUnavailableTimer(LevelType.PVP);
      // The unavailable countdown is shown only when the mode's remaining unavailable time is
      // above zero.
      this.mc_arenaUnavailableTimer.Visible = this.mc_arenaUnavailableTimer.Timer.Milliseconds > 0.0;
      this.Avatar = this._playerProfileBridge.GetPlayerAvatar();
      this.PlayerName = this._playerProfileBridge.GetPlayerName();
      this.PlayerLevel = this._playerProfileBridge.GetPlayerLevel();
      this.PVPtrophyIcon = "currencies/Pvp/AsyncPVPTrophy.png";
      this.CurrentSeason = this._pvpBridge.GetCurrentSeason();
      this._pvpBridge.GetArenaScore(new System.Action<int>(this.SetLeagueInfos));
      this._pvpBridge.GetPVPRank(new System.Action<PlayerProfileComponent.ArenaRankResult>(this.SetPVPRank));
      this.list_rewards.ItemCount = this._pvpBridge.GetLeagueCount();
      this.mc_defense.InitData();
      this.mc_rivalsLocked.Visible = !bridge.IsModeUnlocked(LevelType.Rivals);
      MobaBridge mobaBridge = Root.GetBridge<MobaBridge>();
      this.list_rivals.ItemCount = mobaBridge.GetRivalsCount();
      int availableRivalIndex = bridge.GetFirstAvailableRivalIndex(false, -1, -1);
      // The rivals list is displayed starting at availableRivalIndex minus VisibleItems. For
      // example, index 12 with 5 visible items displays from 7. An index that is not above the
      // visible count leaves the list where it is.
      if (availableRivalIndex > this.list_rivals.VisibleItems)
        this.list_rivals.DisplayList(availableRivalIndex - this.list_rivals.VisibleItems);
      // The result goes to GetAdStateCallback, which retries on failure while _retryNumForAds
      // allows it.
      Root.GetBridge<LiveOpsBridge>().GetAdState("pointcut_skip_challenger", new System.Action<GameAdsComponent.AdsRequestResponse>(this.GetAdStateCallback), taskTokenSource.Token);
    }

    /// <summary>
    /// Redraws the Attack tab from cached bridge values without sending a request: the opponent
    /// count, the refresh countdown and the button state.
    /// </summary>
    private void RefreshData()
    {
      this.list_attack.ItemCount = this._pvpBridge.GetAttackTargetCount();
      this.mc_refresh.Timer = this._pvpBridge.GetRefreshTimer();
      this.mc_refresh.ResumeTimer();
      // The countdown and its label are shown only while the timer is above zero.
      this.mc_refresh.Visible = this.tf_refreshLabel.Visible = this.mc_refresh.Timer > Time.Zero;
      // CanRefreshOpponents true gives cost 0 with only the label shown; false gives cost 10 with
      // the cost and icon assets shown instead.
      bool canRefresh = this._pvpBridge.CanRefreshOpponents();
      this.btn_refresh.Cost = canRefresh ? 0 : 10;
      this.btn_refresh.CostAsset.Visible = !canRefresh;
      this.btn_refresh.RefreshIconAsset.Visible = !canRefresh;
      this.btn_refresh.IconAsset.Visible = !canRefresh;
      this.btn_refresh.LabelAsset.Visible = canRefresh;
    }

    private void ArenaStateRefreshedCallback(PlayerProfileComponent.EventStatusResponse obj)
    {
      Root.GetControl<Throbber>().TransactionEnd("RefreshArenaState");
      this.mc_arenaUnavailable.Visible = !this._pvpBridge.IsArenaAvailable;
    }

    /// <summary>
    /// A timeout shows an alert. Success sets the rankings count, which fills the rows through
    /// RankingsItemDataHandler. Other failures raise no alert while the arena unavailable overlay
    /// is shown.
    /// </summary>
    private void RankingDataCallback(LeaderboardsComponent.UILeaderboardRequestResponse obj)
    {
      Root.GetControl<Throbber>().TransactionEnd("GetArenaRankings");
      if (obj.Status == LeaderboardsComponent.UILeaderboardRequestResponse.RequestStatus.Timeout)
        Root.TimeoutAlert();
      else if (obj.Status == LeaderboardsComponent.UILeaderboardRequestResponse.RequestStatus.Success)
        this.list_rankings.ItemCount = Root.GetBridge<LeaderboardsBridge>().GetOnlineLeaderboardCount<TimeLimitedArenaEvent>();
      else
      {
        if (this.mc_arenaUnavailable.Visible)
          return;
        Root.UnknownAlert();
      }
    }

    /// <summary>
    /// A failed rank request leaves PVPrank and both labels unchanged. The Attack strip shows the
    /// upper-cased rank label and the number inside a font tag whose color is 15396086 written as
    /// six hex digits, the same value used as TextColor on several fields here. A rank of zero or
    /// less shows "-".
    /// </summary>
    private void SetPVPRank(PlayerProfileComponent.ArenaRankResult result)
    {
      if (result.Status != UserInterfaceRequestResponse.RequestStatus.OK)
        return;
      this.PVPrank = result.Rank;
      this.tf_attackRank.Text = TextUtilities.ToUpper(LocalizationManager.FromStringID("menu.arena_rank")) + " " + string.Format("<font color='#{0}'>{1}</font>", 15396086U.ToString("X6"), this.PVPrank > 0 ? this.PVPrank.ToString() : "-");
      this.tf_playerRank.Text = this.PVPrank > 0 ? this.PVPrank.ToString() : "-";
    }

    /// <summary>
    /// Stores the score, looks up the league for that number of points and shows its icon, then
    /// redraws the attack list at its scroll position so each row picks up the new League tokens.
    /// If the bridge has been released, League and the icon become null.
    /// </summary>
    private void SetLeagueInfos(int score)
    {
      this.PVPtrophyAmount = score;
      this.League = this._pvpBridge?.GetArenaInfoByPoints(this.PVPtrophyAmount);
      this.LeagueIcon = this.League?.LeagueImagePath;
      this.list_attack?.DisplayList(this.list_attack.Value);
    }

    /// <summary>
    /// Runs only on Confirm and requests opponents with false, where the direct path in
    /// RefreshTouchEndHandler passes true.
    /// </summary>
    private void RefreshGemConfirm(object sender, PopUpAnswer args)
    {
      if (Root == null)
        return;
      if (args.Action != PopUpAnswer.PopUpAction.Confirm)
        return;
      Root.GetControl<Throbber>().TransactionBegin("RequestArenaOpponents", null, true);
      this._pvpBridge.RequestOpponents(false, new System.Action<PlayerProfileComponent.RefreshArenaOpponentListResult>(this.GetOpponentsCallback));
    }

    /// <summary>
    /// Once Root is present, this callback always ends the transaction. NotEnoughResource opens a
    /// shortfall popup for Hard currency with btn_refresh.Cost, which is 10 whenever refreshing was
    /// not allowed at the last update. Other failures raise no alert while the unavailable overlay
    /// is shown.
    /// </summary>
    private void GetOpponentsCallback(PlayerProfileComponent.RefreshArenaOpponentListResult response)
    {
      if (Root == null)
        return;
      Root.GetControl<Throbber>().TransactionEnd("RequestArenaOpponents");
      if (response.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
        Root.TimeoutAlert();
      else if (response.Status == UserInterfaceRequestResponse.RequestStatus.OK)
        this.RefreshData();
      else if (response.ResultState == PlayerProfileComponent.RefreshArenaOpponentListResult.Result.NotEnoughResource)
      {
        NotEnoughCurrencyPopUp child = new NotEnoughCurrencyPopUp("Hard", this.MenuStack, new int?((int) this.btn_refresh.Cost), Root, new int?());
        child.Name = "mc_popUp";
        Root.LayerPopUps.AddChild(child);
        child.Show();
      }
      else
      {
        if (this.mc_arenaUnavailable.Visible)
          return;
        Root.UnknownAlert();
      }
    }

    /// <summary>
    /// Returns without ending the throbber when Root or the bridge is gone, as after Destroy. For a
    /// response that is not a timeout, an empty opponent list is checked before the error status,
    /// so an empty list leads to a fresh request even after an error, and that request's callback
    /// refreshes the display.
    /// </summary>
    private void LoadOpponentsCallback(UserInterfaceRequestResponse response)
    {
      if (Root == null || this._pvpBridge == null)
        return;
      Root.GetControl<Throbber>().TransactionEnd("LoadArenaOpponents");
      if (response.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
      {
        Root.TimeoutAlert();
      }
      else
      {
        if (this._pvpBridge.GetAttackTargetCount() == 0)
        {
          Root.GetControl<Throbber>().TransactionBegin("RequestArenaOpponents", null, true);
          this._pvpBridge.RequestOpponents(true, new System.Action<PlayerProfileComponent.RefreshArenaOpponentListResult>(this.GetOpponentsCallback));
          return;
        }
        if (response.Status == UserInterfaceRequestResponse.RequestStatus.ERROR && !this.mc_arenaUnavailable.Visible)
          Root.UnknownAlert();
        this.RefreshData();
      }
    }

    /// <summary>
    /// Given to each attack row as its StartBattleMethod. The chosen opponent is stored on the
    /// bridge before TeamSelection is pushed.
    /// </summary>
    public void OnActionButtonReleased(AsyncOpponentVO opponentVO)
    {
      this._pvpBridge.PreSelectedOpponent = opponentVO;
      this.MenuStack.Push(typeof (UserInterface.Menus.TeamSelection.TeamSelection), null);
    }
  }
}
