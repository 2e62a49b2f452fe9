/*
 * Shares the kana keyboard's state between its keys and views: the katakana mode, the long-press
 * event that opens the multi-kana panel, the finish event that closes it, and the selected panel
 * index. Opening the panel also pushes a cancelable action onto CancelableActionStack, and
 * finishing removes it. Cancelling through the stack therefore closes the panel the same way as a
 * normal finish.
 */
using UniRx;
using UnityEngine;

namespace Japanese.VirtualKeyboards
{
    public class VirtualKeyboardKanaDataContainer : MonoBehaviour
    {
        #region Attributes

        private const int NoKanaPressed = -1;

        private readonly ReactiveProperty<bool> _isKatakana = new ReactiveProperty<bool>();
        private readonly Subject<KeyboardKanaKey> _onKanaKeyLongPressed = new Subject<KeyboardKanaKey>();
        private readonly Subject<Unit> _onMultiKanaInputFinished = new Subject<Unit>();
        /// <summary>
        /// Starts at -1, meaning no panel slot is selected.
        /// </summary>
        private readonly ReactiveProperty<int> _multiKanaKeySelectedIndex = new ReactiveProperty<int>(NoKanaPressed);

        private Tools.CancelableAction _cancelableAction;
        #endregion
        
        #region Properties
        public IReadOnlyReactiveProperty<bool> IsKatakana => _isKatakana;

        public System.IObservable<KeyboardKanaKey> OnKanaKeyLongPressed => _onKanaKeyLongPressed;
        public System.IObservable<Unit> OnMultiKanaInputFinished => _onMultiKanaInputFinished;


        public IReadOnlyReactiveProperty<int>MultiKanaKeySelectedIndex  => _multiKanaKeySelectedIndex;

        public KeyboardKanaKey LastKanaKeyLongPressed { get; private set; }
        #endregion
        
        #region API

        public void SetIsKatakana(bool isKatakana)
        {
            _isKatakana.Value = isKatakana;
        }
        public void MultiKanaKeyLongPressed(KeyboardKanaKey key)
        {
            // Set before the event fires, so subscribers such as the panel slots can read the key
            // when they refresh.
            LastKanaKeyLongPressed = key;
            _onKanaKeyLongPressed.OnNext(key);
            _cancelableAction = Tools.CancelableActionStack.Instance.Add(new Tools.CancelableAction(CancelMultiKanaInput, "FlickKeyboard"));
        }

        public void FinishMultiKanaInput()
        {
            // Fired before the selection is cleared, so the selected slot still sees its index and
            // types its character.
            _onMultiKanaInputFinished.OnNext(Unit.Default);
            UnSelectMultiKana();
            ClearAction();

            if (LastKanaKeyLongPressed != null)
            {
                // Gives navigation focus back to the key that opened the panel.
                InputSystemTools.UINavigator.Instance.Select(LastKanaKeyLongPressed.GetComponent<InputSystemTools.ButtonUINavigationTarget>(), false, true);
            }
        }

        private void ClearAction()
        {
            Tools.CancelableActionStack.Instance.Remove(_cancelableAction, true);
            _cancelableAction = null;
        }

        private void CancelMultiKanaInput()
        {
            // Cleared first, so the ClearAction inside FinishMultiKanaInput passes null instead of
            // the action being cancelled.
            _cancelableAction = null;
            FinishMultiKanaInput();
        }
        
        public void SelectMultiKanaKeyByIndex(int kanaKeyIndex)
        {
            _multiKanaKeySelectedIndex.Value = kanaKeyIndex;
        }

        public void UnSelectMultiKana()
        {
            SelectMultiKanaKeyByIndex(NoKanaPressed);
        }

        private void OnDisable()
        {
            ClearAction();
        }
        #endregion
    }
}
