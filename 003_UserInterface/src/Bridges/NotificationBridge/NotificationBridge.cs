/*
 * Connects the game's global notification component to the on-screen notification manager and to
 * the menus each notification opens. When the component raises NotificationReceived, the handler
 * schedules a delayed pass over the component's shared queue. That pass filters the queue, picks
 * one valid entry and merges groupable duplicates into it. It then clears the queue and displays
 * the chosen entry. Named locks set through SuspendNotifications block display until
 * ResumeNotifications removes them, and NotificationRedirection turns a shown notification into
 * menu pushes on top of the root menu.
 */
using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Engine.UI.Animation;
using UserInterface.Controls.NotificationManager;
using UserInterface.Managers;
using UserInterface.Menus.ActivityJournal;
using UserInterface.Menus.Arena;
using UserInterface.Menus.BossDungeon;
using UserInterface.Menus.Challenge;
using UserInterface.Menus.Inbox;
using UserInterface.Menus.MOBA;
using UserInterface.Menus.SOLO;
using UserInterface.Menus.SOLO.Adventure;
using UserInterface.Menus.Social;
using UserInterface.Menus.Tower;
using UserInterface.Utilities;

namespace UserInterface.Bridges.NotificationBridge
{
    public class NotificationBridge : Bridge
    {
        public const string KEY_ROOT = "KEY_ROOT";
        /// <summary>
        /// While this holds any key, ResolveNotificationQueue displays nothing, though its level
        /// and Challenge filters still run; SuspendNotifications keeps each key in it at most once.
        /// </summary>
        public List<string> NotificationLocks { get; set; }
        /// <summary>
        /// Names whose extra queued copies are folded into the single displayed notification; the
        /// constructor puts only inbox messages in it.
        /// </summary>
        public List<GameNotificationComponent.Notification.NotificationName> GroupableNames { get; set; }

        /// <summary>
        /// Looked up on every access through Stage and World, and null when either is missing.
        /// </summary>
        public GameNotificationComponent NotificationComponent
        {
            get { return Stage?.World?.GetGlobalComponent<GameNotificationComponent>(); }
        }

        public NotificationManager NotificationManager
        {
            get { return Root?.GetControl<NotificationManager>(); }
        }

        public NotificationBridge(RootManager root) : base(root)
        {
            // The handler is attached only if the component exists at construction, so a bridge
            // built without it never reacts to received notifications.
            if (NotificationComponent != null)
            {
                NotificationComponent.NotificationReceived += NotificationReceivedHandler;
            }

            GroupableNames = new List<GameNotificationComponent.Notification.NotificationName> {GameNotificationComponent.Notification.NotificationName.TYPE_INBOX_MESSAGE};

            NotificationLocks = new List<string>();
        }

        public override void Destroy()
        {
            if (NotificationComponent != null)
            {
                NotificationComponent.NotificationReceived -= NotificationReceivedHandler;
            }

            base.Destroy();
        }

        private void NotificationReceivedHandler()
        {
            // While a notification is still being shown, the pending entries are dropped rather
            // than kept for later; the delayed pass below still runs.
            if (NotificationManager.IsBusy)
            {
                NotificationComponent.NotificationQueue.Clear();
            }

            // Resolution is deferred through Tween.DelayedCall with the bridge's cancellation
            // token instead of running inside the event.
            Tween.DelayedCall(300.0f, ResolveNotificationQueue, null, _cancellationToken);
        }

        /// <summary>
        /// Returns the first element of type T and removes it from the list, so successive calls
        /// consume values in order; with no match it returns default, for example 0 for int.
        /// </summary>
        private T GetNotificationVariable<T>(List<object> list)
        {
            foreach (var obj in list)
            {
                if (obj is T)
                {
                    list.Remove(obj);
                    return (T) obj;
                }
            }
            return default(T);
        }

        #region Redirections

        private void DailyRedirection(GameNotificationComponent.Notification notification)
        {
            Root.MenuStack.Push(typeof(DailyQuests));
        }

        private void AchievementRedirection(GameNotificationComponent.Notification notification)
        {
            Root.MenuStack.Push(typeof(Achievements));
        }

        private void ChallengeRedirection(GameNotificationComponent.Notification notification)
        {
            Root.MenuStack.Push(typeof(Menus.Challenge.Challenge));
        }

        private void InboxMessageRedirection(GameNotificationComponent.Notification notification)
        {
            Root.MenuStack.Push(typeof(Menus.Inbox.Inbox));
        }

