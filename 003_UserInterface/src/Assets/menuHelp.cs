/*
 * Holds the help screen images as static .png paths under the menuHelp folder. Most are help_img
 * entries, with help_navigation as the only one outside that prefix.
 */
namespace UserInterface.Assets
{
    public class menuHelp
    {
        public static string help_img_elementWheel = "menuHelp/help_img_elementWheel.png";
        public static string help_img_elementWheelArena = "menuHelp/help_img_elementWheelArena.png";
        /// <summary>
        /// The evolution and powerup images carry numeric suffixes that are part of each file name.
        /// Nothing here builds a path from a number, so each image needs its own field.
        /// </summary>
        public static string help_img_evolution_01 = "menuHelp/help_img_evolution_01.png";
        public static string help_img_evolution_02 = "menuHelp/help_img_evolution_02.png";
        public static string help_img_evolution_03 = "menuHelp/help_img_evolution_03.png";
        public static string help_img_evolution_04 = "menuHelp/help_img_evolution_04.png";
        public static string help_img_powerup_01 = "menuHelp/help_img_powerup_01.png";
        public static string help_img_powerup_03 = "menuHelp/help_img_powerup_03.png";
        public static string help_img_powerup_04 = "menuHelp/help_img_powerup_04.png";
        public static string help_navigation = "menuHelp/help_navigation.png";

    }
}
