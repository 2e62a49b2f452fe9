/*
 * Plays the unlock feedback itself. For each word and then each kanji, it takes an element from
 * the pool and animates it between the start and end areas, then plays a capped series of sounds.
 * The pool handler and the parent audio source are looked up in Start, so StartFeedback relies on
 * Start having run.
 */
using System.Collections.Generic;
using System.Linq;
using Tools;
using UITools;
using UnityEngine;
using Random = UnityEngine.Random;

[RequireComponent(typeof(PrefabBasedPoolHandler))]
public class NewWordsUnlockedAnimationView : WidgetWithContent, IWordUnlockFeedback
{
    private const float AudioDelay = 0.15f;
    private const float AudioInitDelay = 1f;
    /// <summary>
    /// Upper bound on the sounds per feedback, however many items were unlocked.
    /// </summary>
    private const int AudioMaxSound = 4;

    [SerializeField]
    private GameSound _sound;
    [SerializeField]
    private RectTransform _startArea;
    [SerializeField]
    private RectTransform _endArea;
    [SerializeField]
    private GameObject _wordContainer;

    private PrefabBasedPoolHandler _poolHandler;
    private AudioSource _source;

    private void Start()
    {
        _poolHandler = GetComponent<PrefabBasedPoolHandler>();
        _source = GetComponentInParent<AudioSource>();
    }

    public void StartFeedback(List<DictionaryEntry> wordsUnlocked, List<char> kanjiList)
    {
        // Cancels a sound sequence still running from an earlier call, so overlapping calls do not
        // stack their sounds. Elements that have already been shown are not affected.
        StopAllCoroutines();
        Animation(wordsUnlocked, kanjiList);
        StartCoroutine(EmitSoundRoutine(wordsUnlocked.Count + kanjiList.Count));
    }

    private void Animation(List<DictionaryEntry> wordList, List<char> kanjiList)
    {
        foreach (var entry in wordList)
        {
            DisplayFeedbackElement(entry.Word, isKanji: false);
        }

        foreach (var kanji in kanjiList)
        {
            DisplayFeedbackElement(kanji.ToString(), isKanji: true);
        }
    }

    private void DisplayFeedbackElement(string word, bool isKanji)
    {
        _poolHandler.Get().GetComponent<NewWordsUnlockedAnimatedElementView>().Show(word, isKanji, _startArea, _endArea);
    }

    private System.Collections.IEnumerator EmitSoundRoutine(int n)
    {
        yield return new WaitForSeconds(AudioInitDelay);

        // With 6 items, 4 sounds play: at 1 s, 1.15 s, 1.3 s and 1.45 s after the call. With 0
        // items, none play.
        for (var i = 0; i < Mathf.Min(AudioMaxSound, n); i++)
        {
            EmitSound();
            yield return new WaitForSeconds(AudioDelay);
        }
    }

    private void EmitSound()
    {
        // Each sound gets a random pitch variation.
        _source.PlayGameSound(_sound, pitchRandomness:true);
    }
}
