/*
 * Shows one row of a power-up result: a localized stat name, its current value and, optionally, an
 * arrow with the powered-up value. The constructor creates the four display children. Each public
 * setter then stores its raw value and refreshes the matching child at once. Because of that, a
 * setter used before construction finishes would find no child to update.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Menus.PowerUp.Controls
{
	public class PowerUpResultStatItem : Sprite
	{
		[FastAccess, Properties(Attributes="serialize,inspect,combobox(options=userInterface.strings)")]
		private string _statName;
		[FastAccess, Properties(Attributes="serialize,inspect")]
		private float _statValue;
		[FastAccess, Properties(Attributes="serialize,inspect")]
		private float _statPoweredUp;
		[FastAccess, Properties(Attributes="serialize,inspect")]
		private TextBase tf_statName;
		[FastAccess, Properties(Attributes="serialize,inspect")]
		private TextBase tf_statValue;
		[FastAccess, Properties(Attributes="serialize,inspect")]
		private TextBase tf_statPoweredUp;
		[FastAccess, Properties(Attributes="serialize,inspect")]
		private BitmapBase mc_arrow;
		[FastAccess, Properties(Attributes="serialize,inspect,combobox(options=userInterface.strings)")]
		public string StatName
		{
			get
			{
				return _statName;
			}
			set
			{
				_statName = value;
				// The text is looked up by a key built from the name, so setting "Attack" gives
				// the key "statsName.Attack".
				tf_statName.StringID = "statsName." + _statName;
			}
		}
		[FastAccess, Properties(Attributes="serialize,inspect")]
		public float StatValue
		{
			get
			{
				return _statValue;
			}
			set
			{
				// The raw float is kept beside the formatted text, so the getter returns the exact
				// number, not the displayed one.
				_statValue = value;
				tf_statValue.Text = TextUtilities.FormatNumber(_statValue, 4, 2, 1);
			}
		}
		[FastAccess, Properties(Attributes="serialize,inspect")]
		public float StatPoweredUp
		{
			get
			{
				return _statPoweredUp;
			}
			set
			{
				_statPoweredUp = value;
				tf_statPoweredUp.Text = TextUtilities.FormatNumber(_statPoweredUp, 4, 2, 1);
			}
		}
		[FastAccess, Properties(Attributes="serialize,inspect")]
		public bool ShowPoweredUpStat
		{
			get
			{
				// The getter reads only the arrow. Setting the property keeps the arrow and the
				// powered-up text in step.
				return mc_arrow.Visible;
			}
			set
			{
				mc_arrow.Visible = value;
				tf_statPoweredUp.Visible = value;
			}
		}

		public PowerUpResultStatItem()
		{
			// Children are added right to left, so the name text is added last and draws on top of
			// the others.
			tf_statPoweredUp = new TextBase();
			tf_statPoweredUp.Name = "tf_statPoweredUp";
			tf_statPoweredUp.X = 390f;
			tf_statPoweredUp.Y = 0f;
			tf_statPoweredUp.FontSize = 28;
			tf_statPoweredUp.TextColor = 16768374u;
			tf_statPoweredUp.Align = TextFormatAlign.Left;
			tf_statPoweredUp.Width = 160f;
			AddChild(tf_statPoweredUp);
			mc_arrow = new BitmapBase(menuPowerUp.powerUp_statArrow);
			mc_arrow.Name = "mc_arrow";
			mc_arrow.X = 361f;
			mc_arrow.Y = -8f;
			AddChild(mc_arrow);
			tf_statValue = new TextBase();
			tf_statValue.Name = "tf_statValue";
			tf_statValue.X = 204f;
			tf_statValue.Y = 0f;
			tf_statValue.FontSize = 28;
			tf_statValue.TextColor = 13420740u;
			tf_statValue.Align = TextFormatAlign.Center;
			tf_statValue.Width = 140f;
			AddChild(tf_statValue);
			tf_statName = new TextBase();
			tf_statName.Name = "tf_statName";
			tf_statName.X = 5f;
			tf_statName.Y = 0f;
			tf_statName.FontSize = 28;
			tf_statName.TextColor = 13420740u;
			tf_statName.Align = TextFormatAlign.Center;
			tf_statName.Width = 195f;
			AddChild(tf_statName);
		}

		public override Rectangle UpdateLocalBounds()
		{
			// The bounds are fixed, not measured from the children. With the powered-up text at X
			// 390 and width 160, the row is 550 wide, 24 high and starts at Y -12.
			return new Rectangle(0f, -12f, tf_statPoweredUp.X + tf_statPoweredUp.Width, 24f);
		}
	}
}
