/*
 * Spreads a flat radical list over a fixed row of cell containers, where the row number selects
 * the slice of the list.
 */
using UnityEngine;

public class KanjiRadicalListRowDataSetter : MonoBehaviour
{
    [SerializeField]
    KanjiRadicalModelReactiveDataContainer[] _dataList;

    public void SetData(int rowNumber, KanjiRadicalModel[] kanjiRadicalList)
    {
        var rowElementCount = _dataList.Length;
        var kanjiListLength = kanjiRadicalList.Length;
        // With 4 cells, row 2 starts at index 8; if the list has 10 radicals, the cells get
        // indices 8 and 9 and the last two cells get null.
        var firstIndex = rowNumber * rowElementCount;
        for (var i = 0; i < rowElementCount; i++)
        {
            var index = firstIndex + i;
            _dataList[i].SetValue(index < kanjiListLength ? kanjiRadicalList[index] : null, false);
        }
    }
}
