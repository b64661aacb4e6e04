/*
 * Builds the UI view of a champion from an owned-instance definition and from static hero data.
 * Either source may be null. Skills, valid skills, battle rating and the four stat sets are filled
 * on first read through the InventoryBridge on Root. The constructor stores Root first, so those
 * getters can reach the bridge later. The display values and the UI asset paths are derived from
 * zero-based stars and levels and from the Universe value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using UserInterface.Controls;
using UserInterface.Managers;

namespace UserInterface.Bridges.PlayerProfile.VO
{
	public class ChampionVO : VariableObject
	{
		public RootManager Root { get; set; }

		private Dictionary<int, SkillVO> _skills;

		public Dictionary<int, SkillVO> Skills
		{
			get
			{
				// The fill call is expected to set this field through the setter. If it stays
				// null, a new empty dictionary is returned and the fill runs again on the next
				// read. Root must be set before this getter is read.
				if (_skills == null)
				{
					Root.GetBridge<InventoryBridge>().FillChampionSkillVO(this);
				}
				return _skills ?? new Dictionary<int, SkillVO>();
			}
			set
			{
				_skills = value;
			}
		}

		private List<SkillVO> _validSkills;

		public List<SkillVO> ValidSkills
		{
			get
			{
				if (_validSkills == null)
				{
					// Same lazy pattern as Skills: if the fill leaves the list null, an empty list
					// is returned and nothing is cached.
					Root.GetBridge<InventoryBridge>().FillChampionSkillVO(this);
				}
				return _validSkills ?? new List<SkillVO>();
			}
			set
			{
				_validSkills = value;
			}
		}

		private int? _battleRating;
		public int BattleRating
		{
			get
			{
				if (!_battleRating.HasValue)
				{
					// If there is no bridge, the result is null. The field then stays unset, 0 is
					// returned, and the lookup is tried again on the next read. Until heroDef
					// supplies an Instance, UniqueID is -1.
					_battleRating = Root.GetBridge<InventoryBridge>()?.GetChampionBattleRating(UniqueID);
				}
				return _battleRating.GetValueOrDefault();
			}
			set { _battleRating = value; }
		}

		private Stats _baseStats;

		public Stats BaseStats
		{
			get
			{
				if (_baseStats == null)
				{
					// The four stat getters all call the same fill method. Unlike Skills, they
					// tolerate a missing Root or bridge and then return null. When heroDef was
					// given, the constructor has already set all four, so this path runs only when
					// it was not.
					Root?.GetBridge<InventoryBridge>()?.FillChampionStats(this);
				}
				return _baseStats;
			}
			set
			{
				_baseStats = value;
			}
		}

		private Stats _preCombatStats;

		public Stats PreCombatStats
		{
			get
			{
				if (_preCombatStats == null)
				{
					Root?.GetBridge<InventoryBridge>()?.FillChampionStats(this);
				}
				return _preCombatStats;
			}
			set
			{
				_preCombatStats = value;
			}
		}

		private Stats _MOBABaseStats;

		public Stats MOBABaseStats
		{
			get
			{
				if (_MOBABaseStats == null)
				{
					Root?.GetBridge<InventoryBridge>()?.FillChampionStats(this);
				}
				return _MOBABaseStats;
			}
			set
			{
				_MOBABaseStats = value;
			}
		}

		private Stats _MOBAFinalStats;
		public Stats MOBAFinalStats
		{
			get
			{
				if (_MOBAFinalStats == null)
				{
					Root?.GetBridge<InventoryBridge>()?.FillChampionStats(this);
				}
				return _MOBAFinalStats;
			}
			set
			{
				_MOBAFinalStats = value;
			}
		}

		public string HeroID { get; set; }
		public int Star { get; set; }
		public int Level { get; set; }
		public int XP { get; set; }
		public DateTime Obtained { get; set; }
		public bool IsLocked { get; set; }
		public List<int> GearUniqueIDs { get; set; }
		public string Family { get; set; }
		public CharacterComponent.CharClass Type { get; set; }
		public Element Element { get; set; }
		public Universe Universe { get; set; }
		public bool Awakened { get; set; }
		public bool CanBeAwakened { get; set; }
		public bool CanBePoweredUp { get; set; }
		public string Portrait { get; set; }
		public string TemplatePath { get; set; }
		public int MinStar { get; set; }
		public string LocId { get; set; }
		public bool IsWeak { get; set; }
		public bool CanBeUsedInCombat { get; set; }
		public Stats.Type? LeaderTraitStat { get; set; }
		public float LeaderTraitPercentageBoost { get; set; }
		public bool IsMOBACompatible { get; set; }
		public List<HeroStrength> Strengths { get; set; }
		public List<GearSetData.Type> RecommendedGear { get; set; }
		public bool IsRep { get; set; }
		public bool IsLending { get; set; }
		public bool IsFriendLending { get; set; }
		public bool IsChampion { get; set; }
		public bool IsInUse { get; set; }
		public bool HasLeaderSkill { get; set; }
		public int MaxLevel { get; set; }

		/// <summary>
		/// Stars and levels are stored zero-based, so the display value adds one: Star 4 shows as
		/// 5.
		/// </summary>
		public int DisplayMaxLevel { get { return MaxLevel + 1; } }
		public int DisplayLevel { get { return Level + 1; } }
		public int DisplayStar { get { return Star + 1; } }
		public int DisplayMaxStar { get { return MaxStar + 1; } }

		public int UniqueID { get; set; } = -1;
		public int StatsCount { get { return 35; } }

		public int XPForLevel { get; set; }

		public int XPForPreviousLevel { get; set; }

		public int MaxStar { get; set; }

		public float LevelPercent
		{
			get
			{
				// At or past MaxLevel the bar is full. All-zero XP values return 0 instead of
				// dividing 0 by 0. Otherwise the result is the progress within the current level:
				// XP 150, previous 100, next 200 gives 50/100 = 0.5.
				if (Level >= MaxLevel)
				{
					return 1.0f;
				}
				if (XPForLevel == 0 && XP == 0 && XPForPreviousLevel == 0)
				{
					return 0.0f;
				}
				return (float)(XP - XPForPreviousLevel) / (XPForLevel - XPForPreviousLevel);
			}
		}

		public Controls.StarComponent.StarType StarType
		{
			get
			{
				// Awakened takes priority. Otherwise the star type matches IsWeak as set in the
				// constructor: a champion that cannot be awakened gets Weak.
				if (Awakened)
				{
					return Controls.StarComponent.StarType.Awakened;
				}
				return CanBeAwakened ? Controls.StarComponent.StarType.Regular : Controls.StarComponent.StarType.Weak;
			}
		}

		public string NameStrId { get; set; }
		public string LeaderSkillDescStrId { get; set; }
		public string TypeStrId { get; set; }
		public string UniverseBackgroundPath { get; set; }

		public float UniverseOffset { get; set; }

		public bool IsAvailable
		{
			get { return (!IsRep && !IsLocked && !IsInUse && !IsLending); }
		}

		public ChampionVO(HeroData heroData, HeroDef heroDef, RootManager root)
		{
			Root = root;
			// heroDef is applied first. When heroData is also given, it overwrites HeroID.
			if (heroDef != null)
			{
				UniqueID = heroDef.Instance;
				HeroID = heroDef.HeroID;
				Star = heroDef.Star;
				Level = heroDef.Level;
				XP = heroDef.XP;
				IsLocked = heroDef.IsLockedV2();
				GearUniqueIDs = heroDef.GearUIDs;

				BaseStats = heroDef.BaseStats.Copy();
				PreCombatStats = heroDef.PreCombatStats.Copy();
				MOBABaseStats = heroDef.MOBABaseStats.Copy();
				MOBAFinalStats = heroDef.MOBAFinalStats.Copy();
			}

			if (heroData != null)
			{
				HeroID = heroData.HeroID;
				Family = heroData.Family;
				Type = heroData.CharacterClass;
				Element = heroData.Element;
				Universe = heroData.Universe;
				Awakened = heroData.Awakened;
				CanBeAwakened = heroData.CanBeAwakened;
				CanBePoweredUp = heroData.CanBePoweredUp;
				CanBeUsedInCombat = heroData.CanBeUsedInCombat;
				TemplatePath = heroData.TemplatePath;
				MinStar = heroData.ZeroBasedMinStar;
				MaxStar = heroData.ZeroBasedMaxStar;
				LocId = heroData.LocId;
				LeaderTraitStat = heroData.LeaderTraitStat;
				LeaderTraitPercentageBoost = heroData.LeaderTraitPercentageBoost;
				IsMOBACompatible = heroData.MOBACompatible;
				Strengths = heroData.Strengths;
				RecommendedGear = heroData.RecommandedGear;
				// Strengths is the list that heroData.Strengths returned, so the placeholder is
				// added to that list, not to one made here. That list must be non-null.
				if (Strengths.Count == 0)
				{
					Strengths.Add(new HeroStrength()
					{
						Quality = QualityType.Balanced,
						Tag = TagType.Unrated
					});
				}
				HasLeaderSkill = heroData.Skills.ContainsKey(SkillComponent.SkillHudPositionId.LEADER);
				IsWeak = !heroData.CanBeAwakened && !heroData.Awakened;
				// Builds localisation ids from the hero id and the lowercased class, for example
				// CharClass.Summon gives "menu.roles_summon".
				NameStrId = "champions.name_" + HeroID;
				TypeStrId = "menu.roles_" + Type.ToString().ToLower();
				UniverseBackgroundPath = GetUniversePath();
				UniverseOffset = GetUniverseOffset();
				if (!string.IsNullOrEmpty(heroData.IconPath))
				{
					// Keeps the path from "heroPortraits/" onward, so "a/b/heroPortraits/x.png"
					// becomes "heroPortraits/x.png". IndexOf returns -1 when the segment is
					// absent, and Substring then throws, so IconPath must contain that segment.
					Portrait = heroData.IconPath.Substring(heroData.IconPath.IndexOf("heroPortraits/"));
				}
				else
				{
					// When there is no icon path, a hero id containing both "tower" and "moba"
					// gets the fixed red tower portrait. Any other hero id maps to
					// "heroPortraits/<HeroID>.png".
					if (heroData.HeroID.Contains("tower") && heroData.HeroID.Contains("moba"))
					{
						Portrait = string.Format("{0}mobatower_red.png", "heroPortraits/");
					}
					else
					{
						Portrait = "heroPortraits/" + heroData.HeroID + ".png";
					}
				}
			}
			// Runs after both sources are applied. Without heroDef, Star is 0, so this gives the
			// max level for the lowest star.
			MaxLevel = StatsComponent.GetMaxLevelForStar(Star);
		}

		public Stats.Type GetStatType(int index)
		{
			// A plain cast with no range check. Any int is accepted, even one outside the enum's
			// named values.
			return (Stats.Type)index;
		}

		public string GetStatName(int index)
		{
			return GetStatType(index).ToString();
		}

		public string GetStatNameText(Stats.Type type)
		{
			return GetStatNameText(type.ToString());
		}

		public string GetStatNameText(string type)
		{
			return LocalizationManager.FromStringID("statsName." + type);
		}

		public float GetBaseStat(int index)
		{
			return BaseStats[index];
		}

		/// <summary>
		/// The "final" stat is read from PreCombatStats. Reading any of these stat getters can
		/// trigger the lazy fill.
		/// </summary>
		public float GetFinalStat(int index)
		{
			return PreCombatStats[index];
		}

		public float GetMobaBaseStat(int index)
		{
			return MOBABaseStats[index];
		}

		public float GetMobaFinalStat(int index)
		{
			return MOBAFinalStats[index];
		}

		public SkillVO GetSkillByID(string skillID)
		{
			// When no skill matches, FirstOrDefault yields a default pair, so the result is null.
			return Skills.FirstOrDefault((skill) => skill.Value.SkillID == skillID).Value;
		}

		public SkillVO GetValidSkillByID(string skillID)
		{
			return ValidSkills.FirstOrDefault((skill) => skill.SkillID == skillID);
		}

		public string GetLeaderSkillDescriptionText()
		{
			if (!HasLeaderSkill)
			{
				return LocalizationManager.FromStringID("menu.common_none");
			}

			// HasLeaderSkill is taken from heroData's skill dictionary, but the text is read from
			// the Skills entry keyed 4. If that key is missing, the indexer throws.
			return LocalizationManager.ParseStringID(Skills[4].DescriptionLocId, Skills[4].DescVariables);
		}

		public SkillVO GetLeaderSkill()
		{
			// Picks by position, not by key: the fifth valid skill, or null when there are fewer
			// than five.
			return ValidSkills.ElementAtOrDefault(4);
		}

		public string GetUniversePath()
		{
			var universe = (int)Universe;
			if (universe == 0)
			{
				universe = 1;
			}
			// Universe 0 is treated as 1, and universes pair up on one background: 1 and 2 give 1,
			// 3 and 4 give 2. For example Universe 4 gives floor(5 * 0.5) = 2, which is file
			// "_02_d.tga".
			universe = (int)Math.Floor(((universe + 1) * 0.5f));
			return string.Format("3d/Menus/Inventory/socialhub_character_background_0{0}_d.tga", universe);
		}

		public float GetUniverseOffset()
		{
			var universe = (int)Universe;
			if (universe == 0)
			{
				universe = 1;
			}
			// This separates the two universes that share a background: odd values, including 0
			// mapped to 1, get offset 0, and even values get 0.5.
			return universe % 2 > 0 ? 0 : 0.5f;
		}

		public string GetChampionInfoStrId()
		{
			string heroId = HeroID;
			if (Awakened)
			{
				// Awakened champions share the base description: "x_awk" becomes
				// "championinfo.x_desc".
				heroId = HeroID.Replace("_awk", "");
			}
			return string.Format("championinfo.{0}_desc", heroId);
		}

		public bool GetIsTypeChampion()
		{
			// Only LinkerSupporter and Summon are excluded. Every other class counts as a
			// champion.
			switch (Type)
			{
				case CharacterComponent.CharClass.LinkerSupporter:
				case CharacterComponent.CharClass.Summon:
					{
						return false;
					}
			}
			return true;
		}
	}
}
