/*
 * Repaints the saturation/value square's material whenever the hue changes. Saturation and value
 * are not read, so only hue changes repaint it.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace ColorPicker
{
    [RequireComponent(typeof(Image))]
    public class SaturationAndValueGradientColorView : MonoBehaviour
    {
        private Image _image;
        private HSVColorPickerDataContainer _data;

        private void Awake()
        {
            _image = GetComponent<Image>();
            _data = GetComponentInParent<HSVColorPickerDataContainer>();

            _data.H.Subscribe(OnHueChanged).AddTo(gameObject);
        }

        private void OnHueChanged(float h)
        {
            // The hue at full saturation and brightness: h = 0 gives (1, 0, 0).
            var fullColor = Color.HSVToRGB(h, 1f, 1f);
            
            _image.material.SetColor("_ColorA", Color.white);
            // Multiplying by white leaves the colour unchanged, since every component of white is
            // 1.
            _image.material.SetColor("_ColorB", fullColor * Color.white);
            _image.material.SetColor("_ColorC", Color.black);
            _image.material.SetColor("_ColorD", Color.black);

        }
    }
}
