/*
 * Collects newly unlocked words and kanji from saved data and hands them to a sibling
 * IWordUnlockFeedback component once a burst of unlocks settles. Word keys are resolved through
 * the dictionary into one buffer, and kanji additions go into another. Both streams are merged and
 * throttled by one frame, so a flush happens after a frame with no new unlock. Kanji are passed on
 * only while the kanjidex feature is unlocked. When that feature unlocks later, every kanji
 * unlocked so far is replayed once.
 */
using System;
using System.Collections.Generic;
using Tools;
using UIFlow;
using FeatureUnlock;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(IWordUnlockFeedback))]
public class NewWordsUnlockedAnimationTrigger : MonoBehaviour
{
    private const float AnimationStartDelaySeconds = 1f;

    /// <summary>
    /// These buffers fill between throttled flushes and are cleared after each flush.
    /// </summary>
    private readonly List<DictionaryEntry> _newWordsBuffer = new List<DictionaryEntry>();
    private readonly List<char> _newKanjiBuffer = new List<char>();
    
    [SerializeField]
    private UIScreenStack _stack;
    [SerializeField]
    private WordsSavedDataHolder _savedWord;
    [SerializeField]
    private FeaturesSavedDataHolder _featureSavedData;
    [SerializeField]
    private FeatureData _kanjidex;
    [SerializeField]
    private JapaneseWordDictionary _dictionary;
    private IWordUnlockFeedback _feedback;

    private void Start()
    {
        _feedback = GetComponent<IWordUnlockFeedback>();
        InitListeners();
    }

    private void InitListeners()
    {
        Observable.Merge(
                _savedWord.OnWordUnlocked
                    .Select(key => _dictionary.Get(key))
                    .Do(AddWordToBuffer)
                    .AsUnitObservable(),
                
                _savedWord.KanjiUnlockedReactiveCollection
                    .ObserveAdd()
                    .Select(addEvent => addEvent.Value)
                    .Do(AddKanjiToBuffer)
                    .AsUnitObservable()
            )
            .ThrottleFrame(1)
            .Subscribe(_ => OnWordCountChanged())
            .AddTo(gameObject);

        // The feature-unlock listener is only added while the kanjidex is still locked. Take(1)
        // ends it after the first matching unlock.
        if (!_featureSavedData.IsFeatureUnlocked(_kanjidex))
        {
            _featureSavedData.OnFeatureUnlocked
                .Where(f => f == _kanjidex)
                .Take(1)
                .Subscribe(_ => OnKanjidexUnlocked())
                .AddTo(gameObject);
        }
    }

    private void AddWordToBuffer(DictionaryEntry entry)
    {
        _newWordsBuffer.Add(entry);
    }

    private void AddKanjiToBuffer(char kanji)
    {
        _newKanjiBuffer.Add(kanji);
    }

    private void OnKanjidexUnlocked()
    {
        // Passes no words and a copy of every unlocked kanji, including ones buffered before the
        // feature was available.
        StartAnimationProcess(new List<DictionaryEntry>(), new List<char>(_savedWord.KanjiUnlockedReactiveCollection));
    }

    private void OnWordCountChanged()
    {
        var kanjiEnabled = _featureSavedData.IsFeatureUnlocked(_kanjidex);
        // Copies are passed because the buffers are cleared on the next lines, while the feedback
        // runs later from a delayed closure. Kanji buffered while the kanjidex is locked are
        // dropped here.
        StartAnimationProcess(new List<DictionaryEntry>(_newWordsBuffer), kanjiEnabled ? new List<char>(_newKanjiBuffer) : new List<char>());
        
        _newWordsBuffer.Clear();
        _newKanjiBuffer.Clear();
    }

    private void StartAnimationProcess(List<DictionaryEntry> entries, List<char> kanjis)
    {
        // Waits one second, then checks at each end of frame. SelectMany emits only on a frame
        // where the screen stack is empty, and Take(1) starts the feedback once. Each call creates
        // its own pending subscription, so several flushes can wait at the same time.
        Observable.Timer(TimeSpan.FromSeconds(AnimationStartDelaySeconds))
            .ContinueWith(_ => Observable.EveryEndOfFrame())
            .SelectMany(_ => _stack.IsEmpty() ? Observable.ReturnUnit() : Observable.Empty<Unit>())
            .Take(1)
            .Subscribe(_ => _feedback.StartFeedback(entries, kanjis))
            .AddTo(gameObject);
    }
}
