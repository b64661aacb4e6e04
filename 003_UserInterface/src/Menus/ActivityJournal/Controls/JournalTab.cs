/*
 * Tabs in the activity journal: missions, dailies, achievements and guide.
 */
namespace UserInterface.Menus.ActivityJournal.Controls
{
	public enum JournalTab
	{
		Missions,
		Dailies,
		Achievements,
		Guide
	}
}
