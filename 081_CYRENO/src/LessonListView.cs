/*
 * Drives a RecyclingListView from the filtered lesson list. Each new array resets the row count,
 * and rows are filled on demand from the current array.
 */
using UniRx;
using UnityEngine;

[RequireComponent(typeof(RecyclingListView))]
public class LessonListView : MonoBehaviour
{
    private RecyclingListView _recyclingList;
    private LessonListDataContainer _data;

    private void Awake()
    {
        _recyclingList = GetComponent<RecyclingListView>();
        _recyclingList.ItemCallback = PopulateItems;

        _data = GetComponentInParent<LessonListDataContainer>();
        _data.LessonList.Subscribe(RefreshList).AddTo(gameObject);
    }

    private void RefreshList(LessonData[] lessons)
    {
        // Cleared first so rows are rebuilt for the new array, and a null array is shown as zero
        // rows.
        _recyclingList.Clear();
        
        if (lessons == null)
        {
            _recyclingList.RowCount = 0;
            return;
        }

        _recyclingList.RowCount = lessons.Length;
    }

    private void PopulateItems(RecyclingListViewItem item, int rowIndex)
    {
        // Reads the current array at call time, so a row index always refers to the latest
        // filtered list.
        var lesson = _data.LessonList.Value[rowIndex];
        item.GetComponent<LessonReactiveDataContainer>().SetValue(lesson, true);
    }
}
