/*
 * A HUD panel that shows objective text over a nine-slice background, growing the background
 * leftwards when the text gets too wide. The constructor builds both children and records
 * AnchorBounds from the background's initial bounds; the Objectives setter later uses AnchorBounds
 * to keep the panel's right edge in place while widening. The FastAccess members map member names
 * to numeric tokens and read or write those members by token.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Aspects;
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
using UserInterface.Managers;

namespace UserInterface.Menus.HUD.Controls
{
	public class HUDObjectives : ContainerBase, IFastAccess
	{
		public string Objectives
		{
			get
			{
				return tf_objectives.StringID;
			}
			set
			{
				tf_objectives.StringID = value;
				
				//Adapt size of container
				if (tf_objectives.TextWidth > mc_background.ResizedWidth - 90)
				{
					mc_background.ResizedWidth = (int)(tf_objectives.TextWidth + 180);
					// Shifting X by the new width keeps the right edge at the recorded anchor;
					// with width 630, X becomes AnchorBounds.Width - 540.
					mc_background.X = AnchorBounds.Width - mc_background.ResizedWidth +90;
				}
			}
		}
		
		protected NineSliceBase mc_background;
		
		protected TextBase tf_objectives;
		
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		
		public HUDObjectives()
		{
			//mc_background
			mc_background = new NineSliceBase(menuHUD.hud_frame_objectives, 397, 75, new Rectangle(390, 35, 2, 2));
			mc_background.Name = "mc_background";
			mc_content.AddChild(mc_background);
			
			//tf_objectives
			tf_objectives = new TextBase();
			tf_objectives.Name = "tf_objectives";
			tf_objectives.FontName = "Roboto";
			tf_objectives.FontSize = 30;
			tf_objectives.TextColor = 0x8892C8;
			tf_objectives.Width = 700;
			tf_objectives.X = -340;
			tf_objectives.Y = 34;
			tf_objectives.Filters = TextColors.BasicShadow;
			// Arabic text is right-aligned; every other language is left-aligned.
			tf_objectives.Align = LocalizationManager.CurrentLanguage == LanguageInfo.ArabicModernStandard ? TextFormatAlign.Right : TextFormatAlign.Left;
			
			mc_content.AddChild(tf_objectives);
			
			//Configure and enable AnchorBounds
			AnchorBounds = mc_background.GetBounds(this);
			// AnchorBounds is taken before this widening, so it reflects the background's original
			// size.
			mc_background.ResizedWidth += 90;
		}
		
		#region FastAccess
		
		/// <summary>
		/// Level 0 addresses this class's own tokens; any higher level is passed to the base class
		/// with the level reduced by one, until it reaches the class that owns the token.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level == 0)
			{
				switch (token)
				{
					case 1:
						mc_background = (NineSliceBase)value;
						break;
					case 2:
						tf_objectives = (TextBase)value;
						break;
					case 3:
						// Token 3 goes through the Objectives setter, so the background resize
						// still runs.
						Objectives = (string)value;
						break;
					default:
						throw new FastAccessException(token);
				}
			}
			else
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
		}
		
		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level == 0)
			{
				switch (token)
				{
					case 1:
						return mc_background;
					case 2:
						return tf_objectives;
					case 3:
						return Objectives;
					default:
						throw new FastAccessException(token);
				}
			}
			else
				return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
		}
		
		/// <summary>
		/// Synchronized locks on the type, so concurrent first calls cannot build the map twice.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int auw(FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new Dictionary<FastTokenKey, int>
				{
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDObjectives", "mc_background"), 1},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDObjectives", "tf_objectives"), 2},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDObjectives", "Objectives"), 3}
				};
			}
			
			int value;
			
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out value))
			{
				// Names that are not in this class's map are looked up in the base class, one
				// level further up.
				value = ContainerBase.brj(fastTokenKey, level + 1);
			}
			else
			{
				// The level is packed into bits 24 and up. For example, mc_background found at
				// level 2 yields 1 | (2 << 24) = 33554433.
				value |= (level << 24);
			}
			
			return value;
		}
		
		#endregion //FastAccess
	}
}
