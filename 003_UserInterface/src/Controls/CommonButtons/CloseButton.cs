/*
 * Builds a button whose only visual is one bitmap, scaled uniformly and centered inside the
 * inherited content container. The shorter constructors fall back to the commonButton.button_close
 * asset path, and the parameterless one also uses a 0.75 scale.
 */
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Assets;

namespace UserInterface.Controls.CommonButtons
{
    public class CloseButton : ButtonBase
    {
        // The display
        BitmapBase mc_background;

        #region AUTOGEN_GETTER_SETTERS
        public BitmapBase AssetBackground { get => mc_background; }
        #endregion

        // ----------------------------------------------------------------------------------
        // Constructor
        // ----------------------------------------------------------------------------------

        public CloseButton() : this(commonButton.button_close, 0.75f)
        {
           
        }

        public CloseButton(float scale) : this(commonButton.button_close, scale)
        {
            
        }

        public CloseButton(string path, float scale)
        {
            mc_background = new BitmapBase(path);
            mc_background.Name = "mc_background";
            // Both axes get the same factor, so the bitmap keeps its proportions, and Center is
            // only called after the scale is set.
            mc_background.ScaleX = mc_background.ScaleY = scale;
            mc_background.Center();
            mc_content.AddChild(mc_background);

            // Only the touch-end effect identifier is changed; all other button behaviour comes
            // from ButtonBase.
            SfxTouchEnd = "sfx_ui_back";
        }
    }
}
