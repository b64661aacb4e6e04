/*
 * Shows one champion's line in a battle report: a scaled portrait, damage and heal progress bars,
 * and two scrollable lists of buffs and debuffs. Assigning ChampionReport drives everything
 * through ShowReport, which scales the bars against MaxDamage and MaxHeal and splits the report's
 * buffs into the two lists. Each list asks for row contents through its ItemData event, and the
 * handlers fill a StatReportBufflistItem from the matching filtered list by index. MaxDamage and
 * MaxHeal must therefore be set before ChampionReport, because the setter uses them at once.
 */
using System.Collections.Generic;
using System.Linq;
using static Game.BattleReportComponent;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Game;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Utilities;
using Ixtarex.Aspects;
using UserInterface.Assets;


namespace UserInterface.Menus.ActionResult.Controls
{
	internal class StatReportListItem : Sprite, IFastAccess
	{
		private ChampionReport _championReport;
		/// <summary>
		/// Rebuilt on each report and indexed by the list handlers, so they must stay in step with
		/// the ItemCount given to each list.
		/// </summary>
		private List<KeyValuePair<BuffData, Time>> buffList;
		private List<KeyValuePair<BuffData, Time>> debuffList;
		
		private ChampionPortraitItem Portrait;
		private ProgressBar cmp_damage;
		private ProgressBar cmp_heal;
		private ScrollableListBase list_buff;
		private ScrollableListBase list_debuff;

		public ChampionVO ChampionVO
		{
			get { return Portrait.ChampionVO; }
			set
			{
				Portrait.ChampionVO = value;
			}
		}
		
		/// <summary>
		/// Assigning a report redraws right away, using whatever MaxDamage and MaxHeal hold at that
		/// moment.
		/// </summary>
		public ChampionReport ChampionReport
		{
			get { return _championReport; }
			set
			{
				_championReport = value;
				ShowReport();
			}
		}
		
		/// <summary>
		/// Divisors for the bar fill; for example, a damage of 300 against a MaxDamage of 1200
		/// gives a 0.25 fill.
		/// </summary>
		public float MaxDamage { get; set; }
		public float MaxHeal { get; set; }
		
		public StatReportListItem()
		{
			Portrait = new ChampionPortraitItem();
			Portrait.Name = "Portrait";
			Portrait.ScaleX = Portrait.ScaleY = 0.65f;
			Portrait.SfxTouchEnd = null;
			AddChild(Portrait);
			
			cmp_damage = new ProgressBar(menuBattleReport.battleReport_bar_empty, menuBattleReport.battleReport_bar_damage);
			cmp_damage.Name = "cmp_damage";
			cmp_damage.X = 100;
			cmp_damage.Y = -15;
			cmp_damage.Alpha = 0.85f;
			cmp_damage.SetSize(471, 38);
			cmp_damage.TextfieldLabel.FontSize = 32;
			cmp_damage.TextfieldLabel.Y = -32;
			cmp_damage.TextfieldLabel.UseDefaultShadow = false;
			AddChild(cmp_damage);
			
			cmp_heal = new ProgressBar(menuBattleReport.battleReport_bar_empty, menuBattleReport.battleReport_bar_heal);
			cmp_heal.Name = "cmp_heal";
			// The heal bar starts at 638, just past the damage bar, which ends at 100 + 471 = 571.
			cmp_heal.X = 528 + 110;
			cmp_heal.Y = -15;
			cmp_heal.AssetBackground.Alpha = 0.85f;
			cmp_heal.SetSize(471, 38);
			cmp_heal.TextfieldLabel.FontSize = 32;
			cmp_heal.TextfieldLabel.Y = -32;
			cmp_heal.TextfieldLabel.UseDefaultShadow = false;
			AddChild(cmp_heal);
			
			Rectangle itemSize = new Rectangle(0, 0, 510, 100);
			// The viewport and mask reach 20 px past each side of the 510 px row.
			Rectangle listViewportSize = new Rectangle(-20, 0, 510+40, 100);
			ListSettings settings = new ListSettings(new LeftAlignedList(), typeof(StatReportBufflistItem), listViewportSize, itemSize, 1);
			list_buff = new ScrollableListBase(settings);
			list_buff.Name = "list_buff";
			list_buff.X = 625+550;
			list_buff.Y = -73;
			list_buff.AddMask(new Rectangle(-20, 0, 510+40, 100));
			AddChild(list_buff);
			list_buff.ItemData += buffCreateItemHandler;
			
			ListSettings debuffSettings = new ListSettings(new LeftAlignedList(), typeof(StatReportBufflistItem), listViewportSize, itemSize, 1);
			list_debuff = new ScrollableListBase(debuffSettings);
			list_debuff.Name = "list_debuff";
			list_debuff.X = 625+550;
			list_debuff.Y = -15;
			list_debuff.AddMask(new Rectangle(-20, 0, 510+40, 100));
			AddChild(list_debuff);
			list_debuff.ItemData += debuffCreateItemHandler;
		}
		
		/// <summary>
		/// Unhooks the row-fill handlers so the lists no longer call back into this item after
		/// disposal.
		/// </summary>
		public override void Dispose ()
		{
			base.Dispose ();
			list_buff.ItemData -= buffCreateItemHandler;
			list_debuff.ItemData -= debuffCreateItemHandler;
		}

		private void buffCreateItemHandler(object sender, ListViewItemEventArgs e)
		{
			// Rows are recycled, so each call overwrites both the icon and the time for the row at
			// ItemIndex.
			StatReportBufflistItem buffItem = (StatReportBufflistItem)e.DisplayItem;
			buffItem.BuffData = buffList[e.ItemIndex].Key;
			buffItem.BuffTime = buffList[e.ItemIndex].Value;
		}
		
		private void debuffCreateItemHandler(object sender, ListViewItemEventArgs e)
		{
			StatReportBufflistItem buffItem = (StatReportBufflistItem)e.DisplayItem;
			buffItem.BuffData = debuffList[e.ItemIndex].Key;
			buffItem.BuffTime = debuffList[e.ItemIndex].Value;
		}
		
		private void ShowReport()
		{
			cmp_damage.Percent = ChampionReport.Damage / MaxDamage;
			cmp_damage.Label = TextUtilities.FormatNumber(ChampionReport.Damage, 6);
			cmp_heal.Percent = ChampionReport.Heal / MaxHeal;
			cmp_heal.Label = TextUtilities.FormatNumber(ChampionReport.Heal, 6);
			
			// Entries whose type is neither Buff nor Debuff land in neither list and are not
			// shown.
			buffList = ChampionReport.Buffs.Where(x => x.Key.Type == BuffType.Buff).ToList();
			debuffList = ChampionReport.Buffs.Where(x => x.Key.Type == BuffType.Debuff).ToList();
			
			// Counts are set only after both filtered lists are rebuilt, since the lists fetch row
			// data by index from them.
			list_buff.ItemCount = buffList.Count();
			list_debuff.ItemCount = debuffList.Count();
			
			// When only one list has entries, it moves to -43, near the midpoint of -73 and -15,
			// so a single row sits centred beside the bars.
			list_buff.Y = list_debuff.ItemCount == 0 ? -43 : -73;
			list_debuff.Y = list_buff.ItemCount == 0 ? -43 : -15;
		}
	}
}
