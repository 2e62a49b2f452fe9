/*
 * Each frame checks the back input. If the UI screen stack has a screen to close, it closes the
 * last one; otherwise it shows the exit popup.
 */
using InputSystemTools;
using UIFlow;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Minigames
{
    [RequireComponent(typeof(ExitMinigamePopupDisplayer))]
    public class MinigameBackHandler : MonoBehaviour, IControlMapper
    {
        [SerializeField] private UIScreenStack _stack;
        [SerializeField] private InputActionReference _backAction;
        /// <summary>
        /// Exposes the back action through IControlMapper.
        /// </summary>
        public InputActionReference ActionRef => _backAction;

        private void Update()
        {
            if (InputUtils.IsBackActionPressed(_backAction))
            {
                CloseAction();
            }
        }

        private void CloseAction()
        {
            // A false return means nothing was closed, so back falls through to the exit
            // confirmation.
            if (!_stack.CloseLast(false, true))
            {
                GetComponent<ExitMinigamePopupDisplayer>().Show();
            }
        }
    }
}
