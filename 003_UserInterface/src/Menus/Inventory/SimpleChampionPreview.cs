/*
 * Shows one champion in a pop-up: portrait, name, element, star tier, level, a fixed set of stats
 * and the champion's skills. A champion is supplied through the push parameter or the ChampionVO
 * setter and is stored on the portrait item. If the menu is on top of the stack when the champion
 * is set, the view refreshes at once; otherwise it is marked stale and refreshed on the next
 * focus-in. RefreshData fills the text and star fields and sets item counts on both lists, whose
 * ItemData handlers read the current champion by index. The close button and the back key both pop
 * the menu stack.
 */
using System;
using System.Collections.Generic;

using Ixtarex.Aspects;
using UserInterface.Components;
using Ixtarex.Util;
using UserInterface.Config;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls.List;
using UserInterface.Utilities;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.Inventory.Controls;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.StarComponent;
using UserInterface.Controls.CommonMisc;
using UserInterface.Bridges.PlayerProfile.VO;

using Ixtarex.Engine.UI.Flash.Geom;
using static Game.Stats;

using Newtonsoft.Json.Linq;


namespace UserInterface.Menus.Inventory
{	
	[FastAccess, FastAccessOverride]
	public class SimpleChampionPreview : PopUpMenu
	{
		#region Fields
		/// <summary>
		/// The order of this list decides which stat appears at each index of the stats list, and
		/// its count becomes that list's item count.
		/// </summary>
		private List<Game.Stats.Type> _shownStats;
		private UserInterface.Controls.CommonButtons.CloseButton btn_close;
		private ChampionPortraitItem btn_champion;
		private TextBase tf_name;
		private ElementIcon mc_element;
		private LinearStarComponent cmp_tier;
		private TextBase tf_level;
		private ScrollableListBase list_stats;
		private ListBase list_skills;
		#endregion

		#region Overriding Properties
		/// <summary>
		/// The champion is held by the portrait item rather than by a field of this class, so the
		/// getter returns whatever the portrait currently holds.
		/// </summary>
		[FastAccess]
		public ChampionVO ChampionVO
		{
			get
			{
				return btn_champion.ChampionVO;
			}
			set
			{
				btn_champion.ChampionVO = value;

				// A refresh happens now only when this menu is on top of the stack; otherwise the
				// stale flag makes OnFocusIn refresh later.
				if (MenuStack.Top == this)
				{
					RefreshData();
				}
				else
				{
					IsDataUpToDate = false;
				}
			}
		}
		#endregion

		#region Constructors
		public SimpleChampionPreview()
		{
            Name = "menu_championPreview";

            // Eight stats are shown, from index 0 (HP) to index 7 (Speed_Growth).
            _shownStats = new List<Game.Stats.Type>();
            _shownStats.Add(Game.Stats.Type.HP);
            _shownStats.Add(Game.Stats.Type.ATK);
            _shownStats.Add(Game.Stats.Type.SPD);
            _shownStats.Add(Game.Stats.Type.CDMG);
            _shownStats.Add(Game.Stats.Type.RES);
            _shownStats.Add(Game.Stats.Type.ACC);
            _shownStats.Add(Game.Stats.Type.CRIT);
            _shownStats.Add(Game.Stats.Type.Speed_Growth);
		}
		#endregion


