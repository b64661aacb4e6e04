/*
 * Describes one scenario with its flags, drop table and time, and loads its missions lazily. The
 * first read of Missions asks GameplayBridge to fill this object, so Root must be set before then.
 */
using System;
using Game;
using UserInterface.Bridges.Gameplay;
using UserInterface.Managers;

namespace UserInterface.Bridges.Mission.VO
{
    public class ScenarioVO : VariableObject
    {
        public RootManager Root { get; set; }
        private MissionVO[] _missions;
        public MissionVO[] Missions
        {
            get
            {
                if (_missions == null)
                {
                    var gameplayBridge = Root.GetBridge<GameplayBridge>();
                    gameplayBridge.FillScenarioMissionVO(this);
                }
                // If the fill leaves the field null, each read returns a new array of MissionCount
                // null entries; e.g. MissionCount 5 gives five nulls.
                return _missions ?? new MissionVO[MissionCount];
            }
            set { _missions = value; }
        }

        public LevelType LevelType { get; set; }

        public string ScenarioID { get; set; }

        public string ScenarioNameStrID { get; set; }

        public int MissionCount { get; set; }

        /// <summary>
        ///     All missions are completed
        /// </summary>
        public bool IsCleared { get; set; }

        /// <summary>
        ///     Are all missions in unlocked state?
        /// </summary>
        public bool IsUnlocked { get; set; }
        public DropTableVO DropTable { get; set; }
        public Difficulty Difficulty { get; set; }
        public DateTime? ScenarioTime { get; set; }

        public ScenarioVO(RootManager root)
        {
            Root = root;
        }

        public int GetScenarioInt()
        {
            // Convert.ToInt32 gives 0 for a null id and throws FormatException for non-numeric
            // text; e.g. "3" gives 3.
            return Convert.ToInt32(ScenarioID);
        }
    }
}
