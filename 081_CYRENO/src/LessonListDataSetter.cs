/*
 * Reloads the finished lessons into the sibling LessonListDataContainer each time the screen shown
 * by UIScreenDisplayer enters the screen stack.
 */
using UIFlow;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(LessonListDataContainer))]
[RequireComponent(typeof(UIScreenDisplayer))]
public class LessonListDataSetter : MonoBehaviour
{
    #region Private member variables

    [SerializeField] private LessonsSavedDataHolder _lessonSavedData = default;

    private LessonListDataContainer _data;

    #endregion
    private void Awake()
    {
        _data = GetComponent<LessonListDataContainer>();
        // Only a change to true triggers a reload; leaving the stack changes nothing.
        GetComponent<UIScreenDisplayer>().Screen.IsInStack.Where(isInStack => isInStack)
            .Subscribe(_ => SetData()).AddTo(gameObject);
    }

    private void SetData()
    {
        _data.SetLessonList(_lessonSavedData.GetLessonsFinished());
    }
}
