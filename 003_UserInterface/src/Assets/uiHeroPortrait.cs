/*
 * Lists twenty-three PNG paths from the uiHeroPortrait folder as public static strings, grouped by
 * prefix into selection icons, backgrounds, element images, stars and single-state images. The
 * fields are mutable statics, so a reassignment is seen by every later reader.
 */
namespace UserInterface.Assets
{
  public class uiHeroPortrait
  {
    public uiHeroPortrait()
    {
    }

    public static string icon_portrait_powerup = "uiHeroPortrait/icon_portrait_powerup.png";

    public static string icon_portrait_selection = "uiHeroPortrait/icon_portrait_selection.png";

    /// <summary>
    /// The second selection icon uses _02 while the first has no suffix.
    /// </summary>
    public static string icon_portrait_selection_02 = "uiHeroPortrait/icon_portrait_selection_02.png";

    public static string portrait_bg = "uiHeroPortrait/portrait_bg.png";

    public static string portrait_bg_awaken = "uiHeroPortrait/portrait_bg_awaken.png";

    public static string portrait_bg_awaken_glow = "uiHeroPortrait/portrait_bg_awaken_glow.png";

    public static string portrait_bg_grey = "uiHeroPortrait/portrait_bg_grey.png";

    /// <summary>
    /// Besides the plain portrait_element, there are six element variants, dark, fire, light,
    /// nature, neutral and water. That is one more than the world map boss icons, which have no
    /// neutral.
    /// </summary>
    public static string portrait_element = "uiHeroPortrait/portrait_element.png";

    public static string portrait_element_dark = "uiHeroPortrait/portrait_element_dark.png";

    public static string portrait_element_fire = "uiHeroPortrait/portrait_element_fire.png";

    public static string portrait_element_light = "uiHeroPortrait/portrait_element_light.png";

    public static string portrait_element_nature = "uiHeroPortrait/portrait_element_nature.png";

    public static string portrait_element_neutral = "uiHeroPortrait/portrait_element_neutral.png";

    public static string portrait_element_water = "uiHeroPortrait/portrait_element_water.png";

    public static string portrait_empty = "uiHeroPortrait/portrait_empty.png";

    public static string portrait_gradient = "uiHeroPortrait/portrait_gradient.png";

    public static string portrait_locked = "uiHeroPortrait/portrait_locked.png";

    public static string portrait_selected = "uiHeroPortrait/portrait_selected.png";

    public static string portrait_shard_bg = "uiHeroPortrait/portrait_shard_bg.png";

    /// <summary>
    /// Stars come in four states, plain, awaken, empty and grey, and the awaken state also has its
    /// own background and glow above.
    /// </summary>
    public static string portrait_star = "uiHeroPortrait/portrait_star.png";

    public static string portrait_star_awaken = "uiHeroPortrait/portrait_star_awaken.png";

    public static string portrait_star_empty = "uiHeroPortrait/portrait_star_empty.png";

    public static string portrait_star_grey = "uiHeroPortrait/portrait_star_grey.png";
  }
}
