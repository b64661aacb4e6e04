/*
 * Builds and drives the PvP rivals menu: a scrolling list of rivals read from MobaBridge, plus an
 * instruction text, a PvP shop button and a hint button. On focus the list is filled on demand
 * through RivalsItemDataHandler, and RefreshData scrolls toward the first available rival and asks
 * LiveOpsBridge for the skip-ad state. Tapping an available rival stores the match selection in
 * GameplayBridge and opens team selection. Tapping any other rival either explains why no ad can
 * be shown or offers an ad, whose success reloads the list. IFastAccess and bgc map integer tokens
 * to this class's fields for reading and writing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CommonButtons = UserInterface.Controls.CommonButtons;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using GenericAlert = UserInterface.Controls.GenericAlert.GenericAlert;
using IListStrategy = Ixtarex.Engine.UI.Controls.List.IListStrategy;
using ItemDataDelegate = Ixtarex.Engine.UI.Controls.List.ItemDataDelegate;
using ItemTapDelegate = Ixtarex.Engine.UI.Controls.List.ItemTapDelegate;
using ListViewItemEventArgs = Ixtarex.Engine.UI.Controls.ListViewItemEventArgs;
using UserInterface.Assets;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.LiveOps;
using UserInterface.Bridges.MOBA;
using UserInterface.Bridges.Shop;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Arena.Controls;
using UserInterface.Menus.Help;
using UserInterface.Menus.Shop;
using UserInterface.Menus.TeamSelection;

namespace UserInterface.Menus.Arena
{
	public class Rivals : MenuBase, IFastAccess
	{
		public ScrollableListBase ListRivals
		{
			get { return list_rivals; }
		}
		
		private MobaBridge _mobaBridge;
		private TextBase tf_instructions;
		private ScrollableListBase list_rivals;
		private SimpleButton btn_pvpShop;
		private SimpleButton btn_hint;
		
		/// <summary>
		/// Budget for ad-state retries: it is decremented before being tested, so from 3 a run of
		/// failures causes two more requests, three in all. Only GetAdStateCallback and
		/// SetFastValue change it.
		/// </summary>
		private int retryNumForAds = 3;
		
		public Rivals()
		{
			this.Name = "menu_rivals";
			this.TitleStrId = "menu.challengers_title";

			// These energy and currency ids select what the menu shows beside the title; they are
			// set here, before Init runs.
			this.Energies = new List<string>{"EnergyPVP"}; 
			this.Currencies.Add("Pvp");

			ViewId = "menu_rivals";
			Mockup = "dh6_challengers_02.png";			
		}
		
		#region DisplayObject implementation
		
		protected override void Init()
		{
			base.Init();
			
			BitmapBase mc_rivalPicture = new BitmapBase(menuRivals.rivals_picture);
			mc_rivalPicture.Name = "mc_rivalPicture";
			mc_rivalPicture.X = 1000f;
			mc_rivalPicture.Y = 20f;
			this.AddChild(mc_rivalPicture);
			
			BitmapBase mc_separator = new BitmapBase(menuRivals.rivals_separator);
			mc_separator.Name = "mc_separator";
			mc_separator.X = 47f;
			mc_separator.Y = 252f;
			this.AddChild(mc_separator);

			// Rivals List
			Rectangle list_view_area = new Rectangle(0f, 0f, 1360f-70, 852);
			// The strategy and item type make the list create RivalItem rows and ask for their
			// data through the ItemData event instead of holding a data array.
			list_rivals = new ScrollableListBase((IListStrategy)new Ixtarex.Engine.UI.Controls.List.TopAlignedList(), typeof(RivalItem), list_view_area, null, 1f, 1, 24f, 0f, false, 0.1f, 0.1f, 0.75f, 20f);
			list_rivals.Name = "list_rivals";
			list_rivals.X = 48f;
			list_rivals.Y = 302f;
			list_rivals.SfxItemTap = "sfx_ui_confirm";
			// The mask starts 37 pixels above the list and is 889 tall (37 + 852), so its bottom
			// edge meets the bottom of the 852-high view area. It is also 70 pixels wider than
			// that area.
			list_rivals.AddMask(new Rectangle(0f, -37f, 1360f, 889));
			this.AddChild(list_rivals);
			
			// Instructions
			tf_instructions = new TextBase();
			tf_instructions.Name = "tf_instructions";
			tf_instructions.X = 45f;
			tf_instructions.Y = 200f;
			tf_instructions.Width = 1300f;
			tf_instructions.FontName = "Roboto";
			tf_instructions.FontSize = 35;
			tf_instructions.TextColor = 0x8892C8u;
			tf_instructions.Align = TextFormatAlign.Left;

			tf_instructions.StringID = "menu.challengers_menu_desc";			
			AddChild(tf_instructions);
			
			// PVP Shop Button
			btn_pvpShop = new SimpleButton(commonButton.btn_large);
			btn_pvpShop.Name = "btn_pvpShop";
			btn_pvpShop.X = 1530;
			btn_pvpShop.Y = 1005;
			btn_pvpShop.LabelID = "menu.mobarewards_btn_pvp_shop";
			AddChild(btn_pvpShop);
			
			// Hint button
			btn_hint = new SimpleButton(commonButton.button_help,true);
			btn_hint.Name = "btn_hint";
			btn_hint.X = 1980;
			btn_hint.Y = 175;
			// The null-conditional makes the comparison false when DescID is null, so the button
			// is hidden both then and when the list is empty.
			btn_hint.Visible = (LocalizationManager.GetHintStringIdsList("challengers").DescID?.Count > 0);
			AddChild(btn_hint);
			
			_mobaBridge = Root.GetBridge<MobaBridge>();
			
			// Rivals list tutorial target
			TutorialBridgeRef.RegisterTarget("rivals_list_rivals", list_rivals, 460f, 0f, null);
		}
		
		protected override void Destroy()
		{
			_mobaBridge = null;
			
			// Rivals list tutorial target
			TutorialBridgeRef.UnregisterTarget("rivals_list_rivals");
			
			base.Destroy();
		}
		
		#endregion
		
		#region MenuBase implementation
		
		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();

			// Handlers are added on focus and removed in UnregisterFocusedListeners, one for one,
			// so a menu that loses focus stops reacting to list and button events.
			list_rivals.ItemData += RivalsItemDataHandler;
			list_rivals.ItemTap += RivalsItemTapHandler;
			btn_pvpShop.TouchEnd += PvpShopTouchEndHandler;
			btn_hint.TouchEnd += HelpTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();

			list_rivals.ItemData -= RivalsItemDataHandler;
			list_rivals.ItemTap -= RivalsItemTapHandler;
			btn_pvpShop.TouchEnd -= PvpShopTouchEndHandler;
			btn_hint.TouchEnd -= HelpTouchEndHandler;
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);

			// Clears the MOBA unlock marker with an empty id each time the menu gains focus.
			GameplayBridge.LevelType = LevelType.MOBA;
			this.Root.GetBridge<GameplayBridge>().ClearUnlockable(LevelType.MOBA,"");

			// IsDataUpToDate stops the list count and ad state from being fetched again on every
			// focus. The list is rebuilt only the first time, or after the flag has been cleared.
			if (!IsDataUpToDate)
			{
				RefreshData();
				IsDataUpToDate = true;
			}
		}

		#endregion
		
		#region Private methods
		
		/// <summary>
		/// Called for each row the list needs. It binds the rival at that index, updates its
		/// cooldown against server time and tags the skip button with the ad pointcut. Open,
		/// unlocked rivals are also recorded in the MOBA mission history.
		/// </summary>
		private void RivalsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			RivalItem item = e.DisplayItem as RivalItem;
			item.RivalVO = _mobaBridge.GetRival(e.ItemIndex);
			item.RefreshCooldown(_mobaBridge.Profile.GetServerTime());
			item.ButtonIncentivize.Pointcut = "pointcut_skip_challenger";

			if (item.IsAvailable && !item.RivalVO.IsLocked)
			{
				this.Root.GetBridge<GameplayBridge>().AddScenarioMissionHistory(LevelType.MOBA, item.RivalVO.ScenarioId, item.RivalVO.MissionId, item.RivalVO.Difficulty);
			}
		}
		
		private void RivalsItemTapHandler(object sender, ListViewItemEventArgs e)
		{
			RivalItem item = e.DisplayItem as RivalItem;
			
			// The selection is passed through GameplayBridge's static fields, so they must all be
			// set before TeamSelection is pushed and reads them.
			if (item.IsAvailable)
			{
				GameplayBridge.LevelType = LevelType.MOBA;
				GameplayBridge.ScenarioID = item.RivalVO.ScenarioId;
				GameplayBridge.MissionID = item.RivalVO.MissionId;
				GameplayBridge.Difficulty = item.RivalVO.Difficulty;
				
				Root.ActiveGameMode = RootManager.MenuGameMode.Rivals;
				
				MenuStack.Push(typeof(TeamSelection.TeamSelection));
			}
			else
			{
				GameAdsComponent.AdState adState;
				// A missing entry in AdStates means the state has not arrived yet. That case falls
				// through to the same offer popup as any state other than Limit or NotAvailable.
				if (this.Root.GetBridge<LiveOpsBridge>().AdStates.TryGetValue("pointcut_skip_challenger", out adState))
				{
					if (adState == GameAdsComponent.AdState.Limit)
					{
						Root.GetControl<GenericAlert>().Alert("menu.shop_ads_popup_fail_limit_body", 
							"menu.shop_ads_popup_fail_limit_title", 
							"menu.common_btn_ok", 
							"menu.common_btn_cancel", null, 
							false, false, null, null);
					}
					else if (adState == GameAdsComponent.AdState.NotAvailable)
					{
						Root.GetControl<GenericAlert>().Alert("menu.shop_ads_popup_fail_notAvailable_body", 
							"menu.shop_ads_popup_fail_notAvailable_title", 
							"menu.common_btn_ok", 
							"menu.common_btn_cancel", null, 
							false, false, null, null);
					}
					else
					{						
						// The row index is passed as the last argument, and IncentivizeCallback
						// reads it back from args.Params.
						Root.GetControl<GenericAlert>().Alert("menu.challengers_incentivize_popUp_body", 
							"menu.common_incentivize_popUp_title", 
							"menu.common_btn_ok", 
							"menu.common_btn_cancel", IncentivizeCallback, 
							true, false, null, e.ItemIndex);
					}
				}
				else
				{
					Root.GetControl<GenericAlert>().Alert("menu.challengers_incentivize_popUp_body", 
						"menu.common_incentivize_popUp_title", 
						"menu.common_btn_ok", 
						"menu.common_btn_cancel", IncentivizeCallback, 
						true, false, null, e.ItemIndex);		
				}
			}
		}
		
		private void IncentivizeCallback(object sender, PopUpAnswer args)
		{
			// Only the OK answer (action 0) requests an ad. Cancel or other answers do nothing.
			if ((int)args.Action == 0)//ok
			{
				list_rivals.GetItemByDataIndex((int)args.Params);
				// Starts a throbber transaction under the pointcut key, which
				// IncentivizeRefreshCallback ends with the same key once the ad request answers.
				Root.GetControl<Throbber>().TransactionBegin("pointcut_skip_challenger",null,true);
				Root.GetBridge<LiveOpsBridge>().RequestAd("pointcut_skip_challenger",IncentivizeRefreshCallback,(int)args.Params);
			}
		}
		
		private void IncentivizeRefreshCallback(GameAdsComponent.AdsRequestResponse obj)
		{
			// Every later step goes through Root, so a response that arrives while Root is null is
			// ignored.
			if (this.Root == null)
			{
				return;
			}

			Root.GetControl<Throbber>().TransactionEnd("pointcut_skip_challenger");
			if (obj.Status == UserInterfaceRequestResponse.RequestStatus.OK)
			{
				// On success the list count and scroll position are rebuilt, so the rival whose
				// cooldown the ad skipped shows as available.
				RefreshData();
			}
			else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
			{
				Root.TimeoutAlert(false);
			}
			else
			{
				Root.UnknownAlert(false);
			}
		}

		private void GetAdStateCallback(GameAdsComponent.AdsRequestResponse obj)
		{
			if (this.Root == null)
			{
				return;
			}

			if (obj.Status == UserInterfaceRequestResponse.RequestStatus.OK)
			{
				// Stores the fetched state in LiveOpsBridge.AdStates, which RivalsItemTapHandler
				// reads to pick its popup.
				this.Root.GetBridge<LiveOpsBridge>().UpdateAdState("pointcut_skip_challenger",obj.AdState);
			}
			else
			{
				// Each non-OK answer spends one retry. Example: 3 becomes 2 and retries, 2 becomes
				// 1 and retries, 1 becomes 0 and stops. RefreshData does not restore the count.
				if (--retryNumForAds > 0)
				{
					this.Root.GetBridge<LiveOpsBridge>().GetAdState("pointcut_skip_challenger",GetAdStateCallback, taskTokenSource.Token);
				}
			}
		}
		
		private void PvpShopTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Dictionary<string, object> paramsObj = new Dictionary<string, object>();
			// The shop is opened on the tab whose index ShopBridge reports for the PvP category
			// id.
			paramsObj["tabIndex"] = Root.GetBridge<ShopBridge>().GetCategoryIndex("menu.shop_tab_pvp");
			Root.MenuStack.Push(typeof(ShopView), paramsObj);
		}
		
		private void HelpTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			HintParams paramsObj = new HintParams("challengers");
			MenuStack.Push(typeof(Hints), paramsObj);
		}
		
		private void RefreshData()
		{
			list_rivals.ItemCount = _mobaBridge.GetRivalsCount();
			// Display first available rival
			int availableIndex = this.Root.GetBridge<GameplayBridge>().GetFirstAvailableRivalIndex(false);
			// Scrolls only when the first available rival lies beyond one screen. Example: with 4
			// visible rows and index 10, DisplayList(6) is called; with index 3 the list stays at
			// the top.
			if ((availableIndex > list_rivals.VisibleItems))
				list_rivals.DisplayList(availableIndex - list_rivals.VisibleItems);

			// The cancellation token from the base menu is passed along with the request, and the
			// answer arrives in GetAdStateCallback.
			this.Root.GetBridge<LiveOpsBridge>().GetAdState("pointcut_skip_challenger",GetAdStateCallback, taskTokenSource.Token);
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// A level of 0 addresses this class's own fields. Higher levels go to the base class
			// with the level reduced by one, so each inheritance step consumes one level.
			if (level != 0)
			{
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
				return;
			}
			switch (token)
			{
			// Token 7 is the read-only ListRivals property, so a write to it is accepted and
			// ignored.
			case 7: 
				return;
			case 1: 
				retryNumForAds = (int)value;
				return;
			case 2: 
				_mobaBridge = (MobaBridge)value;
				return;
			case 3: 
				tf_instructions = (TextBase)value;
				return;
			case 4: 
				list_rivals = (ScrollableListBase)value;
				return;
			case 5: 
				btn_pvpShop = (SimpleButton)value;
				return;
			case 6: 
				btn_hint = (SimpleButton)value;
				return;
			}
			// Tokens outside 1–7 at level 0 throw FastAccessException.
			throw new FastAccessException(token);
		}

		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level != 0)
			{
				return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
			}
			switch (token)
			{
			case 1: 
				return this.retryNumForAds;
			case 2: 
				return this._mobaBridge;
			case 3: 
				return this.tf_instructions;
			case 4: 
				return this.list_rivals;
			case 5: 
				return this.btn_pvpShop;
			case 6: 
				return this.btn_hint;
			// Reads the property, which returns the same list as token 4.
			case 7: 
				return this.ListRivals;
			}
			throw new FastAccessException(token);
		}

		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		/// <summary>
		/// Synchronized locks on the type, so two callers cannot both see a null map and build it
		/// twice.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int bgc(FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new Dictionary<FastTokenKey, int>(7)
				{
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Rivals", "retryNumForAds")] = 1,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Rivals", "_mobaBridge")] = 2,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Rivals", "tf_instructions")] = 3,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Rivals", "list_rivals")] = 4,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Rivals", "btn_pvpShop")] = 5,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Rivals", "btn_hint")] = 6,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Arena.Rivals", "ListRivals")] = 7,
				};
			}
			int token;
			// A key not declared here is looked up in MenuBase.brk with level + 1, one step
			// further up the hierarchy.
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
			{
				token = UserInterface.Components.MenuBase.brk(fastTokenKey, level + 1);
			}
			else
			{
				// A local match keeps its token in the low bits and the level from bit 24 up.
				// Example: list_rivals (4) at level 2 gives 4 | 0x02000000 = 33554436.
				token = (token | (level << 24));
			}
			return token;
		}
		#endregion
	}
}
