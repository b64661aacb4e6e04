/*
 * Builds a large promo tile on a red-dot button with two alternative layers: a limited-offer
 * layout made of the label, title, separator and countdown text, and a gacha promo layer that
 * starts hidden. ShowPromo swaps the first layer for the second, while the MouseEnabled property
 * toggles input together with the limited-offer parts. RemainedTimeStr formats the countdown with
 * a localized prefix. Nine fields and properties can be reached by number through the fast-access
 * methods, whose switch cases must use the same numbers as the map in GetFastAccessToken.
 */
using UserInterface;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Managers;
using UserInterface.Config;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Components;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.Main.Controls
{
	public class MainPromoButton : RedDotVFXButton, IFastAccess
	{
		private TextBase tf_title;
		private TextBase tf_time;
		private BitmapBase mc_separator;
		private Ixtarex.Engine.UI.Flash.Display.Sprite gachaPromo;
		private BitmapBase gachaBackground;
		private TextBase gachaTitle;
		private TextBase gachaSubtitle;
		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
		public string RemainedTimeStr
		{
			get
			{
				return tf_time.Text;
			}
			set
			{
				// The setter wraps the localized prefix in a colored font tag, then adds a space
				// and the value; the getter reads Text, not HtmlText.
				tf_time.HtmlText = "<font color='#808CFE'>" + LocalizationManager.FromStringID("menu.main_left") + "</font> " + value;
			}
		}
		/// <summary>
		/// This property is declared without override, so it hides the base property. Only calls
		/// made through a MainPromoButton reference run this version and change the visibility of
		/// the four parts.
		/// </summary>
		public bool MouseEnabled
		{
			get
			{
				return base.MouseEnabled;
			}
			set
			{
				base.MouseEnabled = value;
				Textfield.Visible = value;
				tf_title.Visible = value;
				tf_time.Visible = value;
				mc_separator.Visible = value;
			}
		}
		public MainPromoButton()
		{
			Textfield.Width = 300f;
			Textfield.TextColor = 8043007u;
			Textfield.FontName = "BebasNeue";
			Textfield.FontSize = 45;
			Textfield.Filters = TextColors.DeepBlueShadowLarge;
			Textfield.X = 30f;
			Textfield.Y = 100f;
			Textfield.StringID = "menu.main_limited_offer";
			tf_title = new TextBase();
			tf_title.Name = "tf_name";
			tf_title.X = 25f;
			tf_title.Y = 240f;
			tf_title.FontName = "BebasNeue";
			tf_title.FontSize = 80;
			tf_title.TextColor = 15396086u;
			tf_title.Filters = TextColors.DeepPurpleShadowLarge;
			tf_title.StringID = "menu.main_starter_pack";
			mc_content.AddChild(tf_title);
			mc_separator = new BitmapBase(Assets.menuGacha.gacha_separator);
			mc_separator.Name = "mc_separator";
			mc_separator.ScaleX = 0.6f;
			mc_separator.ScaleY = 0.6f;
			mc_separator.X = 35f;
			mc_separator.Y = 140f;
			mc_content.AddChild(mc_separator);
			tf_time = new TextBase();
			tf_time.Name = "tf_time";
			tf_time.X = 25f;
			tf_time.Y = 360f;
			tf_time.FontName = "Roboto";
			tf_time.FontSize = 30;
			tf_time.TextColor = 15396086u;
			mc_content.AddChild(tf_time);
			base.HitRect = new Rectangle(5f, 5f, 575f, 390f);
			// The gacha layer is built as its own sprite under mc_content, so ShowPromo can reveal
			// all three of its parts with one Visible flag.
			gachaPromo = new Ixtarex.Engine.UI.Flash.Display.Sprite();
			gachaPromo.Name = "gachaPromo";
			gachaPromo.Y = -8f;
			mc_content.AddChild(gachaPromo);
			gachaBackground = new BitmapBase(Assets.menuMain.main_frame_promo_03);
			gachaBackground.Name = "gachaBackground";
			gachaPromo.AddChild(gachaBackground);
			gachaTitle = new TextBase();
			gachaTitle.Name = "gachaTitle";
			gachaTitle.X = 35f;
			gachaTitle.Y = 145f;
			gachaTitle.Align = TextFormatAlign.Left;
			gachaTitle.Leading = -3;
			gachaTitle.FontName = "BebasNeue";
			gachaTitle.FontSize = 80;
			gachaTitle.TextColor = 15396086u;
			gachaTitle.Filters = TextColors.DeepPurpleShadowLarge;
			gachaTitle.StringID = "menu.main_promo_gacha_title";
			gachaPromo.AddChild(gachaTitle);
			gachaSubtitle = new TextBase();
			gachaSubtitle.Name = "gachaSubtitle";
			gachaSubtitle.X = 25f;
			gachaSubtitle.Y = 360f;
			gachaSubtitle.Width = 550f;
			gachaSubtitle.FontName = "Roboto";
			gachaSubtitle.FontSize = 30;
			gachaSubtitle.TextColor = 15396086u;
			gachaSubtitle.StringID = "menu.main_promo_gacha_subtitle";
			gachaSubtitle.Filters = TextColors.DeepPurpleShadowLarge;
			gachaPromo.AddChild(gachaSubtitle);
			// The news icon is moved, enlarged by 1.2 and hidden, then added to Content rather
			// than to mc_content like every other part here.
			mc_newsIcon.X = 590f;
			mc_newsIcon.Y = 40f;
			mc_newsIcon.ScaleX = 1.2f;
			mc_newsIcon.ScaleY = 1.2f;
			mc_newsIcon.Visible = false;
			Content.AddChild(mc_newsIcon);
			// The gacha layer stays hidden until ShowPromo is called, and nothing in this class
			// hides it again.
			gachaPromo.Visible = false;
		}

		public void ShowPromo()
		{
			// The four parts hidden here are the same ones MouseEnabled toggles, so a later
			// MouseEnabled = true shows them again alongside the still-visible gacha layer.
			gachaPromo.Visible = true;
			Textfield.Visible = false;
			tf_title.Visible = false;
			tf_time.Visible = false;
			mc_separator.Visible = false;
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// A nonzero level hands the call to the base with the level lowered by one; only level
			// 0 reaches this class's switch.
			if (level != 0)
			{
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
				return;
			}
			int num = token;
			switch (num)
			{
			case 1:
				tf_title = (TextBase)value;
				break;
			case 2:
				tf_time = (TextBase)value;
				break;
			case 3:
				mc_separator = (BitmapBase)value;
				break;
			case 4:
				gachaPromo = (Ixtarex.Engine.UI.Flash.Display.Sprite)value;
				break;
			case 5:
				gachaBackground = (BitmapBase)value;
				break;
			case 6:
				gachaTitle = (TextBase)value;
				break;
			case 7:
				gachaSubtitle = (TextBase)value;
				break;
			case 8:
				// Tokens 8 and 9 go through the properties, so writing them reformats the
				// countdown text or toggles input and visibility. A null value for token 9 fails
				// the bool unboxing.
				this.RemainedTimeStr = (string)value;
				break;
			case 9:
				this.MouseEnabled = (bool)value;
				break;
			default:
				throw new Ixtarex.Aspects.FastAccessException(token);
			}
		}

		object IFastAccess.GetFastValue(int token, int level)
		{
			int num;
			object result;
			if (level != 0)
			{
				result = base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
			}
			else
			{
				num = token;
				switch (num)
				{
				case 1:
					result = tf_title;
					break;
				case 2:
					result = tf_time;
					break;
				case 3:
					result = mc_separator;
					break;
				case 4:
					result = gachaPromo;
					break;
				case 5:
					result = gachaBackground;
					break;
				case 6:
					result = gachaTitle;
					break;
				case 7:
					result = gachaSubtitle;
					break;
				case 8:
					result = this.RemainedTimeStr;
					break;
				case 9:
					result = this.MouseEnabled;
					break;
				default:
					throw new Ixtarex.Aspects.FastAccessException(token);
				}
			}
			return result;
		}

		/// <summary>
		/// The method locks on the type, so the lazy map creation and the lookup run on one thread
		/// at a time.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int GetFastAccessToken(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new Dictionary<Ixtarex.Aspects.FastTokenKey, int>(9)
				{
					{
						new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Controls.MainPromoButton", "tf_title"),
						1
					},
					{
						new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Controls.MainPromoButton", "tf_time"),
						2
					},
					{
						new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Controls.MainPromoButton", "mc_separator"),
						3
					},
					{
						new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Controls.MainPromoButton", "gachaPromo"),
						4
					},
					{
						new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Controls.MainPromoButton", "gachaBackground"),
						5
					},
					{
						new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Controls.MainPromoButton", "gachaTitle"),
						6
					},
					{
						new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Controls.MainPromoButton", "gachaSubtitle"),
						7
					},
					{
						new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Controls.MainPromoButton", "RemainedTimeStr"),
						8
					},
					{
						new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Controls.MainPromoButton", "MouseEnabled"),
						9
					}
				};
			}
			int value;
			// A key not found here is passed to RedDotVFXButton.bpn with the level raised by one.
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out value))
			{
				return RedDotVFXButton.bpn(fastTokenKey, level + 1);
			}
			// The level is ORed into bit 24 and above over the local number: tf_time at level 0
			// gives 2, and at level 1 gives 2 | 1 << 24 = 16777218.
			value |= level << 24;
			return value;
		}
	}
}
