/*
 * Computes the vertical normalized scroll position that centers a given element in a ScrollRect's
 * viewport, clamped so it never scrolls past the content's ends, and can apply it at once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UITools
{
    public static class ScrollUtils
    {
        public static void ScrollToElement(ScrollRect scrollView, RectTransform element)
        {
            scrollView.verticalNormalizedPosition = GetElementScrollPosition(scrollView, element);
        }

        public static float GetElementScrollPosition(ScrollRect scrollView, RectTransform element)
        {
            // Forces pending layout so that the rect sizes and bounds read below are current.
            Canvas.ForceUpdateCanvases();
            var viewPort = scrollView.viewport;
            var content = scrollView.content;
            float viewportHeight = viewPort.rect.height;
            float contentHeight = content.rect.height;

            if (contentHeight <= viewportHeight)
            {
                // Content that fits inside the viewport cannot scroll, so the top position, 1, is
                // returned.
                return 1;
            }
            
            var bounds = RectTransformUtility.CalculateRelativeRectTransformBounds(content, element);
            var elementPosition = bounds.center.y;
            // Distance from the content's top to the scroll offset that puts the element's center
            // mid-viewport; despite its name, this value is still in content units.
            float elementPositionNormalized = content.rect.yMax - elementPosition - viewportHeight * 0.5f;
            float viewPortOverflow = contentHeight - viewportHeight;
            elementPositionNormalized = Mathf.Clamp(elementPositionNormalized, 0f, viewPortOverflow);
            // Worked example: content 1000 tall, viewport 400, element center 300 below the top
            // gives 300 - 200 = 100, overflow 600, and InverseLerp(600, 0, 100) ≈ 0.833, near the
            // top.
            return Mathf.InverseLerp(viewPortOverflow, 0f, elementPositionNormalized);
        }
    }
}
