/*
 * Builds and fills one row of a leaderboard list, for either a player or a guild ranking. The
 * constructor creates every child display object once, at fixed pixel positions. RefreshDisplay
 * then reads ItemVO and IsGuild, picks the frame art and score styling from the rank, writes the
 * texts, and shows or hides the player-only or guild-only children. For a player row it then loads
 * the portrait asynchronously. The IFastAccess members and atb map member names to integer tokens
 * and read or write fields by token, passing any token meant for an ancestor class on to the base
 * class with the level reduced by one.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UserInterface.Assets;
using UserInterface.Bridges.Leaderboard.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Managers;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface.Menus.Leaderboards.Controls
{
    /// <summary>
    /// A row control whose children are created in the constructor and kept for its lifetime, so a
    /// row can be refilled by changing ItemVO and IsGuild and calling RefreshDisplay again.
    /// </summary>
    public class RankItem : Sprite, IFastAccess
    {
        private AssetBase mc_background;

        private AssetBase mc_selectedBackground;

        private Sprite mc_portraitBg;

        private ImageLoaderBase mc_portrait;

        private TextBase tf_userName;

        private TextBase tf_userLevel;

        private TextBase tf_rank;

        private TextBase tf_score;

        private BattleRating mc_battleRating;

        private TextBase tf_alias;

        private TextBase tf_members;

        private BitmapBase mc_battleRatingIcon;
        
        /// <summary>
        /// Lazily built map from member keys to tokens 1 to 16, shared by all instances and filled
        /// on the first call to atb.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Read by RefreshDisplay only, so changing it has no visible effect until RefreshDisplay
        /// runs again.
        /// </summary>
        public bool IsGuild
        {
            get;
            set;
        }

        /// <summary>
        /// Data shown by the row; a null value makes RefreshDisplay do nothing and leaves the
        /// previous content on screen.
        /// </summary>
        public RankVO ItemVO
        {
            get;
            set;
        }

        /// <summary>
        /// Fixed size reported as this row's local bounds, set once in the constructor.
        /// </summary>
        public Rectangle BoundsRect
        {
            get;
            private set;
        }

        /// <summary>
        /// Has no backing field of its own: the selected frame's visibility is the flag, so reading
        /// it reflects any direct change to mc_selectedBackground.Visible.
        /// </summary>
        public bool IsPlayer
        {
            get => mc_selectedBackground.Visible;
            set => mc_selectedBackground.Visible = value;
        }

        public RankItem()
        {
            mc_background = new AssetBase(menuLeaderboards.leaderboard_frame_normal)
            {
                Name = "mc_background"
            };
            AddChild(this.mc_background);
            mc_selectedBackground = new AssetBase(menuLeaderboards.leaderboard_frame_normal_selected)
            {
                Name = "mc_selectedBackground",
                X = -35f,
                Y = -24f,
                Visible = false
            };
            AddChild(this.mc_selectedBackground);
            // The backdrop sits behind the portrait and is 6 pixels wider and taller, so the 109
            // by 100 loader at (128, 14) leaves a 3 pixel border on every side of the backdrop at
            // (125, 11).
            mc_portraitBg = Draw.DrawRectangle(0f, 0f, 115f, 106f, 5597864u);
            mc_portraitBg.Name = "mc_portraitBg";
            mc_portraitBg.X = 125f;
            mc_portraitBg.Y = 11f;
            AddChild(this.mc_portraitBg);
            mc_portrait = new ImageLoaderBase(109f, 100f)
            {
                Name = "mc_portrait",
                X = 128f,
                Y = 14f
            };
            // Clears the loader's own Graphics right after construction, so the loader starts with
            // no drawing of its own.
            mc_portrait.Graphics.Clear();
            AddChild(this.mc_portrait);
            tf_alias = new TextBase
            {
                Name = "tf_alias",
                X = 110f,
                Y = 60f,
                Width = 150f,
                FontName = "BebasNeue",
                FontSize = 60,
                TextColor = 13543423u,
                UseDefaultShadow = false,
                Align = TextFormatAlign.Center,
                IsUpperCase = true,
                Visible = false
            };
            AddChild(this.tf_alias);
            tf_members = new TextBase
            {
                Name = "tf_members",
                X = 560f,
                Y = 60f,
                Width = 400f,
                FontName = "Roboto",
                FontSize = 30,
                TextColor = 10600446u,
                UseDefaultShadow = false,
                IsUpperCase = false,
                Align = TextFormatAlign.Left
            };
            AddChild(this.tf_members);
            mc_battleRatingIcon = new BitmapBase(menuGuild.guild_ranking_icon_BR)
            {
                Name = "mc_battleRatingIcon",
                X = 980f,
                Y = 15f
            };
            AddChild(this.mc_battleRatingIcon);
            tf_rank = new TextBase
            {
                Name = "tf_rank",
                X = 0f,
                Y = 71f,
                Width = 125f,
                FontName = "BebasNeue",
                FontSize = 80,
                TextColor = 15396086u,
                Filters = TextColors.BasicShadow,
                IsUpperCase = false,
                Align = TextFormatAlign.Center
            };
            AddChild(this.tf_rank);
            // The Y positions of the user name and level are computed from mc_background.Height,
            // so the background has to be created before them.
            tf_userName = new TextBase
            {
                Name = "tf_userName",
                X = 290f,
                Y = mc_background.Height * 0.5f - 20f,
                Width = 600f,
                FontName = "BebasNeue",
                FontSize = 50,
                TextColor = 15396086u,
                UseDefaultShadow = false,
                IsUpperCase = true,
                Align = TextFormatAlign.Left
            };
            AddChild(this.tf_userName);
            tf_userLevel = new TextBase
            {
                Name = "tf_userLevel",
                X = 290f,
                Y = mc_background.Height * 0.5f + 23f,
                Width = 600f,
                FontName = "BebasNeue",
                FontSize = 30,
                TextColor = 10600446u,
                UseDefaultShadow = false,
                IsUpperCase = false,
                Align = TextFormatAlign.Left
            };
            AddChild(this.tf_userLevel);
            // Only the Y position is set here; RefreshDisplay sets X after measuring the user
            // name.
            mc_battleRating = new BattleRating
            {
                Name = "mc_battleRating",
                ScaleY = 0.75f,
                ScaleX = 0.75f,
                Y = 13f
            };
            AddChild(this.mc_battleRating);
            tf_score = new TextBase
            {
                Name = "tf_score",
                X = 1070f,
                Y = 54f,
                Width = 200f,
                FontName = "BebasNeue",
                FontSize = 80,
                UseDefaultShadow = false,
                IsUpperCase = false,
                Align = TextFormatAlign.Center
            };
            AddChild(this.tf_score);
            // The hit area is the portrait backdrop's bounds in this row's coordinate space, so it
            // depends on the backdrop's position and size having been set above.
            base.HitRect = mc_portraitBg.GetBounds(this);
            // 1288 by 127 is returned by UpdateLocalBounds no matter how wide the text children
            // grow.
            BoundsRect = new Rectangle(0f, 0f, 1288f, 127f);
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or catch its exceptions. Everything up
        /// to the first await runs synchronously, and the portrait appears later.
        /// </summary>
        public async void RefreshDisplay()
        {
            if (ItemVO != null)
            {
                // Ranks 1, 2 and 3 get their own frame and a glow on the score. Any other value,
                // including 0 or a negative rank, falls to the default case.
                switch (ItemVO.Rank)
                {
                    case 1:
                        mc_background.Img = (IsGuild ? menuGuild.guild_ranking_frame_gold : menuLeaderboards.leaderboard_frame_gold);
                        tf_score.TextColor = 15396086u;
                        tf_score.Filters = new Filter[1]
                        {
                            new GlowFilter(Color32.FromARGB(1722385450u), 28f, 24f, 2f)
                        };
                        break;
                    case 2:
                        mc_background.Img = (IsGuild ? menuGuild.guild_ranking_frame_silver : menuLeaderboards.leaderboard_frame_silver);
                        tf_score.TextColor = 15396086u;
                        tf_score.Filters = new Filter[1]
                        {
                            new GlowFilter(Color32.FromARGB(1719895948u), 28f, 24f, 2f)
                        };
                        break;
                    case 3:
                        mc_background.Img = (IsGuild ? menuGuild.guild_ranking_frame_bronze : menuLeaderboards.leaderboard_frame_bronze);
                        tf_score.TextColor = 15396086u;
                        tf_score.Filters = new Filter[1]
                        {
                            new GlowFilter(Color32.FromARGB(1722831415u), 28f, 24f, 2f)
                        };
                        break;
                    default:
                        // The default case sets the score colour and filter back to their plain
                        // values, so a reused row that held a top-three rank loses its glow.
                        mc_background.Img = (IsGuild ? menuGuild.guild_ranking_frame : menuLeaderboards.leaderboard_frame_normal);
                        tf_score.TextColor = 10600446u;
                        tf_score.Filters = TextColors.BasicShadow;
                        break;
                }
                // The name text is set before its TextWidth is read two lines below, because the
                // battle rating is placed from that width.
                tf_userName.Text = LocalizationManager.ApplyIdealFont(ItemVO.Name);
                tf_userLevel.Text = LocalizationManager.FromStringID("menu.arena_level") + " " + ItemVO.Level;
                // Puts the battle rating 20 pixels after the end of the name. For example, a name
                // 200 pixels wide gives 290 + 200 + 20 = 510.
                mc_battleRating.X = tf_userName.X + tf_userName.TextWidth + 20f;
                mc_battleRating.BattleRatingAmount = ItemVO.BattleRating;
                tf_rank.Text = ItemVO.Rank.ToString();
                tf_score.Text = ItemVO.Score.ToString();
                // Player rows show the portrait, its backdrop and the battle rating, while guild
                // rows show the alias, the member count and the battle rating icon. Each flag is
                // set on both paths, so switching a reused row between modes leaves no stale child
                // visible.
                mc_portrait.Visible = (mc_battleRating.Visible = !IsGuild);
                tf_members.Visible = IsGuild;
                mc_battleRatingIcon.Visible = IsGuild;
                mc_portraitBg.Visible = !IsGuild;
                tf_alias.Visible = IsGuild;
                if (IsGuild)
                {
                    tf_alias.Text = LocalizationManager.ApplyIdealFont(ItemVO.Alias);
                    // The localized member string gets two arguments: the member count as text and
                    // the fixed string "30".
                    string stringId = "guild.member_amount";
                    object[] parameters = new object[2];
                    parameters[0] = ItemVO.Members.ToString();
                    parameters[1] = "30";
                    tf_members.Text = LocalizationManager.ParseStringID(stringId, parameters);
                }
                else
                {
                    // Control returns to the caller at this await. ItemVO is read again after it,
                    // so a row refilled while the load is pending uses the newer data for the
                    // fallback.
                    ImageLoadingResult imageLoadingResult = await mc_portrait.Load(ItemVO.Portrait);
                    // On failure, FakePortrait is loaded instead. The result of that second load
                    // is not checked.
                    if (!imageLoadingResult.Success)
                    {
                        await mc_portrait.Load(ItemVO.FakePortrait);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the fixed BoundsRect instead of measuring the children, so layout code sees
        /// every row at the same size.
        /// </summary>
        public override Rectangle UpdateLocalBounds()
        {
            return BoundsRect;
        }

        /// <summary>
        /// Writes a member by token. Level 0 targets this class's own members, tokens 1 to 16. Any
        /// higher level is passed to the base class with the level reduced by one.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
            }
            else
            {
                // Each case casts value to the member's type, so a wrong type throws
                // InvalidCastException, and a null value for the bool cases throws when it is
                // unboxed.
                switch (token)
                {
                    case 1:
                        this.mc_background = (AssetBase)value;
                        break;
                    case 2:
                        this.mc_selectedBackground = (AssetBase)value;
                        break;
                    case 3:
                        this.mc_portraitBg = (Sprite)value;
                        break;
                    case 4:
                        this.mc_portrait = (ImageLoaderBase)value;
                        break;
                    case 5:
                        this.tf_userName = (TextBase)value;
                        break;
                    case 6:
                        this.tf_userLevel = (TextBase)value;
                        break;
                    case 7:
                        this.tf_rank = (TextBase)value;
                        break;
                    case 8:
                        this.tf_score = (TextBase)value;
                        break;
                    case 9:
                        this.mc_battleRating = (BattleRating)value;
                        break;
                    case 10:
                        this.tf_alias = (TextBase)value;
                        break;
                    case 11:
                        this.tf_members = (TextBase)value;
                        break;
                    case 12:
                        this.mc_battleRatingIcon = (BitmapBase)value;
                        break;
                    case 13:
                        this.IsGuild = (bool)value;
                        break;
                    case 14:
                        this.ItemVO = (RankVO)value;
                        break;
                    case 15:
                        this.BoundsRect = (Rectangle)value;
                        break;
                    case 16:
                        // Setting IsPlayer changes the selected frame's visibility, the same as
                        // the property setter.
                        this.IsPlayer = (bool)value;
                        break;
                    default:
                        // Unknown tokens at this level throw instead of being ignored.
                        throw new FastAccessException(token);
                }
            }
        }

        /// <summary>
        /// Reads a member by token, using the same level rule and token numbers as SetFastValue.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            }
            switch (token)
            {
                case 1:
                    return this.mc_background;
                case 2:
                    return this.mc_selectedBackground;
                case 3:
                    return this.mc_portraitBg;
                case 4:
                    return this.mc_portrait;
                case 5:
                    return this.tf_userName;
                case 6:
                    return this.tf_userLevel;
                case 7:
                    return this.tf_rank;
                case 8:
                    return this.tf_score;
                case 9:
                    return this.mc_battleRating;
                case 10:
                    return this.tf_alias;
                case 11:
                    return this.tf_members;
                case 12:
                    return this.mc_battleRatingIcon;
                case 13:
                    return this.IsGuild;
                case 14:
                    return this.ItemVO;
                case 15:
                    return this.BoundsRect;
                case 16:
                    // Returns the selected frame's current visibility, boxed as a bool.
                    return this.IsPlayer;
                default:
                    throw new FastAccessException(token);
            }
        }
        
        /// <summary>
        /// Synchronized on a static method locks on the type, so two threads cannot build the map
        /// at the same time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int atb(FastTokenKey fastTokenKey, int level)
        {
            if (RankItem.__FastAccessMap == null)
            {
                // The capacity of 16 matches the number of entries, and each number matches the
                // case of the same member in SetFastValue and GetFastValue, so these three places
                // have to be changed together.
                RankItem.__FastAccessMap = new Dictionary<FastTokenKey, int>(16)
                {
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "mc_background"),
                        1
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "mc_selectedBackground"),
                        2
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "mc_portraitBg"),
                        3
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "mc_portrait"),
                        4
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "tf_userName"),
                        5
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "tf_userLevel"),
                        6
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "tf_rank"),
                        7
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "tf_score"),
                        8
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "mc_battleRating"),
                        9
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "tf_alias"),
                        10
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "tf_members"),
                        11
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "mc_battleRatingIcon"),
                        12
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "IsGuild"),
                        13
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "ItemVO"),
                        14
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "BoundsRect"),
                        15
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Leaderboards.Controls.RankItem", "IsPlayer"),
                        16
                    }
                };
            }
            int result;
            if (!RankItem.__FastAccessMap.TryGetValue(fastTokenKey, out result))
            {
                // The value from Sprite's lookup is returned unchanged, without adding this level
                // in the upper bits.
                result = Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
            }
            else
            {
                // Tokens stay below 2^24, so the level bits never overlap the token number.
                result |= level << 24;
            }
            return result;
        }
    }
}
