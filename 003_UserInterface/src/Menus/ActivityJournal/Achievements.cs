/*
 * Shows the achievements tab of the activity journal as a scrolling list of quest items, with a
 * shop promo panel beside it. Init builds the child controls and fetches the quest and
 * player-profile bridges, which later steps depend on. When the menu gains focus, it re-parses
 * quest data, rebuilds the list if the data is stale, and may place a Google achievements button
 * on the freemium bar. The list pulls each row's data on demand, and quest events can trigger a
 * refresh or a level-up popup. IFastAccess reads and writes the seven child and bridge fields by
 * integer token.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Quest;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.LevelUp;
using UserInterface.Controls.Throbber;
using UserInterface.Menus.ActivityJournal.Controls;
using UserInterface.Bridges.Shop;
using Ixtarex.Aspects;

namespace UserInterface.Menus.ActivityJournal
{
	public class Achievements:JournalMenu, IFastAccess
	{
		#region Constants
		/// <summary>
		/// Quest group index passed to the bridge when counting and fetching rows, so this list
		/// only ever shows group 1.
		/// </summary>
		private const int		ACHIEVEMENT_INDEX			= 1;
		#endregion
		
		#region Fields
		private QuestBridge						_questBridge;
		private PlayerProfileBridge				_playerProfileBridge;
		// Children
		private ShopPromo						mc_promo;
		private ScrollableListBase				list_quests;
		private LevelUpPopUp					mc_levelUpPopUp;
		private PlaceholderButton				btn_debugClaimAll;
		private IconButton 						btn_googleAchievement;
		private static Dictionary<FastTokenKey, int>	__FastAccessMap;
		#endregion

		#region Constructors
		public Achievements()
		{
			Name = "menu_achievements";
			TitleStrId = "menu.quests_title_achievement";
			Tab = JournalTab.Achievements;
			Mockup = "dh6_achievements.png";
		}
		#endregion

		#region Initialization
		protected override void Init()
		{
			base.Init();

			var maskRect = new Rectangle(-3f, -3f, 1952f, 878f);
			var clipRect = new Rectangle(0f, 0f, 1952f, 740f);
			var globalMaskRect = new Rectangle(0f, -30f, 1952f, 934f);
			// The list is built with typeof(QuestItem), so the display items it hands to
			// QuestItemDataHandler are QuestItem instances. The 1952-wide mask starts at -3 and is
			// 878 high, while the clip area stops at 740.
			list_quests = new ScrollableListBase(ListStrategies.ARRANGE_VERTICAL, typeof(QuestItem), maskRect, clipRect, 1f, 1, 24f)
			{
				Name = "list_quests",
				X = 32,
				Y = 144
			};
			// The outer mask reaches 30 units above the list and is 934 high.
			list_quests.AddMask(globalMaskRect);
			AddChild(list_quests);

			// This button is not added to the menu itself. OnFocusIn parents it to the freemium
			// bar instead, and its transparent background leaves only the icon visible.
			btn_googleAchievement = new IconButton("commonButton/btn_square_small.png", "commonIcons/icon_google_achievement.png");
			btn_googleAchievement.X = 500;
			btn_googleAchievement.Y = 0;
			btn_googleAchievement.AssetBackground.Alpha = 0;
			btn_googleAchievement.Name = "btn_google_achievement";
			btn_googleAchievement.Visible = false;
            
			mc_promo = new ShopPromo();
			mc_promo.Name = "mc_promo";
			mc_promo.X = 1592;
			mc_promo.Y = 144;
			AddChild(mc_promo);
		
			btn_debugClaimAll = new PlaceholderButton();
			btn_debugClaimAll.Name = "btn_debugClaimAll";
			btn_debugClaimAll.ScaleX = btn_debugClaimAll.ScaleY = 0.8f;
			btn_debugClaimAll.X = 1630f;
			btn_debugClaimAll.Y = 150f;
			btn_debugClaimAll.Label = "Claim All";
			btn_debugClaimAll.Visible = false;
			AddChild(btn_debugClaimAll);

			// Get bridges
			_questBridge = Root.GetBridge<QuestBridge>();
			_playerProfileBridge = Root.GetBridge<PlayerProfileBridge>();
		}

		protected override void Destroy()
		{
			base.Destroy();
		}
		#endregion

		#region Listeners
		/// <summary>
		/// Subscriptions live only while the menu has focus. Each += here needs a matching -= in
		/// UnregisterFocusedListeners so that handlers are not doubled when focus returns.
		/// </summary>
		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			list_quests.ItemData += QuestItemDataHandler;
			_questBridge.OnQuestEvent += QuestEventHandler;
			
			btn_debugClaimAll.TouchEnd += DebugClaimAllTouchEndHandler;
			btn_googleAchievement.TouchEnd += ShowAchievement;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			list_quests.ItemData -= QuestItemDataHandler;
			_questBridge.OnQuestEvent -= QuestEventHandler;
			
			btn_debugClaimAll.TouchEnd -= DebugClaimAllTouchEndHandler;
			btn_googleAchievement.TouchEnd -= ShowAchievement;
		}
		#endregion
		private void ShowAchievement(object sender, TouchEventArgs touchEvent)
		{
			Stage.World.Social.GetUserComponent<SocialComponent>().ShowAchievement(Sns.GooglePlus);
		}

		protected override void OnFocusIn(object sender, System.EventArgs e)
		{
			base.OnFocusIn(sender, e);
			_questBridge.ParseRawData();
			_questBridge.CheckLevelUp();
			// The list is rebuilt only when the flag is false, so repeated focus changes reuse the
			// current item count.
			if (!IsDataUpToDate)
			{
				RefreshData();
				IsDataUpToDate = true;
			}
			btn_debugClaimAll.Visible = Root.Profile.ShowCheatMenus;
			
			var freemiumBar = Root.GetControl<FreemiumBar>();
			// Without a freemium bar, or when this menu hides it, the Google button stays
			// unparented and invisible. It is shown only on Android with a logged-in Google+
			// session.
			if (freemiumBar != null && ShowFreemiumBar)
			{
				var social = Stage.World.Social.GetUserComponent<SocialComponent>();
				btn_googleAchievement.Visible = PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.Android && social.IsLoggedIn(Sns.GooglePlus);
				freemiumBar.AddChild(btn_googleAchievement);
			}
			
		}

		protected override void OnFocusOut(object sender, System.EventArgs e)
		{
			base.OnFocusOut(sender, e);
			// The button is only hidden here, not removed from the freemium bar. The next
			// OnFocusIn sets its visibility again.
			btn_googleAchievement.Visible = false;
		}

		/// <summary>
		/// Called by the list for each row it needs to draw. The row's index selects an achievement
		/// from group ACHIEVEMENT_INDEX, and that achievement's Type selects its icon.
		/// </summary>
		private void QuestItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var item = e.DisplayItem as QuestItem;
			item.ItemVO = _questBridge.GetItem(ACHIEVEMENT_INDEX, e.ItemIndex);
			item.Icon = _questBridge.GetAchievementIcon(item.ItemVO.Type);
			item.RefreshDisplay();
		}

		private void QuestEventHandler(object sender, QuestEventArgs args)
		{
			switch (args.Type)
			{
				case QuestEventType.RefreshData:
					// Raw data is parsed before RefreshData so that the new item count reflects
					// the update.
					_questBridge.ParseRawData();
					RefreshData();
					break;
				case QuestEventType.ShowPlayerLevelUp:
					ShowLevelUp();
					break;
			}
		}

		private void LevelUpEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// After the popup closes, the energy list is reset to the single entry "Energy" before
			// the freemium bar redraws.
			Energies = new List<string> {"Energy"};
			RefreshFreemiumBarDisplay();
			// Unsubscribing and dropping the reference lets a later ShowLevelUp create a fresh
			// popup without leaving a handler on the old one.
			mc_levelUpPopUp.CloseButton.TouchEnd -= LevelUpEndHandler;
			mc_levelUpPopUp = null;
		}

		private void ShowLevelUp()
		{
			mc_levelUpPopUp = new LevelUpPopUp();
			mc_levelUpPopUp.Name = "mc_levelUpPopUp";
			mc_levelUpPopUp.CloseButton.TouchEnd += LevelUpEndHandler;
			// The popup copies the pending level-up data from the profile bridge. Clearing it
			// afterwards stops DebugClaimAllCallback from raising ShowPlayerLevelUp again for the
			// same level-up.
			mc_levelUpPopUp.LevelUpVO = _playerProfileBridge.PlayerLevelUpData;

			(Root.GetChildByName("layer_popUps") as Sprite).AddChild(mc_levelUpPopUp);
			mc_levelUpPopUp.Show();
			mc_levelUpPopUp.PlayAnimation();
			_playerProfileBridge.PlayerLevelUpData = null;
		}

		private void RefreshData()
		{
			// Setting ItemCount makes the list request rows through QuestItemDataHandler.
			list_quests.ItemCount = _questBridge.GetQuestCount(ACHIEVEMENT_INDEX);
			mc_promo.ItemVO = Root.GetBridge<ShopBridge>().GetPromoBundle();
		}

		private void DebugClaimAllTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Show throbber while processing
			Root.GetControl<Throbber>().TransactionBegin("DebugClaimAllTouchEndHandler");

			// The transaction key must equal the string passed to TransactionEnd in the callback
			// for the throbber to close.
			_questBridge.DebugClaimAllRequest(Game.AchievementType.Invalid);

			// Force refresh data in 4 seconds.
			Tween.DelayedCall(4000f, DebugClaimAllCallback);
		}
		
		private void DebugClaimAllCallback(object param)
		{
			// Skips the rest when the menu is no longer attached to a root or stage by the time
			// the delayed call fires.
			if(Root == null || Stage == null)
				return;

			// Hide throbber
			Root.GetControl<Throbber>().TransactionEnd("DebugClaimAllTouchEndHandler");
			// Refresh data
			_questBridge.ParseRawData();
			RefreshData();
			// Show level up
			if (Root.GetBridge<PlayerProfileBridge>().PlayerLevelUpData != null)
				_questBridge.DispatchEvent(this, QuestEventType.ShowPlayerLevelUp);
		}
		#region Aspect-generated fast accessors
		/// <summary>
		/// A nonzero level is passed on with level minus one. At level 0, tokens 1 to 7 write the
		/// matching field, and any other token throws FastAccessException.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level != 0)
			{
				__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
			}
			else
			{
				switch (token)
				{
					case 1:
						_questBridge = (UserInterface.Bridges.Quest.QuestBridge)value;
						break;
					case 2:
						_playerProfileBridge = (UserInterface.Bridges.PlayerProfile.PlayerProfileBridge)value;
						break;
					case 3:
						mc_promo = (UserInterface.Menus.ActivityJournal.Controls.ShopPromo)value;
						break;
					case 4:
						list_quests = (UserInterface.Components.ScrollableListBase)value;
						break;
					case 5:
						mc_levelUpPopUp = (UserInterface.Controls.LevelUp.LevelUpPopUp)value;
						break;
					case 6:
						btn_debugClaimAll = (UserInterface.Controls.CommonButtons.PlaceholderButton)value;
						break;
					case 7:
						btn_googleAchievement = (UserInterface.Controls.CommonButtons.IconButton)value;
						break;
					default:
						throw new FastAccessException(token);
				}
			}
		}

		/// <summary>
		/// Mirrors SetFastValue: tokens 1 to 7 at level 0 return the same fields, and other tokens
		/// throw.
		/// </summary>
		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level != 0)
			{
				return __n7e112281d370f3d69a0cd4d1(token, level - 1);
			}
			else
			{
				switch (token)
				{
					case 1:
						return _questBridge;
					case 2:
						return _playerProfileBridge;
					case 3:
						return mc_promo;
					case 4:
						return list_quests;
					case 5:
						return mc_levelUpPopUp;
					case 6:
						return btn_debugClaimAll;
					case 7:
						return btn_googleAchievement;
					default:
						throw new FastAccessException(token);
				}
			}
		}
		
		/// <summary>
		/// Synchronized on a static method locks on the type, so concurrent first calls build the
		/// map only once.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		protected static int bgv(FastTokenKey fastTokenKey, int level)
		{
			if(__FastAccessMap == null)
			{
				__FastAccessMap = new Dictionary<FastTokenKey, int>(7)
				{
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Achievements", "_questBridge"), 1},
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Achievements", "_playerProfileBridge"), 2},
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Achievements", "mc_promo"), 3},
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Achievements", "list_quests"), 4},
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Achievements", "mc_levelUpPopUp"), 5},
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Achievements", "btn_debugClaimAll"), 6},
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Achievements", "btn_googleAchievement"), 7},
				};
			}
			// A known key returns its token with the level in bits 24 and above. For example,
			// list_quests at level 2 gives 4 | (2 << 24) = 33554436. An unknown key goes to bgt
			// with level plus one.
			int v;
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out v))
			{
				v = bgt(fastTokenKey, level + 1);
			}
			else
			{
				v |= (level << 24);
			}
			return v;
		}
		#endregion
	}
}
