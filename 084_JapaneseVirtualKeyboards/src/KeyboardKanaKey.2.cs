/*
 * Kana key with three ways to enter a character: a plain tap, repeated fast taps that cycle
 * through the key's row, and a long press or drag that opens a directional picker run by the
 * shared kana data container. Pointer down starts a timer that LateUpdate checks. Holding past the
 * delay, or dragging out of the key's rectangle, hands selection to the container, and pointer up
 * finishes it. A static reference to the last typed key, together with the last type time, links
 * successive taps. Disabling is put off until a tap sequence has timed out.
 */
using InputSystemTools.VirtualKeyboards;
using UnityEngine;
using UnityEngine.EventSystems;
using UniRx;

namespace Japanese.VirtualKeyboards
{
    public class KeyboardKanaKey : KeyboardCharKey
        ,IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        /// <summary>
        /// A drag counts as selecting while the pointer stays within this distance of the key's
        /// position. Beyond it, the selection is cleared.
        /// </summary>
        private const float PixelMarginForDetection = 500f;
        private const float DelayBeforeShowingOtherKana = 0.5f;
        /// <summary>
        /// A tap on the same key within this window advances the cycle instead of typing a new
        /// character.
        /// </summary>
        private const float FastPressDelaySec = 0.9f;
        [SerializeField] private char _hiragana;
        [SerializeField] private char _katakana;
        
        private bool _isKatakana = false;
        private float _startPressTime;
        private float _lastTypeTime;
        private bool _isPressing;
        private VirtualKeyboardKanaDataContainer _kanaModeData;
        private RectTransform _rectTransform;
        private bool _isLongPressToShowMultiKana;
        private int _typeSequenceIteration = 0;
        private bool _shouldDisabledOnceSequenceIsCompleted;
        /// <summary>
        /// Static, so it is shared by all kana keys: tapping a different key breaks the current
        /// sequence.
        /// </summary>
        private static KeyboardKanaKey _lastTypedKanaKey;

        public override char Value => _isKatakana ? _katakana : _hiragana;

        protected override void Awake()
        {
            base.Awake();
            _rectTransform = GetComponent<RectTransform>();
            _kanaModeData = GetComponentInParent<VirtualKeyboardKanaDataContainer>();
            _kanaModeData.IsKatakana.Subscribe(OnKeyboardModeChanged).AddTo(gameObject);
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();
            // Carries out a disable that DisableAction put off, once the tap window has passed.
            if (Time.time - _lastTypeTime > FastPressDelaySec && _shouldDisabledOnceSequenceIsCompleted)
            {
                _shouldDisabledOnceSequenceIsCompleted = false;
                Disable();
            }
            
            if (!_isPressing)
                return;
            
            // After 0.5 s of holding, the picker opens with index 0, the key's own character,
            // selected. Clearing _isPressing makes this run only once per press.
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
            // Closes any picker this key left open so a disabled key does not leave selection
            // pending.
            _kanaModeData.FinishMultiKanaInput();
            _isLongPressToShowMultiKana = false;
            _isPressing = false;
            _typeSequenceIteration = 0;
        }

        protected override void DisableAction()
        {
            // Disabling inside the tap window is recorded and left to LateUpdate, so a running tap
            // sequence is not cut off.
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
            // All three conditions must hold: the option is on, the tap is within the window, and
            // the same key was typed last.
            if (JapaneseOptions.Instance.AllowFlickKeyboardMultiTaping.Value
                && Time.time - _lastTypeTime <= FastPressDelaySec
                && _lastTypedKanaKey == this)
            {
                _typeSequenceIteration++;
                // The cycle always starts from the key's own character. Example: tapping 'か' four
                // times quickly types 'か' and then replaces it with 'き', 'く' and 'け'.
                char kana = JapaneseKanaKeyboardConstants.GetFastKanaKey(Value, _typeSequenceIteration, _isKatakana);
                // Overwrites the character typed by the first tap of the sequence rather than
                // appending.
                _inputData.ReplaceLastChar(kana);
                _lastTypeTime = Time.time;
                return;
            }
            
            // Any other tap starts a new sequence and types the key's character normally.
            _lastTypeTime = Time.time;
            _typeSequenceIteration = 0;
            _lastTypedKanaKey = this;
            CharPressAction();
        }

        private void OnKeyboardModeChanged(bool isKatakana)
        {
            _isKatakana = isKatakana;
            RefreshView();
        }
        
        public void OnPointerUp(PointerEventData eventData)
        {
            if (_isLongPressToShowMultiKana)
            {
                _kanaModeData.FinishMultiKanaInput();
            }
            
            _isPressing = false;
            _isLongPressToShowMultiKana = false;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (IsInSelectionArea(eventData))
            {
                int index = GetSelectionIndexFromScreenPosition(eventData.position);

                // A nonzero index means the pointer has left the key's rectangle, which opens the
                // picker at once without waiting for the long-press delay.
                if (index > 0)
                {
                    _kanaModeData.MultiKanaKeyLongPressed(this);
                    _isLongPressToShowMultiKana = true;
                    _isPressing = false;
                }
                
                _kanaModeData.SelectMultiKanaKeyByIndex(index);
            }
            else
            {
                _kanaModeData.UnSelectMultiKana();
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Presses on a key that is not interactable never start the timer, so they cannot open
            // the picker.
            if (!IsInteractable())
                return;
            
            _startPressTime = Time.time;
            _isPressing = true;
            _isLongPressToShowMultiKana = false;
        }

        private bool IsInSelectionArea(PointerEventData eventData)
        {
            return Vector2.Distance(eventData.position, _rectTransform.position) <= PixelMarginForDetection;
        }

        private int GetSelectionIndexFromScreenPosition(Vector2 screenPosition)
        {
            Vector2 direction = screenPosition - (Vector2)_rectTransform.position;

            // A pointer inside the key's rectangle selects index 0, the key's own character.
            if (Mathf.Abs(direction.x) <= _rectTransform.rect.width / 2 
                && Mathf.Abs(direction.y) <= _rectTransform.rect.height / 2)
            {
                return 0;
            }
            
            // Angles start at the right and run counterclockwise, folded into 0 to 360. Example:
            // straight up gives 90, so index 2; left gives 180, so 1; down gives 270, so 4; right,
            // below 45 or from 315, gives 3.
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            if (angle < 0) angle += 360;

            if (angle >= 45 && angle < 135) return 2;
            if (angle >= 135 && angle < 225) return 1;
            if (angle >= 225 && angle < 315) return 4;
            return 3;
        }
    }
}
