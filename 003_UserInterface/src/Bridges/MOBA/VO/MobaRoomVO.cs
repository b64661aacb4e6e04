/*
 * Carries a lobby room's state for the interface: its ID, the players, capacity, owner name and
 * ID, and the current matchmaking lobby state.
 */
using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile.VO;
using Game;

namespace UserInterface.Bridges.MOBA.VO
{
    public class MobaRoomVO : VariableObject
    {
        public string RoomId { get; set; }
        /// <summary>
        /// This has no initializer, so it stays null until a caller assigns it.
        /// </summary>
        public List<PlayerVO> Players { get; set; }
        public int Capacity { get; set; }
        public string OwnerName { get; set; }
        public string OwnerId { get; set; }
        public GameMatchmakingComponent.MultiplayerLobbyState CurrentLobbyState { get; set; }
    }
}
