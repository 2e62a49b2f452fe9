/*
 * A triggerable that, when triggered, unlocks the dictionary words of each configured word lesson
 * and adds them to the learning due-date data. HasNoEffect reports true when no lessons are
 * configured.
 */
using Tools;
using Tools.Interfaces;
using UnityEngine;

public class WordsFromLessonsUnlocker : MonoBehaviour, ITriggerable
{
    [SerializeField] private WordLessonData[] _lessons;
    [SerializeField] private WordsSavedDataHolder _wordSavedData;
    [SerializeField] private LearningWordsSaveDataHolder _wordsDueDate;
    [SerializeField] private JapaneseWordDictionary _dictionary;

    public bool HasNoEffect()
    {
        return _lessons.IsNullOrEmpty();
    }

    public void Trigger(GameObject source)
    {
        foreach (var lesson in _lessons)
        {
            UnlockWords(lesson);
        }
    }

    private void UnlockWords(WordLessonData lesson)
    {
        var words = _dictionary.GetWordsFromLesson(lesson);

        foreach (var word in words)
        {
            _wordSavedData.UnlockWord(word.Key, false);
            _wordsDueDate.AddNewWord(word.Key, false);
        }

        // Both holders are saved once per lesson, after that lesson's words are added.
        _wordSavedData.Save();
        _wordsDueDate.Save();
    }
}
