/*
 * Extends the champion portrait with a selection overlay drawn over the frame. The overlay stays
 * hidden until IsSelected turns it on, and the cheat tab sets IsSelected on select, deselect and
 * each data bind.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Controls;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Utilities;

namespace UserInterface.Menus.Debug.Cheat
{
	internal class CheatChampionPortraitItem : ChampionPortraitView
	{
        Sprite mc_selected;

        public bool IsSelected
        {
            get { return mc_selected.Visible; }
            set { mc_selected.Visible = value; }
        }

		public CheatChampionPortraitItem () : base()
		{}

        public override void Init()
        {
            PortraitScale = 1f;
            base.Init();

            const float BORDER_WIDTH = 2f;
            // The rectangle is inset by two border widths, so a frame 100 native px wide gives a
            // 96 px wide rectangle.
            mc_selected = Draw.DrawRectangleWithOutline(0f, 0f, mc_frame.NativeWidth - BORDER_WIDTH * 2, mc_frame.NativeHeight - BORDER_WIDTH * 2, 0x11FFFFFFu, 0xAAFFFFFFu, BORDER_WIDTH, true);
            mc_selected.Name = "mc_selected";
            mc_selected.Visible = false;
            mc_content.AddChild(mc_selected);
        }
	}
}
