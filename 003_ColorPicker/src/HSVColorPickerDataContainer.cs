/*
 * Keeps the picker's hue, saturation and value as three reactive properties and derives the RGB
 * CurrentColor from them. Views in child objects find this component with GetComponentInParent,
 * write through the Set methods and subscribe to H, S, V or CurrentColor. Each write re-emits the
 * combined triple, so CurrentColor is recomputed after every single-channel change.
 */
using UniRx;
using UnityEngine;

namespace ColorPicker
{
    public class HSVColorPickerDataContainer : MonoBehaviour
    {
        public IReadOnlyReactiveProperty<Color> CurrentColor => _currentColor;
        public IReadOnlyReactiveProperty<float> H => _h;
        public IReadOnlyReactiveProperty<float> S => _s;
        public IReadOnlyReactiveProperty<float> V => _v;

        private readonly ReactiveProperty<Color> _currentColor = new();
        private readonly ReactiveProperty<float> _h = new();
        private readonly ReactiveProperty<float> _s = new();
        private readonly ReactiveProperty<float> _v = new();

        private void Awake()
        {
            // CombineLatest emits only once each of the three properties has produced a value, and
            // then again on every later change of any one of them. The subscription is disposed
            // when the GameObject is destroyed.
            Observable.CombineLatest(_h, _s, _v, (h, s, v) => (h,s,v))
                .Subscribe(tuple =>
                {
                    OnHSVSettingChanged(tuple.Item1, tuple.Item2, tuple.Item3);
                }).AddTo(gameObject);
                
        }

        private void OnHSVSettingChanged(float h, float s, float v)
        {
            _currentColor.Value = Color.HSVToRGB(h, s, v);
        }

        /// <summary>
        /// Writes H, S and V one after another, so CurrentColor and every subscriber can see up to
        /// three updates. The first two mix new and old channels, for example the new hue with the
        /// old saturation and value.
        /// </summary>
        public void SetColor(Color color)
        {
            Color.RGBToHSV(color, out float h, out float s, out float v);
            _h.Value = h;
            _s.Value = s;
            _v.Value = v;
        }

        public void SetHue(float h)
        {
            _h.Value = h;
        }

        public void SetSaturation(float s)
        {
            _s.Value = s;
        }

        public void SetValue(float v)
        {
            _v.Value = v;
        }
    }
}
