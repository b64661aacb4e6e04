/*
 * Builds a guild statistics tab out of two matching framed panels, one for the current level and
 * one for the next level. Each panel has a title, a description and a scrollable list of
 * GuildStatItem rows. Below them sit a guild bank row, an arrow between the panels, an upgrade
 * purchase button and a label about access. The constructor places every child at a fixed
 * position, and the class never fills the two lists itself; they are reached through GuildStatList
 * and GuildUpgradedStatList. RefreshData reads the next-level list's ItemCount, so that list must
 * be filled before it runs, and Animate reads the button state that RefreshData sets. The
 * IFastAccess members map member names to integer tokens and read or write those members by token,
 * passing deeper levels on to Sprite.
 */
using System.Collections.Generic;
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Controls.CommonButtons;
using UserInterface.Components;
using Game;
using UserInterface.Config;
using Ixtarex.Util;
using Ixtarex.Aspects;
using UserInterface.Managers;
using UserInterface.Utilities;
using UserInterface.Controls;
using UserInterface.Assets;
namespace UserInterface.Menus.Guild.Controls {
    internal class GuildInfoTabStats : Sprite, IFastAccess {
        /// <summary>
        /// Left-panel group; the title, description and list below are positioned relative to this
        /// sprite, not to the tab.
        /// </summary>
        private Sprite mc_guildStats;
        private TextBase tf_guildStatsTitle;
        private TextBase tf_guildStatsDesc;
        private ScrollableListBase list_guildStats;
        private BitmapBase mc_UpgradeArrow;

        /// <summary>
        /// Right-panel group for the next level, built with the same offsets as the left panel.
        /// </summary>
        private Sprite mc_guildUpgradeStats;
        private TextBase tf_guildUpgradedStatsTitle;
        private TextBase tf_guildUpgradedStatsDesc;
        private ScrollableListBase list_guildUpgradedStats;
        private SimpleButton btn_hint;

        /// <summary>
        /// Group holding the bank title, bank amount and two separator bitmaps, placed below both
        /// panels.
        /// </summary>
        private Sprite mc_guildBankHolder;
        private FreemiumBarCurrencyButton mc_guildBankAmount;
        private TextBase tf_guildBankTitle;
        private PurchaseButton2 btn_upgrade;
        private TextBase tf_accessLabel;

        /// <summary>
        /// Name-to-token table shared by every instance; GetFastToken builds it on first use.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Same object as token 4; GetFastValue also serves it under token 16.
        /// </summary>
        public ScrollableListBase GuildStatList {
            get {
                return list_guildStats;
            }
        }

        public ScrollableListBase GuildUpgradedStatList {
            get {
                return list_guildUpgradedStats;
            }
        }

        public PurchaseButton2 UpgradeButton {
            get {
                return btn_upgrade;
            }
        }

        public SimpleButton UpgradeHintButton {
            get {
                return btn_hint;
            }
        }

