/*
 * Builds display-ready shop entries from game and store data: each constructor checks the concrete
 * type or id string of its source item and fills view type, localization key, icon and amounts
 * from it. BlackMarketSlotVO reuses ShopItemVO's properties for a black-market slot, generating a
 * gear instance or fetching a champion preview where needed. ShopItemVO has two main constructors,
 * one for IAP store products and one for offline store products. Both apply the same id-substring
 * rules and build a list of ShopBundleItemVO entries when a product holds more than one bundle
 * item. Icons that must be fetched are requested through GetIconPath with DownloadCallback, which
 * later clears IsDownloading and stores the downloaded path.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Managers;

namespace UserInterface.Bridges.Shop.VO {
    /// <summary>
    /// Shop entry for a black-market slot; it is always priced in the Soft currency and is locked
    /// whenever the slot is not available.
    /// </summary>
    public class BlackMarketSlotVO : ShopItemVO {
        public RewardVO Reward;

        /// <summary>
        /// Dispatches on the runtime type of the slot's reward; an item matching none of the four
        /// branches keeps only amount, cost, lock state and currency, with Type, Icon and LocID
        /// left at their defaults.
        /// </summary>
        public BlackMarketSlotVO(Game.BlackMarketSlot bmSlot, Game.GearDataComponent gearComp, Game.GameDatabase gameDB,  InventoryBridge inventoryBridge) {
    #region body
            Amount = bmSlot.Item.Amount;
            Cost = bmSlot.Item.SellPrice;
            IsLocked = !bmSlot.Available;
            Currency = "Soft";

            if (bmSlot.Item is Game.CurrencyReward) {
                // Only currency ids containing Stone get a view type; other currency rewards leave
                // Type at its default but still get an icon and localization key from
                // CurrencyData.
                if (bmSlot.Item.Id.Contains("Stone")) {
                    Type = ShopItemViewTypes.Stone;
                }
                Icon = CurrencyData.GetCurrencyIconPath(bmSlot.Item.Id);
                LocID = CurrencyData.GetCurrencyLocId(bmSlot.Item.Id);
            } else if (bmSlot.Item is Game.GearReward) {
                Type = ShopItemViewTypes.Gear;
                var gearReward = bmSlot.Item as Game.GearReward;
                // A slot index of 0 is replaced by 1 before generation, and the value is assigned
                // on the reward object itself rather than on a local copy.
                if (gearReward.SlotIndex == 0)
                    gearReward.SlotIndex = 1;

                int gearSlot = gearReward.SlotIndex;
                int gearStar = gearReward.Star;
                // A fresh gear instance is generated from the reward's set, main stat type, slot,
                // star and rarity so the preview can show real stats; its battle rating is taken
                // from the world's global MetaComponent.
                Game.GearInstance gearInstance = gearComp.GenerateGear(gearReward.GearSet, gearReward.MainStatsType, gearSlot, gearStar, gearReward.Rarity);
                GearVO gearvo = new GearVO(gearInstance);
                gearvo.BattleRating = gearComp.World.GetGlobalComponent<Game.MetaComponent>().GetGearBattleRating(gearInstance);

                AdditionalVO = gearvo;
                // The name is built from localized pieces: a set name under a key built from the
                // gear set type (a type printing as Type9 gives gear.gear_set_Type9_with_slot) and
                // a slot name, both put into the gear.gear_name_format template as gearset and
                // gearslot.
                string gearSetName = LocalizationManager.FromStringID("gear.gear_set_" + gearvo.GearSetType.ToString() + "_with_slot");
                string gearSlot_Name = LocalizationManager.FromStringID(gearvo.SlotStringID);
                // A non-empty prefix gets one trailing space so it joins the name; a null or empty
                // prefix adds nothing.
                string prefix = string.IsNullOrEmpty(gearvo.Prefix) ? "" : gearvo.Prefix + " ";
                string gearName = LocalizationManager.ParseStringID("gear.gear_name_format",
                        new Dictionary<string, object> 
                        { {"gearset", gearSetName},
                        { "gearslot", gearSlot_Name }});

                // LocID here holds a finished display string, not a localization key; the suffix
                // is added only when Level is above 0 and shows DisplayLevel, so a DisplayLevel of
                // 3 gives " (+3)".
                LocID = prefix + gearName + (gearvo.Level > 0 ? string.Format(" (+{0})", gearvo.DisplayLevel) : "");
            } else if (bmSlot.Item is Game.RolledGearReward) {
                Type = ShopItemViewTypes.Gear;
                // A rolled gear reward already carries its gear instance, so nothing is generated;
                // the battle rating and name are built with the same steps as the generated-gear
                // branch.
                Game.GearInstance gearInstance = (bmSlot.Item as Game.RolledGearReward).gearInstance;
                GearVO gearvo = new GearVO(gearInstance);
                gearvo.BattleRating = gearComp.World.GetGlobalComponent<Game.MetaComponent>().GetGearBattleRating(gearInstance);
                AdditionalVO = gearvo;
                string gearSetName = LocalizationManager.FromStringID("gear.gear_set_" + gearvo.GearSetType.ToString() + "_with_slot");
                string gearSlot_Name = LocalizationManager.FromStringID(gearvo.SlotStringID);
                string prefix = string.IsNullOrEmpty(gearvo.Prefix)?"":gearvo.Prefix + " ";
                string gearName = LocalizationManager.ParseStringID("gear.gear_name_format",
                        new Dictionary<string, object> 
                        { {"gearset", gearSetName},
                        { "gearslot", gearSlot_Name }});

                LocID = prefix+gearName + (gearvo.Level > 0 ? string.Format(" (+{0})", gearvo.DisplayLevel) : "");
            } else if (bmSlot.Item is Game.HeroReward) {
                Type = ShopItemViewTypes.Champion;
                Game.HeroReward heroReward = bmSlot.Item as Game.HeroReward;

                // Champion rewards use a preview champion from the inventory bridge, and LocID
                // takes that champion's name string id.
                ChampionVO championVO = inventoryBridge.GetPreviewChampion(heroReward.Id);
                AdditionalVO = championVO;
                LocID = championVO.NameStrId;
            }
    #endregion
        }
    }

    /// <summary>
    /// One line inside a multi-item bundle; ShopItemVO's constructors create it with the type-only
    /// constructor and then set most of its properties directly.
    /// </summary>
    public class ShopBundleItemVO : VariableObject {
        public ShopItemViewTypes Type { get; set; }
        public string Id { get; set; }
        public string LocID { get; set; }
        public string AmountLocID { get; set; }
        public string Icon { get; set; }
        public string DownloadedIcon { get; set; }
        public int Amount { get; set; }
        public VariableObject AdditionalVO { get; set; }
        public int? BonusAmount { get; set; }

        public ShopBundleItemVO(ShopItemViewTypes type = ShopItemViewTypes.None) {
            Type = type;
        }

        /// <summary>
        /// Starts from the shop item's own LocId and image, then refines by subtype; a subtype
        /// matching none of the three branches keeps the default Type and an Amount of 0.
        /// </summary>
        public ShopBundleItemVO(Game.ShopItem shopItem, Game.GameDatabase gameDB,  InventoryBridge inventoryBridge) {
            LocID = shopItem.LocId;
            Icon = shopItem.Image;

            if (shopItem is Game.RefillEnergyItem) {
                // A refill-energy item without its own image falls back to a fixed icon path, and
                // its Amount is set to Int32.MaxValue.
                Icon = (Icon == null) ? "shop/cash_refill_energy_pve.png" : Icon;
                Type = ShopItemViewTypes.Energy;
                Amount = Int32.MaxValue;
            } else if (shopItem is Game.HeroItem) {
                var heroItem = shopItem as Game.HeroItem;
                Type = ShopItemViewTypes.Champion;
                AdditionalVO = inventoryBridge.GetPreviewChampion(heroItem.HeroId);
            } else if (shopItem is Game.CurrencyShopItem) {
                var currencyShopItem = (Game.CurrencyShopItem)shopItem;
                // Only the first bonus entry is read: its value becomes Amount, a key equal to
                // Soft maps to Gold, and any other key maps to Gem.
                Amount = currencyShopItem.Bonus.FirstOrDefault().Value;
                if (currencyShopItem.Bonus.FirstOrDefault().Key.Equals("Soft")) {
                    Type = ShopItemViewTypes.Gold;
                } else {
                    Type = ShopItemViewTypes.Gem;
                }
            }
        }
    }

    /// <summary>
    /// Main shop entry view object; every property is public and settable, so the builders below
    /// and the view can fill or read them directly.
    /// </summary>
    public class ShopItemVO : VariableObject {
        private string _downloadedIcon;

        public ShopItemViewTypes Type { get; set; }
        public string ID { get; set; }
        public string LocID { get; set; }
        public string Icon { get; set; }

        /// <summary>
        /// Setting DownloadedIcon also updates IsDownloading: a null value marks the icon as still
        /// downloading, and any other value marks it done.
        /// </summary>
        public string DownloadedIcon {
            get { return _downloadedIcon; }
            set {
                _downloadedIcon = value;
                IsDownloading = _downloadedIcon == null;
            }
        }

        public int Amount { get; set; }
        public int? BonusAmount { get; set; }
        public string CurrencySymbol { get; set; }
        public string Currency { get; set; }
        public string DisplayPrice { get; set; }
        public float Cost { get; set; }
        public float? ReplacedPrice { get; set; }
        public string ReplacedCurrency { get; set; }
        public string DisplayReplacedPrice { get; set; }
        public bool IsLocked { get; set; }
        public string RemainedTimeStr { get; set; }

        public List<ShopBundleItemVO> BundleItems { get; set; }
        public VariableObject AdditionalVO { get; set; }
        public bool IsOverBuyLimit { get; set; }
        public Game.BuyLimitation LimitationTime { get; set; }
        public int LimitationCount { get; set; }
        public int LimitationDays { get; set; }
        public string DeliveryType { get; set; }
        public double? PricePromoPercent { get; set; }
        public DateTime? PromotionEndDate { get; set; }
        public string Pointcut { get; set; }
        public bool IsDownloading { get; set; }
        public Action OnIconDownloaded { get; set; }
        /// <summary>
        /// Parses the id with HeroReward.ParseId into a base id plus an optional star and level,
        /// then fetches a preview champion for the base id. A present star overrides the preview's
        /// star and recomputes MaxLevel for it, and a present level overrides Level. A null result
        /// is what callers use to decide the item is not a champion.
        /// </summary>
        ChampionVO GetChampion(InventoryBridge inventoryBridge, string heroId) {
            var parseData = Game.HeroReward.ParseId(heroId);
            ChampionVO championVO = inventoryBridge.GetPreviewChampion(parseData.Item1);
            if (championVO != null) {
                if (parseData.Item2.HasValue) {
                    championVO.Star = parseData.Item2.Value;
                    championVO.MaxLevel = Game.StatsComponent.GetMaxLevelForStar(championVO.Star);
                }
                if (parseData.Item3.HasValue)
                    championVO.Level = parseData.Item3.Value;
            }
            return championVO;
        }
        /// <summary>
        /// Builds an entry for a real-money store product. Limitations and icon come from the CRM
        /// component, then the bundle item count decides the view type: one item is classified by
        /// substrings of its id, more than one builds a Bundle, and zero leaves Type and Amount
        /// unset. Price, currency symbol, replaced price and promotion end date are looked up by
        /// entry id at the end in every case.
        /// </summary>
        public ShopItemVO(Ixtarex.OnlinePlatform.IapStoreItem shopItem, Game.GameCrmComponent crmComponent,  InventoryBridge inventoryBridge, Game.PlayerProfileComponent profile) {
    #region body
            ID = shopItem.EntryId;
            LocID = shopItem.Name;

            LimitationTime = crmComponent.GetLimitation(shopItem);
            LimitationDays = crmComponent.GetLimitationDays(shopItem);
            LimitationCount = crmComponent.GetLimitationCount(shopItem);
            // GetIconPath is given DownloadCallback; a null return means the icon is not available
            // yet, so IsDownloading is raised until the callback clears it.
            Icon = crmComponent.GetIconPath(shopItem.Icon, DownloadCallback);
            if (Icon == null) {
                IsDownloading = true;
            }
            Game.LevelRewardData reward = null;
            if (shopItem.BundleItems.Count == 1) {
                Ixtarex.OnlinePlatform.IapBundleItem bundleItem = shopItem.BundleItems[0];
                var bundleParse = bundleItem.Item.Split('_');
                // The quantity is split into base and bonus only when ReplacedQuantity is present
                // and smaller than Quantity: Quantity 120 with ReplacedQuantity 100 gives Amount
                // 100 and BonusAmount 20. Otherwise Amount is the full Quantity and BonusAmount
                // stays null.
                if (bundleItem.ReplacedQuantity != null && bundleItem.Quantity > bundleItem.ReplacedQuantity) {
                    Amount = bundleItem.ReplacedQuantity.Value;
                    BonusAmount = bundleItem.Quantity - bundleItem.ReplacedQuantity;
                } else {
                    Amount = bundleItem.Quantity;
                }
                // The champion lookup runs before the substring checks, but its result is used
                // only when the item is neither an XP boost nor DailyGems.
                var championVO = GetChampion(inventoryBridge, bundleItem.Item.ToLower());
                // The XP boost duration picks the title key: ids containing 12_hours, 1_day or
                // 3_days map to the 12, 24 and 72 title keys. Any other duration keeps the product
                // name as LocID, and this branch sets only LocID and Icon.
                if (bundleItem.Item.Contains("XPBoost")) {
                    if (bundleItem.Item.Contains("12_hours")) {
                        LocID = "menu.shop_special_double_XP_12_title";
                    } else if (bundleItem.Item.Contains("1_day")) {
                        LocID = "menu.shop_special_double_XP_24_title";
                    } else if (bundleItem.Item.Contains("3_days")) {
                        LocID = "menu.shop_special_double_XP_72_title";
                    }
                    Icon = "shop/icon_doubleXP.png";
                } else if (bundleItem.Item.Contains("DailyGems")) {
                    Type = ShopItemViewTypes.DailyGems;
                } else if (championVO != null) {
                    Type = ShopItemViewTypes.Champion;
                    AdditionalVO = championVO;
                } else {



                    // For non-champion single items, Essence is tested on the bundle item id, but
                    // Gem is tested case-insensitively on the product entry id. The currency icon
                    // then replaces any icon the CRM returned.
                    if (bundleItem.Item.Contains("Essence")) {
                        Type = ShopItemViewTypes.Essence;
                    } else if (ID.ToLower().Contains("gem")) {
                        Type = ShopItemViewTypes.Gem;
                    } else {
                        Type = ShopItemViewTypes.None;
                    }
                    Icon = CurrencyData.GetShopCurrencyIconPath(bundleItem.Item);

                }
            } else if (shopItem.BundleItems.Count > 1) {
                // A multi-item product becomes a Bundle; each sub-item becomes one
                // ShopBundleItemVO, except that repeated champions are merged into one entry.
                Type = ShopItemViewTypes.Bundle;
                BundleItems = new List<ShopBundleItemVO>();

                foreach (Ixtarex.OnlinePlatform.IapBundleItem subItem in shopItem.BundleItems) {
                    // Ids are split on underscores and later branches read fixed positions: index
                    // 0 as a key suffix, index 1 as the duration and index 3 as the percentage;
                    // for example, XPBoost_3_days_50 gives duration 3 and num 50.
                    var bundleParse = subItem.Item.Split('_');
                    var bundleItem = new ShopBundleItemVO(ShopItemViewTypes.None);
                    // This writes the outer entry's Amount and BonusAmount on every pass, so after
                    // the loop Amount reflects the last sub-item; each bundle entry's own amount
                    // is set separately after the branches.
                    if (subItem.ReplacedQuantity != null && subItem.Quantity > subItem.ReplacedQuantity) {
                        Amount = subItem.ReplacedQuantity.Value;
                        BonusAmount = subItem.Quantity - subItem.ReplacedQuantity;
                    } else {
                        Amount = subItem.Quantity;
                    }
                    var championVO = GetChampion(inventoryBridge, subItem.Item.ToLower());

                    // MaterialPack and FullGearSet entries use fixed keys and preview data rather
                    // than anything parsed from the id. FullGearSetA shows a legendary GearVO
                    // preview of set Type9 with an x12 label, and any other FullGearSet shows set
                    // Type10 with an empty label.
                    if (subItem.Item.Contains("MaterialPack")) {
                        bundleItem.Type = ShopItemViewTypes.Essence;
                        bundleItem.LocID = "menu.main_popup_intermediate_pack_greater_elixir";
                        bundleItem.Icon = "../" + UserInterface.Assets._loaded.previewHighGenericEssence;
                    } else if (subItem.Item.Contains("FullGearSet")) {
                        if (subItem.Item.Contains("FullGearSetA")) {
                            bundleItem.Type = ShopItemViewTypes.Gear;
                            bundleItem.LocID = "menu.main_popup_master_pack_legendary_gear_first_line";
                            bundleItem.AdditionalVO = new GearVO(0, Game.Rarity.Type.Legendary, Game.GearSetData.Type.Type9, 5);
                            bundleItem.AmountLocID = "x12";
                        } else {
                            bundleItem.Type = ShopItemViewTypes.Gear;
                            bundleItem.LocID = "menu.main_popup_master_pack_legendary_gear_second_line";
                            bundleItem.AdditionalVO = new GearVO(0, Game.Rarity.Type.Legendary, Game.GearSetData.Type.Type10, 5);
                            bundleItem.AmountLocID = "";
                        }
                    } else if (subItem.Item.Contains("XPBoost")) {
                        bundleItem.Type = ShopItemViewTypes.XPBooster;
                        bundleItem.LocID = "menu.common_currencypreview_XP_boost_title";
                        // A 12-hour boost uses a fixed amount key; other durations fill the
                        // percent template from id parts 3 and 1, which needs at least four
                        // underscore-separated parts.
                        if (subItem.Item.Contains("12_hours")) {
                            bundleItem.AmountLocID = "menu.shop_amount_12_hours_100_percent";
                        } else {
                            bundleItem.AmountLocID = LocalizationManager.ParseStringID("menu.shop_amount_duration_percent",
                                    new Dictionary<string, object> 
                                { {"num", bundleParse[3]}, {"duration", bundleParse[1]} });
                        }
                        bundleItem.Icon = "shop/icon_doubleXP.png";
                    } else if (subItem.Item.Contains("DailyGems")) {
                        // Daily gems and daily energy both use the DailyGems view type and differ
                        // only in icon. The label comes from the lowercased first id part, so
                        // DailyEnergy_7 gives menu.shop_dailyenergy, and the amount text shows the
                        // full Quantity with id part 1 as the duration.
                        bundleItem.Type = ShopItemViewTypes.DailyGems;
                        bundleItem.Icon = CurrencyData.GetShopCurrencyIconPath("Hard");
                        bundleItem.LocID = string.Format("menu.shop_{0}", bundleParse[0].ToLower());
                        bundleItem.AmountLocID = LocalizationManager.ParseStringID("menu.shop_amount_duration_flat",
                                    new Dictionary<string, object> 
                                { {"num", subItem.Quantity}, {"duration", bundleParse[1]} });
                    } else if (subItem.Item.Contains("DailyEnergy")) {
                        bundleItem.Type = ShopItemViewTypes.DailyGems;
                        bundleItem.Icon = CurrencyData.GetShopCurrencyIconPath("Energy");
                        bundleItem.LocID = string.Format("menu.shop_{0}", bundleParse[0].ToLower());
                        bundleItem.AmountLocID = LocalizationManager.ParseStringID("menu.shop_amount_duration_flat",
                                    new Dictionary<string, object> 
                                { {"num", subItem.Quantity}, {"duration", bundleParse[1]} });
                    } else if (championVO != null) {
                        // Champion entries start at Amount 0 so that an earlier entry for the same
                        // HeroID can be removed and its count carried over; the shared step after
                        // the branches then adds this sub-item's quantity. Two sub-items granting
                        // 1 of the same hero end as one entry with Amount 2, placed where the
                        // later one was.
                        bundleItem.Type = ShopItemViewTypes.Champion;
                        bundleItem.LocID = championVO.LocId;
                        bundleItem.AdditionalVO = championVO;
                        bundleItem.Amount = 0;
                        ShopBundleItemVO sameItem = BundleItems.Find(x => x.AdditionalVO != null && x.AdditionalVO is ChampionVO && ((ChampionVO)x.AdditionalVO).HeroID == championVO.HeroID);
                        if (sameItem != null) {
                            BundleItems.Remove(sameItem);
                            bundleItem.Amount = sameItem.Amount;
                        }
                    } else {
                        // Remaining items: Essence gets its own type, and the profile turns the id
                        // and quantity into a reward so boosts can be told apart from plain
                        // currencies.
                        if (subItem.Item.Contains("Essence")) {
                            bundleItem.Type = ShopItemViewTypes.Essence;
                        }
                        reward =profile.GetReward(new KeyValuePair<string, int>(subItem.Item, subItem.Quantity), Game.Tracking.IncomeSource.Default);
                        if (reward != null && reward is Game.BoostReward) {
                            // For a boost reward, LocID uses the lowercased first id part, and
                            // AmountLocID uses the rest of the id with that part removed; an id
                            // Foo_2_hours gives menu.shop_foo and menu.shop_amount_2_hours.
                            bundleItem.LocID = string.Format("menu.shop_{0}", bundleParse[0].ToLower());
                            bundleItem.AmountLocID = string.Format("menu.shop_amount{0}", subItem.Item.Replace(bundleParse[0], "").ToLower());
                            if (subItem.Item.Contains("Soft")) {
                                // A soft-currency boost replaces that amount key with the percent
                                // template and uses the double-gold icon, and a soft item that is
                                // not a boost uses the Soft currency icon. Any other boost takes
                                // the icon for the reward's own id.
                                if (subItem.Item.Contains("Boost")) {
                                    bundleItem.Icon = "shop/icon_doubleGold.png";
                                    bundleItem.AmountLocID = LocalizationManager.ParseStringID("menu.shop_amount_duration_percent",
                                   new Dictionary<string, object> {
                                    { "num", bundleParse[3] },
                                    { "duration", bundleParse[1] }
                                });
                                } else {
                                    bundleItem.Icon = CurrencyData.GetShopCurrencyIconPath("Soft");
                                }
                            } else {
                                bundleItem.Icon = CurrencyData.GetShopCurrencyIconPath(reward.Id);
                            }
                        } else {
                            // Items that did not resolve to a boost reward use currency lookups
                            // keyed by the full sub-item id for both label and icon.
                            bundleItem.LocID = CurrencyData.GetCurrencyLocId(subItem.Item);
                            bundleItem.Icon = CurrencyData.GetShopCurrencyIconPath(subItem.Item);
                        }
                    }
                    // This runs after every branch and adds the sub-item quantity to any count
                    // carried over from a merged hero entry.
                    bundleItem.Id = subItem.Item;
                    // BonusAmount on the bundle entry is set only when the replaced quantity is
                    // present and smaller, and it is taken from this sub-item alone rather than
                    // summed across merged champions.
                    if (subItem.ReplacedQuantity != null && subItem.Quantity > subItem.ReplacedQuantity) {
                        bundleItem.Amount += subItem.ReplacedQuantity.Value;
                        bundleItem.BonusAmount = subItem.Quantity - subItem.ReplacedQuantity;
                    } else {
                        bundleItem.Amount += subItem.Quantity;
                    }
                    BundleItems.Add(bundleItem);
                }
            }
            // These fields are filled for every IAP product whatever its bundle count, all keyed
            // by entry id; the currency is always RealMoney, and the entry is never locked here.
            Currency = "RealMoney";
            CurrencySymbol = crmComponent.GetDisplayCurrencySymbol(ID);
            Cost = crmComponent.GetPrice(ID);
            ReplacedPrice = crmComponent.GetReplacedPrice(ID);
            PromotionEndDate = crmComponent.GetPromotionEndDate(ID);
            IsLocked = false;
    #endregion
        }

        /// <summary>
        /// Builds an entry for an offline store product, identified by its name. Unlike the IAP
        /// constructor, it handles a product with no bundle items by using the product's own name
        /// and quantities. It also applies the ads view types, and price and currency come from the
        /// CRM's offline lookups.
        /// </summary>
        public ShopItemVO(Ixtarex.OnlinePlatform.OfflineStoreItem shopItem, Game.GameCrmComponent crmComponent,  InventoryBridge inventoryBridge, Game.PlayerProfileComponent profile) {
            ID = shopItem.Name;

            // implement the offline product string id
            LocID = crmComponent.FindItemKey(shopItem, "StringId");
            // A StringId key is localized when present; LocID falls back to the product name when
            // the key is missing or localization returns null.
            if (LocID != null) {
                LocID = LocalizationManager.FromStringID(LocID);
            }
            if (LocID == null) {
                LocID = shopItem.Name;
            }
            LimitationTime = crmComponent.GetLimitation(shopItem);
            LimitationDays = crmComponent.GetLimitationDays(shopItem);
            LimitationCount = crmComponent.GetLimitationCount(shopItem);
            string image = crmComponent.FindItemKey(shopItem, "Image");
            if (image != null) {
                // An image value containing a slash is used as a path as is. A bare name is
                // resolved through GetIconPath with DownloadCallback, and IsDownloading is raised
                // when no path comes back yet. With no Image key, Icon stays null.
                if (image.Contains("/")) {
                    Icon = crmComponent.FindItemKey(shopItem, "Image");
                } else {
                    Icon = crmComponent.GetIconPath(crmComponent.FindItemKey(shopItem, "Image"), DownloadCallback);
                    if (Icon == null) {
                        IsDownloading = true;
                    }
                }
            }
            Game.LevelRewardData reward = null;
            if (shopItem.BundleItems.Count <= 1) {
                string item;
                int quantity;
                int? replacedQuantity;
                // With exactly one bundle item, its id and quantities are used; with none, the
                // product's own name, Quantity and ReplacedQuantity take their place, so a plain
                // product is classified the same way as a single-item bundle.
                if (shopItem.BundleItems.Count == 1) {
                    var bundleItem = shopItem.BundleItems[0];
                    item = bundleItem.Item;
                    quantity = bundleItem.Quantity;
                    replacedQuantity = bundleItem.ReplacedQuantity;
                } else {
                    item = shopItem.Name;
                    quantity = shopItem.Quantity;
                    replacedQuantity = shopItem.ReplacedQuantity;
                }
                if (replacedQuantity != null && quantity > replacedQuantity) {
                    Amount = replacedQuantity.Value;
                    BonusAmount = quantity - replacedQuantity;
                } else {
                    Amount = quantity;
                }

                var championVO = GetChampion(inventoryBridge, item.ToLower());
                if (item.Contains("XPBoost")) {
                    if (item.Contains("12_hours")) {
                        LocID = "menu.shop_special_double_XP_12_title";
                    } else if (item.Contains("1_day")) {
                        LocID = "menu.shop_special_double_XP_24_title";
                    } else if (item.Contains("3_days")) {
                        LocID = "menu.shop_special_double_XP_72_title";
                    }
                    Icon = "shop/icon_doubleXP.png";
                } else if (item.Contains("DailyGems")) {
                    Type = ShopItemViewTypes.DailyGems;
                } else if (championVO != null) {
                    Type = ShopItemViewTypes.Champion;
                    AdditionalVO = championVO;
                } else {
                    // The cash_refill_energy_pve product shows the player's max default energy as
                    // its amount, overriding the quantity set above, and uses a fixed energy icon.
                    if (ID == "cash_refill_energy_pve") {
                        Amount = profile.GetMaxEnergyById(Game.Energy.Type.Default.ToString());
                        Icon = "shop/icon_energy_pve.png";
                    }
                    if (item.Contains("Essence")) {
                        Type = ShopItemViewTypes.Essence;
                    } else if (ID.ToLower().Contains("gem")) {
                        Type = ShopItemViewTypes.Gem;
                    } else {
                        Type = ShopItemViewTypes.None;
                    }
                    // Unlike the IAP path, the currency icon is only a fallback here and does not
                    // replace an icon set from the Image key or by the energy refill.
                    if (Icon == null) {
                        Icon = CurrencyData.GetShopCurrencyIconPath(item);
                    }
                }
            } else if (shopItem.BundleItems.Count > 1) {
                Type = ShopItemViewTypes.Bundle;
                BundleItems = new List<ShopBundleItemVO>();

                // This loop follows the IAP multi-item loop step by step, except that it has no
                // MaterialPack or FullGearSet handling.
                foreach (Ixtarex.OnlinePlatform.OfflineStoreBundleitem subItem in shopItem.BundleItems) {
                    var bundleParse = subItem.Item.Split('_');
                    var bundleItem = new ShopBundleItemVO(ShopItemViewTypes.None);
                    if (subItem.ReplacedQuantity != null && subItem.Quantity > subItem.ReplacedQuantity) {
                        Amount = subItem.ReplacedQuantity.Value;
                        BonusAmount = subItem.Quantity - subItem.ReplacedQuantity;
                    } else {
                        Amount = subItem.Quantity;
                    }
                    var championVO = GetChampion(inventoryBridge, subItem.Item.ToLower());
                    if (subItem.Item.Contains("XPBoost")) {
                        bundleItem.Type = ShopItemViewTypes.XPBooster;
                        bundleItem.LocID = "menu.common_currencypreview_XP_boost_title";
                        if (subItem.Item.Contains("12_hours")) {
                            bundleItem.AmountLocID = "menu.shop_amount_12_hours_100_percent";
                        } else {
                            bundleItem.AmountLocID = LocalizationManager.ParseStringID("menu.shop_amount_duration_percent",
                                    new Dictionary<string, object> 
                                { {"num", bundleParse[3]}, {"duration", bundleParse[1]} });
                        }
                        bundleItem.Icon = "shop/icon_doubleXP.png";
                    } else if (subItem.Item.Contains("DailyGems")) {
                        bundleItem.Type = ShopItemViewTypes.DailyGems;
                        bundleItem.Icon = CurrencyData.GetShopCurrencyIconPath("Hard");
                        bundleItem.LocID = string.Format("menu.shop_{0}", bundleParse[0].ToLower());
                        bundleItem.AmountLocID = LocalizationManager.ParseStringID("menu.shop_amount_duration_flat",
                                    new Dictionary<string, object> 
                                { {"num", subItem.Quantity}, {"duration", bundleParse[1]} });
                    } else if (subItem.Item.Contains("DailyEnergy")) {
                        bundleItem.Type = ShopItemViewTypes.DailyGems;
                        bundleItem.Icon = CurrencyData.GetShopCurrencyIconPath("Energy");
                        bundleItem.LocID = string.Format("menu.shop_{0}", bundleParse[0].ToLower());
                        bundleItem.AmountLocID = LocalizationManager.ParseStringID("menu.shop_amount_duration_flat",
                                    new Dictionary<string, object> 
                                { {"num", subItem.Quantity}, {"duration", bundleParse[1]} });
                    } else if (championVO != null) {
                        bundleItem.Type = ShopItemViewTypes.Champion;
                        bundleItem.LocID = championVO.LocId;
                        bundleItem.AdditionalVO = championVO;
                        bundleItem.Amount = 0;
                        ShopBundleItemVO sameItem = BundleItems.Find(x => x.AdditionalVO != null && x.AdditionalVO is ChampionVO && ((ChampionVO)x.AdditionalVO).HeroID == championVO.HeroID);
                        if (sameItem != null) {
                            BundleItems.Remove(sameItem);
                            bundleItem.Amount = sameItem.Amount;
                        }
                    } else {
                        if (subItem.Item.Contains("Essence")) {
                            bundleItem.Type = ShopItemViewTypes.Essence;
                        }
                        reward =profile.GetReward(new KeyValuePair<string, int>(subItem.Item, subItem.Quantity), Game.Tracking.IncomeSource.Default);
                        if (reward != null && reward is Game.BoostReward) {
                            bundleItem.LocID = string.Format("menu.shop_{0}", bundleParse[0].ToLower());
                            bundleItem.AmountLocID = string.Format("menu.shop_amount{0}", subItem.Item.Replace(bundleParse[0], "").ToLower());
                            if (subItem.Item.Contains("Soft")) {
                                if (subItem.Item.Contains("Boost")) {
                                    bundleItem.Icon = "shop/icon_doubleGold.png";
                                    bundleItem.AmountLocID = LocalizationManager.ParseStringID("menu.shop_amount_duration_percent",
                                   new Dictionary<string, object> { {
                            "num", bundleParse[3]
                        }, {
                            "duration", bundleParse[1]
                        } });
                                } else {
                                    bundleItem.Icon = CurrencyData.GetShopCurrencyIconPath("Soft");
                                }
                            } else {
                                bundleItem.Icon = CurrencyData.GetShopCurrencyIconPath(reward.Id);
                            }
                        } else {
                            bundleItem.LocID = CurrencyData.GetCurrencyLocId(subItem.Item);
                            bundleItem.Icon = CurrencyData.GetShopCurrencyIconPath(subItem.Item);
                        }
                    }
                    bundleItem.Id = subItem.Item;
                    if (subItem.ReplacedQuantity != null && subItem.Quantity > subItem.ReplacedQuantity) {
                        bundleItem.Amount += subItem.ReplacedQuantity.Value;
                        bundleItem.BonusAmount = subItem.Quantity - subItem.ReplacedQuantity;
                    } else {
                        bundleItem.Amount += subItem.Quantity;
                    }
                    BundleItems.Add(bundleItem);
                }
            }
            // Product names containing ads_ override whatever Type was chosen above: AdsGacha for
            // multi-item bundles and Ads otherwise. Pointcut becomes pointcut_ followed by the
            // full product name.
            if (shopItem.Name.Contains("ads_")) {
                if (shopItem.BundleItems.Count > 1) {
                    Type = ShopItemViewTypes.AdsGacha;
                } else {
                    Type = ShopItemViewTypes.Ads;
                }
                Pointcut = "pointcut_" + shopItem.Name;
            }
            // Currency, price and replaced values are looked up by product name, while the
            // promotion end date uses ID, which was set to that same name at the start.
            Currency = crmComponent.GetOfflineCurrency(shopItem.Name);
            Cost = crmComponent.GetOfflinePrice(shopItem.Name);
            ReplacedCurrency = crmComponent.GetOfflineReplacedCurrency(shopItem.Name);
            ReplacedPrice = crmComponent.GetOfflineReplacedPrice(shopItem.Name);
            PromotionEndDate = crmComponent.GetOfflinePromotionEndDate(ID);
            IsLocked = false;
        }

        /// <summary>
        /// Type-only constructor for entries whose remaining properties the caller fills in
        /// afterwards.
        /// </summary>
        public ShopItemVO(ShopItemViewTypes type = ShopItemViewTypes.None) {
            Type = type;
        }

        /// <summary>
        /// Receives the icon download result: IsDownloading is cleared whatever the status. Only an
        /// OK response stores the path, and the DownloadedIcon setter then sets IsDownloading again
        /// from whether that path is null.
        /// </summary>
        public void DownloadCallback(Game.DownloadIconUserInterfaceRequestResponse response) {
            IsDownloading = false;
            if (response.Status == Game.UserInterfaceRequestResponse.RequestStatus.OK) {
                DownloadedIcon = response.IconPath;
            }
        }
    }
}
