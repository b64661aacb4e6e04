/*
 * Empty subclass of Control that other components here, such as SlideZone, derive from.
 */
using Ixtarex.Engine.UI.Controls;

namespace UserInterface.Components
{
    public class ControlBase : Control
    {   
        public ControlBase()
        {
        }
        protected static int brb(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => __ne3d4c169e652bd281002979e(fastTokenKey, level);
    }
}
