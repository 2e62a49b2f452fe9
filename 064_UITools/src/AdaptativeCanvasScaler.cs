/*
 * Sets the sibling CanvasScaler's width/height match once in Awake, choosing between two
 * serialized values by comparing the screen aspect ratio with 16:9.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UITools
{
    [RequireComponent(typeof(CanvasScaler))]
    public class AdaptativeCanvasScaler : MonoBehaviour
    {
        [SerializeField]
        private float _matchLargeScreen = 1f;

        [SerializeField]
        private float _matchHighScreen;

        private static float BaseScreenRatio = 16/9f;

        private void Awake()
        {
            var canvasScaler = GetComponent<CanvasScaler>();
            canvasScaler.matchWidthOrHeight = IsMatchingWithHeight() ? _matchLargeScreen : _matchHighScreen;
        }

        private bool IsMatchingWithHeight()
        {
            // True only when the screen is strictly wider than 16:9. The float cast avoids integer
            // division, which would turn 2400x1080 into 2; here 2.22 > 1.78, so _matchLargeScreen
            // is used.
            return ((float)Screen.width / Screen.height) > BaseScreenRatio;
        }
    }
}
