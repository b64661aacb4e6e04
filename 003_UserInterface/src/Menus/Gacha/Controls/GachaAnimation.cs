/*
 * Shows the champion won from a gacha pull and plays a timed reveal of its details. The
 * constructor builds a fixed layout, puts an invisible blocker and then itself into the holder,
 * and hides or offsets the animated parts through InitAnimState. Start loads the champion data in
 * RefreshData, then Step1 defers Step2. Step2 schedules every tween and VFX on delays that grow
 * with the star count, and Step3 turns input back on. Tapping a skill or strength opens the shared
 * preview panel and highlights that item. Close raises AnimationComplete, and Kill detaches the
 * screen, which runs Destroy to release the VFX.
 */
using Game;
using Ixtarex.Engine.UI.VFX;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.StarComponent;
using UserInterface.Managers;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Animation.Easing;

namespace UserInterface.Menus.Gacha.Controls {
    public class GachaAnimation : Ixtarex.Engine.UI.Flash.Display.Sprite {
        public event AnimationCompleteHandler AnimationComplete;
        /// <summary>
        /// The list item or control that is highlighted while the preview panel shows its details.
        /// It is replaced on each successful ShowPreview and is never set back to null.
        /// </summary>
        private Ixtarex.Engine.UI.Flash.Display.InteractiveObject CurrentSelectedPreview;
        private Ixtarex.Engine.UI.Flash.Display.Sprite ParentHolder;
        /// <summary>
        /// A 2048x1154 rectangle at alpha 0, added to the holder just before this sprite. Step1
        /// also uses it as the target of the one-second tween that defers Step2.
        /// </summary>
        private Ixtarex.Engine.UI.Flash.Display.Sprite mc_eventBlocker;
        private GachaResultSkillPreview mc_skillPreview;
        private Ixtarex.Engine.UI.Flash.Media.WorldDisplay mc_vfxHolder;
        private Ixtarex.Engine.UI.Flash.Display.Sprite mc_topHolder;
        private ButtonBase btn_portrait;
        private AssetBase mc_portrait;
        private ElementIcon mc_championElement;
        private BitmapBase mc_elementGlow;
        private TextBase tf_championName;
        private ButtonBase btn_hint;
        private BitmapBase mc_typeIcon;
        private TextBase tf_championType;
        private LinearStarComponent cmp_tier;
        private ListBase list_skills;
        private BitmapBase mc_separator;
        private TextBase tf_strengths;
        private ListBase list_strengths;
        private TextBase tf_title;
        private TextBase tf_description;
        private BitmapBase mc_descBackground;
        private SimpleButton btn_close;
        public RootManager Root { get; private set; }
        public HeroReward RewardData { get; private set; }
        public ChampionVO ChampionVO { get; private set; }
        /// <summary>
        /// Reading always returns true and the assigned value is ignored. Assigning runs Start
        /// first, so the data is loaded and Step2 is already deferred by a second, then
        /// InitAnimState puts elements back at their hidden start positions before Step2 tweens
        /// them in.
        /// </summary>
        public bool DebugReplayAnimation { get { return true; } set { this.Start(); this.InitAnimState(); } }
        /// <summary>
        /// Holds only the VFX built outside the pool by CreateNewVfxInstance, so Destroy can detach
        /// their game objects.
        /// </summary>
        private List<Ixtarex.Engine.UI.VFX.VFX> VfxInstances = new List<Ixtarex.Engine.UI.VFX.VFX>();

