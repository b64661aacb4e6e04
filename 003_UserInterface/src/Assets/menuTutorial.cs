/*
 * Gives the tutorial overlay's image paths as static strings of the form "menuTutorial/<field
 * name>.png".
 */
namespace UserInterface.Assets
{
    public class menuTutorial
    {
        public static string hud_hand = "menuTutorial/hud_hand.png";
        public static string tutorial_bark = "menuTutorial/tutorial_bark.png";
        public static string tutorial_boonSister = "menuTutorial/tutorial_boonSister.png";
        public static string tutorial_glow = "menuTutorial/tutorial_glow.png";
        /// <summary>
        /// Highlights come in two shapes, corner and rounded.
        /// </summary>
        public static string tutorial_highlight_corner = "menuTutorial/tutorial_highlight_corner.png";
        public static string tutorial_highlight_rounded = "menuTutorial/tutorial_highlight_rounded.png";
    }
}
