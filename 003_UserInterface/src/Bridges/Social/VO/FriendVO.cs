/*
 * Holds a friend's display data, built either from a social record keyed by FedId or from a clan
 * member whose level, avatar, battle rating and MOBA score come from custom properties.
 * LoadFullChampion later builds RepChampion from the profile's champion lending for this Id, using
 * the inventory bridge and the world's meta component, and marks it loaded.
 */
using Game;
using Ixtarex.OnlinePlatform;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Managers;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Bridges.Social.VO
{
    public class FriendVO : SocialItemVO
    {
        public bool IsRepAvailable { get; set; }
        public bool IsRepChampionLoaded { get; set; }
        public ChampionVO RepChampion { get; set; }
        public bool IsValidRep { get; set; }
        public FriendVO()
        {
            
        }

        public FriendVO(SocialDataObject connection) : base(connection)
        {
            if (connection != null)
            {
                Id = connection.FedId;
            }
        }

        /// <summary>
        /// Unlike the other constructors there is no null check here, so rawData must not be null.
        /// </summary>
        public FriendVO(ClanMember rawData) : base()
        {
            Id = rawData.FedId.FormattedCredential;
            Name = LocalizationManager.ApplyIdealFont(rawData.Name);
            Level = rawData.CustomProperties.Get<int>("_level");
            Portrait = rawData.CustomProperties.Get<string>("_avatar", "");
            BattleRating = rawData.CustomProperties.Get<int>("_battle_rating");
            // The stored MOBA score is offset by 1000, so a property value of 0 becomes 1000.
            MobaScore = rawData.CustomProperties.Get<int>("_mobaScore")+1000;
        }

        public bool SentGift { get; set; }
        public int? ArenaScore { get; set; }
        public int? MobaScore { get; set; }
        public string MobaLeagueImagePath { get; set; }

        /// <summary>
        /// Without a root the current RepChampion is returned as is, possibly null, and
        /// IsRepChampionLoaded stays unchanged.
        /// </summary>
        public ChampionVO LoadFullChampion(RootManager root)
        {
            if (root == null)
            {
                return RepChampion;
            }
            IsRepChampionLoaded = true;
            // The lending for Id is looked up three times, once each for creating the VO, filling
            // skills and rating it.
            RepChampion = root.GetBridge<UserInterface.Bridges.PlayerProfile.InventoryBridge>().CreateChampionVO(null, root.Profile.GetChampionLending(Id), true);
            root.GetBridge<UserInterface.Bridges.PlayerProfile.InventoryBridge>().FillChampionSkillVO(RepChampion, root.Profile.GetChampionLending(Id));
            RepChampion.BattleRating = ((DisplayObject)root).Stage.World.GetGlobalComponent<MetaComponent>().GetChampionBattleRating(root.Profile.GetChampionLending(Id));
            // XP and UniqueID are set after the bridge has built the VO, so these values replace
            // whatever CreateChampionVO gave them.
            RepChampion.XP = RepChampion.XPForLevel;
            RepChampion.UniqueID = -2;
            return RepChampion;
        }
    }
}
