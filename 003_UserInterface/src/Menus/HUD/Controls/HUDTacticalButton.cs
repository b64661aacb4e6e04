/*
 * Tactical-mode toggle button on the same HUD frame as the pause button, with a fixed icon and a
 * glow layer whose visibility alone represents whether tactical mode is on.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.HUD.Controls
{
    public class HUDTacticalButton : SimpleButton
    {
        private BitmapBase mc_tacticalGlow;

        public bool IsTacticalModeOn
        {
            // No backing field: reading returns the glow's current visibility, so anything that
            // hides the glow also changes this value.
            get { return mc_tacticalGlow.Visible; }
            set { mc_tacticalGlow.Visible = value; }
        }

        public HUDTacticalButton()
                : base(Assets.menuHUD.hud_tacticalMode_frame)
        {
            mc_tacticalGlow = new BitmapBase(Assets.menuHUD.hud_tacticalMode_glow);
            mc_tacticalGlow.Name = "mc_tacticalGlow";
            mc_tacticalGlow.X = -36;
            mc_tacticalGlow.Y = -37;
            mc_content.AddChild(mc_tacticalGlow);

            // Kept only as a local, so the icon cannot be changed after construction.
            BitmapBase mc_icon = new BitmapBase(Assets.menuHUD.hud_tacticalMode_icon);
            mc_icon.Name = "mc_icon";
            mc_icon.X = 21;
            mc_icon.Y = 21;
            mc_content.AddChild(mc_icon);

            SetDisabledStateMethod = null;
        }
    }
}
