/*
 * Shows a pop-up card describing a gacha result: a skill icon or a plain tinted bitmap, an
 * uppercase title, and a description whose background grows with the text. Callers first set
 * IsSkill to pick the icon, then fill SkillVO or Icon and IconColor, plus TitleStrId and
 * DescriptionText. Every setter except CloseMethod works on children built in Init, so Init must
 * have run before they are used. The close button hides the popup and then calls CloseMethod if
 * one is assigned. All layout uses fixed coordinates inside mc_content, which the constructor
 * places at 1020, 250.
 */
using Ixtarex.Aspects;
using System;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.Inventory.Controls
{
	[FastAccessOverride]
	class GachaResultSkillPreview : PopUp
	{
		SimpleButton btn_close;
		BitmapBase mc_icon;
		ChampionInventorySkillItem mc_skillIcon;
		TextBase tf_title;
		TextBase tf_description;
		NineSliceBase mc_background;
		Ixtarex.Engine.UI.Flash.Display.Sprite mc_backgroundOpacity;

		#region Properties
		/// <summary>
		/// The getter reads the skill icon's visibility. The setter keeps the two icons mutually
		/// exclusive. Init hides both, so neither shows until this is set.
		/// </summary>
		public bool IsSkill
		{
			get { return mc_skillIcon.Visible; }
			set 
			{ 
				mc_skillIcon.Visible = value;
				mc_icon.Visible = !value;
			}
		}

		public string TitleStrId
		{
			get { return tf_title.StringID; }
			set { tf_title.StringID = value; }
		}

		public string DescriptionText
		{
			get { return tf_description.Text; }
			set 
			{
				tf_description.Text = value;
				// The height is 254 plus the text height. For example, text 100 pixels tall gives
				// a 354-pixel frame, and 46 pixels keeps the initial 300. The translucent fill is
				// matched so it covers the same area as the frame.
				mc_background.Resize(mc_background.Width, 254 + tf_description.TextHeight);
				mc_backgroundOpacity.Size = mc_background.Size;
			}
		}

		public SkillVO SkillVO
		{
			get { return mc_skillIcon.SkillVO; }
			set 
			{ 
				mc_skillIcon.SkillVO = value;
				// The preview hides the skill's level display.
				mc_skillIcon.AssetLevel.Visible = false;
			}
		}

		public string Icon
		{
			get { return mc_icon.Img; }
			set 
			{
				mc_icon.Img = value;
				// Re-centred after each image change, since the new bitmap can differ in size.
				mc_icon.Center();
			}
		}

		uint _iconColor;
		public uint IconColor
		{
			get { return _iconColor; }
			set
			{
				// Repeated values skip the re-tint. _iconColor starts at 0, so a first assignment
				// of 0 applies no tint.
				if (_iconColor == value)
					return;

				_iconColor = value;
				Colorize.Tint(mc_icon, _iconColor, 100);
			}
		}

		public Action CloseMethod { get; set; }
		#endregion

		#region Constructor
		public GachaResultSkillPreview()
		{
			Name = "ui_skill_preview";
			mc_content.X = 1020f;
			mc_content.Y = 250f;
		}

		protected override void Init()
		{
			base.Init();

			// The translucent fill is added first so the nine-slice frame draws over it.
			mc_backgroundOpacity = Draw.DrawRectangle(0, 0, 900, 300, 0x1C1F34);
			mc_backgroundOpacity.Name = "mc_backgroundOpacity";
			mc_backgroundOpacity.Alpha = 0.85f;
			mc_content.AddChild(mc_backgroundOpacity);

			mc_background = new NineSliceBase(Assets.commonMisc.frame_background01,900, 300, 2);
			mc_background.Name = "mc_background";
			mc_content.AddChild(mc_background);

			tf_description = new TextBase();
			tf_description.Name = "tf_description";
			tf_description.X = 46;
			// The description starts below the title (Y 118) and the separator (Y 167); its height
			// drives the frame size in DescriptionText.
			tf_description.Y = 220;
			tf_description.Width = 820;
			tf_description.TextColor = 0x8892C8;
			tf_description.FontName = "Roboto";
			tf_description.FontSize = 35;
			tf_description.Multiline = true;
			tf_description.UseDefaultShadow = false;
			tf_description.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left;
			tf_description.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.Center;
			tf_description.AntiSpillType = Ixtarex.Engine.UI.Flash.Text.AntiSpillType.TextSpill;
			mc_content.AddChild(tf_description);

			BitmapBase mc_separator = new BitmapBase(Assets.menuArena.arena_leagues_separator);
			mc_separator.Name = "mc_separator";
			mc_separator.X = 230;
			mc_separator.Y = 167;
			mc_separator.Width = 600;
			mc_content.AddChild(mc_separator);

			tf_title = new TextBase();
			tf_title.Name = "tf_title";
			tf_title.X = 230;
			tf_title.Y = 118;
			tf_title.Width = 540;
			tf_title.TextColor = 0xEAECF6;
			tf_title.FontName = "BebasNeue";
			tf_title.FontSize = 60;
			tf_title.UseDefaultShadow = false;
			tf_title.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left;
			// Arabic gets an empty filter array and so no shadow; every other language gets the
			// deep blue shadow.
			tf_title.Filters = LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode ? new Ixtarex.Engine.UI.Flash.Filters.Filter[0] : Config.TextColors.DeepBlueShadowLarge;
			tf_title.IsUpperCase = true;
			mc_content.AddChild(tf_title);

			mc_skillIcon = new ChampionInventorySkillItem();
			mc_skillIcon.Name = "mc_skillIcon";
			mc_skillIcon.X = 50;
			mc_skillIcon.Y = 50;
			mc_skillIcon.ScaleX = mc_skillIcon.ScaleY = 0.8f;
			mc_skillIcon.Visible = false;
			mc_content.AddChild(mc_skillIcon);

			mc_icon = new BitmapBase();
			mc_icon.Name = "mc_icon";
			mc_icon.X = 120;
			mc_icon.Y = 115;
			mc_icon.ScaleX = mc_icon.ScaleY = 1.2f;
			mc_icon.Visible = false;
			mc_content.AddChild(mc_icon);

			btn_close = new SimpleButton(Assets.commonButton.button_close);
			btn_close.Name = "btn_close";
			btn_close.ScaleX = btn_close.ScaleY = 0.8f;
			btn_close.X = 785;
			btn_close.Y = 25;
			btn_close.SfxTouchEnd = "sfx_ui_back";
			mc_content.AddChild(btn_close);

			mc_blocker.Visible = false;
		}

		protected override void RegisterEventListeners()
		{
			// Subscribes only after the base registration; UnregisterEventListeners removes the
			// same handler, keeping the pair symmetric.
			base.RegisterEventListeners();
			btn_close.TouchEnd += CloseBtnTouchEndHandler;
		}

		protected override void UnregisterEventListeners()
		{
			base.UnregisterEventListeners();
			btn_close.TouchEnd -= CloseBtnTouchEndHandler;
		}

		void CloseBtnTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			// Hides before calling CloseMethod, so the callback already sees the popup hidden.
			this.Hide();

			if (CloseMethod != null)
				CloseMethod();
		}
		#endregion
	}
}
