/*
 * A contract for a daily login calendar. It holds identifiers, the current reward index, the
 * reward count, a title string id and delays before and after claiming. RefreshData reloads that
 * state and ClaimReward claims the current reward.
 */
namespace UserInterface.Menus.ActivityJournal
{
	public interface IDailyLoginCalendar
	{
		bool IsInitialized { get; set; }
		bool IsFirstLogin { get; set; }
		string CalendarId { get; set; }
		int DailyRewardIndex { get; set; }
		int RewardCount { get; set; }
		string TitleStrId { get; set; }
		string CalendarSemId { get; set; }
		int ClaimPreDelay { get; set; }
		int ClaimPostDelay { get; set; }
		
		void RefreshData();
		void ClaimReward();
	}
}
