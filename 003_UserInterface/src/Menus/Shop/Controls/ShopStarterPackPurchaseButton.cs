/*
 * Purchase button for starter packs that shows the original price as a struck-through label beside
 * the current cost. The strike is drawn with two thin bars: a faint dark bar offset one unit down
 * and right under a colored bar. RefreshCosts sets both texts and sizes the bars from the label's
 * text width. For real-money prices, RefreshDisplay restyles the texts and hides the currency
 * icon.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.OnlinePlatform;
using UserInterface.Bridges.Shop;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.Shop.Controls
{
    public class ShopStarterPackPurchaseButton : PurchaseButton
    {
        /// <summary>
        /// Faint shadow bar at 30% alpha, offset one unit from the colored bar.
        /// </summary>
        private Sprite mc_discountLine1;
        private Sprite mc_discountLine2;

        public ShopStarterPackPurchaseButton() : base(UserInterface.Assets.commonButton.btn_large_orange)
        {
            {
                mc_discountLine1 = Draw.DrawRectangle(0, 0, 100, 3, 0, null);
                mc_discountLine1.Name = "mc_discountLine1";
                mc_discountLine1.X = 83;
                mc_discountLine1.Y = 64;
                mc_discountLine1.Alpha = 0.3f;

                mc_content.AddChild(mc_discountLine1);

                mc_discountLine2 = Draw.DrawRectangle(0, 0, 100, 3, 0xC1B4EC, null);
                mc_discountLine2.Name = "mc_discountLine2";
                mc_discountLine2.X = 82;
                mc_discountLine2.Y = 63;

                mc_content.AddChild(mc_discountLine2);
            }
        }

        public override void RefreshDisplay()
        {
            tf_cost.FontName = "BebasNeue";
            tf_cost.FontSize = 45;
            tf_cost.TextColor = 0xEAECF6;

            tf_label.FontName = "BebasNeue";
            tf_label.FontSize = 50;
            tf_label.TextColor = 0xC1B4EC;
            // The label is hidden when it has no text, for example when no original price was
            // given.
            tf_label.Visible = (tf_label.Text != null && tf_label.Text.Length > 0);

            {
                // Real-money prices stretch both texts to fit and hide the currency icon, since
                // the price text carries its own currency symbol.
                if ("RealMoney" == CurrencyId)
                {
                    tf_label.AntiSpillType = AntiSpillType.STRETCH;
                    tf_cost.AntiSpillType = AntiSpillType.STRETCH;

                    tf_label.X = 85;
                    tf_label.Width = 205;
                    tf_cost.Width = 195f;
                    tf_cost.X = 230;
                    tf_cost.Align = TextFormatAlign.Center;

                    //hide the space where the currency icon
                    mc_currencyIcon.Visible = false;
                }
            }
        }

        /// <summary>
        /// With a null replacedPrice the label becomes only the currency symbol. Bar widths are the
        /// label width plus 12, so the strike reaches past the text.
        /// </summary>
        public void RefreshCosts(float? replacedPrice, float cost)
        {
            this.Label = CurrencySymbol + replacedPrice;
            tf_cost.Text = CurrencySymbol + cost;

            mc_discountLine1.Width = tf_label.TextWidth + 12;
            mc_discountLine2.Width = tf_label.TextWidth + 12;
        }

        /// <summary>
        /// Null strings become empty, so the label then hides on the next RefreshDisplay, and the
        /// bars shrink to 12 wide.
        /// </summary>
        public void RefreshCosts(string displayReplacedPrice, string displayPrice)
        {
            this.Label = displayReplacedPrice == null ? "" : displayReplacedPrice;
            tf_cost.Text = displayPrice == null ? "" : displayPrice;
            mc_discountLine1.Width = tf_label.TextWidth + 12;
            mc_discountLine2.Width = tf_label.TextWidth + 12;
        }

        public override bool ShowThrobber
        {
            // The strike bars are hidden while the throbber shows and shown again when it is
            // cleared.
            set
            {
                base.ShowThrobber = value;
                mc_discountLine1.Visible = !value;
                mc_discountLine2.Visible = !value;
            }
        }
    }
}
