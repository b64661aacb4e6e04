/*
 * Gives the leaderboard screen's image paths as static strings of the form
 * "menuLeaderboards/<field name>.png".
 */
namespace UserInterface.Assets
{
    public class menuLeaderboards
    {
        public static string leaderboard_banner = "menuLeaderboards/leaderboard_banner.png";
        /// <summary>
        /// Frames exist in gold, silver and bronze, plus a normal frame with a selected variant; no
        /// rank-to-frame mapping is kept here.
        /// </summary>
        public static string leaderboard_frame_bronze = "menuLeaderboards/leaderboard_frame_bronze.png";
        public static string leaderboard_frame_gold = "menuLeaderboards/leaderboard_frame_gold.png";
        public static string leaderboard_frame_normal = "menuLeaderboards/leaderboard_frame_normal.png";
        public static string leaderboard_frame_normal_selected = "menuLeaderboards/leaderboard_frame_normal_selected.png";
        public static string leaderboard_frame_silver = "menuLeaderboards/leaderboard_frame_silver.png";
        public static string leaderboard_separator = "menuLeaderboards/leaderboard_separator.png";
    }
}
