/*
 * Gives twelve PNG paths in the menuVictory folder as public static strings, read as
 * menuVictory.reward_top and the like. Nothing here loads or checks a file.
 */
namespace UserInterface.Assets
{
  public class menuVictory
  {
    public menuVictory()
    {
    }

    public static string defeat_bg = "menuVictory/defeat_bg.png";

    public static string reward_bg = "menuVictory/reward_bg.png";

    public static string reward_bg_stats = "menuVictory/reward_bg_stats.png";

    public static string reward_bottom = "menuVictory/reward_bottom.png";

    public static string reward_glow = "menuVictory/reward_glow.png";

    public static string reward_top = "menuVictory/reward_top.png";

    /// <summary>
    /// The numbered victory backgrounds start at _02, and there is no _01 or unsuffixed victory_bg
    /// field.
    /// </summary>
    public static string victory_bg_02 = "menuVictory/victory_bg_02.png";

    public static string victory_bg_03 = "menuVictory/victory_bg_03.png";

    public static string victory_decoration = "menuVictory/victory_decoration.png";

    public static string victory_separator = "menuVictory/victory_separator.png";

    /// <summary>
    /// The xp bar images come as an empty and full pair, separate from the main_ pair in
    /// uiFreemiumBar.
    /// </summary>
    public static string victory_xpBar_empty = "menuVictory/victory_xpBar_empty.png";

    public static string victory_xpBar_full = "menuVictory/victory_xpBar_full.png";
  }
}
