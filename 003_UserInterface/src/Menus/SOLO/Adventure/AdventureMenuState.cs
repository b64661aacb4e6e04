/*
 * Adventure menu states with explicit consecutive values from 0 to 24. Most phases come as a
 * start, run or idle, end triple: init, normal, chest opening, dialog, mission popup and champion
 * ads. Champion ads also has a reserved state before its start. Edit mode nests a node-moving
 * triple between EDIT_IDLE and EDIT_END. Because every value is explicit, reordering the lines
 * does not renumber the states.
 */
namespace UserInterface.Menus.SOLO.Adventure
{
	public enum AdventureMenuState
	{
		INIT_START = 0,
		INIT_RUN = 1,
		INIT_END = 2,
		NORMAL_START = 3,
		NORMAL_IDLE = 4,
		NORMAL_END = 5,
		OPEN_CHEST_START = 6,
		OPEN_CHEST_RUN = 7,
		OPEN_CHEST_END = 8,
		DIALOG_START = 9,
		DIALOG_RUN = 10,
		DIALOG_END = 11,
		MISSION_POPUP_START = 12,
		MISSION_POPUP_IDLE = 13,
		MISSION_POPUP_END = 14,
		CHAMPION_ADS_RESERVED = 15,
		CHAMPION_ADS_START = 16,
		CHAMPION_ADS_IDLE = 17,
		CHAMPION_ADS_END = 18,
		EDIT_START = 19,
		EDIT_IDLE = 20,
		EDIT_NODE_MOVING_START = 21,
		EDIT_NODE_MOVING_RUN = 22,
		EDIT_NODE_MOVING_END = 23,
		EDIT_END = 24
	}
}
