/*
 * Builds the UI view of a gear piece in one of two ways. The first reads a live GearInstance; a
 * null instance leaves every default. The second builds an unleveled preview from slot, rarity,
 * set and star. Both derive a one-based slot text id and the slot and rune image paths from the
 * same inputs.
 */
using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Util;

namespace UserInterface.Bridges.PlayerProfile.VO
{
	public class GearVO : VariableObject
	{
		public int UniqueID { get; set; }
		public string RuneID { get; set; }
		public int HeroUniqueID { get; set; }
		public int Instance { get; set; }
		public string Prefix { get; set; }
		public Rarity.Type RarityType { get; set; }
		public GearSetData.Type GearSetType { get; set; }
		public int DisplayStar { get; set; }
		public int DisplayLevel { get; set; }
		public int Star { get; set; }
		public int Level { get; set; }
		public int MaxLevel { get; set; }
		public int MaxStar { get; set; }
		public int Xp { get; set; }
		public int SlotIndex { get; set; }
		public string SlotStringID { get; set; }
		public bool Equipped { get; set; }
		public DateTime Obtained { get; set; }
		public MainStats MainStats { get; set; }
		public List<SubStats> SubStats { get; set; }
		public int SubStatsUpgradeCount { get; set; }
		public int BattleRating { get; set; }
		public string GearSlotPath { get; set; }
		public string GearRunePath { get; set; }
		public int CurrentRarity { get; set; }

		public GearVO(GearInstance gearInstance)
		{
			if (gearInstance != null)
			{
				UniqueID = gearInstance.Instance;
				HeroUniqueID = gearInstance.HeroUniqueID;
				Instance = gearInstance.Instance;
				RarityType = gearInstance.RarityType;
				GearSetType = gearInstance.GearSetType;
				Star = gearInstance.Star;
				MaxStar = GearInstance.MaxStar;
				MaxLevel = GearInstance.MAX_LEVEL;
				Level = gearInstance.Level;
				DisplayStar = gearInstance.DisplayStar;
				DisplayLevel = gearInstance.DisplayLevel;
				Xp = gearInstance.Xp;
				SlotIndex = gearInstance.SlotIndex;
				// SlotIndex is zero-based, while the text id is one-based: SlotIndex 2 gives
				// "gear.gear_slot3".
				SlotStringID = "gear.gear_slot" + (SlotIndex + 1);
				Equipped = gearInstance.Equipped;
				MainStats = gearInstance.MainStats;
				SubStats = gearInstance.SubStats;
				SubStatsUpgradeCount = gearInstance.SubStatsUpgradeCount;
				// Slot 2 with rarity value 3 gives "gear/slots/gear_slot_03_3.png". The "0" is
				// fixed text, so a slot number above 9 would produce three digits.
				GearSlotPath = string.Format("gear/slots/gear_slot_0{0}_{1}.png", SlotIndex + 1, (int)RarityType);
				// Rune files are numbered from 1, so set value 0 gives "Rune_1.png".
				GearRunePath = string.Format("gear/runes/Rune_{0}.png", (int)GearSetType + 1);
				// Here CurrentRarity is the number of sub-stats, which must be non-null. The
				// preview constructor uses the rarity enum value instead.
				CurrentRarity = SubStats.Count;
			}
		}

		public GearVO(int slot, Rarity.Type rarity, GearSetData.Type gearSet, int star)
		{
			RarityType = rarity;
			GearSetType = gearSet;
			Star = star;
			MaxStar = GearInstance.MaxStar;
			MaxLevel = GearInstance.MAX_LEVEL;
			Level = 0;
			DisplayStar = star + 1;
			DisplayLevel = 0;
			Xp = 0;
			// A negative slot is clamped to 0.
			SlotIndex = slot >= 0 ? slot : 0;
			SlotStringID = "gear.gear_slot" + (SlotIndex + 1);
			GearSlotPath = string.Format("gear/slots/gear_slot_0{0}_{1}.png", SlotIndex + 1, (int)RarityType);
			GearRunePath = string.Format("gear/runes/Rune_{0}.png", (int)GearSetType + 1);
			CurrentRarity = (int)RarityType;
		}
	}
}
