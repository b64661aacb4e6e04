/*
 * Currency button that adds a text label showing the currency name.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.Main.Controls
{
    public class WalletCurrencyItem : FreemiumBarCurrencyButton
    {
        private TextBase tf_currencyName;

        /// <summary>
        /// This hides the base property, so only a set through a WalletCurrencyItem reference
        /// updates the label, while a set through a base-typed reference runs only the base setter.
        /// </summary>
        public new string Currency
        {
            get { return base.Currency; }
            set 
            { 
                base.Currency = value;

                tf_currencyName.Text = value;
            }
        }

        public WalletCurrencyItem()
        {
            tf_currencyName = new TextBase();
            tf_currencyName.Name = "tf_currencyName";
            tf_currencyName.X = 0;
            tf_currencyName.Y = 80;
            tf_currencyName.Width = 255;
            tf_currencyName.FontSize = 42;
            tf_currencyName.TextColor = 0xEAECF6;
            AddChild(tf_currencyName);
        }

        /// <summary>
        /// These bounds are fixed and do not depend on the children, so the label at Y 80 lies
        /// below the bottom edge at 61.5.
        /// </summary>
        public override Rectangle UpdateLocalBounds()
        {
            return new Rectangle(0, -13.5f, 281.5f, 75);
        }
    }
}
