/*
 * A guild check-in tile shows a percentage label above either one reward, as a large icon and
 * amount, or a vertical list of reward rows built from checkInData. The caller sets checkInData
 * and then calls RefreshData, which reads how many entries there are and shows one layout and
 * hides the other. The list's item factory also reads checkInData by index, so the data must stay
 * in place while the list builds rows. IsSelected changes only how the tile looks: it highlights
 * the tile or dims it.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Menus.Guild.Controls
{
	[FastAccessProvider]
	class GuildCheckInItem : Sprite
	{
		public bool IsSelected 
		{
			get
			{
				return mc_activeBg.Visible;
			}
			set
			{
				mc_activeBg.Visible = value;
				// When deselected, an empty filter array removes the shadow that the constructor
				// gives the percent text. The amount, icon and reward list drop to 20% opacity.
				tf_percent.Filters = value?Config.TextColors.LightSkyBlueShadowLarge:new Filter[0];
				tf_percent.TextColor = value ? 15396086u : 9869556u;
				tf_amount.Alpha = value?1:0.2f;
				mc_Icon.Alpha = value?1:0.2f;
				list_rewards.Alpha = value?1:0.2f;
			}
		}
		public string Percent
		{
			get
			{
				return tf_percent.Text;
			}
			set 
			{
				tf_percent.Text = value;
			}
		}

		/// <summary>
		/// This must be assigned before RefreshData is called, because RefreshData reads Count
		/// without a null check.
		/// </summary>
		public List<Game.LevelRewardData> checkInData
		{
			get;
			set;
		}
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
				// The bitmap is reloaded on every assignment, even when the path has not changed.
				mc_Icon.LoadBitmap(_currencyPath);
			}
		}
		BitmapBase mc_activeBg;
		TextBase tf_amount;
		TextBase tf_percent;
		BitmapBase mc_Icon;
		ListBase list_rewards;

		public GuildCheckInItem()
		{
			mc_activeBg = new BitmapBase(Assets.menuGuild.guild_home_frame_checkin_selected);
			mc_activeBg .Name = "mc_activeBg";
			this.AddChild(mc_activeBg );

			tf_percent = new TextBase();
			tf_percent.Name = "tf_percent";
			tf_percent.X = 5;
			tf_percent.Y = 32;
			tf_percent.FontName = "Roboto-Bold";
			tf_percent.FontSize = 30;
			tf_percent.TextColor = 9869556u;
			tf_percent.Width = 200;
			tf_percent.Align = TextFormatAlign.Center;
			tf_percent.Text = "15%";
			tf_percent.Filters = Config.TextColors.LightSkyBlueShadowLarge;
			this.AddChild(tf_percent);

			mc_Icon = new BitmapBase(Assets._loaded.GuildCurrency);
			mc_Icon.Name = "mc_Icon";
			mc_Icon.ScaleX = mc_Icon.ScaleY = 1.8f;
			mc_Icon.X = 10;
			mc_Icon.Y = 60;
			this.AddChild(mc_Icon);

			tf_amount = new TextBase();
			tf_amount.Name = "tf_amount";
			tf_amount.X = 0;
			tf_amount.Y = 270; 
			tf_amount.FontName = "BebasNeue";
			tf_amount.FontSize = 70;
			tf_amount.TextColor = 15396086u;
			tf_amount.Width = 200;
			tf_amount.Align = TextFormatAlign.Center;
			tf_amount.Text = "2";
			this.AddChild(tf_amount);

			list_rewards = new ListBase();
			list_rewards.Name = "list_rewards";
			list_rewards.X = 20;
			list_rewards.Y = 80;
			list_rewards.CreateItemFunction  = TabBtnCreateItemHandler;
			this.AddChild (list_rewards);
		}
		/// <summary>
		/// This is the row factory for list_rewards. Rows are stacked 115 units apart, so index 2
		/// is placed at Y = 230. The index is used directly on checkInData, so the list must never
		/// ask for more rows than the list holds.
		/// </summary>
		DisplayObject TabBtnCreateItemHandler (int itemIndex, object[] args)
		{
			var item = new GuildCheckInRewardItem ();
			item.Name = "reward" + itemIndex;
			item.Y = itemIndex * 115;
			// The last FormatNumber argument here is 2, while the single-reward path in
			// RefreshData passes 1.
			item.Amount = TextUtilities.FormatNumber (checkInData [itemIndex].Amount, 3, 2, 2);
			item.CurrencyPath = string.Format ("_loaded/{0}", Bridges.PlayerProfile.CurrencyData.GetCurrencyIconPath(checkInData[itemIndex].Id));
			return item;
		}
		public override void Dispose()
		{
			base.Dispose();
		}

		/// <summary>
		/// With one entry, only the big icon and amount are shown. With three entries, the list is
		/// shown and ItemCount becomes 3, which matches indexes 0 to 2. With zero entries,
		/// everything is hidden and nothing is updated.
		/// </summary>
		public void RefreshData()
		{
			tf_amount.Visible = mc_Icon.Visible = checkInData.Count == 1;
			list_rewards.Visible = checkInData.Count > 1;
			if (checkInData.Count == 1) {
				Amount = TextUtilities.FormatNumber (checkInData [0].Amount, 3, 2, 1);
				CurrencyPath = string.Format ("_loaded/{0}", Bridges.PlayerProfile.CurrencyData.GetCurrencyIconPath (checkInData [0].Id));
			} else if (checkInData.Count > 1) {
				list_rewards.ItemCount = checkInData.Count;
			}
		}
	}
}
