using Ixtarex.Engine.UI.Controls;

namespace UserInterface.Components
{
    /// <summary>
    /// Shared base for the custom controls so they can be extended in one place.
    /// </summary>
    public class ControlBase : Control
    {   
        public ControlBase()
        {
        }
    }
}
