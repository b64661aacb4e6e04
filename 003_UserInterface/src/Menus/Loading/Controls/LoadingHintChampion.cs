/*
 * Shows one loading-screen hint about a champion: a title, a five-star tier row, a list of hint
 * texts and a portrait image. Assigning LoadingHintVO redraws everything from that value object.
 * The hint list then asks HintsItemCreationHandler for each row and HintsItemDataHandler for its
 * text, and both read the same stored VO.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.Lore.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.StarComponent;

namespace UserInterface.Menus.Loading.Controls
{
	public class LoadingHintChampion : Sprite
	{
		#region LoadingHintVO
		
		private LoadingHintVO _loadingHintVO;
		/// <summary>
		/// Each assignment runs RefreshDisplay, which reads the new value straight away, so the
		/// value should not be null.
		/// </summary>
		public LoadingHintVO LoadingHintVO
		{
			get
			{
				return _loadingHintVO;
			}
			
			set
			{
				_loadingHintVO = value;

				RefreshDisplay();
			}
		}

		#endregion

		#region Display variables

		private TextBase        tf_championName;
		private LinearStarComponent list_tier;
		private ListBase list_hints;

		private ImageLoaderBase mc_champion;
		#endregion

		#region Init

		/// <summary>
		/// Builds every child control at fixed coordinates. The portrait gets its X only after its
		/// image has loaded.
		/// </summary>
		public LoadingHintChampion() {
			BitmapBase bmp_separator = new BitmapBase(menuLoadingScreens.loading_separator);
			bmp_separator.Name = "mc_separator";
			bmp_separator.X = 106;
			bmp_separator.Y = 366;
			AddChild(bmp_separator);

			mc_champion = new ImageLoaderBase();
			mc_champion.Name        = "mc_champion";
			mc_champion.ScaleMode   = ImageLoader.ScaleModes.ExactFit;

			AddChild(mc_champion);

			list_hints = new ListBase();
			list_hints.Name = "list_hints";
			list_hints.X = 106;
			list_hints.Y = 403;
			list_hints.CreateItemFunction = HintsItemCreationHandler;
			AddChild(list_hints);

			list_tier = new LinearStarComponent(StarType.Awakened, 61, true, false);
			list_tier.Name = "list_tier";
			list_tier.X = 136;
			list_tier.Y = 296;
			list_tier.Tier = 5;
			AddChild(list_tier);

			tf_championName = new TextBase();
			tf_championName.Name = "tf_championName";
			tf_championName.X = 102;
			tf_championName.Y = 204;
			tf_championName.Width = 1200;
			tf_championName.FontName = "BebasNeue";
			tf_championName.FontSize = 140;
			tf_championName.TextColor = 0xeaecf6;
			tf_championName.Filters = TextColors.LightBlueShadowLarge;
			tf_championName.Align = TextFormatAlign.Left;
			AddChild(tf_championName);

			// RemovedFromStageHandler undoes this subscription and then detaches itself, so hint
			// rows stop receiving text once the control first leaves the stage.
			list_hints.ItemData             += HintsItemDataHandler;
			RemovedFromStage                += RemovedFromStageHandler;
		}

		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
			list_hints.ItemData             -= HintsItemDataHandler;

			RemovedFromStage -= RemovedFromStageHandler;
		}

		/// <summary>
		/// Stacks hint rows 212 units apart, so item 2 sits at Y 424 inside the list.
		/// </summary>
		private DisplayObject HintsItemCreationHandler(int itemIndex, params object[] args)
		{
			LoadingHintChampionItem itemInstance = new LoadingHintChampionItem();
			itemInstance.Name = "item_" + itemIndex;
			itemInstance.Y = itemIndex * 212;
			return itemInstance;
		}

		/// <summary>
		/// Fills a row with the hint text id at the same index from the current VO.
		/// </summary>
		private void HintsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			(e.DisplayItem as LoadingHintChampionItem).TextStrId = _loadingHintVO.GetText(e.ItemIndex);
		}

		#endregion

		#region Display 

		/// <summary>
		/// Setting ItemCount drives the list callbacks above. The portrait is right-aligned from
		/// its Width after the load completes. For example, a 700-wide image on a 2048-wide master
		/// lands at X 1348.
		/// </summary>
		private async void RefreshDisplay() {
			//text
			tf_championName.StringID = _loadingHintVO.TitleStrId;
			
			//tips
			list_hints.ItemCount = _loadingHintVO.GetHintCount();

			//champion portrait
			await mc_champion.Load(_loadingHintVO.GetImagePath(0));//current implementation has only one image per hint
			mc_champion.X = Global.Master.Width - mc_champion.Width;
		}


		#endregion
	}
}
