/*
 * Builds the shop's tab model from the CRM store config and serves it to the UI by tab index and
 * item index. Refresh clears and refills the ShopItems tabs from the offline and in-app-purchase
 * stores and diverts starter packs into their own list. It then drops empty tabs, hides guild tabs
 * for non-adult profiles and reorders the tabs by the meta category order. The index-based getters
 * call Refresh when ShopItems exists but is empty. They rely on ShopItems and
 * HasAnyPromoProductByCategory keeping the same key order. The black market tab is filled
 * separately by RefreshBlackMarketSlots, and Refresh leaves its list untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Shop.VO;
using UserInterface.Managers;
using UserInterface.Utilities;
using static Game.Tracking;

namespace UserInterface.Bridges.Shop
{
    public class ShopBridge : Bridge
    {
        /// <summary>
        /// Keyed by tab key, each holding that tab's items in display order; the index-based
        /// getters read positions from the key enumeration order, so the order in which tabs are
        /// added or rebuilt decides which index each tab has.
        /// </summary>
        public Dictionary<string, List<ShopItemVO>> ShopItems { get; private set; }
        /// <summary>
        /// Holds one promo flag per tab key; Refresh rebuilds it alongside ShopItems and reorders
        /// it with the same key order, so a value's position matches its tab's position in
        /// ShopItems.
        /// </summary>
        public Dictionary<string, bool> HasAnyPromoProductByCategory { get; private set; }
        /// <summary>
        /// Starter-pack offers are kept out of the tabs. Refresh fills this list from the
        /// in-app-purchase store and then narrows it to one pair when there are more than two.
        /// </summary>
        public List<ShopItemVO> StarterPackItems { get; private set; }
        public bool StarterPackPurchased;
        public bool HasAnyPromoProduct;
        /// <summary>
        /// Set by Refresh to the position of the refill tab as text, or "-1" when that tab is
        /// absent; it stays "0" until the first Refresh that finds a valid CRM config.
        /// </summary>
        public static string TAB_INDEX_REFILL = "0";
        /// <summary>
        /// Like TAB_INDEX_REFILL, but holds the position of the PvP tab.
        /// </summary>
        public static string TAB_INDEX_PVP = "0";
        private GameDatabase _gameDB;
        private GearDataComponent _gearComp;

        /// <summary>
        /// Caches the gear component and game database because RefreshBlackMarketSlots passes them
        /// to every black market slot item it builds.
        /// </summary>
        public ShopBridge(RootManager root) : base(root)
        {
            _gearComp = Stage.World.GetGlobalComponent<GearDataComponent>();
            _gameDB = Stage.World.GetGameDatabase();
        }

        /// <summary>
        /// Adds an empty tab and a false promo flag for a category not yet present. Once exactly
        /// three tabs exist, it also appends the black market tab. For example, adding a third
        /// category yields four tabs, with the black market fourth until the final reordering in
        /// Refresh.
        /// </summary>
        private void AddCategoryTab(string category)
        {
            if (!ShopItems.ContainsKey(category))
            {
                ShopItems.Add(category, new List<ShopItemVO>());
                if (!HasAnyPromoProductByCategory.ContainsKey(category))
                {
                    HasAnyPromoProductByCategory.Add(category, false);
                }
            }
            if (ShopItems.Count == 3 && !ShopItems.ContainsKey("menu.shop_tab_blackmarket"))
            {
                ShopItems.Add("menu.shop_tab_blackmarket", new List<ShopItemVO>());
                if (!HasAnyPromoProductByCategory.ContainsKey("menu.shop_tab_blackmarket"))
                {
                    HasAnyPromoProductByCategory.Add("menu.shop_tab_blackmarket", false);
                }
            }
        }

        /// <summary>
        /// Rebuilds the shop from the current CRM config. Lists are cleared rather than replaced,
        /// so the black market list survives. Offline and IAP items are then added by priority,
        /// starter packs are picked, refill items are sorted, empty and guild tabs are removed, and
        /// everything is reordered by the meta category list.
        /// </summary>
        public void Refresh()
        {
            HasAnyPromoProduct = false;

            // With no root there is no bridge to fetch inventory data from, so nothing else is
            // rebuilt; the promo flag has already been reset.
            if (Root == null) return;
            if (ShopItems != null)
            {
                if (HasAnyPromoProductByCategory == null) HasAnyPromoProductByCategory = new Dictionary<string, bool>();
                foreach (KeyValuePair<string, List<ShopItemVO>> singleStore in ShopItems)
                {
                    // The black market list is kept because it is filled only by
                    // RefreshBlackMarketSlots, not from the CRM stores.
                    if (singleStore.Key != "menu.shop_tab_blackmarket") singleStore.Value.Clear();
                    if (HasAnyPromoProductByCategory.ContainsKey(singleStore.Key))
                    {
                        HasAnyPromoProductByCategory[singleStore.Key] = false;
                    }
                }
            }
            else
            {
                ShopItems = new Dictionary<string, List<ShopItemVO>>();
                HasAnyPromoProductByCategory = new Dictionary<string, bool>();
            }

            // Starter packs are replaced, not cleared, on every refresh, including when no valid
            // CRM config exists.
            StarterPackItems = new List<ShopItemVO>();

            GameCrmComponent crmComponent = GameApplication.Instance.World.CRM?.GetUserComponent<GameCrmComponent>();
            // Items are rebuilt only when a CRM user component exists and its config is present
            // and not expired; otherwise tabs keep their now-cleared lists and are removed below
            // as empty.
            if (crmComponent != null
                && !crmComponent.MyConfigExpired
                && crmComponent.CrmConfig != null)
            {
                // Records the expiry date of the config that this refresh consumed.
                crmComponent.LastConfigExpired = crmComponent.MyExpiryDate;

                #region Store management

                #region OfflineStore
                if (crmComponent.CrmConfig.OfflineStore != null
                    && crmComponent.CrmConfig.OfflineStore.Items != null)
                {
                    // Items are processed in ascending CRM priority, and each item is appended to
                    // its tab, so priority becomes display order within a tab.
                    foreach (var config in crmComponent.CrmConfig.OfflineStore.Items.OrderBy(x => crmComponent.GetPriority(x)).ToList())
                    {
                        if (config.Hidden) continue;
                        ShopItemVO vo = null;
                        // An item whose tab cannot be resolved gets no view object and is skipped
                        // entirely.
                        var category = crmComponent.FindItemTab(config);
                        if (category != null)
                        {
                            if (!ShopItems.ContainsKey(category)) AddCategoryTab(category);
                            vo = new ShopItemVO(config, crmComponent, Root.GetBridge<InventoryBridge>(), Profile);
                            ShopItems[category].Add(vo);
                            var path = crmComponent.FindItemKey(config, "Image");
                            // An image key containing a slash is not requested. Other keys start
                            // an icon lookup, and the view object's callback receives the result.
                            if (path != null && !path.Contains("/")) vo.DownloadedIcon = crmComponent.GetIconPath(path, vo.DownloadCallback);
                        }
                        if (vo != null)
                        {
                            vo.DeliveryType = crmComponent.FindItemKey(config, "DeliveryType");
                            // A promo is an item whose replaced price exceeds its cost; for
                            // example, cost 80 against a replaced price of 100 gives 100 - 8000 /
                            // 100 = 20 percent off.
                            if (vo.ReplacedPrice.HasValue && vo.ReplacedPrice > vo.Cost)
                            {
                                vo.PricePromoPercent = Math.Round(100 - vo.Cost * 100 / vo.ReplacedPrice.Value);
                                HasAnyPromoProduct = true;
                                if (category != null)
                                {
                                    HasAnyPromoProductByCategory[category] = true;
                                }
                            }
                        }
                    }
                }
                #endregion

                #region IapStore
                if (crmComponent.CrmConfig.IapStore != null
                    && crmComponent.CrmConfig.IapStore.Items != null)
                {
                    foreach (var config in crmComponent.CrmConfig.IapStore.Items.OrderBy(x => crmComponent.GetPriority(x)).ToList())
                    {
                        if (config.Hidden) continue;
                        ShopItemVO vo = null;
                        var category = crmComponent.FindItemTab(config);
                        // Starter packs are checked before the tab, so a starter pack goes only to
                        // StarterPackItems, even if it names a tab.
                        if (crmComponent.IsStarterPack(config))
                        {
                            vo = new ShopItemVO(config, crmComponent, Root.GetBridge<InventoryBridge>(), Profile);
                            vo.DisplayPrice = GetDisplayPrice(vo.ID);
                            vo.DisplayReplacedPrice = GetDisplayReplacedPrice(vo.ID);
                            // A pack already bought is shown locked rather than removed.
                            vo.IsLocked = crmComponent.IsStarterPackBought(config.EntryId);
                            // Uses the promo end time when present; a null end time makes
                            // GetRemainedTimeForStarterPack fall back to the component's
                            // starter-pack expiration date.
                            vo.RemainedTimeStr = TextUtilities.FormatTime(GetRemainedTimeForStarterPack(config.PromoData?.EndTime), true);
                            StarterPackItems.Add(vo);
                        }
                        else if (category != null)
                        {
                            if (!ShopItems.ContainsKey(category))
                            {
                                // A raw "Refill" category is renamed to the refill tab key only
                                // when the raw name has no tab, so refill IAP items land in the
                                // same tab as any offline refill items.
                                if (category == "Refill") category = "menu.shop_tab_refill";
                                AddCategoryTab(category);
                            }

                            vo = new ShopItemVO(config, crmComponent, Root.GetBridge<InventoryBridge>(), Profile);
                            vo.DisplayPrice = GetDisplayPrice(vo.ID);
                            vo.DisplayReplacedPrice = GetDisplayReplacedPrice(vo.ID);
                            ShopItems[category].Add(vo);
                            // Unlike offline items, IAP items always request their configured
                            // icon, with no check on the path.
                            vo.DownloadedIcon = crmComponent.GetIconPath(config.Icon, vo.DownloadCallback);
                        }
                        if (vo != null)
                        {
                            vo.DeliveryType = crmComponent.FindItemKey(config, "DeliveryType");
                            if (vo.ReplacedPrice.HasValue && vo.ReplacedPrice > vo.Cost)
                            {
                                vo.PricePromoPercent = Math.Round(100 - vo.Cost * 100 / vo.ReplacedPrice.Value);
                                HasAnyPromoProduct = true;
                                if(category != null && ShopItems.ContainsKey(category))
                                {
                                    // For a starter pack the category can be a tab name that was
                                    // never added, so only categories with a tab are flagged.
                                    HasAnyPromoProductByCategory[category] = true;
                                }
                            }
                        }
                    }
                }
#endregion

                // Dictionary key order follows insertion here since nothing has been removed yet;
                // IndexOf gives -1 when the tab is missing, which becomes "-1".
                TAB_INDEX_PVP = ShopItems.Keys.ToList().IndexOf("menu.shop_tab_pvp").ToString();
                TAB_INDEX_REFILL = ShopItems.Keys.ToList().IndexOf("menu.shop_tab_refill").ToString();
                #endregion
            }
    
            // With more than two starter packs, only one pair survives: 5 and 6 first, then 3 and
            // 4, then 1 and 2. If no full pair exists, the list ends up empty. Two or fewer packs
            // are kept as they are.
            if (StarterPackItems.Count > 2)
            {
                var bundle1 = StarterPackItems.Find(x => x.ID.Contains("StarterPack1"));
                var bundle2 = StarterPackItems.Find(x => x.ID.Contains("StarterPack2"));
                var bundle3 = StarterPackItems.Find(x => x.ID.Contains("StarterPack3"));
                var bundle4 = StarterPackItems.Find(x => x.ID.Contains("StarterPack4"));
                var bundle5 = StarterPackItems.Find(x => x.ID.Contains("StarterPack5"));
                var bundle6 = StarterPackItems.Find(x => x.ID.Contains("StarterPack6"));
                StarterPackItems.Clear();
                if (bundle5 != null && bundle6 != null)
                {
                    StarterPackItems.Add(bundle5);
                    StarterPackItems.Add(bundle6);
                }
                else if (bundle3 != null && bundle4 != null)
                {
                    StarterPackItems.Add(bundle3);
                    StarterPackItems.Add(bundle4);
                }
                else if (bundle1 != null && bundle2 != null)
                {
                    StarterPackItems.Add(bundle1);
                    StarterPackItems.Add(bundle2);
                }
            }

            if (ShopItems.ContainsKey("menu.shop_tab_refill"))
            {
                // Adding int.MaxValue to the sort key of RealMoney items moves them after items
                // priced in other currencies; each group stays ordered by cost.
                ShopItems["menu.shop_tab_refill"] = ShopItems["menu.shop_tab_refill"].OrderBy(x => (x.Currency == "RealMoney" ? (x.Cost + int.MaxValue) : x.Cost)).ToList();
            }
            
            // The query is copied to a list before removing, because a dictionary cannot be
            // modified while it is being enumerated. The black market tab is kept even when empty,
            // since its slots are filled later.
            foreach (KeyValuePair<string, List<ShopItemVO>> singleStore in ShopItems.Where(x => x.Value.Count == 0 && x.Key != "menu.shop_tab_blackmarket").ToList())
            {
                ShopItems.Remove(singleStore.Key);
                HasAnyPromoProductByCategory.Remove(singleStore.Key);
            }

            // Profiles that are not legally adult lose every tab whose key contains the guild tab
            // key.
            if (Profile.MyLegalProfile != PlayerProfileComponent.LegalProfile.Adult)
            {
                foreach (KeyValuePair<string, List<ShopItemVO>> categoryItems in ShopItems.Where(x => x.Key.Contains("menu.shop_tab_guild")).ToList())
                {
                    ShopItems.Remove(categoryItems.Key);
                    HasAnyPromoProductByCategory.Remove(categoryItems.Key);
                }
            }

            // Tabs are sorted by their position in the meta shop category list. A key missing from
            // that list gets -1 and sorts first, and OrderBy keeps such keys in their existing
            // relative order. Both dictionaries use the same ordering so their indices stay
            // aligned.
            var order = Stage.World.GetGlobalComponent<MetaComponent>().ShopCategories?.Select(o => o.LocId).ToList();
            if (order != null && ShopItems != null && ShopItems.Count > 0)
            {
                ShopItems = ShopItems.OrderBy(k => order.IndexOf(k.Key)).ToDictionary(k => k.Key, k => k.Value);
                HasAnyPromoProductByCategory = HasAnyPromoProductByCategory.OrderBy(k => order.IndexOf(k.Key)).ToDictionary(k => k.Key, k => k.Value);
                // Tab indices are recomputed because the reordering changes tab positions.
                TAB_INDEX_PVP = GetCategoryIndex("menu.shop_tab_pvp").ToString();
                TAB_INDEX_REFILL = GetCategoryIndex("menu.shop_tab_refill").ToString();
            }
        }


        /// <summary>
        /// A black market slot reports its own lock state; every other item is checked against the
        /// profile's purchase history using its time, count and day limits.
        /// </summary>
        public bool IsOverBuyLimit(ShopItemVO vo)
        {
            if (vo is BlackMarketSlotVO)
                return vo.IsLocked;

            return Profile.IsOverBuyLimit(vo.ID, vo.LimitationTime, vo.LimitationCount, vo.LimitationDays);
        }

        /// <summary>
        /// Returns true when a CRM component exists and the icon request was passed to it, and
        /// false when the request could not be made.
        /// </summary>
        public bool GetIconPathRequest(string icon, Action<UserInterfaceRequestResponse> callback)
        {
            bool isDone = false;
            GameCrmComponent crmComponent = GameApplication.Instance.World.CRM?.GetUserComponent<GameCrmComponent>();
            if (crmComponent != null)
            {
                crmComponent.GetIconPath(icon, callback);
                isDone = true;
            }
            return isDone;
        }

        /// <summary>
        /// Synchronous variant; returns an empty string when there is no CRM component.
        /// </summary>
        public string GetIconPath(string icon)
        {
            string path = "";
            GameCrmComponent crmComponent = GameApplication.Instance.World.CRM?.GetUserComponent<GameCrmComponent>();
            if (crmComponent != null)
            {
                path = crmComponent.GetIconPath(icon);
            }
            return path;
        }

        /// <summary>
        /// Gives the time left until the given moment, or until the component's starter-pack
        /// expiration when none is given, measured against the profile's server time; a past moment
        /// yields a negative span.
        /// </summary>
        public Time GetRemainedTimeForStarterPack(DateTime? time = null)
        {
            var component = GameApplication.Instance.World.CRM?.GetUserComponent<GameCrmComponent>();
            if (time == null)
                time = component.GetStarterPackExpirationDate();

            Time remainedTime = Time.FromSeconds((float)(time.Value - GameApplication.Instance.World.Profile.GetUserComponent<PlayerProfileComponent>().GetServerTime()).TotalSeconds);
            return remainedTime;
        }
        
		
        /// <summary>
        /// Returns null, not false, when there is no CRM component.
        /// </summary>
        public bool? IsStarterPackAvailable()
        {
            var component = GameApplication.Instance.World.CRM?.GetUserComponent<GameCrmComponent>();
            return component?.HasStarterPacks();
        }

        /// <summary>
        /// Refreshes only when the dictionary exists but has no tabs.
        /// </summary>
        public int GetCategoryCount()
        {
            if (ShopItems?.Count == 0) Refresh();
            return ShopItems.Count;
        }

        /// <summary>
        /// Maps lowercase raw tab names to localization keys and returns any other key unchanged;
        /// an index at or past the tab count gives an empty string.
        /// </summary>
        public string GetCategoryLabel(int index)
        {
            if (ShopItems?.Count == 0) Refresh();
            if (ShopItems != null)
            {
                string[] keys = ShopItems.Keys.ToArray();
                if (index < keys.Count())
                {
                    switch (keys[index].ToLower())
                    {
                        case "refill": return "menu.shop_tab_refill";
                        case "special": return "menu.shop_tab_special";
                        case "pvp": return "menu.shop_tab_pvp";
                        case "blackmarket": return "menu.shop_tab_blackmarket";
                        case "bundles": return "menu.shop_tab_bundles";
                        default: return keys[index];
                    }
                }
            }
         
            return "";
        }

        /// <summary>
        /// Returns -1 when the label is not a current tab key.
        /// </summary>
        public int GetCategoryIndex(string categoryLabel)
        {
            if (ShopItems?.Count == 0) Refresh(); 
            return ShopItems.Keys.ToList().IndexOf(categoryLabel);
        }

        /// <summary>
        /// Gives 0 for an index at or past the tab count.
        /// </summary>
        public int GetItemCount(int categoryIndex)
        {
            if (ShopItems?.Count == 0) Refresh();
            int result = 0;
            var items = ShopItems.Values.ToArray();
            if (categoryIndex < items.Count())
            {
                result = items[categoryIndex].Count;
            }
            return result;
        }

        /// <summary>
        /// An empty or missing list triggers a Refresh first, and the item at the requested index
        /// is then read directly from the list.
        /// </summary>
        public ShopItemVO GetStarterPackItem(int itemIndex = 0)
        {
            if (StarterPackItems == null || StarterPackItems.Count < 1)
                Refresh();

            return StarterPackItems[itemIndex];
        }

        /// <summary>
        /// Returns null when either index is out of range.
        /// </summary>
        public ShopItemVO GetItem(int categoryIndex, int itemIndex)
        {
            if (ShopItems?.Count == 0) Refresh();
            var items = ShopItems.Values.ToArray().ElementAtOrDefault(categoryIndex);
            if (items == null) return null;
            return items.ElementAtOrDefault(itemIndex);
        }

        /// <summary>
        /// A negative tab index yields 0 instead of a search; otherwise the result is the item's
        /// position in that tab, or -1 if no item has the id.
        /// </summary>
        public int GetItemIndexById(int categoryIndex, string id)
        {
            if (categoryIndex < 0) return 0;
            if (ShopItems?.Count == 0) Refresh(); 
            var items = ShopItems.Values.ToArray().ElementAtOrDefault(categoryIndex);
            return items.FindIndex(x => x.ID == id);
           
        }

        /// <summary>
        /// Reads the flag by position, which matches the tab index only because Refresh orders both
        /// dictionaries alike; out-of-range positions give false.
        /// </summary>
        public bool HasAnyPromoProductByCategoryIndex(int categoryIndex)
        {
            return HasAnyPromoProductByCategory.Values.ToArray().ElementAtOrDefault(categoryIndex);
        }

        public List<ShopItemVO> GetStarterPackItems()
        {
            return StarterPackItems;
        }

        public bool IsBlackMarketExpired()
        {
            return Profile.IsBlackMarketExpired();
        }

        public void PurchaseItem(ShopItemVO itemVO, Action<BuyItemUserInterfaceRequestResponse> callback, bool isIap)
        {
            Profile.BuyItem(itemVO.ID, callback, isIap);
        }

        public BuyLimitation GetItemOverBuyLimitation(string itemID)
        {
            return (GameApplication.Instance.World.CRM?.GetUserComponent<GameCrmComponent>()).GetLimitation(itemID);
        }

        public int GetItemOverBuyLimitationCount(string itemID)
        {
            return (GameApplication.Instance.World.CRM?.GetUserComponent<GameCrmComponent>()).GetLimitationCount(itemID);
        }
        
        public int GetItemOverBuyLimitationDays(string itemID)
        {
            return (GameApplication.Instance.World.CRM?.GetUserComponent<GameCrmComponent>()).GetLimitationDays(itemID);
        }
        
        /// <summary>
        /// While the market is active this is when the current slots expire; once expired it is the
        /// time of the next refresh attempt.
        /// </summary>
        public DateTime GetBlackMarketSlotExpiration()
        {
            return !IsBlackMarketExpired() ? Profile.BlackMarket.SlotExpiration : Profile.BlackMarket.NextSlotRefreshAttempt;
        }

        public Dictionary<string, int> GetNextBlackMarketSlotUpgradeCost()
        {
            return Profile.GetNextBlackMarketSlotUpgradeCost();
        }

        public void OpenBlackMarket(bool forceRefresh, Action<OpenBlackMarketResult> callback)
        {
            Profile.OpenBlackMarket(forceRefresh, callback);
        }
                
        public void BuyBlackMarketItem(int itemIndex, Action<UserInterfaceRequestResponse> callback)
        {
            Profile.BuyBlackMarketItem(itemIndex, callback);
        }

        public void BuyBlackMarketSlot(Action<UserInterfaceRequestResponse> callback)
        {
            Profile.BuyBlackMarketSlot(callback);
        }

        /// <summary>
        /// Does nothing until Refresh has created the black market tab. Each call rebuilds the
        /// tab's list from the profile's current slots, so repeated calls do not duplicate entries.
        /// </summary>
        public void RefreshBlackMarketSlots()
        {
            if (ShopItems.ContainsKey("menu.shop_tab_blackmarket"))
            {
                ShopItems["menu.shop_tab_blackmarket"].Clear();
                foreach(BlackMarketSlot i in Profile.BlackMarket.Slots)
                {
                    var shopItem = new BlackMarketSlotVO(i, _gearComp, _gameDB, Root.GetBridge<InventoryBridge>());
                    ShopItems["menu.shop_tab_blackmarket"].Add(shopItem);
                    shopItem.Reward = new RewardVO(i.Item, Root.GetBridge<InventoryBridge>());
                }

                // Add the nextUpdateCost
                var nextSlotUpgradeCost = Profile.GetNextBlackMarketSlotUpgradeCost();
                if (nextSlotUpgradeCost != null)
                {
                    // 1. We create the itemVO as a "special card" inside the blackMarket
                    ShopItemVO shopItem = new ShopItemVO(ShopItemViewTypes.None);

                    // 2. We mark it as an unlock type
                    shopItem.Type = ShopItemViewTypes.Unlock;

                    // 3. We store the currency and the unlock cost
                    shopItem.Currency = nextSlotUpgradeCost.FirstOrDefault().Key;
                    // Only the first currency and cost pair of the upgrade cost is shown on the
                    // unlock card.
                    shopItem.Cost = nextSlotUpgradeCost.FirstOrDefault().Value;

                    // 4. We add it to the black market items list
                    ShopItems["menu.shop_tab_blackmarket"].Add(shopItem);
                }
               
            }
        }

        /// <summary>
        /// Resolves the reward type from the bundle item, then its id and icon. For IAP items, an
        /// id that parses as a RewardType wins; otherwise substrings pick the type. For example, an
        /// id containing "SoftCurrencyBoost" maps to GoldBoost. Ids containing DailyEnergy or
        /// DailyGems then override both id and type, whatever was chosen above.
        /// </summary>
        public RewardVO GetRewardsVoByShopBundleVO(ShopBundleItemVO shopBundleVo)
        {
            var playerProfileBridge = Root.GetBridge<PlayerProfileBridge>();
            var rewardVo = new RewardVO();
                        
            if (shopBundleVo.Type == ShopItemViewTypes.IAP)
            {
                if (Enum.TryParse(shopBundleVo.Id, out RewardType type))
                {
                    rewardVo.Type = type;
                }
                else if (shopBundleVo.Id.Contains("SoftCurrencyBoost"))
                {
                    rewardVo.Type = RewardType.GoldBoost;
                }
                else if (shopBundleVo.Id.Contains("Shard"))
                {
                    rewardVo.Type = RewardType.Shard;
                }
                else if (shopBundleVo.Id.Contains("Energy"))
                {
                    rewardVo.Type = RewardType.Energy;
                }
            }
            else if (shopBundleVo.Type == ShopItemViewTypes.DailyGems)
            {
                rewardVo.Type = RewardType.Hard;
            }
            else if (shopBundleVo.Type == ShopItemViewTypes.XPBooster)
            {
                rewardVo.Type = RewardType.XpBoost;
            }
            else if (Enum.TryParse(shopBundleVo.Type.ToString(), out RewardType type))
            {
                rewardVo.Type = type;
            }

            if (shopBundleVo.Id.Contains("DailyEnergy"))
            {
                rewardVo.Id = "Energy";
                rewardVo.Type = RewardType.Energy;
                rewardVo.IconPath = shopBundleVo.Icon;
            }
            else if (shopBundleVo.Id.Contains("DailyGems"))
            {
                rewardVo.Id = "Hard";
                rewardVo.Type = RewardType.Hard;
                rewardVo.IconPath = shopBundleVo.Icon;
            }
            else
            {
                rewardVo.Id = shopBundleVo.Id;
                rewardVo.IconPath = shopBundleVo.Icon;

                // Carries the champion or gear details along so the reward can be shown with them.
                if (shopBundleVo.AdditionalVO is ChampionVO)
                {
                    rewardVo.ChampionVO = shopBundleVo.AdditionalVO as ChampionVO;
                }
                else if(shopBundleVo.AdditionalVO is GearVO)
                {
                    rewardVo.GearVO = shopBundleVo.AdditionalVO as GearVO;
                }
            }
            
            return rewardVo;
        }
        /// <summary>
        /// Collects reward view objects for a store entry. IAP entries are read from their bundle
        /// items, and null rewards are skipped. Offline entries are read from their bundle items,
        /// or from the name and quantity for a single item. An unknown id yields an empty list.
        /// </summary>
        public List<RewardVO> GetRewardsByShopId(string shopId, bool IsIAP = false)
        {
            List<RewardVO> resultList = new List<RewardVO>();
            var inventoryBridge = Root.GetBridge<InventoryBridge>();
            ShopItem shopItem = null;
            List<LevelRewardData> levelRewardDataList = new List<LevelRewardData>();
            if (IsIAP)
            {
                IapStoreItem selectedItem = GameApplication.Instance.World.CRM?.GetUserComponent<GameCrmComponent>()?.GetItem(shopId);
                if(selectedItem != null)
                {
                    foreach (IapBundleItem eachItem in selectedItem.BundleItems)
                    {
                        LevelRewardData sharedReward = Stage?.World?.GetGlobalComponent<PlayerProfileComponent>()?.GetReward(new KeyValuePair<string, int>(eachItem.Item, eachItem.Quantity));

                        if (sharedReward != null)
                        {
                            levelRewardDataList.Add(sharedReward);
                        }
                    }
                }
            }
            else
            {
                OfflineStoreItem storeItem = GameApplication.Instance.World.CRM?.GetUserComponent<GameCrmComponent>()?.GetOfflineStoreItem(shopId);
                if (storeItem != null)
                {
                    if(storeItem.IsBundle)
                    {
                        foreach (OfflineStoreBundleitem eachItem in storeItem.BundleItems)
                        {
                            // For the player's own energy type, the bundle quantity is replaced
                            // with the profile's max energy, so the reward shows a full refill
                            // amount.
                            LevelRewardData sharedReward = Stage.World.GetGlobalComponent<PlayerProfileComponent>().GetReward(
                                        new KeyValuePair<string, int>(eachItem.Item,
                                        eachItem.Item == Game.Energy.Type.SELF.ToString()
                                            ? Stage.World.GetGlobalComponent<PlayerProfileComponent>().GetMaxEnergyById(Game.Energy.Type.SELF.ToString()) 
                                            : eachItem.Quantity));
                            levelRewardDataList.Add(sharedReward);
                        }
                    }
                    else
                    {
                        LevelRewardData sharedReward = Stage.World.GetGlobalComponent<PlayerProfileComponent>().GetReward(new KeyValuePair<string, int>(storeItem.Name, storeItem.Quantity));
                        levelRewardDataList.Add(sharedReward);
                    }
                }
            }

            if (levelRewardDataList?.Count > 0)
            {                
                foreach (LevelRewardData levelRewardData in levelRewardDataList)
                {
                    RewardVO rewardVO = new RewardVO(levelRewardData, inventoryBridge);
                    if (levelRewardData is EnergyReward && (shopItem is RefillEnergyItem))//if we want to refill energy we don't have to say the sum added from food buff and level rewards
                    {
                        rewardVO.Type = RewardType.RefillEnergy;

                    }

                    resultList.Add(rewardVO);
                }
            }

            return resultList;
        }

        /// <summary>
        /// Formats the CRM's display price for the item; a missing component or price passes null
        /// through unchanged.
        /// </summary>
        public string GetDisplayPrice(string id)
        {
            GameCrmComponent component = GameApplication.Instance.World.CRM?.GetUserComponent<GameCrmComponent>();

            return GetFormatedPrice(id, component?.GetDisplayPrice(id));
        }

        public string GetDisplayReplacedPrice(string id)
        {
            GameCrmComponent component = GameApplication.Instance.World.CRM?.GetUserComponent<GameCrmComponent>();

            return GetFormatedPrice(id, component?.GetReplacedDisplayPrice(id));
        }

        /// <summary>
        /// Normalizes store currency strings only when the CRM gives a currency symbol for the
        /// item. For example, "HK$" and "S$" become "$", and "S$9.98" becomes "$9.98". The
        /// full-width yen sign becomes "¥", "元" becomes "NT$", and the listed other signs are
        /// swapped for the CRM's symbol. Only the first matching sign in each list is replaced.
        /// </summary>
        public string GetFormatedPrice(string id, string price)
        {
            if (price != null)
            {
                GameCrmComponent component = GameApplication.Instance.World.CRM?.GetUserComponent<GameCrmComponent>();
                string curencySymbol = component?.GetDisplayCurrencySymbol(id);
                if (curencySymbol != null)
                {
                    bool space = price.Contains(" ");
                    if (price.Contains("$"))
                    {
                        string[] curency = { "HK$", "S$" };
                        foreach (string i in curency)
                        {
                            if (price.Contains(i))
                            {
                                // The replacement puts the space after "$" when the sign leads the
                                // price and before it when it trails, depending on whether the
                                // original had a space.
                                price = price.Replace(i, price.IndexOf(i) == 0 ? "$" + (space ? " " : "") : (space ? " " : "") + "$");
                                break;
                            }
                        }
                    }
                    else if (price.Contains("￥"))
                    {
                        price = price.Replace("￥", "¥");
                    }
                    else if (price.Contains("元"))
                    {
                        price = price.Replace("元", "NT$");
                    }
                    else
                    {
                        string[] curency = { "₪", "₱", "₽", "﷼", "฿", "SR" };
                        foreach (string i in curency)
                        {
                            if (price.Contains(i))
                            {
                                price = price.Replace(i, price.IndexOf(i) == 0 ? curencySymbol + (space ? " " : "") : (space ? " " : "") + curencySymbol);
                                break;
                            }
                        }
                    }
                }
            }

            return price;
        }

        /// <summary>
        /// Finds the shown item for the CRM's promo offline item by matching its name against item
        /// ids across all tabs in tab order; returns null when there is no component, no promo, or
        /// no match.
        /// </summary>
        public ShopItemVO GetPromoBundle()
        {
            var component = GameApplication.Instance.World.CRM?.GetUserComponent<GameCrmComponent>();
            if (component != null)
            { 
                var item = component.GetPromoOfflineStoreItem();
                if (item != null)
                {
                    foreach (var store in ShopItems.Values.ToArray())
                    {
                        foreach (ShopItemVO shopItemVo in store)
                        {
                            if (shopItemVo.ID == item.Name) return shopItemVo;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Lists the pointcut of each item in the ads tab, in tab order; the list is empty when
        /// there is no ads tab or no dictionary.
        /// </summary>
        public List<string> GetAdPointcuts()
        {
            var result = new List<string>();

            if (ShopItems?.ContainsKey("menu.shop_tab_ads") ?? false)
            {
                foreach (var ads in ShopItems["menu.shop_tab_ads"])
                {
                    result.Add(ads.Pointcut);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns 0 when the dictionary or the ads tab is missing.
        /// </summary>
        public int GetAdsShopItemCount()
        {
            return ShopItems?.GetValueOrDefault("menu.shop_tab_ads")?.Count ?? 0;
        }
    }
}
