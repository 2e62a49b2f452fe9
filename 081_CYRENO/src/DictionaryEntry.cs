/*
 * Holds one vocabulary entry and works out what is shown, played and tested for it. The shown word
 * is chosen each time it is read. Verbs are conjugated through ConjugableEntry into dictionary
 * form when the "verbDictionaryForm" feature is unlocked, and into present polite affirmative
 * otherwise, so the same entry can change as features unlock. The audio file name and the
 * unique-kana list follow the same choice. Meanings come from Definition: hashtags are stripped,
 * note brackets are removed or unwrapped, and localized notes are appended. Audio goes through one
 * lazily created AddressableAudioService, which Dispose releases.
 */
using Japanese;
using Japanese.VirtualKeyboards;
using System.Collections.Generic;
using System.Linq;
using System;
using Tools.Interfaces;
using Tools;
using TextTools;
using Localization;
using UnityEngine;
using Random = UnityEngine.Random;
using FeatureUnlock;

public record DictionaryEntry(string Key,
    string AudioKey,
    JapaneseWord DictionaryFormWord,
    JapaneseWord[] RelatedWords,
    int Prefecture,
    int Group,
    int IndexInGroup,
    string Definition,
    string Category,
    WordTagData[] Tags,
    string JLPT,
    bool IsGrammar,
    Sprite Image,
    bool IsImageAmbiguous,
    string[] KanjiReadings,
    bool IsNotInLesson,
    string ConjugationKey,
    HashSet<string> SynonymKeys,
    ITextFormatter MeaningFormatter,
    bool IsInformal,
    ConjugableEntry ConjugableEntry,
    LocalizedString ShortDefinition,
    string EquivalentWordKey,
    bool IsBasedOnEquivalentWord,
    JapaneseWord KanjiWord,
    FuriganaSaveDataHolder FuriganaSaveData)
    : IJapaneseWordWithMeaning, IGameText, IHasText, IKey, IPlayableAudio, IMeaning, IReading, ILessonTopic, ITestTopic, IImage, IExceptionInKanaPronunciation, IAudioFromResource, IDisposable
{
    /// <summary>
    /// True whenever RelatedWords is non-null, even if the array is empty.
    /// </summary>
    public bool IsMultiElement => RelatedWords != null;
    public string Meaning => GetMeaning(false, false);
    public const string NoteBraket = "note";
    private const string HaPronunciationKey = "DictionaryEntry/HaIsWa";
    private const string HePronunciationKey = "DictionaryEntry/HeIsE";
    private const string CanAlsoBeWrittenInKanjiKey = "DictionaryEntry/KanjiNote";
    private const string OtherReadingNoteKey = "DictionaryEntry/SecondaryReadingNote";
    private const string InformalKey = "DictionaryEntry/Informal";

    private AddressableAudioService _audioService;
    /// <summary>
    /// The address is read once, when the service is first created. Later changes to
    /// AudioFileAddress, such as a verb switching form after an unlock, do not reach the cached
    /// service.
    /// </summary>
    private AddressableAudioService AudioService => _audioService ??= new(AudioFileAddress);

    public bool IsImageElligibleForTest => Image != null && !IsImageAmbiguous;
    string IJapaneseWordWithMeaning.Word => Word.Word;
    public bool HasEquivalent => !string.IsNullOrEmpty(EquivalentWordKey);
    /// <summary>
    /// Compares the raw Definition, hashtags and note brackets included, with the word as currently
    /// shown.
    /// </summary>
    public bool IsMeaningSameAsWord => Definition == Word.Word;
    public bool IsAlreadyConjugated => Key == "K00002" || Key == "K00203";
    public JapaneseWord Word
    {
        get
        {
            // This check must come before the verb branch, or these two keys would be conjugated
            // again. For other verbs a non-null ConjugableEntry is required, because nothing here
            // checks HasConjugation.
            if (IsAlreadyConjugated)
            {
                return DictionaryFormWord;
            }
            if (IsVerb())
            {
                var form = ShouldDisplayVerbDictionaryForm() ? ConjugatedFormTagConstants.GetDictionaryFormTag() : ConjugatedFormTagConstants.GetPresentPoliteAffirmativeTag(true);
                return ConjugableEntry.GetConjugatedWord(form);
            }
            return DictionaryFormWord;
        }
    }
    public string Reading => Word.Reading;
    public string Furigana => Word.Furigana;
    public static implicit operator string(DictionaryEntry e)
    {
        // Converts to the chosen Word, so a verb becomes its conjugated form rather than
        // DictionaryFormWord.
        return (string)e.Word;
    }
    public override string ToString()
    {
        return Word;
    }
    public string AudioFileName => GetAudioFileName();
    public string AudioFolder
    {
        get
        {
            // Entries without a ConjugableEntry use a fixed words folder. Conjugable ones take
            // their folder from the ConjugableEntry.
            if (!HasConjugation())
            {
                return "Assets/Audio/Words";
            }

            return ConjugableEntry.AudioFolder;
        }
    }
    /// <summary>
    /// For example, folder "Assets/Audio/Words" and file "X" give the path "Assets/Audio/Words/X"
    /// before it is shortened to a key.
    /// </summary>
    public string AudioFileAddress => AddressableUtils.GetShortKeyFromPath($"{AudioFolder}/{AudioFileName}");
    public string SecondaryReading => Word.SecondaryReading;
    public List<string> GetUniqueKanaList()
    {
        var currReadingUniqueKana = Word.Reading.GetUniqueKanaInsideString();
        // A verb also adds the kana of its dictionary form, so kana from either displayed form are
        // covered. Distinct drops kana that appear in both.
        if (HasConjugation() && IsVerb())
        {
            var dictFormReadingUniqueKana = ConjugableEntry.GetConjugatedWord(ConjugatedFormTagConstants.GetDictionaryFormTag()).Reading.GetUniqueKanaInsideString();
            return currReadingUniqueKana.Concat(dictFormReadingUniqueKana).Distinct().ToList();
        }
        return currReadingUniqueKana;
    }
    public string GetText() => ToDisplayString(FuriganaSaveData.ShouldHaveFurigana(this), true);
    string GetAudioFileName()
    {
        // Mirrors the form choice made in Word: ConjugationKey plus the audio tag of the shown
        // form. The listed key is the only one that uses the polite negative tag.
        if (IsVerb())
        {
            if (Key == "K00002")
            {
                return ConjugationKey + ConjugatedFormTagConstants.PresentPoliteNegativeAudioTag(true);
            }

            var audioType = ShouldDisplayVerbDictionaryForm() ? ConjugatedFormTagConstants.GetDictionaryFormAudioTag() : ConjugatedFormTagConstants.GetPresentPoliteAffirmativeAudioTag(true, Key == "K00001");
            return ConjugationKey + audioType;
        }
        if (IsAdjective())
        {
            return ConjugationKey + ConjugatedFormTagConstants.GetDictionaryFormAudioTag();
        }
        // A null AudioKey yields "", so the address ends at the folder.
        return AudioKey ?? "";
    }
    public string ToDisplayString(bool withFurigana, bool withColor)
    {
        // The link with "w:" and the key is applied first, so any style tag wraps the link.
        string toPrint = Word.ToDisplayString(withFurigana).Link($"w:{Key}");
        if (withColor)
        {
            if (IsLocation())
            {
                return toPrint.WithStyle(TextStyle.Town);
            }
            if (IsCharacterName())
            {
                return toPrint.WithStyle(TextStyle.NPC);
            }
        }
        return toPrint;
    }
    /// <summary>
    /// Hashtags are stripped first. The notes are then either removed with their content, or
    /// appended and unwrapped. Appending before WithoutBrakets means the notes' own brackets are
    /// unwrapped too, keeping their &lt;br&gt; tags. The formatter runs last, on the finished text.
    /// </summary>
    public string GetMeaning(bool withNotes = true, bool withKeyWords = false, bool skipOneLineBefore = true)
    {
        var meaning = Definition;
        if (!withKeyWords)
        {
            meaning = meaning.WithoutHashTags();
        }
        if (!withNotes)
        {
            meaning = meaning.WithoutTextInBrakets(NoteBraket);
        }
        else
        {
            meaning += GetAdditionalNotesIfNeeded(skipOneLineBefore);
            meaning = meaning.WithoutBrakets(NoteBraket);
        }
        if (MeaningFormatter != null)
        {
            meaning = MeaningFormatter.Format(meaning);
        }
        return meaning;
    }
    public bool IsParticle()
    {
        return Category == "particle";
    }
    public bool IsProperNoun()
    {
        return DictionaryEntryCategory.IsProperNoun(Category);
    }
    public bool IsCharacterName()
    {
        return Category == "JapaneseProperNouns";
    }
    bool IsLocation()
    {
        return Category == "TownNames" || Category == "PrefectureNames";
    }
    public bool IsVerb()
    {
        return Category == "verb";
    }
    public bool IsAdjective()
    {
        return Category == "adjective";
    }
    public bool HasConjugation()
    {
        return ConjugableEntry != null;
    }
    public bool HasConjugationForm(ConjugationFormData form)
    {
        return HasConjugation() && ConjugableEntry.HasForm(form);
    }
    public bool IsElligibleForTest(int maxPrefecture, int maxGroup)
    {
        // Prefecture must be at least -1. For example, with maxPrefecture 3 and maxGroup 2,
        // prefecture 2 in any group passes, prefecture 3 group 2 passes, and prefecture 3 group 3
        // fails.
        return Prefecture >= -1 && !IsProperNoun() && (Prefecture < maxPrefecture || (Prefecture == maxPrefecture && Group <= maxGroup));
    }
    public bool IsHaException() => Word.IsHaException();
    public bool IsHeException() => Word.IsHeException();

    public bool AreEquivalent(DictionaryEntry other)
    {
        // Checks in one direction only: this entry's EquivalentWordKey against the other entry's
        // Key.
        return HasEquivalent && other.Key == EquivalentWordKey;
    }
    /// <summary>
    /// Notes are appended in a fixed order: ha exception, he exception, informal, kanji spelling,
    /// secondary reading.
    /// </summary>
    private string GetAdditionalNotesIfNeeded(bool skipOneMoreLine)
    {
        var notes = "";
        if (IsHaException())
        {
            notes += GetAdditionalNoteText(HaPronunciationKey, skipOneMoreLine);
        }
        if (IsHeException())
        {
            notes += GetAdditionalNoteText(HePronunciationKey, skipOneMoreLine);
        }
        if (IsInformal)
        {
            notes += GetAdditionalNoteText(InformalKey, skipOneMoreLine);
        }
        if (KanjiWord != null)
        {
            notes += GetKanjiWordNote(skipOneMoreLine);
        }
        if (!string.IsNullOrEmpty(SecondaryReading))
        {
            notes += GetSecondaryReadingNote(skipOneMoreLine);
        }
        return notes;
    }

    private string GetKanjiWordNote(bool skipOneMoreLine)
    {
        var localized = new LocalizedString(CanAlsoBeWrittenInKanjiKey)
            .Replace("#WORD", Word.Word)
            .Replace("#KANJI", KanjiWord.ToDisplayString(FuriganaSaveData.ShouldHaveFurigana(this), false));
        // Each note starts with a <br> inside its brackets. With skipOneMoreLine, a second <br> is
        // added outside the brackets and stays after unwrapping.
        localized = ("<br>" + localized).BetweenBrakets(NoteBraket);
        if (skipOneMoreLine)
        {
            localized = "<br>" + localized;
        }
        return localized;
    }

    private string GetSecondaryReadingNote(bool skipOneMoreLine)
    {
        var localized = new LocalizedString(OtherReadingNoteKey)
            .Replace("#WORD", Word.Word)
            .Replace("#READING2", SecondaryReading);
        localized = ("<br>" + localized).BetweenBrakets(NoteBraket);
        if (skipOneMoreLine)
        {
            localized = "<br>" + localized;
        }
        return localized;
    }

    private string GetAdditionalNoteText(string key, bool skipOneMoreLine)
    {
        var meaning = $"<br>{new LocalizedString(key)}".BetweenBrakets(NoteBraket);
        if (skipOneMoreLine)
        {
            meaning = "<br>" + meaning;
        }
        return meaning;
    }
    private bool ShouldDisplayVerbDictionaryForm()
    {
        // Without an accessor instance, verbs fall back to the polite form.
        if (Singleton<FeaturesUnlockedAccessor>.Instance == null)
        {
            return false;
        }
        return Singleton<FeaturesUnlockedAccessor>.Instance.IsUnlocked("verbDictionaryForm");
    }
    /// <summary>
    /// A null key throws NullReferenceException, and an empty key throws IndexOutOfRangeException,
    /// because the first character is indexed directly.
    /// </summary>
    public static bool IsBonus(string key) => key[0].Equals('B');

    public bool HasAudio()
    {
        // Returns true for every entry, whether or not it has an AudioKey.
        return true;
    }

    public void PlayAudio(AudioSource audioSource)
    {
        AudioService.PlayAudio(audioSource);
    }
    
    public void Dispose()
    {
        // Checks the backing field so that Dispose never creates a service only to dispose it.
        if (_audioService == null)
        {
            return;
        }
        AudioService.Dispose();
    }

    public bool IsAudioBeingPlayed()
    {
        // Reads the backing field for the same reason: asking whether audio is playing must not
        // create the service.
        if(_audioService == null)
        {
            return false;
        }

        return AudioService.IsPlaying();
    }
}
