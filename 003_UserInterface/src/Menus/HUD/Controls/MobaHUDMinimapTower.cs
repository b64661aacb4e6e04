/*
 * Draws a tower on the minimap. The image depends on whether the model's faction is allied with
 * the player. The bitmap is then centred horizontally, scaled to 85% on both axes and offset
 * vertically.
 */
namespace UserInterface.Menus.HUD.Controls
{
    internal class MobaHUDMinimapTower : MobaHUDMinimapObject
    {
        private UserInterface.Components.BitmapBase mc_tower;
        public MobaHUDMinimapTower()
        {
            this.mc_tower = new UserInterface.Components.BitmapBase();
            this.mc_tower.Name = "mc_tower";
            this.AddChild(this.mc_tower);
        }

        internal override void RefreshData()
        {
            if (this.Model != null)
            {
                this.mc_tower.Img = (this.Model.Faction.IsAllyWithPlayer()) ? UserInterface.Assets.menuHUDmoba.hudmoba_icon_minimap_tower_ally : UserInterface.Assets.menuHUDmoba.hudmoba_icon_minimap_tower_enemy;
                this.mc_tower.CenterH();
                this.mc_tower.ScaleX = 0.85f;
                this.mc_tower.ScaleY = 0.85f;
                // The offset is half of Height, so Height 20 gives Y = -10. This is a smaller lift
                // than the nexus uses.
                this.mc_tower.Y = -this.mc_tower.Height * 0.5f;
            }
        }
    }
}
