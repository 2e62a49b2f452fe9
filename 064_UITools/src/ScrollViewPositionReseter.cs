/*
 * Snaps a ScrollRect to its start on one axis, at 1 or 0 by _isInitPositionAtOne. This happens at
 * Start, on each enable and, with _frameSafety, again one frame after enabling.
 */
namespace UITools
{
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(ScrollRect))]
    public class ScrollViewPositionReseter : MonoBehaviour
    {
        [SerializeField]
        private bool _isVertical = true;

        [SerializeField]
        private bool _isInitPositionAtOne;
        
        [SerializeField]
        private bool _frameSafety = true;
        
        private ScrollRect _scroll;
        
        /// <summary>
        /// In Unity, vertical 1 means top and 0 bottom; horizontal 0 means left and 1 right.
        /// </summary>
        private float InitPositon => _isInitPositionAtOne ? 1.0f : 0.0f;

        private void Awake()
        {
            _scroll = GetComponent<ScrollRect>();
        }

        private void Start()
        {
            // OnEnable runs before Start, so on the first activation the reset happens twice in
            // the same frame.
            ResetPosition();
        }

        private void OnEnable()
        {
            ResetPosition();

            if (!_frameSafety)
            {
                return;
            }
            
            // The one-frame repeat reapplies the position after anything else changes the scroll
            // in the enabling frame. The timer is tied to the GameObject's lifetime, not to
            // disabling.
            Observable
                .TimerFrame(1)
                .Subscribe(_ =>
                {
                    ResetPosition();
                })
                .AddTo(gameObject);
        }

        private void ResetPosition()
        {
            if (_isVertical)
            {
                _scroll.verticalNormalizedPosition = InitPositon;
                return;
            }

            _scroll.horizontalNormalizedPosition = InitPositon;
        }
    }
}
