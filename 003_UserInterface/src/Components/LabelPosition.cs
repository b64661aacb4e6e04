/*
 * Places a label on the left or right side.
 */
namespace UserInterface.Components
{
	public enum LabelPosition
	{
		Left,
		Right
	}
}
