/*
 * Rewrites the text of the TextMesh Pro input field on this object each time it changes, turning
 * typed input into hiragana or katakana according to the current mode. Awake caches the field,
 * OnEnable and OnDisable attach and detach the change listener, and ConvertInput picks the
 * conversion. SetMode may be called at any time and takes effect on the next edit.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace Japanese.VirtualKeyboards
{
    [RequireComponent(typeof(TMP_InputField))]
    public class InputFieldRomajiToKanaConverter : MonoBehaviour
    {
        public enum Mode
        {
            None,
            Hiragana,
            Katakana
        }
        
        private TMP_InputField _inputField;

        /// <summary>
        /// Hiragana is the conversion used until SetMode chooses another mode.
        /// </summary>
        private Mode _mode = Mode.Hiragana;
        
        private void Awake()
        {
            // GetComponentInParent checks this object first, so it finds the field that the
            // RequireComponent attribute guarantees.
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
            string convertedInput = ConvertInput(value);
            _inputField.text = convertedInput;
        }

        private string ConvertInput(string input)
        {
            // Text that is already kana is returned untouched whatever the mode is.
            if (input.IsKana())
            {
                return input;
            }
            
            if (_mode == Mode.None)
                return input;
            
            if (_mode == Mode.Katakana)
                return input.ToKatakana();

            // Hiragana mode ends up here, since the other two modes return earlier.
            return input.ToHiragana();
        }
    }
}
