/*
 * A debug tab that builds a column of cheat buttons and three numeric steppers, then maps each
 * button to an action on the profile, gameplay, inventory or challenge bridges, to local storage,
 * or to a menu pushed on the menu stack. Init resolves the bridges and creates every control.
 * RegisterEventListeners then attaches TouchEnd handlers to those same fields, so Init has to run
 * first, and UnregisterEventListeners detaches the identical set. Server-side cheats open a
 * Throbber transaction under a string key, and the request callback or a delayed call closes it
 * with the same key. Toggle buttons are relabelled and recoloured by shared Refresh methods that
 * read flags from DebugTweakers or the profile.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Game;


using Game;
using Ixtarex.Engine.UI.Animation; 
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.OnlinePlatform; 

using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.PlayerProfile; 
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers; 
using UserInterface.Menus;
using Ixtarex.Aspects;
using UserInterface.Menus.Debug.Cheat;
using System.Threading;
using UserInterface.Menus.Debug.Controls;
using UIAssetName = UserInterface.Assets;

namespace UserInterface.Menus.Debug.Cheat
{
    /// <summary>
    /// Debug tab whose controls all go into mc_content, the container this class fills in Init and
    /// empties in Destroy.
    /// </summary>
    [AsLink(false), AllowBindUpdatePropertiesOnAwake]
    public class QualityAssuranceTab : ContainerBase
    {
        /// <summary>
        /// The bridges are resolved once in Init and reused by the handlers, so they are null until
        /// Init has run.
        /// </summary>
        InventoryBridge _inventoryBridge;
        PlayerProfileBridge _profileBridge;
        MissionBridge _missionBridge;

        /// <summary>
        /// Lays out the cheat buttons; each CreateItem call returns the created SimpleButton, which
        /// is kept in the fields below.
        /// </summary>
        CheatButtonHolder   mc_buttonHolder;
        SimpleButton        btn_eloPlus;
        SimpleButton        btn_eloMinus;
        SimpleButton        btn_eloReset;
        SimpleButton        btn_narrativeReset;
        SimpleButton        btn_reddotHistoryReset;
        SimpleButton        btn_resetAll;
        SimpleButton        btn_mission;
        SimpleButton        btn_tutorialCheat;
        SimpleButton        btn_dayPlus;
        SimpleButton        btn_dayMinus;
        SimpleButton        btn_changeName;
        SimpleButton        btn_skipProgression;
        SimpleButton        btn_toggleMOBA;
        SimpleButton        btn_language;
        SimpleButton        btn_welcomeRedirection;
        SimpleButton        btn_chestTimerReset;
        SimpleButton        btn_stringId;
        SimpleButton        btn_randomLoot;
        SimpleButton        btn_guild;
        SimpleButton        btn_guildinfo;
        SimpleButton        btn_fontTest;

        /// <summary>
        /// Each stepper holds a target value, and its Apply button is added as the stepper's child,
        /// so the button moves and scales with it.
        /// </summary>
        NumericUpDown       cmp_playerLevelUpDown;
        SimpleButton        btn_levelApply;
        NumericUpDown       cmp_pveEnergyUpDown;
        SimpleButton        btn_pveEnergyApply;
        NumericUpDown       cmp_pvpEnergyUpDown;
        SimpleButton        btn_pvpEnergyApply;

        /// <summary>
        /// The tab's display name is fixed here, before Init runs.
        /// </summary>
        public QualityAssuranceTab()
        {
            this.Name = "mc_qaTab";
        }

        /// <summary>
        /// The base Init runs first, because mc_content, which every control below is added to, is
        /// used straight afterwards.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            // Bridges are cached here for the handlers; the day labels and the steppers' starting
            // values fetch their bridges again through Root.GetBridge.
            _inventoryBridge = Root.GetBridge<InventoryBridge>();
            _missionBridge = Root.GetBridge<MissionBridge>();
            _profileBridge = Root.GetBridge<PlayerProfileBridge>();

            // Cheat Button Holder
            mc_buttonHolder = new CheatButtonHolder();
            // The holder sits at local position (40, 250) inside mc_content, and every button
            // created through it is laid out by the holder.
            mc_buttonHolder.Name = "mc_buttonHolder";
            mc_buttonHolder.X = 40;
            mc_buttonHolder.Y = 250;
            this.mc_content.AddChild(mc_buttonHolder);

            // Reset Account (Local)
            btn_resetAll = mc_buttonHolder.CreateItem(UIAssetName.commonButton.btn_large, "btn_resetAll", "Reset Account");

            // Change Progression
            btn_mission = mc_buttonHolder.CreateItem(UIAssetName.commonButton.btn_large, "btn_missions");

            // Clear Narrative History
            btn_narrativeReset = mc_buttonHolder.CreateItem(UIAssetName.commonButton.btn_large, "btn_narrativeReset", "Reset Narrative");

            // Clear RedDot History
            btn_reddotHistoryReset = mc_buttonHolder.CreateItem(UIAssetName.commonButton.btn_large, "btn_reddotHistoryReset", "Reset RedDotHistory");

            // Install MOBA debug
            btn_toggleMOBA = mc_buttonHolder.CreateItem(UIAssetName.commonButton.btn_large, "btn_toggleMOBA");

            // Change Language
            btn_language = mc_buttonHolder.CreateItem(UIAssetName.commonButton.btn_large, "btn_language", "LOC: " + LocalizationManager.CurrentLanguage.LanguageCode);

            // Increase Elo By 50
            btn_eloPlus = mc_buttonHolder.CreateItem(UIAssetName.commonButton.btn_large, "btn_eloPlus", "Elo +50");

            // Decrease Elo By 50
            btn_eloMinus = mc_buttonHolder.CreateItem(UIAssetName.commonButton.btn_large, "btn_eloMinus", "Elo -50");

            // Reset Elo to 1000
            btn_eloReset = mc_buttonHolder.CreateItem(UIAssetName.commonButton.btn_large, "btn_eloReset", "Reset Elo to 1000");

            // Tutorial Cheat
            btn_tutorialCheat = mc_buttonHolder.CreateItem(UIAssetName.commonButton.btn_large, "btn_tutorialCheat", "Tutorial Cheat");

            // Day -
            btn_dayMinus = mc_buttonHolder.CreateItem(UIAssetName.commonButton.btn_large, "btn_dayMinus"
                                                    , "-1 day ("
                                                    + Root.GetBridge<PlayerProfileBridge>().Profile.GetServerTime().AddDays(Root.GetBridge<GameplayBridge>().DebugDay - 1).DayOfWeek.ToString()
                                                    + ")");

            // Day +
            btn_dayPlus = mc_buttonHolder.CreateItem(UIAssetName.commonButton.btn_large, "btn_dayPlus"
                                                    , "+1 day ("
                                                    + Root.GetBridge<PlayerProfileBridge>().Profile.GetServerTime().AddDays(Root.GetBridge<GameplayBridge>().DebugDay + 1).DayOfWeek.ToString()
                                                    + ")");

            // Set Name
            btn_changeName = mc_buttonHolder.CreateItem(UIAssetName.commonButton.btn_large, "btn_changeName", "Change Name");

            // Skip Progression
            btn_skipProgression = mc_buttonHolder.CreateItem(UIAssetName.commonButton.btn_large, "btn_skipProgression", "Skip Progression");
            
            // Welcome Redirection
            btn_welcomeRedirection = mc_buttonHolder.CreateItem(UIAssetName.commonButton.btn_large, "btn_welcomeRedirection", "Welcome Redirection");

            // Chest Timer Reset
            btn_chestTimerReset = mc_buttonHolder.CreateItem(UIAssetName.commonButton.btn_large, "btn_chestTimerReset", "Chest Timer Reset");
            
            // Show the actual string ID, e.g. "scenario.msg_title"
            btn_stringId = mc_buttonHolder.CreateItem(UIAssetName.commonButton.btn_large, "btn_stringId");
            
            // Randomize Loot Drop for today
            btn_randomLoot = mc_buttonHolder.CreateItem(UIAssetName.commonButton.btn_large, "btn_randomLoot"
                                                    , "RandomLoot:" + _profileBridge.Profile.DebugRandomLootType.ToString());

            // Guild
            btn_guild = mc_buttonHolder.CreateItem(UIAssetName.commonButton.btn_large, "btn_guild", "Guild");

            // Guild Info
            btn_guildinfo = mc_buttonHolder.CreateItem(UIAssetName.commonButton.btn_large, "btn_guildINfo", "Guild Info");

            // Font test
            btn_fontTest = mc_buttonHolder.CreateItem(UIAssetName.commonButton.btn_large, "btn_fontTest", "Font Test");

            // Refresh Mission Display
            RefreshToggleMissionDisplay();

            // Refresh Moba Display
            RefreshToggleMOBADisplay();

            // Refresh String ID Display
            RefreshToggleStringIDDisplay();



            // Player Level Up or Down
            cmp_playerLevelUpDown = new NumericUpDown(1, 99, 1, "Player Level", Root.GetBridge<PlayerProfileBridge>().GetPlayerLevel()); 
            // The level stepper was built above with range 1 to 99, step 1, starting at the
            // current player level; here it is named so it can be found by name.
            cmp_playerLevelUpDown.Name = "cmp_playerLevelUpDown";
            // Scaling both axes to 0.75 keeps the stepper's proportions; the Apply button added as
            // a child inherits this scale on top of its own.
            cmp_playerLevelUpDown.ScaleX = cmp_playerLevelUpDown.ScaleY = .75f;
            // All three steppers share X = 1500 and are spaced 300 apart on Y (350, 650, 950),
            // which gives a right-hand column beside the button holder.
            cmp_playerLevelUpDown.X = 1500;
            cmp_playerLevelUpDown.Y = 350;
            mc_content.AddChild(cmp_playerLevelUpDown);

            // Apply Player Level Change
            btn_levelApply = new SimpleButton(UIAssetName.commonButton.btn_large);
            btn_levelApply.Name = "btn_levelApply";
            btn_levelApply.Label = "Apply";
            // The Apply button is scaled to 0.7 before its X is computed, so the Width read on the
            // next line is taken after the scale change.
            btn_levelApply.ScaleX = btn_levelApply.ScaleY = .7f;
            // Setting X to minus half the Width centres the button horizontally on the stepper's
            // origin; for example, a Width of 200 gives X = -100.
            btn_levelApply.X = -btn_levelApply.Width * .5f;
            // Y = 80 is in the stepper's local coordinates, so the button sits just below the
            // stepper's origin.
            btn_levelApply.Y = 80;
            cmp_playerLevelUpDown.AddChild(btn_levelApply);



            // PVe Energy Up or Down
            cmp_pveEnergyUpDown = new NumericUpDown(0, 999, 1, "PVE Energy", Root.GetBridge<PlayerProfileBridge>().GetCurrencyAmount("Energy")); 
            // The PVE stepper ranges from 0 to 999, starts at the current "Energy" amount, and
            // follows the same layout as the level stepper, 300 lower.
            cmp_pveEnergyUpDown.Name = "cmp_pveEnergyUpDown";
            cmp_pveEnergyUpDown.ScaleX = cmp_pveEnergyUpDown.ScaleY = .75f;
            cmp_pveEnergyUpDown.X = 1500;
            cmp_pveEnergyUpDown.Y = 650;
            mc_content.AddChild(cmp_pveEnergyUpDown);

            // Apply PVE Energy Change
            btn_pveEnergyApply = new SimpleButton(UIAssetName.commonButton.btn_large);
            btn_pveEnergyApply.Name = "btn_pveEnergyApply";
            btn_pveEnergyApply.Label = "Apply";
            btn_pveEnergyApply.ScaleX = btn_pveEnergyApply.ScaleY = .7f;
            btn_pveEnergyApply.X = -btn_levelApply.Width * .5f;
            btn_pveEnergyApply.Y = 80;
            cmp_pveEnergyUpDown.AddChild(btn_pveEnergyApply);

            
            
            // PVP Energy Up or Down
            cmp_pvpEnergyUpDown = new NumericUpDown(0, 999, 1, "PVP Energy", Root.GetBridge<PlayerProfileBridge>().GetCurrencyAmount("EnergyPVP")); 
            // The PVP stepper mirrors the PVE one but reads the "EnergyPVP" currency and sits at Y
            // = 950.
            cmp_pvpEnergyUpDown.Name = "cmp_pvpEnergyUpDown";
            cmp_pvpEnergyUpDown.ScaleX = cmp_pvpEnergyUpDown.ScaleY = .75f;
            cmp_pvpEnergyUpDown.X = 1500;
            cmp_pvpEnergyUpDown.Y = 950;
            mc_content.AddChild(cmp_pvpEnergyUpDown);

            // Apply PVP Energy Change
            btn_pvpEnergyApply = new SimpleButton(UIAssetName.commonButton.btn_large);
            btn_pvpEnergyApply.Name = "btn_pvpEnergyApply";
            btn_pvpEnergyApply.Label = "Apply";
            btn_pvpEnergyApply.ScaleX = btn_pvpEnergyApply.ScaleY = .7f;
            btn_pvpEnergyApply.X = -btn_levelApply.Width * .5f;
            btn_pvpEnergyApply.Y = 80;
            cmp_pvpEnergyUpDown.AddChild(btn_pvpEnergyApply);
        }

        /// <summary>
        /// The content container, which holds the button holder and the three steppers, is emptied
        /// before the base teardown runs.
        /// </summary>
        protected override void Destroy()
        {
            this.mc_content.RemoveAllChildren();
            base.Destroy();
        }

        /// <summary>
        /// Every SimpleButton field gets exactly one TouchEnd handler here, 24 in all. A new button
        /// needs a matching line both here and in UnregisterEventListeners, or its handler stays
        /// attached after unregistering.
        /// </summary>
        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();
            btn_mission.TouchEnd += MissionBtnTouchEndHandler;
            btn_eloPlus.TouchEnd += EloPlusBtnTouchEndHandler;
            btn_eloMinus.TouchEnd += EloMinusBtnTouchEndHandler;
            btn_eloReset.TouchEnd += EloResetBtnTouchEndHandler;
            btn_toggleMOBA.TouchEnd += ToggleMobaTouchEndHandler;
            btn_language.TouchEnd += LanguageTouchEndHandler;
            btn_tutorialCheat.TouchEnd += TutorialCheatTouchEndHandler;
            btn_dayMinus.TouchEnd += DayMinusTouchEndHandler;
            btn_dayPlus.TouchEnd += DayPlusTouchEndHandler;
            btn_changeName.TouchEnd += ChangeNameTouchEndHandler;
            btn_skipProgression.TouchEnd += SkipProgressionTouchEndHandler;
            btn_welcomeRedirection.TouchEnd += WelcomeRedirectionTouchEndHandler;
            btn_chestTimerReset.TouchEnd += ChestResetTouchEndHandler;
            btn_levelApply.TouchEnd += LevelApplyTouchEndHandler;
            btn_pveEnergyApply.TouchEnd += PveEnergyApplyTouchEndHandler;
            btn_pvpEnergyApply.TouchEnd += PvpEnergyApplyTouchEndHandler;
            btn_narrativeReset.TouchEnd += NarrativeResetTouchEndHandler;
            btn_reddotHistoryReset.TouchEnd += RedDotResetTouchEndHandler;
            btn_resetAll.TouchEnd += ResetAllTouchEndHandler;
            btn_stringId.TouchEnd += StringIdTouchEndHandler;
            btn_randomLoot.TouchEnd += RandomLootTouchEndHandler;
            btn_guild.TouchEnd += GuildTouchEndHandler;
            btn_guildinfo.TouchEnd += GuildInfoTouchEndHandler;
            btn_fontTest.TouchEnd += FontTestTouchEndHandler;
        }

        /// <summary>
        /// Mirrors RegisterEventListeners line for line, removing the same handler from each
        /// button.
        /// </summary>
        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();
            btn_mission.TouchEnd -= MissionBtnTouchEndHandler;
            btn_eloPlus.TouchEnd -= EloPlusBtnTouchEndHandler;
            btn_eloMinus.TouchEnd -= EloMinusBtnTouchEndHandler;
            btn_eloReset.TouchEnd -= EloResetBtnTouchEndHandler;
            btn_toggleMOBA.TouchEnd -= ToggleMobaTouchEndHandler;
            btn_language.TouchEnd -= LanguageTouchEndHandler;
            btn_tutorialCheat.TouchEnd -= TutorialCheatTouchEndHandler;
            btn_dayMinus.TouchEnd -= DayMinusTouchEndHandler;
            btn_dayPlus.TouchEnd -= DayPlusTouchEndHandler;
            btn_changeName.TouchEnd -= ChangeNameTouchEndHandler;
            btn_skipProgression.TouchEnd -= SkipProgressionTouchEndHandler;
            btn_welcomeRedirection.TouchEnd -= WelcomeRedirectionTouchEndHandler;
            btn_chestTimerReset.TouchEnd -= ChestResetTouchEndHandler;
            btn_levelApply.TouchEnd -= LevelApplyTouchEndHandler;
            btn_pveEnergyApply.TouchEnd -= PveEnergyApplyTouchEndHandler;
            btn_pvpEnergyApply.TouchEnd -= PvpEnergyApplyTouchEndHandler;
            btn_narrativeReset.TouchEnd -= NarrativeResetTouchEndHandler;
            btn_reddotHistoryReset.TouchEnd -= RedDotResetTouchEndHandler;
            btn_resetAll.TouchEnd -= ResetAllTouchEndHandler;
            btn_stringId.TouchEnd -= StringIdTouchEndHandler;
            btn_randomLoot.TouchEnd -= RandomLootTouchEndHandler;
            btn_guild.TouchEnd -= GuildTouchEndHandler;
            btn_guildinfo.TouchEnd -= GuildInfoTouchEndHandler;
            btn_fontTest.TouchEnd -= FontTestTouchEndHandler;
        }

        /// <summary>
        /// Each of these navigation handlers pushes a menu by its type onto Root.MenuStack, which
        /// creates and shows it.
        /// </summary>
        void FontTestTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.MenuStack.Push(typeof(FontTest));
        }

        void GuildInfoTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.MenuStack.Push(typeof(Guild.GuildInfo));
        }

        void GuildTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.MenuStack.Push(typeof(Guild.Guild));
        }

        /// <summary>
        /// Cycles the debug loot multiplier NORMAL → x2 → x3 → x5 → x10 → NORMAL; any value outside
        /// these five cases leaves the type unchanged. The label is not updated here but after a
        /// delay, while the throbber is shown.
        /// </summary>
        void RandomLootTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            switch (_profileBridge.Profile.DebugRandomLootType)
            {
                case RandomLootType.NORMAL:
                    _profileBridge.Profile.DebugSetRandomLootGiverType(RandomLootType.x2);
                    break;
                case RandomLootType.x2:
                    _profileBridge.Profile.DebugSetRandomLootGiverType(RandomLootType.x3);
                    break;
                case RandomLootType.x3:                           
                    _profileBridge.Profile.DebugSetRandomLootGiverType(RandomLootType.x5);
                    break;
                case RandomLootType.x5:
                    _profileBridge.Profile.DebugSetRandomLootGiverType(RandomLootType.x10);                    
                    break;
                case RandomLootType.x10:
                    _profileBridge.Profile.DebugSetRandomLootGiverType(RandomLootType.NORMAL);
                    break;
            }            
            // The "CheatRandomLoot" key opened here must match the key that OnRandomLootChanged
            // closes.
            Root.GetControl<Throbber>().TransactionBegin("CheatRandomLoot",null,true);
            // OnRandomLootChanged runs after Tween's 2000 delay and receives the tween's
            // parameter, which it ignores.
            Tween.DelayedCall(2000, OnRandomLootChanged);            
        }

        /// <summary>
        /// The delayed callback can fire after the tab has been removed, so a missing Stage or Root
        /// makes it return before it touches the button or the throbber.
        /// </summary>
        private void OnRandomLootChanged(object param)
        {
            if(Stage==null||Root==null)
            {
                //we closed that menu before callback -> ignore
                return;
            }
            // The label is rebuilt from the profile's current loot type; for example, after NORMAL
            // is pressed it shows "Loot:x2".
            btn_randomLoot.Label = "Loot:" + _profileBridge.Profile.DebugRandomLootType.ToString();
            Root.GetControl<Throbber>().TransactionEnd("CheatRandomLoot");
        }

        /// <summary>
        /// Hides the whole UI root and then clears local, challenge and online state in turn. The
        /// narrative and red-dot resets are run by calling their own handlers, so their storage
        /// keys stay defined in one place.
        /// </summary>
        void ResetAllTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Root stays hidden once this handler ends; nothing in this handler shows it again.
            Root.Visible = false;
            NarrativeResetTouchEndHandler(sender, touchEvent);
            RedDotResetTouchEndHandler(sender, touchEvent);
            Root.GetBridge<Bridges.Challenge.ChallengeBridge>().DebugResetAchievements();
            _inventoryBridge.DebugResetLocalProfile();         
            // The online profile reset is the last step, after the local inventory profile has
            // been reset.
            Game.PlayerProfileComponent.ResetOnlineProfile();   
        }

        /// <summary>
        /// Writes an empty list under each of the five "exposed" red-dot keys, then persists them
        /// with a single Save.
        /// </summary>
        void RedDotResetTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            LocalStorageManager.SetData(LocalStorageManager.KEY_SOLO_EXPOSED_LOOT_TABLE, new List<string>());
            LocalStorageManager.SetData(LocalStorageManager.KEY_SOLO_EXPOSED_SCENARIO_DIFFICULTY, new List<string>());
            LocalStorageManager.SetData(LocalStorageManager.KEY_SOLO_EXPOSED_SCENARIO_MISSION, new List<string>());
            LocalStorageManager.SetData(LocalStorageManager.KEY_SOLO_EXPOSED_DAILY_DUNGEON, new List<string>());
            LocalStorageManager.SetData(LocalStorageManager.KEY_SOLO_EXPOSED_MONTHLY_TOWER, new List<string>());
            // Save runs once after all five SetData calls, so the five keys are written together.
            LocalStorageManager.Save();
        }
        
        /// <summary>
        /// Clears only the narrative history key and saves at once; ResetAll also reuses this
        /// handler.
        /// </summary>
        void NarrativeResetTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            LocalStorageManager.SetData(LocalStorageManager.KEY_SOLO_EXPOSED_NARRATIVE, new List<string>());
            LocalStorageManager.Save();
        }
        
        void ChestResetTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Asks the profile bridge to reset the chest timer, passing the literal 10.
            _profileBridge.DebugResetChestTimer(10); 
        }

        /// <summary>
        /// Hides the debug layer and opens the ChangeName menu, then configures the menu after
        /// pushing it. This relies on Push making the new menu the focused one immediately; the as
        /// cast yields null otherwise.
        /// </summary>
        void ChangeNameTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            var tutorialBridge = Root.GetBridge<TutorialBridge>();
            Root.LayerDebug.Visible = false;
            Root.MenuStack.Push(typeof(Shop.ChangeName));
            var toPush = Root.GetFocusedMenu() as Shop.ChangeName;
            // The menu reports its result through SetPlayerNameCallback, and the actual rename
            // request is made through the tutorial bridge's TutorialChangePlayerName.
            toPush.Callback = SetPlayerNameCallback;
            toPush.TransactionFunction = tutorialBridge.TutorialChangePlayerName;        
            // The popup layer is registered with the tutorial bridge as its exception target while
            // the rename is in progress.
            tutorialBridge.RegisterExceptionTarget( Root.LayerPopUps );  
        }

        /// <summary>
        /// Three outcomes: a timeout shows the shared timeout alert and stops; OK hides the debug
        /// layer; any other status shows the profanity error alert, built from localization keys.
        /// </summary>
        void SetPlayerNameCallback(Game.PlayerProfileComponent.ChangePlayerNameResponse obj)
        {
            if (obj.Status == Game.PlayerProfileComponent.ChangePlayerNameResponse.RequestStatus.Timeout)
            {
                Root.TimeoutAlert();
                return;
            }

            if (obj.Status == Game.UserInterfaceRequestResponse.RequestStatus.OK)
            {                
                Root.LayerDebug.Visible = false;
            }
            else
            {
                Root.GetControl<GenericAlert>().Alert  ("menu.error_changeName_profanity_body", "menu.error_changeName_profanity_title", "menu.common_btn_ok", "menu.common_btn_cancel",null );   

                
            }
        }

        void SkipProgressionTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.MenuStack.Push(typeof(SkipProgression));
        }

        void WelcomeRedirectionTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.MenuStack.Push(typeof(WelcomeRedirection));
        }

        /// <summary>
        /// The tutorial cheat panel is added as a child of this tab rather than pushed on the menu
        /// stack, so it is shown on top of the tab inside the tab's own display tree.
        /// </summary>
        void TutorialCheatTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            var tut = new TutorialCheat();
            tut.Name = "ui_tutorialCheat";
            AddChild(tut);
            tut.Show();
        }

        void LanguageTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.MenuStack.Push(typeof(ChangeLanguage));
        }

        void StringIdTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Flips the global ShowStringID flag, which is held in DebugTweakers rather than on
            // this tab, and then redraws the toggle so its label and colour match the flag.
            DebugTweakers.ShowStringID = !DebugTweakers.ShowStringID;
            RefreshToggleStringIDDisplay();
        }

        void ToggleMobaTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Flips the DebugTweakers MOBA menu flag in the same way and then refreshes the
            // button.
            DebugTweakers.TurnOnDebugMobaMenu = !DebugTweakers.TurnOnDebugMobaMenu;
            RefreshToggleMOBADisplay();
        }



        /// <summary>
        /// Acts only on a Confirm answer, where it resets achievements and the local inventory
        /// profile. The null-conditional calls skip each reset when Root, the challenge bridge or
        /// the inventory bridge is missing.
        /// </summary>
        void RecallConfirmationHandler(object sender, PopUpAnswer args)
        {
            if (args.Action == PopUpAnswer.PopUpAction.Confirm)
            {
                // Delete Achievement History
                this.Root?.GetBridge<Bridges.Challenge.ChallengeBridge>()?.DebugResetAchievements();
                _inventoryBridge?.DebugResetLocalProfile();
            }
        }



        /// <summary>
        /// Sends the stepper's value, truncated to int, to DebugAddPlayerLevel. The throbber key
        /// "CheatLevelModifier" is closed by AddPlayerLevelCallbackHandler.
        /// </summary>
        void LevelApplyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetControl<Throbber>().TransactionBegin("CheatLevelModifier", null, true);
            _profileBridge.DebugAddPlayerLevel((int)cmp_playerLevelUpDown.Value, this.AddPlayerLevelCallbackHandler);
        }

        /// <summary>
        /// The stepper holds the target amount, so the request sends the difference from the
        /// current amount. For example, current 30 with the stepper at 100 sends +70, and the
        /// stepper at 10 sends -20.
        /// </summary>
        void PveEnergyApplyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetControl< Throbber >().TransactionBegin("CheatEnergy",null,true);
            int currentPveEnergy = Root.GetBridge<PlayerProfileBridge>().GetCurrencyAmount("Energy");
            _profileBridge.DebugAddCurrency("Energy", (int)cmp_pveEnergyUpDown.Value - currentPveEnergy, OnEnergyAdded); 
        }

        /// <summary>
        /// Closes the same "CheatEnergy" throbber transaction that the PVE and PVP apply handlers
        /// open.
        /// </summary>
        void OnPveEnergyAdded( UserInterfaceRequestResponse obj)
        {
            Root.GetControl< Throbber >().TransactionEnd("CheatEnergy");
        }

        /// <summary>
        /// Same target-minus-current calculation for "EnergyPVP"; it shares the "CheatEnergy"
        /// throbber key and the OnEnergyAdded callback with the PVE handler.
        /// </summary>
        void PvpEnergyApplyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetControl<Throbber>().TransactionBegin("CheatEnergy", null, true);
            int _currentPvpEnergy = Root.GetBridge<PlayerProfileBridge>().GetCurrencyAmount("EnergyPVP");
            _profileBridge.DebugAddCurrency("EnergyPVP", (int)cmp_pvpEnergyUpDown.Value - _currentPvpEnergy, OnEnergyAdded);
        }

        /// <summary>
        /// Shared callback for both energy cheats; it ends the "CheatEnergy" throbber whatever the
        /// response status.
        /// </summary>
        void OnEnergyAdded( UserInterfaceRequestResponse obj)
        {
            Root.GetControl<Throbber>().TransactionEnd("CheatEnergy");
        }


        /// <summary>
        /// Ends the level throbber whatever the response status; the stepper is not changed
        /// afterwards.
        /// </summary>
        void AddPlayerLevelCallbackHandler( UserInterfaceRequestResponse obj)
        {
            Root.GetControl<Throbber>().TransactionEnd("CheatLevelModifier");
        }

        /// <summary>
        /// Decrements GameplayBridge.DebugDay, then relabels both day buttons with the weekday one
        /// day either side of server time plus the new offset. For example, on a Wednesday with
        /// DebugDay 0, pressing this sets DebugDay to -1, so "-1" shows Monday and "+1" shows
        /// Wednesday.
        /// </summary>
        void DayMinusTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The server time is read before the offset changes; the offset is applied only
            // through AddDays, never to this value.
            var date = Root.GetBridge<PlayerProfileBridge>().Profile.GetServerTime();
            Root.GetBridge<GameplayBridge>().DebugDay--;
            var dayName = date.AddDays(Root.GetBridge<GameplayBridge>().DebugDay - 1).DayOfWeek.ToString();
            btn_dayMinus.Label = "-1 day (" + dayName + ")";
            dayName = date.AddDays(Root.GetBridge<GameplayBridge>().DebugDay + 1).DayOfWeek.ToString();
            btn_dayPlus.Label = "+1 day (" + dayName + ")";
        }

        /// <summary>
        /// Mirror of DayMinusTouchEndHandler: increments DebugDay, then recomputes both labels with
        /// the same -1 and +1 formulas.
        /// </summary>
        void DayPlusTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            var date = Root.GetBridge<PlayerProfileBridge>().Profile.GetServerTime();
            Root.GetBridge<GameplayBridge>().DebugDay++;
            var dayName = date.AddDays(Root.GetBridge<GameplayBridge>().DebugDay - 1).DayOfWeek.ToString();
            btn_dayMinus.Label = "-1 day (" + dayName + ")";
            dayName = date.AddDays(Root.GetBridge<GameplayBridge>().DebugDay + 1).DayOfWeek.ToString();
            btn_dayPlus.Label = "+1 day (" + dayName + ")";
        }

        void EloPlusBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Sends the "add" mode with +50; the Elo minus handler sends "add" with -50, and the
            // reset handler sends "set" with 1000.
            _profileBridge.DebugModifyElo("add", 50);
        }

        void EloMinusBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            _profileBridge.DebugModifyElo("add", -50);
        }

        void EloResetBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            _profileBridge.DebugModifyElo("set", 1000);
        }

        /// <summary>
        /// Passes the profile's current DebugProgressionUnlocked value to DebugUnlockMissions; the
        /// button is relabelled only when the callback arrives.
        /// </summary>
        void MissionBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetControl< Throbber >().TransactionBegin("CheatProgressionUnlock",null,true);
            Root.GetBridge<GameplayBridge>().DebugUnlockMissions(_profileBridge.Profile.DebugProgressionUnlocked, OnDebugUnlockMissions);
        }

        /// <summary>
        /// Refreshes the progression toggle from the profile and then closes the
        /// "CheatProgressionUnlock" throbber, whatever the response status.
        /// </summary>
        void OnDebugUnlockMissions(UserInterfaceRequestResponse response)
        {
            
            RefreshToggleMissionDisplay();
            Root.GetControl< Throbber >().TransactionEnd("CheatProgressionUnlock");
        }

        /// <summary>
        /// Shares its pattern with the other two Refresh methods and is called from Init and after
        /// each toggle. Enabled gives a blue background and an "Enabled" label; disabled gives a
        /// red background scaled to 0.8, then RefreshTextField.
        /// </summary>
        void RefreshToggleMOBADisplay()
        {
            if (DebugTweakers.TurnOnDebugMobaMenu)
            {
                btn_toggleMOBA.Label = "MOBA: Enabled";
                btn_toggleMOBA.AddBackground(UIAssetName.commonButton.btn_large_blue);
            }
            else
            {
                btn_toggleMOBA.Label = "MOBA: Disabled";
                btn_toggleMOBA.AddBackground(UIAssetName.commonButton.btn_large_red);
                btn_toggleMOBA.AssetBackground.ScaleX = btn_toggleMOBA.AssetBackground.ScaleY = 0.8f;
                btn_toggleMOBA.RefreshTextField();
            }
        }

        /// <summary>
        /// Same blue and red scheme for the string-ID flag, read from DebugTweakers.ShowStringID.
        /// </summary>
        void RefreshToggleStringIDDisplay()
        {
            if (DebugTweakers.ShowStringID)
            {
                btn_stringId.Label = "String ID: On";
                btn_stringId.AddBackground(UIAssetName.commonButton.btn_large_blue);
            }
            else
            {
                btn_stringId.Label = "String ID: Off";
                btn_stringId.AddBackground(UIAssetName.commonButton.btn_large_red);
                btn_stringId.AssetBackground.ScaleX = btn_stringId.AssetBackground.ScaleY = 0.8f;
                btn_stringId.RefreshTextField();
            }
        }

        /// <summary>
        /// Reads the flag from GameplayBridge.Profile, while MissionBtnTouchEndHandler reads it
        /// from PlayerProfileBridge.Profile.
        /// </summary>
        void RefreshToggleMissionDisplay()
        {
            if (Root.GetBridge<GameplayBridge>().Profile.DebugProgressionUnlocked)
            {
                btn_mission.Label = "Progression: Unlocked";
                btn_mission.AddBackground(UIAssetName.commonButton.btn_large_blue);
            }
            else
            {
                btn_mission.Label = "Progression: Locked";
                btn_mission.AddBackground(UIAssetName.commonButton.btn_large_red);
                btn_mission.AssetBackground.ScaleX = btn_mission.AssetBackground.ScaleY = 0.8f;
                btn_mission.RefreshTextField();
            }
        }
    }
}
