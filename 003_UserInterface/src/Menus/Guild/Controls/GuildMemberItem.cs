/*
 * Displays one guild member as a row sprite with a background frame, a selection highlight, a
 * portrait, name, level, either battle rating or guild contribution, and a rank label. The
 * constructor builds every child with placeholder values and fixes the row's bounds to the
 * background frame. Assigning PlayerInfo calls RefreshDisplay, which reads Level, Rank,
 * PlayerbattleRating, PlayerGuildContribution and ShowContribution, so those should be set before
 * PlayerInfo, or RefreshDisplay called again afterwards.
 */
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using Game;
using UserInterface.Managers;

namespace UserInterface.Menus.Guild.Controls
{
    class GuildMemberItem : Ixtarex.Engine.UI.Flash.Display.Sprite
    {
        /// <summary>
        /// Captured once in the constructor from the background frame and returned by
        /// UpdateLocalBounds, so the offset selection highlight does not change the row's reported
        /// size.
        /// </summary>
        public Ixtarex.Engine.UI.Flash.Geom.Rectangle BoundsRect { get; protected set; }

        public Ixtarex.OnlinePlatform.ClanMember PlayerInfo
        {
            get { return this._playerInfo; }
            // Storing null still triggers the refresh, which then returns early and leaves the
            // previous texts on screen.
            set
            {
                _playerInfo = value;
                RefreshDisplay();
            }
        }

        public string PlayerPortrait
        {
            get { return _portrait; }
            // The old bitmap is unloaded before the new one loads from the relative folder, e.g.
            // "a.png" becomes "./_loaded/a.png"; the size is set after loading so every portrait
            // shows as 118 by 118.
            set
            {
                _portrait = value;

                mc_portrait.UnloadBitmap();
                mc_portrait.LoadBitmap(string.Format("./_loaded/{0}", _portrait));
                mc_portrait.Width = 118f;
                mc_portrait.Height = 118f;
            }
        }

        /// <summary>
        /// These plain properties do not redraw the row by themselves; their values only appear on
        /// the next RefreshDisplay.
        /// </summary>
        public int PlayerbattleRating { get; set; }
        public int PlayerGuildContribution { get; set; }
        public int Level { get; set; }
        public bool ShowContribution { get; set; }
        public Game.ClanHierarchy Rank { get; set; }

        Ixtarex.OnlinePlatform.ClanMember _playerInfo;
        string _portrait;

        BitmapBase mc_backgroundSelected;
        TextBase tf_playerName;
        TextBase tf_playerLevel;
        UserInterface.Controls.FreemiumBar.Controls.BattleRating mc_battleRating;
        TextBase tf_memberStatus;
        AssetBase mc_portrait;
        UserInterface.Controls.CommonButtons.FreemiumBarCurrencyButton mc_contributionAmount;

        /// <summary>
        /// Selection has no field of its own; it is the visibility of the highlight frame.
        /// </summary>
        public bool IsSelected
        {
            get { return mc_backgroundSelected.Visible; }
            set { mc_backgroundSelected.Visible = value; }
        }

