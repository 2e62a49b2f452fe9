/*
 * Shakes this object's RectTransform, or its parent's, horizontally with DOTween, and skips the
 * shake when the accessibility option disables screen shake. The first call stores the local
 * position as the rest position. Every later call restores it before starting, and each shake
 * restores it when it ends, so repeated shakes do not drift the element.
 */
using DG.Tweening;
using Tools;
using UnityEngine;

namespace UITools.Animation
{
    public class ShakingAnimator : BasicAnimator
    {
        [SerializeField] float _durationSec = 1.2f;
        [SerializeField] bool _shakeParent;

        [SerializeField] float _strength = 90f;
        [SerializeField] int _vibrato = 15;
        [SerializeField] float _randomness = 90f;

        Vector3? _previousPosition;

        public override float DefaultDuration => _durationSec;

        public override Sequence Animate(TweenCallback actionAfterAnimation = null, float delay = 0, float overrideDuration = -1)
        {
            RectTransform target = GetTransform();

            // Restoring first means a shake started during another one measures from the rest
            // position, not from an offset mid-shake position.
            if (_previousPosition != null)
            {
                target.localPosition = _previousPosition.Value;
            }

            _previousPosition = target.localPosition;

            Sequence result = DOTween.Sequence().SetTarget(this);
            // Strength is on X only, so the shake is purely horizontal.
            var strengthToUse = Vector2.right * _strength;

            result.AppendInterval(delay);

            if (!AccessibilityOptions.Instance.ScreenShakeDisabled.Value)
            {
                // Completes any tweens still running on the target at once before the new shake is
                // added.
                target.DOKill(complete: true);
                result.Append(target.DOShakeAnchorPos(overrideDuration >= 0 ? overrideDuration : _durationSec, strengthToUse, _vibrato, _randomness));
                result.AppendCallback(() => target.localPosition = _previousPosition.Value);
            }

            if (actionAfterAnimation != null)
            {
                result.AppendCallback(actionAfterAnimation);
            }

            return result;
        }

        RectTransform GetTransform()
        {
            if (_shakeParent)
            {
                return transform.parent.GetComponent<RectTransform>();
            }

            return GetComponent<RectTransform>();
        }
    }
}
