/*
 * Relative folder paths for data, assets, video and fonts. Subfolder names follow; they have a
 * trailing slash and no leading ./, the shape of segments joined onto a base folder.
 */
namespace UserInterface.Config
{
    public class Paths
    {
        public const string DATA = "./";
        public const string ASSETS = "./Menus/assets/png/";
        /// <summary>
        /// _loaded/ is a subfolder of ASSETS.
        /// </summary>
        public const string LOADED_ASSETS = "./Menus/assets/png/_loaded/";
        public const string VIDEO = "Menus/video/";
        public const string BITMAP_FONTS = "./../../fonts/bitmapFonts/";

        public const string CHAMPIONS = "heroPortraits/";
        public const string SHOP = "shop/";
        public const string CURRENCIES = "currencies/";
        public const string ENERGIES = "energies/";
        public const string SKILLS = "skills/";
        /// <summary>
        /// default/ is a subfolder of SKILLS.
        /// </summary>
        public const string SKILLS_DEFAULT = "skills/default/";

        public const string TEMP_MOCKUPS = "../../TEMP_mockups_NO_COMMIT/";
    }
}
