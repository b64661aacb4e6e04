/*
 * Holds one player's line in a match result: grade, portrait, name, action items, kill, death and
 * assist counts, gold, and team flags.
 */
using System.Collections.Generic;

namespace UserInterface.Bridges.MOBA.VO
{
    public class PlayerRecordVO : VariableObject
    {
        public int       Grade          { get; set; }
        public string    Portrait       { get; set; }
        public string    PlayerName     { get; set; }
        public List<string> ActionItems { get; set; }
        public int KillCount            { get; set; }
        public int DeathCount           { get; set; }
        public int AssistCount          { get; set; }
        public int GoldAmout            { get; set; }

        /// <summary>
        /// Team membership is kept as two independent settable flags, and the record does not
        /// derive one from the other.
        /// </summary>
        public bool IsBlueTeam { get; set; }
        public bool IsRedTeam  { get; set; }
    }
}
