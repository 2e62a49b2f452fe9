/*
 * Turns each tab-separated row of a verb dictionary into a ConjugationDataEntry keyed by the row's
 * key. GenerateDictionaryEntry splits the row, and the Category cell then picks the entry type and
 * category and decides which set of serialized forms applies: rows categorised "desu" fill the
 * desu forms and all other rows fill the verb forms. For each form, the value under its header
 * becomes a JapaneseWord, and AddToConjugationDictionaryIfNeeded keeps it only when the form is
 * unlockable and the word is present. The forms and categories are assets assigned in the
 * inspector, so the parsed data depends on that wiring.
 */
using System.Collections.Generic;
using Japanese;
using Tools;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Dictionary/Verbs")]
public class JapaneseVerbsData : CSVDictionaryData
{
    /// <summary>
    /// Cell value meaning the word has no such form; GetJapaneseWord turns it, like an empty cell,
    /// into null, so the form is left out.
    /// </summary>
    private const string NotAvailable = "N/A";
    
    // Headers in the csv file
    private const string DictionaryHeaderKey = "Dictionary";
    private const string FuriganaHeaderKey = "Furigana";
    private const string CategoryHeaderKey = "Category";
    /// <summary>
    /// Several constant names differ from the header text they hold; for example, MasuHeaderKey
    /// reads the NonpastPolitePositive column. The string, not the constant's name, must match the
    /// file.
    /// </summary>
    private const string MasuHeaderKey = "NonpastPolitePositive";
    private const string NonpastPlainPositiveHeaderKey = "NonpastPlainPositive";
    private const string MasenHeaderKey = "NonpastPoliteNegative";
    /// <summary>
    /// Read only for non-desu rows, because the desu branch has no volitional form slot.
    /// </summary>
    private const string MashouHeaderKey = "VolitionalPolitePositive";
    private const string StemHeaderKey = "Stem";
    /// <summary>
    /// This header is read as a bool, and the result is passed to FuriganaUtils for every
    /// conjugated form in the row.
    /// </summary>
    private const string HasFuriganaException = "HasFuriganaException";
    private const string NonPastPlainNegativeKey = "NonpastPlainNegative";
    /// <summary>
    /// NonpastPlainNegativeColl, NonpastPoliteNegativeColl and NonpastFormalNegativeColl are read
    /// only for desu rows, while the plain and casual negatives are read in both branches.
    /// </summary>
    private const string NonPastPlainNegativeColKey = "NonpastPlainNegativeColl";
    private const string NonPastPoliteNegativeCasualKey = "NonpastPoliteNegativeCasual";
    private const string NonPastPoliteNegativeColKey = "NonpastPoliteNegativeColl";
    private const string NonPastPoliteNegativeFormalColKey = "NonpastFormalNegativeColl";
    private const string PastPoliteHeaderKey = "PastPolitePositive";
    private const string PastPlainHeaderKey = "PastPlainPositive";
    private const string TeHeaderKey = "Te";

    [SerializeField] private DictionaryData _wordsDictionary = null;

    [Header("Types")]
    [SerializeField] private ConjugableEntryType _verb = null;
    /// <summary>
    /// Returned only for the exact category string "desu".
    /// </summary>
    [SerializeField] private ConjugableEntryType _desuType = null;

    [Header("Categories")]
    [SerializeField] private ConjugableEntryCategory _godan = null;
    [SerializeField] private ConjugableEntryCategory _ichidan = null;
    [SerializeField] private ConjugableEntryCategory _desu = null;
    [SerializeField] private ConjugableEntryCategory _suru = null;
    [SerializeField] private ConjugableEntryCategory _irregular = null;

