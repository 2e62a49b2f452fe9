/*
 * Fills a RecyclingListView with one row per kanji in the parent KanjiModelListDataContainer. Each
 * count change while enabled clears the view and resets its row count, after which PopulateItems
 * gives each visible row its kanji through the row's KanjiModelReactiveDataContainer; an optional
 * object appears only for an empty list.
 */
using Tools;
using UIFlow;
using UITools;
using UnityEngine;
using UniRx;

/// <summary>
/// KanjiListを渡して漢字の一覧をリストで表示するビュー。
/// </summary>
[RequireComponent(typeof(RecyclingListView))]
public class KanjiDynamicListView : MonoBehaviour
{
    [SerializeField]
    Optional<GameObject> _emptyListFeedbackContent;

    readonly SerialDisposable _disposable = new SerialDisposable();

    RecyclingListView _recyclingList;

    KanjiModelListDataContainer _data;

    void Awake()
    {
        _recyclingList = GetComponent<RecyclingListView>();
        _recyclingList.ItemCallback = PopulateItems;

        _data = GetComponentInParent<KanjiModelListDataContainer>();

        _disposable.AddTo(gameObject);
    }

    void OnEnable()
    {
        // Passing true emits the current count on subscribe, so the rows are built as soon as the
        // component is enabled.
        _disposable.Disposable = _data.KanjiList.ObserveCountChanged(true)
                                                .Subscribe(_ => RefreshList());
    }

    void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    void RefreshList()
    {
        var kanjiList = _data.KanjiList;
        _recyclingList.Clear();
        var count = kanjiList == null ? 0 : kanjiList.Count;
        _recyclingList.RowCount = count;

        if (_emptyListFeedbackContent.Enabled)
        {
            _emptyListFeedbackContent.Value.SetActive(count == 0);
        }
    }

    void PopulateItems(RecyclingListViewItem item, int rowIndex)
    {
        var kanji = _data.KanjiList[rowIndex];

        item.GetComponent<KanjiModelReactiveDataContainer>()
             .SetValue(kanji);
    }
}
