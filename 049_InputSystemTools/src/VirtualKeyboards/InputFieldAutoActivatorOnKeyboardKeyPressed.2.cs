using TMPro;
using UniRx;

using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
namespace InputSystemTools.VirtualKeyboards
{
    [RequireComponent(typeof(TMP_InputField))]
    internal sealed class InputFieldAutoActivatorOnKeyboardKeyPressed : MonoBehaviour
    {
        [SerializeField] private bool _onCharKeyPressed = true;
        [SerializeField] private bool _onDelKeyPressed = true;
        private TMP_InputField _inputField;


        private void Awake()
        {
            _inputField = GetComponent<TMP_InputField>();
        }


        private void Update()
        {
            // Skips while some input field already has focus, so a keystroke is never applied
            // twice, and leaves non-interactable fields untouched.
            if (InputUtils.IsInputFieldActive() || !_inputField.interactable)
            {
                return;
            }


            if (_onDelKeyPressed && IsDelKeyPressed())
            {
                // On an empty field backspace only focuses it; the range slice would throw on an
                // empty string.
                if (!string.IsNullOrEmpty(_inputField.text))
                {
                    _inputField.text = _inputField.text[0..^1];
                }
                ActivateInputField();
                // Returning here keeps a single frame from both deleting and appending a
                // character.
                return;
            }


            if (_onCharKeyPressed && IsCharKeyPressed(out var c))
            {
                _inputField.text += c;
                ActivateInputField();
                return;
            }
        }


        private void ActivateInputField()
        {
            _inputField.ActivateInputField();
            // "this._inputField.caretPosition = this._inputField.text.Length" is momentary because the component
            // isn't taking the update into account. It seems the input field is active but the value
            // of the caret position is kept until the user use the keyboard input.
            // So this is await of having a more convenient way of setting the current caret position
            // to the end of the contained text
            Observable.TimerFrame(1).Subscribe(_ =>
            {
                _inputField.caretPosition = _inputField.text.Length;
                _inputField.MoveTextEnd(false);
            });
        }


        private bool IsCharKeyPressed(out char c)
        {
            c = default;
            // Cheap early exit on frames with no key down, before reading the input string.
            if (!Input.anyKeyDown)
            {
                return false;
            }

            var currentInputString = Input.inputString;
            // Only a single-character string counts; frames that yield several characters are
            // dropped rather than guessed at.
            if (currentInputString.Length == 1)
            {
                c = currentInputString[0];
                // Letters and digits only, so punctuation, control characters and backspace never
                // reach the field.
                if (!char.IsLetterOrDigit(c))
                {
                    return false;
                }
                return true;
            }

            return false;
        }

        private bool IsDelKeyPressed()
        {
            var kb = Keyboard.current;
            return kb != null && kb.backspaceKey.wasPressedThisFrame;
        }
    }
}
