/*
 * Gives the player profile's avatar edit, arena frame and two numbered separator paths as static
 * strings under "menuPopup/"-style paths of the form "menuPlayerProfile/<field name>.png".
 */
namespace UserInterface.Assets
{
    public class menuPlayerProfile
    {
        public static string playerProfile_avatar_edit = "menuPlayerProfile/playerProfile_avatar_edit.png";
        public static string playerProfile_frame_arena = "menuPlayerProfile/playerProfile_frame_arena.png";
        public static string playerProfile_separator01 = "menuPlayerProfile/playerProfile_separator01.png";
        public static string playerProfile_separator02 = "menuPlayerProfile/playerProfile_separator02.png";
    }
}
