/*
 * Builds three pieces of a champion's inventory screen: a gear-set row that pairs a rune icon with
 * a description, a lore pop-up that slides in and lists localized lore paragraphs, and a button
 * that shows an upgrade news icon. The gear-set row picks one of two layouts at construction. It
 * can also hand an animated highlight to a list the caller owns. The pop-up builds its children in
 * Init and fills its text pane by probing numbered string IDs until one is missing. It tracks its
 * state through flags that Show and Hide set and that tween callbacks clear.
 */
using System;
using System.Collections.Generic;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using Game;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile.VO;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using UserInterface.Config;
using UserInterface.Components;
using UserInterface.Managers;

namespace UserInterface.Menus.Inventory.Controls
{
    /// <summary>
    /// A row showing a gear-set rune icon next to a text field, laid out as either a recommendation
    /// tile or an inventory line.
    /// </summary>
    public class ChampionInventoryGearSetItem : Sprite
    {
        private GearSetData.Type _gearSetType;
        private TextBase tf;
        private SpriteSheetAnimation vfx_instance;

        private ImageLoaderBase mc_runeIcon;

        public string GearSetDescription
        {
            // Both constructor branches create tf, so this works on any instance.
            get => tf.Text;
            set => tf.Text = value;
        }
        public GearSetData.Type GearSetType
        {
            get { return _gearSetType; }
            set {
                _gearSetType = value;
                // The enum value is shifted up by one for the file name, so a type whose
                // underlying value is 0 loads "gear/runes/Rune_1.png"; mc_runeIcon exists in both
                // layouts, so this setter is usable right after construction.
                mc_runeIcon.ImagePath = "gear/runes/Rune_" + ((int)value + 1) + ".png";
            }
        }
        public TextBase Textfield { get { return tf; } }
        public SpriteSheetAnimation VfxInstance { get { return vfx_instance; } }


        /// <summary>
        /// list_vfxInstances is read only in the non-recommendation layout; when it is null there,
        /// no highlight is created and VfxInstance stays null.
        /// </summary>
        public ChampionInventoryGearSetItem(List<SpriteSheetAnimation> list_vfxInstances, bool isGearRecommandation = false)
        {
            // Recommendation layout: an 82-pixel frame, a border offset by 6, a 60-pixel icon at
            // 12,12 and text starting at x 94 to the right of the tile.
            if (isGearRecommandation)
            {
                var mc_frame = new BitmapBase(UserInterface.Assets.menuHeroInventory.gear_bg_set);
                mc_frame.Name = "mc_frame";
                mc_frame.Width = mc_frame.Height = 82;
                AddChild(mc_frame);

                var mc_border = new BitmapBase(UserInterface.Assets.menuHeroInventory.gear_bg_set_border);
                mc_border.Name = "mc_border";
                mc_border.X = 6;
                mc_border.Y = 6;
                // Reuses the frame's horizontal scale after its 82-pixel sizing, so the border
                // follows the same resize.
                mc_border.ScaleX = mc_border.ScaleY = mc_frame.ScaleX;
                AddChild(mc_border);

                mc_runeIcon = new ImageLoaderBase(60, 60);
                mc_runeIcon.Name = "mc_runeIcon";
                mc_runeIcon.X = 12;
                mc_runeIcon.Y = 12;
                AddChild(mc_runeIcon);

                tf = new TextBase();
                tf.Name = "tf";
                tf.X = 94;
                tf.Y = 18;
                tf.Width = 430;
                tf.Height = 120;
                tf.FontName = "Roboto";
                tf.FontSize = 26;
                tf.TextColor = 0xEAECF6;
                tf.Align = TextFormatAlign.Left;
                tf.VAlign = TextFormatVAlign.Center;
                AddChild(tf);
            }
            else
            {
                tf = new TextBase();
                tf.Name = "tf";
                tf.X = 158;
                tf.Width = 490;
                tf.Height = 120;
                tf.FontName = "Roboto";
                tf.FontSize = 26;
                tf.TextColor = 0xEAECF6;
                tf.Align = TextFormatAlign.Left;
                tf.VAlign = TextFormatVAlign.Center;
                AddChild(tf);


                if (list_vfxInstances != null)
                {
                    vfx_instance = new SpriteSheetAnimation(UserInterface.Assets.menuHeroInventory.fx_menu_gear_better, 4, 4, 10, false);
                    vfx_instance.Name = "vfx_instance";
                    vfx_instance.Center();
                    vfx_instance.X = 130;
                    vfx_instance.Y = 20;
                    vfx_instance.ScaleX = 1;
                    vfx_instance.ScaleY = 1;
                    AddChild(vfx_instance);
                    // The highlight is tinted red at strength 25, made slightly transparent and
                    // started immediately.
                    UserInterface.Utilities.Colorize.Tint(vfx_instance, 0xff0000, 25);
                    vfx_instance.Alpha = 0.9f;
                    vfx_instance.Play();

                    // The caller's list keeps a reference to every highlight created this way.
                    list_vfxInstances.Add(vfx_instance);
                }

                // In this layout the icon sits at x 110, just left of the text at 158, and shares
                // the row with the highlight at x 130.
                mc_runeIcon = new ImageLoaderBase(40, 40);
                mc_runeIcon.Name = "mc_runeIcon";
                mc_runeIcon.X = 110;
                AddChild(mc_runeIcon);
            }
        }
    }

