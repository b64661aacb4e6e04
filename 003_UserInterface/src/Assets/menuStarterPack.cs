/*
 * Gives the starter pack screens' image paths as static strings under "menuStarterPack/". Packs 01
 * and 02 each have the same three parts: a background, a gem frame and a separator.
 */
namespace UserInterface.Assets
{
    public class menuStarterPack
    {
        public static string pack01_bg = "menuStarterPack/pack01_bg.png";
        public static string pack01_gemFrame = "menuStarterPack/pack01_gemFrame.png";
        public static string pack01_separator = "menuStarterPack/pack01_separator.png";
        public static string pack02_bg = "menuStarterPack/pack02_bg.png";
        public static string pack02_gemFrame = "menuStarterPack/pack02_gemFrame.png";
        public static string pack02_separator = "menuStarterPack/pack02_separator.png";
    }
}
