/*
 * Drives one kana key of a flick keyboard. A tap types the key's hiragana or katakana, and quick
 * repeated taps on the same key replace that character with the next entry from GetFastKanaKey.
 * Holding the key for DelayBeforeShowingOtherKana, or dragging out of it, opens the multi-kana
 * panel through the shared VirtualKeyboardKanaDataContainer. The drag direction then picks the
 * panel index, and releasing finishes the input. Disabling is postponed while a tap run is still
 * inside its window.
 */
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using InputSystemTools;

namespace Japanese.VirtualKeyboards
{
    public class KeyboardKanaKey : InputSystemTools.VirtualKeyboards.KeyboardCharKey, 
        IPointerDownHandler,
        IPointerUpHandler, IDragHandler, IOverrideNavigationAction
    {
        #region Attributes

        /// <summary>
        /// Pointer distance from the key's position within which a drag still selects on the panel.
        /// </summary>
        private const float PixelMarginForDetection = 500f;
        private const float DelayBeforeShowingOtherKana = 0.5f;
        /// <summary>
        /// Window in seconds after the last tap for continuing a tap run or postponing a disable.
        /// </summary>
        private const float FastPressDelaySec = 0.9f;

        [SerializeField] private char _hiragana;
        [SerializeField] private char _katakana;

        private bool _isKatakana;
        private float _startPressTime;
        private float _lastTypeTime;
        private bool _isPressing;

        private VirtualKeyboardKanaDataContainer _kanaModeData;
        private RectTransform _rectTransform;
        private bool _isLongPressToShowMultiKana;
        private int _typeSequenceIteration;
        private bool _shouldDisabledOnceSequenceIsCompleted;
        /// <summary>
        /// Static, so it is shared by every kana key. A tap on another key makes that key the last
        /// typed one and ends this key's run.
        /// </summary>
        private static KeyboardKanaKey _lastTypedKanaKey;
        #endregion

        #region Properties

        public override char Value => _isKatakana ? _katakana : _hiragana;

        #endregion

        #region API

        protected override void Awake()
        {
            base.Awake();
            _rectTransform = GetComponent<RectTransform>();
            _kanaModeData = GetComponentInParent<VirtualKeyboardKanaDataContainer>();
            // UniRx ReactiveProperty pushes its current value on subscribe, so _isKatakana matches
            // the container's mode from Awake on.
            _kanaModeData.IsKatakana.Subscribe(OnKeyboardModeChanged).AddTo(gameObject);
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();

            // Applies a disable that DisableAction postponed, once the tap window has run out.
            if (Time.time - _lastTypeTime > FastPressDelaySec && _shouldDisabledOnceSequenceIsCompleted)
            {
                _shouldDisabledOnceSequenceIsCompleted = false;
                Disable();
            }
            
            if (_isPressing == false)
            {
                return;
            }
            
            // After half a second of holding, the panel opens with the centre index 0 selected.
            // Clearing _isPressing makes this fire once per press.
            if (Time.time - _startPressTime >= DelayBeforeShowingOtherKana)
            {
                _kanaModeData.MultiKanaKeyLongPressed(this);
                _kanaModeData.SelectMultiKanaKeyByIndex(0);
                _isLongPressToShowMultiKana = true;
                _isPressing = false;
            }

        }

        private void OnDisable()
        {
            // Closes any open panel and ends the tap run, so a re-enabled key starts fresh.
            _kanaModeData.FinishMultiKanaInput();
            _isLongPressToShowMultiKana = false;
            _isPressing = false;
            _typeSequenceIteration = 0;
        }

        protected override void DisableAction()
        {
            // Disabling now would break a tap run in progress, so the disable is only flagged and
            // LateUpdate applies it later.
            if (Time.time - _lastTypeTime <= FastPressDelaySec)
            {
                _shouldDisabledOnceSequenceIsCompleted = true;
                return;
            }
            base.DisableAction();
        }

        protected override void EnableAction()
        {
            base.EnableAction();
            _shouldDisabledOnceSequenceIsCompleted = false;
        }

        public override void KeyAction()
        {
            // Within the window, the last typed character is replaced rather than appended if this
            // key typed it. Three quick taps on か give か, then き, then く.
            if (JapaneseOptions.Instance.AllowFlickKeyboardMultiTaping.Value
                && Time.time - _lastTypeTime <= FastPressDelaySec
                && _lastTypedKanaKey == this)
            {
                _typeSequenceIteration++;
                
                // Value gives the key's own kana in the current mode, and the iteration picks the
                // cycle entry. After か, き, く, け and こ, a sixth quick tap returns to か.
                var fastChar = JapaneseKanaKeyboardConstants.GetFastKanaKey(Value, _typeSequenceIteration, _isKatakana);
                _inputData.ReplaceLastChar(fastChar);

                // Each tap restarts the window, so taps 0.5 s apart keep the run going
                // indefinitely.
                _lastTypeTime = Time.time;
                return;
            }

            _lastTypeTime = Time.time;
            _typeSequenceIteration = 0;
            _lastTypedKanaKey = this;
            base.CharPressAction();
        }

        private void OnKeyboardModeChanged(bool isKatakana)
        {
            _isKatakana = isKatakana;
            RefreshView();
        }

        private void CompletePressing()
        {
            if (_isLongPressToShowMultiKana)
            {
                // Only a panel opened by this press is finished. A release before the long-press
                // delay just stops the timer.
                _kanaModeData.FinishMultiKanaInput();
            }
            
            _isPressing = false;
            _isLongPressToShowMultiKana = false;
        }
        public void OnPointerUp(PointerEventData eventData)
        {
            CompletePressing();
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (IsInSelectionArea(eventData))
            {
                int kanaKeyIndex = GetSelectionIndexFromScreenPosition(eventData.position);
                // Leaving the key's own bounds opens the panel at once, without waiting for the
                // long-press delay.
                if (kanaKeyIndex > 0)
                {
                    _kanaModeData.MultiKanaKeyLongPressed(this);
                    _isLongPressToShowMultiKana = true;
                    _isPressing = false;
                }
                _kanaModeData.SelectMultiKanaKeyByIndex(kanaKeyIndex);
            }
            else
            {
                // Outside the detection area the selection goes back to the container's
                // no-selection index.
                _kanaModeData.UnSelectMultiKana();
            }
        }

        public void OverridenNavigationAction()
        {
            _kanaModeData.MultiKanaKeyLongPressed(this);
            _isPressing = false;
            // Non-pointer navigation opens the panel with no index selected.
            _kanaModeData.SelectMultiKanaKeyByIndex(-1);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (IsInteractable() == false)
            {
                return;
            }
            _startPressTime = Time.time;
            _isPressing = true;
            _isLongPressToShowMultiKana = false;
        }

        private bool IsInSelectionArea(PointerEventData eventData)
        {
            return Vector2.Distance(eventData.position, _rectTransform.position) <= PixelMarginForDetection;
        }

        /// <summary>
        /// Index 0 means inside the key's rect. Outside the rect, angles 45 to 135 (up) give 2, 135
        /// to 225 (left) give 1, 225 to 315 (down) give 4, and the rest (right) give 3. For a key
        /// 80 wide, a pointer 100 to the left has x beyond 40 and angle 180, so index 1.
        /// </summary>
        private int GetSelectionIndexFromScreenPosition(Vector2 screenPosition)
        {
            var relativePositionFromCenter = screenPosition - (Vector2)_rectTransform.position;

            if (Mathf.Abs(relativePositionFromCenter.x) <= _rectTransform.rect.width / 2f
                && Mathf.Abs(relativePositionFromCenter.y) <= _rectTransform.rect.height / 2f)
            {
                return 0;
            }

            float angle = Mathf.Atan2(relativePositionFromCenter.y, relativePositionFromCenter.x) * Mathf.Rad2Deg;
            // Atan2 returns -180 to 180, so adding 360 to negative angles puts every angle in 0 to
            // 360.
            if (angle < 0)
            {
                angle += 360;
            }

            if (angle >= 45 && angle < 135)
            {
                return 2;
            }

            if (angle >= 135 && angle < 225)
            {
                return 1;
            }

            if (angle >= 225 && angle < 315)
            {
                return 4;
            }

            return 3;
        }
        #endregion
    }
}
