/*
 * Holds thirteen PNG paths from the uiFreemiumBar folder as public static strings. They cover six
 * icons, a currency background, two top bars, an xp bar pair, a separator and a portrait.
 */
namespace UserInterface.Assets
{
  public class uiFreemiumBar
  {
    public uiFreemiumBar()
    {
    }

    public static string background_currency = "uiFreemiumBar/background_currency.png";

    public static string icon_back = "uiFreemiumBar/icon_back.png";

    public static string icon_gacha = "uiFreemiumBar/icon_gacha.png";

    public static string icon_home = "uiFreemiumBar/icon_home.png";

    public static string icon_menu = "uiFreemiumBar/icon_menu.png";

    public static string icon_settings = "uiFreemiumBar/icon_settings.png";

    public static string icon_shop = "uiFreemiumBar/icon_shop.png";

    /// <summary>
    /// The first top bar has no suffix and the second is _02.
    /// </summary>
    public static string main_topBar = "uiFreemiumBar/main_topBar.png";

    public static string main_topBar_02 = "uiFreemiumBar/main_topBar_02.png";

    public static string main_xpBar_empty = "uiFreemiumBar/main_xpBar_empty.png";

    public static string main_xpBar_full = "uiFreemiumBar/main_xpBar_full.png";

    /// <summary>
    /// portrait_01 is the only portrait listed, and there is no portrait_02 in this folder.
    /// </summary>
    public static string portrait_01 = "uiFreemiumBar/portrait_01.png";

    public static string topBar_separator = "uiFreemiumBar/topBar_separator.png";
  }
}
