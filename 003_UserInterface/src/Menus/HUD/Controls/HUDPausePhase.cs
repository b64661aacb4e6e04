/*
 * HUD game-speed phases: full speed, half speed or paused.
 */
namespace UserInterface.Menus.HUD.Controls
{
	public enum HUDPausePhase
	{
		FULL_SPEED,
		HALF_SPEED,
		PAUSED
	}
}
