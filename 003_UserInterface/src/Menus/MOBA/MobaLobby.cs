/*
 * Builds and drives the MOBA party lobby menu. It is one screen with three tabs (Lobby, Rankings,
 * Rewards), and the CurrentTab setter switches which parts are visible by calling DisplayTab. Init
 * creates every display object and caches the bridges. RegisterFocusedListeners and
 * UnregisterFocusedListeners attach and detach the list, button and bridge handlers as a matched
 * pair, and a repeating tween polls the friend list while the menu has focus. OnFocusIn runs a
 * one-time data load guarded by IsDataUpToDate, and the callbacks it starts fill the team slots,
 * banner and lists as answers arrive. Guest and host behaviour is chosen by comparing
 * CurrentMobaState against the PartyAsGuest range.
 */
using Game;
using static Game.ArenaTableComponent;
using static Game.GameClientComponent;
using static Game.LeaderboardsComponent;
using static Game.PlayerProfileComponent;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using System.Collections.Generic;
using UserInterface.Assets;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Leaderboards;
using UserInterface.Bridges.MOBA;
using UserInterface.Bridges.MOBA.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Social;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Arena.Controls;
using UserInterface.Menus.Leaderboards.Controls;
using UserInterface.Menus.MOBA.Controls;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface.Menus.MOBA
{
	/// <summary>
	/// Each of the 34 fast-access members listed in arb has an integer token, so SetFastValue,
	/// GetFastValue and arb must stay in step whenever a field is added, removed or renumbered.
	/// </summary>
	public class MobaLobby : MenuBase, Ixtarex.Aspects.IFastAccess
	{
		#region Fast Access

		/// <summary>
		/// The player's 1-based leaderboard position, set from SetMobaRank; a value of 0 or less
		/// means unranked, and RankItemDataHandler then highlights no row.
		/// </summary>
		public int PVPrank { get; set; }

		public MobaTab CurrentTab
		{
			get { return this._currentTab; }
			// Every assignment redraws through DisplayTab, even when the value is unchanged, so
			// use this setter rather than _currentTab whenever the screen must follow.
			private set
			{
				this._currentTab = value;
				this.DisplayTab();
			}
		}

		/// <summary>
		/// Set by SetLeagueInfos from the score callback; it can stay null if the bridge is gone or
		/// no league matches the score.
		/// </summary>
		public LeagueInfo League { get; set; }

		#endregion -- Fast Access --
		/// <summary>
		/// Writes the member named by token. A nonzero level means the token belongs to an ancestor
		/// class, so it is passed to the base method with level reduced by one until it reaches 0
		/// here.
		/// </summary>
		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, System.Object value)
		{
			if (level != 0)
			{
				base.__n93c51a8a61f0a7dde6eca4fe(token, level-1, value);
				return;
			}
			// Tokens match the numbers handed out by arb; an unknown token throws
			// FastAccessException rather than being ignored.
			switch(token)
			{
				case 1: this._mobaBridge = (UserInterface.Bridges.MOBA.MobaBridge)value; break;
				case 2: this._leaderboardBridge = (UserInterface.Bridges.Leaderboards.LeaderboardsBridge)value; break;
				case 3: this._socialBridge = (UserInterface.Bridges.Social.SocialBridge)value; break;
				case 4: this.tween_friendsRefreshed = (UserInterface.Utilities.ITween)value; break;
				case 5: this._activeTabs = (System.Collections.Generic.List<MobaTab>)value; break;
				case 6: this._currentTab = (MobaTab)value; break;
				case 7: this.mc_lobbyHolder = (Ixtarex.Engine.UI.Flash.Display.Sprite)value; break;
				case 8: this.mc_playersHolder = (Ixtarex.Engine.UI.Flash.Display.Sprite)value; break;
				case 9: this.mc_portraitFrame = (UserInterface.Components.AssetBase)value; break;
				case 10: this.list_players = (UserInterface.Components.ScrollableListBase)value; break;
				case 11: this.list_filterTabs = (UserInterface.Components.ListBase)value; break;
				case 12: this.tf_vsLabel = (UserInterface.Components.TextBase)value; break;
				case 13: this.tf_yourTeamLabel = (UserInterface.Components.TextBase)value; break;
				case 14: this.list_team = (UserInterface.Menus.MOBA.Controls.MobaPartyPlayerList)value; break;
				case 15: this.btn_battle = (UserInterface.Controls.CommonButtons.SimpleButton)value; break;
				case 16: this.mc_rankingsHolder = (Ixtarex.Engine.UI.Flash.Display.Sprite)value; break;
				case 17: this.list_rankings = (UserInterface.Components.ScrollableListBase)value; break;
				case 18: this.list_rewards = (UserInterface.Components.ScrollableListBase)value; break;
				case 19: this.tf_desc = (UserInterface.Components.TextBase)value; break;
				case 20: this.mc_bannerHolder = (Ixtarex.Engine.UI.Flash.Display.Sprite)value; break;
				case 21: this.mc_leagueIcon = (UserInterface.Components.ImageLoaderBase)value; break;
				case 22: this.tf_playerName = (UserInterface.Components.TextBase)value; break;
				case 23: this.tf_playerRankLabel = (UserInterface.Components.TextBase)value; break;
				case 24: this.tf_playerRank = (UserInterface.Components.TextBase)value; break;
				case 25: this.mc_banner = (UserInterface.Components.BitmapBase)value; break;
				case 26: this.mc_titleHolder = (Ixtarex.Engine.UI.Flash.Display.Sprite)value; break;
				case 27: this.tf_title = (UserInterface.Components.TextBase)value; break;
				case 28: this.mc_seasonEnd = (Ixtarex.Engine.UI.Flash.Display.Sprite)value; break;
				case 29: this.tf_seasonEndLabel = (UserInterface.Components.TextBase)value; break;
				case 30: this.mc_seasonEndTimer = (UserInterface.Components.TimerText)value; break;
				case 31: this.list_tabs = (UserInterface.Components.ScrollableListBase)value; break;
				// Token 33 goes through the CurrentTab setter and so redraws the screen, while
				// token 6 writes _currentTab directly and leaves the display unchanged.
				case 32: this.PVPrank = (System.Int32)value; break;
				case 33: this.CurrentTab = (MobaTab)value; break;
				case 34: this.League = (Game.ArenaTableComponent.LeagueInfo)value; break;
				default: throw new Ixtarex.Aspects.FastAccessException(token);
			}
		}

		/// <summary>
		/// Mirrors SetFastValue, with the same level hand-off to the base class and the same token
		/// numbering; the int rank is boxed on return.
		/// </summary>
		System.Object Ixtarex.Aspects.IFastAccess.GetFastValue(int token, int level)
		{
			if (level != 0)
				return base.__n7e112281d370f3d69a0cd4d1(token, level-1);
			switch(token)
			{
				case 1: return this._mobaBridge;
				case 2: return this._leaderboardBridge;
				case 3: return this._socialBridge;
				case 4: return this.tween_friendsRefreshed;
				case 5: return this._activeTabs;
				case 6: return this._currentTab;
				case 7: return this.mc_lobbyHolder;
				case 8: return this.mc_playersHolder;
				case 9: return this.mc_portraitFrame;
				case 10: return this.list_players;
				case 11: return this.list_filterTabs;
				case 12: return this.tf_vsLabel;
				case 13: return this.tf_yourTeamLabel;
				case 14: return this.list_team;
				case 15: return this.btn_battle;
				case 16: return this.mc_rankingsHolder;
				case 17: return this.list_rankings;
				case 18: return this.list_rewards;
				case 19: return this.tf_desc;
				case 20: return this.mc_bannerHolder;
				case 21: return this.mc_leagueIcon;
				case 22: return this.tf_playerName;
				case 23: return this.tf_playerRankLabel;
				case 24: return this.tf_playerRank;
				case 25: return this.mc_banner;
				case 26: return this.mc_titleHolder;
				case 27: return this.tf_title;
				case 28: return this.mc_seasonEnd;
				case 29: return this.tf_seasonEndLabel;
				case 30: return this.mc_seasonEndTimer;
				case 31: return this.list_tabs;
				case 32: return (System.Int32)this.PVPrank;
				case 33: return this.CurrentTab;
				case 34: return this.League;
			}
			throw new Ixtarex.Aspects.FastAccessException(token);
		}

		/// <summary>
		/// Synchronized on the type, so two threads cannot both see a null map and build it twice.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		protected static int arb(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
		{
			// The map is built on the first lookup and then reused; its capacity of 34 equals the
			// number of entries.
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>(34)
				{
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "_mobaBridge"), 1 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "_leaderboardBridge"), 2 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "_socialBridge"), 3 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "tween_friendsRefreshed"), 4 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "_activeTabs"), 5 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "_currentTab"), 6 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "mc_lobbyHolder"), 7 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "mc_playersHolder"), 8 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "mc_portraitFrame"), 9 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "list_players"), 10 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "list_filterTabs"), 11 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "tf_vsLabel"), 12 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "tf_yourTeamLabel"), 13 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "list_team"), 14 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "btn_battle"), 15 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "mc_rankingsHolder"), 16 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "list_rankings"), 17 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "list_rewards"), 18 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "tf_desc"), 19 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "mc_bannerHolder"), 20 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "mc_leagueIcon"), 21 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "tf_playerName"), 22 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "tf_playerRankLabel"), 23 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "tf_playerRank"), 24 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "mc_banner"), 25 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "mc_titleHolder"), 26 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "tf_title"), 27 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "mc_seasonEnd"), 28 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "tf_seasonEndLabel"), 29 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "mc_seasonEndTimer"), 30 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "list_tabs"), 31 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "PVPrank"), 32 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "CurrentTab"), 33 },
					{ new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.MOBA.MobaLobby", "League"), 34 },
				};
			}
			// A key not owned by this class is looked up through MenuBase.brk with level raised by
			// one, so the level that comes back counts how many classes up the member lives.
			int i;
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out i))
				return UserInterface.Components.MenuBase.brk(fastTokenKey, level+1);
			// Packs the level above bit 24 of the token. For example, token 33 at level 0 gives
			// 33, and at level 2 gives 33 | (2 << 24) = 33554465.
			return i | (level << 24);
		}

		/// <summary>
		/// Only sets menu identity fields; no display objects exist until Init runs.
		/// </summary>
		public MobaLobby()
			:base()
		{
			this.Name = "menu_mobaLobby";
			this.TitleStrId = "menu.moba_lobby";
			this.Mockup = "dh6_multi_partyRoom_02.png";
			this.ShowMinimizedChat = true;
			this.ViewId = "menu_mobaLobby";
		}

		/// <summary>
		/// Builds the whole display tree once. Every private field used by the handlers is assigned
		/// here, so none of the handlers can run before Init.
		/// </summary>
		protected override void Init()
		{
			base.Init();

			#region Components

			// Layout Holders

			this.mc_lobbyHolder = new Sprite();
			this.mc_lobbyHolder.Name = "mc_lobbyHolder";
			this.AddChild(this.mc_lobbyHolder);

			this.mc_playersHolder = new Sprite();
			this.mc_playersHolder.Name = "mc_playersHolder";
			this.mc_playersHolder.X = 0;
			this.mc_playersHolder.Y = 110;
			this.mc_lobbyHolder.AddChild(this.mc_playersHolder);

			// The left panel is a 715 by 1042 filled rectangle, with a 3-pixel border strip placed
			// at its right edge (X 715).
			Sprite bg = Draw.DrawRectangle(0, 0, 715, 1042, 0x202642);
			bg.Name = "mc_bg";
			this.mc_playersHolder.AddChild(bg);

			Sprite border = Draw.DrawRectangle(0, 0, 3, 1042, 0x526EA9);
			border.Name = "mc_border";
			border.X = 715;
			this.mc_playersHolder.AddChild(border);

			var separator = new AssetBase(menuMoba.moba_partyRoom_leftFrame_separator);
			separator.Name = "separator";
			separator.Width = 650;
			separator.X = 32;
			separator.Y = 155;
			this.mc_playersHolder.AddChild(separator);

			var mc_arrow = new BitmapBase(menuHeroInventory.tab_frame_selection);
			mc_arrow.Name = "mc_arrow";
			mc_arrow.MouseChildren = false;
			mc_arrow.MouseEnabled = false;
			// Center is called before X and Y are set, so 725, 425 is where the arrow's centre
			// lands, just past the panel border.
			mc_arrow.Center();
			mc_arrow.X = 725;
			mc_arrow.Y = 425;
			this.mc_playersHolder.AddChild(mc_arrow);

			var tf_playersLabel = new TextBase() { Name = "tf_playersLabel", X = 32, Y = 50, Width = 512 };
			tf_playersLabel.FontName = "BebasNeue";
			tf_playersLabel.FontSize = 50;
			tf_playersLabel.TextColor = 0xEAECF6;
			tf_playersLabel.StringID = "menu.moba_lobby_friends";
			tf_playersLabel.Align = TextFormatAlign.Left;
			this.mc_playersHolder.AddChild(tf_playersLabel);

			// The holder at 1314, 464 is the pivot both glow bitmaps hang from, and its half alpha
			// applies to both.
			var bgGlowHolder = new Sprite { Name = "bgGlowHolder", MouseChildren = false, MouseEnabled = false, X = 1314, Y= 464, Alpha = 0.5F};
			this.mc_lobbyHolder.AddChild(bgGlowHolder);

			var bgGlow = new BitmapBase(menuMoba.moba_partyRoom_bgGlow);
			bgGlow.Name = "bgGlowLeft";
			// Shifting the bitmap by its own negative width and half its negative height puts its
			// right edge on the holder origin and centres it vertically.
			bgGlow.Bitmap.X = -bgGlow.Width;
			bgGlow.Bitmap.Y = bgGlow.Height * -0.5F;
			bgGlowHolder.AddChildAt(bgGlow, 0);

			bgGlow = new BitmapBase(menuMoba.moba_partyRoom_bgGlow);
			bgGlow.Name = "bgGlowLeft";
			bgGlow.Bitmap.X = -bgGlow.Width;
			bgGlow.Bitmap.Y = bgGlow.Height * -0.5F;
			// The second copy is flipped by RotationY 180 so it mirrors the first across the
			// holder origin. AddChildAt 0 places each new glow beneath what is already there.
			bgGlow.RotationY = 180;
			bgGlowHolder.AddChildAt(bgGlow, 0);

			// Filter tabs
			this.list_filterTabs = new ListBase();
			this.list_filterTabs.Name = "list_filterTabs";
			this.list_filterTabs.X = 32;
			this.list_filterTabs.Y = 92;
			// Both list sounds are cleared, so a filter tab plays only the SfxTouchEnd set in
			// FilterTabButtonCreateHandler.
			this.list_filterTabs.SfxItemSelect = null;
			this.list_filterTabs.SfxItemTouchEnd = null;
			// Items come from FilterTabButtonCreateHandler rather than from a fixed item type, so
			// each tab's label and position are decided by its index there.
			this.list_filterTabs.CreateItemFunction = new ListView.CreateItemDelegate(this.FilterTabButtonCreateHandler);
			this.mc_playersHolder.AddChild(this.list_filterTabs);

			// Portrait
			this.mc_portraitFrame = new AssetBase(menuMoba.moba_partyRoom_portraitFrame);
			this.mc_portraitFrame.Name = "mc_portraitFrame";
			this.mc_portraitFrame.ScaleX = 0.7F;
			this.mc_portraitFrame.ScaleY = 0.7F;
			this.mc_portraitFrame.X = 1124;
			this.mc_portraitFrame.Y = 214;
			this.mc_lobbyHolder.AddChild(this.mc_portraitFrame);

			// Team
			this.list_team = new MobaPartyPlayerList();
			this.list_team.Name = "list_team";
			this.list_team.X = 1390;
			this.list_team.Y = 410;
			this.mc_lobbyHolder.AddChild(this.list_team);

			// Vs
			this.tf_vsLabel = new TextBase() { Name = "tf_vsLabel", X = 455, Y = 220, Width = 856 };
			this.tf_vsLabel.FontName = "BebasNeue";
			this.tf_vsLabel.FontSize = 100;
			this.tf_vsLabel.TextColor = 0xFFDBBB;
			// The glow colour is the label's own colour with alpha 0x99 in the top byte.
			this.tf_vsLabel.Filters = new Filter[] { new GlowFilter(Color32.FromARGB(0x99FFDBBB), 36, 28, 3) };
			this.tf_vsLabel.StringID = "menu.moba_lobby";
			this.tf_vsLabel.MouseEnabled = false;
			this.mc_lobbyHolder.AddChild(this.tf_vsLabel);

			this.tf_yourTeamLabel = new TextBase() { Name = "tf_yourTeamLabel", X = 655, Y = 295, Width = 456 };
			this.tf_yourTeamLabel.FontName = "BebasNeue";
			this.tf_yourTeamLabel.FontSize = 50;
			this.tf_yourTeamLabel.TextColor = 0xB579E1;
			this.tf_yourTeamLabel.StringID = "menu.moba_your_team";
			this.mc_lobbyHolder.AddChild(this.tf_yourTeamLabel);

			// Player List
			var playersList2Bounds = new Rectangle(0, 0, 727, 826);

			// Rows are MobaLobbyPlayerItem views within the 727 by 826 bounds, clipped by the mask
			// added next. PlayersItemDataHandler supplies their data on demand.
			this.list_players = new ScrollableListBase(ListStrategies.Vertical, typeof(MobaLobbyPlayerItem), playersList2Bounds);
			this.list_players.Name = "list_players";
			this.list_players.X = 32;
			this.list_players.Y = 179;
			this.list_players.AddMask();
			this.mc_playersHolder.AddChild(this.list_players);

			// RANKINGS

			this.mc_rankingsHolder = new Sprite();
			this.mc_rankingsHolder.Name = "mc_rankingsHolder";
			this.AddChild(this.mc_rankingsHolder);

			var mc_separator = new BitmapBase(menuLeaderboards.leaderboard_separator);
			mc_separator.Name = "mc_separator";
			mc_separator.MouseChildren = false;
			mc_separator.MouseEnabled = false;
			mc_separator.X = 48;
			mc_separator.Y = 216;
			this.mc_rankingsHolder.AddChild(mc_separator);

			this.tf_desc = new TextBase() { Name = "tf_desc", X = 48, Y = 180, Width = 800 };
			this.tf_desc.Align = TextFormatAlign.Left;
			this.tf_desc.Text = "DESCRIPTION";
			this.tf_desc.TextColor = 0xEAECF6;
			this.tf_desc.FontName = "BebasNeue";
			this.tf_desc.FontSize = 50;
			this.tf_desc.Filters = TextColors.LightBlueShadowLarge;
			this.mc_rankingsHolder.AddChild(this.tf_desc);

			// Logo
			this.mc_bannerHolder = new Sprite() { Name = "mc_bannerHolder", X = 1700, Y = 635 };
			this.mc_rankingsHolder.AddChild(this.mc_bannerHolder);

			this.mc_banner = new BitmapBase(menuLeaderboards.leaderboard_banner);
			this.mc_banner.Name = "mc_banner";
			this.mc_banner.Center();
			this.mc_bannerHolder.AddChild(this.mc_banner);

			this.tf_playerRankLabel = new TextBase() { Name = "tf_playerRankLabel", StringID = "menu.arena_rank", X = -150, Y = -70 };
			this.tf_playerRankLabel.FontName = "Roboto";
			this.tf_playerRankLabel.FontSize = 30;
			this.tf_playerRankLabel.TextColor = 0x9698F4;
			this.mc_bannerHolder.AddChild(this.tf_playerRankLabel);

			this.tf_playerName = new TextBase() { Name = "tf_playerName", X = -150, Y = -200, Text = "" };
			this.tf_playerName.TextColor = 0x9698F4;
			this.tf_playerName.FontName = "BebasNeue";
			this.tf_playerName.FontSize = 60;
			this.mc_bannerHolder.AddChild(this.tf_playerName);

			this.tf_playerRank = new TextBase() { Name = "tf_playerRank", Width = 500, X = -250, Y = 50, Text = "", };
			this.tf_playerRank.FontName = "BebasNeue";
			this.tf_playerRank.FontSize = 235;
			this.tf_playerRank.Filters = new Filter[] { new GlowFilter(Color32.FromARGB(0xAA9D54B1), 52, 36, 2) };
			this.mc_bannerHolder.AddChild(this.tf_playerRank);

			this.mc_leagueIcon = new ImageLoaderBase(-125, -123.5F, 250, 247) { Name = "mc_leagueIcon" };
			this.mc_leagueIcon.X = 0;
			this.mc_leagueIcon.Y = -370;
			this.mc_bannerHolder.AddChild(this.mc_leagueIcon);

			//rankings list
			var rankingsBounds = new Rectangle(-3, -3, 1295, 878);
			// Rankings and rewards share the content and visible bounds. Their masks start left of
			// and above the list origin (for example -40, -28) and are wider than the content, so
			// drawing slightly outside the list box is not clipped.
			var visibleBounds = new Rectangle(0, 0, 1295, 805);
			var maskBounds = new Rectangle(-40, -28, 1330, 875);

			this.list_rankings = new ScrollableListBase(ListStrategies.Vertical, typeof(RankItem), rankingsBounds, visibleBounds);
			this.list_rankings.Name = "list_rankings";
			this.list_rankings.X = 48;
			this.list_rankings.Y = 248;
			this.list_rankings.AddMask(maskBounds);
			this.mc_rankingsHolder.AddChild(this.list_rankings);

			//rewards list
			var rewardsMaskBounds = new Rectangle(-50, -28, 1355, 875);

			// The rewards list reuses the rankings bounds with the extra layout arguments 1, 1,
			// 62. It sits at 49, 269 and gets its own slightly wider mask.
			this.list_rewards = new ScrollableListBase(ListStrategies.Vertical, typeof(ArenaLeagueItem), rankingsBounds, visibleBounds, 1, 1, 62);
			this.list_rewards.Name = "list_rewards";
			this.list_rewards.X = 49;
			this.list_rewards.Y = 269;
			this.list_rewards.AddMask(rewardsMaskBounds);
			this.mc_rankingsHolder.AddChild(this.list_rewards);

			var mc_bottom = new BitmapBase(commonMisc.bottom_frame);
			mc_bottom.Name = "mc_bottom";
			mc_bottom.MouseChildren = false;
			mc_bottom.MouseEnabled = false;
			// Anchored 108 above the master layout's bottom edge, so the frame follows the screen
			// height rather than a fixed Y.
			mc_bottom.Y = Config.Global.Master.Bottom - 108;
			this.AddChild(mc_bottom);

			#endregion -- Components --
			#region Buttons

			// The tab bar spans the full 2048-pixel width. Its item count and labels come from
			// _activeTabs through OnFocusIn and TabsItemDataHandler.
			this.list_tabs = new ScrollableListBase(ListStrategies.Horizontal, typeof(CommonTabButton), new Rectangle(0, 0, 2048, 144), new Rectangle(0, 0, 2048, 144), 1, 1, 0);
			this.list_tabs.Name = "list_tabs";
			this.list_tabs.Y = 1018;
			this.list_tabs.SfxItemTap = "sfx_ui_tabs";
			this.AddChild(this.list_tabs);

			// Battle

			this.btn_battle = new SimpleButton(commonButton.btn_large_orange, false, 0.74F);
			this.btn_battle.Name = "btn_battle";
			this.btn_battle.X = 1500;
			this.btn_battle.Y = 885;
			this.btn_battle.LabelID = "menu.common_btn_match_now";
			this.btn_battle.Textfield.Filters = TextColors.BasicShadow;
			this.btn_battle.Textfield.Y = 64;
			this.AddChild(this.btn_battle);

			#endregion -- Buttons --


			this.mc_titleHolder = new Sprite();
			this.mc_titleHolder.Name = "mc_titleHolder";
			this.AddChild(this.mc_titleHolder);

			this.tf_title = new TextBase() { Name = "tf_title", X = 48, Y = 188, Width = 1290 };
			this.tf_title.FontName = "BebasNeue";
			this.tf_title.FontSize = 50;
			this.tf_title.TextColor = 0xEAECF6;
			this.tf_title.Filters = new Filter[] { new GlowFilter(Color32.Cyan, 20, 20, 1) };
			this.tf_title.Align = TextFormatAlign.Left;
			this.mc_titleHolder.AddChild(this.tf_title);

			this.mc_seasonEnd = new Sprite() { Name = "mc_seasonEnd", MouseChildren = false, MouseEnabled = false, X = 1140, Y = 188 };
			this.AddChild(this.mc_seasonEnd);

			this.tf_seasonEndLabel = new TextBase();
			this.tf_seasonEndLabel.Name = "tf_seasonEndLabel";
			this.tf_seasonEndLabel.FontName = "BebasNeue";
			this.tf_seasonEndLabel.FontSize = 40;
			this.tf_seasonEndLabel.Width = 350;
			// The label is right-aligned with X equal to minus its width (-350), so its text ends
			// at the mc_seasonEnd origin and the timer follows to the right.
			this.tf_seasonEndLabel.X = -this.tf_seasonEndLabel.Width;
			this.tf_seasonEndLabel.Align = TextFormatAlign.Right;
			this.tf_seasonEndLabel.TextColor = 0x8892C8;
			this.tf_seasonEndLabel.StringID = "menu.arena_season_end_in";
			this.mc_seasonEnd.AddChild(this.tf_seasonEndLabel);

			this.mc_seasonEndTimer = new TimerText();
			this.mc_seasonEndTimer.Name = "mc_seasonEndTimer";
			this.mc_seasonEndTimer.IsRewinding = true;
			this.mc_seasonEndTimer.Textfield.Width = 260;
			this.mc_seasonEndTimer.Textfield.FontName = "BebasNeue";
			this.mc_seasonEndTimer.Textfield.FontSize = 40;
			this.mc_seasonEndTimer.Textfield.Align = TextFormatAlign.Left;
			this.mc_seasonEndTimer.Textfield.TextColor = 0xEAECF6;
			this.mc_seasonEndTimer.Textfield.X = 15;
			// Moving up by half the text height centres the timer text on the same origin line as
			// the label.
			this.mc_seasonEndTimer.Textfield.Y = -0.5F * this.mc_seasonEndTimer.Textfield.Height;
			this.mc_seasonEnd.AddChild(this.mc_seasonEndTimer);

			// Cache bridges
			this._mobaBridge = Root.GetBridge<MobaBridge>();
			this._leaderboardBridge = Root.GetBridge<LeaderboardsBridge>();
			this._socialBridge = Root.GetBridge<SocialBridge>();
			// The list order maps tab index to MobaTab (index 0 Lobby, 1 Rankings, 2 Rewards),
			// which TabsItemSelectHandler relies on.
			this._activeTabs = new List<MobaTab>() { MobaTab.Lobby, MobaTab.Rankings, MobaTab.Rewards };
		}

		protected override void Destroy()
		{
			base.Destroy();

			this._mobaBridge = null;
			this._leaderboardBridge = null;
		}

		/// <summary>
		/// Every subscription here has a matching removal in UnregisterFocusedListeners; adding one
		/// without the other leaves a handler attached after focus is lost.
		/// </summary>
		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();

			this._mobaBridge.StartMatchmaking += this.OnStartMatchmaking;

			this.btn_battle.TouchEnd += this.BattleTouchEndHandler;

			this.list_players.ItemData += this.PlayersItemDataHandler;
			this.list_players.ItemTap += this.PlayersItemTapHandler;

			this.list_team.ItemTouchEnd += this.TeamItemTouchEndHandler;

			this.list_tabs.ItemData += this.TabsItemDataHandler;
			this.list_tabs.ItemSelect += this.TabsItemSelectHandler;
			this.list_tabs.ItemDeselect += this.TabsItemDeselectionHandler;

			this.list_filterTabs.ItemSelect += this.FilterTabButtonSelectHandler;
			this.list_filterTabs.ItemDeselect += this.FilterTabButtonDeselectHandler;

			this.list_rankings.ItemData += this.RankItemDataHandler;
			this.list_rankings.ItemTap += this.RankItemTapHandler;

			this.list_rewards.ItemData += this.RewardsItemDataHandler;

			// Assigned rather than added, so this menu is the only receiver of room updates while
			// it is focused.
			this._mobaBridge.OnGroupRoomUpdated = this.OnGroupRoomUpdated;

			// Repeat -1 keeps the tween cycling with no end, calling OnRefreshMobaAvailablePlayers
			// on each repeat. It lives only between this registration and
			// UnregisterFocusedListeners.
			this.tween_friendsRefreshed = UserInterface.Utilities.TweenMax.To(this, 1000, new { Repeat = -1, OnRepeat = new TweenDelegate(this.OnRefreshMobaAvailablePlayers) });

		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();

			this._mobaBridge.StartMatchmaking -= this.OnStartMatchmaking;

			this.btn_battle.TouchEnd -= this.BattleTouchEndHandler;

			this.list_players.ItemData -= this.PlayersItemDataHandler;
			this.list_players.ItemTap -= this.PlayersItemTapHandler;

			this.list_team.ItemTouchEnd -= this.TeamItemTouchEndHandler;

			this.list_tabs.ItemData -= this.TabsItemDataHandler;
			this.list_tabs.ItemSelect -= this.TabsItemSelectHandler;
			this.list_tabs.ItemDeselect -= this.TabsItemDeselectionHandler;

			this.list_filterTabs.ItemSelect -= this.FilterTabButtonSelectHandler;
			this.list_filterTabs.ItemDeselect -= this.FilterTabButtonDeselectHandler;

			this.list_rankings.ItemData -= this.RankItemDataHandler;
			this.list_rankings.ItemTap -= this.RankItemTapHandler;

			this.list_rewards.ItemData -= this.RewardsItemDataHandler;

			// Cleared so room updates no longer reach this menu once it loses focus.
			this._mobaBridge.OnGroupRoomUpdated = null;

			// The tween is killed and dropped so the friend polling stops; the null check covers
			// an unregister with no prior register.
			if (this.tween_friendsRefreshed != null)
			{
				this.tween_friendsRefreshed.Kill();
				this.tween_friendsRefreshed = null;
			}
		}

		/// <summary>
		/// In the guest state range, the friends panel is hidden and the lobby pieces shift left to
		/// fill the freed space. For example, the portrait frame moves from 1124 to 814 and the
		/// team list from 1390 to 1080. The battle button becomes a ready button.
		/// </summary>
		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);

			if (this._mobaBridge.CurrentMobaState >= MobaStates.PartyAsGuestStart &&
			    this._mobaBridge.CurrentMobaState <= MobaStates.PartyAsGuestEnd)
			{
				//Hide everything with party player list
				this.mc_playersHolder.Visible = false;

				this.mc_portraitFrame.X = 814;
				this.list_team.X = 1080;
				this.tf_vsLabel.X = -78;
				this.tf_yourTeamLabel.X = 122;
				this.btn_battle.LabelID = "coop.grouplobby_btn_ready";
			}
		}

		/// <summary>
		/// Loads data only while IsDataUpToDate is false and then sets it true, so refocusing the
		/// menu keeps the existing lists and skips the requests.
		/// </summary>
		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);

			if (!this.IsDataUpToDate)
			{
				// Creates three tab items from _activeTabs with the first one selected. Once
				// TabsItemSelectHandler handles the selection, CurrentTab becomes Lobby and
				// DisplayTab lays out the screen.
				this.list_tabs.ItemCount = this._activeTabs.Count;
				this.list_tabs.SelectedIndex = 0;

				// The two filter tabs match the two labelled cases in
				// FilterTabButtonCreateHandler: index 0 for friends and 1 for guild members.
				this.list_filterTabs.ItemCount = 2;
				this.list_filterTabs.SelectedIndex = 0;

				this.InitData();

				this.Root.GetBridge<GameplayBridge>().ClearUnlockable(LevelType.MOBA);

				// Outside the guest range the player hosts the room. The team slots get kick
				// support and the room is entered, and OnPartyRoomEntered fills the team once the
				// request answers.
				if (this._mobaBridge.CurrentMobaState < MobaStates.PartyAsGuestStart ||
				    this._mobaBridge.CurrentMobaState > MobaStates.PartyAsGuestEnd)
				{
					this.list_team.IsRoomOwner = true;
					this.list_team.OnPlayerKicked = this.OnPlayerKickedHandler;

					this._mobaBridge.EnterPartyRoomRequest(this.OnPartyRoomEntered);
				}

				Ixtarex.Engine.Time seasonRemainedTime = this.Root.GetBridge<GameplayBridge>().GetModeRemainedSeasonTimer(LevelType.MOBA);
				// A countdown starts only when time remains; at zero or less no timer runs and
				// OnMobaSeasonEnd is never wired.
				if (seasonRemainedTime.Milliseconds > 0)
				{
					this.mc_seasonEndTimer.Timer = seasonRemainedTime;
					this.mc_seasonEndTimer.ResumeTimer();
					this.mc_seasonEndTimer.TimerComplete += this.OnMobaSeasonEnd;
				}

				this.IsDataUpToDate = true;
			}
		}

		protected override void OnFocusOut(object sender, EventArgs e)
		{
			base.OnFocusOut(sender, e);
		}

		protected override void OnPop(object sender, EventArgs e)
		{
			base.OnPop(sender, e);

			//Only want to leave room if there are no other active matchmakers (ie. if we're not queueing)
			if (this._mobaBridge.CurrentMobaState < MobaStates.QueueStart)
				this._mobaBridge.ExitGroupPlayTeamRoom();
		}

		/// <summary>
		/// Unsubscribes first so a second completion cannot pop the stack again, then pops every
		/// menu above MobaModeSelection.
		/// </summary>
		private void OnMobaSeasonEnd(object sender, object param)
		{
			this.mc_seasonEndTimer.TimerComplete -= this.OnMobaSeasonEnd;
			this.MenuStack.PopAllAbove(typeof(MobaModeSelection));
		}

		private void OnInvitationAnswered(GroupPlayRoomInviteAnswerEventArgs response)
		{
			if (response != null)
			{
				switch (response.AnswerType)
				{
					case GroupInviteFriendStatus.Accept:
						break;
					case GroupInviteFriendStatus.Decline:
						break;
					case GroupInviteFriendStatus.InRoom:
						break;
					case GroupInviteFriendStatus.InPvp:
						break;
					case GroupInviteFriendStatus.InModeOver:
						break;
					case GroupInviteFriendStatus.InModeNotAvailable:
						break;
				}
			}
		}

		/// <summary>
		/// Used as the team list's kick callback when this player hosts; only the player id is
		/// passed to the bridge.
		/// </summary>
		private void OnPlayerKickedHandler(PlayerVO playerVo)
		{
			this._mobaBridge.KickFriend(playerVo.PlayerId);
		}

		/// <summary>
		/// Builds one filter tab. Its X is 166 times the index, which lays the tabs side by side,
		/// so index 1 sits at X 166.
		/// </summary>
		private DisplayObject FilterTabButtonCreateHandler(int itemIndex, object[] args)
		{
			var tab = new CommonTabButton(menuMoba.moba_partyRoom_tab_off, menuMoba.moba_partyRoom_tab_on);
			tab.Name = "item_" + itemIndex;
			tab.X = 166 * itemIndex;
			tab.AssetBackground.X = 0;
			tab.AssetBackground.Y = 0;
			tab.AssetSelected.X = 0;
			tab.AssetSelected.Y = 0;
			tab.Textfield.X = 0;
			tab.Textfield.Width = tab.AssetBackground.Width;
			tab.Textfield.FontSize = 35;
			tab.SfxTouchEnd = "sfx_ui_tabs";
			// The hit area is the background's bounds in the tab's own space, so taps register
			// over the visible tab shape.
			tab.HitBounds = tab.AssetBackground.GetBounds(tab);

			switch (itemIndex)
			{
				case 0:
					tab.LabelID = "menu.moba_lobby_friends";
					break;
				case 1:
					tab.LabelID = "menu.moba_lobby_guild_members";
					break;
			}

			return tab;
		}

		/// <summary>
		/// Selecting a filter refreshes at once rather than waiting for the next tween repeat;
		/// RefreshCallback then sizes the player list for the newly selected filter.
		/// </summary>
		private void FilterTabButtonSelectHandler(object sender, ListViewItemEventArgs e)
		{
			(e.DisplayItem as CommonTabButton).IsSelected = true;
			this.OnRefreshMobaAvailablePlayers(null, null);
		}

		private void FilterTabButtonDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			(e.DisplayItem as CommonTabButton).IsSelected = false;
		}

		/// <summary>
		/// Entering the room and later room updates both rebuild the team from PlayersUserTeam
		/// through RefreshLoadout.
		/// </summary>
		private void OnPartyRoomEntered()
		{
			this.RefreshLoadout(this.list_team, this._mobaBridge.PlayersUserTeam);
		}

		private void OnGroupRoomUpdated(MobaRoomVO roomVo)
		{
			this.RefreshLoadout(this.list_team, this._mobaBridge.PlayersUserTeam);
		}

		/// <summary>
		/// Merges the bridge's player list into the team slots. A player id already in a slot
		/// updates that slot in place, and an unknown one is added with a connect sound.
		/// </summary>
		private void RefreshLoadout(MobaPartyPlayerList loadout, List<PlayerVO> players)
		{
			//Update non-user players if the list sizes change (ie. someone leaves)
			int occupied = 0;
			// Counts the filled slots. When fewer players arrive than there are filled slots (for
			// example 3 filled and 2 players), ClearPlayers runs before the matching loop.
			for (int i = 0; i < loadout.Champions.Count; i++)
			{
				if (loadout.Champions[i] != null)
					occupied++;
			}
			if (players.Count < occupied)
				loadout.ClearPlayers();

			//Iterate through this.playersUserTeam and find correct spot in players
			foreach (var player in players)
			{
				// Despite its name, this stays true only when no slot holds the player's id, and
				// true then means the player must be added.
				bool playerFound = true;
				for (int i = 0; i < loadout.Champions.Count; i++)
				{
					MobaLobbyChampionPortraitItem item = loadout.GetItem(i) as MobaLobbyChampionPortraitItem;

					if (item.PlayerVo != null)
					{
						if (item.PlayerVo.PlayerId == player.PlayerId)
						{
							// The champion is reassigned only when the hero id differs. The ids
							// are compared through null-conditionals, so a missing champion on
							// exactly one side counts as a difference.
							if (item.ChampionVO?.HeroID != player.PlayerChampionVo?.HeroID)
								item.ChampionVO = player.PlayerChampionVo;

							item.PlayerVo = player;
							item.IsLobbyReady = player.IsLobbyReady;
							playerFound = false;
						}
					}
				}
				
				if (playerFound)
				{
					loadout.AddPlayer(player);

					// Root is checked because the sound bridge is reached through it.
					if (this.Root != null)
						this.Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_online_player_connect");
				}
			}
		}

		private void OnStartMatchmaking(object sender, EventArgs e)
		{
			this.StartMatchmacking();
		}

		/// <summary>
		/// A guest only signals readiness, and the button is disabled to stop repeated sends; a
		/// host is asked to confirm before matchmaking starts.
		/// </summary>
		private void BattleTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (this._mobaBridge.CurrentMobaState >= MobaStates.PartyAsGuestStart &&
			    this._mobaBridge.CurrentMobaState <= MobaStates.PartyAsGuestEnd)
			{
				//Send ready
				this._mobaBridge.SetLobbyReady(true);
				this.btn_battle.MouseEnabled = false;
			}
			else
			{
				// The OK or Cancel answer comes back to OnMatchQueueConfirmHandler, which starts
				// matchmaking only on Confirm.
				this.Root.GetControl<GenericAlert>().Alert("menu.moba_popup_matcher_confirmation_body", "menu.moba_popup_matcher_confirmation_title", "menu.common_btn_ok", "menu.common_btn_cancel", this.OnMatchQueueConfirmHandler, true, false, null, null, true, true);
			}
		}

		private void OnMatchQueueConfirmHandler(object sender, PopUpAnswer args)
		{
			if (args.Action == PopUpAnswer.PopUpAction.Confirm)
				this.StartMatchmacking();
		}

		/// <summary>
		/// Shared by the confirmation answer and the bridge's StartMatchmaking event. It requests a
		/// queue and then pops every menu above the root class.
		/// </summary>
		private void StartMatchmacking()
		{
			this._mobaBridge?.GetQueueRequest(this.OnMatchQueued);

			this.MenuStack?.PopAllAbove(this.Root.RootClass);
		}

		private void OnMatchQueued()
		{
		}

		/// <summary>
		/// Fills a player row from the list for the selected filter. An index past that list's
		/// count, or a missing social bridge, gives a null FriendVO; with 4 friends, index 4 gets
		/// null.
		/// </summary>
		private void PlayersItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var item = e.DisplayItem as MobaLobbyPlayerItem;

			switch (this.list_filterTabs.SelectedIndex)
			{
				case 0:
					item.FriendVO = this._socialBridge?.MobaAvailableFriends.Count > e.ItemIndex ? this._socialBridge.MobaAvailableFriends[e.ItemIndex] : null;
					break;
				case 1:
					item.FriendVO = this._socialBridge?.MobaAvailableGuildMembers.Count > e.ItemIndex ? this._socialBridge.MobaAvailableGuildMembers[e.ItemIndex] : null;
					break;
			}

			// Every row is marked available, whether or not it got data.
			item.IsAvailable = true;
		}

		/// <summary>
		/// Tapping a row that has friend data sends an invite by friend id; rows without data are
		/// ignored.
		/// </summary>
		private void PlayersItemTapHandler(object sender, ListViewItemEventArgs e)
		{
			var item = e.DisplayItem as MobaLobbyPlayerItem;
			if (item != null && item.FriendVO != null)
			{
				this._mobaBridge.InviteFriend(item.FriendVO.Id, this.OnInvitationAnswered);
			}
		}

		/// <summary>
		/// Touching a filled team slot kicks that player by id; empty slots do nothing.
		/// </summary>
		private void TeamItemTouchEndHandler(object sender, ListViewItemEventArgs e)
		{
			var item = e.DisplayItem as MobaChampionPortraitItem;
			if (item != null && item.PlayerVo != null)
				this._mobaBridge.KickFriend(item.PlayerVo.PlayerId);
		}

		/// <summary>
		/// Labels the tabs by index. Index 0 builds its string id from the enum name in lower case,
		/// so Lobby gives "menu.moba_lobby"; indexes 1 and 2 use fixed ranking string ids.
		/// </summary>
		private void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			CommonTabButton tab = e.DisplayItem as CommonTabButton;

			if (tab == null)
				return;

			// The selection state is restored from the list's SelectedIndex each time a tab view
			// is refilled.
			tab.IsSelected = this.list_tabs.SelectedIndex == e.ItemIndex;

			switch (e.ItemIndex)
			{
				case 0:
					tab.LabelID = "menu.moba_" + this._activeTabs[e.ItemIndex].ToString().ToLower();
					break;
				case 1:
					tab.LabelID = "menu.moba_rankings_tab_0";
					break;
				case 2:
					tab.LabelID = "menu.moba_rankings_tab_1";
					break;
			}
		}

		private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			CommonTabButton tab = e.DisplayItem as CommonTabButton;

			if (tab == null)
				return;

			tab.IsSelected = true;
			// Maps the list index to its MobaTab through _activeTabs and assigns through the
			// setter, which redraws the screen.
			this.CurrentTab = this._activeTabs[e.ItemIndex];
		}

		private void TabsItemDeselectionHandler(object sender, ListViewItemEventArgs e)
		{
			CommonTabButton tab = e.DisplayItem as CommonTabButton;

			if (tab != null)
				tab.IsSelected = false;
		}

		/// <summary>
		/// Fills a ranking row from the leaderboard bridge by index and marks the player's own row.
		/// </summary>
		private void RankItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var item = e.DisplayItem as RankItem;

			if (item == null)
				return;

			item.ItemVO = this._leaderboardBridge?.GetOnlineLeaderboardItem<TimeLimitedMobaEvent>(e.ItemIndex);
			// PVPrank is 1-based and rows are 0-based, so rank 5 highlights row 4; a rank of 0
			// highlights none.
			item.IsPlayer = this.PVPrank > 0 && e.ItemIndex == (this.PVPrank - 1);
			item.RefreshDisplay();
		}

		/// <summary>
		/// Opens the profile of the tapped ranking row's player id.
		/// </summary>
		private void RankItemTapHandler(object sender, ListViewItemEventArgs e)
		{
			var item = e.DisplayItem as RankItem;

			this.Root?.GetBridge<PlayerProfileBridge>().ShowPlayerProfile(item.ItemVO.Id);
		}

		/// <summary>
		/// Each rewards row renders the league at its index; InitData sets the row count from
		/// GetLeagueCount.
		/// </summary>
		private void RewardsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var item = e.DisplayItem as ArenaLeagueItem;

			item.RefreshDisplay(this._mobaBridge.GetMobaLeagueByIndex(e.ItemIndex, true));
		}

		/// <summary>
		/// Starts a busy indicator under the key "RefreshMobaFriends" and asks the social bridge to
		/// refresh. Both arguments are ignored, which lets the filter handler call it with nulls.
		/// </summary>
		private void OnRefreshMobaAvailablePlayers(ITween tween, object param)
		{
			var throbber = this.Root.GetControl<Throbber>();
			throbber.TransactionBegin("RefreshMobaFriends", null, true);

			this._socialBridge.RefreshFriends(this.RefreshCallback);
		}

		private void RefreshCallback(UserInterfaceRequestResponse obj)
		{
			// The transaction ends before the status check, so the busy indicator closes on
			// failure too.
			this.Root.GetControl<Throbber>().TransactionEnd("RefreshMobaFriends");

			// Only a successful refresh resizes the player list; on failure the previous count
			// stays. The count falls back to 0 when the bridge or the returned list is null.
			if (obj.Status == UserInterfaceRequestResponse.RequestStatus.OK)
			{
				switch (this.list_filterTabs.SelectedIndex)
				{
					case 0:
						this.list_players.ItemCount = this._socialBridge?.DebugGetMobaAvailableFriends()?.Count ?? 0;
						break;
					case 1:
						this.list_players.ItemCount = this._socialBridge?.DebugGetMobaAvailableGuildMembers()?.Count ?? 0;
						break;
						
				}
			}
			
		}

		/// <summary>
		/// Applies the current tab. Lobby shows the lobby holder and the battle button; the other
		/// tabs show the rankings holder and the title, and inside it only the list for that tab.
		/// </summary>
		private void DisplayTab()
		{
			this.btn_battle.Visible = this._currentTab == MobaTab.Lobby;

			this.mc_lobbyHolder.Visible = this._currentTab == MobaTab.Lobby;
			this.mc_rankingsHolder.Visible = this._currentTab != MobaTab.Lobby;
			this.list_rankings.Visible = this._currentTab == MobaTab.Rankings;
			this.list_rewards.Visible = this._currentTab == MobaTab.Rewards;
			this.mc_titleHolder.Visible = (this._currentTab == MobaTab.Rankings || this._currentTab == MobaTab.Rewards);

			// The season-end countdown sits at lower right (1290, 950) on the lobby and beside the
			// title (1140, 188) on the other tabs.
			if (this._currentTab == MobaTab.Lobby)
			{
				this.mc_seasonEnd.X = 1290;
				this.mc_seasonEnd.Y = 950;
			}
			else
			{
				this.mc_seasonEnd.X = 1140;
				this.mc_seasonEnd.Y = 188;
			}


			// Rankings are requested whenever the Rankings tab is shown while its list is still
			// empty; RankingDataCallback ends the busy indicator and sets the count.
			if (this._currentTab == MobaTab.Rankings && this.list_rankings.ItemCount == 0)
			{
				var throbber = this.Root.GetControl<Throbber>();
				throbber.TransactionBegin("GetMobaRankings", null, true);
				this.Root.GetBridge<LeaderboardsBridge>().GetOnlineLeaderboardRequest<TimeLimitedMobaEvent>(this.RankingDataCallback);
			}

			// Uses the enum name unchanged, so Rankings gives "menu.arena_title_Rankings". The
			// title holder is hidden on the lobby tab.
			this.tf_title.StringID = "menu.arena_title_" + this._currentTab.ToString();
		}

		/// <summary>
		/// Called from OnFocusIn on each data load. It fills the banner name and description at
		/// once and starts the score and rank requests, whose callbacks fill the league icon and
		/// rank text later.
		/// </summary>
		private void InitData()
		{

			// Five team slots, against which RefreshLoadout matches players.
			this.list_team.ItemCount = 5;

			PlayerProfileBridge profileBridge = this.Root.GetBridge<PlayerProfileBridge>();

			this.tf_playerName.Text = LocalizationManager.ApplyIdealFont(profileBridge?.GetPlayerName());
			// Falls back to an empty string id when the bridge or the leaderboard is missing.
			this.tf_desc.StringID = this._leaderboardBridge?.GetOnlineLeaderboard<TimeLimitedMobaEvent>()?.Description ?? "";

			this._mobaBridge.GetMobaScore(this.SetLeagueInfos);
			this._mobaBridge.GetMobaRank(this.SetMobaRank);

			//Rewards data
			this.list_rewards.ItemCount = this._mobaBridge?.GetLeagueCount() ?? 0;
		}

		/// <summary>
		/// Converts the score into league info and shows its image; a null league clears the image
		/// path.
		/// </summary>
		private void SetLeagueInfos(int score)
		{
			this.League = this._mobaBridge?.GetMobaInfoByPoints(score, -1);
			this.mc_leagueIcon.ImagePath = this.League?.LeagueImagePath;
		}

		/// <summary>
		/// Only an OK response updates the rank, and a rank of 0 or less shows "-". On failure,
		/// PVPrank and the text keep their previous values.
		/// </summary>
		private void SetMobaRank(ArenaRankResult obj)
		{
			if (obj.Status == UserInterfaceRequestResponse.RequestStatus.OK)
			{
				this.PVPrank = obj.Rank;
				this.tf_playerRank.Text = obj.Rank > 0 ? obj.Rank.ToString() : "-";
			}
		}

		/// <summary>
		/// Ends the busy indicator, then branches on status. A connection error shows a timeout
		/// alert, success sizes the list from the leaderboard count, and any other status shows a
		/// generic alert.
		/// </summary>
		private void RankingDataCallback(UILeaderboardRequestResponse obj)
		{
			this.Root.GetControl<Throbber>().TransactionEnd("GetMobaRankings");

			if (obj.Status == UILeaderboardRequestResponse.RequestStatus.ConnectionError)
			{
				this.Root.TimeoutAlert(false);
			}
			else if (obj.Status == UILeaderboardRequestResponse.RequestStatus.Success)
			{
				this.list_rankings.ItemCount = this.Root.GetBridge<LeaderboardsBridge>().GetOnlineLeaderboardCount<TimeLimitedMobaEvent>();
			}
			else
			{
				this.Root.UnknownAlert(false);
			}
		}

		private MobaBridge _mobaBridge;
		private LeaderboardsBridge _leaderboardBridge;
		private SocialBridge _socialBridge;

		/// <summary>
		/// Exists only while the menu is focused: created in RegisterFocusedListeners and killed in
		/// UnregisterFocusedListeners.
		/// </summary>
		private ITween tween_friendsRefreshed;

		private List<MobaTab> _activeTabs;
		private MobaTab _currentTab;

		private Sprite mc_lobbyHolder;
		private Sprite mc_playersHolder;
		private AssetBase mc_portraitFrame;
		private ScrollableListBase list_players;
		private ListBase list_filterTabs;

		private TextBase tf_vsLabel;
		private TextBase tf_yourTeamLabel;
		private MobaPartyPlayerList list_team;
		private SimpleButton btn_battle;

		private Sprite mc_rankingsHolder;
		private ScrollableListBase list_rankings;
		private ScrollableListBase list_rewards;
		private TextBase tf_desc;

		private Sprite mc_bannerHolder;
		private ImageLoaderBase mc_leagueIcon;
		private TextBase tf_playerName;
		private TextBase tf_playerRankLabel;
		private TextBase tf_playerRank;
		private BitmapBase mc_banner;

		private Sprite mc_titleHolder;
		private TextBase tf_title;
		private Sprite mc_seasonEnd;
		private TextBase tf_seasonEndLabel;
		private TimerText mc_seasonEndTimer;

		private ScrollableListBase list_tabs;

		/// <summary>
		/// Shared by all instances and filled once by arb.
		/// </summary>
		private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
	}
}
