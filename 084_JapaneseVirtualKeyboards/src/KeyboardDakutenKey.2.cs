/*
 * Virtual keyboard key that cycles the last typed kana through its related dakuten forms and back
 * to the plain form, replacing that last character in the shared input data. The first press in a
 * run derives the base kana and a starting counter from the last character. Later presses in the
 * same run, detected through the keyboard's last pressed key, reuse the stored base and only
 * advance the counter.
 */
using InputSystemTools.VirtualKeyboards;
using Japanese;
using UnityEngine;

namespace Japanese.VirtualKeyboards
{
    public class KeyboardDakutenKey : KeyboardKey
    {
        /// <summary>
        /// Position in the dakuten cycle. When its remainder equals the array length, the plain
        /// base kana is shown.
        /// </summary>
        private int _successiveDakutenCount = 0;
        private char _lastKanaWithoutDakuten = '\0';
        
        private VirtualKeyboardInputData _inputData;

        protected override void Awake()
        {
            base.Awake();
            _inputData = GetComponentInParent<VirtualKeyboardInputData>();
        }

        public override void KeyAction()
        {
            OnDakutenKeyPressed();
        }

        /// <summary>
        /// Clearing on enable stops a run from an earlier session from carrying over into the next
        /// one.
        /// </summary>
        private void OnEnable()
        {
            _successiveDakutenCount = 0;
            _lastKanaWithoutDakuten = '\0';
        }

        private void OnDakutenKeyPressed()
        {
            // With no text there is no character to change, so the press does nothing.
            if (string.IsNullOrEmpty(_inputData.Value))
            {
                return;
            }
            
            char lastKana = _inputData.GetLastChar();
            
            // Keeping the stored base while presses follow each other lets the counter advance
            // across them, instead of restarting from whatever character is now last.
            if (Keyboard.LastKeyPressed is KeyboardDakutenKey)
            {
                _successiveDakutenCount++;
            }
            else
            {
                _lastKanaWithoutDakuten = JapaneseConstants.GetBaseKana(lastKana);
                
                //If the kana pressed got no extended kana, no need to loop dakuten forms
                if(_lastKanaWithoutDakuten == lastKana)
                    _successiveDakutenCount = 0;
                else
                    _successiveDakutenCount = JapaneseConstants.GetDakutenIndex(lastKana, _lastKanaWithoutDakuten);
            }
            
            char[] arrayToLoop = GetDakutenArrayFromChar(_lastKanaWithoutDakuten);
            
            // A null array means the base kana has no dakuten forms, so the input stays as it is.
            if (arrayToLoop == null)
                return;

            int relatedKanaAmount = arrayToLoop.Length;
            // Example with two forms: counts 0, 1, 2 and 3 give indices 0, 1, 2 and 0, which show
            // the first form, the second form, the base kana, and then the first form again.
            int index = _successiveDakutenCount % (relatedKanaAmount+1);
            char kanaToDisplay = (index == relatedKanaAmount) ? 
                _lastKanaWithoutDakuten
                : arrayToLoop[index];
            _inputData.ReplaceLastChar(kanaToDisplay);
        }

        private char[] GetDakutenArrayFromChar(char character)
        {
            return JapaneseConstants.GetRelatedDakutenArray(character, false);
        }
    }
}
