/*
 * Extends the detail tile with several extra parts: an empty-slot placeholder, a level badge
 * tinted by rarity, an "equipped" label, a tap-to-equip prompt with a drop shadow, power-up target
 * and material markers, and a red dot. RefreshData calls the base first, then sets visibility and
 * input from whether GearVO is present, and tints the badge through RefreshColor. Callers drive
 * the markers, the empty slot, the prompt and the red dot through properties and ShowTapToEquip.
 * RefreshData never changes these.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Components.Interfaces;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.StarComponent;
using UserInterface.Utilities;
namespace UserInterface.Controls.GearItem
{
    public class GearFullInfoItem : GearDetailItem, IHasRedDot
    {
        #region Fields
        /// <summary>
        /// Backing fields for IsPowerUpTarget and IsPowerUpMaterial. Each setter also copies the
        /// value into its icon's visibility.
        /// </summary>
        private bool _isTarget = false;
        private bool _isMaterial = false;

        protected NewsIcon mc_newsIcon;
        private Sprite mc_levelBg;
        private TextBase tf_equipped;
        private TextBase tf_tapToEquip;
        private TextBase tf_tapToEquipShadow;
        protected ImageLoaderBase mc_emptySlotIcon;

        private BitmapBase mc_targetIcon;
        private BitmapBase mc_materialIcon;
        #endregion

        #region Properties
        public bool IsPowerUpTarget
        {
            get { return _isTarget; }
            set
            {
                _isTarget = value;
                mc_targetIcon.Visible = _isTarget;
            }
        }

        public bool IsPowerUpMaterial
        {
            get { return _isMaterial; }
            set
            {
                _isMaterial = value;
                mc_materialIcon.Visible = _isMaterial;
            }
        }

        /// <summary>
        /// The icon's own visibility holds this state, with no separate field. RefreshData leaves
        /// it alone.
        /// </summary>
        public bool IsEmptySlot
        {
            get { return mc_emptySlotIcon.Visible; }
            set { mc_emptySlotIcon.Visible = value; }
        }

        public TextBase AssetEquippedTF
        {
            get { return tf_equipped; }
            private set { }
        }


        public TextBase AssetTapToEquipTF
        {
            get { return tf_tapToEquip; }
            private set { }
        }

        /// <summary>
        /// Setting this replaces the icon that ShowRedDot toggles. The new icon is not added to
        /// mc_content here.
        /// </summary>
        public NewsIcon AssetRedDot
        {
            get { return mc_newsIcon; }
            set { mc_newsIcon = value; }
        }

        public bool ShowRedDot
        {
            get { return AssetRedDot.Visible; }
            set
            {
                // The early return means the animation is played or released only on a real
                // change. Setting true twice plays it once.
                if (mc_newsIcon.Visible == value)
                {
                    return;
                }

                mc_newsIcon.Visible = value;
                if (mc_newsIcon.Visible)
                {
                    mc_newsIcon.PlayAnimation();
                }
                else
                {
                    mc_newsIcon.ReleaseAnimation();
                }
            }
        }
        #endregion
        #region Constructor
        public GearFullInfoItem()
        {
            // empty slot
            mc_emptySlotIcon = new ImageLoaderBase(145.0f, 145.0f);
            mc_emptySlotIcon.Name = "mc_emptyIcon";
            mc_emptySlotIcon.X = 5.0f;
            mc_emptySlotIcon.Y = 0.0f;
            mc_emptySlotIcon.ImagePath = "gear/slots/gear_emptySlot_01.png";
            mc_emptySlotIcon.Visible = false;
            // Inserted at the slot icon's current index, which moves the slot icon up one place,
            // so the placeholder is drawn beneath it.
            mc_content.AddChildAt(mc_emptySlotIcon, mc_content.GetChildIndex(mc_slotIcon));

            // Level bg
            mc_levelBg = Draw.DrawRectangle(36, 36, 0x7F7F7F);
            mc_levelBg.Name = "mc_levelBg";
            mc_levelBg.X = 120;
            mc_levelBg.Y = 140;
            mc_content.AddChild(mc_levelBg);

            tf_level.X = 106;
            tf_level.Y = 157;
            // Adding tf_level again after the badge moves it to the top of mc_content, so the
            // number draws over the badge. It is also shifted to (106, 157).
            mc_content.AddChild(tf_level);

            // Equipped
            tf_equipped = new TextBase();
            tf_equipped.Name = "tf_equipped";
            tf_equipped.X = 4;
            tf_equipped.Y = 7.5f;
            tf_equipped.Alpha = 0.5f;
            tf_equipped.Width = 135;

            tf_equipped.FontName = "Roboto";
            tf_equipped.TextColor = 0xEAECF6;
            tf_equipped.UseDefaultShadow = false;
            tf_equipped.FontSize = 15;
            tf_equipped.Align = TextFormatAlign.Left;
            tf_equipped.StringID = "menu.champions_gear_equipped";
            mc_content.AddChild(tf_equipped);

            // Tap to equip shadow text
            tf_tapToEquipShadow = new TextBase();
            tf_tapToEquipShadow.Name = "tf_tapToEquipShadow";
            tf_tapToEquipShadow.Multiline = true;
            tf_tapToEquipShadow.X = 1.5f;
            tf_tapToEquipShadow.Y = 26.0f;
            tf_tapToEquipShadow.Width = 145;
            tf_tapToEquipShadow.Height = 120;
            tf_tapToEquipShadow.Alpha = 0.85f;

            tf_tapToEquipShadow.FontName = "Roboto";
            tf_tapToEquipShadow.FontSize = 27;
            tf_tapToEquipShadow.TextColor = 0x000000;
            tf_tapToEquipShadow.StringID = "menu.champions_gear_tap_to_equip";
            tf_tapToEquipShadow.Visible = false;

            // Both prompt texts sit on the item itself, not on mc_content. The black shadow is
            // added first and offset by (1.5, 1) so the light text covers it.
            AddChild(tf_tapToEquipShadow);

            // Tap to equip txt
            tf_tapToEquip = new TextBase();
            tf_tapToEquip.Name = "tf_tapToEquip";
            tf_tapToEquip.Multiline = true;
            tf_tapToEquip.X = 0.0f;
            tf_tapToEquip.Y = 25.0f;
            tf_tapToEquip.Width = 145;
            tf_tapToEquip.Height = 120;
            tf_tapToEquip.Alpha = 0.8f;

            tf_tapToEquip.FontName = "Roboto";
            tf_tapToEquip.FontSize = 27;
            tf_tapToEquip.TextColor = 0xEAECF6;
            tf_tapToEquip.StringID = "menu.champions_gear_tap_to_equip";
            tf_tapToEquip.Visible = false;

            AddChild(tf_tapToEquip);

            // Target icon
            mc_targetIcon = new BitmapBase(UserInterface.Assets.uiHeroPortrait.icon_portrait_selection);
            mc_targetIcon.Name = "mc_targetIcon";
            mc_targetIcon.ScaleX = 0.8f;
            mc_targetIcon.ScaleY = 0.8f;
            mc_targetIcon.Center();
            // The target icon is centred on mc_content's size, while the material icon below is
            // centred on mc_background's size.
            mc_targetIcon.X = mc_content.Width * 0.5f;
            mc_targetIcon.Y = mc_content.Height * 0.5f;
            mc_targetIcon.Visible = false;
            mc_content.AddChild(mc_targetIcon);

            // Material Icon
            mc_materialIcon = new BitmapBase(UserInterface.Assets.uiHeroPortrait.icon_portrait_powerup);
            mc_materialIcon.Name = "mc_materialIcon";
            mc_materialIcon.ScaleX = 0.8f;
            mc_materialIcon.ScaleY = 0.8f;
            mc_materialIcon.Center();
            mc_materialIcon.X = mc_background.Width * 0.5f;
            mc_materialIcon.Y = mc_background.Height * 0.5f;
            mc_materialIcon.Visible = false;
            mc_content.AddChild(mc_materialIcon);

            // News icon
            mc_newsIcon = new NewsIcon(NewsIconType.Upgrade);
            mc_newsIcon.Name = "mc_news";
            mc_newsIcon.X = 140;
            mc_newsIcon.Y = 15;
            mc_newsIcon.Visible = false;
            mc_content.AddChild(mc_newsIcon);

        }

        #endregion
        #region Methods
        protected override void RefreshData()
        {
            // The base runs first. When GearVO is present it hides the rune icon and clears its
            // path, which the lines below then restore.
            base.RefreshData();

            // Hide level and star and equipped text
            mc_levelBg.Visible = GearVO != null && GearVO.DisplayLevel > 0;
            mc_slotIcon.Visible = GearVO != null;
            mc_runeIcon.Visible = GearVO != null;
            mc_runeBackGround.Visible = GearVO != null;
            tf_level.Visible = GearVO != null && GearVO.DisplayLevel > 0;
            mc_starComponent.Visible = GearVO != null;
            tf_equipped.Visible = GearVO != null && GearVO.Equipped;
            MouseEnabled = GearVO != null;

            if (GearVO != null)
            {
                mc_runeIcon.Visible = true;
                // Replaces the constructor's 0xEAECF6 level colour with white once data is
                // present.
                tf_level.TextColor = 0xFFFFFF;
                mc_runeIcon.ImagePath = GearVO.GearRunePath;

                // Called only inside the null check, because RefreshColor reads
                // GearVO.CurrentRarity without checking it.
                RefreshColor();
            }
        }

        protected override void RefreshColor()
        {
            base.RefreshColor();

            // Rarities 0 to 4 each map to one badge tint at strength 100. Any other value keeps
            // whatever tint the badge already had.
            switch (GearVO.CurrentRarity)
            {
                case 0:
                    Colorize.Tint(mc_levelBg, 0x7F7F7F, 100);
                    break;
                case 1:
                    Colorize.Tint(mc_levelBg, 0x01A94F, 100);
                    break;
                case 2:
                    Colorize.Tint(mc_levelBg, 0x17A2C5, 100);
                    break;
                case 3:
                    Colorize.Tint(mc_levelBg, 0xD238EB, 100);
                    break;
                case 4:
                    Colorize.Tint(mc_levelBg, 0xE3871A, 100);
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Text and shadow are toggled together so the shadow never shows without its text.
        /// </summary>
        public void ShowTapToEquip(bool isOn)
        {
            tf_tapToEquip.Visible = isOn;
            tf_tapToEquipShadow.Visible = isOn;
        }
    }
}
