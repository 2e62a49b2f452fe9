/*
 * Each press of this key cycles the last typed character through its dakuten variants, replacing
 * it in place. A run of presses is tracked by _successiveDakutenCount and _lastKanaWithoutDakuten.
 * OnEnable resets both, and a new run starts whenever the previous key was not a dakuten key.
 */
using InputSystemTools.VirtualKeyboards;
using UnityEngine;

namespace Japanese.VirtualKeyboards
{
    public class KeyboardDakutenKey : KeyboardKey
    {
        #region Attributes
        private int _successiveDakutenCount;
        private char _lastKanaWithoutDakuten;
        private VirtualKeyboardInputData _inputData;
        
        protected override void Awake()
        {
            base.Awake();
            _inputData = GetComponentInParent<VirtualKeyboardInputData>();
        }
        
        #endregion

        #region API

        public override void KeyAction()
        {
            OnDakutenKeyPressed();
        }

        private void OnEnable()
        {
            _successiveDakutenCount = 0;
            _lastKanaWithoutDakuten = '\0';
        }

        private void OnDakutenKeyPressed()
        {
            // With empty text there is no character to change.
            if (string.IsNullOrEmpty(_inputData.Value))
            {
                return;
            }

            var lastChar = _inputData.GetLastChar();
            // The test is by type, so presses on any dakuten key continue the same run.
            if (Keyboard.LastKeyPressed is KeyboardDakutenKey)
            {
                _successiveDakutenCount++;
            }
            else
            {
                // New sequence.
                _lastKanaWithoutDakuten = JapaneseConstants.GetBaseKana(lastChar);
                if (_lastKanaWithoutDakuten == lastChar)
                {
                    _successiveDakutenCount = 0;
                }
                else
                {
                    // When the last character is already a variant, the run resumes from the
                    // position GetDakutenIndex reports for it rather than from 0.
                    _successiveDakutenCount = JapaneseConstants.GetDakutenIndex(lastChar, _lastKanaWithoutDakuten);
                }
            }

            var possibleKanas = GetDakutenArrayFromChar(_lastKanaWithoutDakuten);
            // A character with no variant list is left unchanged.
            if (possibleKanas == null)
            {
                return;
            }
            int dakutenCount = possibleKanas.Length;
            
            // Positions 0 to length - 1 pick a variant, and position length restores the base
            // kana. With two variants, counts 0, 1, 2 and 3 give the first variant, the second,
            // the base, then the first again.
            int position = _successiveDakutenCount % (dakutenCount + 1);
            var charToInput = position == dakutenCount ? _lastKanaWithoutDakuten : possibleKanas[position];

            _inputData.ReplaceLastChar(charToInput);
        }

        private char[] GetDakutenArrayFromChar(char character)
        {
            return JapaneseConstants.GetRelatedDakutenArray(character, false);
        }
        #endregion
    }
}
