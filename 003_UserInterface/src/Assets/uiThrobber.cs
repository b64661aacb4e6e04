/*
 * Holds twelve loader PNG paths in the uiThrobber folder as public static strings. They form an
 * off and on pair for all and for each of five elements.
 */
namespace UserInterface.Assets
{
  public class uiThrobber
  {
    public uiThrobber()
    {
    }

    /// <summary>
    /// Every name is loader_ followed by the set and then _off or _on, where the set is all, dark,
    /// fire, light, nature or water, and no neutral pair exists.
    /// </summary>
    public static string loader_all_off = "uiThrobber/loader_all_off.png";

    public static string loader_all_on = "uiThrobber/loader_all_on.png";

    public static string loader_dark_off = "uiThrobber/loader_dark_off.png";

    public static string loader_dark_on = "uiThrobber/loader_dark_on.png";

    public static string loader_fire_off = "uiThrobber/loader_fire_off.png";

    public static string loader_fire_on = "uiThrobber/loader_fire_on.png";

    public static string loader_light_off = "uiThrobber/loader_light_off.png";

    public static string loader_light_on = "uiThrobber/loader_light_on.png";

    public static string loader_nature_off = "uiThrobber/loader_nature_off.png";

    public static string loader_nature_on = "uiThrobber/loader_nature_on.png";

    public static string loader_water_off = "uiThrobber/loader_water_off.png";

    public static string loader_water_on = "uiThrobber/loader_water_on.png";
  }
}
