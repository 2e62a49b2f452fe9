/*
 * Starts the sibling ContinuousScaleAnimator when the parent lesson's exercise sequence is set to
 * a non-null, empty sequence. It listens only while enabled.
 */
using System;
using UniRx;
using UnityEngine;
using UITools.Animation;

[RequireComponent(typeof(ContinuousScaleAnimator))]
public class LessonExitButtonScaleAnimator : MonoBehaviour
{
    private readonly SerialDisposable _disposable = new SerialDisposable();
    
    private LessonDataContainer _data;
    private ContinuousScaleAnimator _animator;

    private void Awake()
    {
        _disposable.AddTo(gameObject);

        _data = GetComponentInParent<LessonDataContainer>();
        _animator = GetComponent<ContinuousScaleAnimator>();
    }

    private void OnEnable()
    {
        _disposable.Disposable = _data.ExerciceSequenceProperty
            .Where(s => s != null && s.Count == 0)
            .Subscribe(_ =>
            {
                _animator.StartAnimation();
            });
    }

    private void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }
}
