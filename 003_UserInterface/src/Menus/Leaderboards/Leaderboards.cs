/*
 * Runs the rankings menu: a row of category tabs, a scrolling list of rank rows and a banner with
 * the player's or clan's own rank. On the first focus-in with stale data, the bridge is
 * initialised, one tab is made per category and tab 0 is selected. Selecting a tab empties the
 * list, starts a throbber transaction and asks the bridge for that category's data. OnDataHandler
 * then ends the throbber, refreshes the banner and sets the row count, and the list fills each row
 * through RankItemDataHandler. Every bridge query uses list_tabs.SelectedIndex as the category
 * index.
 */
using System;
using System.Threading;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Game;
using static Game.LeaderboardsComponent;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Leaderboards;
using UserInterface.Bridges.Leaderboard.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Managers;
using UserInterface.Controls.Throbber;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Menus.Leaderboards.Controls;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface.Menus.Leaderboards
{
	public class Leaderboards:MenuBase, IFastAccess 
	{
		/// <summary>
		/// Source of the category count, labels, rows, player rank and descriptions. Set in Init
		/// and released in Destroy.
		/// </summary>
		private LeaderboardsBridge _leaderboardBridge;
		/// <summary>
		/// One tab per category. Its SelectedIndex is the category index passed to every bridge
		/// call in this class.
		/// </summary>
		private ScrollableListBase list_tabs;
		/// <summary>
		/// Rank rows. The count is zeroed when a fetch starts and is set only when the fetch
		/// succeeds.
		/// </summary>
		private ScrollableListBase list_rankItems;
		private TextBase tf_desc;
		private Sprite mc_bannerHolder;
		private TextBase tf_playerName;
		private TextBase tf_playerRankLabel;
		private TextBase tf_playerRank;
		private BitmapBase mc_banner;
		private ChampionPortraitItem mc_portrait;
		private TextBase tf_alias;
		private BitmapBase mc_aliasBackground;
		/// <summary>
		/// Shown together with mc_GuildRankLock when a clan category is selected and the user has
		/// no clan.
		/// </summary>
		private TextBase tf_notAvailable;
		private BitmapBase mc_GuildRankLock;
		
		/// <summary>
		/// Only sets the name and title string id. All display objects are built later in Init.
		/// </summary>
		public Leaderboards ()
		{
			
			this.Name = "menu_leaderboard";
			TitleStrId = "menu.rankings_title";
		}
		
		// Initialize display objects
		protected override void Init ()
		{
			
			base.Init();
			
			// Fetched here because Destroy nulls it, so each Init must obtain it again.
			_leaderboardBridge 	= Root.GetBridge<LeaderboardsBridge>();
			
			// The separator sits at y 216, between the description at y 180 and the rank list at y
			// 248.
			Sprite c = new BitmapBase(Assets.menuLeaderboards.leaderboard_separator);
			c.Name = "mc_separator";
			c.X = 48.0f;
			c.Y = 216.0f;
			base.AddChild(c);
			
			tf_desc = new TextBase();
			tf_desc.Name = "tf_desc";
			tf_desc.X = 48.0f;
			tf_desc.Y = 180.0f;
			tf_desc.Width = 800.0f;
			tf_desc.Align = TextFormatAlign.Left;
			tf_desc.Text = "DESCRIPTION";
			tf_desc.TextColor = 15396086;
			tf_desc.FontName = "BebasNeue";
			tf_desc.FontSize = 50;
			tf_desc.Filters = TextColors.LightBlueShadowLarge;
			base.AddChild(tf_desc);
			
			// Every banner element is a child of this holder at (1700, 635). The negative offsets
			// below place them above and to the left of its origin.
			mc_bannerHolder = new Sprite();
			mc_bannerHolder.Name = "mc_bannerHolder";
			mc_bannerHolder.X = 1700.0f;
			mc_bannerHolder.Y = 635.0f;
			base.AddChild(mc_bannerHolder);
			
			mc_banner = new BitmapBase(Assets.menuLeaderboards.leaderboard_banner);
			mc_banner.Name = "mc_banner";
			mc_banner.Center();
			mc_bannerHolder.AddChild(mc_banner);
			
			tf_playerRankLabel = new TextBase();
			tf_playerRankLabel.Name = "tf_playerRankLabel"; 
			tf_playerRankLabel.StringID = "menu.rankings_rank";
			tf_playerRankLabel.X = -150.0f;
			tf_playerRankLabel.Y = -70.0f;
			tf_playerRankLabel.FontName = "Roboto";
			tf_playerRankLabel.FontSize = 30;
			tf_playerRankLabel.TextColor = 9869556;
			mc_bannerHolder.AddChild(tf_playerRankLabel);
			
			tf_playerName = new TextBase();
			tf_playerName.Name = "tf_playerName";
			tf_playerName.X = -150.0f;
			tf_playerName.Y = -200.0f;
			tf_playerName.Text = "PLAYER NAME";
			tf_playerName.TextColor = 9869556;
			tf_playerName.FontName = "BebasNeue";
			tf_playerName.FontSize = 60;
			mc_bannerHolder.AddChild(tf_playerName);
			
			tf_playerRank = new TextBase();
			tf_playerRank.Name = "tf_playerRank";
			tf_playerRank.Width = 500.0f;
			tf_playerRank.X = -250.0f;
			tf_playerRank.Y = 50.0f;
			tf_playerRank.Text = "-";
			tf_playerRank.FontName = "BebasNeue";
			tf_playerRank.FontSize = 235;
			GlowFilter f3 = new GlowFilter(Color32.FromARGB (0xaa9d54b1), 52, 36, 2, false);
			tf_playerRank.Filters = new Filter[] { f3};
			mc_bannerHolder.AddChild(tf_playerRank);
			
			mc_portrait = new ChampionPortraitItem();
			mc_portrait.Name = "mc_portrait";
			mc_portrait.ScaleX = 1.05f;
			mc_portrait.ScaleY = 1.05f;
			mc_portrait.X = 28.0f;
			mc_portrait.Y = -344.0f;
			mc_portrait.PortraitAsset.ScaleX = 1.05f;
			mc_portrait.PortraitAsset.ScaleY = 1.06f;
			// Only the portrait image stays visible. Mouse input is disabled, so the banner
			// portrait cannot be tapped.
			mc_portrait.StarAsset.Visible = false;
			mc_portrait.ElementAsset.Visible = false;
			mc_portrait.StarComponentGradientAsset.Visible = false;
			mc_portrait.SfxTouchEnd = null;
			mc_portrait.MouseChildren = false;
			mc_portrait.MouseEnabled = false;
			mc_bannerHolder.AddChild(mc_portrait);
			
			mc_aliasBackground = new BitmapBase(Assets.menuGuild.guild_home_frame_banner);
			mc_aliasBackground.Name = "mc_aliasBackground";
			mc_aliasBackground.X = -164.0f;
			mc_aliasBackground.Y = -520.0f;
			// Hidden until RefreshDisplay selects a clan category.
			mc_aliasBackground.Visible = false;
			mc_bannerHolder.AddChild(mc_aliasBackground);
			
			tf_alias = new TextBase();
			tf_alias.Name = "tf_alias";
			tf_alias.X = -150.0f;
			tf_alias.Y = -365.0f;
			tf_alias.Width = 300.0f;
			tf_alias.FontName = "BebasNeue";
			tf_alias.FontSize = 80;
			tf_alias.TextColor = 13543423;
			tf_alias.UseDefaultShadow = false;
			tf_alias.Align = TextFormatAlign.Center;
			tf_alias.Text = "AAA";
			tf_alias.IsUpperCase = true;
			tf_alias.Visible = false;
			mc_bannerHolder.AddChild(tf_alias);
			
			tf_notAvailable = new TextBase();
			tf_notAvailable.Name = "tf_notAvailable";
			tf_notAvailable.X = -150.0f;
			tf_notAvailable.Y = 50.0f;
			tf_notAvailable.Text = "PLAYER NAME";
			tf_notAvailable.TextColor = 9869556;
			tf_notAvailable.FontName = "Roboto";
			tf_notAvailable.FontSize = 50;
			tf_notAvailable.StringID = "menu.shop_ads_popup_fail_notAvailable_title";
			tf_notAvailable.Visible = false;
			mc_bannerHolder.AddChild(tf_notAvailable);
			
			mc_GuildRankLock = new BitmapBase(Assets.commonIcons.icon_lock_small);
			mc_GuildRankLock.Name = "mc_GuildRankLock";
			mc_GuildRankLock.X = -32.0f;
			mc_GuildRankLock.Y = -410.0f;
			mc_GuildRankLock.Visible = false;
			mc_bannerHolder.AddChild(mc_GuildRankLock);
			
			// Vertical list of RankItem rows in a 1295 by 878 area. The mask below is wider, at
			// 1330, and starts 40 px left and 28 px above the list origin.
			list_rankItems = new ScrollableListBase(ListStrategies.Vertical, typeof(RankItem), new Rectangle(-3.0f, -3.0f, 1295.0f, 878.0f), new Rectangle?(new Rectangle(0.0f, 0.0f, 1295.0f, 875.0f)), 1.0f, 1, 23.0f, 0.0f, false, 0.1f, 0.1f, 0.75f, 20.0f);
			list_rankItems.Name = "list_rankItems";
			list_rankItems.X = 48.0f;
			list_rankItems.Y = 248.0f;
			list_rankItems.AddMask(new Rectangle(-40.0f, -28.0f, 1330.0f, 875.0f));
			base.AddChild(list_rankItems);
			
			Sprite d = new BitmapBase(Assets.commonMisc.bottom_frame);
			d.Name = "mc_bottom";
			d.MouseChildren = false;
			d.MouseEnabled = false;
			// Placed 108 px above the configured master bottom edge.
			d.Y = Config.Global.Master.Bottom - 108.0f;
			base.AddChild(d);
			
			Rectangle e = new Rectangle(0.0f, 0.0f, 2048.0f, 144.0f);
			// Horizontal tab strip, 2048 by 144, at y 1018. The list's own sounds are cleared, so
			// the only tab sound is the one TabsItemSelectHandler plays.
			list_tabs = new ScrollableListBase(ListStrategies.Horizontal, typeof(CommonTabButton), e, new Rectangle?(e), 1.0f, 1, 0.0f, 0.0f, false, 0.1f, 0.1f, 0.75f, 20.0f);
			list_tabs.Name = "list_tabs";
			list_tabs.PreventsTouchEndPropagation = false;
			list_tabs.Y = 1018.0f;
			list_tabs.SfxItemTap = null;
			list_tabs.SfxItemDeselect = null;
			list_tabs.SfxItemSelect = null;
			base.AddChild(list_tabs);
			
		}
		
		//destroy
		protected override void Destroy () {
			base.Destroy();
			
			// Init fetches the bridge again.
			_leaderboardBridge = null;
		}
		
		// Register Event Listeners - done on focus in
		protected override void RegisterFocusedListeners () {
			
			base.RegisterFocusedListeners();
			
			// Attached only while the menu has focus. UnregisterFocusedListeners must remove
			// exactly this set, or every focus-in would add duplicate handlers.
			list_tabs.ItemData += this.TabsItemDataHandler;
			list_tabs.ItemSelect += this.TabsItemSelectHandler;
			list_tabs.ItemDeselect += this.TabsItemDeselectionHandler;
			
			list_rankItems.ItemData += this.RankItemDataHandler;
			list_rankItems.ItemTap += this.RankItemTapHandler;
			
		}
		
		// Unregister Event Listeners - done on focus out
		protected override void UnregisterFocusedListeners () {
			
			base.UnregisterFocusedListeners();
			
			list_tabs.ItemData -= this.TabsItemDataHandler;
			list_tabs.ItemSelect -= this.TabsItemSelectHandler;
			list_tabs.ItemDeselect -= this.TabsItemDeselectionHandler;
			
			list_rankItems.ItemData -= this.RankItemDataHandler;
			list_rankItems.ItemTap -= this.RankItemTapHandler;
			
		}
		
		// Updates Necessary on view activation (typically every time it becomes visible)
		// New instances should prefer to use the OnFocusIn convention instead of OnEntering in order to utilize the focus stack
		protected override void OnFocusIn (object sender, EventArgs e)
		{
			
			base.OnFocusIn(sender, e);
			
			// Bridge initialisation and the tab rebuild happen only while IsDataUpToDate is false.
			// Later focus-ins keep the current tab and rows.
			if(IsDataUpToDate == false){
				
				_leaderboardBridge.Init();
				
				list_tabs.ItemCount	= _leaderboardBridge.GetCategoryCount();
				// Choosing tab 0 is meant to trigger the first data fetch.
				list_tabs.SelectedIndex = 0;
				
				// Set only after the selection. If ItemSelect fires during that assignment, the
				// handler sees false and the initial selection plays no tab sound.
				IsDataUpToDate = true;
			}
		}
		
		private void TabsItemDataHandler (object sender, ListViewItemEventArgs e)
		{
			CommonTabButton tabBtn = e.DisplayItem as CommonTabButton;
			if (tabBtn == null)
				return;
			
			tabBtn.UseTouchEndAsTap = true;
			// The selected state is worked out from the list's index each time a tab is filled, so
			// re-filled tabs show the correct selection.
			tabBtn.IsSelected = list_tabs.SelectedIndex == e.ItemIndex;
			tabBtn.LabelID = _leaderboardBridge.GetCategoryLabel(e.ItemIndex);
		}
		
		private void TabsItemSelectHandler (object sender, ListViewItemEventArgs e)
		{
			
			CommonTabButton tabBtn = e.DisplayItem as CommonTabButton;
			if (tabBtn == null)
				return;
			
			tabBtn.IsSelected = true;
			
			// The sound plays only for selections made after the first load.
			if(IsDataUpToDate == true){
				Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_tabs");
			}
			
			// Every selection fetches fresh data for the new category.
			RefreshData();
		}
		
		
		private void TabsItemDeselectionHandler (object sender, ListViewItemEventArgs e)
		{
			
			CommonTabButton tabBtn = e.DisplayItem as CommonTabButton;
			
			if (tabBtn != null)
				tabBtn.IsSelected = false;
		}
		
		private void RankItemDataHandler (object sender, ListViewItemEventArgs e)
		{
			RankItem rankItem = e.DisplayItem as RankItem;
			if (rankItem == null)
				return;
			
			// The row's data comes from the selected category and the row's position.
			rankItem.ItemVO =  _leaderboardBridge.GetItem(list_tabs.SelectedIndex, e.ItemIndex );
			
			// A category counts as a clan board when its leaderboard id contains "clan".
			// RefreshDisplay uses the same test.
			rankItem.IsGuild = _leaderboardBridge.GetLeaderboardIdByIndex(list_tabs.SelectedIndex).Contains("clan");
				
			// Ranks start at 1 and rows at 0, so rank 5 highlights row index 4. A rank of 0 gives
			// -1, which matches no row.
			rankItem.IsPlayer = (e.ItemIndex == (_leaderboardBridge.GetPlayerRank(list_tabs.SelectedIndex).Rank -1));
			
			rankItem.RefreshDisplay();
		}
		
		private void RankItemTapHandler (object sender, ListViewItemEventArgs e)
		{
			
			RankItem rankItem = e.DisplayItem as RankItem;
			// Clan rows ignore taps. Only player rows open a profile.
			if (rankItem == null || rankItem.IsGuild)
				return;
			
			// A row with an empty id shows the unknown-error alert instead of a profile.
			if (String.IsNullOrEmpty(rankItem.ItemVO.Id)){
				
				Root.UnknownAlert();
				return;
			}
			
			// The null-conditional makes this a no-op when Root is null.
			Root?.GetBridge<PlayerProfileBridge>().ShowPlayerProfile(rankItem.ItemVO.Id);
		}
		
		
		//Callback for data ready
		void OnDataHandler (UILeaderboardRequestResponse obj)
		{
			
			// Ends the "LeaderboardFetchData" transaction begun in RefreshData, whatever the
			// status. The keys must match.
			Root.GetControl<Throbber>().TransactionEnd ("LeaderboardFetchData");
			
			switch (obj.Status) {
				
				case UILeaderboardRequestResponse.RequestStatus.Success :
					// The banner is refreshed before the count is set. Setting ItemCount makes the
					// list fill its rows through RankItemDataHandler.
					RefreshDisplay();
				list_rankItems.ItemCount	= _leaderboardBridge.GetItemCount (list_tabs.SelectedIndex);
				break;
				
				case UILeaderboardRequestResponse.RequestStatus.Timeout :
					// On timeout, the banner is left as it was and the list stays empty, because
					// RefreshData already set it to zero.
					Root.TimeoutAlert();
				break;
				
				default :
					// Any other status still refreshes the banner, clears the rows and shows a
					// generic alert.
					RefreshDisplay();
				list_rankItems.ItemCount	= 0;
				
				String title	= "menu.error_transaction_unknown_title";
				String body 	= "error_transaction_unknown_body";
				
				Root.GetControl<GenericAlert>().Alert (title, body);
				break;
			}
			
		}
		
		private void RefreshDisplay ()
		{
			
			// Read before the branch. The clan branch uses only Rank, and only when the user has a
			// clan.
			RankVO playerRank = _leaderboardBridge.GetPlayerRank (list_tabs.SelectedIndex);
			
			if (_leaderboardBridge.GetLeaderboardIdByIndex (list_tabs.SelectedIndex).Contains ("clan")) {
				
				mc_aliasBackground.Visible	= true;
				mc_portrait.Visible 		= false;
				tf_alias.Visible			= true;
				
				// The user's clan data is looked up by the profile's FedId.
				GameClanComponent clanComponent	= Stage.World.Clan.GetUserComponent<GameClanComponent>(Root.Profile.FedId);
				if (clanComponent.HasClan) {
					
					tf_playerName.Text 					= LocalizationManager.ApplyIdealFont(clanComponent.Clan.Name);
					tf_alias.Text						= LocalizationManager.ApplyIdealFont(clanComponent.Clan.GetClanAlias());
					// The chained assignment hides both the not-available text and the lock icon.
					tf_notAvailable.Visible				= mc_GuildRankLock.Visible = false;
					tf_playerRank.Text					= playerRank.Rank.ToString ();
				} else {
					
					// With no clan, the texts are blanked and the not-available text and lock icon
					// are shown. The alias background stays visible.
					tf_playerRank.Text					= "";
					tf_notAvailable.Visible				= mc_GuildRankLock.Visible = true;
					tf_alias.Text						= "";
					tf_playerName.Text					= "";
				}
				
			} else {
				
				// Player boards show the name, rank and portrait and hide every clan-only element.
				tf_notAvailable.Visible			= mc_GuildRankLock.Visible = false;
				
				tf_playerName.Text				= LocalizationManager.ApplyIdealFont( playerRank.Name );
				tf_playerRank.Text				= playerRank.Rank.ToString ();
				
				mc_portrait.Visible				= true;
				tf_alias.Visible				= mc_aliasBackground.Visible = false;
				mc_portrait.Portrait			= playerRank.Portrait;
				mc_portrait.LoadPortrait ();
				
			}
			
			// The description is updated for every category type.
			tf_desc.StringID 					= _leaderboardBridge.GetLeaderboardDescription (list_tabs.SelectedIndex);
			
		}
		
		private void RefreshData ()
		{
			
			// Emptied first, so no rows are drawn for the newly selected index while its data is
			// still pending.
			list_rankItems.ItemCount = 0;
			
			// The key must match the TransactionEnd call in OnDataHandler.
			Root.GetControl<Throbber>().TransactionBegin ("LeaderboardFetchData", null, true);
			
			_leaderboardBridge.GetRawDataRequest(list_tabs.SelectedIndex, this.OnDataHandler);
			
		}
		
		/// <summary>
		/// Sets a field by numeric token. A non-zero level passes the call to the base class with
		/// level minus one. At level 0, tokens 1 to 14 map to this class's fields in declaration
		/// order; for example, token 3 sets list_rankItems, and token 3 at level 1 is handled by
		/// MenuBase at level 0. Any other token throws FastAccessException.
		/// </summary>
		void IFastAccess.SetFastValue (int token, int level, object value)
		{
			if (level != 0) {
				base.SetFastValue (token, level - 1, value);
			} else {
				switch (token) {
					case 1:
						this._leaderboardBridge = (LeaderboardsBridge)value;
						break;
					case 2:
						this.list_tabs = (ScrollableListBase)value;
						break;
					case 3:
						this.list_rankItems = (ScrollableListBase)value;
						break;
					case 4:
						this.tf_desc = (TextBase)value;
						break;
					case 5:
						this.mc_bannerHolder = (Sprite)value;
						break;
					case 6:
						this.tf_playerName = (TextBase)value;
						break;
					case 7:
						this.tf_playerRankLabel = (TextBase)value;
						break;
					case 8:
						this.tf_playerRank = (TextBase)value;
						break;
					case 9:
						this.mc_banner = (BitmapBase)value;
						break;
					case 10:
						this.mc_portrait = (ChampionPortraitItem)value;
						break;
					case 11:
						this.tf_alias = (TextBase)value;
						break;
					case 12:
						this.mc_aliasBackground = (BitmapBase)value;
						break;
					case 13:
						this.tf_notAvailable = (TextBase)value;
						break;
					case 14:
						this.mc_GuildRankLock = (BitmapBase)value;
						break;
					default:
						throw new FastAccessException (token);
				}
			}
		}
		
		/// <summary>
		/// Reads fields with the same token and level scheme as SetFastValue. The two switches must
		/// keep the same numbering.
		/// </summary>
		object IFastAccess.GetFastValue (int token, int level)
		{
			object obj;
			if (level != 0) {
				obj = base.GetFastValue (token, level - 1);
			} else {
				int num = token;
				switch (num) {
					case 1:
						obj = this._leaderboardBridge;
						break;
					case 2:
						obj = this.list_tabs;
						break;
					case 3:
						obj = this.list_rankItems;
						break;
					case 4:
						obj = this.tf_desc;
						break;
					case 5:
						obj = this.mc_bannerHolder;
						break;
					case 6:
						obj = this.tf_playerName;
						break;
					case 7:
						obj = this.tf_playerRankLabel;
						break;
					case 8:
						obj = this.tf_playerRank;
						break;
					case 9:
						obj = this.mc_banner;
						break;
					case 10:
						obj = this.mc_portrait;
						break;
					case 11:
						obj = this.tf_alias;
						break;
					case 12:
						obj = this.mc_aliasBackground;
						break;
					case 13:
						obj = this.tf_notAvailable;
						break;
					case 14:
						obj = this.mc_GuildRankLock;
						break;
					default:
						throw new FastAccessException (token);
				}
			}
			return obj;
		}
		
	}
}
