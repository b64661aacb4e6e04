/*
 * Fixed popup of MOBA instructions. Init builds a background, an image, a title, an OK button, a
 * close button and a four-row bullet list, then centres the content on the screen.
 * InstructionsItemCreationHandler creates the rows, each taking its text from string ID
 * hud.moba_first_popup_desc_ plus its one-based index. Both buttons pop the menu through the same
 * handler, and their listeners are tied to the base registration rather than to focus. IFastAccess
 * with ayb exposes the private fields and CurrentHelp by token.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Controls.CommonButtons;
using UserInterface.Utilities;
using UserInterface.Assets;
using static Ixtarex.Engine.UI.Controls.ListView;
using System.Runtime.CompilerServices;

namespace UserInterface.Menus.Help
{
	public class MOBAHelp : PopUpMenu, IFastAccess
    {
		private CloseButton btn_close;
		private TextBase tf_title;
		private BitmapBase mc_instructions;
		private ListBase list_instructions;
		private SimpleButton btn_ok;
		private Sprite mc_background;
		public HelpPage CurrentHelp{get; private set;}
		
		public MOBAHelp()
		{
			Name = "menu_MOBAhelp";
			ViewId = "menu_help";
		}
		
		protected override void Init()
		{
			base.Init();
			// The background is added first because the title width set below reads
			// mc_background.Width.
			mc_background = new Sprite();
			mc_background.AddChild(new NineSliceBase(menuPopup.popup_strechable,1530,854,2));
			mc_background.Name = "mc_background";
			mc_content.AddChild(mc_background);
			
			btn_ok = new SimpleButton(commonButton.btn_large_red);
			btn_ok.Name = "btn_ok";
			btn_ok.X = 1078;
			btn_ok.Y = 727;
			btn_ok.Textfield.FontSize = 80;
			btn_ok.LabelID = "menu.common_btn_ok";
			mc_content.AddChild(btn_ok);
			
			list_instructions = new ListBase();
			list_instructions.Name = "list_instructions";
			list_instructions.X = 820;
			list_instructions.Y = 285;
			list_instructions.CreateItemFunction = InstructionsItemCreationHandler;
			mc_content.AddChild(list_instructions);
			
			mc_instructions = new BitmapBase(menuPopup.popup_img_moba);
			mc_instructions.Name = "mc_instructions";
			mc_instructions.X = 120 ;
			mc_instructions.Y = 205;
			mc_content.AddChild(mc_instructions);
			
			tf_title = new TextBase();
			tf_title.Name = "tf_title";
			tf_title.X = 170;
			tf_title.Y = 76;
			// If the background measures 1530 wide, this gives 1530 - 2 * 170 = 1190, leaving
			// equal margins on both sides of the title's X.
			tf_title.Width = mc_background.Width - tf_title.X * 2f;
			tf_title.TextColor = 0xEAECF6;
			tf_title.FontName = "BebasNeue";
			tf_title.FontSize = 90;
			tf_title.Filters = new Ixtarex.Engine.UI.Flash.Filters.Filter[]{new Ixtarex.Engine.UI.Flash.Filters.GlowFilter(Ixtarex.Engine.UI.Flash.Color32.FromARGB(0xAA484299), 5,5,2)};
			tf_title.StringID = "hud.moba_first_popup_title";
			mc_content.AddChild(tf_title);
			
			btn_close = new CloseButton();
			btn_close.Name = "btn_close";
			btn_close.X = 1422;
			btn_close.Y = 82;
			mc_content.AddChild(btn_close);
			
			// This is set after CreateItemFunction is assigned, so the list has a creator for each
			// of the four rows.
			list_instructions.ItemCount = 4;

			// This runs after every child is added, so the measured size covers all of them. For
			// example, a 1920-wide master with 1530-wide content gives X = 195.
			mc_content.X = (Config.Global.Master.Width - mc_content.Width) * 0.5f;
			mc_content.Y = (Config.Global.Master.Height - mc_content.Height) * 0.5f;
		}
		
		/// <summary>
		/// These are base listeners rather than focused ones, so both buttons respond for as long
		/// as the base registration lasts.
		/// </summary>
		protected override void RegisterBaseListeners()
		{
			base.RegisterBaseListeners();
			btn_close.TouchEnd += CloseBtnTouchEndHandler;
			btn_ok.TouchEnd += CloseBtnTouchEndHandler;
		}
		
		protected override void UnregisterBaseListeners()
		{
			base.UnregisterBaseListeners();
			btn_close.TouchEnd -= CloseBtnTouchEndHandler;
			btn_ok.TouchEnd -= CloseBtnTouchEndHandler;
		}
		
		/// <summary>
		/// Shared by the close and OK buttons; it pops the menu without playing a sound, unlike the
		/// Hints close handler.
		/// </summary>
		private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			MenuStack.Pop();
		}
		
		private DisplayObject InstructionsItemCreationHandler(int itemIndex, params object[] args)
		{
			Sprite mc_item = new Sprite();
			mc_item.Name = "item_" + itemIndex;
			// Rows are stacked 75 px apart by index, so row 3 sits at Y = 225.
			mc_item.Y = 75 * itemIndex;
			BitmapBase mc_dot = new BitmapBase(menuPopup.popup_bulletPoint);
			mc_dot.Name = "mc_dot";
			// The bullet sits 50 px left of and 12 px above the row's text.
			mc_dot.X = -50 ;
			mc_dot.Y = -12;
			mc_item.AddChild(mc_dot);
			
			TextBase tf_instruction = new TextBase();
			tf_instruction.Name = "tf_instruction";
			tf_instruction.Width = 665;
			tf_instruction.FontName = "Roboto";
			tf_instruction.FontSize = 40; 
			tf_instruction.TextColor = 0xBCD5FF;
			tf_instruction.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left;
			// itemIndex starts at 0, so row 0 shows hud.moba_first_popup_desc_1 and row 3 shows
			// hud.moba_first_popup_desc_4.
			tf_instruction.StringID = "hud.moba_first_popup_desc_" + (itemIndex+1);
			mc_item.AddChild(tf_instruction);
			return mc_item;
		}
		
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        	// Above level 0 the slot belongs to a base type, so the call goes to the base with the
        	// level reduced by one.
        	if (level > 0)
        	{
        		base.__n93c51a8a61f0a7dde6eca4fe(token,level-1,value);
        		return;
        	}
        	switch (token)
        	{
        		case 1:       {btn_close = (UserInterface.Controls.CommonButtons.CloseButton)value;  break;}
				case 2:       {tf_title = (UserInterface.Components.TextBase)value;  break;}
				case 3:       {mc_instructions = (UserInterface.Components.BitmapBase)value;  break;}
				case 4:       {list_instructions = (UserInterface.Components.ListBase)value;  break;}
				case 5:       {btn_ok = (UserInterface.Controls.CommonButtons.SimpleButton)value;  break;}
				case 6:       {mc_background = (Ixtarex.Engine.UI.Flash.Display.Sprite)value;  break;}
				case 7:       {CurrentHelp = (UserInterface.Menus.Help.HelpPage)value;  break;}
        		default:      throw new FastAccessException(token);
        	}
        }

        object IFastAccess.GetFastValue(int token, int level)
        {
        	if (level > 0)
        	{
        		return base.__n7e112281d370f3d69a0cd4d1(token,level-1);
        	}
        	switch (token)
        	{
        		case 1:         return btn_close;
				case 2:         return tf_title;
				case 3:         return mc_instructions;
				case 4:         return list_instructions;
				case 5:         return btn_ok;
				case 6:         return mc_background;
				case 7:         return CurrentHelp;
        		default:        throw new FastAccessException(token);
        	}
        }

        /// <summary>
        /// Shared by all instances and built on the first ayb call.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Synchronized on a static method locks on the type, so two first calls cannot build the
        /// map at once.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int ayb(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>(7){{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Help.MOBAHelp","btn_close"),1},{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Help.MOBAHelp","tf_title"),2},{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Help.MOBAHelp","mc_instructions"),3},{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Help.MOBAHelp","list_instructions"),4},{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Help.MOBAHelp","btn_ok"),5},{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Help.MOBAHelp","mc_background"),6},{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Help.MOBAHelp","CurrentHelp"),7}};
            }
            int token;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
            {
                token = PopUpMenu.brm(fastTokenKey, level + 1);
            }
            else
            {
                // A found name returns its slot with the level from bit 24 up; for example, btn_ok
                // (5) at level 1 gives 16777221. Other names go to PopUpMenu.brm with level + 1.
                token |= level << 24;
            }
            return token;
        }
    }
}
