/*
 * Copies one arena league definition's icon path, name string id, minimum points and minimum rank
 * into a view object; a null definition leaves these fields at their defaults. The constructor
 * leaves Rewards null, and GetArenaLeagueByIndex fills it.
 */
using System.Collections.Generic;
using Game;
using UserInterface.Assets;
using static Game.ExtensionMethods;

namespace UserInterface.Bridges.AsyncPVP.VO
{
	public class ArenaLeagueVO
	{
        public string LeagueIcon { get; set; }
        public string LeagueNameStrId { get; set; }

        public float MinimumPoints { get; set; }
        public int  MinimumRank { get; set; }
        public List<UserInterface.Bridges.PlayerProfile.VO.RewardVO> Rewards { get; set; }

        public ArenaLeagueVO(ArenaTableComponent.LeagueInfo data) {

            if (data != null) {
                LeagueIcon      = data.LeagueImagePath;
                LeagueNameStrId = data.StringLeagueName;
                MinimumPoints   = data.MinimumPoints;
                MinimumRank     = data.MinimumRank;
            }
        }
    }
}
