/*
 * Listens for finished lessons and, for a word lesson whose event carries a true first item,
 * unlocks each of its dictionary words and adds each one to the learning schedule.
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
            .Subscribe(tuple => OnLessonFinished((WordLessonData) tuple.Item2))
            .AddTo(gameObject);
    }

    private void OnLessonFinished(WordLessonData lesson)
    {
        foreach (var word in _dictionary.GetWordsFromLesson(lesson))
        {
            _wordSavedData.UnlockWord(word.Key);
            _wordsDueDate.AddNewWord(word.Key);
        }

        // Saved after the loop so each store is written once per lesson, not once per word.
        _wordSavedData.Save();
        _wordsDueDate.Save();
    }
}
