/*
 * Adapts the base stat row for the gacha result screen. The constructor enlarges the background,
 * shifts the base name and value fields, adds a progress bar and sets the hit area. RefreshData
 * then fills that bar from StatValue divided by StatModifier.
 */
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Assets;
using UserInterface.Menus.Inventory.Controls;

namespace UserInterface.Menus.Gacha.Controls
{
    public class GachaChampionStatItem : ChampionStatItem
    {
        ProgressBar cmp_statsProgress;

        public GachaChampionStatItem()
            :base()
        {
            //mc_background
            mc_background.Width = 580;
            mc_background.Height = 60;

            //tf_statName
            tf_statName.X = 18;

            //tf_statValue
            tf_statValue.Y = 27;

            // cmp_statsProgress
            cmp_statsProgress = new ProgressBar(menuGacha.gacha_result_stats_empty, menuGacha.gacha_result_stats_full, 0);
            cmp_statsProgress.Name = "cmp_statsProgress";
            cmp_statsProgress.X = 225;
            cmp_statsProgress.Y = 17;
            AddChild(cmp_statsProgress);

            // The hit area is read after the background is resized, so clicks cover the full 580
            // by 60 area and not the base size.
            HitBounds = mc_background.GetBounds(this);
        }

        protected override void RefreshData()
        {
           cmp_statsProgress.Percent = StatValue / StatModifier;
        }
    }
}
