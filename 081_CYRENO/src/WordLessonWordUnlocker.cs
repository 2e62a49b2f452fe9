/*
 * Reacts to a finished lesson whose first tuple flag is true and whose lesson is a WordLessonData.
 * It unlocks every dictionary word of that lesson, adds each word to the learning due-date data,
 * then saves both holders.
 */
using UniRx;
using UnityEngine;

public class WordLessonWordUnlocker : MonoBehaviour
{
    [SerializeField] private WordsSavedDataHolder _wordSavedData;
    [SerializeField] private LearningWordsSaveDataHolder _wordsDueDate;
    [SerializeField] private JapaneseWordDictionary _dictionary;

    private void Start()
    {
        LessonsEvents.Instance.OnLessonFinished
            .Where(tuple => tuple.Item1 && tuple.Item2 is WordLessonData)
            .Subscribe(tuple => { OnLessonFinished((WordLessonData)tuple.Item2); })
            .AddTo(gameObject);
    }

    private void OnLessonFinished(WordLessonData lesson)
    {
        var words = _dictionary.GetWordsFromLesson(lesson);

        foreach (var word in words)
        {
            // Each word is passed with false, and both holders are saved only once, after the
            // loop.
            _wordSavedData.UnlockWord(word.Key, false);
            _wordsDueDate.AddNewWord(word.Key, false);
        }

        _wordSavedData.Save();
        _wordsDueDate.Save();
    }
}
