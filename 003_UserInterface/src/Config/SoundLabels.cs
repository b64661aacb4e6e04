
/*
 * Sound label strings for the interface, grouped by prefix. Snapshot names are upper case, music
 * labels start with m_ and effect labels start with sfx_, plus one bare label and a few kept under
 * DEPRECATED_ names. The class has no access modifier, so as a top-level type it is internal: only
 * code in the same assembly can use these labels.
 */
namespace UserInterface.Config
{
    class SoundLabels
    {
        /// <summary>
        /// Snapshot values are upper-case words joined by underscores, unlike the lower-case music
        /// and effect labels.
        /// </summary>
        public const string SNAPSHOT_MAINMENU = "MAIN_MENU_DEFAULT";
        public const string SNAPSHOT_SOCIALHUB = "SOCIALHUB_NAVIGATION";
        public const string SNAPSHOT_PAUSEMENU = "PAUSE_MENU";
        public const string SNAPSHOT_END_GAME = "MENU_END_GAME";
        public const string SNAPSHOT_REWARDS = "REWARDS";

        /// <summary>
        /// The hub constant plays a label named for the main menu hub, so trace usage by value as
        /// well as by constant name.
        /// </summary>
        public const string MUSIC_SOCIALHUB                     = "m_mainmenu_hub";
        public const string MUSIC_MOBA                          = "m_menu_pvp";
        public const string MUSIC_VICTORY                       = "m_ui_victory";
        public const string MUSIC_DEFEAT                        = "m_ui_defeat";
        public const string MUSIC_GACHA                         = "m_ui_gacha";

        public const string MUSIC_MAINMENU_SPLASH = "m_mainmenu_splash";

        public const string MUSIC_MOBA_CHARACTER_SELECT = "m_ui_moba_character_select";
        public const string MUSIC_MOBA_WIN                      = "m_ui_moba_match_win";
        public const string MUSIC_MOBA_LOSE                     = "m_ui_moba_match_lose";
        /// <summary>
        /// Tower and core results come in pairs. Losing a structure on the player's team maps to a
        /// label ending in _negative; the enemy team losing one maps to _positive. The core
        /// constants point at labels that say inhibitor.
        /// </summary>
        public const string MUSIC_MOBA_PLAYER_TEAM_TOWER_DESTROYED = "m_ui_moba_tower_destroyed_negative";
        public const string MUSIC_MOBA_ENEMY_TEAM_TOWER_DESTROYED = "m_ui_moba_tower_destroyed_positive";
        public const string MUSIC_MOBA_PLAYER_TEAM_CORE_DESTROYED = "m_ui_moba_inhibitor_destroyed_negative";
        public const string MUSIC_MOBA_ENEMY_TEAM_CORE_DESTROYED = "m_ui_moba_inhibitor_destroyed_positive";

        public const string MUSIC_VS_SINGLEPLAYER               = "m_ui_vs_singleplayer_stinger";
        public const string MUSIC_ADVENTURE                     = "m_ui_adventure_mode";
        public const string MUSIC_DIALOG_DEBRIEF = "m_dialog_debrief1";
        public const string MUSIC_VICTORY_ENCOUNTER             = "m_cin_victory_anim";
        public const string MUSIC_CREDITS = "m_credits";

        /// <summary>
        /// SFX_CONFIRM here and SFX_GENERAL_CONFIRM further down hold two distinct labels.
        /// </summary>
        public const string SFX_BACK = "sfx_ui_back";
        public const string SFX_CONFIRM = "sfx_ui_confirm";
        public const string SFX_PURCHASE = "sfx_ui_button_purchase";
        public const string SFX_SPECIAL_ACTION = "sfx_ui_button_special";    

        public const string SFX_MOVE = "sfx_ui_move";
        public const string SFX_ITEM_SELECT = "sfx_ui_item_select";
        public const string SFX_ITEM_DESELECT = "sfx_ui_item_deselect";

        public const string SFX_SLAB_EXTENDED = "sfx_ui_slab_extended";
        public const string SFX_SLAB_REDUCED = "sfx_ui_slab_reduced";

        public const string SFX_GENERIC_FRAME = "sfx_ui_generic_frame";
        /// <summary>
        /// Hyphens in labels such as pop-up, gear-upgrade, level-up and gain-star are part of the
        /// text and must be copied exactly.
        /// </summary>
        public const string SFX_GENERIC_POPUP = "sfx_ui_pop-up_opening";
        public const string SFX_GENERIC_TAB = "sfx_ui_tabs";

        public const string SFX_UI_REWARDS_ANIM = "sfx_ui_rewards_anim";
        /// <summary>
        /// The label keeps XP in upper case inside otherwise lower-case text.
        /// </summary>
        public const string SFX_XP_INCREASE = "sfx_ui_hero_XP_increase";

        public const string SFX_BATTLE_START = "sfx_ui_battle_start";
        public const string SFX_BATTLE = "sfx_ui_battle";
        public const string SFX_HUD_OBJECTIVE             = "sfx_ui_gameplay_objective";
        public const string SFX_HUD_OBJECTIVE_FAIL        = "sfx_ui_gameplay_objective_fail";

        public const string SFX_GENERAL_CONFIRM = "sfx_ui_general_button_confirm";

        public const string SFX_GEAR_EQUIP = "sfx_ui_gear_equip";
        public const string SFX_GEAR_REMOVE = "sfx_ui_gear_remove";
        /// <summary>
        /// Gear power-up has a loop label plus three outcome labels: success, fail and BR-up.
        /// </summary>
        public const string SFX_GEAR_POWERUP_LOOP               = "sfx_ui_gear-upgrade_loop";
        public const string SFX_GEAR_POWERUP_SUCCESS            = "sfx_ui_gear-upgrade_success";
        public const string SFX_GEAR_POWERUP_FAIL               = "sfx_ui_gear-upgrade_fail";
        public const string SFX_GEAR_POWERUP_BR_UP              = "sfx_ui_gear-upgrade_BR-up";
        public const string SFX_HEALTH_POTION_USE               = "sfx_potion_use";

