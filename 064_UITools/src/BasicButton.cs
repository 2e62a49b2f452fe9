/*
 * Base for button behaviours: subclasses supply ClickAction, which runs whenever the sibling
 * Button's onClick fires, whether from a user click or from TriggerAction. Enable and Disable go
 * through virtual hooks that by default toggle the Button's interactable flag.
 */
using System.Diagnostics;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace UITools
{
    [RequireComponent(typeof(Button))]
    public abstract class BasicButton : MonoBehaviour
    {
        private Button _button;

        private Button Button
        {
            // Resolved lazily so these members work even when called before Start.
            get => _button ?? (_button = GetComponent<Button>());
        }

        protected abstract void ClickAction();

        public bool IsInteractable()
        {
            return Button.IsInteractable();
        }

        protected virtual void Start()
        {
            // The subscription ends when the GameObject is destroyed; a subclass overriding Start
            // must call base, or clicks never reach ClickAction.
            Button.onClick.AsObservable().Subscribe(_ => { ClickAction(); }).AddTo(gameObject);
        }

        public void TriggerAction()
        {
            Button.onClick?.Invoke();
        }

        public void Disable()
        {
            DisableAction();
        }

        public void Enable()
        {
            EnableAction();
        }

        protected virtual void DisableAction()
        {
            Button.interactable = false;
        }

        public bool IsDisabled => !Button.interactable;

        protected virtual void EnableAction()
        {
            Button.interactable = true;
        }
        public void Enable(bool enable)
        {
            if (enable)
                Enable();
            else
                Disable();
        }
    }
}
