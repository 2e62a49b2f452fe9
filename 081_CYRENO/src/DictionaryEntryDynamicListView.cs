/*
 * Drives a RecyclingListView from the list held by the parent DictionaryEntryListDataContainer.
 * While the component is enabled, each change in the list's count clears the view, sets its row
 * count and shows the optional empty-list content only when there are no rows. Rows are filled on
 * demand by PopulateItems, which passes the entry at that row index to the item's own
 * DictionaryEntryDataContainer.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(RecyclingListView))]
public class DictionaryEntryDynamicListView : MonoBehaviour
{
    [SerializeField] private Optional<GameObject> _emptyListFeedbackContent;

    private readonly SerialDisposable _disposable = new SerialDisposable();

    private RecyclingListView _recyclingList;
    private DictionaryEntryListDataContainer _data;

    private void Awake()
    {
        _recyclingList = GetComponent<RecyclingListView>();
        _recyclingList.ItemCallback = PopulateItems;
        _data = GetComponentInParent<DictionaryEntryListDataContainer>();
        _disposable.AddTo(gameObject);
    }

    private void OnEnable()
    {
        // Passing true to ObserveCountChanged also emits the current count on subscription, so the
        // list is rebuilt as soon as the component is enabled.
        _disposable.Disposable = _data.List.ObserveCountChanged(true).Subscribe(_ => RefreshList());
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    private void RefreshList()
    {
        var dynamicList = _data.List;
        _recyclingList.Clear();
        var count = dynamicList == null ? 0 : dynamicList.Count;
        _recyclingList.RowCount = count;
        if (_emptyListFeedbackContent.Enabled)
        {
            _emptyListFeedbackContent.Value.SetActive(count == 0);
        }
    }

    private void PopulateItems(RecyclingListViewItem item, int rowIndex)
    {
        var entry = _data.List[rowIndex];
        item.GetComponent<DictionaryEntryDataContainer>().SetValue(entry, false);
    }
}
