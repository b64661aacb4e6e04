/*
 * View ids as constant strings, each starting with menu_ or ui_. Related views share a base id and
 * add a suffix such as _opened, _result, _home or _tab_. Multiword parts are mostly camelCase, so
 * a value is not simply its constant name in lower case.
 */
namespace UserInterface.Config
{

    /// <summary>
    /// Specify IDs to assist overlays in querying their targets.
    /// </summary>
    public class ViewRegistry
    {
        public const string MENU_HUD = "menu_hud";
        public const string MENU_HUD_SKILLDETAIL = "menu_hud_skillDetail";
        /// <summary>
        /// Action ids extend menu_hud_action_. Auto mode has separate on and off ids rather than
        /// one id for both.
        /// </summary>
        public const string MENU_HUD_ACTION_SKILLCANCEL = "menu_hud_action_skillCancel";
        public const string MENU_HUD_ACTION_SWAP = "menu_hud_action_swap";
        public const string MENU_HUD_ACTION_AUTOMODE_ON = "menu_hud_action_automode_on";
        public const string MENU_HUD_ACTION_AUTOMODE_OFF = "menu_hud_action_automode_off";

        public const string MENU_ARENA = "menu_arena";

        public const string MENU_RIVALS = "menu_rivals";

        public const string MENU_MOBALOBBY = "menu_mobaLobby";

        public const string MENU_CHAMPIONINVENTORY = "menu_championInventory";
        /// <summary>
        /// Ends in an underscore, the shape of a prefix rather than a whole id.
        /// </summary>
        public const string MENU_CHAMPIONINVENTORY_TAB = "menu_championInventory_tab_";

        public const string MENU_COLLECTION_BOOK = "menu_collectionBook";

        public const string MENU_CHALLENGE = "menu_challenge";

        public const string MENU_GUIDE = "menu_guide";

        public const string MENU_GACHA = "menu_gacha";
        /// <summary>
        /// Four gacha ids share menu_gacha: the base plus opened, animation and result.
        /// </summary>
        public const string MENU_GACHA_OPENED = "menu_gacha_opened";
        public const string MENU_GACHA_ANIMATION = "menu_gacha_animation";
        public const string MENU_GACHA_RESULT = "menu_gacha_result";

        public const string MENU_HELP = "menu_help";
        public const string MENU_HINTS = "menu_hints";

        public const string MENU_CHANGENAME = "menu_changeName";

        public const string MENU_INBOX = "menu_inbox";

        public const string MENU_MAIN = "menu_main";

        /// <summary>
        /// The value is menu_mobaModeSelection, not menu_mobaModes.
        /// </summary>
        public const string MENU_MOBAMODES = "menu_mobaModeSelection";

        public const string MENU_SOLOMODES = "menu_soloModes";

        public const string MENU_POWERUP = "menu_powerUp";
        /// <summary>
        /// Power-up result and gear ids extend menu_powerUp with _result and _gear.
        /// </summary>
        public const string MENU_POWERUP_RESULT = "menu_powerUp_result";
        public const string MENU_POWERUP_GEAR = "menu_powerUp_gear";

        public const string MENU_SHOP = "menu_shop";

        public const string MENU_STARTERPACK = "menu_starterPack";

        public const string MENU_WORLDMAP = "menu_worldMap";
        /// <summary>
        /// Each _opened variant is its base id plus _opened, here and for boss dungeon and tower.
        /// </summary>
        public const string MENU_WORLDMAP_OPENED = "menu_worldMap_opened";

        public const string MENU_ADVENTURE = "menu_adventure";
        public const string MENU_ADVENTURE_POP_UP = "menu_adventure_pop_up";

        /// <summary>
        /// boss_dungeon is split by an underscore, unlike the camelCase used for other multiword
        /// ids.
        /// </summary>
        public const string MENU_BOSSDUNGEON = "menu_boss_dungeon";
        public const string MENU_BOSSDUNGEON_OPENED = "menu_boss_dungeon_opened";

        public const string MENU_TOWER = "menu_tower";
        /// <summary>
        /// Listed among tower ids, but its value has no tower part.
        /// </summary>
        public const string MENU_TEAMSELECTION = "menu_teamSelection";
        public const string MENU_TOWER_OPENED = "menu_tower_opened";

        public const string MENU_DEFEAT = "menu_defeat";
        public const string MENU_VICTORY = "menu_victory";
        public const string MENU_VICTORY_COMPLETE = "menu_victory_complete";

        /// <summary>
        /// The value sits under menu_victory_ even though the constant name has no VICTORY.
        /// </summary>
        public const string MENU_REWARD_POPUP = "menu_victory_rewardPopup";
        public const string MENU_GACHA_REWARD_POPUP = "menu_gacha_rewardPopup";

        public const string MENU_STAT_REPORT = "menu_stat_report";

        public const string MENU_GUILD = "menu_guild";
        /// <summary>
        /// Guild subviews share menu_guild_. The create and join ids are menu_createGuild and
        /// menu_joinGuild, so a menu_guild prefix match misses them.
        /// </summary>
        public const string MENU_GUILD_HOME = "menu_guild_home";
        public const string MENU_GUILD_MEMBERS = "menu_guild_members";
        public const string MENU_GUILD_STATS = "menu_guild_stats";
        public const string MENU_GUILD_RANKING = "menu_guild_ranking";
        public const string MENU_CREATE_GUILD = "menu_createGuild";
        public const string MENU_JOIN_GUILD = "menu_joinGuild";

        /// <summary>
        /// Alert, level-up and dialog views use the ui_ prefix instead of menu_.
        /// </summary>
        public const string UI_GENERICALERT = "ui_genericAlert";
        public const string UI_SYSTEMALERT = "ui_systemAlert";
        public const string UI_DEBUGALERT = "ui_debugAlert";
        public const string UI_LEVELUP = "ui_levelup";
        public const string UI_DIALOGS = "ui_dialogs";

        public const string UI_CONNECT_FACEBOOK = "ui_connect_facebook";
        public const string UI_CURRENCY_PREVIEW = "ui_currency_preview";
    }
}
