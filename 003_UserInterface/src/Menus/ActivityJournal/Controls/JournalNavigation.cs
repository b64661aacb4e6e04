/*
 * Builds the activity journal's bottom navigation: a frame bitmap and a horizontal scrollable list
 * of tab buttons, one per JournalTab name. Init must run before RegisterEventListeners, since it
 * creates list_tabs and fetches the quest bridge that RegisterEventListeners subscribes to.
 * Binding, select and deselect events keep each button's label and highlight in step with the
 * list's selected index, and tapping a tab pushes that tab's menu onto the root menu stack. Show
 * and quest RefreshTabs events both call RefreshTabs, which creates the items on first use and
 * updates the red dots on the Dailies and Achievements tabs.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using System;
using UserInterface.Assets;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.Challenge;

namespace UserInterface.Menus.ActivityJournal.Controls
{
    public class JournalNavigation : ContainerBase
    {
        /// <summary>
        /// List index and enum value are cast directly to each other, so the tab order in the list
        /// must equal the JournalTab declaration order; setting Achievements selects the index
        /// whose integer value Achievements has.
        /// </summary>
        public JournalTab CurrentTab
        {
            get
            {
                return (JournalTab)list_tabs.SelectedIndex;
            }
            set
            {
                list_tabs.SelectedIndex = (int)value;
            }
        }

        private QuestBridge _questBridge;

        private ScrollableListBase list_tabs;

        [FastAccess]
        public JournalNavigation()
        {
        }

        protected override void Init()
        {
            base.Init();

            Sprite about_mc_bottom = new BitmapBase(commonMisc.bottom_frame);
            about_mc_bottom.Name = "mc_bottom";
            about_mc_bottom.MouseChildren = false;
            about_mc_bottom.MouseEnabled = false;
            // The frame is placed 108 units above Global.Master.Bottom.
            about_mc_bottom.Y = (float)(Global.Master.Bottom - 108);

            AddChild(about_mc_bottom);

            // The same 2048 by 144 rectangle is passed as both size arguments of the list.
            Rectangle tabsSize = new Rectangle(0f, 0f, 2048f, 144f);

            list_tabs = new ScrollableListBase(ListStrategies.Horizontal, typeof(CommonTabButton), tabsSize, tabsSize, 1f, 1, 0f, 0f, false, 0.1f, 0.1f, 0.75f, 20f);
            list_tabs.Name = "list_tabs";
            list_tabs.Y = 1018;
            list_tabs.SfxItemTap = "sfx_ui_tabs";
            AddChild(list_tabs);

            _questBridge = Root.GetBridge<QuestBridge>();

            TutorialBridge tutorialBridge = Root.GetBridge<TutorialBridge>();
            // The list is registered under "challenge_list_tabs", the same key that Destroy
            // unregisters.
            tutorialBridge.RegisterTarget("challenge_list_tabs", list_tabs);
        }

        protected override void Destroy()
        {
            TutorialBridge tutorialBridge = Root.GetBridge<TutorialBridge>();
            tutorialBridge.UnregisterTarget("challenge_list_tabs");
            // UnregisterEventListeners checks for a null bridge, so it still works if it runs
            // after this line.
            _questBridge = null;
            base.Destroy();
        }

        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();

            list_tabs.ItemData += TabsItemDataHandler;
            list_tabs.ItemSelect += TabsItemSelectHandler;
            list_tabs.ItemDeselect += TabsItemDeselectHandler;
            list_tabs.ItemTap += TabsItemTapHandler;

            // This handler is removed in UnregisterEventListeners, so the bridge does not keep a
            // reference to this control after it stops listening.
            _questBridge.OnQuestEvent += OnQuestEvent;
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();

            list_tabs.ItemData -= TabsItemDataHandler;
            list_tabs.ItemSelect -= TabsItemSelectHandler;
            list_tabs.ItemDeselect -= TabsItemDeselectHandler;
            list_tabs.ItemTap -= TabsItemTapHandler;

            if (_questBridge != null)
            {
                _questBridge.OnQuestEvent -= OnQuestEvent;
            }
        }

        public override void Show()
        {
            base.Show();

            RefreshTabs();
        }

        private void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            CommonTabButton item = e.DisplayItem as CommonTabButton;
            if (item == null)
            {
                // this should never happen
                return;
            }

            // This clears the button's own touch-end sound; Init gave the list the "sfx_ui_tabs"
            // tap sound.
            item.SfxTouchEnd = null;

            // The highlight is recomputed from the list's SelectedIndex each time an item is
            // bound, not kept on the button.
            item.IsSelected = (list_tabs.SelectedIndex == e.ItemIndex);

            // The bridge is fetched again from Root here instead of reading _questBridge.
            QuestBridge bridge = Root.GetBridge<QuestBridge>();
            // The item index is cast to JournalTab to look up the title string id for that tab.
            item.LabelID = bridge.GetCategoryTitleStrId((JournalTab)e.ItemIndex);
        }

        private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            CommonTabButton item = e.DisplayItem as CommonTabButton;
            if (item == null)
            {
                // this should never happen
                return;
            }

            item.IsSelected = true;
        }

        private void TabsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            CommonTabButton item = e.DisplayItem as CommonTabButton;
            if (item != null)
            {
                item.IsSelected = false;
            }
        }

        private void TabsItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            // An index that matches none of these four cases pushes nothing.
            switch ((JournalTab)e.ItemIndex)
            {
                case JournalTab.Missions:
                    Root.MenuStack.Push(typeof(UserInterface.Menus.Challenge.Challenge));
                    break;

                case JournalTab.Dailies:
                    Root.MenuStack.Push(typeof(DailyQuests));
                    break;

                case JournalTab.Achievements:
                    Root.MenuStack.Push(typeof(Achievements));
                    break;

                case JournalTab.Guide:
                    Root.MenuStack.Push(typeof(JournalGuide));
                    break;
            }
        }

        private void OnQuestEvent(object sender, QuestEventArgs args)
        {
            QuestEventType eventType = args.Type;
            switch (eventType)
            {
                // Only RefreshTabs events are handled; every other quest event type is ignored.
                case QuestEventType.RefreshTabs:
                    RefreshTabs();
                    break;
            }
        }

        // check unclaimed quest state to show red dot for Dailies/Achievements
        private void RefreshTabs()
        {
            // The items are created only while the list is empty, so later calls keep the existing
            // count; with N names in JournalTab the list gets N tabs.
            if (list_tabs.ItemCount == 0)
            {
                list_tabs.ItemCount = Enum.GetNames(typeof(JournalTab)).Length;
            }

            // Without a Root, the red dots are not touched, but the item count above is still set.
            if (Root != null)
            {
                var items = list_tabs.GetAllDisplayItems();
                foreach (CommonTabButton item in items)
                {
                    switch ((JournalTab)list_tabs.GetItemIndex(item))
                    {
                        case JournalTab.Dailies:
                            // Until the bridge is initialised, the Dailies red dot keeps its
                            // previous value.
                            if (_questBridge.IsInit == false)
                            {
                                break;
                            }
                            // The red dot shows when CheckUnclaimedQuest returns true for the
                            // Daily category, passed as its int value.
                            item.ShowRedDot = _questBridge.CheckUnclaimedQuest((int)QuestCategory.Daily);
                            break;
                        case JournalTab.Achievements:
                            // This has the same effect as the Dailies case, written as a positive
                            // check.
                            if (_questBridge.IsInit)
                            {
                                item.ShowRedDot = _questBridge.CheckUnclaimedQuest((int)QuestCategory.Achievement);
                            }
                            break;
                    }
                }
            }
        }
    }
}
