/*
 * Names the strings the interface uses for currency categories and ids, energy ids, reward types
 * and ids, portrait file names, shop tab keys, a boss class name and the keys under which
 * interface state is cached. Every member is a compile-time constant except FAKE_HERO_IDS, which
 * is a static readonly array. Several groups repeat the same text. For example, "Hard" is at once
 * a currency category, a currency id and a reward id, so each copy must be edited separately.
 */
namespace UserInterface.Config
{
    /// <summary>
    /// These are const, so their values are copied into calling code at compile time. A changed
    /// value reaches other assemblies only after those assemblies are rebuilt.
    /// </summary>
    public class DataConstants
    {
        // Currency
        public const string CURRENCYCATEGORY_ESSENCE = "Essence";
        /// <summary>
        /// Gacha is the only category whose text matches no CURRENCYID_ value. Essence, Hard, Pvp,
        /// Soft, Social and RealMoney each equal a currency id string.
        /// </summary>
        public const string CURRENCYCATEGORY_GACHA = "Gacha";
        public const string CURRENCYCATEGORY_HARD = "Hard";
        public const string CURRENCYCATEGORY_PVP = "Pvp";
        public const string CURRENCYCATEGORY_SOFT = "Soft";
        public const string CURRENCYCATEGORY_SOCIAL = "Social";
        public const string CURRENCYCATEGORY_REALMONEY = "RealMoney";

        /// <summary>
        /// Every REWARDID_ stone and shard, plus Hard, Soft and Exp, repeats a string from this
        /// group. Editing a value here leaves its reward twin unchanged.
        /// </summary>
        public const string CURRENCYID_HARD = "Hard";
        public const string CURRENCYID_SOFT = "Soft";
        public const string CURRENCYID_SOCIAL = "Social";
        public const string CURRENCYID_EXP = "Exp";
        public const string CURRENCYID_ESSENCE = "Essence";
        public const string CURRENCYID_PVPCURRENCY = "Pvp";
        /// <summary>
        /// Unlike CURRENCYID_PVPCURRENCY's "Pvp", this value spells PVP in upper case and wraps it
        /// in other words.
        /// </summary>
        public const string CURRENCYID_PVPTROPHY = "AsyncPVPTrophy";
        public const string CURRENCYID_REALMONEY = "RealMoney";
        /// <summary>
        /// Summoning stones and their shards; each has a REWARDID_ constant with identical text.
        /// </summary>
        public const string CURRENCYID_SUMMON_COMMON = "SummoningStone";
        public const string CURRENCYID_SUMMON_RARE = "RareStone";
        public const string CURRENCYID_SUMMON_LEGENDARY = "LegendaryStone";
        public const string CURRENCYID_SUMMON_FIRE = "FireStone";
        public const string CURRENCYID_SUMMON_WATER = "WaterStone";
        public const string CURRENCYID_SUMMON_NATURE = "NatureStone";
        public const string CURRENCYID_SUMMON_LIGHTDARK = "LightDarkStone";
        public const string CURRENCYID_SUMMON_RARE_SHARD = "RareShard";
        public const string CURRENCYID_SUMMON_LIGHTDARK_SHARD = "LightDarkShard";
        public const string CURRENCYID_SUMMON_LEGENDARY_SHARD = "LegendaryShard";
        public const string CURRENCYID_HEALTH_POTION = "HealthPotion";
        public const string CURRENCYID_GUILD_BANK = "GuildBankMoney";
        public const string CURRENCYID_GUILD_CURRENCY = "GuildCurrency";

