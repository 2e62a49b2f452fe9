/*
 * Acts as a floating joystick: on press the knob moves to the touch point and the press position
 * is stored, and each later drag reports the direction from that start point, reduced to its
 * dominant axis, to a shared Vector2 variable. Release or disabling puts the knob back at the
 * position cached in Start, sets the direction to zero and sets the active flag to false. Unlike
 * the cross controller there is no dead zone, so any nonzero delta picks an axis.
 */
using Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UniRx;

namespace MobileController
{
    public class JoystickVirtualController : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler, IVirtualController
    {
        [SerializeField] private RectTransform _joystick;
        [SerializeField] private Vector2ReactiveVariable _direction;

        private readonly ReactiveProperty<bool> _isInInteraction = new ReactiveProperty<bool>();

        private Vector2 _defaultPosition;
        private RectTransform _rectTransform;
        /// <summary>
        /// Screen-space position of the current press; drag deltas are measured from it.
        /// </summary>
        private Vector2 _touchInitPosition;

        public IReadOnlyReactiveProperty<bool> IsActive => _isInInteraction;

        void Start()
        {
            _rectTransform = GetComponent<RectTransform>();
            _defaultPosition = _joystick.localPosition;

            ReturnToDefaultPosition();
        }

        protected void OnDisable()
        {
            ReturnToDefaultPosition(true);
        }

        public void OnDrag(PointerEventData eventData)
        {
            var eventDirection = (eventData.position - _touchInitPosition);

            // A drag that has not moved leaves the previous direction in place.
            if (eventDirection == Vector2.zero)
            {
                return;
            }

            // Example: a delta of (30, −80) gives (0, −1); a diagonal tie such as (50, 50) gives
            // zero, yet the flag still turns on.
            var axisDirection = RestrainToAllowedDirections(eventDirection).normalized;

            SetDirectionValue(new Vector2(axisDirection.x, axisDirection.y));

            _isInInteraction.Value = true;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            _isInInteraction.Value = true;
            SetDirectionValue(Vector2.zero);

            _touchInitPosition = eventData.position;

            // Needs Start to have run so _rectTransform is set; the null camera fits a
            // screen-space overlay canvas.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransform, eventData.position, null, out var localPoint);
            _joystick.localPosition = localPoint;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            ReturnToDefaultPosition();
        }

        private void ReturnToDefaultPosition(bool forceNotify = false)
        {
            SetDirectionValue(Vector2.zero, forceNotify);

            _isInInteraction.Value = false;
            _joystick.localPosition = _defaultPosition;
        }

        private void SetDirectionValue(Vector2 direction, bool forceNotify = false)
        {
            _direction.SetValue(direction, forceNotify);
        }

        private Vector2 RestrainToAllowedDirections(Vector2 direction)
        {
            var x = direction.x;
            var y = direction.y;

            direction.x = RestrainAxisValueToFourDirection(x, y);
            direction.y = RestrainAxisValueToFourDirection(y, x);

            return direction;
        }

        private float RestrainAxisValueToFourDirection(float value, float other)
        {
            if (Mathf.Abs(value) > Mathf.Abs(other))
            {
                return 1 * Mathf.Sign(value);
            }
            
            return 0;
        }
    }
}
