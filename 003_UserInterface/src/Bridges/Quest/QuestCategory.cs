/*
 * Quest categories are daily and achievement. Count equals 2.
 */
namespace UserInterface.Bridges.Quest
{
	public enum QuestCategory
	{
		Daily,
		Achievement,
		Count
	}
}
