/*
 * Wraps a quest reward item in a sprite that, when animated, floats up, grows and then removes
 * itself from its parent. RewardVO reads and writes straight through to the inner item.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Menus.ActivityJournal.Controls;
using UserInterface.Utilities;

namespace UserInterface.Controls.Rewards
{
	public class SimpleReward : Sprite, IFastAccess
	{
		public RewardVO RewardVO 
		{ 
			get { return mc_reward.RewardVO; }
			set { mc_reward.RewardVO = value; }
		}

		private QuestRewardItem mc_reward;

		public SimpleReward(RewardVO rewardVO)
		{
			mc_reward = new QuestRewardItem();
			mc_reward.Name = "mc_reward";
			mc_reward.Y = -15;
			mc_reward.RewardVO = rewardVO;
			AddChild(mc_reward);
		}

		public void PlayAnimation()
		{
			TweenDelegate completeDelegate = delegate (ITween tween, object param)
			{
				if (Parent != null) 
				{
					Parent.RemoveChild(this);
				}
			};
			// The target X shifts left by a quarter of moveAmount, then right by 25. For example,
			// a moveAmount of 200 gives (300 - 200) / 2 = 50, so X = -25.
			float moveAmount = (Width + mc_reward.AmountField.TextWidth);
            TweenMax.To(mc_reward, 1500, new { Delay = 0, X = 0 - ((moveAmount * 1.5 - moveAmount) / 2f) + 25, Y = -100, ScaleX = 1.5f, ScaleY = 1.5f,   OnComplete = completeDelegate});
		}
	}
}
