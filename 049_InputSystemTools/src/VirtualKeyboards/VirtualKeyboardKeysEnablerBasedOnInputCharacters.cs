/*
 * Enables or disables each virtual keyboard key from the current text length in the parent input
 * data. It listens to the input value from Start and can also refresh when enabled, counting
 * characters after trimming. Validate keys need a minimum count or, in limit-only mode, the full
 * limit; character keys need a non-zero character and room under the limit; delete keys need at
 * least one character; all other keys are enabled.
 */
using UnityEngine;
using UniRx;

namespace InputSystemTools.VirtualKeyboards
{
    [RequireComponent(typeof(VirtualKeyboard))]
    internal class VirtualKeyboardKeysEnablerBasedOnInputCharacters : MonoBehaviour
    {
        [SerializeField] int _minCharForValidation = 1;
        [SerializeField] bool _allowValidationOnCharLimitOnly = false;
        [SerializeField] bool _refreshOnEnable = true;

        VirtualKeyboardInputData _inputData;
        VirtualKeyboard _keyboard;

        void Awake()
        {
            _inputData = GetComponentInParent<VirtualKeyboardInputData>();
            _keyboard = GetComponent<VirtualKeyboard>();
        }

        void Start()
        {
            // The property emits its current value on subscribe, so the keys are set right away;
            // the subscription ends with the game object.
            _inputData.ValueProperty.Subscribe(OnInputChanged).AddTo(gameObject);
        }

        private void OnEnable()
        {
            if (_refreshOnEnable)
                Refresh();
        }

        void Refresh()
        {
            OnInputChanged(_inputData.ValueProperty.Value);
        }

        private void OnInputChanged(string input)
        {
            var nChar = string.IsNullOrEmpty(input) ? 0 : input.Trim().Length;

            var keys = _keyboard.GetKeys();
            foreach (var key in keys)
            {
                if (key is KeyboardValidateKey)
                {
                    // In limit-only mode with at least one character, validation needs the full
                    // limit: with limit 4, counts 3 and 4 give false and true. With no characters
                    // it falls back to _minCharForValidation, and a limit of 0 lets any non-empty
                    // text validate.
                    var cond = (_allowValidationOnCharLimitOnly && nChar >= 1) ?
                                    nChar >= _inputData.CharLimit.Value
                                    :
                                    nChar >= _minCharForValidation;
                    
                    key.Enable(cond);
                }
                else if (key is KeyboardCharKey charKey)
                {
                    // A character key whose Value is 0 stays disabled; with a limit of 0 or less,
                    // only that check applies.
                    var enableCondition = charKey.Value != 0 && (_inputData.CharLimit.Value <= 0 || nChar < _inputData.CharLimit.Value);
                    key.Enable(enableCondition);
                }
                else if (key is KeyboardDelKey)
                {
                    key.Enable(nChar >= 1);
                }
                else
                {
                    key.Enable(true);
                }
            }
        }
    }
}
