/*
 * Shows how many dictionary words belong to the lesson when it is a word lesson; other lesson
 * types get an empty text. Null lessons are filtered out, so the previous text stays.
 */
using TextTools;
using UnityEngine;
using UniRx;

public class LessonIndicatorTextView : BasicText
{
    [SerializeField]
    private JapaneseWordDictionary _dictionary;

    protected override void Awake()
    {
        base.Awake();
        GetComponentInParent<LessonReactiveDataContainer>().Property
            .Where(l => l != null)
            .Subscribe(RefreshView)
            .AddTo(gameObject);
    }

    private void RefreshView(LessonData data)
    {
        if (data is WordLessonData wordData)
        {
            SetText(GetWordCount(wordData).ToString());
        }
        else
        {
            SetText("");
        }
    }

    private int GetWordCount(WordLessonData lesson)
    {
        return _dictionary.GetWordsFromLesson(lesson).Length;
    }
}
