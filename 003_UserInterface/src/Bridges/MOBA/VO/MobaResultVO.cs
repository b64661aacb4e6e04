/*
 * Holds one finished match's outcome: elapsed time, end time, both team scores, and a list of
 * player records per team; both record lists start empty rather than null.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace UserInterface.Bridges.MOBA.VO
{
    public class MobaResultVO
    {
        public Time ElapsedTime { get; set; }

        public DateTime MatchEndTime { get; set; }

        public int ScoreBlue { get; set; }

        public int ScoreRed { get; set; }

        public List<PlayerRecordVO> PlayerRecordsBlue { get; set; } = new List<PlayerRecordVO>();

        public List<PlayerRecordVO> PlayerRecordsRed { get; set; } = new List<PlayerRecordVO>();
    }
}
