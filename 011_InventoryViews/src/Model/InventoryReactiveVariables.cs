/*
 * Concrete asset types of the generic reactive variable: one for a held item, one for item data.
 */
using Tools;
using UnityEngine;

namespace Inventory
{
    [CreateAssetMenu(menuName = "Scriptables/Variables/Reactive/InventoryItem")]
    public class InventoryItemReactiveVariable : ReactiveVariable<InventoryItem>
    {
    }

    [CreateAssetMenu(menuName = "Scriptables/Variables/Reactive/ItemData")]
    public class ItemDataReactiveVariable : ReactiveVariable<ItemData>
    {
    }
}
