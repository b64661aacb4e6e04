/*
 * Shows the newest global chat message as a one-line banner near the right edge of the screen,
 * fading in and back out over a translucent frame, next to a chat icon that opens the chat menu.
 * Init builds the frame, the icon and the two text fields, then looks up the chat bridge.
 * RegisterEventListeners relies on that bridge being set first. Each incoming message is trimmed
 * to fit, formatted and laid out, then restarts the fade tweens. A debug event hides the whole
 * control while the video-capture display setting is on.
 */
using System;


using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;

using UserInterface.Assets;
using UserInterface.Bridges.Chat;
using UserInterface.Bridges.Chat.VO;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Menus.Chat;
using UserInterface.Menus.SOLO.Adventure;
using UserInterface.Utilities;


namespace UserInterface.Controls.FreemiumBar
{
	public class MinimizedChat : ContainerBase
	{
		private ChatBridge _chatBridge;

		private TweenMax tween_chat;

		private TextBase tf_username;

		private TextBase tf_chat;

		private Ixtarex.Engine.UI.Flash.Display.Sprite mc_chatFrame;

		private SimpleButton mc_chatIcon;

		public SimpleButton ChatIconAsset
		{
			get { return mc_chatIcon; }
			set { mc_chatIcon = value; }
		}

		public MinimizedChat()
		{
		}

		protected override void Init()
		{
			base.Init();

			// The rectangle is shifted left by its own width, so mc_chatFrame's origin sits at the
			// rectangle's right edge. When OnChatHandler later widens the frame, it grows leftward
			// from just inside the screen's right side.
			Ixtarex.Engine.UI.Flash.Display.Sprite frame = Draw.DrawRectangle(0, 0, 600, 80, 0x000000, null);
			frame.Name = "frame";
			frame.Alpha = 0.3f;
			frame.X = -frame.Width;

			mc_chatFrame = new Ixtarex.Engine.UI.Flash.Display.Sprite();
			mc_chatFrame.AddChild(frame);
			mc_chatFrame.Name = "mc_chatFrame";
			// The backdrop takes no touches, so it never blocks the chat icon or anything under
			// the banner.
			mc_chatFrame.MouseChildren = mc_chatFrame.MouseEnabled = false;
			mc_chatFrame.Alpha = 0;
			mc_chatFrame.X = Global.Master.Right - 50;
			mc_chatFrame.Y = 14;
			AddChild(mc_chatFrame);

			mc_chatIcon = new SimpleButton(menuSocialHub.socialHub_icon_chat);
			mc_chatIcon.Name = "icon_chat";
			mc_chatIcon.ScaleX = 0.99f;
			mc_chatIcon.ScaleY = 0.99f;
			mc_chatIcon.Center();
			mc_chatIcon.X = Global.Master.Right - 90;
			mc_chatIcon.Y = 54;
			AddChild(mc_chatIcon);

			tf_chat = new TextBase();
			tf_chat.Name = "tf_chat";
			tf_chat.FontName = "Roboto";
			tf_chat.FontSize = 25;
			tf_chat.Align = TextFormatAlign.Right;
			tf_chat.TextColor = 0xEAEDF6;
			tf_chat.IsUpperCase = false;
			tf_chat.Width = 650;
			tf_chat.X = 1224;
			tf_chat.Y = 48;
			mc_content.AddChild(tf_chat);

			tf_username = new TextBase();
			tf_username.Name = "tf_username";
			tf_username.FontName = "Roboto";
			tf_username.FontSize = 25;
			tf_username.Align = TextFormatAlign.Right;
			tf_username.TextColor = 0xEAEDF6;
			tf_username.IsUpperCase = false;
			tf_username.Width = 200;
			tf_username.X = 0;
			tf_username.Y = 48;
			mc_content.AddChild(tf_username);

			AddChild(mc_content);
			// The text stays hidden until the first displayable message; OnChatHandler makes it
			// visible and sets its alpha.
			mc_content.Visible = false;

			SetPosition(false, 110);

			_chatBridge = Root.GetBridge<ChatBridge>();
			// The control goes fully transparent while the video-capture display setting is on;
			// DebugChangedHandler applies the same rule when that setting changes.
			Alpha = RootManager.VideoCaptureDisplay ? 0 : 1;
		}

		protected override void Destroy()
		{
			_chatBridge = null;
			base.Destroy();
		}

		protected override void RegisterEventListeners()
		{
			base.RegisterEventListeners();
			_chatBridge.GlobalChatMessageReceived += OnChatHandler;
			mc_chatIcon.TouchEnd += TouchEndHandler;
			Root.GlobalEventDispatcher.DebugChanged += DebugChangedHandler;
		}

