/*
 * Visual star kinds: regular, weak, awakened or empty.
 */
namespace UserInterface.Controls.StarComponent
{
	public enum StarType
	{
		Regular,
		Weak,
		Awakened,
		Empty
	}
}
