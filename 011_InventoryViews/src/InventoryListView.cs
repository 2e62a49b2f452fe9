/*
 * Wires the recycling list's row callback once, then on each enable rebuilds the rows from a
 * snapshot of the saved items and follows additions until disabled; rows read their slice of that
 * snapshot.
 */
using UniRx;
using UnityEngine;

namespace Inventory.Views
{
    /// <summary>
    /// The inventory grid: the items held, NElements of them a row, rebuilt when shown and when an
    /// item is added.
    /// </summary>
    internal sealed class InventoryListView : MonoBehaviour
    {
        [SerializeField] RecyclingListView _recyclingList = default;
        [SerializeField] InventorySaveDataHolder _inventorySavedData = default;

        /// <summary>
        /// Holds the subscription of the current enable, so disabling drops it.
        /// </summary>
        readonly SerialDisposable _disposable = new SerialDisposable();

        InventoryItem[] _items;

        void Awake()
        {
            _recyclingList.ItemCallback = PopulateItems;
            _disposable.AddTo(gameObject);
        }

        void OnEnable()
        {
            RefreshList();
            _disposable.Disposable = _inventorySavedData.OnItemAdded.Subscribe(_ => RefreshList());
        }

        void OnDisable() => _disposable.Disposable?.Dispose();

        void RefreshList()
        {
            _recyclingList.Clear();
            _items = _inventorySavedData.Items;
            int nElements = _recyclingList.ChildObj.GetComponent<InventoryListRowElementDataSetter>().NElements;
            // Rounds up so a partly filled last row still shows: 7 items at 3 a row give (7+2)/3 =
            // 3 rows, and no items give 0.
            _recyclingList.RowCount = (_items.Length + nElements - 1) / nElements;
        }

        void PopulateItems(RecyclingListViewItem item, int rowIndex) =>
            item.GetComponent<InventoryListRowElementDataSetter>().SetData(_items, rowIndex);
    }
}
