/*
 * Builds the guild members panel: a heading, a scrolling list of GuildMemberItem rows, and a daily
 * reward strip with send-gift and collect buttons, a currency icon and an amount. The constructor
 * creates and places every child at fixed coordinates. Other code fills and wires the panel
 * through the public properties. Animate replays the entrance: it hides the parts and then fades
 * them back in with staggered tweens.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;

using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Utilities;

namespace UserInterface.Menus.Guild.Controls
{
	internal class GuildMembersTab : Sprite
	{
		private TextBase tf_members;
		private ScrollableListBase list_members;
		private BitmapBase mc_rewardBg;
		/// <summary>
		/// Groups the reward title, both buttons, the separator, the currency icon and the amount,
		/// so Animate can fade and slide them together as one node.
		/// </summary>
		private Sprite mc_rewardHolder;
		private TextBase tf_dailyRewardTitle;
		private RedDotButton btn_sendGift;
		private RedDotButton btn_Collect;
		private BitmapBase mc_rewardIcon;
		private TextBase tf_rewardAmount;

		public ScrollableListBase List_members
		{
			get
			{
				return list_members;
			}
			// Animate fades whatever list this field holds when it runs, and the setter neither
			// adds the new list as a child nor masks it.
			set
			{
				list_members = value;
			}
		}
		public RedDotButton CollectButton
		{
			get
			{
				return btn_Collect;
			}
		}
		public RedDotButton GiftButton
		{
			get
			{
				return btn_sendGift;
			}
		}
		public TextBase GuildMembersLabel
		{
			get
			{
				return tf_members;
			}
		}
		public TextBase GuildRewardsAmount
		{
			get
			{
				return tf_rewardAmount;
			}
		}

		public GuildMembersTab()
		{
			tf_members = new TextBase();
			tf_members.Name = "tf_members";
			tf_members.X = 45f;
			tf_members.Y = 95f;
			tf_members.FontName = "BebasNeue";
			tf_members.FontSize = 50;
			tf_members.TextColor = 9869556u;
			tf_members.Width = 530f;
			tf_members.Align = TextFormatAlign.Left;
			base.AddChild(tf_members);
			// The mask starts further up and left than the list bounds passed below and is larger
			// (2010 by 731 against 1955 by 712), so content drawn slightly past those bounds stays
			// visible.
			Rectangle rect = new Rectangle(-40f, -23f, 2010f, 731f);
			list_members = new ScrollableListBase(ListStrategies.FIXED, typeof(GuildMemberItem), new Rectangle(-3f, -3f, 1955f, 712f), new Rectangle?(new Rectangle(0f, 0f, 1952f, 709f)), 1f, 2, 23f, 28f, false, 0.1f, 0.1f, 0.75f, 20f);
			list_members.Name = "list_members";
			list_members.X = 48f;
			list_members.Y = 227f;
			list_members.AddMask(rect);
			base.AddChild(list_members);
			// Added to this sprite rather than to the holder, so Animate fades it in place without
			// the holder's slide.
			mc_rewardBg = new BitmapBase(menuGuild.guild_member_frame_rewards);
			mc_rewardBg.Name = "mc_rewardBg";
			mc_rewardBg.X = 247f;
			mc_rewardBg.Width = 1800f;
			base.AddChild(mc_rewardBg);
			mc_rewardHolder = new Sprite();
			mc_rewardHolder.Name = "mc_rewardHolder";
			// Children draw in the order they are added, so the holder and its contents render
			// above the reward background.
			base.AddChild(mc_rewardHolder);
			tf_dailyRewardTitle = new TextBase();
			tf_dailyRewardTitle.Name = "tf_dailyRewardTitle";
			tf_dailyRewardTitle.X = 642f;
			tf_dailyRewardTitle.Y = 96f;
			tf_dailyRewardTitle.FontName = "BebasNeue";
			tf_dailyRewardTitle.FontSize = 50;
			tf_dailyRewardTitle.TextColor = 15396086u;
			tf_dailyRewardTitle.Width = 400f;
			tf_dailyRewardTitle.Align = TextFormatAlign.Center;
			tf_dailyRewardTitle.Filters = TextColors.LightBlueShadowLarge;
			tf_dailyRewardTitle.StringID = "menu.inbox_message_daily_reward";
			mc_rewardHolder.AddChild(tf_dailyRewardTitle);
			btn_sendGift = new RedDotButton(commonButton.btn_large);
			btn_sendGift.Name = "btn_sendGift";
			btn_sendGift.X = 1085f;
			btn_sendGift.Y = 53f;
			btn_sendGift.AssetBackground.ScaleX = 0.85f;
			btn_sendGift.AssetBackground.ScaleY = 0.85f;
			btn_sendGift.Textfield.Align = TextFormatAlign.Left;
			btn_sendGift.Textfield.Width = 205f;
			btn_sendGift.Textfield.X = 40f;
			btn_sendGift.Textfield.Y = 45f;
			btn_sendGift.Textfield.FontSize = 45;
			btn_sendGift.Textfield.Filters = TextColors.BasicShadow;
			btn_sendGift.LabelID = "guild.send_gc_button_no_icon";
			btn_sendGift.AssetRedDot.X = 305f;
			btn_sendGift.AssetRedDot.Y = 10f;
			mc_rewardHolder.AddChild(btn_sendGift);
			// Bounds are reset after the button is added to the holder, to a fixed 260 by 88 area
			// starting at the button's origin.
			btn_sendGift.ResetBound(new Rectangle(0f, 0f, 260f, 88f));
			BitmapBase bitmapBase = new BitmapBase(_loaded.GuildCurrency);
			bitmapBase.ScaleX = (bitmapBase.ScaleY = 0.25f);
			bitmapBase.X = 230f;
			bitmapBase.Y = -13f;
			// Inserted at index 2 of the button's content rather than appended, so the icon sits
			// at that depth among the button's existing children.
			btn_sendGift.Content.AddChildAt(bitmapBase, 2);
			BitmapBase bitmapBase2 = new BitmapBase(menuGuild.guild_member_frame_rewards_separator);
			bitmapBase2.Name = "mc_rewardsSeparator";
			bitmapBase2.X = 1442f;
			bitmapBase2.Y = 35f;
			mc_rewardHolder.AddChild(bitmapBase2);
			btn_Collect = new RedDotButton(commonButton.btn_large_orange, false, true, false, 0.74f);
			btn_Collect.Name = "btn_Collect";
			btn_Collect.AssetBackground.ScaleX = 0.68f;
			btn_Collect.AssetBackground.ScaleY = 0.68f;
			// Runs before the text field's Y, font size and filters are set, so those settings
			// come after it.
			btn_Collect.RefreshTextField();
			btn_Collect.Textfield.Y = 45f;
			btn_Collect.Textfield.FontSize = 45;
			btn_Collect.Textfield.Filters = TextColors.BasicShadow;
			btn_Collect.X = 1461f;
			btn_Collect.Y = 53f;
			btn_Collect.AssetRedDot.X = 325f;
			btn_Collect.AssetRedDot.Y = 10f;
			btn_Collect.LabelID = "guild.collect_gc_button";
			mc_rewardHolder.AddChild(btn_Collect);
			BitmapBase bitmapBase3 = new BitmapBase(menuGuild.guild_member_frame_rewards_currency);
			bitmapBase3.Name = "mc_rewardsIconBg";
			bitmapBase3.X = 1802f;
			bitmapBase3.Y = 11f;
			mc_rewardHolder.AddChild(bitmapBase3);
			mc_rewardIcon = new BitmapBase(_loaded.GuildCurrency);
			mc_rewardIcon.Name = "mc_rewardIcon";
			mc_rewardIcon.ScaleX = (mc_rewardIcon.ScaleY = 0.25f);
			mc_rewardIcon.X = 1835f;
			mc_rewardIcon.Y = 40f;
			mc_rewardHolder.AddChild(mc_rewardIcon);
			tf_rewardAmount = new TextBase();
			tf_rewardAmount.Name = "tf_rewardAmount";
			tf_rewardAmount.MouseEnabled = false;
			tf_rewardAmount.X = 1940f;
			tf_rewardAmount.Y = 103f;
			tf_rewardAmount.FontName = "BebasNeue";
			tf_rewardAmount.FontSize = 45;
			tf_rewardAmount.Width = 140f;
			tf_rewardAmount.Align = TextFormatAlign.Left;
			// Starts as "10"; other code changes it through GuildRewardsAmount.
			tf_rewardAmount.Text = "10";
			mc_rewardHolder.AddChild(tf_rewardAmount);
		}

		/// <summary>
		/// Resets and replays the entrance. The chained assignment sets all four alphas to 0. The
		/// heading drops from its resting Y of 95 to 115 and the holder from 0 to 10, and each
		/// tweens back up while fading in. The background starts at once, the holder after a delay
		/// of 100 and the list after 150, all with duration 200.
		/// </summary>
		internal void Animate()
		{
			Sprite rewardHolder = this.mc_rewardHolder;
			TextBase members = this.tf_members;
			float startAlpha;
			this.mc_rewardBg.Alpha = (startAlpha = (this.list_members.Alpha = 0f));
			members.Alpha = startAlpha;
			rewardHolder.Alpha = startAlpha;
			this.tf_members.Y = 115f;
			this.mc_rewardHolder.Y = 10f;
			TweenMax.To(this.tf_members, 200, new { Alpha = 1, Y = 95 }, int.MinValue, null);
			TweenMax.To(this.mc_rewardBg, 200, new { Alpha = 1 }, int.MinValue, null);
			TweenMax.To(this.mc_rewardHolder, 200, new { Alpha = 1, Y = 0, Delay = 100 }, int.MinValue, null);
			TweenMax.To(this.list_members, 200, new { Alpha = 1, Delay = 150 }, int.MinValue, null);
		}
	}
}
