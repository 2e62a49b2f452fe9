/*
 * Drives a recycling list from the parent container's filtered lesson list. Each list change
 * resets the row count, and rows are filled by index through the item callback.
 */
using UnityEngine;
using UniRx;

[RequireComponent(typeof(RecyclingListView))]
public class LessonListView : MonoBehaviour
{
    #region Fields
    private RecyclingListView _recyclingList;
    private LessonListDataContainer _data;
    #endregion

    #region MonoBehaviour
    private void Awake()
    {
        _recyclingList = GetComponent<RecyclingListView>();
        _recyclingList.ItemCallback = PopulateItems;

        _data = GetComponentInParent<LessonListDataContainer>();
        _data.LessonList.Subscribe(RefreshList).AddTo(gameObject);
    } 
    #endregion

    #region Main Logic
    private void RefreshList(LessonData[] lessons)
    {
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
        // Reads the current LessonList value, so the row count set in RefreshList must match it.
        // Row 0 maps to the first filtered lesson.
        LessonData data = _data.LessonList.Value[rowIndex];
        item.GetComponent<LessonReactiveDataContainer>().SetValue(data, true);
    } 
    #endregion
}
