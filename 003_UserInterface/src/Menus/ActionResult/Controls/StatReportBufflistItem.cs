/*
 * Renders one buff or debuff row for a stat report list: an icon plus a duration label placed to
 * its right. Setting BuffData swaps the icon image, and setting BuffTime rewrites the label, so a
 * list handler can fill a recycled row by assigning both properties.
 */
using System.Diagnostics.CodeAnalysis;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Game;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Utilities;
using Ixtarex.Aspects;


namespace UserInterface.Menus.ActionResult.Controls
{
	internal class StatReportBufflistItem : Sprite, IFastAccess
	{
		/// <summary>
		/// Backing fields only; the visible icon and text are updated from the property setters,
		/// not read back from these.
		/// </summary>
		private BuffData _buffData;
		private Time _buffTime;
		
		private BitmapBase buffIcon;
		private TextBase tf_buffTime;
		
		public BuffData BuffData
		{
			get { return _buffData; }
			set
			{
				_buffData = value;
				// The icon path is the "_loaded/" folder followed by the buff's Icon value,
				// matching the folder of the placeholder image used in the constructor.
				buffIcon.Img = "_loaded/" + _buffData.Icon;
			}
		}

		public Time BuffTime
		{
			get { return _buffTime; }
			set
			{
				_buffTime = value;
				// The duration is formatted from milliseconds, so a Time of 1.5 seconds reaches
				// FormatTime as 1500.
				tf_buffTime.Text = TextUtilities.FormatTime(_buffTime.Milliseconds);
			}
		}
		
		public StatReportBufflistItem()
		{
			// Starts with a fixed stun debuff image so the row has an icon and a height before any
			// BuffData is assigned.
			buffIcon = new BitmapBase("_loaded/buffs/debuff_stun.png");
			buffIcon.Name = "buffIcon";
			AddChild(buffIcon);
			
			tf_buffTime = new TextBase();
			tf_buffTime.Name = "tf_buffTime";
			tf_buffTime.X = 65;
			tf_buffTime.Y = 22;
			tf_buffTime.Align = TextFormatAlign.Left;
			tf_buffTime.Width = 100;
			tf_buffTime.TextColor = 0xEAECF6;
			tf_buffTime.FontName = "Roboto";
			tf_buffTime.FontSize = 32;
			tf_buffTime.UseDefaultShadow = false;
			AddChild(tf_buffTime);
		}
		
		/// <summary>
		/// Width runs from the origin to the label's right edge, 65 + 100 = 165; height follows the
		/// icon, since the label sits inside it at Y 22.
		/// </summary>
		public override Rectangle UpdateLocalBounds()
		{
			return new Rectangle(0, 0, tf_buffTime.X + tf_buffTime.Width, buffIcon.Height);
		}
	}
}
