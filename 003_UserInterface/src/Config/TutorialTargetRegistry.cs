/*
 * Tutorial target ids, grouped by screen in regions. Values mostly follow screen_kind_element,
 * using btn for buttons, list for lists and listbtn for lists of buttons. The constant names are
 * usually the value in upper case, but several differ, so find targets by their value. One id sits
 * outside every region, and the last region holds ids with a cID_ prefix.
 */
namespace UserInterface.Config
{
    public class TutorialTargetRegistry
    {
        /// <summary>
        /// The only value with a tutorial_ prefix. It sits outside the screen regions rather than
        /// under one screen.
        /// </summary>
        public const string CLICK_ANYWHERE = "tutorial_click_anywhere";

        #region AdventureScreen
        public const string ADVENTURE_LIST_MISSION = "adventure_list_mission";
        #endregion AdventureScreen

        #region GachaScreen
        public const string GACHA_LIST_GACHA = "gacha_list_gacha";
        public const string GACHA_BTN_PURCHASE = "gacha_btn_purchase";
        /// <summary>
        /// A second purchase target, separate from GACHA_BTN_PURCHASE, so a step can point at
        /// either button.
        /// </summary>
        public const string GACHA_BTN_PURCHASE_SECOND = "gacha_btn_purchase_second";
        public const string GACHA_BTN_CLOSE = "gacha_btn_close";
        #endregion GachaScreen

        #region IngameIsland
        /// <summary>
        /// Five main buttons and one tab list, all under the main_ prefix.
        /// </summary>
        public const string MAIN_BTN_SHOP = "main_btn_shop";
        public const string MAIN_BTN_CHAMPIONS = "main_btn_champions";
        public const string MAIN_BTN_GACHA = "main_btn_gacha";
        public const string MAIN_BTN_SOLO = "main_btn_solo";
        public const string MAIN_BTN_CHALLENGE = "main_btn_challenge";
        public const string MAIN_LIST_TABS = "main_list_tabs";
        #endregion IngameIsland

        #region InGameModeSelectScreen
        /// <summary>
        /// Three solo mode targets, plus one arena target under a mobamodes_ prefix.
        /// </summary>
        public const string SOLOMODES_BTN_ADVENTURE = "solomodes_btn_adventure";
        public const string SOLOMODES_BTN_BOSS = "solomodes_btn_boss";
        public const string SOLOMODES_BTN_TRIAL = "solomodes_btn_trial";
        public const string MOBAMODES_BTN_ARENA = "mobamodes_btn_arena";
        #endregion InGameModeSelectScreen

        #region InGameStartScreen
        public const string DUNGEON_LIST_DUNGEON = "dungeon_list_dungeon";
        public const string DUNGEON_LIST_MISSION = "dungeon_list_mission";
        #endregion InGameStartScreen

        #region MenuArena
        public const string ARENA_LIST_OPPONENT = "arena_list_opponent";
        public const string ARENA_LIST_TABS = "arena_list_tabs";
        public const string ARENA_BTN_DEFENSE = "arena_btn_defense";
        #endregion MenuArena

        #region MenuChampionInventory
        /// <summary>
        /// Both values drop the stats part of the constant names, giving champion_btn_powerup and
        /// champion_btn_evolve.
        /// </summary>
        public const string CHAMPION_STATS_BTN_POWERUP = "champion_btn_powerup";
        public const string CHAMPION_STATS_BTN_EVOLVE = "champion_btn_evolve";

        /// <summary>
        /// Gear targets share champion_gear_, except the two power-up buttons, which split equipped
        /// gear from inventory gear under champion_equipped_gear_ and champion_inventory_gear_.
        /// </summary>
        public const string CHAMPION_GEAR_LIST_GEARINVENTORY = "champion_gear_list_gearinventory";
        public const string CHAMPION_GEAR_BTN_GEARTYPE = "champion_gear_btn_geartype";
        public const string CHAMPION_GEAR_LIST_GEARTYPE = "champion_gear_list_geartype";
        public const string CHAMPION_GEAR_BTN_EQUIP = "champion_gear_btn_equip";
        public const string CHAMPION_GEAR_LIST_GEARPIECE = "champion_gear_list_gearpiece";
        public const string CHAMPION_EQUIPPED_GEAR_BTN_POWERUP = "champion_equipped_gear_btn_powerup";
        public const string CHAMPION_INVENTORY_GEAR_BTN_POWERUP = "champion_inventory_gear_btn_powerup";

