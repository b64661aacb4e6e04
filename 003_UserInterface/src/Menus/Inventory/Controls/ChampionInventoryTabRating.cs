/*
 * Builds the rating tab of a champion inventory screen: a list of rating bars, a button that leads
 * to rating, a list of strength items and a hidden preview panel for one strength. The tab's
 * constructor creates and positions every child. Both lists build their rows on demand through
 * creation handlers, and the rating rows take their vote type from PlayerProfileBridge by row
 * index. ShowPreview, ClosePreview and OnPreviewClosed share CurrentSelectedPreview so that the
 * highlighted strength row follows the preview panel. ChampionRatingItem is a progress bar that
 * labels its fill as a percentage and can briefly fade in an "updated" note.
 * ChampionRatingActionItem is a vote button with an icon, a label and a selection frame.
 */
using System;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.Gacha.Controls;
using UserInterface.Managers;
using UserInterface.Utilities;
using UserInterface.Bridges.PlayerProfile;


namespace UserInterface.Menus.Inventory.Controls
{ 
    public class ChampionInventoryTabRating : Sprite
    {
        /// <summary>
        /// The strength row whose IsSelected flag tracks the preview. Only ShowPreview assigns it
        /// and nothing resets it to null, so SetCurrentSelectedState keeps acting on the last row
        /// shown.
        /// </summary>
        private GachaResultStrenghtItem CurrentSelectedPreview;
        private GachaResultSkillPreview mc_strengthPreview;
        private TextBase tf_ratingLabel;
        private ListBase list_rating;
        private SimpleButton btn_updateRating;
        private TextBase tf_strengthLabel;
        private ListBase list_strength;
        private BitmapBase mc_separator;

        public ListBase ListStrengths
        {
            get
            {
                return this.list_strength;
            }
        }

        public ListBase ListRating
        {
            get
            {
                return this.list_rating;
            }
        }

        public SimpleButton ButtonRating
        {
            get
            {
                return this.btn_updateRating;
            }
        }

        public ChampionInventoryTabRating()
        {
            this.list_strength = new ListBase();
            this.list_strength.Name = "list_strength";
            this.list_strength.X = 747f;
            this.list_strength.Y = 544f;
            // Rows are created by StrengthItemCreationHandler, which stacks them 145 units apart.
            this.list_strength.CreateItemFunction = new ListView.CreateItemDelegate(this.StrengthItemCreationHandler);
            this.AddChild(this.list_strength);
            this.tf_strengthLabel = new TextBase();
            this.tf_strengthLabel.Name = "tf_strengthLabel";
            this.tf_strengthLabel.X = 741f;
            this.tf_strengthLabel.Y = 494f;
            this.tf_strengthLabel.Width = 790f;
            this.tf_strengthLabel.FontName = "Roboto";
            this.tf_strengthLabel.FontSize = 35;
            this.tf_strengthLabel.TextColor = 15396086u;
            this.tf_strengthLabel.Align = TextFormatAlign.Left;
            this.tf_strengthLabel.IsUpperCase = true;
            this.tf_strengthLabel.StringID = "menu.common_label_strengths";
            this.AddChild(this.tf_strengthLabel);
            this.btn_updateRating = new SimpleButton(commonButton.btn_large);
            this.btn_updateRating.Name = "btn_updateRating";
            this.btn_updateRating.X = 231f;
            this.btn_updateRating.Y = 836f;
            this.btn_updateRating.LabelID = "menu.champion_rating_goto_rate";
            this.btn_updateRating.SfxTouchEnd = null;
            this.AddChild(this.btn_updateRating);            
            this.list_rating = new ListBase();
            this.list_rating.Name = "list_rating";
            this.list_rating.X = 312f;
            this.list_rating.Y = 544f;
            // Rows are created by RatingItemCreationHandler, which stacks them 95 units apart and
            // gives each one a vote type.
            this.list_rating.CreateItemFunction = new ListView.CreateItemDelegate(this.RatingItemCreationHandler);
            this.AddChild(this.list_rating);
            this.mc_separator = new BitmapBase(menuHeroInventory.separator01);
            this.mc_separator.Name = "mc_separator";
            this.mc_separator.X = 231f;
            this.mc_separator.Y = 456f;
            this.mc_separator.Width = 760f;
            this.AddChild(this.mc_separator);
            this.tf_ratingLabel = new TextBase();
            this.tf_ratingLabel.Name = "tf_ratingLabel";
            this.tf_ratingLabel.X = 231f;
            this.tf_ratingLabel.Y = 494f;
            this.tf_ratingLabel.Width = 790f;
            this.tf_ratingLabel.FontName = "Roboto";
            this.tf_ratingLabel.FontSize = 35;
            this.tf_ratingLabel.TextColor = 15396086u;
            this.tf_ratingLabel.Align = TextFormatAlign.Left;
            this.tf_ratingLabel.IsUpperCase = true;
            this.tf_ratingLabel.StringID = "menu.champion_rating_subtitle";
            this.AddChild(this.tf_ratingLabel);
            // The preview starts hidden. Its CloseMethod is routed to OnPreviewClosed so that
            // closing it from inside also clears the row highlight.
            this.mc_strengthPreview = new GachaResultSkillPreview();
            this.mc_strengthPreview.Name = "mc_strengthPreview";
            // The offset is applied to the preview's Content rather than to the preview sprite
            // itself.
            this.mc_strengthPreview.Content.X = 1120f;
            this.mc_strengthPreview.Content.Y = 150f;
            this.mc_strengthPreview.Visible = false;
            this.mc_strengthPreview.CloseMethod = new Action(this.OnPreviewClosed);
            this.AddChild(this.mc_strengthPreview);
        }

