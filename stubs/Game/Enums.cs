// Stand-in of the game host: the host's enums, one spelling per value (the one the UI's callers use).
namespace Game
{
    public enum AchievementType { ACHIEVEMENT, Challenge, DAILY, Invalid }
    public enum ActivityJournalType { ArenaEvent, ChampionEvent, Dungeon, EliteBossDungeonNewbie, EliteBossDungeonNormal, EliteBossDungeonVeteran, MobaEndEvent, MobaEvent, MobaOpenEvent, MobaRefreshEvent, StarterPack }
    public enum BuffType { Buff, Debuff, Harmful, Helpful }
    public enum BuildingType { Hero, Money, Player }
    public enum BuyLimitation { DAILY, MONTHLY, MULTIPLE_DAY, MULTIPLE_WEEK, NoBuyLimit, WEEKLY }
    public enum CharacterRole { AI, Ally, BOSS, CHARACTERROLE_ALLY, CHARACTERROLE_ENEMY, CHARACTERROLE_NEUTRAL, Client, CombatPet, Default, Enemy, MIN_BOSS, Neutral, Player }
    public enum ClanHierarchy { LEADER, MEMBER, NONE, OFFICER, Soldier }
    public enum CombatTextEasingBehaviorTypes { In, InOut }
    public enum CombatTextEasingTypes { Back, Bounce, Circular, Cubic, Elastic, Exponential, Linear, Quadratic, Quartic, Quintic, Sine }
    public enum CombatTextType { Combat_Log_You, CriticalDamage, Damage_Magic, Damage_Physical, Default, SimpleDamage, Status }
    public enum DailyQuestState { AVAILABLE, AVAILABLE_UPDATEABLE, COMPLETED, COMPLETED_UPDATEABLE, LOCKED }
    public enum DebugGearAction { DEBUG_GEAR_LEVEL_UP, DEBUG_GEAR_MAX_LEVEL, DEBUG_GEAR_REMOVE }
    public enum DebugHeroAction { DEBUG_HERO_AWAKE, DEBUG_HERO_LEVEL_UP, DEBUG_HERO_MAX_LEVEL, DEBUG_HERO_REMOVE_ALL, DEBUG_HERO_REMOVE_ONE, DEBUG_HERO_STAR_DOWN, DEBUG_HERO_STAR_UP, DEBUG_HERO_UNLOCK_ALL }
    /// <summary>The data's dungeon scenario ids are these values (levels.json: "1" DRAGON, "2" SPIDER).</summary>
    public enum DungeonScenario { Bull_Dark, DRAGON, SPIDER, BULL_DEMON_DARK, BULL_DEMON_FIRE, BULL_DEMON_GOLD, BULL_DEMON_LIGHT, BULL_DEMON_NATURE, BULL_DEMON_WATER, Bull_Fire, Bull_Light, Bull_Nature, Bull_Neutral, Bull_Water }
    // The screens count the elements from Fire (the default) to NEUTRAL in this order (filters, sandbox buttons).
    public enum Element { Count = -1, Fire, WATER, NATURE, LIGHT, DARK, NEUTRAL, ELEMENT_COUNT, None, ALL, DARKNESS, Earth, Hero, Holy, LUM, Shadow, TWILIGHT, Void, Wind, Zoo }
    public enum FriendRequestStatus { ALREADY_REQUESTED, ALREADY_SENT, CANNOT_ADD_MORE_FRIENDS, FAILED, FRIENDS_LIST_FULL, TOO_MANY_FRIENDS, TOO_MANY_REQUESTS_SENT }
    public enum GachaTab { Control, PERMANENT, Premium, RESOURCES }
    public enum GameMode { CHASE, COMBAT_TRAINING, CoopMatchmaking, CRYSTAL_DEFENCE, ESCORT_PRINCESS, GAME_MODE_TRAINING, GAUNTLET, GAUNTLET_KILLCOUNT, MOBA, Moba, ModeLondonEscape, MultiplayerMatchmaking, PREY, PRINCESS, RAID_MOBA, SAFE_ZONE, SINGLE_PLAYER_CAMPAIGN, TutorialPlay }
    public enum GearStatsType { Unknown, Attack, Defense, Health, Speed, CritChance, CriticalDamage, Accuracy, Resistance }
    public enum HeroVote { None, Bad, Neutral, Good }
    /// <summary>The level types, one name a mode (the name the data and string ids use); the adventure (SP_ADVENTURE) is the first: the solo modes' adventure tile is default(LevelType).</summary>
    public enum LevelType { SP_ADVENTURE, Arena, ArenaEvent, AsyncPVP, Boss, BOSS_FIGHT, BOSS_PVP, BossMemorial, CHALLENGE, ChampionEvent, Colosseum, CTF, DUEL_DEATHMATCH_MEDIUM, DUEL_DEATHMATCH_SMALL, Dungeon, DungeonBossOrTrial, DungeonChallenge, Foo, GroupPlay, Hunt, LEVEL_ARENA, LEVEL_WORLDMAP, LVL_TYPE_COOP, MOBA, MOBA_CAPTURE_POINT_SMALL, ONE_V_ONE, PVP, PVP_RANKING, Raid, Rivals, SinglePlayer, THREE_V_THREE, Tower, Trial, TW_SIEGE_MEDIUM, WEEKLY_RAID }
    public enum LoadingHintType { CHAMPION, NORMAL }
    public enum MOBAPingType { AreaAttack, AreaDefence, MapAssistance, PING_ATTACK_SERVER, PING_CLICK_ATTACK, PING_CLICK_DEFEND, PING_CLICK_RALLY, PING_DEFEND_SERVER, PING_HOVER_ATTACK, PING_HOVER_ATTACK_SERVER, PING_HOVER_DEFEND, Position }
    public enum MinimapIconType { AURA, BOSS_ENEMY, BOSS_NEUTRAL, CHAMPION, CREEP_BIG, CREEP_SMALL, MINIMAP_ICON_BUFFCAMP, MINIMAP_ICON_MINIBOSS, MINION, NEXUS, SCORPION, TOWER, TURRET, TypeCaptain, TypeChampion, TypeHuge, TypeJungle, TypeMinion, TypeShield, TypeTower }
    public enum MissionRedirection { Debug, DefeatScreen, Next, Replay, Unknown }
    public enum MorphemeMessage { ACTION, ACTION01, CHARACTER_ITEM_STANCE_4, EggShaking, EMOTE04, GiftOpening, HeroGachaEmote, HeroGachaIdle, IDLE, IntroIdle, MessageLostDiscovery }
    public enum OffscreenMarkerHealthDescription { InDanger, NotInDanger }
    public enum OffscreenMarkerType { Ally, Enemy }
    public enum QualityType { Balanced, QUALITY_HIGH, QUALITY_AMAZING }
    public enum RandomLootType { NORMAL, x10, x2, x3, x5 }
    public enum SocialConnectionSubtype { None, Artificial, SearchedByFedID }
    public enum SocialConnectionType { Friend, ReceivedRequest, SentRequest, Suggested }
    public enum TagType { Unrated }
    /// <summary>EASY is the UI's other name of the first difficulty (missions keep their dialogs there; the next scenario unlocks on it).</summary>
    public enum Difficulty { Normal, Epic, Legendary, ALL, ELITE, EXTREME, HARD, Hell, HEROIC, Legend, MEDIUM, VERY_HARD, EasyMode, EASY = Normal }
}
