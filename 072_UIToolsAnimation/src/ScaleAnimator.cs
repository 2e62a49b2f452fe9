/*
 * Scales a RectTransform between zero and full size as a show and hide pair built on DOTween
 * sequences, optionally playing a sound through the UIAnimationSoundPlayer singleton just before
 * the scale. Animate and ReverseAnimate both place the scale tween between callbacks that set and
 * clear IsAnimating, so other components can react while a scale runs. With auto trigger enabled,
 * OnEnable starts a coroutine that first collapses the scale to zero, then waits, then calls
 * Animate. OnDisable stops that coroutine, so a pending auto show is dropped.
 */
using DG.Tweening;
using Tools;
using UniRx;
using UnityEngine;

namespace UITools.Animation
{
    [RequireComponent(typeof(RectTransform))]
    public class ScaleAnimator : BasicReversedAnimator
    {
        /// <summary>
        /// Only one flag true scales that axis alone; both true or both false fall through to a
        /// uniform scale of all axes (see ScaleTween).
        /// </summary>
        [SerializeField] bool _x = true;
        [SerializeField] bool _y = true;

        [Header("Show")]
        [SerializeField] float _showDuration = .35f;
        [SerializeField] Ease _easeCurveShow = Ease.InQuint;
        [SerializeField] Optional<GameSound> _showSound;

        [Header("Hide")]
        [SerializeField] float _hideDuration = .2f;
        [SerializeField] Ease _easeCurveHide = Ease.OutQuint;
        [SerializeField] Optional<GameSound> _hideSound;

        [Header("Auto trigger on enable")]
        [SerializeField] bool _startOnEnable = default;
        [SerializeField] float _autoTriggerOnEnableDelaySec = default;

        /// <summary>
        /// Set true at the start of each Animate or ReverseAnimate sequence and false right after
        /// its scale tween, before any completion callback runs.
        /// </summary>
        readonly ReactiveProperty<bool> _isAnimating = new ReactiveProperty<bool>();

        RectTransform _rectTransform;

        public float HideDuration => _hideDuration;
        public float ShowDuration => _showDuration;

        public override float ReverseDuration => _hideDuration;
        public override float DefaultDuration => _showDuration;

        public IReadOnlyReactiveProperty<bool> IsAnimating => _isAnimating;

        RectTransform RectTransform
        {
            get
            {
                if (_rectTransform == null)
                {
                    _rectTransform = GetComponent<RectTransform>();
                }

                return _rectTransform;
            }
        }

        void OnEnable()
        {
            if (_startOnEnable)
            {
                StartCoroutine(AnimateAfterDelay());
            }
        }

        void OnDisable()
        {
            StopAllCoroutines();
        }

        System.Collections.IEnumerator AnimateAfterDelay()
        {
            // Collapses the element to zero at once, so it stays hidden during the wait instead of
            // showing at its previous scale.
            ScaleTween(0f, 0f);
            if (_autoTriggerOnEnableDelaySec > 0f)
            {
                yield return new WaitForSeconds(_autoTriggerOnEnableDelaySec);
            }
            else
            {
                // With no delay configured, still waits one frame before animating.
                yield return null;
            }

            Animate(null);
        }

        public override Sequence ReverseAnimate(TweenCallback actionAfterAnimation = null, float delay = 0, float overrideDuration = -1f)
        {
            Sequence result = DOTween.Sequence().SetTarget(this);
            result.AppendCallback(StartAnimationTrigger);
            result.SetAutoKill();
            result.AppendInterval(delay);
            if (_hideSound.Enabled)
            {
                result.AppendCallback(() => UIAnimationSoundPlayer.Instance.PlaySound(_hideSound.Value));
            }
            // A non-negative overrideDuration replaces _hideDuration: 0 hides instantly, while the
            // default -1 keeps the serialized duration.
            result.Append(ScaleTween(0f, overrideDuration >= 0f ? overrideDuration : _hideDuration).SetEase(_easeCurveHide));
            result.AppendCallback(EndAnimationTrigger);
            if (actionAfterAnimation != null)
            {
                result.AppendCallback(actionAfterAnimation);
            }

            return result;
        }

        public override Sequence Animate(TweenCallback actionAfterAnimation = null, float delay = 0, float overrideDuration = -1f)
        {
            Sequence result = DOTween.Sequence().SetTarget(this);
            result.AppendCallback(StartAnimationTrigger);
            result.SetAutoKill();
            // Snaps to zero first, so a show always grows from nothing even when the element was
            // already visible; this zero-length tween runs before the delay interval.
            result.Append(ScaleTween(0f, 0f));
            result.AppendInterval(delay);
            if (_showSound.Enabled)
            {
                result.AppendCallback(() => UIAnimationSoundPlayer.Instance.PlaySound(_showSound.Value));
            }
            result.Append(ScaleTween(1f, overrideDuration >= 0f ? overrideDuration : _showDuration).SetEase(_easeCurveShow));
            result.AppendCallback(EndAnimationTrigger);
            if (actionAfterAnimation != null)
            {
                result.AppendCallback(actionAfterAnimation);
            }

            return result;
        }

        void StartAnimationTrigger() => _isAnimating.Value = true;
        void EndAnimationTrigger() => _isAnimating.Value = false;

        /// <summary>
        /// Example: _x true and _y false scales only X; _x and _y both false uses DOScale, the same
        /// as both true.
        /// </summary>
        Tweener ScaleTween(float endValue, float duration)
        {
            if (_x && !_y)
            {
                return RectTransform.DOScaleX(endValue, duration);
            }
            else if (_y && !_x)
            {
                return RectTransform.DOScaleY(endValue, duration);
            }
            else
            {
                return RectTransform.DOScale(endValue, duration);
            }
        }
    }
}
