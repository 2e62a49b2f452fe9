/*
 * Base for components that copy a subclass-supplied bool property into the shared zen mode
 * variable from Start onward, on every emitted value, until the GameObject is destroyed.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace Minigames
{
    public abstract class ZenModeSetter : MonoBehaviour
    {
        [SerializeField] private ZenModeReactiveVariable _zenModeVariable;
        public abstract IReadOnlyReactiveProperty<bool> IsEnabledProperty { get; }
        protected virtual void Start()
        {
            IsEnabledProperty.Subscribe(isOn => _zenModeVariable.SetValue(isOn))
                .AddTo(gameObject);
        }
    }
}
