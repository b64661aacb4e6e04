/*
 * Gives the mission screen's image paths as static strings of the form "menuMissions/<field
 * name>.png", covering frames, icons, glows and a separator.
 */
namespace UserInterface.Assets
{
    public class menuMissions
    {
        public static string mission_chapter_current = "menuMissions/mission_chapter_current.png";
        public static string mission_frame = "menuMissions/mission_frame.png";
        public static string mission_frame_currentMission = "menuMissions/mission_frame_currentMission.png";
        public static string mission_frame_orange = "menuMissions/mission_frame_orange.png";
        public static string mission_icon_arrow = "menuMissions/mission_icon_arrow.png";
        /// <summary>
        /// The completed icon has an _02 variant, and both the locked icons and the item glows come
        /// in blue and orange pairs that match the orange frame above.
        /// </summary>
        public static string mission_icon_completed = "menuMissions/mission_icon_completed.png";
        public static string mission_icon_completed_02 = "menuMissions/mission_icon_completed_02.png";
        public static string mission_icon_locked_blue = "menuMissions/mission_icon_locked_blue.png";
        public static string mission_icon_locked_orange = "menuMissions/mission_icon_locked_orange.png";
        public static string mission_item_glow_blue = "menuMissions/mission_item_glow_blue.png";
        public static string mission_item_glow_orange = "menuMissions/mission_item_glow_orange.png";
        public static string mission_separator = "menuMissions/mission_separator.png";
    }
}
