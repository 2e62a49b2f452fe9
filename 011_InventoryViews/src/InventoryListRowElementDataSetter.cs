/*
 * Fills one row of an inventory list: each slot's ModelContainer gets a view model for the
 * matching item in a shared item array, or null past its end. Slot backgrounds mark the selected
 * item, clicking a slot selects it, and each selection change redraws the row. SetData must be
 * called to start listening; disabling drops the subscription until SetData is called again.
 */
using Inventory.ViewModels;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.Events;

namespace Inventory.Views
{
    internal sealed class InventoryListRowElementDataSetter : MonoBehaviour
    {
        [SerializeField] Material _defaultBackgroundMaterial = default;
        [SerializeField] Material _selectedBackgroundMaterial = default;
        [SerializeField] InventoryItemReactiveVariable _selectedItem = default;
        [SerializeField] ModelContainer[] _items = default;

        InventoryItem[] _data;
        int _rowIndex = default;
        bool _init = default;
        readonly SerialDisposable _disposable = new SerialDisposable();
        
        public int NElements => _items.Length;
        
        void Awake()
        {
        }
        
        public void SetData(InventoryItem[] data, int rowIndex)
        {
            _data = data;
            _rowIndex = rowIndex;
            RefreshView();
            if (!_init)
            {
                _disposable.AddTo(gameObject);
                _init = true;
            }
            ListenDataChange();
        }

        void ListenDataChange()
        {
            // Skipping the current value avoids a second redraw right after SetData's own refresh.
            _disposable.Disposable =
                _selectedItem.Property.SkipLatestValueOnSubscribe().Subscribe(_ => { RefreshView(); });
        }

        void OnDisable() => _disposable.Disposable?.Dispose();

        void RefreshView()
        {
            int dataLength = _data?.Length ?? 0;
            // With 4 slots per row, row 2 reads items 8 to 11; indices at or beyond the array
            // length give empty slots.
            int dataIndexOffset = _rowIndex * NElements;
            
            for (int i = 0; i < NElements; i++)
            {
                int dataIndex = i + dataIndexOffset;
                InventoryItemSlotViewModel vm = dataIndex >= dataLength ? null : GenerateViewModel(_data[dataIndex]);
                _items[i].SetValue(vm);
                _items[i].gameObject.SetActive(true);
            }
        }

        InventoryItemSlotViewModel GenerateViewModel(InventoryItem item)
        {
            return new InventoryItemSlotViewModel(
                item.ItemData.Sprite,
                item.ItemData.Stackable ? item.Count.ToString() : string.Empty,
                item == _selectedItem.Value ? _selectedBackgroundMaterial : _defaultBackgroundMaterial,
                new UnityAction(() => _selectedItem.SetValue(item)));
        }
    }
}
