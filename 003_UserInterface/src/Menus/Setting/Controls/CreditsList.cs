/*
 * Lays out credits text as a scrolling list of HTML lines, one Textfield per line. Each line is
 * styled by the entry at the same index in Types. The constructor builds four text formats,
 * largest to smallest, into an array indexed by the CreditsType value. Each time the list fills an
 * item, LineDataHandler picks that format, sets the line's HTML and sizes the item to the rendered
 * text height.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Config;

namespace UserInterface.Menus.Setting.Controls
{
    public class CreditsList : TextPaneBase, IFastAccess
    {
        /// <summary>
        /// Indexed by (int)CreditsType, so each type value must fall in 0 to 3. For example, an
        /// entry that casts to 2 gets the 40-point format.
        /// </summary>
        private TextFormat[] formats;
        private TextFormat format_title;
        private TextFormat format_category;
        private TextFormat format_subCategory;
        private TextFormat format_name;
        /// <summary>
        /// Must be set before items are drawn and must have an entry for every index of Lines. Both
        /// are read with the same e.ItemIndex.
        /// </summary>
        public CreditsType[] Types;

        public CreditsList(ListSettings setting)
            : base(setting)
        {
            formats = new TextFormat[4];

            format_title = new TextFormat();
            format_title.FontName = "Roboto";
            format_title.FontSize = 70;
            format_title.Align = TextFormatAlign.Center;
            format_title.Color = 0xEAECF6;
            formats[0] = format_title;

            format_category = new TextFormat();
            format_category.FontName = "Roboto";
            format_category.FontSize = 50;
            format_category.Align = TextFormatAlign.Center;
            format_category.Color = 0xEAECF6;
            formats[1] = format_category;

            format_subCategory = new TextFormat();
            format_subCategory.FontName = "Roboto";
            format_subCategory.FontSize = 40;
            format_subCategory.Align = TextFormatAlign.Center;
            format_subCategory.Color = 0xEAECF6;
            formats[2] = format_subCategory;

            format_name = new TextFormat();
            format_name.FontName = "Roboto";
            format_name.FontSize = 30;
            format_name.Align = TextFormatAlign.Center;
            format_name.Color = 0xEAECF6;
            formats[3] = format_name;
        }

        protected override void LineDataHandler(object sender, ListViewItemEventArgs e)
        {
            Textfield tf = (Textfield)e.DisplayItem;

            tf.Name = "Line" + e.ItemIndex;
            tf.X = Setting.ViewBounds.X;
            tf.Width = Setting.ViewBounds.Width;
            tf.TextFormat = formats[(int)Types[e.ItemIndex]];
            tf.Multiline = true;
            tf.AntiSpillType = AntiSpillType.HALF_HALF;
            tf.StyleSheet = StyleSheet;
            tf.HtmlText = Lines[e.ItemIndex];

            // Measured after HtmlText is assigned, so the height reflects the wrapped lines. For
            // example, a TextHeight of 80 with a LineSpacing of 10 gives a 90-pixel item.
            tf.Height = tf.TextHeight + LineSpacing;

            // The configured field is handed back through the event args as the item to display.
            e.DisplayItem = tf;
        }
    }
}
