/*
 * Implemented by controls that expose a NewsIcon red-dot asset together with a flag for showing
 * it.
 */
using UserInterface.Controls.CommonMisc;

namespace UserInterface.Components.Interfaces
{
    public interface IHasRedDot
    {
        NewsIcon AssetRedDot { get; set; }
        bool ShowRedDot { get; set; }
    }
}
