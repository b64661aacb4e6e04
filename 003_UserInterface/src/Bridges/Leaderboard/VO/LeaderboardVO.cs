/*
 * View objects for the leaderboard screen: a LeaderboardVO holds one tab's id, label key,
 * description key, its ranked rows and the player's own entry, each row being a RankVO.
 */
namespace UserInterface.Bridges.Leaderboard.VO
{
    public class LeaderboardVO
    {
        public int index;
        public string Id { get; set; }
        public string Label { get; set; }
        public string Description { get; set; }
        public System.Collections.Generic.List<RankVO> Ranks { get; set; }
        /// <summary>
        /// The viewing player's own entry, kept apart from the Ranks rows.
        /// </summary>
        public RankVO Rank;
    }

    public class RankVO : VariableObject
    {
        public string Id { get; set; }
        public int Index { get; set; }
        public int Rank { get; set; }
        public int Score { get; set; }
        public int Level { get; set; }
        public string Name { get; set; }
        public string Portrait { get; set; }
        public string FakePortrait { get; set; }
        public int BattleRating { get; set; }
        public string Alias { get; set; }
        public int Members { get; set; }
    }
}
