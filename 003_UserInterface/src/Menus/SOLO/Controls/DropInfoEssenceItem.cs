/*
 * Shows one essence drop as a rounded icon with a frame over it, scaled by 1.5 and centred on its
 * own origin. The icon is clipped by a rounded mask, the reward frame is laid over its edges, and
 * touching the item opens the reward details for that currency as an Essence reward.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Utilities;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Controls;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Controls.CommonMisc;

namespace UserInterface.Menus.SOLO.Controls
{
    [Aspects.Generation.FastAccessMapping]
    public class DropInfoEssenceItem : Sprite
    {
        private CurrencyIcon mc_icon;

        private Sprite mc_content;

        public DropInfoEssenceItem(string currencyId)
        {
            this.mc_content = new Sprite();
            this.mc_content.Name = "mc_content";
            this.AddChild(this.mc_content);

            this.mc_icon = new CurrencyIcon(currencyId, new Rectangle(0, 0, 98, 98));
            this.mc_icon.Name = "mc_icon";
            this.mc_content.AddChild(this.mc_icon);

            // The mask matches the icon's 98-pixel size and sits in the same container, so both
            // move and scale together.
            Sprite mask = Draw.DrawRoundRectangle(98, 98, 36, 0, null);
            mask.Name = "mc_mask";
            this.mc_content.AddChild(mask);

            this.mc_icon.Mask = mask;

            BitmapBase frame = new BitmapBase(Assets.commonMisc.frame_reward);
            frame.Name = "frame";
            // The 125-pixel frame placed at -12 overhangs the 98-pixel icon on every side,
            // covering the mask's edge.
            frame.Width = frame.Height = 125;
            frame.X = frame.Y = -12;
            this.mc_content.AddChild(frame);
            this.mc_content.ScaleX = 1.5f;
            this.mc_content.ScaleY = 1.5f;
			// Position is read after scaling so the offset uses the scaled size, putting the
			// content's middle near this sprite's origin.
			this.mc_content.X = this.mc_content.Width * -0.5f;
            this.mc_content.Y = this.mc_content.Height * -0.5f;

            this.TouchEnd += TouchEndHandler;
        }
        ~DropInfoEssenceItem()
        {
            this.TouchEnd -= TouchEndHandler;
        }

        private void TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            RewardVO rewardVO = new RewardVO();
            RootManager rootManager = (RootManager)Stage.GetChildByName(Config.Global.RootName);
            // The id comes back from the icon rather than from a field, since the constructor
            // keeps no copy of currencyId; the type is fixed to Essence.
            rewardVO.Id = this.mc_icon.Currency;
            rewardVO.Type = RewardType.Essence;
            rootManager.GetBridge<PlayerProfileBridge>().ShowRewardDetails(rewardVO);
        }
    }
}
