using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.OnlinePlatform;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Managers;

namespace UserInterface.Menus.HUD.Controls
{
	/// <summary>
	/// Portrait variant for duel mode: the portrait is redrawn into a slanted frame, buffs and the
	/// border are suppressed, and it can be mirrored for the opponent.
	/// </summary>
	public class HUDkillRacePortrait : HUDChampionPortrait, IFastAccess
	{
		public Sprite AssetPortrait { get { return mc_portrait; } private set {} }
		
		private Sprite mc_portraitCanvas;
		private Sprite mc_borderCanvas;
		
		private Sprite mc_deathBg;
		
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		
		public HUDkillRacePortrait()
		{
			//mc_portraitCanvas
			{
				mc_portraitCanvas = new Sprite();
				mc_portraitCanvas.Name = "mc_portraitCanvas";
				// The canvas is added before the border canvas so the border draws on top of the
				// masked portrait.
				mc_portrait.AddChild(mc_portraitCanvas);
				
				//Remove portrait from hierarchy but keep the reference to be able to extract its data on Load
				mc_portrait.RemoveChild(mc_portrait.Bitmap);
			}
			
			mc_portrait.MouseChildren = mc_portrait.MouseEnabled = false;
			
			//mc_borderCanvas
			{
				mc_borderCanvas = new Sprite();
				mc_borderCanvas.Name = "mc_borderCanvas";
				
				mc_portrait.AddChild(mc_borderCanvas);
			}
			
			//mc_death
			{
				// The inherited death overlay is replaced by a new sprite on mc_content, so it no
				// longer sits inside the portrait and is not clipped or scaled with it.
				mc_death.Parent.RemoveChild(mc_death);
				
				mc_death = new Sprite();
				mc_death.Name = "mc_death";
				mc_death.MouseChildren = mc_death.MouseEnabled = false;
				
				mc_content.AddChild(mc_death);
			}
			
			//mc_deathBg
			{
				mc_deathBg = new Sprite();
				mc_deathBg.Name = "mc_deathBg";
				mc_deathBg.X = 12f;
				mc_deathBg.Y = 14f;
				mc_deathBg.ScaleX = 0.75f;
				mc_deathBg.ScaleY = 0.75f;
				mc_death.AddChild(mc_deathBg);
				
				//mc_icon
				{
					BitmapBase icon = new BitmapBase(menuHUD.hud_icon_death);
					icon.Name = "mc_icon";
					icon.Center();
					icon.ScaleX = 1.5f;
					icon.ScaleY = 1.5f;
					icon.X = 130f;
					icon.Y = 100f;
					
					mc_death.AddChild(icon);
				}
			}
			
			//Hide border and health from this UI object, it will be the job of the border object to manage this
			mc_pulse.Visible = false;
			mc_border.Visible = false;
			
			mc_hpBarShadow.X += 80f;
			mc_hpBarShadow.Y += 20f;
			
			mc_healthBar.X += 80f;
			mc_healthBar.Y += 20f;
			
			mc_pulse.Visible = false;
			mc_healthBar.Visible = false;
			mc_hpBarShadow.Visible = false;
			
			mc_death.Visible = false; //Init as hidden, it'll be made visible when the champion dies
		}
		
