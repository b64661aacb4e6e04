/*
 * Turns a raw platform chat message into a display model by reading the bracketed type marker at
 * the start of its text. The constructor passes the text to GetMessageAndType, which strips the
 * marker and picks the ChatType. For loot, promotion and gear notices it also resolves an item
 * name and, for the first two, reward data. The remaining text is then font-encoded for display.
 * ChatUserVO is a plain holder for one chat participant's profile, with empty or zero defaults.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json;
using UserInterface.Managers;

namespace UserInterface.Bridges.Chat.VO
{
    public class ChatMessageVO : VariableObject
    {
        public string Id { get; set; }
        public ChatType ChatType { get; set; }
        public string OriginalMessage { get; set; }
        public string FormattedMessage { get; set; }
        public string SenderId { get; set; }
        public string OriginalSenderName { get; set; }
        public string FormattedSenderName { get; set; }
        public int SenderLevel { get; set; }
        public string SenderPortrait { get; set; }
        public string ItemName { get; set; }
        public LevelRewardData ItemData { get; set; }
        
        
        /// <summary>
        /// Markers are literal prefixes built from the enum names, so a plain marker must be the
        /// exact start of the text. Null or empty text, text with no known marker, or a notice
        /// whose payload fails to parse yields Invalid; itemName and itemData are set only on the
        /// successful notice paths.
        /// </summary>
        private ChatType GetMessageAndType(RootManager Root, ref string message, ref string itemName, ref LevelRewardData itemData)
        {
            if (message != null && message.Length > 0)
            {
                if (message.StartsWith($"[{ChatType.RegularChat}]"))
                {
                    message = message.Substring($"[{ChatType.RegularChat}]".Length);
                    return ChatType.RegularChat;
                }
                else if (message.StartsWith($"[{ChatType.Enter}]"))
                {
                    message = message.Substring($"[{ChatType.Enter}]".Length);
                    return ChatType.Enter;
                }
                else if (message.StartsWith($"[{ChatType.Leave}]"))
                {
                    message = message.Substring($"[{ChatType.Leave}]".Length);
                    return ChatType.Leave;
                }
                else if (message.StartsWith($"[{ChatType.SystemNotice}]"))
                {
                    message = message.Substring($"[{ChatType.SystemNotice}]".Length);
                    return ChatType.SystemNotice;
                }
                else if (message.StartsWith($"[{ChatType.Warning}]"))
                {
                    message = message.Substring($"[{ChatType.Warning}]".Length);
                    return ChatType.Warning;
                }
                else if (message.StartsWith($"[{ChatType.LootNotice}="))
                {
                    try
                    {
                        // The pattern is the marker name, '=', an item id, ':', one digit and ']'.
                        // For example, '[LootNotice=sword:3]' gives id 'sword' and level 3, while
                        // ':12]' has two digits, does not match, and the message ends up Invalid.
                        var match = Regex.Match(message, $"\\[{ChatType.LootNotice}=(.*)\\:(\\d)\\]");
                        if (match.Success && match.Groups.Count == 3)
                        {
                            // Only the matched marker is cut out, so any text around it remains as
                            // the message.
                            message = message.Remove(match.Groups[0].Index, match.Groups[0].Length);
                            string itemID = match.Groups[1].ToString();
                            int level;
                            if (int.TryParse(match.Groups[2].ToString(), out level))
                            {
                                // The item id and level form the key for the profile's reward
                                // lookup. If the reward is null, reading its Id throws, and the
                                // catch turns that into Invalid.
                                itemData = Root.Stage.World.GetGlobalComponent<PlayerProfileComponent>().GetReward(new System.Collections.Generic.KeyValuePair<string, int>(itemID, level));
                                itemName = itemData.Id;
                                return ChatType.LootNotice;
                            }
                        }
                    }
                    catch
                    {
                        return ChatType.Invalid;    
                    }
                }
                else if (message.StartsWith($"[{ChatType.ChampionPromote}="))
                {
                    try
                    {
                        // Same scheme without a level: the hero id is looked up as a reward at
                        // level 1.
                        var match = Regex.Match(message, $"\\[{ChatType.ChampionPromote}=(.*)\\]");
                        if (match.Success && match.Groups.Count == 2)
                        {
                            message = message.Remove(match.Groups[0].Index, match.Groups[0].Length);
                            string heroID = match.Groups[1].ToString();
                            itemData = Root.Stage.World.GetGlobalComponent<PlayerProfileComponent>().GetReward(new System.Collections.Generic.KeyValuePair<string, int>(heroID, 1));
                            itemName = itemData.Id;
                            return ChatType.ChampionPromote;
                        }
                    }
                    catch
                    {
                        return ChatType.Invalid;    
                    }
                }
                else if (message.StartsWith($"[{ChatType.GearUpgrade}="))
                {
                    try
                    {
                        var match = Regex.Match(message, $"\\[{ChatType.GearUpgrade}=(.*)\\]");
                        if (match.Success && match.Groups.Count == 2)
                        {
                            message = message.Remove(match.Groups[0].Index, match.Groups[0].Length);
                            var value = match.Groups[1].ToString();
                            if (!string.IsNullOrEmpty(value) && value != null)
                            {
                                //Gear upgrade message is sent using format: "gearSetIndex;gearSlotIndex"
                                string[] gearData = value.Split(';');
                                // Exactly two parts are required. For example, '2;5' builds the
                                // string IDs 'gear.gear_set_2_with_slot' and 'gear.gear_slot5' and
                                // formats them into itemName. itemData stays null for gear
                                // notices.
                                if(gearData.Length == 2)
                                {
                                    var gearSet = LocalizationManager.FromStringID("gear.gear_set_" + gearData[0] + "_with_slot");
                                    var gearSlot = LocalizationManager.FromStringID("gear.gear_slot" + gearData[1]);
                                    itemName = LocalizationManager.ParseStringID("gear.gear_name_format", new System.Collections.Generic.Dictionary<string, object>{
                                            {"gearset", gearSet}, {"gearslot", gearSlot}});
                                    return ChatType.GearUpgrade;    
                                }
                            }
                        }
                    }
                    catch
                    {
                        return ChatType.Invalid;    
                    }
                }
            }
            return ChatType.Invalid;
        }

        public ChatMessageVO(ChatMessage message, RootManager Root)
        {
            // A null message leaves every property unset.
            if (message != null)
            {
                Id = message.Id;
                string newMessage = message.Message;
                string tempItem = null;
                LevelRewardData tempReward = null;
                ChatType = GetMessageAndType(Root, ref newMessage, ref tempItem, ref tempReward);
                OriginalMessage = newMessage;
                // The display text is font-encoded, with the LatinTitle face swapped for
                // LatinRegular. OriginalMessage keeps the stripped text without that encoding.
                FormattedMessage = LocalizationManager.ApplyFontAsLengthEncode(OriginalMessage);
                FormattedMessage = FormattedMessage.Replace("face='LatinTitle'", "face='LatinRegular'");
                ItemName = tempItem;
                ItemData = tempReward;
                // This is the same value ChatBridge stores as FedId, which is how a Leave finds
                // the user to remove.
                SenderId = message.Sender.Credential.FormattedCredential;
                OriginalSenderName = message.Sender.Nickname;
                FormattedSenderName = LocalizationManager.ApplyFontAsLengthEncode(OriginalSenderName);
                SenderPortrait = message.CustomProperties.Get<string>("RepHeroId");
            }
        }
    }

    public class ChatUserVO
    {
        /// <summary>
        /// Defaults are empty or zero, so a fresh instance returned for a missing index shows blank
        /// fields.
        /// </summary>
        public int PlayerLevel = 0;
        public int BattleRating = 0;
        public string FedId = "";
        public string PlayerName = "";
        public string Avatar = "";
        public string GuildAlias = "";
    }
}
