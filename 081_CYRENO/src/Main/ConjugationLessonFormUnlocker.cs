/*
 * Listens for finished lessons and, when a conjugation lesson finishes with a true flag, unlocks
 * each of that lesson's conjugation forms in the saved conjugation data.
 */
namespace Main
{
    using UniRx;
    using UnityEngine;

    public class ConjugationLessonFormUnlocker : MonoBehaviour
    {
        [SerializeField] private ConjugationSaveDataHolder _savedData;

        private void Start()
        {
            // Only tuples whose first item is true and whose second item is a
            // ConjugationLessonData get through; AddTo disposes the subscription together with
            // this GameObject.
            LessonsEvents.Instance
                         .OnLessonFinished
                         .Where(tuple => tuple.Item1 && tuple.Item2 is ConjugationLessonData)
                         .Subscribe(tuple => OnLessonFinished((ConjugationLessonData)tuple.Item2))
                         .AddTo(gameObject);
        }

        private void OnLessonFinished(ConjugationLessonData lesson)
        {
            foreach (var unlockableForm in lesson.Forms)
                _savedData.Unlock(unlockableForm, true);
        }
    }
}
