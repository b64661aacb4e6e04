/*
 * Runs the chat pop-up: it builds the layout in code, then shows a global tab (index 0) and, for
 * players in a clan, a guild tab (index 1). The selected tab index is the shared state that every
 * data handler and every refresh reads to choose between global and guild calls on the chat
 * bridge. Listeners are added on focus and removed on unfocus. The first focus refreshes messages
 * and sets the tab count. Selecting a tab resizes the chat area, refills both lists and scrolls to
 * the newest message. Incoming bridge messages trigger the same refresh only for the tab on
 * screen.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using Ixtarex.Aspects;
using UserInterface.Assets;
using UserInterface.Bridges.Chat;
using UserInterface.Bridges.Chat.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Managers;
using UserInterface.Menus.Chat.Controls;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Utilities;
using Game;

namespace UserInterface.Menus.Chat
{
    [UILoad(".*Chat")]
    public class Chat : PopUpMenu
    {
        public Chat()
            : base()
        {
            // Name and title string ID are set before Init so the base menu can use them.
            Name = "menu_chat";
            TitleStrId = "menu.chat_title";
        }
        #region Aspects
        [AccessedThrough("_chatBridge")]
        private ChatBridge _chatBridge;
        [AccessedThrough("list_tabs")]
        private ScrollableListBase list_tabs;
        [AccessedThrough("list_chatItems")]
        private ChatItemList list_chatItems;
        [AccessedThrough("mc_scrollIndicator")]
        private SimpleScrollIndicator mc_scrollIndicator;
        /// <summary>
        /// Container for the user background and the user list; RefreshDisplay shows it only on the
        /// guild tab.
        /// </summary>
        [AccessedThrough("mc_userPannel")]
        private Sprite mc_userPannel;
        [AccessedThrough("list_userItems")]
        private ScrollableListBase list_userItems;
        [AccessedThrough("btn_close")]
        private SimpleButton btn_close;
        [AccessedThrough("btn_channel")]
        private SimpleButton btn_channel;
        [AccessedThrough("btn_send")]
        private SimpleButton btn_send;
        [AccessedThrough("tf_inputLabel")]
        private TextBase tf_inputLabel;
        [AccessedThrough("tf_input")]
        private TextBase tf_input;
        [AccessedThrough("mc_inputBg")]
        private Sprite mc_inputBg;
        [AccessedThrough("mc_chatBg")]
        private NineSliceBase mc_chatBg;
        [AccessedThrough("mc_background")]
        private NineSliceBase mc_background;
        #endregion

        protected override void Init()
        {
            base.Init();

            // The bridge is fetched before any listener is registered, because both the register
            // methods and OnFocusIn dereference it.
            _chatBridge = Root.GetBridge<ChatBridge>();

            //=============================================
            // Content
            //=============================================

            // Background
            mc_background = new NineSliceBase(commonMisc.frame_background01, 1984, 990, 2);
            mc_background.Name = "mc_background";
            mc_background.MouseChildren = false;
            mc_background.MouseEnabled = false;
            // The outer frame is 1984 by 990; its size also drives the centring of mc_content at
            // the end of Init and in the keyboard handlers.
            mc_content.AddChild(mc_background);

            // Chat background
            mc_chatBg = new NineSliceBase(menuChat.chat_background, 1405, 776, 2);
            mc_chatBg.Name = "mc_chatBg";
            mc_chatBg.Alpha = 0.3f;
            mc_chatBg.X = 51;
            mc_chatBg.Y = 48;
            mc_background.AddChild(mc_chatBg);

            //=============================================
            // Input
            //=============================================

            // Background
            mc_inputBg = Draw.DrawRectangle(0, 0, 1570 + 14, 90, 0xFFFFFF);
            mc_inputBg.Name = "mc_inputBg";
            mc_inputBg.MouseChildren = false;
            mc_inputBg.MouseEnabled = false;
            mc_inputBg.X = 51;
            mc_inputBg.Y = 855;
            mc_inputBg.Width = 1570;
            mc_content.AddChild(mc_inputBg);

            // Text input
            tf_input = new TextBase();
            tf_input.Name = "tf_input";
            tf_input.FontName = "Roboto";
            tf_input.FontSize = 30;
            tf_input.TextColor = 0x3A3532;
            tf_input.TextfieldType = TextfieldType.Input;
            tf_input.Align = TextFormatAlign.Left;
            tf_input.X = 70;
            tf_input.Y = 878;
            tf_input.Width = 1500;
            tf_input.Height = 39;
            // Input is capped at 128 characters; whatever the field holds is sent as is by
            // SendTouchEndHandler.
            tf_input.MaxChars = 128;
            mc_content.AddChild(tf_input);

            // Text input label
            tf_inputLabel = new TextBase();
            tf_inputLabel.Name = "tf_inputLabel";
            // The placeholder lies over the input field, so it must not take mouse input or it
            // would block taps on the field.
            tf_inputLabel.MouseEnabled = false;
            tf_inputLabel.X = 70;
            tf_inputLabel.Y = 893;
            tf_inputLabel.Width = 1500;

            tf_inputLabel.TextColor = 0x909090;
            tf_inputLabel.FontName = "Roboto";
            tf_inputLabel.FontSize = 30;
            tf_inputLabel.Align = TextFormatAlign.Left;
            mc_content.AddChild(tf_inputLabel);

            // Send button
            btn_send = new SimpleButton(commonButton.btn_large);
            btn_send.Name = "btn_send";
            btn_send.X = 1636;
            btn_send.Y = 858;
            btn_send.ScaleX = btn_send.ScaleY = 0.8f;
            btn_send.LabelID = "menu.chat_send";
            btn_send.SfxTouchEnd = "sfx_ui_confirm";
            mc_content.AddChild(btn_send);

            //=============================================
            // ChatItemList
            //=============================================
            list_chatItems = new ChatItemList(ListStrategies.Vertical, typeof(ChatItem), new Rectangle(0, 0, 1360, 772), new Rectangle(0, 0, 1360, 772));
            list_chatItems.Name = "list_chatItems";
            list_chatItems.X = 75;
            list_chatItems.Y = 52;
            // The mask is 1397 wide, wider than the 1360 list bounds. RefreshDisplay later finds
            // it by the name "mask" and widens it by the same margin as the list.
            list_chatItems.AddMask(new Rectangle(0, 0, 1397, 768));
            mc_content.AddChild(list_chatItems);

            //=============================================
            // User panel
            //=============================================
            mc_userPannel = new Sprite();
            mc_userPannel.Name = "mc_userPannel";
            mc_userPannel.Visible = false;
            mc_content.AddChild(mc_userPannel);
            //=============================================
            // User panel background
            //=============================================
            NineSliceBase mc_userBg = new NineSliceBase(menuChat.chat_background, 454, 776, 2);
            mc_userBg.Name = "mc_userBg";
            mc_userBg.Alpha = 0.3f;
            mc_userBg.X = 1479;
            mc_userBg.Y = 48;
            mc_userPannel.AddChild(mc_userBg);

            //=============================================
            // Users
            //=============================================
            list_userItems = new ScrollableListBase(ListStrategies.Vertical, typeof(ChatUserItem),
                new Rectangle(0, 0, 410, 376 * 2), new Rectangle(0, 0, 410, 376 * 2));
            list_userItems.Name = "list_userItems";
            list_userItems.X = 1519;
            list_userItems.Y = 70;
            // The mask starts 18 pixels above the list origin, so the top of the first user row is
            // not clipped.
            list_userItems.AddMask(new Rectangle(0, -18, 410, 769));
            mc_userPannel.AddChild(list_userItems);

            //=============================================
            //Scroll indicator
            //=============================================
            mc_scrollIndicator = new SimpleScrollIndicator(8, 9);
            mc_scrollIndicator.Name = "mc_scrollIndicator";
            mc_scrollIndicator.Track = Draw.DrawRectangle(0, 0, 8, 762, 0x21273D);
            mc_scrollIndicator.Thumb = new BitmapBase(commonMisc.scrolling01);
            mc_scrollIndicator.MouseChildren = false;
            mc_scrollIndicator.MouseEnabled = false;
            mc_scrollIndicator.X = 1440;
            mc_scrollIndicator.Y = 55;
            mc_scrollIndicator.FixesThumbHeight = true;
            mc_content.AddChild(mc_scrollIndicator);

            //=============================================
            // Tabs
            //=============================================
            list_tabs = new ScrollableListBase(ListStrategies.Horizontal, typeof(CommonTabButton),
                new Rectangle(0, 0, 976 * 2, 72 * 2), new Rectangle(0, 0, 976 * 2, 72 * 2), 0.9f, 1, 0, -5);
            list_tabs.Name = "list_tabs";
            list_tabs.X = -19;
            list_tabs.Y = 958;
            list_tabs.AddMask();
            list_tabs.SfxItemTap = "sfx_ui_tabs";
            mc_content.AddChild(list_tabs);

            //=============================================
            // Close button
            //=============================================
            btn_close = new SimpleButton(commonButton.button_close, true);
            btn_close.Name = "btn_close";
            btn_close.X = 1950;
            btn_close.Y = 30;
            btn_close.SfxTouchEnd = "sfx_ui_back";
            mc_content.AddChild(btn_close);

            // The channel button's label is replaced in RefreshDisplay once a global room exists.
            btn_channel = new SimpleButton(commonButton.btn_large_blue, true);
            btn_channel.Name = "btn_channel";
            btn_channel.ScaleX = btn_channel.ScaleY = 0.7f;
            btn_channel.X = 1865;
            btn_channel.Y = 1065;
            btn_channel.Label = "Channel 103";
            btn_channel.SfxTouchEnd = "sfx_ui_confirm";

            // Pop up menu movieclip alignement
            mc_content.X = Config.Global.Master.Center.X - mc_background.Width * 0.5f;
            mc_content.Y = Config.Global.Master.Center.Y - mc_background.Height * 0.5f - 33;

            // The default animation is turned off; OnPush supplies the entrance tween instead.
            UseDefaultAnimation = false;
        }

        protected override void Destroy()
        {
            base.Destroy();
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);

            // The blocker is stretched over the stage and faded from 0 to 0.9 over 300, while the
            // content slides in from Y -200 and fades from transparent.
            PositionUtilities.SetFullScreen(mc_blocker, Stage);
            mc_blocker.Alpha = 0.0f;
            TweenMax.To(mc_blocker, 300, new { Alpha = 0.9f });
            TweenMax.From(mc_content, 300, new { Y = -200, Alpha = 0 });
        }

        /// <summary>
        /// Each subscription here has a matching removal in UnregisterFocusedListeners. This keeps
        /// the menu from reacting while out of focus and keeps a handler from running twice after
        /// repeated focus changes.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            _chatBridge.GlobalChatMessageReceived += GlobalChatMessageReceivedHandler;
            _chatBridge.GuildChatMessageReceived += GuildChatMessageReceivedHandler;

            InputManager.KeyboardWillShow += DeviceKeyboardWillShow;
            InputManager.KeyboardWillHide += DeviceKeyboardWillHide;

            list_tabs.ItemData += TabsItemDataHandler;
            list_tabs.ItemSelect += TabsItemSelectHandler;
            list_tabs.ItemDeselect += TabsItemDeselectionHandler;

            list_chatItems.ItemData += ChatItemDataHandler;
            list_chatItems.ItemTap += ChatItemTapHandler;
            list_chatItems.Scroll += ChatItemsScrollHandler;

            list_userItems.ItemData += UserItemDataHandler;
            list_userItems.ItemTap += UserItemTapHandler;

            btn_send.TouchEnd += SendTouchEndHandler;
            btn_close.TouchEnd += CloseBtnTouchEnd;

            tf_input.FocusIn += InputTextFocusInHandler;
            tf_input.FocusOut += InputTextFocusOutHandler;
            tf_input.TextChanged += InputTextChangedHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            _chatBridge.GlobalChatMessageReceived -= GlobalChatMessageReceivedHandler;
            _chatBridge.GuildChatMessageReceived -= GuildChatMessageReceivedHandler;

            InputManager.KeyboardWillShow -= DeviceKeyboardWillShow;
            InputManager.KeyboardWillHide -= DeviceKeyboardWillHide;

            list_tabs.ItemData -= TabsItemDataHandler;
            list_tabs.ItemSelect -= TabsItemSelectHandler;
            list_tabs.ItemDeselect -= TabsItemDeselectionHandler;

            list_chatItems.ItemData -= ChatItemDataHandler;
            list_chatItems.ItemTap -= ChatItemTapHandler;
            list_chatItems.Scroll -= ChatItemsScrollHandler;

            list_userItems.ItemData -= UserItemDataHandler;
            list_userItems.ItemTap -= UserItemTapHandler;

            btn_send.TouchEnd -= SendTouchEndHandler;
            btn_close.TouchEnd -= CloseBtnTouchEnd;

            tf_input.FocusIn -= InputTextFocusInHandler;
            tf_input.FocusOut -= InputTextFocusOutHandler;
            tf_input.TextChanged -= InputTextChangedHandler;
        }

        protected override void RegisterBaseListeners()
        {
            base.RegisterBaseListeners();
            // The chat list gets the bridge for the base-listener lifetime, and
            // UnregisterBaseListeners clears it to null.
            list_chatItems.ChatBridge = _chatBridge;
        }

        protected override void UnregisterBaseListeners()
        {
            base.UnregisterBaseListeners();
            list_chatItems.ChatBridge = null;
        }
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            // Leaves early if the stage, root or key controls are not there yet, so nothing below
            // can hit a null reference.
            if (Stage == null || Root == null || list_tabs == null || btn_send == null || tf_input == null)
            {
                return;
            }

            // While a tutorial runs, the chat menu removes itself from the stack instead of
            // opening.
            if (TutorialBridgeRef.IsTutorialRunning)
            {
                MenuStack.Pop();
                return;
            }

            base.OnFocusIn(sender, e);

            // The refresh runs only while IsDataUpToDate is false; once it is set to true, later
            // focus events skip this block.
            if (IsDataUpToDate == false)
            {
                // input disabled
                btn_send.MouseEnabled = tf_input.PlainText != "";

                _chatBridge.RefreshChatMessages();

                // The guild tab exists only when the current profile's clan component reports a
                // clan, giving 2 tabs; otherwise only the global tab is listed.
                if (Stage.World.Clan.GetUserComponent<GameClanComponent>(Root.Profile.FedId).HasClan == true)
                {
                    list_tabs.ItemCount = 2;
                }
                else
                {
                    list_tabs.ItemCount = 1;
                }

                // Every focus refresh starts on the global tab, whatever tab was shown before.
                list_tabs.SelectedIndex = 0;
                IsDataUpToDate = true;
            }
        }

        private void GlobalChatMessageReceivedHandler(ChatBridge sender, ChatMessageVO message)
        {
            // A global message refreshes the lists only while the global tab is shown; the guild
            // handler below checks index 1 the same way.
            if (list_tabs.SelectedIndex == 0)
            {
                RefreshMessageData();
                RefreshUserData();
            }
        }

        private void GuildChatMessageReceivedHandler(ChatBridge sender, ChatMessageVO message)
        {
            if (list_tabs.SelectedIndex == 1)
            {
                RefreshMessageData();
                RefreshUserData();
            }
        }

        /// <summary>
        /// Shows the freemium bar again if the root has one, pops this menu and hides the device
        /// keyboard. Null-conditional access lets it run when Root or MenuStack is missing.
        /// </summary>
        private void CloseBtnTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            FreemiumBar freemiumBar = (FreemiumBar)Root?.GetControl<FreemiumBar>();
            if (freemiumBar != null)
            {
                freemiumBar.Visible = true;
            }

            MenuStack?.Pop();
            InputManager.ShowKeyboard(false);
        }

        private void SendTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Index 0 sends to the global chat; any other index sends to the guild chat.
            if (list_tabs.SelectedIndex == 0)
                _chatBridge.SendMessageToGlobalChat(tf_input.PlainText);
            else
                _chatBridge.SendMessageToGuildChat(tf_input.PlainText);

            // After sending, the field is emptied, the placeholder is shown and the button is
            // disabled, so the same text cannot be sent twice. The button comes back when
            // TextChanged sees new non-blank text.
            tf_input.PlainText = " ";
            tf_input.Text = "";
            tf_inputLabel.Visible = true;
            btn_send.MouseEnabled = false;
            btn_send.MouseChildren = false;
        }

        private void InputTextFocusInHandler(object sender, FocusEventArgs e)
        {
            tf_inputLabel.Visible = false;
        }

        private void InputTextChangedHandler(object sender, EventArgs args)
        {
            // Text is trimmed before the check, so a field holding only spaces counts as empty:
            // the placeholder shows and Send stays disabled. Both MouseEnabled and MouseChildren
            // follow the same flag.
            tf_inputLabel.Visible = tf_input.PlainText.Trim().Length == 0;
            btn_send.MouseEnabled = !tf_inputLabel.Visible;
            btn_send.MouseChildren = btn_send.MouseEnabled;
        }

        private void InputTextFocusOutHandler(object sender, FocusEventArgs e)
        {
            // Same rule as the text-changed handler. The placeholder hidden on focus-in returns
            // when focus leaves an empty or blank field.
            tf_inputLabel.Visible = tf_input.PlainText.Trim().Length == 0;
            btn_send.MouseEnabled = !tf_inputLabel.Visible;
            btn_send.MouseChildren = btn_send.MouseEnabled;
        }

        private void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            CommonTabButton tab = e.DisplayItem as CommonTabButton;
            
            // Tab items are built from the index alone: 0 gets the global label, any other index
            // gets the guild label. The selected state is copied from the list so a redraw keeps
            // the highlight.
            tab.IsSelected = (list_tabs.SelectedIndex == e.ItemIndex);
            tab.LabelID = e.ItemIndex == 0 ? "menu.chat_tab_global" : "menu.chat_tab_guild";
        }

        private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            CommonTabButton tab = e.DisplayItem as CommonTabButton;
            if (tab != null) tab.IsSelected = true;

            // Layout must change before the data refresh. RefreshMessageData measures the list's
            // view and total sizes, which depend on the bounds RefreshDisplay sets.
            RefreshDisplay();

            RefreshMessageData();
            RefreshUserData();
        }

        private void TabsItemDeselectionHandler(object sender, ListViewItemEventArgs e)
        {
            CommonTabButton tab = e.DisplayItem as CommonTabButton;
            if (tab != null) tab.IsSelected = false;
        }

        private void UserItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            ChatUserItem item = e.DisplayItem as ChatUserItem;
            // Each row pulls its user by index from the list that matches the current tab, so
            // ItemCount in RefreshUserData must use the same source.
            item.ChatUserVo = list_tabs.SelectedIndex == 0 ? _chatBridge.GetGlobalChatUser(e.ItemIndex) : _chatBridge.GetGuildChatUser(e.ItemIndex);
            item.RefreshData();
        }

        private void UserItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            ChatUserItem item = e.DisplayItem as ChatUserItem;
            // Tapping a user with no data does nothing; otherwise that user's profile opens by
            // FedId.
            if (item != null && item.ChatUserVo != null)
                Root.GetBridge<PlayerProfileBridge>().ShowPlayerProfile(item.ChatUserVo.FedId);
        }

        private void ChatItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            ChatItem item = e.DisplayItem as ChatItem;
            // A message row reads its item by index from the global or guild list, following the
            // tab. The developer flag of the current profile is passed to RefreshDisplay.
            item.ItemVO = list_tabs.SelectedIndex == 0 ? _chatBridge.GetGlobalChatItem(e.ItemIndex) : _chatBridge.GetGuildChatItem(e.ItemIndex);
            item.RefreshData();
            item.RefreshDisplay(Root.Profile.IsDeveloper);
        }

        private void ChatItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            ChatItem item = e.DisplayItem as ChatItem;
            if (item != null && item.ItemVO != null)
                Root.GetBridge<PlayerProfileBridge>().ShowPlayerProfile(item.ItemVO.SenderId);
        }

        private void ChatItemsScrollHandler(object sender, ScrollEventArgs e)
        {
            // Percent of 1 or more means all messages fit in view, so the indicator is hidden; it
            // is also hidden when there are no messages.
            if (e.Percent >= 1 || list_chatItems.ItemCount == 0)
            {
                mc_scrollIndicator.Visible = false;
            }
            else
            {
                mc_scrollIndicator.SetProperties(0, e.MaxPosition, e.Percent);

                // At either end the thumb is pinned to 0 or MaxPosition, so steps that don't
                // divide evenly cannot leave it short.
                if (list_chatItems.AtBeginning == true)
                {
                    mc_scrollIndicator.SetPosition(0);
                }
                else if (list_chatItems.AtEnd == true)
                {
                    mc_scrollIndicator.SetPosition(e.MaxPosition);
                }
                else
                {
                    // Between the ends, the thumb moves against the list's drag delta. For
                    // example, a list moved up by DeltaPos.Y = -10 moves the thumb down by 10.
                    mc_scrollIndicator.SetPosition(mc_scrollIndicator.Position - e.DeltaPos.Y);
                }

                mc_scrollIndicator.RefreshThumb();
                mc_scrollIndicator.Visible = true;
            }
        }

        private void DeviceKeyboardWillShow(object sender, KeyboardEventArgs e)
        {
            // Lifts the content by the keyboard's share of the screen, scaled to master units. For
            // example, a 600-pixel keyboard on a 2400-pixel screen is a quarter, so a master
            // height of 1080 raises it by 270 above the centred Y.
            mc_content.Y = Config.Global.Master.Center.Y - mc_background.Height * 0.5f - 33 - e.KeyboardHeight / (float)e.ScreenHeight * Config.Global.Master.Height;
        }

        private void DeviceKeyboardWillHide(object sender, KeyboardEventArgs e)
        {
            mc_content.Y = Config.Global.Master.Center.Y - mc_background.Height * 0.5f - 33;
        }

        public override void OnBackKeyPress()
        {
            // The back key works like the close button; null arguments are fine because
            // CloseBtnTouchEnd never reads them.
            CloseBtnTouchEnd(null, null);
        }

        private void RefreshDisplay()
        {
            // The user panel shows only on the guild tab. On the global tab its 477-pixel (954 /
            // 2) space is given to the chat area instead.
            mc_userPannel.Visible = list_tabs.SelectedIndex != 0;

            int margin = list_tabs.SelectedIndex == 0 ? 954 / 2 : 0;

            // On the global tab the chat background becomes 1882 wide, the indicator moves to X
            // 1917, the mask becomes 1874 wide, the list bounds become 1837 and messages may be
            // 1517 wide. On the guild tab the Init values (1405, 1440, 1397, 1360, 1040) return.
            mc_chatBg.Resize(1405 + margin, 776);
            mc_scrollIndicator.X = 1440 + margin;
            list_chatItems.GetChildByName("mask").Width = 1397 + margin;
            list_chatItems.ListBounds = list_chatItems.ViewBounds = new Rectangle(0, 0, 1360 + margin, 772);

            // MessageWidth is static, so it changes the width for every ChatItem at once, not just
            // those in this list.
            ChatItem.MessageWidth = 1040 + margin;

            // Until the bridge has a global room, the channel label and the placeholder text are
            // not set, and the placeholder stays blank.
            if (_chatBridge.GlobalChatRoom == null)
            {
                return;
            }

            btn_channel.Label = LocalizationManager.FromStringID("menu.chat_channel") + _chatBridge.GlobalChatRoom.ChannelName;

            tf_inputLabel.StringID = "menu.chat_bar_type_your_text_here";
        }

        private void RefreshMessageData()
        {
            // The item count comes from the tab's source. ChatItemDataHandler then fetches each
            // row by index from that same source.
            list_chatItems.ItemCount = list_tabs.SelectedIndex == 0 ? _chatBridge.GetGlobalChatItemCount() : _chatBridge.GetGuildChatItemCount();
            // Float division: a zero total gives infinity or NaN, not an exception, and both fail
            // the < 1 test, so the indicator is hidden.
            float percent = list_chatItems.GetViewSize() / list_chatItems.GetTotalSize();

            if (list_chatItems.ItemCount != 0 && percent < 1f)
            {
                // When the messages overflow the view, the list steps up 10 pixels at a time until
                // AtEnd is true, so the newest message shows at the bottom.
                while (list_chatItems.AtEnd == false)
                {
                    list_chatItems.MoveItemsBy(new Vector2(0, -10));
                }
            }
            else
            {
                mc_scrollIndicator.Visible = false;
            }
        }

        private void RefreshUserData()
        {
            // The user list length follows the tab: global users on index 0, guild users
            // otherwise.
            list_userItems.ItemCount = list_tabs.SelectedIndex == 0 ? _chatBridge.GlobalChatUsers.Count : _chatBridge.GuildUsers.Count;
        }

        /// <summary>
        /// Makes a named sprite at the given position and draws a solid rectangle of the given size
        /// and colour into it.
        /// </summary>
        private Sprite DrawLine(float x, float y, float width, float height, uint color, string name)
        {
            Sprite line = new Sprite();
            line.Name = name;
            Draw.DrawRectangle(0, 0, width, height, color, line);
            line.X = x;
            line.Y = y;
            return line;
        }

        private Sprite DrawBitmapLine(float x, float y, float width, float height, float rotation, uint color, string name)
        {
            // Makes a line from the shared gradient bitmap: it is tinted with the colour, then
            // stretched, rotated about Z and positioned. It is returned as a Sprite, which
            // BitmapBase must derive from for this to compile.
            BitmapBase bitLine = new BitmapBase(commonMisc.gradientMap_alpha_50) { Name = name };
            Colorize.Tint(bitLine, color, 100);
            bitLine.Width = width;
            bitLine.Height = height;
            bitLine.RotationZ = rotation;
            bitLine.X = x;
            bitLine.Y = y;
            return bitLine;
        }
    }
}
