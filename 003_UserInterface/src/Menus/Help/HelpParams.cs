/*
 * Menu arguments naming the help group to open and the page, which defaults to 0.
 */
using Ixtarex.Engine.UI.Controls;

namespace UserInterface.Menus.Help
{
    public class HelpParams : MenuEventArgs
    {
        public HelpGroups Group {get; set;}
        public int Page{get; set;}

        public HelpParams(HelpGroups group, int page = 0) : base(0, null)
        {
            Group = group;
            Page = page;
        }
    }
}
