/*
 * Drives a recycling list from the parent radical list container, turning each new array into a
 * row count and filling rows on demand. With one column, each row receives a single radical.
 * Otherwise each row's setter gets the row index and the whole array.
 */
using UnityEngine;
using Tools;
using UniRx;

[RequireComponent(typeof(RecyclingListView))]
public class KanjiRadicalListView : MonoBehaviour
{
    [SerializeField,Tooltip("If column is one, elements need a KanjiModelReactiveDataContainer. Otherwise a KanjiListRowDataSetter")] 
    private int _columnCount = 5;
    
    private RecyclingListView _recyclingList;
    private KanjiRadicalListDataContainer _data;

    private void Awake()
    {
        _recyclingList = GetComponent<RecyclingListView>();
        _recyclingList.ItemCallback = PopulateItems;
        _data = GetComponentInParent<KanjiRadicalListDataContainer>();

        _data.List
            .Subscribe(RefreshList)
            .AddTo(gameObject);
    }

    private void RefreshList(KanjiRadicalModel[] kanjiList)
    {
        _recyclingList.Clear();
        if (kanjiList == null)
            _recyclingList.RowCount = 0;
        else
            _recyclingList.RowCount = Mathf.CeilToInt((float) kanjiList.Length / _columnCount);
    }

    private void PopulateItems(RecyclingListViewItem item, int rowIndex)
    {
        if(_columnCount == 1)
            item.GetComponent<KanjiRadicalModelReactiveDataContainer>().SetValue(_data.List.Value[rowIndex]);
        else
            item.GetComponent<KanjiRadicalListRowDataSetter>().SetData(rowIndex, _data.List.Value);
    }
}
