/*
 * Publishes, as a reactive Vector2, where a pointer touches this RectTransform, in local
 * coordinates. A press sets the value, moves update it only while the pointer is held, and a click
 * sets it again; code can also set it directly. The RectTransform GetLocalPosition extension does
 * the conversion.
 */
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UITools
{
    /// <summary>
    /// Set on an empty graphic (ie image alpha 0, and not raycast target)
    /// this components converts the screen position to a local position 
    /// </summary>
    [RequireComponent(typeof(Graphic))]
    public class GraphicCoordinateSelector : MonoBehaviour, IPointerDownHandler, IPointerClickHandler,
        IPointerUpHandler, IPointerMoveHandler
    {
        private RectTransform _transform;

        private readonly ReactiveProperty<Vector2> _relativePosition = new ReactiveProperty<Vector2>();
        public IReadOnlyReactiveProperty<Vector2> RelativePosition => _relativePosition;
        /// <summary>
        /// Set between pointer down and pointer up; it gates move updates, so hovering without a
        /// press changes nothing.
        /// </summary>
        private bool _isDown = false;
        
        
        private void Awake()
        {
            _transform = GetComponent<RectTransform>();
        }

        public void SetRelativePosition(float x, float y)
        {
            SetRelativePosition(new Vector2(x, y));
        }

        public void SetRelativePosition(Vector2 position)
        {
            // The ReactiveProperty notifies subscribers only when the value changes, so setting
            // the same position twice emits once.
            _relativePosition.Value = position;
        }
        
        public void OnPointerClick(PointerEventData eventData)
        {
            _relativePosition.Value = GetLocalRelativePosition(eventData);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            _isDown = true;
            _relativePosition.Value = GetLocalRelativePosition(eventData);
        }
        
        public void OnPointerUp(PointerEventData eventData)
        {
            _isDown = false;
        }

        public void OnPointerMove(PointerEventData eventData)
        {
            // Without a prior press this handler ignores the event, so the published position
            // tracks drags only.
            if(_isDown)
                _relativePosition.Value = GetLocalRelativePosition(eventData);
        }

        private Vector2 GetLocalRelativePosition(PointerEventData eventData)
        {
            return _transform.GetLocalPosition(eventData, true);
        }
    }
}
