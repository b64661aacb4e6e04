/*
 * A world-map tab button made of a separator background, a selected highlight with glow, an
 * uppercase left-aligned label and an icon placed just left of the button's origin. IsSelected
 * toggles the highlight and glow, switches the label between two colours, and turns off mouse
 * input while the tab is selected. Reported bounds are a fixed rectangle whatever the children
 * measure.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Managers;

namespace UserInterface.Menus.SOLO.WorldMap.Controls
{
    public class WorldMapTabButton : ButtonBase
    {
        /******************/
        /** PUBLIC PROPS **/
        /******************/

        public Sprite Icon
        {
            get { return mc_icon; }
            set { mc_icon = value; }
        }

        public bool IsSelected
        {
            // Reads only the highlight's visibility; the setter keeps the glow in step with it.
            get { return mc_selected.Visible; }
            set
            {
                // A selected tab ignores the mouse, so it cannot be clicked again until it is
                // deselected.
                MouseEnabled = !value;
                mc_glow.Visible = mc_selected.Visible = value;
                // The unselected colour matches the initial colour set in the constructor.
                Textfield.TextColor = (uint)(value ? 0xEAECF6 : 0xA1BFFE);
            }
        }

        /*******************/
        /** PRIVATE PROPS **/
        /*******************/

        private Sprite mc_icon;
        private BitmapBase mc_selected;
        private BitmapBase mc_glow;

        /***************/
        /** INIT ZONE **/
        /***************/

        public WorldMapTabButton(string iconPath)
        {
            // Sprites and texts
            var mc_separator = new BitmapBase(commonMisc.tab_separator);
            mc_separator.Name = "mc_separator";
            mc_content.AddChild(mc_separator);

            mc_selected = new BitmapBase(commonMisc.tab_selected);
            mc_selected.Name = "mc_selectedIcon";
            mc_content.AddChild(mc_selected);

            mc_glow = new BitmapBase(commonMisc.tab_separator_glow);
            mc_glow.Name = "mc_icon";
            mc_glow.X = -20;
            mc_glow.Y = -22;
            mc_content.AddChild(mc_glow);

            Textfield.Name = "tf_label";
            Textfield.X = 34;
            // Centres the label vertically on the separator, shifted 2 pixels up.
            Textfield.Y = mc_separator.Height * 0.5f - 2;
            Textfield.Align = TextFormatAlign.Left;
            // Leaves a 34-pixel margin on each side, matching the X offset of 34.
            Textfield.Width = mc_separator.Width - 68;
            Textfield.FontName = "BebasNeue";
            Textfield.FontSize = 40;
            Textfield.TextColor = 0xA1BFFE;
            Textfield.UseDefaultShadow = false;
            Textfield.IsUpperCase = true;
            mc_content.AddChild(Textfield);

            mc_icon = new BitmapBase(iconPath);
            mc_icon.Name = "mc_icon";
            // Puts the icon's right edge at x = 0, so the icon sits entirely left of the button.
            mc_icon.X = -mc_icon.Width;

            // The icon is added to the button itself rather than to mc_content.
            AddChild(mc_icon);

            // default values
            AnimationEnabled = false;
            // This runs after the highlight, glow and label exist, because the setter touches all
            // of them.
            IsSelected = false;
        }

        /*********************/
        /** OVERRIDEN METHODS */
        /*********************/

        public override Rectangle UpdateLocalBounds()
        {
            // The bounds are fixed at 300 by 106, so the icon at negative X lies outside them.
            return new Rectangle(0, 0, 300, 106);
        }
    }

}