        /// <summary>
        /// Value repeats awaken: champion_awaken_btn_awaken.
        /// </summary>
        public const string CHAMPION_AWAKEN_BTN_AWAKEN = "champion_awaken_btn_awaken";

        /// <summary>
        /// Tab constants map to btn values, not tab values: CHAMPION_TAB_GEAR is champion_btn_gear.
        /// </summary>
        public const string CHAMPION_TAB_GEAR = "champion_btn_gear";
        public const string CHAMPION_TAB_STATS = "champion_btn_stats";
        public const string CHAMPION_TAB_AWAKEN = "champion_btn_awaken";
        public const string CHAMPION_LIST_CHAMPION = "champion_list_champion";
        public const string CHAMPION_BTN_COLLECTION = "champion_btn_collection";
        #endregion MenuChampionInventory

        #region MenuDefeat
        /// <summary>
        /// Two defeat buttons, one for a link and one for the main menu.
        /// </summary>
        public const string DEFEAT_BTN_LINK = "defeat_btn_link";
        public const string DEFEAT_BTN_MAIN = "defeat_btn_main";
        #endregion

        #region MenuFreemiumBar
        /// <summary>
        /// Back and home targets on the freemium bar.
        /// </summary>
        public const string FREEMIUM_BTN_BACK = "freemium_btn_back";
        public const string FREEMIUM_BTN_HOME = "freemium_btn_home";
        #endregion MenuFreemiumBar

        #region MenuGearPowerUp
        /// <summary>
        /// Values here use camelCase after the underscore split (gearPowerUp, powerUp), unlike the
        /// lower-case values in most regions.
        /// </summary>
        public const string GEARPOWERUP_LIST_GEAR = "gearPowerUp_list_gear";
        public const string GEARPOWERUP_BTN_POWERUP = "gearPowerUp_btn_powerUp";
        #endregion MenuGearPowerUp

        #region MenuGuild
        public const string GUILD_BTN_CHECKIN = "guild_btn_checkin";
        /// <summary>
        /// sendGift is camelCase inside the value.
        /// </summary>
        public const string GUILD_BTN_SENDGIFT = "guild_btn_sendGift";
        public const string GUILD_LIST_TABS = "guild_list_tabs";
        /// <summary>
        /// Two join targets, one for the menu entry and one for the button itself, told apart only
        /// by the _menu ending.
        /// </summary>
        public const string GUILD_JOIN_BUTTON_MENU = "guild_join_button_menu";
        public const string GUILD_JOIN_BUTTON = "guild_join_button";
        #endregion MenuGuild

        #region MenuInbox
        /// <summary>
        /// This region holds a single rivals_ target.
        /// </summary>
        public const string RIVALS_LIST_RIVALS = "rivals_list_rivals";
        #endregion MenuInbox

        #region MenuSocial
        /// <summary>
        /// One tab list for the social screen.
        /// </summary>
        public const string SOCIAL_LIST_TABS = "social_list_tabs";
        #endregion MenuSocial

        #region MenuTalentSelection
        /// <summary>
        /// The region is named for talent selection, but every value starts with teamselection_.
        /// </summary>
        public const string TEAMSELECTION_BTN_BATTLE = "teamselection_btn_battle";
        public const string TEAMSELECTION_LIST_CHAMPIONS = "teamselection_list_champions";
        public const string TEAMSELECTION_LIST_FRIENDS = "teamselection_list_friends";
        public const string TEAMSELECTION_LIST_TEAM = "teamselection_list_team";
        public const string TEAMSELECTION_BTN_HELP = "teamselection_btn_help";
        public const string TEAMSELECTION_BTN_FRIEND = "teamselection_btn_friend";
        #endregion MenuTalentSelection

        #region MenuTower
        /// <summary>
        /// Tower and world map share a scenario, mission and difficulty pattern; only the world map
        /// adds a battle button.
        /// </summary>
        public const string TOWER_LIST_SCENARIO = "tower_list_scenario";
        public const string TOWER_LIST_MISSION = "tower_list_mission";
        public const string TOWER_BTN_DIFFICULTY = "tower_btn_difficulty";
        #endregion MenuTower

        #region MenuTutorialHintView
        public const string HELP_BTN_CLOSE = "help_btn_close";
        #endregion MenuTutorialHintView

