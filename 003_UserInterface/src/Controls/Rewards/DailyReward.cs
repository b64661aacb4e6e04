/*
 * Shows the player's daily-login calendars in a pop-up, one calendar per tab, beneath a tab strip
 * whose first tab pops the menu instead of showing a calendar. Init builds the background, tab
 * list, calendar holder, title and close button, and the listeners are attached only while the
 * menu has focus. On focus, if the data is marked stale, InitCalendars rebuilds one calendar
 * widget per profile calendar and selects tab 1, which leads the select handler to set the title,
 * refresh and show that calendar. Throughout, tab index i maps to calendar index i-1.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UserInterface.Assets;
using UserInterface.Bridges.NotificationBridge;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using static UserInterface.Config.Global;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.Rewards.Controls;
using UserInterface.Managers;
using UserInterface.Menus.ActivityJournal;

using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls;
using static Ixtarex.Engine.UI.Controls.ListView;
using Ixtarex.Engine.UI.Controls.List;

namespace UserInterface.Controls.Rewards
{
	public class DailyReward : PopUpMenu
	{
        #region Class Members
       	/// <summary>
       	/// Tab label string ids for tabs 1..n, kept parallel to Calendars and rebuilt together with
       	/// it in InitCalendars.
       	/// </summary>
       	private string[] TabStrIds;
       	/// <summary>
       	/// Calendar at index i is shown by tab i+1, because tab 0 is the "today" tab.
       	/// </summary>
       	private IDailyLoginCalendar[] Calendars;
		private CloseButton btn_close;
		private TextBase tf_title;
		private Sprite mc_calendarHolder;
		private ListBase list_tabs;
		private PlayerProfileBridge ProfileBridge => Root?.GetBridge<PlayerProfileBridge>();
        #endregion
		
		#region Public Properties
		public int DailyRewardIndex { get; set; }
		public List<string> DailyRewardIds { get; set; }
		#endregion
        #region constructor

        public DailyReward() : base()
		{
			Name = "menu_dailyReward";	
            Mockup = "dh6_daily_login.png";
		}
        #endregion

        #region function(s)
        #region Initilization
        protected override void Init()
        {
            base.Init();

            // popup background
            NineSliceBase popupBackground = new NineSliceBase(menuPopup.popup_strechable, 1984, 988, 2);
            popupBackground.Name = "mc_background";
			mc_content.AddChild(popupBackground);
			
			// Centres the content horizontally on the background width, but vertically on a fixed
			// height of 1090 rather than the background's 988.
			mc_content.X = (Master.Width - popupBackground.Width) * 0.5f;
            mc_content.Y = (Master.Height - 1090) * 0.5f;

			list_tabs = new ListBase()
			{
				Name = "list_tabs",
				X = -20,
				Y = 982,
				SfxItemSelect = "sfx_ui_tabs",
				CreateItemFunction = TabsItemCreationHandler
			};
			mc_content.AddChild(list_tabs);

            mc_calendarHolder = new Sprite() { Name = "mc_calendarHolder"};
            mc_content.AddChild(mc_calendarHolder);

			tf_title = new TextBase()
			{
				Name = "tf_title",
				X = 250,
				Y = 20,
				Width = popupBackground.Width - 500,
				Height = 120,
				FontName = "BebasNeue",
				FontSize = 80,
				TextColor = 0xEAECF6
			};
			mc_content.AddChild(tf_title);

			btn_close = new CloseButton(1f)
			{
				Name = "btn_close",
				X = 1757,
				Y = 85,
			};
			mc_content.AddChild(btn_close);
    	}   
        #endregion
        
		#region Handlers
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

			btn_close.TouchEnd += CloseTouchEndHandler;

			list_tabs.ItemSelect += TabsItemSelectHandler;
			list_tabs.ItemDeselect += TabsItemDeselectHandler;
        }

		protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

			btn_close.TouchEnd -= CloseTouchEndHandler;

			list_tabs.ItemSelect -= TabsItemSelectHandler;
			list_tabs.ItemDeselect -= TabsItemDeselectHandler;
        }

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			
			// Notifications are suspended under this menu's Name and resumed in OnPop with the
			// same key, so the two calls must stay paired.
			Root.GetBridge<NotificationBridge>().SuspendNotifications(Name);
		}

		protected override void OnPop(object sender, EventArgs e)
		{
			base.OnPop(sender, e);
			
			Root.GetBridge<NotificationBridge>().ResumeNotifications(Name);
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);

			// Calendars are rebuilt only while the flag is cleared; setting it afterwards stops
			// every later focus from recreating the widgets.
			if (!IsDataUpToDate)
			{
				InitCalendars();

				IsDataUpToDate = true;
			}
		}

		private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			MenuStack.Pop();
		}

		private DisplayObject TabsItemCreationHandler(int itemIndex, object[] args)
		{
			// Tabs sit 300 units apart, so item 2 is placed at X = 600.
			CommonTabButton widgetTabsBtn = new CommonTabButton()
			{
				Name = "item_" + itemIndex,
				X = 300 * itemIndex
			};

			// On the first item just set the "today" tab.
			if (itemIndex == 0)
			{
				widgetTabsBtn.LabelID = "menu.journal_title_today";
			}
			else 
			{
				// ElementAtOrDefault gives a null label, rather than throwing, when the index runs
				// past TabStrIds.
				widgetTabsBtn.LabelID = TabStrIds.ElementAtOrDefault(itemIndex-1);
			}

			return widgetTabsBtn;
		}

		private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			// Maps the tab to its calendar, so tab 1 gives calendar 0 and the today tab gives -1.
			int adjustedItemIndex = e.ItemIndex - 1;

			if (e.DisplayItem is CommonTabButton widgetTabsBtn)
			{
				widgetTabsBtn.IsSelected = true;
			}

			//Todays item will always be on index 0.
			if (e.ItemIndex == 0)
			{
				// The today tab closes this pop-up rather than showing a calendar.
				Root.MenuStack.Pop();
			}
			else
			{	
				tf_title.StringID = Calendars[adjustedItemIndex].TitleStrId;
				
				Calendars[adjustedItemIndex].RefreshData();
				
				(Calendars[adjustedItemIndex] as ContainerBase).Show();
			}
				
			// For the today tab the index is -1, so ElementAtOrDefault returns null and the
			// default mockup is chosen.
			if (Calendars.ElementAtOrDefault(adjustedItemIndex) is DailyRewardCalendarEvent)
			{
				Mockup = "dh6_daily_login_2.png";
			}
			else
			{
				Mockup = "dh6_daily_login.png";
			}
		}

		private void TabsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			// The deselected tab's calendar is then hidden; for tab 0 the lookup yields null and
			// the ?. skips the Hide.
			if (e.DisplayItem is CommonTabButton widgetTabsBtn)
			{
				widgetTabsBtn.IsSelected = false;
			}

			(Calendars.ElementAtOrDefault(e.ItemIndex - 1) as ContainerBase)?.Hide();
		}
		#endregion
        
		public override void OnBackKeyPress()
		{
			// The back key closes the menu only while the close button is visible.
			if (btn_close.Visible)
				CloseTouchEndHandler(null, null);
		}

        private void InitCalendars()
        {
			// Old calendar widgets are removed from the holder before the array is replaced, so a
			// rebuild does not stack new widgets on top of stale ones.
			if (Calendars != null)
			{
				foreach (IDailyLoginCalendar oldCalendar in Calendars)
				{
					if (oldCalendar is ContainerBase oldContainer)
						mc_calendarHolder.RemoveChild(oldContainer);
				}
			}
			Calendars = new IDailyLoginCalendar[ProfileBridge.GetCalendarCount(false)];
			TabStrIds = new string[Calendars.Length];
			for (int i = 0; i < Calendars.Count(); i++)
			{
				Game.DailyLoginRewardComponent.Calendar calendar = ProfileBridge.GetCalendar(i, false);
				// MAIN calendars get a monthly fallback title id from the server month, so March
				// gives "menu.calendar_title_monthly_3"; every other type becomes an event
				// calendar.
				switch (calendar.Type)
				{
					case Game.DailyLoginRewardComponent.Calendar.CalendarType.MAIN:
						DailyRewardCalendarMain mainCalendar = new DailyRewardCalendarMain()
						{
							Name = "mc_" + calendar.CalendarID,
							TitleStrId = LocalizationManager.ParseStringID(calendar.TitleID, "menu.calendar_title_monthly_" + ProfileBridge.Profile.GetServerTime().Month)
						};
						mc_calendarHolder.AddChild(mainCalendar);

						Calendars[i] = mainCalendar;
						break;

					// Event
					default:
						DailyRewardCalendarEvent eventCalendar = new DailyRewardCalendarEvent()
						{
							Name = "mc_" + calendar.CalendarID,
							TitleStrId = calendar.TitleID,
							DescriptionStrId = calendar.DescID,
						};
						mc_calendarHolder.AddChild(eventCalendar);

						Calendars[i] = eventCalendar;
						break;
				}

				Calendars[i].CalendarSemId = ProfileBridge.GetCalendarSemId(calendar.CalendarID);
				Calendars[i].CalendarId = calendar.CalendarID;
				TabStrIds[i] = calendar.TabID;
			}

			// One extra item is added for the today tab, so two calendars give three tabs.
			list_tabs.ItemCount = Calendars.Length + 1;
			// The tab strip is shown only when there are at least two calendars.
			list_tabs.Visible = Calendars.Length > 1;

			// Selecting index 1 fires the select handler for calendar 0, which sets the title,
			// refreshes the calendar and shows it.
			list_tabs.SelectedIndex = 1; // skip todays item
		}
		#endregion
    }
}
