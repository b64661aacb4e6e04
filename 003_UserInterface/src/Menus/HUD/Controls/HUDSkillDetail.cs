/*
 * Builds a skill panel with a name and a level on one row and a multiline description below, over
 * a rounded background sized to the description. The constructor lays out the three text fields
 * from textWidth and sets Level to 1. SkillDescription's setter writes the text and then rebuilds
 * the background, so the panel's height follows the description. The IFastAccess methods and axt
 * map field and property names to integer tokens for reading and writing by token.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Managers;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface.Menus.HUD.Controls
{
    public class HUDSkillDetail : Control, IFastAccess
    {
        /// <summary>
        /// The name and level fields take half of this width each, and the background adds 20 to
        /// it. It is read only in the constructor and RefreshBackground, so changing it later
        /// affects only the next background rebuild.
        /// </summary>
        private float textWidth = 800f;

        /// <summary>
        /// Starts at -1 so that the constructor's Level = 1 differs from it and fills tf_level's
        /// text.
        /// </summary>
        private int level = -1;

        private TextBase tf_name;

        private TextBase tf_level;

        private TextBase tf_description;

        private Sprite mc_background;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        public SkillData Skill { get; set; }

        public string SkillDescription
        {
            get => tf_description.Text;
            set
            {
                tf_description.Text = value;
                RefreshBackground();
            }
        }

        /// <summary>
        /// Setting the same value again does nothing. A new value is passed as an argument to
        /// LocalizationManager.ParseStringID along with the menu string ID.
        /// </summary>
        public int Level
        {
            get => level;
            set
            {
                if (level != value)
                {
                    level = value;
                    tf_level.Text = LocalizationManager.ParseStringID("menu.champions_skills_bonuslevel_abbr", level);
                }
            }
        }

        /// <summary>
        /// With a null skill, the null-conditional checks send the name down the SkillID branch,
        /// which yields null.
        /// </summary>
        public HUDSkillDetail(SkillData skill)
        {
            Skill = skill;
            tf_name  = new TextBase();
            tf_name.Name = "tf_name";
            tf_name.X = 10f;
            tf_name.Y = 20f;
            tf_name.FontName = "Roboto-Bold";
            tf_name.FontSize = 26;
            tf_name.TextColor = 16768374u;
            tf_name.Width = textWidth * 0.5f;
            tf_name.Align = TextFormatAlign.Left;
            tf_name.UseDefaultShadow = false;
            tf_name.IsUpperCase = true;
            // A skill without a LocId shows its raw SkillID as literal text; otherwise the field
            // gets LocId as its StringID.
            if (string.IsNullOrEmpty(Skill?.LocId))
            {
                tf_name.Text = Skill?.SkillID;
            }
            else
            {
                tf_name.StringID = Skill.LocId;
            }
            AddChild(tf_name);

            tf_level  = new TextBase();
            tf_level.Name = "tf_level";
            // Starts just past the name field's half width, so both fields share one row, e.g. 10
            // + 400 = 410 with the default 800.
            tf_level.X = 10f + textWidth * 0.5f;
            tf_level.Y = 20f;
            tf_level.FontName = "Roboto";
            tf_level.FontSize = 26;
            tf_level.TextColor = 15396086u;
            tf_level.Width = textWidth * 0.5f;
            tf_level.Align = TextFormatAlign.Right;
            tf_level.UseDefaultShadow = false;
            // This has to run after tf_level is created, because the Level setter writes into it.
            // tf_level is added as a child once its text is set.
            Level = 1;
            AddChild(tf_level);

            tf_description  = new TextBase();
            tf_description.Name = "tf_description";
            tf_description.X = 10f;
            tf_description.Y = 50f;
            tf_description.FontName = "Roboto";
            tf_description.FontSize = 26;
            tf_description.TextColor = 15396086u;
            tf_description.Width = textWidth;
            tf_description.Align = TextFormatAlign.Left;
            tf_description.VAlign = TextFormatVAlign.Center;
            tf_description.UseDefaultShadow = false;
            tf_description.AntiSpillType = AntiSpillType.None;
            tf_description.Multiline = true;
            // No background exists yet; it is created only when SkillDescription is first set.
            AddChild(tf_description);
        }

        /// <summary>
        /// Rebuilds instead of redrawing: any old sprite is removed, and a new one is inserted at
        /// index 0 so it sits beneath the text fields. Its height follows the description, e.g. Y
        /// 50 plus 10 plus a 120 text height gives 180. Its width is textWidth + 20, which is 820
        /// by default.
        /// </summary>
        private void RefreshBackground()
        {
            if (mc_background != null)
            {
                RemoveChild(mc_background);
            }

            mc_background  = new Sprite();
            mc_background.Name = "mc_background";
            mc_background.Graphics.BeginFill(Color32.FromARGB(1711276032u));
            mc_background.Graphics.LineStyle(16777215u, 2f);
            mc_background.Graphics.DrawRoundRect(0f, 0f, textWidth + 20f, tf_description.Y + 10f + tf_description.TextHeight, 15f);
            mc_background.Graphics.EndFill();
            AddChildAt(mc_background, 0);
        }

        /// <summary>
        /// A nonzero level goes to the base with level minus one. Tokens 1 to 6 set raw fields, and
        /// 7 to 9 go through the properties. So token 8 rebuilds the background and token 9 may
        /// rewrite tf_level, while token 2 changes level without touching the text.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                base.SetFastValue(token, level - 1, value);
                return;
            }

            switch (token)
            {
                case 1:
                    textWidth = (float) value;
                    break;

                case 2:
                    this.level = (int) value;
                    break;

                case 3:
                    tf_name = (TextBase) value;
                    break;

                case 4:
                    tf_level = (TextBase) value;
                    break;

                case 5:
                    tf_description = (TextBase) value;
                    break;

                case 6:
                    mc_background = (Sprite) value;
                    break;

                case 7:
                    this.Skill = (SkillData) value;
                    break;

                case 8:
                    this.SkillDescription = (string) value;
                    break;

                case 9:
                    this.Level = (int) value;
                    break;

                default:
                    throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// Reads the same tokens; 2 and 9 both return the stored level.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            object obj;
            if (level != 0)
            {
                obj = base.GetFastValue(token, level - 1);
            }
            else
            {
                switch (token)
                {
                    case 1:
                        obj = textWidth;
                        break;

                    case 2:
                        obj = this.level;
                        break;

                    case 3:
                        obj = tf_name;
                        break;

                    case 4:
                        obj = tf_level;
                        break;

                    case 5:
                        obj = tf_description;
                        break;

                    case 6:
                        obj = mc_background;
                        break;

                    case 7:
                        obj = this.Skill;
                        break;

                    case 8:
                        obj = this.SkillDescription;
                        break;

                    case 9:
                        obj = this.Level;
                        break;

                    default:
                        throw new FastAccessException(token);
                }
            }

            return obj;
        }

        /// <summary>
        /// This map is built lazily under a type lock and holds nine entries. A miss goes to axh
        /// with level + 1, and a hit ORs level &lt;&lt; 24 into the token, e.g. token 9 at level 1
        /// gives 16777225.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int axt(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>(9)
                {
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillDetail", "textWidth")] = 1,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillDetail", "level")] = 2,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillDetail", "tf_name")] = 3,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillDetail", "tf_level")] = 4,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillDetail", "tf_description")] = 5,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillDetail", "mc_background")] = 6,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillDetail", "Skill")] = 7,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillDetail", "SkillDescription")] = 8,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDSkillDetail", "Level")] = 9
                };
            }

            if (!__FastAccessMap.TryGetValue(fastTokenKey, out var num))
            {
                num = axh(fastTokenKey, level + 1);
            }
            else
            {
                num |= level << 24;
            }

            return num;
        }
    }
}
