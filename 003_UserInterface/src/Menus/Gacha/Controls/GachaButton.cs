/*
 * Shows a gacha draw's cost in one or two currencies on an orange purchase button, plus a numbered
 * badge. The constructor adds a second cost text, a second currency icon and the badge to the
 * layout inherited from PurchaseButton. Assigning GachaVO calls RefreshDisplay, which shows, hides
 * and positions those pieces from the VO's quantities and currency ids.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.Gacha.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Components.Interfaces;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Utilities;
using Ixtarex.Aspects;
namespace UserInterface.Menus.Gacha.Controls
{
	[FastAccess(Dependents=new Type[] {typeof(UserInterface.Controls.CommonButtons.PurchaseButton)})]
	public class GachaButton : PurchaseButton, IHasRedDot, IFastAccess
	{
		private GachaVO _gachaVO;

		private NewsIcon mc_newsIcon;

		protected TextBase tf_cost2;

		protected ImageLoaderBase mc_currencyIcon2;

		public GachaVO GachaVO
		{
			get
			{
				return this._gachaVO;
			}
			internal set
			{
				this._gachaVO = value;
				// Refreshes at once, so the layout always follows the newly assigned VO.
				this.RefreshDisplay();
			}
		}

		public NewsIcon AssetRedDot
		{
			get
			{
				return this.mc_newsIcon;
			}
			set
			{
				this.mc_newsIcon = value;
			}
		}

		// Reads and writes the visibility of whichever icon AssetRedDot currently holds; showing
		// it starts its animation and hiding it releases the animation.
		public bool ShowRedDot
		{
			get
			{
				return this.mc_newsIcon.Visible;
			}
			set
			{
				this.mc_newsIcon.Visible = value;
				if (value)
				{
					this.mc_newsIcon.PlayAnimation();
				}
				else
				{
					this.mc_newsIcon.ReleaseAnimation();
				}
			}
		}

		public override bool ShowThrobber
		{
			set
			{
				base.ShowThrobber = value;
				// The second icon and cost text are toggled opposite to the throbber, alongside
				// what the base setter does.
				this.mc_currencyIcon2.Visible = !value;
				this.tf_cost2.Visible = !value;
			}
		}

		public GachaButton() : base(commonButton.btn_large_orange, 90f, 90f, 0f, 0f, 0f, 0f, 20f, 0f, 0f, true, 0.74f)
		{
			// The background is shrunk to 80% and shifted 40 units left, so the cost texts take
			// half of the scaled width.
			this.mc_background.ScaleX = 0.8f;
			this.mc_background.ScaleY = 0.8f;
			this.mc_background.X = -40f;
			this.tf_cost.Width = this.mc_background.Width * 0.5f;
			this.tf_cost.FontName = "BebasNeue";
			this.tf_cost.FontSize = 50;
			this.tf_cost.Filters = TextColors.BasicShadow;
			this.tf_cost2 = new TextBase();
			this.tf_cost2.Name = "tf_cost2";
			this.tf_cost2.Width = this.mc_background.Width * 0.5f;
			this.tf_cost2.FontName = "BebasNeue";
			this.tf_cost2.FontSize = 50;
			this.tf_cost2.Filters = TextColors.BasicShadow;
			this.mc_content.AddChild(this.tf_cost2);
			this.mc_currencyIcon2 = new ImageLoaderBase(90f, 90f);
			this.mc_currencyIcon2.Name = "mc_icon2";
			this.mc_currencyIcon2.Y = 7f;
			this.mc_content.AddChild(this.mc_currencyIcon2);
			this.mc_newsIcon = new NewsIcon(NewsIconType.Number);
			this.mc_newsIcon.Name = "mc_news";
			this.mc_newsIcon.X = 346f;
			this.mc_newsIcon.Y = 10f;
			this.mc_newsIcon.Visible = false;
			this.Content.AddChild(this.mc_newsIcon);
			// The hit area, 370 by 106 starting 15 units left of the origin, covers the badge
			// placed at X 346.
			base.HitRect = new Rectangle(-15f, 0f, 370f, 106f);
		}

		public override void RefreshDisplay()
		{
			// With no VO the previous layout stays unchanged.
			if (this._gachaVO != null)
			{
				this.mc_currencyIcon.X = 25f;
				this.mc_currencyIcon.Y = 7f;
				this.tf_cost.X = 115f;
				this.tf_cost.Y = 50f;
				this.tf_cost.Align = TextFormatAlign.Left;
				this.tf_cost.FontName = "BebasNeue";
				this.tf_cost.FontSize = 50;
				this.tf_cost.TextColor = 15396086u;
				// The primary cost text is written even for a zero quantity; the free branch below
				// then replaces it with a localized string.
				this.tf_cost.Text = string.Format("<Font face='LatinTitle'>{0}</Font>", TextUtilities.FormatNumber(this._gachaVO.PrimaryCurrencyQty, 3, 2, 1));
				if (this._gachaVO.PrimaryCurrencyQty > 0)
				{
					this.mc_currencyIcon.ImagePath = CurrencyData.GetCurrencyIconPath(this._gachaVO.PrimaryCurrencyId);
					this.mc_currencyIcon.Visible = true;
					this.mc_currencyIcon.Alpha = 1f;
					// The badge appears, showing the count, only when ChanceNum is positive.
					this.ShowRedDot = (this._gachaVO.ChanceNum > 0);
					if (this.ShowRedDot)
					{
						this.mc_newsIcon.SetNumber(this._gachaVO.ChanceNum);
					}
					// A null secondary id or the literal "None" means a single-currency cost.
					if (this._gachaVO.SecondaryCurrencyId != null && !this._gachaVO.SecondaryCurrencyId.Equals("None"))
					{
						this.tf_cost2.Y = 50f;
						this.tf_cost2.FontName = "BebasNeue";
						this.tf_cost2.FontSize = 50;
						this.tf_cost2.TextColor = 15396086u;
						this.tf_cost2.Align = TextFormatAlign.Left;
						this.tf_cost2.HtmlText = string.Format("<Font face='LatinTitle'>{0}</Font>", TextUtilities.FormatNumber(this._gachaVO.SecondaryCurrencyQty, 3, 2, 1));
						this.mc_currencyIcon2.ImagePath = CurrencyData.GetCurrencyIconPath(this._gachaVO.SecondaryCurrencyId);
						this.mc_currencyIcon2.Visible = true;
						this.tf_cost2.Visible = true;
						// The two icon-and-text pairs are aligned from offsets 25 and 167, so they
						// sit side by side.
						PositionUtilities.AlignTextWithIcon(this.tf_cost, this.mc_currencyIcon, this.mc_currencyIcon.Bounds, 43f, true, 25f);
						PositionUtilities.AlignTextWithIcon(this.tf_cost2, this.mc_currencyIcon2, this.mc_currencyIcon2.Bounds, 43f, true, 167f);
						// A second cost wider than 50 shifts all four elements left by half the
						// excess, e.g. a width of 80 shifts them (80 - 50) * 0.5 = 15.
						if ((float)this.tf_cost2.TextWidth > 50f)
						{
							float shiftX = ((float)this.tf_cost2.TextWidth - 50f) * 0.5f;
							this.tf_cost.X = this.tf_cost.X - shiftX;
							this.tf_cost2.X = this.tf_cost2.X - shiftX;
							this.mc_currencyIcon.X = this.mc_currencyIcon.X - shiftX;
							this.mc_currencyIcon2.X = this.mc_currencyIcon2.X - shiftX;
							return;
						}
					}
					else
					{
						// A single cost is aligned from offset 103, and the second pair is hidden.
						PositionUtilities.AlignTextWithIcon(this.tf_cost, this.mc_currencyIcon, this.mc_currencyIcon.Bounds, 43f, true, 103f);
						this.mc_currencyIcon2.Visible = false;
						this.tf_cost2.Visible = false;
					}
				}
				else
				{
					// A zero quantity is treated as free: both icons and the second text are
					// hidden, and the text is centered over the background at bg.X + (bg.Width -
					// text.Width) / 2.
					this.mc_currencyIcon.Visible = (this.mc_currencyIcon2.Visible = false);
					this.mc_currencyIcon2.Visible = false;
					this.tf_cost2.Visible = false;
					this.tf_cost.Align = TextFormatAlign.Center;
					this.tf_cost.StringID = "menu.common_iap_currency_free";
					this.tf_cost.X = this.mc_background.X + (this.mc_background.Width - this.tf_cost.Width) * 0.5f;
				}
			}
		}
	}
}
