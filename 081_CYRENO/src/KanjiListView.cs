/*
 * Shows the kanji array from a parent IReactiveKanjiList in a RecyclingListView with _columnCount
 * kanji per row. Each new array clears the view and sets the row count; rows are then filled by
 * PopulateItems.
 */
using UIFlow;
using UITools;
using UnityEngine;
using UniRx;

/// <summary>
/// KanjiListを渡して漢字の一覧をリストで表示するビュー。
/// </summary>
[RequireComponent(typeof(RecyclingListView))]
public class KanjiListView : MonoBehaviour
{
    [SerializeField]
    [Tooltip("If column is one, elements need a KanjiModelReactiveDataContainer. Otherwise a KanjiListRowDataSetter")]
    int _columnCount = 5;

    RecyclingListView _recyclingList;

    IReactiveKanjiList _data;

    void Awake()
    {
        _recyclingList = GetComponent<RecyclingListView>();
        _recyclingList.ItemCallback = PopulateItems;

        _data = GetComponentInParent<IReactiveKanjiList>();

        _data.List.Subscribe(RefreshList)
                   .AddTo(gameObject);
    }

    void RefreshList(KanjiModel[] kanjiList)
    {
        _recyclingList.Clear();

        if (kanjiList == null)
        {
            _recyclingList.RowCount = 0;
        }
        else
        {
            // Rounds up so a partly filled last row still appears: 12 kanji in 5 columns give
            // ceil(2.4) = 3 rows.
            _recyclingList.RowCount = Mathf.CeilToInt((float)kanjiList.Length / _columnCount);
        }
    }

    void PopulateItems(RecyclingListViewItem item, int rowIndex)
    {
        // With one column the row index is the kanji index; otherwise the whole array goes to the
        // row's KanjiListRowDataSetter along with the row index.
        if (_columnCount == 1)
        {
            item.GetComponent<KanjiModelReactiveDataContainer>()
                .SetValue(_data.List.Value[rowIndex]);
        }
        else
        {
            item.GetComponent<KanjiListRowDataSetter>()
                .SetData(rowIndex, _data.List.Value);
        }
    }
}
