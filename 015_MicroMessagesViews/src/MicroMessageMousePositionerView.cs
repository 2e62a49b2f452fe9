/*
 * Moves a micro message either to the mouse or back to its anchor each time the parent container
 * gets a non-null message. Awake caches this rect and the rect of the nearest CanvasScaler
 * ancestor, and the subscription made in Start relies on both.
 */
using InputSystemTools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace MicroMessages.Views
{
    internal sealed class MicroMessageMousePositionerView : MonoBehaviour
    {
        private RectTransform _rectTransform;
        private RectTransform _canvasTransform;
        
        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
            _canvasTransform = GetComponentInParent<CanvasScaler>().GetComponent<RectTransform>();
        }

        private void Start()
        {
            var container = GetComponentInParent<MicroMessageModelDataContainer>();
            container.Property
                .Where(m => m != null)
                .Subscribe(microMessage => RefreshPosition(microMessage.ShowAtMousePosition))
                .AddTo(gameObject);
        }

        private void RefreshPosition(bool showAtMousePosition)
        {
            if (showAtMousePosition)
            {
                _rectTransform.SetAtMousePosition(_canvasTransform);
                return;
            }
            // A zero anchored position puts the message exactly at its anchor point.
            _rectTransform.anchoredPosition = Vector2.zero;
        }
    }
}
