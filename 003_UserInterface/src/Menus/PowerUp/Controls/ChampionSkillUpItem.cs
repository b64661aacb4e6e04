/*
 * Builds one card of the skill level-up popup: the leveled skill's icon item with its localized
 * name, a hidden "+N" level-gain label and a small tinted glow ring behind the icon. The card
 * stays still until PlayAnimation is called, which pops the label in from 5x scale and grows and
 * fades the ring. The IFastAccess members give token-based access to its six display fields and
 * hand names they do not own to Sprite.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation.Easing;
using static Ixtarex.Engine.UI.Animation.Tween;
using static Ixtarex.Engine.UI.Controls.ListView;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.PowerUp.Controls
{
    class ChampionSkillUpItem : Sprite, IFastAccess
    {
        #region UI Elements

        /// <summary>
        /// Display children created in the constructor; the IFastAccess members read and replace
        /// them by tokens 1 to 6, in the order they are declared here.
        /// </summary>
        private Sprite mc_content;
        private TextBase tf_skillName;
        private Sprite mc_amountHolder;
        private TextBase tf_amount;
        private ChampionInventorySkillItem mc_skillItem;
        private BitmapBase mc_ring;

        #endregion

        /// <summary>
        /// Name-to-token table shared by all instances, built on the first GetFastToken call.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// originalVo may be null, while leveledUpVo is needed because it supplies the icon's
        /// SkillVO and the name's StringID.
        /// </summary>
        public ChampionSkillUpItem(SkillVO originalVo, SkillVO leveledUpVo)
        {
            #region Content

            mc_content = new Sprite {Name = "mc_content"};
            AddChild(mc_content);

            tf_skillName = new TextBase
            {
                Name     = "tf_skillName",
                Width    = 300,
                X        = -50,
                Y        = 210,
                FontName = "Roboto-Bold",
                FontSize = 30,
                TextColor = 0xeaecf6,
                UseDefaultShadow = false,
                IsUpperCase = true
            };
            mc_content.AddChild(tf_skillName);

            mc_amountHolder = new Sprite {Name = "mc_amountHolder", X = 235, Y = 100 };
            mc_content.AddChild(mc_amountHolder);

            tf_amount = new TextBase
            {
                Name      = "tf_amount",
                Width     = 150,
                X         = -40,
                Y         = -20,
                FontName  = "BebasNeue",
                FontSize  = 100,
                TextColor = 0xeaecf6,
                UseDefaultShadow = false,
                Align     = TextFormatAlign.Center,
                IsUpperCase = true,
                Text      = "+1"
            };
            // The label shows the level gain, e.g. original level 3 and leveled-up level 5 give
            // "+2"; with no original it keeps the default "+1".
            if (originalVo != null)
            {
                tf_amount.Text = string.Format("+{0}", leveledUpVo.Level - originalVo.Level);
            }
            // Hidden until PlayAnimation fades it in.
            mc_amountHolder.Alpha = 0;
            mc_amountHolder.AddChild(tf_amount); 
            
            mc_skillItem = new ChampionInventorySkillItem
            {
                Name = "mc_skillItem", 
                SkillVO = leveledUpVo
            };
            mc_ring = new BitmapBase(menuMain.fx_circle_falloff)
            {
                Name = "mc_ring"
            };
            mc_ring.Center();
            Colorize.Tint(mc_ring, 0xfdff77, 100);
            // Starts at a tenth of full size so PlayAnimation can grow it to 5x, fifty times
            // larger.
            mc_ring.ScaleX = 0.1f;
            mc_ring.ScaleY = 0.1f;
            // Placed at the midpoint of the skill icon's bounds.
            mc_ring.X = mc_skillItem.Width * 0.5f;
            mc_ring.Y = mc_skillItem.Height * 0.5f;
            mc_content.AddChild(mc_ring);
            // The icon is added after the ring, so it draws on top and the ring glows from behind
            // it.
            mc_content.AddChild(mc_skillItem); 
            #endregion
            tf_skillName.StringID = leveledUpVo.LocId;
        }

        /// <summary>
        /// After a 400 delay the label shrinks from 5x to 1x over 200 while fading in with an
        /// overshooting Back ease, and the level-up sound plays when it lands; from 500 the ring
        /// grows to 5x and fades out over 450.
        /// </summary>
        public void PlayAnimation(SoundBridge soundBridge)
        {
            // Scale is set directly before the tween so the label begins each run at 5x.
            mc_amountHolder.ScaleX = 5;
            mc_amountHolder.ScaleY = 5;
            TweenDelegate onAmountAnimFinished = (ITween tween, object param) =>
            {
                soundBridge.PlaySFX("sfx_ui_skill_level_increased");
            };
            TweenMax.To(mc_amountHolder, 200, new {Delay = 400, Alpha = 1f, ScaleX = 1f, ScaleY = 1f, Ease = new EaseDelegate(Back.EaseOut), OnComplete = onAmountAnimFinished});
            TweenMax.To(mc_ring, 450, new {Delay = 500, Alpha = 0f, ScaleX = 5f, ScaleY = 5f});
        }

        #region IFastAccess Reflections

        /// <summary>
        /// Synchronized on a static method locks on the type, so concurrent first calls build the
        /// map only once.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int GetFastToken(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>(6) {
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.PowerUp.Controls.ChampionSkillUpItem", "mc_content"), 1},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.PowerUp.Controls.ChampionSkillUpItem", "tf_skillName"), 2},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.PowerUp.Controls.ChampionSkillUpItem", "mc_amountHolder"), 3},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.PowerUp.Controls.ChampionSkillUpItem", "tf_amount"), 4},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.PowerUp.Controls.ChampionSkillUpItem", "mc_skillItem"), 5},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.PowerUp.Controls.ChampionSkillUpItem", "mc_ring"), 6},
                };
            }

            int token;
            // Names not declared here go to Sprite with level + 1, one more inheritance step; a
            // match is tagged with its level in bits 24 and up, e.g. mc_ring asked at level 2
            // returns 6 | 2 << 24 = 33554438.
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
            {
                token = Sprite.GetFastToken(fastTokenKey, level + 1);
            }
            else
            {
                token |= level << 24;
            }

            return token;
        }

        /// <summary>
        /// At level 0 the token selects one of this class's fields; any other level goes to the
        /// base with one level less, so level counts inheritance steps. An unknown token at level 0
        /// throws FastAccessException.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level == 0)
            {
                switch (token)
                {
                    case 1:
                        mc_content = (Sprite) value;
                        return;
                    case 2:
                        tf_skillName = (TextBase) value;
                        return;
                    case 3:
                        mc_amountHolder = (Sprite) value;
                        return;
                    case 4:
                        tf_amount = (TextBase) value;
                        return;
                    case 5:
                        mc_skillItem = (ChampionInventorySkillItem) value;
                        return;
                    case 6:
                        mc_ring = (BitmapBase) value;
                        return;
                    default:
                        throw new FastAccessException(token);
                }
            }
            base.SetFastValue(token, level - 1, value);
        }

        /// <summary>
        /// Reads by the same rules as SetFastValue: level 0 picks a field here, higher levels
        /// descend to the base, unknown tokens throw.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            object result;
            if (level == 0)
            {
                switch (token)
                {
                    case 1:
                        result = mc_content;
                        break;
                    case 2:
                        result = tf_skillName;
                        break;
                    case 3:
                        result = mc_amountHolder;
                        break;
                    case 4:
                        result = tf_amount;
                        break;
                    case 5:
                        result = mc_skillItem;
                        break;
                    case 6:
                        result = mc_ring;
                        break;
                    default:
                        throw new FastAccessException(token);
                }
            }
            else
            {
                result = base.GetFastValue(token, level - 1);
            }
            return result;
        }
        #endregion
    }
}
