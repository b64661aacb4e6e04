// Stand-in of the game host: the champion rules of the profile (stats by level, star and gear, gear power-up tries) that the inventory, power-up and gear screens read.
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    public partial class PlayerProfileComponent
    {
        /// <summary>
        /// Puts the profile's gear of the hero into its slots and sets its stats from the database by its id, star and
        /// level (as a new hero of them has), then its pre-combat stats: the base stats plus the stats of its gear (a percent
        /// gear value, 4 for "+4%", adds 0.04: the stats hold percent stats as ratios).
        /// </summary>
        public HeroDef RefreshStats(HeroDef hero)
        {
            var made = hero == null ? null : Db?.MakeHeroDef(hero.HeroID, hero.Star, hero.Level);
            if (made == null) return hero;
            hero.SetGear(Gear);
            hero.BaseStats = made.BaseStats;
            hero.MOBABaseStats = made.MOBABaseStats;
            hero.PreCombatStats = made.BaseStats.Copy();
            var gearData = World?.GetGlobalComponent<GearDataComponent>();
            foreach (var gear in hero.Gear.Where(g => g != null))
            {
                foreach (var stat in new GearStats[] { gear.MainStats }.Concat(gear.SubStats).Where(s => s != null))
                {
                    var definition = gearData?.StatsDefinitions.FirstOrDefault(d => d.Type == stat.Type);
                    if (definition != null) hero.PreCombatStats[definition.GameStatsType] += definition.IsPercent ? stat.Value / 100f : stat.Value;
                }
            }
            hero.MOBAFinalStats = hero.PreCombatStats.Copy();
            return hero;
        }

        /// <summary>
        /// One paid try of a gear power-up: the try adds the success percent of the gear's level (gear.json) to its
        /// progress (Xp); at 100 the gear gains a level, its stats grow and its progress starts again, below it the try fails.
        /// </summary>
        bool TryGearLevelUp(GearInstance gear)
        {
            var gearData = World.GetGlobalComponent<GearDataComponent>();
            gear.Xp += gearData.GetPowerUpSuccessPercent(gear.Level);
            if (gear.Xp < 100) return false;
            gear.Xp = 0;
            gear.Level++;
            gear.DisplayLevel = gear.Level;
            gearData.GrowStats(gear);
            return true;
        }
    }

    public partial class GearDataComponent
    {
        /// <summary>Percent of a level-up a power-up try gives, by the gear's level.</summary>
        public List<int> PowerUpSuccessPercent { get; set; } = new List<int>();
        public int GetPowerUpSuccessPercent(int level) => PowerUpSuccessPercent.ElementAtOrDefault(level);
        /// <summary>Growth of the main stat and of a sub-stat for a level gained, per star (gear.json).</summary>
        public int MainStatsGrowthPerStar { get; set; }
        public int SubStatsGrowthPerStar { get; set; }

        /// <summary>The sub-stat of that index of a new gear of the slot and star.</summary>
        public SubStats NewSubStats(int slotIndex, int star, int index) => new SubStats { Type = (GearStatsType)(1 + (slotIndex + index) % 8), Value = 2 * (star + 1) };

        /// <summary>
        /// The stats of a gear that has just gained a level: its main stat grows; a level that gives one more sub-stat
        /// (GetNumSubStatsByLevel) adds it, any other level grows the last sub-stat.
        /// </summary>
        public void GrowStats(GearInstance gear)
        {
            gear.MainStats.Value += MainStatsGrowthPerStar * (gear.Star + 1);
            if (gear.SubStats.Count < GetNumSubStatsByLevel(gear.Level)) gear.SubStats.Add(NewSubStats(gear.SlotIndex, gear.Star, gear.SubStats.Count));
            else if (gear.SubStats.Count > 0) gear.SubStats[gear.SubStats.Count - 1].Value += SubStatsGrowthPerStar * (gear.Star + 1);
        }
    }
}
