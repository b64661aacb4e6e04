/*
 * A team loadout list that places MOBA portrait items together with a parallel list of name
 * labels. Each layout pass clears all labels and rebuilds one label per item in index order. The
 * label at index i therefore belongs to the item at index i. AddPlayer adds a champion, binds the
 * PlayerVO to the returned portrait and writes the player's name into the matching label.
 * RemovePlayer clears them again. list_names exists only after RefreshItemsLayout has run once.
 */
namespace UserInterface.Menus.MOBA.Controls
{
	using System.Collections.Generic;
	using Ixtarex.Aspects;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Text;

	using UserInterface.Bridges.PlayerProfile.VO;
	using UserInterface.Components;
	using UserInterface.Config;
	using UserInterface.Controls.TeamLoadoutList;

	public class MobaChampionSelectionLoadoutList : TeamLoadoutList, IFastAccess
	{
		private List<TextBase> list_names;
		private Sprite mc_namesHolder;

		protected override void RefreshItemsLayout()
		{
			// The holder and label list are created on the first layout pass and reused on every
			// later one.
			if (mc_namesHolder == null)
			{
				list_names = new List<TextBase>();
				mc_namesHolder = new Sprite();
				mc_namesHolder.Name = "mc_namesHolder";
				AddChild(mc_namesHolder);
			}
			// Labels are rebuilt on every pass so their count always equals ItemCount.
			mc_namesHolder.RemoveAllChildren();
			list_names.Clear();

			// Exactly one item gets the 1v1 layout. Any other count, zero included, takes the
			// column layout, which adds nothing when there are no items.
			if (ItemCount == 1)
			{
				SetOneVsOneLayout();
			}
			else
			{
				SetFiveVsFiveLayout();
			}
		}

		private void SetFiveVsFiveLayout()
		{
			for (int i = 0; i < ItemCount; i++)
			{
				var item = GetItem(i);
				item.ScaleX = 0.65F;
				item.ScaleY = 0.65F;
				var name = new TextBase();
				name.Name = "tf_name_" + i;
				name.FontName = "BebasNeue";
				name.FontSize = 40;
				name.TextColor = 0x8892C8;
				name.Align = TextFormatAlign.Center;
				name.Filters = TextColors.BasicShadow;
				name.Width = 250;
				mc_namesHolder.AddChild(name);
				list_names.Add(name);

				// Items stack 150 units apart, each with its label 50 above it: item 2 sits at Y
				// 300 and its label at (-330, 250).
				item.Y = 150 * i;
				name.Y = item.Y - 50;
				name.X = -330;
			}
		}

		private void SetOneVsOneLayout()
		{
			var player1 = GetItem(0);
			player1.X = 0;
			player1.Y = 0;
			player1.ScaleX = 0.65F;
			player1.ScaleY = 0.65F;
			var name1 = new TextBase();
			name1.Name = "tf_name_0";
			name1.FontName = "BebasNeue";
			name1.FontSize = 50;
			name1.TextColor = 0x8892C8;
			name1.Align = TextFormatAlign.Left;
			name1.Width = 250;
			mc_namesHolder.AddChild(name1);
			list_names.Add(name1);

			// The first item is at the origin, so its label lands at (-155, -185).
			name1.X = player1.X - 155;
			name1.Y = player1.Y - 185;
		}

		protected override void DrawLocks()
		{
			// nothing to draw
		}

		public MobaChampionPortraitItem AddPlayer(PlayerVO playerVo)
		{
			var index = AddChampion(playerVo.SelectedChampionVo);
			var portraitItem = GetItem(index) as MobaChampionPortraitItem;
			if (portraitItem != null && index != -1)
			{
				portraitItem.PlayerVo = playerVo;
				// Skips the label when the last layout pass produced none for this index.
				if (list_names.Count > index)
				{
					// The active player's name uses a brighter colour. Everyone else keeps the
					// colour the layout assigned.
					list_names[index].TextColor = (playerVo.IsActivePlayer) ? 0xEAECF6u : 0x8892C8u;
					list_names[index].Text = playerVo.PlayerName;
				}
			}

			return portraitItem;
		}

		public void RemovePlayer(int index)
		{
			RemoveChampion(index);
			var portraitItem = GetItem(index) as MobaChampionPortraitItem;
			if (portraitItem != null)
			{
				portraitItem.PlayerVo = null;
				if (index != -1)
				{
					// Only the text is emptied. The label stays in place for the next player at
					// this index.
					list_names[index].Text = "";
				}
			}
		}

		public void ClearPlayers()
		{
			for (int i = 0; i < Champions.Count; i++)
			{
				RemovePlayer(i);
			}
		}

		protected override DisplayObject ItemCreationHandler(int itemIndex, object[] args)
		{
			var item = new MobaChampionPortraitItem();
			// Items start at the same 0.65 scale the layouts apply.
			item.ScaleX = item.ScaleY = 0.65F;
			item.Name = "item_" + itemIndex;
			return item;
		}
	}
}
