/*
 * Shows one room as a list entry drawn in code: a background rectangle, an outlined selection
 * overlay that starts hidden, and three text fields stacked at heights 30, 70 and 100. The caller
 * assigns RoomVo and then calls RefreshData to copy the room's id, owner and player count into the
 * fields. Setting RoomVo alone changes no text.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.MOBA.VO;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Menus.MOBA.Controls
{
	public class FakeMobaRoomItem : Sprite
	{
		private MobaRoomVO _roomVo;
		private Sprite mc_background;
		private Sprite mc_selected;
		private TextBase tf_roomName;
		private TextBase tf_owner;
		private TextBase tf_count;

		public MobaRoomVO RoomVo
		{
			get
			{
				return _roomVo;
			}
			set
			{
				_roomVo = value;
			}
		}

		public bool IsSelected
		{
			get
			{
				// Selection state is kept only as the overlay's visibility, so there is no
				// separate flag to keep in step.
				return mc_selected.Visible;
			}
			set
			{
				mc_selected.Visible = value;
			}
		}

		public FakeMobaRoomItem()
		{
			mc_background = Draw.DrawRectangle(0f, 0f, 300f, 200f, 8950472u, null);
			mc_background.Name = "mc_background";
			AddChild(mc_background);
			// Added after the background so the outline draws on top of it. Both use the same 300
			// by 200 bounds.
			mc_selected = Draw.DrawRectangleWithOutline(0f, 0f, 300f, 200f, 4291485438u, 4293586166u, 3f, true, null);
			mc_selected.Name = "mc_selected";
			mc_selected.Visible = false;
			AddChild(mc_selected);
			tf_roomName = new TextBase();
			tf_roomName.Name = "tf_roomName";
			tf_roomName.FontName = "Roboto";
			tf_roomName.FontSize = 35;
			tf_roomName.Width = 300f;
			tf_roomName.Y = 30f;
			AddChild(tf_roomName);
			tf_owner = new TextBase();
			tf_owner.Name = "tf_owner";
			tf_owner.FontName = "Roboto";
			tf_owner.FontSize = 35;
			tf_owner.Width = 300f;
			tf_owner.Y = 70f;
			AddChild(tf_owner);
			tf_count = new TextBase();
			tf_count.Name = "tf_count";
			tf_count.FontName = "Roboto";
			tf_count.FontSize = 35;
			tf_count.Width = 300f;
			tf_count.Y = 100f;
			AddChild(tf_count);
		}

		public void RefreshData()
		{
			// With no room assigned, the fields keep whatever text they last showed.
			if (_roomVo != null)
			{
				tf_roomName.Text = RoomVo.RoomId;
				tf_owner.Text = RoomVo.OwnerName;
				// For example, 3 players in a room of capacity 5 shows "3 / 5".
				tf_count.Text = RoomVo.Players.Count + " / " + RoomVo.Capacity;
			}
		}
	}
}
