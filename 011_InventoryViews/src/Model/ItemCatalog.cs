using System.Linq;
using Tools;
using UnityEngine;

namespace Inventory
{
    /// <summary>
    /// Every item of the game; the save finds its items here by key.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/Inventory/Catalog")]
    public class ItemCatalog : StaticDataHolder<ItemData[]>
    {
        public bool Exist(string key) => Value.Any(item => item.Key == key);
    }
}