        /// <summary>
        /// Children are added in this order, which sets their order in the display list, with the
        /// background first and the highlight right after it.
        /// </summary>
        public GuildMemberItem()
        {
            //Background frame
            BitmapBase mc_background = new BitmapBase(UserInterface.Assets.menuGuild.guild_member_frame);
            mc_background.Name = "mc_background";
            AddChild(mc_background);

            mc_backgroundSelected = new BitmapBase(UserInterface.Assets.menuGuild.guild_member_frame_selected);
            mc_backgroundSelected.Name = "mc_backgroundSelected";
            mc_backgroundSelected.X = -35f;
            mc_backgroundSelected.Y = -24f;
            // Hidden until IsSelected is set to true.
            mc_backgroundSelected.Visible = false;
            AddChild(mc_backgroundSelected);

            //Player portrait
            mc_portrait = new AssetBase();
            mc_portrait.Name = "mc_portrait";
            mc_portrait.X = 4f;
            mc_portrait.Y = 4f;
            AddChild(mc_portrait);

            //Player name
            tf_playerName = new TextBase();
            tf_playerName.Name = "tf_playerName";
            tf_playerName.X = 160f;
            tf_playerName.Y = 46f;
            tf_playerName.FontName = "BebasNeue";
            tf_playerName.FontSize = 50;
            tf_playerName.TextColor = 0xEAECF6u;
			tf_playerName.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left;
            tf_playerName.Width = 260f;
            // Placeholder text, replaced by RefreshDisplay once PlayerInfo is non-null.
            tf_playerName.Text = "!PlayerName";
            AddChild(tf_playerName);

            //Player level
            tf_playerLevel = new TextBase();
            tf_playerLevel.Name = "tf_playerLevel";
            tf_playerLevel.X = 160f;
            tf_playerLevel.Y = 90f;
            tf_playerLevel.FontName = "Roboto";
            tf_playerLevel.FontSize = 30;
            tf_playerLevel.TextColor = 0xA1BFFEu;
            tf_playerLevel.Width = 280f;
			tf_playerLevel.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left;
            tf_playerLevel.Text = "!Level 35";
            AddChild(tf_playerLevel);

            //Battle Rating
            mc_battleRating = new UserInterface.Controls.FreemiumBar.Controls.BattleRating();
            mc_battleRating.Name = "mc_guildBattleRating";
            mc_battleRating.X = 460f;
            mc_battleRating.Y = 20f;
            // Placeholder value until RefreshDisplay copies PlayerbattleRating.
            mc_battleRating.BattleRatingAmount = 500;
            AddChild(mc_battleRating);

            //Contribution Amount
            mc_contributionAmount = new UserInterface.Controls.CommonButtons.FreemiumBarCurrencyButton("GuildBankMoney");
            mc_contributionAmount.Name = "mc_contributionAmount";
            mc_contributionAmount.X = 490f;
            mc_contributionAmount.Y = 35f;
            // Hidden by default; RefreshDisplay shows it only when ShowContribution is true.
            mc_contributionAmount.Visible = false;
            AddChild(mc_contributionAmount);

            //Player rank
            tf_memberStatus = new TextBase();
            tf_memberStatus.Name = "tf_memberStatus";
            tf_memberStatus.X = 500f;
            tf_memberStatus.Y = 50f;
            tf_memberStatus.FontName = "Roboto";
            tf_memberStatus.FontSize = 30;
            tf_memberStatus.TextColor = 0xA1BFFEu;
            tf_memberStatus.Width = 405f;
			tf_memberStatus.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Right;
            tf_memberStatus.Text = "!Member";
            AddChild(tf_memberStatus);

            //Set bounds size
            this.BoundsRect = mc_background.GetBounds(this);
        }

        override public Ixtarex.Engine.UI.Flash.Geom.Rectangle UpdateLocalBounds()
        {
            return this.BoundsRect;
        }

        public void RefreshDisplay()
        {
            // Without member data, the placeholders from the constructor stay visible.
            if (_playerInfo == null)
                return;

            tf_playerName.Text = LocalizationManager.ApplyIdealFont(_playerInfo.Name);
            tf_playerLevel.Text = LocalizationManager.ParseStringID("menu.common_playerlevel", Level.ToString());

            // The rank is assigned as a localization key through StringID rather than as literal
            // text.
            tf_memberStatus.StringID = this.GetRankString(this.Rank);

            mc_battleRating.BattleRatingAmount = this.PlayerbattleRating;
            mc_contributionAmount.CurrencyValue = this.PlayerGuildContribution;

            // Exactly one of the contribution button and the battle rating is visible; they sit in
            // the same right-hand area of the row.
            mc_contributionAmount.Visible = this.ShowContribution;
            mc_battleRating.Visible = !this.ShowContribution;
        }

        /// <summary>
        /// Maps a rank to a localization key; NONE and any value not listed fall back to "-".
        /// </summary>
        private string GetRankString(Game.ClanHierarchy rank)
        {
            switch (rank)
            {
                case ClanHierarchy.MEMBER:
                    return "guild.member_members";

                case ClanHierarchy.LEADER:
                    return "guild.member_leader";

                case ClanHierarchy.OFFICER:
                    return "guild.member_officer";

                case ClanHierarchy.NONE:
                default:
                    return "-";
            };
        }
    }
}
