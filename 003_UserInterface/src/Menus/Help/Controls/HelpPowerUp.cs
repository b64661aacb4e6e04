/*
 * Builds a four-page help panel that pairs one image with one localized description on each page.
 * The constructor adds the image and a multiline text box with a fixed layout. ChangePage later
 * swaps the description string ID, the bitmap and its X/Y together for the chosen page.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Menus;
using UserInterface.Menus.Help.Controls;

namespace UserInterface.Menus.Help.Controls
{
	public class HelpPowerUp : HelpPage
	{
		private BitmapBase mc_img;
		private TextBase tf_desc;
		
		public HelpPowerUp() : base()
		{
			Name = "mc_powerUp";
			Group = HelpGroups.TeamSelection;
			Page = 0;
			PageCount = 4;
			TitleStrId = "menu.help_powerUp_title";

			// No bitmap is set here, so a page must be chosen through ChangePage before this child
			// shows an image.
			mc_img = new BitmapBase();
			mc_img.Name		= "mc_img";
			this.AddChild(mc_img);
			
			tf_desc = new TextBase();
			tf_desc.Name		= "tf_desc";
			tf_desc.X			= 276.0f;
			tf_desc.Y			= 680.0f;
			tf_desc.Multiline = true;
			tf_desc.Width	  = 800.0f;
			tf_desc.Height	  = 120.0f;
			tf_desc.TextColor = 0x8892c8;
			tf_desc.FontName		= "Roboto";
			tf_desc.FontSize		= 30;
			tf_desc.Leading	= 0;
			tf_desc.AntiSpillType = AntiSpillType.DOUBLE;
			this.AddChild(tf_desc);
		}
		
		public override void ChangePage(int page)
		{
			// Rejects negative pages and any page at or past PageCount, so only 0 to 3 are
			// applied, and an out-of-range call leaves the current page and content as they were.
			if(page < 0 || page +1 > PageCount)
			{
				return;
			}
			
			this.Page = page;
			switch(Page)
			{
			case 0:
				tf_desc.StringID	= "menu.help_powerUp_body_0";
				mc_img.Img		= menuHelp.help_img_powerup_01;
				mc_img.X		= 268.0f;
				mc_img.Y		= 207.0f;
				break;
			case 1:
				tf_desc.StringID	= "menu.help_powerUp_body_1";
				mc_img.Img		= menuHelp.help_img_evolution_03;
				mc_img.X		= 225.0f;
				mc_img.Y		= 272.0f;
				break;
			case 2:
				tf_desc.StringID	= "menu.help_powerUp_body_2";
				mc_img.Img		= menuHelp.help_img_powerup_03;
				mc_img.X		= 251.0f;
				mc_img.Y		= 315.0f;
				break;
			case 3:
				tf_desc.StringID	= "menu.help_powerUp_body_3";
				mc_img.Img		= menuHelp.help_img_powerup_04;
				mc_img.X		= 400.0f;
				mc_img.Y		= 257.0f;
				break;
			}
		}
	}
}
