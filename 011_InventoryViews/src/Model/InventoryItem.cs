namespace Inventory
{
    /// <summary>
    /// An item held, with how many of it.
    /// </summary>
    public class InventoryItem
    {
        public readonly ItemData ItemData;
        public int Count;

        public InventoryItem(ItemData itemData, int count)
        {
            ItemData = itemData;
            Count = count;
        }
    }
}
