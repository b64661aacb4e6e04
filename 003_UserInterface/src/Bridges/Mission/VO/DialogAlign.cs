/*
 * Horizontal alignment for a mission dialog: none, left or right.
 */
namespace UserInterface.Bridges.Mission.VO
{
	public enum DialogAlign
	{
		None,
		Left,
		Right
	}
}
