/*
 * Turns presses and drags over a UI rect into a four-way direction written to a shared
 * Vector2ReactiveVariable. A touch point is mapped into the container's local space, scaled by its
 * size and shifted so the container's centre is the origin. It is then snapped so only the
 * dominant axis survives as ±1, and offsets inside the dead zone become zero. A press runs through
 * the same path as a drag, while release, disable and destroy write zero and clear IsActive.
 */
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MobileController
{
    public class CrossVirtualController : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler, IVirtualController
    {
        /// <summary>
        /// Dead zone as a fraction of the container size: an axis offset at or below it snaps to
        /// zero.
        /// </summary>
        [SerializeField]
        private float _dragOffsetPrc = 0.1f;
        [SerializeField]
        private RectTransform _touchContainer;
        [SerializeField]
        private Vector2ReactiveVariable _direction;

        /// <summary>
        /// Set true by each successful drag or press and false on every reset.
        /// </summary>
        private readonly ReactiveProperty<bool> _isInInteraction = new ReactiveProperty<bool>();

        public IReadOnlyReactiveProperty<bool> IsActive { get { return _isInInteraction; } }

        private void Awake()
        {
            ReturnToDefaultPosition();
        }

        private void OnDestroy()
        {
            // Unlike Awake and pointer up, these resets pass forceNotify as true.
            ReturnToDefaultPosition(forceNotify: true);
        }

        private void OnDisable()
        {
            ReturnToDefaultPosition(forceNotify: true);
        }

        public void OnDrag(PointerEventData eventData)
        {
            // If the screen point cannot be mapped onto the container's plane, the event is
            // ignored and the previous direction stays.
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(_touchContainer, eventData.position,
                                                                        eventData.pressEventCamera, out var localPos))
            {
                Vector2 newDirection = ConvertTouchPositionToAxisDirection(localPos);
                newDirection = RestrainToAllowedDirections(newDirection);

                // After restraint the vector is either zero or a single ±1 axis, because both axes
                // cannot each exceed the other. Normalize therefore only ever sees unit vectors.
                if (newDirection.magnitude >= 1.0f)
                    newDirection.Normalize();

                SetDirectionValue(new Vector2(newDirection.x, newDirection.y));
                _isInInteraction.Value = true;
            }
        }

        private Vector2 ConvertTouchPositionToAxisDirection(Vector2 touchPosition)
        {
            // Dividing by size and adding pivot minus 0.5 maps the centre to 0 and the edges to
            // ±0.5 for any pivot. For example, with pivot 0 and width 200, local x 150 gives 0.75
            // − 0.5 = 0.25.
            touchPosition.x /= _touchContainer.sizeDelta.x;
            touchPosition.y /= _touchContainer.sizeDelta.y;
            touchPosition.x += _touchContainer.pivot.x - 0.5f;
            touchPosition.y += _touchContainer.pivot.y - 0.5f;
            return touchPosition;
        }

        private Vector2 RestrainToAllowedDirections(Vector2 direction)
        {
            float oldX = direction.x;
            float oldY = direction.y;

            // Both calls read the saved originals, so the y result does not depend on the
            // already-changed x.
            direction.x = RestrainAxisValueToFourDirection(oldX, oldY);
            direction.y = RestrainAxisValueToFourDirection(oldY, oldX);

            return direction;
        }

        private float RestrainAxisValueToFourDirection(float value, float other)
        {
            float absValue = Mathf.Abs(value);

            if (absValue <= _dragOffsetPrc)
                return 0.0f;

            // For example, (0.3, 0.2) with a 0.1 dead zone gives (1, 0). An exact tie such as
            // (0.3, 0.3) gives zero on both axes.
            if (absValue > Mathf.Abs(other))
                return 1.0f * Mathf.Sign(value);

            return 0.0f;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Treating the press as a drag lets a tap set a direction at once.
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
