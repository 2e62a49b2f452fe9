/*
 * Components that hold one reactive value, observed through Property or read through Value.
 * SetValue notifies subscribers only when the value changes, unless forceNotify is true. The bool
 * and int variants can apply an optional start value set in the inspector.
 */
using UniRx;
using UnityEngine;

namespace Tools
{
    public abstract class ReactivePropertyDataContainer<T> : MonoBehaviour
    {
        protected readonly ReactiveProperty<T> _property = new ReactiveProperty<T>();
        public IReadOnlyReactiveProperty<T> Property => _property;
        public T Value => Property.Value;
        
        public void SetValue(T value, bool forceNotify = false) {
            if (forceNotify) {
                _property.SetValueAndForceNotify(value);
                return;
            }
            _property.Value = value;
        }
    }
    
    public class ReactiveStringDataContainer : ReactivePropertyDataContainer<string>
    {}
    
    public class ReactiveSpriteDataContainer : ReactivePropertyDataContainer<Sprite>
    {}
    
    public class ReactiveBoolDataContainer : ReactivePropertyDataContainer<bool>
    {
        [SerializeField]
        private Optional<bool> _startValue;
        
        private void Start()
        {
            // Applied in Start, so anything reading the value during Awake or OnEnable still sees
            // false.
            if (_startValue.Enabled)
            {
                SetValue(_startValue.Value);
            }
        }
    }
    
    public class ReactiveIntDataContainer : ReactivePropertyDataContainer<int>
    {
        [SerializeField]
        private Optional<int> _startValue;
        
        private void Awake()
        {
            // Applied in Awake, earlier than the bool variant applies its start value.
            if (_startValue.Enabled)
            {
                SetValue(_startValue.Value);
            }
        }
    }
}
