/*
 * Popup that lists the hint strings of one hint type. OnPush stores the type from its HintParams
 * argument, and each OnFocusIn calls RefreshDisplay. RefreshDisplay fetches the title and
 * description string IDs from LocalizationManager, sets the title and sizes the list. The list
 * raises ItemData with a row and its index, and HintsItemDataHandler fills that row from the
 * description at the index, so ListStrings must be loaded before rows are filled. The close and
 * item listeners exist only while the popup has focus, and IFastAccess with ayc exposes the
 * private fields by token.
 */
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using UserInterface.Managers;
using Game;
using UserInterface.Components;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Assets;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using UserInterface.Controls.CommonButtons;
using Ixtarex.Engine.UI.Flash.Filters;
using UserInterface.Bridges.Sound;

namespace UserInterface.Menus.Help
{
    internal class Hints : PopUpMenu, IFastAccess
    {
        private string _hintType;
        private Game.QuestionMarkData ListStrings;
		private Sprite mc_background;
		
		private BitmapBase mc_glow;
		
		private SimpleButton btn_close;
		
		private TextBase tf_title;
		
		private ScrollableListBase list_hints;

        public Hints()
        {
            TitleStrId = "!Hints";
            Name = "menu_hints";
            ViewId = "menu_hints";
        }
		
		protected override void Init()
		{
			base.Init();
			
            UserInterface.Utilities.Colorize.Tint(mc_blocker, 0x1E2136, 100);

			BlockerAlpha = 0.9f;
			mc_background = new Sprite();
			mc_background.AddChild(new NineSliceBase(menuPopup.popup_strechable,1340,850,2));
			mc_background.AddChild(new NineSliceBase(menuPopup.popup_strechable,1340,850,2));
			mc_background.Name = "mc_background";
			mc_background.X = 357;
			mc_background.Y = 154;
			mc_content.AddChild(mc_background);
			
			mc_glow = new BitmapBase(commonMisc.line_glow);
			mc_glow.Name = "mc_glow";
            mc_glow.X = 560;
            mc_glow.Y = 912;
            mc_glow.ScaleX = 1;
            mc_glow.ScaleY = 1;
            UserInterface.Utilities.Colorize.Tint(mc_glow, 0xC890CA, 100);
            mc_glow.Alpha = 0.5f;
			mc_content.AddChild(mc_glow);
			
			tf_title = new TextBase();
			tf_title.Name = "tf_title";
            tf_title.X = 632;
			tf_title.Y = 230;
			tf_title.Width = 800;
			tf_title.TextColor = 0xEAECF6;
            tf_title.FontName = "BebasNeue";
            tf_title.FontSize = 60;
			// This is only the initial string; RefreshDisplay replaces it with the hint set's
			// title on every focus-in.
			tf_title.StringID = "menu.inbox_tab_reports";
			mc_content.AddChild(tf_title);
			
        	Rectangle mask = new Rectangle(0,0,830,630);
        	// The item mask starts 100 px left of the list and is 1300 wide, against the
        	// 830-by-630 view rectangle passed to the list.
        	Rectangle mc_itemMask = new Rectangle(-100,0,1300,630);
			list_hints = new ScrollableListBase(Ixtarex.Engine.UI.Controls.ListStrategies.Vertical, typeof(UserInterface.Menus.Help.Controls.HintListItem), mask, null, 1f, 1, 35f, 0f, false, 0.1f, 0.1f, 0.75f, 20f);
			list_hints.Name = "list_hints";
			list_hints.X = 450;
			list_hints.Y = 350;
			list_hints.AddMask(mc_itemMask);
			mc_content.AddChild(list_hints);
			
			btn_close = new SimpleButton(commonButton.button_close);
			btn_close.Name = "btn_close";
			btn_close.X = 1560f;
			btn_close.Y = 190f;
			// The close handler plays sfx_ui_back itself when the button is released.
			btn_close.SfxTouchEnd = null;
			mc_content.AddChild(btn_close);
		}
		
		protected override void Destroy()
		{
			base.Destroy();
		}
		
