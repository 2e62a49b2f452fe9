/*
 * Slides a RectTransform in and out by moving its anchors rather than its position. The anchors
 * read on first access count as the shown state. The hidden state shifts both anchorMin and
 * anchorMax by one anchor-box width and/or height, so the element sits just beside its shown area.
 * Animate snaps to the hidden anchors and tweens to the shown ones. ReverseAnimate tweens from the
 * current anchors back to the hidden ones, and both can start with a delay and a sound.
 */
using DG.Tweening;
using Tools;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace UITools.Animation
{
    public class TranslationAnimator : BasicReversedAnimator
    {
        [SerializeField] bool _startOnEnable = default;
        [SerializeField] float _delaySec;

        [Header("Horizontal")]
        [SerializeField] bool _x = true;
        /// <summary>
        /// Left to right places the hidden state on the left, so a show moves rightwards;
        /// _isUpToBottom places it above, because anchor y grows upwards.
        /// </summary>
        [SerializeField] bool _isLeftToRight = true;

        [Header("Vertical")]
        [SerializeField] bool _y;
        [SerializeField] bool _isUpToBottom;

        [Header("Show")]
        [SerializeField] float _showDuration = .3f;
        [SerializeField] Ease _easeCurveShow = Ease.InCubic;
        [SerializeField] Optional<GameSound> _showSound;

        [Header("Hide")]
        [SerializeField] float _hideDuration = .2f;
        [SerializeField] Ease _easeCurveHide = Ease.OutCubic;
        [SerializeField] Optional<GameSound> _hideSound;

        RectTransform _rectTransform;
        Vector2 _defaultAnchorMin;
        Vector2 _defaultAnchorMax;


        public override float ReverseDuration => _hideDuration;
        public override float DefaultDuration => _showDuration;

        /// <summary>
        /// The default anchors are read only on the first call, so they reflect the anchors at that
        /// moment, and later edits to them are not picked up.
        /// </summary>
        RectTransform GetLazyRectTransform()
        {
            if (_rectTransform == null)
            {
                _rectTransform = GetComponent<RectTransform>();
                _defaultAnchorMin = _rectTransform.anchorMin;
                _defaultAnchorMax = _rectTransform.anchorMax;
            }

            return _rectTransform;
        }

        void OnEnable()
        {
            if (_startOnEnable)
            {
                Animate();
            }
        }

        public override Sequence Animate(TweenCallback actionAfterAnimation = null, float delay = 0, float overrideDuration = -1f)
        {
            RectTransform transform = GetLazyRectTransform();

            transform.anchorMin = GetStartAnchorMin();
            transform.anchorMax = GetStartAnchorMax();

            Sequence result = DOTween.Sequence().SetTarget(this);
            // An explicit delay above zero wins; otherwise _delaySec is used. Example: delay 0
            // with _delaySec 0.5 waits 0.5 s, and delay 1 waits 1 s.
            if (delay > 0 || _delaySec > 0)
            {
                result.AppendInterval(delay > 0 ? delay : _delaySec);
            }
            if (_showSound.Enabled)
            {
                result.AppendCallback(() => UIAnimationSoundPlayer.Instance.PlaySound(_showSound.Value));
            }
            // The min and max tweens are joined so both anchors move together and the box keeps
            // its size throughout.
            result.Append(transform.DOAnchorMin(GetEndAnchorMin(), _showDuration).SetEase(_easeCurveShow));
            result.Join(transform.DOAnchorMax(GetEndAnchorMax(), _showDuration).SetEase(_easeCurveShow));
            if (actionAfterAnimation != null)
            {
                result.AppendCallback(actionAfterAnimation);
            }

            return result;
        }
        
        public override Sequence ReverseAnimate(TweenCallback actionAfterAnimation = null, float delay = 0f, float overrideDuration = -1f)
        {
            RectTransform transform = GetLazyRectTransform();

            Sequence result = DOTween.Sequence().SetTarget(this);
            if (delay > 0 || _delaySec > 0)
            {
                result.AppendInterval(delay > 0 ? delay : _delaySec);
            }
            if (_hideSound.Enabled)
            {
                result.AppendCallback(() => UIAnimationSoundPlayer.Instance.PlaySound(_hideSound.Value));
            }
            result.Append(transform.DOAnchorMin(GetStartAnchorMin(), _hideDuration).SetEase(_easeCurveHide));
            result.Join(transform.DOAnchorMax(GetStartAnchorMax(), _hideDuration).SetEase(_easeCurveHide));
            if (actionAfterAnimation != null)
            {
                result.AppendCallback(actionAfterAnimation);
            }

            return result;
        }

        /// <summary>
        /// Example: default min (0,0) and max (1,1) give d = (1,1). With _x and left to right, the
        /// hidden min is (-1,0), one full width to the left. With _y and _isUpToBottom, y becomes
        /// 1, one height up.
        /// </summary>
        Vector2 GetStartAnchorMin()
        {
            var x = _defaultAnchorMin.x;
            var y = _defaultAnchorMin.y;
            var d = _defaultAnchorMax - _defaultAnchorMin;

            if (_x)
            {
                x += (_isLeftToRight ? -1f : 1f) * d.x;
            }

            if (_y)
            {
                y += (_isUpToBottom ? 1f : -1f) * d.y;
            }

            return new Vector2(x, y);
        }

        /// <summary>
        /// Applies the same shift as GetStartAnchorMin to the max anchor; using the same d keeps
        /// width and height unchanged.
        /// </summary>
        Vector2 GetStartAnchorMax()
        {
            var x = _defaultAnchorMax.x;
            var y = _defaultAnchorMax.y;
            var d = _defaultAnchorMax - _defaultAnchorMin;

            if (_x)
            {
                x += (_isLeftToRight ? -1f : 1f) * d.x;
            }

            if (_y)
            {
                y += (_isUpToBottom ? 1f : -1f) * d.y;
            }

            return new Vector2(x, y);
        }

        Vector2 GetEndAnchorMin() => _defaultAnchorMin;
        Vector2 GetEndAnchorMax() => _defaultAnchorMax;
    }
}
