/*
 * Builds and runs the activity journal pop-up, which has a "today" page, one tab per daily-login
 * calendar and, when the profile has one, a spending-event tab. Init lays out every display object
 * once. RefreshData, run on focus while the data is stale, fills the today page from the CRM news
 * feed and the live-ops dungeon and announcement, then rebuilds the calendars and sets the tab
 * count. A cancellable tween loop steps through the news events: InitEventCycle schedules
 * CycleEvent, which fades the panel and calls CompleteEventCycle, which advances the index and
 * schedules the next step. Tab selection switches which holder is visible, and ClaimRewards
 * selects a calendar tab and asks that calendar to claim while a full-screen blocker takes input.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Aspects;
using UserInterface.Components;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.LiveOps;
using UserInterface.Bridges.LiveOps.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Rewards.Controls;
using UserInterface.Managers;
using UserInterface.Menus.TeamSelection;
using UserInterface.Menus.BossDungeon;
using UserInterface.Menus.SOLO;
using UserInterface.Menus.ActivityJournal.Controls;
using UserInterface.Utilities;
using Components = UserInterface.Components;
using Bridges = UserInterface.Bridges;

namespace UserInterface.Menus.ActivityJournal
{
    public class JournalToday : PopUpMenu
    {
        /// <summary>
        /// Base font size for the headers; other sizes are offsets from it, such as 80 for names
        /// and 50 for labels.
        /// </summary>
        private const int EVENT_NAME_SIZE = 60;

        #region codegen

        /// <summary>
        /// Tab label string ids, one per calendar in the same order as Calendars; tab i (from 1)
        /// reads entry i - 1.
        /// </summary>
        private string[] TabStrIds;
        /// <summary>
        /// One view per calendar from the profile bridge, rebuilt on every RefreshData; tab i (from
        /// 1) shows Calendars[i - 1].
        /// </summary>
        private IDailyLoginCalendar[] Calendars;

        /// <summary>
        /// Nearly transparent rectangle resized to the stage in OnPush; while visible it sits above
        /// the content and takes touches during a reward claim.
        /// </summary>
        private Sprite mc_inputBlocker;

        private CloseButton btn_close;
        private TextBase tf_title;
        private Sprite mc_currencyEventHolder;
        private Sprite mc_calendarHolder;

        private Sprite mc_todayHolder;
            private JournalTodayCurrencyEvent mc_currencyEvent;

            private Sprite mc_eventFull;
                private TextBase tf_eventFullLabel;
                private TextBase tf_eventFullName;
                private CloseButton btn_eventFullClose;
                private ScrollSliderBase mc_eventFullScrollBar;
                private ScrollPaneBase mc_eventFullScrollPane;
                private Sprite mc_eventFullScrollFill;
                private TextBase tf_eventFullDescription;
                private TextBase tf_eventFullTimerLabel;
                private TimerText mc_eventFullTimer;
                private SimpleButton btn_eventFull;
                private ImageLoaderBase mc_eventFullImage;

            private Sprite mc_event;
                private SimpleButton btn_event;
                private Sprite mc_eventMiddleHitZone;
                private SimpleButton btn_prev;
                private SimpleButton btn_next;
                private TextBase tf_eventLabel;
                private TextBase tf_eventName;
                private TextBase tf_eventDescription;
                private TextBase tf_eventTimerLabel;
                private TimerText mc_eventTimer;
                private ListBase list_events;
                private BitmapBase mc_eventSeparator;
                private BitmapBase mc_eventShadow;
                private Sprite mc_eventBackgroundHolder;

            private ButtonBase btn_dungeon;
                private Sprite mc_dungeonLocked;
                private TextBase tf_dungeonLabel;
                private TextBase tf_dungeonName;
                private TextBase tf_dungeonRewards;
                private ListBase list_dungeonRewards;
                private ImageLoaderBase mc_dungeonBackground;

            private ButtonBase btn_announcement;
                private TextBase tf_announcementLabel;
                private TextBase tf_announcementName;
                private TextBase tf_announcementTimerLabel;
                private TimerText mc_announcementTimer;
                private BitmapBase mc_announcementShadow;
                private ImageLoaderBase mc_announcementBackground;

        private ListBase list_tabs;

        private NineSliceBase mc_background;

        #endregion

        /// <summary>
        /// Token shared by the auto-cycle delay and the fade-out tween;
        /// InvokeCycleCancellationToken cancels it and swaps in a fresh one, so it is never reused
        /// after being invoked.
        /// </summary>
        private TweenCancellationToken CycleCancellationToken = new TweenCancellationToken();
        /// <summary>
        /// Delay passed to Tween.DelayedCall before the next automatic event switch.
        /// </summary>
        public int CycleDuration { get; set; } = 6000;
        public float SwipeThreshold { get; set; } = 150;
        /// <summary>
        /// Length of the fade-out before an event switch and of the fade-in after it.
        /// </summary>
        public int CycleFadeDuration { get; set; } = 150;
        /// <summary>
        /// Alpha that mc_event fades down to before the next event is shown.
        /// </summary>
        public float CycleFadeAlpha { get; set; } = 0.6f;

        /// <summary>
        /// Null while the menu has no Root.
        /// </summary>
        private PlayerProfileBridge ProfileBridge => Root?.GetBridge<PlayerProfileBridge>();

        #region Daily rewards

        /// <summary>
        /// Set from a bool push parameter; when true, OnFocusIn claims on the last calendar tab,
        /// and each calendar built by RefreshData copies the value.
        /// </summary>
        public bool IsFirstLogin { get; set; }

        /// <summary>
        /// News item shown on the today page. It is never null after RefreshEventDisplay, because
        /// the live-ops default event replaces a missing item.
        /// </summary>
        public Game.GameCrmComponent.GameNewsFeedItem CurrentEvent { get; set; }

        public DungeonEventVO CurrentDungeon { get; set; }

        public EventVO CurrentAnnouncement { get; set; }

        /// <summary>
        /// Not read or written elsewhere in this class.
        /// </summary>
        public int DailyRewardIndex { get; set; }

        public List<string> DailyRewardIds { get; set; }

        /// <summary>
        /// When true, OnFocusIn starts a claim on a tab derived from the current selection, and
        /// this takes priority over IsFirstLogin.
        /// </summary>
        public bool IsPendingClaimAnimation { get; set; }

        /// <summary>
        /// True once RefreshData has created a spending-event view; that view then owns the last
        /// tab.
        /// </summary>
        public bool HasCurrencyEvent => mc_currencyEvent != null;

        public ListBase ListTabs => list_tabs;

        #endregion

        public JournalToday() : base()
		{
			Name = "menu_journal_today";

			Mockup = "dh6_activity_event_currency.png";
		}

		protected override void Init()
		{
			base.Init();

			// The background's width is used below to centre the content and to place the close
			// button.
			mc_background = new NineSliceBase(Assets.menuPopup.popup_strechable, 0x7C0, 0x3DC, 2);
			mc_background.Name = "mc_background";
			mc_content.AddChild(mc_background);

			// Centres the content horizontally on the background width, but vertically on a fixed
			// height of 1090.
			mc_content.X = (Config.Global.Master.Width - mc_background.Width) * 0.5f;
			mc_content.Y = (Config.Global.Master.Height - 1090) * 0.5f;

			list_tabs = new ListBase();
			list_tabs.Name = "list_tabs";
			list_tabs.X = -20;
			list_tabs.Y = 982;
			list_tabs.SfxItemSelect = "sfx_ui_tabs";
			// Tab buttons are created through TabsItemCreationHandler, which labels each one from
			// its index.
			list_tabs.CreateItemFunction = TabsItemCreationHandler;
			mc_content.AddChild(list_tabs);

			mc_currencyEventHolder = new Sprite();
			mc_currencyEventHolder.Name = "mc_currencyEventHolder";
			// Starts hidden; TabsItemSelectHandler shows it only for the spending-event tab.
			mc_currencyEventHolder.Visible = false;
			mc_content.AddChild(mc_currencyEventHolder);

			mc_calendarHolder = new Sprite();
			mc_calendarHolder.Name = "mc_calendarHolder";
			// Starts hidden; TabsItemSelectHandler switches it with the selected tab.
			mc_calendarHolder.Visible = false;
			mc_content.AddChild(mc_calendarHolder);

			mc_todayHolder = new Sprite();
			mc_todayHolder.Name = "mc_todayHolder";
			mc_content.AddChild(mc_todayHolder);

				// Announcement card. The whole card is a button that redirects to
				// CurrentAnnouncement.
				btn_announcement = new ButtonBase();
				btn_announcement.Name = "mc_announcementHolder";
				btn_announcement.X = 1110;
				btn_announcement.Y = 626;
				mc_todayHolder.AddChild(btn_announcement);
				btn_announcement.TrackingId = "btn_announcement";

					mc_announcementBackground = new ImageLoaderBase();
					mc_announcementBackground.Name = "mc_announcementBackground";
					btn_announcement.Content.AddChild(mc_announcementBackground);

					mc_announcementShadow = new BitmapBase(Assets.menuActivitiesJournal.journal_frame_text_moba);
					mc_announcementShadow.Name = "mc_announcementShadow";
					mc_announcementShadow.X = 18;
					mc_announcementShadow.Y = 227;
					btn_announcement.Content.AddChild(mc_announcementShadow);

					tf_announcementTimerLabel = new TextBase();
					tf_announcementTimerLabel.Name = "tf_announcementTimerLabel";
					tf_announcementTimerLabel.X = 52;
					tf_announcementTimerLabel.Y = 268;
					tf_announcementTimerLabel.Width = 0xF2;
					tf_announcementTimerLabel.FontName = "Roboto";
					tf_announcementTimerLabel.FontSize = 35;
					tf_announcementTimerLabel.TextColor = 0xEAECF6;
					tf_announcementTimerLabel.Align = TextFormatAlign.Left;
					tf_announcementTimerLabel.StringID = "menu.main_left";
					btn_announcement.Content.AddChild(tf_announcementTimerLabel);

					mc_announcementTimer = new TimerText();
					mc_announcementTimer.Name = "mc_announcementTimer";
					// Placed 16 px after the label's rendered text, so the timer follows the
					// localized label's width.
					mc_announcementTimer.X = tf_announcementTimerLabel.X + tf_announcementTimerLabel.TextWidth + 16;
					mc_announcementTimer.Y = 0xFC;
					mc_announcementTimer.Textfield.Width = 320;
					mc_announcementTimer.Textfield.FontName = "BebasNeue";
					mc_announcementTimer.Textfield.FontSize = 70;
					mc_announcementTimer.Textfield.TextColor = 0xFF731F;
					mc_announcementTimer.Textfield.Align = TextFormatAlign.Left;
					// The TimerText settings for rewinding and anti-spill are repeated on every
					// timer in this menu.
					mc_announcementTimer.IsRewinding = true;
					mc_announcementTimer.Textfield.AntiSpillType = AntiSpillType.All;
					// Hidden until RefreshData finds an end date on the announcement.
					mc_announcementTimer.Visible = false;
					btn_announcement.Content.AddChild(mc_announcementTimer);

					tf_announcementName = new TextBase();
					tf_announcementName.Name = "tf_announcementName";
					tf_announcementName.X = 51;
					tf_announcementName.Y = 109;
					tf_announcementName.Width = 0x1A4;
					tf_announcementName.FontName = "BebasNeue";
					// Evaluates to 80, the same size as the other names.
					tf_announcementName.FontSize = (EVENT_NAME_SIZE - 10) + 30;
					tf_announcementName.TextColor = 0xEAECF6;
					tf_announcementName.Align = TextFormatAlign.Left;
					tf_announcementName.VAlign = TextFormatVAlign.Top;
					btn_announcement.Content.AddChild(tf_announcementName);

					tf_announcementLabel = new TextBase();
					tf_announcementLabel.Name = "tf_announcementLabel";
					tf_announcementLabel.X = 52;
					tf_announcementLabel.Y = (0x12 + 54);
					tf_announcementLabel.Width = 442;
					tf_announcementLabel.FontName = "BebasNeue";
					tf_announcementLabel.FontSize = EVENT_NAME_SIZE - 10;
					tf_announcementLabel.TextColor = 0xFDCC32;
					tf_announcementLabel.Align = TextFormatAlign.Left;
					tf_announcementLabel.StringID = "menu.journal_event_label_today";
					btn_announcement.Content.AddChild(tf_announcementLabel);

				// Dungeon card. SetDungeonDisabledState runs whenever the button's disabled state
				// changes and shows the grey lock overlay.
				btn_dungeon = new ButtonBase();
				btn_dungeon.Name = "mc_dungeonHolder";
				btn_dungeon.X = 1110;
				btn_dungeon.Y = 173;
                btn_dungeon.SetDisabledStateMethod = SetDungeonDisabledState;
				mc_todayHolder.AddChild(btn_dungeon);
				btn_dungeon.TrackingId = "dungeon_news_btn";

					mc_dungeonBackground = new ImageLoaderBase();
					mc_dungeonBackground.Name = "mc_dungeonBackground";
					btn_dungeon.Content.AddChild(mc_dungeonBackground);

					tf_dungeonRewards = new TextBase();
					tf_dungeonRewards.Name = "tf_dungeonRewards";
					tf_dungeonRewards.X = 52;
					tf_dungeonRewards.Y = 340;
					tf_dungeonRewards.Width = 0x13A;
					tf_dungeonRewards.FontName = "BebasNeue";
					tf_dungeonRewards.FontSize = EVENT_NAME_SIZE;
					tf_dungeonRewards.TextColor = 0xEAECF6;
					tf_dungeonRewards.Align = TextFormatAlign.Left;
					tf_dungeonRewards.StringID = "menu.journal_dungeon_rewards";
					btn_dungeon.Content.AddChild(tf_dungeonRewards);

					list_dungeonRewards = new ListBase();
					list_dungeonRewards.Name = "list_dungeonRewards";
					// Reward icons start 26 px after the rendered "rewards" label, so longer
					// translations push them right.
					list_dungeonRewards.X = tf_dungeonRewards.X + tf_dungeonRewards.TextWidth + 26;
					list_dungeonRewards.Y = 294;
					// Reward icons come from DungeonRewardsItemCreationHandler and get their
					// images in DungeonRewardItemDataHandler.
					list_dungeonRewards.CreateItemFunction = DungeonRewardsItemCreationHandler;
					btn_dungeon.Content.AddChild(list_dungeonRewards);

					tf_dungeonName = new TextBase();
					tf_dungeonName.Name = "tf_dungeonName";
					tf_dungeonName.X = 51;
					tf_dungeonName.Y = (0x12 + 70);
					tf_dungeonName.Width = 0x1A4;
					// Fixed height with vertical centring; RefreshData shrinks the font until the
					// name fits in two lines.
					tf_dungeonName.Height = 0xC8;
					tf_dungeonName.FontName = "BebasNeue";
					tf_dungeonName.FontSize = EVENT_NAME_SIZE + 20;
					tf_dungeonName.Align = TextFormatAlign.Left;
					tf_dungeonName.VAlign = TextFormatVAlign.Center;
					tf_dungeonName.AntiSpillType = AntiSpillType.None;
					btn_dungeon.Content.AddChild(tf_dungeonName);

					tf_dungeonLabel = new TextBase();
					tf_dungeonLabel.Name = "tf_dungeonLabel";
					tf_dungeonLabel.X = 52;
					tf_dungeonLabel.Y = (0x12 + 55);
					tf_dungeonLabel.Width = 0x2A5;
					tf_dungeonLabel.FontName = "BebasNeue";
					tf_dungeonLabel.FontSize = EVENT_NAME_SIZE - 10;
					tf_dungeonLabel.TextColor = 0xFDCC32;
					tf_dungeonLabel.Align = TextFormatAlign.Left;
					tf_dungeonLabel.StringID = "menu.journal_dungeon_title";
					btn_dungeon.Content.AddChild(tf_dungeonLabel);

                // Semi-transparent grey cover for a locked dungeon. It is added to the button
                // itself, not to its Content, and stays hidden until SetDungeonDisabledState shows
                // it.
                mc_dungeonLocked = Draw.DrawRectangle(0x309, 0x1A4, 0x333333, null);
				mc_dungeonLocked.Name = "mc_dungeonLocked";
                mc_dungeonLocked.Alpha = 0.6f;
				mc_dungeonLocked.Visible = false;
                btn_dungeon.AddChild(mc_dungeonLocked);

			// Compact news panel. The prev/next arrows, the middle hit zone and the automatic
			// cycle all act on it, and its alpha is what the cycle fades.
			mc_event = new Sprite();
			mc_event.Name = "mc_event";
			mc_event.X = 101;
			mc_event.Y = 173;
			mc_todayHolder.AddChild(mc_event);

				// Holds one TodayEventBackgroundItem per news item, rebuilt by
				// LoadEventsBackground; only the selected one is visible.
				mc_eventBackgroundHolder = new Sprite();
				mc_eventBackgroundHolder.Name = "mc_eventBackgroundHolder";
				mc_event.AddChild(mc_eventBackgroundHolder);

				mc_eventShadow = new BitmapBase(Assets.menuActivitiesJournal.journal_frame_text);
				mc_eventShadow.Name = "mc_eventShadow";
				mc_eventShadow.X = 157;
				// RefreshEventDisplay later overwrites this Y and the height to fit the
				// description text.
				mc_eventShadow.Y = 378;
                mc_eventShadow.Alpha = 0.6f;
				mc_event.AddChild(mc_eventShadow);

				mc_eventSeparator = new BitmapBase(Assets.menuActivitiesJournal.journal_separator);
				mc_eventSeparator.Name = "mc_eventSeparator";
				mc_eventSeparator.X = 595;
				mc_eventSeparator.Y = 547;
				mc_event.AddChild(mc_eventSeparator);

				// Row of page-indicator dots, one per news item, spaced 37 px apart; MouseEnabled
				// is off, so only the arrows and the cycle change the selection.
				list_events = new ListBase();
				list_events.Name = "list_events";
				list_events.X = 60;
				list_events.Y = 736;
				list_events.CreateItemFunction = EventsItemCreationHandler;
                list_events.MouseEnabled = false;
				mc_event.AddChild(list_events);

				mc_eventTimer = new TimerText();
				mc_eventTimer.Name = "mc_eventTimer";
				mc_eventTimer.X = 745;
				mc_eventTimer.Y = 582;
				mc_eventTimer.Textfield.Width = 0xD2;
				mc_eventTimer.Textfield.FontName = "BebasNeue";
				mc_eventTimer.Textfield.FontSize = 65;
				mc_eventTimer.Textfield.TextColor = 0xFF731F;
				mc_eventTimer.Textfield.Align = TextFormatAlign.Left;
				mc_eventTimer.Textfield.AntiSpillType = AntiSpillType.All;
				mc_eventTimer.IsRewinding = true;
				mc_eventTimer.Visible = false;
				mc_event.AddChild(mc_eventTimer);

				tf_eventTimerLabel = new TextBase();
				tf_eventTimerLabel.Name = "tf_eventTimerLabel";
				tf_eventTimerLabel.X = 0x1C2;
				tf_eventTimerLabel.Y = 604;
				tf_eventTimerLabel.Align = TextFormatAlign.Right;
				tf_eventTimerLabel.Width = 0x124;
				tf_eventTimerLabel.FontName = "Roboto";
				tf_eventTimerLabel.FontSize = 35;
				tf_eventTimerLabel.TextColor = 0xEAECF6;
				tf_eventTimerLabel.StringID = "menu.main_left";
				mc_event.AddChild(tf_eventTimerLabel);

				tf_eventDescription = new TextBase();
				tf_eventDescription.Name = "tf_eventDescription";
				tf_eventDescription.X = 0x235;
				tf_eventDescription.Y = 0x271;
				tf_eventDescription.Width = 0x17C;
				tf_eventDescription.Height = 0xAA;
				tf_eventDescription.FontName = "Roboto";
				tf_eventDescription.FontSize = 35;
				tf_eventDescription.TextColor = 0x8892C8;
				// Bottom-aligned, so longer descriptions grow upward from a fixed baseline.
				tf_eventDescription.VAlign = TextFormatVAlign.BOTTOM;
				tf_eventDescription.Multiline = true;
				mc_event.AddChild(tf_eventDescription);

				tf_eventName = new TextBase();
				tf_eventName.Name = "tf_eventName";
				tf_eventName.X = 58;
				tf_eventName.Y = 149;
				tf_eventName.Width = 875;
				tf_eventName.FontName = "BebasNeue";
				tf_eventName.FontSize = EVENT_NAME_SIZE + 20;
				tf_eventName.Align = TextFormatAlign.Left;
				tf_eventName.UseDefaultShadow = false;
				mc_event.AddChild(tf_eventName);

				tf_eventLabel = new TextBase();
				tf_eventLabel.Name = "tf_eventLabel";
				tf_eventLabel.X = 58;
				tf_eventLabel.Y = (0x12 + 56);
				tf_eventLabel.Width = 875;
				tf_eventLabel.FontName = "BebasNeue";
				tf_eventLabel.FontSize = EVENT_NAME_SIZE - 10;
				tf_eventLabel.TextColor = 0xFDCC32;
				tf_eventLabel.Align = TextFormatAlign.Left;
                tf_eventLabel.UseDefaultShadow = false;
                mc_event.AddChild(tf_eventLabel);

				// Nearly invisible rectangle over the middle of the panel; the alpha is kept just
				// above zero, and it is added after the text fields so it lies above them for the
				// middle-tap handler.
				mc_eventMiddleHitZone = Draw.DrawRectangle(150, 0, 0x2A3, 0x310, 0, null);
				mc_eventMiddleHitZone.Name = "mc_eventMiddleHitZone";
                mc_eventMiddleHitZone.Alpha = 0.001f;
				mc_event.AddChild(mc_eventMiddleHitZone);

				btn_prev = new SimpleButton(Assets.menuMissions.mission_icon_arrow, true);
				btn_prev.Name = "btn_prev";
				btn_prev.X = 55;
				btn_prev.Y = 340;
				btn_prev.SfxTouchEnd = "sfx_ui_move";
				mc_event.AddChild(btn_prev);

				btn_next = new SimpleButton(Assets.menuMissions.mission_icon_arrow, true);
				btn_next.Name = "btn_next";
				// The same arrow asset rotated 180 degrees to point the other way.
				btn_next.RotationZ = 180;
				btn_next.X = 0x398;
				btn_next.Y = 340;
				btn_next.SfxTouchEnd = "sfx_ui_move";
				mc_event.AddChild(btn_next);

				btn_event = new SimpleButton(Assets.commonButton.btn_large_orange, false, 0.74f);
				btn_event.Name = "btn_event";
				btn_event.X = 550;
				btn_event.Y = 650;
				btn_event.AssetBackground.ScaleX = btn_event.AssetBackground.ScaleY = 0.8f;
				// Refreshes the text field after the background is scaled and before the label is
				// moved to Y 53.
				btn_event.RefreshTextField();
				btn_event.Textfield.Y = 53;
				btn_event.LabelID = "menu.journal_event_btn_more";
				mc_event.AddChild(btn_event);

			// Full-size detail view of the current event. It opens in place of mc_event when the
			// event has a long description and starts hidden.
			mc_eventFull = new Sprite();
			mc_eventFull.Name = "mc_eventFull";
			mc_eventFull.X = 101;
			mc_eventFull.Y = 173;
			mc_eventFull.Visible = false;
			mc_todayHolder.AddChild(mc_eventFull);

				var mc_eventFullBackground = new NineSliceBase(Assets.menuActivitiesJournal.journal_frame_tile);
				mc_eventFullBackground.Name = "mc_eventFullBackground";
                // 0x6FC is also the X used below for the mirrored image, so a flipped image is
                // anchored at the frame's right edge.
                mc_eventFullBackground.Resize(0x6FC, 0x310);
                mc_eventFull.AddChild(mc_eventFullBackground);

				var mc_eventFullImageMask = Draw.DrawRectangle(0x3AC, 0x2EE, 0, null);
				mc_eventFullImageMask.Name = "mc_eventFullImageMask";
				mc_eventFullImageMask.X = 831;
				mc_eventFullImageMask.Y = 17;
				mc_eventFull.AddChild(mc_eventFullImageMask);

				mc_eventFullImage = new ImageLoaderBase();
				mc_eventFullImage.Name = "mc_eventFullImage";
				// The negative X scale mirrors the image, so it extends left from X;
				// RefreshEventFullDisplay switches between this flipped layout and an unflipped
				// one.
				mc_eventFullImage.ScaleX = -1;
				mc_eventFullImage.X = 0x6FC;
				mc_eventFullImage.Mask = mc_eventFullImageMask;
                // Reset again in OnNewsFeedFullImageHandler before a downloaded path is applied.
                mc_eventFullImage.BasePath = "";
                mc_eventFull.AddChild(mc_eventFullImage);

				var mc_eventFullShadow = new BitmapBase(Assets.menuActivitiesJournal.journal_mask);
				mc_eventFullShadow.Name = "mc_eventFullShadow";
				mc_eventFullShadow.X = 18;
				mc_eventFullShadow.Y = 17;
				mc_eventFullShadow.Width = 0x6D9;
				mc_eventFull.AddChild(mc_eventFullShadow);

				btn_eventFull = new SimpleButton(Assets.commonButton.btn_large_orange, false, 0.74f);
				btn_eventFull.Name = "btn_eventFull";
				btn_eventFull.X = 1342;
				btn_eventFull.Y = 640;
				btn_eventFull.AssetBackground.ScaleX = btn_eventFull.AssetBackground.ScaleY = 0.8f;
				btn_eventFull.RefreshTextField();
				btn_eventFull.Textfield.Y = 53;
				btn_eventFull.LabelID = "menu.journal_event_go";
				btn_eventFull.TrackingId = "journal_event_go";
				mc_eventFull.AddChild(btn_eventFull);

				mc_eventFullTimer = new TimerText();
				mc_eventFullTimer.Name = "mc_eventFullTimer";
				mc_eventFullTimer.X = 1180;
				mc_eventFullTimer.Y = 676;
				mc_eventFullTimer.Textfield.Width = 0xD2;
				mc_eventFullTimer.Textfield.FontName = "BebasNeue";
				mc_eventFullTimer.Textfield.FontSize = 65;
				mc_eventFullTimer.Textfield.TextColor = 0xFF731F;
				mc_eventFullTimer.Textfield.AntiSpillType = AntiSpillType.All;
				mc_eventFullTimer.Textfield.Align = TextFormatAlign.Left;
				mc_eventFullTimer.IsRewinding = true;
				mc_eventFullTimer.Visible = false;
				mc_eventFull.AddChild(mc_eventFullTimer);

				tf_eventFullTimerLabel = new TextBase();
				tf_eventFullTimerLabel.Name = "tf_eventFullTimerLabel";
				tf_eventFullTimerLabel.X = 915;
				tf_eventFullTimerLabel.Y = 698;
				tf_eventFullTimerLabel.Align = TextFormatAlign.Right;
				tf_eventFullTimerLabel.Width = 0x106;
				tf_eventFullTimerLabel.FontName = "Roboto";
				tf_eventFullTimerLabel.FontSize = 35;
				tf_eventFullTimerLabel.TextColor = 0xEAECF6;
				tf_eventFullTimerLabel.StringID = "menu.main_left";
				mc_eventFull.AddChild(tf_eventFullTimerLabel);

				mc_eventFullScrollBar = new ScrollSliderBase(new BitmapBase(Assets.commonMisc.scrolling_bg), new BitmapBase(Assets.commonMisc.scrolling01));
				mc_eventFullScrollBar.Name = "mc_eventFullScrollBar";
				mc_eventFullScrollBar.X = 935;
				mc_eventFullScrollBar.Y = 236;
				// Track height matches the pane's visible height of 0x1F4, which the handle sizing
				// in RefreshEventFullDisplay relies on.
				mc_eventFullScrollBar.Track.Height = 0x1F4;
				mc_eventFullScrollBar.YScroll = true;
				mc_eventFull.AddChild(mc_eventFullScrollBar);

				mc_eventFullScrollPane = new ScrollPaneBase();
				mc_eventFullScrollPane.Name = "mc_eventFullScrollPane";
				mc_eventFullScrollPane.X = 53;
				mc_eventFullScrollPane.Y = 236;
				mc_eventFullScrollPane.ScrollHorizontally = false;
				mc_eventFullScrollPane.ScrollVertically = true;
				// ScrollPaneScrollHandler keeps the scroll bar's value in step with the pane.
				mc_eventFullScrollPane.Change = ScrollPaneScrollHandler;
                // The pane's content mask is assumed to be a Sprite; it is sized to the visible
                // area and ignores touches so it does not block scrolling.
                var mc_eventFullScrollPaneContentMask = (mc_eventFullScrollPane.Content.Mask as Sprite);
                mc_eventFullScrollPaneContentMask.Width = 0x370;
				mc_eventFullScrollPaneContentMask.Height = 0x1F4;
				mc_eventFullScrollPaneContentMask.MouseChildren = false;
                mc_eventFullScrollPaneContentMask.MouseEnabled = false;
                var mc_eventFullScrollPaneBounds = mc_eventFullScrollPane.Bounds;
				mc_eventFullScrollPaneBounds.Width = 0x370;
				mc_eventFullScrollPaneBounds.Height = 0x1F4;
				// The bounds stay visible at zero alpha, keeping their size for the height checks.
				mc_eventFullScrollPaneBounds.Alpha = 0;
				mc_eventFullScrollPaneBounds.Visible = true;
				mc_eventFull.AddChild(mc_eventFullScrollPane);

				// Transparent filler in the scroll content. RefreshEventFullDisplay sets its
				// height to the description's text height, so the content height tracks the text.
				mc_eventFullScrollFill = Draw.DrawRectangle(0, 0, 0x370, 0x1F4, 0x000000, null);
				mc_eventFullScrollFill.Name = "mc_eventFullScrollFill";
				mc_eventFullScrollFill.Alpha = 0;
				mc_eventFullScrollPane.Content.AddChild(mc_eventFullScrollFill);

				tf_eventFullDescription = new TextBase();
				tf_eventFullDescription.Name = "tf_eventFullDescription";
				tf_eventFullDescription.Width = 0x370;
				tf_eventFullDescription.FontName = "Roboto";
				tf_eventFullDescription.FontSize = 35;
				tf_eventFullDescription.TextColor = 0x8892C8;
				tf_eventFullDescription.Align = TextFormatAlign.Left;
				tf_eventFullDescription.VAlign = TextFormatVAlign.Top;
				tf_eventFullDescription.AntiSpillType = AntiSpillType.Horizontal;
				tf_eventFullDescription.Multiline = true;
				mc_eventFullScrollPane.Content.AddChild(tf_eventFullDescription);

				btn_eventFullClose = new CloseButton(Assets.commonButton.button_back, 0.75f);
				btn_eventFullClose.Name = "btn_eventFullClose";
				btn_eventFullClose.X = 1716;
				btn_eventFullClose.Y = 68;
				mc_eventFull.AddChild(btn_eventFullClose);

				tf_eventFullName = new TextBase();
				tf_eventFullName.Name = "tf_eventFullName";
				tf_eventFullName.X = 58;
				tf_eventFullName.Y = 149;
				tf_eventFullName.Width = 875;
				tf_eventFullName.FontName = "BebasNeue";
				tf_eventFullName.FontSize = EVENT_NAME_SIZE + 20;
				tf_eventFullName.Align = TextFormatAlign.Left;
				// Shadow colour is fixed here, unlike the compact view, whose name shadow follows
				// the event colour.
				tf_eventFullName.Filters = Config.TextColors.GetShadowByColor(0x8892C8, 3);
				mc_eventFull.AddChild(tf_eventFullName);

				tf_eventFullLabel = new TextBase();
				tf_eventFullLabel.Name = "tf_eventFullLabel";
				tf_eventFullLabel.X = 58;
				tf_eventFullLabel.Y = (0x12 + 56);
				tf_eventFullLabel.Width = 875;
				tf_eventFullLabel.FontName = "BebasNeue";
				tf_eventFullLabel.FontSize = EVENT_NAME_SIZE - 10;
				tf_eventFullLabel.TextColor = 0xFDCC32;
				tf_eventFullLabel.Align = TextFormatAlign.Left;
                tf_eventFullLabel.UseDefaultShadow = false;
                mc_eventFull.AddChild(tf_eventFullLabel);

			tf_title = new TextBase();
			tf_title.Name = "tf_title";
			tf_title.X = 275;
			tf_title.Y = 75;
			tf_title.Width = 1430;
			tf_title.FontName = "BebasNeue";
			tf_title.FontSize = EVENT_NAME_SIZE + 20;
			tf_title.TextColor = 0xEAECF6;
			tf_title.StringID = "menu.journal_title_today";
			mc_content.AddChild(tf_title);

			btn_close = new CloseButton();
			btn_close.Name = "btn_close";
			// Anchored 90 px in from the background's right edge, so it moves if the background
			// width changes.
			btn_close.X = mc_background.Width - 90;
			btn_close.Y = (0x34 + 0x21);
			mc_content.AddChild(btn_close);

			// Added to the menu itself, not to mc_content, so it covers the stage once OnPush
			// resizes it.
			mc_inputBlocker = Draw.DrawRectangle(0, 0, 0x800, 1154, 0x000000, null);
			mc_inputBlocker.Name = "mc_inputBlocker";
            mc_inputBlocker.Alpha = 0.001f;
			mc_inputBlocker.Visible = false;
			AddChild(mc_inputBlocker);
        }

        #region Event listeners registering

        /// <summary>
        /// Every handler added here has a matching removal in UnregisterFocusedListeners; keep both
        /// lists in step.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            btn_close.TouchEnd += CloseTouchEndHandler;
            btn_prev.TouchEnd += EventLeftHitZoneTouchEndHandler;
            mc_eventMiddleHitZone.TouchEnd += EventMiddleHitZoneTouchEndHandler;
            btn_next.TouchEnd += EventRightHitZoneTouchEndHandler;
            btn_event.TouchEnd += EventMoreTouchEndHandler;
            btn_eventFull.TouchEnd += EventGoTouchEndHandler;
            btn_eventFullClose.TouchEnd += EventBackTouchEndHandler;
            list_events.ItemSelect += EventsItemSelectHandler;
            list_events.ItemDeselect += EventsItemDeselectHandler;
            btn_dungeon.TouchEnd += DungeonTouchEndHandler;
            list_dungeonRewards.ItemData += DungeonRewardItemDataHandler;
            btn_announcement.TouchEnd += AnnouncementTouchEndHandler;
            list_tabs.ItemSelect += TabsItemSelectHandler;
            list_tabs.ItemDeselect += TabsItemDeselectHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            btn_close.TouchEnd -= CloseTouchEndHandler;
            btn_prev.TouchEnd -= EventLeftHitZoneTouchEndHandler;
            mc_eventMiddleHitZone.TouchEnd -= EventMiddleHitZoneTouchEndHandler;
            btn_next.TouchEnd -= EventRightHitZoneTouchEndHandler;
            btn_event.TouchEnd -= EventMoreTouchEndHandler;
            btn_eventFull.TouchEnd -= EventGoTouchEndHandler;
            btn_eventFullClose.TouchEnd -= EventBackTouchEndHandler;
            list_events.ItemSelect -= EventsItemSelectHandler;
            list_events.ItemDeselect -= EventsItemDeselectHandler;
            btn_dungeon.TouchEnd -= DungeonTouchEndHandler;
            list_dungeonRewards.ItemData -= DungeonRewardItemDataHandler;
            btn_announcement.TouchEnd -= AnnouncementTouchEndHandler;
            list_tabs.ItemSelect -= TabsItemSelectHandler;
            list_tabs.ItemDeselect -= TabsItemDeselectHandler;
        }

        #endregion

        #region Menu management

        /// <summary>
        /// Pauses notifications under this menu's name for as long as it is on the stack; OnPop
        /// resumes them under the same name.
        /// </summary>
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);

            Root.GetBridge<Bridges.NotificationBridge.NotificationBridge>().SuspendNotifications(Name);

            // The blocker is resized on each push, so it matches the stage size at that moment.
            PositionUtilities.SetFullScreen(mc_inputBlocker, Stage);

            // Only a bool parameter sets IsFirstLogin; any other parameter leaves the previous
            // value in place.
            if (e.Param != null && e.Param is bool)
            {
                IsFirstLogin = (bool)e.Param;
            }
        }

        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);

            Root.GetBridge<Bridges.NotificationBridge.NotificationBridge>().ResumeNotifications(Name);
        }

        /// <summary>
        /// Reloads the data when it is stale, then starts at most one claim.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            if (!IsDataUpToDate)
            {
                RefreshData();
            }

            if (IsPendingClaimAnimation)
            {
                // Passes one less than the selected tab index; a selected index of 0 gives -1,
                // which ClaimRewards turns into the last calendar tab.
                ClaimRewards(list_tabs.SelectedIndex - 1);
            }
            else if (IsFirstLogin)
            {
                ClaimRewards();
            }
        }

        /// <summary>
        /// Also stops the event cycle whenever the base class cancels its tokens.
        /// </summary>
        protected override void InvokeCancellationTokens()
        {
            base.InvokeCancellationTokens();

            InvokeCycleCancellationToken();
        }

        /// <summary>
        /// Kills the tweens tied to the current token and marks it invoked, but only once per
        /// token; a fresh token is always installed afterwards so the next cycle can be scheduled
        /// and cancelled.
        /// </summary>
        private void InvokeCycleCancellationToken()
        {
            if (!CycleCancellationToken.HasBeenInvoked)
            {
                TweenMax.KillAllByCancelationToken(CycleCancellationToken);
                CycleCancellationToken.Invoke();
            }

            CycleCancellationToken = new TweenCancellationToken();
        }

        #endregion

        #region Event handlers

        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            MenuStack.Pop();
        }

        /// <summary>
        /// Restarting the cycle first cancels any pending auto switch or running fade, so a manual
        /// step never overlaps one; passing true moves backward.
        /// </summary>
        private void EventLeftHitZoneTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            InitEventCycle();
            CycleEvent(true);
        }

        /// <summary>
        /// With no long description, a tap goes straight to the event's redirection; otherwise it
        /// opens the full view and stops cycling so the shown event stays fixed.
        /// </summary>
        private void EventMiddleHitZoneTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (string.IsNullOrEmpty(CurrentEvent.LongDescription))
            {
                EventGoTouchEndHandler(sender, touchEvent);
            }
            else
            {
                // The Mockup name changes with the view: the full view here, the compact one in
                // EventBackTouchEndHandler.
                Mockup = "dh6_activity_journal_full.png";
            
                RefreshEventFullDisplay();

                mc_eventFull.Visible = true;
                mc_event.Visible = false;

                // Cancels the cycle through the base token chain, so no fade is left running on
                // the hidden panel.
                InvokeCancellationTokens();
            }
        }

        private void EventRightHitZoneTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            InitEventCycle();
            CycleEvent(false);
        }

        /// <summary>
        /// Same behaviour as the middle hit zone.
        /// </summary>
        private void EventMoreTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (string.IsNullOrEmpty(CurrentEvent.LongDescription))
            {
                EventGoTouchEndHandler(sender, touchEvent);
            }
            else
            {
                Mockup = "dh6_activity_journal_full.png";

                RefreshEventFullDisplay();

                mc_eventFull.Visible = true;
                mc_event.Visible = false;

                InvokeCancellationTokens();
            }
        }

        /// <summary>
        /// Returns to the compact panel and restarts automatic cycling.
        /// </summary>
        private void EventBackTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Mockup = "dh6_activity_journal_01.png";

            mc_eventFull.Visible = false;
            mc_event.Visible = true;
            
            InitEventCycle();
        }

        private void EventGoTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetBridge<LiveOpsBridge>().Redirect(CurrentEvent.Redirection);
        }

        /// <summary>
        /// Dots start in the off image; X is index × 37, so item 3 sits at 111 before Center
        /// adjusts it.
        /// </summary>
        private DisplayObject EventsItemCreationHandler(int itemIndex, object[] args)
        {
            var displayItem = new BitmapBase(Assets.menuActivitiesJournal.journal_newsIndicator_off);
            displayItem.Name = "item_" + itemIndex;
            displayItem.X = itemIndex * 37;
            displayItem.Center();

            return displayItem;
        }

        /// <summary>
        /// Swaps the dot to the on image and re-centres it, because the new bitmap may differ in
        /// size.
        /// </summary>
        private void EventsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            var displayItem = e.DisplayItem as BitmapBase;
            if (displayItem != null)
            {
                displayItem.Img = Assets.menuActivitiesJournal.journal_newsIndicator_on;
                displayItem.Center();
            }
        }

        private void EventsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            var displayItem = e.DisplayItem as BitmapBase;
            displayItem.Img = Assets.menuActivitiesJournal.journal_newsIndicator_off;
            displayItem.Center();
        }

        /// <summary>
        /// Only syncs the bar when the content is taller than the visible bounds; otherwise the bar
        /// is hidden and the ratio is left unused.
        /// </summary>
        private void ScrollPaneScrollHandler(object sender)
        {
            if (mc_eventFullScrollPane.Content.Height > mc_eventFullScrollPane.Bounds.Height)
            {
                mc_eventFullScrollBar.Value = mc_eventFullScrollPane.PositionRatioY;
            }
        }

        /// <summary>
        /// For an unlocked dungeon, rebuilds the stack above the root as solo modes, then the boss
        /// dungeon screen; otherwise shows the unlock condition alert.
        /// </summary>
        private void DungeonTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            var gameplayBridge = Root.GetBridge<GameplayBridge>();

            if (gameplayBridge.IsModeUnlocked(Game.LevelType.Dungeon))
            {
                Root.ActiveGameMode = RootManager.MenuGameMode.DungeonBoss;

                MenuStack.PopAllAbove(Root.RootClass);
                MenuStack.Push(typeof(SoloModes));
                MenuStack.Push(typeof(BossDungeon.BossDungeon));

                // When IsModeUnlockable is false, the gameplay settings are also preset to mission
                // "1" of the current dungeon scenario on normal difficulty, and team selection
                // opens on top.
                if (!gameplayBridge.IsModeUnlockable(Game.LevelType.Dungeon))
                {
                    GameplayBridge.LevelType = Game.LevelType.Dungeon;
                    // CurrentDungeon may be null here, which leaves the scenario id null.
                    GameplayBridge.ScenarioID = CurrentDungeon?.ScenarioID;
                    GameplayBridge.MissionID = "1";
                    GameplayBridge.Difficulty = Game.Difficulty.Normal;

                    MenuStack.Push(typeof(TeamSelection.TeamSelection));
                }
            }
            else
            {
                // The message key is built from the level type's name between
                // "menu.unlock_condition_" and "_long".
                Root.GetControl<GenericAlert>().Alert("menu.unlock_condition_" + Game.LevelType.Dungeon + "_long", "menu.bossraids_title", "menu.common_btn_ok", "menu.common_btn_cancel");
            }
        }

        private void AnnouncementTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetBridge<LiveOpsBridge>().Redirect(CurrentAnnouncement.Redirection);
        }

        /// <summary>
        /// Fixed 95×95 currency icons placed 125 px apart.
        /// </summary>
        private DisplayObject DungeonRewardsItemCreationHandler(int itemIndex, object[] args)
        {
            return new CurrencyIcon(new Rectangle(0, 0, 95, 95))
            {
                Name = "item_" + itemIndex,
                X = itemIndex * 125
			};
        }

        /// <summary>
        /// Runs when the list binds an item; the icon path ends with the reward value at the same
        /// index, so list_dungeonRewards.ItemCount must match CurrentDungeon.Rewards.Count, as
        /// RefreshData sets it.
        /// </summary>
        private void DungeonRewardItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            (e.DisplayItem as CurrencyIcon).IconPath = $"liveOps/essence/preview{CurrentDungeon.Rewards[e.ItemIndex]}.png";
        }

        /// <summary>
        /// Tabs are 300 px apart. Index 0 is the today tab; with a spending event, the last index
        /// belongs to it; every other index i reads TabStrIds[i - 1], and ElementAtOrDefault gives
        /// null when that index is out of range.
        /// </summary>
        private DisplayObject TabsItemCreationHandler(int itemIndex, object[] args)
        {
            var displayItem = new CommonTabButton();
            displayItem.Name = "item_" + itemIndex;
            displayItem.X = 300 * itemIndex;

            if (itemIndex == 0)
            {
                displayItem.LabelID = "menu.journal_title_today";
            }
            else if (HasCurrencyEvent && itemIndex == list_tabs.ItemCount - 1)
            {
                displayItem.LabelID = mc_currencyEvent.EventInfos.Title;
            }
            else
            {
                displayItem.LabelID = TabStrIds.ElementAtOrDefault(itemIndex - 1);
            }

            return displayItem;
        }

        /// <summary>
        /// Tab layout: with two calendars and a spending event, ItemCount is 4, so 0 is today, 1
        /// and 2 map to Calendars[0] and Calendars[1], and 3 is the spending event.
        /// </summary>
        private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            var calendarIndex = e.ItemIndex - 1;
            var tabButton = e.DisplayItem as CommonTabButton;
            if (tabButton != null)
            {
                tabButton.IsSelected = true;
            }

            if (e.ItemIndex == 0)
            {
                // Returning to the today tab restarts the news cycle.
                InitEventCycle();

                tf_title.StringID = "menu.journal_title_today";
            }
            else if (HasCurrencyEvent && e.ItemIndex == list_tabs.ItemCount - 1)
            {
                tf_title.StringID = mc_currencyEvent.EventInfos.Title;
                mc_currencyEvent.Show();
            }
            else
            {
                // Leaving the today tab for a calendar stops the news cycle.
                InvokeCycleCancellationToken();

                tf_title.StringID = Calendars[calendarIndex].TitleStrId;

                // Each calendar reloads its data when its tab opens, then is shown through its
                // ContainerBase.
                Calendars[calendarIndex].RefreshData();
                (Calendars[calendarIndex] as Components.ContainerBase).Show();
            }
            // Each holder's visibility is set from the selected index, whichever branch ran above.
            mc_todayHolder.Visible = (e.ItemIndex == 0);
            mc_calendarHolder.Visible = ((e.ItemIndex > 0 && !HasCurrencyEvent) || e.ItemIndex < list_tabs.ItemCount - 1);
            mc_currencyEventHolder.Visible = (HasCurrencyEvent && e.ItemIndex == list_tabs.ItemCount - 1);
        }

        private void TabsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            var tabButton = e.DisplayItem as CommonTabButton;
            if (tabButton != null)
            {
                tabButton.IsSelected = false;
            }

            // Skips the today tab and any index past the calendars; with two calendars and a
            // spending event, the event tab (index 3) fails 2 >= 3, so only calendar tabs are
            // hidden here.
            if (e.ItemIndex != 0 && Calendars.Length >= e.ItemIndex)
            {
                (Calendars[e.ItemIndex - 1] as Components.ContainerBase)?.Hide();
            }
        }

        #endregion

        /// <summary>
        /// Fills every part of the menu in a fixed order: news list and backgrounds, the event
        /// cycle, dungeon, announcement, calendars, then the tab count last, since the tab count is
        /// what creates the tab buttons through TabsItemCreationHandler.
        /// </summary>
        private void RefreshData()
        {
            // Without a CRM component the menu closes and IsDataUpToDate stays false, so a later
            // focus tries again.
            var crmComponent = (Game.GameCrmComponent)Ixtarex.Engine.GameApplication.Instance.World.CRM?.GetUserComponent<Ixtarex.Engine.CRMComponent>();
            if (crmComponent == null)
            {
                MenuStack?.Pop();

                return;
            }

            IsDataUpToDate = true;

            list_events.ItemCount = crmComponent.GetNewsFeedItemCount();
            // An empty feed still keeps one slot, so RefreshEventDisplay can show the default
            // event; the dots are shown only when there are at least two items.
            if (list_events.ItemCount == 0)
            {
                list_events.ItemCount = 1;
            }
            list_events.SelectedIndex = 0;
            list_events.Visible = (list_events.ItemCount > 1);

            LoadEventsBackground();

            // The cycle is armed before the first display refresh; InitEventCycle schedules
            // nothing with a single item.
            InitEventCycle();
            RefreshEventDisplay();

            CurrentDungeon = Root.GetBridge<LiveOpsBridge>().GetCurrentDungeon();
            mc_dungeonBackground.ImagePath = CurrentDungeon.ImagePath;

            tf_dungeonName.TextColor = CurrentDungeon.TextColor;
            tf_dungeonName.Text = CurrentDungeon.NameStrId;
            // Starts at 80 and lowers the size 1 point at a time until the name wraps to two lines
            // or fewer.
            tf_dungeonName.FontSize = 80;
            while (tf_dungeonName.NumLines > 2)
            {
                tf_dungeonName.FontSize--;
            }

            list_dungeonRewards.ItemCount = CurrentDungeon.Rewards.Count;

            CurrentAnnouncement = Root.GetBridge<LiveOpsBridge>().GetCurrentAnnouncement();
            tf_announcementName.StringID = CurrentAnnouncement.NameStrId.ToLower();
            mc_announcementBackground.ImagePath = CurrentAnnouncement.ImagePath;

            // An EndDate above DateTime.MinValue counts as a real end date; the countdown is the
            // seconds from server time to that date.
            if (CurrentAnnouncement.EndDate > DateTime.MinValue)
            {
                mc_announcementShadow.Visible = true;
                mc_announcementTimer.Visible = true;
                tf_announcementTimerLabel.Visible = true;
                mc_announcementTimer.Timer = Ixtarex.Engine.Time.FromSeconds((float)(CurrentAnnouncement.EndDate - Root.GetBridge<LiveOpsBridge>().Profile.GetServerTime()).TotalSeconds);
                mc_announcementTimer.ResumeTimer();
            }
            else
            {
                mc_announcementShadow.Visible = false;
                mc_announcementTimer.Visible = false;
                tf_announcementTimerLabel.Visible = false;
                mc_announcementTimer.StopTimer();
            }

            // Registers every known calendar when the profile list is empty; a null list compares
            // as not equal to 0, so it is not registered then.
            if (ProfileBridge.Calendars?.Count == 0)
            {
                ProfileBridge.RegisterCalendars(ProfileBridge.GetCalendarInfos().Keys.ToList());
            }

            Calendars = new IDailyLoginCalendar[ProfileBridge.GetCalendarCount()];
            TabStrIds = new string[Calendars.Length];
            for (var i = 0; i < Calendars.Count(); i++)
            {
                var calendarInfo = ProfileBridge.GetCalendar(i);
                switch (calendarInfo.Type)
                {
                    case Game.DailyLoginRewardComponent.Calendar.CalendarType.MONTHLY:

                        var monthlyRewardCalendar = new DailyRewardCalendarMain();
                        monthlyRewardCalendar.Name = "mc_" + calendarInfo.CalendarID;
                        // Uses the calendar's own title id, or a per-month fallback key ending in
                        // the current UTC month number (1–12).
                        monthlyRewardCalendar.TitleStrId = LocalizationManager.ParseStringID(calendarInfo.TitleID,
                            "menu.calendar_title_monthly_" + DateTime.UtcNow.Month);
                        mc_calendarHolder.AddChild(monthlyRewardCalendar);

                        Calendars[i] = monthlyRewardCalendar;
                        break;

                    case Game.DailyLoginRewardComponent.Calendar.CalendarType.EVENT:
                    // EVENT and any unknown type both use the event calendar view.
                    default:

                        var eventRewardCalendar = new DailyRewardCalendarEvent();
                        eventRewardCalendar.Name = "mc_" + calendarInfo.CalendarID;
                        eventRewardCalendar.TitleStrId = calendarInfo.TitleID;
                        eventRewardCalendar.DescriptionStrId = calendarInfo.DescID;
                        mc_calendarHolder.AddChild(eventRewardCalendar);

                        Calendars[i] = eventRewardCalendar;
                        break;
                }

                // The shared fields are set after the switch, so both calendar kinds receive them.
                Calendars[i].CalendarSemId = ProfileBridge.GetCalendarSemId(calendarInfo.CalendarID);
                Calendars[i].CalendarId = calendarInfo.CalendarID;
                Calendars[i].IsFirstLogin = IsFirstLogin;

                TabStrIds[i] = calendarInfo.TabID;
            }

            // The spending-event view is created only when the profile returns info for it; that
            // alone makes HasCurrencyEvent true.
            var calendarSpendingEvent = Root.Profile.GetSpendingEventInfo(true);
            if (calendarSpendingEvent != null)
            {
                mc_currencyEvent = new JournalTodayCurrencyEvent(calendarSpendingEvent);
                mc_currencyEvent.Name = "mc_currencyEvent";
                mc_currencyEventHolder.AddChild(mc_currencyEvent);
            }

            // One today tab, one per calendar, plus one more for the spending event; selecting
            // index 0 then runs TabsItemSelectHandler for the today tab.
            list_tabs.ItemCount = Calendars.Length + 1 + (HasCurrencyEvent ? 1 : 0);
            list_tabs.SelectedIndex = 0;
        }

        /// <summary>
        /// Shows the news item at the selected dot, or the live-ops default event when the CRM has
        /// none at that index.
        /// </summary>
        private void RefreshEventDisplay()
        {
            var crmComponent = Stage.World.GetGlobalComponent<Game.GameCrmComponent>();
            CurrentEvent = crmComponent?.GetNewsFeedItem(list_events.SelectedIndex);
            if (CurrentEvent == null)
            {
                CurrentEvent = Root.GetBridge<LiveOpsBridge>().GetDefaultEvent();
            }
            tf_eventName.Text = CurrentEvent.Title;

            // Default accent colour, used unless the event defines its own; the first entry in
            // Colors wins.
            var selectedEventColor = 0xFF731F;
            if (CurrentEvent.Colors.Count > 0)
            {
                selectedEventColor = CurrentEvent.Colors.ElementAt(0).Value.ToInt();
            }
            tf_eventName.Filters = Config.TextColors.GetShadowByColor((uint)selectedEventColor, 1);
            tf_eventDescription.TextColor = (uint)selectedEventColor;

            tf_eventLabel.Text = CurrentEvent.Label;
            tf_eventDescription.Text = (string.IsNullOrEmpty(CurrentEvent.ShortDescription) ? "" : CurrentEvent.ShortDescription);
            // The button label follows the tap behaviour: redirect text when there is no long
            // description, preview text when there is one; each falls back to a localized default.
            if (string.IsNullOrEmpty(CurrentEvent.LongDescription))
            {
                btn_event.Label = CurrentEvent.RedirectionButtonLabel ?? LocalizationManager.FromStringID("menu.journal_event_go");
            }
            else
            {
                btn_event.Label = CurrentEvent.PreviewButtonLabel ?? LocalizationManager.FromStringID("menu.journal_event_btn_more");
            }

            if (CurrentEvent.EndDate > DateTime.MinValue)
            {
                mc_eventTimer.Visible = true;
                tf_eventTimerLabel.Visible = true;
                mc_eventTimer.Timer = Ixtarex.Engine.Time.FromSeconds((float)(CurrentEvent.EndDate - Root.GetBridge<LiveOpsBridge>().Profile.GetServerTime()).TotalSeconds);
                mc_eventTimer.ResumeTimer();
                // Layout depends on the timer: the description moves up to make room and the
                // separator is shown.
                tf_eventDescription.Y = 370;
                mc_eventSeparator.Visible = true;
                // Height and Y both move with the text height, so the shadow's bottom stays fixed;
                // for a text height of 100, height 334 at Y 434 ends at 768, and in the no-timer
                // branch 290 at 476 ends at 766.
                mc_eventShadow.Height = 0xEA + tf_eventDescription.TextHeight;
                mc_eventShadow.Y = 534 - tf_eventDescription.TextHeight;
            }
            else
            {
                mc_eventTimer.Visible = false;
                tf_eventTimerLabel.Visible = false;
                mc_eventTimer.StopTimer();
                tf_eventDescription.Y = 446;
                mc_eventSeparator.Visible = false;
                mc_eventShadow.Height = 0xBE + tf_eventDescription.TextHeight;
                mc_eventShadow.Y = 576 - tf_eventDescription.TextHeight;
            }
        }

        /// <summary>
        /// Rebuilds one background per CRM news item and shows only the selected one; an empty feed
        /// leaves the holder empty.
        /// </summary>
        private void LoadEventsBackground()
        {
            var crmComponent = Ixtarex.Engine.GameApplication.Instance.World.CRM?.GetUserComponent<Game.GameCrmComponent>();
            if (crmComponent == null)
            {
                return;
            }

            mc_eventBackgroundHolder.RemoveAllChildren();

            for (int i = 0; i < crmComponent.GetNewsFeedItemCount(); i++)
            {
                var item = crmComponent.GetNewsFeedItem(i);
                var backgroundImage = new TodayEventBackgroundItem();
                backgroundImage.Name = "mc_background" + i;
                backgroundImage.CRMEventItem = item;
                // Iris assets are downloaded through the CRM component; other images load directly
                // from their path.
                if (item.IsIrisAsset)
                {
                    backgroundImage.DownloadImage(crmComponent, item.Image);
                }
                else
                {
                    backgroundImage.IsDownloadableImage = false;
                    backgroundImage.ImageLoader.ImagePath = item.Image;
                }
                backgroundImage.Visible = (list_events.SelectedIndex == i);

                mc_eventBackgroundHolder.AddChild(backgroundImage);
            }
        }

        /// <summary>
        /// Applies the resolved image path only on an OK response; any other status leaves the
        /// previous image in place.
        /// </summary>
        private void OnNewsFeedFullImageHandler(Game.GameCrmComponent.NewsfeedRequestResponse response)
        {
            if (response.Status == Game.UserInterfaceRequestResponse.RequestStatus.OK)
            {
                mc_eventFullImage.BasePath = "";
                mc_eventFullImage.ImagePath = response.Path;
            }
        }

        /// <summary>
        /// Copies the current event into the full view, then sizes the scroll bar from the
        /// description length.
        /// </summary>
        private void RefreshEventFullDisplay()
        {
            tf_eventFullName.Text = CurrentEvent.Title;
            tf_eventFullLabel.Text = CurrentEvent.Label;
            tf_eventFullDescription.Text = CurrentEvent.LongDescription;
            btn_eventFull.Label = CurrentEvent.RedirectionButtonLabel ?? LocalizationManager.FromStringID("menu.journal_event_go");

            string imagePath;
            // Without an alternate image, the main image is shown mirrored and anchored at the
            // right edge; the alternate image is shown unflipped starting at X 0x32D.
            if (string.IsNullOrEmpty(CurrentEvent.AltImage))
            {
                imagePath = CurrentEvent.Image;
                mc_eventFullImage.X = 0x6FC;
                mc_eventFullImage.ScaleX = -1;
            }
            else
            {
                imagePath = CurrentEvent.AltImage;
                mc_eventFullImage.X = 0x32D;
                mc_eventFullImage.ScaleX = 1;
            }
            if (CurrentEvent.IsIrisAsset)
            {
                // Iris images are resolved asynchronously and applied later in
                // OnNewsFeedFullImageHandler.
                Stage.World.GetGlobalComponent<Game.GameCrmComponent>().GetNewsFeedImagePath(imagePath, OnNewsFeedFullImageHandler);
            }
            else
            {
                mc_eventFullImage.ImagePath = imagePath;
            }

            // The filler takes the text height, so the content height reflects the description
            // before it is compared with the bounds.
            mc_eventFullScrollFill.Height = tf_eventFullDescription.TextHeight;
            if (mc_eventFullScrollPane.Content.Height > mc_eventFullScrollPane.Bounds.Height)
            {
                mc_eventFullScrollBar.Visible = true;
                // Handle height is visible height × track height ÷ content height; with a 500 px
                // track and bounds and 1000 px of text, the handle is 250 px.
                mc_eventFullScrollBar.Handle.Height = mc_eventFullScrollPane.Bounds.Height * mc_eventFullScrollBar.Track.Height / mc_eventFullScrollPane.Content.Height;
                mc_eventFullScrollBar.RefreshBounds();
                mc_eventFullScrollBar.Value = 0;
            }
            else
            {
                mc_eventFullScrollBar.Visible = false;
            }

            if (CurrentEvent.EndDate > DateTime.MinValue)
            {
                mc_eventFullTimer.Visible = true;
                tf_eventFullTimerLabel.Visible = true;
                mc_eventFullTimer.Timer = Ixtarex.Engine.Time.FromSeconds((float)(CurrentEvent.EndDate - Root.GetBridge<LiveOpsBridge>().Profile.GetServerTime()).TotalSeconds);
                mc_eventFullTimer.ResumeTimer();
            }
            else
            {
                mc_eventFullTimer.Visible = false;
                tf_eventFullTimerLabel.Visible = false;
                mc_eventFullTimer.StopTimer();
            }
        }

        /// <summary>
        /// Cancels any pending switch and fade, then schedules the next automatic switch only when
        /// there are at least two events.
        /// </summary>
        private void InitEventCycle()
        {
            InvokeCycleCancellationToken();

			if (list_events.ItemCount > 1)
			{
                Tween.DelayedCall(CycleDuration, CycleEvent, null, CycleCancellationToken);
			}
        }

        /// <summary>
        /// Fades the panel to CycleFadeAlpha under the cycle token, then runs CompleteEventCycle
        /// with the direction; a call from the delay passes null, which counts as forward.
        /// </summary>
        private void CycleEvent(object isBackward = null)
        {
            TweenLite.To(
                mc_event,
                CycleFadeDuration,
                new TweenLiteArgs(
                    alpha: CycleFadeAlpha,
                    onComplete: CompleteEventCycle,
                    onCompleteParams: isBackward),
                int.MinValue,
                CycleCancellationToken);
        }

        /// <summary>
        /// Returns early if the menu has lost its Root before the fade finished.
        /// </summary>
        private void CompleteEventCycle(ITween tween, object isBackward)
        {
            if (Root == null)
            {
                return;
            }

            // Hides the old background while CurrentEvent still refers to it, because the lookup
            // matches on CurrentEvent's id.
            GetCurrentEventBackground().Visible = false;
            if (isBackward is bool && (bool)isBackward)
            {
				// Backward wraps from the first event to the last: with 3 events, index 0 becomes
				// 2.
				if (list_events.SelectedIndex <= 0)
				{
					list_events.SelectedIndex = list_events.ItemCount - 1;
				}
				else
				{
                    list_events.SelectedIndex--;
				}
			}
			else
			{
                // Forward wraps past the end or from an invalid index back to 0: with 3 events,
                // index 2 becomes 0.
                if (list_events.SelectedIndex + 1 >= list_events.ItemCount || list_events.SelectedIndex < 0)
				{
					list_events.SelectedIndex = 0;
				}
				else
				{
                    list_events.SelectedIndex++;
				}
			}
            // Schedules the next automatic step before the display is refreshed for the new index.
            InitEventCycle();
            RefreshEventDisplay();
            GetCurrentEventBackground().Visible = true;

            // The fade back to full alpha is created without the cycle token, so cancelling the
            // cycle does not stop it.
            TweenLite.To(
                mc_event,
                CycleFadeDuration,
                new TweenLiteArgs(
                    alpha: 1));
        }

        /// <summary>
        /// Finds the background whose news item id equals CurrentEvent's id; returns null when none
        /// matches, as with the default event.
        /// </summary>
        private TodayEventBackgroundItem GetCurrentEventBackground()
        {
            TodayEventBackgroundItem displayItem = null;
            foreach (DisplayObject child in mc_eventBackgroundHolder.Children)
            {
                var item = child as TodayEventBackgroundItem;
                if (item.CRMEventItem.Id == CurrentEvent.Id)
                {
                    displayItem = item;
                    break;
                }
            }

            return displayItem;
        }

        private void SetDungeonDisabledState()
        {
            // The lock overlay is shown exactly when the button has mouse input turned off.
            mc_dungeonLocked.Visible = !btn_dungeon.MouseEnabled;
        }

        /// <summary>
        /// Selects a calendar tab and asks that calendar to claim. A negative tab means the last
        /// calendar tab, one before the spending-event tab when there is one.
        /// </summary>
        public void ClaimRewards(int tabIndex = -1)
        {
            // Nothing happens before RefreshData has built at least one calendar.
            if (Calendars.Count() <= 0)
            {
                return;
            }

            if (tabIndex < 0)
            {
                // With two calendars and a spending event, ItemCount 4 gives tab 2; without the
                // event, ItemCount 3 also gives tab 2.
                tabIndex = list_tabs.ItemCount - (HasCurrencyEvent ? 2 : 1);
            }

            if (tabIndex == 0)
            {
                // Tab 0 has no calendar to claim, so it only selects the today page and releases
                // the input blocker.
                list_tabs.SelectedIndex = tabIndex;
                mc_inputBlocker.Visible = false;
            }
            else
            {
                // The blocker is shown before the tab changes; within this class, only the tab 0
                // branch hides it again.
                mc_inputBlocker.Visible = true;
                list_tabs.SelectedIndex = tabIndex;

                // Tab index i claims on Calendars[i - 1]; indexes past the calendars, such as the
                // spending-event tab, claim nothing.
                if (tabIndex > 0 && tabIndex - 1 < Calendars.Length)
                {
                    Calendars[tabIndex - 1].ClaimReward();
                }
            }
        }
        
        /// <summary>
        /// Back acts as the close button, but only while that button is visible.
        /// </summary>
        public override void OnBackKeyPress()
        {
            if (btn_close.Visible)
            {
                CloseTouchEndHandler(null, null);
            }
        }

        #region Debug

        /// <summary>
        /// The getter always returns true; setting any value runs ClaimRewards for the default tab.
        /// </summary>
        public bool DebugClaim { get => true; set { ClaimRewards(); } }

        #endregion
    }
}
