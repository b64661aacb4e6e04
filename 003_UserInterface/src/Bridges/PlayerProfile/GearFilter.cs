/*
 * Holds the criteria used to filter and sort gear: equipped state, a star range, a minimum level,
 * a slot, a gear set type, allowed rarities and the sort direction. Setting Star is the only way
 * to set the star range.
 */
using System;
using Game;

namespace UserInterface.Bridges.PlayerProfile
{
    public class GearFilter
    {
        public int Star
        {
            get
            {
                return StarMin;
            }

            set
            {
                // A negative value leaves the range open: StarMin takes that negative value and
                // StarMax takes the game's maximum star count. A value of zero or more sets both
                // bounds, so Star = 3 gives a range of 3 to 3. The getter returns only StarMin.
                if (value < 0)
                {
                    StarMax = StatsComponent.MaxNumberOfStars;
                    StarMin = value;
                }
                else
                    StarMin = StarMax = value;
            }
        }

        public bool? IsEquipped { get; set; }
        public int StarMin { get; private set; }
        public int StarMax { get; private set; }
        public int LevelMin { get; set; }
        public int SlotIndex { get; set; }
        public GearSetData.Type GearSetType { get; set; }
        public Rarity.Type[] RarityType { get; set; }
        public bool SortDescending { get; set; }

        public GearFilter(bool? isEquipped = null,
            int star = -1,
            int levelMin = -1,
            int slotIndex = -1,
            GearSetData.Type gearSetType = GearSetData.Type.Max,
            Rarity.Type[] rarityType = null,
            bool sortDescending = true)
        {
            // Null means no rarity restriction, so the array is filled with every Rarity.Type
            // value.
            if (rarityType == null)
                rarityType = (Rarity.Type[])Enum.GetValues(typeof(Rarity.Type));

            IsEquipped = isEquipped;
            // Going through the Star setter sets both StarMin and StarMax. The default of -1 gives
            // the open range.
            Star = star;
            LevelMin = levelMin;
            GearSetType = gearSetType;
            SlotIndex = slotIndex;
            RarityType = rarityType;
            SortDescending = sortDescending;
        }
    }
}
