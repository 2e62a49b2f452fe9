/*
 * Replays every serialized BasicAnimator, passing null, each time the parent TestDataContainer
 * switches to a non-null question; the subscription lasts as long as this GameObject.
 */
using System;
using System.Linq;
using DG.Tweening;
using Tools;
using UIFlow;
using UITools.Animation;
using UniRx;
using UnityEngine;

public class TestAnimatorOnQuestionChanged : MonoBehaviour
{
    [SerializeField] private BasicAnimator[] _animators;

    private void Start()
    {
        GetComponentInParent<TestDataContainer>().CurrentQuestion.
            Where(q => q != null).
            Subscribe(_ => OnQuestionChanged()).
            AddTo(gameObject);
    }

    private void OnQuestionChanged()
    {
        _animators.ForEach(a =>
        {
            a.Animate(null);
        });
    }
}
