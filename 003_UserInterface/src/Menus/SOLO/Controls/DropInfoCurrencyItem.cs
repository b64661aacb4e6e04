/*
 * Shows one currency drop as a 150-pixel square tile centred on its own origin: a bordered
 * background with the currency's icon loaded over it. Touching the tile asks the player profile
 * bridge to open the reward details for this currency, tagged with the RewardType the owner
 * assigns after construction.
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

namespace UserInterface.Menus.SOLO.Controls
{
    [Aspects.Generation.FastAccessMapping]
    public class DropInfoCurrencyItem : Sprite
    {
        private ImageLoaderBase mc_icon;
        public ImageLoaderBase AssetIcon { get { return this.mc_icon; } private set { } }

        public string CurrencyId;
        public RewardType RewardType;

        private Sprite mc_background;

        public DropInfoCurrencyItem(string currencyId)
        {
            this.CurrencyId = currencyId;

            this.mc_background = new Sprite();
            this.mc_background.Name = "mc_background";
            // An offset of -75, half of 150, centres the tile on this sprite's origin; the icon
            // below uses the same offset so it sits exactly over the background.
            this.mc_background.X = -75;
            this.mc_background.Y = -75;
            Draw.DrawRectangle(150, 150, 0x5D70A4, this.mc_background);
            // Inset by 5 and 140 wide, this inner fill leaves a 5-pixel rim of the outer colour on
            // every side.
            Draw.DrawRectangle(5, 5, 140, 140, 0x232D47, this.mc_background);

            this.AddChild(this.mc_background);


            this.mc_icon = new ImageLoaderBase(150, 150);
            this.mc_icon.ImagePath = CurrencyData.GetCurrencyIconPath(currencyId);

            this.mc_icon.Name = "mc_icon";
            this.mc_icon.X = -75;
            this.mc_icon.Y = -75;
            this.AddChild(this.mc_icon);

            this.TouchEnd += TouchEndHandler;
        }

        ~DropInfoCurrencyItem()
        {
            this.TouchEnd -= TouchEndHandler;
        }

        /// <summary>
        /// RewardType is never set in this class, so the details shown use whatever the owner
        /// assigned, or the enum's default value.
        /// </summary>
        private void TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            RewardVO rewardVO = new RewardVO();
            RootManager rootManager = (RootManager)Stage.GetChildByName(Config.Global.RootName);
            rewardVO.Id = CurrencyId;
            rewardVO.Type = RewardType;
            rootManager.GetBridge<PlayerProfileBridge>().ShowRewardDetails(rewardVO);
        }
    }
}
