/*
 * Builds a reading entry from each tab-separated row. The entry holds the Reading column, its
 * romaji form, the first character of the Kanji column and the reading type from the OnKun column.
 */
using Japanese;
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Kanji/Kanji Reading")]
public class KanjiReadingData : CSVDictionaryData
{
    public const string NoReadingKey = "-1";

    private const string KanjiKey = "Kanji";
    private const string ReadingKey = "Reading";
    private const string OnKunKey = "OnKun";

    private const string KunReading = "Kun";
    private const string SpecialReading = "Special";
    private const string OnReading = "On";

    [SerializeField] private DictionaryData _dictionary;
    protected override char Separator => '\t';

    protected override object GenerateDictionaryEntry(string key, string content)
    {
        var spltContent = content.Split(Separator);
        var reading = GetStringContent(ReadingKey, spltContent);

        var romajiReading = reading.GetRomanji();

        // Only the first character of the Kanji column is kept, so that cell must not be empty.
        return new KanjiReadingEntry(key, GetStringContent(KanjiKey, spltContent)[0], reading, romajiReading, GetKanjiReadingType(spltContent));
    }

    private KanjiReadingType GetKanjiReadingType(string[] spltContent)
    {
        var type = GetStringContent(OnKunKey, spltContent);

        // Any value other than Kun, On or Special, including an empty cell, falls back to On.
        return type switch
        {
            KunReading => KanjiReadingType.Kun,
            OnReading => KanjiReadingType.On,
            SpecialReading => KanjiReadingType.Special,
            _ => KanjiReadingType.On
        };
    }
}