    [Header("Verb Forms")]
    [SerializeField] private UnlockableConjugationForm _dictionary = null;
    [SerializeField] private UnlockableConjugationForm _nonPastPlainPositive = null;
    [SerializeField] private UnlockableConjugationForm _nonPastPlainNegative = null;
    [SerializeField] private UnlockableConjugationForm _nonPastPolitePositive = null;
    [SerializeField] private UnlockableConjugationForm _nonPastPoliteNegative = null;
    [SerializeField] private UnlockableConjugationForm _nonPastPoliteNegativeCasual = null;
    [SerializeField] private UnlockableConjugationForm _stem = null;
    [SerializeField] private UnlockableConjugationForm _volitionalPolitePositive = null;
    [SerializeField] private UnlockableConjugationForm _pastPolitePositive = null;
    [SerializeField] private UnlockableConjugationForm _pastPlainPositive = null;
    [SerializeField] private UnlockableConjugationForm _te = null;

    [Header("Desu Forms")]
    [SerializeField] private UnlockableConjugationForm _dictionaryDesu = null;
    [SerializeField] private UnlockableConjugationForm _nonPastPlainPositiveDesu = null;
    [SerializeField] private UnlockableConjugationForm _nonPastPolitePositiveDesu = null;
    [SerializeField] private UnlockableConjugationForm _nonPastPoliteNegativeDesu = null;
    [SerializeField] private UnlockableConjugationForm _nonPastPlainNegativeColDesu = null;
    [SerializeField] private UnlockableConjugationForm _nonPastPoliteNegativeCasualDesu = null;
    [SerializeField] private UnlockableConjugationForm _nonPastPoliteNegativeColDesu = null;
    [SerializeField] private UnlockableConjugationForm _nonPastPlainNegativeDesu = null;
    [SerializeField] private UnlockableConjugationForm _nonPastPoliteNegativeFormalColDesu = null;
    [SerializeField] private UnlockableConjugationForm _stemDesu = null;
    [SerializeField] private UnlockableConjugationForm _pastPolitePositiveDesu = null;
    [SerializeField] private UnlockableConjugationForm _pastPlainPositiveDesu = null;
    [SerializeField] private UnlockableConjugationForm _teDesu = null;

    /// <summary>
    /// Rows are split on tabs, so a cell may contain commas but not tabs.
    /// </summary>
    protected override char Separator => '\t';

    /// <summary>
    /// Called with the row key and the row's content; the three helpers below each read their cells
    /// again from the same split array.
    /// </summary>
    protected override object GenerateDictionaryEntry(string key, string content)
    {
        string[] splitValues = content.Split(Separator);

        // Example: for a row whose Category cell is "ichidan", the entry gets type _verb, category
        // _ichidan and the verb-branch forms.
        return new ConjugationDataEntry(
            key,
            GetType(splitValues),
            GetConjugatedFormsDictionary(splitValues),
            GetCategory(splitValues)
        );
    }

    /// <summary>
    /// Only an exact "desu" selects _desuType; variants such as "Desu" or " desu" fall through to
    /// _verb.
    /// </summary>
    private ConjugableEntryType GetType(string[] content)
    {
        string categoryString = GetStringContent(CategoryHeaderKey, content);
        if (categoryString == "desu")
        {
            return _desuType;
        }
        else
        {
            return _verb;
        }
    }

    private ConjugableEntryCategory GetCategory(string[] content)
    {
        string categoryString = GetStringContent(CategoryHeaderKey, content);

        // Matches are exact and case-sensitive, and "irregular verb" needs the space. Any other
        // string, including an empty cell, reaches the null return, while GetType still gives
        // _verb for such a row.
        switch (categoryString)
        {
            case "godan":
                return _godan;
            case "suru":
                return _suru;
            case "ichidan":
                return _ichidan;
            case "irregular verb":
                return _irregular;
            case "desu":
                return _desu;
        }

        return null;
    }

