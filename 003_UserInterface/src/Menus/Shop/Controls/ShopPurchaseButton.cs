/*
 * Purchase button that switches to a discount layout when OldCost is positive. RefreshDisplay
 * rebuilds the base layout, then moves the label and cost, shows the old price in the label, draws
 * a red strike line across it, and shows a promo glow. The button also carries a news icon whose
 * animation follows its visibility. While the throbber is showing, the strike is hidden.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Components.Interfaces;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using Math = System.Math;
using UserInterface.Assets;
using UserInterface.Controls.CommonMisc;

using System;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface.Menus.Shop.Controls
{

	/// <summary>
	/// ShopPurchaseButton is a base class for buttons that are suppose to purchase items from the shop with gems/golds/coupons.
	/// </summary>
	public class ShopPurchaseButton : PurchaseButton, IHasRedDot, IFastAccess
	{
		/// <summary>
		/// Exposes the news icon field so callers can read or replace the red-dot icon.
		/// </summary>
		public NewsIcon AssetRedDot
		{
			get => mc_newsIcon;
			set => mc_newsIcon = value;
		}

		protected Sprite mc_strike;

		//red dot abilities
		protected NewsIcon mc_newsIcon = new NewsIcon(NewsIconType.New);

		/// <summary>
		/// Setting the same value returns early, so the animation is not restarted; showing plays
		/// it and hiding releases it.
		/// </summary>
		public bool ShowRedDot
		{
			get => mc_newsIcon.Visible;
			set
			{
				if (mc_newsIcon.Visible == value)
				{
					return;
				}
				mc_newsIcon.Visible  = value;
				if (mc_newsIcon.Visible == true)
					mc_newsIcon.PlayAnimation();
				else
					mc_newsIcon.ReleaseAnimation(); 
			}
		}
		/// <summary>
		/// A null or non-positive value means no discount, and RefreshDisplay then hides the strike
		/// and the glow.
		/// </summary>
		public float? OldCost { get; set; }
		public string OldCostDisplay { get; set; }

		protected BitmapBase mc_promoGlow;

		/// <summary>
		/// The strike is toggled only when a discount is active, so that a throbber change never
		/// shows a strike with no old price behind it.
		/// </summary>
		public override bool ShowThrobber
		{
			set
			{
				base.ShowThrobber = value;
				if (OldCost != null && OldCost > 0)
					mc_strike.Visible = !value;
			}
		}

		public ShopPurchaseButton(string background,
			                 float iconWidth = 90, float iconHeight = 90, float iconX = 0, float iconY = 0,
			                 float costX = 0, float costY = 0, float distance = 20,
			                 float labelX = 0, float labelY = 0, 
			                 bool isCentered = true, float heightboundRatio = 1) :
			base(background, iconWidth, iconHeight, iconX,
				iconY, 
			    costX,  costY, distance,
				labelX, labelY, 
			    isCentered, heightboundRatio)
		{
			mc_promoGlow = new BitmapBase(menuShop.shop_promo_glow);
			mc_promoGlow.Name = "mc_promoGlow";
			mc_promoGlow.X = -12;
			mc_promoGlow.Y = -42;
			mc_promoGlow.Visible = false;
			// Inserted right above the background, so the glow sits behind the icon and texts.
			mc_content.AddChildAt(mc_promoGlow, mc_content.GetChildIndex(mc_background) + 1);

			//red dot abilities
			mc_newsIcon.Name = "mc_newsIcon";
			mc_newsIcon.X = 482;
			mc_newsIcon.Y = 15;
			mc_newsIcon.ScaleX = 1.2f;
			mc_newsIcon.ScaleY = 1.2f;
			mc_newsIcon.Visible = false;
			AddChild(mc_newsIcon);

			mc_strike = new Sprite();
			mc_strike.Name = "mc_strike";
			mc_strike.Y = 4;
			mc_content.AddChild(mc_strike);
		}

		public override void RefreshDisplay()
		{
			base.RefreshDisplay();

			// The discount layout runs after base.RefreshDisplay, so it overrides the positions
			// set there.
			if (OldCost != null && OldCost > 0)
			{
				switch (_currencyId)
				{
					case "RealMoney":
					{
						// Real money has no currency icon to shift, so the label gets a fixed
						// width and the cost gets a fixed X instead.
						tf_label.Width = 205f;
						tf_cost.X = 270f;
						tf_label.FontSize = tf_cost.FontSize - 20;
						tf_label.TextColor = tf_cost.TextColor;
						break;
					}
					default:
					{
						mc_currencyIcon.X -= 50f;
						tf_cost.X -= 50f;
						// The label is placed 35 past the end of the cost text, so TextWidth must
						// reflect the current cost.
						tf_label.X = tf_cost.X + tf_cost.TextWidth + 35f;
						tf_label.FontSize = tf_cost.FontSize - 15;
						tf_label.TextColor = 0xC1B4EC;
						tf_label.Visible = true;
						break;
					}
				}
				tf_label.Text = OldCostDisplay;
				tf_cost.TextColor = 0xEAECF6;
				tf_cost.RefreshText();
				// Drawn after the label text and position are set, because the strike geometry is
				// measured from them.
				DrawStrike();
				mc_strike.Visible = true;
				mc_promoGlow.Visible = true;
			}
			else
			{
				mc_strike.Visible = false;
				mc_promoGlow.Visible = false;
			}
		}

		private void DrawStrike()
		{
			float x;
			if (tf_label.Align == TextFormatAlign.Center)
			{
				x = tf_label.X + (tf_label.Width - tf_label.TextWidth) * 0.5f;
			}
			else if (tf_label.Align == TextFormatAlign.Right)
			{
				x = tf_label.X + tf_label.Width - tf_label.TextWidth;
			}
			else
			{
				x = tf_label.X;
			}
			x -= 3;
			// Clearing first stops repeated refreshes from stacking strike lines.
			mc_strike.Graphics.Clear();
			mc_strike.Graphics.EnableAntiAliasing = true;
			mc_strike.Graphics.LineStyle(Color32.Red, 3.3f);
			mc_strike.Graphics.MoveTo(x, tf_label.Y - 4);
			mc_strike.Graphics.LineTo(x + tf_label.TextWidth + 10, tf_label.Y + 4);
		}
	}
}
