/*
 * Copies the id and calendar id of a time-limited calendar event into a view object. A null event
 * leaves both null.
 */
using Game;
using Ixtarex.Engine;

namespace UserInterface.Bridges.PlayerProfile.VO
{
	public class CalendarVO : VariableObject
	{
		public string SemID { get; set; }
		public string CalendarID { get; set; }

		public CalendarVO(TimeLimitedCalendarEvent data)
		{
			if (data != null)
			{
				SemID = data.Id;
				CalendarID = data.CalendarID;
			}
		}
	}
}
