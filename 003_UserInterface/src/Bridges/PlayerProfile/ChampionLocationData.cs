/*
 * Builds the display text that tells where a champion can be obtained, from a location type plus
 * an optional location id and hero id. The constructor stores the inputs and then, only when a
 * RootManager is given, picks a localization key for the type and fills LocationText. Some types
 * insert extra values into the text: the Gacha case asks CurrencyData for a currency name, and the
 * Scenario case asks the GameplayBridge for a scenario name. For a few critter hero ids, the
 * stored Type is also changed to a different location type.
 */
using System;
using UserInterface.Managers;
using UserInterface.Bridges.Gameplay;
using Game;

namespace UserInterface.Bridges.PlayerProfile
{
    public class ChampionLocationData : VariableObject
    {
        public ChampionLocationType Type { get; set; }
        public string LocationID { get; set; }
        public string HeroId { get; set; }
        public string LocationText { get; set; }

        public ChampionLocationData(RootManager root, ChampionLocationType type, string locationID = null, string heroId = null)
        {
            Type = type;
            LocationID = locationID;
            HeroId = heroId;

            // Without a root, Type, LocationID and HeroId are still set, but LocationText stays
            // null.
            if (root == null)
                return;

            switch (Type)
            {
                case ChampionLocationType.BlackMarket:
                    LocationText = LocalizationManager.FromStringID("menu.collection_book_location_blackmarket");
                    break;
                // The hero id passed in picks the text here, and three of the ids also overwrite
                // Type after the switch has already matched Critter, so callers can read back a
                // Type that differs from the one they passed. For example, "critterskill_neutral"
                // ends up as PvpShop, yet it gets its own critter text key rather than the key
                // used by the PvpShop case.
                case ChampionLocationType.Critter:
                    // Worklaround: Changed Critter type to Dungeon Type for this critter species
                    if (heroId == "critterxpbasic_neutral")
                    {
                        Type = ChampionLocationType.Dungeon;
                        LocationText = LocalizationManager.FromStringID("menu.collection_book_location_critterxpbasic");
                    }
                    else if (heroId == "critterevolution_neutral")
                    {
                        Type = ChampionLocationType.Dungeon;
                        LocationText = LocalizationManager.FromStringID("menu.collection_book_location_critterevolution");
                    }
                    // Worklaround: Changed Critter type to PvpShop Type for this critter species
                    else if (heroId == "critterskill_neutral")
                    {
                        Type = ChampionLocationType.PvpShop;
                        LocationText = LocalizationManager.FromStringID("menu.collection_book_location_critterskill");
                    }
                    else if (heroId == "critterxpimproved_neutral")
                    {
                        // This id keeps the Critter type and only gets its own text.
                        LocationText = LocalizationManager.FromStringID("menu.collection_book_location_critterxpimproved");
                    }
                    else
                    {
                        // This fallback is a literal string, so it is not localized.
                        LocationText = "Undefined HeroId";
                    }

                    break;
                case ChampionLocationType.Event:
                    LocationText = LocalizationManager.FromStringID("menu.collection_book_location_event");
                    break;
                case ChampionLocationType.Gacha:
                    // Two values come from LocationID: it selects the text key, and it is passed
                    // to CurrencyData, whose result is inserted into the text. For example,
                    // "RareStone" gives the boss raid key with the currency text id for
                    // "RareStone". A null or empty LocationID gives the shop key with an empty
                    // string.
                    LocationText = LocalizationManager.ParseStringID(GetGachaSubLocation(), CurrencyData.GetCurrencyLocId(LocationID));
                    break;
                case ChampionLocationType.Scenario:
                    // LocationID is looked up as a Hunt level, and the scenario name is inserted
                    // into the text.
                    LocationText = LocalizationManager.ParseStringID("menu.collection_book_location_scenario", root.GetBridge<GameplayBridge>().GetScenarioName(LevelType.Hunt, LocationID));
                    break;
                case ChampionLocationType.Dungeon:
                    LocationText = LocalizationManager.FromStringID("menu.collection_book_location_shards_rare_boss");
                    break;
                case ChampionLocationType.Moba:
                    LocationText = LocalizationManager.FromStringID("menu.collection_book_location_shards_lightdark_moba");
                    break;
                case ChampionLocationType.Ads:
                    LocationText = LocalizationManager.FromStringID("menu.collection_book_location_gacha_ads");
                    break;
                default:
                    // Any type without its own case, PvpShop among them, gets this literal text.
                    LocationText = "Undefined ChampionLocationType";
                    break;
            }
        }

        /// <summary>
        /// Maps LocationID to a gacha text key. Every id not listed here, null included, maps to
        /// the shop key.
        /// </summary>
        private string GetGachaSubLocation()
        {
            switch (LocationID)
            {
                case "SummoningStone":
                    return "menu.collection_book_location_gacha_adventure";
                case "RareStone":
                    return "menu.collection_book_location_gacha_bossRaid";
                default:
                    return "menu.collection_book_location_gacha_shop";
            }
        }
    }
}
