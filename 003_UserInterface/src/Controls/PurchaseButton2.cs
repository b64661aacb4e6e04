/*
 * Shows a large orange purchase button that lays out its label, currency icon and cost as one
 * centred row on the background. Setting LabelID or Cost restyles the matching text field to span
 * the background width. RefreshDisplay then measures the three pieces and places them left to
 * right, or in reverse order when the current language is Modern Standard Arabic.
 */
#region

using System.Diagnostics.CodeAnalysis;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Text;
using static UserInterface.Assets.commonButton;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Utilities;

#endregion

namespace UserInterface.Controls
{
	[FastAccess]
	public class PurchaseButton2 : PurchaseButton
	{
		/// <summary>
		/// These font sizes reach the text fields only inside the Cost and LabelID setters, so a
		/// new size shows up after the next differing value is set.
		/// </summary>
		public int CostFontSize = 55;

		public int LabelFontSize = 50;

		public PurchaseButton2(int iconWidth, int iconHeight, int iconX = 0, int iconY = 0) : base(btn_large_orange, iconWidth, iconHeight, iconX, iconY, 400f, 64f, -5f, 75f, 64f, false, 0.74f)
		{
		}

		public PurchaseButton2() : base(btn_large_orange, 100f, 100f, 270f, 15f, 400f, 64f, -5f, 75f, 64f, false, 0.74f)
		{
		}

		[AllowNullLiteral]
		public string LabelID
		{
			set
			{
				if(labelID == value)
				{
					return;
				}
				tf_label.Width = mc_background.Width;
				tf_label.FontSize = LabelFontSize;
				tf_label.Align = TextFormatAlign.Center;
				base.LabelID = value;
			}
		}

		public new float Cost
		{
			get
			{
				return _cost;
			}
			set
			{
				if(_cost == value)
				{
					return;
				}
				// Width, alignment and font are set before the value is stored, so the layout in
				// RefreshDisplay measures the cost text with them.
				tf_cost.Width = mc_background.Width;
				tf_cost.Align = TextFormatAlign.Center;
				tf_cost.FontName = "BebasNeue";
				tf_cost.FontSize = CostFontSize;
				_cost = value;
				RefreshDisplay();
			}
		}

		public override void RefreshDisplay()
		{
			mc_currencyIcon.ImagePath = CurrencyData.GetCurrencyIconPath(_currencyId);
			tf_cost.Text = TextUtilities.FormatNumber(_cost, 3, 2, 2);
			float padding = 5;
			// The row width includes a 5-unit gap on each side of the icon. For example, label
			// 100, icon 40 and cost 60 give 210. On a 400-wide background the label then starts at
			// 95, the icon at 204 and the cost at 244.
			float fullWidth = tf_label.TextWidth + padding + mc_currencyIcon.Bounds.Width + padding + tf_cost.TextWidth;
			float width = mc_background.Width;
			// Arabic reverses the row to icon, cost, label. With the same numbers, the icon sits
			// at 91, the cost at 128 and the label at 201.
			if(LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode)
			{
				tf_label.Align = TextFormatAlign.Left;
				mc_currencyIcon.X = (width - fullWidth) * 0.5f - 4f;
				tf_cost.X = mc_currencyIcon.X + mc_currencyIcon.Bounds.Width + padding - 8f;
				tf_label.X = tf_cost.X + tf_cost.TextWidth + padding + 8f;
				return;
			}
			tf_label.X = (width - fullWidth) * 0.5f;
			mc_currencyIcon.X = tf_label.X + tf_label.TextWidth + padding + 4f;
			tf_cost.X = mc_currencyIcon.X + mc_currencyIcon.Bounds.Width + padding - 5f;
		}

		[SuppressMessage("ReSharper", "ConditionIsAlwaysTrueOrFalse")]
		[SuppressMessage("ReSharper", "HeuristicUnreachableCode")]
		public override void RefreshText()
		{
			if(labelID != null)
			{
				Label = LocalizationManager.FromStringID(labelID);
			}
		}
	}
}