		protected override void UnregisterEventListeners()
		{
			base.UnregisterEventListeners();
			_chatBridge.GlobalChatMessageReceived -= OnChatHandler;
			mc_chatIcon.TouchEnd -= TouchEndHandler;
			Root.GlobalEventDispatcher.DebugChanged -= DebugChangedHandler;
		}

		private void OnChatHandler(ChatBridge sender, ChatMessageVO message)
		{
			// Messages that arrive while the control is hidden are dropped, not queued for later.
			if (!Visible)
				return;

			if (message.ChatType == ChatType.Enter || message.ChatType == ChatType.Leave ||
			    message.ChatType == ChatType.Warning)
				return;

			string senderName = message.OriginalSenderName;
			string messageText = message.OriginalMessage;

			tf_chat.Text = messageText;
			string displayText = tf_chat.PlainText;
			string ellipsis = "...";
			bool truncated = false;
			// Each pass cuts three characters from the plain text until it measures 580 or less,
			// with at most 500 passes. For example, text measuring 700 wide loses three characters
			// per pass until it fits.
			for (int i = 0; tf_chat.TextWidth > 580 && i < 500; i++)
			{
				string plainText = tf_chat.PlainText;
				displayText = plainText.Substring(0, plainText.Length - 3);
				tf_chat.Text = tf_chat.Text.Replace(plainText, displayText);
				truncated = true;
			}

			// The ellipsis is added after trimming, so the final text can come out slightly wider
			// than 580.
			displayText = LocalizationManager.ApplyFontAsLengthEncode(displayText + (truncated ? ellipsis : ""));
			displayText = displayText.Replace("face='LatinTitle'", "face='LatinRegular'");
			senderName = LocalizationManager.ApplyFontAsLengthEncode(
				string.Format("<Font color='#{0}'> {1}: </Font>", 0xA1C0FEu.ToString("X6"), senderName));

			tf_chat.Text = displayText;
			tf_username.Text = senderName;
			// The chat text is right-aligned, so its visible left edge is at X + (Width -
			// TextWidth). With X 1224, Width 650 and TextWidth 300, that edge is at 1574, and the
			// username box goes at 1574 - 200 - 5 = 1369.
			tf_username.X = tf_chat.X + (tf_chat.Width - tf_chat.TextWidth) - tf_username.Width - 5;

			// The 150 extra pixels leave room for the icon and margins around the two texts.
			mc_chatFrame.Width = tf_chat.TextWidth + tf_username.TextWidth + 150;
			mc_chatFrame.Alpha = 0;
			mc_content.Alpha = 0;
			mc_content.Visible = true;

			// The earlier content tween is killed so that a new message restarts the fade instead
			// of fighting a fade already running.
			if (tween_chat != null)
				tween_chat.Kill();
			tween_chat = null;

			// One repeat with yoyo fades the banner in, holds it for the repeat delay, then fades
			// it back out. The frame gets a matching tween.
			tween_chat = TweenMax.To(mc_content, 1500, new { repeatDelay = 1500, Alpha = 1, Repeat = 1, UseYoyo = true }, int.MinValue, null);
			TweenMax.To(mc_chatFrame, 1500, new { repeatDelay = 1500, Alpha = 1, Repeat = 1, UseYoyo = true }, int.MinValue, null);
		}

		private void TouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Outside a tutorial the icon always opens chat. During a tutorial it opens chat only
			// when the Adventure menu is on top of the stack.
			if (!Root.GetBridge<TutorialBridge>().IsTutorialRunning)
			{
				Root.MenuStack.Push(typeof(Menus.Chat.Chat), null);
				return;
			}

			if (Root.MenuStack.Top is Menus.SOLO.Adventure.Adventure)
				Root.MenuStack.Push(typeof(Menus.Chat.Chat), null);
		}

		private void DebugChangedHandler(EventDispatcher sender, Event e)
		{
			Alpha = RootManager.VideoCaptureDisplay ? 0 : 1;
		}

		/// <summary>
		/// If anchorToViewport is true, the control is anchored to the top edge with the padding as
		/// offset. Otherwise any anchor is cleared and the padding is used as a plain Y coordinate.
		/// </summary>
		public void SetPosition(bool anchorToViewport = false, float padding = 110)
		{
			if (anchorToViewport)
			{
				Anchor(Control.VAnchorType.Top, padding);
				return;
			}

			VAnchor = Control.VAnchorType.None;
			Y = padding;
		}
	}
}
