/*
 * A help page with a single page, holding a picture at a fixed spot and a multiline description
 * below it. Both the picture and the description are built and added as children in the
 * constructor. The page reports itself under the TeamSelection group. Help creates it for the
 * TeamSelectionArena group and reads its title string ID from it.
 */
using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Components;

namespace UserInterface.Menus.Help.Controls
{
   internal class HelpTeamSelectionArena : HelpPage
   {
      BitmapBase mc_img = null;
      TextBase tf_desc = null;

      public HelpTeamSelectionArena()
      {
         Name = "mc_teamSelection";

         Group = HelpGroups.TeamSelection;
         Page = 0;
         // With PageCount 1, Help's RefreshNavigation hides both arrows and disables them, because
         // 0 > 0 and 0 + 1 < 1 are both false.
         PageCount = 1;

         TitleStrId = "menu.help_elemental_advantages_title";

         mc_img = new BitmapBase(menuHelp.help_img_elementWheelArena);
         mc_img.Name = "mc_img";
         mc_img.X = 522;
         mc_img.Y = 228;
         AddChild(mc_img);

         tf_desc = new TextBase();
         tf_desc.Name = "tf_desc";
         tf_desc.X = 276;
         tf_desc.Y = 680;
         tf_desc.Multiline = true;
         tf_desc.Width = 800;
         tf_desc.Height = 120;
         tf_desc.TextColor = 0x8892C8;
         tf_desc.FontName = "Roboto";
         tf_desc.FontSize = 30;
         tf_desc.AntiSpillType = AntiSpillType.MULTILINE;
         tf_desc.Leading = 0;
         tf_desc.StringID = "menu.help_elemental_advantages_body";
         AddChild(tf_desc);
      }

      /// <summary>
      /// Left empty because there is only one page, so Page stays 0 whatever value Help passes in
      /// when it opens this page.
      /// </summary>
      public override void ChangePage(int page)
      {
      }
   }
}