    /// <summary>
    /// Builds the form-to-word map for one row. The furigana, the furigana-exception flag and the
    /// dictionary form are read once and shared by every form in the row. The Category test here is
    /// the same one GetType uses, so the branch matches the entry type.
    /// </summary>
    private Dictionary<ConjugationFormData, JapaneseWord> GetConjugatedFormsDictionary(string[] content)
    {
        // Declarations
        string furiganaStr = GetStringContent(FuriganaHeaderKey, content);
        bool isFuriganaException = GetBoolContent(HasFuriganaException, content);
        string infintive = GetStringContent(DictionaryHeaderKey, content);

        var conjugationDictionary = new Dictionary<ConjugationFormData, JapaneseWord>();

        // Desu rows: twelve header-backed forms plus the dictionary form.
        if (GetStringContent(CategoryHeaderKey, content) == "desu")
        {
            AddToConjugationDictionaryIfNeeded(
                conjugationDictionary,
                _nonPastPlainPositiveDesu,
                GetJapaneseWord(NonpastPlainPositiveHeaderKey, content, furiganaStr, infintive, isFuriganaException)
            );
            AddToConjugationDictionaryIfNeeded(
                conjugationDictionary,
                _nonPastPolitePositiveDesu,
                GetJapaneseWord(MasuHeaderKey, content, furiganaStr, infintive, isFuriganaException)
            );
            AddToConjugationDictionaryIfNeeded(
                conjugationDictionary,
                _nonPastPoliteNegativeDesu,
                GetJapaneseWord(MasenHeaderKey, content, furiganaStr, infintive, isFuriganaException)
            );
            AddToConjugationDictionaryIfNeeded(
                conjugationDictionary,
                _stemDesu,
                GetJapaneseWord(StemHeaderKey, content, furiganaStr, infintive, isFuriganaException)
            );
            AddToConjugationDictionaryIfNeeded(
                conjugationDictionary,
                _nonPastPlainNegativeColDesu,
                GetJapaneseWord(NonPastPlainNegativeColKey, content, furiganaStr, infintive, isFuriganaException)
            );
            AddToConjugationDictionaryIfNeeded(
                conjugationDictionary,
                _nonPastPoliteNegativeCasualDesu,
                GetJapaneseWord(NonPastPoliteNegativeCasualKey, content, furiganaStr, infintive, isFuriganaException)
            );
            AddToConjugationDictionaryIfNeeded(
                conjugationDictionary,
                _nonPastPoliteNegativeColDesu,
                GetJapaneseWord(NonPastPoliteNegativeColKey, content, furiganaStr, infintive, isFuriganaException)
            );
            AddToConjugationDictionaryIfNeeded(
                conjugationDictionary,
                _nonPastPlainNegativeDesu,
                GetJapaneseWord(NonPastPlainNegativeKey, content, furiganaStr, infintive, isFuriganaException)
            );
            AddToConjugationDictionaryIfNeeded(
                conjugationDictionary,
                _nonPastPoliteNegativeFormalColDesu,
                GetJapaneseWord(NonPastPoliteNegativeFormalColKey, content, furiganaStr, infintive, isFuriganaException)
            );
            AddToConjugationDictionaryIfNeeded(
                conjugationDictionary,
                _pastPolitePositiveDesu,
                GetJapaneseWord(PastPoliteHeaderKey, content, furiganaStr, infintive, isFuriganaException)
            );
            AddToConjugationDictionaryIfNeeded(
                conjugationDictionary,
                _pastPlainPositiveDesu,
                GetJapaneseWord(PastPlainHeaderKey, content, furiganaStr, infintive, isFuriganaException)
            );
            AddToConjugationDictionaryIfNeeded(
                conjugationDictionary,
                _teDesu,
                GetJapaneseWord(TeHeaderKey, content, furiganaStr, infintive, isFuriganaException)
            );
            // The dictionary form is built from the raw Dictionary and Furigana cells and bypasses
            // GetJapaneseWord, so the N/A test does not apply to it. It is added last and
            // overwrites any earlier word stored under the same ConjugationFormData.
            AddToConjugationDictionaryIfNeeded(conjugationDictionary, _dictionaryDesu, new JapaneseWord(infintive, furiganaStr));
        }
        else
        {
            // Verb rows: ten header-backed forms plus the dictionary form; none of the colloquial
            // negative columns are read here.
            AddToConjugationDictionaryIfNeeded(
                conjugationDictionary,
                _nonPastPlainPositive,
                GetJapaneseWord(NonpastPlainPositiveHeaderKey, content, furiganaStr, infintive, isFuriganaException)
            );
            AddToConjugationDictionaryIfNeeded(
                conjugationDictionary,
                _nonPastPolitePositive,
                GetJapaneseWord(MasuHeaderKey, content, furiganaStr, infintive, isFuriganaException)
            );
            AddToConjugationDictionaryIfNeeded(
                conjugationDictionary,
                _nonPastPlainNegative,
                GetJapaneseWord(NonPastPlainNegativeKey, content, furiganaStr, infintive, isFuriganaException)
            );
            AddToConjugationDictionaryIfNeeded(
                conjugationDictionary,
                _nonPastPoliteNegative,
                GetJapaneseWord(MasenHeaderKey, content, furiganaStr, infintive, isFuriganaException)
            );
            AddToConjugationDictionaryIfNeeded(
                conjugationDictionary,
                _nonPastPoliteNegativeCasual,
                GetJapaneseWord(NonPastPoliteNegativeCasualKey, content, furiganaStr, infintive, isFuriganaException)
            );
            AddToConjugationDictionaryIfNeeded(
                conjugationDictionary,
                _stem,
                GetJapaneseWord(StemHeaderKey, content, furiganaStr, infintive, isFuriganaException)
            );
            AddToConjugationDictionaryIfNeeded(
                conjugationDictionary,
                _volitionalPolitePositive,
                GetJapaneseWord(MashouHeaderKey, content, furiganaStr, infintive, isFuriganaException)
            );
            AddToConjugationDictionaryIfNeeded(
                conjugationDictionary,
                _pastPolitePositive,
                GetJapaneseWord(PastPoliteHeaderKey, content, furiganaStr, infintive, isFuriganaException)
            );
            AddToConjugationDictionaryIfNeeded(
                conjugationDictionary,
                _pastPlainPositive,
                GetJapaneseWord(PastPlainHeaderKey, content, furiganaStr, infintive, isFuriganaException)
            );
            AddToConjugationDictionaryIfNeeded(
                conjugationDictionary,
                _te,
                GetJapaneseWord(TeHeaderKey, content, furiganaStr, infintive, isFuriganaException)
            );
            AddToConjugationDictionaryIfNeeded(conjugationDictionary, _dictionary, new JapaneseWord(infintive, furiganaStr));
        }

        return conjugationDictionary;
    }

