/*
 * Plays the battle intro transition each time the object is enabled, using a DOTween sequence. The
 * canvas group flickers in and out, then the fade image is snapped to zero width and full alpha
 * and stretched back to full width over one second. When the sequence ends, the VS screen
 * container is switched on. Disabling kills the sequence and hides the container.
 */
using DG.Tweening;
using Tools;
using UnityEngine;
using UnityEngine.UI;

public class BattleStartAnimator : MonoBehaviour
{
    private const float FadeCycleDurationSec = 0.4f;
    private const int FadeCyclesCount = 2;

    private const float ScaleTransitionDurationSec = 1;


    [SerializeField]
    private Canvas _canvas;
    [SerializeField]
    private CanvasGroup _canvasGroup;
    [SerializeField]
    private RectTransform _fadeImageTransform;
    [SerializeField]
    private GameObject _vsScreenContainer;

    private Sequence _sequence;

    private void OnEnable()
    {
        TransitionAnimation();
    }

    private void TransitionAnimation()
    {
        _canvasGroup.alpha = 0;

        _sequence = DOTween.Sequence();
        // With flickering enabled this adds 2 cycles of 0.4s in and 0.4s out, so the scale step
        // starts at 1.6s and the sequence ends at 2.6s.
        int cycleCount = AccessibilityOptions.Instance.DisableFlickeringEffects.Value ? 0 : FadeCyclesCount;
        for (int i = 0; i < cycleCount; i++)
        {
            _sequence.Append(_canvasGroup.DOFade(1f, FadeCycleDurationSec));
            _sequence.Append(_canvasGroup.DOFade(0f, FadeCycleDurationSec));
        }
       
        _sequence.Append(_fadeImageTransform.DOScaleX(0, 0));
        _sequence.Append(_canvasGroup.DOFade(1, 0));
        _sequence.Append(_fadeImageTransform.DOScaleX(1f, ScaleTransitionDurationSec));

        _sequence.onComplete += FinishAnimation;

    }

    private void OnDisable()
    {
        // Kill is called without completing, so onComplete does not run and the VS screen is not
        // shown for an interrupted transition.
        _sequence?.Kill();
        _vsScreenContainer.SetActive(false);
    }

    private void FinishAnimation()
    {
        if (_sequence != null)
        {
            _sequence.onComplete -= FinishAnimation;
        }
        _vsScreenContainer.SetActive(true);
    }
}
