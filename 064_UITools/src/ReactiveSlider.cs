/*
 * Two-way binding between a sibling Slider and a float reactive property supplied by a subclass.
 * User drags go to SetValue, and property changes are pushed into the slider, so the subclass
 * decides how a slider value is stored.
 */
namespace UITools
{
    using Tools;
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Slider))]
    public abstract class ReactiveSlider : MonoBehaviour
    {
        protected Slider _slider;
        
        protected abstract IReadOnlyReactiveProperty<float> ReactiveProperty { get; }
        
        private readonly SerialDisposable _disposable = new();

        protected virtual void Awake()
        {
            _slider = GetComponent<Slider>();
            // The slider is seeded before any listener exists, so this first assignment never
            // reaches SetValue.
            _slider.value = ReactiveProperty.Value;

            _slider
                .OnValueChangedAsObservable()
                .Subscribe(SetValue)
                .AddTo(gameObject);

            // Tying the SerialDisposable to the object ends the property subscription when the
            // object is destroyed.
            _disposable.AddTo(gameObject);
            ReplaceToggleProperty();
        }

        protected abstract void SetValue(float value);

        private void ReplaceToggleProperty()
        {
            // Assigning to the SerialDisposable disposes any previous property subscription before
            // keeping the new one.
            _disposable.Disposable = ReactiveProperty.Subscribe(OnValueChanged);
        }
        
        private void OnValueChanged(float value)
        {
            // Writing a changed slider value raises the slider's onValueChanged, which calls
            // SetValue in turn.
            _slider.value = value;
        }
    }
}
