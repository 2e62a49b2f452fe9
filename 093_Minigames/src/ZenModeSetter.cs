/*
 * Copies a subclass-supplied on/off property into the shared zen mode variable on every change.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace Minigames
{
    public abstract class ZenModeSetter : MonoBehaviour
    {
        [SerializeField] ZenModeReactiveVariable _zenModeVariable;

        public abstract IReadOnlyReactiveProperty<bool> IsEnabledProperty { get; }

        /// <summary>
        /// Subclasses that override Start must call the base method to keep the copy running.
        /// </summary>
        protected virtual void Start()
        {
            IsEnabledProperty.Subscribe(isOn => _zenModeVariable.SetValue(isOn)).AddTo(gameObject);
        }
    }
}