        /// <summary>
        /// static readonly fixes the array reference, but any code that can reach the array can
        /// still overwrite its 29 elements. Each entry is a base name, an element (fire, water or
        /// nature) and, in some entries, an _awk suffix.
        /// </summary>
        public static readonly string[] FAKE_HERO_IDS = new[]{
            "bountyhunter_fire",
            "dragonguard_nature_awk",
            "faerie_water_awk",
            "archergirl_water_awk",
            "dragonguard_fire_awk",
            "archergirl_fire_awk",
            "dryad_water",
            "archergirl_nature_awk",
            "boonsister_fire",
            "boonsister_nature",
            "dinorider_nature_awk",
            "faerie_fire_awk",
            "dinorider_fire_awk",
            "dinorider_water_awk",
            "faerie_nature_awk",
            "bountyhunter_water",
            "bountyhunter_nature",
            "candygirl_fire",
            "candygirl_water",
            "candygirl_nature",
            "dryad_nature",
            "skandengine_fire",
            "invoker_water_awk",
            "invoker_fire_awk",
            "symbiot_nature",
            "symbiot_water",
            "dryad_fire",
            "boonsister_water",
            "dragonguard_water_awk"};

        // Portraits
        public const string PORTRAIT_NOT_FOUND           = "portrait_default.png";
        /// <summary>
        /// Every portrait below shares one image file, different from the not-found default. All
        /// portrait values are bare file names with no folder part.
        /// </summary>
        public const string PORTRAIT_CUSTOMER_CARE   = "bossdragon_fire_awk.png";
        public const string PORTRAIT_DAILY_GIFT         = "bossdragon_fire_awk.png";
        public const string PORTRAIT_POINT_CUT           = "bossdragon_fire_awk.png";
        public const string PORTRAIT_SHOP                     = "bossdragon_fire_awk.png";
        public const string PORTRAIT_IXTAREX             = "bossdragon_fire_awk.png";

        // Energy
        public const string ENERGYCATEGORY_ENERGY       = "Energy";

        /// <summary>
        /// The scenario id has the same text as ENERGYCATEGORY_ENERGY and REWARDID_ENERGY. The PVP
        /// id matches REWARDID_ENERGYPVP.
        /// </summary>
        public const string ENERGYID_SCENARIO          = "Energy";
        public const string ENERGYID_PVP                       = "EnergyPVP";

        // Rewards
        public const string REWARDTYPE_CHAMPION = "HeroReward";
        /// <summary>
        /// Every reward type ends in Reward. The champion constants store Hero-based strings, and
        /// CHAMPION_SHARDS stores ShardReward.
        /// </summary>
        public const string REWARDTYPE_CHAMPIONEXP      = "HeroExpReward";
        public const string REWARDTYPE_CURRENCY           = "CurrencyReward";
        public const string REWARDTYPE_ENERGY              = "EnergyReward";
        public const string REWARDTYPE_GEAR                    = "GearReward";
        public const string REWARDTYPE_ROLLED_GEAR       = "RolledGearReward";
        public const string REWARDTYPE_PLAYER_EXP        = "ExpReward";
        /// <summary>
        /// Boost value is spelled XPBoostReward, with upper-case XP.
        /// </summary>
        public const string REWARDTYPE_PLAYER_EXP_BOOST  = "XPBoostReward";
        public const string REWARDTYPE_CHAMPION_SHARDS    = "ShardReward";

        /// <summary>
        /// Reward ids reuse currency and energy strings. For example, REWARDID_HEROXP is "Exp", the
        /// same text as CURRENCYID_EXP.
        /// </summary>
        public const string REWARDID_HARD        = "Hard";
        public const string REWARDID_SOFT              = "Soft";
        public const string REWARDID_ENERGY         = "Energy";
        public const string REWARDID_HEROXP          = "Exp";
        public const string REWARDID_ENERGYPVP = "EnergyPVP";
        public const string REWARDID_SUMMONING_STONE = "SummoningStone";
        public const string REWARDID_RARE_STONE = "RareStone";
        public const string REWARDID_LEGENDARY_STONE  = "LegendaryStone";
        public const string REWARDID_FIRE_STONE = "FireStone";
        public const string REWARDID_WATER_STONE = "WaterStone";
        public const string REWARDID_NATURE_STONE = "NatureStone";
        public const string REWARDID_LIGHTDARK_STONE  = "LightDarkStone";
        public const string REWARDID_RARE_SHARD = "RareShard";
        public const string REWARDID_LIGHTDARK_SHARD = "LightDarkShard";
        public const string REWARDID_LEGENDARY_SHARD  = "LegendaryShard";

