/*
 * Turns pointer presses and drags over a touch area into a four-way direction written to a shared
 * Vector2 variable, plus a flag telling whether the area is being touched. A press is handled as a
 * drag, so a tap sets the direction at once. Each drag point is mapped into container-relative
 * coordinates centred on the rect, then reduced to one dominant axis with a dead zone, giving
 * (±1,0), (0,±1) or zero. Release, disabling and destruction reset the direction to zero and the
 * flag to false; the last two pass forceNotify through to the variable.
 */
using System;
using Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UniRx;

namespace MobileController
{
    public class CrossVirtualController : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler, IVirtualController
    {
        [SerializeField] private RectTransform _touchContainer;
        [SerializeField] private Vector2ReactiveVariable _direction;
        /// <summary>
        /// Dead-zone half-width in container-size fractions: an axis whose centred value is at most
        /// this stays 0.
        /// </summary>
        [SerializeField] private float _dragOffsetPrc = 0.1f;

        private readonly ReactiveProperty<bool> _isInInteraction = new ReactiveProperty<bool>();

        public IReadOnlyReactiveProperty<bool> IsActive => _isInInteraction;

        private void Awake()
        {
            ReturnToDefaultPosition();
        }

        private void OnDestroy()
        {
            ReturnToDefaultPosition(true);
        }

        private void OnDisable()
        {
            ReturnToDefaultPosition(true);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(_touchContainer,
                eventData.position,
                eventData.pressEventCamera,
                out var localPoint))
            {
                var axisDirection = ConvertTouchPositionToAxisDirection(localPoint);

                axisDirection = RestrainToAllowedDirections(axisDirection);

                if (axisDirection.magnitude >= 1)
                {
                    axisDirection.Normalize();
                }

                SetDirectionValue(new Vector2(axisDirection.x, axisDirection.y));

                _isInInteraction.Value = true;
            }
        }

        private Vector2 ConvertTouchPositionToAxisDirection(Vector2 touchPosition)
        {
            // Example with pivot (0,0) and width 200: local x 150 becomes 0.75, then 0.75 + (0 −
            // 0.5) = 0.25, a quarter-width right of centre.
            touchPosition.x /= _touchContainer.sizeDelta.x;
            touchPosition.y /= _touchContainer.sizeDelta.y;

            touchPosition.x += _touchContainer.pivot.x - 0.5f;
            touchPosition.y += _touchContainer.pivot.y - 0.5f;

            return touchPosition;
        }

        private Vector2 RestrainToAllowedDirections(Vector2 direction)
        {
            var x = direction.x;
            var y = direction.y;

            // Both calls read the saved originals, so y is judged against the unclamped x; on a
            // tie above the dead zone both axes become 0.
            direction.x = RestrainAxisValueToFourDirection(x, y);
            direction.y = RestrainAxisValueToFourDirection(y, x);

            return direction;
        }

        private float RestrainAxisValueToFourDirection(float value, float other)
        {
            var valueAbs = Mathf.Abs(value);

            if (valueAbs <= _dragOffsetPrc)
            {
                return 0;
            }

            if (valueAbs > Mathf.Abs(other))
            {
                return 1 * Mathf.Sign(value);
            }

            return 0;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            OnDrag(eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            ReturnToDefaultPosition();
        }

        private void ReturnToDefaultPosition(bool forceNotify = false)
        {
            SetDirectionValue(Vector2.zero, forceNotify);

            _isInInteraction.Value = false;
        }

        private void SetDirectionValue(Vector2 value, bool forceNotify = false)
        {
            _direction.SetValue(value, forceNotify);
        }
    }
}
