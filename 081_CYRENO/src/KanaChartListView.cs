/*
 * Fills a recycling list with rows from the hiragana or katakana chart, chosen by the parent
 * boolean container, and marks the kana that saved data reports as unlocked. Switching script or
 * re-enabling clears the list and resets its row count. The list then calls PopulateItems for each
 * row, which hands the chart row and the known kana to the row's setter.
 */
using System;
using Japanese;
using Tools;
using UITools;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(RecyclingListView))]
public class KanaChartListView : MonoBehaviour
{
    [SerializeField]
    private WordsSavedDataHolder _wordSaveData;
    
    private RecyclingListView _recyclingList;
    private string[,] _data;
    private int _nRows;
    private string[] _knownKana;

    private void Awake()
    {
        _recyclingList = GetComponent<RecyclingListView>();
        // Set in Awake so the callback exists before the refresh in OnEnable and the subscription
        // in Start.
        _recyclingList.ItemCallback = PopulateItems;
    }

    private void Start()
    {
        GetComponentInParent<ReactiveBoolDataContainer>().Property.Subscribe(OnDataTypeChanged).AddTo(gameObject);
    }

    private void OnDataTypeChanged(bool isHiragana)
    {
        // True selects hiragana and false selects katakana; the row count is the chart's first
        // dimension.
        _data = isHiragana ? KanaChartConstants.HiraganaChart : KanaChartConstants.KataKanaChart;
        _nRows = _data.GetLength(0);
        RefreshList();
    }

    private void RefreshList()
    {
        _recyclingList.Clear();
        _recyclingList.RowCount = _nRows;
    }

    private void OnEnable()
    {
        // Unlocked kana are re-read on every enable, so unlocks made while disabled appear on
        // return, while script switches reuse the last read.
        _knownKana = _wordSaveData.GetKanaUnlocked();
        
        RefreshList();
    }

    private void PopulateItems(RecyclingListViewItem item, int rowIndex)
    {
        // On first enable _data is still null and _nRows is 0, because the chart is only chosen
        // once the Start subscription delivers a value.
        if (_data == null)
        {
            return;
        }
        
        // Each chart row fills one list item, so the row setter needs at least as many containers
        // as the chart has columns.
        string[] currentRow = _data.GetRow(rowIndex);
        item.GetComponent<KanaChartRowDataSetter>().SetData(currentRow, _knownKana);
    }
}
