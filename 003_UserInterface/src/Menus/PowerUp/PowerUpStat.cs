namespace UserInterface.Menus.PowerUp
{
    /// <summary>
    /// A row of the power-up stat list that is not a champion stat (level, max level): its name,
    /// its value now and its value after the power-up.
    /// </summary>
    public class PowerUpStat
    {
        public string StatName { get; set; }
        public float StatValue { get; set; }
        public float StatModified { get; set; }

        public PowerUpStat(string statName, float statValue, float statModified)
        {
            StatName = statName;
            StatValue = statValue;
            StatModified = statModified;
        }
    }
}
