/*
 * Shows a skill icon with a circular cooldown overlay of the same size on top. Assigning SkillIcon
 * starts an unawaited load that retries with DefaultSkillIcon when the load reports failure, so
 * DefaultSkillIcon should be set first. Assigning CooldownRemainingRatio updates the bar fill and,
 * through IsInCooldown, shows the overlay and dims the icon.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.Drawing;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;

using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Menus.HUD.Controls
{
    public class HUDChampionPortraitSkill : Sprite
    {
        private string _skillIcon;
        private float _cooldownRemainingRatio;
        private bool _isInCooldown;

        private CircularBar mc_cooldown;
        private ImageLoaderBase mc_skillIcon;

        public string DefaultSkillIcon { get; set; }

        public string SkillIcon
        {
            get { return _skillIcon; }
            set
            {
                if (_skillIcon == value) return;

                _skillIcon = value;
                // The setter returns before the image arrives; loadSkillIcon reads _skillIcon
                // synchronously before its first await, so it uses the value just stored.
                MoreAsync.FireAndForgetTask(loadSkillIcon());
            }
        }

        public float CooldownRemainingRatio
        {
            get { return _cooldownRemainingRatio; }
            set
            {
                _cooldownRemainingRatio = value;
                // The bar shows elapsed cooldown: 0.25 remaining gives a fill of 0.75, and 0
                // remaining gives a full bar while the overlay is hidden.
                mc_cooldown.Ratio = 1 - _cooldownRemainingRatio;
                IsInCooldown = _cooldownRemainingRatio > 0;
            }
        }

        public bool IsInCooldown
        {
            get { return _isInCooldown; }
            set
            {
                _isInCooldown = value;
                mc_cooldown.Visible = _isInCooldown;
                mc_skillIcon.Alpha = _isInCooldown ? 0.4f : 1;
            }
        }

        public HUDChampionPortraitSkill()
        {
            mc_skillIcon = new ImageLoaderBase(105, 105);
            mc_skillIcon.Name = "mc_skillIcon";
            AddChild(mc_skillIcon);

            mc_cooldown = new CircularBar("./Menus/assets/png/" + Assets.menuHUD.hud_skill_bar_cooldown, 90, 100, 0);
            mc_cooldown.Name = "mc_cooldown";
            mc_cooldown.Clockwise = true;
            mc_cooldown.Ratio = 1;
            // Matches the icon's size so the overlay covers it exactly.
            mc_cooldown.Width = mc_skillIcon.Width;
            mc_cooldown.Height = mc_skillIcon.Height;
            mc_cooldown.Visible = false;
            AddChild(mc_cooldown);
        }

        private async Task loadSkillIcon()
        {
            var result = await mc_skillIcon.Load(_skillIcon);

            // Only a failed result triggers the fallback; the fallback load's own result is not
            // checked.
            if (!result.Success)
            {
                await mc_skillIcon.Load(DefaultSkillIcon);
            }
        }
    }
}
