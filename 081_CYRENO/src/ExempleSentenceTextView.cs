/*
 * Renders an example sentence as display text, fed by reactive properties from data containers on
 * parent objects. A subscription is made on enable and disposed on disable. When
 * `_isRelatedToWord` is set, the dictionary-entry stream is combined with the sentence stream, and
 * the entry is passed on as the word to highlight.
 */
using Japanese;
using System;
using TextTools;
using UnityEngine;
using UniRx;
public class ExempleSentenceTextView : BasicText
{
    [SerializeField]
    [Tooltip("Put true if the sentence is related to a dictionary entry. If so, the word will be highlighted.")]
    private bool _isRelatedToWord = false;
    [SerializeField]
    private JapaneseWordsDictionaries _dictionaries;
    [SerializeField]
    private FuriganaSaveDataHolder _furiganaSaveData;
    /// <summary>
    /// Holds at most one live subscription; assigning a new one disposes the previous, so repeated
    /// enables never stack subscriptions.
    /// </summary>
    private readonly SerialDisposable _disposable = new SerialDisposable();
    protected override void Awake()
    {
        base.Awake();
        // Ties the holder to the GameObject so it is disposed on destroy.
        _disposable.AddTo(gameObject);
    }
    private void OnEnable()
    {
        if (_isRelatedToWord)
        {
            // CombineLatest emits only once both properties have produced a value, then again on
            // every change of either.
            _disposable.Disposable = GetComponentInParent<DictionaryEntryDataContainer>().Property.CombineLatest(GetComponentInParent<ExempleSentenceDataContainer>().Property, (e, s) => (entry: e, sentence: s))
                                                  .Subscribe(t => RefreshView(t.sentence, t.entry));
            return;
        }

        _disposable.Disposable = GetComponentInParent<ExempleSentenceDataContainer>().Property.Subscribe(s => RefreshView(s));
    }
    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }
    private void RefreshView(ExempleSentence sentence, DictionaryEntry entry = null)
    {
        // A null sentence clears the text rather than leaving the previous sentence shown.
        if (sentence == null)
        {
            SetText("");
            return;
        }
        SetText(sentence.Sentence.ToDisplayString(_dictionaries, _furiganaSaveData, highlightedWord: entry));
    }
}
