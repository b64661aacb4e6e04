using System;
using Game;
using Ixtarex.Engine;
using UserInterface.Bridges.Gameplay;
using UserInterface.Managers;

namespace UserInterface.Bridges.Tracking
{
    /// <summary>
    /// Analytics of the UI: which menu and tab have focus, which button was touched last, where
    /// a mission was started from and how long it lasted. Each change is raised as an event for
    /// the tracking of the game.
    /// </summary>
    public class TrackingBridge : Bridge
    {
        /// <summary>
        /// Where the next mission is started from; shared by all roots, since a mission starts in
        /// one root and ends in another.
        /// </summary>
        public static MissionRedirection StartMissionRedirection { get; set; }

        public event EventHandler<UITrackingEventArgs> MenuTracked;
        public event EventHandler<UITrackingMissiondEndEventArgs> MissionEnded;

        public string CurrentMenu { get; private set; }

        public int CurrentTab { get; private set; }

        public string LastTouchId { get; set; }

        public TrackingBridge(RootManager root) : base(root)
        {
        }

        /// <summary>
        /// A menu taking focus starts on its first tab.
        /// </summary>
        public void FocusMenu(string menu)
        {
            CurrentMenu = menu;
            CurrentTab = 0;
            DispatchMenuTracked();
        }

        public void FocusTab(int tab)
        {
            CurrentTab = tab;
            DispatchMenuTracked();
        }

        public void DispatchEndMission(Time time)
        {
            MissionEnded?.Invoke(this, new UITrackingMissiondEndEventArgs { Time = time, LevelType = GameplayBridge.LevelType });
        }

        private void DispatchMenuTracked()
        {
            MenuTracked?.Invoke(this, new UITrackingEventArgs { CurrentMenu = CurrentMenu, CurrentTab = CurrentTab, ButtonId = LastTouchId });
        }
    }
}
