namespace UserInterface.Menus.Inventory
{
    /// <summary>
    /// Push parameter of ChampionInventory: the tab it opens on.
    /// </summary>
    public class ChampionInventoryParams
    {
        public InventoryTab Tab { get; set; } = InventoryTab.Stats;

        public ChampionInventoryParams()
        {
        }

        public ChampionInventoryParams(InventoryTab tab)
        {
            Tab = tab;
        }
    }
}
