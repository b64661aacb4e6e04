using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.Components
{
    /// <summary>
    /// A single line drawn with one of the bitmap fonts of combat and combo numbers. The text
    /// sits in a text field named tf whose font is the bitmap font's name.
    /// </summary>
    public class BitmapText : Sprite
    {
        private readonly Textfield tf;
        private BitmapFont _fontName;

        public BitmapText()
        {
            MouseEnabled = false;
            MouseChildren = false;
            tf = new Textfield();
            tf.Name = "tf";
            tf.Multiline = false;
            FontName = BitmapFont.CombatNormal;
            AddChild(tf);
        }

        public BitmapFont FontName
        {
            get { return _fontName; }
            set
            {
                _fontName = value;
                tf.FontName = value.ToString();
            }
        }

        public int FontSize
        {
            get { return tf.FontSize; }
            set { tf.FontSize = value; }
        }

        public string Text
        {
            get { return tf.Text; }
            set { tf.Text = value; }
        }

        public TextFormatAlign Align
        {
            get { return tf.Align; }
            set { tf.Align = value; }
        }

        public TextFormatVAlign VAlign
        {
            get { return tf.VAlign; }
            set { tf.VAlign = value; }
        }
    }
}