        /// <summary>
        /// Children are added in drawing order, so later ones render on top: the top holder over
        /// the lists, the VFX holder over all content, and the skill preview over the VFX. All
        /// positions are in the holder's pixel space.
        /// </summary>
        public GachaAnimation(Ixtarex.Engine.UI.Flash.Display.Sprite holder, HeroReward rewardData) {
            this.Name = "mc_gachaAnimation";
            this.ParentHolder = holder;
            this.RewardData = rewardData;
            this.btn_close = new SimpleButton(Assets.commonButton.btn_large, true);
            this.btn_close.Name = "btn_close";
            this.btn_close.X = 1810;
            this.btn_close.Y = 1057;
            this.btn_close.LabelID = "menu.common_btn_ok";
            this.btn_close.Textfield.Filters = new Ixtarex.Engine.UI.Flash.Filters.Filter[] { new Ixtarex.Engine.UI.Flash.Filters.GlowFilter(Ixtarex.Engine.UI.Flash.Color32.FromARGB(0x66000000), 6, 6, 2, false) };
            this.AddChild(this.btn_close);
            this.mc_descBackground = new BitmapBase(Assets.menuResultScreen.resultScreen_frame_infos);
            this.mc_descBackground.Name = "mc_descBackground";
            this.mc_descBackground.X = 760;
            this.mc_descBackground.Y = 625;
            this.mc_descBackground.Alpha = 0.6f;
            this.AddChild(this.mc_descBackground);
            this.tf_description = new TextBase();
            this.tf_description.Name = "tf_description";
            this.tf_description.X = 794;
            this.tf_description.Y = 740;
            this.tf_description.Width = 320;
            this.tf_description.Height = 240;
            this.tf_description.FontName = "Roboto";
            this.tf_description.FontSize = 30;
            this.tf_description.TextColor = 0x8892C8;
            this.tf_description.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left;
            this.tf_description.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.Top;
            this.tf_description.Multiline = true;
            this.AddChild(this.tf_description);
            this.tf_title = new TextBase();
            this.tf_title.Name = "tf_title";
            this.tf_title.X = 792;
            this.tf_title.Y = 685;
            // Ties the title width to the background, 64 pixels narrower.
            this.tf_title.Width = this.mc_descBackground.Width - 64;
            this.tf_title.FontName = "BebasNeue";
            this.tf_title.FontSize = 50;
            this.tf_title.TextColor = 0x8892C8;
            this.tf_title.StringID = "championinfo.champion_desc_label";
            this.AddChild(this.tf_title);
            this.list_strengths = new ListBase();
            this.list_strengths.Name = "list_strenghts";
            this.list_strengths.X = 47;
            this.list_strengths.Y = 626;
            // List items are not made here; the list calls this handler for each index once
            // RefreshData sets ItemCount.
            this.list_strengths.CreateItemFunction = StrengthsItemCreationHandler;
            this.AddChild(this.list_strengths);
            this.tf_strengths = new TextBase();
            this.tf_strengths.Name = "tf_strengths";
            this.tf_strengths.X = 43;
            this.tf_strengths.Y = 575;
            this.tf_strengths.FontName = "Roboto";
            this.tf_strengths.FontSize = 35;
            this.tf_strengths.TextColor = 0xEAECF6;
            this.tf_strengths.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left;
            this.tf_strengths.IsUpperCase = true;
            this.tf_strengths.StringID = "menu.common_label_strengths";
            this.AddChild(this.tf_strengths);
            this.mc_separator = new BitmapBase(Assets.menuResultScreen.resultScreen_separator);
            this.mc_separator.Name = "mc_separator";
            this.mc_separator.X = 47;
            this.mc_separator.Y = 536;
            this.AddChild(this.mc_separator);
            this.list_skills = new ListBase();
            this.list_skills.Name = "list_skills";
            this.list_skills.X = 45;
            this.list_skills.Y = 372;
            this.list_skills.CreateItemFunction = SkillsItemCreationHandler;
            this.AddChild(this.list_skills);
            this.mc_topHolder = new Ixtarex.Engine.UI.Flash.Display.Sprite();
            this.mc_topHolder.Name = "mc_topHolder";
            this.AddChild(this.mc_topHolder);
            var mc_infoBackground = new BitmapBase(Assets.menuHeroInventory.infos_bg);
            mc_infoBackground.Name = "mc_infoBackground";
            mc_infoBackground.X = 345;
            mc_infoBackground.Y = 188;
            this.mc_topHolder.AddChild(mc_infoBackground);
            this.cmp_tier = new LinearStarComponent(61);
            this.cmp_tier.Name = "cmp_tier";
            this.cmp_tier.X = 594;
            this.cmp_tier.Y = 263;
            this.cmp_tier.ScaleX = this.cmp_tier.ScaleY = 0.8f;
            this.cmp_tier.TierMax = 6;
            this.mc_topHolder.AddChild(this.cmp_tier);
            var mc_roleSeparator = new BitmapBase(Assets.menuHeroInventory.infos_separator);
            mc_roleSeparator.Name = "mc_roleSeparator";
            mc_roleSeparator.X = 533;
            mc_roleSeparator.Y = 198;
            this.mc_topHolder.AddChild(mc_roleSeparator);
            this.tf_championType = new TextBase();
            this.tf_championType.Name = "tf_championType";
            this.tf_championType.X = 344;
            this.tf_championType.Y = 314;
            this.tf_championType.Width = 192;
            this.tf_championType.FontName = "Roboto";
            this.tf_championType.FontSize = 30;
            this.tf_championType.TextColor = 0x8892C8;
            this.tf_championType.IsUpperCase = true;
            this.mc_topHolder.AddChild(this.tf_championType);
            this.mc_typeIcon = new BitmapBase();
            this.mc_typeIcon.Name = "mc_typeIcon";
            this.mc_typeIcon.X = 396;
            this.mc_typeIcon.Y = 202;
            this.mc_topHolder.AddChild(this.mc_typeIcon);
            this.btn_hint = new SimpleButton(Assets.commonButton.button_help, true);
            this.btn_hint.Name = "btn_hint";
            this.btn_hint.X = 910;
            this.btn_hint.Y = 120;
            this.mc_topHolder.AddChild(this.btn_hint);
            this.tf_championName = new TextBase();
            this.tf_championName.Name = "tf_championName";
            this.tf_championName.X = 463;
            this.tf_championName.Y = 122;
            this.tf_championName.Width = 398;
            this.tf_championName.FontName = "BebasNeue";
            this.tf_championName.FontSize = 100;
            this.tf_championName.TextColor = 0xEAECF6;
            this.tf_championName.Filters = Config.TextColors.GetShadowByColor(0x1175A3, 1);
            this.mc_topHolder.AddChild(this.tf_championName);
            var mc_elementSeparator = new BitmapBase(Assets.menuHeroInventory.infos_separator);
            mc_elementSeparator.Name = "mc_elementSeparator";
            mc_elementSeparator.X = 455;
            mc_elementSeparator.Y = 75;
            mc_elementSeparator.ScaleY = 0.7f;
            this.mc_topHolder.AddChild(mc_elementSeparator);
            this.mc_elementGlow = new BitmapBase();
            this.mc_elementGlow.Name = "mc_elementGlow";
            this.mc_elementGlow.X = 295;
            this.mc_elementGlow.Y = 37;
            this.mc_elementGlow.ScaleX = this.mc_elementGlow.ScaleY = 1.2f;
            this.mc_topHolder.AddChild(this.mc_elementGlow);
            this.mc_championElement = new ElementIcon();
            this.mc_championElement.Name = "mc_championElement";
            this.mc_championElement.X = 385;
            this.mc_championElement.Y = 122;
            this.mc_championElement.ScaleX = this.mc_championElement.ScaleY = 0.65f;
            this.mc_topHolder.AddChild(this.mc_championElement);
            this.btn_portrait = new ButtonBase();
            this.btn_portrait.Name = "btn_portrait";
            this.btn_portrait.X = 47;
            this.btn_portrait.Y = 79;
            this.mc_topHolder.AddChild(this.btn_portrait);
            this.mc_portrait = new AssetBase(260, 275, true);
            this.mc_portrait.Name = "mc_portrait";
            // The frame is added after the portrait so it draws over it; both use the same 260x275
            // size.
            this.btn_portrait.Content.AddChild(this.mc_portrait);
            var mc_frame = new AssetBase(Assets.uiHeroPortrait.portrait_bg, 260, 275, false);
            mc_frame.Name = "mc_frame";
            this.btn_portrait.Content.AddChild(mc_frame);
            this.mc_vfxHolder = new Ixtarex.Engine.UI.Flash.Media.WorldDisplay();
            this.mc_vfxHolder.Name = "mc_vfxHolder";
            this.AddChild(this.mc_vfxHolder);
            this.mc_skillPreview = new GachaResultSkillPreview();
            this.mc_skillPreview.Name = "mc_skillPreview";
            this.mc_skillPreview.Visible = false;
            this.mc_skillPreview.CloseMethod = OnPreviewClosed;
            this.AddChild(this.mc_skillPreview);
            this.mc_eventBlocker = Utilities.Draw.DrawRectangle(2048, 1154, 0x1E2238, null);
            this.mc_eventBlocker.Name = "mc_eventBlocker";
            this.mc_eventBlocker.Alpha = 0;
            // The blocker goes into the holder before this sprite, so it sits directly under the
            // result screen.
            this.ParentHolder.AddChild(this.mc_eventBlocker);
            this.ParentHolder.AddChild(this);
            // Input stays off for the whole reveal; Step3 turns it back on.
            this.MouseChildren = false;
            this.MouseEnabled = false;
            // Applied at construction so the first frame already shows the pre-animation state.
            this.InitAnimState();
            this.AddedToStage += AddedToStageHandler;
            this.RemovedFromStage += RemovedFromStageHandler;
            // AddedToStage will not fire for a sprite that is already on stage, so the handler is
            // run directly to wire the touch events.
            if (this.Stage != null)
                this.AddedToStageHandler(null, null);
        }

