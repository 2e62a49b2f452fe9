/*
 * Repaints a saturation gradient material from the current hue and value, so the gradient shows
 * what each saturation would look like.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace ColorPicker
{
    [RequireComponent(typeof(Image))]
    public class SaturationGradientColorView : MonoBehaviour
    {
        private Image _image;
        private HSVColorPickerDataContainer _data;

        private void Awake()
        {
            _image = GetComponent<Image>();
            _data = GetComponentInParent<HSVColorPickerDataContainer>();

            Observable.CombineLatest(_data.H, _data.V, (h, v) => (h, v))
                .Subscribe(tuple =>
                {
                    OnHSVSettingsChanged(tuple.Item1, tuple.Item2);
                }).AddTo(gameObject);
        }

        private void OnHSVSettingsChanged(float h, float v)
        {
            // Both ends share hue and value and differ only in saturation. With h = 0 and v = 0.5
            // they are (0.5, 0.5, 0.5) and (0.5, 0, 0).
            var colorNoSat = Color.HSVToRGB(h, 0f, v);
            var colorMaxSat = Color.HSVToRGB(h, 1f, v);

            // Rewritten whenever H or V changes. S does not affect this gradient.
            _image.material.SetColor("_Color1", colorNoSat);
            _image.material.SetColor("_Color2", colorMaxSat);
        }
    }
}
