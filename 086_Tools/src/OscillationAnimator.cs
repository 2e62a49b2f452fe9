/*
 * Moves a transform back and forth along its local X or Y axis with a looping DOTween yoyo tween.
 * The tween is built on first enable from the current local position, paused on disable, restarted
 * on later enables and killed on destroy.
 */
using UnityEngine;
using DG.Tweening;

namespace Tools
{
    public class OscillationAnimator : MonoBehaviour
    {
        [SerializeField] float _oscillationPeriod = 1.3f;
        [SerializeField] float _oscillationAmplitude = 0.1f;
        [SerializeField, Tooltip("True: vertical, false: horizontal")]
        bool _isVertical = true;
        [SerializeField] Ease _ease;
        [SerializeField, Tooltip("If not set, use the current transform")]
        Optional<Transform> _target;

        Tween _tween;

        void OnEnable()
        {
            // Building the tween only once keeps the start point fixed; Restart rewinds to it
            // rather than to where the object was paused.
            if (_tween == null)
            {
                OscillationAnimation();
            }
            else
            {
                _tween.Restart();
            }
        }

        void OnDisable()
        {
            if (_tween != null)
            {
                _tween.Pause();
            }
        }

        void OnDestroy()
        {
            _tween?.Kill();
        }

        void OscillationAnimation()
        {
            var target = _target.Enabled ? _target.Value : transform;
            if (_isVertical)
            {
                // The amplitude is an offset from the current local position, and each
                // period is one leg of the yoyo.
                _tween = target.DOLocalMoveY(target.localPosition.y + _oscillationAmplitude, _oscillationPeriod);
            }
            else
            {
                _tween = target.DOLocalMoveX(target.localPosition.x + _oscillationAmplitude, _oscillationPeriod);
            }
            // -1 loops repeats without end; with Yoyo, the default 1.3 s period gives 2.6 s per
            // full out-and-back.
            _tween
                .SetLoops(-1, LoopType.Yoyo)
                .SetEase(_ease);
        }
    }
}