        /// <summary>
        /// First detaches the game objects of the non-pooled VFX and clears that list. Then it
        /// returns every VFX child of the holder to the manager and empties the holder. Root must
        /// already be set, which is true whenever CreateVfx has put anything in the holder.
        /// </summary>
        private void Destroy() {
            foreach (var vfx in this.VfxInstances) {
                if (vfx.GameObject != null)
                    vfx.GameObject.Parent = null;
            }
            this.VfxInstances.Clear();
            for (var i = 0; i < this.mc_vfxHolder.NumChildren; i++) {
                var child = this.mc_vfxHolder.GetChildAt(i);
                if (child is Ixtarex.Engine.UI.VFX.VFX)
                    this.Root.VfxManager.ReleaseInstance(child as Ixtarex.Engine.UI.VFX.VFX);
            }
            this.mc_vfxHolder.RemoveAllChildren();
        }

        /// <summary>
        /// The portrait and the hint button share one handler, so both open the champion preview
        /// menu.
        /// </summary>
        private void AddedToStageHandler(object sender, EventArgs e) {
            this.btn_close.TouchEnd += CloseTouchEndHandler;
            this.btn_portrait.TouchEnd += HintTouchEndHandler;
            this.btn_hint.TouchEnd += HintTouchEndHandler;
            this.list_skills.ItemTouchEnd += SkillsItemTouchEndHandler;
            this.list_strengths.ItemTouchEnd += StrengthsItemTouchEndHandler;
        }