        /// <summary>
        /// The vote type for each row comes from PlayerProfileBridge.GetRatingType with the row
        /// index, so row order follows that mapping. For example, index 2 is placed at Y 190.
        /// </summary>
        private DisplayObject RatingItemCreationHandler(int itemIndex, object[] args)
        {
            return new ChampionRatingItem(PlayerProfileBridge.GetRatingType(itemIndex))
            {
                Name = "item_" + itemIndex,
                Y = (float)(95 * itemIndex)
            };
        }

        /// <summary>
        /// Each row is only named and placed here; index 3, for example, lands at Y 435.
        /// </summary>
        private DisplayObject StrengthItemCreationHandler(int itemIndex, object[] args)
        {
            return new GachaResultStrenghtItem
            {
                Name = "item_" + itemIndex,
                Y = (float)(itemIndex * 145)
            };
        }

        /// <summary>
        /// Only clears the highlight and leaves the preview's visibility alone, unlike
        /// ClosePreview, which also hides the panel.
        /// </summary>
        public void OnPreviewClosed()
        {
            SetCurrentSelectedState(false);
        }

        public void ClosePreview()
        {
            mc_strengthPreview.Visible = false;
            SetCurrentSelectedState(false);
        }

        internal void Animate()
        {
            // The rating-side controls start transparent and 10 to 11 units below where the tweens
            // below end, so they slide up while fading in.
            mc_separator.Alpha = tf_ratingLabel.Alpha = list_rating.Alpha = btn_updateRating.Alpha = 0f;
            mc_separator.Y = 466f;
            tf_ratingLabel.Y = 505f;
            list_rating.Y = 554f;
            btn_updateRating.Y = 846f;

            // Hides any preview left open before the tab plays its entrance again.
            ClosePreview();
            // All four tweens share a duration of 200, with delays of 200, 250, 300 and 350, so
            // the controls appear one after another from top to bottom.
            TweenMax.To(mc_separator, 200, new { Alpha = 1, Y = 456, Delay = 200 }, Int32.MinValue, null);
            TweenMax.To(tf_ratingLabel, 200, new { Alpha = 1, Y = 495, Delay = 250 }, Int32.MinValue, null);
            TweenMax.To(list_rating, 200, new { Alpha = 1, Y = 544, Delay = 300 }, Int32.MinValue, null);
            TweenMax.To(btn_updateRating, 200, new { Alpha = 1, Y = 836, Delay = 350 }, Int32.MinValue, null);

            // Each strength row starts later than the one before it: 100 + 65 × i, so row 2 gets
            // 230. The cast holds because StrengthItemCreationHandler only ever creates
            // GachaResultStrenghtItem rows.
            for (int i = 0; i < list_strength.ItemCount; i++)
            {                
                ((GachaResultStrenghtItem)list_strength.GetItemByDataIndex(i)).AnimateVertical(100 + 65 * i);
            }
        }

