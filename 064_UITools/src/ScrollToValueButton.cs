/*
 * Button that tweens a ScrollRect's vertical or horizontal normalized position to a fixed _value
 * over _durationInSec. It listens to the scroll so that it disables itself once the position
 * reaches the target. It deactivates its own GameObject when the matching scrollbar is inactive or
 * shows all the content.
 */
namespace UITools
{
    using DG.Tweening;
    using Tools;
    using UnityEngine;
    using UnityEngine.UI;

    internal sealed class ScrollToValueButton : BasicButton
    {
        [SerializeField]
        private bool _isVertical = true;

        [SerializeField]
        private float _value;

        [SerializeField]
        private ScrollRect _scroll;

        [SerializeField]
        private float _durationInSec = 0.2f;
        
        protected override void Start()
        {
            base.Start();
            
            // The listener belongs to the ScrollRect, not to this object, so it keeps firing while
            // this button is inactive and can bring it back.
            _scroll.onValueChanged.AddListener(OnScrollValueChanged);
            // Applies the state once at start, before any scroll movement.
            UpdateInteractableState();
        }

        protected override void ClickAction()
        {
            if (_isVertical)
            {
                // In Unity, a vertical normalized position of 1 is the top and 0 is the bottom;
                // the tween starts from the current position.
                DOTween.To(() => _scroll.verticalNormalizedPosition,
                    x => _scroll.verticalNormalizedPosition = x,
                    _value, _durationInSec);
            }
            else
            {
                DOTween.To(() => _scroll.horizontalNormalizedPosition,
                    x => _scroll.horizontalNormalizedPosition = x,
                    _value, _durationInSec);
            }
        }

        private void OnScrollValueChanged(Vector2 normalizedPosition)
        {
            UpdateInteractableState();
        }

        private void UpdateInteractableState()
        {
            var value = _isVertical ? _scroll.verticalNormalizedPosition : _scroll.horizontalNormalizedPosition;
            // An approximate comparison, since a tween or elastic movement may stop slightly off
            // the exact float.
            var isValueReached = value.IsAlmostEqualTo(_value);
            Enable(!isValueReached);
            // A reactivated button is refreshed again on the next scroll change.
            Show(ShouldShow());
        }

        private void OnDestroy()
        {
            // The ScrollRect can outlive this button, so the listener is removed here.
            _scroll.onValueChanged.RemoveListener(OnScrollValueChanged);
        }

        private bool ShouldShow()
        {
            var scrollbar = _isVertical ? _scroll.verticalScrollbar : _scroll.horizontalScrollbar;
                
            // With no scrollbar to judge by, the button stays visible.
            if (scrollbar == null)
            {
                return true;
            }

            // A scrollbar size of 1 or more means the viewport already shows all the content, so
            // there is nothing to scroll.
            return scrollbar.gameObject.activeInHierarchy && scrollbar.size < 1f;
        }

        private void Show(bool show)
        {
            gameObject.SetActive(show);
        }
    }
}
