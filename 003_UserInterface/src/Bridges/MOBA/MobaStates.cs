/*
 * Lists MOBA lobby states as hex codes. The high digit gives the phase: 1 is party, 2 queue, 3
 * match, 4 champion selection and 5 countdown. The low byte gives the step, with 0x10, 0x20 and
 * 0x30 for start, run and end. In party states, 0x100 marks a guest. For example, QueueRun is
 * 0x2020 (phase 2, step run) and PartyAsGuestEnd is 0x1130.
 */
namespace UserInterface.Bridges.MOBA
{
	public enum MobaStates
	{
		None = 0x0000,
		PartyAsHostStart = 0x1010,
		PartyAsHostRun = 0x1020,
		PartyAsHostEnd = 0x1030,
		PartyAsGuestStart = 0x1110,
		PartyAsGuestRun = 0x1120,
		PartyAsGuestEnd = 0x1130,
		QueueStart = 0x2010,
		QueueRun = 0x2020,
		QueueEnd = 0x2030,
		MatchStart = 0x3010,
		MatchRun = 0x3020,
		MatchEnd = 0x3030,
		ChampionSelectionStart = 0x4010,
		ChampionSelectionRun = 0x4020,
		ChampionSelectionEnd = 0x4030,
		CountDownStart = 0x5010,
		CountDownRun = 0x5020,
		CountDownEnd = 0x5030,
		/// <summary>
		/// One past CountDownEnd (0x5030), the highest state. It is not the number of members.
		/// </summary>
		Count = 0x5031
	}
}
