/*
 * Floating joystick. On press, the joystick graphic jumps to the touch point and the screen
 * position is recorded. Each drag takes the pixel offset from that point, snaps it to the dominant
 * axis and writes a unit vector to the shared Vector2ReactiveVariable. Release or disable returns
 * the graphic to its starting local position and writes zero. Start must run before any reset,
 * since it stores the default position and the RectTransform used for placement.
 */
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MobileController
{
    public class JoystickVirtualController : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler, IVirtualController
    {
        [SerializeField]
        private RectTransform _joystick;
        [SerializeField]
        private Vector2ReactiveVariable _direction;

        /// <summary>
        /// Captured in Start from the joystick's initial local position and restored on every
        /// reset.
        /// </summary>
        private Vector2 _defaultPosition;
        private RectTransform _rectTransform;
        /// <summary>
        /// Screen point of the current press; each drag is measured from it in pixels.
        /// </summary>
        private Vector2 _touchInitPosition;
        private readonly ReactiveProperty<bool> _isInInteraction = new ReactiveProperty<bool>();

        public IReadOnlyReactiveProperty<bool> IsActive { get { return _isInInteraction; } }

        private void Start()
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
            Vector2 dir = eventData.position - _touchInitPosition;

            // A zero offset returns early and leaves the last written direction in place.
            if (dir == Vector2.zero)
                return;

            Vector2 direction = RestrainToAllowedDirections(dir);

            // The restrained vector is zero or a ±1 axis, so normalizing keeps it unchanged. An
            // exact diagonal such as (5, 5) stays zero.
            direction = direction.normalized;

            SetDirectionValue(new Vector2(direction.x, direction.y));
            _isInInteraction.Value = true;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // A press marks the controller active and writes zero before any drag arrives.
            _isInInteraction.Value = true;
            SetDirectionValue(Vector2.zero);
            
            _touchInitPosition = eventData.position;
            // Passing null as the camera maps the point as for a screen-space overlay canvas.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                _rectTransform,
                eventData.position,
                null,
                out var localPos);

            _joystick.localPosition = localPos;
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
            float oldX = direction.x;
            float oldY = direction.y;

            direction.x = RestrainAxisValueToFourDirection(oldX, oldY);
            direction.y = RestrainAxisValueToFourDirection(oldY, oldX);

            return direction;
        }

        private float RestrainAxisValueToFourDirection(float value, float other)
        {
            // Unlike the cross controller there is no dead zone, so any single pixel of dominance
            // sets the axis.
            if (Mathf.Abs(value) > Mathf.Abs(other))
                return 1.0f * Mathf.Sign(value);

            return 0.0f;
        }
    }
}
