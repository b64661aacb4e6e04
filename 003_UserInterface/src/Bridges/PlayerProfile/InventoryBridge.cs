/*
 * Gives the champion and gear screens one adapter over the player profile (base.Profile), the game
 * database and the world's meta and gear components. Read methods build ChampionVO and GearVO view
 * objects from HeroDef, HeroData and GearInstance records, after filtering and sorting them. Hint
 * methods answer yes/no questions about possible upgrades, new gear and stronger gear. Action
 * methods pass power-up, evolve, awaken, equip, sell and debug requests to the profile, and
 * results come back through callbacks. Most queries rebuild from the profile on each call, so an
 * index from a sorted list is valid only against the same filter and sort. The constructor caches
 * the meta and gear components, and Destroy clears them, so methods that use those fields must not
 * run after Destroy.
 */
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.Shop.VO;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;
using UserInterface.Menus.Shop;
using UserInterface.Menus.SOLO;
using UserInterface.Menus.SOLO.Adventure;
using UserInterface.Utilities;

namespace UserInterface.Bridges.PlayerProfile
{
	public partial class InventoryBridge : Bridge
	{
		/// <summary>
		/// Gear generator, stat definitions and price tables. Set in the constructor and cleared in
		/// Destroy.
		/// </summary>
		private GearDataComponent _gearComponent;

		/// <summary>
		/// Source of the XP and level tables used by CreateChampionVO and the XP helpers. Several
		/// methods fetch MetaComponent from the world again instead of reading this field.
		/// </summary>
		private MetaComponent _metaDatabase;

		/// <summary>
		/// Filled once at construction with the IDs of heroes that are both acquirable and flagged
		/// DebugHero. It is not refreshed later.
		/// </summary>
		public List<string> DebugChampions { get; set; }

		/// <summary>
		/// Resolved through Stage.World on every access rather than cached, so it follows whatever
		/// database the world holds at that moment.
		/// </summary>
		public GameDatabase GameDataBase
		{
			get
			{
				return base.Stage.World.GetGameDatabase();
			}
		}

		/// <summary>
		/// -1 means nothing is selected. ClearSelectedIndexes sets it back to that value.
		/// </summary>
		public int SelectedChampionID { get; set; } = -1;

		/// <summary>
		/// base(root) runs first because Stage and World come from the base Bridge, and both global
		/// components are read from there.
		/// </summary>
		public InventoryBridge(RootManager root) : base(root)
		{
			this._metaDatabase = base.Stage.World.GetGlobalComponent<MetaComponent>();
			this._gearComponent = base.Stage.World.GetGlobalComponent<GearDataComponent>();
			this.DebugChampions = new List<string>();
			// The query is turned into a list before the loop, so the hero dictionary is read in
			// one pass.
			foreach (HeroData heroData in (from x in this.GameDataBase.Heroes.Values
			where x.CanBeAcquired && x.DebugHero
			select x).ToList<HeroData>())
			{
				this.DebugChampions.Add(heroData.HeroID);
			}
		}

		public override void Destroy()
		{
			base.Destroy();
			this._gearComponent = null;
			this._metaDatabase = null;
		}

		/// <summary>
		/// Filters first, builds view objects second and sorts last. With a null filter the result
		/// keeps profile order and is not sorted at all.
		/// </summary>
		public List<ChampionVO> GetInventory(ChampionFilter filter = null)
		{
			List<ChampionVO> list = this.BuildChampionVOs(this.GetUnsortedInventoryDef(filter));
			if (filter != null)
			{
				if (filter.SortDescending)
				{
					list = (from x in list
					orderby x.Star descending, x.Level descending
					select x).ToList<ChampionVO>();
				}
				else
				{
					list = (from x in list
					orderby x.Star, x.Level
					select x).ToList<ChampionVO>();
				}
				// LINQ orderby is stable, so this second sort keeps the star/level order inside
				// each group. For example, descending [A 5★ unavailable, C 4★ available, B 3★
				// available] with SortAvailable = true becomes C, B, A, because items that match
				// sort first (true orders above false when descending).
				if (filter.SortAvailable != null)
				{
					list = (from x in list
					orderby x.IsAvailable == filter.SortAvailable.Value descending
					select x).ToList<ChampionVO>();
				}
			}
			return list;
		}

		/// <summary>
		/// Sorts only and never filters. With a null filter it returns the profile's own Heroes
		/// list object, so a caller that edits the result edits the profile list.
		/// </summary>
		public List<HeroDef> GetSimpleSortedInventoryDef(ChampionFilter filter = null)
		{
			List<HeroDef> list = base.Profile.Heroes;
			if (filter != null)
			{
				if (filter.SortDescending)
				{
					list = (from x in list
					orderby x.Star descending, x.Level descending
					select x).ToList<HeroDef>();
				}
				else
				{
					list = (from x in list
					orderby x.Star, x.Level
					select x).ToList<HeroDef>();
				}
			}
			return list;
		}

		/// <summary>
		/// Keeps a hero only if every active criterion holds. StarMin, StarMax and LevelMin are
		/// inclusive bounds. ExceptionId -1 turns off the single-instance exclusion. A null
		/// Elements, CanBeUsedInCombat, MOBACompatible, Awakened or Role turns that test off.
		/// Element, combat, MOBA, awakened and role are read from the hero's HeroData rather than
		/// from the HeroDef. For example, StarMin 2 and StarMax 4 keep stars 2, 3 and 4. A null
		/// filter returns Profile.Heroes itself.
		/// </summary>
		public List<HeroDef> GetUnsortedInventoryDef(ChampionFilter filter = null)
		{
			return (filter == null) ? base.Profile.Heroes : (from x in base.Profile.Heroes
			let heroData = this.GameDataBase.GetHeroData(x.HeroID)
			where x.Star >= filter.StarMin && (filter.ExceptionId == -1 || x.Instance != filter.ExceptionId) && x.Star <= filter.StarMax && x.Level >= filter.LevelMin && (filter.Elements == null || (filter.Elements != null && filter.Elements.Contains(heroData.Element))) && (filter.CanBeUsedInCombat == null || (filter.CanBeUsedInCombat != null && filter.CanBeUsedInCombat.Value == heroData.CanBeUsedInCombat)) && (filter.MOBACompatible == null || (filter.MOBACompatible != null && filter.MOBACompatible.Value == heroData.MOBACompatible)) && (filter.Awakened == null || (filter.Awakened != null && filter.Awakened.Value == heroData.Awakened)) && (filter.Role == null || (filter.Role != null && filter.Role.Value == heroData.CharacterClass))
			select x).ToList<HeroDef>();
		}

		/// <summary>
		/// TryGetValue leaves heroData null when the ID is missing. CreateChampionVO then tries
		/// again through GetHeroData before it gives up.
		/// </summary>
		private List<ChampionVO> BuildChampionVOs(List<HeroDef> heroDefs)
		{
			List<ChampionVO> list = new List<ChampionVO>();
			foreach (HeroDef heroDef in heroDefs)
			{
				HeroData heroData;
				this.GameDataBase.Heroes.TryGetValue(heroDef.HeroID, out heroData);
				list.Add(this.CreateChampionVO(heroData, heroDef, true));
			}
			return list;
		}

		/// <summary>
		/// Lists catalogue heroes rather than owned ones, and leaves out debug heroes. The filter's
		/// members are read without a null check, so callers must pass a filter. Star -1 turns the
		/// star test off, and any other value is compared with ZeroBasedMinStar. HasBeenObtained is
		/// checked through the collection timestamps in HasChampionBeenObtained.
		/// </summary>
		public List<ChampionVO> GetAllChampions(ChampionFilter filter = null)
		{
			List<ChampionVO> list = new List<ChampionVO>();
			IEnumerable<HeroData> enumerable = from x in this.GameDataBase.Heroes.Values
			where !x.DebugHero && x.CanBeAcquired && x.CanBeAcquired && (filter.Star == -1 || x.ZeroBasedMinStar == filter.Star) && (filter.Elements == null || (filter.Elements != null && filter.Elements.Contains(x.Element))) && (filter.Awakened == null || (filter.Awakened != null && filter.Awakened.Value == x.Awakened)) && (filter.HasBeenObtained == null || (filter.HasBeenObtained != null && this.HasChampionBeenObtained(x.HeroID) == filter.HasBeenObtained.Value))
			select x;
			// The first key sorts non-Void elements ahead of Void, since true orders first when
			// descending. Inside each group heroes are ordered by minimum star, ascending or
			// descending as SortDescending says. The result is turned into a list here, so the
			// filter runs only once.
			enumerable = ((!filter.SortDescending) ? (from x in enumerable
			orderby x.Element != Element.Void descending, x.ZeroBasedMinStar
			select x).ToList<HeroData>() : (from x in enumerable
			orderby x.Element != Element.Void descending, x.ZeroBasedMinStar descending
			select x).ToList<HeroData>());
			foreach (HeroData heroData in enumerable)
			{
				// Built with no HeroDef, so it is a catalogue entry. Star is the hero's minimum,
				// Level is 0 and IsChampion is false, so nothing treats it as an owned champion.
				ChampionVO championVO = new ChampionVO(heroData, null, base.Root);
				championVO.Star = heroData.ZeroBasedMinStar;
				championVO.Level = 0;
				championVO.IsChampion = false;
				HeroCollectionInfo heroCollectionInfo = null;
				// The collection is keyed by the unawakened hero ID, so both forms share one
				// entry. The awakened form reads ObtainedAwakened and the other reads Obtained.
				// Without an entry, Obtained keeps the view object's own default.
				if (base.Profile.HeroCollection.TryGetValue(this.GameDataBase.GetUnawakenedHeroId(heroData.HeroID), out heroCollectionInfo))
				{
					if (heroData.Awakened)
					{
						championVO.Obtained = ((heroCollectionInfo != null) ? heroCollectionInfo.ObtainedAwakened : default(DateTime));
					}
					else
					{
						championVO.Obtained = ((heroCollectionInfo != null) ? heroCollectionInfo.Obtained : default(DateTime));
					}
				}
				list.Add(championVO);
			}
			return list;
		}

		/// <summary>
		/// Being async void, this cannot be awaited, and the result arrives only through the
		/// callback. The new token is never cancelled, so the request cannot be stopped from here.
		/// </summary>
		public async void GetChampionLendingTask(string fedId, Action<PlayerProfileComponent.ChampionLendingResponse> callback)
		{
			await base.Profile.GetChampionLendingTask(new CancellationToken(false), fedId, callback);
		}

