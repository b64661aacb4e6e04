/*
 * Builds display objects for journal events and dungeon scenarios. EventVO derives its string ids
 * and image path from the event type name, then a switch sets per-type redirection, text color and
 * overrides. DungeonEventVO takes its name, id, image and color from a ScenarioVO.
 */
using Game;
using System;
using UserInterface.Config;

namespace UserInterface.Bridges.LiveOps.VO
{
    public class EventVO : VariableObject
    {
        public ActivityJournalType Type { get; set; }
        public string LabelStrId { get; set; }
        public string TitleStrId { get; set; }
        public string NameStrId { get; set; }
        public string DescStrId { get; set; }
        public string ImagePath { get; set; }
        public DateTime EndDate { get; set; }
        public string Redirection { get; set; }
        public string Id { get; set; }

        public uint TextColor { get; set; }

        /// <summary>
        /// A null info leaves every property at its default: null strings, zero color and a default
        /// DateTime.
        /// </summary>
        public EventVO(ActivityJournalEventInfo info)
        {
            if (info != null)
            {
                Type = info.Type;
                LabelStrId = "menu.journal_event_label_new";
                // Concatenation uses the enum member name, so type StarterPack yields
                // "menu.journal_event_title_StarterPack".
                TitleStrId = "menu.journal_event_title_" + info.Type;
                NameStrId = "menu.journal_event_name_" + info.Type;
                DescStrId = "menu.journal_event_desc_" + info.Type;
                ImagePath = "./liveOps/events/event_img_" + info.Type + ".png";
                EndDate = info.Expiration;

                switch (Type)
                {
                    // Although it is listed first, default applies only to types without their own
                    // case.
                    default:
                        {
                            Redirection = "menu_gacha_exotic";
                            TextColor = 0x6FFEA8;
                            break;
                        }
                    // Arena events set no TextColor, so it stays 0.
                    case ActivityJournalType.ArenaEvent:
                        {
                            Redirection = "menu_dungeon_champion";
                            break;
                        }
                    case ActivityJournalType.EliteBossDungeonNewbie:
                    case ActivityJournalType.EliteBossDungeonNormal:
                    case ActivityJournalType.EliteBossDungeonVeteran:
                        {
                            Redirection = "menu_soloModes";
                            TextColor = 0xFFBE4E;
                            break;
                        }
                    case ActivityJournalType.MobaEvent:
                    case ActivityJournalType.MobaOpenEvent:
                        {
                            // Both of these moba types replace the per-type image with one shared
                            // image.
                            ImagePath = "./liveOps/events/event_img_MOBAOpen.png";
                            Redirection = "menu_mobaLobby";
                            TextColor = TextColors.BossDungeonWater;
                            break;
                        }
                    case ActivityJournalType.MobaRefreshEvent:
                    case ActivityJournalType.MobaEndEvent:
                        {
                            Redirection = "menu_mobaLobby";
                            TextColor = TextColors.BossDungeonWater;
                            break;
                        }
                    case ActivityJournalType.StarterPack:
                        {
                            Redirection = "menu_starterPack";
                            TextColor = 0xFF731F;
                            // Starter packs replace the generic label set above.
                            LabelStrId = "menu.journal_event_label_starterpack";
                            break;
                        }
                }
            }
        }
    }

    public class DungeonEventVO : VariableObject
    {
        public string NameStrId { get; set; }
        public string ImagePath { get; set; }
        /// <summary>
        /// Type defaults to Dungeon and is not set by the constructor.
        /// </summary>
        public ActivityJournalType Type { get; set; } = ActivityJournalType.Dungeon;
        public uint TextColor { get; set; }
        public string ScenarioID { get; set; }
        /// <summary>
        /// Starts empty; the constructor does not fill it.
        /// </summary>
        public System.Collections.Generic.List<string> Rewards { get; set; } = new System.Collections.Generic.List<string>();

        public DungeonEventVO(Mission.VO.ScenarioVO vo)
        {
            if (vo != null)
            {
                NameStrId = vo.ScenarioNameStrID;
                ScenarioID = vo.ScenarioID;
                // The scenario number is cast to DungeonScenario, so its member name forms the
                // file name; a number with no matching member yields its digits instead.
                ImagePath = "./liveOps/dungeon/dungeon_" + ((DungeonScenario)vo.GetScenarioInt()).ToString() + ".png";
                TextColor = TextColors.GetColorByDungeon((DungeonScenario)vo.GetScenarioInt());
            }
        }
    }
}
