/*
 * Builds one row of a MOBA lobby friend list: a nine-slice frame holding a portrait, a league
 * icon, name, level and score texts, a separator, an invite button and a dimming overlay.
 * Assigning FriendVO fills the texts and images, then places the separator and score after the
 * level text's measured width. Assigning IsAvailable switches between showing the invite button
 * and showing the overlay. Touches on the invite button are re-sent as this item's tap, and the
 * item's capture handler stops non-END taps. The remaining members map member names to integer
 * tokens and read or write members by token, handing other levels to ButtonBase.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.Social.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.MOBA.Controls
{
	public class MobaLobbyPlayerItem : ButtonBase, IFastAccess
	{
		/// <summary>
		/// Token 1 writes this field directly, which skips the display refresh that the FriendVO
		/// setter performs.
		/// </summary>
		private FriendVO _friendVO;

		private bool _isAvailable;

		protected SimpleButton btn_invite;

		protected Sprite mc_darkOverlay;

		protected ImageLoaderBase mc_mobaLeagueIcon;

		protected ImageLoaderBase mc_playerAvatar;

		protected TextBase tf_playerName;

		protected TextBase tf_playerLevel;

		protected TextBase tf_mobaScore;

		protected AssetBase mc_separator;

		protected NineSliceBase mc_background;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public FriendVO FriendVO
		{
			get
			{
				return this._friendVO;
			}
			set
			{
				this._friendVO = value;
				// Refreshes on every assignment, even of the same object; a null leaves the
				// previous portrait, texts and positions in place because RefreshPlayerDisplay
				// does nothing then.
				this.RefreshPlayerDisplay();
			}
		}

		/// <summary>
		/// Drives two mutually exclusive visuals: true shows the invite button and hides the
		/// overlay, false does the reverse.
		/// </summary>
		public bool IsAvailable
		{
			get
			{
				return this._isAvailable;
			}
			set
			{
				this._isAvailable = value;
				this.RefreshAvailableDisplay();
			}
		}

		/// <summary>
		/// UpdateLocalBounds returns this value; the constructor sets it to the background frame's
		/// bounds.
		/// </summary>
		public Rectangle HitBounds { get; set; }

		/// <summary>
		/// Children are added back to front: the overlay comes after the avatar and texts so it
		/// dims them, and the invite button comes after the overlay so it stays above it.
		/// </summary>
		public MobaLobbyPlayerItem()
		{
			this.mc_background = new NineSliceBase(menuMoba.moba_partyRoom_friendFrame, 650f, 125f, 2f);
			this.mc_background.Name = "mc_background";
			base.AddChild(this.mc_background);
			this.mc_separator = new AssetBase(Assets.menuHeroInventory.infos_separator02);
			this.mc_separator.Name = "mc_separator";
			this.mc_separator.ScaleY = 0.38f;
			this.mc_separator.X = 375f;
			this.mc_separator.Y = 70f;
			base.AddChild(this.mc_separator);
			this.tf_playerLevel = new TextBase();
			this.tf_playerLevel.Name = "tf_playerLevel";
			this.tf_playerLevel.X = 281f;
			this.tf_playerLevel.Y = 85f;
			this.tf_playerLevel.Width = 300f;
			this.tf_playerLevel.FontName = "BebasNeue";
			this.tf_playerLevel.FontSize = 30;
			this.tf_playerLevel.TextColor = 10600446u;
			// Arabic right-aligns the level text. The separator position below is measured from
			// the visible right edge of the text.
			this.tf_playerLevel.Align = ((LocalizationManager.CurrentLanguage == LanguageInfo.ArabicModernStandard) ? TextFormatAlign.Right : TextFormatAlign.Left);
			base.AddChild(this.tf_playerLevel);
			this.tf_playerName = new TextBase();
			this.tf_playerName.Name = "tf_playerName";
			this.tf_playerName.X = 280f;
			this.tf_playerName.Y = 45f;
			this.tf_playerName.Width = 300f;
			this.tf_playerName.FontName = "BebasNeue";
			this.tf_playerName.FontSize = 50;
			this.tf_playerName.TextColor = 15396086u;
			this.tf_playerName.Align = TextFormatAlign.Left;
			base.AddChild(this.tf_playerName);
			this.tf_mobaScore = new TextBase();
			this.tf_mobaScore.Name = "tf_mobaScore";
			this.tf_mobaScore.X = 390f;
			this.tf_mobaScore.Y = 85f;
			this.tf_mobaScore.Width = 300f;
			this.tf_mobaScore.FontName = "BebasNeue";
			this.tf_mobaScore.FontSize = 30;
			this.tf_mobaScore.TextColor = 16752472u;
			this.tf_mobaScore.Align = TextFormatAlign.Left;
			base.AddChild(this.tf_mobaScore);
			this.mc_mobaLeagueIcon = new ImageLoaderBase();
			this.mc_mobaLeagueIcon.Name = "mc_mobaLeagueIcon";
			this.mc_mobaLeagueIcon.MouseChildren = false;
			this.mc_mobaLeagueIcon.MouseEnabled = false;
			this.mc_mobaLeagueIcon.ScaleX = 0.43f;
			this.mc_mobaLeagueIcon.ScaleY = 0.43f;
			this.mc_mobaLeagueIcon.X = 140f;
			this.mc_mobaLeagueIcon.Y = 10f;
			base.AddChild(this.mc_mobaLeagueIcon);
			this.mc_playerAvatar = new ImageLoaderBase(118f, 117.5f);
			this.mc_playerAvatar.Name = "mc_playerAvatar";
			this.mc_playerAvatar.X = 4f;
			this.mc_playerAvatar.Y = 4f;
			this.mc_playerAvatar.Graphics.Clear();
			base.AddChild(this.mc_playerAvatar);
			// The overlay uses the background's bounds measured in this item's space, so it
			// matches the frame; it stays hidden until IsAvailable is set false.
			this.mc_darkOverlay = Draw.DrawRectangle(this.mc_background.GetBounds(this), 1842996u, null);
			this.mc_darkOverlay.Name = "mc_darkOverlay";
			this.mc_darkOverlay.Alpha = 0.6f;
			this.mc_darkOverlay.Visible = false;
			base.AddChild(this.mc_darkOverlay);
			this.btn_invite = new SimpleButton(menuMoba.moba_partyRoom_friendFrame_button);
			this.btn_invite.Name = "btn_available";
			this.btn_invite.ScaleX = 0.9f;
			this.btn_invite.ScaleY = 0.9f;
			this.btn_invite.X = 547f;
			this.btn_invite.Y = 20f;
			base.AddChild(this.btn_invite);
			base.HitRect = this.mc_content.HitRect;
			// Captured once here, so later changes to the background's size are not picked up
			// unless HitBounds is reassigned.
			this.HitBounds = this.mc_background.GetBounds(this);
			base.MouseChildren = true;
		}

		protected override void Init()
		{
			base.Init();
			// The handlers attached here are detached in Destroy by delegates to the same instance
			// methods, which compare equal; each Init needs a matching Destroy, or the handlers
			// run twice.
			this.btn_invite.TouchEnd += new TouchEventHandler(this.InviteTouchEndHandler);
			base.CaptureTouchTap += new TouchEventHandler(this.TouchTapHandler);
		}

		protected override void Destroy()
		{
			base.Destroy();
			this.btn_invite.TouchEnd -= new TouchEventHandler(this.InviteTouchEndHandler);
			base.CaptureTouchTap -= new TouchEventHandler(this.TouchTapHandler);
		}

		private void InviteTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Re-sends the invite button's touch end as a tap from this item, so the item's own
			// listeners handle the invite.
			base.DispatchTouchTap(touchEvent);
		}

		protected override void TouchTapHandler(object sender, TouchEventArgs touchEvent)
		{
			// Only END touches pass through; any other touch type is stopped here, so later
			// listeners never see it.
			if (touchEvent.Type != TouchEventArgs.TouchType.END)
			{
				touchEvent.StopImmediatePropaggation();
			}
		}

		public override Rectangle UpdateLocalBounds()
		{
			return this.HitBounds;
		}

		private void RefreshPlayerDisplay()
		{
			if (this._friendVO != null)
			{
				this.mc_playerAvatar.ImagePath = this._friendVO.Portrait;
				this.tf_playerName.Text = this._friendVO.Name;
				this.tf_playerLevel.Text = string.Format("{0} <Font face='LatinTitle'>{1}</font>", LocalizationManager.FromStringID("menu.common_level_lower"), this._friendVO.Level);
				// The level text's alignment is fixed in the constructor, so this branch depends
				// on the language that was active when the item was built.
				bool levelRightAligned = this.tf_playerLevel.Align == TextFormatAlign.Right;
				if (levelRightAligned)
				{
					// Recomputed from the constant 281 each time, so repeated refreshes don't
					// drift. Example: Width 300 and TextWidth 120 give X = 101, which puts the
					// text's right end at 401 = 281 + 120.
					this.tf_playerLevel.X = 281f - this.tf_playerLevel.Width + this.tf_playerLevel.TextWidth;
				}
				// Both branches land just past the visible text. With the numbers above,
				// right-aligned gives 101 + 300 + 11 = 412, and left-aligned gives 281 + 120 + 11
				// = 412.
				this.mc_separator.X = (levelRightAligned ? this.tf_playerLevel.X + this.tf_playerLevel.Width : this.tf_playerLevel.X + this.tf_playerLevel.TextWidth) + 11f;
				this.mc_mobaLeagueIcon.ImagePath = this._friendVO.MobaLeagueImagePath;
				this.tf_mobaScore.Text = string.Format("<Font face='LatinTitle'>{0}</Font>", this._friendVO.MobaScore.ToString());
				// Starts 15 past the separator (427 in the example), so the separator must be
				// positioned first.
				this.tf_mobaScore.X = this.mc_separator.X + 15f;
			}
		}

		private void RefreshAvailableDisplay()
		{
			this.btn_invite.Visible = this._isAvailable;
			this.mc_darkOverlay.Visible = !this._isAvailable;
		}

		/// <summary>
		/// Synchronized locks on the type for this static method, so the map is built once even
		/// under concurrent first calls. A found key returns its token with the level in the top
		/// byte: tf_playerName at level 2 gives 7 | (2 &lt;&lt; 24) = 33554439. A missing key is
		/// passed to ButtonBase.brv with level + 1.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int aro(FastTokenKey fastTokenKey, int level)
		{
			if (MobaLobbyPlayerItem.__FastAccessMap == null)
			{
				// Fourteen names mapped to tokens 1 to 14, matching the switch cases in
				// SetFastValue and GetFastValue; adding a member means updating all three.
				MobaLobbyPlayerItem.__FastAccessMap = new Dictionary<FastTokenKey, int>(14)
				{

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.Controls.MobaLobbyPlayerItem", "_friendVO"),
						1
					},

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.Controls.MobaLobbyPlayerItem", "_isAvailable"),
						2
					},

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.Controls.MobaLobbyPlayerItem", "btn_invite"),
						3
					},

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.Controls.MobaLobbyPlayerItem", "mc_darkOverlay"),
						4
					},

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.Controls.MobaLobbyPlayerItem", "mc_mobaLeagueIcon"),
						5
					},

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.Controls.MobaLobbyPlayerItem", "mc_playerAvatar"),
						6
					},

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.Controls.MobaLobbyPlayerItem", "tf_playerName"),
						7
					},

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.Controls.MobaLobbyPlayerItem", "tf_playerLevel"),
						8
					},

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.Controls.MobaLobbyPlayerItem", "tf_mobaScore"),
						9
					},

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.Controls.MobaLobbyPlayerItem", "mc_separator"),
						10
					},

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.Controls.MobaLobbyPlayerItem", "mc_background"),
						11
					},

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.Controls.MobaLobbyPlayerItem", "FriendVO"),
						12
					},

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.Controls.MobaLobbyPlayerItem", "IsAvailable"),
						13
					},

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.Controls.MobaLobbyPlayerItem", "HitBounds"),
						14
					}
				};
			}
			int result;
			if (!MobaLobbyPlayerItem.__FastAccessMap.TryGetValue(fastTokenKey, out result))
			{
				result = ButtonBase.brv(fastTokenKey, level + 1);
			}
			else
			{
				result |= level << 24;
			}
			return result;
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// A nonzero level addresses a base-class member, so the call goes to the base with the
			// level reduced by one.
			if (level != 0)
			{
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
				return;
			}
			int num = token;
			switch (num)
			{
			// Tokens 1 to 11 write fields directly with no redraw, while 12 and 13 go through the
			// properties and redraw. A value of the wrong type fails the cast, and null for a bool
			// token fails unboxing.
			case 1:
				this._friendVO = (FriendVO)value;
				return;
			case 2:
				this._isAvailable = ((bool)value);
				return;
			case 3:
				this.btn_invite = (SimpleButton)value;
				return;
			case 4:
				this.mc_darkOverlay = (Sprite)value;
				return;
			case 5:
				this.mc_mobaLeagueIcon = (ImageLoaderBase)value;
				return;
			case 6:
				this.mc_playerAvatar = (ImageLoaderBase)value;
				return;
			case 7:
				this.tf_playerName = (TextBase)value;
				return;
			case 8:
				this.tf_playerLevel = (TextBase)value;
				return;
			case 9:
				this.tf_mobaScore = (TextBase)value;
				return;
			case 10:
				this.mc_separator = (AssetBase)value;
				return;
			case 11:
				this.mc_background = (NineSliceBase)value;
				return;
			case 12:
				this.FriendVO = (FriendVO)value;
				return;
			case 13:
				this.IsAvailable = ((bool)value);
				return;
			case 14:
				this.HitBounds = (Rectangle)value;
				return;
			default:
				// Unknown tokens at level 0 throw instead of falling back to the base.
				throw new FastAccessException(token);
			}
		}

		object IFastAccess.GetFastValue(int token, int level)
		{
			object result;
			// Mirrors SetFastValue: a nonzero level goes to the base, and level 0 reads by the
			// same token numbers, with bool values returned boxed.
			if (level != 0)
			{
				result = base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
			}
			else
			{
				int num = token;
				switch (num)
				{
				case 1:
					result = this._friendVO;
					return result;
				case 2:
					result = this._isAvailable;
					return result;
				case 3:
					result = this.btn_invite;
					return result;
				case 4:
					result = this.mc_darkOverlay;
					return result;
				case 5:
					result = this.mc_mobaLeagueIcon;
					return result;
				case 6:
					result = this.mc_playerAvatar;
					return result;
				case 7:
					result = this.tf_playerName;
					return result;
				case 8:
					result = this.tf_playerLevel;
					return result;
				case 9:
					result = this.tf_mobaScore;
					return result;
				case 10:
					result = this.mc_separator;
					return result;
				case 11:
					result = this.mc_background;
					return result;
				case 12:
					result = this.FriendVO;
					return result;
				case 13:
					result = this.IsAvailable;
					return result;
				case 14:
					result = this.HitBounds;
					return result;
				default:
					// Same unknown-token rule as the setter.
					throw new FastAccessException(token);
				}
			}
			return result;
		}
	}
}
