/*
 * Builds a fixed layout in the constructor: a background frame, title, body text, a reward list
 * and two buttons that share the same spot. Assigning MessageVO fills these from the message
 * through RefreshDisplay. A null message blanks and hides everything. The go button shows only
 * when the message has a link, and the claim button switches between a grey inert state and an
 * orange pressable one. Reward portraits are filled through the list's ItemData event, so
 * RegisterListeners must be called for rewards to get their data, paired with UnregisterListeners.
 */
using System;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.Inbox.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.Rewards;

namespace UserInterface.Menus.Inbox.Controls
{
	/// <summary>
	/// Shows details of an individual message
	/// </summary>
	[Inject]
	internal class InboxMessageBody : Sprite
	{
		public MessageVO MessageVO
		{
			get { return _messageVO; }
			// Every assignment redraws, even when the same instance is set again.
			set
			{
				_messageVO = value;
				RefreshDisplay();
			}
		}

		public ButtonBase Btn_go
		{
			get { return btn_go; }
		}

		public SimpleButton Btn_claim
		{
			get { return btn_claim; }
		}

		[Inject] private MessageVO _messageVO = null;

		[Inject] private ScrollableListBase list_reward = null;
		[Inject] private TextBase tf_title = null;
		[Inject] private TextBase tf_bodyText = null;
		[Inject] private ButtonBase btn_go = null;
		[Inject] private SimpleButton btn_claim = null;

		public InboxMessageBody()
		{
			var mc_background = new BitmapBase(commonMisc.frame_background01)
								{
									MouseChildren = false,
									MouseEnabled = false,
									Name = "mc_background",
									Width = 951
								};
			this.AddChild(mc_background);

			tf_title = new TextBase
			{
				Name = "tf_title",
				Y = 40,
				Width = mc_background.Width,

				FontName = "BebasNeue",
				FontSize = 80,
				TextColor = 0x00EAECF6,
				UseDefaultShadow = false,
				IsUpperCase = true,
				Align = TextFormatAlign.Center,
				VAlign = TextFormatVAlign.Top
			};
			this.AddChild(tf_title);

			tf_bodyText = new TextBase
			{
				Name = "tf_bodyText",
				X = 40,
				Y = 140,
				Width = mc_background.Width - 80,
				Height = 250,
				Multiline = true,

				FontName = "Roboto",
				FontSize = 35,
				TextColor = 0x009698F4,
				UseDefaultShadow = false,
				IsUpperCase = false,
				VAlign = TextFormatVAlign.Top
			};
			this.AddChild(tf_bodyText);

			//Reward list

			var fullView = new Rectangle(0, 0, mc_background.Width - 40, 350);
			// Items are RewardPortrait controls laid out by the LTR_UTD strategy in one rectangle
			// used for both views, with no looping.
			list_reward = new ScrollableListBase(ListStrategies.LTR_UTD, typeof(RewardPortrait), fullView, fullView, indexIncrement: 1,
			                                     horizontalSpacing: 0, verticalSpacing: 30,
			                                     toNearestMultiplier: 0.1f, valueToValueMultiplier: 0.1f, throwMultiplier: 0.75f, elasticBoundsDistance: 20, looped: false);
			list_reward.Name = "list_reward";
			// The mask reaches 10 pixels past the list's 0 to width-minus-40 by 350 view on every
			// side, so portraits are not clipped at the edges.
			list_reward.AddMask(new Rectangle(-10, -10, mc_background.Width - 20, 350 + 20));
			list_reward.X = 24;
			list_reward.Y = 350;
			AddChild(list_reward);

			//Claim Button
			btn_claim = new SimpleButton(commonButton.btn_large_orange, isCentered: false, heightBoundRatio: .74f);
			btn_claim.Name = "btn_claim";
			// Centres the button on the background; RefreshDisplay later replaces X with fixed
			// values once a message has rewards.
			btn_claim.X = mc_background.Width * 0.5f - btn_claim.Width * 0.5f;
			btn_claim.Y = 635;
			btn_claim.Textfield.StringID = "menu.common_btn_claim";
			btn_claim.Textfield.FontSize = 60;

			btn_claim.SfxTouchEnd = "sfx_ui_button_claim_reward";

			AddChild(btn_claim);

			//Go Button
			btn_go = new SimpleButton(commonButton.btn_large);
			btn_go.Name = "btn_go";
			btn_go.ScaleX = 1.2f;
			btn_go.ScaleY = 1.2f;
			// Sits at the same Y as the claim button, so which one shows is decided in
			// RefreshDisplay.
			btn_go.X = mc_background.Width * 0.5f - btn_go.Width * 0.5f;
			btn_go.Y = 635;
			btn_go.Textfield.Text = "GO!";

			AddChild(btn_go);
		}


		public void RegisterListeners()
		{
			list_reward.ItemData += RewardItemDataHandler;
		}

		public void UnregisterListeners()
		{
			list_reward.ItemData -= RewardItemDataHandler;
		}

		private void RewardItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var rewardControl = e.DisplayItem as RewardPortrait;
			// The index is only valid because RefreshDisplay set ItemCount to Rewards.Count for
			// the current message.
			rewardControl.RewardVO = MessageVO.Rewards[e.ItemIndex];
			rewardControl.Show();
		}

		private void RefreshDisplay()
		{
			if (MessageVO == null)
			{
				tf_title.Text = "";
				tf_bodyText.Text = "";
				list_reward.ItemCount = 0;

				btn_claim.Visible = false;
				btn_go.Visible = false;

				return;
			}

			tf_title.StringID = MessageVO.Title;
			tf_bodyText.StringID = MessageVO.Body;

			// Reads the backing field, which holds the same value as MessageVO.
			btn_go.Visible = _messageVO.HasLink;

			if (MessageVO.Rewards == null || MessageVO.Rewards.Count == 0)
			{
				list_reward.ItemCount = 0;
				btn_claim.Visible = false;
			}
			else
			{
				list_reward.ItemCount = MessageVO.Rewards.Count;

				// Shifts the list left by 108 pixels per extra reward, giving 375 for one reward
				// and 51 for four; with five, 375 minus 432 is negative, so it is clamped to 20.
				list_reward.X = Math.Max(20, 375 - (list_reward.ItemCount - 1) * (135 * 0.8f));

				btn_claim.Visible = true;
				if (MessageVO.IsClaimed)
				{
					// A claimed reward gets a grey background and fixed X, and input is turned off
					// so it cannot be pressed again.
					btn_claim.AddBackground(commonButton.btn_large_grey);
					btn_claim.Textfield.StringID = "menu.calendar_claimed";
					btn_claim.X = 239;
					btn_claim.MouseEnabled = false;
                    btn_claim.MouseChildren = false;
				}
				else
				{
					// Clears any filters, restores the orange look and re-enables input, resetting
					// X and the text Y that the claimed state may have changed.
					btn_claim.Filters = new Filter[] { };
					btn_claim.AddBackground(commonButton.btn_large_orange);
					btn_claim.Textfield.StringID = "menu.common_btn_claim";
					btn_claim.X = 208;
					btn_claim.Textfield.Y = 65;
					btn_claim.MouseEnabled = true;
					btn_claim.MouseChildren = true;
				}
			}
		}
	}
}
