/*
 * Sets a sibling CanvasGroup's opacity from the display brightness option, so opacity falls as
 * brightness rises.
 */
namespace UITools.Views
{
    using Tools;
    using UniRx;
    using UnityEngine;

    [RequireComponent(typeof(CanvasGroup))]
    internal sealed class BrightnessCanvasView : MonoBehaviour
    {
        private const float MinOpacity = 0.7f;

        private CanvasGroup _canvasGroup;

        private void Start()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            DisplayOptions.Instance.Brightness.Property.Subscribe(AdjustBrightness).AddTo(gameObject);
        }

        private void AdjustBrightness(float brightness)
        {
            // Lerp clamps brightness to 0..1: 0 gives 0.7, 0.5 gives 0.35, and 1 or more gives 0.
            var alpha = Mathf.Lerp(MinOpacity, 0, brightness);
            _canvasGroup.alpha = alpha;
        }
    }
}
