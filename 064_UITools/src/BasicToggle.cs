/*
 * Bridges a sibling Toggle to subclasses: each toggle value change reaches OnValueChanged, and
 * SetIsOnSafe sets the state only when it actually differs.
 */
namespace UITools
{
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Toggle))]
    public abstract class BasicToggle : MonoBehaviour
    {
        protected Toggle Toggle;

        protected abstract void OnValueChanged(bool isEnabled);

        protected virtual void Awake()
        {
            Toggle = GetComponent<Toggle>();
            Toggle.onValueChanged.AsObservable().Subscribe(OnValueChanged).AddTo(gameObject);
        }
        
        protected void SetIsOnSafe(bool isOn)
        {
            // Setting isOn raises onValueChanged and so calls OnValueChanged again; the guard
            // limits this to real changes.
            if (Toggle.isOn != isOn)
            {
                Toggle.isOn = isOn;
            }
        }
    }
}
