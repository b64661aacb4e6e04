/*
 * Describes a level change from the previous to the current level, with text and rewards.
 */
using System.Collections.Generic;

namespace UserInterface.Bridges.PlayerProfile.VO
{
	public class LevelUpVO : VariableObject
	{
		public int PrevLevel;
		public int CurrentLevel;
		public string Description;
		public List<RewardVO> Rewards { get; set; }	
	}
}
