/*
 * Describes a rival opponent for the weekly raid from RivalData and a chosen difficulty, with
 * LevelType fixed to WEEKLY_RAID. The constructor copies scenario, mission, level, rewards and
 * unlock level from the data. It builds the loadout as hero IDs from the matching difficulty
 * entry, then derives the avatar path from the first hero and the name key from the mission ID.
 * Without data, every property keeps its default value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;

namespace UserInterface.Bridges.Mission.VO
{
    public class RivalVO : VariableObject
    {
        public LevelType LevelType { get { return LevelType.WEEKLY_RAID; } }
        public string ScenarioId { get; set; }
        public string MissionId { get; set; }
        public Difficulty Difficulty { get; set; }
        public string Avatar { get; set; }
        public List<string> Loadout { get; set; }
        public string NameStrId { get; set; }
        public int Level { get; set; }
        public int UnlockLevel { get; set; }
        public List<CurrencyReward> Rewards { get; set; }
        public DateTime NextAvailableTime { get; set; }
        public bool IsLocked { get; set; }

        public RivalVO(RivalData data = null, Difficulty difficulty = Difficulty.EASY)
        {
            if (data != null)
            {
                ScenarioId = data.Scenario;
                MissionId = data.Mission;
                // Difficulty must be set before BuildLoadout, which reads it to choose the
                // difficulty entry; the other order would use the property's default.
                Difficulty = difficulty;
                Level = data.Level;
                Loadout = BuildLoadout(data);
                // With an empty loadout, FirstOrDefault gives null and the path becomes
                // "heroPortraits/.png".
                Avatar = "heroPortraits/" + Loadout.FirstOrDefault() + ".png";
                // Mission "4" gives "scenarios.rival_name_4".
                NameStrId = string.Format("scenarios.rival_name_{0}", MissionId);
                Rewards = data.Rewards;
                // DateTime.MinValue is earlier than any real time, and the rival starts unlocked.
                NextAvailableTime = DateTime.MinValue;
                UnlockLevel = data.UnlockAtPlayerLevel;
                IsLocked = false;
            }
        }

        /// <summary>
        /// Takes the data as LevelData and returns an empty list when no difficulty entry matches.
        /// </summary>
        private List<string> BuildLoadout(LevelData data)
        {
            var loadout = new List<string>();
            var loadoutData = data.Difficulties.FirstOrDefault(x => x.Level == Difficulty);
            if (loadoutData != null)
            {
                foreach (var heroData in loadoutData.Loadouts)
                {
                    loadout.Add(heroData.ChampionDef.HeroID);
                }
            }
            return loadout;
        }
    }
}