        private void NewGameModeRedirection(GameNotificationComponent.Notification notification)
        {
            // The mode index is consumed from Variables; if none is present the index is 0 and is
            // cast to LevelType as is.
            var gameModeIndex = GetNotificationVariable<int>(notification.Variables);
            var gameMode = (LevelType) gameModeIndex;

            // PVP_RANKING and any mode not listed push nothing, leaving the stack at the root menu
            // that NotificationRedirection popped back to.
            switch (gameMode)
            {
                case LevelType.SP_ADVENTURE:
                    Root.MenuStack.Push(typeof(SoloModes));
                    Root.MenuStack.Push(typeof(Adventure));
                    break;
                case LevelType.Dungeon:
                    Root.MenuStack.Push(typeof(SoloModes));
                    Root.MenuStack.Push(typeof(BossDungeon));
                    break;
                case LevelType.Tower:
                    Root.MenuStack.Push(typeof(SoloModes));
                    Root.MenuStack.Push(typeof(Tower));
                    break;
                case LevelType.CTF:
                    Root.MenuStack.Push(typeof(MobaModeSelection));
                    break;
                case LevelType.ONE_V_ONE:
                    Root.MenuStack.Push(typeof(MobaModeSelection));
                    // Arena is pushed with tabIndex 4, the same parameters
                    // NewRivalUnlockRedirection uses.
                    var parameters = new Dictionary<string, object>
                    {
                        {"tabIndex", 4}
                    };
                    Root.MenuStack.Push(typeof(Arena), parameters);
                    break;
                case LevelType.THREE_V_THREE:
                    Root.MenuStack.Push(typeof(MobaModeSelection));
                    Root.MenuStack.Push(typeof(Arena));
                    break;
                case LevelType.PVP_RANKING:
                    break;
            }
        }

        private void NewRivalUnlockRedirection(GameNotificationComponent.Notification notification)
        {
            Root.MenuStack.Push(typeof(MobaModeSelection));
            var parameters = new Dictionary<string, object>
            {
                {"tabIndex", 4}
            };
            Root.MenuStack.Push(typeof(Arena), parameters);
        }

        private void NewScenarioUnlockRedirection(GameNotificationComponent.Notification notification)
        {
            Root.MenuStack.Push(typeof(SoloModes));
            Root.MenuStack.Push(typeof(BossDungeon));
        }

        private void FriendRequestRedirection(GameNotificationComponent.Notification notification)
        {
            // Opens Social with its pending-request category selected.
            var menuParams = new SocialMenuParam((int)Social.SocialCategory.RequestPending);
            Root.MenuStack.Push(typeof(Menus.Social.Social), menuParams);
        }

        #endregion

        /// <summary>
        /// Returns false only for an inbox message whose first variable is an InboxMessage from
        /// "Shop"; every other notification, including null, counts as valid.
        /// </summary>
        private bool CheckValidNotification(GameNotificationComponent.Notification notification)
        {
            var valid = true;
            if (notification != null)
            {
                if (notification.NotifName == GameNotificationComponent.Notification.NotificationName.TYPE_INBOX_MESSAGE)
                {
                    if (notification.Variables?.Count > 0 && notification.Variables[0] is InboxMessage && ((InboxMessage) notification.Variables[0]).From == "Shop")
                    {
                        valid = false;
                    }
                }
            }

            return valid;
        }

        /// <summary>
        /// The param argument is not read; it lets the method be passed straight to
        /// Tween.DelayedCall.
        /// </summary>
        public void ResolveNotificationQueue(object param = null)
        {
            if (Stage == null || Root == null)
            {
                return;
            }

            // Players at level 8 or below never see daily-quest notifications; they are removed
            // from the queue.
            if (Root.GetBridge<PlayerProfile.PlayerProfileBridge>().GetPlayerLevel() <= 8)
            {
                NotificationComponent.NotificationQueue.RemoveAll(x => x.NotifName == GameNotificationComponent.Notification.NotificationName.TYPE_DAILY_QUEST);
            }

            // Arena notifications redirect to Challenge, so they are dropped while Challenge is
            // already the top menu.
            if (Root.MenuStack.Top is Menus.Challenge.Challenge)
            {
                NotificationComponent.NotificationQueue.RemoveAll(x => x.NotifName == GameNotificationComponent.Notification.NotificationName.TYPE_ARENA);
            }

            if (NotificationLocks.Count <= 0)
            {
                // A running tutorial discards the whole queue rather than delaying it.
                if (Root.GetBridge<Tutorial.TutorialBridge>().IsTutorialRunning)
                {
                    NotificationComponent.NotificationQueue.Clear();
                    return;
                }

                // When a notification is already on screen, the queue is left untouched for a
                // later pass.
                if (NotificationManager.CurrentNotification == null)
                {
                    GameNotificationComponent.Notification notification = null;
                    // Sorts ascending, so the lowest Priority value is shown first; with
                    // priorities 2, 0 and 1 the entry with 0 is taken.
                    NotificationComponent.NotificationQueue.Sort((x, y) => x.Priority.CompareTo(y.Priority));
                    // Shifts entries off the front until a valid one turns up; invalid entries
                    // taken this way are discarded.
                    while (NotificationComponent.NotificationQueue?.Count > 0 && notification == null)
                    {
                        notification = NotificationComponent.NotificationQueue.Shift();
                        if (!CheckValidNotification(notification))
                        {
                            notification = null;
                        }
                    }

                    if (notification == null)
                    {
                        return;
                    }

                    // For example, with three inbox messages queued, the first is taken and the
                    // other two removed, so TextID gets the "_grouped" suffix and TextParams gains
                    // "2".
                    if (GroupableNames.Contains(notification.NotifName))
                    {
                        var removed = NotificationComponent.NotificationQueue.RemoveAll(x => x.NotifName == notification.NotifName);
                        if (removed > 0)
                        {
                            notification.TextID = notification.TextID + "_grouped";
                            notification.TextParams.Add(removed.ToString());
                        }
                    }

                    if (notification.NotifName == GameNotificationComponent.Notification.NotificationName.TYPE_INBOX_MESSAGE)
                    {
                        // Showing an inbox notification resets the stored read flags to an empty
                        // list.
                        LocalStorageManager.SetData(LocalStorageManager.KEY_INBOX_MESSAGE_READ, new List<bool>());
                    }

                    NotificationComponent.NotificationQueue.Clear(); // Clear stack after selecting the notification to be displayed so we never leave old notification on the stack
                    NotificationManager.DisplayNotification(notification);
                }
            }
        }

