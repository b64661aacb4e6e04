/*
 * Builds a gacha menu tab from a background, a selection marker and an uppercase, shadowed label,
 * all stacked in mc_content. IsSelected switches the marker, the label colour and clickability
 * together.
 */
#region

using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using UserInterface.Components;

#endregion

namespace UserInterface.Menus.Gacha.Controls
{
    public class GachaTabButton : ButtonBase
    {
        private BitmapBase mc_selected;

        public bool IsSelected
        {
            // The selected state is read back from the marker's visibility, so changing
            // mc_selected.Visible anywhere else changes this value too.
            get { return mc_selected.Visible; }
            set
            {
                // A selected tab takes no mouse input, so pressing the active tab again does
                // nothing.
                MouseEnabled = !value;
                mc_selected.Visible = value;
                Textfield.TextColor = value ? 0xEAECF6u : 0xF6C9A8u;
            }
        }

        public GachaTabButton()
        {
            var background = new BitmapBase();
            background.Name = "mc_background";
            mc_content.AddChild(background);

            mc_selected = new BitmapBase();
            mc_selected.Name = "mc_selectedIcon";
            mc_content.AddChild(mc_selected);

            Textfield.Name = "tf_label";
            Textfield.X = 5;
            // The label's position and width come from the background's size at construction, and
            // a 5 px left inset with width minus 10 leaves 5 px on each side.
            Textfield.Y = background.Height*0.5f;
            Textfield.Width = background.Width - 10;
            Textfield.FontName = "BebasNeue";
            Textfield.FontSize = 50;
            Textfield.TextColor = 0xEAECF6;
            Textfield.Filters = new Filter[] {new DropShadowFilter(1.0f, 0.7853982f, 1.0f, false)};
            Textfield.UseDefaultShadow = false;
            Textfield.IsUpperCase = true;
            mc_content.AddChild(Textfield);
        }
    }
}
