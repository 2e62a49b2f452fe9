/*
 * Resumes a partly done lesson. When the parent lesson container publishes a generated exercise
 * sequence, it reads the unfinished progress saved under the lesson key and marks that many
 * leading steps as finished.
 */
using System;
using UniRx;
using UnityEngine;

public class LessonExerciceAutoSkipper : MonoBehaviour
{
    [SerializeField]
    LessonsSavedDataHolder _lessonSavedData;

    LessonDataContainer _wordLessonData;

    void Awake()
    {
        _wordLessonData = GetComponentInParent<LessonDataContainer>();
    }

    void Start()
    {
        // Null sequences are filtered out, so only a real generated sequence triggers the skip.
        _wordLessonData.ExerciceSequenceProperty
            .Where(ms => ms != null)
            .Subscribe(OnExerciceSequenceGenerated)
            .AddTo(gameObject);
    }

    void OnExerciceSequenceGenerated(ExerciceSequence sequence)
    {
        string key = _wordLessonData.LessonData.Key;
        LessonSavedData saveData = _lessonSavedData.GetNotCompletedLesson(key);

        // No unfinished save for this key means the lesson starts from the first step.
        if (saveData == null)
            return;

        sequence.FinishNFirst(saveData.NStepFinished);
    }
}
