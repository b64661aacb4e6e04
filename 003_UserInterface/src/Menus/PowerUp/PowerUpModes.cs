/*
 * The power-up screen runs in either power-up mode or evolution mode.
 */
namespace UserInterface.Menus.PowerUp
{
	public enum PowerUpModes
	{
		PowerUp,
		Evolution
	}
}