		/// <summary>
		/// Returns null only when both inputs are null. With only heroDef, the data is looked up by
		/// HeroID. With only heroData, the view object is built with no def, and the
		/// null-conditional below then leaves IsInUse false.
		/// </summary>
		public ChampionVO CreateChampionVO(HeroData heroData, HeroDef heroDef, bool isChampion = true)
		{
			if (null == heroData && heroDef != null)
			{
				heroData = this.GameDataBase.GetHeroData(heroDef.HeroID);
			}
			if (null == heroData && heroDef == null)
			{
				return null;
			}
			ChampionVO championVO = new ChampionVO(heroData, heroDef, base.Root);
			if (isChampion)
			{
				// Fills the XP bounds of the current level for a progress display. The upper bound
				// is the next level, capped at MaxLevel. With Level 4 and MaxLevel 10 it uses
				// level 5. With Level 9, 9 + 1 >= 10 gives 10. With Level 10, 11 >= 10 also gives
				// 10. Both bounds are skipped when isChampion is false.
				championVO.XPForLevel = this._metaDatabase.GetXPForLevel(championVO.Star, (championVO.Level + 1 >= championVO.MaxLevel) ? championVO.MaxLevel : (championVO.Level + 1));
				championVO.XPForPreviousLevel = this._metaDatabase.GetXPForLevel(championVO.Star, championVO.Level);
			}
			championVO.IsRep = base.Profile.IsHeroRep(heroDef);
			championVO.IsLending = base.Profile.IsHeroLending(heroDef);
			championVO.IsChampion = isChampion;
			PlayerProfileBridge bridge = base.Root.GetBridge<PlayerProfileBridge>();
			// IsInUse is true only when the hero is in the arena defence loadout, whose name
			// PlayerProfileBridge resolves.
			championVO.IsInUse = heroDef?.IsInLoadout(base.Profile, bridge.GetLoadoutName(new LevelType?(LevelType.Arena), UNASSIGNED_ID, base.Profile.ArenaDefenseLoadoutParamName)) ?? false;
			HeroCollectionInfo heroCollectionInfo = null;
			// Same obtained-date rule as GetAllChampions. It is keyed by the unawakened ID and
			// picks the field that matches the awakened flag.
			if (base.Profile.HeroCollection.TryGetValue(this.GameDataBase.GetUnawakenedHeroId(championVO.HeroID), out heroCollectionInfo))
			{
				if (championVO.Awakened)
				{
					championVO.Obtained = ((heroCollectionInfo != null) ? heroCollectionInfo.ObtainedAwakened : default(DateTime));
				}
				else
				{
					championVO.Obtained = ((heroCollectionInfo != null) ? heroCollectionInfo.Obtained : default(DateTime));
				}
			}
			return championVO;
		}

		/// <summary>
		/// Description constants come from the hero's pre-combat stats at the skill's level.
		/// Without an instance, level 1 is used. SkillUpData is never left null, so callers can
		/// loop over it directly.
		/// </summary>
		private SkillVO CreateSkillVO(SkillData skillData, SkillInstance instance, HeroDef heroDef)
		{
			SkillVO skillVO = new SkillVO(instance, skillData, heroDef.Instance);
			skillVO.DescVariables = this.GameDataBase.GetSkillDescriptionConstants(heroDef.HeroID, skillData.SkillID, heroDef.PreCombatStats, ((instance != null) ? new int?(instance.Level) : null) ?? 1);
			skillVO.SkillUpData = this.GameDataBase.GetSkillUpData(skillData.SkillID);
			if (skillVO.SkillUpData == null)
			{
				skillVO.SkillUpData = new List<SkillUpData>();
			}
			return skillVO;
		}

		/// <summary>
		/// Fills Skills and ValidSkills on the given view object. The dictionary indexer below
		/// needs champion.HeroID to exist in the database. When heroDef is null, the owned hero
		/// with the same UniqueID is used, or else a def is built from HeroID, Star and Level.
		/// </summary>
		public void FillChampionSkillVO(ChampionVO champion, HeroDef heroDef)
		{
			MetaComponent globalComponent = base.Stage.World.GetGlobalComponent<MetaComponent>();
			HeroData heroData = this.GameDataBase.Heroes[champion.HeroID];
			if (heroDef == null)
			{
				heroDef = (base.Profile.Heroes.FirstOrDefault((HeroDef x) => x.UniqueID == champion.UniqueID) ?? this.GameDataBase.MakeHeroDef(champion.HeroID, champion.Star, champion.Level));
			}
			Dictionary<SkillComponent.SkillHudPositionId, SkillVO> dictionary = new Dictionary<SkillComponent.SkillHudPositionId, SkillVO>();
			foreach (KeyValuePair<SkillComponent.SkillHudPositionId, SkillData> kvp in heroData.Skills)
			{
				if (null != kvp.Value)
				{
					// Skill-ups are keyed by the HUD position's enum name. When no entry exists,
					// the skill gets no instance, so its description uses level 1 and it gets no
					// battle rating.
					SkillVO skillVO = this.CreateSkillVO(kvp.Value, heroDef.Skillups.ContainsKey(kvp.Key.ToString()) ? heroDef.Skillups[kvp.Key.ToString()] : null, heroDef);
					if (heroDef.Skillups.ContainsKey(kvp.Key.ToString()))
					{
						skillVO.BattleRating = globalComponent.GetSkillBattleRating(heroDef, kvp.Key);
					}
					skillVO.Element = champion.Element;
					dictionary.Add(kvp.Key, skillVO);
				}
			}
			// Both collections are replaced on every call. HUD positions are then mapped to
			// display slots: SKILL_0→0, SKILL_3→1, SKILL_1→2, SKILL_2→3 and PASSIVE_1→4. A missing
			// position leaves a gap in the keys; for example, with no SKILL_3 the keys are 0, 2, 3
			// and 4.
			champion.Skills = new Dictionary<int, SkillVO>();
			champion.ValidSkills = new List<SkillVO>();
			if (dictionary.ContainsKey(SkillComponent.SkillHudPositionId.SKILL_0))
			{
				champion.Skills.Add(0, dictionary[SkillComponent.SkillHudPositionId.SKILL_0]);
			}
			if (dictionary.ContainsKey(SkillComponent.SkillHudPositionId.SKILL_3))
			{
				champion.Skills.Add(1, dictionary[SkillComponent.SkillHudPositionId.SKILL_3]);
			}
			if (dictionary.ContainsKey(SkillComponent.SkillHudPositionId.SKILL_1))
			{
				champion.Skills.Add(2, dictionary[SkillComponent.SkillHudPositionId.SKILL_1]);
			}
			if (dictionary.ContainsKey(SkillComponent.SkillHudPositionId.SKILL_2))
			{
				champion.Skills.Add(3, dictionary[SkillComponent.SkillHudPositionId.SKILL_2]);
			}
			if (dictionary.ContainsKey(SkillComponent.SkillHudPositionId.PASSIVE_1))
			{
				champion.Skills.Add(4, dictionary[SkillComponent.SkillHudPositionId.PASSIVE_1]);
			}
			// ValidSkills keeps only entries whose SkillID is not INVALID_SKILLID, so a slot can
			// exist in Skills but not in ValidSkills.
			foreach (KeyValuePair<int, SkillVO> keyValuePair in champion.Skills)
			{
				if (keyValuePair.Value.SkillID != INVALID_SKILLID)
				{
					champion.ValidSkills.Add(keyValuePair.Value);
				}
			}
		}

		/// <summary>
		/// Same steps as the overload above, except that the def is always taken from the profile
		/// by UniqueID or built from HeroID, Star and Level.
		/// </summary>
		public void FillChampionSkillVO(ChampionVO champion)
		{
			MetaComponent globalComponent = base.Stage.World.GetGlobalComponent<MetaComponent>();
			HeroData heroData = this.GameDataBase.Heroes[champion.HeroID];
			HeroDef heroDef = base.Profile.Heroes.FirstOrDefault((HeroDef x) => x.UniqueID == champion.UniqueID) ?? this.GameDataBase.MakeHeroDef(champion.HeroID, champion.Star, champion.Level);
			Dictionary<SkillComponent.SkillHudPositionId, SkillVO> dictionary = new Dictionary<SkillComponent.SkillHudPositionId, SkillVO>();
			foreach (KeyValuePair<SkillComponent.SkillHudPositionId, SkillData> kvp in heroData.Skills)
			{
				if (null != kvp.Value)
				{
					SkillVO skillVO = this.CreateSkillVO(kvp.Value, heroDef.Skillups.ContainsKey(kvp.Key.ToString()) ? heroDef.Skillups[kvp.Key.ToString()] : null, heroDef);
					if (heroDef.Skillups.ContainsKey(kvp.Key.ToString()))
					{
						skillVO.BattleRating = globalComponent.GetSkillBattleRating(heroDef, kvp.Key);
					}
					skillVO.Element = champion.Element;
					dictionary.Add(kvp.Key, skillVO);
				}
			}
			champion.Skills = new Dictionary<int, SkillVO>();
			champion.ValidSkills = new List<SkillVO>();
			if (dictionary.ContainsKey(SkillComponent.SkillHudPositionId.SKILL_0))
			{
				champion.Skills.Add(0, dictionary[SkillComponent.SkillHudPositionId.SKILL_0]);
			}
			if (dictionary.ContainsKey(SkillComponent.SkillHudPositionId.SKILL_3))
			{
				champion.Skills.Add(1, dictionary[SkillComponent.SkillHudPositionId.SKILL_3]);
			}
			if (dictionary.ContainsKey(SkillComponent.SkillHudPositionId.SKILL_1))
			{
				champion.Skills.Add(2, dictionary[SkillComponent.SkillHudPositionId.SKILL_1]);
			}
			if (dictionary.ContainsKey(SkillComponent.SkillHudPositionId.SKILL_2))
			{
				champion.Skills.Add(3, dictionary[SkillComponent.SkillHudPositionId.SKILL_2]);
			}
			if (dictionary.ContainsKey(SkillComponent.SkillHudPositionId.PASSIVE_1))
			{
				champion.Skills.Add(4, dictionary[SkillComponent.SkillHudPositionId.PASSIVE_1]);
			}
			foreach (KeyValuePair<int, SkillVO> keyValuePair in champion.Skills)
			{
				if (keyValuePair.Value.SkillID != INVALID_SKILLID)
				{
					champion.ValidSkills.Add(keyValuePair.Value);
				}
			}
		}

		/// <summary>
		/// The stats come from a def built only from HeroID, Star and Level. Anything an owned
		/// instance adds beyond those three values is not reflected here.
		/// </summary>
		public void FillChampionStats(ChampionVO champion)
		{
			HeroDef heroDef = this.GameDataBase.MakeHeroDef(champion.HeroID, champion.Star, champion.Level);
			champion.BaseStats = heroDef.BaseStats.Copy();
			champion.PreCombatStats = heroDef.PreCombatStats.Copy();
			champion.MOBABaseStats = heroDef.MOBABaseStats.Copy();
			champion.MOBAFinalStats = heroDef.MOBAFinalStats.Copy();
		}

		/// <summary>
		/// A hero counts as obtained when the matching timestamp is later than default(DateTime).
		/// Awakened heroes use ObtainedAwakened. The indexer needs heroID to exist in the database.
		/// </summary>
		private bool HasChampionBeenObtained(string heroID)
		{
			HeroCollectionInfo heroCollectionInfo = null;
			if (base.Profile.HeroCollection.TryGetValue(this.GameDataBase.GetUnawakenedHeroId(heroID), out heroCollectionInfo))
			{
				if (this.GameDataBase.Heroes[heroID].Awakened)
				{
					return heroCollectionInfo.ObtainedAwakened > default(DateTime);
				}
				return heroCollectionInfo.Obtained > default(DateTime);
			}
			return false;
		}