		#region Implementation
		protected override void Init()
		{
			base.Init();

			// The background's size is reused below for the outline inset and for centering the
			// whole content.
			DisplayObject mc_background = Draw.DrawRoundRectangle(956, 766, 30, 2435398);
            mc_background.Name = "mc_background";
			mc_content.AddChild(mc_background);

            // The outline is 30 smaller in each dimension and offset by 15, giving a 15 margin on
            // every side: 956 by 766 becomes 926 by 736 at (15,15).
            DisplayObject mc_outline = Draw.DrawOutline(mc_background.Width - 30, mc_background.Height - 30, 30, 14671067, 3);
            mc_outline.Name = "mc_outline";
            mc_outline.X = 15;
            mc_outline.Y = 15;
            mc_content.AddChild(mc_outline);

            list_skills = new ListBase(typeof(ChampionInventorySkillItem));
            list_skills.Name = "list_skills";
            list_skills.X = 65;
            list_skills.Y = 552;
            // The create function places each skill item itself, so the list does not lay them
            // out.
            list_skills.CreateItemFunction = SkillListCreateItemHandler;
            mc_content.AddChild(list_skills);

			list_stats = new ScrollableListBase(ListStrategies.Horizontal,
                                                typeof(ChampionStatItem),
                                                new Rectangle(0,0,815,225),
                                                new Rectangle(0,0,815,225),
                                                0.85f,
                                                2,
                                                8,      //H-Gap
                                                27,     //V-Gap
                                                false);

            list_stats.Name = "list_stats";
            list_stats.ScaleX = 1.1f;
            list_stats.ScaleY = 1.1f;
			list_stats.X = 95;
			list_stats.Y = 365;
			list_stats.AddMask();
			mc_content.AddChild(list_stats);

            tf_level = new TextBase();
            tf_level.Name = "tf_level";
            tf_level.X = 420;
            tf_level.Y = 255;
            tf_level.FontSize = 50;
            tf_level.TextColor = 0xFFDD76;
            tf_level.Width = 120;
            tf_level.Align = TextFormatAlign.Left;
            tf_level.IsUpperCase = true;
            tf_level.UseDefaultShadow = false;
            mc_content.AddChild(tf_level);

            cmp_tier = new LinearStarComponent(61, true, false);
            cmp_tier.Name = "cmp_tier";
            cmp_tier.X = 440;
            cmp_tier.Y = 190;
            mc_content.AddChild(cmp_tier);

            mc_element = new ElementIcon();
            mc_element.Name = "mc_element";
            mc_element.X = 365;
            mc_element.Y = 230;
            mc_element.ScaleX = mc_element.ScaleY = 0.8f;
            mc_content.AddChild(mc_element);

            tf_name = new TextBase();
            tf_name.Name = "tf_name";
            tf_name.X = 330;
            tf_name.Y = 120;
            tf_name.FontSize = 80;
            tf_name.TextColor = 0xEAECF6;
            tf_name.Width = 610;
            tf_name.Align = TextFormatAlign.Left;
            tf_name.IsUpperCase = true;
            tf_name.UseDefaultShadow = false;
            mc_content.AddChild(tf_name);

			btn_champion = new ChampionPortraitItem();
            btn_champion.Name = "btn_champion";
            btn_champion.ScaleX = 1.1f;
            btn_champion.ScaleY = 1.1f;
            btn_champion.X = 225;
			btn_champion.Y = 225;
            btn_champion.MouseEnabled = false;
			mc_content.AddChild(btn_champion);

		    btn_close = new UserInterface.Controls.CommonButtons.CloseButton();
            btn_close.Name = "btn_close";
            btn_close.ScaleX = btn_close.ScaleY = 1;
            btn_close.X = 896;
            btn_close.Y = 60;
            mc_content.AddChild(btn_close);

			// Centers the content horizontally: with a master width of 1920, X = (1920 - 956) *
			// 0.5 = 482.
			mc_content.X = (Global.Master.Width - mc_background.Width) * 0.5f;
			// Centers vertically the same way, using the background height of 766.
			ContentY = (Global.Master.Height - mc_background.Height) * 0.5f;
		}

		protected override void Destroy()
		{
			base.Destroy();
		}

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            // Every subscription here has a matching removal in UnregisterFocusedListeners;
            // without that pairing, handlers would pile up across focus changes.
            btn_close.TouchEnd += CloseTouchEndHandler;

            list_stats.ItemData += StatsItemDataHandler;
            list_skills.ItemData += SkillsItemDataHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            btn_close.TouchEnd -= CloseTouchEndHandler;

            list_stats.ItemData -= StatsItemDataHandler;
            list_skills.ItemData -= SkillsItemDataHandler;
        }

        protected override void OnPush(object sender, Ixtarex.Engine.UI.Controls.MenuEventArgs e)
        {
            base.OnPush(sender, e);
            
            // A Param of another type makes this cast throw; a null Param passes the cast and is
            // skipped, leaving the previous champion shown.
            ChampionPreviewParams p = (ChampionPreviewParams)e.Param;
            if (p != null)
            {
                ChampionVO = p.ChampionVO;
            }
        }

