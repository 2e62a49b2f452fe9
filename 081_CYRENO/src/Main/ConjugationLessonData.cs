/*
 * Conjugation lesson asset: a single-topic lesson that adds a group number, the conjugation forms
 * it teaches, settings for each pair of forms to exercise, and lists of entry keys to force into
 * or keep out of its exercises.
 */
namespace Main
{
    using UnityEngine;

    [CreateAssetMenu(menuName = "Scriptables/Lessons/Conjugation Lesson")]
    public class ConjugationLessonData : SingleTopicLessonData, IPrefectureAndGroup
    {
        [SerializeField] private ConjugationLessonExerciceData[] _exercices;
        /// <summary>
        /// These forms are unlocked in the save when the lesson finishes completed, and
        /// LessonDataList.GetRelatedConjugationLesson searches them.
        /// </summary>
        [SerializeField] private UnlockableConjugationForm[] _forms;
        [SerializeField] private string[] _entryKeysToForceInExercice;
        [SerializeField] private string[] _entryKeysToExcludeFromExercices;
        [SerializeField] private int _group;

        public UnlockableConjugationForm[] Forms => _forms;
        public ConjugationLessonExerciceData[] Exercices => _exercices;
        public string[] EntryKeysToForceInExercices => _entryKeysToForceInExercice;
        public string[] EntryKeysToExcludeInExercices => _entryKeysToExcludeFromExercices;

        public int Group => _group;
    }
}
