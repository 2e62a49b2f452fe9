/*
 * Collects newly unlocked words and kanji and hands each burst to the sibling feedback component
 * once no UI screen is open. Words come from the save holder's unlock stream and kanji from its
 * reactive collection. Both are buffered and merged into a single throttled trigger that snapshots
 * and clears the buffers. Kanji are only shown once the Kanjidex feature is unlocked, and at that
 * moment every kanji unlocked so far is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;
using UIFlow;
using FeatureUnlock;
using Unit = UniRx.Unit;

[RequireComponent(typeof(IWordUnlockFeedback))]
public class NewWordsUnlockedAnimationTrigger : MonoBehaviour
{
    private const float AnimationStartDelaySeconds = 1f;

    [SerializeField] private UIScreenStack _stack = default;
    [SerializeField] private WordsSavedDataHolder _savedWord = default;
    [SerializeField] private FeaturesSavedDataHolder _featureSavedData = default;
    [SerializeField] private FeatureData _kanjidex = default;
    [SerializeField] private JapaneseWordDictionary _dictionary = default;
    private IWordUnlockFeedback _feedback;
    /// <summary>
    /// These buffers fill as events arrive and are emptied after each throttled trigger.
    /// </summary>
    private readonly List<DictionaryEntry> _newWordsBuffer = new List<DictionaryEntry>();
    private readonly List<char> _newKanjiBuffer = new List<char>();

    void Start()
    {
        _feedback = GetComponent<IWordUnlockFeedback>();
        InitListeners();
    }

    private void InitListeners()
    {
        // Each unlocked key is resolved to its dictionary entry before it is buffered.
        var unlockedWords = _savedWord.OnWordUnlocked
            .Select(key => _dictionary.Get(key))
            .Do(AddWordToBuffer)
            .AsUnitObservable();

        var unlockedKanjiList = _savedWord.KanjiUnlockedReactiveCollection.ObserveAdd()
            .Select(addEvent => addEvent.Value)
            .Do(AddKanjiToBuffer)
            .AsUnitObservable();

        // ThrottleFrame waits for a frame with no new event. Several unlocks in a row therefore
        // produce a single animation.
        Observable
            .Merge(unlockedWords, unlockedKanjiList)
            .ThrottleFrame(1)
            .Subscribe(_ => OnWordCountChanged())
            .AddTo(gameObject);

        // This only listens while the Kanjidex is still locked, and only for its first unlock.
        if(!_featureSavedData.IsFeatureUnlocked(_kanjidex))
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

    /// <summary>
    /// The replay passes no words, only the full list of unlocked kanji.
    /// </summary>
    private void OnKanjidexUnlocked()
    {
        //kanjis comienzan a mostrarse a partir del momento en que el Kanjidex es desbloqueado
        StartAnimationProcess(new List<DictionaryEntry>(), new List<char>(_savedWord.KanjiUnlockedReactiveCollection));
    }

    private void OnWordCountChanged()
    {
        // Kanji buffered while the Kanjidex is locked are not shown, and they are still cleared
        // below.
        bool kanjidexUnlocked = _featureSavedData.IsFeatureUnlocked(_kanjidex);
        // The lists are copies, because the buffers are cleared right after this call and the
        // delayed feedback reads the lists later.
        StartAnimationProcess(
            new List<DictionaryEntry>(_newWordsBuffer), 
            kanjidexUnlocked ? new List<char>(_newKanjiBuffer) : new List<char>()
            );

        _newWordsBuffer.Clear();
        _newKanjiBuffer.Clear();
    }

    private void StartAnimationProcess(List<DictionaryEntry> entries, List<char> kanjis)
    {
        // After a 1-second delay, this checks at the end of every frame until the screen stack is
        // empty. It then starts the feedback once.
        Observable
            .Timer(TimeSpan.FromSeconds(AnimationStartDelaySeconds))
            .ContinueWith(_ => Observable.EveryEndOfFrame())
            .SelectMany(_ => _stack.IsEmpty() ? Observable.ReturnUnit() : Observable.Empty<Unit>())
            .Take(1)
            .Subscribe(_ => _feedback.StartFeedback(entries, kanjis))
            .AddTo(gameObject);
    }
}
