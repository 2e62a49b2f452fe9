/*
 * Punch-scales the target of the flying unlock elements, as an IWordUnlockFeedback. The word and
 * kanji lists are ignored.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class WordsUnlockedTargetAnimationView : MonoBehaviour, IWordUnlockFeedback
{
    [SerializeField] private float _delaySec = 2f;
    [SerializeField] private float _duration = 2f;
    [SerializeField] private int _vibrato = 10;
    [SerializeField] private float _elasticity = 5f;
    [SerializeField] private float _maxScale = 1.5f;

    private RectTransform _rectTransform;

    private void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
    }

    /// <summary>
    /// Every call starts its own timer. Several calls close together therefore start overlapping
    /// punch animations after the delay.
    /// </summary>
    public void StartFeedback(List<DictionaryEntry> wordList, List<char> kanjiList)
    {
        Observable.Timer(TimeSpan.FromSeconds(_delaySec))
            .Subscribe(_ =>
            {
                FeebackAnimation();
            })
            .AddTo(gameObject);
    }

    private void FeebackAnimation()
    {
        // The punch adds up to _maxScale on each axis to the current scale, then settles back.
        _rectTransform.DOPunchScale(_maxScale * Vector3.one, _duration, _vibrato, _elasticity);
    }
}
