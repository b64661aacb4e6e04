/*
 * Builds the metagame hub root. The constructor sets Main as the base menu and the hub track as
 * music. CreateBridges adds seven metagame bridges on top of the base set. InitiateFlow resets
 * touch input, switches music, and then rebuilds the menu stack from redirection values left in
 * the cached data by earlier screens. Each value is released as it is read, so it acts only once.
 * A shop redirection without CRM store data is deferred until the profile raises CrmRefreshed, and
 * CrmRefreshedHandler then finishes it.
 */
using System;
using System.Collections.Generic;
using UserInterface.Managers;
using UserInterface.Bridges.Animation;
using UserInterface.Bridges.Gacha;
using UserInterface.Bridges.Leaderboards;
using UserInterface.Bridges.Lore;
using UserInterface.Bridges.MMOMap;
using UserInterface.Bridges.Research;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.LiveOps;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.NotificationBridge;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.MOBA;
using UserInterface.Menus.Main;
using UserInterface.Menus.Shop;
using UserInterface.Menus.Arena;
using UserInterface.Menus.Guild;
using UserInterface.Menus.PowerUp;
using UserInterface.Menus.MOBA;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.SOLO;
using UserInterface.Menus.SOLO.Adventure;
using UserInterface.Menus.TeamSelection;
using UserInterface.Menus.BossDungeon;
using UserInterface.Menus.Tower;
using UserInterface.Bridges.Tutorial;
using UserInterface.Bridges.PlayerProfile;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Controls.Throbber;
using UserInterface.Bridges.Tracking;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface
{
    public class RootMeta : RootManager
    {
        public RootMeta() : base()
        {
            Environment = EnvironmentTypes.Metagame;
            RootClass = typeof(Main);
            RootMusic = "m_mainmenu_hub";
        }

        protected override void Destroy(object sender, EventArgs e)
        {
            
            base.Destroy(sender, e);
            
        }

        /// <summary>
        /// Calls the base first so the common bridges exist before the metagame ones are added.
        /// </summary>
        protected override void CreateBridges()
        {
            base.CreateBridges();
            RegisterBridge(typeof(AnimationBridge));
            RegisterBridge(typeof(GachaBridge));
            RegisterBridge(typeof(LeaderboardsBridge));
            RegisterBridge(typeof(PlayerGuideBridge));
            RegisterBridge(typeof(MMOMapBridge));
            RegisterBridge(typeof(ResearchBridge));
            RegisterBridge(typeof(ShopBridge));
        }


        protected override void InitiateFlow()
        {
            base.InitiateFlow();
            // Points touch input at this root's stage and resets it before any menu is pushed.
            FlashEngine.Instance.TouchManager.ActiveStage = Stage;
            FlashEngine.Instance.TouchManager.Reset();
            // Once the hub has been reached, RootLoading no longer shows the first-loading menu.
            SetCachedData<bool>("UI_IsFirstLoading", false);
            ColladaManager.KeepInCache(false);

            GetBridge<AsyncPVPBridge>().RefreshArenaState();

            SetPointcutsState(true);

            var bridge = GetBridge<SoundBridge>();
            // The loading track is stopped before the sound snapshot is pushed and the hub music
            // (RootMusic) is started.
            bridge.StopLoadingMusic();
            bridge.PushSnapshot("MAIN_MENU_DEFAULT");
            bridge.PlayLoadingMusic(RootMusic);

            // All three redirection values are read and released up front, whichever branch is
            // taken below.
            string uriRedirection = GetAndReleaseCachedData<string>("UI_liveOpsRedirection");
            GameNotificationComponent.Notification notificationRedirection = GetAndReleaseCachedData<GameNotificationComponent.Notification>("UI_NotificationRedirection");
            Type redirection = GetAndReleaseCachedData<Type>("UI_Redirection");

            // A shop redirection skips the base push here, because the shop branch pushes
            // RootClass itself, either at once or in CrmRefreshedHandler. This keeps Main directly
            // under the shop.
            if (redirection != typeof(ShopView))
            {
                MenuStack.Push(RootClass);
            }

            // Only one redirection is followed, in priority order: a live-ops URI, then a
            // notification, then a menu type.
            if (!string.IsNullOrEmpty(uriRedirection))
            {
                GetBridge<LiveOpsBridge>().Redirect(uriRedirection);
            }
            else if (notificationRedirection != null)
            {
                GetBridge<NotificationBridge>().NotificationRedirection(notificationRedirection);
            }
            else if (redirection != null)
            {
                if (redirection == typeof(TeamSelection))
                {
                    // The level is set on the gameplay bridge before GameplayBridge.LevelType is
                    // read for the game mode and the switch. For a Tower level, for example, the
                    // stack ends as Main, SoloModes, Tower, TeamSelection.
                    GetBridge<GameplayBridge>().SetCurrentLevel(GetAndReleaseCachedData<LevelDescriptor>("UI_CurrentLevel"));
                    ActiveGameMode = GetActiveGameMode(GameplayBridge.LevelType);
                    switch (GameplayBridge.LevelType)
                    {
                        case LevelType.Dungeon:
                            MenuStack.Push(typeof(SoloModes));
                            MenuStack.Push(typeof(BossDungeon));
                            break;
                        case LevelType.SP_ADVENTURE:
                            MenuStack.Push(typeof(SoloModes));
                            MenuStack.Push(typeof(Adventure));
                            break;
                        case LevelType.Tower:
                            MenuStack.Push(typeof(SoloModes));
                            MenuStack.Push(typeof(UserInterface.Menus.Tower.Tower));
                            break;
                        // Any other level type builds the same stack as an adventure level.
                        default:
                            MenuStack.Push(typeof(SoloModes));
                            MenuStack.Push(typeof(Adventure));
                            break;
                    }
                    MenuStack.Push(typeof(TeamSelection));
                }
                else if (redirection == typeof(Rivals))
                {
                    // Rivals is never pushed itself. Arena is opened under MobaModeSelection with
                    // a tabIndex of 4 instead.
                    MenuStack.Push(typeof(MobaModeSelection));
                    Dictionary<string, object> instanceUiParams = new Dictionary<string, object>();
                    instanceUiParams["tabIndex"] = 4;
                    MenuStack.Push(typeof(Arena), instanceUiParams);
                }
                else if (redirection == typeof(Arena))
                {
                    MenuStack.Push(typeof(MobaModeSelection));
                    MenuStack.Push(typeof(Arena));
                }
                else if (redirection == typeof(UserInterface.Menus.PowerUp.PowerUp))
                {
                    InventoryBridge inventoryBridge = GetBridge<InventoryBridge>();
                    // Selects the champion at index 0 of the sorted list before ChampionInventory
                    // and the power-up menu are pushed.
                    inventoryBridge.SelectedChampionID = inventoryBridge.GetChampionFromSortedList(0).UniqueID;
                    MenuStack.Push(typeof(ChampionInventory));
                    MenuStack.Push(redirection);
                }
                else if (redirection == typeof(GearPowerUp))
                {
                    MenuStack.Push(typeof(ChampionInventory));
                    MenuStack.Push(redirection);
                }
                else if (redirection == typeof(UserInterface.Menus.Tower.Tower))
                {
                    MenuStack.Push(typeof(SoloModes));
                    MenuStack.Push(redirection);
                }
                else if (redirection == typeof(ChampionInventory))
                {
                    // The inventory is pushed with whatever detail parameters were cached for this
                    // redirection.
                    ChampionInventoryParams championInventoryParams = GetAndReleaseCachedData<ChampionInventoryParams>("UI_RedirectionDetail");
                    MenuStack.Push(typeof(ChampionInventory), championInventoryParams);
                }
                else if (redirection == typeof(ShopView))
                {
                    // A missing CRM gives a null component through the null-conditional call. Any
                    // missing link in the config chain down to Items sends the flow to the
                    // deferred path.
                    GameCrmComponent crmComponent = GameApplication.Instance.World.CRM?.GetUserComponent<GameCrmComponent>();
                    if (crmComponent != null && crmComponent.CrmConfig != null && crmComponent.CrmConfig.IapStore != null && crmComponent.CrmConfig.IapStore.Items != null)
                    {
                        // The cached tab index must be a numeric string, because Int32.Parse
                        // throws otherwise. For example, "2" opens the shop with tabIndex 2.
                        int tabIndex = Int32.Parse(GetAndReleaseCachedData<string>("UI_RedirectionTabIndex"));
                        Dictionary<string, object> instanceUiParams = new Dictionary<string, object> { { "tabIndex", tabIndex } };
                        MenuStack.Push(RootClass);
                        MenuStack.Push(typeof(ShopView), instanceUiParams);    
                    }
                    else
                    {
                        // The throbber transaction stays open until CrmRefreshedHandler ends it
                        // under the same "CRMRefresh" key.
                        GetControl<Throbber>().TransactionBegin("CRMRefresh");
                        Profile.CrmRefreshed += CrmRefreshedHandler;
                    }
                }
                else if (redirection == typeof(UserInterface.Menus.MOBA.MobaLobby))
                {
                    // The lobby is not pushed here. Only MobaModeSelection is pushed, and the
                    // cached room id is handed to the moba bridge to accept the invitation.
                    MenuStack.Push(typeof(MobaModeSelection));
                    string roomId = GetAndReleaseCachedData<string>("UI_MobaInvitationRoomId");
                    GetBridge<MobaBridge>().AcceptInvitation(roomId);
                }
                else if (redirection == typeof(Adventure))
                {
                    MenuStack.Push(typeof(SoloModes));
                    MenuStack.Push(typeof(Adventure));
                }
                else
                {
                    // Any other redirection type is pushed as is, directly on top of Main.
                    MenuStack.Push(redirection);
                }
            }


            // Only a TeamSelection redirection keeps the current mission-redirection value for
            // tracking. Every other path resets it to Unknown.
            if (redirection == null || redirection != typeof(TeamSelection))
            {
                TrackingBridge.StartMissionRedirection = MissionRedirection.Unknown;
            }
            // The tutorial starts last, after the menu stack has been built.
            GetBridge<TutorialBridge>().StartTutorial();
        }

        private void CrmRefreshedHandler(object sender, EventArgs e)
        {
            // Unsubscribes first so the handler runs once. It then repeats the same pushes as the
            // immediate shop path: Main, then ShopView with the cached tab index.
            Profile.CrmRefreshed -= CrmRefreshedHandler;
            GetControl<Throbber>().TransactionEnd("CRMRefresh");
            int tabIndex = Int32.Parse(GetAndReleaseCachedData<string>("UI_RedirectionTabIndex"));
            Dictionary<string, object> instanceUiParams = new Dictionary<string, object> { { "tabIndex", tabIndex } };
            MenuStack.Push(RootClass);
            MenuStack.Push(typeof(ShopView), instanceUiParams);
        }
    }
}