    /// <summary>
    /// Pop-up that shows a champion's lore text in a scrollable pane, sliding in from the left over
    /// a fading backdrop.
    /// </summary>
    public class ChampionLorePopUp : PopUp
    {
        private ChampionVO _championVo;

        private Sprite mc_mask;
        private BitmapBase mc_background;

        private TextBase tf_title;
        private TextPaneBase list_text;
        private CloseButton btn_close;

        public bool IsOpening { get; set; }
        public bool IsClosing { get; set; }
        public bool IsClosed { get; set; }

        public ChampionLorePopUp(ChampionVO championVo)
        {
            Name = "mc_championLorePopUp";

            _championVo = championVo;
        }

        protected override void Init()
        {
            base.Init();

            // The blocker is redrawn from x -32 because Show slides the content to x 32, so the
            // backdrop's left edge lands at 0 in pop-up space; it ignores the mouse.
            mc_blocker.Graphics.Clear();
            Draw.DrawRectangle(-32, 0, 924, 1010, 0x202642, mc_blocker);
            mc_blocker.MouseEnabled = false;
            mc_blocker.MouseChildren = false;
            mc_content.AddChild(mc_blocker);


            // The mask starts at y 144, matching mc_content.Y below, so nothing above the
            // content's top is drawn.
            mc_mask = Draw.DrawRectangle(0, 144, 924, 1010, 0x202642);
            mc_mask.Name = "mc_mask";
            mc_mask.MouseChildren = false;
            mc_mask.MouseEnabled = false;
            AddChild(mc_mask);
            Mask = mc_mask;

            mc_background = new BitmapBase(Assets.menuCollectionBook.collectionBook_frame_lore);
            mc_background.Name = "mc_background";
            mc_background.MouseChildren = false;
            mc_background.MouseEnabled = false;
            mc_content.AddChild(mc_background);

            tf_title = new TextBase();
            tf_title.Name = "tf_title";
            tf_title.MouseEnabled = false;
            tf_title.Width = mc_background.Width;
            tf_title.Y = 70;
            tf_title.FontName = "BebasNeue";
            tf_title.FontSize = 80;
            tf_title.TextColor = 0xEAECF6;
            tf_title.Filters = TextColors.DeepBlueShadowLarge;
            tf_title.StringID = "menu.collection_book_lore_title";
            mc_content.AddChild(tf_title);

            var rect_listBox = new Rectangle(30, 0, 800, 800);
            var list_text_dataContainerDescriptor = new ListSettings(new TopAlignedList(), typeof(TextBase), rect_listBox, rect_listBox);
            list_text = new TextPaneBase(list_text_dataContainerDescriptor);
            list_text.Name = "list_text";
            list_text.Y = 144;
            list_text.LineSpacing = 10;
            list_text.PreventsTouchEndPropagation = true;
            list_text.AddMask();
            list_text.AutoScrollSpeed = 0;
            mc_content.AddChild(list_text);
            // Needs list_text to exist already and reads the champion passed to the constructor.
            GenerateParagraph();

            btn_close = new CloseButton(Assets.commonButton.button_close, 0.85f);
            btn_close.Name = "btn_close";
            btn_close.X = 790;
            btn_close.Y = 75;
            mc_content.AddChild(btn_close);

            mc_content.Y = 144;

            btn_close.TouchEnd += CloseTouchEndHandler;
        }

