/*
 * Button whose click closes the inventory panel and offers the selected inventory item as a gift
 * to the NPC found above it.
 */
using Inventory;
using Tools2D.NPC;
using UIFlow;
using UITools;
using UnityEngine;

namespace NPCGift.Views
{
    internal sealed class OfferGiftToNPCButton : BasicButton
    {
        [SerializeField] private NPCGiftSaveData _saveData;
        [SerializeField] private InventoryItemReactiveVariable _selectedItem;
        [SerializeField] private UIScreen _inventoryPanelScreen;

        private NPCReactiveDataContainer _npcData;

        protected override void Start()
        {
            base.Start();
            // Looked up once, after base.Start, on this object or its nearest ancestor holding the
            // container.
            _npcData = GetComponentInParent<NPCReactiveDataContainer>();
        }

        protected override void ClickAction()
        {
            _inventoryPanelScreen.Close();
            // The gift pairs the NPC with the selected item's data, and 1 is passed as the second
            // argument.
            _saveData.GiveGift(new NPCItemGift(_npcData.Value, _selectedItem.Value.ItemData), 1);
        }
    }
}
