/*
 * Draws one row of the champion location list: a conquest title or hint, a level name, one of four
 * status tabs and one portrait per daily quest. Assigning Location redraws the row through
 * Refresh, which relies on Init having created the text fields, the tabs and the portrait pool.
 * Portraits are pooled. Refresh hides every pooled portrait, then GetFreePortrait returns the
 * first hidden one or builds and adds a new one. A row reused by the list therefore shows only as
 * many portraits as its current location has quests.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Util;
using System.Collections.Generic;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;

namespace UserInterface.Menus.Inventory.Controls
{
    public class ChampionLocationItem : Control
    {
        /// <summary>
        /// Backing field for Location; while it is null, Refresh does nothing.
        /// </summary>
        private ChampionLocationData _location;
        private TextBase tf_conquestName;
        private TextBase tf_levelName;
        private NineSliceBase bkg;
        private GenericToggleButton btn_locked;
        private GenericToggleButton btn_unlocked;
        private GenericToggleButton btn_completed;
        private GenericToggleButton btn_newQuest;
        /// <summary>
        /// Pool of portraits kept as children of this row. It grows when a location has more quests
        /// than any earlier one and is never trimmed; unused entries are hidden instead.
        /// </summary>
        private List<ChampionPortraitItem> portraits;

        public ChampionLocationData Location
        {
            get { return _location; }
            set
            {
                // Every assignment redraws, even when the same object is set again, so changed
                // data inside that object is shown.
                _location = value;
                Refresh();
            }
        }

        protected override void Init()
        {
            base.Init();

            bkg = new NineSliceBase(menuCommon.bkg_stroke_rectangle, 400, 445, 2);
            bkg.Name = "bkg";
            this.AddChild(bkg);

            // The four status tabs share one look and are disabled, so they act only as labels;
            // Refresh shows exactly one of them when levelCompleted is -1 to 2.
            btn_locked = new GenericToggleButton(button_02.tab, 12, 20);
            btn_locked.GenericLoc = GenericLocStrings.LOCKED;
            btn_locked.Label.Width = 180;
            btn_locked.Name = "btn_locked";
            btn_locked.PushedLabelOffsetY = 2;
            btn_locked.ButtonEnabled = false;
            this.AddChild(btn_locked);

            btn_unlocked = new GenericToggleButton(button_02.tab, 12, 20);
            btn_unlocked.GenericLoc = GenericLocStrings.UNLOCKED;
            btn_unlocked.Label.Width = 180;
            btn_unlocked.Name = "btn_unlocked";
            btn_unlocked.PushedLabelOffsetY = 2;
            btn_unlocked.ButtonEnabled = false;
            this.AddChild(btn_unlocked);

            btn_completed = new GenericToggleButton(button_02.tab, 12, 20);
            btn_completed.GenericLoc = GenericLocStrings.COMPLETED;
            btn_completed.Label.Width = 180;
            btn_completed.Name = "btn_completed";
            btn_completed.PushedLabelOffsetY = 2;
            btn_completed.ButtonEnabled = false;
            this.AddChild(btn_completed);

            btn_newQuest = new GenericToggleButton(button_02.tab, 12, 20);
            btn_newQuest.GenericLoc = GenericLocStrings.NEW;
            btn_newQuest.Label.Width = 180;
            btn_newQuest.Name = "btn_newQuest";
            btn_newQuest.PushedLabelOffsetY = 2;
            btn_newQuest.ButtonEnabled = false;
            this.AddChild(btn_newQuest);

            tf_conquestName = new TextBase();
            tf_conquestName.Name = "tf_conquestName";
            tf_conquestName.Width = 900;
            tf_conquestName.Y = 30;
            tf_conquestName.X = 20;
            tf_conquestName.FontName = "BebasNeue";
            tf_conquestName.Multiline = true;
            tf_conquestName.FontSize = 32;
            tf_conquestName.TextColor = 0xEABE76;
            this.AddChild(tf_conquestName);

            tf_levelName = new TextBase();
            tf_levelName.Name = "tf_levelName";
            tf_levelName.Width = 900;
            tf_levelName.Y = 85;
            tf_levelName.X = 20;
            tf_levelName.FontName = "BebasNeue";
            tf_levelName.Multiline = true;
            tf_levelName.FontSize = 28;
            tf_levelName.TextColor = 0x97C8D4;
            this.AddChild(tf_levelName);

            // The null check keeps an existing pool, and the portraits in it, if Init runs again.
            if (portraits == null)
                portraits = new List<ChampionPortraitItem>();
        }

        public void Refresh()
        {
            if (_location != null)
            {
                // When the conquest is not available, the field shows the hint string in place of
                // the name.
                if (_location.IsConquestAvailable)
                {
                    tf_conquestName.StringID = _location.ConquestNameStrId;
                }
                else
                {
                    tf_conquestName.StringID = _location.ConquestHintStrId;
                }

                tf_levelName.StringID = _location.levelNameEnStrId;

                // -1 shows the locked tab, 0 the unlocked tab, 1 the completed tab and 2 the new
                // tab; each branch hides the other three.
                if (_location.levelCompleted == -1)
                {
                    btn_locked.Visible = true;
                    btn_unlocked.Visible = btn_completed.Visible = btn_newQuest.Visible = false;
                }
                else if (_location.levelCompleted == 0)
                {
                    btn_unlocked.Visible = true;
                    btn_locked.Visible = btn_completed.Visible = btn_newQuest.Visible = false;
                }
                else if (_location.levelCompleted == 1)
                {
                    btn_completed.Visible = true;
                    btn_locked.Visible = btn_unlocked.Visible = btn_newQuest.Visible = false;
                }
                else if (_location.levelCompleted == 2)
                {
                    btn_newQuest.Visible = true;
                    btn_locked.Visible = btn_unlocked.Visible = btn_completed.Visible = false;
                }

                int count = 0;
                // Hiding every pooled portrait first marks them all free for GetFreePortrait.
                for (int j = 0; j < portraits.Count; j++)
                    portraits[j].Visible = false;
                for (int i = 0; i < _location.dailyQuests.Length; i++)
                {
                    // All pooled portraits were hidden above, so they are taken again in pool
                    // order before any new one is drawn.
                    var championPortrait = (ChampionPortraitItem)GetFreePortrait();

                    // Slots 0 to 3 form a top row at Y 333, starting at X 720 and stepping 102;
                    // slots 4 and 5 form a second row at Y 435. For example, i = 2 gives X 720 + 2
                    // × 102 = 924.
                    switch (i)
                    {
                        case 0:
                            championPortrait.X = 720;
                            championPortrait.Y = 333;
                            break;
                        case 1:
                            championPortrait.X = 822;
                            championPortrait.Y = 333;
                            break;
                        case 2:
                            championPortrait.X = 924;
                            championPortrait.Y = 333;
                            break;
                        case 3:
                            championPortrait.X = 1026;
                            championPortrait.Y = 333;
                            break;
                        case 4:
                            championPortrait.X = 823;
                            championPortrait.Y = 435;
                            break;
                        case 5:
                            championPortrait.X = 924;
                            championPortrait.Y = 435;
                            break;
                        default:
                            break;
                    }

                    // isCompleted covers both completed states, while isUnlocked comes from the
                    // quest's isAvailable flag rather than from its state; levelId is the
                    // location's own and is shared by all its quests.
                    championPortrait.RitualPortraitVO = new RitualPortraitVO { isCompleted = _location.dailyQuests[i].state == DailyQuestState.COMPLETED || _location.dailyQuests[i].state == DailyQuestState.COMPLETED_UPDATEABLE, isUnlocked = _location.dailyQuests[i].isAvailable, levelDifficulty = _location.dailyQuests[i].levelDifficulty, levelId = _location.levelId, levelStyle = _location.dailyQuests[i].style, questId = _location.dailyQuests[i].questId, questNameStrId = _location.dailyQuests[i].offerNameStrId, questDescStrId = _location.dailyQuests[i].offerDescStrId };

                    // The overlay is off for locked quests and on for the available and completed
                    // states.
                    if (_location.dailyQuests[i].state == DailyQuestState.LOCKED)
                    {
                        championPortrait.ToggleOverlayEnabled = false;                        
                    }
                    else if (_location.dailyQuests[i].state == DailyQuestState.AVAILABLE || _location.dailyQuests[i].state == DailyQuestState.AVAILABLE_UPDATEABLE)
                    {
                        championPortrait.ToggleOverlayEnabled = true;
                    }
                    else if (_location.dailyQuests[i].state == DailyQuestState.COMPLETED || _location.dailyQuests[i].state == DailyQuestState.COMPLETED_UPDATEABLE)
                    {
                        championPortrait.ToggleOverlayEnabled = true;
                    }

                    // The portrait becomes visible only here, so the next GetFreePortrait call
                    // skips it and returns the next hidden one.
                    count++;
                    championPortrait.Visible = true;
                }

                // After the loop, count equals dailyQuests.Length, and every pool entry from that
                // index on is hidden. For example, with a pool of 5 and 3 quests, entries 3 and 4
                // are hidden.
                while (count < portraits.Count)
                {
                    portraits[count].Visible = false;
                    ++count;
                }
            }
        }

        /// <summary>
        /// Returns the first hidden portrait in pool order. If none is hidden, it takes a new
        /// ChampionPortraitItem from Root and adds it to the pool and to this row's children. For
        /// example, with 2 pooled portraits and 3 quests, the third call creates one and the pool
        /// becomes 3.
        /// </summary>
        private Control GetFreePortrait()
        {
            Control control = null;
            ChampionPortraitItem item;
            for (var i = 0; i < portraits.Count; ++i)
            {
                item = (ChampionPortraitItem)portraits[i];
                if (!item.Visible)
                {
                    control = item;
                    break;
                }
            }
            if (control == null)
            {
                Control newPortrait = this.Root.GetControl<ChampionPortraitItem>();
                portraits.Add((ChampionPortraitItem)newPortrait);
                this.AddChild(newPortrait);
                control = newPortrait;
            }
            return control;
        }
    }
}
