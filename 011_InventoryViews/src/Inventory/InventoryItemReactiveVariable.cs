using Tools;
using UnityEngine;

namespace Inventory
{
    /// <summary>
    /// The inventory item currently selected.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/Inventory/Selected Item")]
    public class InventoryItemReactiveVariable : ReactiveVariable<InventoryItem>
    {
    }
}
