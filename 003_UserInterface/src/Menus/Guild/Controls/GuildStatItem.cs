/*
 * Builds a fixed-layout row that shows a stat name and its amount over a framed background, plus a
 * second bullet image that is shown only while a bonus applies. The HasBonus setter toggles that
 * bullet and then reassigns Stat, so the amount text is redrawn in the matching style. Stat stays
 * plain or is wrapped in a green font tag, depending on the current bonus flag. The constructor
 * creates every child that the property setters write to.
 */
using Ixtarex.Aspects;
using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Managers;
using Ixtarex.OnlinePlatform;

namespace UserInterface.Menus.Guild.Controls
{
    class GuildStatItem :
        Sprite,
        IFastAccess
    {
        private bool _hasBonus;
        private string _stat = "";
        private BitmapBase mc_bullet;
        private BitmapBase mc_bulletOn;
        private TextBase tf_statName;
        private TextBase tf_statAmount;
        public string Stat
        {
            get
            {
                return _stat;
            }
            set
            {
                _stat = value;
                // With a bonus, the {0:X6} format gives the colour as six uppercase hex digits, so
                // a value of "999k" becomes "<font color='#65FA23'>999k</font>"; without a bonus,
                // the raw string is used.
                tf_statAmount.Text = _hasBonus == true ? (String.Format("<font color='#{0:X6}'>{1}</font>", 0x65FA23u, _stat)) : _stat;
            }
        }

        public bool HasBonus
        {
            get
            {
                return _hasBonus;
            }
            set
            {
                _hasBonus = value;
                mc_bulletOn.Visible = value;
                // Reassigning the stored value reruns the Stat setter after _hasBonus has changed,
                // so the amount text picks up the new styling.
                Stat = _stat;
            }
        }
        public string StatName
        {
            get
            {
                return tf_statName.Text;
            }
            set
            {
                // The setter assigns a StringID, while the getter returns the displayed Text, so a
                // read may not return the value that was assigned.
                tf_statName.StringID = value;
            }
        }

        public GuildStatItem()
        {
            BitmapBase mc_background = new BitmapBase(UserInterface.Assets.menuGuild.guild_upgrade_frame_stats);
            mc_background.Name = "mc_background";
            this.AddChild(mc_background);

            mc_bullet = new BitmapBase(UserInterface.Assets.menuGuild.guild_upgrade_icon_bulletpoint);
            mc_bullet.Name = "mc_bullet";
            mc_bullet.X = 25;
            mc_bullet.Y = 15;
            this.AddChild(mc_bullet);

            mc_bulletOn = new BitmapBase(UserInterface.Assets.menuGuild.guild_upgrade_icon_bulletpoint_on);
            mc_bulletOn.Name = "mc_bulletOn";
            mc_bulletOn.X = 12;
            mc_bulletOn.Y = 1;
            // Starts hidden, which matches the default false value of _hasBonus.
            mc_bulletOn.Visible = false;
            this.AddChild(mc_bulletOn);

            tf_statName = new TextBase();
            tf_statName.Name = "tf_statName";
            tf_statName.X = 60;
            tf_statName.Y = 21;
            tf_statName.FontName = "Roboto";
            tf_statName.FontSize = 30;
            tf_statName.TextColor = 0x9698F4u;
            tf_statName.Width = 270;
            tf_statName.Align = TextFormatAlign.Left;
            tf_statName.Text = "!Max HP";
            this.AddChild(tf_statName);

            // This field shares the name field's row: the name is left-aligned in 270 pixels and
            // the amount is right-aligned in 300 pixels.
            tf_statAmount = new TextBase();
            tf_statAmount.Name = "tf_statAmount";
            tf_statAmount.X = 59;
            tf_statAmount.Y = 21;
            tf_statAmount.FontName = "Roboto";
            tf_statAmount.FontSize = 30;
            tf_statAmount.TextColor = 0xEAECF6u;
            tf_statAmount.Width = 300;
            tf_statAmount.Align = TextFormatAlign.Right;
            tf_statAmount.Text = "999k";
            this.AddChild(tf_statAmount);

        }
    }
}
