/*
 * Copies each lesson selected in the parent LessonListDataContainer into this object's
 * LessonReactiveDataContainer, so views reading that container follow the list selection.
 */
using UnityEngine;
using UniRx;

[RequireComponent(typeof(LessonReactiveDataContainer))]
public class LessonDataSetterFromSelection : MonoBehaviour
{
    private LessonReactiveDataContainer _lessonData;

    // Start is called before the first frame update
    void Start()
    {
        _lessonData = GetComponent<LessonReactiveDataContainer>();
        
        // The subscription ends when this GameObject is destroyed, not when it is disabled.
        GetComponentInParent<LessonListDataContainer>()
            .SelectedLesson
            .Subscribe(OnLessonChanged)
            .AddTo(gameObject);
    }

    private void OnLessonChanged(LessonData lesson)
    {
        _lessonData.SetValue(lesson);
    }
}
