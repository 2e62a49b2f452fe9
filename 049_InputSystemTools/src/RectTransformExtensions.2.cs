/*
 * Places a RectTransform at the pointer by scaling the mouse position from screen pixels to canvas
 * units. For example, a 1920x1080 screen, a 1280x720 canvas and the mouse at (960, 540) give (640,
 * 360).
 */
using UnityEngine;

namespace InputSystemTools
{
    public static class RectTransformExtensions
    {
        public static void SetAtMousePosition(this RectTransform rectTransform, RectTransform canvasTransform)
        {
            var position = new Vector2(InputUtils.GetMouseUIPosition().x * canvasTransform.sizeDelta.x / Screen.width, InputUtils.GetMouseUIPosition().y * canvasTransform.sizeDelta.y / Screen.height);
            rectTransform.anchoredPosition = position;
        }
    }
}
