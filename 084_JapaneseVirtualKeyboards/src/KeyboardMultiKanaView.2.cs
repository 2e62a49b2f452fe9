/*
 * A popup grid of extra kana is placed over a kana key when that key is long-pressed, and hidden
 * when multi-kana input ends. Both events come from the shared kana data container found in a
 * parent. While the popup is shown, the keyboard's regular kana keys are disabled, and they are
 * re-enabled when it hides.
 */
using InputSystemTools.Controls;
using InputSystemTools.VirtualKeyboards;
using UniRx;
using UITools;
using UnityEngine;

namespace Japanese.VirtualKeyboards
{
    public class KeyboardMultiKanaView : WidgetWithContent
    {
        [SerializeField]
        private RectTransform _gridTransform = null;


        private VirtualKeyboardKanaDataContainer _data;
        private VirtualKeyboard _keyboard;



        private void Awake()
        {
            _data = GetComponentInParent<VirtualKeyboardKanaDataContainer>();
            _keyboard = GetComponentInParent<VirtualKeyboard>();

            // AddTo ties both subscriptions to this object's lifetime.
            _data.OnKanaKeyLongPressed.Subscribe(OnKanaKeyPressed).AddTo(gameObject);
            _data.OnMultiKanaInputFinished.Subscribe(_ =>
            {
                Show(false);
            }).AddTo(gameObject);

            // Starts hidden, so the grid only appears after a long press.
            Show(false);
        }

        private void OnKanaKeyPressed(KeyboardKanaKey key)
        {
            // Moves the grid to the pressed key's world position, so it opens over that key.
            _gridTransform.position =
                key.GetComponent<RectTransform>().position;

            Show(true);
        }

        public override void OnShow()
        {
            base.OnShow();
            // Turns off the regular kana keys while the popup is open. OnHide turns them back on.
            _keyboard.DisableKeysOfType<KeyboardKanaKey>();
        }

        public override void OnHide()
        {
            base.OnHide();
            _keyboard.EnableKeysOfType<KeyboardKanaKey>();
        }
    }
}
