/*
 * Each MSAA level holds its own sample count, so casting to int gives 1 or 4 directly.
 */
namespace UserInterface.Bridges.Setting
{
	public enum MSAALevel
	{
		Multisample1x = 1,
		Multisample4x = 4
	}
}
