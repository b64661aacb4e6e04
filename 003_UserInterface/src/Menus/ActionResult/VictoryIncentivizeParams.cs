/*
 * Groups a reward list, a multiplier, an ignore duration and a boolean callback into one object
 * with public fields and no behaviour.
 */
using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Engine;

namespace UserInterface.Menus.ActionResult
{
    public class VictoryIncentivizeParams
    {
        public List<LevelRewardData> Rewards;
        public float Multiplier;
        public Time IgnoreDuration;
        public Action<bool> IncentivizeCallback;
    }
}