        /// <summary>
        /// A key already held is not added again, so one ResumeNotifications call with that key
        /// releases it; any notification on screen is cleared at once.
        /// </summary>
        public void SuspendNotifications(string key)
        {
            if (!NotificationLocks.Contains(key))
            {
                NotificationLocks.Add(key);
            }

            NotificationManager.ClearNotification();
        }

        /// <summary>
        /// Removing a key that is not held does nothing, and a resolve pass is scheduled even when
        /// other keys still block display.
        /// </summary>
        public void ResumeNotifications(string key)
        {
            if (NotificationLocks.Contains(key))
            {
                NotificationLocks.Remove(key);
            }

            Tween.DelayedCall(300.0f, ResolveNotificationQueue, null, _cancellationToken);
        }

        public void NotificationRedirection(GameNotificationComponent.Notification notification = null)
        {
            // Redirection needs the root class's menu on the stack, because the steps below pop
            // back to it.
            if (Root == null || Root.RootClass == null || Root.MenuStack.GetMenuByType(Root.RootClass) == null)
            {
                return;
            }

            if (notification == null)
            {
                // With no argument, the notification currently on screen is used.
                notification = NotificationManager.CurrentNotification;
            }

            if (notification == null)
            {
                return;
            }

            // In the Action environment the notification is stored under
            // "UI_NotificationRedirection" and the hub is loaded instead of pushing menus now.
            if (Root.Environment == RootManager.EnvironmentTypes.Action)
            {
                Root.SetCachedData("UI_NotificationRedirection", notification);
                Root.GetBridge<Gameplay.GameplayBridge>().LoadHUB();
                return;
            }

            // Everything above the root menu is popped first, so the menus pushed below sit
            // directly on it.
            Root.MenuStack.PopAllAbove(Root.RootClass);
            switch (notification.NotifName)
            {
                case GameNotificationComponent.Notification.NotificationName.TYPE_ACHIEVEMENT:
                    AchievementRedirection(notification);
                    break;
                case GameNotificationComponent.Notification.NotificationName.TYPE_ARENA:
                    ChallengeRedirection(notification);
                    break;
                case GameNotificationComponent.Notification.NotificationName.TYPE_DAILY_QUEST:
                    DailyRedirection(notification);
                    break;
                case GameNotificationComponent.Notification.NotificationName.TYPE_INBOX_MESSAGE:
                    InboxMessageRedirection(notification);
                    break;
                case GameNotificationComponent.Notification.NotificationName.TYPE_NEW_GAME_MODE:
                    NewGameModeRedirection(notification);
                    break;
                // Both rival-unlock types lead to the same Arena tab.
                case GameNotificationComponent.Notification.NotificationName.TYPE_NEW_RANKING_RIVAL_UNLOCKED:
                    NewRivalUnlockRedirection(notification);
                    break;
                case GameNotificationComponent.Notification.NotificationName.TYPE_NEW_RIVAL_UNLOCKED:
                    NewRivalUnlockRedirection(notification);
                    break;
                case GameNotificationComponent.Notification.NotificationName.TYPE_NEW_SCENARIO_UNLOCKED:
                    NewScenarioUnlockRedirection(notification);
                    break;
                case GameNotificationComponent.Notification.NotificationName.TYPE_FRIEND_REQUEST:
                    FriendRequestRedirection(notification);
                    break;
            }
        }
    }
}
