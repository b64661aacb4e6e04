/*
 * Holds one relative PNG path in the tempFPP folder as a public static string.
 */
namespace UserInterface.Assets
{
  public class tempFPP
  {
    public tempFPP()
    {
    }

    public static string tutorial_snapshopt_dragon_sanctuary = "tempFPP/tutorial_snapshopt_dragon_sanctuary.png";
  }
}
