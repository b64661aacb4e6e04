/*
 * Builds one fixed-layout card for choosing between two conflicting player profiles. The card
 * shows a title, an avatar, a name, a level with its progress bar, and one action button. The
 * constructor's flag picks the localized text for the title and the button, and it decides nothing
 * else. Callers fill the card through the properties and react to the choice through ButtonAction.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Utilities;

namespace UserInterface.Menus.Setting.Controls
{
    public class AccountConflictItem : Sprite, IFastAccess
    {
        /// <summary>
        /// Read only by the constructor's two label branches. Changing it after construction does
        /// not swap the title or button text.
        /// </summary>
        public bool IsSnsProfile { get; set; }

        public string Avatar
        {
            get { return mc_avatar.ImagePath; }
            set { mc_avatar.ImagePath = value; }
        }

        public string PlayerName
        {
            get { return tf_playerName.Text; }
            set { tf_playerName.Text = value; }
        }

        /// <summary>
        /// The level is kept in _playerLevel, so the getter returns the number directly instead of
        /// parsing the text field, which shows the value as text.
        /// </summary>
        public int PlayerLevel
        {
            get { return _playerLevel; }
            set
            {
                _playerLevel = value;
                tf_playerLevel.Text = _playerLevel.ToString();
            }
        }

        /// <summary>
        /// Writes straight to the bar. An assignment made after ShowLevelPercent is set to false
        /// replaces the full bar that RefreshPercentDisplay drew.
        /// </summary>
        public float PlayerLevelPercent
        {
            get { return cmp_playerLevel.Percent; }
            set { cmp_playerLevel.Percent = value; }
        }

        public bool ShowLevelPercent
        {
            get { return _showLevelPercent; }
            set
            {
                _showLevelPercent = value;
                RefreshPercentDisplay();
            }
        }

        public SimpleButton ButtonAction { get { return btn_action; } }

        private int _playerLevel;
        private bool _showLevelPercent;
        private TextBase tf_itemName;
        private ImageLoaderBase mc_avatar;
        private TextBase tf_playerName;
        private TextBase tf_playerLevel;
        private ProgressBar cmp_playerLevel;
        private SimpleButton btn_action;

        public AccountConflictItem(bool isSnsProfile)
        {
            // Must be assigned before the label branches below, because they read the property and
            // not the parameter.
            IsSnsProfile = isSnsProfile;

            NineSliceBase mc_background = new NineSliceBase(menuPopup.popup_strechable_02, 556, 528, 2);
            mc_background.Name = "mc_background";
            AddChild(mc_background);

            BitmapBase mc_separatorBottom = new BitmapBase(menuMoba.moba_partyRoom_leftFrame_separator);
            mc_separatorBottom.Name = "mc_separatorBottom";
            // The separators and the name and title fields all span X 61 to 497 (61 + 436). This
            // leaves margins of 61 and 59 inside the 556-wide background.
            mc_separatorBottom.X = 61;
            mc_separatorBottom.Y = 372;
            mc_separatorBottom.Width = 436;
            AddChild(mc_separatorBottom);

            BitmapBase mc_separatorTop = new BitmapBase(menuMoba.moba_partyRoom_leftFrame_separator);
            mc_separatorTop.Name = "mc_separatorTop";
            mc_separatorTop.X = 61;
            mc_separatorTop.Y = 104;
            mc_separatorTop.Width = 436;
            AddChild(mc_separatorTop);

            btn_action = new SimpleButton(commonButton.btn_large);
            btn_action.Name = "btn_action";
            btn_action.X = 130;
            btn_action.Y = 405;
            btn_action.Width = 298;
            // Copies the horizontal scale to the vertical one, so the button keeps its proportions
            // after its width is set to 298.
            btn_action.ScaleY = btn_action.ScaleX;

            if (IsSnsProfile)
            {
                btn_action.LabelID = "menu.settings_facebook_conflict_btn_new_profile";
            }
            else
            {
                btn_action.LabelID = "menu.settings_facebook_conflict_btn_old_profile";
            }
            AddChild(btn_action);

            cmp_playerLevel = new ProgressBar(uiFreemiumBar.main_xpBar_empty, uiFreemiumBar.main_xpBar_full, 0);
            cmp_playerLevel.Name = "cmp_level";
            cmp_playerLevel.X = 194;
            cmp_playerLevel.Y = 313;
            cmp_playerLevel.SetSize(189, 29);
            AddChild(cmp_playerLevel);

            // Added after the bar, so it is drawn over it. The rectangle covers X 153 to 201 and
            // the bar starts at X 194, so the rectangle hides the bar's first 7 pixels.
            Sprite bg_level = Draw.DrawRectangle(48, 49, 0x2B3771);
            bg_level.Name = "mc_levelBg";
            bg_level.X = 153;
            bg_level.Y = 303;
            AddChild(bg_level);

            // Added after the level background, so the number is drawn on top of that rectangle.
            tf_playerLevel = new TextBase();
            tf_playerLevel.Name = "tf_level";
            tf_playerLevel.X = 124;
            tf_playerLevel.Y = 323;
            tf_playerLevel.FontName = "BebasNeue";
            tf_playerLevel.FontSize = 45;
            tf_playerLevel.TextColor = 0xEAECF6;
            tf_playerLevel.Width = 100;
            tf_playerLevel.IsUpperCase = true;
            AddChild(tf_playerLevel);

            tf_playerName = new TextBase();
            tf_playerName.Name = "tf_playerName";
            tf_playerName.X = 61;
            tf_playerName.Y = 278;
            tf_playerName.Width = 436;
            tf_playerName.FontName = "BebasNeue";
            tf_playerName.FontSize = 40;
            tf_playerName.TextColor = 0xEAECF6;
            tf_playerName.Filters = TextColors.LightBlueShadowLarge;
            AddChild(tf_playerName);

            // The backdrop is 107x108 at (224,132) and the 101x102 avatar sits at (227,135). That
            // leaves a 3-pixel frame on every side (224+107 = 331 against 227+101 = 328).
            Sprite mc_avatarBg = Draw.DrawRectangle(107, 108, 0x657DC1);
            mc_avatarBg.Name = "mc_avatarBg";
            mc_avatarBg.X = 224;
            mc_avatarBg.Y = 132;
            AddChild(mc_avatarBg);

            mc_avatar = new ImageLoaderBase(101, 102);
            mc_avatar.Name = "mc_avatar";
            mc_avatar.X = 227;
            mc_avatar.Y = 135;
            AddChild(mc_avatar);

            // The title is not exposed through any property. Its text comes only from the StringID
            // chosen below.
            tf_itemName = new TextBase();
            tf_itemName.Name = "tf_itemName";
            tf_itemName.X = 61;
            tf_itemName.Y = 69;
            tf_itemName.Width = 436;
            tf_itemName.FontName = "BebasNeue";
            tf_itemName.FontSize = 80;
            tf_itemName.TextColor = 0xEAECF6;
            tf_itemName.Filters = TextColors.LightBlueShadowLarge;

            if (IsSnsProfile)
            {
                tf_itemName.StringID = "menu.settings_facebook_conflict_label_new_profile";
            }
            else
            {
                tf_itemName.StringID = "menu.settings_facebook_conflict_label_old_profile";
            }
            AddChild(tf_itemName);
        }

        /// <summary>
        /// With the flag off, the bar is forced to 1, which is full. With it on, the bar's own
        /// current value is written back, because PlayerLevelPercent reads the bar.
        /// </summary>
        private void RefreshPercentDisplay()
        {
            cmp_playerLevel.Percent = _showLevelPercent ? PlayerLevelPercent : 1;
        }
    }
}
