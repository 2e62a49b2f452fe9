/*
 * Shows how many dictionary words belong to the current lesson when it is a WordLessonData, and
 * empty text for other lesson types. Null lessons are filtered out, so the previous text stays.
 */
using TextTools;
using UniRx;
using UnityEngine;

public class LessonIndicatorTextView : BasicText
{
    [SerializeField] private JapaneseWordDictionary _dictionary;

    protected override void Awake()
    {
        base.Awake();

        GetComponentInParent<LessonReactiveDataContainer>()
            .Property
            .Where(l => l != null)
            .Subscribe(RefreshView)
            .AddTo(gameObject);
    }

    private void RefreshView(LessonData data)
    {
        if (data is WordLessonData lesson)
        {
            SetText(GetWordCount(lesson).ToString());
            return;
        }

        SetText("");
    }

    private int GetWordCount(WordLessonData lesson)
    {
        // The count comes from the dictionary's lookup for the lesson, not from the lesson itself.
        var words = _dictionary.GetWordsFromLesson(lesson);
        return words.Length;
    }
}