        #region MenuWorldMap
        /// <summary>
        /// World map list values use listbtn, while the constant names say LIST.
        /// </summary>
        public const string WORLDMAP_LIST_SCENARIO = "worldmap_listbtn_scenario";
        public const string WORLDMAP_LIST_MISSION = "worldmap_listbtn_mission";
        public const string WORLDMAP_BTN_DIFFICULTY = "worldmap_btn_difficulty";
        public const string WORLDMAP_BTN_BATTLE = "worldmap_btn_battle";
        #endregion MenuWorldMap

        #region UIChallenge
        /// <summary>
        /// Quest values drop the quest part: CHALLENGE_LIST_QUEST_START is challenge_listbtn_start.
        /// </summary>
        public const string CHALLENGE_LIST_QUEST_START = "challenge_listbtn_start";
        public const string CHALLENGE_LIST_QUEST_CLAIM = "challenge_listbtn_claim";
        public const string CHALLENGE_LIST_TABS = "challenge_list_tabs";
        #endregion UIChallenge

        #region UIChampionStatsTab
        /// <summary>
        /// Both values start with powerup_, distinct from the champion_btn_powerup value above.
        /// </summary>
        public const string POWERUP_LIST_CHAMPIONS = "powerup_list_champions";
        public const string POWERUP_BTN_POWERUP = "powerup_btn_powerup";
        #endregion UIChampionStatsTab

        #region UIGenericAlert
        /// <summary>
        /// genericAlert is camelCase inside the value.
        /// </summary>
        public const string GENERICALERT_BTN_CONFIRM = "genericAlert_btn_confirm";
        #endregion UIGenericAlert

        #region UIShop
        public const string SHOP_LIST_TAB = "shop_list_tab";
        /// <summary>
        /// One tab list and one purchase button for the shop.
        /// </summary>
        public const string SHOP_BTN_PURCHASE = "shop_btn_purchase";
        #endregion UIShop

        #region PostGameReport
        /// <summary>
        /// Victory screen targets for the main menu and the report.
        /// </summary>
        public const string VICTORY_BTN_MAINMENU = "victory_btn_mainmenu";
        public const string VICTORY_BTN_REPORT = "victory_btn_report";
        #endregion PostGameReport

        #region Tutorial HUD Elements
        /// <summary>
        /// Twelve HUD targets: move, attack, three numbered skill buttons, pause, tactical, auto
        /// mode (value autoMode), slow, a champion list, chat and potion.
        /// </summary>
        public const string HUD_BTN_MOVE = "hud_btn_move";
        public const string HUD_BTN_ATTACK = "hud_btn_attack";
        public const string HUD_BTN_SKILL1 = "hud_btn_skill1";
        public const string HUD_BTN_SKILL2 = "hud_btn_skill2";
        public const string HUD_BTN_SKILL3 = "hud_btn_skill3";
        public const string HUD_BTN_PAUSE = "hud_btn_pause";
        public const string HUD_BTN_TACTICAL = "hud_btn_tactical";
        public const string HUD_BTN_AUTOMODE = "hud_btn_autoMode";
        public const string HUD_BTN_SLOW = "hud_btn_slow";
        public const string HUD_LIST_CHAMPION = "hud_list_champion";
        public const string HUD_BTN_CHAT = "hud_btn_chat";
        public const string HUD_BTN_POTION = "hud_btn_potion";
        #endregion Tutorial HUD Elements

        #region UserSelectableTutorialTargets
        /// <summary>
        /// Values start with cID_, the only prefix here that mixes case. MISSING_GEAR_SET maps to
        /// gearset, without the inner underscore.
        /// </summary>
        public const string CID_CHAMPION_GEAR_EMPTY_SLOT = "cID_champion_gear_empty_slot";
        public const string CID_CHAMPION_GEAR_EMPTY_SLOT_WITH_GEAR = "cID_champion_gear_empty_slot_with_gear";
        public const string CID_CHAMPION_GEAR_LOWEST_UPGRADE = "cID_champion_gear_lowest_upgrade";
        public const string CID_CHAMPION_GEAR_MISSING_GEAR_SET = "cID_champion_gear_missing_gearset";
        /// <summary>
        /// The only cID_ target outside the champion gear screen.
        /// </summary>
        public const string CID_DUNGEON_LIST_PRESET = "cID_dungeon_list_preset";
        #endregion UserSelectableTutorialTargets
    }
}
