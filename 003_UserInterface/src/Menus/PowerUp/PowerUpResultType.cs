/*
 * Result kinds for power-up, evolve and awaken. Count equals 3.
 */
namespace UserInterface.Menus.PowerUp
{
	public enum PowerUpResultType
	{
		PowerUp,
		Evolve,
		Awaken,
		Count
	}
}
