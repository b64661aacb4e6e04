/*
 * Carries a hero id with obtained and show-stats flags; the show-stats flag is false when the
 * caller omits it.
 */
namespace UserInterface.Menus.Inventory
{
    public class ChampionRatingParams
    {
        public bool ShowStats { get; set; }
        public bool IsObtained { get; set; }
        public string HeroID { get; set; }

        public ChampionRatingParams(string heroID,  bool isObtained, bool showStats = false)
        {
            ShowStats = showStats;
            IsObtained = isObtained;
            HeroID = heroID;
        }
    }
}
