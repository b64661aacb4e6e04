// Stand-in of the game host: the Game types the UI uses (data, responses, components).
using System;
using System.Collections.Generic;
namespace Game
{
    public class AchievementComponent
    {
        public event EventHandler AchievementInitializedEvent;
        public void CompleteActiveChallengeDebug(object a0) { }
        public void GetActiveAchievementList(object a0) { }
        public void GetActiveChallengeList() { }
        public void GetActiveDailyList() { }
        public bool IsInit { get; set; }
        public void OnStart() { }
        public void TryUnlockGoogleAchievement() { }
        public class AchivementEventArgs
        {
        }
    }
    public class AchievementData
    {
        public string Id { get; set; }
        public bool IsNew { get; set; }
        public object Matcher { get; set; }
        public object MenuRedirection { get; set; }
        public int OverrideCount { get; set; }
        public string OverrideIcon { get; set; }
        public object progression { get; set; }
        public int RequiredAmount { get; set; }
        public List<RewardVO> Rewards { get; set; }
        public object state { get; set; }
        public string StringIdDesc { get; set; }
        public string StringIdTitle { get; set; }
    }
    public class AchievementMatcher
    {
    }
    public class AchievementState
    {
        public enum State { ACTIVE, Awarded, CLAIMED, COMPLETED, Claimed, Ready }
    }
    public enum AchievementType { ACHIEVEMENT, Challenge, DAILY, Invalid, TimeBased }
    public class ActivityJournal
    {
        public void GetAnnouncementSectionEvent() { }
        public void GetMainSectionEvent() { }
        public void GetTodaySectionEvent() { }
        public void GetTopArenaFriends() { }
    }
    public class ActivityJournalEventInfo
    {
        public DateTime Expiration { get; set; }
        public string Type { get; set; }
    }
    public enum ActivityJournalType { ArenaEvent, ChampionEvent, Dungeon, EliteBossDungeonNewbie, EliteBossDungeonNormal, EliteBossDungeonVeteran, MobaEndEvent, MobaEvent, MobaOpenEvent, MobaRefreshEvent, StarterPack }
    public class AdventureMapComponent
    {
        public AdventureMapData GetAdventureMapData(object a0) => default;
    }
    public class AdventureMapData
    {
        public string AdsCharacter { get; set; }
        public float AdsOffsetX { get; set; }
        public float AdsOffsetY { get; set; }
        public string AdsSubTitleStrID { get; set; }
        public string AdsTitleStrID { get; set; }
        public string BackgroundImg { get; set; }
        public List<AdventureMapNodeVO> MapNodes { get; set; }
        public string PathOffImg { get; set; }
        public float PathOffsetX { get; set; }
        public float PathOffsetY { get; set; }
        public string PathOnImg { get; set; }
        public LevelType Scenario { get; set; }
        public string ScenarioStrID { get; set; }
    }
    public class AdventureMapNodeAssetData
    {
        public bool AnimationLoop { get; set; }
        public string AssetPath { get; set; }
        public string AssetType { get; set; }
        public object ConditionType { get; set; }
        public Difficulty DifficultyType { get; set; }
        public AdventureMapNodeAssetData.NodeAssetGraphic GraphicType { get; set; }
        public bool IsOnIcon { get; set; }
        public float OffsetX { get; set; }
        public float OffsetY { get; set; }
        public float RotationX { get; set; }
        public float RotationY { get; set; }
        public float Scale { get; set; }
        public enum NodeAssetCategory { CHAMPION_MODEL, ICON, IMAGE, PORTRAIT, VFX }
        public enum NodeAssetGraphic {  }
        public enum NodeAssetTrigger { ALWAYS, COMPLETED, UNLOCKED }
    }
    public class AdventureMapNodeData
    {
        public float BezierX { get; set; }
        public float BezierY { get; set; }
        public string Mission { get; set; }
        public string MissionImg { get; set; }
        public List<AdventureMapNodeAssetVO> NodeAssets { get; set; }
        public string NodeColor { get; set; }
        public string NodeDescStrID { get; set; }
        public string NodeNameStrID { get; set; }
        public int NodeNum { get; set; }
        public string NodeOffImg { get; set; }
        public string NodeOnImg { get; set; }
        public string NodeUpperImg { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
    }
    public class AgeGatingComponent
    {
        public void DispatchAgeGatingDone() { }
    }
    public class ArenaTableComponent
    {
        public void GetLeagueDefinitions(object a0) { }
        public ArenaTableComponent.LeagueInfo GetLeagueInfo(object a0, object a1, object a2) => default;
        public void GetRewardListByIndex(object a0, object a1, object a2, object a3) { }
        public object K_Rating { get; set; }
        public class LeagueInfo
        {
            public int? CurrencyWon { get; set; }
            public string LeagueImagePath { get; set; }
            public float MinimumPoints { get; set; }
            public int MinimumRank { get; set; }
            public string StringLeagueName { get; set; }
        }
    }
    public class AwakeningBonusDisplayInfo
    {
        public string DisplayText { get; set; }
        public SkillData Skill { get; set; } // {IconPath,IsLeaderSkill,IsTinted}
    }
    public class BattleReportComponent
    {
        public object ChampionReports { get; set; }
        public class ChampionReport
        {
            public object Buffs { get; set; }
            public object Damage { get; set; }
            public object Heal { get; set; }
        }
    }
    public class BlackMarketSlot
    {
        public object Available { get; set; }
        public ItemInfo Item { get; set; } // {Amount,Id,SellPrice}
    }
    public class Boon
    {
        public enum BoonType { HealthPotion }
    }
    public class BoostReward
    {
    }
    public class BuffComponent
    {
        public ApplicationRoleInfo ApplicationRole { get; set; } // {IsClientOffline}
        public object Buffs { get; set; }
        public List<BuffInstance> GetBuffInstances(object a0) => default;
        public event EventHandler OnBuffAdded;
        public event EventHandler OnBuffRemoved;
        public class BuffEventArgs
        {
            public BuffInfo Buff { get; set; } // {Icon,Id,Type}
        }
    }
    public class BuffData
    {
        public string Icon { get; set; }
        public string Id { get; set; }
        public string Type { get; set; }
    }
    public class BuffInstance
    {
        public float Duration { get; set; }
        public int RemainingTime { get; set; }
    }
    public enum BuffType { BUFF, Buff, DEBUFF, Debuff, Harmful, Helpful }
    public class Building
    {
        public string Id { get; set; }
        public List<BuildingLevel> Levels { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
    }
    public class BuildingLevel
    {
        public float Cost { get; set; }
    }
    public enum BuildingType { Hero, Money, Player }
    public enum BuyLimitation { DAILY, MONTHLY, MULTIPLE_DAY, MULTIPLE_WEEK, NoBuyLimit, WEEKLY }
    public class ChampionLootTableData
    {
    }
    public class CharacterAnimatorComponent
    {
    }
    public class CharacterComponent
    {
        public object Buff { get; set; }
        public Element Element { get; set; }
        public FactionInfo Faction { get; set; } // {IsAllyWithPlayer}
        public GameObject GameObject { get; set; } // {Enabled,IsDisposed}
        public HealthInfo Health { get; set; } // {Alive,HealthRatio}
        public string HeroID { get; set; }
        public bool IsChampion { get; set; }
        public bool IsJungleCreep { get; set; }
        public bool IsMinion { get; set; }
        public bool IsPlayer { get; set; }
        public object MinimapIconType { get; set; }
        public SpawnInfoInfo SpawnInfo { get; set; } // {ZeroBasedLevel,ZeroBasedStar}
        public enum CharClass { LinkerSupporter, Summon }
    }
    public class CharacterPathProgressionEventArgs
    {
        public float EnemyProgressRatio { get; set; }
        public object ObstacleRatios { get; set; }
        public float PlayerProgressRatio { get; set; }
    }
    public enum CharacterRole { AI, Ally, BOSS, CHARACTERROLE_ALLY, CHARACTERROLE_ENEMY, CHARACTERROLE_NEUTRAL, Client, CombatPet, Default, Enemy, MIN_BOSS, Neutral, Player }
    public class ClanCheckInRewardData
    {
        public object LevelRewardData { get; set; }
        public object Step { get; set; }
    }
    public class ClanCreationData
    {
        public void AddCustomProperty(object a0) { }
        public string Avatar { get; set; }
        public string Description { get; set; }
        public object Membership { get; set; }
        public string Name { get; set; }
    }
    public enum ClanHierarchy { LEADER, MEMBER, NONE, OFFICER, Soldier }
    public enum ClanNotifictionType { ClanUserContribution, KickMember, LevelUpdate, UserJoinedClan, UserLeftClan, UserLevelUp, UserPositionChanged }
    public class CombatText
    {
        public object Direction { get; set; }
        public object SourceCharacterElement { get; set; }
        public object SourceCharacterRole { get; set; }
        public string Text { get; set; }
        public string Type { get; set; }
    }
    public class CombatTextAnimationComponent
    {
        public void GetCombatTextAnimationData(object a0) { }
    }
    public class CombatTextAnimationData
    {
        public float BezierX { get; set; }
        public float BezierY { get; set; }
        public int Delay { get; set; }
        public enum Direction { X }
        public float Duration { get; set; }
        public object EaseBehavior { get; set; }
        public object EaseType { get; set; }
        public object EndAlpha { get; set; }
        public float EndScale { get; set; }
        public float EndX { get; set; }
        public float EndY { get; set; }
        public string FontColor { get; set; }
        public string FontName { get; set; }
        public object FontSize { get; set; }
        public int GetKey(object a0, object a1, object a2) => default;
        public object ImageFont { get; set; }
        public bool IsBackward { get; set; }
        public object StartAlpha { get; set; }
        public float StartScale { get; set; }
        public float StartX { get; set; }
        public float StartY { get; set; }
    }
    public enum CombatTextEasingBehaviorTypes { In, InOut }
    public enum CombatTextEasingTypes { Back, Bounce, Circular, Cubic, Elastic, Exponential, Linear, Quadratic, Quartic, Quintic, Sine }
    public enum CombatTextType { Combat_Log_You, CriticalDamage, Damage_Magic, Damage_Physical, Default, SimpleDamage, Status }
    public class ControlChangeEventArgs
    {
        public object ControlMode { get; set; }
    }
    public class ControlModeManager
    {
        public event EventHandler ControlChangeEvent;
        public enum ControlMode { Combo, TAP_TO_MOVE, TouchCast }
        public object CurrentControlMode { get; set; }
    }
    public class Currency
    {
        public enum Type { Soft, XPMultiplierHard }
    }
    public class CurrencyChangedEventArgs
    {
        public object ChangedCurrency { get; set; }
        public int NewAmount { get; set; }
        public int OldAmount { get; set; }
    }
    public class CurrencyLimit
    {
        public int AcquiredAmount { get; set; }
    }
    public class CurrencyReward
    {
        public int Amount { get; set; }
        public string Id { get; set; }
    }
    public class CurrencyShopItem
    {
        public object Bonus { get; set; }
    }
    public class DailyLoginRewardComponent
    {
        public object CalendarDefinitions { get; set; }
        public class Calendar
        {
            public string CalendarID { get; set; }
            public enum CalendarType { EVENT, MAIN, MONTHLY }
            public string DescID { get; set; }
            public object EndRewardInfoList { get; set; }
            public object RewardInfoList { get; set; }
            public string TabID { get; set; }
            public string TitleID { get; set; }
            public string Type { get; set; }
        }
    }
    public enum DailyQuestState { AVAILABLE, AVAILABLE_UPDATEABLE, COMPLETED, COMPLETED_UPDATEABLE, LOCKED }
    public class DebugDisplayComponent
    {
        public DebugDisplayComponent.TextInfo GetDebugTexts() => default;
        public event EventHandler OnTextModified;
        public bool ShowDebugDisplayTexts { get; set; }
        public object TextInfo { get; set; }
    }
    public enum DebugGearAction { DEBUG_GEAR_LEVEL_UP, DEBUG_GEAR_MAX_LEVEL, DEBUG_GEAR_REMOVE }
    public enum DebugHeroAction { DEBUG_HERO_AWAKE, DEBUG_HERO_LEVEL_UP, DEBUG_HERO_MAX_LEVEL, DEBUG_HERO_REMOVE_ALL, DEBUG_HERO_REMOVE_ONE, DEBUG_HERO_STAR_DOWN, DEBUG_HERO_STAR_UP, DEBUG_HERO_UNLOCK_ALL }
    public class DefendMonitorChangedEventArgs
    {
        public object NumberOfCharactersStillAlive { get; set; }
        public object TotalNumberOfCharacters { get; set; }
    }
    public class DialogComponent
    {
        public object CharacterDefinitions { get; set; }
        public enum DialogAlign { RIGHT }
        public class Dialog
        {
            public object Character { get; set; }
            public CharacterObjInfo CharacterObj { get; set; } // {AssetType,ImagePath,NameStringID,PositionX,PositionY,RotationY,Scale}
            public string DescStringID { get; set; }
            public object PortraitAlign { get; set; }
        }
        public enum DialogTrigger { DT_LEVEL_ENDED, DT_LEVEL_STARTED, Intro, MissionLoad, ON_BATTLE_START, ON_START, OnConnected, POSTMISSION, PreBattle }
    }
    public class DialogData
    {
    }
    public enum Difficulty { ALL, EASY, ELITE, Epic, EXTREME, HARD, Hard, Hell, HEROIC, Legend, LEGENDARY, Legendary, MEDIUM, Normal, NORMAL, VERY_HARD }
    public class DifficultyData
    {
        public int Capacity { get; set; }
        public string EnergyId { get; set; }
        public int EnergyQty { get; set; }
        public Rarity.Type? GearsMaxRarity { get; set; }
        public int? GearsMaxTiers { get; set; }
        public object IndexSlot { get; set; }
        public int Level { get; set; }
        public object Loadouts { get; set; }
        public string LootTableGroup { get; set; }
        public string MenuLoadout { get; set; }
        public string Type { get; set; }
    }
    public enum DungeonScenario { Bull_Dark, BULL_DEMON_DARK, BULL_DEMON_FIRE, BULL_DEMON_GOLD, BULL_DEMON_LIGHT, BULL_DEMON_NATURE, BULL_DEMON_WATER, Bull_Fire, Bull_Light, Bull_Nature, Bull_Neutral, Bull_Water, Dragon, DRAGON, Spider, SPIDER }
    public enum Element { ALL, DARK, Dark, DARKNESS, Earth, ELEMENT_COUNT, FIRE, Fire, Hero, Holy, LIGHT, Light, LUM, NATURE, Nature, NEUTRAL, Neutral, NONE, None, Shadow, TWILIGHT, Void, WATER, Water, Wind, Zoo }
    public class Energy
    {
        public object Energy { get; set; }
        public object EnergyPVP { get; set; }
        public enum Type { Default, Energy, EnergyPVP, SELF }
    }
    public class EnergyChangedEventArgs
    {
        public object ChangedEnergy { get; set; }
    }
    public class EnergyReward
    {
    }
    public class EvolutionCostData
    {
        public string CurrencyId { get; set; }
        public int CurrencyQty { get; set; }
        public void GetEvolutionRequirements() { }
    }
    public class ExtensionMethods
    {
    }
    public enum FriendRequestStatus { ALREADY_REQUESTED, ALREADY_SENT, CANNOT_ADD_MORE_FRIENDS, FAILED, FRIENDS_LIST_FULL, TOO_MANY_FRIENDS, TOO_MANY_REQUESTS_SENT }
    public class GachaComponent
    {
        public void BuyShardChampion(object a0, object a1, object a2) { }
        public object GachaGroupMask { get; set; }
        public void StartGacha(object a0, object a1, object a2, object a3) { }
    }
    public class GachaData
    {
        public string DebugName { get; set; }
        public string Description { get; set; }
        public bool DisplayIfNoCurrency { get; set; }
        public int DisplayOrder { get; set; }
        public string DownloadedImage { get; set; }
        public string FrameColor { get; set; }
        public string Icon { get; set; }
        public string Id { get; set; }
        public string Image { get; set; }
        public LootTableInfo LootTable { get; set; } // {LootTableDataList}
        public string LootTableName { get; set; }
        public int MaxStar { get; set; }
        public int MinStar { get; set; }
        public object Payments { get; set; }
        public GachaTab TabId { get; set; }
        public uint TextColor { get; set; }
        public string TipId { get; set; }
        public string TitleId { get; set; }
    }
    public enum GachaTab { Control, PERMANENT, Premium, RESOURCES }
    public class GameAdsComponent
    {
        public bool HandleBackKey() => default;
        public enum AdState { Disable, ENABLED, Failed, Limit, Limited, LimitReached, Loading, NOT_AVAILABLE, NotAvailable, NotLoaded, Prepared, READY, REF_LIMIT }
        public class AdsRequestResponse
        {
            public object AdState { get; set; }
            public enum RequestStatus { RequestedSuccessful, Success, Timeout, TimeoutFail }
            public object Status { get; set; }
        }
        public class AdsRewardReceivedRequestResponse
        {
            public RewardVO Reward { get; set; }
        }
    }
    public class GameClanChatComponent
    {
        public event EventHandler ChatMessageReceived;
        public object ChatRoom { get; set; }
        public event EventHandler ChatRoomJoined;
    }
    public class GameClanComponent
    {
        public void CanDemote(object a0, object a1) { }
        public void CanKick(object a0, object a1) { }
        public void CanPromote(object a0, object a1) { }
        public bool CanUpgradeClanLevel() => default;
        public void CheckIn(object a0) { }
        public ClanInfo Clan { get; set; } // {CustomProperties,GetClanAlias,GetClanBattleRating,GetClanGuildBankMoney,GetClanLevel,Me,MemberCount,MemberLimit,Members,Name}
        public object ClanOrderByBattleRating { get; set; }
        public object ClanOrderByContribution { get; set; }
        public event EventHandler ClanWallPostUpdate;
        public void CreateClan(object a0, object a1) { }
        public void DemoteMember(object a0, object a1) { }
        public string GetBattleRatingLeaderboardId() => default;
        public void GetCheckInCurrentStep() { }
        public ClanCheckInRewardData GetCheckInRewardAtIndex(object a0) => default;
        public void GetClanIncreaseLevelCost(object a0) { }
        public void GetClanMemberObject(object a0, object a1, object a2) { }
        public TimeSpan GetClanSpecs() => default;
        public void GetClanStatAtIndex(object a0, object a1) { }
        public void GetClanStatCount(object a0) { }
        public void GetSearchedClanAtIndex(object a0, object a1) { }
        public int GetSearchedClanCount(object a0) => default;
        public bool HasCheckedIn() => default;
        public bool HasClan { get; set; }
        public bool IsFriend(object a0) => default;
        public void JoinClan(object a0, object a1) { }
        public void KickMember(object a0, object a1) { }
        public void LeaveClan(object a0) { }
        public object NbCheckIn { get; set; }
        public void PromoteMember(object a0, object a1) { }
        public void SearchClan(object a0, object a1) { }
        public void SelectFilter(object a0) { }
        public void SendGiftToAllClan(object a0) { }
        public void UpgradeClanLevel(object a0) { }
    }
    public class GameClientComponent
    {
        public void AnswerGroupPlayInvitation(object a0, object a1, object a2, object a3) { }
        public object ClientIdVersion { get; set; }
        public object CoopDifficulty { get; set; }
        public object CurrentGameMode { get; set; }
        public void DebugMobaSwitchFaction(object a0) { }
        public bool EnableCoopMode { get; set; }
        public void EnterGroupPlayTeamRoom() { }
        public void ExitGroupPlayTeamRoom() { }
        public void GetInvitedFriendInfo(object a0) { }
        public enum GroupInviteFriendStatus { Declined, DisbaleCoop, DisbaleMoba, InvitedInRoom, None, Online, TimeOut, TimeOutBusy }
        public event EventHandler GroupPlayRoomCreated;
        public event EventHandler GroupPlayRoomError;
        public event EventHandler GroupPlayRoomExit;
        public event EventHandler GroupPlayRoomInfoUpdate;
        public event EventHandler GroupPlayRoomInviteAccepted;
        public event EventHandler GroupPlayRoomInviteAnswerReceived;
        public event EventHandler GroupPlayRoomInviteReceived;
        public event EventHandler GroupPlayRoomStartJoinMatch;
        public bool IsInMultiplayerGame { get; set; }
        public bool IsOptionalUpdate { get; set; }
        public void JoinGroupPlayTeamRoom(object a0) { }
        public void KickFriendFromGroupPlay(object a0) { }
        public void NativeMarkAs(object a0) { }
        public void NativeOnStartPrivateMatch() { }
        public void NativeSetMobaAvatarHero(object a0) { }
        public void NativeSetMobaChampion(object a0) { }
        public bool NativeStartAutomatch(object a0, object a1, object a2) => default;
        public void NativeStopAutomatch() { }
        public event EventHandler OnAutomatchJoined;
        public void ResetGroupPlay() { }
        public void SendGroupPlayInvitation(object a0) { }
        public void SendResumeTSServer(object a0) { }
        public object ServerClientIdVersion { get; set; }
        public void SetGroupPlayReady(object a0) { }
        public event EventHandler StartReloadMultiplayerLevel;
        public class UIRoomInfo
        {
            public object owner { get; set; }
            public string ownerFedId { get; set; }
            public string roomId { get; set; }
        }
    }
    public class GameCmd
    {
        public object Args { get; set; }
        public object Cmd { get; set; }
        public object Execute { get; set; }
    }
    public class GameCrashlyticsComponent
    {
        public object kCurrentMenu { get; set; }
    }
    public class GameCrmComponent
    {
        public CrmConfigInfo CrmConfig { get; set; } // {IapStore,OfflineStore,Tags}
        public void EnablePointcuts(object a0) { }
        public string FindItemKey(object a0, object a1) => default;
        public void FindItemTab(object a0) { }
        public string GetDisplayCurrencySymbol(object a0) => default;
        public void GetDisplayPrice(object a0) { }
        public void GetIconPath(object a0) { }
        public void GetIconPath(object a0, object a1) { }
        public DisplayObject GetItem(object a0) => default;
        public void GetLimitation(object a0) { }
        public void GetLimitationCount(object a0) { }
        public void GetLimitationDays(object a0) { }
        public void GetMaintenanceType(object a0) { }
        public void GetNewsFeedImagePath(object a0, object a1) { }
        public void GetNewsFeedItem(object a0) { }
        public void GetNewsFeedItemCount() { }
        public void GetOfflineCurrency(object a0) { }
        public void GetOfflinePrice(object a0) { }
        public void GetOfflinePromotionEndDate(object a0) { }
        public void GetOfflineReplacedCurrency(object a0) { }
        public void GetOfflineReplacedPrice(object a0) { }
        public OfflineStoreItem GetOfflineStoreItem(object a0) => default;
        public void GetPrice(object a0) { }
        public void GetPriority(object a0) { }
        public void GetPromoOfflineStoreItem() { }
        public void GetPromotionEndDate(object a0) { }
        public void GetReplacedDisplayPrice(object a0) { }
        public void GetReplacedPrice(object a0) { }
        public TimeSpan GetStarterPackExpirationDate() => default;
        public void GetStarterPackTierLocId() { }
        public bool HasIapLimitations() => default;
        public void HasStarterPacks() { }
        public bool IsStarterPack(object a0) => default;
        public void IsStarterPackBought(object a0) { }
        public object LastConfigExpired { get; set; }
        public object MyConfigExpired { get; set; }
        public DateTime MyExpiryDate { get; set; }
        public void PreloadNewsFeedIcons() { }
        public class GameNewsFeedItem
        {
            public string AltImage { get; set; }
            public uint Color { get; set; }
            public object Colors { get; set; }
            public DateTime EndDate { get; set; }
            public string Id { get; set; }
            public string Image { get; set; }
            public bool IsIrisAsset { get; set; }
            public string Label { get; set; }
            public object LongDescription { get; set; }
            public string PreviewButtonLabel { get; set; }
            public string Redirection { get; set; }
            public string RedirectionButtonLabel { get; set; }
            public object ShortDescription { get; set; }
            public string Title { get; set; }
        }
        public class NewsfeedRequestResponse
        {
            public string Id { get; set; }
            public string Path { get; set; }
            public object Status { get; set; }
        }
    }
    public class GameDatabase
    {
        public List<AwakeningBonusDisplayInfo> GetAwakeningBonusDisplayInfo(object a0) => default;
        public HeroData GetHeroData(object a0) => default;
        public bool GetLoadingHintData(object a0) => default;
        public void GetSkillDescriptionConstants(object a0, object a1, object a2, object a3) { }
        public void GetSkillUpData(object a0) { }
        public string GetUnawakenedHeroId(object a0) => default;
        public List<HeroDef> Heroes { get; set; }
        public object LoadingHints { get; set; }
        public HeroDef MakeHeroDef(object a0, object a1, object a2) => default;
        public object StrengthsData { get; set; }
    }
    public class GameGlobalChatComponent
    {
        public event EventHandler ChatMessageReceived;
        public object ChatRoom { get; set; }
        public event EventHandler ChatRoomJoined;
    }
    public class GameInputManagerComponent
    {
        public void AddKeyReleaseListener(object a0, object a1) { }
        public void RemoveKeyReleaseListener(object a0, object a1) { }
    }
    public class GameLegacyPerformanceProfileComponent
    {
        public object CurrentGeneration { get; set; }
        public void RemoveOverwriteGeneration() { }
        public void SetCurrentGeneration(object a0) { }
    }
    public class GameLocalizationComponent
    {
        public void ApplyFontAsLengthEncode(object a0) { }
        public int CountIdsThatContainsFilter(object a0, object a1) => default;
        public string FormatNumber(object a0) => default;
        public void FormatPercentage(object a0) { }
        public string FormatString(object a0) => default;
        public string FormatString(object a0, object a1) => default;
        public object Language { get; set; }
        public void SetClientAndServerLanguageAsync(object a0, object a1) { }
        public void SetLanguage(object a0) { }
        public WorldInfo World { get; set; } // {GetGameDatabase}
    }
    public class GameLocalizationFormatterComponent
    {
        public object CheckTurkishCharacters { get; set; }
    }
    public class GameMatchmakingComponent
    {
        public void CancelMatchmaking() { }
        public GameMatchmakingComponent.MultiplayerLobbyState CurrentLobbyState { get; set; }
        public event EventHandler LobbyStateChanged;
        public event EventHandler MatchmakingCancelled;
        public event EventHandler OnLobbyInfoUpdated;
        public void StopUpdateLobby() { }
        public enum UserLobbyState { Active, Ready }
        public enum MultiplayerLobbyState { CHARACTER_SELECTION, ChooseHero, CONNECTING, COUNTDOWN, JOINING_TEAM, None, PickOpposingPlayer, ReadyForHero, ReadyForMatch, ReadyToStartMatch, SEARCHING }
    }
    public enum GameMode { CHASE, COMBAT_TRAINING, CoopMatchmaking, CRYSTAL_DEFENCE, ESCORT_PRINCESS, GAME_MODE_TRAINING, GAUNTLET, GAUNTLET_KILLCOUNT, MOBA, Moba, ModeLondonEscape, MultiplayerMatchmaking, PREY, PRINCESS, RAID_MOBA, SAFE_ZONE, SINGLE_PLAYER_CAMPAIGN, TutorialPlay }
    public class GameNativeNotificationComponent
    {
        public void AskForPushNotifications(object a0) { }
        public void ShouldAskForPushNotifications() { }
    }
    public class GameNotificationComponent
    {
        public NotificationQueueInfo NotificationQueue { get; set; } // {Shift}
        public event EventHandler NotificationReceived;
        public class Notification
        {
            public enum ButtonAction { DoAction }
            public enum NotificationName { BuildingInProgress, Challenge, FriendlyDuelFinished, TYPE_ACHIEVEMENT, TYPE_ARENA, TYPE_DAILY_QUEST, TYPE_FRIEND_REQUEST, TYPE_INBOX_MESSAGE, TYPE_NEW_GAME_MODE, TYPE_NEW_RANKING_RIVAL_UNLOCKED, TYPE_NEW_RIVAL_UNLOCKED, TYPE_NEW_SCENARIO_UNLOCKED }
            public string NotifName { get; set; }
            public string TextID { get; set; }
            public object TextParams { get; set; }
            public object Variables { get; set; }
        }
    }
    public class GamePreferencesComponent
    {
        public string AlliesBuffIcon { get; set; }
        public string AlliesCombatText { get; set; }
        public bool EnableNotifications { get; set; }
        public string EnemiesBuffIcon { get; set; }
        public string EnemiesCombatText { get; set; }
        public string LeaderBuffIcon { get; set; }
        public string LeaderCombatText { get; set; }
        public object MusicVolume { get; set; }
        public object PowerSavingMode { get; set; }
        public void RevertUserPreferences() { }
        public void SaveUserPreferences() { }
        public void SetUserPreference(object a0, object a1) { }
        public object SFXVolume { get; set; }
    }
    public class GameSocialComponent
    {
        public void AddFriend(object a0, object a1, object a2, object a3, object a4, object a5, object a6) { }
        public void CancelSentPendingRequest(object a0, object a1) { }
        public void DeleteFriend(object a0, object a1, object a2, object a3, object a4, object a5) { }
        public void GetFriendByName(object a0, object a1) { }
        public void GetSocialProfileTask(object a0, object a1, object a2) { }
        public void MakeChoiceOnPendingRequest(object a0, object a1, object a2) { }
        public void Refresh(object a0, object a1, object a2) { }
        public void SendGift(object a0, object a1) { }
        public object SocialData { get; set; }
        public class FriendRequestResponse
        {
            public object SubStatus { get; set; }
        }
        public class ProfileInfoResponse
        {
            public ProfileInfoInfo ProfileInfo { get; set; } // {Avatar,Level,Name}
        }
        public class SendGiftResponse
        {
            public object Status { get; set; }
        }
        public class SocialRequestResponse
        {
            public object Status { get; set; }
            public object SubStatus { get; set; }
        }
        public class SuggestedFriendListResponse
        {
            public object Status { get; set; }
            public object SubStatus { get; set; }
            public object SuggestedFriends { get; set; }
        }
    }
    public class GameSpeedComponent
    {
        public object BaseSpeed { get; set; }
    }
    public class GameplayComponent
    {
        public GameMode? GameMode { get; set; }
    }
    public class GearAchievement
    {
        public object Class { get; set; }
        public object CompleteGearSet { get; set; }
    }
    public class GearDataComponent
    {
        public Game.GearInstance GenerateGear(object a0, object a1, object a2, object a3, object a4) => default;
        public void GetFormattedStatsValue(object a0, object a1) { }
        public void GetGearSetEffects(object a0) { }
        public GearStatsDefinition GetGearStatsDefinition(object a0) => default;
        public void GetNumSubStatsByLevel(object a0) { }
        public void GetRandomGearStatsBySlotIndex(object a0) { }
        public void GetSellPrices(object a0, object a1, object a2, object a3) { }
        public void GetUnequipPrice(object a0) { }
        public object World { get; set; }
    }
    public class GearInstance
    {
        public void ClearNew() { }
        public int DisplayLevel { get; set; }
        public int DisplayStar { get; set; }
        public bool Equipped { get; set; }
        public GearSetData.Type GearSetType { get; set; }
        public int HeroUniqueID { get; set; }
        public int Instance { get; set; }
        public int Level { get; set; }
        public MainStats MainStats { get; set; } // {Type}
        public int MAX_LEVEL { get; set; }
        public int MaxStar { get; set; }
        public Rarity.Type[] RarityType { get; set; }
        public int SlotIndex { get; set; }
        public int Star { get; set; }
        public List<SubStats> SubStats { get; set; }
        public int SubStatsUpgradeCount { get; set; }
        public int UniqueID { get; set; }
        public int Xp { get; set; }
    }
    public class GearReward
    {
        public GearSetEffect GearSet { get; set; }
        public object GenerateFixedSubStats { get; set; }
        public void GenerateInstance(object a0) { }
        public object MainStatsType { get; set; }
        public object Rarity { get; set; }
        public int SlotIndex { get; set; }
        public int Star { get; set; }
    }
    public class GearSetData
    {
        public object Slot { get; set; }
        public enum Type { GEARSET_NONE, NONE, None, Type10, Type9, Unknown }
    }
    public class GearSetEffect
    {
        public GearSetData.Type GearSetType { get; set; }
        public object NumGear { get; set; }
        public object StatsType { get; set; }
        public object StatsValue { get; set; }
    }
    public class GearStats
    {
        public string Type { get; set; }
    }
    public class GearStatsDefinition
    {
        public object GameStatsType { get; set; }
        public string Type { get; set; }
    }
    public enum GearStatsType { Unknown }
    public class GraphicsSettingsComponent
    {
        public string DeviceGPUName { get; set; }
        public object DevicePhysicalPixelHeight { get; set; }
        public object DevicePhysicalPixelWidth { get; set; }
        public string DeviceProfile { get; set; }
        public void GetValue(object a0) { }
        public void InputGraphicsSettings(object a0) { }
        public object isConfigFileAvailable { get; set; }
        public void LoadUserSettings() { }
        public void ResetSettings() { }
        public void SaveUserSettingsToFile() { }
        public void SetValue(object a0, object a1) { }
        public object UserExternalSettings { get; set; }
    }
    public enum GroupInviteFriendStatus { Accept, Decline, InModeNotAvailable, InModeOver, InPvp, InRoom }
    public class GroupPlayRoomEventArgs
    {
        public object RoomInfo { get; set; }
    }
    public class GroupPlayRoomInviteAnswerEventArgs
    {
        public object AnswerType { get; set; }
        public string FedId { get; set; }
        public string PlayerName { get; set; }
    }
    public class HUDCmd
    {
        public string HintImage { get; set; }
        public string[] HintPosition { get; set; }
        public object HUDDisplayMode { get; set; }
    }
    public class HealthBarInfoChangedEventArgs
    {
        public object BuffIconsVisible { get; set; }
        public bool HealthBarVisible { get; set; }
        public object Owner { get; set; }
        public UpdateInfoInfo UpdateInfo { get; set; } // {BuffsToUpdate,ChannelingTime,CharacterRole,CharacterScreenPos,CombatTexts,Damageable,DebugText,HealthAmount,HealthBarScreenPos,HealthBarType,IsFocused,MaxHealth,ShieldAmount,ShieldMax}
    }
    public class HealthBarRegisterEventArgs
    {
        public object BuffIconsVisible { get; set; }
        public bool HealthBarVisible { get; set; }
        public bool IsNew { get; set; }
        public float LargeNotches { get; set; }
        public OwnerInfo Owner { get; set; } // {Name}
        public float SmallNotches { get; set; }
        public UpdateInfoInfo UpdateInfo { get; set; } // {BuffsToUpdate,CharacterRole,CharacterScreenPos,CombatTexts,Damageable,HealthAmount,HealthBarScreenPos,HealthBarType,MaxHealth,ShieldAmount,ShieldMax}
    }
    public class HeroAchievement
    {
        public PopUpAction Action { get; set; }
        public object Class { get; set; }
        public Element Element { get; set; }
        public enum HeroAction { Evolve, PowerUp }
        public int MinStar { get; set; }
    }
    public class HeroBuilding
    {
        public Element Element { get; set; }
        public string Stat { get; set; }
    }
    public class HeroCollectionInfo
    {
        public object HeroVote { get; set; }
        public DateTime Obtained { get; set; }
        public object ObtainedAwakened { get; set; }
    }
    public class HeroData
    {
        public bool Awakened { get; set; }
        public bool CanBeAwakened { get; set; }
        public bool CanBePoweredUp { get; set; }
        public bool? CanBeUsedInCombat { get; set; }
        public object CharacterClass { get; set; }
        public Element Element { get; set; }
        public string Family { get; set; }
        public string HeroID { get; set; }
        public string IconPath { get; set; }
        public float LeaderTraitPercentageBoost { get; set; }
        public Stats.Type? LeaderTraitStat { get; set; }
        public string LocId { get; set; }
        public int MaxStar { get; set; }
        public int MinStar { get; set; }
        public bool? MOBACompatible { get; set; }
        public object RecommandedGear { get; set; }
        public Dictionary<int, SkillVO> Skills { get; set; }
        public List<HeroStrength> Strengths { get; set; }
        public string TemplatePath { get; set; }
        public Universe Universe { get; set; }
        public int ZeroBasedDefaultLevel { get; set; }
        public int ZeroBasedMaxStar { get; set; }
        public int ZeroBasedMinStar { get; set; }
    }
    public class HeroDef
    {
        public Stats BaseStats { get; set; } // {Copy}
        public object Gear { get; set; }
        public object GearUIDs { get; set; }
        public string HeroID { get; set; }
        public int Instance { get; set; }
        public void IsInLoadout(object a0, object a1) { }
        public bool IsLockedV2() => default;
        public int Level { get; set; }
        public int MaxLevel { get; set; }
        public Stats MOBABaseStats { get; set; } // {Copy}
        public Stats MOBAFinalStats { get; set; } // {Copy}
        public Stats PreCombatStats { get; set; } // {Copy}
        public object Skillups { get; set; }
        public int Star { get; set; }
        public int UniqueID { get; set; }
        public int XP { get; set; }
    }
    public class HeroItem
    {
        public string HeroId { get; set; }
    }
    public class HeroReward
    {
        public string Id { get; set; }
        public int Level { get; set; }
        public void ParseId(object a0) { }
        public int Star { get; set; }
    }
    public class HeroStrength
    {
        public string DescStrId { get; set; }
        public string FrameImagePath { get; set; }
        public string IconImagePath { get; set; }
        public object Quality { get; set; }
        public object QualityColors { get; set; }
        public string QualityStrId { get; set; }
        public object Tag { get; set; }
        public string TagStrId { get; set; }
    }
    public enum HeroVote { AMAZING, Bad, Good, Neutral, None, USEFUL }
    public class HeroVotes
    {
        public void GetVotePourcentage(object a0) { }
        public object NbVote { get; set; }
    }
    public class HudComponent
    {
        public bool CanLockSkills { get; set; }
        public event EventHandler ChangeAutomodeAvailabilityEvent;
        public event EventHandler CharacterChangedEvent;
        public event EventHandler CharacterIntroEvent;
        public void DispatchSocialHubPushMenu() { }
        public event EventHandler ErrorMessageEvent;
        public event EventHandler FadeInFadeOutEvent;
        public void GetCurrentMissionObjectiveString() { }
        public void GetPlayerObject() { }
        public event EventHandler GetSocialHUBIconUIBitmap;
        public bool IsAutomodeAvailable { get; set; }
        public bool IsAutomodeEnabled() => default;
        public bool IsAutoModeEnabled() => default;
        public bool IsAutomodeUnlocked() => default;
        public void IsEnableFPSMeasure() { }
        public bool IsTacticalModeEnabled() => default;
        public event EventHandler KeyPressedEvent;
        public object MenuBitmapTextureCacheSize { get; set; }
        public event EventHandler MOBAKillNotificationEvent;
        public event EventHandler MOBATeamScoreChanged;
        public void OnHUDReady() { }
        public void OnPressSocialHUBFeature(object a0) { }
        public object OnRemoveParty { get; set; }
        public object OnShowDebugPopup { get; set; }
        public void OnShowErrorPopup(object a0, object a1, object a2, object a3, object a4, object a5) { }
        public object OnShowThrobber { get; set; }
        public event EventHandler OnShowTimer;
        public void OnSkipTransition(object a0) { }
        public event EventHandler OrientationChangedEvent;
        public event EventHandler PlayerCharacterInfoUpdateEvent;
        public void PlayerGiveUp() { }
        public string recordFpsName { get; set; }
        public string RemoveDebugText { get; set; }
        public event EventHandler RemoveSocialHUBLeaderboardName;
        public bool ShouldFocusFire() => default;
        public bool ShouldUpdateSkills() => default;
        public event EventHandler ShowEncounterStartEvent;
        public void ShowResultScreen(object a0, object a1) { }
        public event EventHandler ShowResultScreenEvent;
        public event EventHandler SkillInfoUpdateEvent;
        public event EventHandler SkillUsedByAIEvent;
        public event EventHandler SocialHUBChestStatusEvent;
        public event EventHandler SocialHUBRequestMenuEvent;
        public void StartMeasureFPS() { }
        public void ToggleAutomode() { }
        public event EventHandler TransitionBeginEvent;
        public event EventHandler TransitionEndEvent;
        public event EventHandler UpdateCharacterComboEvent;
        public string UpdateDebugText { get; set; }
        public string UpdateFPSText { get; set; }
        public event EventHandler UpdateSocialHUBLeaderboardName;
        public class ButtonAction
        {
            public Action<object, PopUpAnswer> Callback { get; set; }
            public string TextId { get; set; }
        }
        public class ChangeAutomodeAvailabilityEventArgs
        {
            public bool IsAvailable { get; set; }
        }
        public class CharacterIntroEventArgs
        {
            public bool CanBeSkipped { get; set; }
            public string CharacterName { get; set; }
            public string TransitionID { get; set; }
        }
        public class EncounterStartEventArgs
        {
            public object Sound { get; set; }
            public object StringToDisplay { get; set; }
        }
        public class ErrorMessageEventArgs
        {
            public string Id { get; set; }
            public string Message { get; set; }
            public bool Visible { get; set; }
        }
        public class FadeInFadeOutEventArgs
        {
            public uint Color { get; set; } // {ToColor32}
            public float Duration { get; set; }
            public object EndCallback { get; set; }
            public object FadeIn { get; set; }
        }
        public class KeyPressEventArgs
        {
            public object key { get; set; }
        }
        public class PlayerCharacterInfoUpdateEventArgs
        {
            public object id { get; set; }
            public object playerCharacter { get; set; }
            public object skill { get; set; }
        }
        public class ResultScreenEventArgs
        {
            public object CompletedRounds { get; set; }
            public object GameResult { get; set; }
            public bool IsTimeout { get; set; }
            public object PlayAnimation { get; set; }
            public enum Result { Defeat, VICTORY, Victory }
        }
        public class ShowTimerDelegate
        {
        }
        public class SkillInfoUpdateEventArgs
        {
            public object CharacterSwitch { get; set; }
            public object HudPosition { get; set; }
            public SkillToUpdateInfo SkillToUpdate { get; set; } // {ChannelingRemainingTimeRatio,ChargeCount,CooldownRemainingTimeRatio,CurrentChargeCount,EffectiveCooldown,IconPath,IsAutoAttack,IsDirectionalSkill,IsQueued,IsSkillBlocked,IsSkillInUse,IsSkillLocked,MulticastDelayRemainingTimeRatio,SkillHudPosition,SkillID,SkillOwner,SkillType}
        }
        public class SkillUsedByAIEventArgs
        {
            public object HudPosition { get; set; }
        }
        public class SkipTransitionEventArgs
        {
            public string TransitionID { get; set; }
        }
        public class SocialHUBChestStatusEventArgs
        {
            public int Amount { get; set; }
            public enum ChestStatus { Collect, NotReady, Waiting }
            public string CurrencyID { get; set; }
            public string ID { get; set; }
            public int RemainingTime { get; set; }
            public object ScreenPosition { get; set; }
            public object Status { get; set; }
        }
        public class UpdateCharacterComboEventArgs
        {
            public object ComboValue { get; set; }
            public float DamageBonus { get; set; }
            public float TimerRatio { get; set; }
            public bool Visible { get; set; }
        }
    }
    public class HudGamepadComponent
    {
        public bool IsInCancelZone { get; set; }
        public bool IsInLockZone { get; set; }
        public void MOBACameraDragZone(object a0, object a1) { }
        public void OnSwitchCharacter(object a0) { }
        public void ScreenTouch(object a0, object a1) { }
        public void UpdateJoystickButton(object a0, object a1) { }
        public void UpdateSkillButton(object a0, object a1, object a2, object a3) { }
        public enum HudSkillButtonId { Active1, Active2, Active3, Attack, PICK_UP, SKILL_1, SKILL_2, SKILL_3, Spell4Button, Spell5Button }
    }
    public class HudHealthBarsComponent
    {
        public event EventHandler HealthBarInfoChangedEvent;
        public event EventHandler HealthBarRegisterEvent;
        public bool ShowElementIconOnHPBar { get; set; }
        public enum HealthBarType { Escort, GenericMonster, HEALTHBAR_STANDARD, HPBar, PlayerCharacter, PortraitBar, PrimaryTarget, SecondaryTarget }
    }
    public class ICharacterPathProgression
    {
        public event EventHandler CharacterPathProgressionUpdateEvent;
    }
    public class IDefendMonitor
    {
        public event EventHandler DefendMonitorChangedEvent;
        public void OnDefendMonitorChanged() { }
    }
    public class IKillCounter
    {
        public event EventHandler KillCounterChangedEvent;
        public void OnKillCounterChanged() { }
    }
    public class InboxMessage
    {
        public enum ClaimResult { Claimed, InboxMessageDeleted, InboxMessageRead, SUCCESS }
        public DateTime CreationDate { get; set; }
        public DateTime ExpirationDate { get; set; }
        public object From { get; set; }
        public string Id { get; set; }
        public bool IsRead { get; set; }
        public string Message { get; set; }
        public List<RewardVO> Rewards { get; set; }
        public enum Sender { ADMIN, INBOX_MASTER, KING_OF_THE_HILL, SEASON_MANAGER, UNKNOWN }
        public object Status { get; set; }
        public object Subtitle { get; set; }
        public string Title { get; set; }
        public class Category
        {
        }
    }
    public class InventoryInstance
    {
        public int Instance { get; set; }
    }
    public class KillCounterChangedEventArgs
    {
        public FactionInfo Faction { get; set; } // {CharactersInTheFaction,IsPlayerFaction}
        public object NumberOfEnemiesKilled { get; set; }
        public object NumberOfEnemiesToKill { get; set; }
    }
    public class LeaderboardsComponent
    {
        public void FetchLeaderBoard(object a0, object a1) { }
        public object Leaderboards { get; set; }
        public class UILeaderboardRequestResponse
        {
            public Clan Data { get; set; }
            public enum RequestStatus { ConnectionError, Failure, Ok, Success, Timeout, UnkownFail }
            public object Status { get; set; }
        }
    }
    public class LevelData
    {
        public List<DifficultyVO> Difficulties { get; set; }
        public string DifficultyGroup { get; set; }
        public bool IsRepeatable { get; set; }
        public LevelType LevelType { get; set; }
        public string Mission { get; set; }
        public string MissionTipStringID { get; set; }
        public LevelType Scenario { get; set; }
        public string Type { get; set; }
    }
    public class LevelDescriptor
    {
        public Difficulty Difficulty { get; set; }
        public LevelType LevelType { get; set; }
        public string Mission { get; set; }
        public LevelType Scenario { get; set; }
    }
    public class LevelRewardData
    {
        public int Amount { get; set; }
        public void GetAmount(object a0) { }
        public void GetAmount(object a0, object a1) { }
        public string GetRewardType() => default;
        public string Id { get; set; }
        public int Star { get; set; }
    }
    public class LevelTable
    {
    }
    public enum LevelType { ADVENTURE, ADVENTURE_MC, Arena, ARENA, ArenaEvent, AsyncPVP, Boss, BOSS, BOSS_DUNGEON, BOSS_FIGHT, BOSS_PVP, BossDungeon, BossMemorial, Campaign, CHALLENGE, Challenge, Challengers, CHAMPION_EVENT, ChampionEvent, Colosseum, CTF, DAILY_DUNGEON, DUEL_DEATHMATCH_MEDIUM, DUEL_DEATHMATCH_SMALL, Dungeon, DUNGEON, DUNGEON_BOSS, DungeonBoss, DungeonBossOrTrial, DungeonChallenge, Foo, GroupPlay, Hunt, LEVEL_ARENA, LEVEL_TOWER, LEVEL_TYPE_MOBA_EVENT, LEVEL_WORLDMAP, LVL_TYPE_BOSS, LVL_TYPE_BOSS_SPECIAL_EVENT, LVL_TYPE_COOP, LVL_TYPE_ULTIMATE_BLITZ, MAIN, MOBA, Moba, MOBA_CAPTURE_POINT_SMALL, MobaCasual, MobaCompetitive, MobaLobby, MOBARandom, MobaRival, MONTHLY_TOWER, NORMAL, Normal, ONE_V_ONE, PVP, PvP, PVP_RANKING, Raid, RAID, Rival, RivalArena, RIVALS, Rivals, Scenario, SCENARIO_TOWER, SinglePlayer, SOLO, SP_ADVENTURE, THREE_V_THREE, TOWER, Tower, Trial, TW_SIEGE_MEDIUM, WEEKLY_RAID }
    public class LoadingHintData
    {
        public string Id { get; set; }
        public string Image1 { get; set; }
        public string Image2 { get; set; }
        public string Image3 { get; set; }
        public object LoadingHintType { get; set; }
        public string SubDesc1 { get; set; }
        public string SubDesc2 { get; set; }
        public string SubDesc3 { get; set; }
        public string SubTitle1 { get; set; }
        public string SubTitle2 { get; set; }
        public string SubTitle3 { get; set; }
        public string Title { get; set; }
    }
    public enum LoadingHintType { Champion, CHAMPION, NORMAL, Tip }
    public class LoadoutData
    {
        public object BattleRatingOverride { get; set; }
        public object ChampionDef { get; set; }
        public string ChampionID { get; set; }
        public int ZeroBasedLevel { get; set; }
        public object ZeroBasedTier { get; set; }
    }
    public class LoadoutDataSimplified
    {
        public string ChampionID { get; set; }
        public int Level { get; set; }
        public int Tier { get; set; }
    }
    public class LootInfoComponent
    {
        public List<LootInfoComponent.LootInfo> LootInfoCollection { get; set; }
        public class LootInfo
        {
            public object ChampionIds { get; set; }
            public string ChampionShardId { get; set; }
            public object CritterIds { get; set; }
            public object EnergyIds { get; set; }
            public object EssenceIds { get; set; }
            public object GearIcons { get; set; }
            public GearSetData.Type GearSetType { get; set; }
            public object GemIds { get; set; }
            public LevelType LevelType { get; set; }
            public object StoneIds { get; set; }
            public string WorldId { get; set; }
        }
    }
    public class MOBADataComponent
    {
        public object MobaRewards { get; set; }
        public object MobaRewardsWeeklyCap { get; set; }
        public class MobaRewardData
        {
            public int CurrencyAmount { get; set; }
            public object PvPCurrency { get; set; }
        }
        public class MobaRewardWeeklyCap
        {
            public int RewardAmount { get; set; }
        }
    }
    public enum MOBAPingType { AreaAttack, AreaDefence, MapAssistance, PING_ATTACK_SERVER, PING_CLICK_ATTACK, PING_CLICK_DEFEND, PING_CLICK_RALLY, PING_DEFEND_SERVER, PING_HOVER_ATTACK, PING_HOVER_ATTACK_SERVER, PING_HOVER_DEFEND, Position }
    public class MainCharacterHudInterfaceComponent
    {
    }
    public class MainMenuRoomComponent
    {
        public void AddOffsetAt(object a0, object a1) { }
        public BackgroundType BackgroundType { get; set; }
        public void ChangeBackgroundImage(object a0, object a1) { }
        public void ChangeBackgroundScene(object a0) { }
        public void DeactivateRoom() { }
        public GameObject GameObject { get; set; } // {Name}
        public void PauseCameraAnimation() { }
        public void PlayAnimationAt(object a0, object a1) { }
        public void PlayCameraAnimation(object a0, object a1) { }
        public void ResumeCameraAnimation() { }
        public enum RoomBackgroundType { Clouds, Default, FullScreenScene, Global, VisualNovel }
        public void RotatePositionAt(object a0, object a1) { }
        public void SetAsCurrent() { }
        public void SetupSkinAndVFXForMenuHierarchy(object a0, object a1) { }
        public void SpawnCharacterAt(object a0, object a1, object a2) { }
        public void SpawnVFXAtPosition(object a0, object a1) { }
        public void UnspawnCharacterAt(object a0) { }
    }
    public class MainStats
    {
        public string Type { get; set; }
    }
    public class MatcherComponent
    {
        public class MatcherPlayerProfileItem
        {
            public string ArenaLeagueImagePath { get; set; }
            public int ArenaRank { get; set; }
            public string Avatar { get; set; } // {LastIndexOf}
            public int BattleRating { get; set; }
            public ClanInfoItemInfo ClanInfoItem { get; set; } // {GetClanAlias,GetClanLevel,Name}
            public string FedId { get; set; }
            public object HeroesDefenseList { get; set; }
            public int Level { get; set; }
            public string MobaLeagueImagePath { get; set; }
            public int MobaRank { get; set; }
            public string PlayerName { get; set; }
        }
    }
    public class MetaComponent
    {
        public object CurrencyTypes { get; set; }
        public object EnergyTypes { get; set; }
        public void GetChampionBattleRating(object a0) { }
        public void GetCurrency(object a0) { }
        public void GetEnergy(object a0) { }
        public void GetGearBattleRating(object a0) { }
        public void GetGearPowerUpCostValueOld(object a0, object a1) { }
        public void GetGearXPForLevel(object a0, object a1) { }
        public void GetLevelForXP(object a0, object a1) { }
        public void GetSkillBattleRating(object a0, object a1) { }
        public void GetXPForLevel(object a0, object a1) { }
        public object ShopCategories { get; set; }
    }
    public class MinimapComponent
    {
        public object UpdateMinimap { get; set; }
        public void UpdateMinimapCameraMovement(object a0, object a1) { }
        public class MinimapCharacter
        {
            public CharacterInfo Character { get; set; } // {IsChampion,IsDead,MinimapIconType,Name}
            public enum Position { X, Y }
            public RotationInfo Rotation { get; set; } // {Degrees}
        }
    }
    public enum MinimapIconType { AURA, BOSS_ENEMY, BOSS_NEUTRAL, CHAMPION, CREEP_BIG, CREEP_SMALL, MINIMAP_ICON_BUFFCAMP, MINIMAP_ICON_MINIBOSS, MINION, NEXUS, SCORPION, TOWER, TURRET, TypeCaptain, TypeChampion, TypeHuge, TypeJungle, TypeMinion, TypeShield, TypeTower }
    public class MissionAchievement
    {
        public Difficulty Difficulty { get; set; }
        public LevelType LevelType { get; set; }
        public string Mission { get; set; }
        public LevelType Scenario { get; set; }
    }
    public class MissionAttemptAchievement
    {
        public Difficulty Difficulty { get; set; }
        public LevelType LevelType { get; set; }
        public string Mission { get; set; }
        public LevelType Scenario { get; set; }
    }
    public class MissionComponent
    {
        public object CurrentLevelDescriptor { get; set; }
        public String GetChampionEvent(object a0) => default;
        public String GetChampionEventSEMId(object a0) => default;
        public String GetDungeon(object a0) => default;
        public String GetDungeonSEMId(object a0) => default;
        public LevelData GetLevelData(object a0, object a1, object a2) => default;
        public LevelData GetLevelData(object a0, object a1, object a2, object a3, object a4) => default;
        public void GetMissionIndex(object a0, object a1) { }
        public int GetScenarioCount(object a0) => default;
        public void GetScenarioMissionCount(object a0, object a1) { }
        public void GetTodayActiveChampionEventScenario(object a0) { }
        public bool GetTodayActiveDungeonScenario(object a0) => default;
        public void LoadLevelData(object a0) { }
        public List<RewardVO> Rewards { get; set; }
        public object RivalsList { get; set; }
    }
    public enum MissionRedirection { Debug, DefeatScreen, Next, Replay, Unknown }
    public enum MorphemeMessage { ACTION, ACTION01, CHARACTER_ITEM_STANCE_4, EggShaking, EMOTE04, GiftOpening, HeroGachaEmote, HeroGachaIdle, IDLE, IntroIdle, MessageLostDiscovery }
    public class MultiplayerComponent
    {
        public DateTime GameTime { get; set; }
        public void GetRemainingTimeBeforeRespawn(object a0) { }
        public MyPlayerInfo MyPlayer { get; set; } // {Character,Faction}
        public event EventHandler OnCountdownUpdate;
        public event EventHandler OnEnterMobaBeginnerMode;
        public object PingValue { get; set; }
        public List<PlayerVO> Players { get; set; }
        public void SendFakeOnlineError(object a0) { }
        public class CountdownUpdateEvent
        {
            public object NewValue { get; set; }
        }
    }
    public class OffScreenMarkersComponent
    {
        public object RemoveOffScreenMarker { get; set; }
        public object UpdateOffScreenMarker { get; set; }
        public class OffscreenMarker
        {
            public Clan Data { get; set; }
            public object HealthDescription { get; set; }
            public string ImagePath { get; set; }
            public object ScreenPosition { get; set; }
            public string Type { get; set; }
            public bool Visible { get; set; }
        }
    }
    public enum OffscreenMarkerHealthDescription { InDanger, NotInDanger }
    public enum OffscreenMarkerType { Ally, Enemy }
    public class PingComponent
    {
        public event EventHandler MOBAPingEvent;
        public void RequestMinimapPing(object a0, object a1) { }
        public class MOBAPingEventArgs
        {
            public object PingPosition { get; set; }
            public object PingType { get; set; }
        }
    }
    public class PlayerBoost
    {
    }
    public class PlayerBuilding
    {
        public string Stat { get; set; }
    }
    public class PlayerComponent
    {
        public object Assists { get; set; }
        public CharacterInfo Character { get; set; } // {Buff,Element,Faction,GameObject,Health,HeroID,IsChampion,IsDead,IsPlayer}
        public object Deaths { get; set; }
        public FactionInfo Faction { get; set; } // {Name}
        public string FedId { get; set; }
        public bool IsLocalPlayer { get; set; }
        public object Kills { get; set; }
        public int Level { get; set; }
        public string PlayerName { get; set; }
        public int XPRatioToNextLevel { get; set; }
    }
    public class PlayerGuideComponent
    {
        public object Topics { get; set; }
        public class PlayerGuideTopic
        {
            public string Id { get; set; }
            public object Tabs { get; set; }
            public object TopicTitleString { get; set; }
        }
    }
    public class PlayerGuideTab
    {
        public object ImgPath1 { get; set; }
        public object ImgPath2 { get; set; }
        public object ParagraphStrIds { get; set; }
        public object Redirect { get; set; }
        public object TabImgTitleString { get; set; }
    }
    public class PlayerLevelUpEventArgs
    {
        public object HardCurrReward { get; set; }
        public int NewLevel { get; set; }
        public int OldLevel { get; set; }
    }
    public class PlayerPartySpawnerComponent
    {
        public void StartLevelWithLoadout(object a0, object a1, object a2) { }
        public void StartMOBAGame() { }
    }
    public class PlayerStatBoostModifier
    {
        public DateTime Expiration { get; set; }
        public float Percent { get; set; }
        public string Type { get; set; }
    }
    public class PlayerStats
    {
        public enum Type { DOUBLEELIXIR, DOUBLEGOLD, DOUBLEPVP_VICTORY, DOUBLEXP, ESSENCE_DROP_CHANCE_BOOST, None, PVP_CURRENCY_BOOST, TYPE_COINS_COUNTER, TYPE_REFILL_POTION_COUNT, TYPE_WAR_CURRENCY, TYPE_XP_PLAYER_COUNTER }
    }
    public class PotionManagerComponent
    {
        public bool CanUsePotions { get; set; }
        public int GetCurrentPotionAmount(object a0) => default;
        public bool IsInCooldown { get; set; }
        public event EventHandler PotionsChangedEvent;
        public object RemainingCooldown { get; set; }
        public void SpendPotions(object a0, object a1) { }
    }
    public class ProfileManagerComponent
    {
        public void LoadPlayerProfileForCredential(object a0, object a1) { }
    }
    public enum QualityType { Balanced, QUALITY_AMAZING, QUALITY_HIGH }
    public class QuestionMarkData
    {
        public string DescID { get; set; }
        public string TitleID { get; set; }
    }
    public enum RandomLootType { NORMAL, x10, x2, x3, x5 }
    public class Rarity
    {
        public enum Type { Legendary }
    }
    public class RefillEnergyItem
    {
    }
    public class ResearchComponent
    {
        public object Buildings { get; set; }
    }
    public class RivalData
    {
        public int Level { get; set; }
        public string Mission { get; set; }
        public List<RewardVO> Rewards { get; set; }
        public LevelType Scenario { get; set; }
        public int UnlockAtPlayerLevel { get; set; }
    }
    public class RolledGearReward
    {
        public object gearInstance { get; set; }
    }
    public enum RoomBackgroundType { NG2GenericButtonEnv }
    public class ShopItem
    {
        public enum BuyResult { CANCELED, Canceled, ENERGY_FULL, ERROR, ERROR_INVALID_ITEM, ERROR_MAX_HEALTH, EnergyStackFull, Failure, INVENTORY_IS_FULL, ItemCannotBeBought, NOT_ENOUGH_CURRENCY, NOT_ENOUGH_INVENTORY, NOT_ENOUGH_ITEM_FOR_CRAFTING, NO_CONNECTION, OVER_BUY_LIMITATION, PAYMENT_ALREADY_IN_PROGRESS, PAYMENT_LEVEL_LIMIT_EXCEEDED, PAYMENT_LIMIT_EXCEEDED, PAYMENT_STILL_PROCESSING, Purchased, SHOP_CONFIG_LIMIT_UPDATED, Success, TIMED_OUT, TOO_MANY_ITEM, UnknownCanceled, UnknownCannotClaim, UnknownItemAlreadyOwned, UnknownOk, UnknownPendingPurchase, UpgradableItemPartiallyUpgraded }
        public string Image { get; set; }
        public string LocId { get; set; }
    }
    public class ShopStarterPackBundleItem
    {
    }
    public class SkillComponent
    {
        public enum Type { PASSIVE, Passive }
        public enum SkillHudPositionId { Attack, BasicAttack, LEADER, PASSIVE_1, Skill1, Skill2, Skill3, Skill4, Skill5, SKILL_0, SKILL_1, SKILL_2, SKILL_3 }
    }
    public class SkillData
    {
        public string DescriptionLocId { get; set; }
        public string IconPath { get; set; }
        public bool IsLeaderSkill { get; set; }
        public bool IsTinted { get; set; }
        public object LeaderSkillElement { get; set; }
        public string LocId { get; set; }
        public string SkillID { get; set; }
        public string SkillUpTable { get; set; }
    }
    public class SkillInstance
    {
        public int Level { get; set; }
        public string SkillID { get; set; }
    }
    public class SkillUpData
    {
        public object BonusValue_flat { get; set; }
        public object BonusValue_percent { get; set; }
        public int SkillUpLevel { get; set; }
        public string StringID { get; set; }
    }
    public enum Sns { FACEBOOK, FB, GAMECENTER, GOOGLE_PLAY_GAMES, GooglePlus }
    public enum SnsResult { Invalid, SUCCESS }
    public enum SocialConnectionSubtype { Artificial, SearchedByFedID }
    public enum SocialConnectionType { Friend, ReceivedRequest, SentRequest, Suggested }
    public class SocialDataObject
    {
        public string Alias { get; set; }
        public int? ArenaScore { get; set; }
        public string Avatar { get; set; }
        public int BattleRating { get; set; }
        public object ChampionLending { get; set; }
        public string FedId { get; set; }
        public bool IsChampionLendingLoaded { get; set; }
        public bool IsOnline { get; set; }
        public DateTime LastLogin { get; set; }
        public int Level { get; set; }
        public int? MobaScore { get; set; }
        public string Name { get; set; }
        public string RequestId { get; set; }
    }
    public class SocialHUBRoomComponent
    {
        public event EventHandler EnteredLeaderboardSectionEvent;
        public event EventHandler ExitedLeaderboardSectionEvent;
    }
    public class StarComponent
    {
        public enum StarType { Awakened, Regular, Weak }
    }
    public class Stats
    {
        public enum Type { ACC, ARMOR, ATK, ATTACK, Accuracy, Armor, Attack, AttackSpeed, CDMG, CRIT, CritChance, Critical, CriticalDamage, Defense, Evasion, FinalControl, HEALTH, HP, InitialSpeed, Magic, MaxHealth, MaxHp, MoveSpeed, None, RES, SPD, Speed_Growth }
    }
    public class StatsComponent
    {
        public void GetMaxLevelForStar(object a0) { }
        public object MaxNumberOfStars { get; set; }
    }
    public class StrengthData
    {
        public object MinShownQualityType { get; set; }
        public object UseAdjective { get; set; }
    }
    public class SubStats
    {
        public string Type { get; set; }
    }
    public class TacticalModeComponent
    {
        public bool EnterTacticalMode() => default;
        public void ExitTacticalMode() { }
        public bool IsAvailable() => default;
        public bool IsTacticalModeEnabled { get; set; }
        public void PauseInTacticalMode() { }
        public void PlayInTacticalMode() { }
        public event EventHandler TacticalModeDisabledEvent;
    }
    public enum TagType { Unrated }
    public class TimeLimitedArenaEvent
    {
    }
    public class TimeLimitedBoostEvent
    {
        public object Boosts { get; set; }
        public DateTime EndDate { get; set; }
    }
    public class TimeLimitedCalendarEvent
    {
        public string CalendarID { get; set; }
        public string Id { get; set; }
    }
    public class TimeLimitedChampionEvent
    {
        public DateTime EndDate { get; set; }
    }
    public class TimeLimitedElementalDungeonEvent
    {
        public DateTime EndDate { get; set; }
    }
    public class TimeLimitedExclusiveSummon
    {
        public DateTime EndDate { get; set; }
    }
    public class TimeLimitedLeaderboardEvent
    {
    }
    public class TimeLimitedMobaEvent
    {
    }
    public class Tracking
    {
        public IncomeSourceInfo IncomeSource { get; set; } // {Default}
    }
    public class TutorialComponent
    {
        public void CompletedTuto(object a0, object a1) { }
        public void CompleteRemainingTutorial() { }
        public void CompleteTutorialSideBlock(object a0) { }
        public bool IsTutorialEnabled { get; set; }
        public bool? IsTutorialRunning { get; set; }
        public void JustEndIt() { }
        public void OnDeadScreen(object a0, object a1, object a2) { }
        public bool OnMenuOpen(object a0) => default;
        public void StartTutorial() { }
        public event EventHandler TutorialBeginEvent;
        public event EventHandler TutorialEndedEvent;
        public event EventHandler TutorialFailureEvent;
        public event EventHandler TutorialReconnectionEvent;
        public event EventHandler TutorialRepeatEvent;
        public event EventHandler TutorialRunSideStepEvent;
        public object Tutos { get; set; }
    }
    public class TutorialData
    {
        public string DebugName { get; set; }
        public string Description { get; set; }
        public string FailureId { get; set; }
        public string Icon { get; set; }
        public string Id { get; set; }
        public string NextId { get; set; }
        public TutorialDefInfo TutorialDef { get; set; } // {TutorialDataList}
        public string TutorialDefName { get; set; }
    }
    public class TutorialDefData
    {
    }
    public class TutorialEventArgs
    {
        public TdataInfo Tdata { get; set; } // {Id}
    }
    public class UICmd
    {
        public bool AllowInteractions { get; set; }
        public float Duration { get; set; }
        public object ExitParam { get; set; }
        public string ExitType { get; set; }
        public bool HighlightTarget { get; set; }
        public int ListTargetIndex { get; set; }
        public object RewardsTableList { get; set; }
        public string StringId { get; set; }
        public string TargetId { get; set; }
        public string[] TextPosition { get; set; }
    }
    public class Universe
    {
    }
    public class UserDetails
    {
        public object Age { get; set; }
        public object Birthdate { get; set; }
        public object Gender { get; set; }
    }
    public class WorldExtensions
    {
        public DateTime GetWorldServerTime(object a0) => default;
    }
}