/*
 * Draws one fixed-layout row of a guild search list: a background frame, a hidden selection
 * highlight, four text fields and a battle-rating widget, all at fixed offsets. The constructor
 * fills the text fields with placeholder text. Callers set Data, Level and Alias, then call
 * RefreshDisplay to copy them into the fields. IsSelected and GuildBattleRating store nothing
 * themselves; they read and write the child controls directly.
 */
#region

using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.OnlinePlatform;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Managers;

#endregion

namespace UserInterface.Menus.Guild.Controls
{
    internal class SearchGuildItem : Sprite
    {
        private AssetBase mc_background;
        private AssetBase mc_selected;
        private TextBase tf_alias;
        private TextBase tf_guildName;
        private TextBase tf_guildLevel;
        private BattleRating mc_guildBattleRating;
        private TextBase tf_memberNumber;

        /// <summary>
        /// Set once in the constructor, and the same rectangle is also used as the hit area.
        /// </summary>
        public Rectangle BoundsRect { get; private set; }

        public Clan Data { get; set; }
        public int Level { get; set; }
        public string Alias { get; set; }
        /// <summary>
        /// Selection state is just the highlight's visibility, so a new row starts unselected.
        /// </summary>
        public bool IsSelected { get { return mc_selected.Visible; } set { mc_selected.Visible = value; } }
        /// <summary>
        /// RefreshDisplay never sets this, so the rating has to be assigned separately or the
        /// widget keeps its initial 500.
        /// </summary>
        public int GuildBattleRating { get { return mc_guildBattleRating.BattleRatingAmount; } set { mc_guildBattleRating.BattleRatingAmount = value; } }

        public SearchGuildItem()
        {
            mc_background = new AssetBase(menuGuild.guild_join_frame);
            mc_background.Name = "mc_background";
            AddChild(mc_background);

            mc_selected = new AssetBase(menuGuild.guild_join_frame_selected);
            mc_selected.Name = "mc_selected";
            // The negative offset places the highlight up and left of the row's origin, partly
            // outside BoundsRect.
            mc_selected.X = -35;
            mc_selected.Y = -25;
            mc_selected.Visible = false;
            AddChild(mc_selected);

            tf_alias = new TextBase();
            tf_alias.Name = "tf_alias";
            tf_alias.X = 3;
            tf_alias.Y = 60;
            tf_alias.FontName = "BebasNeue";
            tf_alias.FontSize = 70;
            tf_alias.TextColor = 0xCEA7FF;
            tf_alias.Width = 130;
            // Placeholder text like this stays on screen until RefreshDisplay runs.
            tf_alias.Text = "AAA";
            AddChild(tf_alias);

            tf_guildName = new TextBase();
            tf_guildName.Name = "tf_guildName";
            tf_guildName.X = 155;
            tf_guildName.Y = 46;
            tf_guildName.FontName = "BebasNeue";
            tf_guildName.FontSize = 55;
            tf_guildName.TextColor = 0xEAECF6;
            tf_guildName.Align = TextFormatAlign.Left;
            tf_guildName.Width = 280;
            tf_guildName.Text = "!GUILD NAME";
            AddChild(tf_guildName);

            tf_guildLevel = new TextBase();
            tf_guildLevel.Name = "tf_guildLevel";
            tf_guildLevel.X = 155;
            tf_guildLevel.Y = 90;
            tf_guildLevel.FontName = "Roboto";
            tf_guildLevel.FontSize = 33;
            tf_guildLevel.TextColor = 0xA1BFFE;
            tf_guildLevel.Width = 280;
            tf_guildLevel.Align = TextFormatAlign.Left;
            tf_guildLevel.Text = "!Level 35";
            AddChild(tf_guildLevel);

            mc_guildBattleRating = new BattleRating();
            mc_guildBattleRating.Name = "mc_guildBattleRating";
            mc_guildBattleRating.X = 460;
            mc_guildBattleRating.Y = 20;
            mc_guildBattleRating.BattleRatingAmount = 500;
            AddChild(mc_guildBattleRating);

            tf_memberNumber = new TextBase();
            tf_memberNumber.Name = "tf_memberNumber";
            tf_memberNumber.X = 1030;
            tf_memberNumber.Y = 60;
            tf_memberNumber.FontName = "BebasNeue";
            tf_memberNumber.FontSize = 50;
            tf_memberNumber.TextColor = 0xA1BFFE;
            tf_memberNumber.Width = 405;
            tf_memberNumber.Align = TextFormatAlign.Right;
            // The right-aligned field ends at 1030 + 405 = 1435, inside the 1480-wide row.
            tf_memberNumber.Text = "!MEMBERS: 3/50";
            AddChild(tf_memberNumber);

            var rect = new Rectangle(0, 0, 1480, 127);
            BoundsRect = rect;
            // Using the whole rectangle as the hit area makes a click anywhere on the row
            // register, not only on drawn pixels.
            HitRect = rect;
        }

        /// <summary>
        /// Returns the fixed rectangle instead of bounds derived from the children, so the reported
        /// size stays 1480x127 whatever the children draw.
        /// </summary>
        public override Rectangle UpdateLocalBounds()
        {
            return BoundsRect;
        }

        /// <summary>
        /// Data must be set first, or Data.Name throws a NullReferenceException.
        /// </summary>
        public void RefreshDisplay()
        {
            tf_guildName.Text = Data.Name;
            // With 3 members and a limit of 50, both numbers go into the localized
            // "guild.member_amount" string.
            tf_memberNumber.Text = LocalizationManager.ParseStringID("guild.member_amount", Data.MemberCount, Data.MemberLimit);
            tf_guildLevel.Text = LocalizationManager.ParseStringID("menu.common_playerlevel", Level);
            tf_alias.Text = Alias;
        }
    }
}
