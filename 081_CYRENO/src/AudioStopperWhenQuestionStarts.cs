/*
 * Stops the sibling AudioSource each time the parent TestDataContainer moves to a non-null
 * question; Awake caches the source before the Start subscription can use it, and AddTo ends the
 * subscription with this GameObject.
 */
using System;
using DG.Tweening;
using DG.Tweening.Core;
using UIFlow;
using UITools;
using UniRx;
using UnityEngine;
using UnityEngine.Serialization;

[RequireComponent(typeof(AudioSource))]
public class AudioStopperWhenQuestionStarts : MonoBehaviour
{
    private AudioSource _source;

    private void Awake()
    {
        _source = GetComponent<AudioSource>();
    }

    private void Start()
    {
        GetComponentInParent<TestDataContainer>().CurrentQuestion.Where(q => q != null).Subscribe(_ => _source.Stop()).
            AddTo(gameObject);
    }
}
