/*
 * Copies each word lesson emitted by a reactive variable into the LessonReactiveDataContainer on
 * the same GameObject, for as long as that GameObject lives.
 */
namespace Main
{
    using UniRx;
    using UnityEngine;

    [RequireComponent(typeof(LessonReactiveDataContainer))]
    public class WordLessonDataSetterFromVariable : MonoBehaviour
    {
        [SerializeField] private WordLessonReactiveVariable _wordLesson;

        private LessonReactiveDataContainer _lessonData;

        private void Awake()
        {
            _lessonData = GetComponent<LessonReactiveDataContainer>();
            _wordLesson.Property.Subscribe(OnLessonChanged).AddTo(gameObject);
        }

        private void OnLessonChanged(WordLessonData lessonData)
        {
            // The false argument is passed through to SetValue unchanged.
            _lessonData.SetValue(lessonData, false);
        }
    }
}
