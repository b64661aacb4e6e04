/*
 * Builds the quest journal's view data from the global AchievementComponent. InitRawData stores a
 * callback and subscribes to the component's initialized event; the handler unsubscribes, parses
 * the active daily and achievement lists into two QuestVO categories (dailies at index 0,
 * achievements at 1), then runs the callback. Index-based getters sort a category by
 * QuestVO.Priority on every call, so item indexes refer to that sorted order. Other methods claim
 * rewards through Profile, redirect to missions via ChallengeBridge, and play reward animations
 * that send tutorial view enter and exit events.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Quest.VO;
using UserInterface.Bridges.Challenge.VO;
using UserInterface.Bridges.Challenge;

using UserInterface.Menus.ActivityJournal.Controls;
using UserInterface.Managers;
using UserInterface.Controls.Rewards;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Animation;
using UserInterface.Bridges.Tutorial;
namespace UserInterface.Bridges.Quest
{
	public class QuestBridge : Bridge
	{
		public delegate void QuestEventHandler(object sender, QuestEventArgs args);

        private AchievementComponent _questComponent;
        /// <summary>
        /// Null until Parse first runs; index 0 holds the dailies without the complete-all item,
        /// index 1 the achievements that are not yet claimed.
        /// </summary>
        private List<List<QuestVO>> questItems { get; set; }
        private List<AchievementData> rawDailyDataList { get; set; }
		private List<AchievementData> rawAchievementDataList { get; set; }
		public bool IsInit{ get{ return _questComponent.IsInit; }}
        /// <summary>
        /// Run once after initialization, then cleared.
        /// </summary>
        private Action rawDatInitCallback;

        /// <summary>
        /// Icon groups checked in this order by GetAchievementIcon; a type found in none of them
        /// gets the champion icon.
        /// </summary>
        private QuestType[] BossTypes = new QuestType[]{QuestType.Boss};
		private QuestType[] ChampionTypes = new QuestType[]{QuestType.Summon, QuestType.PowerUp, QuestType.Evolve, QuestType.Awaken};
		private QuestType[] EnergyTypes = new QuestType[]{QuestType.Tower, QuestType.WorldMap};
		private QuestType[] GearTypes = new QuestType[]{QuestType.Gear, QuestType.PowerUpGear};
		private QuestType[] PvpTypes = new QuestType[]{QuestType.Arena, QuestType.Rivals, QuestType.Moba};

		public event QuestEventHandler OnQuestEvent;

        /// <summary>
        /// The first daily of the raw list, kept apart from the daily category.
        /// </summary>
        private QuestVO _theCompleteAllItem;


		public QuestBridge(RootManager root) : base(root)
        {
            _questComponent = Stage.World.GetGlobalComponent<AchievementComponent>();
        }

		public override void Destroy()
		{
			base.Destroy();
            if (_questComponent != null)
            {
                // The component is global and outlives the bridge, so the handler is removed
                // before the reference is dropped.
                _questComponent.AchievementInitializedEvent -= ProfileInitializedHandler;
            }
            _questComponent = null;
		}

		private void ProfileInitializedHandler(object sender, AchievementComponent.AchivementEventArgs e)
		{
            // Unsubscribing first makes the handler one-shot, so a later initialized event neither
            // reparses nor reruns a callback.
            _questComponent.AchievementInitializedEvent -= ProfileInitializedHandler;
            ParseRawData();

            rawDatInitCallback?.Invoke();
            rawDatInitCallback = null;
        }

        /// <summary>
        /// Rebuilds questItems and the complete-all item from scratch, so it can also be called
        /// directly to refresh after the component has initialized.
        /// </summary>
        public void ParseRawData()
        {
            rawDailyDataList = _questComponent.GetActiveDailyList();
            rawAchievementDataList = _questComponent.GetActiveAchievementList(true);

            Parse();

            //first time you install the game, unlock all possible google achievements (if the player situation fills the requirements off course)
            if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.Android)
            {
                _questComponent?.TryUnlockGoogleAchievement();
            }
        }

		/// <summary>
		/// A second call before initialization replaces the stored callback, so only the latest
		/// callback runs.
		/// </summary>
		public void InitRawData(Action callback)
        {
            rawDatInitCallback = callback;
            _questComponent.AchievementInitializedEvent += ProfileInitializedHandler;
        }

		public void DispatchEvent(object sender, QuestEventType type)
		{
			if(OnQuestEvent != null)
			{
				OnQuestEvent(sender, new QuestEventArgs(type));
			}
		}

		public int GetCategoryCount()
		{
			return questItems.Count;
		}

		/// <summary>
		/// Maps a journal tab to its localization id; any tab other than these four gives an empty
		/// string.
		/// </summary>
		public string GetCategoryLabelId(JournalTab category)
		{
			switch(category){
			case JournalTab.Missions:
				return "menu.missions_title";
			case JournalTab.Dailies:
				return "menu.quests_title_daily";
			case JournalTab.Achievements:
				return "menu.quests_title_achievement";	
			case JournalTab.Guide:
				return "menu.journal_title_guide";
			default:
				return "";
			}		
		}	

		/// <summary>
		/// Returns the same ids as GetCategoryLabelId for every tab.
		/// </summary>
		public string GetCategoryTitleStrId(JournalTab category)
		{
			switch(category){
			case JournalTab.Missions:
				return "menu.missions_title";
			case JournalTab.Dailies:
				return "menu.quests_title_daily";
			case JournalTab.Achievements:
				return "menu.quests_title_achievement";	
			case JournalTab.Guide:
				return "menu.journal_title_guide";
			default:
				return "";
			}		
		}	

		public string GetAchievementIcon(QuestType type)
		{
			// The result is the asset name prefixed with a relative "../" path.
			var iconPath = "../";
			if(BossTypes.Contains(type))
			{
				iconPath += Assets.menuAchievements.achievement_icon_boss;
			}
			else if(ChampionTypes.Contains(type))
			{
				iconPath += Assets.menuAchievements.achievement_icon_champion;
			}
			else if(EnergyTypes.Contains(type))
			{
				iconPath += Assets.menuAchievements.achievement_icon_energy;
			}
			else if(GearTypes.Contains(type))
			{
				iconPath += Assets.menuAchievements.achievement_icon_gear;
			}
			else if(PvpTypes.Contains(type))
			{
				iconPath += Assets.menuAchievements.achievement_icon_pvp;
			}
			else
			{
				iconPath += Assets.menuAchievements.achievement_icon_champion;
			}
			return iconPath;
		}

        /// <summary>
        /// True if any quest in either category is completed but unclaimed, false before the first
        /// parse. The complete-all item is not in questItems and is not checked here.
        /// </summary>
        public bool CheckUnclaimedQuest()
        {
			bool ret = false;
            if (this.questItems != null)
            {
                this.questItems.ForEach((x) =>
                {
                    x.ForEach((y) =>
                    {
                        if (y.IsCompleted && !y.IsClaimed)
                        {
							ret = true;
                        }
                    });
                });
            }
			return ret;
        }
		/// <summary>
		/// Same check for one category (0 dailies, 1 achievements); the index is not range-checked.
		/// </summary>
		public bool CheckUnclaimedQuest(int categoryIndex)
		{
			bool ret = false;
			if (this.questItems != null)
			{
				this.questItems[categoryIndex].ForEach((y) =>
				{
					if (y.IsCompleted && !y.IsClaimed)
					{
						ret = true;
					}
				});
			}
			return ret;
		}

		public int GetQuestCount(int categoryIndex)
		{
			return questItems[categoryIndex].Count;
		}

		public QuestVO GetItem(int categoryIndex, int itemIndex)
		{
			// Sorting happens on every call, so itemIndex counts in Priority order: claimable 1,
			// started 2, not started 3, claimed 4. LINQ orderby is stable, so equal priorities
			// keep parse order.
			return (from item in questItems[categoryIndex] orderby item.Priority select item).ToList<QuestVO>()[itemIndex];
		}

		public int GetItemIndex(AchievementType type,string id)
		{
			//daily 0 quest 1
			int typeId = (int)type == (int)AchievementType.DAILY ? 0 : 1;
			return (from item in questItems[typeId] orderby item.Priority select item).ToList<QuestVO>().FindIndex(item => item.Id == id);
		}

		public void ClaimReward(QuestVO itemVo, Action<UserInterfaceRequestResponse> callback = null)
		{            
			Profile.ClaimAchievement(itemVo.AchievementType, itemVo.Id, callback);
        }

        public QuestVO GetTheCompleteAllItem()
        {
            return _theCompleteAllItem;
        }

        public void MissionRedirection(QuestVO itemVO, bool popsCurrentMenu = true)
        {
            if (itemVO == null)
            {
                return;
            }
            // Wraps the raw achievement data as a challenge item so ChallengeBridge's mission
            // redirection can be reused.
            ChallengeItemVO itemChallengeVO = new ChallengeItemVO(itemVO.RawData, Root.GetBridge<InventoryBridge>());
            Root.GetBridge<ChallengeBridge>().MissionRedirection(itemChallengeVO, popsCurrentMenu);
        }

		public void PlayRewardAnimation(RewardVO rewardVO, Rectangle Position)
		{
			// The level-up check runs first, so its event goes out before the reward animation
			// starts.
			CheckLevelUp();

			SimpleReward RewardControl = new SimpleReward(rewardVO);
			RewardControl.X = Position.X;
			RewardControl.Y = Position.Y;
			// Only the rectangle's X and Y are used to place the control on the navigation layer.
			Root.LayerNavigation.AddChild(RewardControl);

			RewardControl.PlayAnimation();

			// Sent event so tutorials can correctly chain elements
			Root.GetBridge<TutorialBridge>().DispatchEnterView("menu_victory_rewardPopup");

			// Exit tutorial view id after a while
			Tween.DelayedCall(1500f, RewardAnimationComplete);
		}

		void RewardAnimationComplete(System.Object param)
		{
			// Remove tutorial view id
			Root?.GetBridge<TutorialBridge>()?.DispatchExitView("menu_victory_rewardPopup");
		}

		public void CheckLevelUp()
		{
			// See if there was a PLayer LevelUp and show the popup
			PlayerProfileBridge profileBridge = Root.GetBridge<PlayerProfileBridge>();
			// Non-null level-up data only raises ShowPlayerLevelUp; showing the popup is left to
			// OnQuestEvent listeners.
			if (profileBridge.PlayerLevelUpData != null)
			{
				DispatchEvent(this, QuestEventType.ShowPlayerLevelUp);
			}
		}

		private void Parse()
        {
			//questItems
			//║- Dailyquests = daily
			//║-[Dailyquest, Dailyquest, ...]
			//║- Achievements= quest
			//║-[Achievement, Achievement, ...]
			questItems = new List<List<QuestVO>>();


            //Dailies
			List<QuestVO> dailyQuestList = new List<QuestVO>();
            questItems.Add(dailyQuestList);

            // Reset so the first daily of this parse becomes the complete-all item.
            _theCompleteAllItem = null;


            InventoryBridge inventoryBridge = Root.GetBridge<InventoryBridge>();
            foreach (var item in this.rawDailyDataList)
            {
                var questVO = new QuestVO(item, inventoryBridge);
				questVO.AchievementType = AchievementType.DAILY;
				// CLAIMED sets both flags, while ACTIVE or any other state leaves both false; the
				// QuestVO constructor has already set IsClaimed from the same state.
				switch (item.state)
				{
					case AchievementState.State.COMPLETED:
						questVO.IsCompleted = true;
						break;
					case AchievementState.State.CLAIMED:
						questVO.IsCompleted = true;
						questVO.IsClaimed = true;
						break;
					case AchievementState.State.ACTIVE:
					default:
						break;
				}

                // With raw dailies A, B and C, A becomes the complete-all item and the category
                // holds B and C; an empty raw list leaves the item null.
                if(this._theCompleteAllItem == null)
                {
                    questVO.IsTheDailyCompleteAll = true;
                    this._theCompleteAllItem = questVO;
                    continue;
                }

				dailyQuestList.Add(questVO);
            }

            //Achievement
			List<QuestVO> questList = new List<QuestVO>();
			questItems.Add(questList);

			foreach (var item in this.rawAchievementDataList)
			{
				var questVO = new QuestVO(item, inventoryBridge);
				questVO.AchievementType = AchievementType.ACHIEVEMENT;
				switch (item.state)
				{
					case AchievementState.State.COMPLETED:
						questVO.IsCompleted = true;
						break;
					case AchievementState.State.CLAIMED:
						questVO.IsCompleted = true;
						questVO.IsClaimed = true;
						break;
					case AchievementState.State.ACTIVE:
					default:
						break;
				}
				// Do not add claimed Achievements
				if (questVO.IsClaimed == false || questVO.IsCompleted == false)
				{
					questList.Add(questVO);
				}
			}
        }

        public void DebugClaimAllRequest(AchievementType type)
        {
            PlayerProfileComponent.DebugClaimAllAchievement(type);                
        }

        /// <summary>
        /// Debug helpers build placeholder VOs with fixed ids and no raw data.
        /// </summary>
        private QuestVO DebugCreateQuestVO(string desc, QuestType type, int cur, int goal)
        {
            return new QuestVO()
            {
                Id = "Quest", Type = type, DescriptionStrId = desc,
                IsTheDailyCompleteAll = false, 
                CurrentCount = (uint)cur,
                GoalCount = (uint)goal,

            };
        }

        private QuestRewardVO DebugCreateRewardVO(QuestRewardType type, int amount)
        {
            return new QuestRewardVO()
            {
                Id = "Reward",
                Type = type,
                Amount = amount,
            };
        }
    }
}
