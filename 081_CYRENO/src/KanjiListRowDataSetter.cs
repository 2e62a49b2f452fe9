/*
 * Fills one row of a grid with kanji from a flat list.
 */
using UnityEngine;

public class KanjiListRowDataSetter : MonoBehaviour
{
    [SerializeField] private KanjiModelReactiveDataContainer[] _dataList;

    public void SetData(int rowNumber, KanjiModel[] kanjiList)
    {
        var columns = _dataList.Length;
        var kanjiListCount = kanjiList.Length;
        // With 4 columns, row 2 covers entries 8 to 11. Slots past the end of the list are set to
        // null.
        var startEntryNumber = rowNumber * columns;
        for (var i = 0; i < columns; i++)
        {
            var listNumber = startEntryNumber + i;
            _dataList[i].SetValue(listNumber < kanjiListCount ? kanjiList[listNumber] : null, false);
        }
    }
}
