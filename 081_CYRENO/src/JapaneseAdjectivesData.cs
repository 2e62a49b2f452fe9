/*
 * Parses a tab-separated table of adjectives into conjugation entries, one per key. Each row's
 * Type cell picks the na or the i adjective type. One cell per form header is then read and turned
 * into a JapaneseWord using the row's furigana and dictionary form. A form reaches the entry's
 * form-to-word map only if its cell yields a word and its unlockable form is marked unlockable.
 * The na set covers fourteen forms, adding Noun and the three Coll columns to the shared ones,
 * while the i set covers ten.
 */
using System;
using System.Collections.Generic;
using Japanese;
using Tools;
using UnityEngine;

using String = System.String;

[CreateAssetMenu(menuName = "Scriptables/Dictionary/Adjectives")]
public class JapaneseAdjectivesData : CSVDictionaryData {
    /// <summary>
    /// Cell value meaning the form does not exist; it is treated the same as an empty cell.
    /// </summary>
    private const string NotAvailable = "N/A";
    /// <summary>
    /// Header names looked up through GetStringContent; they must match the table's header row, and
    /// the Col constants point at headers ending in "Coll".
    /// </summary>
    private const string FuriganaHeaderKey = "Furigana";
    private const string TypeHeaderKey = "Type";
    private const string PresentPolitePositiveHeaderKey = "PresentPolitePositive";
    private const string DictionaryHeaderKey = "Dictionary";
    private const string PresentPoliteNegativeHeaderKey = "PresentPoliteNegative";
    private const string PresentPlainPositiveHeaderKey = "PresentPlainPositive";
    private const string StemHeaderKey = "Stem";
    private const string PresentPlainNegativeKey = "PresentPlainNegative";
    private const string PresentPoliteNegativeCasualKey = "PresentPoliteNegativeCasual";
    private const string PresentPlainNegativeColKey = "PresentPlainNegativeColl";
    private const string PresentPoliteNegativeColKey = "PresentPoliteNegativeColl";
    private const string PresentPoliteNegativeCasualColKey = "PresentPoliteNegativeCasualColl";
    private const string PastPolitePositiveKey = "PastPolitePositive";
    private const string PastPlainPositiveKey = "PastPlainPositive";
    private const string NounKey = "Noun";
    private const string TeKey = "Te";
    [SerializeField]
    private DictionaryData _wordsDictionary;
    [Header("Types")]
    [SerializeField]
    private ConjugableEntryType _naAdjective;
    [SerializeField]
    private ConjugableEntryType _iAdjective;
    /// <summary>
    /// Set in the inspector. Each one supplies the ConjugationFormData used as its map key and the
    /// IsUnlockable flag that gates it.
    /// </summary>
    [Header("Forms i")]
    [SerializeField]
    private UnlockableConjugationForm _dictionary_i;
    [SerializeField]
    private UnlockableConjugationForm _presentPlainPositive_i;
    [SerializeField]
    private UnlockableConjugationForm _presentPolitePositive_i;
    [SerializeField]
    private UnlockableConjugationForm _stem_i;
    [SerializeField]
    private UnlockableConjugationForm _presentPoliteNegative_i;
    [SerializeField]
    private UnlockableConjugationForm _presentPoliteNegativeCasual_i;
    [SerializeField]
    private UnlockableConjugationForm _presentPlainNegative_i;
    [SerializeField]
    private UnlockableConjugationForm _te_i;
    [SerializeField]
    private UnlockableConjugationForm _pastPlainPositive_i;
    [SerializeField]
    private UnlockableConjugationForm _pastPolitePositive_i;
    [Header("Forms na")]
    [SerializeField]
    private UnlockableConjugationForm _dictionary_na;
    [SerializeField]
    private UnlockableConjugationForm _presentPlainPositive_na;
    [SerializeField]
    private UnlockableConjugationForm _presentPolitePositive_na;
    [SerializeField]
    private UnlockableConjugationForm _presentPoliteNegative_na;
    [SerializeField]
    private UnlockableConjugationForm _stem_na;
    [SerializeField]
    private UnlockableConjugationForm _presentPoliteNegativeCasual_na;
    [SerializeField]
    private UnlockableConjugationForm _presentPlainNegative_na;
    [SerializeField]
    private UnlockableConjugationForm _noun_na;
    [SerializeField]
    private UnlockableConjugationForm _presentPlainNegativeCol_na;
    [SerializeField]
    private UnlockableConjugationForm _presentPoliteNegativeCol_na;
    [SerializeField]
    private UnlockableConjugationForm _presentPoliteNegativeCasualCol_na;
    [SerializeField]
    private UnlockableConjugationForm _te_na;
    [SerializeField]
    private UnlockableConjugationForm _pastPlainPositive_na;
    [SerializeField]
    private UnlockableConjugationForm _pastPolitePositive_na;

