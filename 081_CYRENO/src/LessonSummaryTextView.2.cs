/*
 * Shows a text summary of the lesson in the parent LessonReactiveDataContainer, subscribing only
 * while the component is enabled. A null lesson clears the text, a word lesson gets its
 * explanation followed by a list of its words, and a lesson implementing IDescription gets its
 * description. Each word shows its written form, its reading when it differs, its meaning, and any
 * unlocked grammar formations, numbered when there is more than one.
 */
using System.Linq;
using System.Text;
using Localization;
using TextTools;
using Tools;
using Tools.Interfaces;
using UniRx;
using UnityEngine;
using UnityEngine.Serialization;

public class LessonSummaryTextView : BasicText
{
    [SerializeField] private JapaneseWordDictionary _dictionary;
    [SerializeField] private GrammarFormationLocalizer _formationLocalizer;
    [SerializeField] private GrammarFormationDictionary _grammarFormations;
    private LessonReactiveDataContainer _data;
    private readonly SerialDisposable _disposable = new SerialDisposable();

    protected override void Awake()
    {
        base.Awake();
        // Ties the SerialDisposable to the GameObject so the last subscription is disposed on
        // destroy.
        _disposable.AddTo(gameObject);
        _data = GetComponentInParent<LessonReactiveDataContainer>();
    }

    private void OnEnable()
    {
        // Setting a SerialDisposable disposes the subscription it held, so repeated enables never
        // stack subscriptions.
        _disposable.Disposable = _data.Property.Subscribe(RefreshView);
    }

    private void RefreshView(LessonData lesson)
    {
        if (lesson == null)
        {
            SetText("");
            return;
        }

        if (lesson is WordLessonData wordLesson)
        {
            SetWordLessonText(wordLesson);
            return;
        }

        // A lesson that is neither a word lesson nor IDescription leaves the previous text
        // unchanged.
        if (lesson is IDescription description)
        {
            SetText(description.Description);
            return;
        }
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    private void SetWordLessonText(WordLessonData wordLessonData)
    {
        // Ordinary words come first, then grammar entries, and proper nouns come last, each group
        // ordered by IndexInGroup.
        DictionaryEntry[] words = _dictionary.GetWordsFromLesson(wordLessonData)
            .OrderBy(e => e.IsProperNoun() ? 1 : 0)
            .ThenBy(e => e.IsGrammar ? 1 : 0)
            .ThenBy(e => e.IndexInGroup)
            .ToArray();
        StringBuilder builder = new StringBuilder();
        if (wordLessonData.HasExplanation)
        {
            // The explanation is followed by two blank lines, which separate it from the word
            // list.
            builder.AppendLine(wordLessonData.GetExplanation());
            builder.AppendLine("");
            builder.AppendLine("");
        }

        foreach (var entry in words)
        {
            builder.AppendLine(GetWordText(entry));
            builder.AppendLine("");
        }

        SetText(builder.ToString());
    }

    private string GetWordText(DictionaryEntry entry)
    {
        string reading = entry.Word.IsReadingSameAsWord ? "" : entry.Word.Reading.WithStyle(TextStyle.Reading);
        string meaning = entry.GetMeaning().WithStyle(TextStyle.Meaning);
        string text = $"{entry.GetText().Bold()}    {reading}<br>{meaning}";
        GrammarFormation[] formations = _grammarFormations.GetUnlockedFormations(entry);
        if (!formations.IsNullOrEmpty())
        {
            text += $"<br><br>{new LocalizedString("Basic/Formation").ToString().Bold().WithStyle(TextStyle.Meaning)}";
            int i = 1;
            // Numbers appear only when there are several formations, for example "1." and "2." for
            // two; a single formation has no number.
            bool showNumber = formations.Length > 1;
            foreach (var formation in formations)
            {
                text += $"<br>";
                if (showNumber)
                {
                    text += $"{i}. ".WithStyle(TextStyle.Meaning);
                }
                // A null result from Format becomes an empty line instead of failing.
                text += $"{_formationLocalizer.Format(formation.Formation, entry) ?? ""}".WithStyle(TextStyle.Meaning);
                i++;
            }
        }

        return text;
    }
}
