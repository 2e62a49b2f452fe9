/*
 * Binds a GraphicCoordinateSelector's relative position to the container's saturation (x) and
 * value (y) in both directions.
 */
using UITools;
using UniRx;
using UnityEngine;

namespace ColorPicker
{
    [RequireComponent(typeof(GraphicCoordinateSelector))]
    public class SaturationAndValueSelectorView : MonoBehaviour
    {
        private GraphicCoordinateSelector _selector;
        private HSVColorPickerDataContainer _data;

        private void Awake()
        {
            _selector = GetComponent<GraphicCoordinateSelector>();
            _data = GetComponentInParent<HSVColorPickerDataContainer>();

            _selector.RelativePosition.Subscribe(OnSliderValueChanged).AddTo(gameObject);

            // Any change to S or V, including the ones made by OnSliderValueChanged, pushes the
            // pair back into the selector.
            Observable.CombineLatest(_data.S, _data.V, (s, v) => new Vector2(s, v))
                .Subscribe(OnSaturationValueChanged).AddTo(gameObject);
        }

        private void OnSaturationValueChanged(Vector2 sv)
        {
            _selector.SetRelativePosition(sv);
        }

        /// <summary>
        /// SetSaturation runs before SetValue, so the CombineLatest above first sends the selector
        /// the new x with the old y, and then sends the final pair.
        /// </summary>
        private void OnSliderValueChanged(Vector2 position)
        {
            _data.SetSaturation(position.x);
            _data.SetValue(position.y);
        }
    }
}
