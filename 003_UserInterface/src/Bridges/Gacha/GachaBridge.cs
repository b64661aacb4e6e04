/*
 * Turns the player's visible gacha definitions into view objects for the interface, working out
 * for each payment option how many pulls the player's currencies cover and which loot tiers it can
 * yield. The constructor takes the world's global GachaComponent, whose group mask filters the
 * profile's visible gachas, and subscribes to currency changes that Destroy must unsubscribe.
 * Availability checks walk the visible groups, then the champion shard entries, and a
 * local-storage flag records whether the gacha screen was seen since new pulls became affordable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using UserInterface.Bridges.Gacha.VO;
using UserInterface.Managers;

namespace UserInterface.Bridges.Gacha
{
    public class GachaBridge : Bridge
    {
        GachaComponent _gachaComponent;

        /// <summary>
        /// Recomputed from the profile on every access, so counts and indexes follow the current
        /// state.
        /// </summary>
        protected List<GachaData> VisibleGachas => Profile.FilteredVisibleGacha(_gachaComponent.GachaGroupMask);

        public GachaBridge(RootManager root) : base(root)
        {
            _gachaComponent = Stage.World.GetGlobalComponent<GachaComponent>();

            Profile.OnCurrencyChanged  += OnCurrencyChanged;
        }

        /// <summary>
        /// Unsubscribes before base teardown; the null check covers a profile that is already gone.
        /// </summary>
        public override void Destroy()
        {
            if (Profile != null)
            {
                Profile.OnCurrencyChanged  -= OnCurrencyChanged;
            }

            base.Destroy();
            _gachaComponent = null;
        }

        

        /// <summary>
        /// Builds the view object for one payment option. ChanceNum is the number of pulls both
        /// currencies cover: 250 primary at 100 per pull and 30 secondary at 20 give min(2, 1) = 1,
        /// and a quantity of zero gives zero.
        /// </summary>
        GachaVO CreateGachaVO(GachaData gacha, int paymentIndex)
        {
            var ret = new GachaVO(gacha, paymentIndex);
            double amount         = ret.CurrencyAmount = Profile.GetCurrencyAmount(ret.PrimaryCurrencyId);
            double qty            = ret.PrimaryCurrencyQty;
            var amountNum         = qty > 0 ? (int) Math.Floor((amount / qty)) : 0;
            // Int32.MaxValue leaves the primary count unchanged in the Math.Min below when there
            // is no secondary currency.
            var secondaryAmountNum = Int32.MaxValue;
            if (!ret.SecondaryCurrencyId.Equals("None"))
            {
                amount            = Profile.GetCurrencyAmount(ret.SecondaryCurrencyId);
                qty               = ret.SecondaryCurrencyQty;
                secondaryAmountNum = qty > 0 ? (int) Math.Floor((amount / qty)) : 0;
            }

            ret.ChanceNum = Math.Min(amountNum, secondaryAmountNum);

            // Only rows with a positive rate count, so tiers that can never drop stay out of the
            // range.
            var tables = gacha.LootTable.LootTableDataList.Where(row => row.Rate > 0).Cast<ChampionLootTableData>().ToList();
            if (tables.Count > 0)
            {
                ret.IsTableValid = true;
                ret.TierMin = tables.OrderBy(table => table.Tier).FirstOrDefault().Tier;
                ret.TierMax = tables.OrderByDescending(table => table.Tier).FirstOrDefault().Tier;
            }
            else
            {
                ret.IsTableValid = false;
                ret.TierMin = 0;
                ret.TierMax = 0;
            }
            return ret;
        }
        
        
        /// <summary>
        /// On a currency gain while some gacha is affordable, the visited flag is reset to an empty
        /// list so HasNewGachaAvailable reports again; losses are ignored.
        /// </summary>
        void OnCurrencyChanged(object sender, CurrencyChangedEventArgs e)
        {
            if (e.NewAmount > e.OldAmount)
            {
                if (IsGachaAvailable())
                {
                    LocalStorageManager.SetData<List<bool>>(LocalStorageManager.KEY_GACHA_VISITED, new List<bool>());
                }
            }
        }
        
        public int GetTabCount()
        {
            return Enum.GetNames(typeof(GachaTab)).Count();
        }
        
        /// <summary>
        /// A null tab counts gachas across all tabs.
        /// </summary>
        public int GetVisibleGachasCount(GachaTab? TabId)
        {
            return VisibleGachas.Where(x => !TabId.HasValue || x.TabId == TabId).Count();
        }

        /// <summary>
        /// Expands the index-th visible gacha of the tab into one GachaVO per payment option, in
        /// payment order.
        /// </summary>
        public GachaGroupVO GetVisibleGachaGroup(GachaTab? TabId, int index)
        {
            var ret = new GachaGroupVO();
            var gacha  = VisibleGachas.Where(x => !TabId.HasValue || x.TabId == TabId).ElementAtOrDefault(index);
            for (int i = 0; i < gacha.Payments.Count; ++i)
            {
                ret.GachaList.Add(CreateGachaVO(gacha, i));
            }
            return ret;
        }
        
        public void StartGacha(string gachaID, int paymentIndex, Action<GachaUserInterfaceRequestResponse> callback)
        {
            _gachaComponent.StartGacha(Profile, gachaID, paymentIndex, callback);
        }

        public void StartChampionShardsSummon(GachaVO vo, Action<GachaUserInterfaceRequestResponse> callback)
        {
            _gachaComponent.BuyShardChampion(Profile, vo.PrimaryCurrencyId, callback);
        }
        
        public void ResetVisibleGachaList()
        {
            Profile.ResetVisibleGachaList();   
        }

        public bool HasNewGachaAvailable()
        {
            var new_gacha_visited_bool = LocalStorageManager.GetData<List<bool>>(LocalStorageManager.KEY_GACHA_VISITED);
            // An empty stored list means not visited since the last reset; only then does
            // availability decide.
            if (new_gacha_visited_bool.Count == 0)
            {
                return IsGachaAvailable();
            }
            return false;
        }

        public void SetGachaVisited()
        {
            LocalStorageManager.SetData<List<bool>>(LocalStorageManager.KEY_GACHA_VISITED, new List<bool>() { true });
            LocalStorageManager.Save();
        }

        /// <summary>
        /// Returns at the first payment option that allows at least one pull, true unless it is one
        /// of the tutorial gachas below and the player is level 6 or higher. If no option is
        /// affordable, the champion shard entries are checked next.
        /// </summary>
        public bool IsGachaAvailable(GachaTab? TabId = null)
        {
            var groupNum = GetVisibleGachasCount(TabId);
            var tutorialTabIDs = new List<string>()
            {
                "Common", "CommonTuto1", "CommonTuto2"
            };
            var playerLevelAvaialable = true;
            for (var i = 0; i < groupNum; ++i)
            {
                var group = GetVisibleGachaGroup(TabId, i);
                foreach (var gacha in group.GachaList)
                {
                    if (gacha.ChanceNum > 0)
                    {
                        if (tutorialTabIDs.Contains(gacha.Id) && Profile.GetPlayerLevel() >= 6)
                        {
                            playerLevelAvaialable = false;
                        }

                        return playerLevelAvaialable;
                    }
                }
            }
            var shardsGroup = DebugGetChampionShardsGachaGroupVO();
            foreach(var gacha in shardsGroup.GachaList)
            {
                if (gacha.ChanceNum > 0)
                {
                    return playerLevelAvaialable;
                }
            }

            return false;

        }

        /// <summary>
        /// Builds one entry per owned shard from a fresh view of the first Control tab gacha's
        /// first payment, overriding currency, cost, pull count and text keys. For example 45
        /// shards at a cost of 20 give ChanceNum 2; a missing cost gives zero.
        /// </summary>
        public GachaGroupVO DebugGetChampionShardsGachaGroupVO()
        {
            var ret = new GachaGroupVO();
            ret.Type = GachaGroupType.ChampionShards;
            var list = Profile.GetOwnedShards();
            foreach (var pair in list)
            {
                var cost = Profile.GetChampionShardCost(pair.Key);
                var gacha = GetVisibleGachaGroup(GachaTab.Control, 0).GachaList[0];
                gacha.PrimaryCurrencyId = pair.Key;
                gacha.PrimaryCurrencyQty = cost == null ? 0 : cost.Value;
                gacha.CurrencyAmount = pair.Value;
                gacha.ChanceNum = gacha.PrimaryCurrencyQty > 0 ? (int)Math.Floor(gacha.CurrencyAmount / (float)gacha.PrimaryCurrencyQty) : 0;
                gacha.TitleId = "menu.summon_lottery_champion_title";
                gacha.TipId = "menu.summon_lottery_champion_tip";
                gacha.DescriptionId = "menu.summon_lottery_champion_desc";
                ret.GachaList.Add(gacha);
            }
            return ret;
        }
    }
}
