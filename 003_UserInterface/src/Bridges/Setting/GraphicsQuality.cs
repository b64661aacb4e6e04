/*
 * Graphics quality levels: low, medium, high or custom.
 */
namespace UserInterface.Bridges.Setting
{
	public enum GraphicsQuality
	{
		Low,
		Medium,
		High,
		Custom
	}
}
