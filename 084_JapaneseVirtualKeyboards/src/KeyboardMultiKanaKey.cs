/*
 * One slot of the multi-kana panel, at a fixed _index. On enable it shows the variant that its
 * index gives for the last long-pressed kana key, and it hides and disables itself when that slot
 * is empty. It types its character when clicked. It also types it through OnMultiKanaInputFinished
 * when the panel closes while its index is the selected one.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Japanese.VirtualKeyboards
{
    [RequireComponent(typeof(CanvasGroup))]
    public class KeyboardMultiKanaKey : InputSystemTools.VirtualKeyboards.KeyboardCharKey
    {
        #region Nested
        #endregion
        
        #region Attributes

        private const char NoChar = '\0';
        [SerializeField] private int _index;

        private VirtualKeyboardKanaDataContainer _kanaKeyboardData;
        private CanvasGroup _canvasGroup;

        #endregion

        #region Properties

        public int Index => _index;
        
        #endregion

        #region API
        protected override void Awake()
        {
            base.Awake();
            _canvasGroup = GetComponent<CanvasGroup>();
            _kanaKeyboardData = GetComponentInParent<VirtualKeyboardKanaDataContainer>();
            
            _kanaKeyboardData.OnMultiKanaInputFinished.Subscribe(_ => OnMultiInputFinished()).AddTo(gameObject);
        }

        private void OnEnable()
        {
            RefreshView(_kanaKeyboardData.LastKanaKeyLongPressed);
            Enable(Value != NoChar);
            // An empty slot is disabled and also made fully transparent.
            _canvasGroup.alpha = Value == NoChar ? 0 : 1;
        }
        
        private void RefreshView(KeyboardKanaKey kanaKey)
        {
            // Before any long press there is no source key, so the slot keeps its current
            // character.
            if (kanaKey == null)
            {
                return;
            }

            char characterToDisplay = GetKanaChar(kanaKey.Value, _kanaKeyboardData.IsKatakana.Value, _index);
            SetChar(characterToDisplay);
        }

        private void OnMultiInputFinished()
        {
            // This comparison sees the selection before the container resets it, because
            // FinishMultiKanaInput raises this event first.
            if (_kanaKeyboardData.MultiKanaKeySelectedIndex.Value == _index)
            {
                base.KeyAction();
                Keyboard.PressKey(this);
            }
        }

        public override void KeyAction()
        {
            base.KeyAction();
            _kanaKeyboardData.FinishMultiKanaInput();
        }
        
        private static char GetKanaChar(char originalKana, bool isKatakana, int index)
        {
            if (index == 0)
            {
                return originalKana;
            }

            char result = JapaneseKanaKeyboardConstants.GetKana(originalKana, index, isKatakana);
            return result != '\0' ? result : NoChar;
        }
        #endregion
    }
}
