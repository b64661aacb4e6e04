/*
 * Screen for upgrading one piece of gear. When pushed it picks a target gear and asks the
 * inventory bridge for a preview of the upgraded gear. It then shows current against preview main
 * and sub stats in two lists, next to the upgrade cost. An upgrade press sends a power-up request
 * and plays a VFX whose clip events drive the rest: the request callback on success only records
 * the result, and the looping idle clip switches to a success or fail ending once that result is
 * in. The ten-try button repeats attempts from the fail ending until a success, an empty counter,
 * a stop press or focus loss, while selling goes through a confirmation alert and closes the menu
 * on success.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Assets;
using UserInterface.Bridges.NotificationBridge;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GearItem;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Menus.PowerUp.Controls;
using UserInterface.Utilities;
using UserInterface.Config;
using Game;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface.Menus.PowerUp
{
    public class GearPowerUp : MenuBase, IFastAccess
    {
        /// <summary>
        /// Fetched from Root in Init and cleared in Destroy; every gear lookup, preview, cost,
        /// power-up and sale in this menu goes through it.
        /// </summary>
        private InventoryBridge _inventoryBridge;

        #region Data

        /// <summary>
        /// Stays NONE until OnPush copies the set type of the chosen gear.
        /// </summary>
        public GearSetData.Type SetType { get; set; } = GearSetData.Type.NONE;
        /// <summary>
        /// Overwritten in OnPush with the target gear's slot index; 1 is just the value before any
        /// push.
        /// </summary>
        public int SlotIndex { get; set; } = 1;


        /// <summary>
        /// Gear being upgraded; OnPush chooses it and the success branch of OnClipEndHandler
        /// reloads it from the bridge by unique ID so its new level and stats are read.
        /// </summary>
        public GearVO PowerUpTargetGearVo { get; set; }
        /// <summary>
        /// Result of PreviewPowerUpGear, set in RefreshData and nulled in RefreshDisplay; both stat
        /// list handlers fall back to the target's own values while it is null.
        /// </summary>
        public GearVO PowerUpPreviewGearVo { get; set; }
        /// <summary>
        /// Cleared with a null-conditional call in RefreshDisplay, so it may be left null.
        /// </summary>
        public List<int> PowerUpMaterialIds { get; set; }

        #endregion

        #region Flags

        /// <summary>
        /// Set in OnPush when the inventory has no gear; OnFocusIn then skips the refresh because
        /// there is no target to read.
        /// </summary>
        private bool isEmpty;
        /// <summary>
        /// Reset by startAction and set by GearPowerUpCallbackHandler; the idle clip keeps looping
        /// until this is true, so it gates the move to an ending clip.
        /// </summary>
        private bool isTransactionCompleted;
        /// <summary>
        /// Success flag from the last OK response, read by the idle branch to choose end_success or
        /// end_fail.
        /// </summary>
        private bool isPowerUpSuccessed;
        /// <summary>
        /// Sub stat the last OK response reported as raised; SubStatsItemDataHandler flags the row
        /// whose stat type matches it.
        /// </summary>
        private SubStats IncreasedSubStats;
        /// <summary>
        /// Sub status of the last response, stored before its status is checked; the fail branch
        /// skips the failed label when it is InsufficientMaterials.
        /// </summary>
        private GearPowerUpStatus PowerUpStatus;
        /// <summary>
        /// Attempts still to run after the current one: the single button sets 0, the ten-try
        /// button 9, and the stop button and focus loss set 0 so the sequence ends with the attempt
        /// in flight.
        /// </summary>
        private int gearUpgradeCounter;
        /// <summary>
        /// Cost computed in RefreshData, shown in the cost row and passed to the
        /// not-enough-currency popup when a request fails for lack of materials.
        /// </summary>
        private int actionCost;

        #endregion

        #region VFX
        protected VFXManager _vfxManager;
        /// <summary>
        /// Every VFX made by startAction is kept here so ReleaseVFX can detach and return each one
        /// to the manager.
        /// </summary>
        protected List<VFX> list_vfxInstances = new List<VFX>();
        public VFXManager VfxManager { get => _vfxManager; set => _vfxManager = value; }
        #endregion

        #region Controls

        /// <summary>
        /// Tip text under the title; RefreshDisplay switches it to the no-selection string.
        /// </summary>
        private TextBase tf_explanation;
        /// <summary>
        /// Failure banner, hidden until the fail branch of OnClipEndHandler slides it in.
        /// </summary>
        private TextBase tf_failed;

        /// <summary>
        /// Large card of the target gear; RefreshData and the success branch assign its GearVO.
        /// </summary>
        private GearFullInfoItem mc_powerUpTarget;

        private SimpleButton btn_action;
        private SimpleButton btn_actionX10;
        /// <summary>
        /// Created on each ten-try press and added to the throbber's parent, not to this menu; set
        /// back to null when removed, and every handler checks it for null first.
        /// </summary>
        private SimpleButton btn_stop;
        private SimpleButton btn_sell;
        private BitmapBase mc_listBg;
        private TextBase tf_emptyList;
        private TextBase tf_mainStatsLabel;
        private TextBase tf_subStatsLabel;
        /// <summary>
        /// Both lists show value rows only; their row counts are set by RefreshData and the success
        /// branch.
        /// </summary>
        private ScrollableListBase list_mainStats;
        private ScrollableListBase list_subStats;
        /// <summary>
        /// Hidden until a success feeds it old and new battle ratings and starts its animation.
        /// </summary>
        private BattleRatingUpgrade mc_battleRatingUpgrade;

        /// <summary>
        /// Container the upgrade VFX are added to; ReleaseVFX empties it.
        /// </summary>
        private WorldDisplay mc_vfxHolder;
        /// <summary>
        /// Instance for the attempt in progress; OnClipEndHandler reads its current clip name to
        /// tell which stage the animation has reached.
        /// </summary>
        private VFX vfx_instance;
        /// <summary>
        /// Visible only during a ten-try sequence, showing gearUpgradeCounter.
        /// </summary>
        private TextBase tf_triesleft;
        private Sprite mc_costHolder;
        private TextBase tf_cost;

        #endregion

        public GearPowerUp()
        {
            Name = "menu_gearPowerUp";
            TitleStrId = "menu.upgradegear_title";
            ViewId = "menu_powerUp_gear";
        }

        /// <summary>
        /// Builds the whole layout once at fixed coordinates; no gear data is bound here, since the
        /// target is chosen in OnPush and bound in RefreshData.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            _inventoryBridge = Root.GetBridge<InventoryBridge>();

            #region Layout

            tf_explanation = new TextBase()
            {
                Name = "tf_explanation",
                X = 163f,
                Y = 204f,
                Width = 1700f,
                FontName = Assets.commonFonts.Roboto,
                FontSize = Assets.commonFonts.FontSize35,
                TextColor = 0xEAECF6u,
                Align = TextFormatAlign.Center,
                UseDefaultShadow = false,
                Visible = true,
                Multiline = true,
                StringID = "menu.upgradegear_tip_with_selection"
            };
            AddChild(tf_explanation);

            #region Left list

            mc_listBg = new BitmapBase(commonMisc.frame_background01)
            {
                Name = "mc_listBg",
                X = 290,
                Y = 350,
                Width = 600,
                Height = 720
            };
            AddChild(mc_listBg);

            // Placed from the list background, so that must exist first: inset 10 on each side and
            // at half its height, e.g. X 300, Y 710 and width 580 for the 290, 350, 600 by 720
            // frame.
            tf_emptyList = new TextBase()
            {
                Name = "tf_emptyList",
                X = mc_listBg.X + 10,
                Y = mc_listBg.Y + (mc_listBg.Height * 0.5f),
                Width = mc_listBg.Width - 20,
                FontName = Assets.commonFonts.Roboto,
                FontSize = commonFonts.FontSize30,
                TextColor = 0x8892C8u,
                StringID = "menu.upgradegear_empty_list",
                Visible = false
            };
            AddChild(tf_emptyList);

            #endregion
            #region Right

            //Decoration graphic
            BitmapBase mc_deco = new BitmapBase(menuGearUp.item_ornament)
            {
                Name = "mc_deco",
                MouseChildren = false,
                MouseEnabled = false,
                ScaleX = 1.3f,
                ScaleY = 1.3f,
                X = 1083f,
                Y = 373f,
                Alpha = 0.1f
            };
            AddChild(mc_deco);

            //Separators
            BitmapBase mc_separator = new BitmapBase(menuGearUp.stats_separation)
            {
                Name = "mc_separator",
                MouseChildren = false,
                MouseEnabled = false,
                X = 1030f,
                Y = 820f
            };
            AddChild(mc_separator);
            BitmapBase mc_titleSeparator = new BitmapBase(menuGearUp.stats_separation)
            {
                Name = "mc_titleSeparator",
                MouseChildren = false,
                MouseEnabled = false,
                X = 300f,
                Y = 290f,
                Width = 1400f
            };
            AddChild(mc_titleSeparator);
            BitmapBase mc_statSeparator = new BitmapBase(menuGearUp.stats_separation)
            {
                Name = "mc_statSeparator",
                MouseChildren = false,
                MouseEnabled = false,
                X = 300f,
                Y = 570f,
                Width = 600f
            };
            AddChild (mc_statSeparator);

            tf_failed = new TextBase()
            {
                Name = "tf_failed",
                X = 1150f,
                Y = 820,
                Width = 600,
                FontName = commonFonts.BebasNeue,
                FontSize = commonFonts.FontSize80,
                Align = TextFormatAlign.Center,
                Visible = false,
                TextColor = 0xF63535u,
                StringID = "menu.upgradegear_result_fail",
            };
            AddChild(tf_failed);

            //Stats title labels
            tf_mainStatsLabel = new TextBase()
            {
                Name = "tf_mainStatsLabel",
                X = 410f,
                Y = 430f,
                Width = 382,
                FontName = Assets.commonFonts.Roboto,
                FontSize = Assets.commonFonts.FontSize40,
                TextColor = 0x8892C8u,
                Align = TextFormatAlign.Center,
                UseDefaultShadow = false,
                StringID = "menu.upgradegear_primary_stats"
            };
            AddChild(tf_mainStatsLabel);
            tf_subStatsLabel = new TextBase()
            {
                Name = "tf_subStatsLabel",
                X = 410f,
                Y = 620f,
                Width = 382,
                FontName = Assets.commonFonts.Roboto,
                FontSize = Assets.commonFonts.FontSize40,
                TextColor = 0x8892C8u,
                Align = TextFormatAlign.Center,
                UseDefaultShadow = false,
                StringID = "menu.upgradegear_sub_stats"
            };
            AddChild(tf_subStatsLabel);
            
            // Both lists use the same item rectangle; rows are built by StatsItemCreateHandler and
            // filled by the ItemData handlers registered in RegisterFocusedListeners, and mouse
            // input is off so they only display.
            Rectangle itemSize = new Rectangle(0, 0, 960, 330);
            list_mainStats = new ScrollableListBase(
                ListStrategies.Vertical,
                typeof(PowerUpStatItem),
                itemSize,
                itemSize,
                1,
                1,
                12,
                28)
            {
                Name = "list_mainStats",
                X = 370f,
                Y = 480f,                
                MouseChildren = false,
                MouseEnabled = false,
                CreateItemFunction = StatsItemCreateHandler
            };
            list_mainStats.AddMask();
            AddChild(list_mainStats);

            itemSize = new Rectangle(0, 0, 960, 330);
            list_subStats = new ScrollableListBase(
                ListStrategies.Vertical,
                typeof(PowerUpStatItem),
                itemSize,
                itemSize,
                1,
                1,
                12,
                28)
            {
                Name = "list_subStats",
                X = 370f,
                Y = 670f,
                MouseChildren = false,
                MouseEnabled = false,
                CreateItemFunction = StatsItemCreateHandler
            };
            list_subStats.AddMask();
            AddChild(list_subStats);

            #endregion
            #region Buttons

            //Remove button
            btn_sell = new SimpleButton(commonButton.btn_large)
            {
                Name = "btn_sell",
                ScaleX = 0.95f,
                ScaleY = 0.95f,
                X = 330f,
                Y = 1000f,
                Label = LocalizationManager.FromStringID("menu.champions_gear_btn_sell"),
                Textfield =
                {
                    Filters = new Filter[1] { new GlowFilter(Color32.FromARGB(0x66000000), 6, 6, 2) },
                }
            };

            // Label, soft currency icon and amount sit in one sprite so RefreshBtnDisplay can hide
            // the whole cost row at once.
            mc_costHolder = new Sprite()
            {
                Name = "mc_costHolder",
                X = 1300f,
                Y = 1060f
            };
            AddChild(mc_costHolder);
            TextBase tf_costLabel = new TextBase()
            {
                Name = "tf_costLabel",
                Width = 200,
                FontName = Assets.commonFonts.Roboto,
                FontSize = Assets.commonFonts.FontSize40,
                TextColor = 0xEAECF6u,
                Align = TextFormatAlign.Left,
                StringID = "menu.upgradegear_cost"
            };
            mc_costHolder.AddChild(tf_costLabel);

            // Placed after the label's measured text width plus 15, so it follows the label
            // whatever its localized length.
            BitmapBase mc_costIcon = new BitmapBase(_loaded.Soft)
            {
                Name = "mc_costIcon",
                ScaleX = 0.7f,
                ScaleY = 0.7f,
                X = tf_costLabel.TextWidth + 15,
                Y = -27,
            };
            mc_costHolder.AddChild(mc_costIcon);

            // Starts 80 past the icon; the placeholder text is replaced with the formatted cost by
            // RefreshBtnDisplay.
            tf_cost = new TextBase()
            {
                Name = "tf_cost",
                X = mc_costIcon.X + 80,
                Width = 200,
                FontName = Assets.commonFonts.Roboto,
                FontSize = Assets.commonFonts.FontSize40,
                TextColor = 0xEAECF6u,
                Align = TextFormatAlign.Left,
                Text = "Cost"
            };
            mc_costHolder.AddChild(tf_cost);


            //Upgrade button
            btn_action = new SimpleButton(Assets.commonButton.btn_large_orange, false, 0.74f)
            {
                Name = "btn_action",
                ScaleX = 0.8f,
                ScaleY = 0.8f,
                X = 1034,
                Y = 890,
                Label = LocalizationManager.FromStringID("menu.champions_gear_btn_upgrade"),
                SfxTouchEnd = "sfx_ui_button_purchase"

            };
            btn_action.Textfield.Y = 68;
            btn_action.Textfield.FontSize = 60;
            AddChild(btn_action);

            // Ten-try button; hidden while its sequence runs, with the stop button placed at
            // nearly the same spot.
            btn_actionX10 = new SimpleButton(Assets.commonButton.btn_large_orange, false, 0.74f)
            {
                Name = "btn_actionX10",
                ScaleX = 0.8f,
                ScaleY = 0.8f,
                X = 1434,
                Y = 890,
                Label = LocalizationManager.FromStringID("menu.champions_gear_btn_upgrade_x10"),
                SfxTouchEnd = "sfx_ui_button_purchase"
            };
            btn_actionX10.Textfield.Y = 68;
            btn_actionX10.Textfield.FontSize = 60;
            AddChild(btn_actionX10);

            tf_triesleft = new TextBase()
            {
                Name = "tf_triesleft",
                X = 1447,
                Y = 1010,
                Width = 382,
                FontName = commonFonts.Roboto,
                FontSize = commonFonts.FontSize30,
                TextColor = 0xEAECF6u,
                Align = TextFormatAlign.Center,
                Visible = false,
            };
            AddChild(tf_triesleft);

            #endregion

            //Item preview
            mc_powerUpTarget = new GearFullInfoItem()
            {
                Name = "mc_powerUpTarget",
                X = 1323f,
                Y = 470f,
                ScaleX = 1.55f,
                ScaleY = 1.55f,
                AnimationEnabled = false,
                SfxTouchEnd = ""
            };
            // Alpha 0 hides the equipped text on this card.
            mc_powerUpTarget.AssetEquippedTF.Alpha = 0;
            AddChild(mc_powerUpTarget);

            #region BattleRating
            mc_battleRatingUpgrade = new BattleRatingUpgrade()
            {
                Name = "mc_battleRatingUpgrade",
                Y = 110f,
                Visible = false
            };
            AddChild(mc_battleRatingUpgrade);
            #endregion

            #endregion
            #region VFX
            mc_vfxHolder = new WorldDisplay()
            {
                Name = "mc_vfxHolder"
            };
            AddChild(mc_vfxHolder);
            // Taken from Root here; startAction and ReleaseVFX look it up again themselves if it
            // is still null.
            VfxManager = Root.VfxManager;

            #endregion

            btn_sell.SfxTouchEnd = "sfx_ui_confirm";

            // Exposes the upgrade button to the tutorial under this key.
            RegisterTutorialTarget("gearPowerUp_btn_powerUp", btn_action);
        }

        protected override void Destroy()
        {
            base.Destroy();
            _inventoryBridge = null;
        }

        /// <summary>
        /// Handlers are added while focused and removed in UnregisterFocusedListeners; every +=
        /// here needs its matching -= there, or handlers would stack on each refocus.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            list_mainStats.ItemData += MainStatsItemDataHandler;
            list_subStats.ItemData += SubStatsItemDataHandler;

            btn_sell.TouchEnd += GearSellTouchEndHandler;
            btn_action.TouchEnd += PowerUpTouchEndHandler;
            btn_actionX10.TouchEnd += PowerUpX10TouchEndHandler;

            // Focus loss cuts a running ten-try sequence short through AppFocusLostHandler.
            Stage.World.AppFocusLost += AppFocusLostHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            list_mainStats.ItemData -= MainStatsItemDataHandler;
            list_subStats.ItemData -= SubStatsItemDataHandler;

            btn_sell.TouchEnd -= GearSellTouchEndHandler;
            btn_action.TouchEnd -= PowerUpTouchEndHandler;
            btn_actionX10.TouchEnd -= PowerUpX10TouchEndHandler;

            Stage.World.AppFocusLost -= AppFocusLostHandler;
        }


        #region Event Handlers

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);

            // A GearVO parameter is looked up again by unique ID, so the menu works on the object
            // the bridge returns for that ID.
            if (e.Param != null && e.Param is GearVO)
            {
                PowerUpTargetGearVo = _inventoryBridge.GetGearFromUniqueID(((GearVO)e.Param).UniqueID);
            }
            else if (_inventoryBridge.GetGearCount() > 0)
            {
                // Without a parameter the first gear of the raw list is used, falling back to the
                // first of the sorted list when the raw list is empty.
                if (_inventoryBridge.GetRawGearList(false).Count > 0)
                {
                    PowerUpTargetGearVo = _inventoryBridge.GetGearFromRawList(0);
                }
                else
                {
                    PowerUpTargetGearVo = _inventoryBridge.GetGearFromSortedList(0);
                }
            }
            else
            {
                //No Gear, this menu should not be opened
                isEmpty = true;

                // Alerts and pops while the target is still null; the return keeps the SlotIndex
                // and SetType lines from reading it.
                Root.GetControl<GenericAlert>().Alert(
                    "menu.champions_gear_empty",
                    "menu.common_alert_title_warning",
                    "menu.common_btn_ok",
                    "menu.common_btn_cancel");

                MenuStack.Pop();
                return;
            }

            SlotIndex = PowerUpTargetGearVo.SlotIndex;
            SetType = PowerUpTargetGearVo.GearSetType;
        }


        protected override void OnPop(object sender, System.EventArgs e)
        {
            base.OnPop(sender, e);
            // Returns any upgrade VFX to the manager when the menu leaves the stack.
            ReleaseVFX();
        }

        protected override void OnFocusIn(object sender, System.EventArgs e)
        {
            base.OnFocusIn(sender, e);
            if (isEmpty)
            {
                return;
            }

            // Refreshes only when marked stale; the flag becomes true even with no target, so no
            // further refresh runs until something marks the menu stale again.
            if (IsDataUpToDate == false)
            {
                if (PowerUpTargetGearVo != null)
                {
                    RefreshData();
                }
                
                IsDataUpToDate = true;
            }
        }

        #endregion
        #region Core

        /// <summary>
        /// The counter goes to 0 so the sequence ends with the current attempt, and the stop button
        /// shows a throbber and takes no more input meanwhile.
        /// </summary>
        private void AppFocusLostHandler()
        {
            if (btn_stop != null)
            {
                btn_stop.MouseEnabled = false;
                btn_stop.ShowThrobber = true;
            }
            gearUpgradeCounter = 0;
        }
        /// <summary>
        /// Detaches itself first so further taps do nothing; the button stays on screen until an
        /// ending path removes it, and zeroing the counter lets the attempt in flight finish
        /// without starting another.
        /// </summary>
        private void StopTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            btn_stop.TouchEnd -= StopTouchEndHandler;
            btn_stop.MouseChildren = btn_stop.MouseEnabled = false;
            gearUpgradeCounter = 0;
        }

        #endregion
        #region Event Listeners

        private void PowerUpTargetTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Clears the preview and stat lists and disables the buttons through RefreshDisplay.
            RefreshDisplay();
        }

        /// <summary>
        /// Fills the single main stat row: current value with a + prefix when positive, and on the
        /// arrow side the preview value, or the current one again when there is no preview.
        /// </summary>
        private void MainStatsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            PowerUpStatItem item = (PowerUpStatItem)e.DisplayItem;
            GearStatsDefinition gearStatsDefinition = _inventoryBridge.GetGearStatsDefinition(PowerUpTargetGearVo.MainStats.Type);
            float previewVal;
            string previewStr;

            item.StatName = gearStatsDefinition.GameStatsType.ToString();
            item.StatValue = PowerUpTargetGearVo.MainStats.Value;
            item.StatValueStr = ((PowerUpTargetGearVo.MainStats.Value > 0) ? "+" : "")
                + _inventoryBridge.GetGearFormattedValue(PowerUpTargetGearVo.MainStats);


            
            if (PowerUpPreviewGearVo != null)
            {
                previewVal = PowerUpPreviewGearVo.MainStats.Value;
                previewStr = _inventoryBridge.GetGearFormattedValue(PowerUpPreviewGearVo.MainStats);
            }
            else
            {
                previewVal = PowerUpTargetGearVo.MainStats.Value;
                previewStr = _inventoryBridge.GetGearFormattedValue(PowerUpTargetGearVo.MainStats);
            }

            item.StatPoweredUp = previewVal;
            item.StatPoweredUpStr = previewStr;
        }

        private void SubStatsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            PowerUpStatItem item = (PowerUpStatItem)e.DisplayItem;

            // Rows past the target's own sub stats are slots the next level adds. Example: the
            // target has 2 sub stats and RefreshData asked for 3 rows because the preview levels
            // up, so index 2 gets the green new-stat label and a ? value.
            if (e.ItemIndex > PowerUpTargetGearVo.SubStats.Count - 1)
            {
                item.StatValue = 0;
                item.StatPoweredUp = 0;

                item.StatNameAsset.HtmlText = string.Format(@"<font color='#65fa23'>{0}</font>", LocalizationManager.FromStringID("gear.new_stat"));
                item.StatValueAsset.HtmlText = string.Format(@"<font color='#65fa23'>?</font>");
                return;
            }

            GearStatsDefinition gearStatsDefinition = _inventoryBridge.GetGearStatsDefinition(PowerUpTargetGearVo.SubStats[e.ItemIndex].Type);
            // Flags the row whose stat type matches the sub stat raised by the last successful
            // response.
            if (IncreasedSubStats != null && IncreasedSubStats.Type == gearStatsDefinition.Type)
            {
                item.HasIncreased = true;
            }
            else
            {
                item.HasIncreased = false;
            }

            string statName = gearStatsDefinition.GameStatsType.ToString();
            float statValue = PowerUpTargetGearVo.SubStats[e.ItemIndex].Value;
            // The preview is read at the same index as the target, so its sub stat list has to
            // reach every index the target has.
            float statPowered = PowerUpPreviewGearVo != null ? PowerUpPreviewGearVo.SubStats[e.ItemIndex].Value : PowerUpTargetGearVo.SubStats[e.ItemIndex].Value;
            string statValueStr = (PowerUpTargetGearVo.SubStats[e.ItemIndex].Value > 0 ? "+" : "") + _inventoryBridge.GetGearFormattedValue(PowerUpTargetGearVo.SubStats[e.ItemIndex]);
            string statPoweredUpStr = _inventoryBridge.GetGearFormattedValue(PowerUpPreviewGearVo != null ? PowerUpPreviewGearVo.SubStats[e.ItemIndex] : PowerUpTargetGearVo.SubStats[e.ItemIndex]);

            item.StatName = statName;
            item.StatValue = statValue;
            item.StatPoweredUp = statPowered;
            item.StatValueStr = statValueStr;
            item.StatPoweredUpStr = statPoweredUpStr;
        }

        private DisplayObject StatsItemCreateHandler(int itemIndex, params object[] args)
        {
            // Builds a 443 by 74 row for either list, with all three texts at size 40 and texts
            // and arrow moved to a shared baseline.
            PowerUpStatItem item = new PowerUpStatItem(443, 74)
            {
                Name = $"item_{itemIndex}",
                StatNameAsset = { FontSize = 40 },
                StatValueAsset = { FontSize = 40 },
                StatPoweredUpAsset = { FontSize = 40 },
            };
            item.StatNameAsset.Y = 32;
            item.StatValueAsset.Y = 32;
            item.StatPoweredUpAsset.Y = 32;
            item.ArrowAsset.Y = 27;
            return item;
        }
        #endregion

        //Remove
        private void GearSellTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The price comes back as a currency id and an amount; a currency with no localization
            // id is shown as a single space, and the alert passes the answer to
            // GearSellConfirmationHandler.
            KeyValuePair<string, int> cost = _inventoryBridge.GetGearSellPrice(PowerUpTargetGearVo.UniqueID);
            string currencyLocId = CurrencyData.GetCurrencyLocId(cost.Key);
            string currencyName = String.IsNullOrEmpty(currencyLocId) ? " " : LocalizationManager.FromStringID(currencyLocId);

            Root.GetControl<GenericAlert>().Alert(
                LocalizationManager.ParseStringID(
                    "menu.champions_gear_popup_sell_body",
                    new Dictionary<string, object>
                    {
                        {"cost", cost.Value},
                        {"currencyname", currencyName}
                    }),
                LocalizationManager.FromStringID("menu.champions_gear_popup_sell_title"),
                LocalizationManager.FromStringID("menu.common_btn_sell"),
                LocalizationManager.FromStringID("menu.common_cancel"), GearSellConfirmationHandler, true);
        }

        private void GearSellConfirmationHandler(object sender, PopUpAnswer args)
        {
            // Only a confirm answer sells; the GearSell throbber transaction opened here is closed
            // first thing in the callback.
            if (args.Action == PopUpAnswer.PopUpAction.Confirm)
            {
                Root.GetControl<Throbber>().TransactionBegin("GearSell");
                _inventoryBridge.SellGear(PowerUpTargetGearVo.UniqueID, GearSellCallbackHandler);
            }
        }

        private void GearSellCallbackHandler(UserInterfaceRequestResponse obj)
        {
            Root.GetControl<Throbber>().TransactionEnd("GearSell");

            //Fetch up to date inventory data when returning to Inventory
            MenuStack.GetMenuByType<ChampionInventory>().IsDataUpToDate = false;

            // Timeout shows the shared timeout alert, OK clears the display and leaves the menu,
            // and any other status shows the generic error alert while the menu stays open.
            if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
            {
                Root.TimeoutAlert();
            }
            else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.OK)
            {
                // Empties both lists and disables every button before the pop.
                RefreshDisplay();
                // The sold gear is gone, so the menu closes as it does when opened without gear.
                MenuStack.Pop();
            }
            else
            {
                Root.GetControl<GenericAlert>().Alert(
                    "menu.error_transaction_unknown_body",
                    "menu.error_transaction_unknown_title",
                    "menu.common_btn_ok",
                    "menu.common_btn_cancel");
            }
        }
        //Remove - End

        //Power Up - Start
        private void PowerUpTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Suspends notifications and opens the GearPowerUp transaction, which an ending path
            // closes later; counter 0 means exactly one attempt, and the button throbber shows
            // until that ending path clears it.
            Root.GetBridge<NotificationBridge>().SuspendNotifications("GearPowerUp");
            Root.GetControl<Throbber>().TransactionBegin("GearPowerUp");
            gearUpgradeCounter = 0;
            btn_action.ShowThrobber = true;
            startAction();
        }

        private void PowerUpX10TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetBridge<NotificationBridge>().SuspendNotifications("GearPowerUp");
            Root.GetControl<Throbber>().TransactionBegin("GearPowerUp");
            // The stop button is added to the throbber's parent and wired to StopTouchEndHandler;
            // the ending paths remove it again.
            btn_stop = new SimpleButton(Assets.commonButton.btn_large)
            {
                Name = "btn_stop",
                X = 1460,
                Y = 890,
            };
            btn_stop.LabelID = "menu.upgradegear_btn_stop";
            btn_stop.MouseEnabled = btn_stop.MouseChildren = true;
            btn_stop.TouchEnd += StopTouchEndHandler;
            Root.GetControl<Throbber>().Parent.AddChild(btn_stop);
            // Nine retries after the first attempt make ten tries in all; the label starts at 9
            // and counts down each time a fail ending starts another attempt.
            gearUpgradeCounter = 9;
            btn_actionX10.Visible = false;
            tf_triesleft.Visible = true;
            tf_triesleft.Text = LocalizationManager.ParseStringID("menu.upgradegear_x_tries_left",
                    new Dictionary<string, object>
                    {
                        { "numTries", gearUpgradeCounter },                                
                    });
            startAction();
        }

        /// <summary>
        /// Runs one attempt: drop the previous VFX, reset the completion flag, start a fresh VFX on
        /// its begin clip with OnClipEndHandler attached, then send the request. The flag is reset
        /// before the request because the callback sets it and the idle clip waits on it.
        /// </summary>
        private void startAction()
        {
            ReleaseVFX();
            isTransactionCompleted = false;
            
            // Falls back to Root's manager; with no manager no VFX is created, but the request is
            // still sent.
            if (_vfxManager == null)
            {
                _vfxManager = Root?.VfxManager;
            }
            if (_vfxManager != null)
            {
                vfx_instance = _vfxManager.GetInstance("3d/VFX/menus/items/vfx_menus_items_upgrade.bdae");
                vfx_instance.Name = "mc_instance";
                vfx_instance.Loop = false;
                vfx_instance.UniformScale = 100;
                vfx_instance.ScaleX = 1.3f;
                vfx_instance.ScaleY = 1.3f;
                vfx_instance.X = 1443;
                vfx_instance.Y = 597f;
                vfx_instance.AnimatorComponent.CurrentClipName = "begin";
                vfx_instance.AnimatorComponent.EventHandlers += OnClipEndHandler;
                mc_vfxHolder.AddChild(vfx_instance);
                list_vfxInstances.Add(vfx_instance);
            }


            // The callback only records the result on success; what the user sees next is decided
            // in OnClipEndHandler.
            _inventoryBridge.PowerUpGear(PowerUpTargetGearVo.UniqueID, GearPowerUpCallbackHandler);
        }

        /// <summary>
        /// State machine keyed on the current clip name: begin ends into a looping idle with a
        /// looped sound, idle switches to an ending once the request completes, and the endings
        /// either start the next try or close the sequence. Only the begin stage checks that the
        /// event is clipEnd; the others act on any animator event.
        /// </summary>
        private void OnClipEndHandler(object sender, AnimatorEventArgs e)
        {
            if (vfx_instance == null)
            {
                return;
            }

            if (vfx_instance.AnimatorComponent.CurrentClipName == "begin" && e.Name == "clipEnd")
            {
                Root.GetBridge<SoundBridge>().PlayLoopedSFX("sfx_ui_gear-upgrade_loop", false);
                vfx_instance.AnimatorComponent.CurrentClipName = "idle";
                vfx_instance.AnimatorComponent.Loop = true;
                return;
            }

            if (vfx_instance.AnimatorComponent.CurrentClipName == "idle")
            {
                // While the request is still pending, each idle event falls through and the loop
                // keeps playing.
                if (isTransactionCompleted)
                {
                    Root.GetBridge<SoundBridge>().StopLoopedSFX("sfx_ui_gear-upgrade_loop");

                    if (isPowerUpSuccessed)
                    {
                        vfx_instance.AnimatorComponent.CurrentClipName = "end_success";
                        vfx_instance.AnimatorComponent.Loop = false;
                        Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_gear-upgrade_success");
                        //Fetch up to date inventory data when returning to Inventory

                        MenuStack.GetMenuByType<ChampionInventory>().IsDataUpToDate = false;

                        // ID and level are saved before the reload so the new level can be
                        // compared with the old one.
                        int savePreviewUniqueId = PowerUpTargetGearVo.UniqueID;
                        int oldGearLevel = PowerUpTargetGearVo.Level;

                        // The old rating comes from the target before the reload and the new one
                        // from the preview built before this attempt.
                        mc_battleRatingUpgrade.oldBattleRating = PowerUpTargetGearVo.BattleRating;
                        mc_battleRatingUpgrade.currentBattleRating = PowerUpPreviewGearVo.BattleRating;
                        mc_battleRatingUpgrade.ShowAnimation();

                        // RefreshDisplay nulls the preview and empties the lists; the target is
                        // then reloaded by ID and RefreshData builds a new preview and cost for
                        // the next upgrade.
                        RefreshDisplay();
                        PowerUpTargetGearVo = mc_powerUpTarget.GearVO = _inventoryBridge.GetGearFromUniqueID(savePreviewUniqueId);
                        RefreshData();   // Refreshed the Gear to using new values                 

                        int newGearLevel = PowerUpTargetGearVo.Level;

                        mc_powerUpTarget.IsEmptySlot = false;
                        

                        // A level gain, e.g. 4 to 5, puts a glow tween on the card; otherwise only
                        // the list counts are set again, the sub stat count taken from the new
                        // preview.
                        if (newGearLevel > oldGearLevel)
                        {
                            TweenMax.To(mc_powerUpTarget, 25,
                                new
                                {
                                    GlowColor = 270,
                                    GlowAlpha = 0.65f,
                                    GlowStrength = 1,
                                    GlowOverlap = true,
                                });
                        }
                        else
                        {
                            list_mainStats.ItemCount = 1;
                            list_subStats.ItemCount = PowerUpPreviewGearVo.SubStats.Count;
                        }
                    }
                    else
                    {
                        // Lack of materials skips the failed label, but the fail sound and the
                        // end_fail clip still play.
                        if (PowerUpStatus != GearPowerUpStatus.InsufficientMaterials)
                        {
                            // The label starts invisible 50 above its resting Y of 820 and slides
                            // down while fading in; HideFailedlabel, called 1300 later, fades it
                            // out moving down to 870.
                            tf_failed.Alpha = 0;
                            tf_failed.Visible = true;
                            tf_failed.Y = 770;
                            TweenMax.To(tf_failed, 300, new
                            {
                                Delay = 50,
                                Alpha = 1,
                                Y = 820,
                                Owner = this
                            });
                            Tween.DelayedCall(1300f, HideFailedlabel);
                        }
                        Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_gear-upgrade_fail");
                        vfx_instance.AnimatorComponent.CurrentClipName = "end_fail";
                        vfx_instance.AnimatorComponent.Loop = false;
                    }
                }
            }
            else if (vfx_instance.AnimatorComponent.CurrentClipName == "end_fail")
            {
                // Tries left: decrement, update the label and start the next attempt, which also
                // releases this VFX. Example: in a ten-try run the first fail shows 8 and starts
                // try two; after the ninth fail the counter is 0, and the tenth fail ends the
                // sequence.
                if (gearUpgradeCounter > 0)
                {
                    gearUpgradeCounter--;
                    tf_triesleft.Text = LocalizationManager.ParseStringID("menu.upgradegear_x_tries_left",
                        new Dictionary<string, object>
                        {
                        { "numTries", gearUpgradeCounter },
                        });
                    startAction();
                }
                else
                {

                    // Closes the sequence: removes the stop button if there is one, ends the
                    // GearPowerUp transaction, detaches the handler, and restores the buttons and
                    // the notifications suspended by the touch handlers.
                    if (btn_stop != null)
                    {
                        btn_stop.TouchEnd -= StopTouchEndHandler;
                        Root.GetControl<Throbber>().Parent.RemoveChild(btn_stop);
                        btn_stop = null;
                    }
                    
                    Root.GetControl<Throbber>().TransactionEnd("GearPowerUp");

                    vfx_instance.AnimatorComponent.EventHandlers -= OnClipEndHandler;
                    btn_action.ShowThrobber = false;
                    btn_actionX10.Visible = true;
                    tf_triesleft.Visible = false;
                    Root.GetBridge<NotificationBridge>().ResumeNotifications("GearPowerUp");
                }
            }
            else if (vfx_instance.AnimatorComponent.CurrentClipName == "end_success")
            {
                // A success ending closes the sequence whatever the counter says, so a ten-try run
                // stops at its first success.
                if (btn_stop != null)
                {
                    btn_stop.TouchEnd -= StopTouchEndHandler;
                    Root.GetControl<Throbber>().Parent.RemoveChild(btn_stop);
                    btn_stop = null;
                }
                
                Root.GetControl<Throbber>().TransactionEnd("GearPowerUp");

                vfx_instance.AnimatorComponent.EventHandlers -= OnClipEndHandler;
                btn_action.ShowThrobber = false;
                btn_actionX10.Visible = true;
                tf_triesleft.Visible = false;
                Root.GetBridge<NotificationBridge>().ResumeNotifications("GearPowerUp");
            }

        }

        private void HideFailedlabel(object param)
        { 
            // Fades the failed label out while moving it down to 870.
            TweenMax.To(tf_failed, 200, new
            {
                Alpha = 0,
                Y = 870,
                Owner = this
            });
        }
        /// <summary>
        /// With no manager held, it finds the root display on the stage by its global name; if none
        /// is found nothing is released. Each instance is detached from OnClipEndHandler before
        /// release, so events from released instances no longer reach it.
        /// </summary>
        public void ReleaseVFX()
        {
            if (_vfxManager == null)
            {
                RootManager rootManager = (RootManager)(Stage)?.GetChildByName(Global.RootName);
                _vfxManager = rootManager?.VfxManager;
            }
            if (_vfxManager != null)
            {
                foreach (VFX vfx in list_vfxInstances)
                {
                    vfx.AnimatorComponent.EventHandlers -= OnClipEndHandler;
                    _vfxManager.ReleaseInstance(vfx);
                }

                list_vfxInstances.Clear();
                mc_vfxHolder.RemoveAllChildren();
            }
        }

        /// <summary>
        /// On OK it only records the result for the idle branch of OnClipEndHandler; any other
        /// status ends the sequence here without waiting for the animation.
        /// </summary>
        private void GearPowerUpCallbackHandler(GearPowerUpUserInterfaceRequestResponse obj)
        {
            isTransactionCompleted = true;

            // Without Root or Stage the menu is no longer displayed, so it ends what it can
            // through null-conditional calls and returns.
            if (Root == null || Stage == null)
            {
                // Flash did release this component.
                Root?.GetControl<Throbber>().TransactionEnd("GearPowerUp");

                Root?.GetControl<GenericAlert>().Alert(
                    "menu.error_transaction_unknown_body",
                    "menu.error_transaction_unknown_title",
                    "menu.common_btn_ok",
                    "menu.common_btn_cancel");

                vfx_instance.AnimatorComponent.EventHandlers -= OnClipEndHandler;
                btn_action.ShowThrobber = false;
                btn_actionX10.Visible = true;
                tf_triesleft.Visible = false;
                Root?.GetBridge<NotificationBridge>().ResumeNotifications("GearPowerUp");
                return;
            }

            // Stored for every response so the fail branch of OnClipEndHandler can read it.
            PowerUpStatus = obj.SubStatus;

            if (obj.Status == UserInterfaceRequestResponse.RequestStatus.OK)
            {
                // Notifications stay suspended on this path; an ending clip resumes them when it
                // closes the sequence.
                IncreasedSubStats = obj.SubStats;
                isPowerUpSuccessed = obj.PowerUpSuccessed;
                return;
            }
            else
            {
                // Failure path does the same teardown as an ending clip and also releases the VFX
                // and stops the looped sound, since no ending clip will run.
                if (btn_stop != null)
                {
                    btn_stop.TouchEnd -= StopTouchEndHandler;
                    Root.GetControl<Throbber>().Parent.RemoveChild(btn_stop);
                    btn_stop = null;
                }
                
                Root.GetControl<Throbber>().TransactionEnd("GearPowerUp");

                vfx_instance.AnimatorComponent.EventHandlers -= OnClipEndHandler;
                ReleaseVFX();
                Root.GetBridge<SoundBridge>().StopLoopedSFX("sfx_ui_gear-upgrade_loop");
                btn_action.ShowThrobber = false;
                btn_actionX10.Visible = true;
                tf_triesleft.Visible = false;
                // Timeout, lack of materials and other errors each get their own message; lack of
                // materials shows the currency popup with the last computed actionCost.
                if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
                {
                    Root.TimeoutAlert();
                }
                else if (obj.SubStatus == GearPowerUpStatus.InsufficientMaterials)
                {
                    ShowNotEnoughCurrencyPopUp("Soft", actionCost);
                }
                else
                {
                    Root.GetControl<GenericAlert>().Alert(
                        "menu.error_transaction_unknown_body",
                        "menu.error_transaction_unknown_title",
                        "menu.common_btn_ok",
                        "menu.common_btn_cancel");
                }
            }
            // Reached only on the failure path, since the OK branch returns above.
            Root.GetBridge<NotificationBridge>().ResumeNotifications("GearPowerUp");
        }


        /// <summary>
        /// Shows the popup only when the currency is not RealMoney and the player cannot cover the
        /// cost; the popup is built for Soft and added to Root's popup layer.
        /// </summary>
        private void ShowNotEnoughCurrencyPopUp(string currencyId, int cost)
        {
            var playerProfileBridge = Root.GetBridge<PlayerProfileBridge>();
            NotEnoughCurrencyPopUp popUp = null;

            if (currencyId != "RealMoney" && !playerProfileBridge.HasEnoughCurrency(currencyId, cost))
            {
                popUp = new NotEnoughCurrencyPopUp("Soft", MenuStack, cost, Root);
                popUp.Name = "mc_popUp";
                Root.LayerPopUps.AddChild(popUp);
                popUp.Show();
            }
        }

        /// <summary>
        /// Both upgrade buttons share one state: when off they fade to half alpha and the cost row
        /// hides; the sell button fades to 0.4 when off, and with no cost given the cost text shows
        /// a formatted 0.
        /// </summary>
        private void RefreshBtnDisplay(bool isActionBtnOn, bool isSellBtnOn, int actionCost = 0)
        {
            btn_action.MouseEnabled = btn_actionX10.MouseEnabled = isActionBtnOn;
            btn_action.MouseChildren = btn_actionX10.MouseChildren = isActionBtnOn;
            btn_action.Alpha = btn_actionX10.Alpha = isActionBtnOn ? 1f : 0.5f;
            mc_costHolder.Visible = isActionBtnOn;
            tf_cost.Text = TextUtilities.FormatNumber(actionCost, 4, 2, 1);

            btn_sell.Alpha = isSellBtnOn ? 1f : 0.4f;
            btn_sell.MouseChildren = isSellBtnOn;
            btn_sell.MouseEnabled = isSellBtnOn;
        }

        #region Content Update
        /// <summary>
        /// Resets to a no-selection state: material ids and preview cleared, both lists emptied,
        /// tip text switched and every button disabled; RefreshData has to follow for a gear to
        /// show again.
        /// </summary>
        private void RefreshDisplay()
        {
            PowerUpMaterialIds?.Clear();

            PowerUpPreviewGearVo = null;

            list_mainStats.ItemCount = 0;
            list_subStats.ItemCount = 0;
            tf_explanation.StringID = "menu.upgradegear_tip_no_selection";

            RefreshBtnDisplay(false, false);
        }

        /// <summary>
        /// Binds the target: asks the bridge for a preview and whether it gains a level, shows one
        /// main stat row and as many sub stat rows as the preview level allows when it levels up,
        /// else the target's own count.
        /// </summary>
        private void RefreshData()
        {
            bool previewCanLevelUp;
            bool isPowerUpValid;
            PowerUpPreviewGearVo = _inventoryBridge.PreviewPowerUpGear(PowerUpTargetGearVo.UniqueID, out previewCanLevelUp, out isPowerUpValid);
            mc_powerUpTarget.GearVO = PowerUpTargetGearVo;

            list_mainStats.ItemCount = 1;
            if (previewCanLevelUp)
            {
                list_subStats.ItemCount = _inventoryBridge.GetNumSubStatsByLevel(PowerUpPreviewGearVo.Level);
            }
            else
            {
                list_subStats.ItemCount = PowerUpTargetGearVo.SubStats.Count;
            }

            // Cost depends on the target's star and display level.
            actionCost = _inventoryBridge.GetgearPowerUpCost(PowerUpTargetGearVo.Star, PowerUpTargetGearVo.DisplayLevel);
            // Upgrade is enabled while the level is below MaxLevel, and sell while the gear is not
            // equipped.
            RefreshBtnDisplay(PowerUpTargetGearVo.MaxLevel > PowerUpTargetGearVo.Level, !PowerUpTargetGearVo.Equipped, actionCost);
        }
        #endregion
    }
}
