/*
 * Runs the pre-battle screen where the player fills a fixed number of team slots from the
 * inventory champion list or, on a second tab, with one friend's lent champion, picks a leader,
 * and starts the level. Init builds the display tree; OnFocusIn, while IsDataUpToDate is false,
 * calls RefreshData to load inventory, difficulty, enemy and saved loadouts, then plays the intro
 * tweens. Selection is kept in step across each list's SelectedIndexes, list_team.Champions and
 * map_selectedIndexes, which maps a champion UniqueID to its source row. AddChampionToTeam and
 * RemoveChampionFromTeam refresh leader, battle-button and capacity state. Battle sends the slot
 * list to GameplayBridge, and PlayLevelCallback maps the result to sounds, navigation or alerts.
 */
using Game;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation.Easing;
using static Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.VFX;
using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.Tracking;
using UserInterface.Bridges.Tutorial;
using UserInterface.Bridges.Social;
using UserInterface.Bridges.Social.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.TeamLoadoutList;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Help;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.SOLO.WorldMap.Controls;
using UserInterface.Menus.TeamSelection.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.TeamSelection
{
  /// <summary>
  /// Menu driven by MenuBase lifecycle overrides. Init builds, OnPush starts music, OnFocusIn loads
  /// data and hooks the freemium bar, OnFocusOut cancels drags and unhooks it, OnPop stops music
  /// and the VS tween, and Destroy releases bridges and the VFX instance. Input handlers are
  /// attached only while the menu has focus.
  /// </summary>
  [Aspect]
  public class TeamSelection : MenuBase
  {
    /// <summary>
    /// Set only in the default branch of SetOpponent: true when the enemy loadout has exactly one
    /// champion. StartIntroAnimation reads it to slide in the boss decoration.
    /// TeamEmptyItemTapHandler reads it to skip the slot-limit tooltip in Scenario mode when
    /// list_team.Champions has one entry.
    /// </summary>
    [Go]
    private bool isBossStage;
    /// <summary>
    /// Layout for list_champions: TeamSelectionChampionPortrait rows in a 450 by 900 area, with the
    /// same rectangle used as the view bounds.
    /// </summary>
    [Go]
    private ListSettings listSettings;
    /// <summary>
    /// Layout for list_friendsRep: FriendRepChampionItem rows in 450 by 900 bounds but an 840-tall
    /// view. The shorter view leaves the refresh timer holder at Y 840 visible below the rows.
    /// </summary>
    [Go]
    private ListSettings friendListSettings;
    /// <summary>
    /// Passed to InventoryBridge.GetInventory in RefreshData, whose result becomes _championList.
    /// The constructor arguments are positional, so read their meaning from ChampionFilter itself
    /// before changing any of them.
    /// </summary>
    [Go]
    private ChampionFilter combatChampionFilter = new ChampionFilter(-1, -1, null, true, true, new bool?(true), new bool?(), -1, new bool?(), new bool?(), new bool?(), new CharacterComponent.CharClass?());
    /// <summary>
    /// Bridges are fetched from Root at the end of Init and nulled in Destroy. The battle handlers
    /// check _gameplayBridge or Root for null before using them.
    /// </summary>
    [Go]
    private GameplayBridge _gameplayBridge;
    [Go]
    private MissionBridge _missionBridge;
    [Go]
    private InventoryBridge _inventoryBridge;
    [Go]
    private PlayerProfileBridge _playerProfileBridge;
    [Go]
    private AsyncPVPBridge _pvpBridge;
    /// <summary>
    /// Source-list row of the champion being dragged. The list drag-begin handlers take it from the
    /// pressed row; TeamItemDragBeginHandler takes it from map_selectedIndexes. On a successful
    /// drop it is written back into map_selectedIndexes and the matching list's SelectedIndexes, so
    /// the row shows as selected again.
    /// </summary>
    [Go]
    private int _dragItemIndexOfChampionsList;
    /// <summary>
    /// Team slot where a team-to-team drag started, set only in TeamItemDragBeginHandler.
    /// TeamItemDragEndHandler uses it to swap the target's champion into this slot and to move the
    /// leader flag. When the drop hits no slot, it is passed to CheckForNewLeader.
    /// </summary>
    [Go]
    private int _dragItemIndexOfTeamList;
    /// <summary>
    /// Maps a team champion's UniqueID to its row in list_champions, or in list_friendsRep when
    /// ChampionVO.IsFriendLending is true. Dictionary.Add throws on a duplicate key and the indexer
    /// throws on a missing one. An entry must therefore be removed before the same champion is
    /// added again, and every lookup needs the entry to exist.
    /// </summary>
    [Go]
    private Dictionary<int, int> map_selectedIndexes;
    /// <summary>
    /// Inventory champions in list order. ChampionsItemDataHandler and the select handlers index it
    /// by row, so list_champions.ItemCount is set from its Count whenever it is loaded or the
    /// counts are refreshed.
    /// </summary>
    [Go]
    private List<ChampionVO> _championList;
    /// <summary>
    /// Defaults to false and is set true at the end of OnFocusIn. AddChampionToTeam plays the
    /// champion's selection voice line only while it is true.
    /// </summary>
    [Go]
    private bool PlayVo;

    /// <summary>
    /// Difficulty of the current level, loaded from GameplayBridge in RefreshData. Capacity sets
    /// the number of team slots and the selection caps in RefreshCapacities. EnergyQty and EnergyId
    /// set the battle button cost. SetOpponent does nothing while this is null.
    /// </summary>
    public DifficultyVO Difficulty { get; private set; }

    /// <summary>
    /// Computed by CheckHasNewSlot, which OnFocusIn calls only in Scenario mode. When true,
    /// OnIntroCompleteHandler flashes the last team slot and SetRecommendedChampion marks an
    /// unselected champion.
    /// </summary>
    public bool HasNewSlot { get; private set; }

    /// <summary>
    /// Row in list_champions marked IsStrongest, or -1 for none. SetRecommendedChampion fills it,
    /// and ChampionsItemDataHandler reapplies the mark when that row is rebound. Selecting the row
    /// clears the mark on its portrait.
    /// </summary>
    public int RecommendedChampionIndex { get; private set; } = -1;

    /// <summary>
    /// Team slot holding the friend's lent champion, or -1 for none. It is set from the first empty
    /// slot when a friend is selected and rebuilt after each completed drag by scanning slots for
    /// IsFriendLending. BattleTouchEndHandler uses it to write -2 for that slot in the id list.
    /// </summary>
    public int TeamFriendRepIndex { get; private set; } = -1;

    /// <summary>
    /// Team slot whose champion's leader skill is active, or -1. It comes from the saved loadout in
    /// RefreshData, moves with drags and removals, and is passed to PlayLevel and
    /// ChooseLeaderFromLoadout. RefreshLeaderSkill reads the champion at this slot, so -1 or an
    /// out-of-range value shows the no-leader state.
    /// </summary>
    public int TeamLeaderIndex { get; private set; } = -1;

    /// <summary>
    /// Which tab is showing: false for the inventory list, true for friend reps. Only the tab
    /// handlers change it, and RefreshTabs applies it.
    /// </summary>
    public bool IsFriendReps { get; private set; }

    /// <summary>
    /// Number of team champions with a leader skill. AddChampionToTeam recounts it only when the
    /// added champion has a leader skill, and CheckForNewLeader recounts it after a leader-skill
    /// champion leaves. RefreshLeaderSkill makes the leader button usable only when this exceeds 1.
    /// </summary>
    public int TotalLeaders { get; private set; }

    [Go]
    private Sprite mc_contentHolder;
    [Go]
    private Sprite mc_leaderHolder;
    [Go]
    private SimpleButton btn_leader;
    [Go]
    private TextBase tf_leaderSkillLabel;
    [Go]
    private TextBase tf_leaderSkillValue;
    [Go]
    private TextBase tf_tip;
    [Go]
    private TeamLoadoutList list_team;
    [Go]
    private BattleRating teamBattleRating;
    [Go]
    private TeamLoadoutList list_opponents;
    [Go]
    private BattleRating opponentBattleRating;
    [Go]
    private BitmapBase mc_teamElementBorder;
    [Go]
    private BitmapBase mc_opponentElementBorder;
    [Go]
    private Sprite mc_teamElementHolder;
    [Go]
    private Sprite mc_opponentElementHolder;
    [Go]
    private TextBase tf_teamElementLabel;
    [Go]
    private TextBase tf_opponentElementLabel;
    [Go]
    private Sprite mc_tabHolder;
    [Go]
    private CommonTabButton btn_tabChampions;
    [Go]
    private CommonTabButton btn_tabFriends;
    [Go]
    private Sprite mc_championsHolder;
    [Go]
    private TextBase tf_myChampion;
    /// <summary>
    /// Slot-limit tooltip, created on the first empty-slot tap and reused after that.
    /// </summary>
    [Go]
    private SimpleTooltip mc_tooltip;
    [Go]
    private DragDropScrollList list_champions;
    [Go]
    private DragDropScrollList list_friendsRep;
    /// <summary>
    /// Shown only when the profile has ShowCheatMenus set. It starts DebugFakePlayLevel with the
    /// current team.
    /// </summary>
    [Go]
    private PlaceholderButton btn_fakeBattle;
    [Go]
    private PurchaseButton btn_battle;
    [Go]
    private SimpleButton btn_help;
    /// <summary>
    /// Floating portrait that follows the pointer during a drag; non-null means a drag is in
    /// progress. Each drag-begin handler starts one only when it is null, and each drag-end handler
    /// removes it. OnFocusOut removes it if focus is lost mid-drag.
    /// </summary>
    [Go]
    private ChampionPortraitItem mc_draggingItem;
    [Go]
    private Sprite mc_vs;
    [Go]
    private BitmapBase mc_elementWheel;
    [Go]
    private BitmapBase mc_bossDeco;
    [Go]
    private VFXPool cmp_vfxPool;
    [Go]
    private VFX vfx_burning;
    [Go]
    private BitmapBase vfx_vs;
    /// <summary>
    /// Endless yoyo glow on vfx_vs, started when the intro completes and killed in OnPop and
    /// Destroy.
    /// </summary>
    [Go]
    private ITween tween_vs;
    [Go]
    private Sprite mc_friendRefreshTimeHolder;
    /// <summary>
    /// Counts down to the next friend-list refresh. Its TimerComplete event, hooked while focused,
    /// calls FriendRefresh, which restarts the countdown.
    /// </summary>
    [Go]
    private TimerText mc_friendRefreshTimer;

    /// <summary>
    /// Gives other code access to the team slot list.
    /// </summary>
    [Go]
    public TeamLoadoutList ListTeam
    {
      get
      {
        return this.list_team;
      }
    }

    /// <summary>
    /// GameplayBridge.LevelType is read here, so the level type must already be set when the menu
    /// is constructed. For PVP and Rivals, the menu's energy list holds only the PVP energy type.
    /// </summary>
    public TeamSelection()
    {
      this.Name = "menu_teamSelection";
      this.Mockup = "dh6_teamSelect_01.png";
      this.ViewId = "menu_teamSelection";

      if (GameplayBridge.LevelType == Game.LevelType.PVP || GameplayBridge.LevelType == Game.LevelType.Rivals)
        Energies = new List<string>{Game.Energy.Type.EnergyPVP.ToString()};
    }

    /// <summary>
    /// Builds every display object at fixed pixel positions, fetches the bridges and registers
    /// tutorial targets. No level data is loaded here; RefreshData fills the lists and labels on
    /// the first OnFocusIn.
    /// </summary>
    [Go0]
    protected override void Init()
    {
      base.Init();
      // The content holder starts hidden. StartIntroAnimation centres it, shows it, and then
      // slides it to X 537.
      this.mc_contentHolder = new Sprite();
      this.mc_contentHolder.X = 537f;
      this.mc_contentHolder.Y = 112f;
      this.mc_contentHolder.Name = "mc_contentHolder";
      this.mc_contentHolder.Visible = false;
      this.AddChild(this.mc_contentHolder);
      this.mc_championsHolder = new Sprite();
      this.mc_championsHolder.Name = "mc_championsHolder";
      this.mc_championsHolder.X = 0.0f;
      this.mc_championsHolder.Y = 110f;
      this.AddChild(this.mc_championsHolder);
      // Left panel background and its 3-pixel right border, both 1042 tall, drawn as plain
      // rectangles inside the champions holder.
      Sprite background = Draw.DrawRectangle(0.0f, 0.0f, 563f, 1042f, 2106946U, null);
      background.Name = "mc_bg";
      this.mc_championsHolder.AddChild(background);
      Sprite border = Draw.DrawRectangle(0.0f, 0.0f, 3f, 1042f, 5402281U, null);
      border.Name = "mc_border";
      border.X = 563f;
      this.mc_championsHolder.AddChild(border);
      BitmapBase arrow = new BitmapBase(Assets.menuHeroInventory.tab_frame_selection);
      arrow.Name = "mc_arrow";
      arrow.Center();
      arrow.X = 573f;
      arrow.Y = 515f;
      this.mc_championsHolder.AddChild(arrow);
      this.tf_myChampion = new TextBase();
      this.tf_myChampion.Name = "tf_myChampion";
      this.tf_myChampion.X = 48f;
      this.tf_myChampion.Y = 80f;
      this.tf_myChampion.FontName = "BebasNeue";
      this.tf_myChampion.FontSize = 50;
      this.tf_myChampion.TextColor = 15396086U;
      this.tf_myChampion.StringID = "menu.scenario_your_champs";
      this.tf_myChampion.Align = TextFormatAlign.Left;
      this.mc_championsHolder.AddChild(this.tf_myChampion);
      // Both lists share one mask rectangle. Relative to each 450 by 900 list, it covers X -25 to
      // 490 and Y -20 to 902, extending past the list on the left, right and top.
      Rectangle friendListBounds = new Rectangle(0.0f, 0.0f, 450f, 900f);
      Rectangle friendViewBounds = new Rectangle(0.0f, 0.0f, 450f, 840f);
      Rectangle listMask = new Rectangle(-25f, -20f, 515f, 922f);
      this.friendListSettings = new ListSettings(new TopAlignedList(), typeof (FriendRepChampionItem), friendListBounds, new Rectangle?(friendViewBounds), 0.8f, 3, 16f, 16f, false, 0.1f, 0.1f, 0.75f, 20f);
      this.list_friendsRep = new DragDropScrollList(friendListSettings);
      this.list_friendsRep.Name = "list_friendsRep";
      this.list_friendsRep.X = 48f;
      this.list_friendsRep.Y = 140f;
      this.list_friendsRep.AddMask(listMask);
      this.list_friendsRep.DeselectWhenSelected = true;
      this.list_friendsRep.DeselectOldest = false;
      this.list_friendsRep.SfxItemSelect = "sfx_ui_confirm";
      this.list_friendsRep.SfxItemDeselect = "sfx_ui_item_deselect";
      // Hidden until the friends tab is chosen; RefreshTabs toggles it together with the refresh
      // timer holder.
      this.list_friendsRep.Visible = false;
      this.mc_championsHolder.AddChild(this.list_friendsRep);
      this.mc_friendRefreshTimeHolder = new Sprite();
      this.mc_friendRefreshTimeHolder.Name = "mc_friendRefreshTimeHolder";
      this.mc_friendRefreshTimeHolder.X = 0.0f;
      this.mc_friendRefreshTimeHolder.Y = 840f;
      this.mc_championsHolder.AddChild(this.mc_friendRefreshTimeHolder);
      this.mc_friendRefreshTimeHolder.Visible = false;
      BitmapBase refreshTimerBg = new BitmapBase(Assets.menuSocialHub.socialHub_frame_hall);
      refreshTimerBg.Name = "FriendsRefreshTimerBg";
      refreshTimerBg.Width = 500f;
      refreshTimerBg.X = -50f;
      this.mc_friendRefreshTimeHolder.AddChild(refreshTimerBg);
      this.mc_friendRefreshTimer = new TimerText();
      this.mc_friendRefreshTimer.Name = "mc_friendRefreshTimer";
      this.mc_friendRefreshTimer.X = 171f;
      this.mc_friendRefreshTimer.Y = 20f;
      this.mc_friendRefreshTimer.Textfield.Width = 218f;
      this.mc_friendRefreshTimer.Textfield.FontName = "BebasNeue";
      this.mc_friendRefreshTimer.Textfield.FontSize = 50;
      this.mc_friendRefreshTimer.Textfield.TextColor = 16741151U;
      this.mc_friendRefreshTimer.Textfield.Align = TextFormatAlign.Left;
      this.mc_friendRefreshTimer.IsRewinding = true;
      this.mc_friendRefreshTimeHolder.AddChild(this.mc_friendRefreshTimer);
      TextBase textBase = new TextBase();
      textBase.Name = "tf_friendRefreshLabel";
      textBase.X = 50f;
      textBase.Y = 37f;
      textBase.Width = 242f;
      textBase.FontName = "Roboto";
      textBase.FontSize = 35;
      textBase.TextColor = 15396086U;
      textBase.Align = TextFormatAlign.Left;
      textBase.StringID = "menu.shop_blackmarket_refresh_in";
      this.mc_friendRefreshTimeHolder.AddChild(textBase);
      // The timer is placed 5 pixels after the label's rendered text so it follows the localized
      // label width. This needs the label's StringID to be set first.
      this.mc_friendRefreshTimer.X = textBase.X + textBase.TextWidth + 5f;
      // The first countdown runs to the next midnight of server time. For example, at 22:30:00 the
      // target is 00:00:00 the next day, 5400 seconds away.
      DateTime serverTime = Root.GetBridge<PlayerProfileBridge>().Profile.GetServerTime();
      DateTime nextMidnight = new DateTime(serverTime.Year, serverTime.Month, serverTime.Day).AddDays(1.0);
      this.mc_friendRefreshTimer.Timer = Time.FromSeconds((float) (nextMidnight - serverTime).TotalSeconds);
      TopAlignedList topAlignedList = new TopAlignedList();
      Type type = typeof (TeamSelectionChampionPortrait);
      Rectangle championListBounds = new Rectangle(0.0f, 0.0f, 450f, 900f);
      // Unlike the friend list, the inventory list uses one 450 by 900 rectangle for both bounds
      // and view.
      this.listSettings = new ListSettings(topAlignedList, type, championListBounds, new Rectangle?(championListBounds), 0.8f, 3, 16f, 16f, false, 0.1f, 0.1f, 0.75f, 20f);
      this.list_champions = new DragDropScrollList(listSettings);
      this.list_champions.Name = "list_champions";
      this.list_champions.X = 48f;
      this.list_champions.Y = 140f;
      this.list_champions.AddMask(listMask);
      this.list_champions.DeselectWhenSelected = true;
      this.list_champions.DeselectOldest = false;
      this.list_champions.SfxItemSelect = "sfx_ui_confirm";
      this.list_champions.SfxItemDeselect = "sfx_ui_item_deselect";
      this.mc_championsHolder.AddChild(this.list_champions);
      this.mc_tabHolder = new Sprite();
      this.mc_tabHolder.Name = "mc_tabHolder";
      this.mc_tabHolder.X = 0.0f;
      // The tab holder sits at the bottom edge of the master area, and the tabs are placed 110
      // pixels above it. It stays hidden unless friend reps are allowed.
      this.mc_tabHolder.Y = Global.Master.Height;
      this.mc_tabHolder.Visible = false;
      this.AddChild(this.mc_tabHolder);
      this.btn_tabFriends = new CommonTabButton();
      this.btn_tabFriends.Name = "btn_tabFriends";
      this.btn_tabFriends.X = 268f;
      this.btn_tabFriends.Y = -110f;
      // Background and selected-state assets get the same scale so both tab states match in size.
      this.btn_tabFriends.AssetBackground.ScaleX = this.btn_tabFriends.AssetSelected.ScaleX = 0.95f;
      this.btn_tabFriends.AssetBackground.ScaleY = this.btn_tabFriends.AssetSelected.ScaleY = 1.1f;
      this.btn_tabFriends.RepositionText();
      this.btn_tabFriends.LabelID = "menu.inbox_tab_friends";
      this.btn_tabFriends.SfxTouchEnd = "sfx_ui_tabs";
      this.mc_tabHolder.AddChild(this.btn_tabFriends);
      this.btn_tabChampions = new CommonTabButton();
      this.btn_tabChampions.Name = "btn_tabChampions";
      this.btn_tabChampions.X = -12f;
      this.btn_tabChampions.Y = -110f;
      this.btn_tabChampions.AssetBackground.ScaleX = this.btn_tabChampions.AssetSelected.ScaleX = 0.95f;
      this.btn_tabChampions.AssetBackground.ScaleY = this.btn_tabChampions.AssetSelected.ScaleY = 1.1f;
      this.btn_tabChampions.RepositionText();
      this.btn_tabChampions.LabelID = "menu.champions_title";
      // The champions tab starts selected, matching IsFriendReps defaulting to false.
      this.btn_tabChampions.IsSelected = true;
      this.btn_tabChampions.SfxTouchEnd = "sfx_ui_tabs";
      this.mc_tabHolder.AddChild(this.btn_tabChampions);
      BitmapBase teamLoadoutBackground = new BitmapBase(Assets.menuTeamSelection.teamSelect_bg);
      teamLoadoutBackground.Name = "mc_teamLoadoutBackground";
      teamLoadoutBackground.X = 46f;
      teamLoadoutBackground.Y = 100f;
      teamLoadoutBackground.MouseChildren = false;
      teamLoadoutBackground.MouseEnabled = false;
      this.mc_contentHolder.AddChild(teamLoadoutBackground);
      BitmapBase opponentLoadoutBackground = new BitmapBase(Assets.menuTeamSelection.teamSelect_bg);
      opponentLoadoutBackground.Name = "mc_opponentLoadoutBackground";
      // The opponent panel reuses the team background, mirrored by a 180-degree Y rotation and
      // placed at X 1460 on the right.
      opponentLoadoutBackground.RotationY = 180f;
      opponentLoadoutBackground.X = 1460f;
      opponentLoadoutBackground.Y = 100f;
      opponentLoadoutBackground.MouseChildren = false;
      opponentLoadoutBackground.MouseEnabled = false;
      this.mc_contentHolder.AddChild(opponentLoadoutBackground);
      this.mc_vs = new Sprite();
      this.mc_vs.Name = "mc_vs";
      this.mc_vs.X = 779f;
      this.mc_vs.Y = 409f;
      this.mc_vs.ScaleX = 0.63f;
      this.mc_vs.ScaleY = 0.63f;
      this.mc_vs.MouseChildren = false;
      this.mc_vs.MouseEnabled = false;
      BitmapBase vsIcon = new BitmapBase(Assets.menuTeamSelection.icon_vs);
      vsIcon.Center();
      this.mc_vs.AddChild(vsIcon);
      // vfx_vs is a second, transparent copy of the VS icon stacked on the first.
      // OnIntroCompleteHandler pulses its alpha, brightness and blur.
      this.vfx_vs = new BitmapBase(Assets.menuTeamSelection.icon_vs);
      this.vfx_vs.Center();
      this.vfx_vs.Alpha = 0.0f;
      this.mc_vs.AddChild(this.vfx_vs);
      // Kept hidden until OnStartAniVSHandler runs during the intro.
      this.mc_vs.Visible = false;
      this.mc_contentHolder.AddChild(this.mc_vs);
      // Pool of one VFX instance. The instance taken below is looped, grown by the intro from
      // scale 10 to 180, and released back to the pool in Destroy.
      this.cmp_vfxPool = new VFXPool("3d/VFX/menus/teamselection/vfx_menus_teamselect_vs_ashes.bdae", 1, false);
      this.cmp_vfxPool.Name = "vfxPool";
      this.cmp_vfxPool.X = 740f;
      this.cmp_vfxPool.Y = 430f;
      this.cmp_vfxPool.Alpha = 0.0f;
      this.mc_contentHolder.AddChild(this.cmp_vfxPool);
      this.vfx_burning = this.cmp_vfxPool.GetInstance();
      this.vfx_burning.UniformScale = 10f;
      this.vfx_burning.Loop = true;
      this.mc_elementWheel = new BitmapBase(Assets.menuTeamSelection.teamSelect_elementWheel);
      this.mc_elementWheel.Name = "mc_elementWheel";
      this.mc_elementWheel.Center();
      this.mc_elementWheel.X = 755f;
      this.mc_elementWheel.Y = 755f;
      this.mc_elementWheel.MouseChildren = false;
      this.mc_elementWheel.MouseEnabled = false;
      this.mc_elementWheel.Alpha = 0.0f;
      this.mc_contentHolder.AddChild(this.mc_elementWheel);
      this.btn_help = new SimpleButton(Assets.commonButton.button_help, true);
      this.btn_help.Name = "btn_help";
      this.btn_help.X = 1980f;
      this.btn_help.Y = 175f;
      this.AddChild(this.btn_help);
      // The cost and currency set here are defaults; SetOpponent overwrites both from the
      // difficulty.
      this.btn_battle = new PurchaseButton(Assets.commonButton.btn_large_orange, 110f, 110f, 268f, 11f, 200f, 64f, 10f, 90f, 64f, false, 0.74f);
      this.btn_battle.Name = "btn_battle";
      this.btn_battle.X = 1525f;
      this.btn_battle.Y = 990f;
      this.btn_battle.CurrencyId = Game.Energy.Type.Energy.ToString();
      this.btn_battle.LabelID = "menu.common_btn_battle";
      this.btn_battle.SfxTouchEnd = "sfx_ui_button_special";
      this.AddChild(this.btn_battle);
      this.btn_fakeBattle = new PlaceholderButton(212f, 68f, 13853440U, 50, false);
      this.btn_fakeBattle.Name = "btn_fakeBattle";
      this.btn_fakeBattle.X = 1565f;
      this.btn_fakeBattle.Y = 920f;
      this.btn_fakeBattle.Label = "Fake battle";
      this.AddChild(this.btn_fakeBattle);
      this.mc_bossDeco = new BitmapBase(Assets.menuTeamSelection.img_bossDeco);
      this.mc_bossDeco.Name = "mc_bossDeco";
      this.mc_bossDeco.X = 950f;
      this.mc_bossDeco.Y = 215f;
      this.mc_bossDeco.Alpha = 0.1f;
      this.mc_bossDeco.Visible = false;
      this.mc_contentHolder.AddChild(this.mc_bossDeco);
      this.list_opponents = new TeamLoadoutList();
      this.list_opponents.Name = "list_opponents";
      this.list_opponents.X = 1125f;
      this.list_opponents.Y = 258f;
      this.mc_contentHolder.AddChild(this.list_opponents);
      // Opponent portraits have their animation turned off.
      foreach (ChampionPortraitItem allItem in this.list_opponents.GetAllItems())
        allItem.AnimationEnabled = false;
      this.opponentBattleRating = new BattleRating();
      this.opponentBattleRating.Name = "opponentBattleRating";
      this.opponentBattleRating.X = 997f;
      this.opponentBattleRating.Y = 610f;
      this.mc_contentHolder.AddChild(this.opponentBattleRating);
      // Team slots use the same portrait type as the inventory list. TeamItemDataHandler supplies
      // each slot's champion and leader flag from list_team.Champions.
      this.list_team = new TeamLoadoutList(typeof (TeamSelectionChampionPortrait));
      this.list_team.Name = "list_team";
      this.list_team.X = 198f;
      this.list_team.Y = 258f;
      this.list_team.Type = LoadoutTypes.PlayerTeam;
      this.list_team.ItemDataMethod = new ItemDataDelegate(this.TeamItemDataHandler);
      this.mc_contentHolder.AddChild(this.list_team);
      this.teamBattleRating = new BattleRating();
      this.teamBattleRating.Name = "teamBattleRating";
      this.teamBattleRating.X = 337f;
      this.teamBattleRating.Y = 610f;
      this.mc_contentHolder.AddChild(this.teamBattleRating);
      // Element holders and labels start transparent. StartIntroAnimation moves them to Y 730 and
      // fades them in while they rise to Y 802.
      this.mc_teamElementHolder = new Sprite();
      this.mc_teamElementHolder.Name = "mc_teamElementHolder";
      this.mc_teamElementHolder.X = 590f;
      this.mc_teamElementHolder.Y = 802f;
      this.mc_teamElementHolder.Alpha = 0.0f;
      this.mc_contentHolder.AddChild(this.mc_teamElementHolder);
      this.tf_teamElementLabel = new TextBase();
      this.tf_teamElementLabel.Name = "tf_teamElementLabel";
      this.tf_teamElementLabel.FontName = "Roboto";
      this.tf_teamElementLabel.FontSize = 30;
      this.tf_teamElementLabel.TextColor = 15396086U;
      this.tf_teamElementLabel.Align = TextFormatAlign.Center;
      this.tf_teamElementLabel.X = 128f;
      this.tf_teamElementLabel.Y = 795f;
      this.tf_teamElementLabel.Width = 400f;
      this.tf_teamElementLabel.StringID = "menu.scenario_recommended_element";
      this.tf_teamElementLabel.Alpha = 0.0f;
      this.mc_contentHolder.AddChild(this.tf_teamElementLabel);
      this.mc_opponentElementHolder = new Sprite();
      this.mc_opponentElementHolder.Name = "mc_opponentElementHolder";
      this.mc_opponentElementHolder.X = 914f;
      this.mc_opponentElementHolder.Y = 802f;
      this.mc_opponentElementHolder.Alpha = 0.0f;
      this.mc_contentHolder.AddChild(this.mc_opponentElementHolder);
      this.mc_teamElementBorder = new BitmapBase(Assets.menuTeamSelection.teamSelect_bg_02);
      this.mc_teamElementBorder.Name = "mc_teamElementBorder";
      this.mc_teamElementBorder.X = 260f;
      this.mc_teamElementBorder.Y = 750f;
      this.mc_contentHolder.AddChild(this.mc_teamElementBorder);
      this.mc_opponentElementBorder = new BitmapBase(Assets.menuTeamSelection.teamSelect_bg_02);
      this.mc_opponentElementBorder.Name = "mc_opponentElementBorder";
      this.mc_opponentElementBorder.X = 800f;
      this.mc_opponentElementBorder.Y = 750f;
      this.mc_contentHolder.AddChild(this.mc_opponentElementBorder);
      this.tf_opponentElementLabel = new TextBase();
      this.tf_opponentElementLabel.Name = "tf_opponentElementLabel";
      this.tf_opponentElementLabel.FontName = "Roboto";
      this.tf_opponentElementLabel.FontSize = 30;
      this.tf_opponentElementLabel.TextColor = 15396086U;
      this.tf_opponentElementLabel.Align = TextFormatAlign.Left;
      this.tf_opponentElementLabel.X = 982f;
      this.tf_opponentElementLabel.Y = 795f;
      this.tf_opponentElementLabel.Width = 400f;
      this.tf_opponentElementLabel.StringID = "menu.scenario_enemy_element";
      this.tf_opponentElementLabel.Alpha = 0.0f;
      this.mc_contentHolder.AddChild(this.tf_opponentElementLabel);
      this.tf_tip = new TextBase();
      this.tf_tip.Name = "tf_tip";
      this.tf_tip.X = 450f;
      this.tf_tip.Y = 46f;
      this.tf_tip.Width = 600f;
      this.tf_tip.Height = 60f;
      this.tf_tip.FontName = "Roboto";
      this.tf_tip.FontSize = 30;
      this.tf_tip.TextColor = 13686517U;
      this.tf_tip.Multiline = true;
      this.tf_tip.UseDefaultShadow = false;
      this.tf_tip.AntiSpillType = AntiSpillType.HorizontalAccent;
      this.mc_contentHolder.AddChild(this.tf_tip);
      this.mc_leaderHolder = new Sprite();
      this.mc_leaderHolder.Name = "mc_leaderHolder";
      this.mc_leaderHolder.X = 54f;
      this.mc_leaderHolder.Y = 874f;
      this.mc_contentHolder.AddChild(this.mc_leaderHolder);
      this.tf_leaderSkillValue = new TextBase();
      this.tf_leaderSkillValue.Name = "tf_leaderSkillValue";
      this.tf_leaderSkillValue.Width = 800f;
      this.tf_leaderSkillValue.Height = 100f;
      this.tf_leaderSkillValue.X = 151f;
      this.tf_leaderSkillValue.Y = 70f;
      this.tf_leaderSkillValue.FontName = "Roboto";
      this.tf_leaderSkillValue.FontSize = 30;
      this.tf_leaderSkillValue.TextColor = 13686517U;
      this.tf_leaderSkillValue.Align = TextFormatAlign.Left;
      this.tf_leaderSkillValue.VAlign = TextFormatVAlign.Center;
      this.tf_leaderSkillValue.UseDefaultShadow = false;
      this.tf_leaderSkillValue.IsUpperCase = false;
      // Placeholder text until RefreshLeaderSkill writes the leader's skill description or hides
      // the field.
      this.tf_leaderSkillValue.StringID = "menu.common_no_leader_trait";
      this.mc_leaderHolder.AddChild(this.tf_leaderSkillValue);
      this.tf_leaderSkillLabel = new TextBase();
      this.tf_leaderSkillLabel.Name = "tf_leaderSkillLabel";
      this.tf_leaderSkillLabel.Width = 800f;
      this.tf_leaderSkillLabel.X = 150f;
      this.tf_leaderSkillLabel.Y = 42f;
      this.tf_leaderSkillLabel.Align = TextFormatAlign.Left;
      this.tf_leaderSkillLabel.FontName = "BebasNeue";
      this.tf_leaderSkillLabel.FontSize = 50;
      this.tf_leaderSkillLabel.TextColor = 15396086U;
      this.tf_leaderSkillLabel.UseDefaultShadow = false;
      this.tf_leaderSkillLabel.IsUpperCase = true;
      this.tf_leaderSkillLabel.StringID = "menu.common_leader_trait";
      this.mc_leaderHolder.AddChild(this.tf_leaderSkillLabel);
      this.btn_leader = new SimpleButton(Assets.commonButton.btn_square_small);
      this.btn_leader.Name = "btn_leader";
      this.mc_leaderHolder.AddChild(this.btn_leader);
      BitmapBase leaderIcon = new BitmapBase(Assets.menuTeamSelection.icon_btn_leader);
      leaderIcon.Name = "mc_icon";
      leaderIcon.ScaleX = leaderIcon.ScaleY = 1.5f;
      // The icon is placed at the button's midpoint before Center() so it sits centred within the
      // button content.
      leaderIcon.X = this.btn_leader.Width * 0.5f;
      leaderIcon.Y = this.btn_leader.Height * 0.5f;
      leaderIcon.Center();
      this.btn_leader.Content.AddChild(leaderIcon);
      // The selection map and bridges are created here, so the focused handlers can rely on them
      // until Destroy nulls the bridges.
      this.map_selectedIndexes = new Dictionary<int, int>();
      this._missionBridge = Root.GetBridge<MissionBridge>();
      this._inventoryBridge = Root.GetBridge<InventoryBridge>();
      this._playerProfileBridge = Root.GetBridge<PlayerProfileBridge>();
      this._gameplayBridge = Root.GetBridge<GameplayBridge>();
      this._pvpBridge = Root.GetBridge<AsyncPVPBridge>();
      // Tutorial targets, registered by name. The battle button target is offset 20 pixels up, and
      // the friends tab target 10 pixels right and 20 down.
      this.RegisterTutorialTarget("teamselection_list_champions", this.list_champions, 0.0f, 0.0f, (Func<Rectangle, Rectangle>) null);
      this.RegisterTutorialTarget("teamselection_list_friends", this.list_friendsRep, 0.0f, 0.0f, (Func<Rectangle, Rectangle>) null);
      this.RegisterTutorialTarget("teamselection_list_team", this.list_team, 0.0f, 0.0f, (Func<Rectangle, Rectangle>) null);
      this.RegisterTutorialTarget("teamselection_btn_battle", this.btn_battle, 0.0f, -20f, (Func<Rectangle, Rectangle>) null);
      this.RegisterTutorialTarget("teamselection_btn_help", this.btn_help, 0.0f, 0.0f, (Func<Rectangle, Rectangle>) null);
      this.RegisterTutorialTarget("teamselection_btn_friend", this.btn_tabFriends, 10f, 20f, (Func<Rectangle, Rectangle>) null);

      // When friend reps are allowed (no level type passed), the tab bar replaces the "your
      // champions" title. Both lists then move up from Y 140 to 40 to take its place.
      if (this._gameplayBridge.IsFriendRepAllowed(new Game.LevelType?()))
      {
        this.mc_tabHolder.Visible = true;
        this.tf_myChampion.Visible = false;
        this.list_champions.Y = this.list_friendsRep.Y = 40f;
      }
    }

    /// <summary>
    /// Drops the bridge references and returns the burning VFX instance to its pool. It then kills
    /// the VS glow and every tween tagged int.MinValue, and finally empties and drops the champion
    /// list.
    /// </summary>
    [Go0]
    protected override void Destroy()
    {
      base.Destroy();
      this._missionBridge = null;
      this._inventoryBridge = null;
      this._playerProfileBridge = null;
      this._gameplayBridge = null;
      this._pvpBridge = null;
      // The instance goes back to the pool before either reference is cleared; clearing the pool
      // first would leave nothing to release it to.
      this.cmp_vfxPool.ReleaseInstance(this.vfx_burning);
      this.cmp_vfxPool = null;
      this.vfx_burning = null;

      if (this.tween_vs != null)
        this.tween_vs.Kill();

      this.tween_vs = null;
      TweenMax.KillAllByTag(int.MinValue);
      this._championList.Clear();
      this._championList = null;
    }

    /// <summary>
    /// Plays the intro. Every animated element is first reset to its start state, then tweens are
    /// queued on one timeline by delay. Side lists and ratings slide in from off-screen over 300,
    /// the VS icon scales down from 8x starting at 250, and the VFX appears at 650. The side panel
    /// and tabs slide in at 1000, and the element wheel, icons and labels fade in between 1600 and
    /// 2400.
    /// </summary>
    private void StartIntroAnimation()
    {
      this.mc_elementWheel.Alpha = 0.0f;
      this.mc_teamElementHolder.Y = 730f;
      this.mc_teamElementHolder.Alpha = 0.0f;
      this.mc_opponentElementHolder.Y = 730f;
      this.mc_opponentElementHolder.Alpha = 0.0f;
      this.tf_teamElementLabel.Y = 730f;
      this.tf_teamElementLabel.Alpha = 0.0f;
      this.tf_opponentElementLabel.Y = 730f;
      this.tf_opponentElementLabel.Alpha = 0.0f;
      // The content holder is centred on the master area first, then tweened to X 537 at delay
      // 1000 when the side panel slides in.
      this.mc_contentHolder.X = Global.Master.Center.X - this.mc_contentHolder.Width * 0.5f;
      this.mc_contentHolder.Visible = true;
      TweenMax.From(this.list_team, 300, new { X = Global.Master.Left - this.list_team.Width, Ease = new EaseDelegate(Exponential.EaseIn) });
      TweenMax.From(this.list_opponents, 300, new { X = Global.Master.Right + this.list_opponents.Width, Ease = new EaseDelegate(Exponential.EaseIn) });
      TweenMax.From(this.teamBattleRating, 300, new { X = Global.Master.Left - this.list_team.Width, Ease = new EaseDelegate(Exponential.EaseIn) });
      TweenMax.From(this.opponentBattleRating, 300, new { X = Global.Master.Right + this.list_opponents.Width, Ease = new EaseDelegate(Exponential.EaseIn) });

      if (this.isBossStage)
        TweenMax.From(this.mc_bossDeco, 300, new { X = Global.Master.Right + this.mc_bossDeco.Width, Ease = new EaseDelegate(Exponential.EaseIn) });

      // The VS icon grows in from scale 8 and alpha 0 after a 250 delay. The second tween on mc_vs
      // changes no property and lasts 250, so its OnComplete shows mc_vs just as that growth
      // starts.
      TweenMax.From(this.mc_vs, 350, new { Alpha = 0, Delay = 250, ScaleX = 8f, ScaleY = 8f, Ease = new EaseDelegate(Exponential.EaseIn) });
      TweenMax.To(this.mc_vs, 250, new { OnComplete = new TweenDelegate(this.OnStartAniVSHandler) });
      TweenMax.To(this.mc_elementWheel, 800, new { Delay = 1600, Alpha = 1 });
      TweenMax.To(this.mc_teamElementHolder, 400, new { Delay = 1650, Alpha = 1, Y = 802 });
      TweenMax.To(this.mc_opponentElementHolder, 400, new { Delay = 1650, Alpha = 1, Y = 802 });
      TweenMax.To(this.tf_teamElementLabel, 400, new { Delay = 1650, Alpha = 1, Y = 802 });
      TweenMax.To(this.tf_opponentElementLabel, 400, new { Delay = 1650, Alpha = 1, Y = 802 });
      // A zero-length tween sets the VFX pool's alpha to 1 at 650. At the same moment, the burning
      // effect starts growing from scale 10 to 180 with a back-out ease.
      TweenMax.To(this.cmp_vfxPool, 0, new { Delay = 650, Alpha = 1 });
      TweenMax.To(this.vfx_burning, 300, new { Delay = 650, uniformScale = 180, Ease = new EaseDelegate(Back.EaseOut) });
      // This From tween on the menu itself names no property. Its OnComplete calls
      // OnIntroCompleteHandler at 750 (650 delay plus 100).
      TweenMax.From(this, 100, new { Delay = 650, Ease = new EaseDelegate(Exponential.EaseIn), OnComplete = new TweenDelegate(this.OnIntroCompleteHandler) });
      // The side panel and tab bar are moved left by the panel's width so they start off-screen,
      // then slide to X 0 at 1000.
      this.mc_championsHolder.X = this.mc_tabHolder.X = -this.mc_championsHolder.Width;
      TweenMax.To(this.mc_championsHolder, 260, new { Delay = 1000, X = 0 });
      TweenMax.To(this.mc_tabHolder, 260, new { Delay = 1000, X = 0 });
      TweenMax.To(this.mc_contentHolder, 300, new { Delay = 1000, X = 537 });
    }

    /// <summary>
    /// Attaches every input handler when the menu gains focus. UnregisterFocusedListeners removes
    /// the same set, so a handler added to one must be added to the other. Otherwise it would keep
    /// firing after focus is lost or be attached twice on the next focus.
    /// </summary>
    protected override void RegisterFocusedListeners()
    {
      base.RegisterFocusedListeners();
      this.btn_battle.TouchEnd += new TouchEventHandler(this.BattleTouchEndHandler);
      this.btn_help.TouchEnd += new TouchEventHandler(this.HelpTouchEndHandler);
      this.btn_fakeBattle.TouchEnd += new TouchEventHandler(this.FakeBattleTouchEndHandler);
      this.btn_leader.TouchEnd += new TouchEventHandler(this.LeaderTouchEndHandler);
      // Both lists share the same event set: data binding, select and deselect into the team, drag
      // begin, move and end onto team slots, and hold.
      this.list_champions.ItemData += new ItemDataDelegate(this.ChampionsItemDataHandler);
      this.list_champions.ItemSelect += new ItemSelectDelegate(this.ChampionsItemSelectHandler);
      this.list_champions.ItemDeselect += new ItemDeselectDelegate(this.ChampionsItemDeselectHandler);
      this.list_champions.ItemDragBegin += new DragDropList.ItemDragDelegate(this.ChampionsItemDragBeginHandler);
      this.list_champions.ItemDragMove += new DragDropList.ItemDragDelegate(this.ChampionsItemDragMoveHandler);
      this.list_champions.ItemDragEnd += new DragDropList.ItemDragDelegate(this.ChampionsItemDragEndHandler);
      this.list_champions.ItemHold += new ItemHoldDelegate(this.ChampionsItemHoldHandler);
      this.list_friendsRep.ItemData += new ItemDataDelegate(this.FriendRepItemDataHandler);
      this.list_friendsRep.ItemSelect += new ItemSelectDelegate(this.FriendRepItemSelectHandler);
      this.list_friendsRep.ItemDeselect += new ItemDeselectDelegate(this.FriendRepItemDeselectHandler);
      this.list_friendsRep.ItemDragBegin += new DragDropList.ItemDragDelegate(this.FriendRepItemDragBeginHandler);
      this.list_friendsRep.ItemDragMove += new DragDropList.ItemDragDelegate(this.FriendRepItemDragMoveHandler);
      this.list_friendsRep.ItemDragEnd += new DragDropList.ItemDragDelegate(this.FriendRepItemDragEndHandler);
      this.list_friendsRep.ItemHold += new ItemHoldDelegate(this.FriendRepItemHoldHandler);
      // Team slots handle tap to remove, hold to preview, drag to swap or remove, and tap on an
      // empty slot for the slot-limit tooltip.
      this.list_team.ItemTouchEnd += new ItemTapDelegate(this.TeamItemTouchEndHandler);
      this.list_team.ItemHold += new ItemHoldDelegate(this.TeamItemHoldHandler);
      this.list_team.ItemDragBegin += new DragDropList.ItemDragDelegate(this.TeamItemDragBeginHandler);
      this.list_team.ItemDragMove += new DragDropList.ItemDragDelegate(this.TeamItemDragMoveHandler);
      this.list_team.ItemDragEnd += new DragDropList.ItemDragDelegate(this.TeamItemDragEndHandler);
      this.list_team.EmptyItemTap += new ItemTapDelegate(this.TeamEmptyItemTapHandler);
      this.btn_tabChampions.TouchEnd += new TouchEventHandler(this.TabChampionsTouchEndHandler);
      this.btn_tabFriends.TouchEnd += new TouchEventHandler(this.TabFriendsTouchEndHandler);
      this.mc_friendRefreshTimer.TimerComplete += new TimerText.TimerEventDelegate(this.FriendRefresh);
    }

    /// <summary>
    /// Runs when the refresh countdown ends. It restarts the countdown toward the next server
    /// midnight plus 2 seconds, then re-reads both list counts. Called at 00:00:01, it sets 86401
    /// seconds, to 00:00:02 the next day.
    /// </summary>
    private void FriendRefresh(object sender = null, object param = null)
    {
      DateTime serverTime = Root.GetBridge<PlayerProfileBridge>().Profile.GetServerTime();
      DateTime nextRefresh = new DateTime(serverTime.Year, serverTime.Month, serverTime.Day).AddSeconds(2.0).AddDays(1.0);
      this.mc_friendRefreshTimer.Timer = Time.FromSeconds((float) (nextRefresh - serverTime).TotalSeconds);
      this.RefreshInventoryData();
    }

    /// <summary>
    /// Shows the slot-limit tooltip next to a tapped empty team slot. In Scenario mode on a boss
    /// stage with a single team entry, it shows nothing.
    /// </summary>
    private void TeamEmptyItemTapHandler(object sender, ListViewItemEventArgs e)
    {
      if (Root.ActiveGameMode == RootManager.MenuGameMode.Scenario && this.isBossStage && this.list_team.Champions.Count == 1)
        return;
      Rectangle bounds = e.DisplayItem.GetBounds(this);

      if (this.mc_tooltip == null)
      {
        this.mc_tooltip = new SimpleTooltip(800f, 550f, 95f, true);
        this.mc_tooltip.Name = "mc_tooltip";
        this.mc_tooltip.AutoSize = true;
        this.AddChild(this.mc_tooltip);
      }

      // The tooltip's left edge sits 15 pixels inside the slot's right edge. Its top is placed 40%
      // of its own height above the slot's vertical centre.
      this.mc_tooltip.X = bounds.Right - 15f;
      this.mc_tooltip.Y = bounds.Center.Y - this.mc_tooltip.Height * 0.4f;
      this.mc_tooltip.TitleAsset.StringID = "help.tooltip_title_slot_limit";
      // The body string ID ends with the slot index, so tapping slot 3 asks for
      // help.tooltip_body_slot_limit_3. A matching ID must exist for each slot that can be empty.
      this.mc_tooltip.BodyTextAsset.StringID = "help.tooltip_body_slot_limit_" + e.ItemIndex;
      this.mc_tooltip.Show();
    }

    /// <summary>
    /// Mirror of RegisterFocusedListeners. C# delegate removal matches by target and method, so
    /// removing a newly created delegate detaches the one added earlier.
    /// </summary>
    protected override void UnregisterFocusedListeners()
    {
      base.UnregisterFocusedListeners();
      this.btn_battle.TouchEnd -= new TouchEventHandler(this.BattleTouchEndHandler);
      this.btn_help.TouchEnd -= new TouchEventHandler(this.HelpTouchEndHandler);
      this.btn_fakeBattle.TouchEnd -= new TouchEventHandler(this.FakeBattleTouchEndHandler);
      this.btn_leader.TouchEnd -= new TouchEventHandler(this.LeaderTouchEndHandler);
      this.list_champions.ItemData -= new ItemDataDelegate(this.ChampionsItemDataHandler);
      this.list_champions.ItemSelect -= new ItemSelectDelegate(this.ChampionsItemSelectHandler);
      this.list_champions.ItemDeselect -= new ItemDeselectDelegate(this.ChampionsItemDeselectHandler);
      this.list_champions.ItemDragBegin -= new DragDropList.ItemDragDelegate(this.ChampionsItemDragBeginHandler);
      this.list_champions.ItemDragMove -= new DragDropList.ItemDragDelegate(this.ChampionsItemDragMoveHandler);
      this.list_champions.ItemDragEnd -= new DragDropList.ItemDragDelegate(this.ChampionsItemDragEndHandler);
      this.list_champions.ItemHold -= new ItemHoldDelegate(this.ChampionsItemHoldHandler);
      this.list_friendsRep.ItemData -= new ItemDataDelegate(this.FriendRepItemDataHandler);
      this.list_friendsRep.ItemSelect -= new ItemSelectDelegate(this.FriendRepItemSelectHandler);
      this.list_friendsRep.ItemDeselect -= new ItemDeselectDelegate(this.FriendRepItemDeselectHandler);
      this.list_friendsRep.ItemDragBegin -= new DragDropList.ItemDragDelegate(this.FriendRepItemDragBeginHandler);
      this.list_friendsRep.ItemDragMove -= new DragDropList.ItemDragDelegate(this.FriendRepItemDragMoveHandler);
      this.list_friendsRep.ItemDragEnd -= new DragDropList.ItemDragDelegate(this.FriendRepItemDragEndHandler);
      this.list_friendsRep.ItemHold -= new ItemHoldDelegate(this.FriendRepItemHoldHandler);
      this.list_team.ItemTouchEnd -= new ItemTapDelegate(this.TeamItemTouchEndHandler);
      this.list_team.ItemHold -= new ItemHoldDelegate(this.TeamItemHoldHandler);
      this.list_team.ItemDragBegin -= new DragDropList.ItemDragDelegate(this.TeamItemDragBeginHandler);
      this.list_team.ItemDragMove -= new DragDropList.ItemDragDelegate(this.TeamItemDragMoveHandler);
      this.list_team.ItemDragEnd -= new DragDropList.ItemDragDelegate(this.TeamItemDragEndHandler);
      this.list_team.EmptyItemTap -= new ItemTapDelegate(this.TeamEmptyItemTapHandler);
      this.btn_tabChampions.TouchEnd -= new TouchEventHandler(this.TabChampionsTouchEndHandler);
      this.btn_tabFriends.TouchEnd -= new TouchEventHandler(this.TabFriendsTouchEndHandler);
      this.mc_friendRefreshTimer.TimerComplete -= new TimerText.TimerEventDelegate(this.FriendRefresh);
    }

    /// <summary>
    /// The tab handlers only flip IsFriendReps and reapply visibility; selections on both lists are
    /// kept across tab switches.
    /// </summary>
    private void TabChampionsTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {
      this.IsFriendReps = false;
      this.RefreshTabs();
    }

    private void TabFriendsTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {
      this.IsFriendReps = true;
      this.RefreshTabs();
    }

    /// <summary>
    /// Reloads only while IsDataUpToDate is false; DebugFakePlayLevelCallback clears it. Order
    /// matters here. CheckHasNewSlot runs before the intro so the slot flash sees HasNewSlot, and
    /// RefreshData runs before StartIntroAnimation so isBossStage is set. SetRecommendedChampion
    /// runs last because it needs the loaded selection.
    /// </summary>
    protected override void OnFocusIn(object sender, EventArgs e)
    {
      base.OnFocusIn(sender, e);

      if (!this.IsDataUpToDate)
      {
        this.IsDataUpToDate = true;

        if (Root.ActiveGameMode == RootManager.MenuGameMode.Scenario)
          this.CheckHasNewSlot();

        this.RefreshData();
        this.RefreshTabs();
        this.StartIntroAnimation();
        this.SetRecommendedChampion();
      }

      // In the metagame, the freemium bar's back and home buttons are routed here; OnFocusOut
      // clears both.
      if (Root.Environment == RootManager.EnvironmentTypes.Metagame)
      {
        FreemiumBar freemiumBar = Root.GetControl<FreemiumBar>();

        if (freemiumBar != null)
        {
          freemiumBar.OnBackPressed = new Action(this.OnBackPressed);
          freemiumBar.OnHomePressed = new Action(this.OnHomePressed);
        }
      }
            // The fake battle button is visible only with cheat menus enabled, and fully
            // transparent while video capture display is on.
            this.btn_fakeBattle.Visible = Root.Profile?.ShowCheatMenus ?? false;
            this.btn_fakeBattle.Alpha = RootManager.VideoCaptureDisplay ? 0 : 1;

      this.PlayVo = true;
    }

    /// <summary>
    /// Stops any voice line and removes a floating drag portrait left by an interrupted drag, so a
    /// later drag-begin can start a new one. It also clears pending list interactions and unhooks
    /// the freemium bar.
    /// </summary>
    protected override void OnFocusOut(object sender, EventArgs e)
    {
      base.OnFocusOut(sender, e);
      this.Root.GetBridge<SoundBridge>().StopVOSFX();

      if (this.mc_draggingItem != null)
      {
        if (this.mc_draggingItem.Parent != null)
          this.RemoveChild(this.mc_draggingItem);
        this.mc_draggingItem = null;
      }

      this.list_friendsRep.ClearInteractions();
      this.list_champions.ClearInteractions();
      this.Root.GetControl<FreemiumBar>().OnBackPressed = null;
      this.Root.GetControl<FreemiumBar>().OnHomePressed = null;
    }

    /// <summary>
    /// Stops the stinger music that OnPush started and the VS glow. In the metagame, it also resets
    /// the mission redirection in TrackingBridge.
    /// </summary>
    protected override void OnPop(object sender, EventArgs e)
    {
      base.OnPop(sender, e);
      this.Root.GetBridge<SoundBridge>().StopMusic("m_ui_vs_singleplayer_stinger", true);

      if (this.tween_vs != null)
        this.tween_vs.Kill();

      this.tween_vs = null;

      if (Root.Environment == RootManager.EnvironmentTypes.Metagame)
        TrackingBridge.StartMissionRedirection = default (Game.MissionRedirection);
    }

    /// <summary>
    /// Pushes the REWARDS sound snapshot, then plays the battle-start sound and the VS stinger
    /// music, which OnPop stops.
    /// </summary>
    protected override void OnPush(object sender, MenuEventArgs e)
    {
      base.OnPush(sender, e);
      this.Root.GetBridge<SoundBridge>().PushSnapshot("REWARDS");
      this.Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_battle_start");
      this.Root.GetBridge<SoundBridge>().PlayMusic("m_ui_vs_singleplayer_stinger");
    }

    private void OnHomePressed()
    {
      this._gameplayBridge.LoadHUB();
    }

    /// <summary>
    /// Stores the menu type to return to, plus the current scenario, mission or tower identifiers,
    /// in the world's temporary cache under UI_ keys, then loads the hub. Level types not listed
    /// store nothing and just load the hub.
    /// </summary>
    private void OnBackPressed()
    {
      switch (GameplayBridge.LevelType)
      {
        // Adventure also stores the difficulty. Dungeon and champion event share one destination
        // and store the scenario ID under the boss key.
        case Game.LevelType.SP_ADVENTURE:
          this.Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof (UserInterface.Menus.SOLO.Adventure.Adventure));
          this.Stage.World.TemporaryCache.SetData<string>("UI_PrevScenarioId", GameplayBridge.ScenarioID);
          this.Stage.World.TemporaryCache.SetData<string>("UI_PrevMissionId", GameplayBridge.MissionID);
          this.Stage.World.TemporaryCache.SetData<Game.Difficulty>("UI_PrevScenarioDifficulty", GameplayBridge.Difficulty);
          break;
        case Game.LevelType.Dungeon:
        case Game.LevelType.ChampionEvent:
          this.Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof (UserInterface.Menus.BossDungeon.BossDungeon));
          this.Stage.World.TemporaryCache.SetData<string>("UI_PrevDungeonBossId", GameplayBridge.ScenarioID);
          this.Stage.World.TemporaryCache.SetData<string>("UI_PrevMissionId", GameplayBridge.MissionID);
          break;
        case Game.LevelType.Tower:
          this.Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof (UserInterface.Menus.Tower.Tower));
          this.Stage.World.TemporaryCache.SetData<string>("UI_PrevTowerId", GameplayBridge.ScenarioID);
          break;
        case Game.LevelType.Rivals:
          this.Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof (UserInterface.Menus.Arena.Rivals));
          break;
        case Game.LevelType.PVP:
          this.Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof (UserInterface.Menus.Arena.Arena));
          break;
      }

      this._gameplayBridge.LoadHUB();
    }

    /// <summary>
    /// If a new slot was unlocked, the last team slot flashes: brightness goes to 0.7 and back,
    /// repeated 3 times. Filters on the menu are then cleared, and the VS glow starts, kept in
    /// tween_vs so OnPop and Destroy can kill it.
    /// </summary>
    private void OnIntroCompleteHandler(ITween tween, object param)
    {
      if (this.HasNewSlot)
        TweenMax.To((this.list_team.GetItemByDataIndex(this.list_team.ItemCount - 1) as ChampionPortraitItem), 80, new { Brightness = 0.7f, Ease = new EaseDelegate(Exponential.EaseIn), Repeat = 3, UseYoyo = true });

      this.filters = new Ixtarex.Engine.UI.Flash.Filters.Filter[0];

      this.tween_vs = TweenMax.To(this.vfx_vs, 1000, new { Alpha = 1, Brightness = 0.7f, blurX = 0.11f, blurY = 0.1f, Repeat = -1, UseYoyo = true });
    }

    /// <summary>
    /// Called by the empty 250-long tween from the intro, at the moment the VS scale-in begins.
    /// </summary>
    private void OnStartAniVSHandler(ITween tween, object param)
    {
      this.mc_vs.Visible = true;
    }

    private void HelpTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {
      // Opens help with group value 1 in Arena mode and 0 otherwise, cast straight to HelpGroups.
      HelpParams helpParams = new HelpParams((HelpGroups) (Root.ActiveGameMode == RootManager.MenuGameMode.Arena ? 1 : 0), 0);
      this.MenuStack.Push(typeof (UserInterface.Menus.Help.Help), helpParams);
    }

    private void LeaderTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {
      // GameplayBridge chooses among the team's leader candidates, starting from the current
      // leader slot, and reports back through ChooseLeaderCallback.
      this._gameplayBridge.ChooseLeaderFromLoadout(this.list_team.Champions, this.TeamLeaderIndex, new Action<int>(this.ChooseLeaderCallback));
    }

    /// <summary>
    /// A negative result leaves the leader unchanged. Otherwise the team list is redrawn so
    /// TeamItemDataHandler moves the leader flag, and the skill text is refreshed.
    /// </summary>
    private void ChooseLeaderCallback(int result)
    {
      if (result < 0)
        return;
      this.TeamLeaderIndex = result;
      this.list_team.DisplayList();
      this.RefreshLeaderSkill();
    }

    /// <summary>
    /// Any answer to the event-finished alert pops this menu.
    /// </summary>
    private void onFinishedChampionEventCallback(object sender, PopUpAnswer args)
    {
      this.MenuStack.Pop();
    }

    /// <summary>
    /// Validates and starts the battle. Gates run in order: a finished champion event or dungeon, a
    /// closed PVP season, then a partially filled team, which asks for confirmation and continues
    /// in BattleValidationCallback. Only when all gates pass do the throbber and the level request
    /// start.
    /// </summary>
    private void BattleTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {
      // Guards against taps after Destroy has nulled the bridges.
      if (this.Root == null || this._gameplayBridge == null)
        return;

      // For timed scenarios, an end time at or before server now shows the finished alert, cancels
      // any running contextual tutorial, and stops. Answering the alert pops the menu.
      if (GameplayBridge.LevelType == Game.LevelType.ChampionEvent || GameplayBridge.LevelType == Game.LevelType.Dungeon)
      {
        ScenarioVO scenario = this._gameplayBridge.GetScenario(new Game.LevelType?(GameplayBridge.LevelType), GameplayBridge.ScenarioID);
        if (scenario != null)
        {
          DateTime? scenarioTime = scenario.ScenarioTime;

          if (scenarioTime.HasValue && (scenario.ScenarioTime.Value - this._gameplayBridge.Profile.GetServerTime()).TotalSeconds <= 0.0)
          {
            this.Root.GetControl<GenericAlert>().Alert("menu.Champion_Event_Finished_body", "menu.Champion_Event_Finished_title", "menu.common_btn_ok", "menu.common_btn_cancel", new PopUpAnswerHandler(this.onFinishedChampionEventCallback), false, false, null, null, true, true);
            if (Root.GetBridge<TutorialBridge>().IsTutorialRunning)
              Root.GetBridge<TutorialBridge>().CancelContextualTutorial();
            return;
          }
        }
      }

      // Builds one entry per team slot: the champion's UniqueID, -1 for an empty slot, and -2 for
      // the friend's slot. For example, slots [101, friend, empty] give [101, -2, -1] with
      // nbChampionsInLoadout 2.
      List<int> intList = new List<int>();
      int nbChampionsInLoadout = 0;
      foreach (ChampionVO champion in this.list_team.Champions)
      {
        if (champion != null)
        {
          ++nbChampionsInLoadout;
          intList.Add(champion.UniqueID);
        }
        else
          intList.Add(-1);
      }
      if (this.TeamFriendRepIndex >= 0)
        intList[this.TeamFriendRepIndex] = -2;
      // repID is the selected friend's ID from the social list, or empty when no friend row is
      // selected.
      string repID = string.Empty;
      if (this.list_friendsRep.SelectedIndex >= 0)
        repID = this.Root.GetBridge<SocialBridge>()?.GetItem(0, this.list_friendsRep.SelectedIndex, false, true).Id;

      // In PVP or Arena, a season timer at or below zero shows the maintenance alert and pops back
      // to the mode selection menu without starting.
      if (GameplayBridge.LevelType == Game.LevelType.PVP || Root.ActiveGameMode == RootManager.MenuGameMode.Arena)
      {
        if (this.Root.GetBridge<GameplayBridge>().GetModeRemainedSeasonTimer(Game.LevelType.PVP).Milliseconds <= 0.0)
        {
          this.Root.GetControl<GenericAlert>().Alert("menu.error_arena_closed_maintenance_body", "menu.error_arena_closed_maintenance_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true);
          this.MenuStack.PopAllAbove(typeof (UserInterface.Menus.MOBA.MobaModeSelection));

          return;
        }
      }

      // Fewer filled slots than team slots asks for confirmation first; for example, 3 of 4 filled
      // triggers the alert. The id list travels as the alert's params, and
      // BattleValidationCallback starts the level with it.
      if (nbChampionsInLoadout < this.list_team.ItemCount)
      {
        this.Root.GetControl<GenericAlert>().Alert("menu.teamselection_warning_partial_loadout", "menu.common_alert_title_warning", "menu.common_btn_yes", "menu.common_btn_no", new PopUpAnswerHandler(this.BattleValidationCallback), true, false, null, intList, true, true);

        return;
      }

      // The throbber transaction stays open; PlayLevelCallback ends it on failure.
      this.Root.GetControl<Throbber>().TransactionBegin("TeamSelectionStartBattle", this.btn_battle, true);

      // Arena with a preselected opponent plays against that opponent's UniqueID. Any other mode
      // plays the level with the id list, friend ID and leader slot.
      if (Root.ActiveGameMode == RootManager.MenuGameMode.Arena && this._pvpBridge.PreSelectedOpponent != null)
      {
        if (!string.IsNullOrEmpty(this._pvpBridge.PreSelectedOpponent.UniqueID))
        {
          SoloScenarioItem.missionItemPool.Clear();
          this._gameplayBridge.PlayArenaLevel(new Action<StartMissionResult>(this.PlayLevelCallback), intList, this._pvpBridge.PreSelectedOpponent.UniqueID);

          return;
        }
      }
      else
      {
        SoloScenarioItem.missionItemPool.Clear();
        this._gameplayBridge.PlayLevel(new Action<StartMissionResult>(this.PlayLevelCallback), intList, repID, new Game.LevelType?(), "unassigned", "unassigned", Game.Difficulty.ALL, this.TeamLeaderIndex);
      }
    }

    /// <summary>
    /// Continues BattleTouchEndHandler after the partial-team warning, and only on Confirm. It
    /// opens the throbber and starts the arena or normal level with the id list from the alert
    /// params, recomputing repID from the current friend selection.
    /// </summary>
    private void BattleValidationCallback(object sender, PopUpAnswer args)
    {
      if (this._gameplayBridge == null || this.Root == null)
        return;

      if (args.Action == PopUpAnswer.PopUpAction.Confirm)
      {
        this.Root.GetControl<Throbber>().TransactionBegin("TeamSelectionStartBattle", null, true);

        if (Root.ActiveGameMode == RootManager.MenuGameMode.Arena)
        {
          if (this._pvpBridge != null && this._pvpBridge.PreSelectedOpponent != null && !string.IsNullOrEmpty(this._pvpBridge.PreSelectedOpponent.UniqueID))
          {
            SoloScenarioItem.missionItemPool?.Clear();
            this._gameplayBridge.PlayArenaLevel(new Action<StartMissionResult>(this.PlayLevelCallback), args.Params as List<int>, this._pvpBridge.PreSelectedOpponent.UniqueID);

            return;
          }
        }
        else
        {
          SoloScenarioItem.missionItemPool?.Clear();
          string repID = string.Empty;
          if (this.list_friendsRep.SelectedIndex >= 0)
            repID = this.Root.GetBridge<SocialBridge>().GetItem(0, this.list_friendsRep.SelectedIndex, false, true)?.Id ?? string.Empty;
          this._gameplayBridge.PlayLevel(new Action<StartMissionResult>(this.PlayLevelCallback), args.Params as List<int>, repID, new Game.LevelType?(), "unassigned", "unassigned", Game.Difficulty.ALL, this.TeamLeaderIndex);
        }
      }
    }

    /// <summary>
    /// Binds a friend row. The FriendVO comes from SocialBridge at the row index, and its
    /// RepChampion is reloaded in full on each bind. The row shows as selected when it matches
    /// list_friendsRep.SelectedIndex, and its preview request is routed to
    /// FriendChampionRepPreview.
    /// </summary>
    private void FriendRepItemDataHandler(object sender, ListViewItemEventArgs e)
    {
      FriendRepChampionItem displayItem = e.DisplayItem as FriendRepChampionItem;
      displayItem.UseBitmapBase = true;
      displayItem.ShowLeaderSkillIcon = true;
      FriendVO friendVo = this.Root.GetBridge<SocialBridge>().GetItem(0, e.ItemIndex, false, true) as FriendVO;
      friendVo.RepChampion = friendVo.LoadFullChampion(this.Root);
      displayItem.FriendVO = friendVo;
      displayItem.SfxTouchEnd = "";
      displayItem.ShowChampionPreveiwMethod = new FriendRepChampionItem.FriendChampionRepDelegate(this.FriendChampionRepPreview);
      displayItem.IsSelected = this.list_friendsRep.SelectedIndex == e.ItemIndex;
    }

    /// <summary>
    /// Opens a preview for a held team slot; empty or hold-disabled slots do nothing. Non-champion
    /// types get BossPreview. The friend slot previews the friend's champion, fetching the lending
    /// data first when the rep is valid but not loaded. Other slots preview their own ChampionVO.
    /// </summary>
    private void TeamItemHoldHandler(object sender, ListViewItemEventArgs e)
    {
      ChampionPortraitItem displayItem = e.DisplayItem as ChampionPortraitItem;

      if (this.Root == null || displayItem.ChampionVO == null || (displayItem.IsHoldDisabled || displayItem.ChampionVO == null))
        return;

      if (!displayItem.ChampionVO.GetIsTypeChampion())
      {
        Root.MenuStack.Push(typeof (BossPreview), new BossPreviewParams(displayItem.ChampionVO));
      }
      else if (e.ItemIndex == this.TeamFriendRepIndex)
      {
        // The friend is looked up by the friend list's current selection, not by the slot.
        FriendVO friendVo = this.Root.GetBridge<SocialBridge>().GetItem(0, this.list_friendsRep.SelectedIndex, false, true) as FriendVO;

        if (friendVo.IsValidRep && !friendVo.IsRepChampionLoaded)
        {
          this.Root.GetControl<Throbber>().TransactionBegin("GetFriendChampionLending", null, true);
          this.Root.GetBridge<InventoryBridge>().GetChampionLendingTask(friendVo.Id, new Action<PlayerProfileComponent.ChampionLendingResponse>(this.FriendRepCallback));
        }
        else
        {
          ChampionVO champion = friendVo.LoadFullChampion(this.Root);

          if (champion != null)
            this.Root.MenuStack.Push(typeof (ChampionPreview), new ChampionPreviewParams(champion));
        }
      }
      else
        this.Root.MenuStack.Push(typeof (ChampionPreview), new ChampionPreviewParams(displayItem.ChampionVO));
    }

    /// <summary>
    /// Previews a friend row's champion, re-reading the friend from SocialBridge by ID. An ID of
    /// "friend" previews RepChampion as stored. A valid rep that is not yet loaded is fetched under
    /// a throbber and previewed in FriendRepCallback. Otherwise the full champion is loaded and
    /// previewed if present.
    /// </summary>
    private void FriendChampionRepPreview(FriendVO friendVo)
    {
      FriendVO friend = this.Root.GetBridge<SocialBridge>().GetItem(0, friendVo.Id) as FriendVO;

      if (friend.Id == "friend")
      {
        this.Root.MenuStack.Push(typeof (ChampionPreview), new ChampionPreviewParams(friend.RepChampion));
      }
      else if (friend.IsValidRep && !friend.IsRepChampionLoaded)
      {
        this.Root.GetControl<Throbber>().TransactionBegin("GetFriendChampionLending", null, true);
        this.Root.GetBridge<InventoryBridge>().GetChampionLendingTask(friend.Id, new Action<PlayerProfileComponent.ChampionLendingResponse>(this.FriendRepCallback));
      }
      else
      {
        ChampionVO champion = friend.LoadFullChampion(this.Root);
        if (champion == null)
          return;
        this.Root.MenuStack.Push(typeof (ChampionPreview), new ChampionPreviewParams(champion));
      }
    }

    private void FriendRepCallback(PlayerProfileComponent.ChampionLendingResponse obj)
    {
      // If the response is null, the throbber transaction is still ended.
      if (this.Root == null)
        return;

      this.Root.GetControl<Throbber>().TransactionEnd("GetFriendChampionLending");

      if (obj == null)
        return;
      // The preview VO is built from the lending data, then given its battle rating from
      // MetaComponent and its skills before ChampionPreview is pushed.
      ChampionVO vo = this.Root.GetBridge<InventoryBridge>().CreateChampionVO(null, obj.ChampionLending, true);
      vo.BattleRating = this.Root.Stage.World.GetGlobalComponent<MetaComponent>().GetChampionBattleRating(obj.ChampionLending);
      this.Root.GetBridge<InventoryBridge>().FillChampionSkillVO(vo, obj.ChampionLending);

      if (vo == null)
        return;

      this.Root.MenuStack.Push(typeof (ChampionPreview), new ChampionPreviewParams(vo));
    }

    /// <summary>
    /// Selecting a friend row puts its champion into the team; a locked row undoes the selection
    /// instead. TeamFriendRepIndex takes the first empty slot before AddChampionToTeam changes the
    /// team, and the row is recorded in the map under the friend champion's UniqueID.
    /// </summary>
    private void FriendRepItemSelectHandler(object sender, ListViewItemEventArgs e)
    {
      ChampionVO championVo = (this.Root.GetBridge<SocialBridge>().GetItem(0, e.ItemIndex, false, true) as FriendVO).LoadFullChampion(this.Root);
      TeamSelectionChampionPortrait itemDataIndex = e.DisplayItem as TeamSelectionChampionPortrait;

      if (itemDataIndex.IsLocked)
      {
        this.list_friendsRep.SelectedIndex = ScrollableListView.INVALID_INDEX;
      }
      else
      {
        this.TeamFriendRepIndex = this.list_team.GetFirstEmptySlot();
        this.AddChampionToTeam(championVo, itemDataIndex);
        this.map_selectedIndexes.Add(championVo.UniqueID, e.ItemIndex);
      }
    }

    /// <summary>
    /// Negative indexes are ignored. The champion removed is the friend's RepChampion, which
    /// FriendRepItemDataHandler loaded when the row was bound. Its map entry and TeamFriendRepIndex
    /// are cleared after removal.
    /// </summary>
    private void FriendRepItemDeselectHandler(object sender, ListViewItemEventArgs e)
    {
      if (e.ItemIndex < 0)
        return;

      ChampionVO friendRepChamp = (this.Root.GetBridge<SocialBridge>().GetItem(0, e.ItemIndex, false, true) as FriendVO).RepChampion;
      TeamSelectionChampionPortrait displayItem = e.DisplayItem as TeamSelectionChampionPortrait;

      this.RemoveChampionFromTeam(friendRepChamp, displayItem);

      this.TeamFriendRepIndex = -1;
      this.map_selectedIndexes.Remove(friendRepChamp.UniqueID);
    }

    /// <summary>
    /// Holding a row freezes scrolling so a drag can start; FriendRepItemDragEndHandler turns
    /// scrolling back on.
    /// </summary>
    private void FriendRepItemHoldHandler(object sender, ListViewItemEventArgs e)
    {
      this.list_friendsRep.IsScrollable = false;
    }

    /// <summary>
    /// Starts dragging a friend's champion only when no friend is selected yet and no drag is
    /// active; RefreshCapacities allows at most one friend. Locked or selected rows cannot be
    /// dragged. The floating copy starts 5 pixels up-left of the row's centre, in this menu's
    /// coordinates, and pops in from 0.8 scale.
    /// </summary>
    private void FriendRepItemDragBeginHandler(object sender, DragDropListViewItemEventArgs e)
    {
      if (this.list_friendsRep.SelectedIndexes.Count > 0)
        return;

      if (this.mc_draggingItem == null)
      {
        ChampionPortraitItem championPortraitItem = e.DisplayItem as ChampionPortraitItem;
        if (championPortraitItem.IsLocked || championPortraitItem.IsSelected)
          return;
        this.mc_draggingItem = new TeamSelectionChampionPortrait();
        this.mc_draggingItem.IsHoldDisabled = true;
        this.mc_draggingItem.UseBitmapBase = true;
        this.mc_draggingItem.ChampionVO = championPortraitItem.ChampionVO;
        Rectangle bounds = championPortraitItem.GetBounds(this.Stage);
        Vector2 centre = this.GlobalToLocal(bounds.Center);
        this.mc_draggingItem.X = centre.X - 5f;
        this.mc_draggingItem.Y = centre.Y - 5f;
        this.AddChild(this.mc_draggingItem);
        this._dragItemIndexOfChampionsList = e.ItemIndex;
        this.list_friendsRep.IsScrollable = false;
        TweenMax.From(this.mc_draggingItem, 100, new { ScaleX = 0.8f, ScaleY = 0.8f, Ease = new EaseDelegate(Back.EaseOut) });
      }
    }

    /// <summary>
    /// Shares the clamped follow logic of the inventory list.
    /// </summary>
    private void FriendRepItemDragMoveHandler(object sender, DragDropListViewItemEventArgs e)
    {
      this.ChampionsItemDragMoveHandler(sender, e);
    }

    /// <summary>
    /// Drops a dragged friend champion onto the first team slot whose centre is within 150 pixels,
    /// on both axes, of the floating portrait's centre. For example, drop centre (700, 400) against
    /// slot centre (820, 480) gives 120 and 80, a hit. With no hit, the team is unchanged.
    /// </summary>
    private void FriendRepItemDragEndHandler(object sender, DragDropListViewItemEventArgs e)
    {
      if (this.mc_draggingItem != null)
      {
        Rectangle bounds = this.mc_draggingItem.GetBounds(this.Stage);
        Vector2 dragCentre = this.GlobalToLocal(bounds.Center);
        List<ChampionPortraitItem> allItems = this.list_team.GetAllItems();
        using (List<ChampionPortraitItem>.Enumerator enumerator = allItems.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            ChampionPortraitItem current = enumerator.Current;
            Rectangle slotBounds = current.GetBounds(this.Stage);
            Vector2 slotCentre = this.GlobalToLocal(slotBounds.Center);

            if (Math.Abs(dragCentre.X - slotCentre.X) < 150.0 && Math.Abs(dragCentre.Y - slotCentre.Y) < 150.0)
            {
              // An occupied slot is emptied through its source list. Its row index comes from
              // map_selectedIndexes, the row is deselected, and RemoveChampionFromTeam updates
              // leader and capacity state.
              if (current.ChampionVO != null)
              {
                int index = this.map_selectedIndexes[current.ChampionVO.UniqueID];
                this.map_selectedIndexes.Remove(current.ChampionVO.UniqueID);
                DragDropScrollList dragDropScrollList = current.ChampionVO.IsFriendLending ? this.list_friendsRep : this.list_champions;
                dragDropScrollList.SelectedIndexes.Remove(index);
                TeamSelectionChampionPortrait displayItem = dragDropScrollList.GetItemByDataIndex(index) as TeamSelectionChampionPortrait;

                this.RemoveChampionFromTeam(current.ChampionVO, displayItem);
              }
              current.ChampionVO = this.mc_draggingItem.ChampionVO;
              TweenMax.To(current, 30, new { ScaleX = 0.15f, ScaleY = 0.15f, Repeat = 1, UseYoyo = true, relative = true });
              TweenMax.From(current, 60, new { ScaleX = 0.8f, ScaleY = 0.8f, Ease = new EaseDelegate(Back.EaseOut) });
              this.Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_select_hero");
              // The new champion's map entry and friend-list selection are set first.
              // AddChampionToTeam then places it at this exact slot and marks its friend row
              // selected.
              this.map_selectedIndexes.Add(this.mc_draggingItem.ChampionVO.UniqueID, this._dragItemIndexOfChampionsList);
              this.list_friendsRep.SelectedIndexes.Add(this._dragItemIndexOfChampionsList);
              TeamSelectionChampionPortrait originalItem = this.list_friendsRep.GetItemByDataIndex(this._dragItemIndexOfChampionsList) as TeamSelectionChampionPortrait;
              this.AddChampionToTeam(this.mc_draggingItem.ChampionVO, originalItem, this.list_team.GetItemIndex(current));
              break;
            }
          }
        }
        // The friend slot is rebuilt by scanning all slots for a lending champion; if more than
        // one matches, the last slot wins.
        this.TeamFriendRepIndex = -1;

        foreach (ChampionPortraitItem championPortraitItem in allItems)
        {
          bool? isFriendLending = championPortraitItem.ChampionVO?.IsFriendLending;
          if (isFriendLending.HasValue && isFriendLending.GetValueOrDefault())
            this.TeamFriendRepIndex = this.list_team.GetItemIndex(championPortraitItem);
        }

        this.RemoveChild(this.mc_draggingItem);
        this.mc_draggingItem = null;
      }
      // Scrolling was frozen by the hold or drag-begin handler and is restored here whether or not
      // a drag happened.
      if (this.list_friendsRep.IsScrollable)
        return;
      this.list_friendsRep.IsScrollable = true;
    }

    /// <summary>
    /// Offsets the content of odd-indexed rows by 95 pixels and resets even rows to 0. For example,
    /// row 3 gives 3 % 2 = 1, so 95.
    /// </summary>
    private void ChampionsDistanceHandler(DisplayObject item, float distance)
    {
      ChampionPortraitItem championPortraitItem = (ChampionPortraitItem) item;
      float offset = 0.0f;
      if (this.list_champions.GetItemIndex(item) % 2 > 0)
        offset = 95f;
      championPortraitItem.OffsetContent(offset);
    }

    /// <summary>
    /// Binds an inventory row from _championList by index and shows it as selected when its index
    /// is in SelectedIndexes. The recommended mark is reapplied on RecommendedChampionIndex, and
    /// the row's own touch sound is blanked.
    /// </summary>
    private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
    {
      ChampionVO championVo = this._championList[e.ItemIndex];
      TeamSelectionChampionPortrait displayItem = (TeamSelectionChampionPortrait) e.DisplayItem;
      displayItem.ShowLeaderSkillIcon = true;
      displayItem.UseBitmapBase = true;
      displayItem.ChampionVO = championVo;
      displayItem.IsSelected = this.list_champions.SelectedIndexes.Contains(e.ItemIndex);
      displayItem.SfxTouchEnd = "";

      if (this.RecommendedChampionIndex != -1 && this.RecommendedChampionIndex == e.ItemIndex)
        displayItem.IsStrongest = true;
    }

    /// <summary>
    /// Selecting an inventory row appends its champion to the team and records its row in
    /// map_selectedIndexes. The recommended mark is removed from the selected row. Once the
    /// selection count reaches Difficulty.Capacity, every displayed row loses the mark; for
    /// example, with capacity 4 the fourth selection clears all marks.
    /// </summary>
    private void ChampionsItemSelectHandler(object sender, ListViewItemEventArgs e)
    {
      ChampionVO championVo = this._championList[e.ItemIndex];
      TeamSelectionChampionPortrait originalItem = e.DisplayItem as TeamSelectionChampionPortrait;
      this.AddChampionToTeam(championVo, originalItem);
      this.map_selectedIndexes.Add(championVo.UniqueID, e.ItemIndex);

      if (this.RecommendedChampionIndex == e.ItemIndex && originalItem != null)
        originalItem.IsStrongest = false;

      if (this.Difficulty.Capacity <= this.list_champions.SelectedIndexes.Count)
      {
        foreach (TeamSelectionChampionPortrait allDisplayItem in this.list_champions.GetAllDisplayItems())
        {
          if (allDisplayItem.IsStrongest)
            allDisplayItem.IsStrongest = false;
        }
      }
    }

    /// <summary>
    /// Removes the row's champion from the team, unmarks the row, and drops its map entry.
    /// </summary>
    private void ChampionsItemDeselectHandler(object sender, ListViewItemEventArgs e)
    {
      ChampionVO champion = this._championList[e.ItemIndex];
      TeamSelectionChampionPortrait displayItem = e.DisplayItem as TeamSelectionChampionPortrait;

      this.RemoveChampionFromTeam(champion, displayItem);
      this.map_selectedIndexes.Remove(champion.UniqueID);
    }

    /// <summary>
    /// Freezes scrolling and opens the champion preview; ChampionsItemDragEndHandler restores
    /// scrolling.
    /// </summary>
    private void ChampionsItemHoldHandler(object sender, ListViewItemEventArgs e)
    {
      this.list_champions.IsScrollable = false;
      TeamSelectionChampionPortrait displayItem = e.DisplayItem as TeamSelectionChampionPortrait;

      if (displayItem == null || this.Root == null)
        return;

      this.Root.MenuStack.Push(typeof (ChampionPreview), new ChampionPreviewParams(displayItem.ChampionVO));
    }

    /// <summary>
    /// Moves the floating portrait to the pointer, clamped to an area starting at (50, 190). Its
    /// right edge is 50 + (Master.Right - 50) = Master.Right, and its bottom is Master.Bottom - 75.
    /// For example, a pointer at (20, 100) is clamped to (50, 190). All three lists use this
    /// handler.
    /// </summary>
    private void ChampionsItemDragMoveHandler(object sender, DragDropListViewItemEventArgs e)
    {
      if (this.mc_draggingItem == null)
        return;

      Vector2 stagePos = e.StagePos;
      Vector2 position = this.GlobalToLocal(stagePos);
      Rectangle dragArea = new Rectangle(50f, 190f, Global.Master.Right - 50f, Global.Master.Bottom - 265f);
      if (!dragArea.ContainsPoint(position))
      {
        if ((double) position.X < (double) dragArea.X)
          position.X = dragArea.X;
        else if ((double) position.X > (double) dragArea.Right)
          position.X = dragArea.Right;
        if ((double) position.Y < (double) dragArea.Y)
          position.Y = dragArea.Y;
        else if ((double) position.Y > (double) dragArea.Bottom)
          position.Y = dragArea.Bottom;
      }

      this.mc_draggingItem.X = position.X;
      this.mc_draggingItem.Y = position.Y;
    }

    /// <summary>
    /// Starts a drag only from an unselected inventory row, since selected rows are already in the
    /// team. The floating copy has hold disabled and starts at the row's centre minus 5 pixels.
    /// </summary>
    private void ChampionsItemDragBeginHandler(object sender, DragDropListViewItemEventArgs e)
    {
      if (this.mc_draggingItem == null)
      {
        ChampionPortraitItem championPortraitItem = e.DisplayItem as ChampionPortraitItem;
        if (championPortraitItem.IsSelected)
          return;
        this.mc_draggingItem = new TeamSelectionChampionPortrait();
        this.mc_draggingItem.IsHoldDisabled = true;
        this.mc_draggingItem.UseBitmapBase = true;
        this.mc_draggingItem.ChampionVO = championPortraitItem.ChampionVO;
        Rectangle bounds = championPortraitItem.GetBounds(this.Stage);
        Vector2 centre = this.GlobalToLocal(bounds.Center);
        this.mc_draggingItem.X = centre.X - 5f;
        this.mc_draggingItem.Y = centre.Y - 5f;
        this.AddChild(this.mc_draggingItem);
        this._dragItemIndexOfChampionsList = e.ItemIndex;
        this.list_champions.IsScrollable = false;
        TweenMax.From(this.mc_draggingItem, 100, new { ScaleX = 0.8f, ScaleY = 0.8f, Ease = new EaseDelegate(Back.EaseOut) });
      }
    }

    /// <summary>
    /// Same drop rule as FriendRepItemDragEndHandler: the first slot within 150 pixels on both
    /// axes. Here the dropped champion is marked in list_champions. An occupied target slot returns
    /// its champion to whichever list it came from, chosen by IsFriendLending.
    /// </summary>
    private void ChampionsItemDragEndHandler(object sender, EventArgs e)
    {
      if (this.mc_draggingItem != null)
      {
        Rectangle bounds = this.mc_draggingItem.GetBounds(this.Stage);
        Vector2 dragCentre = this.GlobalToLocal(bounds.Center);
        List<ChampionPortraitItem> allItems = this.list_team.GetAllItems();
        using (List<ChampionPortraitItem>.Enumerator enumerator = allItems.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            ChampionPortraitItem current = enumerator.Current;
            Rectangle slotBounds = current.GetBounds(this.Stage);
            Vector2 slotCentre = this.GlobalToLocal(slotBounds.Center);
            if (Math.Abs(dragCentre.X - slotCentre.X) < 150.0 && Math.Abs(dragCentre.Y - slotCentre.Y) < 150.0)
            {
              if (current.ChampionVO != null)
              {
                int index = this.map_selectedIndexes[current.ChampionVO.UniqueID];
                this.map_selectedIndexes.Remove(current.ChampionVO.UniqueID);
                DragDropScrollList dragDropScrollList = current.ChampionVO.IsFriendLending ? this.list_friendsRep : this.list_champions;
                dragDropScrollList.SelectedIndexes.Remove(index);
                TeamSelectionChampionPortrait displayItem = dragDropScrollList.GetItemByDataIndex(index) as TeamSelectionChampionPortrait;

                this.RemoveChampionFromTeam(current.ChampionVO, displayItem);
              }
              current.ChampionVO = this.mc_draggingItem.ChampionVO;
              TweenMax.To(current, 30, new { ScaleX = 0.15f, ScaleY = 0.15f, Repeat = 1, UseYoyo = true, relative = true });
              TweenMax.From(current, 60, new { ScaleX = 0.8f, ScaleY = 0.8f, Ease = new EaseDelegate(Back.EaseOut) });
              this.Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_select_hero");
              this.map_selectedIndexes.Add(this.mc_draggingItem.ChampionVO.UniqueID, this._dragItemIndexOfChampionsList);
              this.list_champions.SelectedIndexes.Add(this._dragItemIndexOfChampionsList);
              TeamSelectionChampionPortrait originalItem = this.list_champions.GetItemByDataIndex(this._dragItemIndexOfChampionsList) as TeamSelectionChampionPortrait;

              this.AddChampionToTeam(this.mc_draggingItem.ChampionVO, originalItem, this.list_team.GetItemIndex(current));
              break;
            }
          }
        }

        // The drop may have overwritten the friend's slot, so TeamFriendRepIndex is rebuilt from
        // the slots.
        this.TeamFriendRepIndex = -1;

        foreach (ChampionPortraitItem championPortraitItem in allItems)
        {
          bool? isFriendLending = championPortraitItem.ChampionVO?.IsFriendLending;
          if (isFriendLending.HasValue && isFriendLending.GetValueOrDefault())
            this.TeamFriendRepIndex = this.list_team.GetItemIndex(championPortraitItem);
        }

        this.RemoveChild(this.mc_draggingItem);
        this.mc_draggingItem = null;
      }

      if (this.list_champions.IsScrollable)
        return;

      this.list_champions.IsScrollable = true;
    }

    /// <summary>
    /// Binds a team slot. Slots beyond list_team.Champions get no champion and show empty, and the
    /// slot equal to TeamLeaderIndex gets the leader flag.
    /// </summary>
    private void TeamItemDataHandler(object sender, ListViewItemEventArgs e)
    {
      TeamSelectionChampionPortrait displayItem = (TeamSelectionChampionPortrait) e.DisplayItem;
      ChampionVO championVo = e.ItemIndex >= this.list_team.Champions.Count ? null : this.list_team.Champions[e.ItemIndex];
      displayItem.IsLeader = this.TeamLeaderIndex == e.ItemIndex;
      displayItem.ShowLeaderSkillIcon = true;
      displayItem.ChampionVO = championVo;
      displayItem.ShowDebugName = this.list_team.ShowDebugName;
    }

    /// <summary>
    /// Tapping a filled slot removes its champion. For the friend slot, the row comes from the
    /// friend list's selection, which is then cleared along with TeamFriendRepIndex. Otherwise the
    /// inventory row comes from map_selectedIndexes and is dropped from SelectedIndexes. The map
    /// entry is removed before RemoveChampionFromTeam unmarks the row.
    /// </summary>
    private void TeamItemTouchEndHandler(object sender, ListViewItemEventArgs e)
    {
      if (this.list_team.Champions[e.ItemIndex] == null)
        return;

      ChampionVO championVo = (e.DisplayItem as TeamSelectionChampionPortrait).ChampionVO;
      TeamSelectionChampionPortrait originalItem;

      if (e.ItemIndex == this.TeamFriendRepIndex)
      {
        originalItem = this.list_friendsRep.GetItemByDataIndex(this.list_friendsRep.SelectedIndex) as TeamSelectionChampionPortrait;
        this.list_friendsRep.SelectedIndex = -1;
        this.TeamFriendRepIndex = -1;
      }
      else
      {
        originalItem = this.list_champions.GetItemByDataIndex(this.map_selectedIndexes[championVo.UniqueID]) as TeamSelectionChampionPortrait;
        this.list_champions.SelectedIndexes.Remove(this.map_selectedIndexes[championVo.UniqueID]);
      }
      this.map_selectedIndexes.Remove(championVo.UniqueID);
      this.RemoveChampionFromTeam(championVo, originalItem);
      this.Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_item_deselect");
    }

    /// <summary>
    /// Lifts a champion out of its slot: the champion leaves the team, its source row is unmarked
    /// and removed from the selection and the map, and the slot shows empty. The source row and
    /// starting slot are kept in the drag fields so TeamItemDragEndHandler can place the champion
    /// again. The map lookups need the champion to have an entry.
    /// </summary>
    private void TeamItemDragBeginHandler(object sender, DragDropListViewItemEventArgs e)
    {
      if (this.mc_draggingItem != null)
        return;
      ChampionPortraitItem championPortraitItem = e.DisplayItem as ChampionPortraitItem;
      if (championPortraitItem.IsEmpty)
        return;
      this.mc_draggingItem = new TeamSelectionChampionPortrait();
      this.mc_draggingItem.IsHoldDisabled = true;
      this.mc_draggingItem.UseBitmapBase = true;
      this.mc_draggingItem.ChampionVO = championPortraitItem.ChampionVO;
      Rectangle bounds = championPortraitItem.GetBounds(this.Stage);
      Vector2 centre = this.GlobalToLocal(bounds.Center);
      this.mc_draggingItem.X = centre.X - 5f;
      this.mc_draggingItem.Y = centre.Y - 5f;
      this.AddChild(this.mc_draggingItem);
      // The source list is picked by IsFriendLending.
      DragDropScrollList dragDropScrollList = championPortraitItem.ChampionVO.IsFriendLending ? this.list_friendsRep : this.list_champions;
      int index = this.map_selectedIndexes.ContainsKey(championPortraitItem.ChampionVO.UniqueID) ? this.map_selectedIndexes[championPortraitItem.ChampionVO.UniqueID] : -1;
      ChampionPortraitItem displayItem = index == -1 ? null : dragDropScrollList.GetItemByDataIndex(index) as ChampionPortraitItem;
      if (displayItem != null)
        displayItem.IsSelected = false;
      this._dragItemIndexOfChampionsList = this.map_selectedIndexes[championPortraitItem.ChampionVO.UniqueID];
      this._dragItemIndexOfTeamList = this.list_team.GetItemIndex(championPortraitItem);
      // The row index is read from the map for SelectedIndexes before the entry is removed; in the
      // other order, the lookup would throw.
      dragDropScrollList.SelectedIndexes.Remove(this.map_selectedIndexes[championPortraitItem.ChampionVO.UniqueID]);
      this.map_selectedIndexes.Remove(championPortraitItem.ChampionVO.UniqueID);
      this.list_team.RemoveChampion(championPortraitItem.ChampionVO);
      championPortraitItem.ChampionVO = null;
      championPortraitItem.IsEmpty = true;
      TweenMax.From(this.mc_draggingItem, 100, new { ScaleX = 0.8f, ScaleY = 0.8f, Ease = new EaseDelegate(Back.EaseOut) });
    }

    private void TeamItemDragMoveHandler(object sender, DragDropListViewItemEventArgs e)
    {
      this.ChampionsItemDragMoveHandler(sender, e);
    }

    /// <summary>
    /// Drops a champion lifted from a team slot. On a hit, a champion already in the target swaps
    /// into the starting slot, and the leader flag follows. For example, leader A dragged from slot
    /// 0 onto B in slot 2 leaves B in slot 0 and A in slot 2, with TeamLeaderIndex 2. The dropped
    /// champion's map entry and source-row selection are restored.
    /// </summary>
    private void TeamItemDragEndHandler(object sender, DragDropListViewItemEventArgs e)
    {
      if (this.mc_draggingItem != null)
      {
        Rectangle bounds = this.mc_draggingItem.GetBounds(this.Stage);
        Vector2 dragCentre = this.GlobalToLocal(bounds.Center);
        bool noSlotHit = true;
        int slot = 0;

        while (slot < this.list_team.ItemCount)
        {
          TeamSelectionChampionPortrait displayItem = this.list_team.GetItem(slot) as TeamSelectionChampionPortrait;
          Rectangle slotBounds = displayItem.GetBounds(this.Stage);
          Vector2 slotCentre = this.GlobalToLocal(slotBounds.Center);

          if (Math.Abs(dragCentre.X - slotCentre.X) < 150.0 && Math.Abs(dragCentre.Y - slotCentre.Y) < 150.0)
          {
            ChampionPortraitItem originalItem = null;
            TeamSelectionChampionPortrait displayItemIndex = this.list_team.GetItemByDataIndex(this._dragItemIndexOfTeamList) as TeamSelectionChampionPortrait;

            if (displayItemIndex.IsLeader)
            {
              displayItemIndex.IsLeader = false;
              displayItem.IsLeader = true;
              this.TeamLeaderIndex = this.list_team.GetItemIndex(displayItem);
            }
            else if (displayItem.IsLeader)
            {
              displayItemIndex.IsLeader = true;
              displayItem.IsLeader = false;
              this.TeamLeaderIndex = this.list_team.GetItemIndex(displayItemIndex);
            }

            // The swap writes both list_team.Champions and the slot display, because drag-begin
            // already emptied the starting slot.
            if (displayItem.ChampionVO != null)
            {
              this.list_team.Champions[this._dragItemIndexOfTeamList] = displayItem.ChampionVO;
              displayItemIndex.ChampionVO = displayItem.ChampionVO;
              TweenMax.To(displayItemIndex, 30, new { ScaleX = 0.15f, ScaleY = 0.15f, Repeat = 1, UseYoyo = true, relative = true });
              TweenMax.From(displayItemIndex, 60, new { ScaleX = 0.8f, ScaleY = 0.8f, Ease = new EaseDelegate(Back.EaseOut) });
            }
            displayItem.ChampionVO = this.mc_draggingItem.ChampionVO;
            TweenMax.To(displayItem, 30, new { ScaleX = 0.15f, ScaleY = 0.15f, Repeat = 1, UseYoyo = true, relative = true });
            TweenMax.From(displayItem, 60, new { ScaleX = 0.8f, ScaleY = 0.8f, Ease = new EaseDelegate(Back.EaseOut) });
            this.list_team.Champions[this.list_team.GetItemIndex(displayItem)] = this.mc_draggingItem.ChampionVO;
            this.map_selectedIndexes.Add(this.mc_draggingItem.ChampionVO.UniqueID, this._dragItemIndexOfChampionsList);
            DragDropScrollList dragDropScrollList = this.mc_draggingItem.ChampionVO.IsFriendLending ? this.list_friendsRep : this.list_champions;
            dragDropScrollList.SelectedIndexes.Add(this._dragItemIndexOfChampionsList);
            originalItem = dragDropScrollList.GetItemByDataIndex(this._dragItemIndexOfChampionsList) as ChampionPortraitItem;
            this.Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_select_hero");

            if (originalItem != null)
              originalItem.IsSelected = true;

            noSlotHit = false;
            break;
          }

          ++slot;
        }

        // Rebuilt from the slots because a swap can move the friend's champion.
        this.TeamFriendRepIndex = -1;

        foreach (ChampionPortraitItem championPortraitItem in this.list_team.GetAllItems())
        {
          bool? isFriendLending = championPortraitItem.ChampionVO?.IsFriendLending;
          if (isFriendLending.HasValue && isFriendLending.GetValueOrDefault())
            this.TeamFriendRepIndex = this.list_team.GetItemIndex(championPortraitItem);
        }

        // noSlotHit stays true only when no slot was hit. In that case the dragged champion leaves the
        // team, and a new leader is picked if it was the leader.
        if (noSlotHit)
        {
          this.Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_item_deselect");
          this.CheckForNewLeader(this.mc_draggingItem.ChampionVO, this._dragItemIndexOfTeamList);
        }
        // A dragged champion whose UniqueID is -2 also clears the friend list selection. -2 is the
        // value BattleTouchEndHandler sends for the friend slot.
        if (this.mc_draggingItem.ChampionVO.UniqueID == -2)
          this.list_friendsRep.SelectedIndex = -1;

        this.RemoveChild(this.mc_draggingItem);
        this.mc_draggingItem = null;
      }

      // Battle state and leader text are refreshed even when no drag was active.
      this.RefreshBattleState();
      this.RefreshLeaderSkill();
    }

    /// <summary>
    /// Loads everything the screen shows for the current level: inventory, title, freemium bar,
    /// difficulty, the enemy side through SetOpponent, list counts, and the saved loadout that
    /// pre-fills the team. It ends by refreshing battle state, leader text and selection caps.
    /// </summary>
    private void RefreshData()
    {
      this._championList = this._inventoryBridge.GetInventory(this.combatChampionFilter);
      this.list_champions.ItemCount = this._championList.Count;
      this.TitleStrId = this._gameplayBridge.GetMenuTitleStrId(new Game.LevelType?());
      this.RefreshFreemiumBarDisplay();
      this.Difficulty = this._gameplayBridge.GetDifficulty(new Game.LevelType?(), "unassigned", "unassigned", Game.Difficulty.ALL);
      // The team slot count equals the difficulty capacity. With 5 slots, the leader panel moves
      // down to 894 and the battle button to 1003.
      this.list_team.ItemCount = this.Difficulty.Capacity;
      this.mc_leaderHolder.Y = (float) (this.Difficulty.Capacity == 5 ? 894 : 874);
      this.btn_battle.Y = (float) (this.Difficulty.Capacity == 5 ? 1003 : 990);
      this.list_opponents.ItemCount = 4;
      // The team is cleared before SetLoadout applies the saved loadout, so no champion from a
      // previous load remains.
      this.list_team.ClearChampions();
      this.SetOpponent();
      this.RefreshInventoryData();
      string loadoutName = this._playerProfileBridge.GetLoadoutName(new Game.LevelType?(), "unassigned", null);
      PlayerProfileComponent.Loadout teamLoadout = this._playerProfileBridge.GetTeamLoadout(loadoutName);
      // The saved leader slot is kept only if the champion there has a leader skill. For example,
      // a saved index of 2 becomes -1 when slot 2 is empty or holds a champion without one.
      this.TeamLeaderIndex = teamLoadout.LeaderTraitIdx;
      List<int> intList = new List<int>();
      List<ChampionVO> teamLoadoutVo = this._playerProfileBridge.GetTeamLoadoutVO(loadoutName, false, new int?(this.Difficulty.Capacity));

      if (teamLoadoutVo.ElementAtOrDefault<ChampionVO>(this.TeamLeaderIndex)?.HasLeaderSkill != true)
        this.TeamLeaderIndex = -1;

      // Each saved champion is matched to its inventory row by UniqueID; a champion not in the
      // inventory gets -1 from FindIndex.
      foreach (ChampionVO vo in teamLoadoutVo)
      {
        if (vo != null)
          intList.Add(this._championList.FindIndex(x => x.UniqueID == vo.UniqueID));
      }
      // IsMute is on only while the saved rows are applied as the selection. The team itself is
      // filled by SetLoadout below, not through AddChampionToTeam. The map is cleared here and not
      // refilled from the loadout.
      this.list_champions.IsMute = true;
      this.map_selectedIndexes.Clear();
      this.list_champions.SelectedIndexes = intList;
      this.list_champions.IsMute = false;
      this.list_team.SetLoadout(teamLoadoutVo, this.Difficulty.Capacity);
      this.RefreshBattleState();
      this.RefreshLeaderSkill();
      this.RefreshCapacities();
    }

    /// <summary>
    /// Re-reads both list counts: the inventory list from _championList and the friend list from
    /// SocialBridge.
    /// </summary>
    private void RefreshInventoryData()
    {
      this.list_champions.ItemCount = this._championList.Count;
      this.list_friendsRep.ItemCount = this.Root.GetBridge<SocialBridge>().GetSocialItemCount(0, false, true);
    }

    /// <summary>
    /// Keeps total picks within Difficulty.Capacity. A selected friend takes one slot from the
    /// inventory cap, and the friend cap drops to 0 once inventory picks fill every slot. For
    /// example, capacity 4 with a friend and 3 inventory picks gives caps 3 and 1; with 4 inventory
    /// picks the friend cap is 0.
    /// </summary>
    private void RefreshCapacities()
    {
      this.list_champions.MaxSelectableItems = this.Difficulty.Capacity - (this.list_friendsRep.SelectedIndexes.Count > 0 ? 1 : 0);
      this.list_friendsRep.MaxSelectableItems = this.list_champions.SelectedIndexes.Count == this.Difficulty.Capacity ? 0 : 1;
    }

    /// <summary>
    /// Keeps the tab highlight, the visible list and the refresh timer holder in line with
    /// IsFriendReps.
    /// </summary>
    private void RefreshTabs()
    {
      this.btn_tabChampions.IsSelected = !this.IsFriendReps;
      this.btn_tabFriends.IsSelected = this.IsFriendReps;
      this.list_champions.Visible = !this.IsFriendReps;
      this.list_friendsRep.Visible = this.mc_friendRefreshTimeHolder.Visible = this.IsFriendReps;
    }

    /// <summary>
    /// Decides whether this mission adds a team slot. It needs a previous and a next mission, and
    /// it stops when CheckScenarioMissionUnlock reports the next mission or either difficulty is
    /// missing. The result is true when the current capacity exceeds both the previous mission's
    /// capacity and the saved mission loadout's count. For example, previous 3, current 4 and a
    /// loadout of 3 gives true; a loadout of 4 gives false.
    /// </summary>
    private void CheckHasNewSlot()
    {
      MissionVO mission = this._missionBridge.GetMission("unassigned", "unassigned");
      MissionVO prevMission = this._missionBridge.GetPrevMission("unassigned", "unassigned");
      MissionVO nextMission = this._missionBridge.GetNextMission("unassigned", "unassigned");
      if (prevMission == null || nextMission == null)
        return;

      DifficultyVO diff = this._missionBridge.GetDifficulty(mission, GameplayBridge.Difficulty);
      DifficultyVO prevDiff = this._missionBridge.GetDifficulty(prevMission, GameplayBridge.Difficulty);

      if (this._missionBridge.CheckScenarioMissionUnlock(nextMission.Scenario, nextMission.Mission, GameplayBridge.Difficulty) || diff == null || prevDiff == null)
        return;

      this.HasNewSlot = diff.Capacity > prevDiff.Capacity && diff.Capacity > this._missionBridge.GetMissionLoadout().Count;
    }

    /// <summary>
    /// Runs only when HasNewSlot is set and keeps an existing recommendation. Otherwise it picks
    /// the first unselected row in list order; for example, rows 0, 1 and 3 selected gives 2. The
    /// mark goes on that row's display item.
    /// </summary>
    private void SetRecommendedChampion()
    {
      if (!this.HasNewSlot)
        return;

      if (this.RecommendedChampionIndex == -1)
      {
        for (int index = 0; index < this.list_champions.ItemCount; ++index)
        {
          if (!this.list_champions.SelectedIndexes.Contains(index))
          {
            this.RecommendedChampionIndex = index;
            break;
          }
        }
      }

      if (this.RecommendedChampionIndex == -1)
        return;

      (this.list_champions.GetItemByDataIndex(this.RecommendedChampionIndex) as TeamSelectionChampionPortrait).IsStrongest = true;
    }

    /// <summary>
    /// Fills the enemy side and the battle cost; battle ratings are shown only in SP_ADVENTURE.
    /// Arena uses the preselected opponent's loadout when there is one. Other modes take enemy
    /// elements from GameplayBridge's enemy loadout but display Difficulty.LoadoutVO, and treat a
    /// one-champion enemy as a boss stage.
    /// </summary>
    private void SetOpponent()
    {
      if (this.Difficulty == null)
        return;

      this.tf_tip.Text = "";
      this.opponentBattleRating.Visible = GameplayBridge.LevelType == Game.LevelType.SP_ADVENTURE;
      this.teamBattleRating.Visible = GameplayBridge.LevelType == Game.LevelType.SP_ADVENTURE;
      List<ChampionVO> vos;

      switch (this.Root.ActiveGameMode)
      {
        case RootManager.MenuGameMode.Arena:
          // Cost and currency are set twice here; the difficulty's values, written second, are the
          // ones that stay.
          this.btn_battle.Cost = 1f;
          this.btn_battle.CurrencyId = Game.Energy.Type.EnergyPVP.ToString();
          this.btn_battle.Cost = this.Difficulty.EnergyQty;
          this.btn_battle.CurrencyId = this.Difficulty.EnergyId;
          if (this._pvpBridge.PreSelectedOpponent != null)
          {
            vos = this._pvpBridge.PreSelectedOpponent.Loadout;
            this.RefreshElementIcons(vos);
            this.list_opponents.SetLoadout(vos, 5);
            this.list_opponents.Type = LoadoutTypes.NPCTeam;
            break;
          }
          break;
        default:
          this.btn_battle.Cost = this.Difficulty.EnergyQty;
          this.btn_battle.CurrencyId = this.Difficulty.EnergyId;
          vos = this._gameplayBridge.GetEnemyLoadout(new Game.LevelType?(), "unassigned", "unassigned", Game.Difficulty.ALL);
          this.RefreshElementIcons(vos);
          this.list_opponents.SetLoadout(this.Difficulty.LoadoutVO, 5);
          this.list_opponents.Type = LoadoutTypes.NPCTeam;
          // A boss stage hides all opponent slots, then shows slot 0 at 1.4 scale and moves the
          // list, rating and boss decoration to the boss layout.
          this.isBossStage = vos.Count == 1;
          if (this.isBossStage)
          {
            foreach (ChampionPortraitItem allItem in this.list_opponents.GetAllItems())
              allItem.Visible = false;
            ChampionPortraitItem displayItemIndex = this.list_opponents.GetItemByDataIndex(0) as ChampionPortraitItem;
            if (displayItemIndex != null)
            {
              displayItemIndex.ScaleX = 1.4f;
              displayItemIndex.ScaleY = 1.4f;
              this.list_opponents.X = 1328f;
              this.list_opponents.Y = 255f;
              this.opponentBattleRating.X = 1205f;
              this.opponentBattleRating.Y = 615f;
              displayItemIndex.Visible = true;
              this.mc_bossDeco.Visible = true;
              break;
            }
            break;
          }
          break;
      }

      // Tip text and battle button label styling are applied for every mode after the switch.
      this.tf_tip.Text = LocalizationManager.FromStringID(this._gameplayBridge.GetTip(new Game.LevelType?(), "unassigned", "unassigned"));
      this.btn_battle.LabelID = "menu.common_btn_battle";
      this.btn_battle.CostAsset.FontSize = 70;
      this.btn_battle.LabelAsset.FontSize = 70;
      this.btn_battle.LabelAsset.Visible = true;
    }

    /// <summary>
    /// Rebuilds the element hints. PVP and Rivals hide the whole element area and the help button.
    /// Otherwise up to two unique enemy elements are drawn at half scale, 55 pixels apart, with the
    /// recommended team elements beside them. Three or more unique elements hide the labels and
    /// wheel and draw no icons.
    /// </summary>
    private void RefreshElementIcons(List<ChampionVO> opponentLoadout)
    {
      this.mc_teamElementHolder.RemoveAllChildren();
      this.mc_opponentElementHolder.RemoveAllChildren();

      if (GameplayBridge.LevelType == Game.LevelType.PVP || GameplayBridge.LevelType == Game.LevelType.Rivals)
      {
        this.tf_teamElementLabel.Visible = false;
        this.tf_opponentElementLabel.Visible = false;
        this.mc_teamElementBorder.Visible = false;
        this.mc_opponentElementBorder.Visible = false;
        this.mc_teamElementHolder.Visible = false;
        this.mc_opponentElementHolder.Visible = false;
        this.mc_elementWheel.Visible = false;
        this.btn_help.Visible = false;
      }
      else
      {
        List<Element> uniqueElements = this._missionBridge.GetUniqueElements(opponentLoadout);
        int cnt = 0;
        if (uniqueElements.Count < 3)
        {
          uniqueElements.ForEach(new Action<Element>(element =>
          {
            var championElement = new ElementIcon();
            championElement.Name = "mc_element";
            championElement.Element = element;
            championElement.ScaleX = 0.5f;
            championElement.ScaleY = 0.5f;
            championElement.X = cnt * 55f;
            this.mc_opponentElementHolder.AddChild(championElement);
            ++cnt;
          }));
          // Two enemy icons shift the holder left from X 914 to 890.
          if (uniqueElements.Count > 1)
            this.mc_opponentElementHolder.X = 890f;
          // Each label shows only when its first element is not Element.None.
          this.tf_opponentElementLabel.Visible = uniqueElements.Count > 0 && uniqueElements[0] != Element.None;
          List<Element> recommendedElements = this._missionBridge.GetRecommendedElements(uniqueElements);
          cnt = 0;
          recommendedElements.ForEach(new Action<Element>(element =>
          {
            var championElement = new ElementIcon();
            championElement.Name = "mc_element";
            championElement.Element = element;
            championElement.ScaleX = 0.5f;
            championElement.ScaleY = 0.5f;
            championElement.X = cnt * 55f;
            this.mc_teamElementHolder.AddChild(championElement);
            ++cnt;
          }));
          this.tf_teamElementLabel.Visible = recommendedElements.Count > 0 && recommendedElements[0] != Element.None;
        }
        else
        {
          this.tf_opponentElementLabel.Visible = false;
          this.tf_teamElementLabel.Visible = false;
          this.mc_elementWheel.Visible = false;
        }
      }
    }

    /// <summary>
    /// The battle buttons accept input once at least one champion is picked in either list. Both
    /// battle ratings are read from their team lists.
    /// </summary>
    private void RefreshBattleState()
    {
      this.btn_battle.MouseEnabled = this.btn_fakeBattle.MouseEnabled = this.list_champions.SelectedIndexes.Count > 0 || this.list_friendsRep.SelectedIndexes.Count > 0;
      this.teamBattleRating.BattleRatingAmount = this.list_team.TeamBattleRating;
      this.opponentBattleRating.BattleRatingAmount = this.list_opponents.TeamBattleRating;
    }

    /// <summary>
    /// ElementAtOrDefault yields null for -1 or any index past the end, which shows a dimmed label
    /// and a disabled, hidden leader button. With a leader, the skill text shows, and the button
    /// becomes usable only when more than one team champion has a leader skill.
    /// </summary>
    private void RefreshLeaderSkill()
    {
      ChampionVO championVo = this.list_team.Champions.ElementAtOrDefault<ChampionVO>(this.TeamLeaderIndex);
      if (championVo == null)
      {
        this.tf_leaderSkillLabel.Alpha = 0.5f;
        this.tf_leaderSkillValue.Visible = false;
        this.btn_leader.MouseEnabled = false;
        this.btn_leader.AssetBackground.Visible = false;
      }
      else
      {
        this.tf_leaderSkillLabel.Alpha = 1f;
        this.tf_leaderSkillValue.Visible = true;
        this.tf_leaderSkillValue.Text = championVo.GetLeaderSkillDescriptionText();

        if (this.TotalLeaders > 1)
        {
          this.btn_leader.MouseEnabled = true;
          this.btn_leader.AssetBackground.Visible = true;
        }
        else
        {
          this.btn_leader.MouseEnabled = false;
          this.btn_leader.AssetBackground.Visible = false;
          this.btn_leader.Content.Alpha = 1f;
        }
      }
    }

    /// <summary>
    /// Handles the level start result, returning early if the menu has lost its Root or Stage. On
    /// success, the throbber transaction is left open, the view exit goes to the tutorial, and the
    /// reverb override is removed. Every failure ends the throbber first. NOT_ENOUGH_HC then opens
    /// the energy pop-up (PVP energy in PVP and Rivals), and an Arena bad-time status offers a
    /// return to mode selection. Full inventories raise their alerts, and anything else shows the
    /// generic error.
    /// </summary>
    private void PlayLevelCallback(StartMissionResult obj)
    {
      if (this.Root == null || this.Stage == null)
        return;

      if (obj == null || obj == null)
      {
        this.Root.GetControl<Throbber>().TransactionEnd("TeamSelectionStartBattle");
        this.Root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_body", "menu.error_transaction_unknown_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true);
      }
      else
      {
        StartMissionResult missionResult = obj;
        if (obj.SubStatus == StartMissionStatus.SUCCESS)
        {
          this.Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_battle");
          this.TutorialBridgeRef.DispatchExitView(this.ViewId);
          this.Root.GetBridge<SoundBridge>().RemoveReverbOverride();
        }
        else
        {
          this.Root.GetControl<Throbber>().TransactionEnd("TeamSelectionStartBattle");
          if (missionResult.SubStatus == StartMissionStatus.NOT_ENOUGH_HC)
          {
            string energyType;
            if (GameplayBridge.LevelType == Game.LevelType.PVP || GameplayBridge.LevelType == Game.LevelType.Rivals)
              energyType = Game.Energy.Type.EnergyPVP.ToString();
            else
              energyType = Game.Energy.Type.Energy.ToString();
            NotEnoughCurrencyPopUp notEnoughCurrencyPopUp = new NotEnoughCurrencyPopUp(energyType, this.MenuStack, new int?(), this.Root, new int?());
            notEnoughCurrencyPopUp.Name = "mc_notEnoughEnergy";
            this.Root.LayerPopUps.AddChild(notEnoughCurrencyPopUp);
            notEnoughCurrencyPopUp.Show();
          }
          else if (Root.ActiveGameMode == RootManager.MenuGameMode.Arena && missionResult.SubStatus == StartMissionStatus.ARENA_BAD_TIME)
            this.Root.GetControl<GenericAlert>().Alert("menu.error_arena_closed_maintenance_body", "menu.error_arena_closed_maintenance_title", "menu.common_btn_ok", "menu.common_btn_cancel", new PopUpAnswerHandler(this.OnArenaClosedHandler), false, false, null, null, true, true);
          else if (missionResult.SubStatus == StartMissionStatus.INVENTORY_CHAMPION_FULL)
            this.Root.ChampionInventoryFullAlert();
          else if (missionResult.SubStatus == StartMissionStatus.INVENTORY_GEAR_FULL)
            this.Root.GearInventoryFullAlert();
          else if (missionResult.SubStatus == StartMissionStatus.ALREADY_COMPLETED)
            this.Root.GetControl<GenericAlert>().Alert("This mission has already been completed and cannot be replayed!", "Missing string", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true);
          else
            this.Root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_body", "menu.error_transaction_unknown_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true);
        }
      }
    }

    /// <summary>
    /// Pops everything above the root menu class, then pushes the mode selection menu.
    /// </summary>
    private void OnArenaClosedHandler(object sender, PopUpAnswer args)
    {
      if (this.Root == null)
        return;

      MenuStack menuStack = this.MenuStack;
      if (menuStack != null)
        menuStack.PopAllAbove((Type) this.Root.RootClass);
      if (menuStack == null)
        return;
      menuStack.Push(typeof (UserInterface.Menus.MOBA.MobaModeSelection), null);
    }

    /// <summary>
    /// Places a champion in the team and updates everything that depends on it. Without idx it goes
    /// where list_team.AddChampion puts it, using the returned index; with idx it goes at that
    /// slot. The voice event name is the family lowercased with spaces removed, so "Storm Giant"
    /// gives vo_stormgiant_rt_select. The first leader-skill champion added while there is no
    /// leader becomes leader.
    /// </summary>
    private void AddChampionToTeam(ChampionVO champion, TeamSelectionChampionPortrait originalItem, int idx = -1)
    {
      if (idx < 0)
        idx = this.list_team.AddChampion(champion);
      else
        this.list_team.AddChampionAt(champion, idx);

      if (this.PlayVo)
      {
        this.Root.GetBridge<SoundBridge>().StopVOSFX();
        this.Root.GetBridge<SoundBridge>().PlayVO(string.Format("vo_{0}_rt_select", champion.Family.ToLower().Replace(" ", string.Empty)));
      }

      if (idx != -1)
      {
        ChampionPortraitItem item = this.list_team.GetItem(idx);

        if (item != null)
        {
          // Slot 0 rests at scale 1.25 and other slots at 1.0 before the relative +0.15 pulse and
          // the pop-in from 0.8.
          item.ScaleX = (float) (1.0 + (idx == 0 ? 0.25 : 0.0));
          item.ScaleY = (float) (1.0 + (idx == 0 ? 0.25 : 0.0));
          TweenMax.To(item, 30, new { ScaleX = 0.15f, ScaleY = 0.15f, Repeat = 1, UseYoyo = true, relative = true });
          TweenMax.From(item, 60, new { ScaleX = 0.8f, ScaleY = 0.8f, Ease = new EaseDelegate(Back.EaseOut) });
        }
      }

      if (originalItem != null)
        originalItem.IsSelected = true;

      if (champion.HasLeaderSkill)
      {
        if (this.TeamLeaderIndex < 0)
        {
          this.TeamLeaderIndex = idx;
          (this.list_team.GetItemByDataIndex(idx) as TeamSelectionChampionPortrait).IsLeader = true;
        }
        // TotalLeaders is recounted only when the added champion has a leader skill, since adding
        // one without it cannot change the count.
        this.TotalLeaders = this.list_team.Champions.Count<ChampionVO>((Func<ChampionVO, bool>) (x =>
        {
          if (x != null)
            return x.HasLeaderSkill;
          return false;
        }));
      }

      // Battle state, leader text and selection caps are refreshed after each add.
      this.RefreshBattleState();
      this.RefreshLeaderSkill();
      this.RefreshCapacities();
    }

    /// <summary>
    /// Removes a champion and passes the slot it left to CheckForNewLeader. It then unmarks the
    /// source row and refreshes battle state, leader text and caps.
    /// </summary>
    private void RemoveChampionFromTeam(ChampionVO champion, TeamSelectionChampionPortrait originalItem)
    {
      int teamIndex = this.list_team.RemoveChampion(champion);
      this.CheckForNewLeader(champion, teamIndex);

      if (originalItem != null)
        originalItem.IsSelected = false;

      this.RefreshBattleState();
      this.RefreshLeaderSkill();
      this.RefreshCapacities();
    }

    /// <summary>
    /// Only a leader-skill champion leaving can change leadership. If it held TeamLeaderIndex, the
    /// first remaining slot with another leader-skill champion becomes leader, or -1 if there is
    /// none; the UniqueID test skips the leaving champion in case it is still listed. TotalLeaders
    /// is recounted either way.
    /// </summary>
    private void CheckForNewLeader(ChampionVO champion, int teamIndex)
    {
      if (!champion.HasLeaderSkill)
        return;

      if (this.TeamLeaderIndex == teamIndex)
      {
        this.TeamLeaderIndex = this.list_team.Champions.FindIndex(x =>
        {
          if (x != null && x.HasLeaderSkill)
            return x.UniqueID != champion.UniqueID;
          return false;
        });
        TeamSelectionChampionPortrait displayItemIndex = this.list_team.GetItemByDataIndex(this.TeamLeaderIndex) as TeamSelectionChampionPortrait;

        if (displayItemIndex != null)
          displayItemIndex.IsLeader = true;
      }

      this.TotalLeaders = this.list_team.Champions.Count<ChampionVO>((Func<ChampionVO, bool>) (x =>
      {
        if (x != null)
          return x.HasLeaderSkill;
        return false;
      }));
    }

    /// <summary>
    /// Cheat-menu start. It sends only the filled slots' UniqueIDs, with no empty-slot, friend or
    /// leader entries, to DebugFakePlayLevel under its own throbber transaction.
    /// </summary>
    private void FakeBattleTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {
      List<int> intList = new List<int>();
      foreach (ChampionVO champion in this.list_team.Champions)
      {
        if (champion != null)
          intList.Add(champion.UniqueID);
      }
      this.Root.GetControl<Throbber>().TransactionBegin("TeamSelectionFakeStartBattle", null, true);
      this._gameplayBridge.DebugFakePlayLevel(new Action<StartMissionResult>(this.DebugFakePlayLevelCallback), intList);
    }

    /// <summary>
    /// Marks data stale so the next OnFocusIn reloads, then ends the throbber. On success it pushes
    /// MockActionPhase; a currency shortage shows the Energy pop-up, and other statuses show the
    /// generic error.
    /// </summary>
    private void DebugFakePlayLevelCallback(StartMissionResult obj)
    {
      StartMissionResult missionResult = obj;
      this.IsDataUpToDate = false;
      this.Root.GetControl<Throbber>().TransactionEnd("TeamSelectionFakeStartBattle");

      if (missionResult.SubStatus == StartMissionStatus.SUCCESS)
      {
        this.MenuStack.Push(typeof (UserInterface.Menus.MockActionPhase.MockActionPhase), null);
      }
      else if (missionResult.SubStatus == StartMissionStatus.NOT_ENOUGH_HC)
      {
        NotEnoughCurrencyPopUp currencyPopUp = new NotEnoughCurrencyPopUp("Energy", this.MenuStack, new int?(), this.Root, new int?());
        currencyPopUp.Name = "mc_notEnoughEnergy";
        this.Root.LayerPopUps.AddChild(currencyPopUp);
        currencyPopUp.Show();
      }
      else
        this.Root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_body", "menu.error_transaction_unknown_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true);
    }
  }
}
