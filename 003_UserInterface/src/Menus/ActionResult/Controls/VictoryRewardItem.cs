/*
 * Shows one currency reward: a currency icon and, to its right, the amount as large text. Setting
 * CurrencyIcon passes the currency string to the icon. Setting CurrencyValue redraws the amount.
 * MultiplyValue shows a boosted amount in green without changing the stored value. The IFastAccess
 * members and GetFastAccessToken map tokens 1 to 5 to this class's fields and properties and pass
 * other names and levels to Sprite.
 */
using System;
using System.Collections.Generic;

using UserInterface.Controls.CommonMisc;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Utilities;
using UserInterface.Assets;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Engine.UI.Flash.Geom;

using System.Runtime.CompilerServices;
using Ixtarex.Aspects;


namespace UserInterface.Menus.ActionResult.Controls
{
	public class VictoryRewardItem : Sprite, IFastAccess
	{
		/// <summary>
		/// Built on the first GetFastAccessToken call and shared by all instances.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		
		private int _currencyValue;
		
		private CurrencyIcon mc_currencyIcon;
		private TextBase tf_currencyAmount;
		
		public string CurrencyIcon
		{
			get { return mc_currencyIcon.Currency; }
			set	{ mc_currencyIcon.Currency = value;
			}
		}
		
		public int CurrencyValue
		{
			get { return _currencyValue; }
			set { _currencyValue = value;

				DisplayCurrencyValue();
			}
		}
		
		public VictoryRewardItem()
			:base()
		{
			// tf_currencyAmount
			tf_currencyAmount = new TextBase();
			
			tf_currencyAmount.Name = "tf_currencyAmount";
			tf_currencyAmount.X = 125;
			tf_currencyAmount.Y = 36;
			tf_currencyAmount.Width = 180;
			tf_currencyAmount.FontName = "LatinTitle";
			tf_currencyAmount.FontSize = 90;
			tf_currencyAmount.TextColor = 0xEAECF6;
			tf_currencyAmount.Align = TextFormatAlign.Left;
            tf_currencyAmount.UseDefaultShadow = false;

			AddChild(tf_currencyAmount);

			// currencyIcon
			mc_currencyIcon = new CurrencyIcon();
			
			mc_currencyIcon.Name = "mc_currencyIcon";
			// A 168-unit square icon shifted 49 up and left, so its right edge at 119 ends just
			// before the amount text at X 125.
			mc_currencyIcon.Bounds = new Rectangle(0, 0, 168, 168);
			mc_currencyIcon.X = -49;
			mc_currencyIcon.Y = -49;

			AddChild(mc_currencyIcon);
		}
		
		private void DisplayCurrencyValue()
		{
			tf_currencyAmount.Text = _currencyValue.ToString();
		}

		public void MultiplyValue(float incentivizedMultiplier)
		{
			// Only the display changes: _currencyValue keeps the base amount, so a later
			// CurrencyValue set shows the unmultiplied number again, though the text stays green.
			// Math.Round rounds halves to even, e.g. 125 × 1.5 = 187.5 shows 188 and 5 × 0.5 = 2.5
			// shows 2.
			tf_currencyAmount.TextColor = 0x65FA23;
			tf_currencyAmount.Text = Math.Round(_currencyValue * incentivizedMultiplier).ToString();
		}
		
		/// <summary>
		/// Level 0 addresses this class: tokens 1 to 3 write fields directly, while 4 and 5 go
		/// through the setters so the icon and amount text update. Other levels go to the base with
		/// one level removed, and unknown tokens throw FastAccessException.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level != 0)
			{
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
			}
			else
			{
				switch (token)
				{
					case 1:
					{
					_currencyValue = ((global::System.Int32) value);
					break;
					}
					case 2:
					{
					mc_currencyIcon = ((global::UserInterface.Controls.CommonMisc.CurrencyIcon) value);
					break;
					}
					case 3:
					{
					tf_currencyAmount = ((global::UserInterface.Components.TextBase) value);
					break;
					}
					// Property
					case 4:
					{
					this.CurrencyIcon = ((global::System.String) value);
					break;
					}
					// Property
					case 5:
					{
					this.CurrencyValue = ((global::System.Int32) value);
					break;
					}
					default:
					{
						throw new FastAccessException(token);
					}
				}
			}
		}
		
		/// <summary>
		/// Reads the same tokens as SetFastValue; non-zero levels go to the base with level minus
		/// one.
		/// </summary>
		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level != 0)
			{
				return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
			}
			else
			{
				switch (token)
				{
					case 1:
					{
					return _currencyValue;
					}
					case 2:
					{
					return mc_currencyIcon;
					}
					case 3:
					{
					return tf_currencyAmount;
					}
					// Property
					case 4:
					{
					return this.CurrencyIcon;
					}
					// Property
					case 5:
					{
					return this.CurrencyValue;
					}
					default:
					{
						throw new FastAccessException(token);
					}
				}
			}
		}

		/// <summary>
		/// Synchronized so the lazy map build runs once under concurrent calls. A found token is
		/// tagged with level &lt;&lt; 24, e.g. CurrencyValue at level 2 gives 5 | 2 &lt;&lt; 24 =
		/// 33554437. A miss is sent to Sprite.__ne3d4c169e652bd281002979e with level + 1.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int GetFastAccessToken(FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new Dictionary<FastTokenKey, int> {
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.VictoryRewardItem", "_currencyValue"), 1 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.VictoryRewardItem", "mc_currencyIcon"), 2 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.VictoryRewardItem", "tf_currencyAmount"), 3 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.VictoryRewardItem", "CurrencyIcon"), 4 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.VictoryRewardItem", "CurrencyValue"), 5 },
				};
			}

			int result;
			
			// Look for a token
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out result))
			{
				// If token has not been found, ask base class
				result = Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
			}
			else
			{
				// Register level
				result |= level << 24;
			}

			return result;
		}
	}
}
