using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Bridges.PlayerProfile.VO;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Bridges.PlayerProfile;
using Ixtarex.Aspects;

namespace UserInterface.Menus.MOBA.Controls
{
    /// <summary>Sprite for player avatar + nickname for lobby champion portraits items.</summary>
    [FastAccess(true)]
    public class MobaLobbyChampionPortraitItem : ChampionPortraitItem
    {
        /// <summary>Shows if this user is ready or not with game.</summary>        
        public bool IsReady { get; set; }
        /// <summary> Player VO for events</summary>
        public PlayerVO PlayerVo { get; set; }

        private bool isLobbyReady = false;
        /// <summary>
        /// Unlike IsReady, this property keeps the base selection state in step with it.
        /// </summary>
        public bool IsLobbyReady
        {
            get
            {
                return isLobbyReady;
            }
            set
            {
                // Setting the lobby-ready flag also sets IsSelected to the same value, so the
                // selected look of the portrait always follows the ready state.
                IsSelected = isLobbyReady = value;
            }            
        }
    }
}
