/*
 * Lets an input action tell a TextTyper to finish the text being typed or move to its next page.
 * Start enables the action. Each enable waits two frames before attaching the performed handler,
 * and OnDisable detaches it.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;

namespace InputSystemTools.Views
{
    /// <summary>
    /// Finish current typing text when action started.
    /// </summary>
    internal sealed class TextTypingFinisherActionController : MonoBehaviour, IControlMapper
    {
        [SerializeField] private TextTools.TextTyper _typer;
        [SerializeField] private InputActionReference _actionRef;

        public InputActionReference ActionRef => _actionRef;

        private void Start()
        {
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

        /// <summary>
        /// Because of the two-frame wait, an action performed just as the object becomes enabled
        /// does not reach the typer. The timer is bound to the GameObject's lifetime, not to its
        /// enabled state.
        /// </summary>
        private void DelaySubscription()
        {
            Observable
                .TimerFrame(2)
                .Take(1)
                .Subscribe(_ =>
                {
                    ListenForPerfomEvent();
                })
                .AddTo(gameObject);
        }
        
        private void ListenForPerfomEvent()
        {
            // The object may have been disabled during the wait; attaching then would add a
            // handler after OnDisable has already run.
            if(!gameObject.activeInHierarchy)
            {
                return ;
            }
            _actionRef.action.performed += OnActionPerformed;
        }

        private void OnDisable()
        {
            _actionRef.action.performed -= OnActionPerformed;
        }
    }
}
