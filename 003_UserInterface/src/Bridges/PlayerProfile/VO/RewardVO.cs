/*
 * Builds a reward view from raw level-reward data. The constructor first guesses Type from the id
 * text, then lets the runtime class name of the data override Type and the icon. Champion and gear
 * rewards get preview objects from the InventoryBridge. IsFullScreenClaim falls back to a rule
 * based on Type unless it is set explicitly.
 */
using System.Collections.Generic;
using Ixtarex.Util;
using Game;

namespace UserInterface.Bridges.PlayerProfile.VO
{
	public class RewardVO : VariableObject
	{
		public string Id { get; set; }
		public RewardType Type { get; set; }
		public int Amount { get; set; }
		public GearVO GearVO { get; set; }
		public ChampionVO ChampionVO { get; set; }
		public string IconPath { get; set; }

		/// <summary>
		/// A static, shared list: a change to it affects every RewardVO.
		/// </summary>
		public static List<RewardType> SimpleRewardTypes = new List<RewardType>
		{
			RewardType.RefillEnergy, RewardType.Energy, RewardType.SummoningStone,
			RewardType.Hard, RewardType.Soft, RewardType.PlayerXP
		};

		private bool? _isFullScreenClaim;

		public bool IsFullScreenClaim
		{
			// An explicit assignment wins. Otherwise the result is true for any type that is not
			// in SimpleRewardTypes.
			get { return _isFullScreenClaim ?? CheckIsSimpleClaim(); }
			set { _isFullScreenClaim = value; }
		}

		public RewardVO()
		{
		}

		public RewardVO(RewardVO reward)
		{
			// Shares the GearVO and ChampionVO references with the source and leaves the
			// full-screen override unset.
			Id = reward.Id;
			Type = reward.Type;
			Amount = reward.Amount;
			GearVO = reward.GearVO;
			ChampionVO = reward.ChampionVO;
			IconPath = reward.IconPath;
		}

		public RewardVO(LevelRewardData rawData, InventoryBridge inventoryBridge, bool isBonusAllowed = false)
		{
			if (rawData == null)
			{
				return;
			}
			Id = rawData.Id;
			// A null Id keeps the raw amount. Otherwise the amount comes from GetAmount, so
			// inventoryBridge must be non-null.
			Amount = (Id == null) ? rawData.Amount : rawData.GetAmount(inventoryBridge.Profile, isBonusAllowed);
			if (Id != null)
			{
				// "boost" is tested first, so "xp_boost" becomes XpBoost, not PlayerXP. A boost id
				// also containing "soft" becomes GoldBoost.
				if (Id.ToLower().Contains("boost"))
				{
					if (Id.ToLower().Contains("soft"))
					{
						Type = RewardType.GoldBoost;
						IconPath = UserInterface.Assets._loaded.icon_doubleGold;
					}
					else
					{
						Type = RewardType.XpBoost;
						IconPath = UserInterface.Assets._loaded.icon_doubleXP;
					}
					IconPath = IconPath.Replace("_loaded/", "");
				}
				else if (Id.ToLower().Contains("xp"))
				{
					Type = RewardType.PlayerXP;
				}
				else if (Id.ToLower().Contains("energy"))
				{
					Type = RewardType.Energy;
				}
			}
			// Class names are compared exactly, so a subclass with another name keeps the type
			// guessed from the id text. The energy icon keeps its "_loaded/" prefix, while the XP
			// and boost icons have it stripped.
			switch (rawData.GetType().Name)
			{
				case "EnergyReward":
				{
					Type = RewardType.Energy;
					IconPath = "_loaded/" + CurrencyData.GetCurrencyIconPath(Id);
					break;
				}
				case "CurrencyReward":
				{
					switch (Id)
					{
						case "Soft":
							Type = RewardType.Soft;
							break;
						case "Hard":
							Type = RewardType.Hard;
							break;
						case "SummoningStone":
							Type = RewardType.SummoningStone;
							break;
						case "RareStone":
							Type = RewardType.RareStone;
							break;
						case "LegendaryStone":
							Type = RewardType.LegendaryStone;
							break;
						case "FireStone":
							Type = RewardType.FireStone;
							break;
						case "WaterStone":
							Type = RewardType.WaterStone;
							break;
						case "NatureStone":
							Type = RewardType.NatureStone;
							break;
						case "LightDarkStone":
							Type = RewardType.LightDarkStone;
							break;
						case "Pvp":
							Type = RewardType.PvpCurrency;
							break;
						case "HealthPotion":
							Type = RewardType.HealthPotion;
							break;
						case "GuildCurrency":
							Type = RewardType.GuildCurrency;
							break;
						// An unlisted id keeps the type guessed from the text unless it contains
						// "Shard" (checked first) or "Essence". A null Id reaches this branch and
						// throws, so currency rewards need an id.
						default:
							if (Id.Contains("Shard"))
							{
								Type = RewardType.Shard;
							}
							else if (Id.Contains("Essence"))
							{
								Type = RewardType.Essence;
							}
							break;
					}
					IconPath = CurrencyData.GetCurrencyIconPath(Id);
					break;
				}
				case "ExpReward":
				{
					Type = RewardType.PlayerXP;
					IconPath = UserInterface.Assets._loaded.icon_xp.Replace("_loaded/", "");
					break;
				}
				case "HeroReward":
				{
					HeroReward heroReward = rawData as HeroReward;
					ChampionVO = inventoryBridge.GetPreviewChampion(Id);
					// The preview champion takes the reward's star and level. MaxLevel is then
					// recomputed because it depends on Star.
					ChampionVO.Star = heroReward.Star;
					ChampionVO.Level = heroReward.Level;
					ChampionVO.MaxLevel = StatsComponent.GetMaxLevelForStar(ChampionVO.Star);
					Type = RewardType.Champion;
					break;
				}
				case "RolledGearReward":
				{
					var rolledGear = rawData as RolledGearReward;
					GearVO = new GearVO(rolledGear.gearInstance);
					Type = RewardType.Gear;
					break;
				}
				case "ShardReward":
				{
					Type = RewardType.ChampionShards;
					break;
				}
				case "GearReward":
				{
					GearReward gearReward = rawData as GearReward;
					// Gear with fixed sub-stats is previewed from the whole reward. Otherwise the
					// preview is built from set, main stat, slot, star and rarity.
					if (gearReward.GenerateFixedSubStats)
					{
						GearVO = inventoryBridge.GetPreviewGear(gearReward);
					}
					else
					{
						GearVO = inventoryBridge.GetPreviewGear(gearReward.GearSet, gearReward.MainStatsType, gearReward.SlotIndex, rawData.Star, gearReward.Rarity);
					}
					Type = RewardType.Gear;
					break;
				}
			}
		}

		private bool CheckIsSimpleClaim()
		{
			return !SimpleRewardTypes.Contains(Type);
		}
	}
}
