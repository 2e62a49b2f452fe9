/*
 * Shows the multi-kana panel with its grid placed on the long-pressed kana key, and hides it when
 * multi-kana input finishes. While the panel is shown, the keyboard's keys are disabled through
 * DisableKeysOfTypeButExcept, leaving out the dakuten, delete and panel key types. The same set is
 * re-enabled when the panel hides.
 */
using System;
using UITools;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Japanese.VirtualKeyboards
{
    public class KeyboardMultiKanaView : WidgetWithContent
    {
        #region Attributes

        [SerializeField] private RectTransform _gridTransform;
        private VirtualKeyboardKanaDataContainer _data;
        private InputSystemTools.VirtualKeyboards.VirtualKeyboard _keyboard;
        private InputSystemTools.VirtualKeyboards.VirtualKeyboardInputData _inputData;
        #endregion

        #region API
        private void Awake()
        {
            _inputData = GetComponentInParent< InputSystemTools.VirtualKeyboards.VirtualKeyboardInputData>();
            _data = GetComponentInParent<VirtualKeyboardKanaDataContainer>();
            _keyboard = GetComponentInParent<InputSystemTools.VirtualKeyboards.VirtualKeyboard>();
            
            _data.OnKanaKeyLongPressed.Subscribe(OnKanaKeyPressed).AddTo(gameObject);
            _data.OnMultiKanaInputFinished.Subscribe(_ => { Show(false); }).AddTo(gameObject);

            // Starts hidden until the first long press.
            Show(false);
        }

        private void OnKanaKeyPressed(KeyboardKanaKey key)
        {
            // Puts the panel's grid on the pressed key's position.
            _gridTransform.position = key.GetComponent<RectTransform>().position;
            Show(true);
        }

        public override void OnShow()
        {
            base.OnShow();

            _keyboard.DisableKeysOfTypeButExcept
                <InputSystemTools.VirtualKeyboards.KeyboardCharKey,
                    KeyboardDakutenKey,
                    InputSystemTools.VirtualKeyboards.KeyboardDelKey,
                    KeyboardMultiKanaKey>();
        }

        public override void OnHide()
        {
            base.OnHide();
            
            // When the text is at its character limit, the keys stay disabled after the panel
            // closes.
            if (_inputData.ReachedCharLimit())
            {
                return;
            }
            
            _keyboard.EnableKeysOfTypeButExcept
                <InputSystemTools.VirtualKeyboards.KeyboardCharKey,
                    KeyboardDakutenKey,
                    InputSystemTools.VirtualKeyboards.KeyboardDelKey,
                    KeyboardMultiKanaKey>();
        }
        #endregion
    }
}