        private void GenerateParagraph()
        {
            // Lines are collected first and assigned to the pane in one step at the end.
            List<string> list_lines = new List<string>();

            for (int i = 1; ; ++i)
            {
                // Uses the HeroID part before the first underscore and a two-digit index; for
                // HeroID "abc_x" and i = 3 this gives "lore.abc_lore03", and an ID with no
                // underscore is used whole.
                string loreStringId = "lore." + _championVo.HeroID.Split('_')[0] + "_lore" + i.ToString("D2");
                string loreText = LocalizationManager.FromStringID(loreStringId);

                // The loop ends at the first ID whose lookup returns the ID unchanged, so the
                // numbered paragraphs must have no gaps; if the first one is missing, the pane
                // gets no lines.
                if (loreStringId == loreText) break;

                list_lines.Add(loreText);
                // Two empty lines after each paragraph space the paragraphs apart.
                list_lines.Add("");
                list_lines.Add("");
            }

            list_text.Lines = list_lines.ToArray();
        }

        protected override void Destroy()
        {
            // Unsubscribed before the base teardown, matching the subscription made at the end of
            // Init.
            btn_close.TouchEnd -= CloseTouchEndHandler;

            base.Destroy();
        }

        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Hide();
        }

        private void OnShownHandler(ITween tween, object param)
        {
            // Handler called when the pop-up has been shown

            IsOpening = false;
        }

        private void OnHiddenHandler(ITween tween, object param)
        {
            // Handler called when the pop-up has been completely hidden

            if (Parent != null)
            {
                // The pop-up detaches itself only after the hide tween finishes, so the slide-out
                // stays visible until then.
                Parent.RemoveChild(this);
            }

            IsClosing = false;
            IsClosed = true;
        }

        public override void Show()
        {
            mc_blocker.Alpha = 0;
            // The content starts off-screen to the left by its own width plus 300.
            mc_content.X = -mc_content.Width - 300;


            TweenLite.To(mc_content, 150, new TweenLiteArgs(x: 32));
            // The blocker tween is the longer one (300 against 150), so IsOpening is cleared only
            // after both tweens have had time to finish.
            TweenLite.To(mc_blocker, 300, new TweenLiteArgs(alpha: 1, onComplete: OnShownHandler));

            Visible = true;
            IsOpening = true;
        }

        public override void Hide()
        {
            // Visible is left unchanged; the pop-up ends by being removed from its parent in
            // OnHiddenHandler, which also sets IsClosed.
            TweenLite.To(mc_content, 150, new TweenLiteArgs(x: -mc_content.Width - 300));
            TweenLite.To(mc_blocker, 300, new TweenLiteArgs(alpha: 0, onComplete: OnHiddenHandler));

            IsClosing = true;
        }
    }

    /// <summary>
    /// Red-dot button whose news icon is switched to the upgrade style and placed near its top
    /// right.
    /// </summary>
    public class ChampionInventoryPowerUpButton : RedDotButton
    {
        public ChampionInventoryPowerUpButton(string background = "", bool isCentered = false, bool ajustTextfield = true, bool useBasicShadow = false, float heightBoundRatio = 1.0f) : base(background, isCentered, ajustTextfield, useBasicShadow, heightBoundRatio)
        {
            // mc_newsIcon comes from the base class and must already exist when this constructor
            // body runs.
            mc_newsIcon.SetType(NewsIconType.Upgrade);

            mc_newsIcon.X = 365;
            mc_newsIcon.Y = 8;
            mc_newsIcon.ScaleX = 1.2f;
            mc_newsIcon.ScaleY = 1.2f;
        }
    }
}