		/// <summary>
		/// Counts with the same filter as GetUnsortedInventoryDef, without building view objects or
		/// sorting.
		/// </summary>
		public int GetChampionInventoryCount(ChampionFilter filter = null)
		{
			return this.GetUnsortedInventoryDef(filter).Count;
		}

		public int GetChampionMaxInventory()
		{
			return base.Profile.MaxHeroes;
		}

		public void ClearSelectedIndexes()
		{
			this.SelectedChampionID = -1;
		}

		/// <summary>
		/// Builds an owned-style view object at the hero's minimum star and default level, so the
		/// XP fields are filled. Returns null for an unknown ID.
		/// </summary>
		public ChampionVO GetPreviewChampion(string heroId)
		{
			HeroData heroData = this.GameDataBase.GetHeroData(heroId);
			if (null != heroData)
			{
				return this.CreateChampionVO(heroData, this.GameDataBase.MakeHeroDef(heroId, ((heroData != null) ? new int?(heroData.ZeroBasedMinStar) : null) ?? 0, ((heroData != null) ? new int?(heroData.ZeroBasedDefaultLevel) : null) ?? 0), true);
			}
			return null;
		}

		/// <summary>
		/// Looks the table up by the tag's enum name. An unknown tag gives the default value.
		/// </summary>
		public StrengthData GetStrengthData(TagType tag)
		{
			StrengthData result;
			this.GameDataBase.StrengthsData.TryGetValue(tag.ToString(), out result);
			return result;
		}

		/// <summary>
		/// With no matching UniqueID, FirstOrDefault gives null and CreateChampionVO returns null.
		/// </summary>
		public ChampionVO GetChampionFromUniqueID(int uniqueID)
		{
			return this.CreateChampionVO(null, base.Profile.Heroes.FirstOrDefault((HeroDef x) => x.UniqueID == uniqueID), true);
		}

		/// <summary>
		/// Uses the same fixed filter as GetChampionSortedIndex, so an index from one method maps
		/// to the same hero in the other. An index out of range gives null.
		/// </summary>
		public ChampionVO GetChampionFromSortedList(int index)
		{
			return this.CreateChampionVO(null, this.GetSimpleSortedInventoryDef(new ChampionFilter(-1, -1, null, true, true, null, null, -1, null, null, null, null)).ElementAtOrDefault(index), true);
		}

		/// <summary>
		/// Returns -1 when no owned hero has this UniqueID.
		/// </summary>
		public int GetChampionSortedIndex(int uniqueID)
		{
			return this.GetSimpleSortedInventoryDef(new ChampionFilter(-1, -1, null, true, true, null, null, -1, null, null, null, null)).FindIndex((HeroDef x) => x.UniqueID == uniqueID);
		}

		/// <summary>
		/// The checks run in order. Heroes in the fixed black-market list get only a BlackMarket
		/// entry, and critter heroes get only a Critter entry that carries their ID. Every other
		/// hero gets scenario drops, star-based sources and possibly the ads shop.
		/// </summary>
		public List<ChampionLocationData> GetChampionLocations(ChampionVO champion)
		{
			List<ChampionLocationData> list = new List<ChampionLocationData>();
			string[] blackMarketOnlyIds = new string[]
			{
				"bee_nature",
				"beetle_water",
				"grublinshaman_nature",
				"crystalpriest_nature"
			};
			string[] critterIds = new string[]
			{
				"critterxpbasic_neutral",
				"critterxpimproved_neutral",
				"critterevolution_neutral",
				"critterskill_neutral"
			};
			if (blackMarketOnlyIds.Contains(champion.HeroID))
			{
				list.Add(new ChampionLocationData(base.Root, ChampionLocationType.BlackMarket, null, null));
			}
			else if (critterIds.Contains(champion.HeroID))
			{
				list.Add(new ChampionLocationData(base.Root, ChampionLocationType.Critter, null, champion.HeroID));
			}
			else
			{
				List<string> scenarioIds = new List<string>();
				// scenarioIds removes duplicates across drop tables, so a scenario appears once
				// even when several of its tables drop the champion.
				foreach (DropTableVO dropTableVO in base.Root.GetBridge<GameplayBridge>().DropTableList)
				{
					if (dropTableVO.ChampionList.FirstOrDefault((ChampionVO x) => x.HeroID == champion.HeroID) != null && !scenarioIds.Contains(dropTableVO.ScenarioId))
					{
						scenarioIds.Add(dropTableVO.ScenarioId);
						list.Add(new ChampionLocationData(base.Root, ChampionLocationType.Scenario, dropTableVO.ScenarioId, null));
					}
				}
				// Shadow and LIGHT heroes with MinStar of 1 or less get a single Event entry.
				// Higher ones get the LightDarkStone gacha and Moba entries.
				if (champion.Element == Element.Shadow || champion.Element == Element.LIGHT)
				{
					if (champion.MinStar <= 1)
					{
						list.Add(new ChampionLocationData(base.Root, ChampionLocationType.Event, null, null));
					}
					else
					{
						list.Add(new ChampionLocationData(base.Root, ChampionLocationType.Gacha, "LightDarkStone", null));
						list.Add(new ChampionLocationData(base.Root, ChampionLocationType.Moba, null, null));
					}
				}
				else
				{
					// These two conditions overlap on purpose. MinStar 1 gives only
					// SummoningStone. MinStar 2 gives SummoningStone, RareStone and the dungeon
					// entry. MinStar 3 skips SummoningStone and adds LegendaryStone and the
					// LegendaryShard black-market entry on top of RareStone and the dungeon.
					if (champion.MinStar <= 2)
					{
						list.Add(new ChampionLocationData(base.Root, ChampionLocationType.Gacha, "SummoningStone", null));
					}
					if (champion.MinStar > 1)
					{
						list.Add(new ChampionLocationData(base.Root, ChampionLocationType.Gacha, "RareStone", null));
						ChampionLocationData championLocationData = new ChampionLocationData(base.Root, ChampionLocationType.Dungeon, null, null);
						championLocationData.LocationText = LocalizationManager.FromStringID("menu.collection_book_location_shards_rare_boss");
						list.Add(championLocationData);
						if (champion.MinStar > 2)
						{
							list.Add(new ChampionLocationData(base.Root, ChampionLocationType.Gacha, "LegendaryStone", null));
							ChampionLocationData legendaryShardLocation = new ChampionLocationData(base.Root, ChampionLocationType.BlackMarket, null, null);
							legendaryShardLocation.LocationText = LocalizationManager.FromStringID("menu.collection_book_location_shards_legendary_blackmarket");
							legendaryShardLocation.LocationID = "LegendaryShard";
							list.Add(legendaryShardLocation);
						}
					}
				}
				// Only the first item in the "menu.shop_tab_ads" category is checked. The champion
				// is listed there only when that item's bundle contains its HeroID.
				ShopBridge shopBridge = ((base.Root != null) ? base.Root.GetBridge<ShopBridge>() : null);
				if (shopBridge != null)
				{
					ShopItemVO item = shopBridge.GetItem(shopBridge.GetCategoryIndex("menu.shop_tab_ads"), 0);
					if (item != null && item.BundleItems.Any((ShopBundleItemVO x) => x.Id == champion.HeroID))
					{
						list.Add(new ChampionLocationData(base.Root, ChampionLocationType.Ads, null, null));
					}
				}
			}
			return list;
		}

