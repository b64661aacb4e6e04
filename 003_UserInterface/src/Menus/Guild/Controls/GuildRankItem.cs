/*
 * Draws one row of the guild leaderboard. The constructor lays out a frame, text fields and a
 * battle-rating icon at fixed positions. RefreshDisplay fills them from the RankVO in ItemVO, and
 * for ranks 1 to 3 it swaps the frame and restyles the score. The row ignores the mouse and uses
 * one fixed 1288 by 127 rectangle as both BoundsRect and HitRect. The IFastAccess members read and
 * write fields and properties by small integer tokens. GetFastAccessToken builds the token map
 * once and hands unknown keys to Sprite with a raised level, and SetFastValue and GetFastValue
 * pass any nonzero level down to the base class.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.Leaderboard.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.Guild.Controls
{
	internal class GuildRankItem : Sprite, IFastAccess
	{
		#region Fields
		/// <summary>
		/// Frame bitmap. RefreshDisplay swaps its Img between the plain, gold, silver and bronze
		/// frames according to rank.
		/// </summary>
		private BitmapBase mc_background;
		
		private TextBase tf_userName;
		
		private TextBase tf_alias;
		
		private TextBase tf_userLevel;
		
		private TextBase tf_rank;
		
		/// <summary>
		/// Shows the formatted score. Its color and filters are set per rank in RefreshDisplay, so
		/// the constructor gives it only font, size, alignment and position.
		/// </summary>
		private TextBase tf_battleRating;

		private TextBase tf_members;
		
		private BitmapBase mc_battleRating;

		/// <summary>
		/// Maps member keys to member tokens. It is built on the first GetFastAccessToken call and
		/// shared by all instances.
		/// </summary>
		private static global::System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
		#endregion

		#region Properties
		/// <summary>
		/// Set in the constructor to the same rectangle used as HitRect. Writing it through token 9
		/// replaces only this property and leaves HitRect as it was.
		/// </summary>
		public Rectangle BoundsRect { get; private set; }
		
		/// <summary>
		/// Data for the row, read only by RefreshDisplay. Assigning it redraws nothing, so
		/// RefreshDisplay has to be called afterwards.
		/// </summary>
		public RankVO ItemVO { get; set; }
		#endregion

		#region Constructor
		/// <summary>
		/// Children are added in this order, which is their order in the display list: the frame,
		/// then the rank, alias, name, level and member texts, the battle-rating icon and finally
		/// the score text.
		/// </summary>
		public GuildRankItem()
		{
			this.mc_background = new BitmapBase(menuGuild.guild_ranking_frame);
			this.mc_background.Name = "mc_background";
			this.AddChild(this.mc_background);
			
			this.tf_rank = new TextBase();
			this.tf_rank.Name = "tf_rank";
			this.tf_rank.X = 0f;
			this.tf_rank.Y = 71f;
			this.tf_rank.Width = 125f;
			this.tf_rank.FontName = "BebasNeue";
			this.tf_rank.FontSize = 80;
			this.tf_rank.TextColor = 15396086U;
			this.tf_rank.Filters = TextColors.BasicShadow;
			this.tf_rank.IsUpperCase = false;
			this.tf_rank.Align = TextFormatAlign.Right;
			AddChild(this.tf_rank);
			
			this.tf_alias = new TextBase();
			this.tf_alias.Name = "tf_alias";
			this.tf_alias.X = 110f;
			this.tf_alias.Y = 60f;
			this.tf_alias.Width = 150f;
			this.tf_alias.FontName = "BebasNeue";
			this.tf_alias.FontSize = 60;
			this.tf_alias.TextColor = 13543423U;
			this.tf_alias.UseDefaultShadow = false;
			this.tf_alias.Align = TextFormatAlign.Right;
			this.tf_alias.IsUpperCase = true;
			AddChild(this.tf_alias);
			
			this.tf_userName = new TextBase();
			this.tf_userName.Name = "tf_userName";
			this.tf_userName.X = 290f;
			// Places the name relative to the frame's middle: for a frame of height H the text top
			// sits at H/2 - 20, so a frame 127 tall would put it at 43.5.
			this.tf_userName.Y = this.mc_background.Height * 0.5f - 20;
			this.tf_userName.Width = 250f;
			this.tf_userName.FontName = "BebasNeue";
			this.tf_userName.FontSize = 50;
			this.tf_userName.TextColor = 15396086U;
			this.tf_userName.UseDefaultShadow = false;
			this.tf_userName.IsUpperCase = true;
			this.tf_userName.Align = TextFormatAlign.Left;
			this.AddChild(this.tf_userName);
			
			this.tf_userLevel = new TextBase();
			this.tf_userLevel.Name = "tf_userLevel";
			this.tf_userLevel.X = 290f;
			this.tf_userLevel.Y = 80f;
			this.tf_userLevel.Width = 600f;
			this.tf_userLevel.FontName = "Roboto";
			this.tf_userLevel.FontSize = 30;
			this.tf_userLevel.TextColor = 10600446U;
			this.tf_userLevel.UseDefaultShadow = false;
			this.tf_userLevel.IsUpperCase = false;
			this.tf_userLevel.Align = TextFormatAlign.Left;
			this.AddChild(this.tf_userLevel);
			
			this.tf_members = new TextBase();
			this.tf_members.Name = "tf_members";
			this.tf_members.X = 560f;
			this.tf_members.Y = 60f;
			this.tf_members.Width = 400f;
			this.tf_members.FontName = "Roboto";
			this.tf_members.FontSize = 30;
			this.tf_members.TextColor = 10600446U;
			this.tf_members.UseDefaultShadow = false;
			this.tf_members.IsUpperCase = false;
			this.tf_members.Align = TextFormatAlign.Left;
			this.AddChild(this.tf_members);
			
			this.mc_battleRating = new BitmapBase(menuGuild.guild_ranking_icon_BR);
			this.mc_battleRating.Name = "mc_battleRating";
			this.mc_battleRating.X = 980f;
			this.mc_battleRating.Y = 15f;
			this.AddChild(this.mc_battleRating);
			
			this.tf_battleRating = new TextBase();
			this.tf_battleRating.Name = "tf_battleRating";
			this.tf_battleRating.X = 1070f;
			this.tf_battleRating.Y = 60f;
			this.tf_battleRating.Width = 200f;
			this.tf_battleRating.FontName = "BebasNeue";
			this.tf_battleRating.FontSize = 80;
			this.tf_battleRating.UseDefaultShadow = false;
			this.tf_battleRating.IsUpperCase = false;
			this.tf_battleRating.Align = TextFormatAlign.Right;
			this.AddChild(this.tf_battleRating);
			
			// Neither the row nor any of its children takes pointer input.
			this.MouseEnabled = false;
			this.MouseChildren = false;
			
			// One rectangle serves as both the reported bounds and the hit area, so layout and hit
			// testing agree on 1288 by 127.
			Rectangle rect = new Rectangle(0, 0, 1288f, 127f);
			this.BoundsRect = rect;
			this.HitRect = rect;
		}
		#endregion

		#region Functions
		/// <summary>
		/// Does nothing while ItemVO is null, so the texts from the last fill stay in place. Every
		/// switch branch sets the frame image, the score color and the score filters, so a reused
		/// row that receives a new rank never keeps the look of its previous rank.
		/// </summary>
		public void RefreshDisplay()
		{
			if (this.ItemVO != null)
			{
				// Ranks 1, 2 and 3 each get their own frame and a glow on the score. Any other
				// value, including 0 or a negative rank, falls to the plain frame with the shared
				// basic shadow.
				switch (this.ItemVO.Rank)
				{
					case 1:
						this.mc_background.Img = menuGuild.guild_ranking_frame_gold;
						this.tf_battleRating.TextColor = 15396086U;
						this.tf_battleRating.Filters = new Filter[]{new GlowFilter(Ixtarex.Engine.UI.Flash.Color32.FromARGB(0x66a9842au), 28, 24, 2, false)};
						break;
					
					case 2:
						this.mc_background.Img = menuGuild.guild_ranking_frame_silver;
						this.tf_battleRating.TextColor = 15396086U;
						this.tf_battleRating.Filters = new Filter[]{new GlowFilter(Ixtarex.Engine.UI.Flash.Color32.FromARGB(0x6683878cu), 28, 24, 2, false)};
						break;
					
					case 3:
						this.mc_background.Img = menuGuild.guild_ranking_frame_bronze;
						this.tf_battleRating.TextColor = 15396086U;
						this.tf_battleRating.Filters = new Filter[]{new GlowFilter(Ixtarex.Engine.UI.Flash.Color32.FromARGB(0x66b05237u), 28, 24, 2, false)};
						break;
					
					default:
						this.mc_background.Img = menuGuild.guild_ranking_frame;
						this.tf_battleRating.TextColor = 10600446U;
						tf_battleRating.Filters = TextColors.BasicShadow;
						break;
				}
				
				this.tf_userName.Text = LocalizationManager.ApplyIdealFont(ItemVO.Name);
				// Joins the localized label and the level with one space; a level of 12 gives the
				// label followed by " 12".
				this.tf_userLevel.Text = LocalizationManager.FromStringID("menu.arena_level") + " " + ItemVO.Level;
				this.tf_rank.Text = ItemVO.Rank.ToString();
				// All score formatting is left to TextUtilities.FormatNumber, called with the
				// fixed arguments 4, 2 and 1.
				this.tf_battleRating.Text = TextUtilities.FormatNumber(ItemVO.Score, 4, 2, 1);
				this.tf_members.Text = LocalizationManager.ParseStringID("guild.member_amount", ItemVO.Members.ToString(), "30");
				this.tf_alias.Text = LocalizationManager.ApplyIdealFont(ItemVO.Alias);
			}
		}
		#endregion

		#region FastAccess
		/// <summary>
		/// Writes the member chosen by token. A nonzero level refers to an ancestor's member, so
		/// the call goes to the base with the level reduced by one. At level 0, tokens 1 to 10
		/// select a field or property and any other token throws FastAccessException. A value of
		/// the wrong type fails at the cast with InvalidCastException.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level != 0)
			{
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
			}
			else
			{
				switch (token)
				{
					case 1:
						this.mc_background = (BitmapBase)value;
						break;
					case 2:
						this.tf_userName = (TextBase)value;
						break;
					case 3:
						this.tf_alias = (TextBase)value;
						break;
					case 4:
						this.tf_userLevel = (TextBase)value;
						break;
					case 5:
						this.tf_rank = (TextBase)value;
						break;
					case 6:
						this.tf_battleRating = (TextBase)value;
						break;
					case 7:
						this.tf_members = (TextBase)value;
						break;
					case 8:
						this.mc_battleRating = (BitmapBase)value;
						break;
					case 9:
						this.BoundsRect = (Ixtarex.Engine.UI.Flash.Geom.Rectangle)value;
						break;
					case 10:
						this.ItemVO = (RankVO)value;
						break;
					default:
						throw new FastAccessException(token);
				}
			}
		}
		
		/// <summary>
		/// Reads the member chosen by token and walks the hierarchy the same way SetFastValue does.
		/// A nonzero level defers to the base with the level minus one, level 0 returns one of the
		/// ten members, and an unknown token throws FastAccessException.
		/// </summary>
		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level != 0)
			{
				return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
			}
			else
			{
				switch (token)
				{
					case 1:
						return this.mc_background;
					case 2:
						return this.tf_userName;
					case 3:
						return this.tf_alias;
					case 4:
						return this.tf_userLevel;
					case 5:
						return this.tf_rank;
					case 6:
						return this.tf_battleRating;
					case 7:
						return this.tf_members;
					case 8:
						return this.mc_battleRating;
					case 9:
						return this.BoundsRect;
					case 10:
						return this.ItemVO;
					default:
						throw new FastAccessException(token);
				}
			}
		}
		
		/// <summary>
		/// Synchronized on the type, so calls from several threads cannot build the map at the same
		/// time or read it while it is being built.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		static protected int GetFastAccessToken(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
		{
			// Built once, on first use, with exactly the ten members of this class.
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new global::System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey,int>(10) {
					{
						new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildRankItem", "mc_background"), 1
					},
					{
						new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildRankItem", "tf_userName"), 2
					},
					{
						new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildRankItem", "tf_alias"), 3
					},
					{
						new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildRankItem", "tf_userLevel"), 4
					},
					{
						new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildRankItem", "tf_rank"), 5
					},
					{
						new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildRankItem", "tf_battleRating"), 6
					},
					{
						new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildRankItem", "tf_members"), 7
					},
					{
						new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildRankItem", "mc_battleRating"), 8
					},
					{
						new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildRankItem", "BoundsRect"), 9
					},
					{
						new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildRankItem", "ItemVO"), 10
					}
				};
			}
			// A key not found here is passed to Sprite with level + 1. A key that is found gets
			// the level packed into bit 24 and up. For "tf_rank" (token 5) the result is 5 at
			// level 0 and 5 | (2 << 24) = 33554437 at level 2.
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out int token))
			{
				token = Ixtarex.Engine.UI.Flash.Display.Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
			}
			else
			{
				token |= level << 24;
			}
			return token;
		}
		#endregion
	}
}
