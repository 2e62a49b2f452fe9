/*
 * One slot of the directional kana picker, showing the character at a fixed index for the kana key
 * that was last long-pressed. On each enable it reads that key from the shared container, looks up
 * its character, and hides itself when the slot is empty. When the container reports that multi
 * input has finished, only the slot whose index matches the selected index types its character.
 */
using InputSystemTools.VirtualKeyboards;
using UniRx;
using UnityEngine;

namespace Japanese.VirtualKeyboards
{
    [RequireComponent(typeof(CanvasGroup))]
    public class KeyboardMultiKanaKey : KeyboardCharKey
    {
        /// <summary>
        /// 0 is the key's own character, and 1 to 4 are the directions returned by
        /// KeyboardKanaKey's position mapping.
        /// </summary>
        [SerializeField] private int _index;
        
        private VirtualKeyboardKanaDataContainer _kanaKeyboardData;

        private CanvasGroup _canvasGroup;

        private const char NoChar = '\0';
        
        public int Index => _index;
        
        protected override void Awake()
        {
            base.Awake();
            _canvasGroup = GetComponent<CanvasGroup>();
            _kanaKeyboardData = GetComponentInParent<VirtualKeyboardKanaDataContainer>();
            _kanaKeyboardData.OnMultiKanaInputFinished
                .Subscribe((_) => { OnMultiInputFinished(); })
                .AddTo(this.gameObject);
        }

        private void OnEnable()
        {
            // When no key has been long-pressed, RefreshView returns early and the previously set
            // character stays.
            RefreshView(_kanaKeyboardData.LastKanaKeyLongPressed);
            //Hide and disable the key when no character is linked to the original key
            Enable(Value != NoChar); 
            // Empty slots, such as the fourth slot of the 'わ' row, become invisible and cannot be
            // used.
            _canvasGroup.alpha = Value == NoChar ? 0 : 1;
        }

        private void RefreshView(KeyboardKanaKey kanaKey)
        {
            if (kanaKey == null)
                return;
            
            char kana = GetKanaChar(kanaKey.Value, _kanaKeyboardData.IsKatakana.Value, _index);
            SetChar(kana);
        }

        private void OnMultiInputFinished()
        {
            // Every slot receives the finished event, so this index check makes sure only one
            // character is typed.
            if (_kanaKeyboardData.MultiKanaKeySelectedIndex.Value == _index)
            {
                KeyAction();
                Keyboard.PressKey(this);
            }
        }
        
        private static char GetKanaChar (char originalKana, bool isKatakana, int index)
        {
            if (index == 0)
                return originalKana;
            
            char kana = JapaneseKanaKeyboardConstants.GetKana(originalKana, index, isKatakana);
            return kana == NoChar ? NoChar : kana;            
        }
    }
}
