/*
 * Holds one quest or achievement for the journal. The data constructor copies ids, counts and
 * claimed state from an AchievementData, matches its MenuRedirection text to a QuestType, and
 * wraps each raw reward in a RewardVO. Priority ranks the item for sorting.
 */
using System;
using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using Game;

namespace UserInterface.Bridges.Quest.VO
{
	public class QuestVO : VariableObject
	{
		public Game.AchievementData RawData
		{
			get{ return _rawData;}
			set{ _rawData = value;}
		}
		private Game.AchievementData _rawData = null;
		public List<RewardVO> Rewards { get; set; } = new List<RewardVO>();

		public QuestVO()
		{

		}

		public QuestVO(Game.AchievementData rawData, InventoryBridge inventoryBridge)
		{
			// Kept so QuestBridge.MissionRedirection can build a ChallengeItemVO from it.
			this._rawData = rawData;

			Id = rawData.Id;
			CurrentCount = rawData.progression;
			GoalCount = rawData.RequiredAmount;
			TitleStrId = rawData.StringIdTitle;
			DescriptionStrId = rawData.StringIdDesc;
			IsClaimed = rawData.state == AchievementState.State.CLAIMED;

			// Compares the names of QuestType values 0 through 19 with MenuRedirection; if none
			// matches, Type keeps its default value 0.
			for(int i = 0; i < 20; i++)
			{
				QuestType type = (QuestType)i;
				if (type.ToString() == rawData.MenuRedirection)
				{
					Type = type;
					break;
				}
			}
			// A null reward list leaves Rewards empty rather than null.
			if(rawData.Rewards != null)
            {
				rawData.Rewards.ForEach((x) =>
				{
					Rewards.Add(new RewardVO(x, inventoryBridge));
				});
			}
		}

		public string Id
		{
			get;
			set;
		}

		public QuestType Type
		{
			get;
			set;
		}

		public bool IsTheDailyCompleteAll
		{
			get;
			set;
		}

		public bool IsCompleted
		{
			get;
			set;
		}

		public bool IsClaimed
		{
			get;
			set;
		}

		public uint CurrentCount
		{
			get;
			set;
		}

		public uint GoalCount
		{
			get;
			set;
		}


		public string TitleStrId
		{
			get;
			set;
		}

		public string DescriptionStrId
		{
			get;
			set;
		}

		public AchievementType AchievementType
		{
			get;
			set;
		}

        /// <summary>
        /// Ranks items for ascending sort: completed but unclaimed 1, started 2, not started 3,
        /// claimed 4. For example, CurrentCount 5 on an uncompleted quest gives 2; the setter
        /// discards its value.
        /// </summary>
        public int Priority
        {
            get
            {

                if (this.IsCompleted && !this.IsClaimed)
                {
                    return 1;
                }

                if (this.IsCompleted && this.IsClaimed)
                {
                    return 4;
                }

                if(this.CurrentCount > 0)
                {
                    return 2;
                }

                return 3;

            }
			set{
			}
        }

		/// <summary>
		/// True as soon as any reward needs a full-screen claim; no rewards gives false.
		/// </summary>
		public bool CheckIfFullscreenClaim()
		{
			foreach (var r in this.Rewards)
			{
				if (r.IsFullScreenClaim)
				{
					return true;
				}
			}
			return false;
		}
	} //class
}