        internal void ShowPreview(GachaResultStrenghtItem strengthItem, HeroStrength strength, StrengthData strengthData)
        {
            // The previous row is deselected first. If strength is null the method returns here,
            // which leaves that row deselected and the preview unchanged.
            SetCurrentSelectedState(false);

            if (strength != null)
            {
                this.mc_strengthPreview.IsSkill = false;
                this.mc_strengthPreview.Icon = strength.IconImagePath;
                this.mc_strengthPreview.IconColor = HeroStrength.QualityColors[strength.Quality];
                // The title combines the quality and the tag through
                // "championinfo.strength_syntax" only when strengthData asks for adjectives and
                // the strength's quality is at least MinShownQualityType. If strengthData is null,
                // or either check fails, the tag string is used alone.
                if (strengthData?.UseAdjective == true && (int)strength.Quality >= (int)strengthData.MinShownQualityType)
                {                
                    this.mc_strengthPreview.TitleStrId = LocalizationManager.ParseStringID("championinfo.strength_syntax", strength.QualityStrId, strength.TagStrId);
                }
                else
                {
                    this.mc_strengthPreview.TitleStrId = strength.TagStrId;
                }
                // strength cannot be null in this branch, so the null check only matters for
                // DescStrId, which falls back to an empty string ID.
                this.mc_strengthPreview.DescriptionText = LocalizationManager.FromStringID(strength?.DescStrId ?? "");       
            }
            else
            {
                return;
            }


            // The row is stored before it is selected, so the next ShowPreview or close call
            // deselects this same row.
            CurrentSelectedPreview = strengthItem;
            SetCurrentSelectedState(true);
            mc_strengthPreview.Show();
        }

        private void SetCurrentSelectedState(bool selected)
        {
            // Does nothing until a preview has been shown at least once.
            if (CurrentSelectedPreview != null)
            {
                CurrentSelectedPreview.IsSelected = selected;
            }            
        }
    }

    /// <summary>
    /// A rating row built on ProgressBar, with a colored fill, a vote icon to its left, a centered
    /// percentage label and a transient "updated" text.
    /// </summary>
    internal class ChampionRatingItem : ProgressBar
    {
        public HeroVote RatingType
        {
            get;
            private set;
        }

        private TweenMax tween_updated;        
        private TextBase tf_updated;
        private BitmapBase mc_icon;

        /// <summary>
        /// Hides the base property with new, so the label is refreshed only when Percent is set
        /// through a ChampionRatingItem reference. A value of 0.456 becomes 45.6 and is rounded to
        /// "46"; Math.Round rounds a midpoint to even, so 0.125 gives "12".
        /// </summary>
        public new float Percent
        {
            get
            {
                return base.Percent;
            }
            set
            {
                base.Percent = value;
                this.Label = LocalizationManager.ParseStringID("menu.percentage_format", Math.Round((double)(this.Percent * 100f)).ToString());
            }
        }

        public ChampionRatingItem(HeroVote ratingType) : base("", "", 0f)
        {
            RatingType = ratingType;

            string frameAsset, iconAsset;
            // Neutral gets the yellow bar and the "useful" icon, Good gets green and "amazing",
            // and every other vote value falls to red and "bad".
            switch (ratingType)
            {
                case HeroVote.Neutral:
                    frameAsset = menuHeroInventory.rating_bar_yellow;
                    iconAsset = menuHeroInventory.rating_icon_useful;
                    break;
                case HeroVote.Good:
                    frameAsset = menuHeroInventory.rating_bar_green;
                    iconAsset = menuHeroInventory.rating_icon_amazing;
                    break;
                default:
                    frameAsset = menuHeroInventory.rating_bar_red;
                    iconAsset = menuHeroInventory.rating_icon_bad;
                    break;
            }


            this.AddBackground(menuHeroInventory.rating_bar_empty);
            this.AddFill(frameAsset);

            mc_icon = new BitmapBase(iconAsset);
            mc_icon.Name = "mc_icon";
            mc_icon.X = -93f;
            mc_icon.Y = -23f;
            this.AddChild(mc_icon);
            
            // tf_label comes from ProgressBar. The adjustments below are made relative to its base
            // width and position.
            tf_label.FontName = "Roboto";
            tf_label.FontSize = 35;
            tf_label.TextColor = 15396086u;
            tf_label.Align = TextFormatAlign.Center;
            tf_label.Width -= 10f;
            tf_label.Y -= 2f;

            tf_updated = new TextBase();
            tf_updated.Name = "tf_updated";
            tf_updated.X = 20f;
            tf_updated.Y = tf_label.Y;
            tf_updated.Width = 250f;
            tf_updated.FontName = "Roboto";
            tf_updated.FontSize = 35;
            tf_updated.TextColor = 15396086u;
            tf_updated.Align = TextFormatAlign.Left;
            tf_updated.UseDefaultShadow = true;
            tf_updated.StringID = "menu.champion_rating_updated";
            // Starts fully transparent and becomes visible only through DisplayUpdateLabel.
            tf_updated.Alpha = 0f;
            this.AddChild(this.tf_updated);

            // Stops any running tween once the row leaves the stage, so the tween does not keep
            // acting on a detached text field.
            RemovedFromStage += RemovedFromStageHandler;
        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            if (tween_updated != null)
            {
                tween_updated.Kill();
                tween_updated = null;
            }
        }

