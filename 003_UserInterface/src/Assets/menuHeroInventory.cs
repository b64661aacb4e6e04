/*
 * Holds image paths for the hero inventory menus as static strings, each a relative .png path
 * under the menuHeroInventory folder, and is the largest list in these asset classes. Prefixes
 * group the entries by area: awaken, gear, glow_element, icon, infos, rating, skill, tab and
 * xpBar, with a few loose names. Many icons come as plain/_off pairs and many frames as
 * base/selection/glow sets. A caller picks the string for the current state, since the class holds
 * no state and no instance members. Field names follow each file name's own casing, so camel case
 * and underscores are mixed.
 */
namespace UserInterface.Assets
{
    public class menuHeroInventory
    {
        /// <summary>
        /// awakeningMaterialFrame is in camel case while the awaken_ paths use underscores. Each
        /// string must match its file's name exactly as written.
        /// </summary>
        public static string awakeningMaterialFrame = "menuHeroInventory/awakeningMaterialFrame.png";
        public static string awaken_arrow = "menuHeroInventory/awaken_arrow.png";
        public static string awaken_bg = "menuHeroInventory/awaken_bg.png";
        public static string awaken_bg_separator = "menuHeroInventory/awaken_bg_separator.png";
        /// <summary>
        /// awaken_separator and awaken_separator_noAwaken are separate files; the caller decides
        /// which one applies.
        /// </summary>
        public static string awaken_separator = "menuHeroInventory/awaken_separator.png";
        public static string awaken_separator_noAwaken = "menuHeroInventory/awaken_separator_noAwaken.png";
        /// <summary>
        /// bg_gradient, cooldownIcon and frame01 have no area prefix but still live in the
        /// menuHeroInventory folder.
        /// </summary>
        public static string bg_gradient = "menuHeroInventory/bg_gradient.png";
        public static string cooldownIcon = "menuHeroInventory/cooldownIcon.png";
        public static string frame01 = "menuHeroInventory/frame01.png";
        /// <summary>
        /// fx_menu_gear_better is the only fx_ entry in this class.
        /// </summary>
        public static string fx_menu_gear_better = "menuHeroInventory/fx_menu_gear_better.png";
        /// <summary>
        /// gear_bg has a _character version, three numbered frames and a set with a _border.
        /// frame02 also has its own separator file.
        /// </summary>
        public static string gear_bg = "menuHeroInventory/gear_bg.png";
        public static string gear_bg_character = "menuHeroInventory/gear_bg_character.png";
        public static string gear_bg_frame01 = "menuHeroInventory/gear_bg_frame01.png";
        public static string gear_bg_frame02 = "menuHeroInventory/gear_bg_frame02.png";
        public static string gear_bg_frame02_separator = "menuHeroInventory/gear_bg_frame02_separator.png";
        public static string gear_bg_frame03 = "menuHeroInventory/gear_bg_frame03.png";
        public static string gear_bg_set = "menuHeroInventory/gear_bg_set.png";
        public static string gear_bg_set_border = "menuHeroInventory/gear_bg_set_border.png";
        public static string gear_frame_bg = "menuHeroInventory/gear_frame_bg.png";
        /// <summary>
        /// The gear back and quantity icons are single images with no _off form.
        /// </summary>
        public static string gear_icon_back = "menuHeroInventory/gear_icon_back.png";
        public static string gear_icon_quantity = "menuHeroInventory/gear_icon_quantity.png";
        /// <summary>
        /// The item slot has a base image, a _selection overlay and a _selection_glow, each loaded
        /// from its own path.
        /// </summary>
        public static string gear_itemSlot = "menuHeroInventory/gear_itemSlot.png";
        public static string gear_itemSlot_selection = "menuHeroInventory/gear_itemSlot_selection.png";
        public static string gear_itemSlot_selection_glow = "menuHeroInventory/gear_itemSlot_selection_glow.png";
        public static string gear_middleFrame = "menuHeroInventory/gear_middleFrame.png";
        /// <summary>
        /// The gear popup has a frame, a close icon and two numbered separators.
        /// </summary>
        public static string gear_popup = "menuHeroInventory/gear_popup.png";
        public static string gear_popup_icon_close = "menuHeroInventory/gear_popup_icon_close.png";
        public static string gear_popup_separator_01 = "menuHeroInventory/gear_popup_separator_01.png";
        public static string gear_popup_separator_02 = "menuHeroInventory/gear_popup_separator_02.png";
        public static string gear_separator = "menuHeroInventory/gear_separator.png";
        /// <summary>
        /// The five glow_element paths use the same element words as the collection book filter
        /// icons, but they point into this folder.
        /// </summary>
        public static string glow_element_dark = "menuHeroInventory/glow_element_dark.png";
        public static string glow_element_fire = "menuHeroInventory/glow_element_fire.png";
        public static string glow_element_light = "menuHeroInventory/glow_element_light.png";
        public static string glow_element_nature = "menuHeroInventory/glow_element_nature.png";
        public static string glow_element_water = "menuHeroInventory/glow_element_water.png";
        /// <summary>
        /// Most icon_ entries are plain/_off pairs: awaken, gear, info, powerup, rating and skill.
        /// Switching state means switching between the two strings.
        /// </summary>
        public static string icon_awaken = "menuHeroInventory/icon_awaken.png";
        public static string icon_awaken_off = "menuHeroInventory/icon_awaken_off.png";
        /// <summary>
        /// The icon_btn_ entries (evolve, powerup, remove, sell, skillup) have no _off versions.
        /// icon_btn_powerup and icon_powerup are different files.
        /// </summary>
        public static string icon_btn_evolve = "menuHeroInventory/icon_btn_evolve.png";
        public static string icon_btn_powerup = "menuHeroInventory/icon_btn_powerup.png";
        public static string icon_btn_remove = "menuHeroInventory/icon_btn_remove.png";
        public static string icon_btn_sell = "menuHeroInventory/icon_btn_sell.png";
        public static string icon_btn_skillup = "menuHeroInventory/icon_btn_skillup.png";
        public static string icon_gear = "menuHeroInventory/icon_gear.png";
        public static string icon_gear_off = "menuHeroInventory/icon_gear_off.png";
        public static string icon_info = "menuHeroInventory/icon_info.png";
        public static string icon_info_off = "menuHeroInventory/icon_info_off.png";
        /// <summary>
        /// These single icons (lock, moba, repChampion, settings, sharedChampion,
        /// socialHub_champion) have no paired variant.
        /// </summary>
        public static string icon_lock = "menuHeroInventory/icon_lock.png";
        public static string icon_moba = "menuHeroInventory/icon_moba.png";
        public static string icon_powerup = "menuHeroInventory/icon_powerup.png";
        public static string icon_powerup_off = "menuHeroInventory/icon_powerup_off.png";
        public static string icon_rating = "menuHeroInventory/icon_rating.png";
        public static string icon_rating_off = "menuHeroInventory/icon_rating_off.png";
        public static string icon_repChampion = "menuHeroInventory/icon_repChampion.png";
        public static string icon_settings = "menuHeroInventory/icon_settings.png";
        public static string icon_sharedChampion = "menuHeroInventory/icon_sharedChampion.png";
        public static string icon_skill = "menuHeroInventory/icon_skill.png";
        public static string icon_skill_off = "menuHeroInventory/icon_skill_off.png";
        public static string icon_socialHub_champion = "menuHeroInventory/icon_socialHub_champion.png";
        /// <summary>
        /// The infos backgrounds and separators each come as a plain name plus a 02 suffix. The
        /// suffix is part of the file name.
        /// </summary>
        public static string infos_bg = "menuHeroInventory/infos_bg.png";
        public static string infos_bg02 = "menuHeroInventory/infos_bg02.png";
        /// <summary>
        /// The moba tab is the one pair here where both halves carry a suffix, _off and _on.
        /// </summary>
        public static string infos_moba_tab_off = "menuHeroInventory/infos_moba_tab_off.png";
        public static string infos_moba_tab_on = "menuHeroInventory/infos_moba_tab_on.png";
        public static string infos_separator = "menuHeroInventory/infos_separator.png";
        public static string infos_separator02 = "menuHeroInventory/infos_separator02.png";
        /// <summary>
        /// Stars come in three forms: filled, _empty and _grey.
        /// </summary>
        public static string infos_stars = "menuHeroInventory/infos_stars.png";
        public static string infos_stars_empty = "menuHeroInventory/infos_stars_empty.png";
        public static string infos_stars_grey = "menuHeroInventory/infos_stars_grey.png";
        public static string infos_stats_bg = "menuHeroInventory/infos_stats_bg.png";
        /// <summary>
        /// The rating bar has an empty image and green, red and yellow fills. Matching a value to a
        /// colour is up to the caller.
        /// </summary>
        public static string rating_bar_empty = "menuHeroInventory/rating_bar_empty.png";
        public static string rating_bar_green = "menuHeroInventory/rating_bar_green.png";
        public static string rating_bar_red = "menuHeroInventory/rating_bar_red.png";
        public static string rating_bar_yellow = "menuHeroInventory/rating_bar_yellow.png";
        /// <summary>
        /// The rating frame uses selected/unselected rather than the _off/_on wording used
        /// elsewhere.
        /// </summary>
        public static string rating_frame_selected = "menuHeroInventory/rating_frame_selected.png";
        public static string rating_frame_unselected = "menuHeroInventory/rating_frame_unselected.png";
        /// <summary>
        /// The three rating icons are amazing, bad and useful, stored as separate paths.
        /// </summary>
        public static string rating_icon_amazing = "menuHeroInventory/rating_icon_amazing.png";
        public static string rating_icon_bad = "menuHeroInventory/rating_icon_bad.png";
        public static string rating_icon_useful = "menuHeroInventory/rating_icon_useful.png";
        public static string separator01 = "menuHeroInventory/separator01.png";
        /// <summary>
        /// The skill background, description background, level frame and selection overlay are four
        /// independent files.
        /// </summary>
        public static string skill_background = "menuHeroInventory/skill_background.png";
        public static string skill_descriptionBg = "menuHeroInventory/skill_descriptionBg.png";
        public static string skill_frame_level = "menuHeroInventory/skill_frame_level.png";
        public static string skill_selection = "menuHeroInventory/skill_selection.png";
        /// <summary>
        /// The tab frame has a base, a _selection and a _selection_glow layer, following the same
        /// pattern as the gear item slot.
        /// </summary>
        public static string tab_frame = "menuHeroInventory/tab_frame.png";
        public static string tab_frame_selection = "menuHeroInventory/tab_frame_selection.png";
        public static string tab_frame_selection_glow = "menuHeroInventory/tab_frame_selection_glow.png";
        /// <summary>
        /// The XP bar uses a background, two fills and a stroke image. xpBarFill02 also has _body
        /// and _glow companions. The name xpBar_stoke is used as written in both the field and the
        /// path.
        /// </summary>
        public static string xpBarBackground = "menuHeroInventory/xpBarBackground.png";
        public static string xpBarFill = "menuHeroInventory/xpBarFill.png";
        public static string xpBarFill02 = "menuHeroInventory/xpBarFill02.png";
        public static string xpBarFill02_body = "menuHeroInventory/xpBarFill02_body.png";
        public static string xpBarFill02_glow = "menuHeroInventory/xpBarFill02_glow.png";
        public static string xpBar_stoke = "menuHeroInventory/xpBar_stoke.png";
    }
}
