/*
 * Text pane whose line callback formats each line's Textfield with a fixed Roboto style and the
 * pane's StyleSheet, then fills it with that line's HTML.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.Components
{
    public class TextPaneBase : TextPane
    {
        /// <summary>
        /// The field is read each time a line is formatted, so a change affects only lines laid out
        /// afterwards.
        /// </summary>
        public TextFormatAlign DefaultAlign = TextFormatAlign.Justify;

        public TextPaneBase(ListSettings setting) : base(setting)
        {
        }
                
        protected override void LineDataHandler(object sender, ListViewItemEventArgs e)
        {
            var Line = (Textfield)e.DisplayItem;
            Line.Name = "Line" + e.ItemIndex;
            Line.X = this.Setting.ViewBounds.X;
            Line.Width = this.Setting.ViewBounds.Width;
            var format = new TextFormat()
            {
                FontName = "Roboto",
                FontSize = 30,
                Align = DefaultAlign,
                Color = 0xEAECF6,
                Leading = 12
            };
            Line.TextFormat = format;
            Line.Multiline = true;
            Line.AntiSpillType = AntiSpillType.PRECISE;
            Line.StyleSheet = StyleSheet;
            Line.HtmlText = Lines[e.ItemIndex];
            // Height is the measured text height plus LineSpacing; for example, a TextHeight of 40
            // and a LineSpacing of 8 give 48.
            Line.Height = (float)(Line.TextHeight + LineSpacing);

            e.DisplayItem = Line;
        }
    }
}
