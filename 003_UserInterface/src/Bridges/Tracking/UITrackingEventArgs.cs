/*
 * Two plain property bags carry UI tracking data: one holds the current menu, tab index and
 * pressed button id, the other a finished mission's time and level type.
 */
namespace UserInterface.Bridges.Tracking
{
    public class UITrackingEventArgs
    {
        public string CurrentMenu
        {
            get;
            set;
        }

        public int CurrentTab
        {
            get;
            set;
        }
        public string ButtonId
        {
            get;
            set;
        }
    }
    public class UITrackingMissiondEndEventArgs
	{
		public Ixtarex.Engine.Time Time
		{
			get;
			set;
		}

		public Game.LevelType LevelType {
			get;
			set;
		}
	}
    
}
