/*
 * Plays the unlock feedback: each word and kanji gets a pooled flying element that moves from the
 * start area to the end area, and a short series of sounds plays. Words are spawned before kanji.
 */
using System.Collections;
using System.Collections.Generic;
using Tools;
using UITools;
using UnityEngine;

[RequireComponent(typeof(PrefabBasedPoolHandler))]
public class NewWordsUnlockedAnimationView : WidgetWithContent, IWordUnlockFeedback
{
    private const float AudioDelay = 0.15f;
    private const float AudioInitDelay = 1f;
    private const int AudioMaxSound = 4;

    [SerializeField] private GameSound _sound = default;
    [SerializeField] private RectTransform _startArea = default;
    [SerializeField] private RectTransform _endArea = default;
    [SerializeField] private GameObject _wordContainer = default;

    private PrefabBasedPoolHandler _poolHandler;
    private AudioSource _source;

    private void Start()
    {
        _poolHandler = GetComponent<PrefabBasedPoolHandler>();
        _source = GetComponentInParent<AudioSource>();
    }

    public void StartFeedback(List<DictionaryEntry> wordsUnlocked, List<char> kanjiList)
    {
        // Only the pending sound coroutine from an earlier batch is stopped. Elements already
        // flying are driven by tweens and keep moving.
        StopAllCoroutines();
        Animation(wordsUnlocked, kanjiList);
        // One sound is counted per word and per kanji.
        StartCoroutine(EmitSoundRoutine(wordsUnlocked.Count + kanjiList.Count));
    }

    private void Animation(List<DictionaryEntry> wordList, List<char> kanjiList)
    {
        foreach (var entry in wordList)
        {
            DisplayFeedbackElement(entry.Word, isKanji: false);
        }

        foreach(var kanji in kanjiList)
        {
            DisplayFeedbackElement(kanji.ToString(), isKanji: true);
        }
    }

    private void DisplayFeedbackElement(string word, bool isKanji)
    {
        // The element comes from the pool and must carry the animated element view. It deactivates
        // itself when its flight ends.
        var element = _poolHandler.Get();
        element.GetComponent<NewWordsUnlockedAnimatedElementView>().Show(word, isKanji, _startArea, _endArea);
    }

    IEnumerator EmitSoundRoutine(int n)
    {
        yield return new WaitForSeconds(AudioInitDelay);
        // The number of sounds is capped at four. For example, ten items play sounds at 1.0, 1.15,
        // 1.30 and 1.45 seconds, and zero items play none.
        for (int i = 0; i < Mathf.Min(AudioMaxSound, n); i++)
        {
            EmitSound();
            yield return new WaitForSeconds(AudioDelay);
        }
    }

    private void EmitSound()
    {
        _source.PlayGameSound(_sound, true);
    }
}
