/*
 * Turns the achievement component's active challenge list into chapters of view objects for the
 * challenge screens, answers queries about them, and sends the player to the screen where a
 * challenge can be worked on. A caller first calls InitRawData to register a one-shot callback for
 * the component's initialized event, then ParseRawData, which fetches the list and rebuilds the
 * chapter lists through Parse. Every query, claim and redirection method reads challengeItems or
 * rawDataList, so each needs a prior ParseRawData. MissionRedirection pops menus, pushes the
 * destination menus and starts a chain of redirection hints chosen by challenge type, handing
 * mission matchers to RedirectToLevel. GetMissionRedirection instead maps a challenge to a
 * destination string and pushes nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;

namespace UserInterface.Bridges.Challenge
{

    /// <summary>
    /// Holds the parsed chapters and the raw achievement list between calls; both are replaced
    /// together on each ParseRawData, so view objects handed out earlier stay detached from later
    /// parses.
    /// </summary>
    public class ChallengeBridge : Bridge
    {
        /// <summary>
        /// Chapter size used by Parse: 17 challenges give chapters of 8, 8 and 1, while exactly 16
        /// give two full chapters and no empty third one.
        /// </summary>
        private const int NUM_PER_CHAPTER = 8;
        /// <summary>
        /// Taken once in the constructor and used for IsInit, the initialized event, the active
        /// challenge list and the debug reset; Destroy sets it to null.
        /// </summary>
        AchievementComponent _achievementCmp;
        /// <summary>
        /// Null until the first ParseRawData; the outer index is the chapter and the inner index is
        /// the item, matching the ChapterId and Index that Parse writes into each view object.
        /// </summary>
        private List<List<VO.ChallengeItemVO>> challengeItems { get; set; }
        /// <summary>
        /// The list returned by GetActiveChallengeList, kept so SetIsNew can update the raw entry
        /// and GetMissionRedirection can find a challenge by Id.
        /// </summary>
        private List<AchievementData> rawDataList { get; set; }
        // Its callback removes itself after execution. 
        private Action rawDataInitCallback;
        /// <summary>
        /// Reads straight through _achievementCmp, so it needs the component reference that Destroy
        /// clears.
        /// </summary>
        public bool IsInit { get { return _achievementCmp.IsInit; } }

        /// <summary>
        /// Only looks up the global achievement component; no event subscription or parsing happens
        /// until InitRawData and ParseRawData are called.
        /// </summary>
        public ChallengeBridge(Managers.RootManager root) : base(root)
        {
            _achievementCmp = Stage.World.GetGlobalComponent<AchievementComponent>();
        }

        /// <summary>
        /// Removes the initialized handler before dropping the component, so a later event raise
        /// cannot call back into a destroyed bridge; removing a handler that was never added does
        /// nothing in C#.
        /// </summary>
        public override void Destroy()
        {
            // Null check.
            if (_achievementCmp != null)
            {
                _achievementCmp.AchievementInitializedEvent -= ProfileInitializedHandler;
            }
            _achievementCmp = null;
            base.Destroy();
        }

        /// <summary>
        /// One-shot handler: it unsubscribes itself before running the stored callback, so a second
        /// raise of the event finds nothing to call.
        /// </summary>
        private void ProfileInitializedHandler(object sender, AchievementComponent.AchivementEventArgs e)
        {
            if (_achievementCmp != null)
            {
                _achievementCmp.AchievementInitializedEvent -= ProfileInitializedHandler;
            }
            if (rawDataInitCallback != null)
                rawDataInitCallback();
            // Dropping the reference after the call keeps the same callback from running again on
            // any later path through this handler.
            rawDataInitCallback = null;
        }

        /// <summary>
        /// Replaces rawDataList with the component's current list and rebuilds every chapter, so
        /// flags set on previously returned view objects are not carried over.
        /// </summary>
        public void ParseRawData()
        {
            rawDataList = _achievementCmp.GetActiveChallengeList();
            Parse();
        }
        /// <summary>
        /// Stores a single callback, so a second call before the event overwrites the first
        /// callback and only the latest one runs. It only waits for the event and does not check
        /// IsInit itself.
        /// </summary>
        public void InitRawData(Action callback)
        {
            rawDataInitCallback = callback;
            _achievementCmp.AchievementInitializedEvent += ProfileInitializedHandler;
        }
        #region Public API
        /// <summary>
        /// After any parse this is at least 1, because Parse always creates the first chapter, even
        /// for an empty challenge list.
        /// </summary>
        public int GetChapterCount()
        {
            return challengeItems.Count;
        }
        /// <summary>
        /// Turns the zero-based chapter index into a one-based number, so index 2 yields the label
        /// with number 3. The text comes from a literal format string.
        /// </summary>
        public string GetChapterLabel(int index)
        {
            //Chaper 1, Chaper 2, etc
            return string.Format("Chaper {0}", index + 1);
        }
        /// <summary>
        /// Uses the List indexer, so a chapter index outside 0..GetChapterCount()-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public int GetChallengeCount(int chapterIndex)
        {
            return challengeItems[chapterIndex].Count;
        }
        /// <summary>
        /// Both indexes go through List indexers and throw on out-of-range values; no bounds check
        /// is done here.
        /// </summary>
        public VO.ChallengeItemVO GetItem(int chapterIndex, int itemIndex)
        {
            return challengeItems[chapterIndex][itemIndex];
        }
        /// <summary>
        /// Flattens the chapters in order and returns the first item with a matching Id, or null
        /// when none matches; with duplicate Ids the earliest chapter and position wins.
        /// </summary>
        public VO.ChallengeItemVO GetItem(string id)
        {
            return challengeItems.SelectMany(list => list, (list, item) => new { list, item })
                .Where(a => a.item.Id == id).Select(a => a.item)
                .FirstOrDefault();
        }

        /// <summary>
        /// Returns the first chapter holding an item that is claimable (completed but not claimed),
        /// in progress, or marked ready. When no item qualifies, the last chapter index is
        /// returned. Example: chapter 0 fully claimed and chapter 1 holding the ready item gives 1.
        /// </summary>
        public int GetCurrentChapterIndex()
        {
            int chapterIndex = challengeItems.Count - 1;
            if (challengeItems != null)
                for (int u = 0; u < challengeItems.Count; u++)
                {
                    var chapter = challengeItems[u];
                    for (int v = 0; v < chapter.Count; v++)
                    {
                        var curItem = chapter[v];
                        // Ready is set by Parse on only the first Ready entry, whereas
                        // IsInProgress comes from the view object, so either may decide the
                        // chapter.
                        if ((curItem.IsCompleted && !curItem.IsClaimed) || curItem.IsInProgress || curItem.IsReady)
                        {
                            chapterIndex = u;
                            return chapterIndex;
                        }
                    }
                }
            return chapterIndex;
        }

        /// <summary>
        /// Unlike the chapter search, this visits every item without stopping, so it returns the
        /// last ready or in-progress item in chapter order, or null when there is none or nothing
        /// is parsed.
        /// </summary>
        public VO.ChallengeItemVO GetCurrentChallenge()
        {
            VO.ChallengeItemVO ret = null;
            if (challengeItems != null)
                challengeItems.ForEach(x => {
                    x.ForEach(y =>
                    {
                        if (y.IsReady || y.IsInProgress)
                            ret = y;
                    });
                });
            return ret;
        }
        /// <summary>
        /// Keeps the raw entry and the view object in step; the raw entry is found by Id, and if
        /// none matches only the view object changes. It reads rawDataList, so a parse must have
        /// happened.
        /// </summary>
        public void SetIsNew(VO.ChallengeItemVO source, bool isNew = false)
        {
            var data = rawDataList.FirstOrDefault(x => x.Id == source.Id);
            if (data != null)
                data.IsNew = isNew;
            source.IsNew = isNew;
        }


        /// <summary>
        /// Resolves the item by position and claims it without a completion callback.
        /// </summary>
        public void ClaimReward(int chapterIndex, int itemIndex)
        {
            VO.ChallengeItemVO itemVo = GetItem(chapterIndex, itemIndex);
            ClaimReward(itemVo);
        }
        /// <summary>
        /// Only forwards the claim to the profile as a Challenge achievement; the local IsClaimed
        /// flag stays as it is until the next ParseRawData rebuilds the view objects.
        /// </summary>
        public void ClaimReward(VO.ChallengeItemVO itemVo, Action<Game.UserInterfaceRequestResponse > callback = null)
        {
            Profile.ClaimAchievement(AchievementType.Challenge, itemVo.Id, callback);
        }

        /// <summary>
        /// True when any parsed item is completed but not yet claimed; returns false when nothing
        /// has been parsed.
        /// </summary>
        public bool CheckUnclaimedChallenge()
        {
            bool ret = false;
            if (challengeItems != null)
                challengeItems.ForEach(x => {
                    x.ForEach(y =>
                    {
                        if (y.IsCompleted && !y.IsClaimed)
                            ret = true;
                    });
                });
            return ret;
        }

        /// <summary>
        /// Returns the first claimable item in chapter order, or null. It iterates challengeItems
        /// directly, so it needs a prior ParseRawData.
        /// </summary>
        public VO.ChallengeItemVO GetUnclaimedChallenge()
        {
            foreach (var chapter in challengeItems)
                foreach (var item in chapter)
                    if (item.IsCompleted && !item.IsClaimed)
                        return item;
            return null;
        }


        #region redirection
        /// <summary>
        /// Sends the player toward the place where the challenge can progress. In order, it clears
        /// the new flag, optionally pops menus, returns if no data is available, and then either
        /// handles mission matchers through RedirectToLevel or switches on the challenge type. Each
        /// case pushes the destination menu first, and several then query that menu through
        /// GetMenuByType, which depends on the push having already happened.
        /// </summary>
        public void MissionRedirection(VO.ChallengeItemVO itemVO, bool popsCurrentMenu = true)
        {
            // Runs before any early return, so the new flag is cleared even when no redirection
            // follows.
            SetIsNew(itemVO, false);
            // Pops every menu above the root class, so the pushes below start from the root
            // screen.
            if (popsCurrentMenu)
                Root.MenuStack.PopAllAbove(Root.RootClass);
            // Nothing parsed yet: the menus may already have been popped, but no destination is
            // opened.
            if (rawDataList == null)
            {
                return;
            }

            // Uses the view object's own RawData rather than looking the Id up in rawDataList, as
            // GetMissionRedirection does.
            var rawData = itemVO.RawData;

            if (rawData == null)
            {
                return;
            }

            var RedirectionHintManager = Root.GetControl<Managers.RedirectionHintManager>();
            var InventoryBridge = Root.GetBridge<PlayerProfile.InventoryBridge>();
            var GameplayBrige = Root.GetBridge<Gameplay.GameplayBridge>();

            // Mission and mission-attempt matchers are checked before the type switch.
            // Advertisement challenges only open the adventure menu, and all others go to the
            // specific level.
            if (rawData.Matcher is MissionAchievement || rawData.Matcher is MissionAttemptAchievement)
            {
                if(itemVO.Type == VO.ChallengeType.Advertisement)
                {
                    Root.MenuStack.Push(typeof(Menus.SOLO.SoloModes));
                    Root.MenuStack.Push(typeof(Menus.SOLO.Adventure.Adventure));
                    return;
                }

                RedirectToLevel(rawData);
                return;
            }

            // Challenge types with no case here leave only the pops done above.
            switch (itemVO.Type)
            {
                // Opens mode selection, then hints the arena button and the arena tab at list
                // index 1.
                case VO.ChallengeType.Arena:
                    {
                        Root.MenuStack.Push(typeof(Menus.MOBA.MobaModeSelection));
                        var arenaButton = new Managers.RedirectionHint("mobamodes_btn_arena", "ClickTarget");
                        var arenaList = new Managers.RedirectionHint("arena_list_tabs", null, null, 1);
                        RedirectionHintManager.BeginRedirection(arenaButton, arenaList);
                        break;
                    }
                case VO.ChallengeType.WorldMap:
                    {
                        // The Normal difficulty is written to the temporary cache before the
                        // Adventure menu is pushed.
                        Stage.World.TemporaryCache.SetData("UI_PrevScenarioDifficulty", Difficulty.Normal);
                        Root.MenuStack.Push(typeof(Menus.SOLO.SoloModes));
                        Root.MenuStack.Push(typeof(Menus.SOLO.Adventure.Adventure));

                        // Hints are started only when the Adventure menu has a current scenario
                        // map. The mission index is the latest repeatable Normal mission of the
                        // current adventure scenario.
                        if (Root.MenuStack.GetMenuByType<Menus.SOLO.Adventure.Adventure>().CurrentScenarioMap != null)
                        {
                            int currentMission = GameplayBrige.GetLatestRepeatableIndexFromScenario(GameplayBrige.GetCurrentScenarioId(LevelType.SP_ADVENTURE), Difficulty.Normal);
                            var scenarioList = new Managers.RedirectionHint("adventure_list_mission", "EnterView", "menu_adventure_pop_up", currentMission);
                            var battleBtn = new Managers.RedirectionHint("worldmap_btn_battle", "ClickTarget");
                            RedirectionHintManager.BeginRedirection(scenarioList, battleBtn);
                        }
                        break;
                    }

                //do not redirect to specific boss level
                case VO.ChallengeType.Boss:
                // Boss and Dungeon share this path: with the dungeon mode unlocked the dungeon
                // menu is opened directly, otherwise only the boss mode button on the solo screen
                // is hinted.
                case VO.ChallengeType.Dungeon:
                    Root.MenuStack.Push(typeof(Menus.SOLO.SoloModes));
                    if (GameplayBrige.IsModeUnlocked(LevelType.Dungeon))
                    {
                        Root.MenuStack.Push(typeof(Menus.BossDungeon.BossDungeon));
                    }
                    else
                    {
                        var bossModeBtn = new Managers.RedirectionHint("solomodes_btn_boss", "ClickAnywhere");
                        RedirectionHintManager.BeginRedirection(bossModeBtn);
                    }

                    break;
                
                // Same pattern as the dungeon case: open the tower menu if the mode is unlocked,
                // else hint the trial button.
                case VO.ChallengeType.Tower:
                    Root.MenuStack.Push(typeof(Menus.SOLO.SoloModes));
                    if (GameplayBrige.IsModeUnlocked(LevelType.Tower))
                    {
                        Root.MenuStack.Push(typeof(Menus.Tower.Tower));
                    }
                    else
                    {
                        var towerModeBtn = new Managers.RedirectionHint("solomodes_btn_trial", "ClickAnywhere");
                        RedirectionHintManager.BeginRedirection(towerModeBtn);
                    }

                    break;

                case VO.ChallengeType.PowerUp:
                    {
                        //powering up heroes, show list AND redirect to a champion
                        var invParam = new Menus.Inventory.ChampionInventoryParams
                        {
                            Tab = Menus.Inventory.InventoryTab.Stats
                        };
                        Root.MenuStack.Push(typeof(Menus.Inventory.ChampionInventory));

                        // The lookup returns null when the matcher names no champion traits, -1
                        // when traits were named but no owned champion matches, and otherwise the
                        // matching champion's UniqueID.
                        int? specifiedChampionID = GetChampionUniqueIDFromMatcher(rawData.Matcher);

                        var championModeBtn = new Managers.RedirectionHint("champion_btn_powerup", "ClickTarget");
                        var championList = new Managers.RedirectionHint("powerup_list_champions", null, null, 0);
                        var powerupBtn = new Managers.RedirectionHint("powerup_btn_powerup");

                        // A -1 result leaves the inventory menu open without any hints.
                        if (specifiedChampionID == -1)
                            return; //champ filter missed everything. do not redirect.

                        // The named champion is centered first and its sorted position becomes the
                        // first hint. The power-up list and button hints are added only when at
                        // least one champion can be used in combat.
                        if (specifiedChampionID != null)
                        {
                            Root.MenuStack.GetMenuByType<Menus.Inventory.ChampionInventory>().CenterOnChampion(specifiedChampionID.Value);
                            var specifiedChampion = new Managers.RedirectionHint("champion_list_champion", null, null, InventoryBridge.GetChampionSortedIndex(specifiedChampionID.Value));
                            if (InventoryBridge.GetChampionInventoryCount(new PlayerProfile.ChampionFilter(canBeUsedInCombat: true)) > 0)
                                RedirectionHintManager.BeginRedirection(specifiedChampion, championModeBtn, championList, powerupBtn);
                            else
                                RedirectionHintManager.BeginRedirection(specifiedChampion, championModeBtn);

                        }
                        else
                        {
                            // With no champion named, the chain starts at the power-up tab button,
                            // again shortening to that single hint when no combat-usable champion
                            // exists.
                            if (InventoryBridge.GetChampionInventoryCount(new PlayerProfile.ChampionFilter(canBeUsedInCombat: true)) > 0)
                                RedirectionHintManager.BeginRedirection(championModeBtn, championList, powerupBtn);
                            else
                                RedirectionHintManager.BeginRedirection(championModeBtn);
                        }
                    }
                    break;

                case VO.ChallengeType.Evolve:
                    {
                        var invParam = new Menus.Inventory.ChampionInventoryParams
                        {
                            Tab = Menus.Inventory.InventoryTab.Stats
                        };
                        Root.MenuStack.Push(typeof(Menus.Inventory.ChampionInventory));

                        // For a HeroAchievement with the Evolve action, this yields an evolvable
                        // champion, else the first champion of at most 4 stars, else null, and
                        // never -1.
                        int? specifiedChampionID = GetChampionUniqueIDFromMatcher(rawData.Matcher);

                        // if champion is specified, redirect to it. else to any champion with completed evolution
                        if (specifiedChampionID != null)
                        {
                            Root.MenuStack.GetMenuByType<Menus.Inventory.ChampionInventory>().CenterOnChampion(specifiedChampionID.Value);
                        }

                        // The only hint is the evolve button; the champion is picked by centering,
                        // not by a list hint.
                        var evolveBtn = new Managers.RedirectionHint("champion_btn_evolve");

                        RedirectionHintManager.BeginRedirection(evolveBtn);
                    }
                    break;

                case VO.ChallengeType.PowerUpGear:
                    {
                        // powering up gears. 
                        // if no champs have gear, two lists is displayed. should not normally happen.
                        // if gear == null || champUID == null, redirect to first champ and zeroth gear, to make them appear selected
                        
                        int? firstChampionWithGearID = InventoryBridge.GetFirstChampionIDWithGear();
                        // The first champion with gear is selected in the inventory bridge before
                        // the menu is pushed; -1 is stored when no champion has gear.
                        InventoryBridge.SelectedChampionID = firstChampionWithGearID ?? -1;
                        
                        var invParam = new Menus.Inventory.ChampionInventoryParams
                        {
                            Tab = Menus.Inventory.InventoryTab.Gear
                        };
                        Root.MenuStack.Push(typeof(Menus.Inventory.ChampionInventory), invParam);

                        // Slot 0 is the fallback used by the no-gear branch below.
                        int? firstEquippedSlot = 0;
                        if (firstChampionWithGearID != null)
                        {
                            int championSortedIndex = InventoryBridge.GetChampionSortedIndex(firstChampionWithGearID.Value);
                            var championList = new Managers.RedirectionHint("champion_list_champion", null, null, championSortedIndex);
                            var championModeBtn = new Managers.RedirectionHint("champion_btn_gear", "ClickTarget");
                            // The slot is read for the champion that the just-pushed inventory
                            // menu reports as selected, not directly from firstChampionWithGearID.
                            firstEquippedSlot = InventoryBridge.GetChampionFirstEquippedGearSlot(Root.MenuStack.GetMenuByType<Menus.Inventory.ChampionInventory>().SelectedChampionUniqueID);
                            var specifiedGear = new Managers.RedirectionHint("champion_gear_list_gearpiece", null, null, firstEquippedSlot.Value);
                            var powerupBtn = new Managers.RedirectionHint("champion_equipped_gear_btn_powerup");

                            // Three chains: if the champion is already selected, go straight to
                            // the gear slot; if the gear tab button is not mouse-enabled, add a
                            // hint on it; otherwise go from the champion list to the slot.
                            if (Root.MenuStack.GetMenuByType<Menus.Inventory.ChampionInventory>().ListChampions.SelectedIndex == championSortedIndex)
                                RedirectionHintManager.BeginRedirection(specifiedGear, powerupBtn);
                            else if(!Root.MenuStack.GetMenuByType<Menus.Inventory.ChampionInventory>().GearTabButton.MouseEnabled)
                                RedirectionHintManager.BeginRedirection(championList, championModeBtn, specifiedGear, powerupBtn);
                            else 
                                RedirectionHintManager.BeginRedirection(championList, specifiedGear, powerupBtn);
                        }
                        else
                        {
                            // No champion has gear, so the first combat-usable champion is
                            // centered, falling back to the first champion in the unfiltered
                            // inventory.
                            var champs = InventoryBridge.GetInventory(null);
                            int id = champs.FirstOrDefault().UniqueID;
                            for (int i = 0; i < champs.Count; i++)
                            {
                                if (InventoryBridge.GetInventory(null)[i].CanBeUsedInCombat)
                                {
                                    id = InventoryBridge.GetInventory(null)[i].UniqueID;
                                    break;
                                }
                            }
                             
                            Root.MenuStack.GetMenuByType<Menus.Inventory.ChampionInventory>().CenterOnChampion(id);

                            // Points at slot 0, the first row of the gear inventory, and the
                            // inventory power-up button.
                            var specifiedGear = new Managers.RedirectionHint("champion_gear_list_gearpiece", null, null, firstEquippedSlot.Value);
                            var specifiedGearList = new Managers.RedirectionHint("champion_gear_list_gearinventory", null, null, 0);
                            var powerupBtn = new Managers.RedirectionHint("champion_inventory_gear_btn_powerup");
                            RedirectionHintManager.BeginRedirection(specifiedGear, specifiedGearList, powerupBtn);
                        }

                        break;
                    }
                case VO.ChallengeType.Gear:
                    {
                        // -*equipping or upgrading gears of specific champions (Role implied by GearSetType)*-
                        // if champion is not specified: redirect to next free slot for gearset and list suitable gear
                        // if champuid is specified:        
                        //  * if still null, carry out redirect as in Role, but for that champion
                        //  * if not null, select champion, redirect to next free slot for gearset
                        
                        GearAchievement gearAch = null;
                        // gearAch is set only for gear matchers; the lines below read
                        // CompleteGearSet from it.
                        if (rawData.Matcher is GearAchievement)
                        {
                            gearAch = rawData.Matcher as GearAchievement;
                        }
                        
                        var invParam = new Menus.Inventory.ChampionInventoryParams
                        {
                            Tab = Menus.Inventory.InventoryTab.Gear
                        };
                        Root.MenuStack.Push(typeof(Menus.Inventory.ChampionInventory), invParam);
                        
                        int? specifiedChampionID = GetChampionUniqueIDFromMatcher(rawData.Matcher);

                        var gearFilter = new PlayerProfile.GearFilter(isEquipped: false, gearSetType: GearSetData.Type.NONE);
                        int gearSetTypeIndex = 0;
                        
                        
                            // When the achievement names a complete gear set, both the gear filter
                            // and the gear-type list index take that set; otherwise the filter
                            // stays on NONE and the index stays 0.
                            if (gearAch.CompleteGearSet != null)
                            {
                                gearFilter.GearSetType = gearAch.CompleteGearSet.Value;
                                gearSetTypeIndex = (int)gearAch.CompleteGearSet.Value;
                            }
                        

                        // A named champion takes precedence; otherwise the champion currently
                        // selected in the inventory menu is used.
                        int champId = specifiedChampionID ?? Root.MenuStack.GetMenuByType<Menus.Inventory.ChampionInventory>().SelectedChampionUniqueID;
                        // The empty slot found for this champion and gear set also limits the gear
                        // count to unequipped pieces for that slot, and gearList holds that count.
                        int firstEmptySlot = InventoryBridge.GetChampionFirstEmptyGearSlot(champId, false, hasInventoryGear: true, gearAch.CompleteGearSet);
                        gearFilter.SlotIndex = firstEmptySlot;
                        var gearList = InventoryBridge.GetGearCount(gearFilter);

                        var gearPiece   = new Managers.RedirectionHint("champion_gear_list_gearpiece", null, null, firstEmptySlot);
                        var gearSetTypeBtn = new Managers.RedirectionHint("champion_gear_btn_geartype");
                        var gearSetType = new Managers.RedirectionHint("champion_gear_list_geartype", null, null, gearSetTypeIndex);
                        var gearInvList = new Managers.RedirectionHint("champion_gear_list_gearinventory", null, null, 0); 
                        var gearEquipBtn = new Managers.RedirectionHint("champion_gear_btn_equip");

                        // -1 means the champion filter matched nobody, so the menu stays open
                        // without hints.
                        if (specifiedChampionID == -1)
                            return;

                        // Reveal the champion that is specified by matcher, if it's not null and not -1
                        if (specifiedChampionID != null && specifiedChampionID != -1)
                        {
                            Root.MenuStack.GetMenuByType<Menus.Inventory.ChampionInventory>().CenterOnChampion(specifiedChampionID.Value);
                            int championSortedIndex = InventoryBridge.GetChampionSortedIndex(specifiedChampionID.Value);
                            var championList = new Managers.RedirectionHint("champion_list_champion", null, null, championSortedIndex);
                            var championModeBtn = new Managers.RedirectionHint("champion_btn_gear", "ClickTarget");

                            // With matching gear in the inventory, the chain continues to the
                            // inventory list and the equip button; without it, only the empty slot
                            // is hinted. The three variants follow the same selection and tab
                            // checks as the power-up gear case.
                            if (gearList > 0)
                            {
                                if (Root.MenuStack.GetMenuByType<Menus.Inventory.ChampionInventory>().ListChampions.SelectedIndex == championSortedIndex)
                                    RedirectionHintManager.BeginRedirection(gearPiece, gearInvList, gearEquipBtn);
                                else if(!Root.MenuStack.GetMenuByType<Menus.Inventory.ChampionInventory>().GearTabButton.MouseEnabled)
                                    RedirectionHintManager.BeginRedirection(championList, championModeBtn, gearPiece, gearInvList, gearEquipBtn);
                                else
                                    RedirectionHintManager.BeginRedirection(championList, gearPiece, gearInvList, gearEquipBtn);    
                            }
                            else
                            {
                                if (Root.MenuStack.GetMenuByType<Menus.Inventory.ChampionInventory>().ListChampions.SelectedIndex == championSortedIndex)
                                    RedirectionHintManager.BeginRedirection(gearPiece);
                                else if(!Root.MenuStack.GetMenuByType<Menus.Inventory.ChampionInventory>().GearTabButton.MouseEnabled)
                                    RedirectionHintManager.BeginRedirection(championList, championModeBtn, gearPiece);
                                else
                                    RedirectionHintManager.BeginRedirection(championList, gearPiece);      
                            }
                        }
                        else if(gearList > 0)
                        {
                            if (gearAch.CompleteGearSet != null)
                                RedirectionHintManager.BeginRedirection(gearPiece, gearSetTypeBtn, gearSetType, gearInvList, gearEquipBtn);
                            else
                                RedirectionHintManager.BeginRedirection(gearPiece, gearInvList, gearEquipBtn);  
                        }
                        else
                        {
                            RedirectionHintManager.BeginRedirection(gearPiece);  
                        }

                        break;
                    }
                case VO.ChallengeType.Awaken:
                {
                    Root.MenuStack.Push(typeof(Menus.Inventory.ChampionInventory));

                    var awakenTabBtn = new Managers.RedirectionHint("champion_btn_awaken", "ClickTarget");
                    var awakenBtn = new Managers.RedirectionHint("champion_awaken_btn_awaken");

                    // Passes an Awakened = false filter, which only takes effect when the matcher
                    // leads to a filtered lookup; otherwise the result is null.
                    int? specifiedChampionID = GetChampionUniqueIDFromMatcher(rawData.Matcher, new PlayerProfile.ChampionFilter{Awakened = false});
                    if(specifiedChampionID == -1)
                        break; //could not find any suitable heroes to awaken
                    // Uses sorted index 0 when no champion is named.
                    int championSortedIndex = specifiedChampionID != null ? InventoryBridge.GetChampionSortedIndex(specifiedChampionID.Value) : 0;
                    // The champion list hint is skipped when the champion sits at sorted index 0
                    // or none was named, so the chain starts at the awaken tab.
                    if (specifiedChampionID != null && championSortedIndex > 0) //5th star+ heroes are indexed before 4th stars, 0 == 5th star
                    {
                        var championList = new Managers.RedirectionHint("champion_list_champion", "ClickTarget", null, championSortedIndex);
                        RedirectionHintManager.BeginRedirection(championList, awakenTabBtn, awakenBtn);
                    }
                    else
                    {
                        RedirectionHintManager.BeginRedirection(awakenTabBtn, awakenBtn);
                    }

                    break;
                }

                // Same screen as Arena, but the arena button hint carries no action and the tab
                // index is 4.
                case VO.ChallengeType.Rivals:
                    {
                        Root.MenuStack.Push(typeof(Menus.MOBA.MobaModeSelection));
                        var arenaButton = new Managers.RedirectionHint("mobamodes_btn_arena");
                        var arenaList = new Managers.RedirectionHint("arena_list_tabs", null, null, 4);
                        RedirectionHintManager.BeginRedirection(arenaButton, arenaList);
                        break;
                    }
                case VO.ChallengeType.Summon:
                    {
                        Root.MenuStack.Push(typeof(Menus.Gacha.Gacha));
                        var gachaMenu = Root.MenuStack.GetMenuByType<global::UserInterface.Menus.Gacha.Gacha>();
                        int index = 0;
                        // Looks through the visible permanent gacha groups in order and opens the
                        // first Regular group whose chance count is positive; index stays 0 if
                        // none qualifies.
                        for (int i = 0, n = Root.GetBridge<global::UserInterface.Bridges.Gacha.GachaBridge>().GetVisibleGachasCount(global::Game.GachaTab.PERMANENT); i < n; i++)
                        {
                            var group = Root.GetBridge<global::UserInterface.Bridges.Gacha.GachaBridge>().GetVisibleGachaGroup(global::Game.GachaTab.PERMANENT, i);

                            int chanceCount = 0;
                            var gacha = group.GachaList.FirstOrDefault(); //gacha that may be accessed as many times as we want
                            if (group.Type == Gacha.VO.GachaGroupType.Regular)
                            {
                                // Chance counting compares each later gacha with the first one
                                // only: a different primary currency adds its chances, while the
                                // same currency keeps the larger count. Example: gold 3, gold 2,
                                // gem 5 gives max(3,2)=3, then 3+5=8.
                                chanceCount = gacha?.ChanceNum ?? 0;
                                for (var k = 1; k < group.GachaList.Count; ++k)
                                {
                                    var gacha2 = group.GachaList[k];
                                    if (gacha.PrimaryCurrencyId != gacha2.PrimaryCurrencyId)
                                        chanceCount += gacha2.ChanceNum; //if two gachas are payable with the same currency, they are in rotation, 
                                                                 //otherweise they should be separate = direct addition

                                    else
                                        chanceCount = chanceCount < gacha2.ChanceNum ? gacha2.ChanceNum : chanceCount;
                                }
                                if (chanceCount > 0)
                                {
                                    index = i;
                                    break;
                                }
                            }
                        }
                        // The group index found above is opened before the purchase button hint
                        // starts.
                        gachaMenu.OpenGachaAt(index);
                        var summonBtn = new Managers.RedirectionHint("gacha_btn_purchase");
                        RedirectionHintManager.BeginRedirection(summonBtn);
                        break;
                    }
                case VO.ChallengeType.Shop:
                    {
                        // Opens the shop on its default tab with no hints.
                        Root.MenuStack.Push(typeof(Menus.Shop.ShopView));
                        break;
                    }
                case VO.ChallengeType.ShopRefill:
                    {
                        // The tab is resolved by category key through the shop bridge and passed
                        // to the shop menu under "tabIndex"; the purchase button is then hinted.
                        // The shop cases below follow this same pattern with other keys.
                        var invParam = new Dictionary<string, object>();
                        invParam["tabIndex"] = Root.GetBridge<global::UserInterface.Bridges.Shop.ShopBridge>().GetCategoryIndex("menu.shop_tab_refill");
                        Root.MenuStack.Push(typeof(Menus.Shop.ShopView), invParam);

                        var specifiedChampion = new Managers.RedirectionHint("shop_btn_purchase");
                        Root.GetControl<global::UserInterface.Managers.RedirectionHintManager>().BeginRedirection(specifiedChampion);

                        break;
                    }
                case VO.ChallengeType.ShopSpecial:
                    {
                        var invParam = new Dictionary<string, object>();
                        invParam["tabIndex"] = Root.GetBridge<global::UserInterface.Bridges.Shop.ShopBridge>().GetCategoryIndex("menu.shop_tab_special");
                        Root.MenuStack.Push(typeof(Menus.Shop.ShopView), invParam);

                        var specifiedChampion = new Managers.RedirectionHint("shop_btn_purchase");
                        Root.GetControl<global::UserInterface.Managers.RedirectionHintManager>().BeginRedirection(specifiedChampion);

                        break;
                    }
                case VO.ChallengeType.PVPShop:
                    {
                        var invParam = new Dictionary<string, object>();
                        invParam["tabIndex"] = Root.GetBridge<global::UserInterface.Bridges.Shop.ShopBridge>().GetCategoryIndex("menu.shop_tab_pvp");
                        Root.MenuStack.Push(typeof(Menus.Shop.ShopView), invParam);

                        var specifiedChampion = new Managers.RedirectionHint("shop_btn_purchase");
                        Root.GetControl<global::UserInterface.Managers.RedirectionHintManager>().BeginRedirection(specifiedChampion);
                        break;
                    }
                case VO.ChallengeType.GuildShop:
                    {
                        var invParam = new Dictionary<string, object>();
                        invParam["tabIndex"] = Root.GetBridge<global::UserInterface.Bridges.Shop.ShopBridge>().GetCategoryIndex("menu.shop_tab_guild");
                        Root.MenuStack.Push(typeof(Menus.Shop.ShopView), invParam);

                        var specifiedChampion = new Managers.RedirectionHint("shop_btn_purchase");
                        Root.GetControl<global::UserInterface.Managers.RedirectionHintManager>().BeginRedirection(specifiedChampion);
                        break;
                    }
                case VO.ChallengeType.AdShop:
                    {
                        var invParam = new Dictionary<string, object>();
                        invParam["tabIndex"] = Root.GetBridge<global::UserInterface.Bridges.Shop.ShopBridge>().GetCategoryIndex("menu.shop_tab_ads");
                        Root.MenuStack.Push(typeof(Menus.Shop.ShopView), invParam);

                        var specifiedChampion = new Managers.RedirectionHint("shop_btn_purchase");
                        Root.GetControl<global::UserInterface.Managers.RedirectionHintManager>().BeginRedirection(specifiedChampion);
                        break;
                    }
                case VO.ChallengeType.BlackMarket:
                    {
                        var invParam = new Dictionary<string, object>();
                        invParam["tabIndex"] = Root.GetBridge<global::UserInterface.Bridges.Shop.ShopBridge>().GetCategoryIndex("menu.shop_tab_blackmarket");
                        Root.MenuStack.Push(typeof(Menus.Shop.ShopView), invParam);

                        var specifiedChampion = new Managers.RedirectionHint("shop_btn_purchase");
                        Root.GetControl<global::UserInterface.Managers.RedirectionHintManager>().BeginRedirection(specifiedChampion);
                        break;
                    }
                case VO.ChallengeType.ShopBundle:
                    {
                        var invParam = new Dictionary<string, object>();
                        // Uses the same category key as the BlackMarket case, so both open the
                        // same tab.
                        invParam["tabIndex"] = Root.GetBridge<global::UserInterface.Bridges.Shop.ShopBridge>().GetCategoryIndex("menu.shop_tab_blackmarket");
                        Root.MenuStack.Push(typeof(Menus.Shop.ShopView), invParam);

                        var specifiedChampion = new Managers.RedirectionHint("shop_btn_purchase");
                        Root.GetControl<global::UserInterface.Managers.RedirectionHintManager>().BeginRedirection(specifiedChampion);
                        break;
                    }
                case VO.ChallengeType.Friends:
                    {
                        // Opens the social menu and hints the tab at list index 3.
                        Root.MenuStack.Push(typeof(Menus.Social.Social));
                        var friendsTab = new Managers.RedirectionHint("social_list_tabs", null, null, 3);
                        RedirectionHintManager.BeginRedirection(friendsTab);
                        break;
                    }
                case VO.ChallengeType.UseFriendLending:
                    {
                        // FL must be enabled in the first mission of current scenario
                        Root.MenuStack.Push(typeof(Menus.SOLO.SoloModes));
                        Root.MenuStack.Push(typeof(Menus.SOLO.Adventure.Adventure));

                        string scenarioID = GameplayBrige.GetCurrentScenarioId(LevelType.SP_ADVENTURE);
                        // Only acts when the current adventure scenario has a latest repeatable
                        // Normal mission; otherwise the adventure menu stays open with no hints.
                        string firstMission = GameplayBrige.GetLatestRepeatableMissionIDFromScenario(scenarioID,Difficulty.Normal) ;

                        if (!string.IsNullOrEmpty(firstMission))
                        {
                            // The static level fields are set before TeamSelection is pushed, so
                            // the team screen is opened for this mission.
                            Gameplay.GameplayBridge.LevelType = LevelType.SP_ADVENTURE;
                            Gameplay.GameplayBridge.ScenarioID = scenarioID;
                            Gameplay.GameplayBridge.MissionID = firstMission;
                            Gameplay.GameplayBridge.Difficulty = Difficulty.Normal;

                            Root.MenuStack.Push(typeof(Menus.TeamSelection.TeamSelection));

                            // A negative index means no friend can lend, and then only the
                            // friend-lending button is hinted.
                            int index = Root.GetBridge<global::UserInterface.Bridges.Social.SocialBridge>().GetFirstAvailableFriendLendingIndex();
                            var currentSelectedTeam = new Managers.RedirectionHint("teamselection_list_team", null, null, 1, 1300);
                            var friendlendingButton = new Managers.RedirectionHint("teamselection_btn_friend", null, null, -1, 1300);
                            var friendList = new Managers.RedirectionHint("teamselection_list_friends", null, null, index);
                            var battleButton = new Managers.RedirectionHint("teamselection_btn_battle", null);
                            if (index >= 0)
                            {
                                //does not make sense to switch team if last character team have not been used
                                if (Root.MenuStack.GetMenuByType<UserInterface.Menus.TeamSelection.TeamSelection>()?.ListTeam.Champions.ElementAtOrDefault(1) != null)
                                {
                                    friendlendingButton.Delay = 0;
                                    RedirectionHintManager.BeginRedirection(currentSelectedTeam, friendlendingButton, friendList, battleButton);
                                }
                                else
                                {

                                    RedirectionHintManager.BeginRedirection(friendlendingButton, friendList, battleButton);
                                }

                            }
                            else
                                RedirectionHintManager.BeginRedirection(friendlendingButton);
                        }
                        break;
                    }
                    
                case VO.ChallengeType.GuildJoin:
                {
                    // Opens the guild menu and hints its join menu button, then the join button.
                    Root.MenuStack.Push(typeof(Menus.Guild.Guild));
                    var guildMenuButton = new Managers.RedirectionHint("guild_join_button_menu");
                    var buttons = new Managers.RedirectionHint("guild_join_button");
                    RedirectionHintManager.BeginRedirection(guildMenuButton, buttons);

                    break;
                }
                case VO.ChallengeType.GuildGift:
                {
                    // Looks up the clan component for the current profile's FedId. Members get the
                    // info tab at index 1 and the gift button; non-members get the same join chain
                    // as GuildJoin.
                    var gameClanComponent = Stage.World.Clan.GetUserComponent<GameClanComponent>(Root.Profile.FedId);
                    if (gameClanComponent.HasClan)
                    {
                        Root.MenuStack.Push(typeof(Menus.Guild.GuildInfo));
                        var tab       = new Managers.RedirectionHint("guild_list_tabs", null, null, 1);
                        var sendGiftBtn = new Managers.RedirectionHint("guild_btn_sendGift");
                        RedirectionHintManager.BeginRedirection(tab, sendGiftBtn);
                    }
                    else
                    {
                        Root.MenuStack.Push(typeof(Menus.Guild.Guild));
                        var guildMenuButton = new Managers.RedirectionHint("guild_join_button_menu");
                        var buttons = new Managers.RedirectionHint("guild_join_button");
                        RedirectionHintManager.BeginRedirection(guildMenuButton, buttons);
                    }
                    break;
                }
                case VO.ChallengeType.GuildCheckin:
                {
                    // Members get the check-in button on the guild info menu; non-members get the
                    // join chain.
                    var gameClanComponent = Stage.World.Clan.GetUserComponent<GameClanComponent>(Root.Profile.FedId);
                    if (gameClanComponent.HasClan)
                    {
                        Root.MenuStack.Push(typeof(Menus.Guild.GuildInfo));
                        var btn       = new Managers.RedirectionHint("guild_btn_checkin");
                        RedirectionHintManager.BeginRedirection(btn);
                    }
                    else
                    {
                        Root.MenuStack.Push(typeof(Menus.Guild.Guild));
                        var guildMenuButton = new Managers.RedirectionHint("guild_join_button_menu");
                        var buttons = new Managers.RedirectionHint("guild_join_button");
                        RedirectionHintManager.BeginRedirection(guildMenuButton, buttons);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Maps a challenge to a destination string instead of opening menus. It differs from
        /// MissionRedirection in three ways: it pops only the top menu, it finds the raw data by Id
        /// in rawDataList, and it returns null when nothing applies.
        /// </summary>
        public string GetMissionRedirection(VO.ChallengeItemVO itemVO, bool popsCurrentMenu = true)
        {
            SetIsNew(itemVO, false);
            if (popsCurrentMenu)
                Root.MenuStack.Pop();
            if (rawDataList == null)
            {
                return null;
            }

            // The first entry with the item's Id is used; null means the challenge is not in the
            // parsed list.
            var rawData = rawDataList.Where(x => x.Id == itemVO.Id).FirstOrDefault();

            if (rawData == null)
            {
                return null;
            }

            var RedirectionHintManager = Root.GetControl<Managers.RedirectionHintManager>();
            var InventoryBridge = Root.GetBridge<PlayerProfile.InventoryBridge>();
            var GameplayBrige = Root.GetBridge<Gameplay.GameplayBridge>();

            if (rawData.Matcher is MissionAchievement || rawData.Matcher is MissionAttemptAchievement)
            {
                LevelType levelType = LevelType.SP_ADVENTURE;
                string param = (rawData.Matcher is MissionAchievement) ? (rawData.Matcher as MissionAchievement).Scenario : (rawData.Matcher as MissionAttemptAchievement).Scenario;
                string param2 = (rawData.Matcher is MissionAchievement) ? (rawData.Matcher as MissionAchievement).Mission : (rawData.Matcher as MissionAttemptAchievement).Mission;
                Difficulty? difficulty = (rawData.Matcher is MissionAchievement) ? (rawData.Matcher as MissionAchievement).Difficulty : (rawData.Matcher as MissionAttemptAchievement).Difficulty;
                if (rawData.Matcher is MissionAchievement)
                {
                    levelType = (rawData.Matcher as MissionAchievement).LevelType;
                    param = (rawData.Matcher as MissionAchievement).Scenario;
                    param2 = (rawData.Matcher as MissionAchievement).Mission;
                    difficulty = (rawData.Matcher as MissionAchievement).Difficulty;
                }
                else if (rawData.Matcher is MissionAttemptAchievement)
                {
                    levelType = (rawData.Matcher as MissionAttemptAchievement).LevelType;
                    param = (rawData.Matcher as MissionAttemptAchievement).Scenario;
                    param2 = (rawData.Matcher as MissionAttemptAchievement).Mission;
                    difficulty = (rawData.Matcher as MissionAttemptAchievement).Difficulty;
                }

                // Only the level type decides the result: PVP and Arena give "pvp_table", and
                // every other value, including unlisted ones, falls to default with
                // "adventure_table".
                switch (levelType)
                {
                    case LevelType.SP_ADVENTURE:
                    case LevelType.Dungeon:
                    case LevelType.Boss:
                    case LevelType.Tower:
                    default:
                        return "adventure_table";
                    case LevelType.PVP:
                    case LevelType.Arena:
                        return "pvp_table";
                }
            }

            // Types that have no destination string, and any unlisted type, return null. Moba
            // appears only in this mapping.
            switch (itemVO.Type)
            {
                case VO.ChallengeType.Moba:
                case VO.ChallengeType.Rivals:
                case VO.ChallengeType.Arena:
                    return "pvp_table";
                case VO.ChallengeType.WorldMap:
                case VO.ChallengeType.Boss:
                case VO.ChallengeType.Dungeon:
                case VO.ChallengeType.UseFriendLending:
                case VO.ChallengeType.Tower:
                    return "adventure_table";
                case VO.ChallengeType.Summon:
                    return "summoning_room";
                case VO.ChallengeType.Friends:
                    return "bar";
                case VO.ChallengeType.GuildJoin:
                case VO.ChallengeType.GuildGift:
                case VO.ChallengeType.GuildCheckin:
                    return "guild";

                case VO.ChallengeType.Shop:
                case VO.ChallengeType.ShopSpecial:
                case VO.ChallengeType.PVPShop:
                case VO.ChallengeType.AdShop:
                case VO.ChallengeType.GuildShop:
                case VO.ChallengeType.BlackMarket:
                case VO.ChallengeType.PowerUp:
                case VO.ChallengeType.PowerUpGear:
                case VO.ChallengeType.Gear:
                case VO.ChallengeType.Awaken:
                default:
                    return null;
            }
        }

        #endregion
        #endregion
        /// <summary>
        /// Rebuilds the chapters from rawDataList in list order, NUM_PER_CHAPTER items per chapter.
        /// Example with 10 entries: items 0-7 form chapter 0 and item 7 is special; items 8-9 form
        /// chapter 1 and item 9 is special.
        /// </summary>
        private void Parse()
        {
            this.challengeItems = new List<List<VO.ChallengeItemVO>>();
            int itemIndex = 0, chapterIndex = 0;
            // Ensures IsReady goes only to the first Ready entry across the whole list, not once
            // per chapter.
            bool readyAssigned = false;
            List<VO.ChallengeItemVO> chapter;

            VO.ChallengeItemVO item_vo;
            
            // The first chapter is added before the loop, so an empty list still yields one empty
            // chapter.
            chapter = new List<VO.ChallengeItemVO>();
            challengeItems.Add(chapter);

            PlayerProfile.InventoryBridge InventoryBridge = Root.GetBridge<PlayerProfile.InventoryBridge>();
            foreach (var item in rawDataList)
            {
                // ChapterId and Index record where the item sits, so index-based lookups and the
                // view object agree.
                item_vo = new VO.ChallengeItemVO(item, InventoryBridge);
                item_vo.ChapterId = chapterIndex;
                item_vo.Index = itemIndex;

                switch (item.state)
                {
                    // Other Ready entries after the first stay without any flag.
                    case AchievementState.State.Ready:
                        if (!readyAssigned)
                        {
                            item_vo.IsReady = true;
                            readyAssigned = true;
                        }
                        break;
                    // Awarded entries are completed but not claimed, which is what the claim
                    // checks look for.
                    case AchievementState.State.Awarded: //claimable
                        item_vo.IsCompleted = true;
                        break;
                    case AchievementState.State.CLAIMED:
                        item_vo.IsCompleted = true;
                        item_vo.IsClaimed = true;
                        break;
                    default:
                        break;
                }

                chapter.Add(item_vo);
                itemIndex++;

                // The last-item test keeps a full final chapter from opening an empty trailing
                // chapter, so 16 entries give exactly 2 chapters.
                if (itemIndex == NUM_PER_CHAPTER && rawDataList.Last() != item)
                {
                    item_vo.IsSpecial = true;
                    chapter = new List<VO.ChallengeItemVO>();
                    challengeItems.Add(chapter);
                    itemIndex = 0;
                    chapterIndex++;
                }
                

                // Set last challenge to special for UI design (vCompeitive claim all)
                if (rawDataList.Last() == item)
                {
                    // The last entry is always special, even when its chapter is not full.
                    item_vo.IsSpecial = true;
                }
            }
        }

        #region private API

        /// <summary>
        /// Builds a champion filter from the matcher's traits and returns the first matching
        /// inventory champion's UniqueID, -1 when traits were set but nothing matched, or null when
        /// no trait applies. A filter passed in is changed in place. Matchers other than hero or
        /// gear achievements always give null.
        /// </summary>
        private int? GetChampionUniqueIDFromMatcher(AchievementMatcher matcher, PlayerProfile.ChampionFilter filter = null)
        {
            CharacterComponent.CharClass role;
            bool needfilter = false; // find out if there is any characteristic specified in challenge to filter against
            int? ret = null;
            // A fresh default filter is used when the caller passes none.
            if(filter == null)
                filter = new PlayerProfile.ChampionFilter();

            PlayerProfile.InventoryBridge InventoryBridge = Root.GetBridge<PlayerProfile.InventoryBridge>();

            if (matcher is HeroAchievement)
            {
                HeroAchievement chHeroAch = matcher as HeroAchievement;

                //Powering up with specific class
                if (chHeroAch.Action == HeroAchievement.HeroAction.PowerUp)
                {
                    // Power-up challenges only count combat-usable champions.
                    needfilter = true;
                        filter.CanBeUsedInCombat = true;
                }
                
                // Evolve
                else if (chHeroAch.Action == HeroAchievement.HeroAction.Evolve)
                {
                    // Evolve returns early: first any champion with evolution available, then the
                    // first match with at most 4 stars, else null; the -1 fallback below is never
                    // reached here.
                    var evolvableHero = InventoryBridge.GetAnyEvolutionAvailableChampion();
                    ret = evolvableHero?.UniqueID;
                    if (ret == null)
                    {
                        filter.StarMax = 4;
                        ret = InventoryBridge.GetInventory(filter)?.FirstOrDefault()?.UniqueID;
                    }
                    return ret;
                }
                
                // Enum.TryParse returns false for a null or unknown class name, and then no role
                // filter is added.
                if (Enum.TryParse(chHeroAch.Class, out role))
                {
                    needfilter = true;
                    filter.Role = role;
                }

                if (chHeroAch.Element != null)
                {
                    needfilter = true;
                    // The single element from the achievement becomes a one-element element
                    // filter.
                    filter.Elements = new Element[] { (Element)chHeroAch.Element };
                }
                
                if (chHeroAch.MinStar != null)
                {
                    needfilter = true;
                    filter.StarMin = chHeroAch.MinStar.Value;
                }
                    
            }
            
            else if (matcher is GearAchievement)
            {
                // Gear matchers always filter to combat-usable champions and add the role when the
                // class name parses.
                var chHeroAch = matcher as GearAchievement;
                
                needfilter = true;
                filter.CanBeUsedInCombat = true;
                
                if (Enum.TryParse(chHeroAch.Class, out role))
                {
                    filter.Role = role;
                }
            }

            if (needfilter)
            {
                // An empty result, or a null inventory, turns into -1, telling callers that traits
                // were given but no champion fits.
                ret = InventoryBridge.GetInventory(filter)?.FirstOrDefault()?.UniqueID ?? -1;
                return ret;
            }
            
            return null;
        }
        
        /// <summary>
        /// Opens the screen for a mission or mission-attempt matcher; the casts in the ternaries
        /// assume one of those two types. Scenario, mission and difficulty come from the matcher,
        /// and the level type picks the menu path.
        /// </summary>
        private void RedirectToLevel(AchievementData rawData)
        {
            var gameplayBridge = Root.GetBridge<Gameplay.GameplayBridge>();
            var missionBridge = Root.GetBridge<Mission.MissionBridge>();
            var RedirectionHintManager = Root.GetControl<Managers.RedirectionHintManager>();

            LevelType levelType = LevelType.SP_ADVENTURE;
            string param = (rawData.Matcher is MissionAchievement) ? (rawData.Matcher as MissionAchievement).Scenario : (rawData.Matcher as MissionAttemptAchievement).Scenario;
            string param2 = (rawData.Matcher is MissionAchievement) ? (rawData.Matcher as MissionAchievement).Mission : (rawData.Matcher as MissionAttemptAchievement).Mission;
            Difficulty? difficulty = (rawData.Matcher is MissionAchievement) ? (rawData.Matcher as MissionAchievement).Difficulty : (rawData.Matcher as MissionAttemptAchievement).Difficulty;
            if (rawData.Matcher is MissionAchievement)
            {
                levelType = (rawData.Matcher as MissionAchievement).LevelType;
                param = (rawData.Matcher as MissionAchievement).Scenario;
                param2 = (rawData.Matcher as MissionAchievement).Mission;
                difficulty = (rawData.Matcher as MissionAchievement).Difficulty;
            }
            else
            {
                levelType = (rawData.Matcher as MissionAttemptAchievement).LevelType;
                param = (rawData.Matcher as MissionAttemptAchievement).Scenario;
                param2 = (rawData.Matcher as MissionAttemptAchievement).Mission;
                difficulty = (rawData.Matcher as MissionAttemptAchievement).Difficulty;
            }

            switch (levelType)
            {
                case LevelType.SP_ADVENTURE:
                    // For a non-Normal difficulty, a missing scenario or mission is filled in with
                    // the current one for that difficulty.
                    if (difficulty != null && difficulty != Difficulty.Normal)
                    {
                        if (string.IsNullOrEmpty(param)) param = gameplayBridge.GetCurrentScenarioId(LevelType.SP_ADVENTURE, difficulty);
                        if (string.IsNullOrEmpty(param2)) param2 = gameplayBridge.GetCurrentMissionId(LevelType.SP_ADVENTURE, param, difficulty);
                    }

                    // The remembered scenario and mission are written to the temporary cache only
                    // when both are known; difficulty is written only if the matcher gives one.
                    if (!string.IsNullOrEmpty(param) && !string.IsNullOrEmpty(param2))
                    {
                        Stage.World.TemporaryCache.RemoveData("UI_PrevScenarioId");
                        Stage.World.TemporaryCache.RemoveData("UI_PrevMissionId");
                        Stage.World.TemporaryCache.SetData("UI_PrevScenarioId", param);
                        Stage.World.TemporaryCache.SetData("UI_PrevMissionId", param2);
                        if (difficulty != null)
                            Stage.World.TemporaryCache.SetData("UI_PrevScenarioDifficulty", difficulty);
                    }

                    Root.MenuStack.Push(typeof(Menus.SOLO.SoloModes));
                    Root.MenuStack.Push(typeof(Menus.SOLO.Adventure.Adventure));
                    var worldMap = Root.MenuStack.GetMenuByType<global::UserInterface.Menus.SOLO.Adventure.Adventure>().CurrentScenarioMap;
                    // With the scenario or mission still unknown, the current map mission is
                    // hinted: ClickTarget if that mission is claimable, EnterView with the popup
                    // otherwise, followed by the battle button.
                    if(string.IsNullOrEmpty(param) || string.IsNullOrEmpty(param2))
                    {
                        if(worldMap != null)
                        {
                            string scenarioId = worldMap.ScenarioVO.ScenarioID;
                            int missionIndex = worldMap.GetCurrentMissionIndex();
                            Managers.RedirectionHint scenarioList;
                            if(missionBridge.IsMissionClaimable(param, param2, difficulty ?? Difficulty.Normal))
                            {
                               scenarioList = new Managers.RedirectionHint("adventure_list_mission", "ClickTarget", null, missionIndex);                               
                            }
                            else
                            {
                               scenarioList = new Managers.RedirectionHint("adventure_list_mission", "EnterView", "menu_adventure_pop_up", missionIndex);
                            }
                           
                            var battleBtn = new Managers.RedirectionHint("worldmap_btn_battle", "ClickTarget");
                            RedirectionHintManager.BeginRedirection(scenarioList, battleBtn);
                            return;
                        }
                        
                    }
                    else if(difficulty != null && worldMap != null && difficulty != worldMap.Difficulty)
                    {
                        var difficultyBtn = new Managers.RedirectionHint("worldmap_btn_difficulty", "ClickTarget");
                        var scenarioList = new Managers.RedirectionHint("adventure_list_mission", "EnterView", "menu_adventure_pop_up", Convert.ToInt32(param2) - 1);
                        var battleBtn = new Managers.RedirectionHint("worldmap_btn_battle", "ClickTarget");
                        RedirectionHintManager.BeginRedirection(difficultyBtn, scenarioList, battleBtn);
                        return;
                    }
                        

                    // An unlocked, not yet claimable mission is set as the current level and opens
                    // either its pre-battle dialog or team selection.
                    if (gameplayBridge.IsMissionUnlocked(LevelType.SP_ADVENTURE, param, param2, difficulty?? Difficulty.Normal))
                    {
                        if (!missionBridge.IsMissionClaimable(param, param2, difficulty?? Difficulty.Normal))
                        {
                            gameplayBridge.SetCurrentLevel(new LevelDescriptor { LevelType = LevelType.SP_ADVENTURE, Scenario = param, Mission = param2, Difficulty = difficulty ?? Difficulty.Normal });
                            Root.ActiveGameMode = global::UserInterface.Managers.RootManager.MenuGameMode.Scenario;
                            // The dialog is shown only when it is new and has pre-battle entries;
                            // otherwise team selection opens with the battle hint.
                            if (missionBridge.HasNewDialog(param, param2) && missionBridge.GetMissionDialogs(param, param2, DialogComponent.DialogTrigger.PreBattle).Count > 0)
                            {
                                Root.MenuStack.Push(typeof(Menus.SOLO.Controls.Dialog), DialogComponent.DialogTrigger.PreBattle);
                                return;
                            }
                            Root.MenuStack.Push(typeof(global::UserInterface.Menus.TeamSelection.TeamSelection));
                            var battleBtn = new Managers.RedirectionHint("teamselection_btn_battle", null);
                            RedirectionHintManager.BeginRedirection(battleBtn);
                            return;
                        }  
                    }
                    else if (gameplayBridge.IsScenarioUnlocked(LevelType.SP_ADVENTURE, param))
                    {
                        var scenario = new Managers.RedirectionHint("adventure_list_mission", "ClickTarget", null, Convert.ToInt32(param2) -1);
                        RedirectionHintManager.BeginRedirection(scenario);                        
                        return;
                    }

                                        
                    break;

                case LevelType.Dungeon:
                    // The boss ID is cached; the mission is cached only when the matcher gives
                    // one, and otherwise the current mission ID is fetched just for the hint.
                    Stage.World.TemporaryCache.RemoveData("UI_PrevDungeonBossId");
                    Stage.World.TemporaryCache.RemoveData("UI_PrevMissionId");
                    Stage.World.TemporaryCache.SetData("UI_PrevDungeonBossId", param);
                    
                    if(!string.IsNullOrEmpty(param2))
                             Stage.World.TemporaryCache.SetData("UI_PrevMissionId", param2);
                    else
                        param2 = gameplayBridge.GetCurrentMissionId(LevelType.Dungeon, param, difficulty);

                    
                    Root.MenuStack.Push(typeof(Menus.SOLO.SoloModes));
                    if(!gameplayBridge.IsModeUnlocked(LevelType.Dungeon))
                    {
                        
                        var bossModeBtn = new Managers.RedirectionHint("solomodes_btn_boss");
                        RedirectionHintManager.BeginRedirection(bossModeBtn);
                        return;
                    }
                    
                    Root.MenuStack.Push(typeof(Menus.BossDungeon.BossDungeon));

                    // Champion-event scenarios come first in the dungeon list, so the index adds
                    // their count. Example: 2 event scenarios and the dungeon at position 1 give
                    // index 3.
                    if(gameplayBridge.GetActiveDungeonScenarioIDs(true).Contains(param))
                    {
                        int dungeonIndex = gameplayBridge.GetActiveDungeonScenarioIDs(true).IndexOf(param)
                            + gameplayBridge.GetActiveChampionEventScenarioIDs().Count;
                        var scenarioList = new Managers.RedirectionHint("dungeon_list_dungeon", "EnterView", "menu_boss_dungeon_opened", dungeonIndex);
                        var missionList = new Managers.RedirectionHint("dungeon_list_mission", null, null, Convert.ToInt32(param2) -1);
                        Root.MenuStack.GetMenuByType<global::UserInterface.Menus.BossDungeon.BossDungeon>().CenterOnScenario(scenarioList.ListIndex, missionList.ListIndex);
                        RedirectionHintManager.BeginRedirection(scenarioList, missionList);
                        return;
                    }
                    break;
                
                case LevelType.Tower:
                    Stage.World.TemporaryCache.RemoveData("UI_PrevTowerId");
                    Stage.World.TemporaryCache.RemoveData("UI_PrevMissionId");
                    // Stores UNASSIGNED_ID under the tower key rather than the matcher's scenario.
                    Stage.World.TemporaryCache.SetData("UI_PrevTowerId", UNASSIGNED_ID);
                    
                    if(string.IsNullOrEmpty(param2))
                        param2 = gameplayBridge.GetCurrentMissionId(LevelType.Tower, param, difficulty);
                    
                    Root.MenuStack.Push(typeof(Menus.SOLO.SoloModes));
                    if (!gameplayBridge.IsModeUnlocked(LevelType.Tower))
                    {
                        var towerButton = new Managers.RedirectionHint("solomodes_btn_trial");
                        RedirectionHintManager.BeginRedirection(towerButton);
                        return;
                    }
                    
                    Root.MenuStack.Push(typeof(Menus.Tower.Tower));

                    if(gameplayBridge.IsScenarioUnlocked(LevelType.Tower, param, difficulty))
                    {
                        // The scenario ID is parsed as a floor number, so "5" gives list index 4;
                        // int.Parse throws on non-numeric text.
                        int floorIndex = int.Parse(param) -1;
                        var floorList = new Managers.RedirectionHint("tower_list_scenario", "EnterView", "menu_tower_opened", floorIndex);
                        var missionList = new Managers.RedirectionHint("tower_list_mission", null, null, Convert.ToInt32(param2) -1);
                        Root.MenuStack.GetMenuByType<global::UserInterface.Menus.Tower.Tower>().CenterOnScenario(floorList.ListIndex, missionList.ListIndex);
                        RedirectionHintManager.BeginRedirection(floorList, missionList);
                        return;
                    }
                    break;
                
                case LevelType.PVP:
                    if (gameplayBridge.IsModeUnlocked(LevelType.PVP))
                    {
                        Root.MenuStack.Push(typeof(Menus.MOBA.MobaModeSelection));
                        Root.MenuStack.Push(typeof(Menus.Arena.Arena));
                        var arenaMenu = Root.MenuStack.GetMenuByType<global::UserInterface.Menus.Arena.Arena>();
                        // The rivals tab, index 4, is selected directly on the menu instead of
                        // through a hint.
                        arenaMenu.ListTabs.SelectedIndex = 4; // Rivals Tab

                        int firstAvailable = 0;
                        // The first available rival is searched only within the visible window,
                        // from ListRivals.Value to Value+VisibleItems; without the list, index 0
                        // is hinted.
                        if (arenaMenu.ListRivals != null)
                            firstAvailable = gameplayBridge.GetFirstAvailableRivalIndex(false, arenaMenu.ListRivals.Value, arenaMenu.ListRivals.Value + arenaMenu.ListRivals.VisibleItems);
                        
                        var rivalsList = new Managers.RedirectionHint("rivals_list_rivals", null, null, firstAvailable);
                        RedirectionHintManager.BeginRedirection(rivalsList);
                    }
                    else
                    {
                        Root.MenuStack.Push(typeof(Menus.MOBA.MobaModeSelection));
                        var arenaButton = new Managers.RedirectionHint("mobamodes_btn_arena");
                        var arenaList = new Managers.RedirectionHint("arena_list_tabs", null, null, 4);
                        var rivalsList = new Managers.RedirectionHint("rivals_list_rivals", null, null, 0);
                        RedirectionHintManager.BeginRedirection(arenaButton, arenaList, rivalsList);
                    }
                    break;

                case LevelType.Arena:
                    if (gameplayBridge.IsModeUnlocked(LevelType.Arena) && Root.GetBridge<Bridges.AsyncPVP.AsyncPVPBridge>().IsArenaAvailable)
                    {
                        Root.MenuStack.Push(typeof(Menus.MOBA.MobaModeSelection));
                        Root.MenuStack.Push(typeof(Menus.Arena.Arena));
                        int firstAvailable = gameplayBridge.GetFirstAvailableArenaIndex();
                        var arenaMenu = Root.MenuStack.GetMenuByType<global::UserInterface.Menus.Arena.Arena>();
                        // No hint is started when the opponent list is empty.
                        if (arenaMenu.ListOpponents.ItemCount > 0)
                        {
                            // Scrolls when the target lies past the visible window, so it becomes
                            // the last visible row. Example: Value 0, VisibleItems 5,
                            // firstAvailable 8 gives DisplayList(3).
                            if (firstAvailable > arenaMenu.ListOpponents.Value + arenaMenu.ListOpponents.VisibleItems)
                                arenaMenu.ListOpponents.DisplayList(firstAvailable - arenaMenu.ListOpponents.VisibleItems);

                            var arenaList = new Managers.RedirectionHint("arena_list_opponent", null, null, firstAvailable);
                            RedirectionHintManager.BeginRedirection(arenaList);
                        }
                    }
                    else
                    {
                        // A locked or unavailable arena only hints the arena button on mode
                        // selection.
                        Root.MenuStack.Push(typeof(Menus.MOBA.MobaModeSelection));
                        var arenaButton = new Managers.RedirectionHint("mobamodes_btn_arena");
                        RedirectionHintManager.BeginRedirection(arenaButton);
                    }
                    break;
            }
        }

        /// <summary>
        /// Starts a single hint on the shop tab list at the given index.
        /// </summary>
        private void RedirectToShop(int shopTab)
        {
            Managers.RedirectionHint shopTabHint = new Managers.RedirectionHint("shop_list_tab", null, null, shopTab);
            Root.GetControl<Managers.RedirectionHintManager>().BeginRedirection(shopTabHint);
        }

        #endregion

        #region Debug-Related
        public void DebugCompleteActiveChallenge(Action<Game.UserInterfaceRequestResponse> callback = null)
        {
            // Calls the static debug helper on AchievementComponent, not the instance held in
            // _achievementCmp.
            AchievementComponent.CompleteActiveChallengeDebug(callback);

        }

        public void DebugClaimAllRequest()
        {
            // Asks the static profile debug helper to claim every challenge achievement; the local
            // view objects stay as they are until the next parse.
            PlayerProfileComponent.DebugClaimAllAchievement(AchievementType.Challenge);
        }

        /// <summary>
        /// Builds a detached view object for debugging. Each one gets the fixed Id "Challenge", so
        /// GetItem by Id cannot tell them apart. In an unchecked context, negative counts wrap when
        /// cast to uint.
        /// </summary>
        private VO.ChallengeItemVO DebugCreateChallengeVO(string desc, VO.ChallengeType type, int cur, int goal, bool isCompleted = true, bool isClaimed = true, bool isSpecial = false, bool isInProgress = false, bool isReady = false)
        {
            return new VO.ChallengeItemVO
            {
                Id = "Challenge",
                Type = type,
                DescriptionStrId = desc,
                CurrentCount = (uint)cur,
                GoalCount = (uint)goal,
                IsClaimed = isClaimed,
                IsCompleted = isCompleted,
                IsSpecial = isSpecial,
                IsInProgress = isInProgress,
                IsReady = isReady
            };
        }

        public void DebugResetAchievements()
        {
            // Calls OnStart on the held component again; it needs the reference that Destroy
            // clears.
            _achievementCmp.OnStart();
        }
        #endregion
        #region Profile Agnostic Debug
        public void DebugCompleteAchievement(AchievementType achievementType, string id, Action<Game.UserInterfaceRequestResponse> callback)
        {
            // Forwards to the profile's debug completion for any achievement type, not just
            // challenges.
            Profile.CompleteAchievementDebug(achievementType, id, callback);
        }
        #endregion

    }

}
