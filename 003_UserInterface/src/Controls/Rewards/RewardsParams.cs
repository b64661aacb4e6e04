/*
 * Carries the reward list handed to a rewards menu and holds the reference it is given.
 */
using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Controls.Rewards
{
    public class RewardsParams
    {
        public List<RewardVO> Rewards;

        public RewardsParams(List<RewardVO> rewards)
        {
            Rewards = rewards;
        }
    }
}
