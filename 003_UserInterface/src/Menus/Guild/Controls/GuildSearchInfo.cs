/*
 * Shows one guild's details from a Clan in Data, with a join button. The constructor lays out a
 * background, name, level, alias banner, battle-rating widget, member count and button.
 * RefreshDisplay hides everything except the background when Data is null; otherwise it shows
 * those parts and fills the texts from Data, Level and Alias. Level and Alias are separate
 * properties, so they must be set along with Data before RefreshDisplay runs. GuildBattleRating
 * writes straight through to the widget, and RefreshDisplay leaves it alone. The IFastAccess
 * members map fields and properties to tokens with the same level scheme as GuildRankItem.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.OnlinePlatform;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Managers;

namespace UserInterface.Menus.Guild.Controls
{
	internal class GuildSearchInfo : Sprite, IFastAccess
	{
		#region Properties
		/// <summary>
		/// The guild on display. Null makes RefreshDisplay hide the contents, and assigning it
		/// redraws nothing by itself.
		/// </summary>
		public Clan Data { get; set; }
		
		/// <summary>
		/// Shown through the "menu.common_playerlevel" string. Only RefreshDisplay reads it.
		/// </summary>
		public int Level { get; set; }
		
		public string Alias { get; set; }
		
		/// <summary>
		/// Gives the owner access to the join button, for example to react to presses. It is
		/// read-only, and a write through token 11 is ignored.
		/// </summary>
		public SimpleButton JoinButton
		{
			get { return this.btn_join; }
		}

		/// <summary>
		/// Passes straight to the battle-rating widget, so a new value shows at once without
		/// RefreshDisplay.
		/// </summary>
		public int GuildBattleRating
		{
			get { return this.mc_guildBattleRating.BattleRatingAmount; }
			set { this.mc_guildBattleRating.BattleRatingAmount = value; }
		}
		#endregion

		#region Fields
		private TextBase tf_guildName;
		
		private BitmapBase mc_guildAliasBg;
		
		private TextBase tf_guildAlias;
		
		private TextBase tf_guildLevel;
		
		private BattleRating mc_guildBattleRating;
		
		private TextBase tf_memberNumber;
		
		private SimpleButton btn_join;

		/// <summary>
		/// Maps member keys to tokens. It is built on the first GetFastAccessToken call and shared
		/// by all instances.
		/// </summary>
		private static global::System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
		#endregion

		#region Constructor
		public GuildSearchInfo()
		{
			// The background is kept only as a child named mc_infoBackground and not in a field.
			// RefreshDisplay therefore never hides it, and no fast-access token reaches it.
			BitmapBase guildInfoBg = new BitmapBase(menuGuild.guild_join_frame_guildInfo);
			guildInfoBg.Name = "mc_infoBackground";
			this.AddChild(guildInfoBg);
			
			this.tf_guildName = new TextBase();
			this.tf_guildName.Name = "tf_guildName";
			this.tf_guildName.X = 10;
			this.tf_guildName.Y = 75;
			this.tf_guildName.FontName = "BebasNeue";
			this.tf_guildName.FontSize = 60;
			this.tf_guildName.TextColor = 15396086U;
			this.tf_guildName.Width = 405;
			this.tf_guildName.Text = "!GUILD NAME";
			this.AddChild(this.tf_guildName);
			
			this.tf_guildLevel = new TextBase();
			this.tf_guildLevel.Name = "tf_guildLevel";
			this.tf_guildLevel.X = 10;
			this.tf_guildLevel.Y = 125;
			this.tf_guildLevel.FontName = "Roboto";
			this.tf_guildLevel.FontSize = 35;
			this.tf_guildLevel.TextColor = 10600446U;
			this.tf_guildLevel.Width = 405;
			this.tf_guildLevel.Text = "!Level 35";
			this.AddChild(this.tf_guildLevel);
			
			this.mc_guildAliasBg = new BitmapBase(menuGuild.guild_home_frame_banner);
			this.mc_guildAliasBg.Name = "mc_guildAliasBg";
			this.mc_guildAliasBg.X = 50f;
			this.mc_guildAliasBg.Y = 100f;
			this.AddChild(this.mc_guildAliasBg);
			
			this.tf_guildAlias = new TextBase();
			this.tf_guildAlias.Name = "tf_guildAlias";
			this.tf_guildAlias.X = 112f;
			this.tf_guildAlias.Y = 255f;
			this.tf_guildAlias.FontName = "BebasNeue";
			this.tf_guildAlias.FontSize = 70;
			this.tf_guildAlias.TextColor = 13543423U;
			this.tf_guildAlias.Width = 205;
			this.tf_guildAlias.Text = "AAA";
			this.AddChild(this.tf_guildAlias);
			
			this.mc_guildBattleRating = new BattleRating();
			this.mc_guildBattleRating.Name = "mc_guildBattleRating";
			this.mc_guildBattleRating.X = 120f;
			this.mc_guildBattleRating.Y = 430f;
			// The widget shows this amount until GuildBattleRating is assigned.
			this.mc_guildBattleRating.BattleRatingAmount = 500;
			this.AddChild(mc_guildBattleRating);
			
			this.tf_memberNumber = new TextBase();
			this.tf_memberNumber.Name = "tf_memberNumber";
			this.tf_memberNumber.X = 10;
			this.tf_memberNumber.Y = 580;
			this.tf_memberNumber.FontName = "BebasNeue";
			this.tf_memberNumber.FontSize = 50;
			this.tf_memberNumber.TextColor = 10600446U;
			this.tf_memberNumber.Width = 405;
			this.tf_memberNumber.Text = "MEMBERS: 3/50";
			this.AddChild(this.tf_memberNumber);
			
			this.btn_join = new SimpleButton(commonButton.btn_large_orange, true, 0.74f);
			this.btn_join.Name = "btn_join";
			this.btn_join.AssetBackground.ScaleX = 0.7f;
			this.btn_join.AssetBackground.ScaleY = 0.7f;
			this.btn_join.HeightBoundRatio = 0.74f;
			this.btn_join.Center();
			this.btn_join.X = 211;
			this.btn_join.Y = 720;
			this.btn_join.Textfield.FontSize = 45;
			this.btn_join.Textfield.Width = 310;
			// The label is 310 wide and starts at -155, half its width, so it is centered
			// horizontally on the button's origin.
			this.btn_join.Textfield.X = -155;
			this.btn_join.Textfield.Y = -17;
			// The caption comes from this string ID and is not a literal.
			this.btn_join.LabelID = "guild.join_guild_title";
			this.AddChild(this.btn_join);
		}
		#endregion

		#region Functions
		/// <summary>
		/// With no Data, every child except the background is hidden, and the method returns before
		/// any text is touched, so old texts remain in the hidden fields. With Data, every part is
		/// made visible again before the texts are filled, so a panel hidden earlier reappears on
		/// the next call that has data.
		/// </summary>
		internal void RefreshDisplay()
		{
			if (this.Data == null)
			{
				this.tf_guildName.Visible = false;
				mc_guildAliasBg.Visible = false;
				tf_guildAlias.Visible = false;
				tf_memberNumber.Visible = false;
				tf_guildLevel.Visible = false;
				this.mc_guildBattleRating.Visible = false;
				this.btn_join.Visible = false;
				return;
			}
			
			this.tf_guildName.Visible = true;
			mc_guildAliasBg.Visible = true;
			tf_guildAlias.Visible = true;
			tf_memberNumber.Visible = true;
			tf_guildLevel.Visible = true;
			this.mc_guildBattleRating.Visible = true;
			this.btn_join.Visible = true;
			this.tf_guildName.Text = Data.Name;
			this.tf_guildAlias.Text = Alias;
			// Both the count and the limit come from Data and are passed as arguments to the
			// localized "guild.member_amount" string.
			this.tf_memberNumber.Text = LocalizationManager.ParseStringID("guild.member_amount", this.Data.MemberCount, this.Data.MemberLimit);
			// Uses the Level property, not anything read from Data.
			this.tf_guildLevel.Text = LocalizationManager.ParseStringID("menu.common_playerlevel", this.Level);
		}
		#endregion


		#region FastAccess
		/// <summary>
		/// Writes the member chosen by token. A nonzero level goes to the base with the level
		/// reduced by one, and an unknown token at level 0 throws FastAccessException. A null value
		/// for token 9 or 12 fails when it is unboxed to int.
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
					// Token 11 names JoinButton, which has no setter, so it is accepted and
					// nothing happens.
					case 11:
						break;
					case 1:
						this.tf_guildName = (TextBase)value;
						break;
					case 2:
						this.mc_guildAliasBg = (BitmapBase)value;
						break;
					case 3:
						this.tf_guildAlias = (TextBase)value;
						break;
					case 4:
						this.tf_guildLevel = (TextBase)value;
						break;
					case 5:
						this.mc_guildBattleRating = (BattleRating)value;
						break;
					case 6:
						this.tf_memberNumber = (TextBase)value;
						break;
					case 7:
						this.btn_join = (SimpleButton)value;
						break;
					case 8:
						this.Data = (Clan)value;
						break;
					case 9:
						this.Level = (int)value;
						break;
					case 10:
						this.Alias = (string)value;
						break;
					case 12:
						this.GuildBattleRating = (int)value;
						break;
					default:
						throw new FastAccessException(token);
				}
			}
		}
		
		/// <summary>
		/// Reads the member chosen by token, with the same level handling as SetFastValue. Token 11
		/// returns the button through JoinButton, and token 12 reads the widget's current amount.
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
					case 1:{
						return this.tf_guildName;
					}
					case 2:{
						return this.mc_guildAliasBg;
					}
					case 3:{
						return this.tf_guildAlias;
					}
					case 4:{
						return this.tf_guildLevel;
					}
					case 5:{
						return this.mc_guildBattleRating;
					}
					case 6:{
						return this.tf_memberNumber;
					}
					case 7:{
						return this.btn_join;
					}
					case 8:{
						return this.Data;
					}
					case 9:{
						return this.Level;
					}
					case 10:{
						return this.Alias;
					}
					case 11:{
						return this.JoinButton;
					}
					case 12:{
						return this.GuildBattleRating;
					}
					default:{
						throw new FastAccessException(token);
					}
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
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new global::System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey,int>(12) {
					{
						new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildSearchInfo", "tf_guildName"), 1
					},
					{
						new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildSearchInfo", "mc_guildAliasBg"), 2
					},
					{
						new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildSearchInfo", "tf_guildAlias"), 3
					},
					{
						new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildSearchInfo", "tf_guildLevel"), 4
					},
					{
						new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildSearchInfo", "mc_guildBattleRating"), 5
					},
					{
						new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildSearchInfo", "tf_memberNumber"), 6
					},
					{
						new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildSearchInfo", "btn_join"), 7
					},
					{
						new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildSearchInfo", "Data"), 8
					},
					{
						new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildSearchInfo", "Level"), 9
					},
					{
						new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildSearchInfo", "Alias"), 10
					},
					{
						new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildSearchInfo", "JoinButton"), 11
					},
					{
						new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.Controls.GuildSearchInfo", "GuildBattleRating"), 12
					}
				};
			}
			// A key not found here is passed to Sprite with level + 1, and a key that is found
			// gets the level in bit 24 and up. For "btn_join" (token 7) at level 1 the result is 7
			// | (1 << 24) = 16777223.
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
