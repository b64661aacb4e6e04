/*
 * Draws the nexus marker on the minimap. The image is chosen by whether the model's faction is
 * allied with the player. The bitmap is centred horizontally and raised instead of being fully
 * centred.
 */
namespace UserInterface.Menus.HUD.Controls
{
    internal class MobaHUDMinimapNexus : MobaHUDMinimapObject
    {
        private UserInterface.Components.BitmapBase mc_nexus;

        public MobaHUDMinimapNexus()
        {
            this.mc_nexus = new UserInterface.Components.BitmapBase();
            this.mc_nexus.Name = "mc_nexus";
            this.AddChild(this.mc_nexus);
        }

        internal override void RefreshData()
        {
            if (this.Model != null)
            {
                this.mc_nexus.Img = (this.Model.Faction.IsAllyWithPlayer()) ? UserInterface.Assets.menuHUDmoba.hudmoba_icon_minimap_nexus_ally : UserInterface.Assets.menuHUDmoba.hudmoba_icon_minimap_nexus_enemy;
                this.mc_nexus.CenterH();
                // Y is set to minus 70% of the bitmap's height. For example, an icon 20 high gets
                // Y = -14, which shifts it up from the control's origin.
                this.mc_nexus.Y = -this.mc_nexus.Height * 0.7f;
            }
        }
    }
}
