/*
 * Builds the guild ranking tab: a banner group holding the banner art, guild alias, name, rank
 * label, large rank number and league icon, beside a vertically scrolling list of GuildRankItem
 * rows. The constructor creates and places every child. Callers then fill the tab through
 * GuildName, GuildRank, GuildAlias and RankingList. Animate fades both groups in, and it reuses
 * the banner holder's resting Y of 635 set in the constructor, so the two values must change
 * together.
 */
using Ixtarex.Aspects;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface.Menus.Guild.Controls
{
    /// <summary>
    /// The pipe-delimited string names the eight fields and the four public properties of this
    /// class.
    /// </summary>
    [FastAccessFields("|mc_bannerHolder|mc_leagueIcon|tf_guildName|tf_guildRankLabel|tf_guildRank|mc_banner|tf_alias|list_rankings|RankingList|GuildName|GuildRank|GuildAlias|")]
    internal class GuildInfoTabRanking : Sprite, IFastAccess
    {
        private Sprite mc_bannerHolder;
        private ImageLoaderBase mc_leagueIcon;
        private TextBase tf_guildName;
        private TextBase tf_guildRankLabel;
        private TextBase tf_guildRank;
        private BitmapBase mc_banner;
        private TextBase tf_alias;
        private ScrollableListBase list_rankings;

        public ScrollableListBase RankingList
        {
            get { return list_rankings; }
        }

        public string GuildName
        {
            get { return tf_guildName.Text; }
            // The name goes through LocalizationManager.ApplyIdealFont before display, so the
            // getter returns the processed text rather than the exact value that was set.
            set { tf_guildName.Text = LocalizationManager.ApplyIdealFont(value); }
        }

        public string GuildRank
        {
            get { return tf_guildRank.Text; }
            // Unlike name and alias, the rank string is stored as given, with no font adjustment.
            set { tf_guildRank.Text = value; }
        }

        public string GuildAlias
        {
            get { return tf_alias.Text; }
            set { tf_alias.Text = LocalizationManager.ApplyIdealFont(value); }
        }
        
        public GuildInfoTabRanking()
            : base()
        {
            // Every banner child is positioned relative to this holder, so moving the holder at
            // (1700, 635) moves the whole group.
            mc_bannerHolder = new Sprite();
            mc_bannerHolder.Name = "mc_bannerHolder";
            mc_bannerHolder.X = 1700f;
            mc_bannerHolder.Y = 635f;
            AddChild(mc_bannerHolder);
            {
                mc_banner = new BitmapBase(menuLeaderboards.leaderboard_banner);
                mc_banner.Name = "mc_banner";
                mc_banner.Center();
                mc_bannerHolder.AddChild(mc_banner);

                var aliasBackground = new BitmapBase(menuGuild.guild_home_frame_banner);
                aliasBackground.Name = "aliasBackground";
                aliasBackground.X = -164f;
                aliasBackground.Y = -520f;
                mc_bannerHolder.AddChild(aliasBackground);

                tf_alias = new TextBase();
                tf_alias.Name = "tf_alias";
                tf_alias.X = -150f;
                tf_alias.Y = -365f;
                tf_alias.Width = 300f;
                tf_alias.FontName = "BebasNeue";
                tf_alias.FontSize = 80;
                tf_alias.TextColor = 13543423u;
                tf_alias.UseDefaultShadow = false;
                tf_alias.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Center;
                // "AAA", "guild NAME" and "999" are placeholder texts that stay on screen until
                // the matching property setters run.
                tf_alias.Text = "AAA";
                tf_alias.IsUpperCase = true;
                mc_bannerHolder.AddChild(tf_alias);

                tf_guildRankLabel = new TextBase();
                tf_guildRankLabel.Name = "tf_guildRankLabel";
                tf_guildRankLabel.StringID = "menu.rankings_rank";
                tf_guildRankLabel.X = -150f;
                tf_guildRankLabel.Y = -70f;
                tf_guildRankLabel.FontName = "Roboto";
                tf_guildRankLabel.FontSize = 30;
                tf_guildRankLabel.TextColor = 9869556u;
                mc_bannerHolder.AddChild(tf_guildRankLabel);

                tf_guildName = new TextBase();
                tf_guildName.Name = "tf_guildName";
                tf_guildName.X = -150f;
                tf_guildName.Y = -200f;
                tf_guildName.Text = "guild NAME";
                tf_guildName.TextColor = 9869556u;
                tf_guildName.FontName = "BebasNeue";
                tf_guildName.FontSize = 60;
                mc_bannerHolder.AddChild(tf_guildName);

                tf_guildRank = new TextBase();
                tf_guildRank.Name = "tf_guildRank";
                // A width of 500 at X -250 spans -250 to 250, centring the big rank number on the
                // holder's origin, just as tf_alias spans -150 to 150.
                tf_guildRank.Width = 500f;
                tf_guildRank.X = -250f;
                tf_guildRank.Y = 50f;
                tf_guildRank.Text = "999";
                tf_guildRank.FontName = "BebasNeue";
                tf_guildRank.FontSize = 235;
                tf_guildRank.Filters = new Ixtarex.Engine.UI.Flash.Filters.Filter[] {
                        new Ixtarex.Engine.UI.Flash.Filters.GlowFilter
                        (
                            Color32.FromARGB(2862437553u)
                            , 52f
                            , 36f
                            , 2f
                            , false
                        )
                    };
                mc_bannerHolder.AddChild(tf_guildRank);

                // The bounds offsets (-125, -123.5) are half the size (250, 247), which centres
                // the icon area on its own origin before it is placed at (0, -370).
                mc_leagueIcon = new ImageLoaderBase(-125f, -123.5f, 250f, 247f);
                mc_leagueIcon.Name = "mc_leagueIcon";
                mc_leagueIcon.X = 0f;
                mc_leagueIcon.Y = -370f;
                mc_bannerHolder.AddChild(mc_leagueIcon);
            }

            Rectangle itemClip = new Rectangle(-3f, -3f, 1295f, 878f);
            // The scrolling area is 880 - 75 = 805 high, shorter than the 878-high item clip.
            Rectangle scrollingArea = new Rectangle(0f, 0f, 1295f, 880f - 75f);
            // The mask starts 40 left and 6 above the list origin and is 1400 wide against rows
            // 1295 wide, so edges just outside the rows stay visible.
            Rectangle maskArea = new Rectangle(-40f, -6f, 1400f, 902f);
            list_rankings = new ScrollableListBase(Ixtarex.Engine.UI.Controls.ListStrategies.ALIGN_VERTICAL, typeof(GuildRankItem), itemClip, scrollingArea);
            list_rankings.Name = "list_rankings";
            list_rankings.X = 50f;
            list_rankings.Y = 210f;
            list_rankings.AddMask(maskArea);
            AddChild(list_rankings);
        }

        internal void Animate()
        {
            // Both groups start fully transparent, and the holder drops 10 to Y 645 so its tween
            // slides it back up to 635 while it fades in. Both 200-long tweens start together, and
            // the list only fades.
            mc_bannerHolder.Alpha = list_rankings.Alpha = 0f;
            mc_bannerHolder.Y = 635f + 10;

            TweenMax.To(mc_bannerHolder, 200, new
            {
                Alpha = 1,
                Y = 635
            });

            TweenMax.To(list_rankings, 200, new
            {
                Alpha = 1,
            });
        }
    }
}