        /// <summary>
        /// All children are created and positioned here, and every one is also stored in a field so
        /// RefreshData and Animate can reach it later.
        /// </summary>
        public GuildInfoTabStats() {
            mc_guildStats = new Sprite();
            mc_guildStats.Name = "mc_guildStats";
            mc_guildStats.X = 49f;
            mc_guildStats.Y = 75f;
            base.AddChild(mc_guildStats);

            // The frame is added before the title, description and list, so it is the first child
            // of the left panel.
            BitmapBase bitmapBase = new BitmapBase(menuGuild.guild_upgrade_frame);
            bitmapBase.Name = "mc_statBg";
            mc_guildStats.AddChild(bitmapBase);

            tf_guildStatsTitle = new TextBase();
            tf_guildStatsTitle.Name = "tf_guildStatsTitle";
            tf_guildStatsTitle.X = 45f;
            tf_guildStatsTitle.Y = 65f;
            tf_guildStatsTitle.FontName = "BebasNeue";
            tf_guildStatsTitle.FontSize = 50;
            tf_guildStatsTitle.TextColor = 0xeaecf6;
            // A 862-wide centered field starting at X 45 centers the title over the span from 45
            // to 907 inside the frame.
            tf_guildStatsTitle.Width = 862f;
            tf_guildStatsTitle.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Center;
            tf_guildStatsTitle.Filters = TextColors.BasicShadow;
            mc_guildStats.AddChild(tf_guildStatsTitle);

            tf_guildStatsDesc = new TextBase();
            tf_guildStatsDesc.Name = "tf_guildStatsDesc";
            tf_guildStatsDesc.X = 145f;
            tf_guildStatsDesc.Y = 100f;
            tf_guildStatsDesc.FontName = "Roboto";
            tf_guildStatsDesc.FontSize = 30;
            tf_guildStatsDesc.TextColor = 0x9698f4;
            tf_guildStatsDesc.Width = 662f;
            // Height 130 with bottom alignment means the text sits on the field's lower edge at Y
            // 230, and longer text grows upward.
            tf_guildStatsDesc.Height = 130f;
            tf_guildStatsDesc.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Center;
            tf_guildStatsDesc.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.BOTTOM;
            tf_guildStatsDesc.Multiline = true;
            // RefreshData never changes this key, so the left description stays the same for every
            // level.
            tf_guildStatsDesc.StringID = "guild.current_level_desc";
            mc_guildStats.AddChild(tf_guildStatsDesc);

            // One 968 by 364 rectangle is passed twice to both lists, so both lists get the same
            // size settings.
            Ixtarex.Engine.UI.Flash.Geom.Rectangle rectangle = new Ixtarex.Engine.UI.Flash.Geom.Rectangle(0f, 0f, 968f, 364f);
            list_guildStats = new ScrollableListBase(Ixtarex.Engine.UI.Controls.ListStrategies.Vertical, typeof(GuildStatItem), rectangle, rectangle, 1f, 2, 7f, 20f, false, 0.1f, 0.1f, 0.75f, 20f);
            list_guildStats.Name = "list_checkIn";
            list_guildStats.X = 47f;
            list_guildStats.Y = 271f;
            mc_guildStats.AddChild(list_guildStats);

            mc_guildUpgradeStats = new Sprite();
            mc_guildUpgradeStats.Name = "mc_guildUpgradeStats";
            // The right panel shares the left panel's Y of 75 and sits 999 units further right.
            mc_guildUpgradeStats.X = 1048f;
            mc_guildUpgradeStats.Y = 75f;
            base.AddChild(mc_guildUpgradeStats);

            bitmapBase = new BitmapBase(menuGuild.guild_upgrade_frame);
            bitmapBase.Name = "mc_staUpgradetBg";
            mc_guildUpgradeStats.AddChild(bitmapBase);

            tf_guildUpgradedStatsTitle = new TextBase();
            tf_guildUpgradedStatsTitle.Name = "tf_guildUpgradedStatsTitle";
            tf_guildUpgradedStatsTitle.X = 45f;
            tf_guildUpgradedStatsTitle.Y = 65f;
            tf_guildUpgradedStatsTitle.FontName = "BebasNeue";
            tf_guildUpgradedStatsTitle.FontSize = 50;
            tf_guildUpgradedStatsTitle.TextColor = 0xeaecf6;
            tf_guildUpgradedStatsTitle.Width = 862f;
            tf_guildUpgradedStatsTitle.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Center;
            // RefreshData replaces this text with the localized title for the next level.
            tf_guildUpgradedStatsTitle.Text = "!Guild Level 1";
            tf_guildUpgradedStatsTitle.Filters = TextColors.BasicShadow;
            mc_guildUpgradeStats.AddChild(tf_guildUpgradedStatsTitle);

            // Hint button at the top right of the right frame; RefreshData hides it when the
            // next-level list is empty.
            btn_hint = new SimpleButton(commonButton.button_help, true);
            btn_hint.Name = "btn_hint";
            btn_hint.X = 870f;
            btn_hint.Y = 70f;
            mc_guildUpgradeStats.AddChild(btn_hint);

            tf_guildUpgradedStatsDesc = new TextBase();
            tf_guildUpgradedStatsDesc.Name = "tf_guildUpgradedStatsDesc";
            tf_guildUpgradedStatsDesc.X = 145f;
            tf_guildUpgradedStatsDesc.Y = 100f;
            tf_guildUpgradedStatsDesc.FontName = "Roboto";
            tf_guildUpgradedStatsDesc.FontSize = 30;
            tf_guildUpgradedStatsDesc.TextColor = 0x9698f4;
            tf_guildUpgradedStatsDesc.Width = 662f;
            tf_guildUpgradedStatsDesc.Height = 130f;
            tf_guildUpgradedStatsDesc.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Center;
            tf_guildUpgradedStatsDesc.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.BOTTOM;
            tf_guildUpgradedStatsDesc.Multiline = true;
            // RefreshData swaps this key for "guild.upgrade_max" when the next-level list has no
            // items.
            tf_guildUpgradedStatsDesc.StringID = "guild.upgrade_next_level_desc";
            mc_guildUpgradeStats.AddChild(tf_guildUpgradedStatsDesc);

            // Same settings as the current-level list; its X is 47 as on the left because
            // both frames sit at the origin of their sprites.
            list_guildUpgradedStats = new ScrollableListBase(Ixtarex.Engine.UI.Controls.ListStrategies.Vertical, typeof(GuildStatItem), rectangle, rectangle, 1f, 2, 7f, 20f, false, 0.1f, 0.1f, 0.75f, 20f);
            list_guildUpgradedStats.Name = "list_guildUpgradedStats";
            list_guildUpgradedStats.X = 47f;
            list_guildUpgradedStats.Y = 271f;
            mc_guildUpgradeStats.AddChild(list_guildUpgradedStats);


            // The holder's X and Y are the starting point for the separator, bank title and amount
            // that follow.
            mc_guildBankHolder = new Sprite();
            mc_guildBankHolder.Name = "mc_guildBankHolder";
            mc_guildBankHolder.X = 160f;
            mc_guildBankHolder.Y = 744f;
            base.AddChild(mc_guildBankHolder);

            // The arrow is a child of the tab itself, not of a panel, and sits at X 890, between
            // the left panel at 49 and the right panel at 1048.
            mc_UpgradeArrow = new BitmapBase(menuGuild.guild_upgrade_arrow);
            mc_UpgradeArrow.Name = "mc_UpgradeArrow";
            mc_UpgradeArrow.X = 890f;
            mc_UpgradeArrow.Y = 330f;
            base.AddChild(mc_UpgradeArrow);

            bitmapBase = new BitmapBase(menuGuild.guild_upgrade_currencySeparator);
            bitmapBase.Name = "mc_guildBankSeparator";
            mc_guildBankHolder.AddChild(bitmapBase);

            tf_guildBankTitle = new TextBase();
            tf_guildBankTitle.Name = "tf_guildBankTitle";
            tf_guildBankTitle.X = 5f;
            tf_guildBankTitle.Y = 57f;
            tf_guildBankTitle.FontName = "Roboto";
            tf_guildBankTitle.FontSize = 35;
            tf_guildBankTitle.TextColor = 0xeaecf6;
            tf_guildBankTitle.Width = 300f;
            tf_guildBankTitle.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Right;
            // The localized bank title is shown in upper case and right-aligned, so it ends at X
            // 305 in the holder, before the amount at 375.
            tf_guildBankTitle.IsUpperCase = true;
            tf_guildBankTitle.StringID = "guild.guild_bank";
            mc_guildBankHolder.AddChild(tf_guildBankTitle);

            // Uses the same currency id as btn_upgrade's CurrencyId, so the bank amount and the
            // upgrade cost use one currency.
            mc_guildBankAmount = new FreemiumBarCurrencyButton("GuildBankMoney");
            mc_guildBankAmount.Name = "mc_guildBankAmount";
            // The display is scaled by 1.2 and its font size is raised to 60, which makes the bank
            // figure larger than the other text.
            mc_guildBankAmount.ScaleX = mc_guildBankAmount.ScaleY = 1.2f;
            mc_guildBankAmount.X = 375f;
            mc_guildBankAmount.Y = 27f;
            mc_guildBankAmount.Textfield.FontSize = 60;
            mc_guildBankHolder.AddChild(mc_guildBankAmount);

            // A second separator 108 units below the first one, so together they bracket the bank
            // title and amount.
            bitmapBase = new BitmapBase(menuGuild.guild_upgrade_currencySeparator);
            bitmapBase.Name = "mc_guildBankSeparator1";
            bitmapBase.Y = 108f;
            mc_guildBankHolder.AddChild(bitmapBase);

            
            // The constructor sets Cost to 999 and the button stays clickable until RefreshData
            // replaces the cost and sets MouseEnabled.
            btn_upgrade = new PurchaseButton2();
            btn_upgrade.Name = "btn_upgrade";
            btn_upgrade.X = 1255f;
            btn_upgrade.Y = 680f;
            btn_upgrade.CurrencyId = "GuildBankMoney";
            btn_upgrade.LabelID = "guild.upgrade_button";
            btn_upgrade.Cost = 999f;
            btn_upgrade.SfxTouchEnd = "sfx_ui_button_purchase";
            base.AddChild(btn_upgrade);

            // Shown only when the guild cannot upgrade, as RefreshData decides; it sits below the
            // upgrade button.
            tf_accessLabel = new TextBase();
            tf_accessLabel.Name = "tf_accessLabel";
            tf_accessLabel.X = 1206f;
            tf_accessLabel.Y = 820f;
            tf_accessLabel.FontName = "Roboto";
            tf_accessLabel.FontSize = 30;
            tf_accessLabel.TextColor = 0x9698f4;
            tf_accessLabel.Width = 600f;
            tf_accessLabel.Height = 100f;
            tf_accessLabel.Multiline = true;
            tf_accessLabel.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Center;
            tf_accessLabel.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.BOTTOM;
            tf_accessLabel.StringID = "guild.upgrade_button_no_access";
            base.AddChild(tf_accessLabel);
        }

