/*
 * Draws a minion's minimap dot. RefreshData picks the ally or enemy image based on whether the
 * model's faction is allied with the player, and then centres the bitmap.
 */
namespace UserInterface.Menus.HUD.Controls
{
    internal class MobaHUDMinimapMinion : MobaHUDMinimapObject
    {
        private UserInterface.Components.BitmapBase mc_minion;
        public MobaHUDMinimapMinion()
        {
            this.mc_minion = new UserInterface.Components.BitmapBase();
            this.mc_minion.Name = "mc_minion";
            this.AddChild(this.mc_minion);
        }

        internal override void RefreshData()
        {
            if (this.Model != null)
            {
                string img = (this.Model.Faction.IsAllyWithPlayer()) ? UserInterface.Assets.menuHUDmoba.hudmoba_icon_minimap_ally : UserInterface.Assets.menuHUDmoba.hudmoba_icon_minimap_enemy;
                // Img is reassigned only when the faction-based image has changed, so repeated
                // refreshes leave an unchanged bitmap alone. Centring still runs on every refresh.
                if (img != this.mc_minion.Img)
                {
                    this.mc_minion.Img = img;
                }
                this.mc_minion.Center();
            }
        }
    }
}
