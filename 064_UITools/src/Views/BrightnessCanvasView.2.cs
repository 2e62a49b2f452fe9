/*
 * Dims a canvas by driving its CanvasGroup alpha from the global brightness option, and updates
 * whenever that reactive value changes.
 */
#nullable enable
using UnityEngine;
using Tools;
using UniRx;

namespace UITools.Views
{
    [RequireComponent(typeof(CanvasGroup))]
    internal sealed class BrightnessCanvasView : MonoBehaviour
    {
        const float MinOpacity = 0.7f;

        CanvasGroup? _canvasGroup = null;

        void Start()
        {
            _canvasGroup = GetComponent<CanvasGroup>();

            // The CanvasGroup is fetched first because the subscription may call AdjustBrightness
            // at once, and AddTo ends the subscription when the GameObject is destroyed.
            DisplayOptions.Instance.Brightness.Property
                .Subscribe(AdjustBrightness)
                .AddTo(gameObject);
        }

        void AdjustBrightness(float brightness)
        {
            // Brightness 0 gives alpha 0.7 (strongest dimming) and brightness 1 gives 0; for
            // example, 0.5 gives 0.35.
            float alpha = Mathf.Lerp(MinOpacity, 0f, brightness);
            _canvasGroup!.alpha = alpha;
        }
    }
}
