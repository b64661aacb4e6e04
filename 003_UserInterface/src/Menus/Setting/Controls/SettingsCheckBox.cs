/*
 * Shows a checkbox built from an empty-box image, a check-mark image drawn over it, and a label to
 * the right. The checked state is just whether the check mark is visible, and no click handling
 * happens in this class.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Components;

namespace UserInterface.Menus.Setting.Controls
{
    internal class SettingsCheckBox : Sprite
    {
        /// <summary>
        /// No separate flag exists, so reading Value reports the check mark's current visibility.
        /// </summary>
        public bool Value
        {
            get { return checkMark.Visible; }
            set { checkMark.Visible = value; }
        }

        public SettingsCheckBox(string labelID)
        {
            emptyBox = new BitmapBase(menuSettings.settings_checkbox_empty);
            emptyBox.Name = "emptyBox";
            AddChild(emptyBox);

            checkMark = new BitmapBase(menuSettings.settings_checkbox_full);
            checkMark.Name = "checkMark";
            checkMark.Visible = false;
            AddChild(checkMark);

            // The hit area is the empty box's bounds only, taken before the label is added, so the
            // label is not part of the clickable area.
            HitRect = emptyBox.GetBounds(this);

            tf_label = new TextBase();
            tf_label.Name = "tf_label";
            tf_label.X = 115;
            tf_label.Y = 40;
            tf_label.TextColor = 0x9698F4u;
            tf_label.Width = 500;
            tf_label.FontName = "Roboto";
            tf_label.FontSize = 35;
            tf_label.IsUpperCase = false;
            tf_label.MouseEnabled = false;
            tf_label.Align = TextFormatAlign.Left;
            tf_label.StringID = labelID;
            AddChild(tf_label);
        }

        BitmapBase checkMark;
        BitmapBase emptyBox;
        TextBase tf_label;
    }
}
