/*
 * Holds the hint type string that Hints.OnPush reads when the popup is pushed.
 */
namespace UserInterface.Menus.Help
{
    public class HintParams
    {
        public string HintType;

        public HintParams(string hints)
        {
            HintType = hints;
        }
    }
}
