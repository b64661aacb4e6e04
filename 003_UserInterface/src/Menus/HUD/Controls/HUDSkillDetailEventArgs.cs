/*
 * Event carrying one Show flag set by the constructor; both base flags are passed as false.
 */
using Ixtarex.Engine.UI.Flash.Events;

namespace UserInterface.Menus.HUD.Controls
{
    public class HUDSkillDetailEventArgs : Event
    {
        public bool Show;

        public HUDSkillDetailEventArgs(bool show) : base (false,false)
        {
            Show = show;
        }
    }
}
