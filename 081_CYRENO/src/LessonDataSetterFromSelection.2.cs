/*
 * Copies the lesson selected in the parent LessonListDataContainer into the sibling
 * LessonReactiveDataContainer. Start subscribes once, and the subscription is released when this
 * GameObject is destroyed.
 */
using UniRx;
using UnityEngine;

[RequireComponent(typeof(LessonReactiveDataContainer))]
public class LessonDataSetterFromSelection : MonoBehaviour
{
    private LessonReactiveDataContainer _lessonData;

    private void Start()
    {
        _lessonData = GetComponent<LessonReactiveDataContainer>();
        GetComponentInParent<LessonListDataContainer>().SelectedLesson.Subscribe(OnLessonChanged)
                                                       .AddTo(gameObject);
    }

    private void OnLessonChanged(LessonData lesson)
    {
        _lessonData.SetValue(lesson);
    }
}
