/*
 * Gathers everything a level can drop, taken from a LootInfo record, into lists the UI can show.
 * Plain id lists are copied as they are. Gear set types, champion ids, critter ids and a shard id
 * are expanded into GearSetVO and ChampionVO objects through the inventory bridge and the game
 * database. Every list is created empty, so categories with no drops read as empty lists.
 */
using System.Collections.Generic;
using Game;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Bridges.Mission.VO
{
    public class DropTableVO
    {
        public LevelType LevelType { get; set; }
        public string ScenarioId { get; set; }
        public List<ChampionVO> ChampionList = new List<ChampionVO>();
        public List<GearSetVO> GearSetList = new List<GearSetVO>();
        public List<ChampionVO> CritterList = new List<ChampionVO>();
        public List<ChampionVO> ChampionShardsList = new List<ChampionVO>();
        public List<string> EssenceList = new List<string>();
        public List<string> StoneList = new List<string>();
        public List<string> GemList = new List<string>();
        public List<string> GoldList = new List<string>();
        public List<string> EnergyList = new List<string>();
        public List<string> GearIconList = new List<string>();

        public DropTableVO() { }
        
        /// <summary>
        /// Shorthand with no gear limits: the rarity, tier and slot all pass as null.
        /// </summary>
        public DropTableVO(Game.LootInfoComponent.LootInfo lootInfo, InventoryBridge inventoryBridge, GameDatabase gameDatabase)
            : this(lootInfo, inventoryBridge, gameDatabase, null, null, null)
        {
        }
        
        public DropTableVO(Game.LootInfoComponent.LootInfo lootInfo, InventoryBridge inventoryBridge, GameDatabase gameDatabase, 
            Rarity.Type? gearMaxRarity, int? gearMaxTier, int? gearSlot)
        {
            LevelType = lootInfo.LevelType;
            ScenarioId = lootInfo.WorldId.ToString();
            // These five id lists are copied without null checks, so lootInfo must supply them,
            // because AddRange throws on a null collection.
            EssenceList.AddRange(lootInfo.EssenceIds);
            StoneList.AddRange(lootInfo.StoneIds);
            GemList.AddRange(lootInfo.GemIds);
            EnergyList.AddRange(lootInfo.EnergyIds);
            GearIconList.AddRange(lootInfo.GearIcons);

            if (lootInfo.GearSetType != null)
                for (int i = 0; i < lootInfo.GearSetType.Count; i++)
                {
                    // Each gear set gets its effect and the matching stats definition looked up by
                    // type. The same rarity, tier and slot limits apply to every set.
                    GearSetVO vo = new GearSetVO();
                    vo.GearSetType = lootInfo.GearSetType[i];
                    vo.GearSetEffect = inventoryBridge.GetGearSetEffect(lootInfo.GearSetType[i]);
                    vo.GearStatsDef = inventoryBridge.GetGearStatsDefinition(vo.GearSetEffect.StatsType);
                    vo.GearsMaxRarity = gearMaxRarity;
                    vo.GearsMaxTiers = gearMaxTier;
                    vo.GearSlot = gearSlot;
                    GearSetList.Add(vo);
                }
            
            if (lootInfo.ChampionIds != null)
                for (int i = 0; i < lootInfo.ChampionIds.Count; i++)
                {
                    HeroData championHeroData = gameDatabase.GetHeroData(lootInfo.ChampionIds[i]);
                    // Champions are built at their own data's zero-based minimum star and default
                    // level.
                    HeroDef championHeroDef = gameDatabase.MakeHeroDef(championHeroData.HeroID, championHeroData.ZeroBasedMinStar, championHeroData.ZeroBasedDefaultLevel);
                    ChampionVO championVO = inventoryBridge.CreateChampionVO(championHeroData, championHeroDef, true);
                    ChampionList.Add(championVO);
                }

            if (lootInfo.CritterIds != null)
                for (int i = 0; i < lootInfo.CritterIds.Count; i++)
                {
                    HeroData critterHeroData = gameDatabase.GetHeroData(lootInfo.CritterIds[i]);
                    // Critters, and the shard champion below, use the fixed star and level
                    // arguments 2 and 29 instead of the hero data's own values.
                    HeroDef critterHeroDef = gameDatabase.MakeHeroDef(critterHeroData.HeroID, 2, 29);
                    ChampionVO critterVO = inventoryBridge.CreateChampionVO(critterHeroData, critterHeroDef, true);
                    CritterList.Add(critterVO);
                }

            // Only one shard id is held, so this constructor adds at most one entry to
            // ChampionShardsList.
            if (!string.IsNullOrEmpty(lootInfo.ChampionShardId))
            {
                HeroData heroData = gameDatabase.GetHeroData(lootInfo.ChampionShardId);
                HeroDef heroDef = gameDatabase.MakeHeroDef(heroData.HeroID, 2, 29);
                ChampionVO shardVO = inventoryBridge.CreateChampionVO(heroData, heroDef, true);
                ChampionShardsList.Add(shardVO);
            }
        }
    }
}
