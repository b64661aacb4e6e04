/*
 * Builds the skills tab of a champion inventory screen: a horizontal list of skill icons, a
 * scrollable column describing the selected skill, and a panel of level-gated skill bonuses.
 * Assigning SkillVO calls RefreshSelectedSkillDisplay, which fills the texts, sizes the bonus
 * panel, places the bonus text and details button, then decides whether the scroll pane may
 * scroll. Bonus rows are filled by the public SkillStatsItemDataHandler, which reads the current
 * SkillVO, so a skill must be assigned before that list asks for row data. Animate replays an
 * entry animation over the current content, and ScrollPaneScrollHandler keeps the scrolled content
 * inside the bounds sprite on every scroll change.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Text;
using System.Collections.Generic;
using UserInterface.Components;
using UserInterface.Utilities;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Managers;
using UserInterface.Assets;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.FreemiumBar.Controls;
using Game;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface.Menus.Inventory.Controls
{
    public class ChampionInventoryTabSkills : ContainerBase
    {
        /// <summary>
        /// Backing field for SkillVO; the texts and lists show this object and are rebuilt whenever
        /// the property is assigned.
        /// </summary>
        private SkillVO        _skillVO;
        private ListBase       list_skills;

        private TextBase       tf_skillName;
        private TextBase       tf_skillLevel;
        private TextBase       tf_skillDescription;
        private TextBase       tf_skillDescription_bonus;

        private Sprite         mc_skillUpsHolder;
        private TextBase       tf_statsLabel;
        private ListBase       list_skillUp;
        private NineSliceBase  skillUpBackground;
        private SimpleButton   btn_advanced;

        private BattleRating   mc_battleRating;
        private BitmapBase     mc_separator;
        private TextBase       tf_skillCooldown;
        private Sprite         mc_descriptionHolder;
        private ScrollPaneBase mc_scrollPane;

        /// <summary>
        /// Every assignment refreshes the display at once, even when the same object is assigned
        /// again; assigning null stores null but leaves the previous skill's texts on screen.
        /// </summary>
        public SkillVO SkillVO
        {
            get { return _skillVO; }
            set
            {
                _skillVO = value;
                RefreshSelectedSkillDisplay();
            }
        }

        /// <summary>
        /// Writes the text field directly; setting it from outside does not move the bonus text or
        /// the details button, which only RefreshSelectedSkillDisplay repositions.
        /// </summary>
        public string SkillDescription
        {
            get { return tf_skillDescription.Text; }
            set { tf_skillDescription.Text = value; }
        }

        public string SkillDescriptionBonus
        {
            get { return tf_skillDescription_bonus.Text; }
            set { tf_skillDescription_bonus.Text = value; }
        }

        public ListBase ListSkills
        {
            get { return list_skills; }
        }

        public ListBase ListSkillUp
        {
            get { return list_skillUp; }
        }

        public SimpleButton AdvancedBtn
        {
            get { return btn_advanced; }
        }

        /// <summary>
        /// Creation order matters: btn_advanced copies tf_skillDescription_bonus's position, so the
        /// bonus text must exist before the button is built.
        /// </summary>
        public ChampionInventoryTabSkills()
        {
            mc_skillUpsHolder = new Sprite();
            mc_skillUpsHolder.Name = "mc_statsHolder";
            mc_skillUpsHolder.X = 840.0f;
            mc_skillUpsHolder.Y = 463.0f;
            base.AddChild(mc_skillUpsHolder);

            // The 366 px height is only a starting value; RefreshSelectedSkillDisplay replaces it
            // with a height based on the number of bonus rows.
            skillUpBackground = new NineSliceBase(menuHeroInventory.skill_descriptionBg, 442.0f, 366.0f, 2);
            skillUpBackground.Name = "skillUpBackground";
            skillUpBackground.X = -7.0f;
            mc_skillUpsHolder.AddChild(skillUpBackground);

            list_skillUp = new ListBase();
            list_skillUp.Name = "list_skillUp";
            list_skillUp.X = 16;
            list_skillUp.Y = 118;
            list_skillUp.CreateItemFunction = StatsCreateItemHandler;
            mc_skillUpsHolder.AddChild(list_skillUp);

            tf_statsLabel = new TextBase();
            tf_statsLabel.Name = "tf_statsLabel";
            tf_statsLabel.X = 0;
            tf_statsLabel.Y = 48;
            tf_statsLabel.Width = 430;
            tf_statsLabel.FontName = "BebasNeue";
            tf_statsLabel.FontSize = 50;
            tf_statsLabel.TextColor = 0x9698f4;
            tf_statsLabel.UseDefaultShadow = false;
            tf_statsLabel.IsUpperCase = true;
            tf_statsLabel.StringID = "menu.champions_skills_skillbonuses";
            mc_skillUpsHolder.AddChild(tf_statsLabel);

            // The mask and bounds sprites below are existing children of the scroll pane found by
            // name; if either is missing the cast yields null and the next line throws.
            mc_scrollPane = new ScrollPaneBase();
            mc_scrollPane.Name = "mc_scrollPane";
            mc_scrollPane.ThrowMultiplier = 0;
            mc_scrollPane.ScrollHorizontally = false;
            mc_scrollPane.X = 200.0f;
            mc_scrollPane.Y = 442.0f;

            Sprite scrollMask = mc_scrollPane.GetChildByName("mc_mask") as Sprite;
            scrollMask.Y -= 35;
            scrollMask.Width = 630;
            scrollMask.Height = 525;
            // Bounds stays Visible with Alpha 0 so it keeps its size while unseen; its height
            // (490) is the viewport height used by every lock and clamp check in this class.
            DisplayObject scrollBounds = mc_scrollPane.GetChildByName("mc_bounds") as Sprite;
            scrollBounds.Width = 630;
            scrollBounds.Y = 0;
            scrollBounds.Height = 490;
            scrollBounds.Alpha = 0f;
            scrollBounds.Visible = true;
            scrollMask.MouseChildren = false;
            scrollMask.MouseEnabled = false;
            mc_scrollPane.AddChild(scrollMask);
            // Every scroll change runs the clamp handler; Dispose unhooks it.
            mc_scrollPane.Change = ScrollPaneScrollHandler;
            base.AddChild(mc_scrollPane);

            mc_descriptionHolder = new Sprite();
            mc_descriptionHolder.Name = "mc_descriptionHolder";
            mc_scrollPane.Content.AddChild(mc_descriptionHolder);

            // A transparent 1x1 sprite at 0,0 anchors the holder's bounds at its origin, so the
            // content's height is measured from the top even when the upper text fields are empty.
            Sprite zp= new Sprite();
            zp.Name = "zeroPoint";
            zp.Graphics.BeginFill(0xFF0000);
            zp.Graphics.DrawRect(0, 0, 1, 1);
            zp.Graphics.EndFill();
            zp.Alpha = 0;
            mc_descriptionHolder.AddChild(zp);

            mc_scrollPane.Content.AddChild(mc_descriptionHolder);
            mc_scrollPane.GetChildByName("mc_mask").Visible = false;

            // Y 481 is a placeholder; RefreshSelectedSkillDisplay places this field below the
            // description text or moves it up to the name's Y when it is empty.
            tf_skillDescription_bonus = new TextBase();
            tf_skillDescription_bonus.Name = "tf_skillDescription_bonus";
            tf_skillDescription_bonus.X = 30;
            tf_skillDescription_bonus.Y = 481;
            tf_skillDescription_bonus.Width = 580;
            tf_skillDescription_bonus.FontName = "Roboto";
            tf_skillDescription_bonus.FontSize = 30;
            tf_skillDescription_bonus.TextColor = 0xeaecf6;
            tf_skillDescription_bonus.Align = TextFormatAlign.Left;
            tf_skillDescription_bonus.VAlign = TextFormatVAlign.Center;
            tf_skillDescription_bonus.AntiSpillType = Ixtarex.Engine.UI.Flash.Text.AntiSpillType.PARAGRAPH;
            tf_skillDescription_bonus.Multiline = true;
            tf_skillDescription_bonus.UseDefaultShadow = false;
            mc_descriptionHolder.AddChild(tf_skillDescription_bonus);

            tf_skillDescription = new TextBase();
            tf_skillDescription.Name = "tf_skillDescription";
            tf_skillDescription.X = 30;
            tf_skillDescription.Y = 156;
            tf_skillDescription.Width = 580;
            tf_skillDescription.FontName = "Roboto";
            tf_skillDescription.FontSize = 30;
            tf_skillDescription.TextColor = 0x8892c8;
            tf_skillDescription.Align = TextFormatAlign.Left;
            tf_skillDescription.VAlign = TextFormatVAlign.Center;
            tf_skillDescription.AntiSpillType = Ixtarex.Engine.UI.Flash.Text.AntiSpillType.PARAGRAPH;
            tf_skillDescription.Multiline = true;
            tf_skillDescription.UseDefaultShadow = false;
            mc_descriptionHolder.AddChild(tf_skillDescription);

            mc_battleRating = new BattleRating();
            mc_battleRating.Name = "mc_battleRating";
            mc_battleRating.X = 205;
            mc_battleRating.Y = 587;

            tf_skillLevel = new TextBase();
            tf_skillLevel.Name = "tf_skillLevel";
            tf_skillLevel.X = 28;
            tf_skillLevel.Y = 123;
            tf_skillLevel.FontName = "BebasNeue";
            tf_skillLevel.FontSize = 50;
            tf_skillLevel.TextColor = 0xe393ef;
            tf_skillLevel.Width = 580;
            tf_skillLevel.Align = TextFormatAlign.Left;
            tf_skillLevel.UseDefaultShadow = false;
            tf_skillLevel.IsUpperCase = true;
            mc_descriptionHolder.AddChild(tf_skillLevel);

            tf_skillCooldown = new TextBase();
            tf_skillCooldown.Name = "tf_skillCooldown";
            tf_skillCooldown.X = 30;
            tf_skillCooldown.Y = 125;
            tf_skillCooldown.FontName = "Roboto";
            tf_skillCooldown.FontSize = 35;
            tf_skillCooldown.TextColor = 0xeaecf6;
            tf_skillCooldown.Width = 560;
            tf_skillCooldown.Align = TextFormatAlign.Center;
            tf_skillCooldown.UseDefaultShadow = false;
            tf_skillCooldown.IsUpperCase = true;
            mc_descriptionHolder.AddChild(tf_skillCooldown);

            tf_skillName = new TextBase();
            tf_skillName.Name = "tf_skillName";
            tf_skillName.X = 28;
            tf_skillName.Y = 56;
            tf_skillName.Width = 580;
            tf_skillName.FontName = "BebasNeue";
            tf_skillName.FontSize = 100;
            tf_skillName.TextColor = 0xeaecf6;
            tf_skillName.Align = TextFormatAlign.Left;
            tf_skillName.VAlign = TextFormatVAlign.BOTTOM;
            tf_skillName.UseDefaultShadow = false;
            tf_skillName.IsUpperCase = true;
            // A glow filter is the name's only effect, since the default shadow is turned off.
            tf_skillName.Filters = new Filter[] {
                new GlowFilter(Color32.FromARGB(0xbb1175a3), 36, 28, 3, false)
            };
            mc_descriptionHolder.AddChild(tf_skillName);

            // Added to the tab itself rather than the scroll content, so the separator stays fixed
            // while the description scrolls.
            mc_separator = new BitmapBase(menuHeroInventory.separator01);
            mc_separator.Name = "mc_separator";
            mc_separator.X = 232;
            mc_separator.Y = 400;
            mc_separator.Width = 1050;
            base.AddChild(mc_separator);

            // Items are spaced 225 px apart before the 0.9 scale, so on screen they sit 202.5 px
            // apart.
            list_skills = new ListBase();
            list_skills.Name = "list_skills";
            list_skills.X = 232;
            list_skills.Y = 184;
            list_skills.ScaleX = list_skills.ScaleY = 0.9f;
            list_skills.CreateItemFunction = SkillListCreateItemHandler;
            list_skills.SfxItemTouchEnd = "sfx_ui_item_select";
            base.AddChild(list_skills);

            // Hidden until a refresh finds a details string for the selected skill; its starting
            // position follows the bonus text.
            btn_advanced = new SimpleButton(commonButton.btn_large);
            btn_advanced.Name = "btn_advanced";
            btn_advanced.ScaleX = btn_advanced.ScaleY = 0.6f;
            btn_advanced.X = tf_skillDescription_bonus.X;
            btn_advanced.Y = tf_skillDescription_bonus.Y + 15;
            btn_advanced.LabelID = "menu.champions_skills_details";
            btn_advanced.Visible = false;
            mc_descriptionHolder.AddChild(btn_advanced);
        }

        /// <summary>
        /// The Change callback is cleared after base disposal so the pane no longer calls back into
        /// this tab.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            mc_scrollPane.Change = null;
        }

        #region Handlers
        /// <summary>
        /// Icons are laid out left to right by index, e.g. index 3 lands at X 675; the per-item
        /// sound is cleared because the list plays its own select sound on touch end.
        /// </summary>
        private DisplayObject SkillListCreateItemHandler(int itemIndex, params object[] args)
        {
            ChampionInventorySkillItem item = new ChampionInventorySkillItem();
            item.Name = "item_" + itemIndex;
            item.X = 225 * itemIndex;
            item.Y = 0;
            item.SfxTouchEnd = null;
            item.Textfield.Visible = false;
            return item;
        }

        /// <summary>
        /// Bonus rows are stacked 50 px apart by index, e.g. row 2 at Y 100.
        /// </summary>
        private DisplayObject StatsCreateItemHandler(int itemIndex, params object[] args)
        {
            TextBase item = new TextBase();
            item.Name = "item_" + itemIndex;
            item.Y = 50 * itemIndex;
            item.Width = 420;
            item.FontName = "Roboto";
            item.FontSize = 35;
            item.TextColor = 0xeaecf6;
            item.Align = TextFormatAlign.Left;
            item.UseDefaultShadow = false;
            return item;
        }

        /// <summary>
        /// Row data comes from SkillVO.SkillUpData at the row's index, so SkillVO and that list
        /// must be non-null and the index below its Count, which RefreshSelectedSkillDisplay uses
        /// as the item count.
        /// </summary>
        public void SkillStatsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            SkillUpData currentData = SkillVO.SkillUpData[e.ItemIndex];
            TextBase item = e.DisplayItem as TextBase;
            // The bonus string gets both flat and percent values as named arguments; the string
            // itself decides which one it shows.
            string value = LocalizationManager.ParseStringID(currentData.StringID, new Dictionary<string, object>() {
                { "BonusValue_flat", currentData.BonusValue_flat },
                { "BonusValue_percent", currentData.BonusValue_percent }
            });
            item.Text = String.Format("<font color='{0}'>{1}</font> {2}", "#e393ef", LocalizationManager.ParseStringID("menu.champions_skills_bonuslevel_abbr", currentData.SkillUpLevel), value);
            // Rows for bonuses not yet reached are dimmed: with Level 3, a row with SkillUpLevel 5
            // gets alpha 0.5 and one with SkillUpLevel 3 gets 1.
            item.Alpha = (currentData.SkillUpLevel > SkillVO.Level) ? 0.5f : 1f;
        }

        /// <summary>
        /// Fills the description column and bonus panel from SkillVO, then resets scrolling; any
        /// block whose source data is null or empty keeps the previous skill's values.
        /// </summary>
        private void RefreshSelectedSkillDisplay()
        {
            if (SkillVO == null)
                return;

            // Leader skills show a fixed title, and the level line shows the skill's own string
            // with an "element" argument; that argument is added only when LeaderElement is
            // non-empty, lowercased into a menu.common_element_ key.
            if (SkillVO.IsLeader)
            {
                tf_skillName.Text = LocalizationManager.FromStringID("leaderskills.leader_name");

                Dictionary<string, object> args = new Dictionary<string, object>();
                if(!String.IsNullOrEmpty(SkillVO.LeaderElement))
                {
                    args.Add("element", LocalizationManager.FromStringID(String.Format("menu.common_element_{0}", SkillVO.LeaderElement.ToLower())));
                }

                tf_skillLevel.Text = LocalizationManager.ParseStringID(SkillVO.LocId, args);
                // Cleared here, but the cooldown check below sets the field again either way.
                tf_skillCooldown.HtmlText = "";
            }
            else
            {
                // The level number is appended straight after the localized word, with no
                // separator added here.
                tf_skillName.StringID = SkillVO.LocId;
                tf_skillLevel.Text = LocalizationManager.FromStringID("menu.common_level_lower") + SkillVO.Level;
            }

            mc_battleRating.BattleRatingAmount = SkillVO.BattleRating;

            // A cooldown line, an inline icon then the value and "s", appears only when
            // DescVariables holds "Skill.Cooldown"; every other case clears it.
            if (SkillVO.DescVariables != null && SkillVO.DescVariables.Count > 0)
            {
                if (SkillVO.DescVariables.ContainsKey("Skill.Cooldown"))
                {
                    tf_skillCooldown.HtmlText = "<img src='Menus/assets/png/menuHeroInventory/cooldownIcon.png'  height='28' width='28'> " + SkillVO.DescVariables["Skill.Cooldown"].ToString() + "s";
                }
                else
                {
                    tf_skillCooldown.HtmlText = "";
                }
            }
            else
            {
                tf_skillCooldown.HtmlText = "";
            }

            // With null SkillUpData the row count, panel height and panel visibility stay as the
            // last skill left them.
            if (SkillVO.SkillUpData != null)
            {
                list_skillUp.ItemCount = SkillVO.SkillUpData.Count;
                // Height is one 55 px slot per row plus the label plus 55 px of padding, e.g. 4
                // rows with a 60 px label give 220 + 60 + 55 = 335.
                skillUpBackground.ResizedHeight = 55 * list_skillUp.ItemCount + tf_statsLabel.Height + 55;
                mc_skillUpsHolder.Visible = list_skillUp.ItemCount > 0;
            }

            // Skipped when there is no description id, leaving the old description, bonus text and
            // button in place.
            if (!String.IsNullOrEmpty(SkillVO.DescriptionLocId))
            {
                if(SkillVO.DescVariables != null && SkillVO.DescVariables.Count > 0)
                {
                    SkillDescription = LocalizationManager.ParseStringID(SkillVO.DescriptionLocId, SkillVO.DescVariables);
                }
                else
                {
                    SkillDescription = LocalizationManager.FromStringID(SkillVO.DescriptionLocId);
                }
                if (LocalizationManager.IsStringValid(SkillVO.DescriptionBonusLocId))
                {
                    SkillDescriptionBonus = LocalizationManager.FromStringID(SkillVO.DescriptionBonusLocId);
                }
                else
                {
                    SkillDescriptionBonus = "";
                }

                // The bonus text goes 30 px below the description's rendered bottom, e.g. Y 166
                // with TextHeight 200 gives 396; an empty bonus is moved up to the name's Y
                // instead.
                float skillDescriptionBonusNewY = (tf_skillDescription.Y + tf_skillDescription.TextHeight) + 30;
                tf_skillDescription_bonus.Y = (tf_skillDescription_bonus.Text == "") ? tf_skillName.Y : skillDescriptionBonusNewY; 

                // The details id comes from renaming "_desc" to "_details" in the description id,
                // and the button shows only when that string exists.
                String buttonTextID = SkillVO.DescriptionLocId.Replace("_desc", "_details");
                btn_advanced.Visible = LocalizationManager.IsStringValid(buttonTextID);
                if (btn_advanced.Visible)
                {
                    // Uses the computed position rather than the bonus field's actual Y, so the
                    // button sits 5 px under where the bonus text would end.
                    btn_advanced.Y = skillDescriptionBonusNewY + tf_skillDescription_bonus.TextHeight + 5;
                }
                else
                {
                    btn_advanced.Y = Math.Max(tf_skillDescription_bonus.Y + tf_skillDescription_bonus.TextHeight, tf_skillDescription.Y + tf_skillDescription.TextHeight) - 50;
                }
            }

            DisplayObject scrollBounds = mc_scrollPane.GetChildByName("mc_bounds") as Sprite;
            // Each refresh returns to the top; scrolling is locked when the content is shorter
            // than the bounds less 35, i.e. below 455 px with the 490 px bounds.
            mc_scrollPane.Content.Y = 0;
            mc_scrollPane.IsLocked = mc_scrollPane.Content.Height < scrollBounds.Height - 35;
        }

        /// <summary>
        /// Opens a detail popup for the current SkillVO on the root popup layer and shows it.
        /// </summary>
        public void AdvancedBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            ChampionInventorySkillDetailPopUp childPopup = new ChampionInventorySkillDetailPopUp(SkillVO);
            childPopup.Name = "mc_popUp";
            Root.LayerPopUps.AddChild(childPopup);
            childPopup.Show();
        }
        #endregion

        /// <summary>
        /// Does nothing without a skill; otherwise each element is made invisible, moved 10 px
        /// below its resting place, and tweened back over 200 with delays rising by 50, from 0 for
        /// the skill list to 350 for the bonus panel.
        /// </summary>
        public void Animate()
        {
            if (SkillVO == null)
                return;

            list_skills.Alpha = mc_separator.Alpha = tf_skillName.Alpha = tf_skillLevel.Alpha = tf_skillDescription.Alpha = tf_skillDescription_bonus.Alpha =
                btn_advanced.Alpha = mc_skillUpsHolder.Alpha = 0;
            list_skills.Y = 194;
            mc_separator.Y = 410;
            // Korean text uses a name position 21 px higher, at rest 35 instead of 56.
            tf_skillName.Y = (LocalizationManager.CurrentLanguage == LanguageInfo.Korean) ? 45 : 66;
            tf_skillLevel.Y = 133;
            tf_skillDescription.Y = 176;
            // An empty bonus starts at 0; otherwise it is pushed down 10 px, and the tween below
            // reads this new Y and subtracts 10, so the line order returns it to where it was.
            tf_skillDescription_bonus.Y = (tf_skillDescription_bonus.Text == "") ? 0 : tf_skillDescription_bonus.Y + 10;
            mc_skillUpsHolder.Y = 473;

            TweenMax.To(list_skills, 200, new { Alpha = 1, Y = 184 }, int.MinValue, null);
            TweenMax.To(mc_separator, 200, new { Alpha = 1, Y = 400, UseDelay = 50 }, int.MinValue, null);
            TweenMax.To(tf_skillName, 200, new { Alpha = 1, Y = (LocalizationManager.CurrentLanguage == LanguageInfo.Korean) ? 35 : 56, UseDelay = 100 }, int.MinValue, null);
            TweenMax.To(tf_skillLevel, 200, new { Alpha = 1, Y = 123, UseDelay = 150 }, int.MinValue, null);
            TweenMax.To(tf_skillDescription, 200, new { Alpha = 1, Y = 166, UseDelay = 200 }, int.MinValue, null);
            TweenMax.To(tf_skillDescription_bonus, 200, new { Alpha = 1, Y = tf_skillDescription_bonus.Y - 10, UseDelay = 250 }, int.MinValue, null);
            TweenMax.To(btn_advanced, 200, new { Alpha = 1, Y = btn_advanced.Y - 10, UseDelay = 300 }, int.MinValue, null);
            TweenMax.To(mc_skillUpsHolder, 200, new { Alpha = 1, Y = 463, UseDelay = 350 }, int.MinValue, null);

            // This lock check compares against the full bounds height, without the 35 px margin
            // used in RefreshSelectedSkillDisplay.
            DisplayObject scrollBounds = mc_scrollPane.GetChildByName("mc_bounds") as Sprite;
            mc_scrollPane.IsLocked = mc_scrollPane.Content.Height < scrollBounds.Height;
        }

        /// <summary>
        /// Runs on each scroll change: short content is locked at the top; otherwise Y is kept
        /// between minus the overflow and 0.
        /// </summary>
        private void ScrollPaneScrollHandler(object aSender)
        {
            DisplayObject scrollBounds = mc_scrollPane.GetChildByName("mc_bounds") as Sprite;

            if (mc_scrollPane.Content.Height < scrollBounds.Height)
            {
                mc_scrollPane.IsLocked = true;
                mc_scrollPane.Content.Y = 0;
                return;
            }
            
            // otherwise fix the limits
            float lowerBounds = mc_scrollPane.Content.Height - scrollBounds.Height;

            if (mc_scrollPane.Content.Y > 0)
            {
                mc_scrollPane.Content.Y = 0;
                return;
            }

            if (mc_scrollPane.Content.Y < -lowerBounds)
            {
                mc_scrollPane.Content.Y = -lowerBounds;
                return;
            }
        }
    }
}
