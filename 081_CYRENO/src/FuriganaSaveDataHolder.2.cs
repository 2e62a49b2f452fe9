/*
 * Stores the furigana display mode and a set of dictionary keys whose furigana the player has
 * hidden, saved as JSON fields O and K. ChangeOption and ShowFurigana update this state, fire
 * OnOptionChanged and save only when something actually changed. ShouldHaveFurigana combines the
 * mode with the key set or with word mastery to decide for each word.
 */
using System.Collections.Generic;
using System.Linq;
using Japanese;
using NPC;
using SaveSystem;
using Tools;
using UniRx;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Save/Furigana")]
public class FuriganaSaveDataHolder : JsonBasedSaveData<SerializableFuriganaSaveData>
{
    private const int DefaultOption = Option.Always;

    [SerializeField]
    private LearningWordsSaveDataHolder _wordLearnSaveData = null;

    private readonly ReactiveProperty<int> _optionProperty = new ReactiveProperty<int>();
    /// <summary>
    /// Keys of entries whose furigana is hidden; they only affect the result in Custom mode.
    /// </summary>
    private readonly HashSet<string> _dictionaryKeys = new HashSet<string>();
    private readonly Subject<Unit> _onOptionChanged = new Subject<Unit>();

    public IReadOnlyReactiveProperty<int> OptionProperty => _optionProperty;
    public System.IObservable<Unit> OnOptionChanged => _onOptionChanged;

    public void ChangeOption(int newValue)
    {
        var previousValue = _optionProperty.Value;
        _optionProperty.Value = newValue;
        // The same value is still assigned but raises no event and triggers no save; the
        // ReactiveProperty itself also skips notifying on equal values.
        if (previousValue != newValue)
        {
            _onOptionChanged.OnNext(Unit.Default);
            Save();
        }
    }

    /// <summary>
    /// show=true removes the key and show=false adds it. It returns true only when the set changes;
    /// for example, hiding an already hidden word returns false and saves nothing.
    /// </summary>
    public bool ShowFurigana(DictionaryEntry entry, bool show)
    {
        if (show)
        {
            if (_dictionaryKeys.Contains(entry.Key))
            {
                _dictionaryKeys.Remove(entry.Key);
                _onOptionChanged.OnNext(Unit.Default);
                Save();
                return true;
            }
        }
        else
        {
            if (!_dictionaryKeys.Contains(entry.Key))
            {
                _dictionaryKeys.Add(entry.Key);
                _onOptionChanged.OnNext(Unit.Default);
                Save();
                return true;
            }
        }

        return false;
    }

    public override void Load(SerializableFuriganaSaveData data)
    {
        if (data == null)
        {
            _optionProperty.Value = DefaultOption;
            _dictionaryKeys.Clear();
            return;
        }

        _optionProperty.Value = data.O;

        // A missing or empty key list means no word has its furigana hidden.
        if (data.K.IsNullOrEmpty())
        {
            _dictionaryKeys.Clear();
            return;
        }

        foreach (var key in data.K)
            _dictionaryKeys.Add(key);
    }

    protected override void ClearContent()
    {
        _optionProperty.Value = DefaultOption;
        _dictionaryKeys.Clear();
    }

    /// <summary>
    /// Writes the current mode as O and the hidden keys as K, in the set's enumeration order.
    /// </summary>
    protected override SerializableFuriganaSaveData ToSerializableData() =>
        new SerializableFuriganaSaveData()
        {
            O = _optionProperty.Value,
            K = _dictionaryKeys.ToArray()
        };

    public bool ShouldHaveFurigana(string dictionaryEntryKey)
    {
        if (_optionProperty.Value == Option.Always)
            return true;

        if (_optionProperty.Value == Option.Never)
            return false;

        if (_optionProperty.Value == Option.Custom)
            return !_dictionaryKeys.Contains(dictionaryEntryKey);

        // Mastery comes from the learning save data, so in this mode a mastered word gets no
        // furigana.
        if (_optionProperty.Value == Option.OnlyForNotMasteredWords)
            return !_wordLearnSaveData.IsMastered(dictionaryEntryKey);

        // Option values not listed above fall back to showing furigana.
        return true;
    }

    public bool ShouldHaveFurigana(DictionaryEntry dictionaryEntry) =>
        ShouldHaveFurigana(dictionaryEntry.Key);

    public bool ShouldHaveFurigana(ConjugatedEntry conjugatedEntry) =>
        ShouldHaveFurigana(conjugatedEntry.WordDictionaryKey);

    /// <summary>
    /// Dispatches by runtime type. NPC names always get furigana, and any other word kind uses the
    /// key-less check, where only Never turns furigana off.
    /// </summary>
    public bool ShouldHaveFurigana(IJapaneseWordWithMeaning japaneseWordWithMeaning)
    {
        if (japaneseWordWithMeaning is DictionaryEntry entry)
            return ShouldHaveFurigana(entry);
        if (japaneseWordWithMeaning is ConjugatedEntry conjugatedEntry)
            return ShouldHaveFurigana(conjugatedEntry);
        if (japaneseWordWithMeaning is NPCNameModel)
            return true;

        return ShouldHaveFurigana();
    }

    /// <summary>
    /// With no dictionary key, Custom and mastery modes cannot apply, so only Never hides furigana.
    /// </summary>
    public bool ShouldHaveFurigana()
    {
        if (_optionProperty.Value == Option.Never)
            return false;

        return true;
    }

    /// <summary>
    /// These numbers are saved as O, so existing values must keep their meaning.
    /// </summary>
    public static class Option
    {
        public const int Always = 0;
        public const int Never = 1;
        public const int OnlyForNotMasteredWords = 2;
        public const int Custom = 3;
    }
}

/// <summary>
/// JSON shape: O holds an Option value and K holds the hidden dictionary keys.
/// </summary>
[System.Serializable]
public class SerializableFuriganaSaveData
{
    public int O;
    public string[] K;
}