		/// <summary>
		/// Async void: callers cannot await it, so the canvas fill happens only after the load
		/// completes, possibly after other refreshes have run.
		/// </summary>
		protected async override void LoadPortrait()
		{
			ImageLoadingResult result = await mc_portrait.Load(_portrait);
			
			if (result.Success)
			{
				tf_debug.Visible = false;
			}
			else
			{
				tf_debug.Visible = true;
				// Fallback path built from the element name in lower case; its result is not
				// checked, so the fill below uses whatever bitmap mc_portrait holds afterwards.
				await mc_portrait.Load(string.Format("{0}placeholder/default_{1}.png", "heroPortraits/", Element.ToString().ToLower()));
			}
			
			//Assign texture to mc_portraitCanvas, only leaving pixels behind the frame a visible
			{
				Graphics g = mc_portraitCanvas.Graphics;
				
				float scale = 1.5f; //Scale of the temporary bitmap of the portrait
				float x = 291.19998f; //Width of the mask that gets applied to the portrait
				float y = 161f; //Height of the mask that gets applied to the portrait
				float overhang = 97f; //Amount of overhang the masked parallelogram has at the upper corners
				
				// Fills a parallelogram with the loaded bitmap scaled by 1.5 and shifted by (10,
				// -70); with 291.2 wide, 161 high and 97 overhang the corners are (0,0),
				// (194.2,0), (291.2,161), (97,161).
				g.BeginBitmapFill(
						mc_portrait.Bitmap.BitmapData,
						Matrix.ScaleTranslationMatrix(new Vector3(scale, scale, 1), new Vector3(10, -70, 0)),
						false);
				g.MoveTo(0,      0);
				g.LineTo(x-overhang,   0);
				g.LineTo(x,   y);
				g.LineTo(overhang,   y);
				g.LineTo(0,      0);
				g.EndFill();
			}
		}
		
		protected override void RefreshDeathDisplay()
		{
			base.RefreshDeathDisplay();
			
			// Reapplied after the base refresh, which may show the border again.
			mc_border.Visible = false;
		}
		/// <summary>
		/// Replaces the base health bar refresh entirely; only the pulse is kept hidden.
		/// </summary>
		protected override void RefreshHealthBarDisplay()
		{
			mc_pulse.Visible = false;
		}
		
		public override void RefreshBuffs(BuffComponent buffs)
		{
			//Disable buff display on this UI object
		}
		
		public void SetAsOpponent()
		{
			//Switch left and right
			mc_portrait.ScaleX = -mc_portrait.ScaleX;
			// Both are negated rather than set to -1, so calling this twice flips the portrait
			// back to its original facing.
			mc_death.ScaleX = -mc_death.ScaleX;
			
			//Restore alignment
			if (mc_portrait.ScaleX < 0)
				mc_death.X = 25;
		}
		
		#region FastAccess
		
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level==0)
			{
				switch (token)
				{
					case 1:
						mc_portraitCanvas = (Sprite)value;
						break;
					case 2:
						mc_borderCanvas = (Sprite)value;
						break;
					case 3:
						mc_deathBg = (Sprite)value;
						break;
					case 4:
						AssetPortrait = (Sprite)value;
						break;
					default:
						throw new FastAccessException(token);
				}
			}
			else
			{
				// Levels above 0 belong to base classes; each level down is one step up the
				// inheritance chain.
				base.__n93c51a8a61f0a7dde6eca4fe(token, level-1, value);
			}
		}
		
		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level==0)
			{
				switch (token)
				{
					case 1:
						return mc_portraitCanvas;
					case 2:
						return mc_borderCanvas;
					case 3:
						return mc_deathBg;
					case 4:
						return AssetPortrait;
					default:
						throw new FastAccessException(token);
				}
			}
			else
			{
				return base.__n7e112281d370f3d69a0cd4d1(token, level-1);
			}
		}
		
		/// <summary>
		/// Synchronized guards the lazy creation of the shared map against concurrent first calls.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int aur(FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new Dictionary<FastTokenKey, int> {
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDkillRacePortrait", "mc_portraitCanvas"), 1},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDkillRacePortrait", "mc_borderCanvas"), 2},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDkillRacePortrait", "mc_deathBg"), 3},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDkillRacePortrait", "AssetPortrait"), 4}
				};
			}
			
			int value;
			
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out value))
			{
				// Keys not found here are resolved by the base class one level higher.
				value = HUDChampionPortrait.axa(fastTokenKey, level+1);
			}
			else
			{
				// The level is packed into bits 24 and up, so local tokens must stay below 2^24.
				value |= (level << 24);
			}
			
			return value;
		}
		
		#endregion //FastAccess
	}
}
