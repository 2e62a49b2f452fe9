/*
 * Shared state is held for one kana keyboard, and other components find it with
 * GetComponentInParent. It stores the katakana flag and the selected multi-kana index as reactive
 * properties. Long-press and finish events are sent through subjects. A long press records the key
 * and raises an event. Finishing raises its event and then clears the selection back to -1.
 */
using System;
using UniRx;
using UnityEngine;

namespace Japanese.VirtualKeyboards
{
    public class VirtualKeyboardKanaDataContainer : MonoBehaviour
    {
        public IReadOnlyReactiveProperty<bool> IsKatakana => _isKatakana;
        private readonly ReactiveProperty<bool> _isKatakana = new ReactiveProperty<bool>();

        public IObservable<KeyboardKanaKey> OnKanaKeyLongPressed => _onKanaKeyLongPressed;
        private readonly Subject<KeyboardKanaKey> _onKanaKeyLongPressed = new Subject<KeyboardKanaKey>();

        public IObservable<Unit> OnMultiKanaInputFinished => _onMultiKanaInputFinished;
        private readonly Subject<Unit> _onMultiKanaInputFinished = new Subject<Unit>();

        public IReadOnlyReactiveProperty<int> MultiKanaKeySelectedIndex => _multiKanaKeySelectedIndex;
        private readonly ReactiveProperty<int> _multiKanaKeySelectedIndex = new ReactiveProperty<int>(NoKanaPressed);
        /// <summary>
        /// Value meaning no multi-kana key is selected. It is also the index's starting value.
        /// </summary>
        private const int NoKanaPressed = -1;

        /// <summary>
        /// Still holds the key after input finishes; it is only replaced by the next long press.
        /// </summary>
        public KeyboardKanaKey LastKanaKeyLongPressed { get; private set; }



        public void SetIsKatakana(bool isKatakana)
        {
            _isKatakana.Value = isKatakana;
        }

        public void MultiKanaKeyLongPressed(KeyboardKanaKey key)
        {
            LastKanaKeyLongPressed = key;
            _onKanaKeyLongPressed.OnNext(key);
        }

        public void FinishMultiKanaInput()
        {
            // The event fires before the index is cleared, so subscribers still read the chosen
            // index here. For example, the index is 3 during the event and -1 after it.
            _onMultiKanaInputFinished.OnNext(Unit.Default);
            UnSelectMultiKana();
        }

        public void SelectMultiKanaKeyByIndex(int kanaKeyIndex)
        {
            // No range check is done. Setting the same value again sends no new notification.
            _multiKanaKeySelectedIndex.Value = kanaKeyIndex;
        }

        public void UnSelectMultiKana()
        {
            SelectMultiKanaKeyByIndex(NoKanaPressed);
        }
    }
}
