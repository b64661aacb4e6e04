/*
 * Shows the player's active boosts in a scrolling pop-up. The constructor builds the background,
 * title, close button and a vertical list whose rows are ActiveBuffItem, then centres the content
 * on the screen. Init stores the boost list and sets the item count. For each row it fills in, the
 * list raises ItemData, and the handler passes that entry's type, expiration and percent to
 * ActiveBuffItem.Init. The close button removes the pop-up from its parent, with the listener
 * added and removed in RegisterEventListeners and UnregisterEventListeners. IFastAccess exposes
 * the five fields by token as in ActiveBuffItem.
 */
using Ixtarex.Aspects;
using UserInterface.Controls.CommonButtons;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using System.Collections.Generic;
using UserInterface;
using UserInterface.Assets;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Menus.SOLO.Adventure.Controls;
using UserInterface.Utilities;
using UserInterface.Components;

namespace UserInterface.Menus.SOLO.Adventure.Controls
{
    internal class ActiveBuffPopUp : PopUp, IFastAccess
    {
        private SimpleButton btn_close;

        private ScrollableListBase list_buffs;

        private NineSliceBase mc_background;

        private TextBase tf_title;

        /// <summary>
        /// This list is indexed by the list's ItemIndex. It has to be set by Init before any row is
        /// filled, or the handler fails on a null list.
        /// </summary>
        private List<Game.PlayerBoost> _playerBoosts;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        public ActiveBuffPopUp()
        {
            this.Name = "activeBuffPopUp";
            this.BlockerAlpha = 0.925f;
            // The 1030 by 800 size of the background is the base for the title width, the list
            // rectangle, the mask and the centring below.
            this.mc_background = new NineSliceBase(menuPopup.popup_strechable, 1030f, 800f, 2f);
            this.mc_background.Name = "mc_background";
            this.mc_content.AddChild(this.mc_background);
            this.tf_title = new TextBase();
            this.tf_title.Name = "tf_title";
            this.tf_title.FontName = "BebasNeue";
            this.tf_title.FontSize = 60;
            this.tf_title.Width = this.mc_background.Width;
            this.tf_title.Y = 78f;
            this.tf_title.TextColor = 15396086u;
            this.tf_title.Filters = TextColors.DeepBlueShadowLarge;
            this.tf_title.StringID = "menu.common_buff_pop_up";
            this.mc_content.AddChild(this.tf_title);
            this.btn_close = new SimpleButton(commonButton.button_close, true);
            this.btn_close.Name = "btn_close";
            this.btn_close.Textfield.TextColor = 10600446u;
            this.btn_close.SfxTouchEnd = "sfx_ui_back";
            this.btn_close.X = 945f;
            this.btn_close.Y = 84f;
            this.mc_content.AddChild(this.btn_close);
            // The list viewport is 1030 by 650, which is 800 minus 150. Placed at Y 170, its
            // bottom falls at 820, past the 800 background, while the mask below cuts the visible
            // area short of that.
            Rectangle rect = new Rectangle(0f, 0f, this.mc_background.Width, this.mc_background.Height - 150f);
            // The typeof argument names the row class, which is why the ItemData handler can cast
            // DisplayItem to ActiveBuffItem.
            this.list_buffs = new ScrollableListBase(ListStrategies.Vertical, typeof(ActiveBuffItem), rect, new Rectangle?(rect), 1f, 1, 5f, 0f, false, 0.1f, 0.1f, 0.75f, 20f);
            this.list_buffs.Name = "list_tabs";
            this.list_buffs.Y = 170f;
            this.list_buffs.X = 40f;
            // The mask is in list coordinates. Starting at -24 with height 632 (800 minus 168), it
            // shows content Y 146 to 778, so rows slide slightly above the list origin and stop 22
            // short of the background's bottom.
            this.list_buffs.AddMask(new Rectangle(0f, -24f, this.mc_background.Width, this.mc_background.Height - 168f));
            this.mc_content.AddChild(this.list_buffs);
            // X is the centre minus 515 and Y is the centre minus 400 plus 30, so the pop-up sits
            // 30 below true centre.
            this.mc_content.X = Global.Master.Center.X - this.mc_background.Width * 0.5f;
            this.mc_content.Y = Global.Master.Center.Y - this.mc_background.Height * 0.5f + 30f;
            // The ItemData handler is attached once here, not in RegisterEventListeners, so it
            // stays attached for the pop-up's lifetime.
            this.list_buffs.ItemData += new Ixtarex.Engine.UI.Controls.List.ItemDataDelegate(this.ListBuffItemDataHandler);
        }