        /// <summary>
        /// Runs in three steps: a fade-in over 3000, then Show starts a fade-out over 2000, then
        /// Hide forces alpha to 0. tween_updated always holds the stage currently running, so
        /// killing it stops the sequence wherever it is.
        /// </summary>
        public void DisplayUpdateLabel()
        {
            TweenDelegate Hide = delegate (ITween tween, object param) 
            {
                this.tf_updated.Alpha = 0f;
            };

            TweenDelegate Show = delegate (ITween tween, object param)
            {
                this.tween_updated = TweenMax.To(this.tf_updated, 2000, new { Alpha = 0, OnComplete = Hide }, Int32.MinValue, null);
            };

            this.tween_updated = TweenMax.To(this.tf_updated, 3000, new { Alpha = 1, OnComplete = Show }, Int32.MinValue, null);
        }

        /// <summary>
        /// Hides the text at once and kills the current tween so that no later stage makes it
        /// visible again.
        /// </summary>
        public void HideUpdateLabel()
        {
            tf_updated.Alpha = 0f;

            if (tween_updated != null)
            {
                tween_updated.Kill();
                tween_updated = null;
            }
        }
    }

    /// <summary>
    /// A vote button whose IsSelected is simply the visibility of the selection frame drawn over
    /// its background.
    /// </summary>
    internal class ChampionRatingActionItem : ButtonBase
    {
        public Sprite mc_selected;
        public HeroVote VoteType { get; private set; }
        public bool IsSelected
        {
            get
            {
                return mc_selected.Visible;
            }
            set
            {
                mc_selected.Visible = value;
            }
        }

        public ChampionRatingActionItem(HeroVote voteType)
        {
            VoteType = voteType;

            string voteImageAsset = "";            
            // The label ID comes from the lowercased enum name; HeroVote.Good, for example, gives
            // "menu.champion_rating_good".
            string voteStringID = "menu.champion_rating_" + voteType.ToString().ToLower();

            switch (VoteType)
            {
                case HeroVote.Neutral:
                    voteImageAsset = menuHeroInventory.rating_icon_useful;
                    break;
                case HeroVote.Good:
                    voteImageAsset = menuHeroInventory.rating_icon_amazing;
                    break;
                default:
                    voteImageAsset = menuHeroInventory.rating_icon_bad;
                    break;
            }

            var mc_background = new BitmapBase(menuHeroInventory.rating_frame_unselected);
            mc_background.Name = "mc_background";
            this.mc_content.AddChild(mc_background);


            // The selection frame is offset by -27 on both axes so that it extends beyond the
            // unselected background.
            this.mc_selected = new BitmapBase(menuHeroInventory.rating_frame_selected);
            this.mc_selected.Name = "mc_selected";
            this.mc_selected.X = -27f;
            this.mc_selected.Y = -27f;
            this.mc_content.AddChild(mc_selected);

            
            var mc_icon = new BitmapBase(voteImageAsset);
            mc_icon.Name = "mc_icon";
            // The icon is centered on its own origin and then placed at the background's midpoint.
            mc_icon.Center();
            mc_icon.X = mc_background.Width * 0.5f;
            mc_icon.Y = mc_background.Height * 0.5f;
            this.mc_content.AddChild(mc_icon);
                        
            // The label is aligned to the selection frame's left edge and width, so it centers
            // under the wider frame, and sits below it at Y 175.
            this.Textfield.X = this.mc_selected.X;
            this.Textfield.Y = 175f;
            this.Textfield.Width = this.mc_selected.Width;
            this.Textfield.FontName = "Roboto";
            this.Textfield.FontSize = 30;
            this.Textfield.TextColor = 15396086u;
            this.Textfield.StringID = voteStringID;
            this.mc_content.AddChild(this.Textfield);
        }
    }    
}
