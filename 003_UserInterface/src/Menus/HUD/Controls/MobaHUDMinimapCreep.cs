/*
 * Draws the minimap icon for a creep camp. The constructor adds one bitmap child, and RefreshData
 * sets its image from the model's icon type and then centres it. If Model is null, RefreshData
 * does nothing.
 */
namespace UserInterface.Menus.HUD.Controls
{
    internal class MobaHUDMinimapCreep : MobaHUDMinimapObject
    {
        private UserInterface.Components.BitmapBase mc_object;
        public MobaHUDMinimapCreep()
        {
            this.mc_object = new UserInterface.Components.BitmapBase();
            this.mc_object.Name = "mc_object";
            this.AddChild(this.mc_object);
        }

        internal override void RefreshData()
        {
            if (this.Model != null)
            {
                // Only MINIMAP_ICON_BUFFCAMP gets the buff camp image. Any other icon type is
                // drawn as a neutral camp.
                this.mc_object.Img = (this.Model.MinimapIconType == Game.MinimapIconType.MINIMAP_ICON_BUFFCAMP) ? UserInterface.Assets.menuHUDmoba.hudmoba_icon_minimap_buffcamp : UserInterface.Assets.menuHUDmoba.hudmoba_icon_minimap_neutralcamp;
                this.mc_object.Center();
            }
        }
    }
}
