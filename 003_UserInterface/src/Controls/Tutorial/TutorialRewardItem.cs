/*
 * Shows a reward portrait inside an enlarged frame bitmap that sits below all other children. Each
 * refresh hides the amount text, the frame and the background. A touch-hold opens the reward
 * details through the player profile bridge. If the menu that ends up on top is one of four
 * preview or detail types, it is moved into the tutorial layer. Touch area and reported bounds
 * both come from the frame.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Controls.Rewards;
using UserInterface.Managers;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Menus.Shop.Controls;
using Config = UserInterface.Config;

namespace UserInterface.Controls.Tutorial
{
    /// <summary>
    /// A RewardPortrait-like asset that doesn't show the amount textfield, frame or background
    /// </summary>
    public class TutorialRewardItem : RewardPortrait
    {
        public TutorialRewardItem(float width, float height)
        {
            var frame = new BitmapBase(Assets.commonMisc.frame_reward);
            frame.Name = "mc_background";
            frame.Width = width * 1.4f;
            frame.Height = height * 1.4f;
            // The frame is centred on the item: for a width of 100, the frame is 140 wide and X =
            // (140 − 100) × −0.5 = −20.
            frame.X = (frame.Width - width) * -.5f;
            frame.Y = (frame.Height - height) * -.5f;
            this.AddChildAt(frame, 0);
            this.mc_portraitHolder.X = this.mc_portraitHolder.Y = 75;

            // The bounds are taken after the frame is placed, so the touch area covers the whole
            // enlarged frame; UpdateLocalBounds returns the same rectangle.
            this.HitRect = frame.GetBounds(this);
        }

        protected override void RefreshData()
        {
            base.RefreshData();
            Sprite sprite = this.mc_background;
            bool visible;
            // The chained assignment sets the frame, the amount text and the background sprite to
            // invisible together.
            this.mc_frame.Visible = visible = this.tf_amount.Visible = false;
            bool visible2 = visible;
            sprite.Visible = visible2;
        }

        protected override void TouchHoldHandler(object sender, TouchEventArgs touchEvent)
        {
            RootManager rootManager = this.Stage.GetChildByName(Config.Global.RootName) as RootManager;

            Root.GetBridge<PlayerProfileBridge>().ShowRewardDetails(this.RewardVO);

            // Only these four menu types are moved into Root.LayerTutorial; any other menu opened
            // for the reward stays where the menu stack placed it.
            if (Root.MenuStack.Top is ChampionPreview || Root.MenuStack.Top is BossPreview || Root.MenuStack.Top is CurrencyPreview || Root.MenuStack.Top is ShopGearDetailPopUp)
            {
                Root.LayerTutorial.AddChild(Root.MenuStack.Top);
            }
        }

        protected override void TouchTapHandler(object sender, TouchEventArgs touchEvent)
        {
            base.TouchTapHandler(sender, touchEvent);
        }

        public override Rectangle UpdateLocalBounds()
        {
            return this.HitRect;
        }
    }
}
