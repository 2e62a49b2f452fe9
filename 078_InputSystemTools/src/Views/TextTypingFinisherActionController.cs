/*
 * Maps an input action onto the TextTyper: performing it finishes the current typing or moves to
 * the next page. The action is exposed through IControlMapper so that hint views can show its
 * binding. The handler is attached two frames after each enable and detached on disable.
 */
using TextTools;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools.Views
{
    internal sealed class TextTypingFinisherActionController : MonoBehaviour, IControlMapper
    {
        [SerializeField] private TextTyper _typer;
        [SerializeField] private InputActionReference _actionRef;

        public InputActionReference ActionRef => _actionRef;

        private void Start()
        {
            // The action is enabled once here and not disabled by this component.
            _actionRef.action.Enable();
        }

        private void OnActionPerformed(InputAction.CallbackContext obj)
        {
            _typer.FinishTypeOrGoToNextPage();
        }

        private void OnEnable()
        {
            DelaySubscription();
        }

        private void DelaySubscription()
        {
            // The subscription is tied to the GameObject, so a pending attach is dropped if the
            // object is destroyed.
            Observable.TimerFrame(2)
                .Take(1)
                .Subscribe(_ => ListenForPerfomEvent())
                .AddTo(gameObject);
        }

        private void ListenForPerfomEvent()
        {
            // If the object was disabled during the delay, OnDisable has already run and would not
            // detach a handler added now, so none is added.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            _actionRef.action.performed += OnActionPerformed;
        }

        private void OnDisable()
        {
            _actionRef.action.performed -= OnActionPerformed;
        }
    }
}
