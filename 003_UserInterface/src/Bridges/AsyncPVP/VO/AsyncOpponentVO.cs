/*
 * Builds a view of one arena opponent from profile data: identity, score, a derived FakeAvatarPath
 * and a defense loadout whose champion battle ratings are summed into BattleRating. The root
 * manager supplies the game database and the meta component needed to build each champion. Without
 * data, opponent info or root, the constructor instead uses fixed fallback values with a random
 * level and rank.
 */
using System;
using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile.VO;
using Game;
using UserInterface.Config;
using UserInterface.Managers;
using static Game.ExtensionMethods;

namespace UserInterface.Bridges.AsyncPVP.VO
{
	public class AsyncOpponentVO : VariableObject
	{
        public string UniqueID               { get; set; }
        public string AvatarPath             { get; set; }
        public string FakeAvatarPath         { get; set; }
        public string PlayerName             { get; set; }
        public int    Level                  { get; set; }
        public int    Rank                   { get; set; }
        public int    Score                  { get; set; }
        public bool   IsDefeated             { get; set; }
        public List<ChampionVO> Loadout      { get; set; } = new List<ChampionVO>();
        public ArenaTableComponent.LeagueInfo League { get; set; }
        public int BattleRating              { get; set; }


        public AsyncOpponentVO(PlayerProfileComponent.ArenaOpponent data = null, RootManager root = null) {

            // Holds the running total of each loadout champion's battle rating; BattleRating
            // receives it after the loop.
            var rating = 0;

            if (data != null && data.ArenaOpponentInfo != null && root != null) {
                UniqueID = data.FedId;
                Level = data.ArenaOpponentInfo.Level;

                AvatarPath = data.ArenaOpponentInfo.Avatar;
                PlayerName = data.ArenaOpponentInfo.PlayerName;
                Score = data.ArenaOpponentInfo.Score;
                // Names shorter than two characters are padded with spaces first.
                char[] sumChar = PlayerName.PadRight(2).Substring(0, 2).ToCharArray();
                // A name equal to "guest" in any letter case indexes FAKE_HERO_IDS by Score, and
                // any other name by the sum of its first two character codes, both modulo Length -
                // 1. Example: "Al" sums 65 and 108 to 173, so with ten ids the index is 173 % 9 =
                // 2.
                FakeAvatarPath = PlayerName.ToLower() == "guest" ? "heroPortraits/" + DataConstants.FAKE_HERO_IDS[Score % (DataConstants.FAKE_HERO_IDS.Length - 1)] + ".png" : "heroPortraits/" + DataConstants.FAKE_HERO_IDS[(sumChar[0] + sumChar[1]) % (DataConstants.FAKE_HERO_IDS.Length - 1)] + ".png";
                IsDefeated = data.IsDefeated;

                foreach ( LoadoutDataSimplified l in data.ArenaOpponentInfo.HeroesDefenseList ) {
                    var db = root.Stage.World.GetGameDatabase();
                    // Tier is lowered by one for both the hero definition and Star, so tier 1
                    // becomes star 0.
                    var heroDef = db.MakeHeroDef(l.ChampionID, l.Tier-1, l.Level);
                    var championObj = new ChampionVO(db.GetHeroData(l.ChampionID), heroDef, root);
                    championObj.Star  = l.Tier-1;
                    championObj.Level = l.Level;
                    championObj.BattleRating = root.Stage.World.GetGlobalComponent<MetaComponent>().GetChampionBattleRating(heroDef);
                    rating += championObj.BattleRating;
                    Loadout.Add(championObj);
                }

                BattleRating = rating;

            } else {

                DebugCreateOpponentVO(root?.Random);
            }
        }



        /// <summary>
        /// Uses the root's Random when one is given and a new one otherwise. Next(1, 40) yields
        /// levels 1 to 39 and Next(10000) yields ranks 0 to 9999, and Loadout is replaced by an
        /// empty list.
        /// </summary>
        void DebugCreateOpponentVO(System.Random random = null) {

            System.Random rand = random ?? new System.Random();

            UniqueID = "unassigned";
            AvatarPath = "heroPortraits/raptor_fire.png";
            PlayerName = "Rowan";
            Level = rand.Next(1, 40);
            Rank = rand.Next(10000);
            Score = 1000;

            Loadout = new List<ChampionVO>(4);
        }
	}
}
