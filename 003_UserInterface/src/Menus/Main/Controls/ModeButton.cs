/*
 * A main-menu mode tile built on RedDotVFXButton that adds a large title, a multi-line
 * description, a "coming soon" caption, a lock bitmap and a row of up to three reward icons. The
 * constructor builds these children, mostly inside mc_content, and swaps the inherited tf for the
 * new title so that base-class text handling acts on it. IsUnlock and SetDisabledState both
 * restyle the title, description and content filters, so whichever runs last decides the final
 * look. RefreshLoots rebuilds the reward row from a drop table, filling slots in a fixed category
 * order and then recentring the row by its item count.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Menus.SOLO.Controls;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash;


namespace UserInterface.Menus.Main.Controls
{
    [Aspect(Aspects.IFastAccess)]
    [Aspect(Aspects.FastAccessDispatcher)]
    [Aspect.ReplacementTarget(typeof(RedDotVFXButton))]
    public class ModeButton : RedDotVFXButton
    {
        /// <summary>
        /// Reading gives only the title's color. Writing sets the title and description together,
        /// but while MouseEnabled is false the value is ignored and both become white.
        /// </summary>
        public uint TextColor
        {
            get
            {
                return tf_label.TextColor;
            }
            set
            {
                tf_label.TextColor = tf_description.TextColor = MouseEnabled ? value : ColorEngine.White;
            }
        }

        public string DescriptionStringID
        {
            get
            {
                return tf_description.StringID;
            }
            set
            {
                tf_description.StringID = value;
            }
        }

        private bool _isUnlock;
        /// <summary>
        /// Unlocked shows the content in color with the orange title glow and the select sound.
        /// Locked shows mc_lock, greys the text, desaturates mc_content and sets SfxTouchEnd to an
        /// empty string. The setter does not change MouseEnabled, so the button still takes input
        /// while locked.
        /// </summary>
        public bool IsUnlock
        {
            get
            {
                return _isUnlock;
            }
            set
            {
                _isUnlock = value;
                mc_lock.Visible = !_isUnlock;
                AnimationEnabled = _isUnlock;
                if (_isUnlock)
                {
                    // Clears every filter on mc_content before the unlocked colors are applied.
                    mc_content.Filters = new Filter[0];
                    tf_label.TextColor = ColorEngine.White;
                    tf_description.TextColor = ColorEngine.Gray_143;
                    // The same glow is built in the constructor and in SetDisabledState; keep all
                    // three in step when changing the color or blur.
                    tf_label.Filters = new Filter[] { new GlowFilter(Color32.FromARGB(0xFFD56F2D), 50f, 50f, 1f, false) };
                    SfxTouchEnd = "sfx_ui_game_mode_select";
                }
                else
                {
                    tf_label.TextColor = ColorEngine.Gray_159;
                    tf_label.Filters = new Filter[0];
                    Colorize.Desaturate(mc_content);
                    tf_description.TextColor = ColorEngine.Gray_88;
                    tf_disabled.TextColor = ColorEngine.White;
                    SfxTouchEnd = "";
                }
            }
        }

        /// <summary>
        /// The setter does nothing, so assignments are ignored and the bitmap made in the
        /// constructor is always returned.
        /// </summary>
        public BitmapBase AssetLock
        {
            get
            {
                return mc_lock;
            }
            private set
            {

            }
        }

        /// <summary>
        /// These three getters hand out the internal text fields so callers can restyle them
        /// directly.
        /// </summary>
        public TextBase AssetTfDisabled
        {
            get
            {
                return tf_disabled;
            }
        }

        public TextBase AssetTfLabel
        {
            get
            {
                return tf_label;
            }
        }

        public TextBase AssetTfDesc
        {
            get
            {
                return tf_description;
            }
        }

        /// <summary>
        /// The visibility of tf_disabled and mc_disabled follows !MouseEnabled, set here at
        /// construction and again in SetDisabledState.
        /// </summary>
        private TextBase tf_disabled;
        private Sprite mc_disabled;
        private TextBase tf_label;
        private TextBase tf_description;
        private BitmapBase mc_lock;
        private Sprite list_loots;


        /// <summary>
        /// mc_content, mc_background, mc_newsIcon and tf come from the base class and must already
        /// exist when this body runs.
        /// </summary>
        public ModeButton(string backgroundPath) : base(backgroundPath)
        {
            // tf_description.
            tf_description = new TextBase();
            tf_description.Name = "tf_description";
            tf_description.X = 50;
            tf_description.Y = 871;
            tf_description.Width = 490;
            tf_description.Leading = -4;
            tf_description.FontName = "Roboto";
            tf_description.FontSize = 29;
            tf_description.TextColor = ColorEngine.Gray_143;
            tf_description.Multiline = true;
            tf_description.AntiSpillType = AntiSpillType.None;
            // Korean text gets a leading of 8 instead of -4. The language is checked only once
            // here, so a later language change does not update an existing button.
            if (LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.Korean.LanguageCode)
            {
                tf_description.Leading = 8;
            }
            mc_content.AddChild(tf_description);

            // tf_label.    
            tf_label = new TextBase();
            tf_label.Name = "tf_label";
            tf_label.X = 50;
            tf_label.Y = 743;
            tf_label.Width = 490;
            tf_label.FontName = "BebasNeue";
            tf_label.FontSize = 80;
            tf_label.TextColor = ColorEngine.White;
            tf_label.Filters = new Filter[] { new GlowFilter(Color32.FromARGB(0xFFD56F2D), 50f, 50f, 1f, false) };
            mc_content.AddChild(tf_label);

            // Removes the inherited label from the content and points tf at tf_label, so base code
            // that writes to tf now affects the new title.
            mc_content.RemoveChild(tf);
            tf = tf_label;


            // mc_disabled.

            mc_disabled = Draw.DrawRectangle(mc_background.GetBounds(this), 0x00000000, null);
            mc_disabled.Name = "mc_disabled";
            mc_disabled.Alpha = 0.25f;
            mc_disabled.Visible = !MouseEnabled;


            // tf_disabled.
            tf_disabled = new TextBase();
            tf_disabled.Name = "tf_disabled";
            tf_disabled.X = 50;
            tf_disabled.Y = 448;
            tf_disabled.Width = 490;
            tf_disabled.FontName = "BebasNeue";
            tf_disabled.FontSize = 50;
            tf_disabled.TextColor = ColorEngine.White;
            tf_disabled.UseDefaultShadow = true;
            // The caption's default string, shown only while the button is not mouse-enabled.
            tf_disabled.StringID = "menu.common_coming_soon";
            tf_disabled.Visible = !MouseEnabled;
            this.AddChild(tf_disabled);

            // mc_lock.

            mc_lock = new BitmapBase(commonMisc.locked_frame);
            mc_lock.Name = "mc_lock";
            // Center is called before X and Y are set. X and Y then place the bitmap at the
            // background's horizontal middle, 20 below its vertical middle: a 600 by 1000
            // background gives (300, 520).
            mc_lock.Center();
            mc_lock.MouseChildren = false;
            mc_lock.MouseEnabled = false;
            mc_lock.X = AssetBackground.Width * 0.5f;
            mc_lock.Y = AssetBackground.Height * 0.5f + 20;
            mc_lock.Alpha = 1;
            // Stays hidden until IsUnlock is set to false.
            mc_lock.Visible = false;

            mc_content.AddChild(mc_lock);

            // list_loots.
            list_loots = new Sprite();
            list_loots.Name = "list_rewards";
            // The 0.7 scale applies to the whole reward row. RefreshLoots overwrites this X once
            // it knows the item count.
            list_loots.ScaleX = 0.7f;
            list_loots.ScaleY = 0.7f;
            list_loots.X = 190;
            list_loots.Y = 740;
            mc_content.AddChild(list_loots);

            // The news icon is re-added to mc_content at the top-left and enlarged 1.5 times.
            mc_newsIcon.X = 10;
            mc_newsIcon.Y = 15;
            mc_newsIcon.ScaleX = 1.5f;
            mc_newsIcon.ScaleY = 1.5f;
            mc_content.AddChild(mc_newsIcon);

            PressAnimationScale = 0.95f;
            SfxTouchEnd = "sfx_ui_game_mode_select";
        }

        /// <summary>
        /// Runs the base logic first, then syncs the caption and overlay with MouseEnabled.
        /// Disabled desaturates the content, greys the title, drops its glow and makes the
        /// description white. Enabled clears the content filters and restores the glow.
        /// </summary>
        protected override void SetDisabledState()
        {
            base.SetDisabledState();

            tf_disabled.Visible = !MouseEnabled;
            mc_disabled.Visible = !MouseEnabled;

            if (MouseEnabled == false)
            {
                Colorize.Desaturate(mc_content);

                tf_label.TextColor = ColorEngine.Gray_159;
                tf_label.Filters = new Filter[0];

                tf_description.TextColor = ColorEngine.White;
            }
            else
            {
                mc_content.Filters = new Filter[0];

                // TextColor reads back the title's current color, so the title keeps its color and
                // the next line copies that color to the description.
                tf_label.TextColor = this.TextColor;
                tf_label.Filters = new Filter[] { new GlowFilter(Color32.FromARGB(0xFFD56F2D), 50f, 50f, 1f, false) };

                this.tf_description.TextColor = TextColor;
            }
        }

        /// <summary>
        /// Clears the row, then adds items in this order: gear, champions, critters, essences,
        /// stones, energy, gold and gems. Each loop stops once three children exist. An item's X is
        /// the child count before it is added times 150, so the slots sit near 0, 150 and 300.
        /// dropTableVo and all of its lists must be non-null.
        /// </summary>
        public void RefreshLoots(DropTableVO dropTableVo)
        {
            this.list_loots.RemoveAllChildren();

            int maxDisplay = 3;
            float spacing = 150;

            float width = 115f;
            float height = 115f;

            // Adds a single gear item whatever the size of GearSetList. The row is empty at this
            // point, so the gear item always takes slot 0 at X 0.
            if (dropTableVo.GearSetList.Count > 0)
            {
                DropInfosGearItem gear = new DropInfosGearItem();
                gear.Name = "item_" + 0;
                gear.X = 0;
                gear.Width = width;
                gear.Height = height;
                this.list_loots.AddChild(gear);

            }
            for (int i = 0; i < dropTableVo.ChampionList.Count; i++)
            {
                if (this.list_loots.NumChildren >= maxDisplay) break;

                DropInfosChampionItem item = new DropInfosChampionItem(dropTableVo.ChampionList[i], true);
                item.Name = "item_" + this.list_loots.NumChildren;
                item.MouseEnabled = false;
                item.MouseChildren = false;
                // Champion and critter items are shifted 18 right and 17.5 down and are 5 larger
                // than the other items. For example, a gear item followed by two champions gives X
                // values of 0, 168 and 318.
                item.X = this.list_loots.NumChildren * spacing + 18f;
                item.Y = 17.5f;
                item.Width = width + 5;
                item.Height = height + 5;

                this.list_loots.AddChild(item);
            }
            for (int i = 0; i < dropTableVo.CritterList.Count; i++)
            {
                if (this.list_loots.NumChildren >= maxDisplay) break;

                DropInfosChampionItem item = new DropInfosChampionItem(dropTableVo.CritterList[i], true);
                item.Name = "item_" + this.list_loots.NumChildren;
                item.MouseEnabled = false;
                item.MouseChildren = false;
                item.X = this.list_loots.NumChildren * spacing + 18f;
                item.Y = 17.5f;
                item.Width = width + 5;
                item.Height = height + 5;

                this.list_loots.AddChild(item);
            }

            for (int i = 0; i < dropTableVo.EssenceList.Count; i++)
            {
                if (this.list_loots.NumChildren >= maxDisplay) break;

                // Essence and currency items use the plain slot X with no offset and the base 115
                // size.
                DropInfoEssenceItem item = new DropInfoEssenceItem(dropTableVo.EssenceList[i]);
                item.Name = "item_" + this.list_loots.NumChildren;
                item.X = this.list_loots.NumChildren * spacing;
                item.Width = width;
                item.Height = height;

                this.list_loots.AddChild(item);
            }

            for (int i = 0; i < dropTableVo.StoneList.Count; i++)
            {
                if (this.list_loots.NumChildren >= maxDisplay) break;

                DropInfoCurrencyItem item = new DropInfoCurrencyItem(dropTableVo.StoneList[i]);
                item.Name = "item_" + this.list_loots.NumChildren;
                item.X = this.list_loots.NumChildren * spacing;
                item.Width = width;
                item.Height = height;

                this.list_loots.AddChild(item);
            }

            for (int i = 0; i < dropTableVo.EnergyList.Count; i++)
            {
                if (this.list_loots.NumChildren >= maxDisplay) break;

                DropInfoCurrencyItem item = new DropInfoCurrencyItem(dropTableVo.EnergyList[i]);
                item.Name = "item_" + this.list_loots.NumChildren;
                item.X = this.list_loots.NumChildren * spacing;
                item.Width = width;
                item.Height = height;

                this.list_loots.AddChild(item);
            }

            for (int i = 0; i < dropTableVo.GoldList.Count; i++)
            {
                if (this.list_loots.NumChildren >= maxDisplay) break;

                DropInfoCurrencyItem item = new DropInfoCurrencyItem(dropTableVo.GoldList[i]);
                item.Name = "item_" + this.list_loots.NumChildren;
                item.X = this.list_loots.NumChildren * spacing;
                item.Width = width;
                item.Height = height;
                // Only gold and gem icons are shrunk to 0.8 and offset to (-53, -58) inside their
                // item.
                item.AssetIcon.ScaleX = 0.8f;
                item.AssetIcon.ScaleY = 0.8f;
                item.AssetIcon.X = -53f;
                item.AssetIcon.Y = -58f;
            

                this.list_loots.AddChild(item);
            }
            for (int i = 0; i < dropTableVo.GemList.Count; i++)
            {
                if (this.list_loots.NumChildren >= maxDisplay) break;

                DropInfoCurrencyItem item = new DropInfoCurrencyItem(dropTableVo.GemList[i]);
                item.Name = "item_" + this.list_loots.NumChildren;
                item.X = this.list_loots.NumChildren * spacing;
                item.Width = width;
                item.Height = height;
                item.AssetIcon.ScaleX = 0.8f;
                item.AssetIcon.ScaleY = 0.8f;
                item.AssetIcon.X = -53f;
                item.AssetIcon.Y = -58f;

                this.list_loots.AddChild(item);
            }

            // Recentres the row: each missing item shifts X right by 70. Three items give 190, two
            // give 260 and one gives 330. An empty row keeps whatever X it had before.
            switch (list_loots.NumChildren)
            {
                case 3:
                    this.list_loots.X = 190;
                    break;
                case 2:
                    this.list_loots.X = 260;
                    break;
                case 1:
                    this.list_loots.X = 330;
                    break;
            }

        }
    }
}
