/*
 * Merges a skill's owned instance, which supplies the level, with its static data. When both are
 * given, the data's SkillID wins. Without an instance, Level stays 1. ChampionUniqueID defaults to
 * -1. The bonus description id adds "2" to the normal id, so "skill.x" gives "skill.x2", and it is
 * empty when there is no description id.
 */
using System.Collections.Generic;
using Game;

namespace UserInterface.Bridges.PlayerProfile.VO
{
	public class SkillVO : VariableObject
	{
		public string SkillID { get; set; }
		public int ChampionUniqueID { get; set; }
		public int Level { get; set; } = 1;
		public string SkillUpTable { get; set; }
		public string LocId { get; set; }
		public string IconPath { get; set; }
		public bool IsTinted { get; set; }
		public bool IsLeader { get; set; }
		public string LeaderElement { get; set; }
		public string DescriptionLocId { get; set; }

		public string DescriptionBonusLocId { get { return !string.IsNullOrEmpty(DescriptionLocId) ? DescriptionLocId + "2" : ""; } }
		public int BattleRating { get; set; }
		public Element Element { get; set; }
		public List<SkillUpData> SkillUpData { get; set; }
		public Dictionary<string, object> DescVariables { get; set; }

		public SkillVO(SkillInstance instance, SkillData data, int championUID = -1)
		{
			ChampionUniqueID = championUID;
			if (instance != null)
			{
				SkillID = instance.SkillID;
				Level = instance.Level;
			}

			if (data != null)
			{
				SkillID = data.SkillID;
				SkillUpTable = data.SkillUpTable;
				LocId = data.LocId;
				IconPath = data.IconPath;
				IsTinted = data.IsTinted;
				IsLeader = data.IsLeaderSkill;
				LeaderElement = data.LeaderSkillElement;
				DescriptionLocId = data.DescriptionLocId;
			}
		}
	}
}
