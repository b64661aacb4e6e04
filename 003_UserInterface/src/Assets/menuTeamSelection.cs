/*
 * Gives the team selection screen's image paths as static strings of the form
 * "menuTeamSelection/<field name>.png".
 */
namespace UserInterface.Assets
{
    public class menuTeamSelection
    {
        public static string frame_portrait_selected = "menuTeamSelection/frame_portrait_selected.png";
        /// <summary>
        /// The leader has two images, a button icon and a plain icon.
        /// </summary>
        public static string icon_btn_leader = "menuTeamSelection/icon_btn_leader.png";
        public static string icon_leader = "menuTeamSelection/icon_leader.png";
        public static string icon_lock = "menuTeamSelection/icon_lock.png";
        public static string icon_vs = "menuTeamSelection/icon_vs.png";
        public static string img_bossDeco = "menuTeamSelection/img_bossDeco.png";
        public static string teamSelect_bg = "menuTeamSelection/teamSelect_bg.png";
        public static string teamSelect_bg_02 = "menuTeamSelection/teamSelect_bg_02.png";
        public static string teamSelect_elementWheel = "menuTeamSelection/teamSelect_elementWheel.png";
    }
}
