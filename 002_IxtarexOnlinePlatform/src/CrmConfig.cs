/*
 * Gives the typed shape of the store part of a CRM configuration, which Json.NET fills from the
 * snake_case keys named in the JsonProperty attributes. Real-money items (IapStore) and
 * game-currency items (OfflineStore) are kept in separate lists. Either kind may be a bundle of
 * other items, each with a quantity and an optional replacement quantity.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>The store part of a CRM configuration (Crm.Config read with ToObject&lt;CrmConfig&gt;()).</summary>
    public class CrmConfig
    {
        [JsonProperty("iap_store")]
        public IapStore IapStore { get; set; }

        [JsonProperty("offline_store")]
        public OfflineStore OfflineStore { get; set; }

        /// <summary>
        /// Starts as an empty list, so an absent "tags" key leaves it empty rather than null.
        /// </summary>
        [JsonProperty("tags")]
        public List<string> Tags { get; set; } = new List<string>();
    }

    public class IapStore
    {
        /// <summary>
        /// Null when the JSON has no "items" key, since no default list is set here.
        /// </summary>
        [JsonProperty("items")]
        public List<IapStoreItem> Items { get; set; }
    }

    public class OfflineStore
    {
        [JsonProperty("items")]
        public List<OfflineStoreItem> Items { get; set; }
    }

    public class PromoData
    {
        /// <summary>
        /// Null when the JSON gives no end_time.
        /// </summary>
        [JsonProperty("end_time")]
        public DateTime? EndTime { get; set; }
    }

    /// <summary>An item sold for real money.</summary>
    public class IapStoreItem
    {
        [JsonProperty("entry_id")]
        public string EntryId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("icon")]
        public string Icon { get; set; }

        [JsonProperty("hidden")]
        public bool Hidden { get; set; }

        [JsonProperty("promo")]
        public PromoData PromoData { get; set; }

        /// <summary>
        /// Starts empty, so an item with no "bundle_items" key has an empty list.
        /// </summary>
        [JsonProperty("bundle_items")]
        public List<IapBundleItem> BundleItems { get; set; } = new List<IapBundleItem>();
    }

    public class IapBundleItem
    {
        [JsonProperty("item")]
        public string Item { get; set; }

        [JsonProperty("quantity")]
        public int Quantity { get; set; }

        /// <summary>
        /// Nullable, so an absent value can be told apart from zero.
        /// </summary>
        [JsonProperty("replaced_quantity")]
        public int? ReplacedQuantity { get; set; }
    }

    /// <summary>An item sold for game currency.</summary>
    public class OfflineStoreItem
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("quantity")]
        public int Quantity { get; set; }

        [JsonProperty("replaced_quantity")]
        public int? ReplacedQuantity { get; set; }

        [JsonProperty("hidden")]
        public bool Hidden { get; set; }

        [JsonProperty("bundle_items")]
        public List<OfflineStoreBundleitem> BundleItems { get; set; } = new List<OfflineStoreBundleitem>();

        /// <summary>
        /// Checks for null as well, because a JSON null for bundle_items replaces the default empty
        /// list.
        /// </summary>
        public bool IsBundle => BundleItems != null && BundleItems.Count > 0;
    }

    public class OfflineStoreBundleitem
    {
        [JsonProperty("item")]
        public string Item { get; set; }

        [JsonProperty("quantity")]
        public int Quantity { get; set; }

        [JsonProperty("replaced_quantity")]
        public int? ReplacedQuantity { get; set; }
    }
}
