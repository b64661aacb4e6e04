/*
 * Draws one inbox row from a message value object: a background, a selection overlay and side
 * frame, a sender portrait, title, subtitle and expiry texts, and a "new" badge. The constructor
 * builds and positions every child once, and assigning ItemVO pushes the message's fields into
 * those children through RefreshDisplay. IsSelected switches the highlight and mouse input
 * together. The IFastAccess members and ResolveFastAccessToken let engine code read and write the
 * listed fields and properties by integer token; they share the static token map with base-class
 * lookups through a level counter.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Menus.Inbox.Controls
{
	/// <summary>
	/// Children are added in construction order, so later ones draw on top: the background is
	/// lowest and the news badge is highest.
	/// </summary>
	class InboxMessageItem : Sprite, Ixtarex.Aspects.IFastAccess
	{
		UserInterface.Components.BitmapBase mc_background;

		UserInterface.Components.BitmapBase mc_selected;

		Sprite mc_portraitHolder;

		UserInterface.Components.BitmapBase mc_portrait;

		Sprite mc_frame;

		UserInterface.Components.TextBase tf_expire;

		UserInterface.Components.TextBase tf_title;

		UserInterface.Components.TextBase tf_subTitle;

		UserInterface.Components.TextBase tf_date;

		UserInterface.Controls.CommonMisc.NewsIcon newsIcon;

		/// <summary>
		/// Backing field for ItemVO; stays null until ItemVO is assigned or fast-access token 1
		/// writes it.
		/// </summary>
		UserInterface.Bridges.Inbox.VO.MessageVO _itemVO;

		/// <summary>
		/// Maps each (type, member) key to a local token from 1 to 14; filled lazily on the first
		/// ResolveFastAccessToken call.
		/// </summary>
		static System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, System.Int32> __FastAccessMap;

		public UserInterface.Bridges.Inbox.VO.MessageVO ItemVO
		{
			get
			{
				return _itemVO;
			}
			// The value must not be null, because RefreshDisplay reads its members straight away.
			set
			{
				_itemVO = value;
				RefreshDisplay();
			}
		}

		/// <summary>
		/// The getter reports the overlay's visibility, so it only reflects state set through this
		/// setter.
		/// </summary>
		public bool IsSelected
		{
			get
			{
				return mc_selected.Visible;
			}

			set
			{
				// A selected row stops taking mouse input, so clicking it again has no effect
				// until it is deselected.
				this.MouseEnabled = !value;
				mc_selected.Visible = value;
				mc_frame.Visible = value;
			}
		}

		/// <summary>
		/// Fixed in the constructor to the background's bounds; the private setter is reached from
		/// outside only through fast-access token 14.
		/// </summary>
		public Rectangle BoundsRect
		{
			get;
			private set;
		}

		public InboxMessageItem()
		{
			{
				this.mc_background = new global::UserInterface.Components.BitmapBase(global::UserInterface.Assets.menuInbox.inbox_frame03);
				this.mc_background.Name = "mc_background";
				this.mc_background.MouseChildren = false;
				this.mc_background.MouseEnabled = false;
				this.AddChild(this.mc_background);
			}

			{
				this.mc_selected = new global::UserInterface.Components.BitmapBase(global::UserInterface.Assets.menuInbox.inbox_frame04);
				this.mc_selected.Name = "mc_selected";
				this.mc_selected.MouseChildren = false;
				this.mc_selected.MouseEnabled = false;
				this.AddChild(this.mc_selected);
			}

			{
				this.mc_portraitHolder = new Sprite();
				this.mc_portraitHolder.Name = "mc_portraitHolder";
				this.mc_portraitHolder.MouseChildren = false;
				this.mc_portraitHolder.MouseEnabled = false;
				this.mc_portraitHolder.X = 4;
				this.mc_portraitHolder.Y = 4;
				this.AddChild(this.mc_portraitHolder);
			}

			{
				this.mc_portrait = new global::UserInterface.Components.BitmapBase(global::UserInterface.Assets.menuInbox.inbox_icon_ixtarex);
				this.mc_portrait.Name = "mc_portrait";
				this.mc_portraitHolder.AddChild(this.mc_portrait);
			}

			{
				this.mc_frame = new Sprite();
				this.mc_frame.Name = "mc_frame";
				this.mc_frame.MouseChildren = false;
				this.mc_frame.MouseEnabled = false;
				this.mc_frame.X = -35;
				this.mc_frame.Y = -24;
				this.mc_frame.AddChild(new global::UserInterface.Components.BitmapBase(global::UserInterface.Assets.menuInbox.inbox_sideFrame_selected02));
				this.AddChild(this.mc_frame);
			}

			{
				this.tf_title = new global::UserInterface.Components.TextBase();
				this.tf_title.Name = "tf_title";
				this.tf_title.X = 163;
				// Title and subtitle are centred vertically around the background's middle, 20
				// above and 20 below; with a background 100 high they sit at Y 30 and Y 70.
				this.tf_title.Y = this.mc_background.Height * 0.5f - 20;
				this.tf_title.Width = 600;
				this.tf_title.FontName = "BebasNeue";
				this.tf_title.FontSize = 50;
				this.tf_title.TextColor = 15396086u;
				this.tf_title.UseDefaultShadow = false;
				this.tf_title.IsUpperCase = true;
				this.tf_title.Align = global::Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left;
				this.AddChild(this.tf_title);
			}

			{
				this.tf_subTitle = new global::UserInterface.Components.TextBase();
				this.tf_subTitle.Name = "tf_subTitle";
				this.tf_subTitle.X = 163;
				this.tf_subTitle.Y = this.mc_background.Height * 0.5f + 20;
				this.tf_subTitle.Width = 600;
				this.tf_subTitle.FontName = "Roboto";
				this.tf_subTitle.FontSize = 30;
				this.tf_subTitle.TextColor = 10600446u;
				this.tf_subTitle.UseDefaultShadow = false;
				this.tf_subTitle.IsUpperCase = false;
				this.tf_subTitle.Align = global::Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left;
				this.AddChild(this.tf_subTitle);
			}

			{
				this.tf_date = new global::UserInterface.Components.TextBase();
				this.tf_date.Name = "tf_date";
				this.tf_date.X = 725;
				this.tf_date.Y = 32;
				this.tf_date.Width = 200;
				this.tf_date.FontName = "Roboto";
				this.tf_date.FontSize = 30;
				this.tf_date.TextColor = 10600446u;
				this.tf_date.UseDefaultShadow = false;
				this.tf_date.IsUpperCase = false;
				this.tf_date.Align = global::Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Right;
			}

			{
				this.tf_expire = new global::UserInterface.Components.TextBase();
				this.tf_expire.Name = "tf_expire";
				this.tf_expire.X = 625;
				this.tf_expire.Y = 74;
				this.tf_expire.Width = 300;
				this.tf_expire.FontName = "Roboto";
				this.tf_expire.FontSize = 30;
				this.tf_expire.TextColor = 16140874u;
				this.tf_expire.UseDefaultShadow = false;
				this.tf_expire.IsUpperCase = false;
				// Alignment is chosen once here: Left when the current language code equals the
				// Arabic Modern Standard code, otherwise Right. A later language change does not
				// realign an existing row.
				this.tf_expire.Align = (global::UserInterface.Managers.LocalizationManager.CurrentLanguage.LanguageCode == global::Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode) ? global::Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left : global::Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Right;
				this.AddChild(this.tf_expire);
			}

			{
				this.newsIcon = new global::UserInterface.Controls.CommonMisc.NewsIcon(global::UserInterface.Controls.CommonMisc.NewsIconType.New);
				this.newsIcon.Name = "newsIcon";
				// Placed at the background's right edge, so the badge sits just past the row's
				// visible width.
				this.newsIcon.X = this.mc_background.Width;
				this.newsIcon.Visible = false;
				this.AddChild(this.newsIcon);
			}

			// Measured from the background alone, so the offset side frame and the badge do not
			// widen the row's hit area or reported bounds.
			BoundsRect = this.HitRect = this.mc_background.GetBounds(this);
		}

		/// <summary>
		/// Returns the cached rectangle instead of measuring children, so layout code sees the
		/// background size whatever overlays are shown.
		/// </summary>
		public override Rectangle UpdateLocalBounds()
		{
			return BoundsRect;
		}

		/// <summary>
		/// Recomputes every text and icon from _itemVO. The expiry text is only as fresh as the
		/// last call, because nothing here re-runs it as server time advances.
		/// </summary>
		public void RefreshDisplay()
		{

			tf_title.Text = _itemVO.Title;

			DateTime worldTime = Game.WorldExtensions.GetWorldServerTime(Ixtarex.Engine.GameApplication.Instance.World);
			// Remaining time is expiration minus current server time. For an expiry two hours
			// ahead this gives 7,200,000 ms, and it turns negative once the message has expired.
			TimeSpan calcTime = _itemVO.ExpirationOfMessage.Subtract(worldTime);

			// The milliseconds are narrowed to float before the engine Time value is built.
			Ixtarex.Engine.Time t = Ixtarex.Engine.Time.FromMilliseconds((float)calcTime.TotalMilliseconds);
			tf_expire.Text = UserInterface.Utilities.TextUtilities.FormatTime(t, true);

			tf_subTitle.Text = _itemVO.SubTitle;
			tf_date.Text = _itemVO.DateOfMessage;

			// The badge shows only for an unclaimed message that carries at least one reward.
			// Otherwise its animation is released as well as hidden.
			if (_itemVO.Rewards != null && _itemVO.Rewards.Count > 0 && !_itemVO.IsClaimed)
			{
				newsIcon.Visible = true;
				newsIcon.PlayAnimation();
			}
			else
			{
				newsIcon.Visible = false;
				newsIcon.ReleaseAnimation();
			}

			// Only the first reward is checked, and an energy reward takes priority over the
			// sender test, so an energy reward sent by "Shop" still shows the energy icon.
			if (_itemVO.Rewards != null && _itemVO.Rewards.Count > 0 && _itemVO.Rewards[0].Type == UserInterface.Bridges.PlayerProfile.VO.RewardType.Energy)
			{
				mc_portrait.Img = UserInterface.Assets.menuInbox.inbox_icon_energy;
			}
			else if (_itemVO.Sender == "Shop")
			{
				mc_portrait.Img = UserInterface.Assets.menuInbox.inbox_icon_shop;
			}
			else
			{
				mc_portrait.Img = UserInterface.Assets.menuInbox.inbox_icon_ixtarex;
			}
		}

		/// <summary>
		/// A non-zero level means the token belongs to an ancestor class, so the call is forwarded
		/// to the base with the level reduced by one. Level 0 is handled by the switch below.
		/// </summary>
		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level != 0)
			{
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
			}
			else
			{
switch(token)
{
case 1:
	// Token 1 writes the backing field without refreshing the display, unlike token 12.
	this._itemVO = (global::UserInterface.Bridges.Inbox.VO.MessageVO)value;
	break;
case 2:
	this.mc_background = (global::UserInterface.Components.BitmapBase)value;
	break;
case 3:
	this.mc_selected = (global::UserInterface.Components.BitmapBase)value;
	break;
case 4:
	this.mc_portraitHolder = (global::Ixtarex.Engine.UI.Flash.Display.Sprite)value;
	break;
case 5:
	this.mc_portrait = (global::UserInterface.Components.BitmapBase)value;
	break;
case 6:
	this.mc_frame = (global::Ixtarex.Engine.UI.Flash.Display.Sprite)value;
	break;
case 7:
	this.tf_expire = (global::UserInterface.Components.TextBase)value;
	break;
case 8:
	this.tf_title = (global::UserInterface.Components.TextBase)value;
	break;
case 9:
	this.tf_subTitle = (global::UserInterface.Components.TextBase)value;
	break;
case 10:
	this.tf_date = (global::UserInterface.Components.TextBase)value;
	break;
case 11:
	this.newsIcon = (global::UserInterface.Controls.CommonMisc.NewsIcon)value;
	break;
case 12:
	// Goes through the property setter, so the row is redrawn and the value must not be null.
	this.ItemVO = (global::UserInterface.Bridges.Inbox.VO.MessageVO)value;
	break;
case 13:
	// Uses the property, so the overlay, the frame and mouse input all change together.
	this.IsSelected = (bool)value;
	break;
case 14:
	this.BoundsRect = (global::Ixtarex.Engine.UI.Flash.Geom.Rectangle)value;
	break;
// Tokens outside 1 to 14 at this level throw rather than being ignored.
default:
	throw new global::Ixtarex.Aspects.FastAccessException(token);
}
			}
		}

		/// <summary>
		/// Mirrors SetFastValue: the same token numbers and the same level forwarding. Token 13
		/// returns a boxed bool.
		/// </summary>
		object Ixtarex.Aspects.IFastAccess.GetFastValue(int token, int level)
		{
			if (level != 0)
			{
				return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
			}
			else
			{
switch(token)
{
case 1:
	return this._itemVO;
case 2:
	return this.mc_background;
case 3:
	return this.mc_selected;
case 4:
	return this.mc_portraitHolder;
case 5:
	return this.mc_portrait;
case 6:
	return this.mc_frame;
case 7:
	return this.tf_expire;
case 8:
	return this.tf_title;
case 9:
	return this.tf_subTitle;
case 10:
	return this.tf_date;
case 11:
	return this.newsIcon;
case 12:
	return this.ItemVO;
case 13:
	return this.IsSelected;
case 14:
	return this.BoundsRect;
default:
	throw new global::Ixtarex.Aspects.FastAccessException(token);
}
			}
		}

		/// <summary>
		/// Synchronized, so concurrent first calls cannot both build the map.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		protected static int ResolveFastAccessToken(global::Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
		{
			// Capacity 14 matches the number of entries, one per accessible member.
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, System.Int32>(14)
				{
					{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inbox.Controls.InboxMessageItem", "_itemVO"), 1},
					{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inbox.Controls.InboxMessageItem", "mc_background"), 2},
					{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inbox.Controls.InboxMessageItem", "mc_selected"), 3},
					{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inbox.Controls.InboxMessageItem", "mc_portraitHolder"), 4},
					{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inbox.Controls.InboxMessageItem", "mc_portrait"), 5},
					{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inbox.Controls.InboxMessageItem", "mc_frame"), 6},
					{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inbox.Controls.InboxMessageItem", "tf_expire"), 7},
					{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inbox.Controls.InboxMessageItem", "tf_title"), 8},
					{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inbox.Controls.InboxMessageItem", "tf_subTitle"), 9},
					{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inbox.Controls.InboxMessageItem", "tf_date"), 10},
					{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inbox.Controls.InboxMessageItem", "newsIcon"), 11},
					{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inbox.Controls.InboxMessageItem", "ItemVO"), 12},
					{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inbox.Controls.InboxMessageItem", "IsSelected"), 13},
					{new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inbox.Controls.InboxMessageItem", "BoundsRect"), 14},
				};
			}

			int token;

			if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
			{
				// A key not found here is resolved by Sprite's lookup with the level raised by
				// one, so each step toward the base adds one level.
				token = global::Ixtarex.Engine.UI.Flash.Display.Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
			}
			else
			{
				// The level is packed into the bits above bit 24. For "tf_title" at level 0 this
				// gives 8, and at level 1 it gives 8 | 16777216 = 16777224.
				token |= (level << 24);
			}

			return token;
		}
	}
}
