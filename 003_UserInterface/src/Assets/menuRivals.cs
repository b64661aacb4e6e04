/*
 * Gives the rivals screen's image paths as static strings of the form "menuRivals/<field
 * name>.png".
 */
namespace UserInterface.Assets
{
    public class menuRivals
    {
        /// <summary>
        /// The challenger frame has a plain version and an "_off" version.
        /// </summary>
        public static string challenger_frame = "menuRivals/challenger_frame.png";
        public static string challenger_frame_off = "menuRivals/challenger_frame_off.png";
        public static string rivals_frame_rewards = "menuRivals/rivals_frame_rewards.png";
        public static string rivals_icon_locked = "menuRivals/rivals_icon_locked.png";
        public static string rivals_picture = "menuRivals/rivals_picture.png";
        public static string rivals_separator = "menuRivals/rivals_separator.png";
    }
}
