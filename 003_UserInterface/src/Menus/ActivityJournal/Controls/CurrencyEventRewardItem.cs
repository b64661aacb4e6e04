/*
 * Builds one reward card for a currency event: a frame, a milestone amount with its currency icon,
 * the reward's icon and amount, and a "claimed" overlay. Setting MilestoneAmount reformats the
 * number and repositions the text and icon pair. Setting Reward feeds the portrait and the amount
 * label. IsClaimed shows the overlay and hides the bright frame, or the reverse, and Claim does
 * the same with an animated reveal. HitRect is taken from the background frame in the constructor
 * and serves both as the layout width and as the item's local bounds.
 */
using System;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.Rewards;
using UserInterface.Utilities;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.Menus.ActivityJournal.Controls
{
    public class CurrencyEventRewardItem : Sprite, IFastAccess
    {
        /// <summary>
        /// Horizontal room reserved for the currency icon beside the milestone number;
        /// MILESTONE_PADDING is the margin kept on each side of the pair.
        /// </summary>
        private const int MILESTONE_ICON_WIDTH = 100;
        private const int MILESTONE_PADDING = 24;

        private int _milestoneAmount;
        private RewardVO _reward;
        Sprite mc_claimed;
        TextBase tf_claimed;

        TextBase tf_milestoneAmount;
        ImageLoaderBase mc_milestoneIcon;
        RewardPortrait mc_rewardIcon;
        TextBase tf_rewardAmount;

        BitmapBase mc_unclaimedBackground;

        public bool IsClaimed
        {
            // Reads only the overlay's visibility, while the setter keeps the unclaimed frame as
            // its exact inverse.
            get { return mc_claimed.Visible; }
            set { mc_claimed.Visible = value;
                mc_unclaimedBackground.Visible = !value;
            }
        }

        public int MilestoneAmount
        {
            get { return _milestoneAmount; }
            set
            {
                _milestoneAmount = value;
                tf_milestoneAmount.Text = TextUtilities.FormatNumber(_milestoneAmount, 4, 2, 1).ToString();

                // Must run after the text is assigned, because the layout uses the new text's
                // measured width.
                RefreshMilestonePosition();
            }
        }
        public string MilestoneCurrencyPath
        {
            get { return mc_milestoneIcon.ImagePath; }
            set { mc_milestoneIcon.ImagePath = value; }
        }
        
        public RewardVO Reward
        {
            get { return _reward; }
            set
            {
                _reward = value;

                RefreshRewardDisplay();
            }
        }

        /// <summary>
        /// Bounds come from the fixed HitRect rather than the children, so the rotated claimed
        /// label or the offset unclaimed frame cannot widen the item.
        /// </summary>
        public override Rectangle UpdateLocalBounds()
        {
            return HitRect;
        }

        public bool DebugClaim
        {
            get { return true; }
            // Any assigned value, even false, triggers Claim; the getter always reports true.
            set { Claim(); }
        }

        public CurrencyEventRewardItem()
        {
            var mc_background = new BitmapBase(menuEvent.event_currency_frame_reward_off);
            mc_background.Name = "mc_background";
            AddChild(mc_background);

            mc_unclaimedBackground = new BitmapBase(menuEvent.event_currency_frame_reward_on);
            mc_unclaimedBackground.Name = "mc_unclaimedBackground";
            mc_unclaimedBackground.X = -42;
            mc_unclaimedBackground.Y = -42;
            AddChild(mc_unclaimedBackground);

            tf_rewardAmount = new TextBase();
            tf_rewardAmount.Name = "tf_rewardAmount";
            tf_rewardAmount.X = 53;
            tf_rewardAmount.Y = 358;
            // Insets the label by its X on both sides, 53 on the left and 53 on the right.
            tf_rewardAmount.Width = mc_background.Width - tf_rewardAmount.X*2;
            tf_rewardAmount.FontName = "BebasNeue";
            tf_rewardAmount.FontSize = 60;
            tf_rewardAmount.TextColor = 0xEAECF6;
            AddChild(tf_rewardAmount);

            mc_rewardIcon = new RewardPortrait();
            mc_rewardIcon.Name = "mc_rewardIcon";
            mc_rewardIcon.X = 170;
            mc_rewardIcon.Y = 220;
            mc_rewardIcon.UseShopIcon = true;
            AddChild(mc_rewardIcon);

            mc_milestoneIcon = new ImageLoaderBase(100, 90);
            mc_milestoneIcon.Name = "mc_objectiveIcon";
            mc_milestoneIcon.X = 150;
            mc_milestoneIcon.Y = 20;
            AddChild(mc_milestoneIcon);

            tf_milestoneAmount = new TextBase();
            tf_milestoneAmount.Name = "tf_objectiveAmount";
            tf_milestoneAmount.X = MILESTONE_PADDING;
            tf_milestoneAmount.Y = 66;
            // Leaves room for the icon and for padding on both sides; right alignment is what lets
            // RefreshMilestonePosition place the text by its right edge.
            tf_milestoneAmount.Width = mc_background.Width - MILESTONE_ICON_WIDTH - MILESTONE_PADDING*2;
            tf_milestoneAmount.FontName = "BebasNeue";
            tf_milestoneAmount.FontSize = 80;
            tf_milestoneAmount.TextColor = 0xEAECF6;
            tf_milestoneAmount.Align = TextFormatAlign.Right;
            AddChild(tf_milestoneAmount);

            mc_claimed = new Sprite();
            mc_claimed.Name = "mc_claimed";
            AddChild(mc_claimed);

            var mc_claimedBg = Draw.DrawRectangle(mc_background.GetBounds(this), 0x192347);
            mc_claimedBg.Name = "mc_claimedBg";
            mc_claimedBg.Alpha = 0.65f;
            mc_claimed.AddChild(mc_claimedBg);

            tf_claimed = new TextBase();
            tf_claimed.Name = "tf_claimed";
            tf_claimed.X = 15;
            tf_claimed.Y = 270;
            tf_claimed.Width = mc_background.Width;
            tf_claimed.FontName = "BebasNeue";
            tf_claimed.FontSize = 90;
            tf_claimed.TextColor = 0xC4F6FF;
            tf_claimed.Filters = TextColors.GetShadowByColor(0xC4F6FF, 1);
            tf_claimed.StringID = "menu.calendar_claimed";      // Is stringed in the calendar menu
            tf_claimed.RotationZ = -20;
            mc_claimed.AddChild(tf_claimed);

            // Set last, after all children exist, and before any setter can call
            // RefreshMilestonePosition.
            HitRect = mc_background.GetBounds(this);
        }

        private void RefreshMilestonePosition()
        {
            // Example for a 400-wide card and 80-wide text: posX = 24 + (400 − 80 − 100 − 48 + 10)
            // × 0.5 = 115. This is where the visible text should start.
            var posX = MILESTONE_PADDING + (HitRect.Width - tf_milestoneAmount.TextWidth - MILESTONE_ICON_WIDTH - MILESTONE_PADDING*2 + 10)*0.5f;

            // The text is right-aligned in a box of width 252 (400 − 100 − 48), so X = 115 − (252
            // − 80) = −57. The right edge lands at 195, and the icon follows at 205.
            tf_milestoneAmount.X = posX - (tf_milestoneAmount.Width - tf_milestoneAmount.TextWidth);
            mc_milestoneIcon.X = tf_milestoneAmount.X + tf_milestoneAmount.Width + 10;
        }

        private void RefreshRewardDisplay()
        {
            mc_rewardIcon.RewardVO = _reward;
            mc_rewardIcon.ShowIconOnly();
            // Champion portraits stay at their own size; every other reward type is doubled.
            if (_reward.Type == RewardType.Champion)
                mc_rewardIcon.ScaleX = mc_rewardIcon.ScaleY = 1f;
            else
                mc_rewardIcon.ScaleX = mc_rewardIcon.ScaleY = 2f;
            // Type and Amount are read directly, so a reward must be assigned before this runs.
            tf_rewardAmount.Text = TextUtilities.FormatNumber(_reward.Amount, 4, 2, 1).ToString();
        }

        public void Claim()
        {
            IsClaimed = true;

            // Resets the overlay and the label to invisible, with the label enlarged and shifted,
            // so the tweens always start from the same pose.
            mc_claimed.Alpha = 0;
            tf_claimed.Alpha = 0;
            tf_claimed.ScaleX = tf_claimed.ScaleY = 1.5f;
            tf_claimed.X = -70;
            tf_claimed.Y = 310;
            
            // The overlay fades to 0.85 first. The label fades in after a delay of 300, then from
            // 600 shrinks back and slides to (15, 270), its resting spot from the constructor.
            TweenLite.To(mc_claimed, 300, new TweenLiteArgs(alpha: 0.85f));
            TweenLite.To(tf_claimed, 300, new TweenLiteArgs(alpha: 1, delay: 300));
            TweenLite.To(tf_claimed, 600, new TweenLiteArgs(x: 15, y: 270, scaleX: 1, scaleY: 1, delay: 600));
        }
    }
}
