/*
 * Adds a trophy count to the RankVO leaderboard row.
 */
namespace UserInterface.Bridges.Leaderboards.VO
{
    using Leaderboard.VO;

    public class MobaRankVO : RankVO
    {
        public int Trophy { get; set; }
    }
}
