/*
 * Rewrites the attached TMP input field's text on each value change. Text that IsKana accepts, or
 * any text while the mode is None, is written back unchanged. Otherwise it is converted with
 * ToKatakana in Katakana mode and ToHiragana in the other modes. The listener exists only between
 * OnEnable and OnDisable, and it relies on Awake having found the field first.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Japanese.VirtualKeyboards
{
    [RequireComponent(typeof(TMP_InputField))]
    public class InputFieldRomajiToKanaConverter : MonoBehaviour
    {
        #region Nested
        public enum Mode
        {
            None,
            Hiragana,
            Katakana,
        }
        #endregion
        
        #region Members
        /// <summary>
        /// Defaults to Hiragana until SetMode changes it. A new mode applies from the next value
        /// change, not to text already in the field.
        /// </summary>
        private Mode _mode = Mode.Hiragana;
        private TMP_InputField _inputField;
        #endregion
        
        #region Methods

        private void Awake()
        {
            _inputField = GetComponentInParent<TMP_InputField>();
        }

        public void SetMode(Mode mode)
        {
            _mode = mode;
        }

        public void ResetInput()
        {
            _inputField.text = "";
        }

        private void OnEnable()
        {
            _inputField.onValueChanged.AddListener(OnInputFieldValueChanged);
        }
        private void OnDisable()
        {
            _inputField.onValueChanged.RemoveListener(OnInputFieldValueChanged);
        }

        private void OnInputFieldValueChanged(string value)
        {
            string result = ConvertInput(value);
            _inputField.text = result;
        }

        private string ConvertInput(string input)
        {
            if (input.IsKana())
            {
                return input;
            }
            
            if (_mode == Mode.None)
            {
                return input;
            }

            if (_mode == Mode.Katakana)
            {
                return input.ToKatakana();
            }

            return input.ToHiragana();
        }
        #endregion
    }
}
