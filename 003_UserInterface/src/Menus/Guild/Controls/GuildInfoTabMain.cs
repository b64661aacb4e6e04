/*
 * Builds the main page of a guild info tab as four child sprites: a name header, a message of the
 * day, a guild bank and check-in rewards. The constructor lays each one out at fixed coordinates
 * with placeholder or localized text. RefreshData later overwrites the name, alias, level, member
 * counts, bank amount and battle rating from a clan component. Animate fades and slides the four
 * groups back to their constructor positions with staggered delays. The check-in list builds its
 * entries through CheckInItemCreationHandler, and the buttons, timer and list are exposed as
 * properties; this class registers no event listeners itself.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using static Ixtarex.Engine.UI.Controls.ListView;
using UserInterface.Controls.CommonButtons;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Utilities;
using UserInterface.Assets;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Config;

namespace UserInterface.Menus.Guild.Controls
{
	internal class GuildInfoTabMain : Sprite
	{
		/// <summary>
		/// The header widgets below all live inside mc_nameHolder, so Animate moves and fades them
		/// as one unit.
		/// </summary>
		private Sprite mc_nameHolder;
		private Sprite mc_guildAlias;
		private TextBase tf_guildAlias;
		private TextBase tf_guildName;
		private BitmapBase mc_nameSeparator;
		private TextBase tf_guildLevel;
		private BattleRating mc_guildBattleRating;
		private TextBase tf_memberNumber;
		private SimpleButton btn_leaveGuild;

		/// <summary>
		/// The message-of-the-day group is positioned and animated as one unit through
		/// mc_messageHolder.
		/// </summary>
		private Sprite mc_messageHolder;
		private BitmapBase mc_messageSeparator;
		private BitmapBase mc_messageBg;
		private TextBase tf_messageTitle;
		private TextBase tf_message;

		/// <summary>
		/// The guild bank group holds the bank amount and the shop button under mc_guildBankHolder.
		/// </summary>
		private Sprite mc_guildBankHolder;
		private BitmapBase mc_guildBankSeparator;
		private TextBase tf_guildBankTitle;
		private FreemiumBarCurrencyButton mc_guildBankAmount;
		private SimpleButton btn_shop;

		/// <summary>
		/// The check-in group holds the description, the countdown, the reward list and the
		/// check-in button under mc_checkInRewardsHolder.
		/// </summary>
		private Sprite mc_checkInRewardsHolder;
		private TextBase tf_checkInRewardsTitle;
		private TextBase tf_checkInRewardsDesc;
		private TimerText mc_checkinTimer;
		private TextBase tf_checkinTimerLabel;
		private TextBase tf_memberCheckedin;
		private RedDotButton btn_checkIn;

		/// <summary>
		/// Its entries are produced by CheckInItemCreationHandler, which the constructor assigns as
		/// CreateItemFunction.
		/// </summary>
		private ListBase list_checkIn;

		/// <summary>
		/// This property and the ones below hand out the interactive parts, so the owning menu can
		/// fill the list, attach click handlers and drive the countdown.
		/// </summary>
		public ListBase List_checkIn
		{
			get { return list_checkIn; }
		}

		public RedDotButton CheckinButton
		{
			get { return btn_checkIn; }
		}

		public TimerText CheckinTimer
		{
			get { return mc_checkinTimer; }
		}

		public SimpleButton ShopButton
		{
			get { return btn_shop; }
		}

		public SimpleButton LeaveButton
		{
			get { return btn_leaveGuild; }
		}

		#region Constructor
		public GuildInfoTabMain ()
		{
			// No Y is set here, so the holder rests at 0, which is the value Animate tweens it
			// back to.
			mc_nameHolder = new Sprite { Name = "mc_nameHolder" };
			AddChild(mc_nameHolder);

			// GUILD ALIAS
			mc_guildAlias = new BitmapBase(menuGuild.guild_home_frame_banner) { Name = "mc_guildAlias", X = -28, Y = -5 };
			mc_nameHolder.AddChild(mc_guildAlias);

			// GUILD ALIAS TEXT
			tf_guildAlias = new TextBase
			{
				Name = "tf_guildAlias",
				X = 12,
				Y = 150,
				FontName = "BebasNeue",
				FontSize = 80,
				TextColor = 0x4CC3FB,
				Width = 250,
				Align = TextFormatAlign.Center,
				Text = "!AAA"
			};
			// The '!AAA' text is a placeholder that RefreshData replaces with the clan alias once
			// a clan is present.
			mc_nameHolder.AddChild(tf_guildAlias);

			//GUILD NAME
			tf_guildName = new TextBase
			{
				Name = "tf_guildName",
				X = 260,
				Y = 118,
				FontName = "BebasNeue",
				FontSize = 95,
				TextColor = 0xEAECF6,
				Width = 600,
				Align = TextFormatAlign.Left,
				Text = "!GUILD NAME",
				Filters = TextColors.LightSkyBlueShadowLarge,
			};
			mc_nameHolder.AddChild(tf_guildName);

			// NAME SEPARATOR
			mc_nameSeparator = new BitmapBase(menuGuild.guild_home_title_separator) { Name = "mc_nameSeparator", Height = 70, X = 430, Y = 170 };
			mc_nameHolder.AddChild(mc_nameSeparator);

			// GUILD BATTLE RATING
			mc_guildBattleRating = new BattleRating { Name = "tf_guildBattleRating", ScaleX = 0.8f, ScaleY = 0.8f, X = 470, Y = 170, BattleRatingAmount = 500 };
			// BattleRatingAmount 500 is only an initial value until RefreshData assigns the clan's
			// battle rating.
			mc_nameHolder.AddChild(mc_guildBattleRating);

			// GUILD LEVEL
			tf_guildLevel = new TextBase
			{
				Name = "tf_guildLevel",
				X = 260,
				Y = 203,
				FontName = "BebasNeue",
				FontSize = 50,
				TextColor = 0xA1BFFE,
				Width = 405,
				Align = TextFormatAlign.Left,
				Filters = TextColors.BasicShadow,
				Text = "!Level 35"
			};
			mc_nameHolder.AddChild(tf_guildLevel);

			// MEMBER NUMBER
			tf_memberNumber = new TextBase
			{
				Name = "tf_memberNumber",
				X = 260,
				Y = 265,
				FontName = "Roboto",
				FontSize = 30,
				TextColor = 0x9698F4,
				Width = 405,
				Align = TextFormatAlign.Left,
				Text = "Members: 3/50"
			};
			mc_nameHolder.AddChild(tf_memberNumber);


			// BUTTON LEAVE GUILD 
			btn_leaveGuild = new SimpleButton(commonButton.button_leave) { Name = "btn_leaveGuild", X = 950, Y = 80, Alpha = 0.5f};
			// The button is drawn at half alpha; its click is handled by whoever reads
			// LeaveButton.
			mc_nameHolder.AddChild(btn_leaveGuild);

			// MESSAGE OF THE DAY
			// MESSAGE SEPARATOR
			mc_messageHolder = new Sprite { Name = "mc_messageHolder", Y = 300 };
			// Y = 300 is also hard-coded as this group's rest position in Animate, so the two
			// values must change together.
			AddChild(mc_messageHolder);

			mc_messageSeparator = new BitmapBase(menuGuild.guild_home_separator) { Name = "mc_messageSeparator", X = 48 };
			mc_messageHolder.AddChild(mc_messageSeparator);

			// MESSAGE TEXTFIELD TITLE
			tf_messageTitle = new TextBase
			{
				Name = "tf_messageTitle",
				X = 43,
				Y = 53,
				FontName = "BebasNeue",
				FontSize = 50,
				TextColor = 0xEAECF6,
				Width = 670,
				Align = TextFormatAlign.Left,
				StringID = "guild.message_of_the_day"
			};
			mc_messageHolder.AddChild(tf_messageTitle);


			// MESSAGE BG
			mc_messageBg = new BitmapBase(menuGuild.guild_home_frame_message) { Name = "mc_messageBg", X = 43, Y = 88 };
			mc_messageHolder.AddChild(mc_messageBg);

			// MESSAGE TEXTFIELD
			tf_message = new TextBase
			{
				Name = "tf_message",
				X = 58,
				Y = 100,
				FontName = "Roboto",
				FontSize = 30,
				TextColor = 0x9698F4,
				Width = 670,
				Height = 130,
				Align = TextFormatAlign.Left,
				VAlign = TextFormatVAlign.Center,
				Multiline = true,
				StringID = "guild.message_of_the_day_desc"
			};
			mc_messageHolder.AddChild(tf_message);

			// GUILD BANK
			mc_guildBankHolder = new Sprite { Name = "mc_guildBankHolder", Y = 580 };
			// Y = 580 matches the rest value used in Animate; keep both in step.
			AddChild(mc_guildBankHolder);

			mc_guildBankSeparator = new BitmapBase(menuGuild.guild_home_separator) { Name = "mc_guildBankSeparator", X = 48 };
			mc_guildBankHolder.AddChild(mc_guildBankSeparator);

			// GUILD BANK TEXTFIELD TITLE
			tf_guildBankTitle = new TextBase
			{
				Name = "tf_guildBankTitle",
				X = 92,
				Y = 50,
				FontName = "BebasNeue",
				FontSize = 50,
				TextColor = 0xEAECF6,
				Width = 670,
				Align = TextFormatAlign.Left,
				StringID = "guild.guild_bank",
			};

			// GUILD BANK AMOUNT
			mc_guildBankAmount = new FreemiumBarCurrencyButton("GuildBankMoney") { Name = "mc_guildBankAmount", ScaleX = 1.2f, ScaleY = 1.2f, X = 580, Y = 105 };
			// The bank button is created with the "GuildBankMoney" key, and its CurrencyValue is
			// filled in by RefreshData.
			mc_guildBankHolder.AddChild(mc_guildBankAmount);

			// GUILD BANK SEPARATOR
			Sprite mc_shopSeparator = new BitmapBase(menuGuild.guild_home_title_separator) { Name = "mc_shopSeparator", X = 500, Y = 97 };
			// This separator is held only in a local variable because nothing updates it after
			// layout.
			mc_guildBankHolder.AddChild(mc_shopSeparator);

			btn_shop = new SimpleButton(commonButton.btn_large) { Name = "btn_shop", X = 42, Y = 45 };
			// The shadow filter goes on the button's inner Textfield, since the label text is
			// drawn there rather than on the button itself.
			btn_shop.Textfield.Filters = TextColors.BasicShadow;
			btn_shop.LabelID = "guild.shop_guild_button";
			mc_guildBankHolder.AddChild(btn_shop);

			// GUILD CHECKIN REWARD
			mc_checkInRewardsHolder = new Sprite { Name = "mc_checkInRewardsHolder", X = 1095, Y = 50 };
			// The group rests at (1095, 50), which is the target Animate slides it back to.
			AddChild(mc_checkInRewardsHolder);

			BitmapBase mc_checkinBg = new BitmapBase(menuGuild.guild_home_frame_checkin) { Name = "mc_checkinBg" };
			mc_checkInRewardsHolder.AddChild(mc_checkinBg);

			tf_checkInRewardsTitle = new TextBase
			{
				Name = "tf_checkInRewardsTitle",
				X = 112,
				Y = 75,
				FontName = "BebasNeue",
				FontSize = 50,
				TextColor = 0xEAECF6,
				Width = 670,
				Align = TextFormatAlign.Center,
				StringID = "guild.check_in_title",
				Filters = TextColors.BasicShadow,
			};
			mc_checkInRewardsHolder.AddChild(tf_checkInRewardsTitle);

			tf_checkInRewardsDesc = new TextBase
			{
				Name = "tf_checkInRewardsDesc",
				X = 62,
				Y = 85,
				FontName = "Roboto",
				FontSize = 30,
				TextColor = 0x9698F4,
				Width = 785,
				Height = 130,
				Align = TextFormatAlign.Center,
				VAlign = TextFormatVAlign.BOTTOM,
				Multiline = true,
				StringID = "guild.check_in_desc"
			};
			mc_checkInRewardsHolder.AddChild(tf_checkInRewardsDesc);


			// No X is set, so the timer sits at the holder's left edge; its 330-wide centered text
			// lines up with the 340-wide label above it.
			mc_checkinTimer = new TimerText { Name = "mc_checkinTimer", Y = 755 };
			mc_checkinTimer.Textfield.Width = 330;
			mc_checkinTimer.Textfield.FontName = "BebasNeue";
			mc_checkinTimer.Textfield.FontSize = 65;
			mc_checkinTimer.Textfield.TextColor = 0xFF731F;
			mc_checkinTimer.Textfield.Align = TextFormatAlign.Center;
			mc_checkinTimer.IsRewinding = true;
			mc_checkInRewardsHolder.AddChild(mc_checkinTimer);

			tf_checkinTimerLabel = new TextBase
			{
				Name = "tf_checkinTimerLabel",
				Y = 715,
				Align = TextFormatAlign.Center,
				Width = 340,
				FontName = "Roboto",
				FontSize = 35,
				TextColor = 0xEAECF6,
				StringID = "guild.check_in_timer"
			};
			mc_checkInRewardsHolder.AddChild(tf_checkinTimerLabel);

			//LIST check-in
			list_checkIn = new ListBase() { Name = "list_checkIn", X = 55, Y = 260 };
			// The list calls this handler each time it needs a new entry.
			list_checkIn.CreateItemFunction = CheckInItemCreationHandler;
			mc_checkInRewardsHolder.AddChild(list_checkIn);

			tf_memberCheckedin = new TextBase
			{
				Name = "tf_memberCheckedin",
				X = 220,
				Y = 647,
				Align = TextFormatAlign.Center,
				Width = 700,
				FontName = "Roboto",
				FontSize = 30,
				TextColor = 0x9698F4,
				StringID = "!Members Checked-in : 7/30",
			};
			mc_checkInRewardsHolder.AddChild(tf_memberCheckedin);


			btn_checkIn = new RedDotButton(commonButton.btn_large_orange, false, true, false, 0.74f) { Name = "btn_checkIn", X = 310, Y = 685 };
			// The label and the red dot are repositioned after construction so they fit the orange
			// button art; the dot sits at (485, 10) inside the button.
			btn_checkIn.Textfield.Y = 67;
			btn_checkIn.LabelID = "guild.check_in_button";
			btn_checkIn.AssetRedDot.X = 485;
			btn_checkIn.AssetRedDot.Y = 10;
			mc_checkInRewardsHolder.AddChild(btn_checkIn);
		}
		#endregion

		/// <summary>
		/// Resets every group to alpha 0 and 10 units below its rest Y, then tweens each back.
		/// Calling Animate again restarts the entrance from that offset, whatever state the groups
		/// are in.
		/// </summary>
		internal void Animate()
		{
			mc_nameHolder.Alpha = mc_messageHolder.Alpha = mc_guildBankHolder.Alpha = mc_checkInRewardsHolder.Alpha = 0;
			mc_nameHolder.Y = 10;
			mc_messageHolder.Y = 310;
			mc_guildBankHolder.Y = 590;
			mc_checkInRewardsHolder.Y = 60;

			// All four tweens share a duration of 200, with delays of 0, 50, 100 and 150. The
			// groups therefore appear in order: header, message, bank and then check-in.
			TweenMax.To(mc_nameHolder, 200, new { Alpha = 1, Y = 0 });
			TweenMax.To(mc_messageHolder, 200, new { Alpha = 1, Y = 300, Delay = 50 });
			TweenMax.To(mc_guildBankHolder, 200, new { Alpha = 1, Y = 580, Delay = 100 });
			TweenMax.To(mc_checkInRewardsHolder, 200, new { Alpha = 1, Y = 50, Delay = 150 });
		}

		/// <summary>
		/// Lays entries out in a single row 198 units apart; the args are ignored. For example,
		/// index 2 gives Name "item_2" at X = 396.
		/// </summary>
		DisplayObject CheckInItemCreationHandler(int itemIndex, params object[] args)
		{
			return new GuildCheckInItem()
			{
				Name = "item_" + itemIndex, X = itemIndex * 198
			};
		}


		/// <summary>
		/// Copies clan data into the header, the bank and the check-in count. The message text and
		/// the titles keep their localized strings.
		/// </summary>
		internal void RefreshData(Game.GameClanComponent guildComponent)
		{
			// On a null component or one without a clan, nothing is updated, so the previous
			// values stay on screen; on a first call these are the constructor placeholders.
			if ((guildComponent == null) || (!guildComponent.HasClan))
				return;

			mc_guildBankAmount.CurrencyValue = guildComponent.Clan.GetClanGuildBankMoney();
			tf_guildName.Text = LocalizationManager.ApplyIdealFont(guildComponent.Clan.Name);
			tf_guildLevel.Text = LocalizationManager.ParseStringID("menu.common_playerlevel", guildComponent.Clan.GetClanLevel());
			tf_guildAlias.Text = LocalizationManager.ApplyIdealFont(guildComponent.Clan.GetClanAlias());
			// The checked-in count and the clan's MemberLimit are passed as two arguments wrapped
			// in one font tag, so both numbers render in the LatinTitle style. For example, 7 and
			// 30 become "<font …>7" and "30</font>".
			tf_memberCheckedin.Text = LocalizationManager.ParseStringID("guild.check_in_members_amount", "<font face='LatinTitle' size='40' color='#e8ecf4'>"+guildComponent.NbCheckIn, guildComponent.Clan.MemberLimit + "</font>");
			// Member count and limit are converted to strings before formatting. For example, 12
			// of 50 fills the "guild.member_amount" pattern with "12" and "50".
			tf_memberNumber.Text = LocalizationManager.ParseStringID("guild.member_amount", guildComponent.Clan.MemberCount.ToString(), guildComponent.Clan.MemberLimit.ToString());

			// The battle rating is assigned last, replacing the constructor's initial 500.
			mc_guildBattleRating.BattleRatingAmount = guildComponent.Clan.GetClanBattleRating();
		}


	}
}
