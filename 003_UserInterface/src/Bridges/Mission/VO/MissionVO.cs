/*
 * Holds one mission's identifiers and settings copied from LevelData. The per-difficulty unlock
 * and completion arrays, the difficulty list and IsLastMission are not set by the constructor.
 */
using System.Collections.Generic;
using Game;

namespace UserInterface.Bridges.Mission.VO
{
    public class MissionVO : VariableObject
    {
        public string Type { get; set; }
        public string Scenario { get; set; }
        public string Mission { get; set; }
        public string DifficultyGroup { get; set; }

        public bool[] Unlocked;
        public bool[] IsCompleted;
        public bool IsLastMission { get; set; }
        /// <summary>
        /// The protected setter means only this class and its subclasses can change LevelType after
        /// construction.
        /// </summary>
        public LevelType LevelType { get;  protected set; }
        public bool IsRepeatable { get; set; }

        public List<DifficultyVO> Difficulties { get; set; }   
        public string TipStrID { get; set; }
        
        public MissionVO(LevelData data = null)
        {
            if (data != null)
            {
                Type = data.Type;
                Scenario = data.Scenario;
                Mission = data.Mission;
                DifficultyGroup = data.DifficultyGroup;
                LevelType = data.LevelType;
                TipStrID = data.MissionTipStringID;
                IsRepeatable = data.IsRepeatable;
            }
        }
    }
}
