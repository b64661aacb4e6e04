/*
 * Shows one chat user as a row with a framed portrait, a level badge, the player name with an
 * optional guild tag, and a scaled battle rating. The constructor builds every child once at fixed
 * coordinates. RefreshData then fills them from the public ChatUserVo field, so callers set that
 * field first and call RefreshData after each change. A null ChatUserVo leaves the current
 * contents untouched. The IFastAccess members read and write the value object and the five child
 * fields by token, and pass deeper levels to Sprite.
 */
using Ixtarex.Aspects;
using UserInterface.Bridges.Chat.VO;
using UserInterface.Components;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Managers;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.Menus.Chat.Controls
{
    public class ChatUserItem : Sprite, IFastAccess
    {
        #region Fast Access Auto Method

        /// <summary>
        /// Tokens 1 to 6 follow __FastAccessMap. Replacing a child here only reassigns the field
        /// and does not add the new object to the display list.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level == 0)
            {
                int _fastToken = token;
                switch (_fastToken)
                {
                    case 1:
                        ChatUserVo = (ChatUserVO)value;
                        break;
                    case 2:
                        mc_portraitFrame = (Sprite)value;
                        break;
                    case 3:
                        mc_portrait = (AssetBase)value;
                        break;
                    case 4:
                        tf_playerName = (TextBase)value;
                        break;
                    case 5:
                        tf_playerLevel = (TextBase)value;
                        break;
                    case 6:
                        mc_battleRating = (BattleRating)value;
                        break;
                    default:
                        throw new FastAccessException(token);
                }
            }
            else
            {
                base.SetFastValue(token, level - 1, value);
            }
        }

        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level == 0)
            {
                int _fastToken = token;
                switch (_fastToken)
                {
                    case 1:
                        return ChatUserVo;
                    case 2:
                        return mc_portraitFrame;
                    case 3:
                        return mc_portrait;
                    case 4:
                        return tf_playerName;
                    case 5:
                        return tf_playerLevel;
                    case 6:
                        return mc_battleRating;
                    default:
                        throw new FastAccessException(token);
                }
            }
            else
            {
                return base.GetFastValue(token, level - 1);
            }
        }

        /// <summary>
        /// Uses the same lookup as the list class: this class's own map first, otherwise Sprite
        /// with level + 1, with the level stored from bit 24 upward.
        /// </summary>
        protected new static int GetFastToken(FastTokenKey fastTokenKey, int level)
        {
            if (!__FastAccessMap.ContainsKey(fastTokenKey))
                return (Sprite.GetFastToken(fastTokenKey, level + 1));
            else
                return (__FastAccessMap[fastTokenKey] | (level << 24));
        }

        private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, int> {
		{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Chat.Controls.ChatUserItem", "ChatUserVo"), 1 },
		{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Chat.Controls.ChatUserItem", "mc_portraitFrame"), 2 },
		{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Chat.Controls.ChatUserItem", "mc_portrait"), 3 },
		{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Chat.Controls.ChatUserItem", "tf_playerName"), 4 },
		{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Chat.Controls.ChatUserItem", "tf_playerLevel"), 5 },
		{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Chat.Controls.ChatUserItem", "mc_battleRating"), 6 },
	};

        #endregion


        public ChatUserVO ChatUserVo;

        private Sprite mc_portraitFrame;
        private AssetBase mc_portrait;
        private TextBase tf_playerName;
        private TextBase tf_playerLevel;
		private BattleRating mc_battleRating;

        /// <summary>
        /// Children are added in this order, so later ones draw over earlier ones: the level text
        /// lies over its background, which lies over the portrait's corner.
        /// </summary>
        public ChatUserItem()
        {
            // The 92-square frame sits at Y 4. The portrait at (3, 7) is later sized to 86, which
            // leaves 3 pixels of frame on each side: 3 + 86 + 3 = 92.
            mc_portraitFrame = Draw.DrawRectangle(0f, 0f, 92, 92, 0x657DC1);
            mc_portraitFrame.Name = "mc_portraitFrame";
            mc_portraitFrame.Y = 4;
            AddChild(mc_portraitFrame);

            mc_portrait = new AssetBase();
            mc_portrait.Name = "mc_portrait";
            mc_portrait.X = 3;
            mc_portrait.Y = 7;
            AddChild(mc_portrait);

            // The level background is kept only as a local, so nothing in this class can reach or
            // change it after construction.
            var mc_levelBg = Draw.DrawRectangle(34, 35, 0x2B3771);
            mc_levelBg.Name = "mc_levelBg";
            mc_levelBg.X = 58;
            mc_levelBg.Y = 62;
            AddChild(mc_levelBg);

            // This child's display name is tf_userName, while the field and its fast-access key
            // use tf_playerName.
            tf_playerName = new TextBase();
            tf_playerName.Name = "tf_userName";
            tf_playerName.FontName = "Roboto";
            tf_playerName.FontSize = 30;
            tf_playerName.TextColor = 0xEAECF6;
            tf_playerName.X = 110;
            tf_playerName.Y = 15;
            tf_playerName.Width = 250;
            tf_playerName.Align = TextFormatAlign.Left;
            AddChild(tf_playerName);

            tf_playerLevel = new TextBase();
            tf_playerLevel.Name = "tf_playerLevel";
            tf_playerLevel.X = 26;
            tf_playerLevel.Y = 78;
            tf_playerLevel.FontName = "BebasNeue";
            tf_playerLevel.FontSize = 30;
            tf_playerLevel.TextColor = 0xEAECF6;
            tf_playerLevel.Width = 100;
            tf_playerLevel.IsUpperCase = true;
            AddChild(tf_playerLevel);

            mc_battleRating = new BattleRating();
            mc_battleRating.Name = "mc_battleRating";
            // Setting both axes to 0.6 keeps the rating's proportions. It shares X 110 with the
            // name and sits below it at Y 45.
            mc_battleRating.ScaleX = mc_battleRating.ScaleY = 0.6f;
            mc_battleRating.X = 110;
            mc_battleRating.Y = 45;
            AddChild(mc_battleRating);
        }

		public void RefreshData()
		{
			if (ChatUserVo != null)
			{
				// A null or empty avatar falls back to a fixed portrait file. Otherwise the avatar
				// value becomes the file name, so avatar X loads _loaded/heroPortraits/X.png.
				if (string.IsNullOrEmpty(ChatUserVo.Avatar))
					mc_portrait.LoadBitmap("_loaded/heroPortraits/allytower_neutral.png");
				else
					mc_portrait.LoadBitmap("_loaded/heroPortraits/" + ChatUserVo.Avatar + ".png");

				// Width and height are set after the load call, which forces the portrait to 86 by
				// 86 inside the frame.
				mc_portrait.Width = 86;
				mc_portrait.Height = 86;

				// With a guild alias, the text is a colored bracketed tag, a space, then the name.
				// Each part goes through ApplyIdealFont on its own, so alias A and name B give [A]
				// inside a font color element, followed by " B".
				if (string.IsNullOrEmpty(ChatUserVo.GuildAlias))
					tf_playerName.Text = LocalizationManager.ApplyIdealFont(ChatUserVo.PlayerName);
				else
					tf_playerName.Text = "<font color='#8669cd'>[" + LocalizationManager.ApplyIdealFont(ChatUserVo.GuildAlias) + "]</font> " +
					LocalizationManager.ApplyIdealFont(ChatUserVo.PlayerName);

				// The level is shown as plain decimal text, so level 12 becomes "12".
				tf_playerLevel.Text = ChatUserVo.PlayerLevel.ToString();
				mc_battleRating.BattleRatingAmount = ChatUserVo.BattleRating;
			}
		}
    }
}
