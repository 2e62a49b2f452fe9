/*
 * Reloads the finished lessons from saved data into the sibling list container each time the
 * owning UI screen enters the stack, so reopening it shows current progress.
 */
using System.Linq;
using UniRx;
using UnityEngine;
using UIFlow;

[RequireComponent(typeof(LessonListDataContainer))]
[RequireComponent(typeof(UIScreenDisplayer))]
public class LessonListDataSetter : MonoBehaviour
{
    #region Fields
    [SerializeField] private LessonsSavedDataHolder _lessonSavedData;
    
    private LessonListDataContainer _data;
    #endregion

    #region MonoBehaviour
    private void Awake()
    {
        _data = GetComponent<LessonListDataContainer>();

        // Each time this popup is open, refresh data
        GetComponent<UIScreenDisplayer>().Screen.IsInStack.Where(isInStack => isInStack).Subscribe(_ =>
        {
            SetData();
        }).AddTo(gameObject);
    } 
    #endregion

    #region Main Logic
    private void SetData()
    {
        // SetLessonList also re-filters the list and resets the selection to its first lesson.
        _data.SetLessonList(_lessonSavedData.GetLessonsFinished());
    }
    #endregion
}
