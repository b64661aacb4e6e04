/*
 * A square button that shows either a cooldown time or a currency cost on a 125 by 129 background.
 * Setting Cooldown or Cost rewrites the label, realigns it and shows or hides the currency icon.
 * Whichever of the two was set last decides the layout.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Utilities;

namespace UserInterface.Controls.CommonButtons
{
    public class ActionButton : ButtonBase
    {
        private int _cooldown;
        private int _cost;
        private CurrencyIcon mc_icon;
        protected Sprite mc_background;

        public int Cooldown
        {
            get { return _cooldown; }

            set
            {
                // Cooldown layout: the label is centred across the whole background width from x
                // 0, and the currency icon is hidden.
                _cooldown = value;
                tf.Text = TextUtilities.FormatTime(_cooldown);
                Textfield.Align = TextFormatAlign.Center;
                Textfield.X = 0;
                tf.Width = (float)mc_background.Width;
                mc_icon.Visible = false;
            }
        }

        public int Cost
        {
            get { return _cost; }

            set
            {
                // Cost layout: the text starts at x 70, to the right of the icon at x 43, and
                // takes the remaining width. With the constructor's background that is 125 - 70 =
                // 55.
                _cost = value;
				tf.Text = value.ToString();
                Textfield.Align = TextFormatAlign.Left;
                tf.X = 70;
				tf.Width = (float)mc_background.Width - tf.X;
				mc_icon.Visible = true;
			}
        }

        public string IconPath
        {
            get { return mc_icon.IconPath; }
            set { mc_icon.IconPath = value; }
        }

        public CurrencyIcon AssetCurrencyIcon
        {
            get { return mc_icon; }
            set { mc_icon = value; }
        }

        public ActionButton(string currencyId = "")
        {
            mc_icon = new CurrencyIcon(currencyId)
            {
                Name = "mc_icon",
                ScaleX = 0.24f,
                ScaleY = 0.24f
            };
            mc_content.AddChildAt(mc_icon, 0);

			mc_background = new BitmapBase(commonButton.btn_square_small)
			{
				Name = "mc_background",
				Width = 125f,
				Height = 129f
			};
			// Both children are inserted at index 0, so the background, added second, is drawn
			// below the icon.
			mc_content.AddChildAt(mc_background, 0);

			mc_icon.X = 43;
            // This reads the background's height, so it must come after the background is created:
            // 129 * 0.5 + 2 = 66.5.
            mc_icon.Y = (mc_background.Height * 0.5f) + 2;

			Textfield.FontName = "BebasNeue";
			Textfield.FontSize = 50;
			Textfield.VAlign = TextFormatVAlign.Center;
			Textfield.UseDefaultShadow = true;
            // The starting label covers the right half of the background. It is 62.5 wide, starts
            // at x 62.5 and sits at y 64.5.
            tf.Width = mc_background.Width * 0.5f;
            tf.X = tf.Width;
			tf.Y = mc_background.Height * 0.5f;
            tf.Filters = new Filter[] {
				new GlowFilter(Ixtarex.Engine.UI.Flash.Color32.FromARGB(0x66000000), 6, 6, 2)
			};
        }
    }
}
