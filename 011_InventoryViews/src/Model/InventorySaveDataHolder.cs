using System;
using System.Collections.Generic;
using System.Linq;
using SaveSystem;
using UniRx;
using UnityEngine;

namespace Inventory
{
    /// <summary>
    /// The items held, in the order they were first added.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/Save/Inventory")]
    public class InventorySaveDataHolder : JsonBasedSaveData<SerializableInventoryData>
    {
        [SerializeField] ItemCatalog _catalog = default;

        readonly List<InventoryItem> _items = new List<InventoryItem>();
        readonly Subject<InventoryItem> _onItemAdded = new Subject<InventoryItem>();

        public int NItems => _items.Count;
        public InventoryItem[] Items => _items.ToArray();

        /// <summary>
        /// The item held after each add, with its new count.
        /// </summary>
        public IObservable<InventoryItem> OnItemAdded => _onItemAdded;

        /// <summary>
        /// An item already held gets the count added to it.
        /// </summary>
        public void AddItem(ItemData itemData, int count, bool save)
        {
            var item = _items.FirstOrDefault(i => i.ItemData == itemData);
            if (item == null)
            {
                item = new InventoryItem(itemData, 0);
                _items.Add(item);
            }

            item.Count += count;
            _onItemAdded.OnNext(item);
            if (save) Save();
        }

        /// <summary>
        /// Takes count of the item away; an item that reaches zero leaves the inventory. Saves.
        /// </summary>
        public void RemoveItem(ItemData itemData, int count)
        {
            var item = _items.FirstOrDefault(i => i.ItemData == itemData);
            if (item == null) return;

            item.Count -= count;
            if (item.Count <= 0) _items.Remove(item);

            Save();
        }

        /// <summary>
        /// Keys missing from the catalog are dropped.
        /// </summary>
        public override void Load(SerializableInventoryData data)
        {
            _items.Clear();
            if (data?.I == null) return;

            foreach (var entry in data.I)
            {
                var itemData = _catalog.Value.FirstOrDefault(i => i.Key == entry.K);
                if (itemData != null) _items.Add(new InventoryItem(itemData, entry.C));
            }
        }

        protected override SerializableInventoryData ToSerializableData()
        {
            return new SerializableInventoryData
            {
                I = _items.Select(i => new SerializableInventoryItem { K = i.ItemData.Key, C = i.Count }).ToArray()
            };
        }

        protected override void ClearContent() => _items.Clear();
    }

    [Serializable]
    public class SerializableInventoryData
    {
        public SerializableInventoryItem[] I; // Items
    }

    [Serializable]
    public class SerializableInventoryItem
    {
        public string K; // Item key
        public int C; // Count
    }
}
