/*
 * A single row in GuildCheckInItem's reward list, showing a currency icon with its amount to the
 * right. The owner sets Amount and CurrencyPath, and its factory decides where the row goes
 * vertically.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;

namespace UserInterface.Menus.Guild.Controls
{
	[FastAccessProvider]
	class GuildCheckInRewardItem : Sprite
	{
		public string Amount 
		{
			get
			{
				return tf_amount.Text;
			}
			set
			{
				tf_amount.Text = value;
			}
		}

		string _currencyPath;
		public string CurrencyPath
		{
			get
			{
				return _currencyPath;
			}
			set
			{
				_currencyPath = value;
				// The bitmap loads right away on each assignment. The owner passes a path that
				// starts with "_loaded/".
				mc_Icon.LoadBitmap(_currencyPath);
			}
		}
		TextBase tf_amount;
		BitmapBase mc_Icon;

		public GuildCheckInRewardItem()
		{
			
			// The guild currency bitmap is shown until CurrencyPath replaces it.
			mc_Icon = new BitmapBase(Assets._loaded.GuildCurrency);
			mc_Icon.Name = "mc_Icon";
			mc_Icon.ScaleX = mc_Icon.ScaleY = 1.2f;
			this.AddChild(mc_Icon);

			tf_amount = new TextBase();
			tf_amount.Name = "tf_amount";
			// The text starts at X 120, to the right of the icon, and is left-aligned so longer
			// amounts grow to the right.
			tf_amount.X = 120;
			tf_amount.Y = 60; 
			tf_amount.FontName = "BebasNeue";
			tf_amount.FontSize = 65;
			tf_amount.TextColor = 15396086u;
			tf_amount.Width = 130;
			tf_amount.Align = TextFormatAlign.Left;
			tf_amount.Text = "2";
			this.AddChild(tf_amount);
		}
	}
}
