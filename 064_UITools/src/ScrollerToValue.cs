/*
 * Trigger target that tweens a referenced ScrollRect to a fixed normalized position on one axis
 * over _durationInSec when fired; the source argument is ignored.
 */
namespace UITools
{
    using DG.Tweening;
    using Tools;
    using UnityEngine;
    using UnityEngine.UI;

    internal sealed class ScrollerToValue : MonoBehaviour, ITriggerable
    {
        [SerializeField]
        private ScrollRect _scroll;

        [SerializeField]
        private float _value;

        [SerializeField]
        private bool _isHorizontal;

        [SerializeField]
        private float _durationInSec = 0.2f;

        public bool HasNoEffect()
        {
            // Always false, so callers treat this trigger as one that has an effect.
            return false;
        }

        public void Trigger(GameObject source)
        {
            // Horizontal mode tweens horizontalNormalizedPosition; otherwise the vertical position
            // is used.
            if (_isHorizontal)
            {
                DOTween.To(() => _scroll.horizontalNormalizedPosition,
                    x => _scroll.horizontalNormalizedPosition = x,
                    _value, _durationInSec);
                return;
            }
            
            DOTween.To(() => _scroll.verticalNormalizedPosition,
                x => _scroll.verticalNormalizedPosition = x,
                _value, _durationInSec);
        }
    }
}
