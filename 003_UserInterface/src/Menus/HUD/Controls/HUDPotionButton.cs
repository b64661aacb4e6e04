/*
 * A HUD potion button that shows a remaining quantity and a cooldown count, and dims and disables
 * itself while it cannot be used. SetState lowers the alpha of mc_content to 0.4 and turns off
 * mouse input. IsInCooldown stores its state in the cooldown label's visibility rather than in a
 * field. The Cooldown and Quantity setters re-enable the button only when the quantity is above
 * zero and the cooldown is zero or less. The FastAccess members follow the same token scheme as
 * the other HUD controls.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.OnlinePlatform;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Config;

namespace UserInterface.Menus.HUD.Controls
{
	public class HUDPotionButton : ButtonBase, IFastAccess
	{
		public int Cooldown
		{
			get
			{
				return _cooldown;
			}
			set
			{
				_cooldown = value;
				
				// The label text is updated on every assignment, including values of zero or
				// below.
				tf_cooldown.Text = _cooldown.ToString();
				
				// This setter can only end a cooldown. Callers must set IsInCooldown to true
				// themselves to start one.
				if (_cooldown <= 0 && _quantity > 0)
					IsInCooldown = false;
			}
		}
		
		public bool IsInCooldown
		{
			get
			{
				return tf_cooldown.Visible;
			}
			set
			{
				// The early return skips redundant SetState calls when the value has not changed.
				if (tf_cooldown.Visible == value) return;
				
				tf_cooldown.Visible = value;
				
				// Starting a cooldown dims the button; ending one re-enables it.
				SetState(!value);
			}
		}
		
		public int Quantity
		{
			get
			{
				return _quantity;
			}
			set
			{
				// Because _quantity starts at -1, the first assignment of 0 still passes this
				// check and updates the label.
				if (_quantity == value) return;
				
				_quantity = value;
				
				tf_quantity.Text = _quantity.ToString();
				
				// Possible outcomes: 0 dims the button. A positive quantity with a finished
				// cooldown clears the cooldown, which re-enables the button. A positive quantity
				// outside a cooldown enables the button. A positive quantity during a running
				// cooldown changes nothing.
				if (_quantity == 0)
				{
					SetState(false);
				}
				else if (_quantity > 0 && _cooldown <= 0 && IsInCooldown)
					IsInCooldown = false;
				else if (_quantity > 0 && !IsInCooldown)
					SetState(true);
			}
		}
		
		private int _cooldown;
		/// <summary>
		/// The sentinel -1 guarantees that the first Quantity assignment is never treated as
		/// unchanged.
		/// </summary>
		private int _quantity = -1;
		
		private AssetBase
			mc_background,
			mc_icon,
			mc_quantityBg;
		
		private TextBase
			tf_cooldown,
			tf_quantity;
		
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		
		public HUDPotionButton()
		{
			//mc_background
			mc_background = new AssetBase(menuHUD.hud_potion_background);
			mc_background.Name = "mc_background";
			mc_background.X = mc_background.Width / -2;
			mc_background.Y = mc_background.Height / -2;
			mc_content.AddChild(mc_background);
			
			//mc_icon
			mc_icon = new AssetBase(menuHUD.hud_icon_potion_on);
			mc_icon.Name = "mc_icon";
			mc_icon.X = -55;
			mc_icon.Y = -68;
			mc_content.AddChild(mc_icon);
			
			//mc_quantityBg
			mc_quantityBg = new AssetBase(menuHUD.hud_potion_background_quantity);
			mc_quantityBg.Name = "mc_quantityBg";
			mc_quantityBg.X = 20;
			mc_quantityBg.Y = 25;
			mc_content.AddChild(mc_quantityBg);
			
			//tf_cooldown
			tf_cooldown = new TextBase();
			tf_cooldown.Name = "tf_cooldown";
			tf_cooldown.FontName = "BebasNeue";
			tf_cooldown.FontSize = 70;
			tf_cooldown.X = -77;
			tf_cooldown.Width = mc_background.Width;
			tf_cooldown.Visible = false;
			// The cooldown label is added to the button itself rather than to mc_content, so the
			// alpha set by SetState does not dim it.
			AddChild(tf_cooldown);
			
			//tf_quantity
			tf_quantity = new TextBase();
			tf_quantity.Name = "tf_quantity";
			tf_quantity.FontName = "Roboto";
			tf_quantity.FontSize = 30;
			tf_quantity.Width = mc_quantityBg.Width;
			tf_quantity.X = 20;
			tf_quantity.Y = 49;
			mc_content.AddChild(tf_quantity);
			
			IgnoreSpamDisable = true;
		}
		
		/// <summary>
		/// The alpha change applies only to mc_content's children.
		/// </summary>
		private void SetState(bool enabled)
		{
			mc_content.Alpha = enabled ? 1f : 0.4f;
			MouseEnabled = enabled;
		}
		
		#region FastAccess
		
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level == 0)
			{
				switch (token)
				{
					// Tokens 1 and 2 write the raw fields, so the labels and button state are not
					// refreshed. Tokens 8 to 10 go through the property setters, which do refresh
					// them.
					case 1:
						_cooldown = (int)value;
						break;
					case 2:
						_quantity = (int)value;
						break;
					case 3:
						mc_background = (AssetBase)value;
						break;
					case 4:
						mc_icon = (AssetBase)value;
						break;
					case 5:
						mc_quantityBg = (AssetBase)value;
						break;
					case 6:
						tf_cooldown = (TextBase)value;
						break;
					case 7:
						tf_quantity = (TextBase)value;
						break;
					case 8:
						Cooldown = (int)value;
						break;
					case 9:
						IsInCooldown = (bool)value;
						break;
					case 10:
						Quantity = (int)value;
						break;
					default:
						throw new FastAccessException(token);
				}
			}
			else
			{
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
			}
		}
		
		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level == 0)
			{
				switch (token)
				{
					case 1:
						return _cooldown;
					case 2:
						return _quantity;
					case 3:
						return mc_background;
					case 4:
						return mc_icon;
					case 5:
						return mc_quantityBg;
					case 6:
						return tf_cooldown;
					case 7:
						return tf_quantity;
					case 8:
						return Cooldown;
					case 9:
						return IsInCooldown;
					case 10:
						return Quantity;
					default:
						throw new FastAccessException(token);
				}
			}
			else
			{
				return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
			}
		}
		
		/// <summary>
		/// Builds the name-to-token map on first use under a type-wide lock. Names that are not
		/// found are handed to the base class with the level increased by one; names that are found
		/// are returned with the level in bits 24 and up.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int aux(FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new Dictionary<FastTokenKey, int> {
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDPotionButton", "_cooldown"), 1},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDPotionButton", "_quantity"), 2},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDPotionButton", "mc_background"), 3},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDPotionButton", "mc_icon"), 4},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDPotionButton", "mc_quantityBg"), 5},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDPotionButton", "tf_cooldown"), 6},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDPotionButton", "tf_quantity"), 7},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDPotionButton", "Cooldown"), 8},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDPotionButton", "IsInCooldown"), 9},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDPotionButton", "Quantity"), 10}
				};
			}
			
			int value;
			
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out value))
			{
				// The result for an inherited name comes entirely from the base class lookup.
				value = ButtonBase.brv(fastTokenKey, level + 1);
			}
			else
			{
				value |= (level << 24);
			}
			
			return value;
		}
		
		#endregion //FastAccess
	}
}
