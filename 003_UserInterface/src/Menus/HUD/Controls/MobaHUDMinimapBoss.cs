/*
 * Draws the minimap icon for a boss. The constructor adds one bitmap child, and RefreshData, which
 * does nothing while Model is null, picks that bitmap's image from the model's icon type and then
 * centres it.
 */
namespace UserInterface.Menus.HUD.Controls
{
    internal class MobaHUDMinimapBoss : MobaHUDMinimapObject
    {
        private UserInterface.Components.BitmapBase mc_object;
        public MobaHUDMinimapBoss()
        {
            this.mc_object = new UserInterface.Components.BitmapBase();
            this.mc_object.Name = "mc_object";
            this.AddChild(this.mc_object);
        }

        internal override void RefreshData()
        {
            if (this.Model != null)
            {
                // Only MINIMAP_ICON_MINIBOSS selects the miniboss image. Every other icon type
                // falls through to the full boss image.
                this.mc_object.Img = (this.Model.MinimapIconType == Game.MinimapIconType.MINIMAP_ICON_MINIBOSS) ? UserInterface.Assets.menuHUDmoba.hudmoba_icon_minimap_miniboss : UserInterface.Assets.menuHUDmoba.hudmoba_icon_minimap_boss;
                this.mc_object.Center();
            }
        }
    }
}
