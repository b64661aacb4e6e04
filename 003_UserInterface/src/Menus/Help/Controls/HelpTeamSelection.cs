/*
 * Shows a single help page with a fixed image and description, both fully set in the constructor.
 * The image is created with its bitmap and position, and the text box gets its string ID directly.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Menus.Help.Controls;

namespace UserInterface.Menus.Help.Controls
{
	public class HelpTeamSelection : HelpPage
	{
		private BitmapBase mc_img;
		private TextBase tf_desc;
		
		public HelpTeamSelection() : base()
		{
			Name = "mc_teamSelection";
			Group = HelpGroups.TeamSelection;
			Page = 0;
			PageCount = 1;
			TitleStrId = "menu.help_elemental_advantages_title";

			mc_img = new BitmapBase(menuHelp.help_img_elementWheel);
			mc_img.Name		= "mc_img";
			mc_img.X		= 354.0f;
			mc_img.Y		= 228.0f;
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
			tf_desc.AntiSpillType = AntiSpillType.DOUBLE;
			tf_desc.Leading	= 0;
			tf_desc.StringID = "menu.help_elemental_advantages_body";
			this.AddChild(tf_desc);

		}
		
		/// <summary>
		/// Left empty because PageCount is 1 and all content is set at construction, so the
		/// argument is ignored and Page is not updated here.
		/// </summary>
		public override void ChangePage(int page)
		{
		}
	}
}
