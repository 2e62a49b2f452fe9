/*
 * Plays an intro animation one frame after the parent lesson enters the Started state, then calls
 * StartLesson when it completes. The animation flashes the canvas group in and out, then fills the
 * image from empty to full. Disabling the component kills the sequence, so StartLesson is not
 * called for that run.
 */
using DG.Tweening;
using Tools;
using Tools.Animation;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class LessonStartAnimator : MonoBehaviour
{
    [SerializeField] private CanvasGroup _canvasGroup;
    [SerializeField] private Image _image;
    [SerializeField] private GameObject _container;

    private LessonDataContainer _data;
    private Sequence _sequence;

    private const float FadeCycleDurationSec = 0.4f;
    private const int FadeCyclesCount = 2;
    private const float FillAnimationDurationSec = 1.5f;

    private void Awake()
    {
        _data = GetComponentInParent<LessonDataContainer>();

        _data.CurrentLessonState
            .Where(state => state == LessonState.Started)
            .DelayFrame(1)
            .Subscribe(_ => { StartAnimation(); })
            .AddTo(gameObject);
    }

    private void StartAnimation()
    {
        _container.SetActive(true);
        _canvasGroup.alpha = 0f;

        _sequence = DOTween.Sequence();

        // When flickering effects are disabled, the fade cycles are skipped. Otherwise, 2 cycles
        // of 0.4 s in and 0.4 s out give 1.6 s before the 1.5 s fill, 3.1 s in all.
        var cycleCount = AccessibilityOptions.Instance.DisableFlickeringEffects.Value
            ? 0
            : FadeCyclesCount;

        for (var i = 0; i < cycleCount; i++)
        {
            _sequence.Append(_canvasGroup.DOFade(1, FadeCycleDurationSec));
            _sequence.Append(_canvasGroup.DOFade(0, FadeCycleDurationSec));
        }

        // Zero-duration steps reset the fill to empty and show the group instantly before the fill
        // runs.
        _sequence.Append(_image.DOFillAmount(0f, 0f));
        _sequence.Append(_canvasGroup.DOFade(1f, 0));
        _sequence.Append(_image.DOFillAmount(1f, FillAnimationDurationSec));
        
        _sequence.onComplete += FinishAnimation;
    }

    private void FinishAnimation()
    {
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
