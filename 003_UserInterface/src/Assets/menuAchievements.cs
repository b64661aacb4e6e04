/*
 * Maps named fields to image file paths for the achievements and dailies screens, each a relative
 * path under the menuAchievements folder ending in .png. The class has no instance members, so
 * callers read these strings through the class name and hand them to whatever loads the image.
 * Nothing here checks that a file exists.
 */
namespace UserInterface.Assets
{
    public class menuAchievements
    {

        /// <summary>
        /// Renaming a field breaks its readers at compile time, while editing only the string
        /// silently changes which file they receive.
        /// </summary>
        public static string achievement_frame_bundle = "menuAchievements/achievement_frame_bundle.png";
        public static string achievement_frame_progressBar_empty = "menuAchievements/achievement_frame_progressBar_empty.png";
        public static string achievement_frame_reward = "menuAchievements/achievement_frame_reward.png";
        public static string achievement_icon_boss = "menuAchievements/achievement_icon_boss.png";
        public static string achievement_icon_champion = "menuAchievements/achievement_icon_champion.png";
        public static string achievement_icon_energy = "menuAchievements/achievement_icon_energy.png";
        public static string achievement_icon_gear = "menuAchievements/achievement_icon_gear.png";
        public static string achievement_icon_pvp = "menuAchievements/achievement_icon_pvp.png";
        public static string dailies_frame_generic = "menuAchievements/dailies_frame_generic.png";
        public static string dailies_frame_top = "menuAchievements/dailies_frame_top.png";
        public static string dailies_frame_top_separator = "menuAchievements/dailies_frame_top_separator.png";
    }
}
