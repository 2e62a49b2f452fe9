namespace Inventory
{
    /// <summary>
    /// An item held in the inventory and how many of it.
    /// </summary>
    public class InventoryItem
    {
        public ItemData ItemData { get; }
        public int Count { get; set; }

        public InventoryItem(ItemData itemData, int count)
        {
            ItemData = itemData;
            Count = count;
        }
    }
}
