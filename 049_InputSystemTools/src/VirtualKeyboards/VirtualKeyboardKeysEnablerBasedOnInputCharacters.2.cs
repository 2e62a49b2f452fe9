/*
 * Enables or disables each key of the VirtualKeyboard every time the input value changes. The
 * validate key depends on a minimum trimmed length or on reaching the char limit. Character keys
 * stay on while under the limit, the delete key needs some text, and all other keys stay on.
 */
using UniRx;

using UnityEngine;
namespace InputSystemTools.VirtualKeyboards
{
    [RequireComponent(typeof(VirtualKeyboard))]
    internal class VirtualKeyboardKeysEnablerBasedOnInputCharacters : MonoBehaviour
    {
        [SerializeField] private int _minCharForValidation = 1;
        [SerializeField] private bool _allowValidationOnCharLimitOnly;
        [SerializeField] private bool _refreshOnEnable = true;
        private VirtualKeyboardInputData _inputData;
        private VirtualKeyboard _keyboard;


        private void Awake()
        {
            _inputData = GetComponentInParent<VirtualKeyboardInputData>();
            _keyboard = GetComponent<VirtualKeyboard>();

        }


        private void Start()
        {
            // Subscribing emits the current value at once, so the keys are set up in Start without
            // waiting for a change.
            _inputData.ValueProperty.Subscribe(OnInputChanged)
                .AddTo(gameObject);
        }


        private void OnEnable()
        {
            if (_refreshOnEnable)
            {
                Refresh();
            }
        }


        private void Refresh()
        {
            OnInputChanged(_inputData.ValueProperty.Value);
        }


        private void OnInputChanged(string input)
        {
            // The trimmed length is counted, so "  ab " counts as 2.
            var nChar = string.IsNullOrEmpty(input) ? 0 : input.Trim().Length;
            foreach (var key in _keyboard.GetKeys())
            {
                if (key is KeyboardValidateKey)
                {
                    // Example with the char-limit-only rule and a limit of 4: lengths 1 to 3 are
                    // disabled and 4 is enabled. A length of 0 falls back to
                    // _minCharForValidation. With a limit of 0, any non-empty input is enabled.
                    bool enable = (_allowValidationOnCharLimitOnly && nChar >= 1) ? nChar >= _inputData.CharLimit.Value : nChar >= _minCharForValidation;
                    key.Enable(enable);
                }
                else if (key is KeyboardCharKey charKey)
                {
                    // Keys whose character is '\0' stay disabled. Example with a limit of 4:
                    // length 3 enables the keys and length 4 disables them.
                    var enable = charKey.Value != default && (_inputData.CharLimit.Value <= 0 || nChar < _inputData.CharLimit.Value);
                    key.Enable(enable);
                }
                else if (key is KeyboardDelKey)
                {
                    key.Enable(nChar >= 1);
                }
                else
                {
                    key.Enable();
                }
            }
        }
    }
}
