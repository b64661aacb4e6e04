/*
 * Holds three image paths for the dialog frames under the menuDialog folder.
 */
namespace UserInterface.Assets
{
    public class menuDialog
    {
        public static string dialog_frame_championName = "menuDialog/dialog_frame_championName.png";
        public static string dialog_frame_glow = "menuDialog/dialog_frame_glow.png";
        public static string dialog_frame_strechable = "menuDialog/dialog_frame_strechable.png";
    }
}