		/// <summary>
		/// Listeners are attached on focus and removed in UnregisterFocusedListeners, so the two
		/// methods must stay in step or handlers pile up across focus cycles.
		/// </summary>
		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			btn_close.TouchEnd += CloseBtnTouchEndHandler;
			list_hints.ItemData += HintsItemDataHandler;
		}
		
		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			btn_close.TouchEnd -= CloseBtnTouchEndHandler;
			list_hints.ItemData -= HintsItemDataHandler;
		}
		
		protected override void OnPush(object sender, Ixtarex.Engine.UI.Controls.MenuEventArgs e)
		{
			base.OnPush(sender, e);
            // Precondition: Param must be a HintParams. Otherwise the as-cast yields null and
            // reading HintType throws.
            var hintParams = e.Param as HintParams;
            _hintType = hintParams.HintType;
		}

		protected override void OnPop(object sender, System.EventArgs e)
		{
			base.OnPop(sender, e);
		}

		protected override void OnFocusIn(object sender, System.EventArgs e)
		{
			base.OnFocusIn(sender, e);
            // Reloading on every focus-in picks up the type stored by the latest push.
            RefreshDisplay(_hintType);
		}
		
		protected override void OnFocusOut(object sender, System.EventArgs e)
		{
			base.OnFocusOut(sender, e);
		}

		private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
            Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_back");
            MenuStack.Pop();
		}

        private void HintsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var item = e.DisplayItem as UserInterface.Menus.Help.Controls.HintListItem;
            // Display items of any other type are left untouched.
            if(item == null)
            return;
            // ItemIndex runs from 0 to ItemCount - 1, and RefreshDisplay set ItemCount from
            // DescID's count, so the index stays in range.
            item.SetText(ListStrings.DescID[e.ItemIndex]);
        }

		    public override void OnBackKeyPress()
		    {
			      // Reuses the close path; the handler ignores both arguments, so passing nulls is
			      // fine.
			      CloseBtnTouchEndHandler(null,null);
		    }
		
        private void RefreshDisplay(string hintType)
        {
            // ListStrings is assigned before ItemCount changes, so any row requested under the new
            // count reads the new data.
            ListStrings = LocalizationManager.GetHintStringIdsList(hintType);
            tf_title.StringID = ListStrings.TitleID;
            list_hints.ItemCount = ListStrings.DescID.Count();
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        	// A level above zero means the slot belongs to a base type, so the call moves to the
        	// base with one level less.
        	if (level > 0)
        	{
        		base.__n93c51a8a61f0a7dde6eca4fe(token,level-1,value);
        		return;
        	}
        	switch (token)
        	{
        		case 1:       {_hintType = (string)value;  break;}
				case 2:       {ListStrings = (Game.QuestionMarkData)value;  break;}
				case 3:       {mc_background = (Ixtarex.Engine.UI.Flash.Display.Sprite)value;  break;}
				case 4:       {mc_glow = (UserInterface.Components.BitmapBase)value;  break;}
				case 5:       {btn_close = (UserInterface.Controls.CommonButtons.SimpleButton)value;  break;}
				case 6:       {tf_title = (UserInterface.Components.TextBase)value;  break;}
				case 7:       {list_hints = (UserInterface.Components.ScrollableListBase)value;  break;}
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
        		case 1:         return _hintType;
				case 2:         return ListStrings;
				case 3:         return mc_background;
				case 4:         return mc_glow;
				case 5:         return btn_close;
				case 6:         return tf_title;
				case 7:         return list_hints;
        		default:        throw new FastAccessException(token);
        	}
        }

        /// <summary>
        /// Created on the first ayc call, this map sends each of the seven field names to slots 1
        /// to 7.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int ayc(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>(7){{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Help.Hints","_hintType"),1},{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Help.Hints","ListStrings"),2},{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Help.Hints","mc_background"),3},{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Help.Hints","mc_glow"),4},{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Help.Hints","btn_close"),5},{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Help.Hints","tf_title"),6},{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Help.Hints","list_hints"),7}};
            }
            int token;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
            {
                // Names not found here go to PopUpMenu.brm with level + 1.
                token = PopUpMenu.brm(fastTokenKey, level + 1);
            }
            else
            {
                // The slot stays in the low bits and the level sits from bit 24 up. For example,
                // list_hints (7) stays 7 at level 0 and becomes 7 | (2 << 24) = 33554439 at level
                // 2.
                token |= level << 24;
            }
            return token;
        }
    }
}
