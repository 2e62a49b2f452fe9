/*
 * Chooses a word list from the saved words and pushes it into the nearest parent
 * WordListDataContainer. The list is set either each time this object is enabled or each time the
 * closest parent screen enters the stack, depending on _setListOnEnable.
 */
using System;
using UniRx;
using UnityEngine;
using UIFlow;


public class DictionaryWordListDataSetter : MonoBehaviour
{
    [SerializeField] private WordsSavedDataHolder _savedWords;
    [SerializeField, Tooltip("If true, will also include proper nouns and other kind of bonus words")]
    private bool _includeBonusWords = true;

    [SerializeField, Tooltip("If false, will set the list when the closest parent screen is visible")]
    private bool _setListOnEnable;

    [SerializeField] private bool _onlyGrammar;
    [SerializeField] private bool _onlyVocabulary;
    private WordListDataContainer _data;

    private void Awake()
    {
        _data = GetComponentInParent<WordListDataContainer>();
    }

    private void Start()
    {
        // The stack subscription exists only in screen mode. Where drops the false values, so
        // leaving the stack does nothing.
        if (!_setListOnEnable)
        {
            GetComponentInParent<UIScreenDisplayer>().Screen.IsInStack
                .Where(isInStack => isInStack)
                .Subscribe(_ => SetData())
                .AddTo(gameObject);
        }
    }

    private void OnEnable()
    {
        if (_setListOnEnable) SetData();
    }

    private void SetData()
    {
        _data.SetWordList(GetWords());
    }

    /// <summary>
    /// Flags are checked in order: grammar, then vocabulary, then all words. If both _onlyGrammar
    /// and _onlyVocabulary are set, grammar wins and _includeBonusWords is ignored.
    /// </summary>
    private DictionaryEntry[] GetWords()
    {
        if (_onlyGrammar) return _savedWords.GetGrammarWords();
        if (_onlyVocabulary) return _savedWords.GetVocabularyWords();
        return _savedWords.GetWords(_includeBonusWords);
    }
}
