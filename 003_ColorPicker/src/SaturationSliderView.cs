/*
 * Two-way binding between a UI Slider and the container's saturation, built the same way as the
 * hue slider.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace ColorPicker
{
    [RequireComponent(typeof(Slider))]
    public class SaturationSliderView : MonoBehaviour
    {
        private Slider _slider;
        private HSVColorPickerDataContainer _data;

        private void Awake()
        {
            _slider = GetComponent<Slider>();
            _data = GetComponentInParent<HSVColorPickerDataContainer>();
            _slider.onValueChanged.AddListener(OnSliderValueChanged);

            // SetValueWithoutNotify stops the slider's own listener from firing, so updates from
            // the container do not write saturation back.
            _data.S.Subscribe(s => { _slider.SetValueWithoutNotify(s); }).AddTo(gameObject);
        }

        private void OnDestroy()
        {
            _slider.onValueChanged.RemoveListener(OnSliderValueChanged);
        }

        /// <summary>
        /// Called on user drags, and also on scripted sets that notify.
        /// </summary>
        private void OnSliderValueChanged(float value)
        {
            _data.SetSaturation(value);
        }
    }
}
