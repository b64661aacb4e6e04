/*
 * Shows a fixed gear-slot placeholder: a 150-pixel outlined square with a slot image of the same
 * size, both centred on the sprite's origin. The item takes no pointer input, and AssetGearIcon
 * lets callers reach the image.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Utilities;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Controls;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Controls.GearItem;

namespace UserInterface.Menus.SOLO.Controls
{
    [Aspects.Generation.FastAccessMapping]
    public class DropInfosGearItem : Sprite
    {
        private Sprite mc_gearIconHolder;
        private BitmapBase mc_gearIcon;
        private Sprite mc_gearBg;

        /// <summary>
        /// The setter ignores its value, so the bitmap reference can only be read through this
        /// property.
        /// </summary>
        public BitmapBase AssetGearIcon { get { return this.mc_gearIcon; } set { } }


        public DropInfosGearItem()
        {
            // With both flags off, neither this sprite nor its children receive pointer events.
            this.MouseEnabled = false;
            this.MouseChildren = false;
            
            this.mc_gearIconHolder = new Sprite();
            this.mc_gearIconHolder.Name = "mc_gearIconHolder";

                this.mc_gearBg = Draw.DrawRectangleWithOutline(0, 0, 150, 150, 0xFF29315C, 0xFF5B80C5, 1, true, null);
                this.mc_gearBg.Name = "mc_background";
                this.mc_gearIconHolder.AddChild(this.mc_gearBg);
                this.mc_gearBg.X = this.mc_gearBg.Width * -0.5f;
                this.mc_gearBg.Y = this.mc_gearBg.Height * -0.5f;

                this.mc_gearIcon = new BitmapBase("_loaded/gear/slots/gear_slot_01.png");
                this.mc_gearIcon.Name = "mc_gearIcon";
                this.mc_gearIconHolder.AddChild(this.mc_gearIcon);
                // Width and Height are set before X and Y so the centring uses 150, giving offsets
                // of -75 whatever the image's native size.
                this.mc_gearIcon.Width = 150;
                this.mc_gearIcon.Height = 150;
                this.mc_gearIcon.X = this.mc_gearIcon.Width * -0.5f;
                this.mc_gearIcon.Y = this.mc_gearIcon.Height * -0.5f;

            this.AddChild(this.mc_gearIconHolder);
        }
    }
}