        protected override void OnFocusIn(object sender, System.EventArgs e)
        {
            base.OnFocusIn(sender, e);

            if (!IsDataUpToDate)
            {
                RefreshData();

                // The flag is set only after the refresh, so the next focus-in skips redundant
                // work until the setter marks the data stale again.
                IsDataUpToDate = true;
            }
        }

        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            MenuStack.Pop();
        }

        private void StatsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            ChampionStatItem lDisplayItem = (ChampionStatItem)e.DisplayItem;

            // e.ItemIndex stays within _shownStats because RefreshData sets the list's item count
            // to _shownStats.Count.
            lDisplayItem.StatName = ChampionVO.GetStatName((int)_shownStats[e.ItemIndex]);
            lDisplayItem.StatType = _shownStats[e.ItemIndex];
            lDisplayItem.StatValue = ChampionVO.GetBaseStat((int)_shownStats[e.ItemIndex]);
            // The modifier is final minus base: a base of 1000 with a final of 1250 shows as 250.
            lDisplayItem.StatModifier = ChampionVO.GetFinalStat((int)_shownStats[e.ItemIndex]) - ChampionVO.GetBaseStat((int)_shownStats[e.ItemIndex]);
        }

        private DisplayObject SkillListCreateItemHandler(int itemIndex, object[] args)
        {
            // The same factor scales both the item and its spacing, so gaps match the scaled
            // width.
            float lScale = 0.75f;
            ChampionInventorySkillItem lSkillDisplay = new ChampionInventorySkillItem();
            lSkillDisplay.Name = "item_" + itemIndex;
            lSkillDisplay.ScaleX = lSkillDisplay.ScaleY = lScale;
            // Items sit 250 * 0.75 = 187.5 apart, so index 2 lands at X = 375.
            lSkillDisplay.X = 250 * itemIndex * lScale;
            lSkillDisplay.Y = 0;
            lSkillDisplay.MouseEnabled = false;

            return lSkillDisplay;
        }

        /// <summary>
        /// The index maps straight into the champion's skills; RefreshData sets the item count from
        /// Skills.Count, so indices stay in range.
        /// </summary>
        private void SkillsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            ((ChampionInventorySkillItem)e.DisplayItem).SkillVO = ChampionVO.Skills[e.ItemIndex];
        }

        public override void OnBackKeyPress()
        {
            // The back key behaves like the close button; the null arguments are harmless because
            // the handler does not read them.
            CloseTouchEndHandler(null,null);
        }

        private void RefreshData()
        {
            // With no champion, the previous texts, stars and list counts stay as they were.
            if (ChampionVO != null)
            {
                tf_name.StringID = ChampionVO.NameStrId;
                mc_element.Element = ChampionVO.Element;
                cmp_tier.Tier = ChampionVO.DisplayStar;
                cmp_tier.TierMax = ChampionVO.DisplayMaxStar;
                // Awakened takes precedence over IsWeak; Regular applies only when neither is set.
                if (ChampionVO.Awakened)
                {
                    cmp_tier.Type = StarType.Awakened;
                }
                else if(ChampionVO.IsWeak)
                {
                    cmp_tier.Type = StarType.Weak;
                }
                else
                {
                    cmp_tier.Type = StarType.Regular;
                }
                // {0:X6} prints the colour as six hex digits, so level 30 gives "Lvl <font
                // color='#EAECF6'>30</font>".
                tf_level.Text = string.Format("Lvl <font color='#{0:X6}'>{1}</font>", 0xEAECF6u, ChampionVO.DisplayLevel);

                // Item counts drive both lists; the content of each item comes from the ItemData
                // handlers.
                list_stats.ItemCount = _shownStats.Count;
                list_skills.ItemCount = ChampionVO.Skills.Count;
            }
        }
		#endregion
	}

    /// <summary>
    /// Carries the champion in the push parameter; OnPush casts the parameter to this type and
    /// copies its ChampionVO into the menu.
    /// </summary>
    public class ChampionPreviewParams
    {
        public ChampionVO ChampionVO { get; set; }

        public ChampionPreviewParams(ChampionVO champion)
        {
            ChampionVO = champion;
        }
    }
}
