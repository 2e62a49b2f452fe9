/*
 * Immutable record pairing a conjugable word key and type with the conjugated forms built for it.
 * From converts a ConjugationDataEntry: it picks the entry's dictionary-form word once, then
 * builds one ConjugatedEntry per form, handing each the same meaning, dictionary key, image,
 * furigana settings and that dictionary-form word. Lookups work by form object or by form tag, and
 * the type supplies the dictionary tag and audio folder.
 */
using Japanese;
using Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public record ConjugableEntry(string Key, ConjugableEntryType Type, Dictionary<ConjugationFormData, ConjugatedEntry> ConjugatedFormsDict, ConjugableEntryCategory Category = null)
{
    public char DictionaryTag => Type.DictionaryTag;
    public string AudioFolder => Type.AudioFolder;

    /// <summary>
    /// Linear search on form tag; with no match it yields the default value of a missing pair.
    /// </summary>
    public ConjugatedEntry GetConjugatedWord(string formTag) => ConjugatedFormsDict.FirstOrDefault(e => e.Key.Tag == formTag).Value;

    public ConjugatedEntry GetConjugatedWord(ConjugationFormData form)
    {
        if (ConjugatedFormsDict.TryGetValue(form, out var result))
        {
            return result;
        }

        // An unknown form falls back to the form tagged with the dictionary-form tag "z".
        return ConjugatedFormsDict.FirstOrDefault(e => e.Key.Tag == ConjugatedFormTagConstants.GetDictionaryFormTag()).Value;
    }

    public bool HasForm(ConjugationFormData form) => ConjugatedFormsDict.ContainsKey(form);

    public static ConjugableEntry From(ConjugationDataEntry dataEntry, string dictionaryEntryKey, string dictionaryEntryMeaning, Sprite image, FuriganaSaveDataHolder furiganaSaveData)
    {
        if (dataEntry == null)
        {
            return null;
        }

        var conjugatedForms = new Dictionary<ConjugationFormData, ConjugatedEntry>();

        // If no form is flagged IsDictionaryForm, this is the default value, and every generated
        // entry receives it.
        var defaultDictionary = dataEntry
            .ConjugatedFormsDict
            .FirstOrDefault(t => t.Key.IsDictionaryForm).Value;

        // Forms are carried over one for one, so the result holds exactly the source's forms.
        foreach (var (form, word) in dataEntry.ConjugatedFormsDict)
        {
            conjugatedForms[form] = GenerateEntry(dataEntry, form, word, dictionaryEntryKey, dictionaryEntryMeaning, image, defaultDictionary, furiganaSaveData);
        }

        return new ConjugableEntry(dataEntry.Key, dataEntry.Type, conjugatedForms, dataEntry.Category);
    }

    /// <summary>
    /// The entry key and the audio key are both derived from the word key and the form.
    /// </summary>
    private static ConjugatedEntry GenerateEntry(ConjugationDataEntry dataEntry, ConjugationFormData form, JapaneseWord word, string dictionaryEntryKey, string dictionaryEntryMeaning, Sprite image, JapaneseWord dictionaryFormWord, FuriganaSaveDataHolder furiganaSaveData)
    {
        return new ConjugatedEntry(
                ConjugatedEntry.GenerateEntryKey(dataEntry.Key, form),
                ConjugatedEntry.GenerateEntryAudioKey(dataEntry.Key, form),
                word.Word,
                word.Furigana,
                dictionaryEntryMeaning,
                dictionaryEntryKey,
                form,
                dataEntry.Type,
                dataEntry.Category,
                image,
                dictionaryFormWord,
                furiganaSaveData);
    }
}
