/*
 * Shows one skill in a champion preview: a faint circular backdrop and the skill icon inside the
 * inherited content container, with localized name, level and description text fields beside them.
 * Assigning SkillVO is the only step that fills the fields and the icon, so the item shows no
 * skill text until then. The reported bounds grow with whichever is taller, the description field
 * or the icon.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.Inventory.Controls
{
	public class ChampionPreviewSkillItem : ButtonBase
	{
		private SkillVO _skillVO;

		private TextBase tf_name;

		private TextBase tf_level;

		private TextBase tf_description;

		private ChampionInventorySkillItem mc_skillIcon;

		public SkillVO SkillVO
		{
			get
			{
				return _skillVO;
			}
			set
			{
				this._skillVO = value;
				// Each assignment rebuilds every field from the new value; RefreshDisplay reads
				// the value's members directly, so it expects a non-null skill.
				this.RefreshDisplay();
			}
		}

		public ChampionPreviewSkillItem()
		{
			// Moved by 92 on both axes and drawn at 15% opacity; it is added before the icon, so
			// it sits behind it in the same content container.
			Sprite background = Draw.DrawCircle(92f, 16777215u, null);
			background.Name = "mc_background";
			background.X = (background.Y = 92f);
			background.Alpha = 0.15f;
			this.mc_content.AddChild(background);
			this.mc_skillIcon = new ChampionInventorySkillItem();
			this.mc_skillIcon.Name = "mc_skillIcon";
			// The icon ignores the mouse, so pointer input goes to this button instead of the icon
			// or its children.
			this.mc_skillIcon.MouseChildren = false;
			this.mc_skillIcon.MouseEnabled = false;
			this.mc_content.AddChild(this.mc_skillIcon);
			this.tf_description = new TextBase();
			this.tf_description.Name = "tf_description";
			this.tf_description.X = 200f;
			// Thai and Korean start the description 13 units lower (65 instead of 52) and, below,
			// use looser leading (1 instead of -3).
			this.tf_description.Y = (float)((LocalizationManager.CurrentLanguage == LanguageInfo.Thai || LocalizationManager.CurrentLanguage == LanguageInfo.Korean) ? 65 : 52);
			this.tf_description.Width = 635f;
			this.tf_description.Height = 215f;
			this.tf_description.Leading = ((LocalizationManager.CurrentLanguage == LanguageInfo.Thai || LocalizationManager.CurrentLanguage == LanguageInfo.Korean) ? 1 : -3);
			this.tf_description.FontName = "Roboto";
			this.tf_description.FontSize = 35;
			this.tf_description.Multiline = true;
			this.tf_description.TextColor = 8950472u;
			this.tf_description.Align = TextFormatAlign.Left;
			this.tf_description.VAlign = TextFormatVAlign.Top;
			this.tf_description.AntiSpillType = AntiSpillType.AntiSpill;
			this.tf_description.UseDefaultShadow = false;
			// The description and name fields are children of this item itself, not of mc_content.
			base.AddChild(this.tf_description);
			this.tf_level = new TextBase();
			this.tf_level.Name = "tf_level";
			this.tf_level.X = 760f;
			this.tf_level.Y = 30f;
			this.tf_level.FontName = "Roboto";
			this.tf_level.FontSize = 30;
			this.tf_level.TextColor = 15396086u;
			this.tf_level.Align = TextFormatAlign.Right;
			this.tf_level.UseDefaultShadow = false;
			this.tf_name = new TextBase();
			this.tf_name.Name = "tf_name";
			this.tf_name.X = 200f;
			this.tf_name.Y = 30f;
			this.tf_name.FontName = "BebasNeue";
			this.tf_name.FontSize = 50;
			this.tf_name.TextColor = 15396086u;
			this.tf_name.Width = 550f;
			this.tf_name.Align = TextFormatAlign.Left;
			this.tf_name.UseDefaultShadow = false;
			this.tf_name.Filters = TextColors.LightBlueShadowLarge;
			// The name is shown in capitals whatever the case of the localized string.
			this.tf_name.IsUpperCase = true;
			base.AddChild(this.tf_name);
		}

		public override Rectangle UpdateLocalBounds()
		{
			// The width is fixed at 850. With the description's 215 height, the text side needs
			// 265, so the icon side sets the height only when the icon is more than 255 tall.
			float height = System.Math.Max(this.tf_description.Height + 50f, this.mc_skillIcon.Height + 10f);
			return new Rectangle(0f, 0f, 850f, height);
		}

		private void RefreshDisplay()
		{
			// A leader skill with an element fills the "element" placeholder of its name string
			// with the localized element name; for example, LeaderElement "Fire" looks up
			// menu.common_element_fire.
			if (this.SkillVO.IsLeader && !string.IsNullOrEmpty(this.SkillVO.LeaderElement))
			{
				this.tf_name.Text = LocalizationManager.ParseStringID(this.SkillVO.LocId, new Dictionary<string, object>
				{
					{
						"element",
						LocalizationManager.FromStringID(string.Format("menu.common_element_{0}", this.SkillVO.LeaderElement.ToLower()))
					}
				});
			}
			else
			{
				this.tf_name.Text = LocalizationManager.FromStringID(this.SkillVO.LocId);
			}
			// A level of zero or below leaves the level text empty.
			this.tf_level.Text = ((this.SkillVO.Level > 0) ? string.Format("Level {0}", this.SkillVO.Level) : "");
			this.mc_skillIcon.SkillVO = this.SkillVO;
			// Variables are substituted only when the map has entries; a null or empty map uses
			// the plain localized string.
			if (this.SkillVO.DescVariables != null && this.SkillVO.DescVariables.Count > 0)
			{
				this.tf_description.Text = LocalizationManager.ParseStringID(this.SkillVO.DescriptionLocId, this.SkillVO.DescVariables);
			}
			else
			{
				this.tf_description.Text = LocalizationManager.FromStringID(this.SkillVO.DescriptionLocId);
			}
			// A valid bonus string is added on a new line after the description through an HTML
			// line break.
			if (LocalizationManager.IsStringValid(this.SkillVO.DescriptionBonusLocId))
			{
				TextBase textBase = this.tf_description;
				textBase.Text = textBase.Text + "<br>" + LocalizationManager.FromStringID(this.SkillVO.DescriptionBonusLocId);
			}
		}
	}
}
