/*
 * Draws one skill slot in the champion inventory. The slot has a background with the skill icon, a
 * level badge and a two-layer selection ring. Setting SkillVO copies the skill's fields into the
 * icon and the level text. Setting IsSelected shows the ring, turns off mouse input and starts
 * looping tweens. ClearTweens kills those tweens, and Destroy calls it too. Hit testing uses
 * bounds taken from the background in the constructor, not the whole content.
 */
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.SkillIcon;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Menus.Inventory.Controls {
    public class ChampionInventorySkillItem : ButtonBase {
        private SkillVO _skillVO;
        /// <summary>
        /// The setter redraws at once, so the value must not be null, because RefreshSkillDisplay
        /// reads its members directly.
        /// </summary>
        public SkillVO SkillVO {
            get {
                return _skillVO;
            }
            set {
                _skillVO = value;
                RefreshSkillDisplay();
            }
        }

        public bool IsSelected {
            get {
                // Only the first ring is read, because the setter always keeps both rings visible
                // or hidden together.
                return mc_selected1.Visible;
            }
            set {
                mc_selected1.Visible = mc_selected2.Visible = value;
                // A selected slot stops taking mouse input, so it cannot be clicked again while
                // selected.
                MouseEnabled = !value;
                if (value) {
                    // The running tweens are killed first, so setting true again replaces the
                    // loops instead of stacking them.
                    ClearTweens();
                    // The second ring fades in from alpha 0 and repeats forever (Repeat -1), while
                    // the holder below rotates toward 45 degrees in its own endless loop.
                    selectionAni1 = TweenMax.From(mc_selected2, 7000, new
                    {
                        Alpha = 0,
                        Repeat = -1
                    }, int.MinValue, null);
                    selectionAni2 = TweenMax.To(mc_selectedHolder, 16000, new {
                        RotationZ = 45,
                        Repeat = -1
                    }, int.MinValue, null);
                } else
                    mc_selectedHolder.RotationZ = 0f;
            }
        }

        /// <summary>
        /// The looping selection tweens owned by this slot, or null when none is running.
        /// </summary>
        TweenMax selectionAni1;

        TweenMax selectionAni2;

        Sprite mc_level;
        TextBase tf_level;
        SkillIcon mc_skillIcon;
        Sprite mc_iconHolder;

        Sprite mc_selectedHolder;
        BitmapBase mc_selected1;
        BitmapBase mc_selected2;


        public Sprite AssetLevel {
            get {
                return mc_level;
            }
        }

        /// <summary>
        /// The local rectangle that UpdateLocalBounds returns as the hit area.
        /// </summary>
        Rectangle HitBounds { get; set; }

        public ChampionInventorySkillItem() {
            mc_selectedHolder = new Sprite();
            mc_selectedHolder.MouseChildren = false;
            mc_selectedHolder.MouseEnabled = false;
            mc_selectedHolder.X = 95f;
            mc_selectedHolder.Y = 91f;
            mc_selected1 = new BitmapBase(Assets.menuHeroInventory.skill_selection);
            mc_selected1.Name = "mc_selected";
            // Each ring is offset by half its size, so it is centred on the holder's origin and
            // the holder's rotation spins it around its centre.
            mc_selected1.X = mc_selected1.Width * -0.5f;
            mc_selected1.Y = mc_selected1.Height * -0.5f;
            mc_selectedHolder.AddChild(mc_selected1);
            mc_selected2 = new BitmapBase(Assets.menuHeroInventory.skill_selection);
            mc_selected2.Name = "mc_selected";
            mc_selected2.X = mc_selected2.Width * -0.5f;
            mc_selected2.Y = mc_selected2.Height * -0.5f;
            mc_selectedHolder.AddChild(mc_selected2);
            // The ring holder is added first, so it is drawn beneath the icon holder and the level
            // badge added after it.
            mc_content.AddChild(mc_selectedHolder);



            mc_iconHolder = new Sprite();
            mc_iconHolder.Name = "mc_skillIconHolder";
            mc_content.AddChild(mc_iconHolder);

            Sprite mc_background = new BitmapBase(Assets.menuHeroInventory.skill_background);
            mc_background.Name = "mc_background";
            mc_background.Y = -5f;
            mc_iconHolder.AddChild(mc_background);

            mc_skillIcon = new SkillIcon(168f,168f);
            mc_skillIcon.Name = "mc_skillIcon";
            mc_skillIcon.X = 12f;
            mc_skillIcon.Y = 6f;
            mc_iconHolder.AddChild(mc_skillIcon);

            mc_level = new Sprite();
            mc_level.Name = "mc_level";
            mc_content.AddChild(mc_level);

            // The level badge is a rounded rectangle with the level text over it, placed at the
            // slot's lower right.
            Sprite rectangle = Draw.DrawRoundRectangle(45f, 45f, 30f, 3093569U, null);
            rectangle.X = 139f;
            rectangle.Y = 136f;
            mc_level.AddChild(rectangle);

            tf_level = new TextBase();
            tf_level.FontName = "LatinTitle";
            tf_level.FontSize = 40;
            tf_level.TextColor = 15396086U;
            tf_level.Width = 55f;
            tf_level.X = 134f;
            tf_level.Y = 157.5f;
            mc_level.AddChild(tf_level);

            // Runs after every child exists: it hides both rings, turns mouse input on and resets
            // the rotation.
            IsSelected = false;

            // Taken after the background is placed, so its Y offset of -5 is included in the hit
            // area.
            HitBounds = mc_background.GetBounds(this);
        }

        protected override void Destroy() {
            base.Destroy();
            // Kills the endless tweens, so they do not go on driving the rings after the slot is
            // destroyed.
            ClearTweens();
        }

        public override Rectangle UpdateLocalBounds() {
            return HitBounds;
        }

        private void ClearTweens() {
            if (selectionAni1 != null) {
                selectionAni1.Kill();
                selectionAni1 = null;
            }
            if (selectionAni2 != null) {
                selectionAni2.Kill();
                selectionAni2 = null;
            }

        }

        private void RefreshSkillDisplay() {
            mc_skillIcon.Element = SkillVO.Element;
            mc_skillIcon.IsTinted = SkillVO.IsTinted;
            mc_skillIcon.IconPath = SkillVO.IconPath;
            mc_skillIcon.IsLeader = SkillVO.IsLeader;
            tf_level.Text = SkillVO.Level.ToString();
            // Leader skills hide the level badge. The text is still set, so it is correct if a
            // later skill shows the badge again.
            mc_level.Visible = !SkillVO.IsLeader;
        }
    }
}