        /// <summary>
        /// Releases the VFX first, then removes exactly the handlers that AddedToStageHandler
        /// attached.
        /// </summary>
        private void RemovedFromStageHandler(object sender, EventArgs e) {
            this.Destroy();
            this.btn_close.TouchEnd -= CloseTouchEndHandler;
            this.btn_portrait.TouchEnd -= HintTouchEndHandler;
            this.btn_hint.TouchEnd -= HintTouchEndHandler;
            this.list_skills.ItemTouchEnd -= SkillsItemTouchEndHandler;
            this.list_strengths.ItemTouchEnd -= StrengthsItemTouchEndHandler;
        }

        /// <summary>
        /// Only raises the event. Taking the screen off the display list is done by Kill.
        /// </summary>
        private void CloseTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent) {
            this.AnimationComplete?.Invoke(this);
        }

        private void HintTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent) {
            // Touches only arrive after Step3 has enabled input, and by then RefreshData has set
            // ChampionVO.
            this.Root.MenuStack.Push(typeof(ChampionPreview), new ChampionPreviewParams(this.ChampionVO)); // open preview menu
        }

        /// <summary>
        /// Skills are laid out in a row 175 pixels apart in enumeration order; for example, index 2
        /// sits at X = 350.
        /// </summary>
        private Ixtarex.Engine.UI.Flash.Display.DisplayObject SkillsItemCreationHandler(int itemIndex, object[] args) {
            var itemSkill = new ChampionInventorySkillItem() {
                Name = "item_" + itemIndex,
                X = itemIndex * 175
            };
            itemSkill.ScaleX = itemSkill.ScaleY = 0.8f;
            // An index past the end gives the default pair, whose Value is null. A null Skills
            // collection also yields null through the null-conditional chain.
            itemSkill.SkillVO = this.ChampionVO.Skills?.ElementAtOrDefault(itemIndex).Value;
            itemSkill.AssetLevel.Visible = false;
            return itemSkill;
        }

        /// <summary>
        /// Repeats the creation lookup by index, so the preview shows the same skill the tapped
        /// item was built from.
        /// </summary>
        private void SkillsItemTouchEndHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e) {
            SkillVO skillVO = this.ChampionVO.Skills?.ElementAtOrDefault(e.ItemIndex).Value;
            this.ShowPreview(e.DisplayItem as Ixtarex.Engine.UI.Flash.Display.InteractiveObject, skillVO);
        }

        /// <summary>
        /// Strengths stack in a column 150 pixels apart. A null Strengths list gives an ItemCount
        /// of 0 in RefreshData, so this handler is not reached with a null list.
        /// </summary>
        private Ixtarex.Engine.UI.Flash.Display.DisplayObject StrengthsItemCreationHandler(int itemIndex, object[] args) {
            var itemStrength = new GachaResultStrenghtItem();
            itemStrength.Name = "item_" + itemIndex;
            itemStrength.Y = itemIndex * 150;
            itemStrength.Strength = this.ChampionVO.Strengths.ElementAtOrDefault(itemIndex);
            itemStrength.StrengthData = this.Root.GetBridge<InventoryBridge>().GetStrengthData(itemStrength.Strength.Tag);
            itemStrength.RefreshDisplay(this.Root, true);

            // Staggers each item's own animation by 65 per index: index 0 gets 1635, index 2 gets
            // 1765.
            itemStrength.Animate(1635 + (65 * (itemIndex)));
            return itemStrength;
        }

        private void StrengthsItemTouchEndHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e) {
            var strength = this.ChampionVO.Strengths?.ElementAtOrDefault(e.ItemIndex);
            this.ShowPreview(e.DisplayItem as Ixtarex.Engine.UI.Flash.Display.InteractiveObject, strength: strength);
        }

        /// <summary>
        /// Sets each element Step2 animates to its starting point. The top holder starts 600 pixels
        /// left and transparent and slides to 0. The strengths label starts at -557 and slides to
        /// 43. The description background drops from the constructor's 0.6 to 0, and Step2 restores
        /// it to 0.6.
        /// </summary>
        private void InitAnimState() {
            // Emptying the strengths list removes its items until RefreshData sets the count
            // again.
            this.list_strengths.ItemCount = 0;
            this.mc_topHolder.X = -600;
            this.mc_topHolder.Alpha = 0;
            this.mc_championElement.Visible = false;
            this.mc_elementGlow.Visible = false;
            this.list_skills.Visible = false;
            this.mc_separator.Alpha = 0;
            this.tf_strengths.X = -557;
            this.tf_strengths.Alpha = 0;
            this.tf_title.Alpha = 0;
            this.tf_description.Alpha = 0;
            this.mc_descBackground.Alpha = 0;
            // Moves the close button right of the screen edge by half its width, for example 2048
            // + 100 for a 200-wide button. Step2 eases it back to 1810.
            this.btn_close.X = Config.Global.Master.Width + (this.btn_close.Width * 0.5f);
        }

        /// <summary>
        /// Does nothing off stage or without a reward. Because Root and ChampionVO are first set
        /// here, Start must run while the sprite is on stage before any later step reads them.
        /// </summary>
        public void RefreshData() {
            if (this.Stage == null || this.RewardData == null) {
                return;
            }
            
            this.Root = DisplayObjectUtilities.GetRoot(this);
            this.ChampionVO = Root.GetBridge<InventoryBridge>().GetPreviewChampion(this.RewardData.Id);
            // Overwrites the preview champion's level and star with the reward's values, so the
            // star count reflects what was pulled.
            this.ChampionVO.Level = this.RewardData.Level;
            this.ChampionVO.Star = this.RewardData.Star;
            this.mc_portrait.Img = "_loaded/" + this.ChampionVO.Portrait;
            this.mc_championElement.Element = this.ChampionVO.Element;
            // The glow and class icon asset paths are built from the lowercased enum names.
            this.mc_elementGlow.Img = "menuHeroInventory/glow_element_" + this.ChampionVO.Element.ToString().ToLower() + ".png";
            this.tf_championName.StringID = this.ChampionVO.NameStrId;
            this.mc_typeIcon.Img = "commonIcons/icon_class_" + this.ChampionVO.Type.ToString().ToLower() + ".png";
            this.tf_championType.StringID = this.ChampionVO.TypeStrId;
            this.cmp_tier.Tier = this.ChampionVO.DisplayStar;
            this.list_skills.ItemCount = this.ChampionVO.Skills.Count;
            this.list_strengths.ItemCount = this.ChampionVO.Strengths?.Count ?? 0;
            this.tf_description.StringID = this.ChampionVO.GetChampionInfoStrId();
            // Hides the description block when the displayed text equals the raw string ID,
            // meaning the ID resolved to no other text.
            this.mc_descBackground.Visible = this.tf_title.Visible = this.tf_description.Visible = this.tf_description.PlainText != this.ChampionVO.GetChampionInfoStrId();
            // The tier stars stay hidden. PlayTierVfx still uses their item bounds to place each
            // star effect.
            this.cmp_tier.ListTier.Visible = false;
        }

        public void Start() {
            this.RefreshData();
            this.Step1();
        }

        private void Step1() {
            // Passes Step2 as the delegate of a 1000 ms tween on the blocker, which is what defers
            // the reveal.
            TweenMax.To(this.mc_eventBlocker, 1000, new TweenDelegate(this.Step2));
        }

        /// <summary>
        /// Schedules the whole timeline. Zero-duration tweens on this sprite act as timers, and
        /// every delay is counted from this call. With 4 stars, inventoryAnimMs is 1200: element
        /// VFX at 300, stars at 600–1500, skill VFX at 1800, the skill list at 2100, the strengths
        /// header at 2200, the close button at 2665, the title at 2735, and the description at
        /// 3035. The description ends at 3370, which calls Step3.
        /// </summary>
        private void Step2(ITween tween, object param) {

            TweenDelegate showList = delegate (ITween animTween, object animParam) {
                this.list_skills.Visible = true;
            };
            // Gives each displayed star 300 ms, matching the per-star spacing in PlayTierVfx, so
            // the skill VFX start only after the last star.
            int inventoryAnimMs = this.ChampionVO.DisplayStar * 300;
            // Champ inventory
            TweenLite.To(this.mc_topHolder, 300, new TweenLiteArgs(x: 0f, alpha: 1f), int.MinValue);
            // Skills
            TweenLite.To(this, 0, new TweenLiteArgs(delay: 300, onComplete: this.PlayElementVfx), int.MinValue);
            TweenLite.To(this, 0, new TweenLiteArgs(delay: 600, onComplete: this.PlayTierVfx), int.MinValue);
            TweenLite.To(this, 0, new TweenLiteArgs(delay: 600 + inventoryAnimMs, onComplete: this.PlaySkillVFXs), int.MinValue);
            TweenLite.To(this, 0, new TweenLiteArgs(delay: 900 + inventoryAnimMs, onComplete: showList), int.MinValue);

            // Strengths
            TweenLite.To(this.mc_separator, 135, new TweenLiteArgs(delay: 1000 + inventoryAnimMs, alpha: 1f), int.MinValue);
            TweenLite.To(this.tf_strengths, 335, new TweenLiteArgs(delay: 1000 + inventoryAnimMs, x: 43f, alpha: 1f), int.MinValue);

            // Champion info
            TweenLite.To(this.btn_close, 665, new TweenLiteArgs(delay: 1465 + inventoryAnimMs, x: 1810f, ease: Exponential.EaseIn), int.MinValue);
            TweenLite.To(this.mc_descBackground, 565, new TweenLiteArgs(delay: 1535 + inventoryAnimMs, alpha: 0.6f), int.MinValue);
            TweenLite.To(this.tf_title, 565, new TweenLiteArgs(delay: 1535 + inventoryAnimMs, alpha: 1f), int.MinValue);
            // The last tween to finish carries Step3, so input comes back once the description has
            // faded in.
            TweenLite.To(this.tf_description, 335, new TweenLiteArgs(delay: 1835 + inventoryAnimMs, alpha: 1f, onComplete: this.Step3), int.MinValue);
        }

        private void Step3(ITween tween, object param) {
            this.MouseChildren = true;
            this.MouseEnabled = true;
        }

        private void CreateVfx(string path, string name, Ixtarex.Engine.UI.Flash.Display.DisplayObject targetPosition, bool loop = false, VFXManager.ReleaseMode releaseMode = VFXManager.ReleaseMode.TweenFinished, bool fromPool = true) {
            // Uses the center of the target's bounds in the holder's coordinates, so the effect
            // lands on the target however deeply it is nested.
            var globalPosition = targetPosition.GetBounds(mc_vfxHolder).Center;
            Ixtarex.Engine.UI.VFX.VFX vfx;
            if (fromPool)
                vfx = this.Root.VfxManager.GetInstance(path, releaseMode);
            else
                vfx = this.CreateNewVfxInstance(path, releaseMode);
            // A failed lookup or creation just skips the effect.
            if (vfx == null)
                return;
            vfx.Name = name;
            vfx.UniformScale = 92;
            vfx.Loop = loop;
            vfx.X = globalPosition.X;
            vfx.Y = globalPosition.Y;
            vfx.RotationX = 0;
            vfx.RotationY = 0;
            // Resets rotation and time so a reused pooled instance plays from the start.
            vfx.Time = 0;
            this.mc_vfxHolder.AddChild(vfx);
        }

        private Ixtarex.Engine.UI.VFX.VFX CreateNewVfxInstance(string path, VFXManager.ReleaseMode releaseMode) {
            // Returns null off stage because the game object is loaded into the stage's world
            // root.
            if (this.Stage == null)
                return null;
            var vfxInstance = new Ixtarex.Engine.UI.VFX.VFX(this.Stage.World.Root.AddGameObjectFromFile(path), path);
            vfxInstance.Loop = false;
            this.VfxInstances.Add(vfxInstance);
            // The game object is reparented only once the VFX is on stage and its parent container
            // is known.
            vfxInstance.AddedToStage += this.Vfx_AddedToStage;
            return vfxInstance;
        }

        /// <summary>
        /// Runs once: it unsubscribes itself, then attaches the game object under the root object
        /// of the WorldDisplay that now holds the VFX. It relies on that parent being a
        /// WorldDisplay.
        /// </summary>
        private void Vfx_AddedToStage(object sender, EventArgs e) {
            (sender as Ixtarex.Engine.UI.VFX.VFX).AddedToStage -= this.Vfx_AddedToStage;
            var vfx = sender as Ixtarex.Engine.UI.VFX.VFX;
            Ixtarex.Engine.UI.Flash.Media.WorldDisplay container = vfx.Parent as Ixtarex.Engine.UI.Flash.Media.WorldDisplay;
			vfx.GameObject.Parent = container.RootObject;
        }

        /// <summary>
        /// Plays one effect per displayed star, 300 ms apart from this call. The star index travels
        /// through onCompleteParams and sets both the name and the target item. For example, 3
        /// stars give effects at 0, 300 and 600, using new instances rather than the pool.
        /// </summary>
        private void PlayTierVfx(ITween tween, object param) {
            TweenDelegate animateTier = delegate (ITween animTween, object animParam) {
                this.CreateVfx("3d/VFX/menus/gacha/vfx_menus_gacha_result_star_normal.bdae", "vfx_tier_" + (int)animParam, this.cmp_tier.ListTier.GetItemByDataIndex((int)animParam), fromPool: false);
            };
            for (int t = 0; t < this.cmp_tier.ListTierMax.ItemCount; t++) {

                if (t < this.ChampionVO.DisplayStar) {
                    TweenLite.To(this, 0, new TweenLiteArgs(delay: t * 300, onComplete: animateTier, onCompleteParams: t), int.MinValue);
                }
            }
        }

        /// <summary>
        /// Picks the element-specific effect from the lowercased element name and centers it on the
        /// element icon.
        /// </summary>
        private void PlayElementVfx(ITween tween, object param) {
            this.CreateVfx("3d/VFX/menus/gacha/vfx_menus_gacha_result_element_" + this.ChampionVO.Element.ToString().ToLower() + ".bdae", "vfx_element", this.mc_championElement);
        }

        /// <summary>
        /// Places one pooled effect over each skill item. The items already exist from RefreshData
        /// even though the list is still hidden.
        /// </summary>
        private void PlaySkillVFXs(ITween tween, object param) {
            for (int s = 0; s < this.list_skills.ItemCount; s++) {
                this.CreateVfx("3d/VFX/menus/gacha/vfx_menus_gacha_result_skill_" + this.ChampionVO.Element.ToString().ToLower() + ".bdae", "vfx_skill_" + s, this.list_skills.GetItemByDataIndex(s));
            }
        }

        /// <summary>
        /// Removes the blocker and this sprite from the holder. Leaving the stage runs
        /// RemovedFromStageHandler, which releases the VFX and unhooks the touch handlers.
        /// </summary>
        public void Kill() {
            this.ParentHolder.RemoveChild(this.mc_eventBlocker);
            this.ParentHolder.RemoveChild(this);
        }

        /// <summary>
        /// Set as the preview's close method in the constructor, so closing the panel clears the
        /// highlight.
        /// </summary>
        public void OnPreviewClosed() {
            this.SetCurrentSelectedState(false);
        }

        /// <summary>
        /// Clears the old highlight first. A skill wins over a strength, and with neither the
        /// method returns without showing the panel.
        /// </summary>
        private void ShowPreview(Ixtarex.Engine.UI.Flash.Display.InteractiveObject target, SkillVO skillVO = null, HeroStrength strength = null) {
            this.SetCurrentSelectedState(false);
            if (skillVO != null) {
                this.mc_skillPreview.IsSkill = true;
                this.mc_skillPreview.SkillVO = skillVO;
                var desvars = new Dictionary<string, object>();
                if (!string.IsNullOrEmpty(skillVO.LeaderElement)) {
                    // A leader skill's title gets the localized element name injected as the
                    // "element" variable.
                    desvars.Add("element", LocalizationManager.FromStringID(string.Format("menu.common_element_{0}", skillVO.LeaderElement.ToLower())));
                    this.mc_skillPreview.TitleStrId = LocalizationManager.ParseStringID(skillVO?.LocId, desvars);
                } else {
                    this.mc_skillPreview.TitleStrId = skillVO?.LocId;
                }
                if (!string.IsNullOrEmpty(skillVO?.DescriptionLocId)) {
                    // The description is parsed with variables only when the skill has at least
                    // one.
                    if (skillVO.DescVariables != null && skillVO.DescVariables.Count > 0)
                        this.mc_skillPreview.DescriptionText = LocalizationManager.ParseStringID(skillVO.DescriptionLocId, skillVO.DescVariables);
                    else
                        this.mc_skillPreview.DescriptionText = LocalizationManager.FromStringID(skillVO.DescriptionLocId);
                }
            } else if (strength != null) {
                this.mc_skillPreview.IsSkill = false;
                this.mc_skillPreview.Icon = strength.IconImagePath;
                // The icon color is looked up by the strength's quality.
                this.mc_skillPreview.IconColor = HeroStrength.QualityColors[strength.Quality];
                var strengthData = this.Root.GetBridge<InventoryBridge>().GetStrengthData(strength.Tag);
                // The adjective form combines the quality and tag strings only when the strength
                // data allows it and the quality reaches its minimum shown level. Otherwise only
                // the tag is used.
                if (strengthData?.UseAdjective == true && strength.Quality >= strengthData.MinShownQualityType) {
                    this.mc_skillPreview.TitleStrId = LocalizationManager.ParseStringID("championinfo.strength_syntax", strength.QualityStrId, strength.TagStrId);
                } else {
                    this.mc_skillPreview.TitleStrId = strength.TagStrId;
                }
                this.mc_skillPreview.DescriptionText = LocalizationManager.FromStringID(strength?.DescStrId ?? "");
            } else
                return;

            // The new target is recorded before it is highlighted, so the next clear affects this
            // item.
            this.CurrentSelectedPreview = target;
            this.SetCurrentSelectedState(true);

            this.mc_skillPreview.Show();
        }

        /// <summary>
        /// The two known item types get IsSelected. Any other control instead has mouse input
        /// disabled while selected, so it cannot be tapped again. With no current selection nothing
        /// changes.
        /// </summary>
        private void SetCurrentSelectedState(bool isSelected) {
            if (this.CurrentSelectedPreview != null) {
                if (CurrentSelectedPreview is GachaResultStrenghtItem)
                    (this.CurrentSelectedPreview as GachaResultStrenghtItem).IsSelected = isSelected;
                else if (CurrentSelectedPreview is ChampionInventorySkillItem)
                    (this.CurrentSelectedPreview as ChampionInventorySkillItem).IsSelected = isSelected;
                else
                    CurrentSelectedPreview.MouseEnabled = !isSelected;
            }
        }

        /// <summary>
        /// Receives the instance whose close button was pressed.
        /// </summary>
        public delegate void AnimationCompleteHandler(GachaAnimation animation);
    }
}
