/*
 * Builds the summary text for the lesson in the parent LessonReactiveDataContainer while enabled.
 * A word lesson gets its optional explanation followed by one block per dictionary word, with
 * reading, meaning and any unlocked grammar formations. Other lessons with IDescription show that
 * description, and a null lesson clears the text.
 */
using System;
using System.Linq;
using System.Text;
using Japanese;
using Localization;
using TextTools;
using Tools;
using Tools.Interfaces;
using UniRx;
using UnityEngine;

public sealed class LessonSummaryTextView : BasicText
{
    [SerializeField] private JapaneseWordDictionary _dictionary;
    [SerializeField] private GrammarFormationLocalizer _formationLocalizer;
    [SerializeField] private GrammarFormationDictionary _grammarFormations;

    private readonly SerialDisposable _disposable = new SerialDisposable();
    
    private LessonReactiveDataContainer _data;
    
    protected override void Awake()
    {
        base.Awake();
        _disposable.AddTo(gameObject);
        
        _data = GetComponentInParent<LessonReactiveDataContainer>();
    }

    private void OnEnable()
    {
        _disposable.Disposable = _data
            .Property
            .Subscribe(RefreshView);
    }

    private void RefreshView(LessonData lesson)
    {
        if (lesson == null)
        {
            SetText("");
            return;
        }
        
        if (lesson is WordLessonData wordLessonData)
        {
            SetWordLessonText(wordLessonData);
            return;
        }

        // A non-null lesson that is neither a word lesson nor an IDescription leaves the previous
        // text unchanged.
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
        // Sorted by three keys. Non-proper nouns come before proper nouns. Within each of those
        // groups, non-grammar entries come before grammar entries. Ties are ordered by
        // IndexInGroup.
        var words = _dictionary.GetWordsFromLesson(wordLessonData)
            .OrderBy(e => e.IsProperNoun() ? 1 : 0)
            .ThenBy(e => e.IsGrammar ? 1 : 0)
            .ThenBy(e => e.IndexInGroup)
            .ToArray();

        var sb = new StringBuilder();

        if (wordLessonData.HasExplanation)
        {
            sb.AppendLine(wordLessonData.GetExplanation());
            // Two empty lines follow the explanation, and one follows each word block.
            sb.AppendLine("");
            sb.AppendLine("");
        }

        foreach (var word in words)
        {
            sb.AppendLine(GetWordText(word));
            sb.AppendLine("");
        }

        SetText(sb.ToString());
    }

    private string GetWordText(DictionaryEntry entry)
    {
        // The reading is left out when it matches the word, leaving the bold text followed by four
        // spaces.
        var reading = entry.Word.IsReadingSameAsWord ? "" : entry.Word.Reading.WithStyle(TextStyle.Reading);
        var meaning = entry.GetMeaning().WithStyle(TextStyle.Meaning);


        var text = entry.GetText().Bold() + "    " + reading + "<br>" + meaning;

        var formations = _grammarFormations.GetUnlockedFormations(entry);

        if (!formations.IsNullOrEmpty())
        {
            text += "<br><br>" + new LocalizedString("Basic/Formation").ToString().Bold().WithStyle(TextStyle.Meaning);

            var formationIndex = 1;
            // Numbering appears only with two or more formations. For example, two formations get
            // "1. " and "2. " prefixes, while a single one gets none.
            var hasMultipleFormations = formations.Length > 1;

            foreach (var formation in formations)
            {
                text += "<br>";

                if (hasMultipleFormations)
                {
                    text += $"{formationIndex}. ".WithStyle(TextStyle.Meaning);
                }

                // A null result from the localizer is written as empty styled text.
                text += (_formationLocalizer.Format(formation.Formation, entry) ?? "").WithStyle(TextStyle.Meaning);
                formationIndex++;
            }
        }

        return text;
    }
}
