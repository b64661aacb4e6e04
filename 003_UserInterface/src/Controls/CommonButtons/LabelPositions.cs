/*
 * Places a button label at the top, bottom or left.
 */
namespace UserInterface.Controls.CommonButtons
{
	public enum LabelPositions
	{
		Top,
		Bottom,
		Left
	}
}
