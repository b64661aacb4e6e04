/*
 * Holds the criteria for filtering and sorting champions. The constructor turns a null element
 * list into every element and sends the star value through Star, which turns it into the
 * StarMin/StarMax range.
 */
using System;
using Game;
namespace UserInterface.Bridges.PlayerProfile
{
	public class ChampionFilter
	{
		public int Star
		{
			get
			{
				// Returns only the lower bound, so a filter built with star -1 reads back -1.
				return StarMin;
			}
			set
			{
				// A negative value keeps StarMin negative and opens StarMax to the maximum (star
				// -1 gives -1 to MaxNumberOfStars, so any star count). Any other value pins both
				// ends (3 gives 3 to 3).
				if (value < 0)
				{
					StarMin = value;
					StarMax = StatsComponent.MaxNumberOfStars;
				}
				else
				{
					StarMin = StarMax = value;
				}
			}
		}

		public int StarMin { get; set; }
        public int StarMax { get; set; }
		public int LevelMin { get; set; }
		public int ExceptionId { get; set; }
		public Element[] Elements { get; set; }
		public bool ShowLocked { get; set; }
		public bool SortDescending { get; set; }
        public bool? SortAvailable { get; set; } 
        public bool? CanBeUsedInCombat { get; set; }
        public bool? MOBACompatible { get; set; }
		public bool? Awakened { get; set; }
		public bool? HasBeenObtained { get; set; }
		public CharacterComponent.CharClass? Role { get; set; }
		public ChampionFilter(
			int star = -1,
			int levelMin = -1,
			Game.Element[] elements = null, // all elements as default
			bool showLocked = true,
            bool sortDescending = true,
            bool? canBeUsedInCombat = null,
			bool? mobaCompatible = null,
			int exceptionId = -1,
            bool? sortAvailable = null,
			bool? awakened = null,
			bool? hasBeenObtained = null,
			CharacterComponent.CharClass? role = null)
		{
			if (elements == null)
			{
				// A null list becomes every value of the Element enum, so the default filter
				// excludes no element.
				elements = (Game.Element[])Enum.GetValues(typeof(Game.Element));
			}

			ExceptionId = exceptionId;
			// Assigned through the setter so StarMin and StarMax are derived here rather than
			// passed in.
			Star = star;
			LevelMin = levelMin;
			Elements = elements;
			ShowLocked = showLocked;
			SortDescending = sortDescending;
            CanBeUsedInCombat = canBeUsedInCombat;
			MOBACompatible = mobaCompatible;
			SortAvailable = sortAvailable;
			Awakened = awakened;
			HasBeenObtained = hasBeenObtained;
			Role = role;
		}

	}
}
