// Stand-in of the game host: the engine's live-ops popups component (a welcome popup and its redirection); the host shows no live-ops popup of its own.
using System;

namespace Ixtarex.Engine
{
    public class PopUpsComponent : Component
    {
        public event EventHandler<string> PopupRedirection;
        public event EventHandler<bool> PopupShown;
        public event EventHandler<bool> PopupClosed;

        /// <summary>Shows a live-ops popup; closing it with a redirection id sends the player there.</summary>
        public void Show(string redirection)
        {
            PopupShown?.Invoke(this, true);
            PopupClosed?.Invoke(this, true);
            if (!string.IsNullOrEmpty(redirection))
            {
                PopupRedirection?.Invoke(this, redirection);
            }
        }
    }
}
