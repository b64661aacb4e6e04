/*
 * Builds a settings menu with three background panels, two faded vertical dividers, a bottom frame
 * and a horizontal tab strip, where selecting a tab shows one content sprite and hides the
 * previous one. Init only creates the display tree. OnPush fetches the settings bridge and value
 * object and initializes the tab contents. OnFocusIn later refreshes data and selects the starting
 * tab, once per stale-data cycle. The order of tabList must match the strip's item indices, with
 * the graphics tab present only on Android. Destroy writes the value object back through the
 * bridge.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Game;
using UserInterface.Assets;
using UserInterface.Bridges.Setting;
using UserInterface.Bridges.Setting.VO;
using UserInterface.Components;
using static UserInterface.Config.Global;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Menus.Setting.Controls;

namespace UserInterface.Menus.Setting
{
    public class Setting : MenuBase
    {
        #region Attributes

        /// <summary>
        /// Assigned in OnPush and used by Destroy to save _settingVo, so Destroy depends on OnPush
        /// having run first.
        /// </summary>
        private SettingBridge _settingBridge;
        private SettingVO _settingVo;
        /// <summary>
        /// Tab selected on first focus. It is taken from the push parameter when one is given and
        /// otherwise keeps its value, which is 0 (general) for a new instance.
        /// </summary>
        private int _reservedTabIndex;

        #region Background

        private BitmapBase mc_gameBg;
        private BitmapBase mc_languageBg;
        private BitmapBase mc_legalBg;

        #endregion

        #region Separator

        private NineSliceBase mc_separator1;
        private NineSliceBase mc_separator2;

        #endregion

        #region TabList

        private ScrollableListBase list_tabs;

        #endregion

        #region Tabs

        private SettingTabGeneral settingTabGeneral;
        private SettingTabLanguage settingTabLanguage;
        private SettingTabAbout settingTabAbout;
        private SettingTabGraphicsAndroid settingTabGraphicAndroid;

        /// <summary>
        /// Content sprites in tab-index order: 0 general, 1 language, 2 about, 3 Android graphics.
        /// The labels in TabsItemDataHandler and the lookups in TabsItemSelectHandler rely on this
        /// order.
        /// </summary>
        private List<Sprite> tabList;
        /// <summary>
        /// Index into tabList of the visible content. It starts at 0, which matches Init leaving
        /// only the general tab visible.
        /// </summary>
        private int currentTab;

        #endregion

        #endregion

        #region Setting con/destructors

        public Setting()
        {
            Name = "menu_setting";
            TitleStrId = "menu.settings_title";
            Mockup = "dh6_settings_01.png";
        }

        #endregion

        #region MenuBase implementation

        protected override void Init()
        {
            base.Init();

            #region Background

            // The three panels share one bitmap and sit on one row at X 43, 701 and 1351. The
            // dividers at X 703 and 1353 line up with the left edges of the second and third
            // panels.
            mc_gameBg = new BitmapBase(menuSettings.settings_bg);
            mc_gameBg.Name = "mc_gameBg";
            mc_gameBg.MouseChildren = false;
            mc_gameBg.MouseEnabled = false;

            mc_gameBg.X = 43.0f;
            mc_gameBg.Y = 224.0f;

            AddChild(mc_gameBg);

            mc_languageBg = new BitmapBase(menuSettings.settings_bg);
            mc_languageBg.Name = "mc_languageBg";
            mc_languageBg.MouseChildren = false;
            mc_languageBg.MouseEnabled = false;

            mc_languageBg.X = 701.0f;
            mc_languageBg.Y = 224.0f;

            AddChild(mc_languageBg);

            mc_legalBg = new BitmapBase(menuSettings.settings_bg);
            mc_legalBg.Name = "mc_legalBg";
            mc_legalBg.MouseChildren = false;
            mc_legalBg.MouseEnabled = false;

            mc_legalBg.X = 1351.0f;
            mc_legalBg.Y = 224.0f;

            AddChild(mc_legalBg);

            #endregion

            #region Separator

            mc_separator1 = new NineSliceBase(Assets.menuMissions.mission_separator);
            mc_separator1.Name = "mc_separator1";
            // The 90 degree rotation turns the 780 resized width into a vertical line.
            mc_separator1.RotationZ = 90.0f;
            mc_separator1.X = 703.0f;
            mc_separator1.Y = 275.0f;
            mc_separator1.ResizedWidth = 780.0f;
            mc_separator1.Alpha = 0.3f;

            AddChild(mc_separator1);

            mc_separator2 = new NineSliceBase(Assets.menuMissions.mission_separator);
            mc_separator2.Name = "mc_separator2";
            mc_separator2.RotationZ = 90.0f;
            mc_separator2.X = 1353.0f;
            mc_separator2.Y = 275.0f;
            mc_separator2.ResizedWidth = 780.0f;
            mc_separator2.Alpha = 0.3f;

            AddChild(mc_separator2);

            #endregion

            #region Tabs

            settingTabGeneral = new SettingTabGeneral();
            settingTabGeneral.Name = "settingTabGeneral";
            // Only the general tab receives Root here. The other tabs get their dependencies
            // through their own Init calls in OnPush.
            settingTabGeneral.Root = Root;

            AddChild(settingTabGeneral);

            settingTabLanguage = new SettingTabLanguage();
            settingTabLanguage.Name = "settingTabLanguage";
            settingTabLanguage.Visible = false;

            AddChild(settingTabLanguage);

            settingTabAbout = new SettingTabAbout();
            settingTabAbout.Name = "settingTabAbout";
            settingTabAbout.Visible = false;

            AddChild(settingTabAbout);

            // The graphics tab field stays null on other platforms, so every place that touches it
            // repeats this platform check.
            if (PlatformId.ANDROID == GameApplication.Instance.PlatformId)
            {
                settingTabGraphicAndroid = new SettingTabGraphicsAndroid();
                settingTabGraphicAndroid.Name = "settingTabGraphicAndroid";
                settingTabGraphicAndroid.Visible = false;

                AddChild(settingTabGraphicAndroid);
            }

            tabList = new List<Sprite>();
            tabList.Add(settingTabGeneral);
            tabList.Add(settingTabLanguage);
            tabList.Add(settingTabAbout);
            if (PlatformId.ANDROID == GameApplication.Instance.PlatformId)
            {
                tabList.Add(settingTabGraphicAndroid);
            }
            #endregion

            BitmapBase mc_bottom = new BitmapBase(commonMisc.bottom_frame);
            mc_bottom.Name = "mc_bottom";
            mc_bottom.MouseChildren = false;
            mc_bottom.MouseEnabled = false;
            // Placed 108 above Master.Bottom, so it follows the bottom edge instead of using a
            // fixed Y.
            mc_bottom.Y = Master.Bottom - 108.0f;

            AddChild(mc_bottom);

            // The strip is 1952 wide and 144 tall and sits at Y 1018. Its buttons are built
            // through TabBtnCreateHandler, which adds a badge to each one.
            Rectangle listRect = new Rectangle(0.0f, 0.0f, 1952.0f, 144.0f);
            list_tabs = new ScrollableListBase(
                ListStrategies.Horizontal,
                typeof(CommonTabButton), listRect, listRect, 1.0f, 1);
            list_tabs.Name = "list_tabs";
            list_tabs.CreateItemFunction = TabBtnCreateHandler;
            list_tabs.Y = 1018.0f;
            list_tabs.AddMask();

            list_tabs.SfxItemTap = "sfx_ui_tabs";
            AddChild(list_tabs);
        }

        protected override void Destroy()
        {
            base.Destroy();

            // Persists the value object obtained in OnPush, after the base teardown.
            _settingBridge.Save(_settingVo);
        }

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            Stage.World.Localization.LanguageChanged += LanguageChangedHandler;

            // Register lower focused menus
            settingTabGeneral.RegisterFocusedListeners();
            settingTabAbout.RegisterFocusedListeners();
            settingTabLanguage.RegisterFocusedListeners();
            if (PlatformId.ANDROID == GameApplication.Instance.PlatformId)
            {
                settingTabGraphicAndroid.RegisterFocusedListeners();
            }

            // The list handlers are subscribed after the tab contents, matching the order used in
            // UnregisterFocusedListeners.
            list_tabs.ItemData += TabsItemDataHandler;
            list_tabs.ItemSelect += TabsItemSelectHandler;
            list_tabs.ItemDeselect += TabsItemDeselectionHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            Stage.World.Localization.LanguageChanged -= LanguageChangedHandler;

            // Unregister lower focused menus
            settingTabGeneral.UnregisterFocusedListeners();
            settingTabAbout.UnregisterFocusedListeners();
            settingTabLanguage.UnregisterFocusedListeners();
            if (PlatformId.ANDROID == GameApplication.Instance.PlatformId)
            {
                settingTabGraphicAndroid.UnregisterFocusedListeners();
            }

            list_tabs.ItemData -= TabsItemDataHandler;
            list_tabs.ItemSelect -= TabsItemSelectHandler;
            list_tabs.ItemDeselect -= TabsItemDeselectionHandler;
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);

            // The bridge is fetched on every push, before the tab Init calls, because the general
            // tab needs it.
            _settingBridge = Root.GetBridge<SettingBridge>();
            _settingVo = _settingBridge.GetSetting();

            settingTabGeneral.Init(Root, _settingBridge);
            settingTabAbout.Init(MenuStack, Root);
            settingTabLanguage.Init();

            // The parameter is unboxed as an int, so a push parameter of any other type throws
            // here.
            if (null != e.Param)
            {
                _reservedTabIndex = (int)e.Param;
            }
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            // Refresh, item count and selection run only while the flag is false. Setting the flag
            // first makes later focus-ins skip this block until the flag is false again.
            if (!IsDataUpToDate)
            {
                IsDataUpToDate = true;
                RefreshData();

                if (PlatformId.ANDROID == GameApplication.Instance.PlatformId)
                {
                    // The count matches the length of tabList: 4 with the Android graphics tab, 3
                    // without it.
                    list_tabs.ItemCount = 4;
                }
                else
                {
                    list_tabs.ItemCount = 3;
                }

                // The reserved index must be below the item count, because TabsItemSelectHandler
                // indexes tabList with it.
                list_tabs.SelectedIndex = _reservedTabIndex;
            }
        }

        #endregion

        #region Handlers

        private void StageResizedHandler(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Rebuilds the tab contents' data while focused, so the language tab is initialized again
        /// for the new culture.
        /// </summary>
        private void LanguageChangedHandler(Nullable<Culture> from, Culture to)
        {
            RefreshData();
        }

        /// <summary>
        /// Wraps the default item creation and adds a non-interactive news badge at (302, 12) to
        /// every tab button. TabsItemDataHandler later finds the badge by the name "mc_news".
        /// </summary>
        private DisplayObject TabBtnCreateHandler(int itemIndex, object[] args)
        {
            CommonTabButton btn = list_tabs.DefaultCreateItemFunction(itemIndex, args) as CommonTabButton;

            var mc_news = new NewsIcon(NewsIconType.New);
            mc_news.Name = "mc_news";
            mc_news.X = 302.0f;
            mc_news.Y = 12.0f;
            mc_news.MouseChildren = false;
            mc_news.MouseEnabled = false;

            btn.Content.AddChild(mc_news);

            return btn;
        }

        private void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            CommonTabButton tab = e.DisplayItem as CommonTabButton;
            // The selected look is recomputed from the list's SelectedIndex each time an item's
            // data is bound.
            tab.IsSelected = list_tabs.SelectedIndex == e.ItemIndex;

            if (e.ItemIndex == 0)
            {
                tab.LabelID = "menu.settings_tab_general";
            }
            else if (e.ItemIndex == 1)
            {
                tab.LabelID = "menu.settings_language";
            }
            else if (e.ItemIndex == 2)
            {
                tab.LabelID = "menu.settings_tab_about";
            }
            else if (e.ItemIndex == 3 && PlatformId.ANDROID == GameApplication.Instance.PlatformId)
            {
                tab.LabelID = "android.GRAPHICS";
            }


            var icon = tab.Content.GetChildByName("mc_news") as NewsIcon;
            // Every binding hides the badge, so it is never shown after its data is set.
            icon.Visible = false;
        }

        private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            CommonTabButton tab = e.DisplayItem as CommonTabButton;
            tab.IsSelected = true;

            // Hides the currently shown content before switching. For example, moving from tab 0
            // to tab 2 hides the general tab and shows the about tab.
            tabList[currentTab].Visible = false;

            currentTab = e.ItemIndex;

            tabList[e.ItemIndex].Visible = true;

            // Reports the newly focused tab index to tracking.
            TrackingBridgeRef.FocusTab(e.ItemIndex);
        }

        private void TabsItemDeselectionHandler(object sender, ListViewItemEventArgs e)
        {
            CommonTabButton tab = e.DisplayItem as CommonTabButton;
            tab.IsSelected = false;
        }

        #endregion

        #region Events Handlers

        /// <summary>
        /// Refreshes the general and about tabs and initializes the language tab again. On Android
        /// the graphics tab receives the world's GraphicsSettingsComponent, or null if Stage or
        /// World is null.
        /// </summary>
        private void RefreshData()
        {
            settingTabGeneral.RefreshData();
            settingTabAbout.RefreshData();
            // The language tab has no RefreshData call here; Init is called again instead.
            settingTabLanguage.Init();
            if (PlatformId.ANDROID == GameApplication.Instance.PlatformId)
            {
                settingTabGraphicAndroid.Init(Stage?.World?.GetGlobalComponent<GraphicsSettingsComponent>());
            }
        }

        #endregion      
    }
}
