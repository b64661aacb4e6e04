/*
 * Three statuses for async PVP: ready, won, or cooling down.
 */
namespace UserInterface.Bridges.AsyncPVP
{
	public enum AsyncPVPStatusTypes
	{
		Ready,
		Won,
		Cooldown
	}
}