		/// <summary>
		/// forceStack pops every menu above the root before the push, so the target opens on a
		/// short stack. The Ads case does not read forceStack.
		/// </summary>
		public void LinkToLocation(ChampionLocationData location, bool forceStack = false)
		{
			switch (location.Type)
			{
			case ChampionLocationType.BlackMarket:
			{
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				dictionary["tabIndex"] = base.Root.GetBridge<ShopBridge>().GetCategoryIndex("menu.shop_tab_blackmarket");
				if (forceStack)
				{
					base.Root.MenuStack.PopAllAbove(base.Root.RootClass);
				}
				base.Root.MenuStack.Push(typeof(ShopView), dictionary);
				break;
			}
			case ChampionLocationType.PvpShop:
			{
				Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
				dictionary2["tabIndex"] = base.Root.GetBridge<ShopBridge>().GetCategoryIndex("menu.shop_tab_pvp");
				if (forceStack)
				{
					base.Root.MenuStack.PopAllAbove(base.Root.RootClass);
				}
				base.Root.MenuStack.Push(typeof(ShopView), dictionary2);
				break;
			}
			// Event locations and any unlisted type show the same alert and do not navigate.
			case ChampionLocationType.Event:
				base.Root.GetControl<GenericAlert>().Alert("menu.collection_book_location_no_event_body", "menu.collection_book_location_no_event_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true);
				break;
			case ChampionLocationType.Gacha:
				if (forceStack)
				{
					base.Root.MenuStack.PopAllAbove(base.Root.RootClass);
				}
				// SummoningStone opens Adventure under SoloModes. LegendaryShard opens the
				// black-market tab. LightDarkStone and LegendaryStone open the bundles tab. Any
				// other ID, such as RareStone, opens the special tab.
				if (location.LocationID == "SummoningStone")
				{
					base.Root.MenuStack.Push(typeof(SoloModes), null);
					base.Root.MenuStack.Push(typeof(Adventure), null);
				}
				else if (location.LocationID == "LegendaryShard")
				{
					Dictionary<string, object> dictionary3 = new Dictionary<string, object>();
					dictionary3["tabIndex"] = base.Root.GetBridge<ShopBridge>().GetCategoryIndex("menu.shop_tab_blackmarket");
					base.Root.MenuStack.Push(typeof(ShopView), dictionary3);
				}
				else
				{
					Dictionary<string, object> dictionary4 = new Dictionary<string, object>();
					if (location.LocationID == "LightDarkStone" || location.LocationID == "LegendaryStone")
					{
						dictionary4["tabIndex"] = base.Root.GetBridge<ShopBridge>().GetCategoryIndex("menu.shop_tab_bundles");
					}
					else
					{
						dictionary4["tabIndex"] = base.Root.GetBridge<ShopBridge>().GetCategoryIndex("menu.shop_tab_special");
					}
					base.Root.MenuStack.Push(typeof(ShopView), dictionary4);
				}
				break;
			case ChampionLocationType.Scenario:
				// The scenario ID is stored in the root's cached data under "UI_PrevScenarioId"
				// before the SoloModes and Adventure menus are pushed.
				base.Root.SetCachedData<string>("UI_PrevScenarioId", location.LocationID);
				if (forceStack)
				{
					base.Root.MenuStack.PopAllAbove(base.Root.RootClass);
				}
				base.Root.MenuStack.Push(typeof(SoloModes), null);
				base.Root.MenuStack.Push(typeof(Adventure), null);
				break;
			case ChampionLocationType.Dungeon:
				if (forceStack)
				{
					base.Root.MenuStack.PopAllAbove(base.Root.RootClass);
				}
				base.Root.MenuStack.Push(typeof(SoloModes), null);
				// SoloModes is always pushed. BossDungeon is added only when the dungeon mode is
				// unlocked, so a locked mode leaves the player on SoloModes.
				if (base.Root.GetBridge<GameplayBridge>().IsModeUnlocked(LevelType.Dungeon))
				{
					base.Root.MenuStack.Push(typeof(UserInterface.Menus.BossDungeon.BossDungeon), null);
				}
				break;
			case ChampionLocationType.Moba:
				if (forceStack)
				{
					base.Root.MenuStack.PopAllAbove(base.Root.RootClass);
				}
				base.Root.MenuStack.Push(typeof(UserInterface.Menus.MOBA.MobaModeSelection), null);
				// As with the dungeon, the lobby is pushed only when MOBA is unlocked. Otherwise
				// the player stays on the mode selection.
				if (base.Root.GetBridge<GameplayBridge>().IsModeUnlocked(LevelType.MOBA))
				{
					base.Root.MenuStack.Push(typeof(UserInterface.Menus.MOBA.MobaLobby), null);
				}
				break;
			case ChampionLocationType.Ads:
			{
				Dictionary<string, object> dictionary5 = new Dictionary<string, object>();
				dictionary5["tabIndex"] = base.Root.GetBridge<ShopBridge>().GetCategoryIndex("menu.shop_tab_ads");
				base.Root.MenuStack.Push(typeof(ShopView), dictionary5);
				break;
			}
			default:
				base.Root.GetControl<GenericAlert>().Alert("menu.collection_book_location_no_event_body", "menu.collection_book_location_no_event_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true);
				break;
			}
		}

		public bool HasAnyNewChampions()
		{
			return base.Profile.NewHeroCollection.Count<string>() > 0;
		}

		public void RemoveNewTag(ChampionVO championVO)
		{
			base.Profile.ViewNewHero(championVO.HeroID);
		}

		/// <summary>
		/// Loops over a snapshot of NewHeroCollection, so the loop is not affected if ViewNewHero
		/// changes that collection.
		/// </summary>
		public void RemoveAllNewTags()
		{
			List<string> list = new List<string>();
			list.AddRange(base.Profile.NewHeroCollection);
			list.ForEach(delegate(string x)
			{
				base.Profile.ViewNewHero(x);
			});
		}

		/// <summary>
		/// The lore key uses only the part of HeroID before the first underscore. For example,
		/// "bee_nature" checks "lore.bee_lore01", so heroes that share that prefix share lore.
		/// </summary>
		public bool HasLore(ChampionVO selectedChampion)
		{
			return LocalizationManager.IsStringValid(string.Format("lore.{0}_lore01", selectedChampion.HeroID.Split(new char[]
			{
				'_'
			})[0]));
		}

		public bool IsNewChampion(ChampionVO vo)
		{
			return base.Profile.NewHeroCollection.Contains(vo.HeroID);
		}

		public bool HasAnyUpgradable()
		{
			return this.HasAnyAvailableGears() || this.HasAnyUpgradableChampion();
		}

		public bool HasAnyUpgradableChampion()
		{
			return base.Profile.Heroes.Exists((HeroDef x) => this.IsChampionUpgradable(x));
		}

		public bool IsChampionUpgradable(ChampionVO vo)
		{
			return vo != null && this.IsChampionUpgradable(base.Profile.GetHero(vo.UniqueID));
		}

		/// <summary>
		/// True if any single upgrade path is open: better gear, power-up below max level,
		/// awakening of a hero that is not yet awakened, or evolution below max star. Each material
		/// check below also returns false once its screen's cached flag is set.
		/// </summary>
		public bool IsChampionUpgradable(HeroDef heroDef)
		{
			if (heroDef == null)
			{
				return false;
			}
			HeroData heroData = base.Profile.GetHeroData(heroDef);
			return this.HasAvailableGears(heroDef) || (this.HasEnoughPowerUpMaterials(heroDef) && heroDef.Level < heroDef.MaxLevel) || (this.HasEnoughAwakenMaterials(heroDef) && !heroData.Awakened) || (this.HasEnoughEvolutionMaterials(heroDef) && heroDef.Star < heroData.MaxStar);
		}

		public bool HasAnyPowerUpAvailableChampion()
		{
			return base.Profile.Heroes.Exists((HeroDef x) => this.HasEnoughPowerUpMaterials(x));
		}

		public bool HasAnyEvolutionAvailableChampion()
		{
			return base.Profile.Heroes.Exists((HeroDef x) => this.HasEnoughEvolutionMaterials(x));
		}

		/// <summary>
		/// Checks only level and star against the hero's data, not materials. It returns the first
		/// such hero in profile order, or null.
		/// </summary>
		public HeroDef GetAnyEvolutionAvailableChampion()
		{
			return base.Profile.Heroes.Find((HeroDef x) => x.Level >= x.MaxLevel && x.Star < base.Profile.GetHeroData(x).MaxStar);
		}

		public bool HasAnyAwakenAvailableChampion()
		{
			return base.Profile.Heroes.Exists((HeroDef x) => this.HasEnoughAwakenMaterials(x));
		}

		public bool HasEnoughAwakenMaterials(ChampionVO vo)
		{
			return this.HasEnoughAwakenMaterials(base.Profile.GetHero(vo.UniqueID));
		}

		/// <summary>
		/// Needs Star above 1, a hero that can be awakened, and one that is not yet awakened. The
		/// first essence below its required amount ends the check. For example, a cost of {A: 10,
		/// B: 5} with 12 A and 4 B fails on B. An empty cost list passes. The final result is also
		/// false once the cached KEY_ASCEND_VISITED flag is true.
		/// </summary>
		public bool HasEnoughAwakenMaterials(HeroDef heroDef)
		{
			if (heroDef == null)
			{
				return false;
			}
			HeroData heroData = this.GameDataBase.GetHeroData(heroDef.HeroID);
			bool canAwaken = heroDef.Star > 1 && heroData.CanBeAwakened && !heroData.Awakened;
			if (!canAwaken)
			{
				return canAwaken;
			}
			foreach (KeyValuePair<string, int> keyValuePair in base.Profile.GetHeroAwakeningEssence(heroDef.HeroID).ToList<KeyValuePair<string, int>>())
			{
				int currencyAmount = base.Root.GetBridge<PlayerProfileBridge>().GetCurrencyAmount(keyValuePair.Key);
				int value = keyValuePair.Value;
				canAwaken = (canAwaken && currencyAmount >= value);
				if (!canAwaken)
				{
					return canAwaken;
				}
			}
			return canAwaken && !base.Root.GetCachedData<bool>(LocalStorageManager.KEY_ASCEND_VISITED, false);
		}

		public bool HasEnoughPowerUpMaterials(ChampionVO vo)
		{
			return this.HasEnoughPowerUpMaterials(base.Profile.GetHero(vo.UniqueID));
		}

		/// <summary>
		/// Needs Star above 1, room below MaxLevel, and at least one other unlocked owned hero with
		/// Star below 2 to use as material. It is false once the cached KEY_TRAIN_VISITED flag is
		/// true.
		/// </summary>
		public bool HasEnoughPowerUpMaterials(HeroDef heroDef)
		{
			return heroDef != null && heroDef.Star > 1 && heroDef.Level < heroDef.MaxLevel && base.Profile.Heroes.Exists((HeroDef x) => !x.IsLockedV2() && x.Star < 2 && x.UniqueID != heroDef.UniqueID) && !base.Root.GetCachedData<bool>(LocalStorageManager.KEY_TRAIN_VISITED, false);
		}

		public bool HasEnoughEvolutionMaterials(ChampionVO vo)
		{
			return this.HasEnoughEvolutionMaterials(base.Profile.GetHero(vo.UniqueID));
		}

		/// <summary>
		/// Needs Star above 1 and max level. It also needs strictly more than Star other unlocked
		/// heroes of the same star. For example, a Star 3 hero needs at least four other Star 3
		/// heroes. It is false once the cached KEY_PROMOTE_VISITED flag is true.
		/// </summary>
		public bool HasEnoughEvolutionMaterials(HeroDef heroDef)
		{
			if (heroDef == null)
			{
				return false;
			}
			int star = heroDef.Star;
			return heroDef.Star > 1 && heroDef.Level >= heroDef.MaxLevel && base.Profile.Heroes.Count((HeroDef x) => !x.IsLockedV2() && x.Star == star && x.UniqueID != heroDef.UniqueID) > heroDef.Star && !base.Root.GetCachedData<bool>(LocalStorageManager.KEY_PROMOTE_VISITED, false);
		}

		public int? GetFirstChampionIDWithGear(ChampionFilter filter = null)
		{
			if (filter == null)
			{
				filter = new ChampionFilter(-1, -1, null, true, true, null, null, -1, null, null, null, null);
			}
			// A negative entry in GearUniqueIDs marks an empty slot. The first champion in sorted
			// inventory order with any entry of 0 or above is chosen.
			ChampionVO championVO = this.GetInventory(filter).FirstOrDefault((ChampionVO x) => x.GearUniqueIDs.FindIndex((int y) => (y >= 0) ? true : false) >= 0);
			return (championVO != null) ? new int?(championVO.UniqueID) : null;
		}

		public int? GetFirstChampionIDWithEmptyGearSlot(ChampionFilter filter = null, bool? hasInventoryGear = null)
		{
			if (filter == null)
			{
				filter = new ChampionFilter(-1, -1, null, true, true, null, null, -1, null, null, null, null);
			}
			// hasInventoryGear is passed through, and null here means any empty slot qualifies.
			ChampionVO championVO = this.GetInventory(filter).FirstOrDefault((ChampionVO x) => this.GetChampionFirstEmptyGearSlot(x.UniqueID, false, hasInventoryGear, null) >= 0);
			return (championVO != null) ? new int?(championVO.UniqueID) : null;
		}

		/// <summary>
		/// Returns the index of the first empty slot that passes the inventory test, scanning from
		/// the last slot when isDescending is set. With a null hasInventoryGear, any empty slot
		/// passes. With true, the profile must hold unequipped gear for that slot, and with a
		/// gearSetType that gear must also be in the set. With false, the profile must hold no
		/// unequipped gear for that slot, and gearSetType is ignored. Returns -1 when the hero is
		/// missing or no slot passes.
		/// </summary>
		public int GetChampionFirstEmptyGearSlot(int championUniqueId, bool isDescending = false, bool? hasInventoryGear = true, GearSetData.Type? gearSetType = null)
		{
			HeroDef heroDef = base.Profile.Heroes.FirstOrDefault((HeroDef x) => x.UniqueID == championUniqueId);
			if (heroDef == null)
			{
				return -1;
			}
			if (isDescending)
			{
				for (int i = heroDef.Gear.Count - 1; i >= 0; i--)
				{
					if (heroDef.Gear.ElementAt(i) == null && (hasInventoryGear == null || (hasInventoryGear.Value && gearSetType != null && base.Profile.Gear.FirstOrDefault((GearInstance x) => !x.Equipped && x.SlotIndex == i && x.GearSetType == gearSetType) != null) || (hasInventoryGear.Value && gearSetType == null && base.Profile.Gear.FirstOrDefault((GearInstance x) => !x.Equipped && x.SlotIndex == i) != null) || (!hasInventoryGear.Value && base.Profile.Gear.FirstOrDefault((GearInstance x) => !x.Equipped && x.SlotIndex == i) == null)))
					{
						return i;
					}
				}
			}
			else
			{
				for (int i = 0; i < heroDef.Gear.Count; i++)
				{
					if (heroDef.Gear.ElementAt(i) == null && (hasInventoryGear == null || (hasInventoryGear.Value && gearSetType != null && base.Profile.Gear.FirstOrDefault((GearInstance x) => !x.Equipped && x.SlotIndex == i && x.GearSetType == gearSetType) != null) || (hasInventoryGear.Value && gearSetType == null && base.Profile.Gear.FirstOrDefault((GearInstance x) => !x.Equipped && x.SlotIndex == i) != null) || (!hasInventoryGear.Value && base.Profile.Gear.FirstOrDefault((GearInstance x) => !x.Equipped && x.SlotIndex == i) == null)))
					{
						return i;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Scans the fixed indices 0 to 5, so the hero's Gear must hold at least six entries.
		/// Returns null when the hero is missing or every slot is empty.
		/// </summary>
		public int? GetChampionFirstEquippedGearSlot(int championUniqueId, bool isDescending = false)
		{
			int? result = default(int?);
			HeroDef heroDef = base.Profile.Heroes.FirstOrDefault((HeroDef x) => x.UniqueID == championUniqueId);
			if (heroDef == null)
			{
				return result;
			}
			if (isDescending)
			{
				for (int i = 5; i >= 0; i--)
				{
					if (heroDef.Gear.ElementAt(i) != null)
					{
						return new int?(i);
					}
				}
			}
			else
			{
				for (int i = 0; i < 6; i++)
				{
					if (heroDef.Gear.ElementAt(i) != null)
					{
						return new int?(i);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Looks only at champions with at least one equipped ID. A lowest gear level of 0 returns
		/// at once. Otherwise the strict &lt; keeps the first champion on ties. For example, lowest
		/// levels 5, 3, 3 pick the second champion. If every champion's lowest gear is at
		/// MAX_LEVEL, the result is null.
		/// </summary>
		public ChampionVO GetFirstChampionWithLowestGearLevel(ChampionFilter filter = null)
		{
			if (filter == null)
			{
				filter = new ChampionFilter(-1, -1, null, true, true, null, null, -1, null, null, null, null);
			}
			ChampionVO result = null;
			int lowestLevel = GearInstance.MAX_LEVEL;
			foreach (ChampionVO championVO in from x in this.GetInventory(filter)
			where x.GearUniqueIDs.FindIndex((int y) => (y >= 0) ? true : false) >= 0
			select x)
			{
				int level = this.GetChampionLowestLevelGear(championVO).Level;
				if (level == 0)
				{
					return championVO;
				}
				if (level < lowestLevel)
				{
					result = championVO;
					lowestLevel = level;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns null when no slot holds gear. Otherwise it picks, among equipped gear whose
		/// UniqueID appears in the champion's list, the piece with the lowest Level.
		/// </summary>
		public GearVO GetChampionLowestLevelGear(ChampionVO champion)
		{
			if (champion.GearUniqueIDs.Count((int x) => x >= 0) == 0)
			{
				return null;
			}
			return new GearVO(this.GetRawGearList(new bool?(true), int.MinValue).Where((GearInstance x) => champion.GearUniqueIDs.Contains(x.UniqueID)).OrderBy((GearInstance x) => x.Level).FirstOrDefault<GearInstance>());
		}

		public int GetFirstChampionIndexFromHeroID(ChampionFilter filter, string heroID)
		{
			if (filter == null)
			{
				filter = new ChampionFilter(-1, -1, null, true, true, null, null, -1, null, null, null, null);
			}
			return this.GetInventory(filter).FindIndex((ChampionVO x) => x.HeroID == heroID);
		}

		/// <summary>
		/// Returns 0 when the world has no MetaComponent.
		/// </summary>
		public int GetChampionBattleRating(int uniqueID)
		{
			HeroDef heroDef = base.Profile.Heroes.FirstOrDefault((HeroDef x) => x.UniqueID == uniqueID);
			MetaComponent metaComponent = base.Stage.World.GetGlobalComponent<MetaComponent>();
			return (metaComponent != null) ? metaComponent.GetChampionBattleRating(heroDef) : 0;
		}

		/// <summary>
		/// The profile works out the preview def and fills the cost and skill-up outputs. Wrapping
		/// it with isChampion set to true gives the preview XP bounds for the new level.
		/// </summary>
		public ChampionVO PreviewPowerUp(int targetUniqueID, List<int> materialUniqueIDs, out Dictionary<string, int> cost, out int numSkillUps)
		{
			HeroDef heroDef = base.Profile.PreviewPowerUp(targetUniqueID, materialUniqueIDs, out cost, out numSkillUps);
			HeroData heroData = this.GameDataBase.GetHeroData(heroDef.HeroID);
			return this.CreateChampionVO(heroData, heroDef, true);
		}

		public void PowerUp(int targetUniqueID, List<int> materialUniqueIDs, Action<PowerUpUserInterfaceRequestResponse> callback = null)
		{
			base.Profile.PowerUpHero(targetUniqueID, materialUniqueIDs, callback);
		}

		/// <summary>
		/// Same pattern as PreviewPowerUp. The profile fills the cost and the enough-XP and
		/// enough-materials flags, and this only wraps the resulting def.
		/// </summary>
		public ChampionVO PreviewEvolution(int targetUniqueID, List<int> materialUniqueIDs, out EvolutionCostData costData, out int numSkillups, out bool hasEnoughExp, out bool hasEnoughMaterials)
		{
			HeroDef heroDef = base.Profile.PreviewEvolution(targetUniqueID, materialUniqueIDs, out costData, out numSkillups, out hasEnoughExp, out hasEnoughMaterials);
			HeroData heroData = this.GameDataBase.GetHeroData(heroDef.HeroID);
			return this.CreateChampionVO(heroData, heroDef, true);
		}

		public void Evolve(int targetUniqueID, List<int> materialUniqueIDs, Action<EvolutionUserInterfaceRequestResponse> callback = null)
		{
			base.Profile.EvolveHero(targetUniqueID, materialUniqueIDs, callback);
		}

		/// <summary>
		/// Returns null when the profile has no awakened def for this UniqueID.
		/// </summary>
		public ChampionVO GetAwakenedChampion(int uniqueID)
		{
			HeroDef awakenedHeroDef = base.Profile.GetAwakenedHeroDef(uniqueID);
			if (awakenedHeroDef == null)
			{
				return null;
			}
			HeroData heroData = this.GameDataBase.GetHeroData(awakenedHeroDef.HeroID);
			return this.CreateChampionVO(heroData, awakenedHeroDef, true);
		}

		public ChampionVO GetAwakenedChampion(ChampionVO championVO)
		{
			return this.GetAwakenedChampion(championVO.UniqueID);
		}

		public ChampionVO GetUnawakenedChampion(int uniqueID)
		{
			HeroDef unawakenedHeroDef = base.Profile.GetUnawakenedHeroDef(uniqueID);
			HeroData heroData = this.GameDataBase.GetHeroData(unawakenedHeroDef.HeroID);
			return this.CreateChampionVO(heroData, unawakenedHeroDef, true);
		}

		public ChampionVO GetUnawakenedChampion(ChampionVO championVO)
		{
			return this.GetUnawakenedChampion(championVO.UniqueID);
		}

		public int GetAwakeningMaterialCount(string heroID)
		{
			return base.Profile.GetHeroAwakeningEssence(heroID).Count<KeyValuePair<string, int>>();
		}

		/// <summary>
		/// A missing index gives an empty ID with amount 0 instead of throwing.
		/// </summary>
		public KeyValuePair<string, int> GetAwakeningMaterial(string heroID, int index)
		{
			List<KeyValuePair<string, int>> list = base.Profile.GetHeroAwakeningEssence(heroID).ToList<KeyValuePair<string, int>>();
			if (list == null || list.Count <= index)
			{
				return new KeyValuePair<string, int>("", 0);
			}
			return list[index];
		}

		public int GetAwakeningBonusCount(string heroID)
		{
			return this.GameDataBase.GetAwakeningBonusDisplayInfo(heroID).Count;
		}

		/// <summary>
		/// Returns null for a null list or an index past the end.
		/// </summary>
		public AwakeningBonusDisplayInfo GetAwakeningBonus(string heroID, int bonusIndex = 0)
		{
			List<AwakeningBonusDisplayInfo> awakeningBonusDisplayInfo = this.GameDataBase.GetAwakeningBonusDisplayInfo(heroID);
			if (awakeningBonusDisplayInfo == null || awakeningBonusDisplayInfo.Count <= bonusIndex)
			{
				return null;
			}
			return awakeningBonusDisplayInfo[bonusIndex];
		}

		/// <summary>
		/// True when no essence is below its required amount, so an empty requirement list counts
		/// as enough. Unlike HasEnoughAwakenMaterials, this ignores star, awaken state and the
		/// visited flag.
		/// </summary>
		public bool GetAwakeningHasEnoughMaterials(string heroID)
		{
			return base.Profile.GetHeroAwakeningEssence(heroID).Count((KeyValuePair<string, int> x) => base.Profile.GetCurrencyAmount(x.Key) < x.Value) == 0;
		}

		public void Awaken(int uniqueID, Action<AwakeningUserInterfaceRequestResponse> callback = null)
		{
			base.Profile.AwakenHero(uniqueID, callback);
		}

		/// <summary>
		/// Linear in the displayed star. For example, 3 gives 300.
		/// </summary>
		public float GetChampionUnsummonValue(int displayStar)
		{
			return displayStar * 100;
		}

		public void UnsummonChampion(int uniqueID, Action<UnsummonRequestResponse> callback)
		{
			base.Profile.UnsummonHero(uniqueID, callback);
		}

		/// <summary>
		/// Compares the level that the XP before the gain would reach with the current level. For
		/// example, with 1200 XP after gaining 300, the level for 900 XP is checked. True means the
		/// gain crossed at least one level.
		/// </summary>
		public bool CheckRetroactiveLevelUp(ChampionVO champion, int gainedXP)
		{
			return this._metaDatabase.GetLevelForXP(champion.Star, champion.XP - gainedXP) < champion.Level;
		}

		public bool CheckRetroactiveLevelUp(int uniqueID, int gainedXP)
		{
			return this.CheckRetroactiveLevelUp(this.GetChampionFromUniqueID(uniqueID), gainedXP);
		}

		public int GetXPForLevel(int star, int level)
		{
			return this._metaDatabase.GetXPForLevel(star, level);
		}

		public int GetLevelForXP(int star, int exp)
		{
			return this._metaDatabase.GetLevelForXP(star, exp);
		}

		/// <summary>
		/// Percentage stats go through FormatPercentage. Decimal stats are rounded to two places,
		/// so 1.2345 becomes "1.23", with the separator following the current culture. Other stats
		/// are rounded to whole numbers first. Math.Round uses banker's rounding by default, so 2.5
		/// becomes 2 and 3.5 becomes 4.
		/// </summary>
		public static string GetFormattedStatValue(Stats.Type type, float value)
		{
			if (type.IsPercentageStat())
			{
				return TextUtilities.FormatPercentage(value);
			}
			if (type.IsDecimalStat())
			{
				return Math.Round((double)value, 2).ToString();
			}
			return TextUtilities.FormatNumber(Math.Round((double)value), 5, 2, 1);
		}

		/// <summary>
		/// Removes the player's own entry from PlayerProfileBridge.PlayerProfileDict before the
		/// property change is sent, so that stored entry is not reused afterwards.
		/// </summary>
		public void UpdateChampionOptions(int uniqueID, bool isLocked, bool isRep, bool isLending, Action<SetHeroPropertiesResponse> callback)
		{
			PlayerProfileBridge bridge = base.Root.GetBridge<PlayerProfileBridge>();
			if (bridge.PlayerProfileDict.ContainsKey(bridge.Profile.FedId))
			{
				bridge.PlayerProfileDict.Remove(bridge.Profile.FedId);
			}
			base.Profile.SetHeroProperties(uniqueID, isLocked, isRep, isLending, callback);
		}

		/// <summary>
		/// An index of 0 means "any". A value n of 1 or more selects n - 1. For awakening,
		/// awakenIndex 1 becomes 0, which means Awakened == true, and 2 becomes 1, which means not
		/// awakened. elementIndex 3 selects (int)Element == 2. Each query is turned into a list
		/// right after the parameters are decremented, so the adjusted values are the ones used.
		/// The result is ordered by MinStar, highest first.
		/// </summary>
		public List<HeroData> DebugGetAllChampionList(int elementIndex, int awakenIndex, bool includeNonCombat = true)
		{
			List<HeroData> list = null;
			if (elementIndex == 0 && awakenIndex == 0)
			{
				list = (from token in this.GameDataBase.Heroes.Values
				where (includeNonCombat || token.CanBeUsedInCombat) && token.CanBeAcquired
				select token).ToList<HeroData>();
			}
			else if (elementIndex == 0)
			{
				int num = awakenIndex;
				awakenIndex = num - 1;
				list = (from token in this.GameDataBase.Heroes.Values
				where (includeNonCombat || token.CanBeUsedInCombat) && (token.CanBeAcquired && token.Awakened == (awakenIndex == 0))
				select token).ToList<HeroData>();
			}
			else if (awakenIndex == 0)
			{
				int num = elementIndex;
				elementIndex = num - 1;
				list = (from token in this.GameDataBase.Heroes.Values
				where (includeNonCombat || token.CanBeUsedInCombat) && (token.CanBeAcquired && (int)token.Element == elementIndex)
				select token).ToList<HeroData>();
			}
			else
			{
				int num = elementIndex;
				elementIndex = num - 1;
				num = awakenIndex;
				awakenIndex = num - 1;
				list = (from token in this.GameDataBase.Heroes.Values
				where (includeNonCombat || token.CanBeUsedInCombat) && (token.CanBeAcquired && (int)token.Element == elementIndex && token.Awakened == (awakenIndex == 0))
				select token).ToList<HeroData>();
			}
			return list.OrderByDescending((HeroData x) => x.MinStar).ToList<HeroData>();
		}

		public int DebugGetAllChampionCount(int elementIndex, int awakenIndex, bool includeNonCombat = true)
		{
			return this.DebugGetAllChampionList(elementIndex, awakenIndex, includeNonCombat).Count;
		}

		/// <summary>
		/// Like GetAllChampions, but debug heroes are kept, and each entry gets a def built at
		/// minimum star and level 0 with isChampion false, so no XP bounds are set.
		/// </summary>
		public List<ChampionVO> DebugGetAllChampions(ChampionFilter filter = null)
		{
			List<ChampionVO> list = new List<ChampionVO>();
			IEnumerable<HeroData> enumerable = from x in this.GameDataBase.Heroes.Values
			where x.CanBeAcquired && x.CanBeAcquired && (filter.Star == -1 || x.ZeroBasedMinStar == filter.Star) && (filter.Elements == null || (filter.Elements != null && filter.Elements.Contains(x.Element))) && (filter.Awakened == null || (filter.Awakened != null && filter.Awakened.Value == x.Awakened)) && (filter.HasBeenObtained == null || (filter.HasBeenObtained != null && this.HasChampionBeenObtained(x.HeroID) == filter.HasBeenObtained.Value))
			select x;
			enumerable = ((!filter.SortDescending) ? (from x in enumerable
			orderby x.Element != Element.Void descending, x.ZeroBasedMinStar
			select x).ToList<HeroData>() : (from x in enumerable
			orderby x.Element != Element.Void descending, x.ZeroBasedMinStar descending
			select x).ToList<HeroData>());
			foreach (HeroData heroData in enumerable)
			{
				list.Add(this.CreateChampionVO(heroData, this.GameDataBase.MakeHeroDef(heroData.HeroID, heroData.ZeroBasedMinStar, 0), false));
			}
			return list;
		}

		/// <summary>
		/// Owned-hero version of the same 0 = any, n → n - 1 index scheme. With both indices 0 it
		/// returns the profile's own Heroes list.
		/// </summary>
		public List<HeroDef> DebugChampionInventoryList(int elementIndex, int awakenIndex)
		{
			List<HeroDef> list = null;
			if (elementIndex == 0 && awakenIndex == 0)
			{
				list = base.Profile.Heroes;
			}
			else if (elementIndex == 0)
			{
				int num = awakenIndex;
				awakenIndex = num - 1;
				list = (from token in base.Profile.Heroes
				where this.GameDataBase.GetHeroData(token.HeroID).Awakened == (awakenIndex == 0)
				select token).ToList<HeroDef>();
			}
			else if (awakenIndex == 0)
			{
				int num = elementIndex;
				elementIndex = num - 1;
				list = (from token in base.Profile.Heroes
				where (int)this.GameDataBase.GetHeroData(token.HeroID).Element == elementIndex
				select token).ToList<HeroDef>();
			}
			else
			{
				int num = elementIndex;
				elementIndex = num - 1;
				num = awakenIndex;
				awakenIndex = num - 1;
				list = (from token in base.Profile.Heroes
				where (int)this.GameDataBase.GetHeroData(token.HeroID).Element == elementIndex && this.GameDataBase.GetHeroData(token.HeroID).Awakened == (awakenIndex == 0)
				select token).ToList<HeroDef>();
			}
			return list;
		}

		public int DebugGetChampionInventoryCount(int elementIndex, int awakenIndex)
		{
			return this.DebugChampionInventoryList(elementIndex, awakenIndex).Count;
		}

		public ChampionVO DebugGetChampion(int index, int elementIndex, int awakenIndex)
		{
			// Indexes the same list that DebugGetChampionInventoryCount counts, so both must be
			// called with the same indices.
			HeroDef heroDef = this.DebugChampionInventoryList(elementIndex, awakenIndex).ElementAtOrDefault(index);
			HeroData heroData = this.GameDataBase.GetHeroData(heroDef.HeroID);
			return this.CreateChampionVO(heroData, heroDef, true);
		}

		public ChampionVO DebugGetChampionFromAllList(int index, int elementIndex, int awakenIndex, bool includeNonCombat = true)
		{
			// Built with isChampion set to true so the XP bounds are filled. The flag is then
			// cleared so the entry is treated as a catalogue hero.
			HeroData heroData = this.DebugGetAllChampionList(elementIndex, awakenIndex, includeNonCombat)[index];
			HeroDef heroDef = this.GameDataBase.MakeHeroDef(heroData.HeroID, heroData.ZeroBasedMinStar, heroData.ZeroBasedDefaultLevel);
			ChampionVO championVO = this.CreateChampionVO(heroData, heroDef, true);
			championVO.IsChampion = false;
			return championVO;
		}

		public void DebugAddChampion(string heroId, Action<UserInterfaceRequestResponse> callback)
		{
			// Finds the hero by scanning the database values for a matching HeroID, then adds it
			// at its zero-based minimum star.
			HeroData value = this.GameDataBase.Heroes.FirstOrDefault((KeyValuePair<string, HeroData> x) => x.Value.HeroID == heroId).Value;
			base.Profile.DebugAddHero(value.HeroID, value.ZeroBasedMinStar, callback);
		}

		public void DebugAddAllHeroes(Action<UserInterfaceRequestResponse> callback)
		{
			// "all" (and "moba" below) are passed to the profile as the hero ID, with star 0.
			base.Profile.DebugAddHero("all", 0, callback);
		}

		public void DebugAddAllMOBACompatibleHeroes(Action<UserInterfaceRequestResponse> callback)
		{
			base.Profile.DebugAddHero("moba", 0, callback);
		}

		public void DebugRemoveChampionRequest(ChampionVO vo, Action<bool> callback)
		{
			base.Profile.Debug_HeroAction(vo.UniqueID, DebugHeroAction.DEBUG_HERO_REMOVE_ONE, callback);
		}

		public void DebugChampionLevelUpRequest(ChampionVO vo, Action<bool> callback)
		{
			base.Profile.Debug_HeroAction(vo.UniqueID, DebugHeroAction.DEBUG_HERO_LEVEL_UP, callback);
		}

		public void DebugChampionMaxLevelRequest(ChampionVO vo, Action<bool> callback)
		{
			base.Profile.Debug_HeroAction(vo.UniqueID, DebugHeroAction.DEBUG_HERO_MAX_LEVEL, callback);
		}

		public void DebugChampionStarUpRequest(ChampionVO vo, Action<bool> callback)
		{
			base.Profile.Debug_HeroAction(vo.UniqueID, DebugHeroAction.DEBUG_HERO_STAR_UP, callback);
		}

		public void DebugChampionStarDownRequest(ChampionVO vo, Action<bool> callback)
		{
			base.Profile.Debug_HeroAction(vo.UniqueID, DebugHeroAction.DEBUG_HERO_STAR_DOWN, callback);
		}

		public void DebugChampionAwakeRequest(ChampionVO vo, Action<bool> callback)
		{
			base.Profile.Debug_HeroAction(vo.UniqueID, DebugHeroAction.DEBUG_HERO_AWAKE, callback);
		}

		public void DebugResetLocalProfile()
		{
			base.Profile.ResetLocalSave();
		}

		public void LockChampionRequest(int uniqueId, bool isLocked, Action<UserInterfaceRequestResponse> callback = null)
		{
			// Sends isRep and isLending as false together with the lock state.
			base.Profile.SetHeroProperties(uniqueId, isLocked, false, false, callback);
		}

		public void DebugRemoveChampionAllRequest(ChampionVO champion, Action<bool> onDebugHeroRemoveAllHandler)
		{
			base.Profile.Debug_HeroAction(champion.UniqueID, DebugHeroAction.DEBUG_HERO_REMOVE_ALL, onDebugHeroRemoveAllHandler);
		}

		public void DebugUnlockChampionAllRequest(ChampionVO champion, Action<bool> onDebugHeroUnlockAllHandler)
		{
			base.Profile.Debug_HeroAction(champion.UniqueID, DebugHeroAction.DEBUG_HERO_UNLOCK_ALL, onDebugHeroUnlockAllHandler);
		}

		/// <summary>
		/// Battle rating is worked out through the world's MetaComponent every time a gear view
		/// object is built.
		/// </summary>
		protected GearVO CreateGearVO(GearInstance gearInstance)
		{
			return new GearVO(gearInstance)
			{
				BattleRating = base.Stage.World.GetGlobalComponent<MetaComponent>().GetGearBattleRating(gearInstance)
			};
		}

		/// <summary>
		/// Each "into" starts a new OrderBy on the previous result. Because OrderBy is stable, the
		/// last sort (Equipped) is the primary key and earlier ones break ties in reverse. The
		/// final order is Equipped, then Level, Star, SlotIndex and RarityType, all descending. A
		/// negative SlotIndex or GEARSET_NONE turns those tests off, and RarityType must be
		/// non-null because Contains is called on it. A null filter returns the profile's gear list
		/// unsorted.
		/// </summary>
		protected List<GearInstance> GetGearList(GearFilter filter = null)
		{
			return (filter == null) ? base.Profile.Gear : (from gear in base.Profile.Gear
			where (filter.IsEquipped == null || (filter.IsEquipped != null && gear.Equipped == filter.IsEquipped.Value)) && (filter.SlotIndex < 0 || gear.SlotIndex == filter.SlotIndex) && (filter.GearSetType == GearSetData.Type.GEARSET_NONE || gear.GearSetType == filter.GearSetType) && filter.RarityType.Contains(gear.RarityType) && gear.Level >= filter.LevelMin && gear.Star >= filter.StarMin && gear.Star <= filter.StarMax
			orderby gear.RarityType descending
			select gear into gear
			orderby gear.SlotIndex descending
			select gear into gear
			orderby gear.Star descending
			select gear into gear
			orderby gear.Level descending
			select gear into gear
			orderby gear.Equipped descending
			select gear).ToList<GearInstance>();
		}

		/// <summary>
		/// A null filter here is replaced with a built-in default filter, whereas GetGearCount with
		/// null counts the whole unfiltered profile list.
		/// </summary>
		public int GetGearInventoryCount(GearFilter filter = null)
		{
			if (filter == null)
			{
				filter = new GearFilter(new bool?(false), -1, -1, -1, GearSetData.Type.GEARSET_NONE, null, true);
			}
			return this.GetGearList(filter).Count<GearInstance>();
		}

		public int GetGearMaxInventory()
		{
			return base.Profile.MaxGear;
		}

		public int GetGearCount(GearFilter filter = null)
		{
			return this.GetGearList(filter).Count<GearInstance>();
		}

		/// <summary>
		/// Matches on Instance. Without a filter it searches all profile gear, and with one it
		/// searches only gear the filter keeps.
		/// </summary>
		public GearVO GetGearFromUniqueID(int uniqueID, GearFilter filter = null)
		{
			GearInstance gearInstance;
			if (filter == null)
			{
				gearInstance = (from x in base.Profile.Gear
				where x.Instance == uniqueID
				select x).FirstOrDefault<GearInstance>();
			}
			else
			{
				gearInstance = (from x in this.GetGearList(filter)
				where x.Instance == uniqueID
				select x).FirstOrDefault<GearInstance>();
			}
			return this.CreateGearVO(gearInstance);
		}

		/// <summary>
		/// Same generator as GetPreviewGear, but this one goes through CreateGearVO, so the result
		/// also carries a battle rating.
		/// </summary>
		public GearVO GenerateGear(GearSetData.Type gearSet, GearStatsType mainStatsType, int slotIndex, int star, Rarity.Type rarity)
		{
			return this.CreateGearVO(this._gearComponent.GenerateGear(gearSet, mainStatsType, slotIndex, star, rarity));
		}

		public int GetGearIndexByUniqueID(int uniqueID, GearFilter filter = null)
		{
			// The index is valid only against GetGearList with the same filter.
			return this.GetGearList(filter).FindIndex((GearInstance x) => x.Instance == uniqueID);
		}

		public int GetRawGearIndexByUniqueID(int uniqueID)
		{
			// Index within the unequipped raw list with no exclusion, the list GetGearFromRawList
			// uses when exceptionId is int.MinValue.
			return this.GetRawGearList(new bool?(false), int.MinValue).FindIndex((GearInstance x) => x.Instance == uniqueID);
		}

		/// <summary>
		/// A null isEquipped keeps all gear, and int.MinValue (the default written out) turns the
		/// exclusion off. The first sort is Star, Level, RarityType and SlotIndex ascending. The
		/// stable re-sort on Equipped descending then puts equipped gear first and keeps that order
		/// inside each group.
		/// </summary>
		public List<GearInstance> GetRawGearList(bool? isEquipped = false, int exceptionId = -2147483648)
		{
			return (from x in base.Profile.Gear
			where (isEquipped == null || (isEquipped != null && x.Equipped == isEquipped.Value)) && (exceptionId == int.MinValue || exceptionId != x.Instance)
			orderby x.Star, x.Level, x.RarityType, x.SlotIndex
			select x into x
			orderby x.Equipped descending
			select x).ToList<GearInstance>();
		}

		public GearVO GetGearFromRawList(int index = -1, int exceptionId = -1)
		{
			// The bounds check uses the count of the same list that is indexed below: the
			// unequipped list without exceptionId.
			List<GearInstance> rawGearList = this.GetRawGearList(new bool?(false), exceptionId);
			int count = rawGearList.Count;
			// Negative indices count from the end. With 5 items, -1 maps to 4 and -5 to 0, while
			// -6 and 5 return null. The default exceptionId -1 excludes gear whose Instance is -1,
			// unlike GetRawGearList's own int.MinValue default.
			if (index >= count || index < count * -1)
			{
				return null;
			}
			if (index < 0)
			{
				index = count + index;
			}
			GearInstance gearInstance = rawGearList[index];
			return this.CreateGearVO(gearInstance);
		}

		public GearVO GetGearFromSortedList(int index, GearFilter filter = null)
		{
			if (filter == null)
			{
				filter = new GearFilter(null, -1, -1, -1, GearSetData.Type.GEARSET_NONE, null, true);
			}
			// The index must be within the filtered list, since the list indexer throws when it is
			// out of range.
			GearInstance gearInstance = this.GetGearList(filter)[index];
			GearVO gearVO = this.CreateGearVO(gearInstance);
			gearVO.BattleRating = base.Stage.World.GetGlobalComponent<MetaComponent>().GetGearBattleRating(gearInstance);
			return gearVO;
		}

		public GearVO GetEquippedGear(int championUniqueID, int slotIndex)
		{
			HeroDef hero = base.Profile.GetHero(championUniqueID);
			// A slot index past the hero's gear count returns null.
			if (hero == null || slotIndex >= hero.Gear.Count)
			{
				return null;
			}
			GearInstance gearInstance = hero.Gear.ElementAt(slotIndex);
			if (gearInstance == null)
			{
				return null;
			}
			// The equipped instance is looked up again by Instance in the profile gear before its
			// battle rating is set.
			GearVO gearFromUniqueID = this.GetGearFromUniqueID(gearInstance.Instance, null);
			gearFromUniqueID.BattleRating = base.Stage.World.GetGlobalComponent<MetaComponent>().GetGearBattleRating(gearInstance);
			return gearFromUniqueID;
		}

		public GearVO GetEquippedGear(ChampionVO champion, int slotIndex)
		{
			return this.GetEquippedGear(champion.UniqueID, slotIndex);
		}

		public bool HasGearEquipped(int championUID, int slotIndex)
		{
			return this.HasGearEquipped(this.GetChampionFromUniqueID(championUID), slotIndex);
		}

		public bool HasGearEquipped(ChampionVO champion, int slotIndex)
		{
			// The champion must be non-null, and slotIndex must be within the hero's gear, or
			// ElementAt throws.
			HeroDef hero = base.Profile.GetHero(champion.UniqueID);
			return hero != null && hero.Gear.ElementAt(slotIndex) != null;
		}

		/// <summary>
		/// Needs unequipped new gear (in the given slot, or in any slot for -1). It also needs at
		/// least one hero for whom HasAvailableGears is true, and that check is not tied to the
		/// slot or to the new pieces.
		/// </summary>
		public bool HasNewGears(int slotIndex = -1)
		{
			bool hasNewGear = false;
			if (slotIndex == -1)
			{
				hasNewGear = ((from x in base.Profile.Gear
				where x.IsNew && !x.Equipped
				select x).ToList<GearInstance>().Count<GearInstance>() > 0);
			}
			else
			{
				hasNewGear = ((from x in base.Profile.Gear
				where x.SlotIndex == slotIndex && (x.IsNew && !x.Equipped)
				select x).ToList<GearInstance>().Count<GearInstance>() > 0);
			}
			return hasNewGear && (from x in base.Profile.Heroes
			where this.HasAvailableGears(x)
			select x).ToList<HeroDef>().Count > 0;
		}

		/// <summary>
		/// Needs unequipped gear (per slot, or any for -1) and at least one owned hero with Star
		/// above 1.
		/// </summary>
		public bool HasUnequippedGears(int slotIndex = -1)
		{
			bool hasUnequippedGear = false;
			if (slotIndex == -1)
			{
				hasUnequippedGear = ((from x in base.Profile.Gear
				where !x.Equipped
				select x).ToList<GearInstance>().Count<GearInstance>() > 0);
			}
			else
			{
				hasUnequippedGear = ((from x in base.Profile.Gear
				where x.SlotIndex == slotIndex && !x.Equipped
				select x).ToList<GearInstance>().Count<GearInstance>() > 0);
			}
			return hasUnequippedGear && (from x in base.Profile.Heroes
			where x.Star > 1
			select x).ToList<HeroDef>().Count > 0;
		}

		/// <summary>
		/// Needs another unequipped piece with Star below 2 and any owned hero with Star above 1.
		/// The target gear's own level and star are not checked.
		/// </summary>
		public bool HasEnoughGearPowerUpMaterials(GearVO vo)
		{
			return (from x in base.Profile.Gear
			where !x.Equipped && x.Star < 2 && x.UniqueID != vo.UniqueID
			select x).ToList<GearInstance>().Count<GearInstance>() > 0 && (from x in base.Profile.Heroes
			where x.Star > 1
			select x).ToList<HeroDef>().Count > 0;
		}

		public bool HasStrongerGears(GearVO gearVO)
		{
			// A piece counts as stronger only if it is unequipped, in the same slot and set, and
			// has the same main stat type with a strictly higher value. For example, an attack 120
			// piece beats attack 100, but an equal 100 does not.
			return gearVO != null && (from x in base.Profile.Gear
			where !x.Equipped && x.SlotIndex == gearVO.SlotIndex && x.GearSetType == gearVO.GearSetType && x.MainStats.Type == gearVO.MainStats.Type && x.MainStats.Value > gearVO.MainStats.Value
			select x).ToList<GearInstance>().Count > 0;
		}

		public bool HasStrongerGears(GearInstance gearInstance)
		{
			return gearInstance != null && (from x in base.Profile.Gear
			where !x.Equipped && x.SlotIndex == gearInstance.SlotIndex && x.GearSetType == gearInstance.GearSetType && x.MainStats.Type == gearInstance.MainStats.Type && x.MainStats.Value > gearInstance.MainStats.Value
			select x).ToList<GearInstance>().Count > 0;
		}

		/// <summary>
		/// Heroes with Star of 1 or less never qualify. For each slot, an empty slot qualifies when
		/// unequipped gear exists for that slot index, and a filled slot qualifies when a stronger
		/// piece exists. The || stops further checks once result is true.
		/// </summary>
		public bool HasAvailableGears(HeroDef heroDef)
		{
			bool result = false;
			if (heroDef != null && heroDef.Star > 1)
			{
				List<GearInstance> list = heroDef.Gear as List<GearInstance>;
				for (int i = 0; i < list.Count; i++)
				{
					result = (result || (list[i] == null && this.HasUnequippedGears(i)));
					result = (result || (list[i] != null && this.HasStrongerGears(list[i])));
				}
			}
			return result;
		}

		public bool HasAvailableGears(ChampionVO championVo)
		{
			// Finds the hero by comparing its Instance with the view object's UniqueID.
			return this.HasAvailableGears(base.Profile.Heroes.FirstOrDefault((HeroDef x) => x.Instance == championVo.UniqueID));
		}

		public bool HasAnyAvailableGears()
		{
			foreach (HeroDef heroDef in base.Profile.Heroes)
			{
				if (this.HasAvailableGears(heroDef))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// -1 clears the new flag on every piece. Any other value clears it only on gear in that
		/// slot.
		/// </summary>
		public void ClearNewGearInfos(int slotIndex = -1)
		{
			if (slotIndex == -1)
			{
				base.Profile.Gear.ForEach(delegate(GearInstance x)
				{
					x.ClearNew();
				});
				return;
			}
			(from x in base.Profile.Gear
			where x.SlotIndex == slotIndex
			select x).ToList<GearInstance>().ForEach(delegate(GearInstance x)
			{
				x.ClearNew();
			});
		}

		public GearStatsDefinition GetGearStatsDefinition(GearStatsType type)
		{
			return this._gearComponent.GetGearStatsDefinition(type);
		}

		public int GetGearCapacity()
		{
			return base.Profile.MaxGear;
		}

		public GearVO GetPreviewGear(GearReward gearReward)
		{
			// Rewards with fixed sub-stats build their own instance, and the rest go through the
			// random generator. Neither path sets a battle rating.
			if (gearReward.GenerateFixedSubStats)
			{
				return new GearVO(gearReward.GenerateInstance(base.Root.Stage.World) as GearInstance);
			}
			return this.GetPreviewGear(gearReward.GearSet, gearReward.MainStatsType, gearReward.SlotIndex, gearReward.Star, gearReward.Rarity);
		}

		public GearVO GetPreviewGear(GearSetData.Type gearSet, GearStatsType mainStatsType, int slotIndex, int star, Rarity.Type rarity)
		{
			return new GearVO(this._gearComponent.GenerateGear(gearSet, mainStatsType, slotIndex, star, rarity));
		}

		public string GetGearFormattedValue(GearStats gearStats)
		{
			return this._gearComponent.GetFormattedStatsValue(gearStats.Type, gearStats.Value);
		}

		public void EquipGear(int gearUID, int championUID, Action<UserInterfaceRequestResponse> callback = null)
		{
			base.Profile.EquipGear(gearUID, championUID, callback);
		}

		public void UnequipGear(int gearUID, int championUID, Action<UserInterfaceRequestResponseUnequipGearStatus> callback = null)
		{
			base.Profile.UnequipGear(gearUID, championUID, callback);
		}

		public void SellGear(int gearUID, Action<UserInterfaceRequestResponse> callback = null)
		{
			base.Profile.SellGear(gearUID, callback);
		}

		public void PowerUpGear(int gearUID, Action<GearPowerUpUserInterfaceRequestResponse> callback = null)
		{
			base.Profile.PowerUpGear(gearUID, callback);
		}

		public void PowerUpGearMultipleTimes(int gearUID, int repetition, Action<List<GearPowerUpUserInterfaceRequestResponse>> callback = null)
		{
			base.Profile.PowerUpGearMultipleTimes(gearUID, repetition, callback);
		}

		public GearVO PreviewPowerUpGear(int gearUID, out bool hasNewStats, out bool hasIncreasedStats)
		{
			GearInstance gearInstance = base.Profile.PreviewPowerUp(gearUID, out hasNewStats, out hasIncreasedStats);
			return this.CreateGearVO(gearInstance);
		}

		public int GetgearPowerUpCost(int gearTier, int gearLevel)
		{
			return base.Stage.World.GetGlobalComponent<MetaComponent>().GetGearPowerUpCostValueOld(gearTier, gearLevel);
		}

		public int GetNumSubStatsByLevel(int level)
		{
			return this._gearComponent.GetNumSubStatsByLevel(level);
		}

		public int GetGearXPForLevel(int star, int level)
		{
			return this._metaDatabase.GetGearXPForLevel(star, level);
		}

		public KeyValuePair<string, int> GetGearUnequipCost(int gearUID)
		{
			return this.GetGearUnequipCost(this.GetGearFromUniqueID(gearUID, null));
		}

		public KeyValuePair<string, int> GetGearUnequipCost(GearVO gear)
		{
			// The unequip price depends only on the gear's star.
			return this._gearComponent.GetUnequipPrice(gear.Star);
		}

		public KeyValuePair<string, int> GetGearSellPrice(int gearUID)
		{
			return this.GetGearSellPrice(this.GetGearFromUniqueID(gearUID, null));
		}

		public KeyValuePair<string, int> GetGearSellPrice(GearVO gear)
		{
			// The slot is passed one-based, so slot 0 is priced as 1.
			return this._gearComponent.GetSellPrices(gear.GearSetType, gear.RarityType, gear.DisplayStar, gear.SlotIndex + 1);
		}

		public GearSetEffect GetGearSetEffect(GearSetData.Type gearSetType)
		{
			return this._gearComponent.GetGearSetEffects(gearSetType).FirstOrDefault<GearSetEffect>();
		}

		public List<GearSetEffect> GetChampionActiveGearSetEffects(int championUID)
		{
			List<GearSetEffect> effects = new List<GearSetEffect>();
			// Flattens the per-set effect lists into one list, in the dictionary's enumeration
			// order.
			foreach (List<GearSetEffect> list in base.Profile.GetChampionActivatedGearSetEffects(championUID).Values)
			{
				list.ForEach(delegate(GearSetEffect e)
				{
					effects.Add(e);
				});
			}
			return effects;
		}

		public List<string> GetChampionActiveGearSetNames(int championUID)
		{
			List<string> list = new List<string>();
			// Adds the set name once per active effect, so a set with two active effects appears
			// twice.
			foreach (KeyValuePair<GearSetData.Type, List<GearSetEffect>> keyValuePair in base.Profile.GetChampionActivatedGearSetEffects(championUID))
			{
				foreach (GearSetEffect gearSetEffect in keyValuePair.Value)
				{
					list.Add(keyValuePair.Key.ToString());
				}
			}
			return list;
		}

		public string GetGearSetTypeDescription(GearSetEffect gearSet)
		{
			// The stat label key is "statsName." plus the stats definition's GameStatsType, so the
			// set's StatsType is resolved through GetGearStatsDefinition first.
			GearStatsDefinition gearStatsDefinition = this.GetGearStatsDefinition(gearSet.StatsType);
			// The colours go into the font tags as hex codes. StatsValue is a
			// fraction, so 0.15 is shown as "+15%". A value of 0 or below gets no plus sign.
			return string.Format("<font color='#{0:X6}'>{1}</font>", 10600446u, LocalizationManager.FromStringID("gear.gear_set_" + gearSet.GearSetType.ToString())) + string.Format(" Set ({0}): ", gearSet.NumGear) + string.Format("<font color='#{0:X6}'> {1} ", 15396086u, LocalizationManager.FromStringID("statsName." + gearStatsDefinition.GameStatsType)) + ((gearSet.StatsValue > 0f) ? "+" : "") + string.Format("{0}%</font>", gearSet.StatsValue * 100f);
		}

		public string GetGearSetTypeDescription(GearSetData.Type selectedGearType)
		{
			// Describes only the first effect that GetGearSetEffect returns for the set.
			return this.GetGearSetTypeDescription(this.GetGearSetEffect(selectedGearType));
		}

		internal void BuildFakeGearInventory(int size)
		{
			for (int i = this.GetGearList(null).Count<GearInstance>(); i < size; i++)
			{
			}
		}

		public GearVO DebugGenerateFakeGear(GearSetData.Type gearSet, int slotIndex, Rarity.Type rarity, int tier = 1)
		{
			// The main stat is picked at random for the slot from the gear component. Tier is
			// passed where the profile expects it.
			return new GearVO(base.Profile.GenerateFakeGear(gearSet, this._gearComponent.GetRandomGearStatsBySlotIndex(slotIndex), slotIndex, tier, rarity));
		}

		public List<GearInstance> DebugGetGearInventoryList(int gearSetIndex, int slotIndex, int rarityIndex)
		{
			// Index 0 means "any"; a nonzero index n selects the value n-1, as in DebugGetAllChampionList.
			return (from gear in base.Profile.Gear
			where (gearSetIndex == 0 || (int)gear.GearSetType == gearSetIndex - 1) && (slotIndex == 0 || gear.SlotIndex == slotIndex - 1) && (rarityIndex == 0 || (int)gear.RarityType == rarityIndex - 1)
			select gear).ToList<GearInstance>();
		}

		public int DebugGetGearInventoryCount(int gearSetIndex, int slotIndex, int rarityIndex)
		{
			return this.DebugGetGearInventoryList(gearSetIndex, slotIndex, rarityIndex).Count<GearInstance>();
		}

		public GearVO DebugGetGear(int index, int gearSetIndex, int slotIndex, int rarityIndex)
		{
			// Indexes the same list that DebugGetGearInventoryCount counts, so both must be called
			// with the same indices.
			GearInstance gearInstance = this.DebugGetGearInventoryList(gearSetIndex, slotIndex, rarityIndex)[index];
			return this.CreateGearVO(gearInstance);
		}

		public void DebugAddGear(GearSetData.Type gearSet, int slotIndex, Rarity.Type rarit, int tier = 0)
		{
			// Sent with no callback.
			base.Profile.DebugAddGear(gearSet, slotIndex, tier, rarit, null);
		}

		public void DebugAddCustomGear(GearSetData.Type gearSet, int slotIndex, Rarity.Type rarit, int tier, int? zeroBasedLevel, GearStatsType mainStats, List<GearStatsType> subStats)
		{
			base.Profile.DebugAddCustomGear(gearSet, slotIndex, tier, rarit, zeroBasedLevel, mainStats, subStats, null);
		}

		public void DebugAddRandomGears(int quantity = 10, Action<UserInterfaceRequestResponse> callback = null)
		{
			base.Profile.DebugAddRandomGears(quantity, callback);
		}

		public int DebugGetGearCapacity()
		{
			// A fixed value, separate from Profile.MaxGear, which GetGearCapacity returns.
			return 500;
		}

		public void DebugPowerUpGearRequest(int gearUID, Action<bool> callback)
		{
			base.Profile.Debug_GearAction(gearUID, DebugGearAction.DEBUG_GEAR_LEVEL_UP, callback);
		}

		public void DebugFullPowerUpGearRequest(int gearUID, Action<bool> callback)
		{
			base.Profile.Debug_GearAction(gearUID, DebugGearAction.DEBUG_GEAR_MAX_LEVEL, callback);
		}

		public void DebugRemoveGearRequest(int gearUID, Action<bool> callback)
		{
			base.Profile.Debug_GearAction(gearUID, DebugGearAction.DEBUG_GEAR_REMOVE, callback);
		}
	}
}
