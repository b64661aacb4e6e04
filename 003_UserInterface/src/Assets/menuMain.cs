/*
 * Gives the main menu's image paths as static strings, each of the form "menuMain/<field
 * name>.png". The same folder also holds the single-player frames, even though those names carry a
 * "singlePlayer_" prefix rather than "main_". Some names here, such as icon_shop, also appear in
 * other classes of this namespace but point into a different folder.
 */
namespace UserInterface.Assets
{
    public class menuMain
    {
        /// <summary>
        /// The two "fx_" entries are effect images kept beside the menu icons in the same folder.
        /// </summary>
        public static string fx_circle_falloff = "menuMain/fx_circle_falloff.png";
        public static string fx_menu_new_item_ring = "menuMain/fx_menu_new_item_ring.png";
        public static string icon_champions = "menuMain/icon_champions.png";
        public static string icon_chat = "menuMain/icon_chat.png";
        public static string icon_shop = "menuMain/icon_shop.png";
        public static string icon_summon = "menuMain/icon_summon.png";
        /// <summary>
        /// The avatar portrait is built from a frame, a level frame, and an XP bar with empty and
        /// full images.
        /// </summary>
        public static string main_avatarPortrait_frame = "menuMain/main_avatarPortrait_frame.png";
        public static string main_avatarPortrait_levelFrame = "menuMain/main_avatarPortrait_levelFrame.png";
        public static string main_avatarPortrait_xpBar_empty = "menuMain/main_avatarPortrait_xpBar_empty.png";
        public static string main_avatarPortrait_xpBar_full = "menuMain/main_avatarPortrait_xpBar_full.png";
        /// <summary>
        /// Promo frames come in three versions, with the first one unnumbered and the others
        /// suffixed _02 and _03.
        /// </summary>
        public static string main_frame_chat = "menuMain/main_frame_chat.png";
        public static string main_frame_mission = "menuMain/main_frame_mission.png";
        public static string main_frame_missions = "menuMain/main_frame_missions.png";
        public static string main_frame_moba = "menuMain/main_frame_moba.png";
        public static string main_frame_promo = "menuMain/main_frame_promo.png";
        public static string main_frame_promo_02 = "menuMain/main_frame_promo_02.png";
        public static string main_frame_promo_03 = "menuMain/main_frame_promo_03.png";
        public static string main_frame_solo = "menuMain/main_frame_solo.png";
        public static string main_icon_background = "menuMain/main_icon_background.png";
        public static string main_icon_friends = "menuMain/main_icon_friends.png";
        public static string main_icon_inbox = "menuMain/main_icon_inbox.png";
        public static string main_icon_news = "menuMain/main_icon_news.png";
        public static string main_icon_quests = "menuMain/main_icon_quests.png";
        public static string main_icon_rankings = "menuMain/main_icon_rankings.png";
        /// <summary>
        /// Adventure, boss raid and tower each get their own single-player frame.
        /// </summary>
        public static string singlePlayer_frame_adventure = "menuMain/singlePlayer_frame_adventure.png";
        public static string singlePlayer_frame_bossRaid = "menuMain/singlePlayer_frame_bossRaid.png";
        public static string singlePlayer_frame_tower = "menuMain/singlePlayer_frame_tower.png";
    }
}
