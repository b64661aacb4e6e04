/*
 * Shows a number as centred text over a nine-slice background sprite drawn at 0.6 scale. Setting
 * BattleRatingAmount formats the text, then rebuilds the background so it widens as the text
 * grows. ShowPlus is read only during that refresh, so it must be set before the amount to affect
 * the text. Fields are also reachable through IFastAccess: bol maps type and member name keys to
 * small tokens, and the Get and Set methods switch on those tokens at level 0 and pass other
 * levels to the base class.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Controls.FreemiumBar.Controls
{
	public class BattleRating : Sprite, IFastAccess
	{
		private Sprite battleRatingBg;
		
		private TextBase tf_battleRating;
		
		private int _battleRatingAmount;
		
		private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;
		
		public int BattleRatingAmount
		{
			get
			{
				return this._battleRatingAmount;
			}
			set
			{
				this._battleRatingAmount = value;
				this.RefreshText();
			}
		}
		
		public bool ShowPlus
		{
			get;
			set;
		}
		
		public BattleRating()
		{
			this.battleRatingBg = new Sprite();
			this.battleRatingBg.AddChild(new NineSliceBase(commonMisc.icon_gearScore_big, 302f, 151f, 2f));
			this.battleRatingBg.Name = "battleRatingBg";
			this.battleRatingBg.ScaleX = (this.battleRatingBg.ScaleY = 0.6f);
			base.AddChild(this.battleRatingBg);
			this.tf_battleRating = new TextBase();
			this.tf_battleRating.Name = "tf_battleRating";
			this.tf_battleRating.X = 83f;
			this.tf_battleRating.Y = 47f;
			this.tf_battleRating.FontSize = 40;
			this.tf_battleRating.TextColor = 16774067u;
			this.tf_battleRating.FontName = "LatinTitle";
			this.tf_battleRating.Width = 230f;
			this.tf_battleRating.Align = TextFormatAlign.Center;
			this.tf_battleRating.UseDefaultShadow = false;
			this.tf_battleRating.Text = "";
			base.AddChild(this.tf_battleRating);
		}
		
		private void RefreshText()
		{
			// A "+" appears only when ShowPlus is set and the amount is above zero; zero and
			// negative amounts get no prefix.
			this.tf_battleRating.Text = ((this.ShowPlus && this._battleRatingAmount > 0) ? "+" : "") + TextUtilities.FormatNumber(this._battleRatingAmount, 5, 0, 1);
			// The old nine-slice must be removed first, or each refresh would stack another
			// background on top of the last.
			this.battleRatingBg.RemoveAllChildren();
			// Text wider than 55 stretches the background by 1.6 per extra unit of width: a
			// TextWidth of 80 gives (80 - 55) * 1.6 + 302 = 342.
			if (this.tf_battleRating.TextWidth > 55)
			{
				this.battleRatingBg.AddChild(new NineSliceBase(commonMisc.icon_gearScore_big, (float)(this.tf_battleRating.TextWidth - 55) * 1.6f + 302f, 151f, 2f));
			}
			else
			{
				this.battleRatingBg.AddChild(new NineSliceBase(commonMisc.icon_gearScore_big, 302f, 151f, 2f));
			}
		}
		
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level == 0)
			{
				switch (token)
				{
				case 1:
					this.battleRatingBg = (Sprite)value;
					break;
				case 2:
					this.tf_battleRating = (TextBase)value;
					break;
				case 3:
					// Token 3 writes the field directly and leaves the text as it was, while token
					// 4 goes through the property setter and refreshes it.
					this._battleRatingAmount = (int)value;
					break;
				case 4:
					this.BattleRatingAmount = (int)value;
					break;
				case 5:
					this.ShowPlus = (bool)value;
					break;
				default:
					throw new FastAccessException(token);
				}
			}
			else
			{
				// Any level above 0 belongs to an ancestor class, so it is handed to the base with
				// one level removed.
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
					result = this.battleRatingBg;
					break;
				case 2:
					result = this.tf_battleRating;
					break;
				case 3:
					result = this._battleRatingAmount;
					break;
				case 4:
					result = this.BattleRatingAmount;
					break;
				case 5:
					result = this.ShowPlus;
					break;
				default:
					throw new FastAccessException(token);
				}
			}
			else
			{
				result = base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
			}
			return result;
		}
		
		/// <summary>
		/// Synchronized on a static method locks on the type, so two threads cannot both build the
		/// map on first use.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		protected static int bol(FastTokenKey fastTokenKey, int level)
		{
			if (BattleRating.__FastAccessMap == null)
			{
				BattleRating.__FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, int>(5)
				{
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.Controls.BattleRating", "battleRatingBg"),
						1
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.Controls.BattleRating", "tf_battleRating"),
						2
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.Controls.BattleRating", "_battleRatingAmount"),
						3
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.Controls.BattleRating", "BattleRatingAmount"),
						4
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Controls.FreemiumBar.Controls.BattleRating", "ShowPlus"),
						5
					}
				};
			}
			int result;
			// Names not found here go to Sprite's lookup one level deeper; a found token carries
			// its level in the bits from 24 up, so battleRatingBg at level 1 gives 1 | (1 << 24) =
			// 16777217.
			if (!BattleRating.__FastAccessMap.TryGetValue(fastTokenKey, out result))
			{
				result = Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
			}
			else
			{
				result |= level << 24;
			}
			return result;
		}
	}
}
