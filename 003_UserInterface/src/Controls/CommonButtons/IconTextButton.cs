/*
 * A button that lays out an optional icon and a text label over a background bitmap, which also
 * sets the hit area. Placement is computed once in UpdateAlign from the current HitRect, icon
 * width and text width. The label is then either placed after the icon with _padding between them,
 * or centred on its own.
 */
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using Ixtarex.Aspects;

namespace UserInterface.Controls.CommonButtons
{
    public class IconTextButton : ButtonBase
    {
        private bool _isCentered;
        private float _padding;
        protected BitmapBase mc_icon;
        protected BitmapBase mc_background;
        
        public BitmapBase AssetBackground
        {
            get
            {
                return mc_background;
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
        /// The stored padding and centring flag must be set before UpdateAlign runs, because that
        /// method reads them. The label ID is assigned before aligning so that the text width is
        /// available for the layout.
        /// </summary>
        public IconTextButton(
            string backgroundPath
            , string iconPath
            , string labelId
            , float padding = 12
            , bool isCentered = false)
        {
            _padding = padding;
            _isCentered = isCentered;
            AddBackground(backgroundPath);
            AddIcon(iconPath);
            Textfield.Align = TextFormatAlign.Left;
            Textfield.StringID = labelId;
            UpdateAlign();
        }

        public override Rectangle UpdateLocalBounds()
        {
            return HitRect;
        }

        /// <summary>
        /// Only HitRect is refreshed here. The icon and the text keep their old positions until
        /// UpdateAlign is called again.
        /// </summary>
        public void AddBackground(string asset)
        {
            if (mc_background != null)
            {
                mc_content.RemoveChild(mc_background);
            }
            mc_background = new BitmapBase(asset);
            mc_background.Name = "mc_background";

            mc_content.AddChildAt(mc_background, 0);
            HitRect = mc_background.GetBounds(this);
        }

        public void AddIcon(string asset)
        {
            if (mc_icon != null)
            {
                mc_content.RemoveChild(mc_icon);
            }
            // A null or empty path leaves the button with no icon. UpdateAlign then centres the
            // text alone.
            mc_icon = null;

            if (asset != null && asset.Length > 0)
            {
                mc_icon = new BitmapBase(asset);
                mc_icon.Name = "mc_icon";
                mc_content.AddChild(mc_icon);
            }

        }

        /// <summary>
        /// Positions use the text width and HitRect as they are at the moment of the call. The text
        /// and icon are vertically centred on HitRect.
        /// </summary>
        public void UpdateAlign()
        {

            tf.Y = HitRect.Center.Y;
            
            if (mc_icon != null)
            {
                mc_icon.Y = HitRect.Center.Y;
                mc_icon.CenterV();
                if (_isCentered)
                {
                    // Centres the icon, the padding and the text as one group. For example, a
                    // container 200 wide, an icon 30 wide, text 100 wide and padding 12 give a
                    // group 142 wide. The icon goes at x = 29 and the text at 29 + 30 + 12 = 71.
                    var totalWidth = mc_icon.Width + tf.TextWidth + _padding;
                    var containerWidth = HitRect.Width;
                    
                    mc_icon.X = (containerWidth - totalWidth) * 0.5f;
                }
                else
                {
                    mc_icon.X = 0;
                }
                tf.X = mc_icon.X + mc_icon.Width + _padding;
            }
            else
            {
                // With no icon, the text is centred alone. Text 100 wide in a 200-wide rectangle
                // starts at x = 50.
                tf.X = (HitRect.Width - tf.TextWidth) * 0.5f;
            }
        }
    }
}
