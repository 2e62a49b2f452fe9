/*
 * Two-way binding between a UI Slider and the container's value channel, built the same way as the
 * hue and saturation sliders.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace ColorPicker
{
    [RequireComponent(typeof(Slider))]
    public class ValueSliderView : MonoBehaviour
    {
        private Slider _slider;
        private HSVColorPickerDataContainer _data;

        private void Awake()
        {
            _slider = GetComponent<Slider>();
            _data = GetComponentInParent<HSVColorPickerDataContainer>();
            _slider.onValueChanged.AddListener(OnSliderValueChanged);

            // SetValueWithoutNotify prevents a feedback loop: a change in V moves the slider
            // without calling SetValue again.
            _data.V.Subscribe(v => { _slider.SetValueWithoutNotify(v); }).AddTo(gameObject);
        }

        private void OnDestroy()
        {
            _slider.onValueChanged.RemoveListener(OnSliderValueChanged);
        }

        /// <summary>
        /// The slider's range is passed straight through as the V given to Color.HSVToRGB.
        /// </summary>
        private void OnSliderValueChanged(float value)
        {
            _data.SetValue(value);
        }
    }
}