        public const string SFX_MISSION_COMPLETE = "sfx_ui_mission_completed";
        /// <summary>
        /// One tap label per social hub destination. Each value drops socialhub and uses
        /// sfx_ui_tap_ plus the destination.
        /// </summary>
        public const string SFX_SOCIALHUB_MISSION_TAP = "sfx_ui_tap_missions";
        public const string SFX_SOCIALHUB_ADVENTURE_TAP = "sfx_ui_tap_adventure";
        public const string SFX_SOCIALHUB_BATTLEFIELD_TAP = "sfx_ui_tap_battlefield";
        public const string SFX_SOCIALHUB_BLITZ_TAP = "sfx_ui_tap_blitz";
        public const string SFX_SOCIALHUB_BOSSRAIDS_TAP = "sfx_ui_tap_boss_raids";
        public const string SFX_SOCIALHUB_CHAMPIONS_TAP = "sfx_ui_tap_champions";
        public const string SFX_SOCIALHUB_SHOP_TAP = "sfx_ui_tap_shop";
        public const string SFX_SOCIALHUB_SUMMON_TAP = "sfx_ui_tap_summons";
        public const string SFX_SELECT_SCENARIO = "sfx_ui_change_map";
        public const string SFX_SELECT_MODE = "sfx_ui_game_mode_select";
        public const string SFX_SKILL_RELOADED = "sfx_ui_skill_reloaded";

        public const string SFX_LEVELUP_PLAYER                  = "sfx_ui_level-up_splash";
        public const string SFX_LEVELUP_CHAMPION                = "sfx_ui_hero_level_up";
        public const string SFX_LEVELUP_SKILL                   = "sfx_ui_skill_level_increased";

        public const string SFX_CLAIM_REWARD                    = "sfx_ui_button_claim_reward";
        public const string SFX_CHAMPION_ASCENDING              = "sfx_ui_hero_ascending";
        public const string SFX_ADD_STAR                        = "sfx_ui_gain-star";
        public const string SFX_DANGER                          = "sfx_hero_danger_loop";

        /// <summary>
        /// Three gacha animation labels, numbered 1 to 3.
        /// </summary>
        public const string SFX_GACHA_ANIM_STEP1                = "sfx_gacha_anim_step_1";
        public const string SFX_GACHA_ANIM_STEP2                = "sfx_gacha_anim_step_2";
        public const string SFX_GACHA_ANIM_STEP3                = "sfx_gacha_anim_step_3";

        public const string SFX_CHAMPION_PROMOTE                = "m_ui_champion_promote";

        public const string SFX_VICTORY_WING                    = "sfx_ui_victory_wings";
        public const string SFX_TEXT_SCROLL                     = "sfx_ui_text_scroll";

        public const string SFX_USER_JOINED                     = "sfx_ui_online_player_connect";
        public const string SFX_MATCH_FOUND                     = "sfx_ui_match_found";

        public const string SFX_MOBA_COUNTDOWN                  = "sfx_moba_preparing_countdown";
        /// <summary>
        /// Three numbered reload labels, the same count as the HUD skill buttons in
        /// TutorialTargetRegistry.
        /// </summary>
        public const string SFX_MOBA_SKILL_RELOADED_1           = "sfx_moba_reloaded_skill_1";
        public const string SFX_MOBA_SKILL_RELOADED_2           = "sfx_moba_reloaded_skill_2";
        public const string SFX_MOBA_SKILL_RELOADED_3           = "sfx_moba_reloaded_skill_3";
        public const string SFX_MOBA_SCORING_ALLY               = "sfx_moba_scoring_ally";
        public const string SFX_MOBA_SCORING_ENEMY              = "sfx_moba_scoring_ennemy";
        public const string SFX_MOBA_BOSS_KILLED = "sfx_moba_boss_killed";

        /// <summary>
        /// Five ping labels. The button and minimap constants both point at values starting with
        /// sfx_ui_ping_minimap, differing only by the _select ending.
        /// </summary>
        public const string SFX_MOBA_PING_ATTACK = "sfx_ui_ping_attack";
        public const string SFX_MOBA_PING_DEFEND = "sfx_ui_ping_defend";
        public const string SFX_MOBA_PING_GROUP_UP = "sfx_ui_ping_group_up";
        public const string SFX_MOBA_PING_BUTTON = "sfx_ui_ping_minimap";
        public const string SFX_MOBA_PING_MINIMAP = "sfx_ui_ping_minimap_select";

        /// <summary>
        /// RV_MENU holds the bare word menu, with neither the m_ nor the sfx_ prefix.
        /// </summary>
        public const string RV_MENU                             = "menu";
        /// <summary>
        /// DEPRECATED_ constants are still public and usable.
        /// </summary>
        public const string DEPRECATED_SFX_SELECT_CHAMPION      = "sfx_ui_select_hero";
        /// <summary>
        /// Holds the same string as SFX_BATTLE_START, so both constants resolve to one label.
        /// </summary>
        public const string DEPRECATED_SFX_START_BATTLE      = "sfx_ui_battle_start";
        /// <summary>
        /// Shares the m_mainmenu_ start with MUSIC_MAINMENU_SPLASH and differs only in the last
        /// word.
        /// </summary>
        public const string DEPRECATED_MUSIC_MAINMENU = "m_mainmenu_solo";
    }
}
