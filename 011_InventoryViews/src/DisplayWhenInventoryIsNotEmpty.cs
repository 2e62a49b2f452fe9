/*
 * On each enable, shows its content only if the saved inventory holds any item.
 */
using UITools;
using UnityEngine;

namespace Inventory.Views
{
    internal sealed class DisplayWhenInventoryIsNotEmpty : WidgetWithContent
    {
        [SerializeField] InventorySaveDataHolder _inventorySavedData = default;

        void OnEnable() => Show(_inventorySavedData.NItems > 0);
    }
}
