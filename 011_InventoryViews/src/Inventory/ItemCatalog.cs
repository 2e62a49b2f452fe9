using Tools;
using UnityEngine;

namespace Inventory
{
    /// <summary>
    /// Every item of the game.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/Inventory/Item Catalog")]
    public class ItemCatalog : StaticDataHolder<ItemData[]>
    {
    }
}
