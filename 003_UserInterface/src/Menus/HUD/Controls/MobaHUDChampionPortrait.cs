/*
 * Changes the champion portrait to draw a slanted four-sided shape. The loaded image fills that
 * shape on mc_portraitCanvas, an outline is drawn on mc_borderCanvas, and a dimmed copy of the
 * shape is used as the death background. The constructor replaces the base death overlay with a
 * new sprite, adds a timer text field, and shifts the health bar. LoadPortrait draws all three
 * shapes once the image has loaded. SetAsOpponent mirrors the portrait and death overlay.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Components;
using Ixtarex.Engine;
using Game;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface.Menus.HUD.Controls
{
	public class MobaHUDChampionPortrait : HUDChampionPortrait
	{
		public TextBase AssetTimer
		{
			get
			{
				return tf_timer;
			}
			private set
			{ 
			}
		}

		public Sprite AssetPortrait
		{
			get
			{
				return mc_portrait;
			}
			private set
			{
			}
		}

		private Sprite mc_portraitCanvas;
		private Sprite mc_borderCanvas;
		private Sprite mc_deathBg;
		
		private TextBase tf_timer;
		
		public MobaHUDChampionPortrait()
			:
			base()
		{	
			this.SfxTouchEnd = "";

			mc_portraitCanvas = new Sprite();
			mc_portraitCanvas.Name = "mc_portraitCanvas";
			mc_portrait.AddChild(mc_portraitCanvas);

			// The bitmap is taken off the display, so the image appears only through the bitmap
			// fill, and LoadPortrait still reads mc_portrait.Bitmap.BitmapData.
			mc_portrait.RemoveChild(mc_portrait.Bitmap);

			mc_portrait.MouseChildren = false;
			mc_portrait.MouseEnabled = false;

			mc_borderCanvas = new Sprite();
			mc_borderCanvas.Name = "mc_borderCanvas";
			mc_portrait.AddChild(mc_borderCanvas);

			// The base death sprite is detached, and an empty replacement is added to mc_content
			// to hold the grey background and icon.
			mc_death.Parent.RemoveChild(mc_death);
			mc_death = new Sprite();
			mc_death.Name = "mc_death";
			mc_death.MouseChildren = false;
			mc_death.MouseEnabled = false;
			mc_content.AddChild(mc_death);

			//setup new dying/respawn display
			mc_deathBg = new Sprite();
			mc_deathBg.Name = "mc_deathBg";
			mc_deathBg.X = 12;
			mc_deathBg.Y = 14;
			mc_deathBg.ScaleX = 0.75f;
			mc_deathBg.ScaleY = 0.75f;
			mc_death.AddChild(mc_deathBg);
			
			tf_timer = new TextBase();
			tf_timer.Name = "tf_timer";
			tf_timer.FontName = "Roboto";
			tf_timer.FontSize = 50;
			tf_timer.Width = 208;
			tf_timer.X = 68;
			tf_timer.Y = 220;
			tf_timer.SupportsEmbeddedImage = false;
			// The timer is a child of this object, not of mc_portrait, so SetAsOpponent's flip
			// does not mirror it and its position is set there by hand.
			this.AddChild(tf_timer);
			
			BitmapBase icon2 = new BitmapBase(Assets.menuHUD.hud_icon_death);
			icon2.Name = "mc_icon";
			icon2.Center();
			icon2.ScaleX = 1.5f;
			icon2.ScaleY = 1.5f;
			icon2.X = 130;
			icon2.Y = 100;
			mc_death.AddChild(icon2);
			
			mc_pulse.Visible = false;
			mc_border.Visible = false;
			
			mc_hpBarShadow.X += 80;
			mc_hpBarShadow.Y += 20;
			
			mc_healthBar.X += 80;
			mc_healthBar.Y += 20;
			
			this.tf_timer.Text = "";
		}

		override protected void RefreshDeathDisplay ()
		{
			base.RefreshDeathDisplay ();
			
			// mc_border is hidden again after the base refresh, so it stays hidden as it was set
			// in the constructor.
			mc_border.Visible = false;
		}
		
		override protected void RefreshHealthBarDisplay ()
		{
			// The bands are: 0.66 or more is green, between 0.33 and 0.66 is yellow, and 0.33 or
			// less is red. For example, 0.5 gives yellow and exactly 0.66 gives green. The image
			// is reassigned only when it differs.
			if (mc_healthBar.Img != menuHUD.hud_bar_life_green && _healthPercent >= 0.66f)
			{
				mc_healthBar.Img = menuHUD.hud_bar_life_green;
			}
			else if (mc_healthBar.Img != menuHUD.hud_bar_life_yellow && _healthPercent < 0.66f && _healthPercent > 0.33f)
			{
				mc_healthBar.Img = menuHUD.hud_bar_life_yellow;
			}
			else if (mc_healthBar.Img != menuHUD.hud_bar_life_red && _healthPercent <= 0.33f)
			{
				mc_healthBar.Img = menuHUD.hud_bar_life_red;
			}	
			
			mc_pulse.Visible = false;
			
		}
		
		/// <summary>
		/// This empty override means buffs are never shown on this portrait.
		/// </summary>
		override public void RefreshBuffs(BuffComponent buffs)
		{
		}
		
		public void SetAsOpponent()
		{
			// Negating the scale toggles the mirroring, so a second call flips the portrait back
			// but leaves the bars hidden and the timer moved.
			mc_portrait.ScaleX = -mc_portrait.ScaleX;
			mc_death.ScaleX = -mc_death.ScaleX;
			
			if( mc_portrait.ScaleX < 0)
			{
				mc_hpBarShadow.Visible = false;
				mc_healthBar.Visible = false;
				
				mc_death.X = 25;

				tf_timer.X = -248;
				tf_timer.Y = 205;
			}
		}

		override protected async void LoadPortrait()
		{
			// If the load fails, the debug text is shown and a placeholder is loaded from a path
			// built from the lowercased Element. The second load's result is not checked.
			ImageLoadingResult res = await mc_portrait.Load(_portrait);
			if (res.Success)
			{
				tf_debug.Visible = false;
			}
			else
			{
				tf_debug.Visible = true;
				await mc_portrait.Load($"heroPortraits/placeholder/default_{Element.ToString().ToLower()}.png");
			}

			// w minus h2 is 197, so the outline runs (0,0), (197,0), (312,217.5), (115,217.5).
			// This shape is shared by the image fill, the border and the death background.
			float scl = 1.65f;
			float w = 312;
			float h = 217.5f;
			float h2 = 115;

			Graphics g = mc_portraitCanvas.Graphics;
			// The image is scaled by 1.65 and offset by (-15,-60) before it fills the shape.
			g.BeginBitmapFill(mc_portrait.Bitmap.BitmapData, Ixtarex.Engine.UI.Flash.Geom.Matrix.ScaleTranslationMatrix(new Vector3(scl, scl, 1), new Vector3(-15, -60, 0)), false);
			g.MoveTo(0, 0);
			g.LineTo(w - h2, 0);
			g.LineTo(w, h);
			g.LineTo(h2, h);
			g.LineTo(0, 0);
			g.EndFill();

			Graphics g2 = mc_borderCanvas.Graphics;
			g2.Clear();
			// A fully transparent fill with a 3.5-wide opaque black line draws only the outline.
			g2.BeginFill(Color32.FromARGB(0));
			g2.LineStyle(Color32.FromARGB(0xff000000), 3.5f);
			g2.EnableAntiAliasing = true;
			g2.MoveTo(0, 0);
			g2.LineTo(w - h2, 0);
			g2.LineTo(w, h);
			g2.LineTo(h2, h);
			g2.LineTo(0, 0);
			g2.EndFill();

			Graphics g3 = mc_deathBg.Graphics;
			g3.Clear();
			g3.BeginFill(Color32.FromARGB(0xAA333333));
			g3.MoveTo(0, 0);
			g3.LineTo(w - h2, 0);
			g3.LineTo(w, h);
			g3.LineTo(h2, h);
			g3.LineTo(0, 0);
			g3.EndFill();
		}
	}
}