        /// <summary>
        /// Sets each element to a start state, then tweens it over 200 to its resting value. The
        /// panels start 10 lower (85 to 75), the arrow 10 to the left (880 to 890), and the bank
        /// holder 10 lower (754 to 744), all fading in from alpha 0.
        /// </summary>
        internal void Animate() {
            this.mc_guildStats.Alpha = this.mc_guildUpgradeStats.Alpha = this.mc_UpgradeArrow.Alpha = this.mc_guildBankHolder.Alpha = this.btn_upgrade.Alpha = 0f;
            this.mc_guildStats.Y = 85f;
            this.mc_guildUpgradeStats.Y = 85f;
            this.mc_UpgradeArrow.X = 880f;
            this.mc_guildBankHolder.Y = 754f;
            // The button's start and end Y depend on MouseChildren, which RefreshData sets. For
            // example, an enabled button moves from 740 to 730 and a disabled one from 690 to 680,
            // which is the constructor's position. RefreshData should therefore run before Animate
            // so the button ends in the right place.
            this.btn_upgrade.Y = (this.btn_upgrade.MouseChildren ? 740f : 690f);
            TweenMax.To(this.mc_guildStats, 200, new
            {
                A = 1,
                Y = 75
            });
            TweenMax.To(this.mc_UpgradeArrow, 200, new
            {
                A = 1,
                X = 890,
                _Y_ = 50
            });
            TweenMax.To(this.mc_guildUpgradeStats, 200, new
            {
                A = 1,
                Y = 75,
                _Y_ = 100
            });
            TweenMax.To(this.mc_guildBankHolder, 200, new
            {
                A = 1,
                Y = 744,
                _Y_ = 150
            });
            TweenMax.To(this.btn_upgrade, 200, new
            {
                A = 1,
                Y = (this.btn_upgrade.MouseChildren ? 730 : 680),
                _Y_ = 150
            });
        }

