/*
 * Shows two markers on one chase bar: a boss marker placed by Percent and a player marker placed
 * by PlayerPercent. Each marker is an arrow plus an icon grouped in a holder sprite. A setter
 * moves its holder to _barFullWidth times the fraction. The constructor swaps the destination
 * icon, hides the base full-bar fill and glow, and builds both holders inside mc_bar. AddBarricade
 * places block icons along the same width.
 */
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Assets;
using Ixtarex.Engine;

namespace UserInterface.Menus.HUD.Controls
{
	public class HUDPreyBar : HUDChaseBar
	{
		override public float Percent
		{
			get
			{
				return _percent; 
			}
			set
			{
				// Setting an unchanged value returns early, so the marker is not moved again.
				if (_percent == value)
					return;

				_percent = value;
				// The base constructor sets Percent before this class has made the holder.
				if (mc_bossPivotHolder != null)
					mc_bossPivotHolder.X = _barFullWidth * _percent;
			}
		} 

		public float PlayerPercent
		{
			get
			{
				return _playerPercent; 
			}
			set
			{
				if (_playerPercent == value)
					return;

				_playerPercent = value;
				// For example, if _barFullWidth were 400, a value of 0.25 would put the player
				// holder at X 100.
				mc_playerPivotHolder.X = _barFullWidth * _playerPercent;
			}
		} 
		private float _playerPercent;

		protected AssetBase mc_playerPivot;
		protected AssetBase mc_playerPivotArrow;
		protected AssetBase mc_bossPivotArrow;
		protected Sprite mc_playerPivotHolder;
		protected Sprite mc_bossPivotHolder;
		
		public HUDPreyBar ()
		{
			mc_dest.LoadBitmap(menuHUD.hud_chase_icon_crystal_red);
			mc_barFull.Visible = false;
			mc_glow.Visible = false;

			mc_playerPivot = new AssetBase(menuHUD.hud_chase_icon_player);
			mc_playerPivot.Name = "mc_playerPivot";
			mc_playerPivot.Y = -70;
			// The icon is centred horizontally on the holder's origin, so the holder X marks the
			// icon's centre.
			mc_playerPivot.X = mc_playerPivot.Width * -0.5f;
			
			mc_playerPivotArrow = new AssetBase(menuHUD.hud_chase_icon_player_arrow);
			mc_playerPivotArrow.Name = "mc_playerPivotArrow";
			mc_playerPivotArrow.X = mc_playerPivotArrow.Width * -0.5f;
			mc_playerPivotArrow.Y = -5;
			
			mc_bossPivotArrow = new AssetBase(menuHUD.hud_chase_icon_boss_arrow);
			mc_bossPivotArrow.Name = "mc_bossPivotArrow";
			mc_bossPivotArrow.X = mc_bossPivotArrow.Width * -0.5f;
			mc_bossPivotArrow.Y = -5;
			
			mc_playerPivotHolder = new Sprite();
			mc_playerPivotHolder.Name = "mc_playerPivotHolder";
			mc_playerPivotHolder.AddChild(mc_playerPivotArrow);
			mc_playerPivotHolder.AddChild(mc_playerPivot);
			mc_playerPivotHolder.Y = -5;
			mc_bar.AddChild(mc_playerPivotHolder);
			
			
			// The base class's mc_pivot is reused as the boss icon, renamed, and then moved into
			// the boss holder.
			mc_pivot.Name = "mc_bossPivot";
			mc_pivot.X = mc_pivot.Width * -0.5f;
			mc_pivot.Y = -68;
			
			mc_bossPivotHolder = new Sprite();
			mc_bossPivotHolder.Name = "mc_bossPivotHolder";
			mc_bossPivotHolder.AddChild(mc_bossPivotArrow);
			mc_bossPivotHolder.AddChild(mc_pivot);
			mc_bossPivotHolder.Y = -5;
			mc_bar.AddChild(mc_bossPivotHolder);
			
		}
		
		/// <summary>
		/// Ratio is scaled by _barFullWidth, as the markers are; the icon is centred on that point
		/// both ways.
		/// </summary>
		override public void AddBarricade(float ratio)
		{
			AssetBase mc_barricade = new AssetBase(menuHUD.hud_chase_icon_block_02);
			mc_barricade.Name = "mc_barricade";
			mc_barricade.Y = -mc_barricade.Height * 0.5f;
			mc_barricade.X = _barFullWidth * ratio - mc_barricade.Width * 0.5f;
			mc_bar.AddChild(mc_barricade);
			// This counts every barricade added here; nothing in this class removes the icons from
			// mc_bar.
			_barricades++;
		}

	}
}
