/*
 * Gives the MOBA in-game HUD's image paths as public static strings, each relative to an asset
 * root that is not set here and of the form "menuHUDmoba/<field name>.png". The strings are
 * literals and are not built from the field names. Renaming a field therefore leaves its path
 * unchanged, and renaming an image means editing the matching string by hand. The fields are
 * static and not readonly, so each read returns whatever the field holds at that moment.
 */
namespace UserInterface.Assets
{
    /// <summary>
    /// Has only static fields and no methods, so callers read members off the type; for example,
    /// menuHUDmoba.hudmoba_icon_ping yields "menuHUDmoba/hudmoba_icon_ping.png".
    /// </summary>
    public class menuHUDmoba
    {
        /// <summary>
        /// Background images share the "hudmoba_bg_" prefix, one per HUD area, and portraits is the
        /// only area with a separate enemy variant.
        /// </summary>
        public static string hudmoba_bg_commands = "menuHUDmoba/hudmoba_bg_commands.png";
        public static string hudmoba_bg_minimap = "menuHUDmoba/hudmoba_bg_minimap.png";
        public static string hudmoba_bg_playerStats = "menuHUDmoba/hudmoba_bg_playerStats.png";
        public static string hudmoba_bg_portraits = "menuHUDmoba/hudmoba_bg_portraits.png";
        public static string hudmoba_bg_portraits_enemy = "menuHUDmoba/hudmoba_bg_portraits_enemy.png";
        public static string hudmoba_bg_score = "menuHUDmoba/hudmoba_bg_score.png";
        public static string hudmoba_bg_settings = "menuHUDmoba/hudmoba_bg_settings.png";
        /// <summary>
        /// The three "hudmoba_btn_" entries are button images; the ping button has a matching icon
        /// further down in hudmoba_icon_ping.
        /// </summary>
        public static string hudmoba_btn_ping = "menuHUDmoba/hudmoba_btn_ping.png";
        public static string hudmoba_btn_shop = "menuHUDmoba/hudmoba_btn_shop.png";
        public static string hudmoba_btn_statsPanel = "menuHUDmoba/hudmoba_btn_statsPanel.png";
        public static string hudmoba_frame_portrait = "menuHUDmoba/hudmoba_frame_portrait.png";
        /// <summary>
        /// Kill glows come in blue and red pairs, both as a background (glowBG) and as a plain
        /// glow, next to one generic glow background; choosing the colour is left to callers.
        /// </summary>
        public static string hudmoba_glowBG_generic = "menuHUDmoba/hudmoba_glowBG_generic.png";
        public static string hudmoba_glowBG_kill_blue = "menuHUDmoba/hudmoba_glowBG_kill_blue.png";
        public static string hudmoba_glowBG_kill_red = "menuHUDmoba/hudmoba_glowBG_kill_red.png";
        public static string hudmoba_glow_kill_blue = "menuHUDmoba/hudmoba_glow_kill_blue.png";
        public static string hudmoba_glow_kill_red = "menuHUDmoba/hudmoba_glow_kill_red.png";
        /// <summary>
        /// Health bar fills exist in green, yellow and red, and the XP frame has an empty and a
        /// full image plus a second empty image under the "02" suffix.
        /// </summary>
        public static string hudmoba_hpBar_green = "menuHUDmoba/hudmoba_hpBar_green.png";
        public static string hudmoba_hpBar_red = "menuHUDmoba/hudmoba_hpBar_red.png";
        public static string hudmoba_hpBar_xpFrame_empty = "menuHUDmoba/hudmoba_hpBar_xpFrame_empty.png";
        public static string hudmoba_hpBar_xpFrame_empty02 = "menuHUDmoba/hudmoba_hpBar_xpFrame_empty02.png";
        public static string hudmoba_hpBar_xpFrame_full = "menuHUDmoba/hudmoba_hpBar_xpFrame_full.png";
        public static string hudmoba_hpBar_yellow = "menuHUDmoba/hudmoba_hpBar_yellow.png";
        /// <summary>
        /// One action can map to up to three files: the stand-alone attack, defend and rally icons,
        /// the "commands_" set (which adds chat), and the minimap ping icons for attack, defend,
        /// rally and target.
        /// </summary>
        public static string hudmoba_icon_attack = "menuHUDmoba/hudmoba_icon_attack.png";
        public static string hudmoba_icon_commands_attack = "menuHUDmoba/hudmoba_icon_commands_attack.png";
        public static string hudmoba_icon_commands_chat = "menuHUDmoba/hudmoba_icon_commands_chat.png";
        public static string hudmoba_icon_commands_defend = "menuHUDmoba/hudmoba_icon_commands_defend.png";
        public static string hudmoba_icon_commands_rally = "menuHUDmoba/hudmoba_icon_commands_rally.png";
        public static string hudmoba_icon_defend = "menuHUDmoba/hudmoba_icon_defend.png";
        /// <summary>
        /// Kill icons repeat the blue and red pairing used by the glow images above.
        /// </summary>
        public static string hudmoba_icon_kill_blue = "menuHUDmoba/hudmoba_icon_kill_blue.png";
        public static string hudmoba_icon_kill_red = "menuHUDmoba/hudmoba_icon_kill_red.png";
        /// <summary>
        /// Minimap markers split by side into ally and enemy, and towers and the nexus add an
        /// "empty" variant. Boss and miniboss each have a "_grey" variant, and camps come as
        /// buffcamp and neutralcamp.
        /// </summary>
        public static string hudmoba_icon_minimap_ally = "menuHUDmoba/hudmoba_icon_minimap_ally.png";
        public static string hudmoba_icon_minimap_boss = "menuHUDmoba/hudmoba_icon_minimap_boss.png";
        public static string hudmoba_icon_minimap_boss_grey = "menuHUDmoba/hudmoba_icon_minimap_boss_grey.png";
        public static string hudmoba_icon_minimap_buffcamp = "menuHUDmoba/hudmoba_icon_minimap_buffcamp.png";
        public static string hudmoba_icon_minimap_enemy = "menuHUDmoba/hudmoba_icon_minimap_enemy.png";
        public static string hudmoba_icon_minimap_miniboss = "menuHUDmoba/hudmoba_icon_minimap_miniboss.png";
        public static string hudmoba_icon_minimap_miniboss_grey = "menuHUDmoba/hudmoba_icon_minimap_miniboss_grey.png";
        public static string hudmoba_icon_minimap_neutralcamp = "menuHUDmoba/hudmoba_icon_minimap_neutralcamp.png";
        public static string hudmoba_icon_minimap_nexus_ally = "menuHUDmoba/hudmoba_icon_minimap_nexus_ally.png";
        public static string hudmoba_icon_minimap_nexus_empty = "menuHUDmoba/hudmoba_icon_minimap_nexus_empty.png";
        public static string hudmoba_icon_minimap_nexus_enemy = "menuHUDmoba/hudmoba_icon_minimap_nexus_enemy.png";
        public static string hudmoba_icon_minimap_ping_attack = "menuHUDmoba/hudmoba_icon_minimap_ping_attack.png";
        public static string hudmoba_icon_minimap_ping_defend = "menuHUDmoba/hudmoba_icon_minimap_ping_defend.png";
        public static string hudmoba_icon_minimap_ping_rally = "menuHUDmoba/hudmoba_icon_minimap_ping_rally.png";
        public static string hudmoba_icon_minimap_ping_target = "menuHUDmoba/hudmoba_icon_minimap_ping_target.png";
        /// <summary>
        /// Portraits and their arrows each come in ally, enemy and player versions, so the local
        /// player has images separate from allies.
        /// </summary>
        public static string hudmoba_icon_minimap_portrait_ally = "menuHUDmoba/hudmoba_icon_minimap_portrait_ally.png";
        public static string hudmoba_icon_minimap_portrait_arrow_ally = "menuHUDmoba/hudmoba_icon_minimap_portrait_arrow_ally.png";
        public static string hudmoba_icon_minimap_portrait_arrow_enemy = "menuHUDmoba/hudmoba_icon_minimap_portrait_arrow_enemy.png";
        public static string hudmoba_icon_minimap_portrait_arrow_player = "menuHUDmoba/hudmoba_icon_minimap_portrait_arrow_player.png";
        public static string hudmoba_icon_minimap_portrait_enemy = "menuHUDmoba/hudmoba_icon_minimap_portrait_enemy.png";
        public static string hudmoba_icon_minimap_portrait_player = "menuHUDmoba/hudmoba_icon_minimap_portrait_player.png";
        public static string hudmoba_icon_minimap_tower_ally = "menuHUDmoba/hudmoba_icon_minimap_tower_ally.png";
        public static string hudmoba_icon_minimap_tower_empty = "menuHUDmoba/hudmoba_icon_minimap_tower_empty.png";
        public static string hudmoba_icon_minimap_tower_enemy = "menuHUDmoba/hudmoba_icon_minimap_tower_enemy.png";
        public static string hudmoba_icon_ping = "menuHUDmoba/hudmoba_icon_ping.png";
        /// <summary>
        /// These kills, deaths and assists icons belong to the HUD stats panel; menuMoba holds its
        /// own set for the result screen.
        /// </summary>
        public static string hudmoba_icon_playerStats_assists = "menuHUDmoba/hudmoba_icon_playerStats_assists.png";
        public static string hudmoba_icon_playerStats_deaths = "menuHUDmoba/hudmoba_icon_playerStats_deaths.png";
        public static string hudmoba_icon_playerStats_kills = "menuHUDmoba/hudmoba_icon_playerStats_kills.png";
        public static string hudmoba_icon_rally = "menuHUDmoba/hudmoba_icon_rally.png";
        /// <summary>
        /// Latency has green, yellow and red icons; no threshold for picking one is kept here.
        /// </summary>
        public static string hudmoba_icon_settings_latency_green = "menuHUDmoba/hudmoba_icon_settings_latency_green.png";
        public static string hudmoba_icon_settings_latency_red = "menuHUDmoba/hudmoba_icon_settings_latency_red.png";
        public static string hudmoba_icon_settings_latency_yellow = "menuHUDmoba/hudmoba_icon_settings_latency_yellow.png";
        public static string hudmoba_icon_settings_microphone = "menuHUDmoba/hudmoba_icon_settings_microphone.png";
        public static string hudmoba_icon_settings_options = "menuHUDmoba/hudmoba_icon_settings_options.png";
        public static string hudmoba_icon_settings_sounds = "menuHUDmoba/hudmoba_icon_settings_sounds.png";
        public static string hudmoba_icon_shopCurrency = "menuHUDmoba/hudmoba_icon_shopCurrency.png";
        public static string hudmoba_icon_target = "menuHUDmoba/hudmoba_icon_target.png";
    }
}