        private void ListBuffItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            ActiveBuffItem activeBuffItem = e.DisplayItem as ActiveBuffItem;
            // The cast uses as, so an entry that is not a PlayerStatBoostModifier becomes null and
            // the next line throws NullReferenceException.
            Game.PlayerStatBoostModifier playerStatBoostModifier = this._playerBoosts[e.ItemIndex] as Game.PlayerStatBoostModifier;
            activeBuffItem.Init(playerStatBoostModifier.Type, playerStatBoostModifier.Expiration, playerStatBoostModifier.Percent);
        }

        /// <summary>
        /// The caller's list is stored first so the handler can index it as soon as the count is
        /// set. The count is fixed at this call. An empty list gives zero rows, and a null list
        /// throws on Count.
        /// </summary>
        public void Init(List<Game.PlayerBoost> playerBoosts)
        {
            this._playerBoosts = playerBoosts;
            this.list_buffs.ItemCount = this._playerBoosts.Count;
        }

        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();
            // Added here and removed with the same handler in UnregisterEventListeners, so the two
            // calls must stay paired.
            this.btn_close.TouchEnd += new TouchEventHandler(this.TouchEndHandler);
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();
            this.btn_close.TouchEnd -= new TouchEventHandler(this.TouchEndHandler);
        }

        /// <summary>
        /// Detaches the pop-up if it is still attached. A second tap after removal does nothing.
        /// </summary>
        private void TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (base.Parent != null)
            {
                base.Parent.RemoveChild(this);
            }
        }
        /// <summary>
        /// Tokens 1 to 5 follow the field order of ani's map. Any other token at level 0 throws
        /// FastAccessException.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
                return;
            }
            switch (token)
            {
                case 1:
                    this.btn_close = (SimpleButton)value;
                    return;
                case 2:
                    this.list_buffs = (ScrollableListBase)value;
                    return;
                case 3:
                    this.mc_background = (NineSliceBase)value;
                    return;
                case 4:
                    this.tf_title = (TextBase)value;
                    return;
                case 5:
                    this._playerBoosts = (List<Game.PlayerBoost>)value;
                    return;
                default:
                    throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// Mirrors SetFastValue. A nonzero level is handed to PopUp's getter with one less level.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            }
            switch (token)
            {
                case 1:
                    return this.btn_close;
                case 2:
                    return this.list_buffs;
                case 3:
                    return this.mc_background;
                case 4:
                    return this.tf_title;
                case 5:
                    return this._playerBoosts;
                default:
                    throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// Builds the five-entry map once under the type lock. Keys not found go to PopUp.brl with
        /// level + 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int ani(FastTokenKey fastTokenKey, int level)
        {
            if (ActiveBuffPopUp.__FastAccessMap == null)
            {
                ActiveBuffPopUp.__FastAccessMap = new Dictionary<FastTokenKey, int>(5)
                {
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.Controls.ActiveBuffPopUp", "btn_close"),
                        1
                    },

                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.Controls.ActiveBuffPopUp", "list_buffs"),
                        2
                    },

                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.Controls.ActiveBuffPopUp", "mc_background"),
                        3
                    },

                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.Controls.ActiveBuffPopUp", "tf_title"),
                        4
                    },

                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.Controls.ActiveBuffPopUp", "_playerBoosts"),
                        5
                    }
                };
            }
            int n;
            if (!ActiveBuffPopUp.__FastAccessMap.TryGetValue(fastTokenKey, out n))
            {
                n = PopUp.brl(fastTokenKey, level + 1);
            }
            else
            {
                // The level is kept from bit 24 up over the token. Example: _playerBoosts at level
                // 2 gives 5 | 33554432 = 33554437.
                n |= level << 24;
            }
            return n;
        }
    }
}
