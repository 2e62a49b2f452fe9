/*
 * Places a RectTransform at the pointer by scaling InputUtils' mouse position from screen size to
 * canvas size; e.g. x 960 on a 1920-wide screen with a 1280 canvas gives 640.
 */
using UnityEngine;
using UnityEngine.UI;

namespace InputSystemTools
{
    public static class RectTransformExtensions
    {
        public static void SetAtMousePosition(this RectTransform rectTransform, RectTransform canvasTransform)
        {
            Vector2 localPoint = new Vector2(InputUtils.GetMouseUIPosition().x * canvasTransform.sizeDelta.x / Screen.width, InputUtils.GetMouseUIPosition().y * canvasTransform.sizeDelta.y / Screen.height);
            rectTransform.anchoredPosition = localPoint;
        }
    }
}
