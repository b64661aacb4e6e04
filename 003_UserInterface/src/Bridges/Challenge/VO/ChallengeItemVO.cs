/*
 * Turns one achievement record into a challenge list item. It copies the ids, progress counts,
 * string ids, icon override and the record itself, turns the menu redirection string into a
 * ChallengeType, and wraps the rewards with duplicate champions merged. Neither constructor sets
 * IsCompleted, IsClaimed, IsSpecial, IsReady, IsInProgress, ChapterId or Index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Bridges.PlayerProfile;

namespace UserInterface.Bridges.Challenge.VO
{
    public class ChallengeItemVO : VariableObject
    {
        public string Id { get; set; }
        public int ChapterId { get; set; }
        public int Index { get; set; }
        public ChallengeType Type { get; set; }
        public bool IsCompleted { get; set; }
        public bool IsClaimed { get; set; }
        public bool IsSpecial { get; set; }
        public bool IsReady { get; set; }
        public bool IsNew { get; set; }
        public bool IsInProgress { get; set; }
        public uint CurrentCount { get; set; }
        public uint GoalCount { get; set; }

        public string TitleStrId { get; set; }
        public string RepresentIcon { get; set; }
        public int RepresentRewardAmount { get; set; }

        public List<Bridges.PlayerProfile.VO.RewardVO> Rewards { get; set; } = new List<Bridges.PlayerProfile.VO.RewardVO>();
        public string DescriptionStrId { get; set; }

        public Game.AchievementData RawData { get; set; }

        public ChallengeItemVO() {}

        public ChallengeItemVO(Game.AchievementData rawData, InventoryBridge inventoryBridge) {

            Id                      = rawData.Id;
            GoalCount               = rawData.RequiredAmount;
            CurrentCount            = rawData.progression;
            TitleStrId              = rawData.StringIdTitle;
            DescriptionStrId        = rawData.StringIdDesc;
            RepresentIcon           = rawData.OverrideIcon;
            IsNew                   = rawData.IsNew;
            RepresentRewardAmount   = rawData.OverrideCount;
            RawData                 = rawData;

            // A redirection string that fails to parse becomes ChallengeType.None, and so does
            // ArenaEvents.
            Type = Enum.TryParse(rawData.MenuRedirection, out ChallengeType tempChallengeType) ? tempChallengeType : ChallengeType.None;
            if (Type == ChallengeType.ArenaEvents) Type = ChallengeType.None;

            foreach ( Game.LevelRewardData r in rawData.Rewards ) {
                PlayerProfile.VO.RewardVO rewardVO = new PlayerProfile.VO.RewardVO(r, inventoryBridge);

                // For champion rewards the source amount is dropped and each copy counts as one. A
                // repeat of the same HeroID replaces the earlier entry with one counting one more,
                // so three copies end as a single reward of amount 3, moved to the end of the list
                // built so far. Other reward types are kept even when they repeat.
                if ( rewardVO.Type == PlayerProfile.VO.RewardType.Champion ) {
                    rewardVO.Amount = 1; //set to 1 initially, to combine similar champions later 
                    PlayerProfile.VO.RewardVO existing = Rewards.Find(x => x.ChampionVO != null && x.ChampionVO != null && x.ChampionVO.HeroID == rewardVO.ChampionVO.HeroID);
                    if ( existing != null ) {
                        Rewards.Remove(existing);
                        rewardVO.Amount = existing.Amount + 1; //increment to combine same champions
                    }
                }

                Rewards.Add(rewardVO);
            }
        }

        /// <summary>
        /// True unless there is exactly one reward: zero or several rewards always claim full
        /// screen, and a single reward follows its own IsFullScreenClaim flag.
        /// </summary>
        public bool CheckIfFullscreenClaim() {
            return Rewards.Count != 1 || Rewards.ElementAtOrDefault(0).IsFullScreenClaim == true;
        }

    }
}
