/*
 * Stores the furigana display mode and a set of dictionary keys whose furigana the player has
 * hidden, and decides from both whether a word gets furigana. Changing the mode or the key set
 * raises OnOptionChanged and saves, but only when something really changed. The data is written to
 * and read from a serializable object, with the mode in O and the keys in K.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Japanese;
using SaveSystem;
using Tools;
using UniRx;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Save/Furigana")]
public class FuriganaSaveDataHolder : JsonBasedSaveData<SerializableFuriganaSaveData>
{
    /// <summary>
    /// Modes are plain ints that go straight into save data, so renumbering them changes how
    /// existing saves are read.
    /// </summary>
    public static class Option
    {
        public const int Always = 0;
        public const int Never = 1;
        public const int OnlyForNotMasteredWords = 2;
        public const int Custom = 3;
    }

    private const int DefaultOption = Option.Always;

    [SerializeField]
    private LearningWordsSaveDataHolder _wordLearnSaveData;

    private readonly ReactiveProperty<int> _optionProperty = new ReactiveProperty<int>();
    /// <summary>
    /// Keys of entries with hidden furigana; ShouldHaveFurigana reads them only in Custom mode.
    /// </summary>
    private readonly HashSet<string> _dictionaryKeys = new HashSet<string>();

    public IReadOnlyReactiveProperty<int> OptionProperty => _optionProperty;

    private readonly Subject<Unit> _onOptionChanged = new Subject<Unit>();
    public IObservable<Unit> OnOptionChanged => _onOptionChanged;

    /// <summary>
    /// The property is always assigned, but notification and saving happen only on a real change.
    /// For example, switching from 0 to 2 fires once and saves, while setting 2 again does neither.
    /// </summary>
    public void ChangeOption(int newValue)
    {
        int previousValue = _optionProperty.Value;
        _optionProperty.Value = newValue;
        if (previousValue != newValue)
        {
            _onOptionChanged.OnNext(Unit.Default);
            Save();
        }
    }

    /// <summary>
    /// Showing removes the key from the hidden set and hiding adds it. The method returns true only
    /// when the set actually changed, which tells callers whether a refresh is needed.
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

    /// <summary>
    /// Null data resets to the default mode with no hidden keys.
    /// </summary>
    public override void Load(SerializableFuriganaSaveData data)
    {
        if (data == null)
        {
            _optionProperty.Value = DefaultOption;
            _dictionaryKeys.Clear();
        }
        else
        {
            _optionProperty.Value = data.O;
            
            if (data.K.IsNullOrEmpty())
            {
                _dictionaryKeys.Clear();
            }
            else
            {
                foreach (var key in data.K)
                {
                    _dictionaryKeys.Add(key);
                }
            }
        }
    }

    protected override void ClearContent()
    {
        _optionProperty.Value = DefaultOption;
        _dictionaryKeys.Clear();
    }

    protected override SerializableFuriganaSaveData ToSerializableData()
    {
        var serializableData = new SerializableFuriganaSaveData();
        serializableData.O = _optionProperty.Value;
        // ToArray copies the set, so later changes to the set do not alter the returned data.
        serializableData.K = _dictionaryKeys.ToArray();
        return serializableData;
    }
    
    /// <summary>
    /// Always and Never ignore the key. Custom gives furigana unless the key is hidden, and
    /// OnlyForNotMasteredWords gives it unless the word is mastered. Any other value falls through
    /// to the last line and yields true.
    /// </summary>
    public bool ShouldHaveFurigana(string dictionaryEntryKey)
    {
        if (_optionProperty.Value == Option.Always)
        {
            return true;
        }
        if (_optionProperty.Value == Option.Never)
        {
            return false;
        }
        if (_optionProperty.Value == Option.Custom)
        {
            return !_dictionaryKeys.Contains(dictionaryEntryKey);
        }
        return _optionProperty.Value != Option.OnlyForNotMasteredWords || !_wordLearnSaveData.IsMastered(dictionaryEntryKey);
    }
    
    public bool ShouldHaveFurigana(DictionaryEntry dictionaryEntry)
    {
        return ShouldHaveFurigana(dictionaryEntry.Key);
    }
    
    public bool ShouldHaveFurigana(ConjugatedEntry conjugatedEntry)
    {
        return ShouldHaveFurigana(conjugatedEntry.WordDictionaryKey);
    }

    /// <summary>
    /// Dispatches on the runtime type: dictionary and conjugated entries are checked by their word
    /// key, and NPC names get furigana even in Never mode. Any other word follows only the Never
    /// check.
    /// </summary>
    public bool ShouldHaveFurigana(IJapaneseWordWithMeaning japaneseWordWithMeaning)
    {
        if (japaneseWordWithMeaning is DictionaryEntry dictionaryEntry)
        {
            return ShouldHaveFurigana(dictionaryEntry);
        }
        else if (japaneseWordWithMeaning is ConjugatedEntry conjugatedEntry)
        {
            return ShouldHaveFurigana(conjugatedEntry);
        }
        else if (japaneseWordWithMeaning is NPCNameModel)
        {
            return true;
        }
        else
        {
            return ShouldHaveFurigana();
        }
    }

    /// <summary>
    /// Without a word key, only Never mode removes furigana; every other mode shows it.
    /// </summary>
    public bool ShouldHaveFurigana()
    {
        if (_optionProperty.Value == Option.Never)
        {
            return false;
        }
        return true;
    }
}
