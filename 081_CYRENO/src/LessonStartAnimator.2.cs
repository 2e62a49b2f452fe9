/*
 * Plays an intro effect one frame after the parent lesson reaches Started, then tells the lesson
 * to begin. StartAnimation builds a DOTween sequence of fade flashes followed by an image fill
 * from empty to full, and FinishAnimation calls StartLesson when the sequence completes. OnDisable
 * detaches that callback and kills any running sequence, so a disabled animator never starts the
 * lesson, and it also hides the container.
 */
using System;
using DG.Tweening;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class LessonStartAnimator : MonoBehaviour
{
    private const float FadeCycleDurationSec = 0.4f;
    private const int FadeCyclesCount = 2;
    private const float FillAnimationDurationSec = 1.5f;
    [SerializeField] private CanvasGroup _canvasGroup;
    [SerializeField] private Image _image;
    [SerializeField] private GameObject _container;
    private LessonDataContainer _data;
    private Sequence _sequence;

    private void Awake()
    {
        _data = GetComponentInParent<LessonDataContainer>();
        _data.CurrentLessonState
             .Where(state => state == LessonState.Started)
             .DelayFrame(1)
             .Subscribe(_ => StartAnimation())
             .AddTo(gameObject);
    }

    private void StartAnimation()
    {
        _container.SetActive(true);
        _canvasGroup.alpha = 0f;
        _sequence = DOTween.Sequence();
        bool disableFlickeringEffect = AccessibilityOptions.Instance.DisableFlickeringEffects.Value;
        // With flickering effects disabled the loop runs zero times; otherwise it runs two
        // fade-in/fade-out cycles of 0.4 s each way, which is 1.6 s before the 1.5 s fill.
        for (int i = disableFlickeringEffect ? 0 : FadeCyclesCount; i > 0; i--)
        {
            _sequence.Append(_canvasGroup.DOFade(1f, FadeCycleDurationSec));
            _sequence.Append(_canvasGroup.DOFade(0f, FadeCycleDurationSec));
        }

        // These zero-duration steps reset the fill to empty and make the group visible, so every
        // run fills from 0, including one that follows an earlier run.
        _sequence.Append(_image.DOFillAmount(0f, 0f));
        _sequence.Append(_canvasGroup.DOFade(1f, 0f));
        _sequence.Append(_image.DOFillAmount(1f, FillAnimationDurationSec));
        _sequence.onComplete += FinishAnimation;
    }

    private void FinishAnimation()
    {
        // Detached so a completed sequence cannot call StartLesson twice.
        _sequence.onComplete -= FinishAnimation;
        _data.StartLesson();
    }

    private void OnDisable()
    {
        if (_sequence != null)
        {
            _sequence.onComplete -= FinishAnimation;
            _sequence.Kill();
        }

        _container.SetActive(false);
    }
}
