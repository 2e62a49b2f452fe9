/*
 * A second IWordUnlockFeedback that ignores which words and kanji were unlocked. Instead it plays
 * a punch-scale on its own RectTransform after a configurable delay.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UITools;
using UniRx;
using UnityEngine;

public class WordsUnlockedTargetAnimationView : MonoBehaviour, IWordUnlockFeedback
{
    [SerializeField]
    private float _delaySec = 2f;
    [SerializeField]
    private float _duration = 2f;
    [SerializeField]
    private int _vibrato = 10;
    [SerializeField]
    private float _elasticity = 5f;
    [SerializeField]
    private float _maxScale = 1.5f;

    private RectTransform _rectTransform;

    private void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
    }

    public void StartFeedback(List<DictionaryEntry> wordList, List<char> kanjiList)
    {
        // Each call starts its own timer, so calls made within the delay each produce a separate
        // punch.
        Observable.Timer(TimeSpan.FromSeconds(_delaySec))
            .Subscribe(_ => {FeebackAnimation();})
            .AddTo(gameObject);
    }

    private void FeebackAnimation()
    {
        // DOTween's punch-scale pushes the scale by _maxScale on every axis, oscillates with the
        // given vibrato and elasticity for _duration, and then returns to the original scale. With
        // the defaults that is 1.5 per axis, 10 vibrations and 2 seconds.
        _rectTransform.DOPunchScale(_maxScale * Vector3.one, _duration, _vibrato, _elasticity);
    }
}
