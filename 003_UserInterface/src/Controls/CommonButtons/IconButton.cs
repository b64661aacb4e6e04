/*
 * A button made of a background bitmap and an icon bitmap inside mc_content. The background is
 * inserted at index 0, so it is always drawn beneath the icon. Its bounds become HitRect, which
 * UpdateLocalBounds returns as the button's local bounds. When MouseEnabled is turned off, the
 * button is drawn at half opacity.
 */
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Components;
using Ixtarex.Aspects;

namespace UserInterface.Controls.CommonButtons
{
    public class IconButton : ButtonBase
	{
        protected BitmapBase mc_icon;
        protected BitmapBase mc_background;

        /// <summary>
        /// The setter reapplies opacity right after changing the flag, so the visual disabled state
        /// never lags behind the input state.
        /// </summary>
        public bool MouseEnabled
        {
            get
            {
                return base.MouseEnabled;
            }
            set
            {
                base.MouseEnabled = value;
                RefreshDisabledState();
            }
        }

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
        /// The order matters here. AddIcon reads the background's size when isCentered is false, so
        /// the background must exist before the icon is added.
        /// </summary>
        public IconButton(string background = "", string icon = "", bool isCentered = false)
        {
            AddBackground(background, isCentered);
            AddIcon(icon, isCentered);
        }

        public override Rectangle UpdateLocalBounds()
        {
            return HitRect;
        }

        /// <summary>
        /// Replacing the background removes the old bitmap first and then recomputes HitRect from
        /// the new one. The hit area always matches the current background.
        /// </summary>
        public void AddBackground(string asset, bool isCentered = false)
        {
            if (mc_background != null)
            {
                mc_content.RemoveChild(mc_background);
            }
            mc_background = new BitmapBase(asset);
            mc_background.Name = "mc_background";
            if (isCentered)
            {
                mc_background.Center();
            }
            mc_content.AddChildAt(mc_background, 0);
            HitRect = mc_background.GetBounds(this);
        }


        /// <summary>
        /// The icon is always centred on its own origin. Without isCentered, it is then moved to
        /// the middle of the background: a 100×40 background puts it at (50, 20). With isCentered,
        /// it stays at the origin and lines up with a background that is also centred on the
        /// origin.
        /// </summary>
        public void AddIcon(string asset, bool isCentered = false)
        {
            if (mc_icon != null)
            {
                mc_content.RemoveChild(mc_icon);
            }
            mc_icon = new BitmapBase(asset);
            mc_icon.Name = "mc_icon";
            mc_icon.Center();
            if (!isCentered)
            {
                mc_icon.X = mc_background.Width * 0.5f;
                mc_icon.Y = mc_background.Height * 0.5f;

            }
            mc_content.AddChild(mc_icon);
        }

        protected void RefreshDisabledState()
        {
            if (MouseEnabled)
            {
                Alpha = 1;
                return;
            }
            Alpha = 0.5f;
        }
	}
}
