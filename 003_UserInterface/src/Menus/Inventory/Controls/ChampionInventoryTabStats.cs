/*
 * Builds the stats tab of a champion inventory screen: a row of three tab buttons, a scrolling
 * list of ChampionStatItem rows below it, and two icon buttons labelled for promote and train. The
 * tab list creates its buttons through TabButtonCreateHandler, and TabsItemSelectHandler marks the
 * chosen tab and reassigns the stats list's count. Setting Visible to true realigns each button's
 * label against its icon. Animate fades and slides the four parts into the positions the
 * constructor gives them. The IFastAccess members and bef give token access to the fields and
 * properties, sending unknown names or non-zero levels on toward Sprite.
 */
using System.Collections.Generic;
using UserInterface.Utilities;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Inventory.Controls
{
    using UserInterface.Controls;
    using UserInterface.Controls.CommonButtons;
    using UserInterface.Controls.CommonMisc;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Filters;
    using Ixtarex.Engine.UI.Flash.Geom;
    using Ixtarex.Engine.UI.Flash.Text;
    using UserInterface.Components;

    public class ChampionInventoryTabStats : Sprite, IFastAccess
    {
        /// <summary>
        /// The four child controls are created once in the constructor. The properties below return
        /// these same instances, so callers share them.
        /// </summary>
        private ScrollableListBase list_stats;
        private ChampionInventoryPowerUpButton btn_powerUp;
        private ChampionInventoryPowerUpButton btn_evolve;
        private ListBase list_tabs;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Setting true also runs AlignButtons, and false only forwards to the base. Token 5 in
        /// SetFastValue writes base.Visible directly and skips the alignment.
        /// </summary>
        public bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;

                if (value)
                {
                    this.AlignButtons();
                }
            }
        }

        public ChampionInventoryPowerUpButton ButtonPowerUp
        {
            get
            {
                return this.btn_powerUp;
            }
        }

        public ChampionInventoryPowerUpButton ButtonEvolve
        {
            get
            {
                return this.btn_evolve;
            }
        }

        public ScrollableListBase ListStats
        {
            get
            {
                return this.list_stats;
            }
        }

        public ListBase ListTabs
        {
            get
            {
                return this.list_tabs;
            }
        }

        public ChampionInventoryTabStats()
        {
            this.list_tabs = new ListBase();
            this.list_tabs.Name = "list_tabs";
            this.list_tabs.X = 233f;
            this.list_tabs.Y = 466f;
            // Select and touch-end sounds are cleared on the tab list, so the only tab sound set
            // in this class is each button's sfx_ui_tabs from TabButtonCreateHandler.
            this.list_tabs.SfxItemSelect = null;
            this.list_tabs.SfxItemTouchEnd = null;
            // Each tab is built by TabButtonCreateHandler. The count of 3 set at the end of the
            // constructor matches its three labelled cases.
            this.list_tabs.CreateItemFunction = new ListView.CreateItemDelegate(TabButtonCreateHandler);
            this.AddChild(this.list_tabs);
            // The same 968 by 364 rectangle is passed twice. The list sits at x 233 like the tabs,
            // 92 lower at y 558.
            Rectangle view = new Rectangle(0f, 0f, 968f, 364f);
            this.list_stats = new ScrollableListBase(ListStrategies.Vertical, typeof(ChampionStatItem), view, view, 1f, 2, 13f, 29f, false, 0.1f, 0.1f, 0.75f, 20f);
            this.list_stats.Name = "list_stats";
            this.list_stats.X = 233f;
            this.list_stats.Y = 558f;
            this.list_stats.SfxItemDeselect = null;
            this.list_stats.SfxItemSelect = null;
            this.list_stats.SfxItemTap = null;
            this.AddChild(this.list_stats);
            // Both buttons use the same large asset scaled to 0.72 on the row at y 833: train at x
            // 230 and promote at x 512.
            this.btn_evolve = new ChampionInventoryPowerUpButton(UserInterface.Assets.commonButton.btn_large, false, true, false, 1f);
            this.btn_evolve.Name = "btn_evolve";
            this.btn_evolve.X = 512f;
            this.btn_evolve.Y = 833f;
            this.btn_evolve.ScaleX = (this.btn_evolve.ScaleY = 0.72f);
            this.btn_evolve.Textfield.Align = TextFormatAlign.Left;
            this.btn_evolve.Textfield.Filters = new Ixtarex.Engine.UI.Flash.Filters.Filter[1]{new GlowFilter(Ixtarex.Engine.UI.Flash.Color32.FromARGB(1711276032u), 6f, 6f, 2f, false)
            };
            this.btn_evolve.Textfield.AntiSpillType = AntiSpillType.None;
            this.btn_evolve.LabelID = "menu.champions_info_btn_promote";
            this.btn_evolve.SfxTouchEnd = "sfx_ui_button_special";
            this.AddChild(this.btn_evolve);
            UserInterface.Components.BitmapBase btn_evolve_icon = new UserInterface.Components.BitmapBase(UserInterface.Assets.menuHeroInventory.icon_btn_evolve);
            // AlignButtons finds the icon by the name mc_icon through GetChildByName, so renaming
            // it breaks that lookup. The same applies to the train button's icon.
            btn_evolve_icon.Name = "mc_icon";
            btn_evolve_icon.X = 0;
            btn_evolve_icon.Y = 12;
            this.btn_evolve.Content.AddChild(btn_evolve_icon);
            this.btn_powerUp = new ChampionInventoryPowerUpButton(UserInterface.Assets.commonButton.btn_large, false, true, false, 1f);
            this.btn_powerUp.Name = "btn_powerUp";
            this.btn_powerUp.X = 230f;
            this.btn_powerUp.Y = 833f;
            this.btn_powerUp.ScaleX = (this.btn_powerUp.ScaleY = 0.72f);
            this.btn_powerUp.Textfield.Align = TextFormatAlign.Left;
            this.btn_powerUp.Textfield.AntiSpillType = AntiSpillType.None;
            this.btn_powerUp.LabelID = "menu.champions_info_btn_train";
            this.btn_powerUp.SfxTouchEnd = "sfx_ui_button_special";
            this.btn_powerUp.Textfield.Filters = new Ixtarex.Engine.UI.Flash.Filters.Filter[1]{new GlowFilter(Ixtarex.Engine.UI.Flash.Color32.FromARGB(1711276032u), 6f, 6f, 2f, false)
            };
            this.AddChild(this.btn_powerUp);
            UserInterface.Components.BitmapBase btn_powerUp_icon = new UserInterface.Components.BitmapBase(UserInterface.Assets.menuHeroInventory.icon_btn_powerup);
            btn_powerUp_icon.Name = "mc_icon";
            btn_powerUp_icon.X = 0;
            btn_powerUp_icon.Y = 12;
            this.btn_powerUp.Content.AddChild(btn_powerUp_icon);
            this.list_tabs.ItemCount = 3;
        }

        /// <summary>
        /// Lays tabs out left to right, 292 apart: index 0 at x 0, 1 at 292, 2 at 584. An index
        /// above 2 gets a tab with no LabelID.
        /// </summary>
        private DisplayObject TabButtonCreateHandler(int itemIndex, object[] args)
        {
            CommonTabButton tab;
            tab = new CommonTabButton(UserInterface.Assets.menuHeroInventory.infos_moba_tab_off, UserInterface.Assets.menuHeroInventory.infos_moba_tab_on);
            tab.Name = "item_" + itemIndex;
            tab.X = (292 * itemIndex);

            tab.AssetBackground.X = 0;
            tab.AssetBackground.Y = 0;
            tab.AssetSelected.X = 0;
            tab.AssetSelected.Y = 0;
            tab.Textfield.X = 7;
            tab.Textfield.Width = 244;

            tab.SfxTouchEnd = "sfx_ui_tabs";

            // HitBounds is taken after the background is placed at 0,0 and is measured in the
            // tab's own space, so the bounds start at the tab's origin.
            tab.HitBounds = tab.AssetBackground.GetBounds(tab);

            switch (itemIndex)
            {
                case 0:
                    tab.LabelID = "menu.champions_tab_solo_stats";
                    break;
                case 1:
                    tab.LabelID = "menu.champions_tab_moba_stats_min";
                    break;
                case 2:
                    tab.LabelID = "menu.champions_tab_moba_stats_max";
                    break;
            }

            return tab;
        }

        /// <summary>
        /// The offset passed is half the width left over after text and icon, minus 5. A 300-wide
        /// background, 150-wide text and 50-wide icon give (300 - 150 - 50) * 0.5 - 5 = 45.
        /// TextWidth is read at call time, so changed label text is only realigned the next time
        /// Visible is set true.
        /// </summary>
        private void AlignButtons()
        {
            UserInterface.Utilities.PositionUtilities.AlignTextWithIcon(this.btn_evolve.Textfield, this.btn_evolve.Content.GetChildByName("mc_icon"), 0, false, ((this.btn_evolve.AssetBackground.Width - this.btn_evolve.Textfield.TextWidth - this.btn_evolve.Content.GetChildByName("mc_icon").Width) * 0.5f) - 5);
            UserInterface.Utilities.PositionUtilities.AlignTextWithIcon(this.btn_powerUp.Textfield, this.btn_powerUp.Content.GetChildByName("mc_icon"), 0, false, ((this.btn_powerUp.AssetBackground.Width - this.btn_powerUp.Textfield.TextWidth - this.btn_powerUp.Content.GetChildByName("mc_icon").Width) * 0.5f) - 5);
        }

        /// <summary>
        /// Sets IsSelected on the event's item only when its index is the tab list's SelectedIndex.
        /// The as-cast needs every item to be a CommonTabButton, as TabButtonCreateHandler builds;
        /// any other item gives null and the assignment throws.
        /// </summary>
        internal void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            (e.DisplayItem as CommonTabButton).IsSelected = this.list_tabs.SelectedIndex == e.ItemIndex;

            // Assigns the stats list its own count, so the number of rows stays the same, and any
            // other effect comes from the setter of ScrollableListBase.
            this.list_stats.ItemCount = this.list_stats.ItemCount;
        }

        /// <summary>
        /// Each part starts transparent and 10 lower than its resting place, then tweens to full
        /// alpha and its constructor Y over 200. The starts are staggered 50 apart from 200 to 350:
        /// tabs, stats, train, promote.
        /// </summary>
        internal void Animate()
        {
            this.btn_powerUp.Alpha = (this.btn_evolve.Alpha = (this.list_tabs.Alpha = (this.list_stats.Alpha = 0f)));
            this.list_stats.Y = 568f;
            this.list_tabs.Y = 476f;
            this.btn_powerUp.Y = 843f;
            this.btn_evolve.Y = 843f;
            // The target Y values 466, 558 and 833 repeat the constructor's positions, so moving a
            // part means changing both places.
            TweenMax.To(this.list_tabs, 200, new { Alpha = 1, Y = 466, Delay = 200 }, int.MinValue, null);
            TweenMax.To(this.list_stats, 200, new { Alpha = 1, Y = 558, Delay = 250 }, int.MinValue, null);
            TweenMax.To(this.btn_powerUp, 200, new { Alpha = 1, Y = 833, Delay = 300 }, int.MinValue, null);
            TweenMax.To(this.btn_evolve, 200, new { Alpha = 1, Y = 833, Delay = 350 }, int.MinValue, null);
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
                return;
            }
            int fieldToken = token;
            switch (fieldToken)
            {
                case 1:
                    // Tokens 1 to 4 swap the field references only and do not add the new objects
                    // as children.
                    list_stats = (UserInterface.Components.ScrollableListBase)value;
                    return;
                case 2:
                    btn_powerUp = (ChampionInventoryPowerUpButton)value;
                    return;
                case 3:
                    btn_evolve = (ChampionInventoryPowerUpButton)value;
                    return;
                case 4:
                    list_tabs = (UserInterface.Components.ListBase)value;
                    return;
                case 5:
                    base.Visible = (bool)value;
                    return;
                // Tokens 6 to 9 name getter-only properties, so writes to them return with no
                // effect. Any other unknown token throws.
                case 6:
                case 7:
                case 8:
                case 9:
                    break;
                default:
                    throw new Ixtarex.Aspects.FastAccessException(fieldToken);
            }
        }

        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            }
            int fieldToken = token;
            switch (fieldToken)
            {
                case 1:
                    return this.list_stats;
                case 2:
                    return this.btn_powerUp;
                case 3:
                    return this.btn_evolve;
                case 4:
                    return this.list_tabs;
                case 5:
                    return base.Visible;
                // Tokens 6 to 9 read through the properties and return the same objects as tokens
                // 2, 3, 1 and 4.
                case 6:
                    return this.ButtonPowerUp;
                case 7:
                    return this.ButtonEvolve;
                case 8:
                    return this.ListStats;
                case 9:
                    return this.ListTabs;
                default:
                    throw new Ixtarex.Aspects.FastAccessException(fieldToken);
            }
        }

        /// <summary>
        /// Builds the nine-entry map once under the type lock from Synchronized. A hit returns
        /// token | level &lt;&lt; 24, so ListTabs at level 0 gives 9.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static int bef(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>(9)
                {
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabStats", "list_stats")] = 1,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabStats", "btn_powerUp")] = 2,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabStats", "btn_evolve")] = 3,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabStats", "list_tabs")] = 4,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabStats", "Visible")] = 5,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabStats", "ButtonPowerUp")] = 6,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabStats", "ButtonEvolve")] = 7,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabStats", "ListStats")] = 8,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionInventoryTabStats", "ListTabs")] = 9
                };
            }
            int result;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out result))
            {
                // A name missing from the map goes to Sprite's lookup with level + 1.
                return Ixtarex.Engine.UI.Flash.Display.Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
            }
            return result | level << 24;
        }
    }
}
