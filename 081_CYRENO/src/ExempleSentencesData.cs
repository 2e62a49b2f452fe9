/*
 * Converts each row of a tab-separated localized table into an ExempleSentence, reading columns by
 * the named keys below through base-class helpers. The sentence column is parsed into a
 * JapaneseSentence, and the dictionary entry keys it mentions are extracted. Meaning text goes
 * through the formatter, the politeness label is mapped to one of the serialized levels, and the
 * row key doubles as display order.
 */
using System;
using System.Collections.Generic;
using Japanese;
using Localization;
using Tools;
using UnityEngine;
[CreateAssetMenu(menuName = "Scriptables/Dictionary/Exemple Sentences Data Source")]
public class ExempleSentencesData : CSVLocalizedDictionaryData
{
    [SerializeField]
    private DictionaryData _dictionary;
    [SerializeField]
    private FuriganaSaveDataHolder _furiganaSaveData;
    [SerializeField]
    private NPCNameDictionaryData _npcNameDictionary;
    [SerializeField]
    private ConjugatedEntriesDictionaryVariable _conjugatedVerbs;
    [SerializeField]
    private ConjugatedEntriesDictionaryVariable _conjugatedAdjectives;
    [SerializeField]
    private VariableAndGameTextFormatterLibrary _formatter;
    [SerializeField]
    [Header("Politness")]
    private PolitnessLevel _polite;
    [SerializeField]
    private PolitnessLevel _casual;
    [SerializeField]
    private PolitnessLevel _formal;
    [SerializeField]
    private PolitnessLevel _none;

    /// <summary>
    /// Column names looked up in the header by the base class helpers; renaming one requires the
    /// same change in the data table.
    /// </summary>
    private const string MeaningKey = "meaning";
    private const string SentenceKey = "sentence";
    private const string UnlockKey = "unlock";
    private const string WordKey = "word";
    private const string PolitnessKey = "politness";
    private const string ContractedKey = "contracted";
    protected override char Separator => '\t';
    /// <summary>
    /// Called once per row with the row key and raw row text; the returned object is later cast
    /// back to ExempleSentence by the dictionary.
    /// </summary>
    protected override object GenerateDictionaryEntry(string key, string content)
    {
        var splitContent = content.Split(Separator);

        var sentence = new JapaneseSentence(GetStringContent(SentenceKey, splitContent));
        var relatedEntryKeys = sentence.ExtractDictionaryEntryKeys(true);
        var wordKey = GetStringContent(WordKey, splitContent);
        return new ExempleSentence(key, GetDisplayOrder(key), GetMeaning(splitContent), sentence, GetStringContent(UnlockKey, splitContent), wordKey, relatedEntryKeys, GetPolitness(splitContent), GetBoolContent(ContractedKey, splitContent), _furiganaSaveData);
    }
    private string GetMeaning(string[] splitContent)
    {
        // Formats placeholders first, then strips every literal "(N/A)" marker, so a meaning of
        // "(N/A)" becomes an empty string.
        return _formatter.Format(GetLocalizedContent(MeaningKey, splitContent)).Replace("(N/A)", "");
    }
    private PolitnessLevel GetPolitness(string[] splitContent)
    {
        var content = GetStringContent(PolitnessKey, splitContent);
        // Exact, case-sensitive match; "polite", an empty cell or any unknown label all fall to
        // `_none`.
        return content switch
        {
            "Polite" => _polite,
            "Casual" => _casual,
            "Formal" => _formal,
            _ => _none,
        };
    }
    private int GetDisplayOrder(string key)
    {
        // Row keys must be integers: "12" gives order 12, while "a12" throws FormatException and
        // aborts generation.
        return int.Parse(key);
    }
}
