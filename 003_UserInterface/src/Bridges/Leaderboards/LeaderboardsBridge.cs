/*
 * Turns server leaderboard responses into tab data for the leaderboard screen. Init builds the
 * ordered tab list: the current arena event, the current moba event, each leaderboard the global
 * LeaderboardsComponent lists, then the guild battle-rating board. It also records which tab index
 * belongs to each time-limited event type. GetRawDataRequest remembers the tab and a callback and
 * asks the component to fetch; OnFetchLeaderBoardHandler parses the reply into that tab's RankVO
 * rows and player entry, then hands the raw response on. The index getters and the generic online
 * methods read the filled tabs, so Init must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UserInterface.Managers;
using UserInterface.Config;
using UserInterface.Bridges.PlayerProfile;
using Game;

namespace UserInterface.Bridges.Leaderboards
{
    using Leaderboard.VO;

    public class LeaderboardsBridge : Bridge
    {
        /// <summary>
        /// Global component that runs the fetches and supplies the static leaderboard list; Init
        /// and GetRawDataRequest read it, so they need to run before Destroy clears it.
        /// </summary>
        LeaderboardsComponent _leaderboardsComponent;
        /// <summary>
        /// The single pending callback for the latest GetRawDataRequest; OnFetchLeaderBoardHandler
        /// consumes it once.
        /// </summary>
        Action<LeaderboardsComponent.UILeaderboardRequestResponse> rawDataInitCallback;

        public LeaderboardsBridge(RootManager root) : base(root)
        {
            _leaderboardsComponent = Stage.World.GetGlobalComponent<LeaderboardsComponent>();
            _onlineIndexes = new Dictionary<Type, int>();
        }

        public override void Destroy()
        {
            base.Destroy();

            _leaderboardsComponent = null;
        }

        string _currentLeaderboardId = "";
        /// <summary>
        /// Tab whose data the next fetch response fills; -1 until the first GetRawDataRequest.
        /// </summary>
        int _currentIndex = -1;

        /// <summary>
        /// Tab list in display order; null until Init, so every index getter needs Init first.
        /// </summary>
        List<LeaderboardVO> _leaderboards;
        /// <summary>
        /// Lets GetOnlineLeaderboardRequest run Init lazily on first use.
        /// </summary>
        bool _hasBeenInit;
        /// <summary>
        /// Maps a time-limited event type to its tab index in _leaderboards; an entry exists only
        /// while the last Init found a current event of that kind.
        /// </summary>
        Dictionary<Type, int> _onlineIndexes;

        /// <summary>
        /// Rebuilds the tab list from scratch on each call, so indexes can shift between calls:
        /// with no arena event the moba board takes index 0, and with one it takes index 1.
        /// </summary>
        public void Init()
        {
            _hasBeenInit = true;
            _leaderboards = new List<LeaderboardVO>();
            string eventId = Profile.GetCurrentEventId(PlayerProfileComponent.EventType.Arena);

            {
                if (!string.IsNullOrEmpty(eventId))
                {
                    // Ids are stored with every "_dev" removed, which GetLeaderboardIndexById
                    // relies on when it strips the same text from its argument.
                    _leaderboards.Add(new LeaderboardVO()
                    {
                        Id = eventId.Replace("_dev", ""),
                        Label = "menu.arena_title",
                        Description = "menu.journal_arena_ranking"
                    });

                    // Count - 1 is the index of the tab just added, recorded so the generic online
                    // methods can find it by event type.
                    RegisterOnlineLeaderboard<TimeLimitedArenaEvent>(_leaderboards.Count - 1);
                }
                else
                {
                    // Dropping the old mapping keeps the online methods from reading a tab that
                    // now holds a different board.
                    UnregisterOnlineLeaderboard<TimeLimitedArenaEvent>();
                }
            }

            {
                string mobaEventId = Profile.GetCurrentEventId(PlayerProfileComponent.EventType.Moba);

                if (!string.IsNullOrEmpty(mobaEventId))
                {
                    _leaderboards.Add(new LeaderboardVO()
                    {
                        Id = mobaEventId.Replace("_dev", ""),
                        Label = "menu.multiplayer_mode_5vs5_title",
                        Description = "menu.moba_rankings_desc_0"
                    });

                    RegisterOnlineLeaderboard<TimeLimitedMobaEvent>(_leaderboards.Count - 1);
                }
                else
                {
                    UnregisterOnlineLeaderboard<TimeLimitedMobaEvent>();
                }
            }

            // Static boards keep their ids as given, without the "_dev" removal.
            foreach (var leaderboard in _leaderboardsComponent.Leaderboards)
            {
                _leaderboards.Add(new LeaderboardVO()
                {
                    Id = leaderboard.LeaderboardId,
                    Label = leaderboard.TabStringId,
                    Description = leaderboard.TitleStringId
                });
            }

            // The guild board comes from the clan component of the current player's FedId and is
            // added last, only when it has an id.
            string guildRatingId = Stage.World.Clan.GetUserComponent<GameClanComponent>(Root.Profile.FedId).GetBattleRatingLeaderboardId();

            if (!string.IsNullOrEmpty(guildRatingId))
            {
                _leaderboards.Add(new LeaderboardVO()
                {
                    Id = guildRatingId.Replace("_dev", ""),
                    Label = "guild.guild_ranking_tab",
                    Description = "guild.guild_ranking_tab_desc"
                });
            }
        }

        /// <summary>
        /// Fills the tab chosen by the last GetRawDataRequest from the "global" section of the
        /// response, then invokes and clears the pending callback; the callback runs even when the
        /// response has no usable data.
        /// </summary>
        void OnFetchLeaderBoardHandler(LeaderboardsComponent.UILeaderboardRequestResponse obj)
        {
            if (obj.Data != null && obj.Data.ContainsKey("global"))
            {
                var data = obj.Data["global"] as Dictionary<string, object>;
                var currentLeaderboard = _leaderboards.ElementAtOrDefault(_currentIndex);
                // Ranks is replaced rather than appended to, so a refetch does not duplicate rows;
                // this happens even when the "global" value is not a dictionary, which leaves an
                // empty list.
                currentLeaderboard.Ranks = new List<RankVO>();

                if (data != null)
                {
                    if (data.ContainsKey("myEntry"))
                    {
                        // The player's own entry; if it is not a dictionary, Rank still gets an
                        // empty RankVO.
                        var rawRank = (data["myEntry"] as Dictionary<string, object>);

                        // Tabs whose id contains "clan" hold guild rows, which carry a battle
                        // rating instead of a score.
                        if (currentLeaderboard.Id.Contains("clan"))
                        {
                            var rank = new RankVO();

                            if (rawRank != null)
                            {
                                rank.Name = rawRank.ContainsKey("name") ? rawRank["name"] as string : "";

                                if (rawRank.ContainsKey("level"))
                                {
                                    int level = 0;
                                    // Values arrive as strings; a missing or non-string value
                                    // makes TryParse fail and leaves 0.
                                    int.TryParse(rawRank["level"] as string, out level);
                                    rank.Level = level;
                                }

                                if (rawRank.ContainsKey("rank"))
                                {
                                    int r = 0;
                                    int.TryParse(rawRank["rank"] as string, out r);
                                    rank.Rank = r;
                                }

                                if (rawRank.ContainsKey("battleRating"))
                                {
                                    int v = 0;
                                    int.TryParse(rawRank["battleRating"] as string, out v);
                                    rank.BattleRating = v;
                                }

                                rank.Alias = "DHC";
                                rank.Members = 15;
                            }

                            currentLeaderboard.Rank = rank;
                        }
                        else
                        {
                            var rank = new RankVO();

                            if (rawRank != null)
                            {
                                rank.Name = rawRank.ContainsKey("name") ? rawRank["name"] as string : "";

                                if (rawRank.ContainsKey("level"))
                                {
                                    int.TryParse(rawRank["level"] as string, out var l);
                                    rank.Level = l;
                                }

                                if (rawRank.ContainsKey("rank"))
                                {
                                    int.TryParse(rawRank["rank"] as string, out var r);
                                    rank.Rank = r;
                                }

                                if (rawRank.ContainsKey("score"))
                                {
                                    int.TryParse(rawRank["score"] as string, out var s);
                                    rank.Score = s;
                                }

                                // The player's own portrait comes from the profile bridge rather
                                // than from the response.
                                rank.Portrait = Root.GetBridge<PlayerProfileBridge>().GetPlayerAvatar();
                            }

                            currentLeaderboard.Rank = rank;
                        }
                    }

                    if (data.ContainsKey("entries"))
                    {
                        // Each entry becomes one RankVO, appended in response order.
                        var entries = data["entries"] as List<object>;

                        if (entries != null)
                        {
                            foreach (var rawRank in entries)
                            {
                                Dictionary<string, object> entry = rawRank as Dictionary<string, object>;
                                if (currentLeaderboard.Id.Contains("clan"))
                                {
                                    var rank = new RankVO();
                                    rank.Name = entry.ContainsKey("name") ? entry["name"] as string : "";

                                    if (entry.ContainsKey("level"))
                                    {
                                        int level = 0;
                                        int.TryParse(entry["level"] as string, out level);
                                        rank.Level = level;
                                    }

                                    if (entry.ContainsKey("rank"))
                                    {
                                        int r = 0;
                                        int.TryParse(entry["rank"] as string, out r);
                                        rank.Rank = r;
                                    }

                                    if (entry.ContainsKey("score"))
                                    {
                                        int s = 0;
                                        int.TryParse(entry["score"] as string, out s);
                                        rank.Score = s;

                                        // Negative parsed scores are clamped to 0.
                                        if (rank.Score < 0)
                                        {
                                            rank.Score = 0;
                                        }
                                    }

                                    if (entry.ContainsKey("battleRating"))
                                    {
                                        // Unlike the string fields, battleRating is unboxed
                                        // directly, so the value must be a boxed int or the cast
                                        // throws InvalidCastException.
                                        int v = (int)entry["battleRating"];
                                        rank.BattleRating = v;
                                    }

                                    if (entry.ContainsKey("alias"))
                                    {
                                        string a = entry["alias"] as string;
                                        rank.Alias = a;
                                    }

                                    if(entry.ContainsKey("member_size"))
                                    {
                                        // member_size is unboxed the same way and also needs a
                                        // boxed int.
                                        int m = (int)entry["member_size"];
                                        rank.Members = m;
                                    }

                                    currentLeaderboard.Ranks.Add(rank);
                                }
                                else
                                {
                                    var rank = new RankVO();
                                    rank.Name = entry.ContainsKey("name") ? entry["name"] as string : "";

                                    if (entry.ContainsKey("level"))
                                    {
                                        int.TryParse(entry["level"] as string, out var l);
                                        rank.Level = l;
                                    }

                                    if (entry.ContainsKey("rank"))
                                    {
                                        int.TryParse(entry["rank"] as string, out var r);
                                        rank.Rank = r;
                                    }

                                    if (entry.ContainsKey("score"))
                                    {
                                        int.TryParse(entry["score"] as string, out var s);
                                        rank.Score = s;

                                        // Clamping also keeps Score non-negative for the guest
                                        // portrait index computed below.
                                        if (rank.Score < 0)
                                        {
                                            rank.Score = 0;
                                        }
                                    }

                                    if (entry.ContainsKey("battleRating"))
                                    {
                                        int v = (int)entry["battleRating"];
                                        rank.BattleRating = v;
                                    }

                                    if (entry.ContainsKey("avatar"))
                                    {
                                        string p = entry["avatar"] as string;
                                        rank.Portrait = p;
                                    }

                                    // fedId becomes the row's Id; rows without one keep a null Id.
                                    if (entry.ContainsKey("fedId"))
                                    {
                                        string id = entry["fedId"] as string;
                                        rank.Id = id;
                                    }

                                    // Null names and names shorter than two characters become
                                    // "GUEST", so the two-character Substring below cannot fail.
                                    if (rank.Name == null || rank.Name.Length < 2)
                                    {
                                        rank.Name = "GUEST";
                                    }

                                    var temp = rank.Name.Substring(0, 2).ToCharArray();
                                    // Picks a placeholder hero image. Guests (matched
                                    // case-insensitively) use Score modulo (FAKE_HERO_IDS.Length -
                                    // 1); others use the sum of the first two character codes
                                    // modulo the same value. The index therefore stays between 0
                                    // and Length - 2. Example with 10 ids: name "Ab" gives 65 + 98
                                    // = 163, and 163 % 9 = 1, so FAKE_HERO_IDS[1].
                                    rank.FakePortrait = rank.Name.ToLower() == "guest" ? "heroPortraits/" + DataConstants.FAKE_HERO_IDS[rank.Score % (DataConstants.FAKE_HERO_IDS.Length - 1)] + ".png" : "heroPortraits/" + DataConstants.FAKE_HERO_IDS[(temp[0] + temp[1]) % (DataConstants.FAKE_HERO_IDS.Length - 1)] + ".png" ;

                                    // Rows without an avatar show the placeholder.
                                    if (string.IsNullOrEmpty(rank.Portrait))
                                    {
                                        rank.Portrait = rank.FakePortrait;
                                    }

                                    currentLeaderboard.Ranks.Add(rank);
                                }
                            }
                        }
                    }
                }
            }

            // The field is cleared before the callback runs, so a callback that starts another
            // request keeps the callback that request set.
            var initCallback = rawDataInitCallback;
            rawDataInitCallback = null;
            initCallback?.Invoke(obj);
        }

        public bool IsClientOffline() => Stage.World.IsClientOffline();

        /// <summary>
        /// Only one callback is held: a second request made before the first reply replaces it, and
        /// whichever reply arrives first consumes it. The assignment inside the call sets
        /// _currentIndex, which decides the tab the reply fills. An index outside the list throws
        /// before any fetch starts.
        /// </summary>
        public void GetRawDataRequest(int tabIndex, Action<LeaderboardsComponent.UILeaderboardRequestResponse> callback)
        {
            rawDataInitCallback = callback;
            _leaderboardsComponent.FetchLeaderBoard(OnFetchLeaderBoardHandler, _currentLeaderboardId = _leaderboards[_currentIndex = tabIndex].Id);
        }

        /// <summary>
        /// Returns the first tab whose id contains the given id after every "_dev" is removed, or
        /// -1; this is a substring match, so a shorter id can match a longer tab id.
        /// </summary>
        public int GetLeaderboardIndexById(string id)
        {
            var _id = id.Replace("_dev", string.Empty);
            return _leaderboards.FindIndex((x) => x.Id.Contains(_id));
        }

        public string GetLeaderboardIdByIndex(int index)
        {
            return _leaderboards[index].Id;
        }

        public int GetCategoryCount()
        {
            return _leaderboards.Count;
        }

        public string GetCategoryLabel(int tabIndex)
        {
            return _leaderboards[tabIndex].Label;
        }

        public string GetLeaderboardDescription(int tabIndex)
        {
            return _leaderboards[tabIndex].Description;
        }

        /// <summary>
        /// Ranks stays null until a fetch for this tab has been handled, so this method and GetItem
        /// need that fetch first.
        /// </summary>
        public int GetItemCount(int tabIndex)
        {
            return _leaderboards[tabIndex].Ranks.Count;
        }

        public RankVO GetItem(int categoryIndex, int itemIndex)
        {
            return _leaderboards[categoryIndex].Ranks[itemIndex];
        }

        /// <summary>
        /// Null until a fetch response with "myEntry" has been handled for this tab.
        /// </summary>
        public RankVO GetPlayerRank(int categoryIndex)
        {
            return _leaderboards[categoryIndex].Rank;
        }

        #region Online Leaderboard

        /// <summary>
        /// Returns null when the last Init registered no current event of type T.
        /// </summary>
        public LeaderboardVO GetOnlineLeaderboard<T>() where T : TimeLimitedLeaderboardEvent
        {
            int c = 0;
            if (_onlineIndexes.TryGetValue(typeof(T), out c))
            {
                return _leaderboards.ElementAtOrDefault(c);
            }

            return null;
        }

        /// <summary>
        /// Runs Init on first use; when T has no registered tab, the callback gets a Failure
        /// response at once and no fetch starts.
        /// </summary>
        public void GetOnlineLeaderboardRequest<T>(Action<LeaderboardsComponent.UILeaderboardRequestResponse> callback) where T : TimeLimitedLeaderboardEvent
        {
            if(!_hasBeenInit)
            {
                Init();
            }

            int c = 0;
            if (_onlineIndexes.TryGetValue(typeof(T), out c))
            {
                GetRawDataRequest(c, callback);
            }
            else
            {
                callback?.Invoke(new LeaderboardsComponent.UILeaderboardRequestResponse()
                {
                    Status = LeaderboardsComponent.UILeaderboardRequestResponse.RequestStatus.Failure
                });
            }
        }

        /// <summary>
        /// -1 means there is no tab for T, which is distinct from a tab with zero rows.
        /// </summary>
        public int GetOnlineLeaderboardCount<T>() where T : TimeLimitedLeaderboardEvent
        {
            int c = 0;
            if (_onlineIndexes.TryGetValue(typeof(T), out c))
            {
                return GetItemCount(c);
            }

            return -1;
        }

        public RankVO GetOnlineLeaderboardItem<T>(int itemIndex) where T : TimeLimitedLeaderboardEvent
        {
            int c = 0;
            if (_onlineIndexes.TryGetValue(typeof(T), out c))
            {
                return GetItem(c, itemIndex);
            }

            return null;
        }

        /// <summary>
        /// Adds or overwrites the index for T, so repeated Init calls keep one entry per type.
        /// </summary>
        void RegisterOnlineLeaderboard<T>(int index) where T : TimeLimitedLeaderboardEvent
        {
            if (_onlineIndexes.Keys.Contains(typeof(T)))
            {
                _onlineIndexes[typeof(T)] = index;
            }
            else
            {
                _onlineIndexes.Add(typeof(T), index);
            }
        }

        void UnregisterOnlineLeaderboard<T>() where T : TimeLimitedLeaderboardEvent
        {
            if (_onlineIndexes.Keys.Contains(typeof(T)))
            {
                _onlineIndexes.Remove(typeof(T));
            }
        }

        #endregion


    }
}
