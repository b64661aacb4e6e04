/*
 * A popup that shows one champion: its portrait, its name and type, its element, its stars, its
 * level and eight stats. OnPush takes a BossPreviewParams and sets ChampionVO. The setter
 * refreshes the display at once if the popup is on top of the menu stack; otherwise it marks the
 * data stale, and OnFocusIn refreshes it later. The stat list creates its rows through
 * StatItemCreateHandler and fills them through StatsItemDataHandler, both driven by _shownStats.
 * The IFastAccess members get and set fields through integer tokens, which bco hands out.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.StarComponent;
using UserInterface.Managers;
using UserInterface.Menus.Inventory.Controls;
#region UserInterface.cs
#pragma warning disable 1591

namespace UserInterface.Menus.Inventory
{
    /// <summary>
    /// Carries the champion passed with a push. OnPush reads it from e.Param.
    /// </summary>
    public class BossPreviewParams
    {
        #region Properties

        public ChampionVO ChampionVO { get; set; }

        #endregion

        #region Constructors

        public BossPreviewParams(ChampionVO champion)
        {
            ChampionVO = champion;
        }

        #endregion
    }
}

namespace UserInterface.Menus.Inventory
{
    public class BossPreview : PopUpMenu, IFastAccess
    {
        #region Properties

        /// <summary>
        /// Every control field is created in Init, so each one stays null until Init has run.
        /// </summary>
        NineSliceBase mc_background /* Instance field */;
        
        BitmapBase mc_levelBg /* Instance field */;
        
        CloseButton btn_close /* Instance field */;
        
        ChampionPortraitItem btn_champion /* Instance field */;
        
        TextBase tf_name /* Instance field */;
        
        ElementIcon mc_element /* Instance field */;
        
        LinearStarComponent cmp_tier /* Instance field */;
        
        TextBase tf_level /* Instance field */;
        
        TextBase tf_title /* Instance field */;
        
        ProgressBar cmp_levelProgression /* Instance field */;
        
        TextBase tf_levelPercent /* Instance field */;
        
        ScrollableListBase list_stats /* Instance field */;

        /// <summary>
        /// Built on the first call to bco. It maps each (type, member) key to this class's tokens 1
        /// through 14.
        /// </summary>
        private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// The champion is kept only in the portrait control, which has no separate field here.
        /// Reading or writing it before Init would therefore touch a null btn_champion.
        /// </summary>
        public new ChampionVO ChampionVO
        {
			get
			{
				return btn_champion.ChampionVO;
			}
			set
			{
				btn_champion.ChampionVO = value;
				// See if we are on top of the menu stack. If we are => set the data.
				if (MenuStack.Top == this)
				{
					RefreshData();
				}
				else
				{
					// A stale flag makes OnFocusIn refresh the display once this popup is focused
					// again.
					IsDataUpToDate = false;
				}
			}
		}
        #endregion

        #region Methods and Constructors

        public  BossPreview() : base ()
        {
            Name = "menu_bossPreview";
            
            // The eight stat types, in display order. A row's ItemIndex indexes this list, so the
            // list's order is the row order.
            this._shownStats = new System.Collections.Generic.List<Stats.Type>();
            this._shownStats.Add(Stats.Type.Attack);
            this._shownStats.Add(Stats.Type.Vigor);
            this._shownStats.Add(Stats.Type.Speed);
            this._shownStats.Add(Stats.Type.CriticalChance);
            this._shownStats.Add(Stats.Type.MastCrit);
            this._shownStats.Add(Stats.Type.RetAtt);
            this._shownStats.Add(Stats.Type.Resistance);
            this._shownStats.Add(Stats.Type.ResCrit);
        }

        /// <summary>
        /// Filled in the constructor, which runs before Init. Token 1 of the fast-access members
        /// can replace it.
        /// </summary>
        private System.Collections.Generic.List<Stats.Type> _shownStats /* Instance field */;
        protected override void Init()
        {
            
            base.Init();
            
            // The background's Width and Height also set the title's width and the centering at
            // the end of Init.
            this.mc_background = new NineSliceBase(menuPopup.popup_strechable, 1024, 1064, 2);
            this.mc_background.Name = "mc_background";
            this.mc_content.AddChild(this.mc_background);
            
            this.mc_levelBg = new BitmapBase(menuHeroInventory.infos_bg);
            this.mc_levelBg.Name = "mc_levelBg";
            this.mc_levelBg.X = 95;
            this.mc_levelBg.Y = 405;
            this.mc_content.AddChild(this.mc_levelBg);
			
            // Rows are ChampionStatItem controls made by StatItemCreateHandler. AddMask keeps them
            // clipped to the list area while scrolling.
            this.list_stats = new ScrollableListBase(ListStrategies.Vertical, typeof(ChampionStatItem), new Rectangle(0, 0, 1015, 425), new Rectangle(0, 0, 1015, 425), 1, 2, 15, 30, false, 0.1f, 0.1f, 0.75f, 20f);
            this.list_stats.Name = "list_stats";
            this.list_stats.X = 96;
            this.list_stats.Y = 600;
            this.list_stats.AddMask();
            this.list_stats.CreateItemFunction = new ScrollableListView.CreateItemDelegate(this.StatItemCreateHandler);
            this.mc_content.AddChild(this.list_stats);
			
            this.tf_title = new TextBase();
            this.tf_title.Name = "tf_title";
            this.tf_title.Y = 76;
            this.tf_title.FontName = "BebasNeue";
            this.tf_title.FontSize = 80;
            this.tf_title.TextColor = 0xEAECF6;
            // The title is as wide as the background, so its text lays out across the whole popup.
            this.tf_title.Width = this.mc_background.Width;
            this.tf_title.IsUpperCase = true;
            this.tf_title.UseDefaultShadow = false;
            this.tf_title.StringID = "menu.popup_champion_preview_title";
            this.tf_title.Filters = TextColors.DeepBlueShadowLarge;
            this.mc_content.AddChild(this.tf_title);

            this.tf_levelPercent = new TextBase();
            this.tf_levelPercent.Name = "tf_levelPercent";
            this.tf_levelPercent.X = 670;
            this.tf_levelPercent.Y = 500 - 1;
            this.tf_levelPercent.FontSize = 50;
            this.tf_levelPercent.TextColor = 0xEF80FF;
            this.tf_levelPercent.Width = 120;
            this.tf_levelPercent.Align = TextFormatAlign.Left;
            this.tf_levelPercent.IsUpperCase = true;
            this.tf_levelPercent.UseDefaultShadow = false;
            this.mc_content.AddChild(this.tf_levelPercent);

            this.cmp_levelProgression = new ProgressBar(menuHeroInventory.xpBarBackground, menuHeroInventory.xpBarFill, 0f);
            this.cmp_levelProgression.Name = "cmp_levelProgression";
            this.cmp_levelProgression.X = 315;
            this.cmp_levelProgression.Y = 488;
            this.cmp_levelProgression.SetSize(325, 30);
            this.mc_content.AddChild(this.cmp_levelProgression);

            this.tf_level = new TextBase();
            this.tf_level.Name = "tf_level";
            this.tf_level.X = 135;
            this.tf_level.Y = 501;
            this.tf_level.FontSize = 50;
            this.tf_level.TextColor = 0xEF80FF;
            this.tf_level.Width = 200;
            this.tf_level.Align = TextFormatAlign.Left;
            this.tf_level.IsUpperCase = true;
            this.tf_level.UseDefaultShadow = false;
            this.mc_content.AddChild(this.tf_level);

            this.cmp_tier = new LinearStarComponent(61, true, false);
            this.cmp_tier.Name = "cmp_tier";
            this.cmp_tier.ScaleX = 0.9f;
            this.cmp_tier.ScaleY = 0.9f;
            this.cmp_tier.X = 155;
            this.cmp_tier.Y = 448;
            this.mc_content.AddChild(this.cmp_tier);
			
            this.mc_element = new ElementIcon();
            this.mc_element.Name = "mc_element";
            this.mc_element.ScaleX = 0.85f;
            this.mc_element.ScaleY = 0.85f;
            this.mc_element.X = 175;
            this.mc_element.Y = 475;
            this.mc_content.AddChild(this.mc_element);
			
            this.tf_name = new TextBase();
            this.tf_name.Name = "tf_name";
            this.tf_name.X = 325;
            this.tf_name.Y = 270;
            this.tf_name.FontSize = 100;
            this.tf_name.TextColor = 0xEAECF6;
            this.tf_name.Width = 610;
            this.tf_name.Align = TextFormatAlign.Left;
            this.tf_name.IsUpperCase = true;
            this.tf_name.UseDefaultShadow = false;
            this.tf_name.Filters = TextColors.LightBlueShadowLarge;
            this.mc_content.AddChild(this.tf_name);
            
            this.btn_champion = new ChampionPortraitItem();
            this.btn_champion.Name = "btn_champion";
            this.btn_champion.X = 210;
            this.btn_champion.Y = 320;
            // The portrait only displays the champion and takes no touches.
            this.btn_champion.MouseEnabled = false;
            this.mc_content.AddChild(this.btn_champion);
			
            this.btn_close = new CloseButton();
            this.btn_close.Name = "btn_close";
            this.btn_close.ScaleX = this.btn_close.ScaleY = 1.25f;
            this.btn_close.X = 940;
            this.btn_close.Y = 80;
            this.mc_content.AddChild(this.btn_close);
			
            // Centers the content horizontally. With a 1920-wide master and a 1024-wide
            // background, X is (1920 - 1024) * 0.5 = 448.
            this.mc_content.X = (Global.Master.Width - this.mc_background.Width) * 0.5f;
            
            // Centers vertically through ContentY, then moves the content 10 units lower.
            this.ContentY = (Global.Master.Height - this.mc_background.Height) * 0.5f + 10f;
        }

        /// <summary>
        /// Every row gets the same background image. itemIndex and args are not used, because
        /// StatsItemDataHandler fills in the content.
        /// </summary>
        private DisplayObject StatItemCreateHandler(System.Int32 itemIndex, System.Object[] args)
        {
            return new ChampionStatItem(menuHeroInventory.infos_stats_bg);
        }

        protected override void Destroy()
        {
            base.Destroy();
        }

        /// <summary>
        /// The close and item-data handlers are attached only while the popup has focus, and
        /// UnregisterFocusedListeners removes the same pair.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            this.btn_close.TouchEnd += CloseTouchEndHandler;
            this.list_stats.ItemData += this.StatsItemDataHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            this.btn_close.TouchEnd -= CloseTouchEndHandler;
            this.list_stats.ItemData -= this.StatsItemDataHandler;
        }

        protected override void OnPush(System.Object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
            
            // A null Param leaves the current champion as it is. A non-null Param of another type
            // makes this cast throw InvalidCastException.
            var champ = (BossPreviewParams)e.Param;
            if (champ != null)
                this.ChampionVO = champ.ChampionVO;
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            // Applies a champion that was set while another menu was on top.
            if (!this.IsDataUpToDate)
            {
                this.RefreshData();
                this.IsDataUpToDate = true;
            }
        }

        /**
         * Handles close out of the popup
         **/
        private void CloseTouchEndHandler(System.Object sender, TouchEventArgs touchEvent)
        {
            // Closes the popup by popping it off the stack. The back key reaches this handler with
            // null arguments, which it ignores.
            this.MenuStack.Pop();
        }

        private void StatsItemDataHandler(System.Object sender, ListViewItemEventArgs e)
        {
            var statDisplayer = (ChampionStatItem)e.DisplayItem;
            // Each stat is read by its numeric id. The modifier is the final value minus the base:
            // a base of 100 and a final of 130 show +30.
            statDisplayer.StatName = this.ChampionVO.GetStatName((int)this._shownStats[e.ItemIndex]);
            statDisplayer.StatType = this._shownStats[e.ItemIndex];
            statDisplayer.StatValue = this.ChampionVO.GetBaseStat((int)this._shownStats[e.ItemIndex]);
            statDisplayer.StatModifier = this.ChampionVO.GetFinalStat((int)this._shownStats[e.ItemIndex]) - this.ChampionVO.GetBaseStat((int)this._shownStats[e.ItemIndex]);
        }

        public override void OnBackKeyPress()
        {
            this.CloseTouchEndHandler(null, null);
        }

        private void RefreshData()
        {
            if (this.ChampionVO != null)
            {
                // The localized name is followed by the localized type, in brackets and at a
                // smaller size, through the text's font markup.
                tf_name.Text = LocalizationManager.FromStringID(ChampionVO.NameStrId) + " <font size='50'>[" + LocalizationManager.FromStringID(ChampionVO.TypeStrId) + "]</font>";
                this.mc_element.Element = ChampionVO.Element;

                // Champions whose element is not Hero get the four level widgets 100 units further
                // right. The X values are absolute, so refreshing again does not add to the shift.
                if (this.ChampionVO.Element != Element.Hero)
                {
                    this.cmp_levelProgression.X = 315 + 100;
                    this.cmp_tier.X = 155 + 100;
                    this.tf_levelPercent.X = 670 + 100;
                    this.tf_level.X = 135 + 100;
                }

                this.cmp_tier.Tier = this.ChampionVO.DisplayStar;
                this.cmp_tier.TierMax = this.ChampionVO.DisplayMaxStar;

                // Awakened takes precedence over weak; a champion that is neither shows regular
                // stars.
                if (this.ChampionVO.Awakened)
                {
                    this.cmp_tier.Type = StarType.Awakened;
                }
                else if (this.ChampionVO.IsWeak)
                {
                    this.cmp_tier.Type = StarType.Weak;
                }
                else
                {
                    this.cmp_tier.Type = StarType.Regular;
                }

                // Set the amount of stats to show
                this.list_stats.ItemCount = this._shownStats.Count;

                // A champion shows its level out of its maximum, with a progress bar and a
                // percentage; anything else shows only its level.
                if (this.ChampionVO.IsChampion)
                {
                    cmp_levelProgression.Visible = true;
                    this.tf_levelPercent.Visible = true;

                    this.tf_level.Text = string.Format("{0} {1} <font size='30' color='#8c6691'>/{2}</font>",
                        LocalizationManager.FromStringID("menu.common_level_caps"),
                        this.ChampionVO.DisplayLevel,
                        this.ChampionVO.DisplayMaxLevel);

                    this.cmp_levelProgression.Percent = this.ChampionVO.LevelPercent;
                    // LevelPercent is multiplied by 100 and rounded: 0.456 shows as 46%.
                    // Math.Round rounds midpoints to even, so 0.125 shows as 12%.
                    this.tf_levelPercent.Text = string.Format("{0}%", System.Math.Round(this.ChampionVO.LevelPercent * 100));
                }
                else
                {
                    cmp_levelProgression.Visible = false;
                    this.tf_levelPercent.Visible = false;

                    this.tf_level.Text = string.Format("{0} {1}",
                        LocalizationManager.FromStringID("menu.common_level_caps"),
                        this.ChampionVO.DisplayLevel);
                }
            }
        }
        #endregion

        #region IFastAccess implementation

        /// <summary>
        /// Level 0 addresses this class's own members. A higher level is passed to the base class
        /// with one less, and an unknown token throws FastAccessException.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
                base.Aspect_SetFastValue(token, level - 1, value);
            else switch (token)
            {
                case 1 /* _shownStats */: this._shownStats = (System.Collections.Generic.List<Stats.Type>)value; break;
                case 2 /* mc_background */: this.mc_background = (NineSliceBase)value; break;
                case 3 /* mc_levelBg */: this.mc_levelBg = (BitmapBase)value; break;
                case 4 /* btn_close */: this.btn_close = (CloseButton)value; break;
                case 5 /* btn_champion */: this.btn_champion = (ChampionPortraitItem)value; break;
                case 6 /* tf_name */: this.tf_name = (TextBase)value; break;
                case 7 /* mc_element */: this.mc_element = (ElementIcon)value; break;
                case 8 /* cmp_tier */: this.cmp_tier = (LinearStarComponent)value; break;
                case 9 /* tf_level */: this.tf_level = (TextBase)value; break;
                case 10 /* tf_title */: this.tf_title = (TextBase)value; break;
                case 11 /* cmp_levelProgression */: this.cmp_levelProgression = (ProgressBar)value; break;
                case 12 /* tf_levelPercent */: this.tf_levelPercent = (TextBase)value; break;
                case 13 /* list_stats */: this.list_stats = (ScrollableListBase)value; break;
                // Token 14 goes through the ChampionVO setter, so it also triggers the refresh or
                // the stale mark.
                case 14 /* ChampionVO */: this.ChampionVO = (ChampionVO)value; break;
                default: throw new FastAccessException(token);
            }
        }

        object IFastAccess.GetFastValue(int token, int level)
        {
            // Reads mirror SetFastValue: the same tokens, the same delegation to the base class
            // for nonzero levels, and the same exception for an unknown token.
            return level != 0 ? base.Aspect_GetFastValue(token, level - 1) : token switch
            {
                1 /* _shownStats */ => this._shownStats,
                2 /* mc_background */ => this.mc_background,
                3 /* mc_levelBg */ => this.mc_levelBg,
                4 /* btn_close */ => this.btn_close,
                5 /* btn_champion */ => this.btn_champion,
                6 /* tf_name */ => this.tf_name,
                7 /* mc_element */ => this.mc_element,
                8 /* cmp_tier */ => this.cmp_tier,
                9 /* tf_level */ => this.tf_level,
                10 /* tf_title */ => this.tf_title,
                11 /* cmp_levelProgression */ => this.cmp_levelProgression,
                12 /* tf_levelPercent */ => this.tf_levelPercent,
                13 /* list_stats */ => this.list_stats,
                14 /* ChampionVO */ => this.ChampionVO,
                _ => throw new FastAccessException(token),
            };
        }

        /// <summary>
        /// Synchronized on a static method locks on the type, so concurrent first calls cannot both
        /// build the map.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        static protected int bco(FastTokenKey fastTokenKey, int level)
        {
            // The dictionary is created once, with a capacity of 14 for its 14 entries.
            if (__FastAccessMap == null)
                __FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, int>(14)
                {
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.BossPreview", "_shownStats")] = 1,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.BossPreview", "mc_background")] = 2,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.BossPreview", "mc_levelBg")] = 3,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.BossPreview", "btn_close")] = 4,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.BossPreview", "btn_champion")] = 5,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.BossPreview", "tf_name")] = 6,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.BossPreview", "mc_element")] = 7,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.BossPreview", "cmp_tier")] = 8,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.BossPreview", "tf_level")] = 9,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.BossPreview", "tf_title")] = 10,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.BossPreview", "cmp_levelProgression")] = 11,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.BossPreview", "tf_levelPercent")] = 12,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.BossPreview", "list_stats")] = 13,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.BossPreview", "ChampionVO")] = 14,
                };
            // The level is packed above bit 24 of the token: token 5 at level 2 gives 5 | (2 <<
            // 24) = 33554437. Keys not found here are passed to brm with the level raised by one.
            return __FastAccessMap.TryGetValue(fastTokenKey, out var fastToken)
                ? (fastToken | (level << 24))
                : brm(fastTokenKey, level + 1);
        }

        #endregion
    }
}
#pragma warning restore 1591
#endregion
