/*
 * Shows one buff as a 44x44 icon loaded from a path, falling back to a red 44x44 rectangle when
 * the path is null or empty, with a stack count drawn over the lower part. Each property setter
 * stores its value and immediately redraws the part it affects, so callers can assign IconPath,
 * BuffType or BuffStack in any order.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Menus.HUD.Controls
{
    public class HUDChampionPortraitBuff : Sprite
    {
        private string _iconPath;
        private Game.BuffType _bufftype;
        private int _buffStack;

        private TextBase tf_stack;

        private ImageLoaderBase mc_icon;
        private Sprite mc_defaultBuff;

        public string IconPath
        {
            get { return _iconPath; }
            set
            {
                // Equal paths skip the reload; assigning null while the path is still null returns
                // here, so the red fallback only appears once some refresh runs, for example
                // through the BuffType setter.
                if (_iconPath == value) return;

                _iconPath = value;
                RefreshIcon();
            }
        }

        public Game.BuffType BuffType
        {
            get { return _bufftype; }
            set
            {
                _bufftype = value;
                // Re-runs the icon refresh, which chooses between the loader and the fallback from
                // the path alone.
                RefreshIcon();
            }
        }

        public int BuffStack
        {
            get { return _buffStack; }
            set
            {
                _buffStack = value;
                RefreshStackDisplay();
            }
        }
        
        public HUDChampionPortraitBuff()
        {
            mc_icon = new ImageLoaderBase(44, 44, ImageLoader.ScaleModes.NO_SCALE);
            mc_icon.Name = "mc_icon";
            AddChild(mc_icon);

            mc_defaultBuff = Draw.DrawRectangle(0, 0, 44, 44, 0xFF0000);
            mc_defaultBuff.Name = "mc_defaultBuff";
            mc_defaultBuff.Visible = false;
            AddChild(mc_defaultBuff);

            tf_stack = new TextBase();
            tf_stack.Name = "tf_stack";
            tf_stack.X = 8;
            tf_stack.Y = 28;
            tf_stack.Width = 50;
            tf_stack.FontName = "Roboto";
            tf_stack.FontSize = 30;
            tf_stack.TextColor = 0xEAECF6;
            tf_stack.UseDefaultShadow = true;
            AddChild(tf_stack);
        }

        private void RefreshIcon()
        {
            // Null and empty are treated alike, so both show the red rectangle instead of
            // attempting a load.
            if (!string.IsNullOrEmpty(_iconPath))
            {
                mc_icon.ImagePath = _iconPath;
                mc_icon.Visible = true;
                mc_defaultBuff.Visible = false;
            }
            else
            {
                mc_icon.Visible = false;
                mc_defaultBuff.Visible = true;
            }
        }
        
        private void RefreshStackDisplay()
        {
            tf_stack.Text = _buffStack.ToString();
            // The count is written even when hidden; it shows only above one, so a stack of 3
            // reads "3" while 0 or 1 shows nothing.
            tf_stack.Visible = _buffStack > 1;
        }
    }
}
