/*
 * MOBA HUD states as hex codes. The high digit is the phase (1 init, 2 play, 4 result), and 0x10,
 * 0x20 and 0x30 mark start, run and end.
 */
namespace UserInterface.Menus.HUD
{
	public enum MobaHUDStates
	{
		None = 0x0000,
		InitStart = 0x1010,
		InitRun = 0x1020,
		InitEnd = 0x1030,
		PlayStart = 0x2010,
		PlayRun = 0x2020,
		PlayEnd = 0x2030,
		ResultStart = 0x4010,
		ResultRun = 0x4020,
		ResultEnd = 0x4030,
		/// <summary>
		/// One past ResultEnd (0x4030). It is not a member count.
		/// </summary>
		Count = 0x4031
	}
}
