/*
 * Gives the social hub's image paths as static strings of the form "menuSocialHub/<field
 * name>.png". The names group by prefix into buttons (btn), frames and icons. Several areas appear
 * under more than one group; chat, for example, has both a frame and two icons, and the activity
 * journal has both a button and an icon.
 */
namespace UserInterface.Assets
{
    public class menuSocialHub
    {
        /// <summary>
        /// Seven buttons cover the activity journal, center, champions, gacha, multi, shop and
        /// solo.
        /// </summary>
        public static string socialHub_btn_activityJournal = "menuSocialHub/socialHub_btn_activityJournal.png";
        public static string socialHub_btn_center = "menuSocialHub/socialHub_btn_center.png";
        public static string socialHub_btn_champions = "menuSocialHub/socialHub_btn_champions.png";
        public static string socialHub_btn_gacha = "menuSocialHub/socialHub_btn_gacha.png";
        public static string socialHub_btn_multi = "menuSocialHub/socialHub_btn_multi.png";
        public static string socialHub_btn_shop = "menuSocialHub/socialHub_btn_shop.png";
        public static string socialHub_btn_solo = "menuSocialHub/socialHub_btn_solo.png";
        /// <summary>
        /// The buff frame has on and off images, and the missions frame has a base version and an
        /// _02 version.
        /// </summary>
        public static string socialHub_frame_buff_off = "menuSocialHub/socialHub_frame_buff_off.png";
        public static string socialHub_frame_buff_on = "menuSocialHub/socialHub_frame_buff_on.png";
        public static string socialHub_frame_chat = "menuSocialHub/socialHub_frame_chat.png";
        public static string socialHub_frame_goto_center = "menuSocialHub/socialHub_frame_goto_center.png";
        public static string socialHub_frame_hall = "menuSocialHub/socialHub_frame_hall.png";
        public static string socialHub_frame_missions = "menuSocialHub/socialHub_frame_missions.png";
        public static string socialHub_frame_missions_02 = "menuSocialHub/socialHub_frame_missions_02.png";
        public static string socialHub_frame_offers = "menuSocialHub/socialHub_frame_offers.png";
        /// <summary>
        /// Offer frames include a general one plus numbered intermediate and starter pack variants.
        /// </summary>
        public static string socialHub_frame_offers_intermediatePack01 = "menuSocialHub/socialHub_frame_offers_intermediatePack01.png";
        public static string socialHub_frame_offers_starterPack01 = "menuSocialHub/socialHub_frame_offers_starterPack01.png";
        public static string socialHub_frame_socialBar = "menuSocialHub/socialHub_frame_socialBar.png";
        public static string socialHub_frame_soloPvp = "menuSocialHub/socialHub_frame_soloPvp.png";
        public static string socialHub_frame_text = "menuSocialHub/socialHub_frame_text.png";
        /// <summary>
        /// The chat icon has a base version and an _02 version.
        /// </summary>
        public static string socialHub_icon_activityJournal = "menuSocialHub/socialHub_icon_activityJournal.png";
        public static string socialHub_icon_chat = "menuSocialHub/socialHub_icon_chat.png";
        public static string socialHub_icon_chat_02 = "menuSocialHub/socialHub_icon_chat_02.png";
        public static string socialHub_icon_friends = "menuSocialHub/socialHub_icon_friends.png";
        public static string socialHub_icon_guild = "menuSocialHub/socialHub_icon_guild.png";
        public static string socialHub_icon_mailbox = "menuSocialHub/socialHub_icon_mailbox.png";
        /// <summary>
        /// The five "npc_" icons cover friends, gacha, multiplayer, ranking and solo; ranking also
        /// has a separate non-NPC icon below.
        /// </summary>
        public static string socialHub_icon_npc_friends = "menuSocialHub/socialHub_icon_npc_friends.png";
        public static string socialHub_icon_npc_gacha = "menuSocialHub/socialHub_icon_npc_gacha.png";
        public static string socialHub_icon_npc_multiplayer = "menuSocialHub/socialHub_icon_npc_multiplayer.png";
        public static string socialHub_icon_npc_ranking = "menuSocialHub/socialHub_icon_npc_ranking.png";
        public static string socialHub_icon_npc_solo = "menuSocialHub/socialHub_icon_npc_solo.png";
        public static string socialHub_icon_ranking = "menuSocialHub/socialHub_icon_ranking.png";
    }
}
