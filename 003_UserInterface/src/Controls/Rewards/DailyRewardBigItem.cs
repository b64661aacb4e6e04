/*
 * Larger reward tile that resets the background image, rescales the content by the new-to-old
 * background width ratio, and recomputes the hit area.
 */
using Ixtarex.Aspects;
using UserInterface.Assets;
using UserInterface.Utilities;

namespace UserInterface.Controls.Rewards {
	public class DailyRewardBigItem : DailyRewardItem, IFastAccess {
		public DailyRewardBigItem() {
			float prev_width = mc_background.Width;

			mc_background.Img = menuDaily.daily_bg_reward;
			mc_content.ScaleX = mc_content.ScaleY = mc_background.Width / prev_width;

			HitRect = mc_background.GetBounds(this);
		}
	}
}
