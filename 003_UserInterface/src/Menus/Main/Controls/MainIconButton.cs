/*
 * Adds an icon image beside a red-dot button's label and makes the icon and its image path
 * reachable through the fast-access token scheme. The constructor places the icon from the
 * background size and shifts the label aside. GetFastAccessToken turns a member key into a token,
 * and GetFastValue and SetFastValue switch on that token at level 0 or pass the call to the base
 * at other levels.
 */
using UserInterface;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Filters;
using UserInterface.Config;
using Ixtarex.Engine.UI.Flash.Display;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game;
using UserInterface.Managers;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.Main.Controls
{
	public class MainIconButton : RedDotVFXButton, Ixtarex.Aspects.IFastAccess
	{
		private UserInterface.Components.BitmapBase mc_icon;
		private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
		public string Icon
		{
			get
			{
				return mc_icon.Img;
			}
			set
			{
				mc_icon.Img = value;
			}
		}
		public MainIconButton(string background, string icon)
			: base(background, true)
		{
			mc_icon = new UserInterface.Components.BitmapBase(icon);
			mc_icon.Name = "mc_icon";
			// Offsets are taken from half the background size, so for a 400-wide background X =
			// -200 + 75 = -125.
			mc_icon.X = mc_background.Width * -0.5f + 75f;
			mc_icon.Y = mc_background.Height * -0.5f + 42f;
			mc_icon.Center();
			mc_content.AddChild(mc_icon);
			mc_newsIcon.X = 180f;
			mc_newsIcon.Y = -45f;
			// The label moves right by 105 and narrows by 135 to leave room for the icon.
			Textfield.X += 105f;
			Textfield.Width -= 135f;
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level != 0)
			{
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
				return;
			}
			int num = token;
			switch (num)
			{
			case 1:
				mc_icon = (UserInterface.Components.BitmapBase)value;
				break;
			case 2:
				// Writing through the property rather than the field changes the image path on the
				// existing icon object.
				this.Icon = (string)value;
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
					result = mc_icon;
					break;
				case 2:
					result = this.Icon;
					break;
				default:
					throw new Ixtarex.Aspects.FastAccessException(token);
				}
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int GetFastAccessToken(FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				// Each key pairs the type string with a member name, and its number must match the
				// cases in GetFastValue and SetFastValue.
				__FastAccessMap = new Dictionary<FastTokenKey, int>(2)
				{
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Controls.MainIconButton", "mc_icon"),
						1
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Main.Controls.MainIconButton", "Icon"),
						2
					}
				};
			}
			int value;
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out value))
			{
				return RedDotVFXButton.bpn(fastTokenKey, level + 1);
			}
			value |= level << 24;
			return value;
		}
	}
}