        // Shop
        public const string SHOP_TAB_ADS          = "menu.shop_tab_ads";
        /// <summary>
        /// Each tab value is menu.shop_tab_ followed by the tab name, a dotted shape no other group
        /// here uses.
        /// </summary>
        public const string SHOP_TAB_BLACKMARKET = "menu.shop_tab_blackmarket";
        public const string SHOP_TAB_BUNDLES    = "menu.shop_tab_bundles";
        public const string SHOP_TAB_PVP              = "menu.shop_tab_pvp";
        public const string SHOP_TAB_REFILL        = "menu.shop_tab_refill";
        public const string SHOP_TAB_SPECIAL       = "menu.shop_tab_special";
        public const string SHOP_TAB_GUILD                    = "menu.shop_tab_guild";

        // Champion Class
        public const string CHAMPION_CLASS_BOSS = "Boss";

        /// <summary>
        /// Interface cache keys start with UI_. CACHE_KEY_LIVEOPS_REDIRECTION continues in lower
        /// case after that prefix.
        /// </summary>
        public const string CACHE_KEY_CURRENTLEVEL = "UI_CurrentLevel";
        public const string CACHE_KEY_HAD_ACTIONPHASE = "UI_HadActionPhase";
        public const string CACHE_KEY_IS_MOBA = "UI_IsMobaActionPhase";
        public const string CACHE_KEY_MOBA_INVITATION_ROOM_ID = "UI_MobaInvitationRoomId";
        public const string CACHE_KEY_IS_POST_ACTION_PHASE = "UI_IsPostActionPhase";
        public const string CACHE_KEY_ISFIRSTLOADING = "UI_IsFirstLoading";
        public const string CACHE_KEY_ISSPLASHPLAYING = "UI_IsSplashPlaying";
        public const string CACHE_KEY_LIVEOPS_REDIRECTION = "UI_liveOpsRedirection";
        /// <summary>
        /// One key per team side.
        /// </summary>
        public const string CACHE_KEY_MOBA_TEAM1 = "UI_MobaTeam1";
        public const string CACHE_KEY_MOBA_TEAM2 = "UI_MobaTeam2";
        public const string CACHE_KEY_NOT_FIRST_FOCUS = "UI_NotFirstFocus";
        public const string CACHE_KEY_NOTIFICATION_REDIRECTION = "UI_NotificationRedirection";

        /// <summary>
        /// Previous-selection keys: a scenario id with its difficulty, then dungeon boss, tower and
        /// mission ids.
        /// </summary>
        public const string CACHE_KEY_PREV_SCENARIO_ID = "UI_PrevScenarioId";
        public const string CACHE_KEY_PREV_SCENARIO_DIFFICULTY = "UI_PrevScenarioDifficulty";
        public const string CACHE_KEY_PREV_DUNGEON_BOSS_ID = "UI_PrevDungeonBossId";
        public const string CACHE_KEY_PREV_TOWER_ID = "UI_PrevTowerId";
        public const string CACHE_KEY_PREV_MISSION_ID = "UI_PrevMissionId";

        /// <summary>
        /// Redirection is split into three keys: target, detail and tab index.
        /// </summary>
        public const string CACHE_KEY_REDIRECTION = "UI_Redirection";
        public const string CACHE_KEY_REDIRECTION_DETAIL = "UI_RedirectionDetail";
        public const string CACHE_KEY_REDIRECTION_TAB_INDEX = "UI_RedirectionTabIndex";

        /// <summary>
        /// The keys from here on carry no UI_ prefix, so a search for UI_ keys misses these four.
        /// </summary>
        public const string CACHE_KEY_ONLINE_RELOAD_GAME_MODE = "ReloadGameModeType";
        public const string CACHE_KEY_HACKTUTORIALFAILSAFE_FIRSTLOGIN = "HackTutorialFailsafe_FirstLogin";
        public const string CACHE_KEY_DEBUGSPAWNER_PLAYER = "DebugSpawner_Player";
        public const string CACHE_KEY_DEBUGSPAWNER_ENEMY = "DebugSpawner_Enemy";
    }
}
