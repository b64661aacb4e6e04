/*
 * A list row that shows where a champion can be found, with a separator bitmap, a wrapping text
 * field and a "go" button. Assigning Location stores the data and then refreshes the text and the
 * button's visibility. Pressing the button pops the current menu, plays a confirm sound and asks
 * the inventory bridge to link to that location. The row's layout size comes from HitBounds, not
 * from its children.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.Inventory.Controls
{
	public class ChampionLocationItem : Sprite
	{
		private ChampionLocationData _location;

		private TextBase tf_location;

		private ButtonBase btn_link;

		public ChampionLocationData Location
		{
			get
			{
				return _location;
			}
			set
			{
				// The value is stored before RefreshData runs because RefreshData reads it back
				// through the Location getter.
				_location = value;
				RefreshData();
			}
		}

		public Rectangle HitBounds { get; set; }

		public ChampionLocationItem()
		{
			BitmapBase child = new BitmapBase(menuCollectionBook.collectionBook_leftFrame_separator);
			child.Name = "mc_separator";
			child.X = 60f;
			child.Y = 0f;
			AddChild(child);
			tf_location = new TextBase();
			tf_location.Name = "tf_location";
			tf_location.X = 58f;
			tf_location.Y = 25f;
			tf_location.Width = 937f;
			tf_location.Height = 90f;
			tf_location.FontName = "Roboto-Bold";
			tf_location.FontSize = 30;
			tf_location.TextColor = 8950472u;
			tf_location.Align = TextFormatAlign.Left;
			tf_location.Multiline = true;
			AddChild(tf_location);
			btn_link = new SimpleButton(commonButton.btn_large);
			btn_link.Name = "btn_link";
			btn_link.X = 1016f;
			btn_link.Y = 28f;
			btn_link.ScaleX = (btn_link.ScaleY = 0.8f);
			btn_link.LabelID = "menu.common_btn_go";
			AddChild(btn_link);
			// A fixed 1335 by 145 rectangle that UpdateLocalBounds returns, so the row's reported
			// size does not depend on where its children sit.
			HitBounds = new Rectangle(0f, 0f, 1335f, 145f);
			btn_link.TouchEnd += LinkTouchEndHandler;
		}

		public override Rectangle UpdateLocalBounds()
		{
			return HitBounds;
		}

		/// <summary>
		/// The menu stack is popped before the bridge is asked to link, so this menu is already off
		/// the stack when the link is acted on.
		/// </summary>
		private void LinkTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			RootManager root = DisplayObjectUtilities.GetRoot(this);
			root.MenuStack.Pop();
			root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
			root.GetBridge<InventoryBridge>().LinkToLocation(Location);
		}

		protected virtual void RefreshData()
		{
			tf_location.Text = Location.LocationText;
			// The link button is hidden only for Event and Critter locations; every other type
			// shows it.
			btn_link.Visible = (Location.Type != ChampionLocationType.Event && Location.Type != ChampionLocationType.Critter);
		}
	}
}
