/*
 * Shows a loading-screen title and a row of hint cards built from a LoadingHintVO. Assigning
 * LoadingHintVO sets the title's string id and the list's item count, then moves the list so one
 * or two cards stay centred. The list builds each card through HintsItemCreationHandler at a fixed
 * X by index, and its ItemData event fills the card's subtitle, text and image from the VO. Both
 * event subscriptions are dropped once the sprite leaves the stage.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using UserInterface.Bridges.Lore.VO;
using UserInterface.Components;
using UserInterface.Config;

namespace UserInterface.Menus.Loading.Controls
{
	public class LoadingHint : Sprite
	{
		#region Vars

		/// <summary>
		/// Read by both RefreshDisplay and HintsItemDataHandler, so it must be assigned before the
		/// list asks for item data.
		/// </summary>
		private LoadingHintVO _loadingHintVO;

		// Components
		private TextBase tf_title;
		private ListBase list_hints;

		#endregion

		#region Properties

		public LoadingHintVO LoadingHintVO
		{
			get { return _loadingHintVO; }
			// Every assignment refreshes, even if the same object is assigned again.
			set
			{
				_loadingHintVO = value;
				RefreshDisplay();
			}
		}

		#endregion

		#region Constructor

		public LoadingHint()
		{
			list_hints = new ListBase();
			list_hints.Name = "list_hints";
			list_hints.X = 0;
			list_hints.Y = 358;
			list_hints.CreateItemFunction = HintsItemCreationHandler;
			AddChild(list_hints);

			tf_title = new TextBase();
			tf_title.Name = "tf_title";
			tf_title.X = 50;
			tf_title.Y = 140;
			// With X at 50, this width leaves a 50-pixel margin on each side of the master width.
			tf_title.Width = Global.Master.Width - 100;
			tf_title.FontName = "BebasNeue";
			tf_title.FontSize = 140;
			tf_title.TextColor = 0xEAECF6;
			tf_title.Filters = TextColors.LightBlueShadowLarge;
			AddChild(tf_title);

			list_hints.ItemData += HintsItemDataHandler;
			// Unsubscribing on removal lets the list stop calling into this control once it is off
			// the stage.
			this.RemovedFromStage += RemovedFromStageHandler;
		}

		#endregion

		#region Handlers

		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
			list_hints.ItemData -= HintsItemDataHandler;
			this.RemovedFromStage -= RemovedFromStageHandler;
		}

		private DisplayObject HintsItemCreationHandler(int itemIndex, object[] args)
		{
			LoadingHintItem item = new LoadingHintItem();
			item.Name = "item_" + itemIndex;

			// Card origins sit at 368, 1024 and 1680, 656 apart; index 2 and any higher index all
			// use 1680.
			if (itemIndex == 0)
			{
				item.X = 368;
			}
			else if (itemIndex == 1)
			{
				item.X = 1024;
			}
			else
			{
				item.X = 1680;
			}

			return item;
		}

		private void HintsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			LoadingHintItem item = e.DisplayItem as LoadingHintItem;
			// Each field is looked up in the VO by the same item index the list reports.
			item.SubtitleStrId = _loadingHintVO.GetSubTitle(e.ItemIndex);
			item.TextStrId = _loadingHintVO.GetText(e.ItemIndex);
			item.ImagePath = _loadingHintVO.GetImagePath(e.ItemIndex);
		}

		#endregion

		#region Methods

		private void RefreshDisplay()
		{
			tf_title.StringID = _loadingHintVO.TitleStrId;
			// The item count is set after the title and only after the VO has been stored, so data
			// requests see the new VO.
			list_hints.ItemCount = _loadingHintVO.GetHintCount();

			// Shifts the list so fewer cards stay centred: one card at 656 + 1024 = 1680, two at
			// 328 + 368 and 328 + 1024. Other counts put the list back at X 0.
			switch (list_hints.ItemCount)
			{
				case 1:
					list_hints.X = 656;
					break;
				case 2:
					list_hints.X = 328;
					break;
				default:
					list_hints.X = 0;
					break;
			}
		}

		#endregion
	}
}
