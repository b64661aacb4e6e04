/*
 * Gives the single timer frame path, "menuUltimateBlitz/frame_timer.png", as a static string.
 */
namespace UserInterface.Assets
{
    public class menuUltimateBlitz
    {
        public static string frame_timer = "menuUltimateBlitz/frame_timer.png";
    }
}
