/*
 * Shows a pop-up preview of a single champion: portrait, name with type, battle rating, element,
 * star tier, level progress and two scrolling lists for stats and skills. Init builds every
 * control once at fixed positions. Setting ChampionVO either redraws at once, when this menu is on
 * top of MenuStack, or marks the data stale so that OnFocusIn redraws on the next focus.
 * RefreshData fills the labels and sets the item counts of both lists. The lists then call back
 * into the item handlers, which read the current ChampionVO by index.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using static Ixtarex.Engine.LanguageInfo;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Controls.StarComponent;
using UserInterface.Managers;
using UserInterface.Menus.Inventory.Controls;
using static Game.Stats;

namespace UserInterface.Menus.Inventory
{
    [Fast]
    public class ChampionPreview : PopUpMenu
    {
        /// <summary>
        /// The portrait control holds the champion, so this getter reads it back from btn_champion.
        /// The setter only works after Init has created btn_champion. When the menu is not on top,
        /// the setter clears IsDataUpToDate, and OnFocusIn redraws later.
        /// </summary>
        public ChampionVO ChampionVO { get { return btn_champion.ChampionVO; } set { btn_champion.ChampionVO = value; if (MenuStack.Top == this) {	RefreshData(); } else {	IsDataUpToDate = false;	}	} }

        /// <summary>
        /// Sets the order and the count of the stat rows. list_stats gets its ItemCount from this
        /// list, and StatsItemDataHandler maps each row index to an entry here.
        /// </summary>
        [Fast] private List<Game.Stats.Type> _shownStats;      // UI uses it's own custom order

        #region ControlelrDeclarations

        [Fast] private NineSliceBase mc_background;
        [Fast] private BitmapBase mc_levelBg;
        [Fast] private BitmapBase mc_separator;
        [Fast] private CloseButton btn_close;
        [Fast] private ChampionPortraitItem btn_champion;
        [Fast] private TextBase tf_name;
        [Fast] private ElementIcon mc_element;
        [Fast] private LinearStarComponent cmp_tier;
        [Fast] private TextBase tf_level;
        [Fast] private TextBase tf_title;

        [Fast] private ProgressBar cmp_levelProgression;
        [Fast] private TextBase tf_levelPercent;

        [Fast] private ScrollableListBase list_stats;
        [Fast] private ScrollableListBase list_skills;
        [Fast] private BattleRating mc_battleRating;

        #endregion


        public ChampionPreview()
        {
            Name = "menu_championPreview";
            Mockup = "dh6_popupChampionPreview_02.png";
            // Adds eight stats, so the stats list always has eight rows, whatever stats the
            // champion has.
            _shownStats = new List<Game.Stats.Type>();
            _shownStats.Add(Game.Stats.Type.Attack);
            _shownStats.Add(Game.Stats.Type.MaxHealth);
            _shownStats.Add(Game.Stats.Type.InitialSpeed);
            _shownStats.Add(Game.Stats.Type.Accuracy);
            _shownStats.Add(Game.Stats.Type.Evasion);
            _shownStats.Add(Game.Stats.Type.Critical);
            _shownStats.Add(Game.Stats.Type.FinalControl);
            _shownStats.Add(Game.Stats.Type.CriticalDamage);
        }


        protected override void Init()
        {
            base.Init();

            mc_background = new NineSliceBase(menuPopup.popup_strechable, 1960, 1064, 2);
            mc_background.Name = "mc_background";
            mc_content.AddChild(mc_background);

            mc_separator = new BitmapBase(menuHeroInventory.gear_bg_frame02_separator);
            mc_separator.Name = "mc_separator";
            mc_separator.X = 995;
            mc_separator.Y = 250;
            mc_content.AddChild(mc_separator);

            mc_levelBg = new BitmapBase(menuHeroInventory.infos_bg);
            mc_levelBg.Name = "mc_levelBg";
            mc_levelBg.X = 95;
            mc_levelBg.Y = 405;
            mc_content.AddChild(mc_levelBg);

            // list of skills
            Rectangle realSize = new Rectangle(0, -2048, 890, 2048 * 2);
            // Visible height is 2048 / 2 - 100 - 64 = 860. The real size spans from -2048 to 2048
            // vertically.
            Rectangle visibleSize = new Rectangle(0, 0, 890, 2048 / 2 - 100 - 64);

            list_skills = new ScrollableListBase(Ixtarex.Engine.UI.Controls.ListStrategies.Vertical, typeof(ChampionPreviewSkillItem), realSize, visibleSize);
            list_skills.Name = "list_skills";
            list_skills.X = 1050;
            list_skills.Y = 177;
            // Each new skill row is created through SkillItemCreateHandler, which fills it
            // straight away from ChampionVO.ValidSkills.
            list_skills.CreateItemFunction = SkillItemCreateHandler;
            list_skills.AddMask(new Rectangle(0, -30, 940, 893));
            mc_content.AddChild(list_skills);

            // Stats
            realSize = visibleSize = new Rectangle(0, 0, 1015, 425);
            list_stats = new ScrollableListBase(Ixtarex.Engine.UI.Controls.ListStrategies.Vertical, typeof(ChampionStatItem), realSize, realSize, 1f, 2, 15f, 30f);
            list_stats.Name = "list_stats";
            list_stats.X = 96;
            list_stats.Y = 600;
            list_stats.AddMask();
            list_stats.CreateItemFunction = StatItemCreateHandler;
            mc_content.AddChild(list_stats);

            tf_title = new TextBase();
            tf_title.Name = "tf_title";
            tf_title.Y = 76;
            tf_title.FontName = "BebasNeue";
            tf_title.FontSize = 80;
            tf_title.TextColor = 15396086;
            tf_title.Width = mc_background.Width;
            tf_title.IsUpperCase = true;
            tf_title.UseDefaultShadow = false;
            tf_title.StringID = "menu.popup_champion_preview_title";
            tf_title.Filters = TextColors.DeepBlueShadowLarge;
            mc_content.AddChild(tf_title);

            // Level
            tf_levelPercent = new TextBase();
            tf_levelPercent.Name = "tf_levelPercent";
            tf_levelPercent.X = 670;
            tf_levelPercent.Y = 499;
            tf_levelPercent.FontSize = 50;
            tf_levelPercent.TextColor = 15696127;
            tf_levelPercent.Width = 120;
            tf_levelPercent.Align = TextFormatAlign.Left;
            tf_levelPercent.IsUpperCase = true;
            tf_levelPercent.UseDefaultShadow = false;
            mc_content.AddChild(tf_levelPercent);

            cmp_levelProgression = new ProgressBar(menuHeroInventory.xpBarBackground, menuHeroInventory.xpBarFill, 0);
            cmp_levelProgression.Name = "cmp_levelProgression";
            cmp_levelProgression.X = 315;
            cmp_levelProgression.Y = 488;
            cmp_levelProgression.SetSize(325, 30);
            mc_content.AddChild(cmp_levelProgression);

            tf_level = new TextBase();
            tf_level.Name = "tf_level";
            tf_level.X = 135;
            tf_level.Y = 501;
            tf_level.FontSize = 50;
            tf_level.TextColor = 15696127;
            tf_level.Width = 200;
            // Arabic text is right-aligned in the level label; every other language keeps left
            // alignment.
            tf_level.Align = LocalizationManager.CurrentLanguage.LanguageCode == ArabicModernStandard.LanguageCode ? TextFormatAlign.Right : TextFormatAlign.Left;
            tf_level.IsUpperCase = true;
            tf_level.UseDefaultShadow = false;
            mc_content.AddChild(tf_level);

            // Tier
            cmp_tier = new LinearStarComponent(61, true, false);
            cmp_tier.Name = "cmp_tier";
            cmp_tier.ScaleX = 0.9f;
            cmp_tier.ScaleY = 0.9f;
            cmp_tier.X = 155;
            cmp_tier.Y = 448;
            mc_content.AddChild(cmp_tier);

            // Element
            mc_element = new ElementIcon();
            mc_element.Name = "mc_element";
            mc_element.ScaleX = 0.85f;
            mc_element.ScaleY = 0.85f;
            mc_element.X = 175;
            mc_element.Y = 475;
            mc_content.AddChild(mc_element);

            // Champion Name & Type
            tf_name = new TextBase();
            tf_name.Name = "tf_name";
            tf_name.X = 325;
            tf_name.Y = 270;
            tf_name.FontSize = 100;
            tf_name.TextColor = 15396086;
            tf_name.Width = 610;
            tf_name.Align = TextFormatAlign.Left;
            tf_name.IsUpperCase = true;
            tf_name.UseDefaultShadow = false;
            // Turkish drops the shadow filter on the name and uses an empty filter array; other
            // languages get the large light blue shadow.
            tf_name.Filters = (LocalizationManager.CurrentLanguage.LanguageCode == Turkish.LanguageCode) ? new Filter[0] : TextColors.LightBlueShadowLarge;
            mc_content.AddChild(tf_name);

            mc_battleRating = new BattleRating();
            mc_battleRating.Name = "mc_battleRating";
            mc_battleRating.ScaleX = mc_battleRating.ScaleY = 0.7f;
            mc_battleRating.X = 325;
            mc_battleRating.Y = 226;
            mc_content.AddChild(mc_battleRating);

            // Champion image
            btn_champion = new ChampionPortraitItem();
            btn_champion.Name = "btn_champion";
            btn_champion.X = 210;
            btn_champion.Y = 320;
            // The portrait is display-only here; turning off mouse input keeps it from reacting to
            // touches.
            btn_champion.MouseEnabled = false;
            mc_content.AddChild(btn_champion);

            btn_close = new CloseButton();
            btn_close.Name = "btn_close";
            btn_close.ScaleX = btn_close.ScaleY = 1.25f;
            btn_close.X = 1880;
            btn_close.Y = 80;
            mc_content.AddChild(btn_close);

            // Centres the content horizontally. For example, a 1960-wide background on a 2048-wide
            // master gives X = 44. Vertical centring also adds 10 pixels.
            mc_content.X = (Config.Global.Master.Width - mc_background.Width) * 0.5f;
            ContentY = (Config.Global.Master.Height - mc_background.Height) * 0.5f + 10;
        }

        /// <summary>
        /// Every stat row uses the infos_stats_bg background. The index and args are ignored,
        /// because StatsItemDataHandler fills the row later.
        /// </summary>
        private DisplayObject StatItemCreateHandler(int itemIndex, params object[] args)
        {
            return new ChampionStatItem(menuHeroInventory.infos_stats_bg);
        }

        protected override void Destroy()
        {
            base.Destroy();
        }

        /// <summary>
        /// The close button and the two list data events are hooked only while the menu has focus.
        /// UnregisterFocusedListeners removes exactly the same three handlers.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            btn_close.TouchEnd += CloseTouchEndHandler;
            list_stats.ItemData += StatsItemDataHandler;
            list_skills.ItemData += SkillsItemDataHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            btn_close.TouchEnd -= CloseTouchEndHandler;
            list_stats.ItemData -= StatsItemDataHandler;
            list_skills.ItemData -= SkillsItemDataHandler;
        }


        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
            // A direct cast: a Param of another type throws here, while a null Param skips the
            // assignment and leaves the previous champion in place.
            ChampionPreviewParams args = (ChampionPreviewParams)e.Param;
            if (args != null)
                ChampionVO = args.ChampionVO;

            // The tutorial exception target registered on push is removed again in OnPop, before
            // the base pop runs.
            TutorialBridgeRef.RegisterExceptionTarget(this);
        }

        protected override void OnFocusIn(object sender, System.EventArgs e)
        {
            base.OnFocusIn(sender, e);
            // This catches a ChampionVO set while another menu was on top. The flag is set only
            // after RefreshData returns.
            if (!IsDataUpToDate)
            {
                RefreshData();
                IsDataUpToDate = true;
            }
        }

        protected override void OnPop(object sender, System.EventArgs e)
        {
            TutorialBridgeRef.UnregisterExceptionTarget(this);
            base.OnPop(sender, e);
        }


        private DisplayObject SkillItemCreateHandler(int itemIndex, params object[] args)
        {
            // Builds the row with the list's default factory and fills its SkillVO at once. The
            // index must be below ValidSkills.Count, which RefreshData sets as the list's
            // ItemCount.
            ChampionPreviewSkillItem item = list_skills.DefaultCreateItemFunction(itemIndex, args) as ChampionPreviewSkillItem;
            item.SkillVO = ChampionVO.ValidSkills[itemIndex];
            return item;
        }

        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Closing pops the top of the menu stack, which is expected to be this pop-up.
            MenuStack.Pop();
        }

        private void StatsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            ChampionStatItem item = (ChampionStatItem)e.DisplayItem;
            // The row index picks the stat from _shownStats, and its enum value is used as an int
            // index into the champion's stats.
            float statValue = ChampionVO.GetFinalStat((int)_shownStats[e.ItemIndex]);
            float baseStatValue = ChampionVO.GetBaseStat((int)_shownStats[e.ItemIndex]);

            item.StatName = ChampionVO.GetStatName((int)_shownStats[e.ItemIndex]);
            item.StatType = _shownStats[e.ItemIndex];
            item.StatValue = baseStatValue;
            // The row shows the base value, with the bonus shown apart from it. For example, final
            // 1200 and base 1000 give StatValue 1000 and StatModifier 200.
            item.StatModifier = (statValue - baseStatValue);
        }

        private void SkillsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            ChampionPreviewSkillItem item = (ChampionPreviewSkillItem)e.DisplayItem;
            // Sets the same skill that SkillItemCreateHandler assigns. Rows that are reused or
            // refreshed through ItemData therefore show the skill at their current index, and they
            // take no touches.
            item.SkillVO = ChampionVO.ValidSkills[e.ItemIndex];
            item.MouseEnabled = false;
        }

        public override void OnBackKeyPress()
        {
            // The back key closes like the close button. The null sender and arguments are fine
            // because the handler ignores them.
            CloseTouchEndHandler(null, null);
        }

        private void RefreshData()
        {
            // With no champion set, nothing is updated, and the controls keep whatever they last
            // showed.
            if (ChampionVO != null)
            {
                // The type is added in brackets at font size 50, inside the same text field as the
                // name.
                tf_name.Text = LocalizationManager.FromStringID(ChampionVO.NameStrId) + " <font size='50'>[" + LocalizationManager.FromStringID(ChampionVO.TypeStrId) + "]</font>";

                mc_battleRating.Visible = ChampionVO.BattleRating > 0;
                mc_battleRating.BattleRatingAmount = ChampionVO.BattleRating;
                // Places the rating relative to the bottom of the name text, with a larger lift
                // when the name wraps. For example, Y 270, text height 120 and one line give 270 +
                // 120 - 55 = 335.
                mc_battleRating.Y = tf_name.Y + tf_name.TextHeight - (tf_name.NumLines > 1 ? 70 : 55);

                mc_element.Element = ChampionVO.Element;
                // When the element icon is visible after the element is set, the tier, level
                // label, bar and percent move right to make room. These are about 100 pixels past
                // their Init positions, for example tier 155 to 255.
                if (mc_element.Visible)
                {
                    cmp_tier.X = 255;
                    tf_level.X = 235;
                    cmp_levelProgression.X = 420;
                    tf_levelPercent.X = 770;
                }

                cmp_tier.Tier = ChampionVO.DisplayStar;
                cmp_tier.TierMax = ChampionVO.DisplayMaxStar;

                // Awakened takes priority over IsWeak. The regular star type is used only when
                // neither is set.
                if (ChampionVO.Awakened)
                    cmp_tier.Type = StarType.Awakened;
                else if (ChampionVO.IsWeak)
                    cmp_tier.Type = StarType.Weak;
                else
                    cmp_tier.Type = StarType.Regular;

                // Setting the counts is what makes the lists request rows through the create and
                // ItemData handlers. Stats always number eight, and skills follow ValidSkills.
                list_stats.ItemCount = _shownStats.Count;
                list_skills.ItemCount = ChampionVO.ValidSkills.Count;

                // Only real champions show the progress bar, the percent and the "/max" level
                // suffix. Others show just the current level.
                if (ChampionVO.IsChampion)
                {
                    cmp_levelProgression.Visible = tf_levelPercent.Visible = true;
                    tf_level.Text = string.Format("{0} {1}<font size='30' color='#8c6691'>/{2}</font>", LocalizationManager.FromStringID("menu.common_level_caps"), ChampionVO.DisplayLevel, ChampionVO.DisplayMaxLevel);
                    // Pushes the bar right if a long localized level label would overlap it. For
                    // example, X 235 plus width 250 plus 10 is 495, which is past 420, so the bar
                    // moves to 495.
                    if (tf_level.X + tf_level.TextWidth + 10 > cmp_levelProgression.X)
                        cmp_levelProgression.X = tf_level.X + tf_level.TextWidth + 10;
                    cmp_levelProgression.Percent = ChampionVO.LevelPercent;
                    // LevelPercent is a 0 to 1 fraction. For example, 0.456 × 100 = 45.6 rounds to
                    // 46 and shows as "46%".
                    tf_levelPercent.Text = string.Format("{0}%", System.Math.Round(ChampionVO.LevelPercent * 100));
                }
                else
                {
                    cmp_levelProgression.Visible = tf_levelPercent.Visible = false;
                    tf_level.Text = string.Format("{0} {1}", LocalizationManager.FromStringID("menu.common_level_caps"), ChampionVO.DisplayLevel);
                }
            }
        }
    }
}
