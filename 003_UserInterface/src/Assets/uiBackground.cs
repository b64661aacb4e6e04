/*
 * Provides four background PNG paths in the uiBackground folder as public static strings: top and
 * bottom stripes, a default image and a loading hint.
 */
namespace UserInterface.Assets
{
  public class uiBackground
  {
    public uiBackground()
    {
    }

    public static string background_bottomStripe = "uiBackground/background_bottomStripe.png";

    public static string background_default = "uiBackground/background_default.png";

    public static string background_loadingHint = "uiBackground/background_loadingHint.png";

    public static string background_topStripe = "uiBackground/background_topStripe.png";
  }
}
