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
        /// progress (Xp); at 100 the gear gains a level and its progress starts again, below it the try fails.
        /// </summary>
        bool TryGearLevelUp(GearInstance gear)
        {
            gear.Xp += World.GetGlobalComponent<GearDataComponent>().GetPowerUpSuccessPercent(gear.Level);
            if (gear.Xp < 100) return false;
            gear.Xp = 0;
            gear.Level++;
            gear.DisplayLevel = gear.Level;
            return true;
        }
    }

    public partial class GearDataComponent
    {
        /// <summary>Percent of a level-up a power-up try gives, by the gear's level.</summary>
        public List<int> PowerUpSuccessPercent { get; set; } = new List<int>();
        public int GetPowerUpSuccessPercent(int level) => PowerUpSuccessPercent.ElementAtOrDefault(level);
    }
}
