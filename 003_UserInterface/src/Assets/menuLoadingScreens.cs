/*
 * Gives three loading-screen image paths as static strings under "menuLoadingScreens/".
 */
namespace UserInterface.Assets
{
    public class menuLoadingScreens
    {
        public static string loading_arrow = "menuLoadingScreens/loading_arrow.png";
        public static string loading_dot = "menuLoadingScreens/loading_dot.png";
        public static string loading_separator = "menuLoadingScreens/loading_separator.png";
    }
}
