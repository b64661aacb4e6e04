/*
 * Shows a champion portrait with an added row of evolution stars. The constructor builds the star
 * component, places it and inserts it just above the inherited empty background, so the stars draw
 * over it. EvolutionStar reads and writes that component's tier, and EmptyStarAsset returns the
 * same component.
 */
using Ixtarex.Aspects;
using UserInterface.Assets;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.StarComponent;
using UserInterface.Utilities;

namespace UserInterface.Menus.PowerUp.Controls
{
	public class EvolutionChampionItem : ChampionPortraitItem
	{
		[FastAccess, Properties(Attributes="serialize,inspect")]
		private LinearStarComponent list_starsEvolution;
		[FastAccess, Properties(Attributes="inspect,serialize")]
		public int EvolutionStar
		{
			get
			{
				return list_starsEvolution.Tier;
			}
			set
			{
				list_starsEvolution.Tier = value;
			}
		}

		[FastAccess, Properties(Attributes="hide")]
		public LinearStarComponent EmptyStarAsset
		{
			get
			{
				return list_starsEvolution;
			}
			private set
			{
			}
		}

		public EvolutionChampionItem()
		{
			list_starsEvolution = new LinearStarComponent(28f, false, true);
			list_starsEvolution.Name = "list_starsEvolution";
			list_starsEvolution.Type = StarType.Empty;
			list_starsEvolution.X = -98f;
			list_starsEvolution.Y = 38f;
			list_starsEvolution.ScaleX = 0.9f;
			list_starsEvolution.ScaleY = 0.9f;
			// Until EvolutionStar is set, a new item shows tier 6.
			list_starsEvolution.Tier = 6;
			// Inserting at the background's index plus one keeps the stars above the background
			// and below any children that follow it.
			AddChildAt(list_starsEvolution, GetChildIndex(mc_emptyBackground) + 1);
		}
	}
}
