using System;
using System.Collections.Generic;
using System.Linq;
using SaveSystem;
using UnityEngine;

namespace Inventory
{
    /// <summary>
    /// The player's items, saved as item keys and counts; keys are read back through the catalog.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/Save/Inventory")]
    public class InventorySaveDataHolder : JsonBasedSaveData<SerializableInventoryData>
    {
        [SerializeField] private ItemCatalog _catalog;

        private readonly List<InventoryItem> _items = new List<InventoryItem>();

        public InventoryItem[] Items => _items.ToArray();

        /// <summary>
        /// Takes count of the item away (none below zero); an item that reaches zero leaves the
        /// inventory. Saves.
        /// </summary>
        public void RemoveItem(ItemData item, int count)
        {
            var inventoryItem = _items.FirstOrDefault(i => i.ItemData == item);
            if (inventoryItem == null) return;

            inventoryItem.Count -= count;
            if (inventoryItem.Count <= 0) _items.Remove(inventoryItem);

            Save();
        }

        public override void Load(SerializableInventoryData data)
        {
            if (data?.I == null) return;

            foreach (var saved in data.I)
            {
                var item = _catalog.Value.FirstOrDefault(i => i.Key == saved.K);
                if (item != null && saved.C > 0) _items.Add(new InventoryItem(item, saved.C));
            }
        }

        protected override SerializableInventoryData ToSerializableData()
            => new SerializableInventoryData
            {
                I = _items.Select(i => new SerializableInventoryItem { K = i.ItemData.Key, C = i.Count }).ToArray()
            };

        protected override void ClearContent() => _items.Clear();
    }

    [Serializable]
    public class SerializableInventoryData
    {
        public SerializableInventoryItem[] I;
    }

    [Serializable]
    public class SerializableInventoryItem
    {
        public string K;
        public int C;
    }
}
