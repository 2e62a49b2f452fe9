/*
 * Keeps its RectTransform at the pointer position every frame, relative to the RectTransform of
 * the nearest parent CanvasScaler.
 */
using UnityEngine;
using UnityEngine.UI;

namespace InputSystemTools.Views
{
    public class UIElementTouchFollower : MonoBehaviour
    {
        private RectTransform _canvasTransform;
        private RectTransform _rectTransform;

        private void Awake()
        {
            // Requires a CanvasScaler on this object or a parent.
            _canvasTransform = GetComponentInParent<CanvasScaler>().GetComponent<RectTransform>();
            _rectTransform = GetComponent<RectTransform>();
            // With both anchors at the bottom-left corner, anchoredPosition is an offset from that
            // corner of the parent.
            _rectTransform.anchorMin = Vector2.zero;
            _rectTransform.anchorMax = Vector2.zero;
        }

        private void OnEnable()
        {
            Refresh();
        }

        private void Update()
        {
            Refresh();
        }

        private void Refresh()
        {
            _rectTransform.SetAtMousePosition(_canvasTransform);
        }
    }
}
