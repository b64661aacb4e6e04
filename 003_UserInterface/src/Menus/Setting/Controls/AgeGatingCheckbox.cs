/*
 * Draws a square checkbox with a localized label to its left. An 86x86 filled square is the
 * unchecked look, and the bitmap assigned to mc_on is layered above it. The label text comes from
 * a string ID, and only the square responds to clicks.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Menus.Setting.Controls
{
    public class AgeGatingCheckbox : CheckBoxBase, IFastAccess
    {
        public string LabelID
        {
            get { return tf_label.StringID; }
            set { tf_label.StringID = value; }
        }

        public TextBase TextField { get { return tf_label; } }

        private TextBase tf_label;

        public AgeGatingCheckbox()
        {
            Sprite mc_off = Draw.DrawRectangle(86, 86, 0x1E2E61);
            mc_off.Name = "mc_off";
            AddChild(mc_off);

            // Added after mc_off, so this bitmap is drawn over the unchecked square when both are
            // shown.
            mc_on = new BitmapBase(menuSettings.settings_checkbox_full);
            mc_on.Name = "mc_on";
            AddChild(mc_on);

            tf_label = new TextBase();
            tf_label.Name = "tf_label";
            // The label spans X -214 to -14 and is right-aligned. This leaves a 14-pixel gap
            // before the box at X 0.
            tf_label.X = -214;
            tf_label.Y = 0;
            tf_label.Width = 200;
            tf_label.Height = 86;
            tf_label.FontName = "Roboto";
            tf_label.FontSize = 30;
            tf_label.TextColor = 0x8892C8;
            tf_label.Align = TextFormatAlign.Right;
            AddChild(tf_label);

            // Bounds are taken in the control's own coordinates from the 86x86 square only. Clicks
            // on the label to its left therefore do not toggle the box.
            HitRect = mc_off.GetBounds(this);
        }
    }
}