        /// <summary>
        /// Fills the tab from one guild component: the bank balance, both level titles, the upgrade
        /// cost and the enabled or visible state of the controls. Three of those states come from
        /// the next-level list's ItemCount.
        /// </summary>
        internal void RefreshData(GameClanComponent guildComponent) {
            mc_guildBankAmount.CurrencyValue = guildComponent.Clan.GetClanGuildBankMoney();
            object value;
            // The result of TryGetValue is ignored. A missing "_level" leaves value null, which
            // Convert.ToInt32 turns into 0, so the titles read level 0 and level 1. A value that
            // cannot be converted throws.
            guildComponent.Clan.CustomProperties.TryGetValue("_level", out value);
            var item = Convert.ToInt32(value);
            tf_guildStatsTitle.Text = LocalizationManager.ParseStringID("guild.upgrade_level_title", new Dictionary<string, object>() {{"level",item}});
            // The right title always shows the next level; for example, a stored level of 3 gives
            // titles for 3 and 4.
            tf_guildUpgradedStatsTitle.Text = LocalizationManager.ParseStringID("guild.upgrade_level_title", new Dictionary<string, object>() {{"level",item + 1}});
            // MouseChildren and MouseEnabled are set together and need both permission and a
            // non-empty next-level list. Animate later reads MouseChildren to choose the button's
            // Y.
            btn_upgrade.MouseChildren = btn_upgrade.MouseEnabled = (guildComponent.CanUpgradeClanLevel() && list_guildUpgradedStats.ItemCount > 0);
            // When the next-level list is empty, the right panel drops its title and hint and
            // shows the "guild.upgrade_max" text instead.
            tf_guildUpgradedStatsTitle.Visible = list_guildUpgradedStats.ItemCount > 0;
            tf_guildUpgradedStatsDesc.StringID = list_guildUpgradedStats.ItemCount > 0 ? "guild.upgrade_next_level_desc" : "guild.upgrade_max";
            // The description moves from Y 100 down to 300 when the list is empty, which places it
            // lower in the empty frame.
            tf_guildUpgradedStatsDesc.Y = list_guildUpgradedStats.ItemCount > 0 ? 100 : 300;
            btn_hint.Visible = list_guildUpgradedStats.ItemCount > 0;
            // This depends only on CanUpgradeClanLevel and not on the list count, so the label can
            // be hidden while the button is still disabled because the list is empty.
            tf_accessLabel.Visible = !guildComponent.CanUpgradeClanLevel();
            // The cost is looked up for the next level even when the next-level list is empty.
            btn_upgrade.Cost = guildComponent.GetClanIncreaseLevelCost(item + 1);
        }

