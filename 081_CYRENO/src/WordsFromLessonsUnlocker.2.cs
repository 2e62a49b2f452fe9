/*
 * A triggerable that unlocks the words of each configured word lesson and adds them to the
 * learning schedule. HasNoEffect is true when no lessons are assigned.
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
        // The source argument is not used, so any trigger gives the same result.
        foreach (var lesson in _lessons)
        {
            UnlockWords(lesson);
        }
    }

    private void UnlockWords(WordLessonData lesson)
    {
        foreach (var word in _dictionary.GetWordsFromLesson(lesson))
        {
            _wordSavedData.UnlockWord(word.Key);
            _wordsDueDate.AddNewWord(word.Key);
        }

        // Both stores are saved after each lesson, so three lessons mean three saves of each.
        _wordSavedData.Save();
        _wordsDueDate.Save();
    }
}
