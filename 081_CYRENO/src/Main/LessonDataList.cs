/*
 * Asset holding every lesson and answering lookups over them: by key, by scene path, by
 * conjugation form, and the last word lesson ordered by prefecture and then group.
 */
namespace Main
{
    using System.Linq;
    using Tools;
    using UnityEngine;

    [CreateAssetMenu(menuName = "Scriptables/Lessons/Lesson List")]
    public class LessonDataList : StaticDataHolder<LessonData[]>
    {
        public LessonData GetLesson(string key)
        {
            // Returns null when no key matches; with duplicate keys, the earliest lesson in the
            // array wins.
            return Value.FirstOrDefault(q => q.Key == key);
        }

        public bool Exists(string key)
        {
            return GetLesson(key) != null;
        }

        /// <summary>
        /// Returns the first conjugation lesson whose forms include the given one, or null.
        /// </summary>
        public ConjugationLessonData GetRelatedConjugationLesson(UnlockableConjugationForm unlockableConjugationForm)
        {
            foreach (var lesson in Value)
            {
                if (lesson is ConjugationLessonData conjugationLesson
                    && conjugationLesson.Forms.Contains(unlockableConjugationForm))
                    return conjugationLesson;
            }

            return null;
        }

        public WordLessonData GetLastWordLesson()
        {
            // The highest prefecture wins, and ties go to the highest group; for example, p3g2
            // beats both p3g1 and p2g9. First throws if the list holds no word lesson.
            return Value.Where(l => l is WordLessonData).Cast<WordLessonData>()
                .OrderByDescending(l => l.Prefecture).ThenByDescending(l => l.Group)
                .First();
        }

        public LessonData GetLessonFromScene(string scenePath)
        {
            return Value.FirstOrDefault(l => l is SceneRelatedLessonData sl && sl.ScenePath == scenePath);
        }
    }
}
