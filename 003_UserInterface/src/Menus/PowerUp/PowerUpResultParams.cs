using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Menus.PowerUp
{
    /// <summary>
    /// Push parameter of PowerUpResult: the champion before and after, the extra stat rows
    /// (level...), the skills that went up, and which kind of result it is.
    /// </summary>
    public class PowerUpResultParams
    {
        public ChampionVO OriginalChampion { get; set; }
        public ChampionVO PoweredUpChampion { get; set; }
        public List<PowerUpStat> AdditionalStats { get; set; }
        public List<SkillVO> SkillUps { get; set; }
        public PowerUpResultType Type { get; set; }

        public PowerUpResultParams(ChampionVO originalChampion, ChampionVO poweredUpChampion, List<PowerUpStat> additionalStats, PowerUpResultType type)
        {
            OriginalChampion = originalChampion;
            PoweredUpChampion = poweredUpChampion;
            AdditionalStats = additionalStats;
            Type = type;
        }
    }
}
