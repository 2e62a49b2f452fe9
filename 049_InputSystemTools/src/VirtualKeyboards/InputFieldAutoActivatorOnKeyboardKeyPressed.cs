/*
 * Lets typing on a physical keyboard start editing a TMP input field that has no focus yet. Each
 * frame, while no field is active and this one is interactable, a backspace or a single typed
 * letter or digit is applied to the text directly. The field is then activated with the caret at
 * the end.
 */
using System;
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
        [SerializeField]
        private bool _onCharKeyPressed = true;

        [SerializeField]
        private bool _onDelKeyPressed = true;

        private TMP_InputField _inputField;

        private void Awake()
        {
            _inputField = GetComponent<TMP_InputField>();
        }

        private void Update()
        {
            if (InputUtils.IsInputFieldActive() || !_inputField.interactable)
            {
                return;
            }

            // Backspace is checked first, so in a frame that also produced a character only the
            // deletion is applied.
            if (_onDelKeyPressed && IsDelKeyPressed())
            {
                if (!string.IsNullOrEmpty(_inputField.text))
                {
                    // Drops the last character, so "abc" becomes "ab"; an empty text is left
                    // alone, but the field still activates.
                    _inputField.text = _inputField.text[..^1];
                }

                ActivateInputField();
                return;
            }

            if (_onCharKeyPressed && IsCharKeyPressed(out var keyChar))
            {
                _inputField.text += keyChar.ToString();
                ActivateInputField();
                return;
            }
        }

        private void ActivateInputField()
        {
            _inputField.ActivateInputField();

            // The caret is placed one frame later so that it lands after the edit once activation
            // has run.
            Observable.TimerFrame(1).Subscribe(_ =>
            {
                _inputField.caretPosition = _inputField.text.Length; // Move to end
                _inputField.MoveTextEnd(false);
            });
        }

        private bool IsCharKeyPressed(out char c)
        {
            c = '\0';
            if (!Input.anyKeyDown)
            {
                return false;
            }
            var inputString = Input.inputString;
            // Only a frame with exactly one typed character counts: "7" passes, "!" fails the
            // letter-or-digit test, and two characters in one frame are ignored.
            if (inputString.Length == 1)
            {
                c = inputString[0];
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
            var keyboard = Keyboard.current;
            return keyboard != null && keyboard.backspaceKey.wasPressedThisFrame;
        }
    }
}
