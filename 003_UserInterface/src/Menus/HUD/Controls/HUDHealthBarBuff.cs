/*
 * Adds a semi-transparent cover sprite, exposed as AssetDebuffProgress, to the portrait buff and
 * holds the BuffData it shows.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Utilities;
using Game;

namespace UserInterface.Menus.HUD.Controls
{
	public class HUDHealthBarBuff : HUDChampionPortraitBuff
	{
		Sprite mc_cover;
		public	Sprite AssetDebuffProgress { 
			get { 
				return mc_cover;
			} 
			set {} 
		}
		public	BuffData BuffData { get; set; }

		public HUDHealthBarBuff() : base()
		{
			mc_cover = Draw.DrawRectangle(0, -Height, Width, Height);
			mc_cover.Y = Height;
			mc_cover.Alpha = 0.6f;
			mc_cover.Name = "mc_cover";
			// The cover is drawn above its origin and moved down by Height, so it grows up from
			// the bottom as ScaleY rises from zero.
			mc_cover.ScaleY = 0;
			AddChild(mc_cover);
		}
	}
}
