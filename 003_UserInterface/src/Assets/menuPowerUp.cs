/*
 * Gives the power-up screen's XP bar background, fill and stat arrow paths as static strings under
 * "menuPowerUp/".
 */
namespace UserInterface.Assets
{
    public class menuPowerUp
    {
        public static string powerUp_expBar_background = "menuPowerUp/powerUp_expBar_background.png";
        public static string powerUp_expBar_fill = "menuPowerUp/powerUp_expBar_fill.png";
        public static string powerUp_statArrow = "menuPowerUp/powerUp_statArrow.png";
    }
}
