/*
 * Builds the single-player mode selection screen. Init creates five mode buttons at fixed
 * positions, adds them as children and registers three of them as tutorial targets under string
 * keys that Destroy later removes. Touch handlers are attached only while the menu holds focus; on
 * gaining focus each button refreshes, and on losing it each is put to sleep. Pushing and popping
 * the menu swap the loading music. Touching the adventure, boss, blitz or special event button
 * pushes the matching menu, the last three only when the button reports itself unlocked.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Menus.BossDungeon;
using UserInterface.Menus.Main.Controls;
using UserInterface.Menus.SOLO.Adventure;
using UserInterface.Menus.Tower;
using Game;

namespace UserInterface.Menus.SOLO
{
    [Implements(typeof(IFastAccess))]
    public class SoloModes : MenuBase
    {
        #region Variables

        private MissionBridge _missionBridge;
        private GameplayBridge _gameplayBridge;

        // Buttons
        private GameModeButton btn_adventure;
        private GameModeButton btn_boss;
        private GameModeButton btn_blitz;
        private GameModeButton btn_specialEvent;
        private GameModeButton btn_coop;
        #endregion

        #region Initialization and destroy methods

        /// <summary>
        /// Only sets identifiers; every button field stays null until Init runs, so no member that
        /// touches the buttons can be used before then.
        /// </summary>
        public SoloModes()
        {
            Name = "menu_SoloModes";
            TitleStrId = "menu.singleplayer_title";

            ViewId = "menu_soloModes";
            Mockup = "dh6_solo_01.png";
        }

        /// <summary>
        /// Initialization
        /// </summary>
        protected override void Init()
        {
            base.Init();

            // Solo coop
            btn_coop = new GameModeButtonSmall(menuSlabs.solo_cooperation, false)
            {
                Name = "btn_coop",
                X = 1354,
                Y = 648,
                LabelID = "menu.coop_title",
                GameModes = new[] { LevelType.LVL_TYPE_COOP }
            };
            // The small buttons sit on a two-by-two grid with columns at X 730 and 1354 and rows
            // at Y 146 and 648. The adventure button at X 110 is the only one built with the
            // larger GameModeButton type, and coop is the only one given false as the
            // constructor's second argument.
            AddChild(btn_coop);

            // Solo boss event
            btn_specialEvent = new GameModeButtonSmall(menuSlabs.solo_specialEvent, true)
            {
                Name = "btn_specialEvent",
                X = 1354,
                Y = 146,
                LabelID = "menu.bossraids_special_event",
                GameModes = new[] { LevelType.ChampionEvent },
            };
            AddChild(btn_specialEvent);

            // Solo Blitz
            btn_blitz = new GameModeButtonSmall(menuSlabs.solo_blitz, true)
            {
                Name = "btn_blitz",
                X = 730,
                Y = 648,
                LabelID = "menu.ultimateblitz_title",
                GameModes = new[] { LevelType.Tower }
            };
            AddChild(btn_blitz);

            // Solo boss raids
            btn_boss = new GameModeButtonSmall(menuSlabs.solo_bossRaids, true)
            {
                Name = "btn_boss",
                X = 730,
                Y = 146,
                LabelID = "menu.bossraids_title",
                GameModes = new[] { LevelType.Dungeon }
            };
            AddChild(btn_boss);

            // Solo adventure
            btn_adventure = new GameModeButton(menuSlabs.solo_adventure, true)
            {
                Name = "btn_adventure",
                X = 110,
                Y = 146,
                LabelID = "menu.adventure_title",
                GameModes = new LevelType[1]
            };
            btn_adventure.PlayVFX("3d/VFX/menus/main/vfx_menus_single_adventure.bdae", 300, 455, 95, 0, 0, null);
            AddChild(btn_adventure);

            // Bridges
            _missionBridge = Root.GetBridge<MissionBridge>();
            // Both bridges are looked up once here and kept in fields, while the sound bridge is
            // fetched afresh on every use further down.
            _gameplayBridge = Root.GetBridge<GameplayBridge>();

            // Tutorial Bridge
            TutorialBridgeRef.RegisterTarget("solomodes_btn_adventure", btn_adventure, 0, 0, null);
            // These keys must match the strings passed to UnregisterTarget in Destroy. Renaming
            // only one side leaves a registration behind. The blitz button is registered under the
            // trial key, and the coop and special event buttons are never registered, so the
            // tutorial cannot point at them.
            TutorialBridgeRef.RegisterTarget("solomodes_btn_boss", btn_boss, 0, 0, null);
            TutorialBridgeRef.RegisterTarget("solomodes_btn_trial", btn_blitz, 0, 0, null);
        }
        /// <summary>
        /// Destroys the menu
        /// </summary>
        protected override void Destroy()
        {
            // Unregister Tutorial Targets
            TutorialBridgeRef.UnregisterTarget("solomodes_btn_adventure");
            // Targets are removed before base.Destroy, mirroring Init, where registration happens
            // after base.Init.
            TutorialBridgeRef.UnregisterTarget("solomodes_btn_boss");
            TutorialBridgeRef.UnregisterTarget("solomodes_btn_trial");

            base.Destroy();
        }
        #endregion

        #region Event Listeners Registration & Handling

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            // Every += here needs its matching -= in UnregisterFocusedListeners. Without it, each
            // return of focus would subscribe the handler again, and a single touch would then
            // push the same menu more than once.
            btn_adventure.TouchEnd += AdventureTouchEndHandler;
            btn_boss.TouchEnd += BossTouchEndHandler;
            btn_blitz.TouchEnd += BlitzTouchEndHandler;
            btn_specialEvent.TouchEnd += SpecialEventTouchEndHandler;
            btn_coop.TouchEnd += CoopTouchEndHandler;
        }
        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            btn_adventure.TouchEnd -= AdventureTouchEndHandler;
            btn_boss.TouchEnd -= BossTouchEndHandler;
            btn_blitz.TouchEnd -= BlitzTouchEndHandler;
            btn_specialEvent.TouchEnd -= SpecialEventTouchEndHandler;
            btn_coop.TouchEnd -= CoopTouchEndHandler;
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
            // Refreshing on every focus gain rather than once in Init means the buttons are read
            // again each time this menu becomes focused.
            btn_adventure.RefreshData(null);
            btn_blitz.RefreshData(null);
            btn_boss.RefreshData(null);
            btn_coop.RefreshData(null);
            btn_specialEvent.RefreshData(null);
        }
        protected override void OnFocusOut(object sender, EventArgs e)
        {
            base.OnFocusOut(sender, e);
            // Each of the five buttons refreshed in OnFocusIn is put to sleep here, so the two
            // lists must stay in step when a button is added.
            btn_adventure.SetAsleep();
            btn_boss.SetAsleep();
            btn_blitz.SetAsleep();
            btn_coop.SetAsleep();
            btn_specialEvent.SetAsleep();
        }

        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);

            // The current loading track is stopped before the hub track starts, so two tracks
            // never overlap. OnPush does the same with the adventure-mode track, giving each
            // direction its own music.
            Root.GetBridge<SoundBridge>().StopLoadingMusic();
            Root.GetBridge<SoundBridge>().PlayLoadingMusic("m_mainmenu_hub");
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);

            Root.GetBridge<SoundBridge>().StopLoadingMusic();
            Root.GetBridge<SoundBridge>().PlayLoadingMusic("m_ui_adventure_mode");
        }

        #region Event handling
        private void AdventureTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Only the adventure path stops the hub track before pushing; the other handlers leave
            // the music as it is.
            Root.GetBridge<SoundBridge>().StopMusic("m_mainmenu_hub", true);

            // This menu is on top already (its handlers run only while focused), so Adventure is
            // pushed straight over it.
            MenuStack.Push(typeof(Adventure.Adventure), null);
        }
        private void BossTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // On a locked button the touch does nothing, and nothing is shown to the player from
            // here.
            if (btn_boss.IsUnlocked)
            {
                MenuStack.Push(typeof(Menus.BossDungeon.BossDungeon), null);
            }
        }
        private void BlitzTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (btn_blitz.IsUnlocked)
            {
                // The blitz button's mode is LevelType.Tower, and touching it opens the Tower
                // menu.
                MenuStack.Push(typeof(UserInterface.Menus.Tower.Tower), null);
            }
        }
        private void SpecialEventTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (btn_specialEvent.IsUnlocked)
            {
                // This pushes the same BossDungeon menu type as the boss button, with a null
                // argument, so nothing passed from here tells the two entry points apart.
                MenuStack.Push(typeof(UserInterface.Menus.BossDungeon.BossDungeon), null);
            }
        }
        private void CoopTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        #endregion

        #endregion
    }
}
