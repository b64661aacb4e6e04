/*
 * Builds a side panel with a translucent black backdrop and six stacked buttons, and sets the
 * panel's Bounds from that backdrop. RegisterEventListeners and UnregisterEventListeners attach
 * and detach the same touch handlers in pairs. Each handler either pushes a menu type onto
 * Root.MenuStack or shows an alert, then hides the panel. Fields are reachable through IFastAccess
 * with seven tokens; bok resolves names to tokens and hands unknown names to SidePanel.brp.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;
using UserInterface.Menus.Debug;
using UserInterface.Menus.Gacha;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.PowerUp;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface.Controls.FreemiumBar
{
	public class NavigationPanel : SidePanel, IFastAccess
	{

		private NavigationPanelButton btn_champions;
		
		private NavigationPanelButton btn_powerUp;
		
		private NavigationPanelButton btn_mailbox;
		
		private NavigationPanelButton btn_friends;
		
		private NavigationPanelButton btn_shop;
		
		private NavigationPanelButton btn_gacha;
		
		private Sprite mc_background;
		
		private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;
		
		public NavigationPanel()
		{
			mc_background = new Sprite();
			mc_background.Name = "mc_background";
			mc_background.Graphics.BeginFill(Color32.Black);
			// The backdrop is 324 by 1042 and drawn at 80% opacity; Show sets this same height
			// again.
			mc_background.Graphics.DrawRect(0, 0, 324, 1042);
			mc_background.Graphics.EndFill();
			mc_background.Alpha = 0.8f;
			mc_content.AddChild(mc_background);
			// Buttons are 130 units apart and placed bottom-up: slot counts down from 5, so gacha
			// sits at 650, shop 520, font test 390, mailbox 260, power up 130 and champions at 0.
			float spacing = 130f;
			int slot = 5;
			btn_gacha = new NavigationPanelButton(uiFreemiumBar.icon_gacha);
			btn_gacha.Name = "btn_gacha";
			btn_gacha.X = 0;
			// The post-decrement uses the current slot before lowering it, so reordering these
			// blocks changes which button lands in which slot.
			btn_gacha.Y = spacing * slot--;
			btn_gacha.Label = "GACHA";
			mc_content.AddChild(btn_gacha);
			btn_shop = new NavigationPanelButton(uiFreemiumBar.icon_shop);
			btn_shop.Name = "btn_shop";
			btn_shop.X = 0;
			btn_shop.Y = spacing * slot--;
			btn_shop.Label = LocalizationManager.FromStringID("menu.shop_title");
			mc_content.AddChild(btn_shop);
			btn_friends = new NavigationPanelButton(uiFreemiumBar.icon_gacha);
			btn_friends.Name = "btn_friends";
			btn_friends.X = 0;
			btn_friends.Y = spacing * slot--;
			btn_friends.Label = "Font Tests";
			mc_content.AddChild(btn_friends);
			btn_mailbox = new NavigationPanelButton(uiFreemiumBar.icon_gacha);
			btn_mailbox.Name = "btn_mailbox";
			btn_mailbox.X = 0;
			btn_mailbox.Y = spacing * slot--;
			btn_mailbox.Label = "MAILBOX";
			mc_content.AddChild(btn_mailbox);
			btn_powerUp = new NavigationPanelButton(uiFreemiumBar.icon_shop);
			btn_powerUp.Name = "btn_powerUp";
			btn_powerUp.X = 0;
			btn_powerUp.Y = spacing * slot--;
			btn_powerUp.Label = "POWER UP";
			mc_content.AddChild(btn_powerUp);
			btn_champions = new NavigationPanelButton(uiFreemiumBar.icon_gacha);
			btn_champions.Name = "btn_champions";
			btn_champions.X = 0;
			btn_champions.Y = spacing * slot--;
			btn_champions.Label = "CHAMPIONS";
			mc_content.AddChild(btn_champions);
			// Bounds come from the backdrop alone, measured in this panel's own coordinate space,
			// so buttons extending past it would not enlarge them.
			base.Bounds = mc_background.GetBounds(this);
			// The champions button shows a fixed notification of "8", and mailbox and shop are
			// marked locked, though both still have TouchEndHandler attached.
			btn_champions.NotificationLabel = "8";
			btn_mailbox.IsLocked = true;
			btn_shop.IsLocked = true;
		}
		
		protected override void RegisterEventListeners()
		{
			base.RegisterEventListeners();
			btn_friends.TouchEnd += FriendsTouchEndHandler;
			btn_gacha.TouchEnd += GachaTouchEndHandler;
			btn_champions.TouchEnd += ChampionsTouchEndHandler;
			btn_mailbox.TouchEnd += TouchEndHandler;
			btn_powerUp.TouchEnd += PowerUpTouchEndHandler;
			btn_shop.TouchEnd += TouchEndHandler;
		}
		
		/// <summary>
		/// Each += in RegisterEventListeners needs a matching -= here with the same handler, or
		/// that handler keeps firing after the panel unregisters.
		/// </summary>
		protected override void UnregisterEventListeners()
		{
			base.UnregisterEventListeners();
			btn_friends.TouchEnd -= FriendsTouchEndHandler;
			btn_gacha.TouchEnd -= GachaTouchEndHandler;
			btn_champions.TouchEnd -= ChampionsTouchEndHandler;
			btn_mailbox.TouchEnd -= TouchEndHandler;
			btn_powerUp.TouchEnd -= PowerUpTouchEndHandler;
			btn_shop.TouchEnd -= TouchEndHandler;
		}
		
		public override void Show()
		{
			base.Show();
			// The backdrop height is set back to 1042 after base.Show has run.
			mc_background.Height = 1042f;
		}
		
		private void ChampionsTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Champions and power up clear the inventory bridge's selected indexes before pushing
			// their menu; gacha and the font test push theirs without doing so.
			Root.GetBridge<InventoryBridge>().ClearSelectedIndexes();
			Root.MenuStack.Push(typeof(ChampionInventory), null);
			Hide();
		}
		
		private void PowerUpTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Root.GetBridge<InventoryBridge>().ClearSelectedIndexes();
			Root.MenuStack.Push(typeof(PowerUp), null);
			Hide();
		}
		
		private void GachaTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Pushing the menu happens before Hide, so the new menu is on the stack by the time
			// the panel starts hiding.
			Root.MenuStack.Push(typeof(Gacha), null);
			Hide();
		}
		
		private void FriendsTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// btn_friends opens the FontTest menu, which matches its "Font Tests" label.
			Root.MenuStack.Push(typeof(FontTest), null);
			Hide();
		}
		
		private void TouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Mailbox and shop share this handler, which shows a generic alert with ok and cancel
			// button string IDs instead of opening a menu.
			Root.GetControl<GenericAlert.GenericAlert>().Alert("Feature currently unavailable !", "", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true);
			Hide();
		}
		
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level == 0)
			{
				switch (token)
				{
				case 1:
					// Tokens 1 to 7 must stay in step with the numbers that bok assigns to the
					// same field names, in both this switch and GetFastValue.
					btn_champions = (NavigationPanelButton)value;
					break;
				case 2:
					btn_powerUp = (NavigationPanelButton)value;
					break;
				case 3:
					btn_mailbox = (NavigationPanelButton)value;
					break;
				case 4:
					btn_friends = (NavigationPanelButton)value;
					break;
				case 5:
					btn_shop = (NavigationPanelButton)value;
					break;
				case 6:
					btn_gacha = (NavigationPanelButton)value;
					break;
				case 7:
					mc_background = (Sprite)value;
					break;
				default:
					throw new FastAccessException(token);
				}
			}
			else
			{
				// Levels above 0 are passed to the base with one level removed, which matches how
				// bok adds a level for each step up the hierarchy.
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
			}
		}
		
		object IFastAccess.GetFastValue(int token, int level)
		{
			object result;
			if (level == 0)
			{
				switch (token)
				{
				case 1:
					result = btn_champions;
					break;
				case 2:
					result = btn_powerUp;
					break;
				case 3:
					result = btn_mailbox;
					break;
				case 4:
					result = btn_friends;
					break;
				case 5:
					result = btn_shop;
					break;
				case 6:
					result = btn_gacha;
					break;
				case 7:
					result = mc_background;
					break;
				default:
					throw new FastAccessException(token);
				}
			}
			else
			{
				// Reads for levels above 0 likewise go to the base with the level lowered by one.
				result = base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
			}
			return result;
		}
		
		/// <summary>
		/// The lock makes the lazy creation of the shared static map run only once when several
		/// threads call in at the same time.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		protected static int bok(FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, int>(7)
				{

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.NavigationPanel", "btn_champions"),
						1
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.NavigationPanel", "btn_powerUp"),
						2
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.NavigationPanel", "btn_mailbox"),
						3
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.NavigationPanel", "btn_friends"),
						4
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.NavigationPanel", "btn_shop"),
						5
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.NavigationPanel", "btn_gacha"),
						6
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.NavigationPanel", "mc_background"),
						7
					}

				};
			}
			int result;
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out result))
			{
				// An unknown name is looked up in SidePanel's map one level deeper, so inherited
				// members resolve to their owner's token.
				result = SidePanel.brp(fastTokenKey, level + 1);
			}
			else
			{
				// The level sits in the bits from 24 up: btn_gacha at level 0 stays 6, and at
				// level 2 it becomes 6 | (2 << 24) = 33554438.
				result |= level << 24;
			}
			return result;
		}
	}
}
