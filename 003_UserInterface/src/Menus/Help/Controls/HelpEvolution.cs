/*
 * Sets up a four-page help panel that shows one image and one localized description per page, and
 * switches both when ChangePage is called. The constructor builds the two children and fixes the
 * text box layout. ChangePage then picks the string ID, the image and the image position for the
 * requested page.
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
	public class HelpEvolution : HelpPage
	{
		private BitmapBase mc_img;
		private TextBase tf_desc;
		
		public HelpEvolution() : base()
		{
			Name = "mc_powerUp";
			Group = HelpGroups.TeamSelection;
			Page = 0;
			PageCount = 4;
			TitleStrId = "menu.help_evolution_title";

			// The image is added with no bitmap and ChangePage assigns it, so it stays empty until
			// a page is selected.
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
			// Accepts 0 to PageCount - 1: with PageCount 4, page 4 gives 5 > 4 and returns without
			// touching Page or the content.
			if(page < 0 || page +1 > PageCount)
			{
				return;
			}
			
			this.Page = page;
			switch(Page)
			{
			case 0:
				tf_desc.StringID	= "menu.help_evolution_body_0";
				mc_img.Img		= menuHelp.help_img_evolution_01;
				mc_img.X		= 546.0f;
				mc_img.Y		= 255.0f;
				break;
			case 1:
				tf_desc.StringID	= "menu.help_evolution_body_1";
				mc_img.Img		= menuHelp.help_img_evolution_02;
				mc_img.X		= 267.0f;
				mc_img.Y		= 176.0f;
				break;
			case 2:
				tf_desc.StringID	= "menu.help_evolution_body_2";
				mc_img.Img		= menuHelp.help_img_evolution_03;
				mc_img.X		= 225.0f;
				mc_img.Y		= 272.0f;
				break;
			case 3:
				tf_desc.StringID	= "menu.help_evolution_body_3";
				mc_img.Img		= menuHelp.help_img_evolution_04;
				mc_img.X		= 548.0f;
				mc_img.Y		= 258.0f;
				break;
			}
		}
	}
}
