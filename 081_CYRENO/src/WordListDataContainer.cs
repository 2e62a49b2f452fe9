/*
 * Holds a dictionary word list for a UI subtree: the full list, its filtered copy, and the
 * selected entry. SetWordList stores the full list and refilters it. A
 * DictionaryEntryFilterDataContainer on the same GameObject can swap the filter, which also
 * refilters. Children read WordList and SelectedWord, and select entries through SelectWord.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;


public class WordListDataContainer : MonoBehaviour
{
    /// <summary>
    /// Used only to build the default filter.
    /// </summary>
    [SerializeField] private LearningWordsSaveDataHolder _wordsDueDate;

    [SerializeField] private bool _selectFirstWord = true;

    private readonly ReactiveProperty<DictionaryEntry[]> _wordList = new ReactiveProperty<DictionaryEntry[]>();
    private readonly ReactiveProperty<DictionaryEntry> _selectedWord = new ReactiveProperty<DictionaryEntry>();
    /// <summary>
    /// The unfiltered input; WordList is always derived from it by the current filter.
    /// </summary>
    private readonly ReactiveProperty<DictionaryEntry[]> _fullWordList = new ReactiveProperty<DictionaryEntry[]>();
    private readonly SerialDisposable _wordListDisposable = new SerialDisposable();


    private DictionaryEntryFilter _filter;

    public IReadOnlyReactiveProperty<DictionaryEntry[]> WordList => _wordList;
    public IReadOnlyReactiveProperty<DictionaryEntry> SelectedWord => _selectedWord;
    public IReadOnlyReactiveProperty<DictionaryEntry[]> FullWordList => _fullWordList;


    private void Awake()
    {
        _wordListDisposable.AddTo(gameObject);
        InitFilterIfNeeded();
    }

    /// <summary>
    /// UniRx reactive properties send their current value on subscribe, so enabling selects the
    /// current first word at once and again after every list change. Without _selectFirstWord,
    /// enabling clears the selection.
    /// </summary>
    private void OnEnable()
    {
        if (_selectFirstWord)
            _wordListDisposable.Disposable = _wordList.Subscribe(_ => SelectFirstWord());
        else
            UnSelectWord();
    }

    private void OnDisable()
    {
        _wordListDisposable.Disposable?.Dispose();
    }

    /// <summary>
    /// Called from both Awake and SetWordList, so a filter exists whichever of them runs first, and
    /// the body runs only once.
    /// </summary>
    private void InitFilterIfNeeded()
    {
        if (_filter != null) return;
        _filter = new DictionaryEntryFilter(_wordsDueDate);
        // Only a filter container on this same GameObject is found. Without one, the default
        // filter stays for good.
        var dictFilter = GetComponent<DictionaryEntryFilterDataContainer>();
        if (dictFilter == null) return;
        dictFilter.Property.Subscribe(OnFilterValueChanged).AddTo(gameObject);
    }

    public void SetWordList(DictionaryEntry[] entries)
    {
        _fullWordList.Value = entries;
        InitFilterIfNeeded();
        RefreshWordList();
    }

    private void RefreshWordList()
    {
        _wordList.Value = _filter.Apply(_fullWordList.Value);
    }


    private void OnFilterValueChanged(DictionaryEntryFilter filter)
    {
        _filter = filter;
        // A filter that arrives before any list is set is stored and used by the next SetWordList.
        if (_fullWordList.Value != null && _filter != null) RefreshWordList();
    }

    private void SelectFirstWord()
    {
        if (!_wordList.Value.IsNullOrEmpty())
            SelectWord(_wordList.Value[0],true);
        else
            UnSelectWord();
    }

    public void SelectWord(DictionaryEntry word, bool forceNotify = false)
    {
        if (forceNotify)
            _selectedWord.SetValueAndForceNotify(word);
        else
            _selectedWord.Value = word;
    }

    public void UnSelectWord() => SelectWord(null, false);
}
