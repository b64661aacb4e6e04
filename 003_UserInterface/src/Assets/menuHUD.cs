/*
 * Supplies the in-battle HUD image paths as static string fields, each a relative .png path under
 * the menuHUD folder. It is the second-largest list in these asset classes, grouped by name
 * prefix: life and boss bars, chase indicators, damage indicators, drag zones, skill bars,
 * tactical mode and more. Many entries are state variants of one element, such as empty/full,
 * off/on, colour or numbered suffixes, and the caller picks the string that fits the current
 * state. The class keeps no state, does no loading and applies no mapping from game values to
 * paths.
 */
namespace UserInterface.Assets
{
    public class menuHUD
    {
        /// <summary>
        /// These two names do not start with hud_, yet their paths still sit in the menuHUD folder,
        /// as the string prefix shows.
        /// </summary>
        public static string dummy_toon = "menuHUD/dummy_toon.png";
        public static string fx_hud_arrow = "menuHUD/fx_hud_arrow.png";
        public static string hud_attack_VFX = "menuHUD/hud_attack_VFX.png";
        /// <summary>
        /// The automod pair differs only in its _off/_on suffix, so toggling means switching
        /// between two strings.
        /// </summary>
        public static string hud_automod_off = "menuHUD/hud_automod_off.png";
        public static string hud_automod_on = "menuHUD/hud_automod_on.png";
        /// <summary>
        /// The small life bar comes in two empty files and four fill colours. Nothing here maps a
        /// health value to a colour.
        /// </summary>
        public static string hud_bar_life_empty01 = "menuHUD/hud_bar_life_empty01.png";
        public static string hud_bar_life_empty02 = "menuHUD/hud_bar_life_empty02.png";
        public static string hud_bar_life_green = "menuHUD/hud_bar_life_green.png";
        public static string hud_bar_life_red = "menuHUD/hud_bar_life_red.png";
        public static string hud_bar_life_special = "menuHUD/hud_bar_life_special.png";
        public static string hud_bar_life_yellow = "menuHUD/hud_bar_life_yellow.png";
        /// <summary>
        /// The boss bar is a frame plus full, progress and shield fills, each its own file.
        /// </summary>
        public static string hud_boss_healthBarFrame = "menuHUD/hud_boss_healthBarFrame.png";
        public static string hud_boss_lifeBar_full = "menuHUD/hud_boss_lifeBar_full.png";
        public static string hud_boss_lifeBar_progress = "menuHUD/hud_boss_lifeBar_progress.png";
        public static string hud_boss_lifeBar_shield = "menuHUD/hud_boss_lifeBar_shield.png";
        /// <summary>
        /// The cancel image exists in grey and red versions, as two distinct paths.
        /// </summary>
        public static string hud_cancel_grey = "menuHUD/hud_cancel_grey.png";
        public static string hud_cancel_red = "menuHUD/hud_cancel_red.png";
        /// <summary>
        /// Field and path both spell chanelingBar as written. It is the path string, not the field
        /// name, that decides which file is named.
        /// </summary>
        public static string hud_chanelingBar_empty = "menuHUD/hud_chanelingBar_empty.png";
        public static string hud_chanelingBar_full = "menuHUD/hud_chanelingBar_full.png";
        /// <summary>
        /// The chase bar has empty, full and progress layers as separate images.
        /// </summary>
        public static string hud_chase_bar_empty = "menuHUD/hud_chase_bar_empty.png";
        public static string hud_chase_bar_full = "menuHUD/hud_chase_bar_full.png";
        public static string hud_chase_bar_progress = "menuHUD/hud_chase_bar_progress.png";
        /// <summary>
        /// The chase icons have _02, _arrow and _red variants stored as whole separate paths, with
        /// no base name plus a suffix joined at run time.
        /// </summary>
        public static string hud_chase_icon_block = "menuHUD/hud_chase_icon_block.png";
        public static string hud_chase_icon_block_02 = "menuHUD/hud_chase_icon_block_02.png";
        public static string hud_chase_icon_boss = "menuHUD/hud_chase_icon_boss.png";
        public static string hud_chase_icon_boss_arrow = "menuHUD/hud_chase_icon_boss_arrow.png";
        public static string hud_chase_icon_crystal = "menuHUD/hud_chase_icon_crystal.png";
        public static string hud_chase_icon_crystal_red = "menuHUD/hud_chase_icon_crystal_red.png";
        public static string hud_chase_icon_player = "menuHUD/hud_chase_icon_player.png";
        public static string hud_chase_icon_player_arrow = "menuHUD/hud_chase_icon_player_arrow.png";
        /// <summary>
        /// The combo indicator has only an empty and a full image.
        /// </summary>
        public static string hud_combo_empty = "menuHUD/hud_combo_empty.png";
        public static string hud_combo_full = "menuHUD/hud_combo_full.png";
        /// <summary>
        /// The damage indicator arrow and frame each come in a default and a _blue form, plus a
        /// separate low-health image.
        /// </summary>
        public static string hud_dmgIndicator_arrow = "menuHUD/hud_dmgIndicator_arrow.png";
        public static string hud_dmgIndicator_arrow_blue = "menuHUD/hud_dmgIndicator_arrow_blue.png";
        public static string hud_dmgIndicator_frame = "menuHUD/hud_dmgIndicator_frame.png";
        public static string hud_dmgIndicator_frame_blue = "menuHUD/hud_dmgIndicator_frame_blue.png";
        public static string hud_dmgIndicator_low_health = "menuHUD/hud_dmgIndicator_low_health.png";
        /// <summary>
        /// The drag zone handle, move and skill images share a prefix but are independent files.
        /// </summary>
        public static string hud_dragzone_handle = "menuHUD/hud_dragzone_handle.png";
        public static string hud_dragzone_move = "menuHUD/hud_dragzone_move.png";
        public static string hud_dragzone_skill = "menuHUD/hud_dragzone_skill.png";
        /// <summary>
        /// The enemy bar has two empty forms, with and without the element variant, and four full
        /// forms: plain, green, red and white.
        /// </summary>
        public static string hud_enemy_lifeBar_empty = "menuHUD/hud_enemy_lifeBar_empty.png";
        public static string hud_enemy_lifeBar_emptyNoElement = "menuHUD/hud_enemy_lifeBar_emptyNoElement.png";
        public static string hud_enemy_lifeBar_full = "menuHUD/hud_enemy_lifeBar_full.png";
        public static string hud_enemy_lifeBar_full_green = "menuHUD/hud_enemy_lifeBar_full_green.png";
        public static string hud_enemy_lifeBar_full_red = "menuHUD/hud_enemy_lifeBar_full_red.png";
        public static string hud_enemy_lifeBar_full_white = "menuHUD/hud_enemy_lifeBar_full_white.png";
        /// <summary>
        /// The kill count portrait and versus frames and the objectives frame are single files with
        /// no variants.
        /// </summary>
        public static string hud_frame_killcount_portrait = "menuHUD/hud_frame_killcount_portrait.png";
        public static string hud_frame_killcount_versus = "menuHUD/hud_frame_killcount_versus.png";
        public static string hud_frame_objectives = "menuHUD/hud_frame_objectives.png";
        /// <summary>
        /// crit has a plain and an _outline form, and potion has _off/_on forms.
        /// </summary>
        public static string hud_icon_crit = "menuHUD/hud_icon_crit.png";
        public static string hud_icon_crit_outline = "menuHUD/hud_icon_crit_outline.png";
        public static string hud_icon_death = "menuHUD/hud_icon_death.png";
        public static string hud_icon_potion_off = "menuHUD/hud_icon_potion_off.png";
        public static string hud_icon_potion_on = "menuHUD/hud_icon_potion_on.png";
        public static string hud_icon_silence = "menuHUD/hud_icon_silence.png";
        /// <summary>
        /// hud_lifeBar_shield and hud_boss_lifeBar_shield are different files, so changing one path
        /// leaves the other bar unchanged.
        /// </summary>
        public static string hud_lifeBar_shield = "menuHUD/hud_lifeBar_shield.png";
        /// <summary>
        /// The locked image has grey, white and yellow versions.
        /// </summary>
        public static string hud_locked_grey = "menuHUD/hud_locked_grey.png";
        public static string hud_locked_white = "menuHUD/hud_locked_white.png";
        public static string hud_locked_yellow = "menuHUD/hud_locked_yellow.png";
        public static string hud_movePad_indicator = "menuHUD/hud_movePad_indicator.png";
        /// <summary>
        /// The portrait HP background and the low HP portrait are two unrelated paths that share
        /// the portrait prefix.
        /// </summary>
        public static string hud_portrait_bar_hp_bg = "menuHUD/hud_portrait_bar_hp_bg.png";
        public static string hud_portrait_lowHP = "menuHUD/hud_portrait_lowHP.png";
        /// <summary>
        /// The potion background has a plain form and a _quantity form.
        /// </summary>
        public static string hud_potion_background = "menuHUD/hud_potion_background.png";
        public static string hud_potion_background_quantity = "menuHUD/hud_potion_background_quantity.png";
        /// <summary>
        /// The scrolling combat text element images come as a down/up pair.
        /// </summary>
        public static string hud_scrollingCombatText_element_down = "menuHUD/hud_scrollingCombatText_element_down.png";
        public static string hud_scrollingCombatText_element_up = "menuHUD/hud_scrollingCombatText_element_up.png";
        /// <summary>
        /// The skill bar has charge, charge02 and cooldown images; charge02 is a distinct file and
        /// not the second frame of an animation defined here.
        /// </summary>
        public static string hud_skill_bar_charge = "menuHUD/hud_skill_bar_charge.png";
        public static string hud_skill_bar_charge02 = "menuHUD/hud_skill_bar_charge02.png";
        public static string hud_skill_bar_cooldown = "menuHUD/hud_skill_bar_cooldown.png";
        /// <summary>
        /// The skill top has plain, _charge and _ultimate forms.
        /// </summary>
        public static string hud_skill_top = "menuHUD/hud_skill_top.png";
        public static string hud_skill_top_charge = "menuHUD/hud_skill_top_charge.png";
        public static string hud_skill_top_ultimate = "menuHUD/hud_skill_top_ultimate.png";
        /// <summary>
        /// Tactical mode uses four images: frame, glow, icon and separator.
        /// </summary>
        public static string hud_tacticalMode_frame = "menuHUD/hud_tacticalMode_frame.png";
        public static string hud_tacticalMode_glow = "menuHUD/hud_tacticalMode_glow.png";
        public static string hud_tacticalMode_icon = "menuHUD/hud_tacticalMode_icon.png";
        public static string hud_tacticalMode_separator = "menuHUD/hud_tacticalMode_separator.png";
        /// <summary>
        /// This timer separator is the only timer-related path in the class.
        /// </summary>
        public static string hud_timer_separator = "menuHUD/hud_timer_separator.png";
    }
}