    /// <summary>
    /// Returns null for a missing form, meaning an empty, null or "N/A" cell; otherwise
    /// FuriganaUtils builds the word from the conjugated text together with the row's furigana,
    /// dictionary form and exception flag. Example: a NonpastPolitePositive cell of "N/A" gives
    /// null, and the polite positive form is absent from the map.
    /// </summary>
    private JapaneseWord GetJapaneseWord(string headerStr, string[] content, string furiganaStr, string infinitive, bool isFuriganaException)
    {
        string currentString = GetStringContent(headerStr, content);

        if (currentString == NotAvailable || string.IsNullOrEmpty(currentString))
        {
            return null;
        }

        return FuriganaUtils.GetJapaneseWord(currentString, furiganaStr, infinitive, isFuriganaException);
    }

    private void AddToConjugationDictionaryIfNeeded(Dictionary<ConjugationFormData, JapaneseWord> dict, UnlockableConjugationForm form, JapaneseWord word)
    {
        // The form is skipped in three cases: it is marked not unlockable, which keeps it out of
        // the game, the word is null, or its Word is empty. The form itself must not be null,
        // since IsUnlockable is read first.
        if (!form.IsUnlockable || word == null || word.Word.IsNullOrEmpty())
        {
            return;
        }

        // Keyed by the form's ConjugationFormData rather than by the UnlockableConjugationForm, so
        // two forms that share the same data overwrite each other and the later call wins.
        dict[form.Form] = word;
    }
}