        #region IFastAccess
        /// <summary>
        /// Writes a member by token. A non-zero level is passed to Sprite's handler with the level
        /// reduced by one. At level 0, tokens 1 to 15 assign the matching field, and a value of the
        /// wrong type throws InvalidCastException.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value) {
            if (level != 0)
            {
                ((Sprite)this).SetFastValue(token, level - 1,value);
                return;
            }

                    switch (token)
                    {
                        // Tokens 16 to 19 name the four read-only properties, so writing to them
                        // returns without any effect instead of throwing.
                        case 16:
                            return;
                        case 17:
                            return;
                        case 18:
                            return;
                        case 19:
                            return;
                    
                        case 1:
                            mc_guildStats = (Sprite)value;
                            return;
                        case 2:
                            tf_guildStatsTitle = (TextBase)value;
                            return;
                        case 3:
                            tf_guildStatsDesc = (TextBase)value;
                            return;
                        case 4:
                            list_guildStats = (ScrollableListBase)value;
                            return;
                        case 5:
                            mc_UpgradeArrow = (BitmapBase)value;
                            return;
                        case 6:
                            mc_guildUpgradeStats = (Sprite)value;
                            return;
                        case 7:
                            tf_guildUpgradedStatsTitle = (TextBase)value;
                            return;
                        case 8:
                            tf_guildUpgradedStatsDesc = (TextBase)value;
                            return;
                        case 9:
                            list_guildUpgradedStats = (ScrollableListBase)value;
                            return;
                        case 10:
                            btn_hint = (SimpleButton)value;
                            return;
                        case 11:
                            mc_guildBankHolder = (Sprite)value;
                            return;
                        case 12:
                            mc_guildBankAmount = (FreemiumBarCurrencyButton)value;
                            return;
                        case 13:
                            tf_guildBankTitle = (TextBase)value;
                            return;
                        case 14:
                            btn_upgrade = (PurchaseButton2)value;
                            return;
                        case 15:
                            tf_accessLabel = (TextBase)value;
                            return;
                    }

            // Any token at level 0 outside 1 to 19 ends here.
            throw new FastAccessException(token);
        }

        /// <summary>
        /// Reads a member by token, using the same level handling as SetFastValue. Tokens 16 to 19
        /// return the objects behind tokens 4, 9, 14 and 10 through their properties.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level) {
            if (level != 0)
            {
                return ((Sprite)this).GetFastValue(token, level - 1);
            }

