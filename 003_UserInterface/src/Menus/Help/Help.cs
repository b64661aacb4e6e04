/*
 * A popup menu that shows one help page at a time inside a framed panel, with a title, a page
 * counter, prev and next arrows and a close button. When the menu is pushed, OnPush reads an
 * optional HelpParams (a group and a page) and passes it to RefreshDisplay. RefreshDisplay swaps
 * the page held in mc_pageContainer and sets the title. RefreshNavigation then updates the counter
 * and the arrow states from the page's Page and PageCount. The arrow handlers ask the current page
 * to move, then refresh the navigation. Init builds the visuals and registers the close button
 * with the tutorial bridge, and Destroy removes that registration.
 */
using Ixtarex;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;
using System;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.Help.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.Help
{
   public class Help : PopUpMenu
   {
      Sprite mc_background = null;
      Sprite mc_pageContainer = null;
      //glow under text
      BitmapBase mc_glow = null;
      //page progress i.e. 1/3
      TextBase tf_page = null;
      //top center title text
      TextBase tf_title = null;
      //top right cross
      SimpleButton btn_close = null;
      //left Back button
      SimpleButton btn_prev = null;
      //right Next button
      SimpleButton btn_next = null;


      /// <summary>
      /// Set only by RefreshDisplay, which is called from OnPush; the arrow handlers dereference it
      /// without a null check.
      /// </summary>
      public HelpPage CurrentHelp { get; private set; }

      public Help()
         : base()
      {
         Name = "menu_help";

         TitleStrId = "Help";
         ViewId = "menu_help";

         BlockerAlpha = 0.9f;
      }

      protected override void Init()
      {
         base.Init();

         Colorize.Tint(mc_blocker, 0x1E2136, 100);
         BlockerAlpha = 0.9f;

         mc_background = new Sprite();
         mc_background.AddChild(new NineSliceBase(menuPopup.popup_strechable, 1340, 850, 2));
         mc_background.AddChild(new NineSliceBase(menuPopup.popup_strechable, 1340, 850, 2));

         mc_background.Name = "mc_background";
         mc_background.X = 357;
         mc_background.Y = 154;
         mc_content.AddChild(mc_background);

         mc_glow = new BitmapBase(commonMisc.line_glow);
         mc_glow.Name = "mc_glow";
         mc_glow.X = 560;
         mc_glow.Y = 912;
         mc_glow.ScaleX = 1f;
         mc_glow.ScaleY = 1f;
         Colorize.Tint(mc_glow, 0xC890CA, 100);
         mc_glow.Alpha = 0.5f;
         mc_content.AddChild(mc_glow);

         mc_pageContainer = new Sprite();
         mc_pageContainer.Name = "mc_pageContainer";
         mc_pageContainer.X = 357;
         mc_pageContainer.Y = 153;
         mc_content.AddChild(mc_pageContainer);

         // Both arrows start faded and ignore input until RefreshNavigation enables them for a
         // loaded page.
         btn_prev = new SimpleButton(menuHelp.help_navigation, true);
         btn_prev.Name = "btn_prev";
         btn_prev.X = 440;
         btn_prev.Y = 550;
         btn_prev.Alpha = 0.25f;
         btn_prev.MouseChildren = false;
         btn_prev.MouseEnabled = false;
         btn_prev.SfxTouchEnd = "sfx_ui_move";
         mc_content.AddChild(btn_prev);

         btn_next = new SimpleButton(menuHelp.help_navigation, true);
         btn_next.Name = "btn_next";
         // Uses the same bitmap as the prev arrow, turned 180 degrees to point the other way.
         btn_next.RotationZ = 180;
         btn_next.X = 1612;
         btn_next.Y = 550;
         btn_next.Alpha = 0.25f;
         btn_next.MouseChildren = false;
         btn_next.MouseEnabled = false;
         btn_next.SfxTouchEnd = "sfx_ui_move";
         mc_content.AddChild(btn_next);

         tf_title = new TextBase();
         tf_title.Name = "tf_title";
         tf_title.X = 640;
         tf_title.Y = 230;
         tf_title.Width = 800;
         tf_title.TextColor = 0xEAECF6;
         tf_title.FontName = "BebasNeue";
         tf_title.FontSize = 60;
         mc_content.AddChild(tf_title);

         tf_page = new TextBase();
         tf_page.Name = "tf_page";
         tf_page.X = 370;
         tf_page.Y = 230;
         tf_page.Width = 150;
         tf_page.TextColor = 0xA1BFFE;
         tf_page.FontName = "BebasNeue";
         tf_page.FontSize = 50;
         mc_content.AddChild(tf_page);

         btn_close = new SimpleButton(commonButton.button_close);
         btn_close.Name = "btn_close";
         btn_close.X = 1560;
         btn_close.Y = 190;
         btn_close.SfxTouchEnd = "sfx_ui_back";
         mc_content.AddChild(btn_close);
         // Registered under this name for the tutorial bridge; Destroy removes the same name.
         TutorialBridgeRef.RegisterTarget("help_btn_close", btn_close);

      }

      protected override void Destroy()
      {
         // Pairs with the RegisterTarget call in Init.
         TutorialBridgeRef.UnregisterTarget("help_btn_close");
         base.Destroy();
      }
      protected override void OnPush(object sender, MenuEventArgs e)
      {
         base.OnPush(sender, e);

         // A missing parameter, or one of another type, falls through to the TeamSelection group
         // at page 0.
         if (e.Param is HelpParams)
         {
            HelpParams helpParams = e.Param as HelpParams;

            RefreshDisplay(helpParams.Group, helpParams.Page);
         }
         else
         {
            RefreshDisplay(HelpGroups.TeamSelection);
         }
      }

      protected override void OnFocusIn(object sender, EventArgs e)
      {
         base.OnFocusIn(sender, e);
      }

      protected override void OnFocusOut(object sender, EventArgs e)
      {
         base.OnFocusOut(sender, e);
      }

      protected override void RegisterBaseListeners()
      {
         base.RegisterBaseListeners();
         // The same method groups are removed in UnregisterBaseListeners, so repeated register and
         // unregister cycles do not stack up handlers.
         btn_next.TouchEnd += NextBtnTouchEndHandler;
         btn_prev.TouchEnd += PrevBtnTouchEndHandler;
         btn_close.TouchEnd += CloseBtnTouchEndHandler;
      }

      protected override void UnregisterBaseListeners()
      {
         base.UnregisterBaseListeners();
         btn_next.TouchEnd -= NextBtnTouchEndHandler;
         btn_prev.TouchEnd -= PrevBtnTouchEndHandler;
         btn_close.TouchEnd -= CloseBtnTouchEndHandler;
      }

      private void NextBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
      {
         // No bounds check is made here; the button accepts touches only while Page + 1 <
         // PageCount, as set by RefreshNavigation. Navigation is refreshed after the move, so the
         // counter shows whatever Page the help page now reports.
         CurrentHelp.ChangePage(CurrentHelp.Page + 1);
         RefreshNavigation();
      }

      private void PrevBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
      {
         // Mirrors the next handler; the prev arrow is enabled only while Page > 0.
         CurrentHelp.ChangePage(CurrentHelp.Page - 1);
         RefreshNavigation();
      }

      private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
      {
         // Closing pops this menu off the stack; the page shown is not kept for the next push.
         MenuStack.Pop();
      }

      private void RefreshDisplay(HelpGroups group, int page = 0)
      {
         // The old page is taken out of the container first, so only one page is ever shown at a
         // time.
         if (CurrentHelp != null)
         {
            mc_pageContainer.RemoveChild(CurrentHelp);
            CurrentHelp = null;
         }

         switch (group)
         {
            case HelpGroups.Evolution:
               CurrentHelp = new HelpEvolution();
               break;
            case HelpGroups.PowerUp:
               CurrentHelp = new HelpPowerUp();
               break;
            case HelpGroups.TeamSelection:
               CurrentHelp = new HelpTeamSelection();
               break;
            case HelpGroups.TeamSelectionArena:
               CurrentHelp = new HelpTeamSelectionArena();
               break;
         }

         // The page is moved to the requested page before it is added to the display list and
         // before its title and counter are read.
         CurrentHelp.ChangePage(page);
         mc_pageContainer.AddChild(CurrentHelp);

         tf_title.StringID = CurrentHelp.TitleStrId;

         RefreshNavigation();
      }

      private void RefreshNavigation()
      {
         // Page is zero-based but shown one-based: Page 0 with PageCount 3 displays "1/3".
         tf_page.Text = (CurrentHelp.Page + 1) + "/" + CurrentHelp.PageCount;

         // Single-page groups hide both arrows entirely.
         btn_prev.Visible = btn_next.Visible = (CurrentHelp.PageCount > 1);

         // On page 0 of 3 the prev arrow is disabled and the next arrow enabled; on page 2, 2 + 1
         // < 3 is false, so the next arrow is disabled.
         btn_prev.MouseEnabled = CurrentHelp.Page > 0;
         btn_next.MouseEnabled = CurrentHelp.Page + 1 < CurrentHelp.PageCount;

         // Disabled arrows stay visible but are faded to 0.25 alpha.
         btn_prev.Alpha = btn_prev.MouseEnabled ? 1f : 0.25f;
         btn_next.Alpha = btn_next.MouseEnabled ? 1f : 0.25f;
      }
   }
}
