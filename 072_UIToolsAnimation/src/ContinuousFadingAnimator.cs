/*
 * Makes a graphic pulse between transparent and its authored alpha with an endless yoyo fade. The
 * authored alpha is captured in Awake as the peak. Disabling pauses the tween, enabling again
 * restarts the paused tween, and destroying the component kills it.
 */
using DG.Tweening;
using Tools;
using UnityEngine;
using UnityEngine.UI;

namespace UITools.Animation
{
    [RequireComponent(typeof(MaskableGraphic))]
    public class ContinuousFadingAnimator : MonoBehaviour
    {
        [SerializeField] private float _cycleDurationSec = 1f;
        [SerializeField] private Ease _ease = Ease.InOutSine;
        [SerializeField] private float _delaySec = 0f;

        private float _fadeTargetValue;
        private MaskableGraphic _graphic;
        private Tween _tween;

        private void Awake()
        {
            _graphic = GetComponent<MaskableGraphic>();
            // Read before any fade sets alpha to 0, so this has to stay in Awake.
            _fadeTargetValue = _graphic.color.a;
        }

        private void Start()
        {
            FadeAnimation(_delaySec);
        }

        private void OnEnable()
        {
            if (_tween != null)
            {
                _tween.Restart();
                return;
            }
            FadeAnimation(_delaySec);
        }

        private void FadeAnimation(float delay)
        {
            _graphic.color = _graphic.color.CopyWithDifferentAlpha(0);
            // Any earlier tween is paused, not killed, before the field is replaced.
            _tween?.Pause();
            _tween =
                _graphic.DOFade(_fadeTargetValue, _cycleDurationSec)
                        .SetEase(_ease)
                        .SetLoops(-1, LoopType.Yoyo)
                        .SetDelay(delay);
        }

        private void OnDisable()
        {
            _tween?.Pause();
        }

        private void OnDestroy()
        {
            _tween?.Kill(false);
        }
    }
}
