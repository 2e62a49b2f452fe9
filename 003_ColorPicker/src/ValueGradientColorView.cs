/*
 * Repaints a value (brightness) gradient material from the current hue and saturation. It is
 * updated whenever either of them changes.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace ColorPicker
{
    [RequireComponent(typeof(Image))]
    public class ValueGradientColorView : MonoBehaviour
    {
        private Image _image;
        private HSVColorPickerDataContainer _data;

        private void Awake()
        {
            _image = GetComponent<Image>();
            _data = GetComponentInParent<HSVColorPickerDataContainer>();

            Observable.CombineLatest(_data.H, _data.S, (h, s) => (h, s))
                .Subscribe(tuple =>
                {
                    OnHSVSettingsChanged(tuple.Item1, tuple.Item2);
                }).AddTo(gameObject);
        }

        private void OnHSVSettingsChanged(float h, float s)
        {
            // The colour at full brightness for the current hue and saturation. With h = 0 and s =
            // 1 it is (1, 0, 0).
            var noValueFull = Color.HSVToRGB(h, s, 1f);

            // Multiplying by white leaves the colour as it is.
            _image.material.SetColor("_Color1", noValueFull * Color.white);
            // Black times the colour gives RGB zeros. Alpha is 1 × 1, so the result is plain
            // black.
            _image.material.SetColor("_Color2", Color.black * noValueFull);
        }
    }
}
