/*
 * Parses tab-separated kanji rows into KanjiEntry objects. The kanji is the first character of the
 * row key. The frequency is stored both as its raw value and as the 1 to 3 rating from
 * KanjiEntryUtils. The meaning is localized, similar kanji come as characters, and radicals come
 * as strings.
 */
using System.Linq;
using Localization;
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Kanji/Kanjidex")]
public class KanjidexData : CSVLocalizedDictionaryData
{
    private const string IndexKey = "Index";
    private const string StrokeKey = "Stroke";
    private const string SchoolKey = "School";
    private const string JLPTKey = "JLPT";
    private const string FrequencyKey = "Frequency";
    private const string MeaningKey = "Meaning";
    private const string SimilarKanjiKey = "Similar";
    private const string RadicalsKey = "Radicals";

    [SerializeField] private DictionaryData _dictionary;
    protected override char Separator => '\t';

    protected override object GenerateDictionaryEntry(string key, string content)
    {
        var spltContent = content.Split(Separator);

        // The frequency is read once and feeds both fields; for example, a raw 1800 also stores
        // the rating 2.
        var frequency = GetIntContent(FrequencyKey, spltContent);
        // Only key[0] is used, so the key must be non-empty and only its first character counts.
        return new KanjiEntry(key[0],
            GetStringContent(JLPTKey, spltContent),
            GetIntContent(StrokeKey, spltContent),
            GetStringContent(SchoolKey, spltContent),
            frequency, KanjiEntryUtils.GetFrequencyInt(frequency),
            GetIntContent(IndexKey, spltContent),
            GetLocalizedContent(MeaningKey, spltContent),
            GetCharArrayContent(SimilarKanjiKey, spltContent),
            ExtractRadicals(spltContent));
    }

    private string[] ExtractRadicals(string[] splitContent)
    {
        // Radicals are kept as strings, not chars, so a radical needing two UTF-16 code units
        // still fits in one element.
        return StringUtils.SplitUnicodeScalars(GetStringContent(RadicalsKey, splitContent)).ToArray();
    }
}