                    switch (token)
                    {
                        case 1:
                            
                            return mc_guildStats;
                        case 2:
                            
                            return tf_guildStatsTitle;
                        case 3:
                            
                            return tf_guildStatsDesc;
                        case 4:
                            
                            return list_guildStats;
                        case 5:
                            
                            return mc_UpgradeArrow;
                        case 6:
                            
                            return mc_guildUpgradeStats;
                        case 7:
                            
                            return tf_guildUpgradedStatsTitle;
                        case 8:
                            
                            return tf_guildUpgradedStatsDesc;
                        case 9:
                            
                            return list_guildUpgradedStats;
                        case 10:
                            
                            return btn_hint;
                        case 11:
                            
                            return mc_guildBankHolder;
                        case 12:
                            
                            return mc_guildBankAmount;
                        case 13:
                            
                            return tf_guildBankTitle;
                        case 14:
                            
                            return btn_upgrade;
                        case 15:
                            
                            return tf_accessLabel;
                        case 16:
                            
                            return GuildStatList;
                        case 17:
                            
                            return GuildUpgradedStatList;
                        case 18:
                            
                            return UpgradeButton;
                        case 19:
                            
                            return UpgradeHintButton;
                    }

            // Any level-0 token outside 1 to 19 throws, matching SetFastValue.
            throw new FastAccessException(token);
        }

        /// <summary>
        /// Synchronized on a static method, so callers on different threads cannot build the shared
        /// map at the same time. Returns a token whose low bits are this class's number from 1 to
        /// 19 and whose bits from 24 up hold the level.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int GetFastToken(FastTokenKey fastTokenKey, int level) {
                if (__FastAccessMap == null)
                {
                    // Capacity 19 matches the 19 entries, one for each of the 15 fields and 4
                    // properties, numbered as in the two switch statements.
                    __FastAccessMap = new Dictionary<FastTokenKey, int>(19)
                	{
                	
                	       
                    [GetFastTokenKey("mc_guildStats")]=1,
                	
                	        [GetFastTokenKey("tf_guildStatsTitle")]=2,
                	
                	        [GetFastTokenKey("tf_guildStatsDesc")]=3,
                	
                	        [GetFastTokenKey("list_guildStats")]=4,
                	
                	        [GetFastTokenKey("mc_UpgradeArrow")]=5,
                	
                	        [GetFastTokenKey("mc_guildUpgradeStats")]=6,
                	
                	        [GetFastTokenKey("tf_guildUpgradedStatsTitle")]=7,
                	
                	        [GetFastTokenKey("tf_guildUpgradedStatsDesc")]=8,
                	
                	        [GetFastTokenKey("list_guildUpgradedStats")]=9,
                	
                	        [GetFastTokenKey("btn_hint")]=10,
                	
                	        [GetFastTokenKey("mc_guildBankHolder")]=11,
                	
                	        [GetFastTokenKey("mc_guildBankAmount")]=12,
                	
                	        [GetFastTokenKey("tf_guildBankTitle")]=13,
                	
                	        [GetFastTokenKey("btn_upgrade")]=14,
                	
                	        [GetFastTokenKey("tf_accessLabel")]=15,
                	
                	        [GetFastTokenKey("GuildStatList")]=16,
                	
                	        [GetFastTokenKey("GuildUpgradedStatList")]=17,
                	
                	        [GetFastTokenKey("UpgradeButton")]=18,
                	
                	        [GetFastTokenKey("UpgradeHintButton")]=19
                	};
                }

                int value;
                // A name this class does not know is looked up in Sprite with level plus one,
                // matching how SetFastValue and GetFastValue reduce the level by one when they
                // pass a call to Sprite.
                if (!__FastAccessMap.TryGetValue(fastTokenKey, out value))
                {
                    value = Sprite.GetFastToken(fastTokenKey, level + 1);
                }
                else
                {
                    // For example, "btn_upgrade" at level 1 gives 14 | (1 << 24) = 16777230. At
                    // level 0 it gives 14, which is the value the switches test directly.
                    value |= (level << 24);
                }

                return value;
        }

        #endregion
    }
}
