/*
 * Reads one currency amount from a cost table, with Soft as the default key.
 */
using System.Collections.Generic;

namespace UserInterface.Utilities
{
    public class DataUtilities
    {
        public static int ExtractCurrencyValue(Dictionary<string, int> costs, string currency = "Soft")
        {
            int value = 0;
            // A missing key leaves value at zero, because TryGetValue writes default(int) when the
            // key is absent.
            costs.TryGetValue(currency, out value);
            return value;

        }
    }
}
