/*
 * Builds a pop-up that lists per-champion battle statistics under three column headings: damage,
 * healing and buffs. Init lays out the fixed visuals first. It then reads the battle report
 * dictionary from the gameplay bridge and scans it once for the largest damage and heal values.
 * Last, it sets the list's item count, and reportCreateItemHandler builds one row per entry,
 * giving each row those two maxima along with its champion and report. The close button and the
 * back key both play a sound and pop this menu off the menu stack. The close handler is attached
 * in RegisterFocusedListeners and detached in UnregisterFocusedListeners.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using static Ixtarex.Engine.UI.Controls.ListView;
using Ixtarex.Engine.UI.Flash.Display;
using static Game.BattleReportComponent;
using System;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.ActionResult.Controls;
using UserInterface.Utilities;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.Gameplay;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface.Menus.ActionResult
{
	class StatReport : PopUpMenu
	{
		public StatReport() : base()
		{
            Name = "menu_stat_report";
			ViewId =  "menu_stat_report";
		}

        protected override void Init()
        {
            base.Init();

            // Tints the blocker inherited from the base pop-up and sets its alpha to 0.9, so the
            // menu underneath shows only faintly.
            Colorize.Tint(mc_blocker, 1974582, 100);
            BlockerAlpha = 0.9f;

            // The nine-slice background stretches the pop-up frame to 1840 by 1050 and is added
            // before the other children, so everything else draws on top of it.
            mc_background = new Sprite();
            mc_background.AddChild(new NineSliceBase(menuPopup.popup_strechable, 1840, 1050, 2));
            mc_background.Name = "mc_background";
            mc_background.X = 107;
            mc_background.Y = 54;
            mc_content.AddChild(mc_background);

            mc_glow = new BitmapBase(commonMisc.line_glow);
            mc_glow.Name = "mc_glow";
            mc_glow.X = 560;
            mc_glow.Y = 1012;
            mc_glow.ScaleX = 1;
            mc_glow.ScaleY = 1;
            Colorize.Tint(mc_glow, 13144266, 100);
            mc_glow.Alpha = 0.5f;
            mc_content.AddChild(mc_glow);

            tf_title = new TextBase();
            tf_title.Name = "tf_title";
            tf_title.X = 532;
            tf_title.Y = 132;
            tf_title.Width = 1000;
            tf_title.TextColor = 15396086;
            tf_title.FontName = "BebasNeue";
            tf_title.FontSize = 80;
            tf_title.UseDefaultShadow = false;
            tf_title.Filters = TextColors.DeepPurpleShadowLarge;
            tf_title.IsUpperCase = true;
            tf_title.StringID = "menu.battle_report_title";
            mc_content.AddChild(tf_title);

            // This band and the one at Y 781 are 140 pixels tall, the same as the row spacing in
            // reportCreateItemHandler. At alpha 0.15 they only lightly shade the area behind the
            // list.
            var mc_Hseparator1 = new Sprite();
            mc_Hseparator1.Name = "mc_Hseparator1";
            mc_Hseparator1.X = 111;
            mc_Hseparator1.Y = 501;
            mc_Hseparator1.Graphics.Clear();
            mc_Hseparator1.Graphics.BeginFill(Color32.Black);
            mc_Hseparator1.Graphics.DrawRect(0, 0, 1831, 140);
            mc_Hseparator1.Graphics.EndFill();
            mc_Hseparator1.Alpha = 0.15f;
            mc_content.AddChild(mc_Hseparator1);


            var mc_Hseparator2 = new Sprite();
            mc_Hseparator2.Name = "mc_Hseparator2";
            mc_Hseparator2.X = 111;
            mc_Hseparator2.Y = 781;
            mc_Hseparator2.Graphics.Clear();
            mc_Hseparator2.Graphics.BeginFill(Color32.Black);
            mc_Hseparator2.Graphics.DrawRect(0, 0, 1831, 140);
            mc_Hseparator2.Graphics.EndFill();
            mc_Hseparator2.Alpha = 0.15f;
            mc_content.AddChild(mc_Hseparator2);

            // The three column headings sit at X 365, 910 and 1447. Each has a scaled reward glow
            // just to its left, and vertical separators at X 290, 822 and 1361 divide the columns.
            var tf_damageTitle = new TextBase();
            tf_damageTitle.Name = "tf_damageTitle";
            tf_damageTitle.X = 365;
            tf_damageTitle.Y = 293;
            tf_damageTitle.Width = 400;
            tf_damageTitle.TextColor = 15396086;
            tf_damageTitle.FontName = "BebasNeue";
            tf_damageTitle.FontSize = 50;
            tf_damageTitle.Filters = TextColors.DeepBlueShadowLarge;
            tf_damageTitle.IsUpperCase = true;
            tf_damageTitle.StringID = "menu.battle_report_damage";
            mc_content.AddChild(tf_damageTitle);

            var damageSeparator = new BitmapBase(menuVictory.reward_glow);
            damageSeparator.Name = "damageSeparator";
            damageSeparator.ScaleX = 0.3f;
            damageSeparator.ScaleY = 0.4f;
            damageSeparator.X = 300;
            damageSeparator.Y = 310;
            mc_content.AddChild(damageSeparator);

            var tf_healTitle = new TextBase();
            tf_healTitle.Name = "tf_healTitle";
            tf_healTitle.X = 910;
            tf_healTitle.Y = 293;
            tf_healTitle.Width = 400;
            tf_healTitle.TextColor = 15396086;
            tf_healTitle.FontName = "BebasNeue";
            tf_healTitle.FontSize = 50;
            tf_healTitle.Filters = TextColors.DeepBlueShadowLarge;
            tf_healTitle.IsUpperCase = true;
            tf_healTitle.StringID = "menu.battle_report_healing";
            mc_content.AddChild(tf_healTitle);

            var healSeparator = new BitmapBase(menuVictory.reward_glow);
            healSeparator.Name = "healSeparator";
            healSeparator.ScaleX = 0.3f;
            healSeparator.ScaleY = 0.4f;
            healSeparator.X = 850;
            healSeparator.Y = 310;
            mc_content.AddChild(healSeparator);

            var tf_buffTitle = new TextBase();
            tf_buffTitle.Name = "tf_buffTitle";
            tf_buffTitle.X = 1447;
            tf_buffTitle.Y = 293;
            tf_buffTitle.Width = 400;
            tf_buffTitle.TextColor = 15396086;
            tf_buffTitle.FontName = "BebasNeue";
            tf_buffTitle.FontSize = 50;
            tf_buffTitle.Filters = TextColors.DeepBlueShadowLarge;
            tf_buffTitle.IsUpperCase = true;
            tf_buffTitle.StringID = "menu.battle_report_buffs";
            mc_content.AddChild(tf_buffTitle);

            var buffSeparator = new BitmapBase(menuVictory.reward_glow);
            buffSeparator.Name = "buffSeparator";
            buffSeparator.ScaleX = 0.3f;
            buffSeparator.ScaleY = 0.4f;
            buffSeparator.X = 1400;
            buffSeparator.Y = 310;
            mc_content.AddChild(buffSeparator);

            var verticalSeparator1 = new BitmapBase(menuBattleReport.battleReport_separator_vertical);
            verticalSeparator1.Name = "verticalSeparator1";
            verticalSeparator1.X = 290;
            verticalSeparator1.Y = 280;
            mc_content.AddChild(verticalSeparator1);

            var verticalSeparator2 = new BitmapBase(menuBattleReport.battleReport_separator_vertical);
            verticalSeparator2.Name = "verticalSeparator2";
            verticalSeparator2.X = 822;
            verticalSeparator2.Y = 280;
            mc_content.AddChild(verticalSeparator2);

            var verticalSeparator3 = new BitmapBase(menuBattleReport.battleReport_separator_vertical);
            verticalSeparator3.Name = "verticalSeparator3";
            verticalSeparator3.X = 1361;
            verticalSeparator3.Y = 280;
            mc_content.AddChild(verticalSeparator3);

            // The list does not hold its rows directly. It asks reportCreateItemHandler for each
            // row by index, up to ItemCount.
            list_report = new ListBase();
            list_report.Name = "list_report";
            list_report.X = 220;
            list_report.Y = 450;
            list_report.CreateItemFunction = reportCreateItemHandler;
            mc_content.AddChild(list_report);

            btn_close = new SimpleButton(commonButton.button_close);
            btn_close.Name = "btn_close";
            btn_close.X = 1813;
            btn_close.Y = 90;
            mc_content.AddChild(btn_close);

            // The report is read once, when the menu is initialised. Results that change after
            // that are not shown.
            BattleReport = Root.GetBridge<GameplayBridge>().GetBattleReport();
            foreach (KeyValuePair<ChampionVO, ChampionReport> pair in BattleReport)
            {
                // Running maximum that starts at 0. For damages 120, 340 and 90, maxDamage ends at
                // 340. An empty report leaves both maxima at 0, and values that are all negative
                // also leave them at 0.
                maxDamage = maxDamage > pair.Value.Damage ? maxDamage : pair.Value.Damage;
                maxHeal = maxHeal > pair.Value.Heal ? maxHeal : pair.Value.Heal;
            }

            inventoryBridge = Root.GetBridge<InventoryBridge>();

            // Set only after the maxima are computed, so rows created from this count copy the
            // final maxDamage and maxHeal. An empty report gives zero rows.
            list_report.ItemCount = BattleReport.Count;
        }

        protected override void Destroy()
        {
            base.Destroy();
        }

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            // The handler is tied to focus, so the button reacts only while this menu has focus.
            // Every add here must be matched by the removal in UnregisterFocusedListeners, or the
            // handler would be attached more than once.
            btn_close.TouchEnd += CloseBtnTouchEndHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            btn_close.TouchEnd -= CloseBtnTouchEndHandler;
        }

        #region API

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
        }

        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);
        }


        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
        }

        protected override void OnFocusOut(object sender, EventArgs e)
        {
            base.OnFocusOut(sender, e);
        }

        #endregion

        #region Handlers
        /// <summary>
        /// Plays the back sound before popping, so the sound starts even though this menu is
        /// leaving the stack.
        /// </summary>
        void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_back");
            MenuStack.Pop();
        }

        /// <summary>
        /// Creates a new row for the list each time it is called. The index is turned into an entry
        /// with ElementAt, which walks the dictionary from the start. Row order therefore follows
        /// the dictionary's enumeration order, and each call walks the dictionary twice.
        /// </summary>
        DisplayObject reportCreateItemHandler(int itemIndex, object[] args)
        {
            var item = new StatReportListItem();
            item.Name = "item_" + itemIndex;
            // The row gets the report-wide maxima rather than computing its own, so every row
            // measures against the same scale.
            item.MaxDamage = maxDamage;
            item.MaxHeal = maxHeal;
            item.ChampionVO = BattleReport.ElementAt(itemIndex).Key;
            item.ChampionReport = BattleReport.ElementAt(itemIndex).Value;
            // Rows are spaced 140 pixels apart, measured from the list's origin. Index 3 lands at
            // Y 420, which is 870 on screen since the list starts at Y 450.
            item.Y = itemIndex * 140;

            return item;
        }
        #endregion

        #region public methods
        public override void OnBackKeyPress()
        {
            // Reuses the close handler so the back key behaves exactly like the close button.
            // Passing null is fine here because the handler never reads its arguments.
            CloseBtnTouchEndHandler(null, null);
        }
        #endregion

        #region private members
        /// <summary>
        /// Maps each champion to its report entry, filled in Init from the gameplay bridge. The
        /// order of its entries sets the row order.
        /// </summary>
        private Dictionary<ChampionVO, ChampionReport> BattleReport;
        /// <summary>
        /// Both maxima start at 0 and are only ever raised, during the scan in Init.
        /// </summary>
        private float maxDamage = 0;
        private float maxHeal = 0;
        private Sprite mc_background;
        private BitmapBase mc_glow;
        private SimpleButton btn_close;
        private TextBase tf_title;
        private ListBase list_report;
        private InventoryBridge inventoryBridge;
        #endregion
    }
}
