/*
 * Events that a quest screen reacts to. Count equals 3.
 */
namespace UserInterface.Bridges.Quest
{
	public enum QuestEventType
	{
		RefreshTabs,
		RefreshData,
		ShowPlayerLevelUp,
		Count
	}
}