    /// <summary>
    /// Cells within a row are split on tabs.
    /// </summary>
    protected override char Separator => '\t';

    /// <summary>
    /// Splits the row into cells, picks the adjective type, and builds the form map for it. The
    /// type decides which set of form fields is read.
    /// </summary>
    protected override object GenerateDictionaryEntry(string key, string content)
    {
        string[] splitContent = content.Split(Separator);
        
        var type = GetIsNaAdjective(splitContent);
        var isNa = type == _naAdjective;
        
        return new ConjugationDataEntry(key, type, GetConjugatedFormDictionary(splitContent, isNa), null);
    }
    
    private ConjugableEntryType GetIsNaAdjective(string[] splitContent)
    {
        string typeStr = GetStringContent(TypeHeaderKey, splitContent);

        // Only the exact lowercase value "na" selects the na type; any other value, including an
        // empty cell, gives the i type.
        return typeStr == "na" ? _naAdjective : _iAdjective;
    }

    private Dictionary<ConjugationFormData, JapaneseWord> GetConjugatedFormDictionary(string[] splitContent, bool isNa)
    {
        string plainForm = GetStringContent(DictionaryHeaderKey, splitContent);
        string furigana = GetStringContent(FuriganaHeaderKey, splitContent);
        // Passed as false for every form of every row.
        const bool hasException = false;

        var dictionary = new Dictionary<ConjugationFormData, JapaneseWord>();
        if (isNa)
        {
            // Each call writes under its own form's key, so the call order matters only if two
            // fields share one ConjugationFormData, in which case the later call wins.
            AddToConjugationDictionaryIfNeeded(dictionary, _noun_na, GetJapaneseWord(NounKey, splitContent, furigana, plainForm, hasException));
            AddToConjugationDictionaryIfNeeded(dictionary, _presentPlainPositive_na, GetJapaneseWord(PresentPlainPositiveHeaderKey, splitContent, furigana, plainForm, hasException));
            AddToConjugationDictionaryIfNeeded(dictionary, _presentPolitePositive_na, GetJapaneseWord(PresentPolitePositiveHeaderKey, splitContent, furigana, plainForm, hasException));
            AddToConjugationDictionaryIfNeeded(dictionary, _presentPoliteNegative_na, GetJapaneseWord(PresentPoliteNegativeHeaderKey, splitContent, furigana, plainForm, hasException));
            AddToConjugationDictionaryIfNeeded(dictionary, _stem_na, GetJapaneseWord(StemHeaderKey, splitContent, furigana, plainForm, hasException));
            AddToConjugationDictionaryIfNeeded(dictionary, _presentPlainNegative_na, GetJapaneseWord(PresentPlainNegativeKey, splitContent, furigana, plainForm, hasException));
            AddToConjugationDictionaryIfNeeded(dictionary, _presentPoliteNegativeCasual_na, GetJapaneseWord(PresentPoliteNegativeCasualKey, splitContent, furigana, plainForm, hasException));
            AddToConjugationDictionaryIfNeeded(dictionary, _presentPlainNegativeCol_na, GetJapaneseWord(PresentPlainNegativeColKey, splitContent, furigana, plainForm, hasException));
            AddToConjugationDictionaryIfNeeded(dictionary, _presentPoliteNegativeCol_na, GetJapaneseWord(PresentPoliteNegativeColKey, splitContent, furigana, plainForm, hasException));
            AddToConjugationDictionaryIfNeeded(dictionary, _presentPoliteNegativeCasualCol_na, GetJapaneseWord(PresentPoliteNegativeCasualColKey, splitContent, furigana, plainForm, hasException));
            AddToConjugationDictionaryIfNeeded(dictionary, _pastPlainPositive_na, GetJapaneseWord(PastPlainPositiveKey, splitContent, furigana, plainForm, hasException));
            AddToConjugationDictionaryIfNeeded(dictionary, _pastPolitePositive_na, GetJapaneseWord(PastPolitePositiveKey, splitContent, furigana, plainForm, hasException));
            AddToConjugationDictionaryIfNeeded(dictionary, _te_na, GetJapaneseWord(TeKey, splitContent, furigana, plainForm, hasException));
            // The dictionary form is built straight from the Dictionary cell and skips the N/A
            // check. It is kept unless its Word is empty or its form is not unlockable.
            AddToConjugationDictionaryIfNeeded(dictionary, _dictionary_na, new JapaneseWord(plainForm, furigana, null));
        }
        else
        {
            AddToConjugationDictionaryIfNeeded(dictionary, _presentPlainPositive_i, GetJapaneseWord(PresentPlainPositiveHeaderKey, splitContent, furigana, plainForm, hasException));
            AddToConjugationDictionaryIfNeeded(dictionary, _presentPolitePositive_i, GetJapaneseWord(PresentPolitePositiveHeaderKey, splitContent, furigana, plainForm, hasException));
            AddToConjugationDictionaryIfNeeded(dictionary, _presentPoliteNegative_i, GetJapaneseWord(PresentPoliteNegativeHeaderKey, splitContent, furigana, plainForm, hasException));
            AddToConjugationDictionaryIfNeeded(dictionary, _stem_i, GetJapaneseWord(StemHeaderKey, splitContent, furigana, plainForm, hasException));
            AddToConjugationDictionaryIfNeeded(dictionary, _presentPlainNegative_i, GetJapaneseWord(PresentPlainNegativeKey, splitContent, furigana, plainForm, hasException));
            AddToConjugationDictionaryIfNeeded(dictionary, _presentPoliteNegativeCasual_i, GetJapaneseWord(PresentPoliteNegativeCasualKey, splitContent, furigana, plainForm, hasException));
            AddToConjugationDictionaryIfNeeded(dictionary, _pastPlainPositive_i, GetJapaneseWord(PastPlainPositiveKey, splitContent, furigana, plainForm, hasException));
            AddToConjugationDictionaryIfNeeded(dictionary, _pastPolitePositive_i, GetJapaneseWord(PastPolitePositiveKey, splitContent, furigana, plainForm, hasException));
            AddToConjugationDictionaryIfNeeded(dictionary, _te_i, GetJapaneseWord(TeKey, splitContent, furigana, plainForm, hasException));
            AddToConjugationDictionaryIfNeeded(dictionary, _dictionary_i, new JapaneseWord(plainForm, furigana, null));
        }

        return dictionary;
    }
    private JapaneseWord GetJapaneseWord(string headerStr, string[] content, string furiganaStr, string plainForm, bool hasException)
    {
        var formStr = GetStringContent(headerStr, content);
        // Both "N/A" and an empty cell give null, which AddToConjugationDictionaryIfNeeded then
        // skips.
        if (formStr == NotAvailable || String.IsNullOrEmpty(formStr))
            return null;
        // Every form is derived with the row's shared furigana and dictionary form, not with
        // furigana of its own.
        return FuriganaUtils.GetJapaneseWord(formStr, furiganaStr, plainForm, hasException);
    }
    private void AddToConjugationDictionaryIfNeeded(Dictionary<ConjugationFormData, JapaneseWord> dict, UnlockableConjugationForm form, JapaneseWord word)
    {
        // Skips when there is no word, when the word's text is empty, or when the form is not
        // marked unlockable.
        if (word == null || word.Word.IsNullOrEmpty() || !form.IsUnlockable)
            return;
        
        // Assigns through the indexer, so a repeated form key overwrites the earlier value instead
        // of throwing.
        dict[form.Form] = word;
    }
}
