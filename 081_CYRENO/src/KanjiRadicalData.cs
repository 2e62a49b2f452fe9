/*
 * Turns each tab-separated row of a localized CSV asset into a KanjiRadicalEntry. It uses the
 * base-class helpers to read the stroke count, localized meaning and Japanese reading columns, and
 * derives the romaji from that reading.
 */
using Japanese;
using Localization;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Kanji/Kanji Radical Data")]
public class KanjiRadicalData : CSVLocalizedDictionaryData
{
    const string MeaningHeaderKey = "Meaning";
    const string StrokeHeaderKey = "Stroke";
    const string JapaneseReadingKey = "Japanese";

    protected override char Separator => '\t';

    [SerializeField]
    KanjidexData _kanjidexData;

    protected override object GenerateDictionaryEntry(string key, string content)
    {
        // The row content is split on the same tab separator that the base class uses, so the
        // helpers below can locate each column in the resulting elements.
        string[] elements = content.Split(Separator);
        var reading = GetStringContent(JapaneseReadingKey, elements);
        var entry = new KanjiRadicalEntry(key,
            GetIntContent(StrokeHeaderKey, elements),
            GetLocalizedContent(MeaningHeaderKey, elements),
            reading,
            reading.GetRomanji()
        );
        return entry;
    }
}
