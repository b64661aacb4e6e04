/*
 * Value object, a specific data structure that is sent to Unity UI to display.
 * Not all bridges will need a VO - simple bridges just return a string, from
 * a Action<Action<string>> param and do not need a VO.
 * More complex ones benefit from a VO as the UI is able to display
 * multiple variables returned in one go.
 */

namespace UserInterface.Bridges.Setting.VO
{
	//sample of structure for a Setting value object
	
	public class SettingVO : VariableObject {
		
		//The main Settings
		public float MusicVolume;
		/// <summary>
		/// Volumes are set to 1f as the full level in the debug setting.
		/// </summary>
		public float SFXVolume;
		/// <summary>
		/// Not filled by GetSetting or written by Save in the settings bridge.
		/// </summary>
		public LanguageType LanguageType;
		
		public bool IsPlayerCombatTextOn;
		public bool IsAllyCombatTextOn;
		public bool IsEnemyCombatTextOn;

		public bool IsPlayerBuffIconOn;
		public bool IsAllyBuffIconOn;
		public bool IsEnemyBuffIconOn;

		public bool IsPowerSavingOn;

		public bool IsNotificationsOn;
		
		public SettingVO() { }
	}
}
