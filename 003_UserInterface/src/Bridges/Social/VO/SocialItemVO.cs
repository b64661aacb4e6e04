/*
 * Base for social list entries that copies shared profile fields from a social record; each
 * subclass then picks which record id becomes Id. A null record leaves all fields at their
 * defaults.
 */
using System;
using Game;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Managers;

namespace UserInterface.Bridges.Social.VO
{
    public abstract class SocialItemVO : VariableObject
    {
        public SocialItemVO()
        {
            
        }

        public SocialItemVO(SocialDataObject connection)
        {
            if(connection != null)
            {
                Name = LocalizationManager.ApplyIdealFont(connection.Name);
                // Name keeps the LatinTitle form while LocalizedName swaps every occurrence for
                // LatinRegular, so this needs ApplyIdealFont to return a non-null string.
                LocalizedName = Name.Replace("LatinTitle", "LatinRegular");
                Alias = connection.Alias;
                Level = connection.Level;
                Portrait = connection.Avatar;
                LastLogin = connection.LastLogin;
                BattleRating = connection.BattleRating;
                IsOnline = connection.IsOnline;
            }
        }

        /// <summary>
        /// Neither id is set here: derived constructors assign Id, and among them only
        /// FriendRequestVO sets FedID.
        /// </summary>
        public string Id { get; set; }
        public string FedID { get; set; }
        public string Name { get; set; }
        public string LocalizedName { get; set; }
        public string Alias { get; set; }
        public int Level { get; set; }
        public string Portrait { get; set; }
        public DateTime LastLogin { get; set; }
        public int BattleRating { get; set; }
        public bool IsOnline { get; set; }
    }
}
