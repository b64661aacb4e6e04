/*
 * Lobby view of a player: identity, team, level, chosen champions and ready flags, stored as plain
 * fields.
 */
using UserInterface.Managers;

namespace UserInterface.Bridges.PlayerProfile.VO
{
	public class PlayerVO
	{
		public string PlayerId;

		private string _playerName;
		public string PlayerName
		{
			get { return _playerName; }
			set
			{
				_playerName = value;
				// The getter returns the font-adjusted string, not the raw value that was
				// assigned.
				_playerName = LocalizationManager.ApplyIdealFont(_playerName);
			}
		}
		public string TeamName;
		public int PlayerLevel;
		public int Index;
		public ChampionVO PlayerChampionVo;
		public ChampionVO SelectedChampionVo;

		public bool IsLobbyReady;
		public bool IsReady;
		public bool IsHost { get; set; }
		public bool IsActivePlayer;
		public bool IsChampionSelected;

	}
}
