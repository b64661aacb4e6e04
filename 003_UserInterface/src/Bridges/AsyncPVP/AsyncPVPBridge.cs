/*
 * Serves the arena screens by wrapping the player profile's arena calls and the global arena
 * table. Opponent entries from Profile.ArenaOpponentList become AsyncOpponentVO instances built
 * with the root manager. League definitions from ArenaTableComponent become ArenaLeagueVO or
 * LeagueInfo results. Arena status is fetched asynchronously, and when the caller gives no
 * callback the result is rebroadcast through the ArenaStateUpdate event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Bridges.Social.VO;
using UserInterface.Config;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;
using UserInterface.Menus.HUD;
using UserInterface.Utilities;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash;
using Game;
using Threading = System.Threading.Tasks;
using Ixtarex.Util;
using static Game.ExtensionMethods;

namespace UserInterface.Bridges.AsyncPVP {
    public class ArenaEventArgs {
        public Game.PlayerProfileComponent.EventStatus EventStatus { get; set; }
    }

	public class AsyncPVPBridge : Bridge {
		public delegate void ArenaEventHandler(object sender, ArenaEventArgs args);
        public event ArenaEventHandler ArenaStateUpdate;

        public string PVPEnergy   { get { return "Energy"; } }
        public string PVPCurrency { get { return "Pvp"; } }
        public string PVPTrophy   { get { return "AsyncPVPTrophy"; } }
        public AsyncOpponentVO PreSelectedOpponent { get; set; }

        /// <summary>
        /// Returns false instead of throwing when Root or its Profile is null.
        /// </summary>
        public bool IsArenaAvailable {
            get {
                return Root?.Profile?.IsCurrentEventAvailable(Game.PlayerProfileComponent.EventType.Arena) ?? false;
            }
        }

        public AsyncPVPBridge(RootManager root) : base(root) {
        }

		public override void Destroy() {
			base.Destroy();
		}

        private AsyncOpponentVO CreateOpponentVO(Game.PlayerProfileComponent.ArenaOpponent data = null) {
            return new AsyncOpponentVO(data, Root);
        }
        
        public bool CanRefreshOpponents() {
            return Profile.CanRefreshOpponentList();
        }

        /// <summary>
        /// Gives the seconds from server time to the next free refresh without clamping: a refresh
        /// due in 90 seconds gives 90, and one already past gives a negative value.
        /// </summary>
        public Ixtarex.Engine.Time GetRefreshTimer() {
            return Ixtarex.Engine.Time.FromSeconds((float)(Profile.NextFreeRefresh - Profile.GetServerTime()).TotalSeconds);
        }
        
        public bool IsOpponentLoaded() {
            return Profile.IsArenaOpponentLoaded();
        }

        public void LoadOpponents(Action<Game.UserInterfaceRequestResponse> callback) {
            Profile.LoadArenaOpponent(callback);
        }

        public void RequestOpponents(bool isFreeRefresh, Action<Game.PlayerProfileComponent.RefreshArenaOpponentListResult> callback) {
            Profile.GetArenaOpponent(isFreeRefresh, callback);
        }

        /// <summary>
        /// Returns null when the opponent list is missing or no entry's FedId equals the selected
        /// id; otherwise the index of the first match goes through GetOpponent.
        /// </summary>
        public AsyncOpponentVO GetSelectedOpponent() {
            if (Profile.ArenaOpponentList == null) return null;

            var idx = Profile.ArenaOpponentList.FindIndex(x => x.FedId == Profile.SelectedArenaOpponent);
            if (idx < 0) return null;

            return GetOpponent(idx);
        }

        /// <summary>
        /// Both branches start the same status request on the world's cancellation token without
        /// awaiting it. A supplied callback replaces RefreshArenaStateCallback, so ArenaStateUpdate
        /// is raised only when callback is null.
        /// </summary>
        public void RefreshArenaState(Action<Game.PlayerProfileComponent.EventStatusResponse> callback = null)
        {
            if(callback == null) MoreAsync.FireAndForgetTask(Profile.GetEventStatusTask(this.Stage.World.CancellationToken, Game.PlayerProfileComponent.EventType.Arena, RefreshArenaStateCallback));
            else MoreAsync.FireAndForgetTask(Profile.GetEventStatusTask(this.Stage.World.CancellationToken, Game.PlayerProfileComponent.EventType.Arena, callback));
        }

        /// <summary>
        /// Copies only the status from the response into new event args; nothing happens if no one
        /// has subscribed.
        /// </summary>
        private void RefreshArenaStateCallback(Game.PlayerProfileComponent.EventStatusResponse obj)
        {
            ArenaEventArgs ea = new ArenaEventArgs();

            ea.EventStatus = obj.EventStatus;


            ArenaStateUpdate?.Invoke(this, ea);
        }

        public void GetPVPRank(Action<Game.PlayerProfileComponent.ArenaRankResult> callback) {

            Profile.GetArenaRank(callback);
        }

        public void GetArenaScore(Action<int> callback)
        {
            Profile.GetArenaScore(callback);
        }
        
        public int GetLeagueCount() {
            var leagueDefs = Stage.World.GetGlobalComponent<ArenaTableComponent>().GetLeagueDefinitions(Game.PlayerProfileComponent.EventType.Arena);
            
			return leagueDefs.Count;
		}

        /// <summary>
        /// With isDescending the index counts from the last league: with five leagues, 0 maps to 4
        /// and 4 maps to 0. The same flipped index selects both the league definition and its
        /// rewards.
        /// </summary>
        public ArenaLeagueVO GetArenaLeagueByIndex(int index, bool isDescending = true) {

            if (isDescending)
                index = (GetLeagueCount() - 1) - index;

            var tableComponent = Stage.World.GetGlobalComponent<Game.ArenaTableComponent>();
            var leagueDefs = tableComponent.GetLeagueDefinitions(Game.PlayerProfileComponent.EventType.Arena);

            var crm = Stage.World.CRM;
            // Falls back to the enum's default maintenance type when there is no CRM or no CRM
            // component for this player.
            var maintenanceType = crm?.GetUserComponent<GameCrmComponent>(Profile.FedId)?.GetMaintenanceType(Game.PlayerProfileComponent.EventType.Arena) ?? default;
            int currentSeason = Profile.GetCurrentEventIndex(Game.PlayerProfileComponent.EventType.Arena);
            var session = Stage.World.GetGlobalComponent<Game.ArenaTableComponent>();
            var rewardList = session.GetRewardListByIndex(maintenanceType, Game.PlayerProfileComponent.EventType.Arena, currentSeason, index);
            // ElementAtOrDefault gives null past the end, so an out-of-range index yields a VO
            // with default fields plus whatever rewards the table returned.
            var vo = new ArenaLeagueVO( leagueDefs.ElementAtOrDefault(index) );

            vo.Rewards = new List<Bridges.PlayerProfile.VO.RewardVO>();
            foreach (var reward in rewardList)
            {
                vo.Rewards.Add(new Bridges.PlayerProfile.VO.RewardVO(reward, Root.GetBridge<PlayerProfile.InventoryBridge>()));
            }

            return vo;
        }

        /// <summary>
        /// Returns the last definition whose MinimumPoints is at most points and, when rank is not
        /// negative, whose MinimumRank is at least rank; the default -1 skips the rank test. With
        /// minimums 0, 500 and 1200 listed in that order, 800 points picks the 500 league. The
        /// result is null if no league qualifies.
        /// </summary>
        public ArenaTableComponent.LeagueInfo GetArenaInfoByPoints(int points, int rank = -1) {

            var tableComponent = Stage.World.GetGlobalComponent<Game.ArenaTableComponent>();
            var leagueDefs = tableComponent.GetLeagueDefinitions(Game.PlayerProfileComponent.EventType.Arena);
            
			return leagueDefs.Where(x => x.MinimumPoints <= points  && (rank < 0 || x.MinimumRank >= rank)).LastOrDefault();
		}

        public string GetPVPBuff() {
            return "Big buff oh yeah";
        }

        public int GetAttackTargetCount() {

            return Profile.ArenaOpponentList.Count;
        }

        /// <summary>
        /// An out-of-range index or a missing list passes null on, and AsyncOpponentVO then fills
        /// itself with fixed fallback values instead of failing.
        /// </summary>
        public AsyncOpponentVO GetOpponent(int index) {

            var datum = Profile.ArenaOpponentList?.ElementAtOrDefault(index);
            return CreateOpponentVO(datum);
        }

        public void RefreshAttackTargets() {
            Root.GetControl<GenericAlert>().Alert("Coming soon", "", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false);
        }

        /// <summary>
        /// The cached profile entry is removed before the request goes out, so it is gone even if
        /// setting the defense fails.
        /// </summary>
        public void SetDefense(List<int> uniqueIDs, int leaderTraitIdx, Action<Game.UserInterfaceRequestResponse> callback) {
            var pbridge = Root.GetBridge<Bridges.PlayerProfile.PlayerProfileBridge>();
            if (pbridge.PlayerProfileDict.ContainsKey(pbridge.Profile.FedId))
                pbridge.PlayerProfileDict.Remove(pbridge.Profile.FedId); //force player profile to update

            Profile.SetArenaDefense(uniqueIDs, leaderTraitIdx, callback);
        }

        public int GetRefreshCost()
        {
            return 10;
        }

        /// <summary>
        /// Reads DebugGetCurrentSeasonIndex, not the GetCurrentEventIndex that
        /// GetArenaLeagueByIndex uses for the reward lookup.
        /// </summary>
        public int GetCurrentSeason()
        {
            return Profile.DebugGetCurrentSeasonIndex(Game.PlayerProfileComponent.EventType.Arena);
        }

    }
}
