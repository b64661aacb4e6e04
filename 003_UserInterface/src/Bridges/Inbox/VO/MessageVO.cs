/*
 * Builds a display-ready view of one inbox message. The constructor copies the text fields from an
 * InboxMessage and passes them through the localization manager's font helpers. It also formats
 * the creation date, sets IsClaimed only when the status is SUCCESS, and turns each
 * LevelRewardData into a RewardVO. Champion rewards are merged so that a hero appears once, with a
 * count, instead of as repeated entries.
 */
using Game;
using System;
using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Utilities;

namespace UserInterface.Bridges.Inbox.VO
{
    public class MessageVO : VariableObject
    {

 

        #region Properties


        public string    Id {  get; set; }
        public string  Title {  get; set; }
        public string  SubTitle {  get; set; }
        public string  Body {  get; set; }
        public string   Sender {  get; set; }
        public string   SenderPortrait {  get; set; }
        public string   DateOfMessage {  get; set; }
        /// <summary>
        /// ExpirationOfMessage stays a raw DateTime, unlike DateOfMessage, which is stored as
        /// formatted, font-adjusted text.
        /// </summary>
        public DateTime   ExpirationOfMessage {  get; set; }
        public bool  HasLink;
        public bool IsRead;
        public bool IsClaimed;
        public List<RewardVO> Rewards {  get; set; }




        #endregion


        public MessageVO(InboxMessage msg, InventoryBridge inventoryBridge) 
        {
   

            Id = msg.Id;

            Title = msg.Title;
            Title = Managers.LocalizationManager.ApplyFontAsLengthEncode(Title);
            SubTitle =Managers.LocalizationManager.ApplyFontAsLengthEncode(msg.Subtitle);
            Body = msg.Message;
            Body = Managers.LocalizationManager.ApplyFontAsLengthEncode(Body);

            Sender = msg.From;
            Sender = Managers.LocalizationManager.ApplyIdealFont(Sender );
            // The sender is lower-cased before comparison, and so is each enum name, so matching
            // ignores case.
            string l_sender = Sender.ToLower();
            if (l_sender.Equals(InboxMessage.Sender.INBOX_MASTER.ToString().ToLower()))
            {
                SenderPortrait ="heroPortraits/bossdragon_fire_awk.png";
            }
            else if (l_sender.Equals(InboxMessage.Sender.KING_OF_THE_HILL.ToString().ToLower()))
            {
                SenderPortrait = "heroPortraits/bossdragon_fire_awk.png";
            }
            else if (l_sender.Equals(InboxMessage.Sender.ADMIN.ToString().ToLower()))
            {
                SenderPortrait = "heroPortraits/bossdragon_fire_awk.png";
            }
            else if (l_sender.Equals(InboxMessage.Sender.SEASON_MANAGER.ToString().ToLower()))
            {
                SenderPortrait = "heroPortraits/bossdragon_fire_awk.png";
            }
            else if (l_sender.Equals(InboxMessage.Sender.UNKNOWN.ToString().ToLower()))
            {
                SenderPortrait ="heroPortraits/bossdragon_fire_awk.png";
            }
            else
            {
                SenderPortrait =  "heroPortraits/bossdragon_fire_awk.png";
            }

            DateOfMessage = TextUtilities.FormatDate(msg.CreationDate);
            DateOfMessage = Managers.LocalizationManager.ApplyIdealFont(DateOfMessage);
            ExpirationOfMessage = msg.ExpirationDate;
            IsRead = msg.IsRead;
            // IsClaimed is false for any status other than SUCCESS.
            IsClaimed = (msg.Status == InboxMessage.ClaimResult.SUCCESS);
            // Rewards keep the order in which they are first added, except that a merged champion
            // entry moves to the end.
            Rewards = new List<RewardVO>();
            foreach (LevelRewardData rewVO in msg.Rewards)
            {
                RewardVO InBoxRewardVO = new RewardVO(rewVO,  inventoryBridge,false );
                if (InBoxRewardVO.Type == RewardType.Champion )
                {
                    // Each champion reward counts as one, whatever amount the source reward
                    // carries.
                    InBoxRewardVO.Amount = 1 ; 
                    // Rewards are merged by hero. For three rewards of the same hero, the first is
                    // added with 1. The second removes it and is added with 2. The third removes
                    // that one and ends at 3.
                    RewardVO sameChamp = Rewards.Find(x => {  return x.ChampionVO != null &&  x.ChampionVO !=  null &&  x.ChampionVO.HeroID  ==  InBoxRewardVO.ChampionVO.HeroID;   }  );
                    if (sameChamp  != null )
                     {
                        Rewards.Remove(sameChamp);
                        InBoxRewardVO.Amount = sameChamp.Amount+1 ; 
                    }
                    // A second merge matches by reward Id and adds that entry's amount to the
                    // running total.
                    sameChamp = Rewards.Find(x => { return x.Id   == InBoxRewardVO.Id; });
                    if (sameChamp != null)
                    {
                        Rewards.Remove(sameChamp);
                        InBoxRewardVO.Amount = InBoxRewardVO.Amount + sameChamp.Amount;
                    }

                }
                // Rewards that are not champions are appended without merging, so duplicates stay
                // as separate entries.
                Rewards.Add(InBoxRewardVO);
            }
        }

    }



}
