/*
 * A milestone is claimed (0), the next one, or a further one.
 */
namespace UserInterface.Menus.ActivityJournal.Controls
{
	public enum MilestoneState
	{
		Claimed = 0,
		Next,
		Further
	}
}
