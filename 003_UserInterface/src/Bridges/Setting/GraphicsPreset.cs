/*
 * Graphics presets: low, high or user-customised.
 */
namespace UserInterface.Bridges.Setting
{
	public enum GraphicsPreset
	{
		Low,
		High,
		Custom
	}
}
