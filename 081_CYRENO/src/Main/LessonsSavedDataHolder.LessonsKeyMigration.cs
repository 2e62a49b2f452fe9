/*
 * Extension methods that read and rewrite the lessons save in a given directory, where C holds
 * completed lesson keys and R holds running-lesson entries keyed by K. Completing a lesson adds
 * its key to C and removes its running entry; key migration renames keys in both arrays through a
 * mapping. Each method reads the save again and writes the whole object back only when something
 * changed.
 */
namespace Main
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Tools;

    public static class LessonSaveExtensions
    {
        /// <summary>
        /// The overloads that take a LessonData only forward the lesson's key.
        /// </summary>
        public static bool IsLessonCompleted(this LessonsSavedDataHolder lessonSavedData, LessonData lesson, string saveDirectory)
        {
            return lessonSavedData.IsLessonCompleted(lesson.Key, saveDirectory);
        }

        public static void CompleteLessonIfNeeded(this LessonsSavedDataHolder lessonSavedData, LessonData lesson, string saveDirectory)
        {
            lessonSavedData.CompleteLessonIfNeeded(lesson.Key, saveDirectory);
        }

        public static bool IsLessonCompleted(this LessonsSavedDataHolder lessonSavedData, string lessonKey, string saveDirectory)
        {
            var savedData = lessonSavedData.ReadData(saveDirectory);
            // A missing save, or a null or empty C, counts as not completed; comparing with !=
            // false covers both the null result and true.
            if (savedData?.C.IsNullOrEmpty() != false) return false;
            return savedData.C.Contains(lessonKey);
        }

        public static void CompleteLessonIfNeeded(this LessonsSavedDataHolder lessonSavedData, string lessonKey, string saveDirectory, string previousLessonKey = null)
        {
            var saveData = lessonSavedData.ReadData(saveDirectory);
            // A missing save starts as an empty object, which is written only if the key gets
            // added.
            if (saveData == null) saveData = new SerializableLessonsSavedData();
            bool save = false;
            saveData.C ??= new string[0];
            if (!saveData.C.Contains(lessonKey))
            {
                var completedLessonsKeysList = saveData.C.ToList();
                // If previousLessonKey is already in C, the new key goes right after it, otherwise
                // at the end; for example, C = [a, b, c] with previous key a and key x gives [a,
                // x, b, c].
                int index = previousLessonKey == null
                                ? -1
                                : completedLessonsKeysList.IndexOf(previousLessonKey);

                if (index >= 0)
                    completedLessonsKeysList.Insert(index + 1, lessonKey);
                else
                    completedLessonsKeysList.Add(lessonKey);

                saveData.C = completedLessonsKeysList.ToArray();
                save = true;
            }

            // Any running entry for the key is removed once the lesson is complete, even when the
            // key was already in C.
            if (!saveData.R.IsNullOrEmpty())
            {
                if (saveData.R.Any(r => r.K == lessonKey))
                {
                    saveData.R = saveData.R.Where(r => r.K != lessonKey).ToArray();
                    save = true;
                }
            }

            // Nothing is written when neither C nor R changed, so calling this again costs only a
            // read.
            if (save)
            {
                lessonSavedData.WriteData(saveDirectory, saveData);
            }
        }

        /// <summary>
        /// Keys that are not in the mapping keep their value; for example, the mapping {p1g1 →
        /// p1g2} turns C = [p1g1, p2g1] into [p1g2, p2g1].
        /// </summary>
        public static void LessonsKeyMigration(this LessonsSavedDataHolder lessonSavedData, Dictionary<string, string> oldKeyNewKeyMapping, string saveDirectory)
        {
            var savedData = lessonSavedData.ReadData(saveDirectory);
            // When C is missing or empty, R is not migrated either.
            if (savedData == null || savedData.C.IsNullOrEmpty()) return;
            List<string> migratedKeysList = new List<string>();
            List<SerializableRunningLessonData> serializableRunningLessonDatas = new List<SerializableRunningLessonData>();

            bool save = false;
            for (var i = 0; i < savedData.C.Length; i++)
            {
                string oldKey = savedData.C[i];
                string newKey = oldKey;
                if (oldKeyNewKeyMapping.ContainsKey(oldKey))
                {
                    newKey = oldKeyNewKeyMapping[oldKey];
                    save = true;
                }

                migratedKeysList.Add(newKey);
            }

            if (!savedData.R.IsNullOrEmpty())
            {
                for (var index = 0; index < savedData.R.Length; index++)
                {
                    SerializableRunningLessonData savedRunningLessonData = savedData.R[index];
                    string oldKey = savedRunningLessonData.K;
                    string newKey = oldKey;
                    if (oldKeyNewKeyMapping.ContainsKey(newKey))
                    {
                        newKey = oldKeyNewKeyMapping[oldKey];
                        save = true;
                    }

                    // Each running entry is copied with K renamed and N and T kept.
                    serializableRunningLessonDatas.Add(new SerializableRunningLessonData()
                    {
                        K = newKey,
                        N = savedRunningLessonData.N,
                        T = savedRunningLessonData.T
                    });
                }
            }

            // C and R are replaced together, and the save is written only if at least one key
            // matched the mapping.
            if (save)
            {
                savedData.C = migratedKeysList.ToArray();
                savedData.R = serializableRunningLessonDatas.ToArray();
                lessonSavedData.WriteData(saveDirectory, savedData);
            }
        }
    }
}
