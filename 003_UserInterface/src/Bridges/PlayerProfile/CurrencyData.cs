/*
 * Provides static lookups from a currency id to its icon path, its text id, or its shop icon path.
 * The three dictionaries must be assigned before any lookup runs with a non-empty id. Shop icon
 * lookups fall back to the general icon table.
 */
using System.Collections.Generic;
using Game;

namespace UserInterface.Bridges.PlayerProfile
{
    public class CurrencyData
    {
        public static Dictionary<string, string> CurrencyPaths;
        public static Dictionary<string, string> CurrencyLocIds;
        public static Dictionary<string, string> ShopCurrencyPaths;

        /// <summary>
        /// Return the image path of a specific currency from its currencyID
        ///<param name="currencyID">The currency's currencyID</param>
        ///</summary>
        public static string GetCurrencyIconPath(string currencyID)
        {
            // A null or empty id is returned as it is, and no dictionary is touched.
            if (string.IsNullOrEmpty(currencyID))
                return currencyID;

            string path = currencyID;
            // When the key is missing, TryGetValue sets path to null, which replaces the id stored
            // just above.
            CurrencyPaths.TryGetValue(currencyID, out path);
            return path;
        }

        public static string GetCurrencyLocId(string currencyID)
        {
            // Unlike the icon lookups, empty input gives an empty string here. A missing key still
            // gives null.
            if (string.IsNullOrEmpty(currencyID))
                return "";

            string locId = currencyID;
            CurrencyLocIds.TryGetValue(currencyID, out locId);
            return locId;
        }

        public static string GetShopCurrencyIconPath(string currencyID)
        {
            if (string.IsNullOrEmpty(currencyID))
                return currencyID;

            string path = currencyID;
            ShopCurrencyPaths.TryGetValue(currencyID, out path);

            // A missing or empty shop entry falls back to the general icon table, which may itself
            // give null.
            if (string.IsNullOrEmpty(path))
                path = GetCurrencyIconPath(currencyID);

            return path;
        }
    }
}
