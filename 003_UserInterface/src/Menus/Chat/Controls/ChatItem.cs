/*
 * Represents one chat row as a display object. The constructor builds a fixed set of portrait,
 * highlight and text children. RefreshData loads the sender portrait from ItemVO, and
 * RefreshDisplay chooses which text fields are visible and what they say based on the message's
 * ChatType. Both refresh methods read ItemVO and do nothing while it is null, so it must be
 * assigned first. Layout bounds come from the fixed HitBounds rectangle, not from the measured
 * size of the children.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using System.Collections.Generic;
using UserInterface.Bridges.Chat.VO;
using UserInterface.Components;

namespace UserInterface.Menus.Chat.Controls
{
	public class ChatItem : Sprite
	{
		public ChatMessageVO ItemVO
		{
			get;
			set;
		}

		/// <summary>
		/// Shared by every row because it is static; it is read here at construction and again at
		/// the start of each RefreshDisplay, so a change reaches existing rows on their next
		/// refresh.
		/// </summary>
		public static int MessageWidth { get; set; } = 1040;

		/// <summary>
		/// Returned by UpdateLocalBounds, so the row reports this rectangle as its size even when
		/// wrapped message text extends past it.
		/// </summary>
		public Rectangle HitBounds
		{
			get;
			set;
		}

		private Sprite mc_portraitFrame;
		private AssetBase mc_portrait;
		private TextBase tf_userName;
		private TextBase tf_chatText;
		private TextBase tf_notice;
		private Sprite mc_itemNameBg;
		private TextBase tf_itemName;

		public ChatItem()
		{
			this.mc_portraitFrame = UserInterface.Utilities.Draw.DrawRectangle(0f, 0f, 92f, 92f, (uint)6651329, null);
			this.mc_portraitFrame.Name = "mc_portraitFrame";
			this.mc_portraitFrame.Y = 4f;
			base.AddChild(this.mc_portraitFrame);
			this.mc_portrait = new AssetBase();
			this.mc_portrait.Name = "mc_portrait";
			this.mc_portrait.X = 3f;
			this.mc_portrait.Y = 7f;
			base.AddChild(this.mc_portrait);
			// An 8x50 block with a 3-pixel strip at y 50, drawn into the same sprite; every branch
			// of RefreshDisplay hides it.
			this.mc_itemNameBg = UserInterface.Utilities.Draw.DrawRectangle(0f, 0f, 8f, 50f, 4478082u, null);
			UserInterface.Utilities.Draw.DrawRectangle(0f, 50f, 8f, 3f, 10600446u, this.mc_itemNameBg);
			this.mc_itemNameBg.Name = "mc_highlight";
			base.AddChild(this.mc_itemNameBg);
			this.tf_userName = new TextBase();
			this.tf_userName.Name = "tf_userName";
			this.tf_userName.FontName = "Roboto";
			this.tf_userName.FontSize = 30;
			this.tf_userName.TextColor = 6654687u;
			this.tf_userName.X = 114f;
			this.tf_userName.Width = 250f;
			this.tf_userName.Height = 100f;
			this.tf_userName.Align = TextFormatAlign.Left;
			this.tf_userName.VAlign = TextFormatVAlign.Center;
			base.AddChild(this.tf_userName);
			this.tf_chatText = new TextBase();
			this.tf_chatText.Name = "tf_chatText";
			this.tf_chatText.FontName = "Roboto";
			this.tf_chatText.FontSize = 30;
			this.tf_chatText.TextColor = 12700144u;
			this.tf_chatText.Width = (float)ChatItem.MessageWidth;
			this.tf_chatText.Height = 100f;
			this.tf_chatText.Align = TextFormatAlign.Left;
			this.tf_chatText.VAlign = TextFormatVAlign.Center;
			this.tf_chatText.Multiline = true;
			base.AddChild(this.tf_chatText);
			this.tf_notice = new TextBase();
			this.tf_notice.Name = "tf_notice";
			this.tf_notice.FontName = "Roboto";
			this.tf_notice.FontSize = 30;
			this.tf_notice.X = 114f;
			this.tf_notice.Width = 1600f;
			this.tf_notice.Height = 100f;
			this.tf_notice.Align = TextFormatAlign.Left;
			this.tf_notice.VAlign = TextFormatVAlign.Center;
			base.AddChild(this.tf_notice);
			this.tf_itemName = new TextBase();
			this.tf_itemName.Name = "tf_itemName";
			this.tf_itemName.FontName = "Roboto";
			this.tf_itemName.FontSize = 30;
			this.tf_itemName.Y = 25f;
			this.tf_itemName.Width = 512f;
			this.tf_itemName.Align = TextFormatAlign.Right;
			this.tf_itemName.AntiSpillType = AntiSpillType.Default;
			this.tf_itemName.Multiline = true;
			base.AddChild(this.tf_itemName);
			// Takes the portrait frame's bounds in this row's coordinate space, so the hit area
			// covers the frame rather than the text fields.
			base.HitRect = this.mc_portraitFrame.GetBounds(this);
			this.HitBounds = new Rectangle(0f, 0f, 1350f, 94f);
		}

		public void RefreshData()
		{
			if (this.ItemVO != null)
			{
				// A null or empty portrait name falls back to the neutral image; otherwise a value
				// such as "abc" loads "_loaded/heroPortraits/abc.png".
				if (string.IsNullOrEmpty(this.ItemVO.SenderPortrait))
				{
					this.mc_portrait.LoadBitmap("_loaded/heroPortraits/allytower_neutral.png");
				}
				else
				{
					this.mc_portrait.LoadBitmap($"_loaded/heroPortraits/{this.ItemVO.SenderPortrait}.png");
				}
				// Set after loading so the image fills 86x86 inside the 92x92 frame: it sits at x
				// 3 and y 7 against the frame's x 0 and y 4, leaving a 3-pixel border on each
				// side.
				this.mc_portrait.Width = 86f;
				this.mc_portrait.Height = 86f;
			}
		}

		public void RefreshDisplay(bool isDeveloper = false)
		{
			// Reapplied on every call so that changes to the static MessageWidth take effect.
			this.tf_chatText.Width = (float)ChatItem.MessageWidth;
			if (this.ItemVO != null)
			{
				switch (this.ItemVO.ChatType)
				{
				case ChatType.LootNotice:
				{
					// The name is cleared before its TextWidth is read on the next line, so text
					// left from an earlier message cannot push the notice to the right.
					this.tf_userName.Text = "";
					this.tf_chatText.X = this.tf_userName.X + this.tf_userName.TextWidth + 15f;
					// The localized sentence is wrapped in a cyan font tag. The element comes from
					// the part of ItemName after its first underscore, and the champion name from
					// the "champions.name_" key.
					this.tf_chatText.Text = "<font color='#76faff'>" + UserInterface.Managers.LocalizationManager.ParseStringID("menu.chat_summon_five_star", new Dictionary<string, object>
					{
						{
							"username",
							this.ItemVO.FormattedSenderName
						},
						{
							"element",
							this.GetElementFromChampionId(this.ItemVO.ItemName)
						},
						{
							"championname",
							UserInterface.Managers.LocalizationManager.FromStringID("champions.name_" + this.ItemVO.ItemName)
						}
					}) + "</font>";
					this.tf_notice.Visible = false;
					this.mc_itemNameBg.Visible = false;
					this.tf_itemName.Visible = false;
					this.tf_userName.Visible = true;
					this.tf_chatText.Visible = true;
					break;
				}
				// Same layout as LootNotice, using the promotion string key.
				case ChatType.ChampionPromote:
				{
					this.tf_userName.Text = "";
					this.tf_chatText.X = this.tf_userName.X + this.tf_userName.TextWidth + 15f;
					this.tf_chatText.Text = "<font color='#76faff'>" + UserInterface.Managers.LocalizationManager.ParseStringID("menu.chat_promote_six_star", new Dictionary<string, object>
					{
						{
							"username",
							this.ItemVO.FormattedSenderName
						},
						{
							"element",
							this.GetElementFromChampionId(this.ItemVO.ItemName)
						},
						{
							"championname",
							UserInterface.Managers.LocalizationManager.FromStringID("champions.name_" + this.ItemVO.ItemName)
						}
					}) + "</font>";
					this.tf_notice.Visible = false;
					this.mc_itemNameBg.Visible = false;
					this.tf_itemName.Visible = false;
					this.tf_userName.Visible = true;
					this.tf_chatText.Visible = true;
					break;
				}
				case ChatType.GearUpgrade:
				{
					this.tf_userName.Text = "";
					this.tf_chatText.X = this.tf_userName.X + this.tf_userName.TextWidth + 15f;
					// Unlike the champion notices, ItemName is passed as is rather than being
					// looked up as a localization key.
					this.tf_chatText.Text = "<font color='#76faff'>" + UserInterface.Managers.LocalizationManager.ParseStringID("menu.chat_upgrade_gear_level_fifteen", new Dictionary<string, object>
					{
						{
							"username",
							this.ItemVO.FormattedSenderName
						},
						{
							"itemname",
							this.ItemVO.ItemName
						}
					}) + "</font>";
					this.tf_notice.Visible = false;
					this.mc_itemNameBg.Visible = false;
					this.tf_itemName.Visible = false;
					this.tf_userName.Visible = true;
					this.tf_chatText.Visible = true;
					break;
				}
				case ChatType.SystemNotice:
				{
					// System notices and warnings show only tf_notice and differ only in colour;
					// the name and message fields are hidden.
					this.tf_notice.TextColor = 16106834u;
					this.tf_notice.Text = this.ItemVO.FormattedMessage;
					this.tf_notice.Visible = true;
					this.mc_itemNameBg.Visible = false;
					this.tf_itemName.Visible = false;
					this.tf_userName.Visible = false;
					this.tf_chatText.Visible = false;
					break;
				}
				case ChatType.Warning:
				{
					this.tf_notice.TextColor = 16762194u;
					this.tf_notice.Text = this.ItemVO.FormattedMessage;
					this.tf_notice.Visible = true;
					this.mc_itemNameBg.Visible = false;
					this.tf_itemName.Visible = false;
					this.tf_userName.Visible = false;
					this.tf_chatText.Visible = false;
					break;
				}
				case ChatType.RegularChat:
				default:
				{
					// Only types that reach this branch without being RegularChat get the "!!-"
					// marker. It is written back into the value object itself.
					if (isDeveloper && this.ItemVO.ChatType != ChatType.RegularChat)
					{
						this.ItemVO.FormattedMessage = "!!-" + this.ItemVO.FormattedMessage;
					}
					this.tf_userName.Text = $"{this.ItemVO.FormattedSenderName}:";
					// The message starts 15 pixels after the measured name. For example, a name
					// 120 wide gives 114 + 120 + 15 = 249.
					this.tf_chatText.X = this.tf_userName.X + this.tf_userName.TextWidth + 15f;
					this.tf_chatText.Text = this.ItemVO.FormattedMessage;
					this.tf_notice.Visible = false;
					this.mc_itemNameBg.Visible = false;
					this.tf_itemName.Visible = false;
					this.tf_userName.Visible = true;
					this.tf_chatText.Visible = true;
					break;
				}
				}
			}
		}

		/// <summary>
		/// Uses the fixed HitBounds rather than measuring the children.
		/// </summary>
		public override Rectangle UpdateLocalBounds()
		{
			return this.HitBounds;
		}

		public string GetElementFromChampionId(string championId)
		{
			// Returns the localized element for the second underscore-separated part, so "x_fire"
			// looks up "menu.common_element_fire". An id with no underscore makes array[1] throw
			// IndexOutOfRangeException.
			string[] array = championId.Split(new char[]
			{
				'_'
			});
			return UserInterface.Managers.LocalizationManager.FromStringID("menu.common_element_" + array[1]);
		}
	}
}
