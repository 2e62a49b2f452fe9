/*
 * Cycles through a fixed list of buttons with one input action. Each time the action is performed,
 * the index advances to the next active and interactable button, wrapping past the end, and that
 * button's onClick is invoked. Start enables the action, and OnEnable and OnDisable attach and
 * detach the handler. Select lets other code move the current position so the next step continues
 * from that button.
 */
using System.Linq;
using Tools;
using UITools;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace InputSystemTools.Views
{
    /// <summary>
    /// when the SelectTabAction is performed, the next selectable Tab in Tabs is selected
    /// </summary>
    public class ButtonTabNavigator : MonoBehaviour, IButtonSelector, IControlMapper
    {
        [SerializeField] private InputActionReference _tabNavigationAction;
        [SerializeField, Tooltip("Buttons, in the selection order.")] private Button[] _buttons;

        public Button[] Buttons => _buttons;
        public InputActionReference ActionRef => _tabNavigationAction;

        /// <summary>
        /// Index into _buttons of the button treated as current. It starts at 0, so the first press
        /// moves to index 1 if that button is usable, unless Select was called first.
        /// </summary>
        private int _currentSelectedButtonIndex;
        

        private void Start()
        {
            _tabNavigationAction.action.Enable();
        }

        public void Select(Button button)
        {
            _currentSelectedButtonIndex = _buttons.GetFirstIndex(button);
        }

        private void OnEnable()
        {
            _tabNavigationAction.action.performed += OnActionPerformed;
        }

        private void OnDisable()
        {
            _tabNavigationAction.action.performed -= OnActionPerformed;
        }

        private void OnActionPerformed(InputAction.CallbackContext obj)
        {
            // Ignores the press when no button in the list reports IsClickableAndInteractable.
            if(!_buttons.Any(b => b.IsClickableAndInteractable()))
            {
                return;
            }
            _currentSelectedButtonIndex = GetNextButtonCandidateIndex(_currentSelectedButtonIndex);
            // Invokes the button's click handlers directly instead of moving the EventSystem
            // selection, so its actions run as if it had been clicked.
            _buttons[_currentSelectedButtonIndex].onClick?.Invoke();
        }

        private int GetNextButtonCandidateIndex(int index)
        {
            // Steps forward and resets to 0 past the end or below zero, then recurses past
            // inactive or non-interactable buttons. With 3 buttons and index 2, 3 wraps to 0; if
            // button 0 is inactive, the next call checks 1 and returns it.
            index++;
            if (index >= _buttons.Length || index < 0)
            {
                index = 0;
            }
            if(_buttons[index].IsActiveAndInteractable())
            {
                return index;
            }
            return GetNextButtonCandidateIndex(index);
        }
    }
}
