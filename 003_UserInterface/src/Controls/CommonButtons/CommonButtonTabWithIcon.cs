/*
 * A tab button that places a scaled icon and a separator image in front of its label, tints the
 * icon according to the selection state, and shows both images only while the tab is unlocked.
 */
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Utilities;
using Ixtarex.Aspects;

namespace UserInterface.Controls.CommonButtons
{
    internal class CommonButtonTabWithIcon : CommonTabButton 
	{
        private BitmapBase mc_icon;
        private BitmapBase mc_separator;

        #region Constructor

        /// <summary>
        /// Sets up a fixed layout. The icon sits at (42, 26) at 40% scale and the separator at
        /// (110, 33). The label is then moved to x = 130 and left-aligned, so the text starts just
        /// after the separator.
        /// </summary>
        public CommonButtonTabWithIcon()
        {
            mc_icon = new BitmapBase("_loaded/gear/runes/Rune_1.png");
            mc_icon.Name = "Icon";
            mc_icon.X = 42;
            mc_icon.Y = 26;
            mc_icon.ScaleX = mc_icon.ScaleY = 0.4f;
			mc_content.AddChild(mc_icon);
            mc_separator = new BitmapBase(menuWorldMap_v2.worldmap_set_separator_button);
            mc_separator.Name = "separator";
            mc_separator.X = 110;
            mc_separator.Y = 33;
			mc_content.AddChild(mc_separator);
			Textfield.X = 130;
            Textfield.Align = TextFormatAlign.Left;
		}

		#endregion //Constructor

		#region Members

        /// <summary>
        /// The base state is stored before the tint is applied. The icon gets one of two fixed
        /// colours at full strength. The null check skips tinting whenever mc_icon has not been
        /// created yet.
        /// </summary>
        public override bool IsSelected
        {
            get
            {
                return base.IsSelected;
            }
            set
            {
                base.IsSelected = value;
                if (mc_icon != null)
                {
                    Colorize.Tint(mc_icon, value ? 15396086u : 10600446u, 100);
                }
            }
        }
        public BitmapBase AssetIcon
        {
            get
            {
                return mc_icon;
            }
        }
        /// <summary>
        /// Both images follow the unlock flag together. Locking the tab hides the icon and the
        /// separator, and leaves only what the base button draws.
        /// </summary>
        public override bool IsUnlocked
        {
            get
            {
                return base.IsUnlocked;
            }
            set
            {
                base.IsUnlocked = value;
                mc_icon.Visible = (mc_separator.Visible = value);
            }
        }
        #endregion //Members
    }
}
