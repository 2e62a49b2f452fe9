/*
 * Two-way binding between a UI Slider and the container's hue. Dragging the slider writes the hue,
 * and hue changes from anywhere move the slider.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace ColorPicker
{
    [RequireComponent(typeof(Slider))]
    public class HueSliderView : MonoBehaviour
    {
        private Slider _slider;
        private HSVColorPickerDataContainer _data;

        private void Awake()
        {
            _slider = GetComponent<Slider>();
            _data = GetComponentInParent<HSVColorPickerDataContainer>();
            _slider.onValueChanged.AddListener(OnSliderValueChanged);

            // SetValueWithoutNotify keeps onValueChanged from firing, so a hue update does not
            // loop back into SetHue.
            _data.H.Subscribe(h =>
                {
                    _slider.SetValueWithoutNotify(h);
                }).AddTo(gameObject);
        }

        private void OnDestroy()
        {
            _slider.onValueChanged.RemoveListener(OnSliderValueChanged);
        }

        /// <summary>
        /// The slider value is passed through unchanged, so the slider's min and max set the range
        /// of hue that Color.HSVToRGB receives.
        /// </summary>
        private void OnSliderValueChanged(float value)
        {
            _data.SetHue(value);
        }
    }
}
