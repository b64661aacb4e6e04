/*
 * Builds a modal pop-up that shows one skill's icon, name and extended description. The pop-up
 * constructor stacks a background, title, close button, a ChampionSkillDetailItem header and a
 * multiline description inside mc_content. It then stretches the background to fit the measured
 * description and centres the whole block on Global.Master.Center. The close handler is attached
 * and detached through the PopUp listener overrides, and it detaches the pop-up from its parent.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Text;

//Components
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Config;
using UserInterface.Managers;

//Bridges
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Menus.Inventory.Controls
{
    /// <summary>
    /// Header block that pairs the skill icon with its upper-cased localized name; the pop-up turns
    /// off its touch input so it acts as pure decoration.
    /// </summary>
    class ChampionSkillDetailItem : Sprite
    {
        private Sprite mc_content;
        private TextBase tf_skillName;
        private Sprite mc_amountHolder;

        private ChampionInventorySkillItem mc_skillItem;
        BitmapBase mc_ring;

        public ChampionSkillDetailItem(SkillVO skillVo)
        {
            this.mc_content = new Sprite();
            this.mc_content.Name = "mc_content";
            this.AddChild(mc_content);

            this.tf_skillName = new TextBase();
            this.tf_skillName.Name = "tf_skillName";
            this.tf_skillName.Width = 450;
            this.tf_skillName.X = 215;
            this.tf_skillName.Y = 90;
            this.tf_skillName.FontName = "BebasNeue";
            this.tf_skillName.FontSize = 50;
            this.tf_skillName.TextColor = 0xEAECF6;
            this.tf_skillName.Align = TextFormatAlign.Left;
            this.tf_skillName.UseDefaultShadow = false;
            this.tf_skillName.IsUpperCase = true;
            mc_content.AddChild(tf_skillName);

            this.mc_amountHolder = new Sprite();
            this.mc_amountHolder.Name = "mc_amountHolder";
            this.mc_amountHolder.X = 235;
            this.mc_amountHolder.Y = 100;
            mc_content.AddChild(mc_amountHolder);

            this.mc_skillItem = new ChampionInventorySkillItem();
            mc_skillItem.Name = "mc_skillItem";
            mc_skillItem.SkillVO = skillVo;

            // Glow ring behind the icon, tinted and shrunk to a tenth of its size.
            this.mc_ring = new BitmapBase(Assets.menuMain.fx_circle_falloff);
            mc_ring.Name = "mc_ring";
            mc_ring.Center();

            Utilities.Colorize.Tint(mc_ring, 0xFDFF77, 100);
            mc_ring.ScaleX = mc_ring.ScaleY = 0.1f;
            // Centred on the icon's midpoint, which is read from the icon after its SkillVO is
            // set.
            mc_ring.X = mc_skillItem.Width * 0.5f;
            mc_ring.Y = mc_skillItem.Height * 0.5f;
            // Added before mc_skillItem, so the icon is drawn over the ring.
            mc_content.AddChild(mc_ring);

            this.mc_content.AddChild(mc_skillItem);

            this.tf_skillName.StringID = skillVo.LocId;
        }
    }

    public class ChampionInventorySkillDetailPopUp : PopUp
    {
        private NineSliceBase mc_background;

        // TF
        private TextBase tf_title;
        private TextBase tf_skillDetail;

        private SimpleButton btn_close;

        private ChampionSkillDetailItem mc_skillItem;

        public ChampionInventorySkillDetailPopUp(SkillVO skillVo)
            : base()
        {
            this.BlockerAlpha = 0.9f;

            this.mc_background = new NineSliceBase(Assets.menuPopup.popup_strechable);
            this.mc_background.Name = "mc_background";
            mc_content.AddChild(mc_background);

            // Title
            this.tf_title = new TextBase();
            this.tf_title.Name = "tf_title";
            this.tf_title.FontName = "BebasNeue";
            this.tf_title.FontSize = 60;
            // Spans the background's width as it is now; only the background's height changes
            // later, so this width stays valid.
            this.tf_title.Width = this.mc_background.Width;
            this.tf_title.Y = 78;
            this.tf_title.TextColor = 0xEAECF6;
            this.tf_title.Filters = TextColors.DeepBlueShadowLarge;

            this.tf_title.StringID = "menu.popup_skill_advanced_title";
            this.mc_content.AddChild(tf_title);

            this.btn_close = new SimpleButton(Assets.commonButton.button_close, true);
            this.btn_close.Name = "btn_close";
            this.btn_close.ScaleX = btn_close.ScaleY = 0.75f;
            // Places the button 80 units in from the background's right edge.
            this.btn_close.X = this.mc_background.Width - 80;
            this.btn_close.Y = 80;

            this.btn_close.SfxTouchEnd = "sfx_ui_button_claim_reward";
            mc_content.AddChild(btn_close);

            this.mc_skillItem = new ChampionSkillDetailItem(skillVo);
            this.mc_skillItem.Name = "mc_skillItem";
            // With both flags off, the header neither takes touches itself nor passes them to its
            // children.
            this.mc_skillItem.MouseChildren = false;
            this.mc_skillItem.MouseEnabled = false;
            this.mc_skillItem.X = 250;
            this.mc_skillItem.Y = 190;
            this.mc_content.AddChild(mc_skillItem);

            this.tf_skillDetail = new TextBase();
            this.tf_skillDetail.Name = "tf_skillDescription";
            this.tf_skillDetail.X = 70;
            this.tf_skillDetail.Y = 405;
            this.tf_skillDetail.Width = 860;
            this.tf_skillDetail.FontName = "Roboto";
            this.tf_skillDetail.FontSize = 30;
            this.tf_skillDetail.TextColor = 0x8892C8;
            this.tf_skillDetail.Align = TextFormatAlign.Left;
            this.tf_skillDetail.VAlign = TextFormatVAlign.Center;
            this.tf_skillDetail.AntiSpillType = AntiSpillType.AntiSpillTypeHigh;
            this.tf_skillDetail.Multiline = true;
            this.tf_skillDetail.UseDefaultShadow = false;
            this.mc_content.AddChild(tf_skillDetail);

            // Derives the long-text key from the short one, e.g. "fire_bolt_desc" becomes
            // "fire_bolt_details"; every "_desc" is replaced, and a key without it is used
            // unchanged.
            string locDescription = skillVo.DescriptionLocId.Replace("_desc","_details");

            // The skill's DescVariables are passed along with the derived key to build the final
            // text.
            this.tf_skillDetail.Text = LocalizationManager.ParseStringID(locDescription, skillVo.DescVariables);

            // Grows the background to end 60 units below the text, e.g. 405 + 150 text height + 60
            // = 615; this must come after Text is set so TextHeight is measured on the real
            // content.
            this.mc_background.ResizedHeight = this.tf_skillDetail.Y + tf_skillDetail.TextHeight + 60;

            // Centring reads mc_content's size, so it has to follow the background resize; the
            // vertical position is then pushed 20 units lower.
            this.mc_content.X = Global.Master.Center.X - this.mc_content.Width * 0.5f;
            this.mc_content.Y = Global.Master.Center.Y - this.mc_content.Height * 0.5f + 20;
        }

        public override void Show()
        {

            base.Show();

        }

        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();

            this.btn_close.TouchEnd += new TouchEventHandler(CloseBtnTouchEndHandler);
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();

            // Removing a newly created delegate works because delegates for the same target and
            // method compare equal.
            this.btn_close.TouchEnd -= new TouchEventHandler(CloseBtnTouchEndHandler);
        }

        private void CloseBtnTouchEndHandler(System.Object sender, TouchEventArgs touchEvent)
        {
            // Detaching from the parent is all this handler does to close the pop-up; if it is
            // already detached, nothing happens.
            if (this.Parent != null)
                this.Parent.RemoveChild(this);

        }
    }
}
