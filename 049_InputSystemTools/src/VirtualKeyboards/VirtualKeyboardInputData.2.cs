/*
 * Holds the text typed on a virtual keyboard as a reactive string and carries out every edit the
 * keys ask for: adding, replacing and deleting characters, adding spaces and submitting. SetValue
 * is the shared path for edits. It trims the text, cuts it to the char limit, publishes the value
 * and OnValueChanged, and moves the caret to the end. When _cleanBalises is set, edits and
 * validation first rewrite the stored text with WithoutBBCode. The class also passes on correct
 * and wrong answer notifications raised by other components.
 */
using System;

using System.Linq;

using SaveSystem;
using Tools;

using UniRx;

using UnityEngine;
namespace InputSystemTools.VirtualKeyboards
{
    public class VirtualKeyboardInputData : MonoBehaviour
    {
        [SerializeField, Tooltip("If true, will process the already contained balised inside the text, also during validation")]
        private bool _cleanBalises = true;
        [SerializeField] private bool _showPlaceHolders = true;
        /// <summary>
        /// When this Optional is enabled, Awake copies it into _charLimit. A limit of 0 or less
        /// means no limit.
        /// </summary>
        [SerializeField] private Optional<int> _initCharLimit;
        [SerializeField] private bool _allowPhysicalKeyboardSupport;
        [SerializeField] private bool _alwaysTrimInput = true;

        [Serializable]
        private class CharMapping
        {
            public char Origin;
            public char New;
        }

        /// <summary>
        /// On input, a character equal to some Origin is replaced with that entry's New. The first
        /// matching entry wins.
        /// </summary>
        [SerializeField, Tooltip("in the input process, will ")]
        private CharMapping[] _replacedChars;

        private readonly ReactiveProperty<string> _value = new("");
        public IReadOnlyReactiveProperty<string> ValueProperty => _value;
        public string Value => ValueProperty.Value;
        private readonly ReactiveProperty<int> _charLimit = new(0);
        public IReadOnlyReactiveProperty<int> CharLimit => _charLimit;
        public bool AllowPhysicalKeyboardSupport => _allowPhysicalKeyboardSupport;


        private readonly Subject<string> _onInputSubmit = new();
        public IObservable<string> OnInputSubmit => _onInputSubmit;
        private readonly ReactiveProperty<int> _caretPosition = new();
        public IReadOnlyReactiveProperty<int> CaretPosition => _caretPosition;
        private readonly ReactiveProperty<bool> _showPlaceHolder = new();
        public IReadOnlyReactiveProperty<bool> ShowPlaceHolder => _showPlaceHolder;
        private readonly Subject<(string input, bool fromInputField)> _onValueChanged = new();
        public IObservable<(string input, bool fromInputField)> OnValueChanged => _onValueChanged;
        private readonly Subject<string> _onCorrectAnswer = new();
        public IObservable<string> OnCorrectAnswer => _onCorrectAnswer;
        private readonly Subject<(string answer, string correctAnswer)> _onWrongAnswer = new();
        public IObservable<(string answer, string correctAnswer)> OnWrongAnswer => _onWrongAnswer;
        private char _lastChar;
        private float _lastCharTime;
        /// <summary>
        /// A repeat of the same character within 0.05 seconds of unscaled time is dropped by
        /// ShouldIgnoreCharInput.
        /// </summary>
        private const float DoubleCharThreshold = 0.05f;


        private void Awake()
        {
            if (_initCharLimit.Enabled)
            {
                _charLimit.Value = _initCharLimit.Value;
            }
        }


        public void Reset()
        {
            // This bypasses SetValue, so the caret and OnValueChanged are not updated. The forced
            // notify makes ValueProperty subscribers run even when the value was already empty.
            _value.SetValueAndForceNotify("");
        }


        public void SetCharLimit(int limit, bool showPlaceHolders)
        {
            _charLimit.Value = limit;
            SetShowPlaceHolder(showPlaceHolders);
            // A new limit also resets the caret to the start.
            SetCaretPosition(0);
        }


        private void SetShowPlaceHolder(bool showPlaceHolder)
        {
            _showPlaceHolder.Value = showPlaceHolder;
        }

        public void SetValue(string value, bool appendCarret = true, bool fromInputField = false)
        {
            if (_alwaysTrimInput)
            {
                value = value.Trim();
            }
            // Example: with a limit of 5, "abcdefg" becomes "abcde". A value exactly 5 long slices
            // to itself. With a limit of 0, nothing is cut.
            if (value.Length >= _charLimit.Value && _charLimit.Value > 0)
            {
                value = value[.._charLimit.Value];
            }

            // The ReactiveProperty notifies only when the text really changes, but OnValueChanged
            // fires on every call.
            _value.Value = value;
            _onValueChanged.OnNext((value, fromInputField));
            if (appendCarret)
            {
                SetCaretPosition(value.Length);
            }
        }
        public void ReplaceLastChar(char newChar)
        {
            // Empty text is left as it is, since there is no last character to replace.
            if (_value.Value.Length == 0)
            {
                return;
            }

            // The stored text is cleaned first, so the character sliced off comes from the cleaned
            // text.
            BaliseIntegrityCheckIfNeeded();
            SetValue(Value[0..^1] + newChar);
        }


        public void SetCaretPosition(int position)
        {
            _caretPosition.Value = position;
        }


        public void DeleteLastChar()
        {
            // Null or empty text is left untouched, so deleting never throws on an empty value.
            if (string.IsNullOrEmpty(_value.Value))
            {
                return;
            }
            BaliseIntegrityCheckIfNeeded();
            var value = Value;
            SetValue(value[..^1]);
        }


        public void ProcessCharInput(char c, bool isPhysical = true)
        {
            // A '\0' character, for example from a key with no character set, is ignored.
            if (c == default)
            {
                return;
            }

            // isPhysical defaults to true, so callers that leave it out, such as KeyboardCharKey
            // and AppendSpace, also go through the repeat filter.
            if (isPhysical && ShouldIgnoreCharInput(c))
            {
                return;
            }

            c = ReplaceCharIfNeeded(c);
            BaliseIntegrityCheckIfNeeded();
            SetValue(Value + c);
        }


        private bool ShouldIgnoreCharInput(char c)
        {
            var time = Time.unscaledTime;
            // Example: 'a' accepted at 1.00 s, another 'a' at 1.03 s is dropped, and one at 1.06 s
            // is accepted. The timestamp moves only when a character is accepted, and a different
            // character always passes.
            if (c == _lastChar && time - _lastCharTime < DoubleCharThreshold)
            {
                return true;
            }
            _lastChar = c;
            _lastCharTime = time;
            return false;
        }


        private char ReplaceCharIfNeeded(char c)
        {
            // With no mapping configured, the character passes through unchanged.
            if (_replacedChars.IsNullOrEmpty())
            {
                return c;
            }
            var element = _replacedChars.FirstOrDefault(element => element.Origin == c);
            if (element != null)
            {
                return element.New;
            }

            return c;
        }


        public void ValidateInput()
        {
            BaliseIntegrityCheckIfNeeded();
            // Subscribers receive the cleaned text. Trimming and the limit have already been
            // applied by SetValue.
            _onInputSubmit.OnNext(Value);
        }


        public void AppendSpace()
        {
            ProcessCharInput(' ');
        }


        public void NotifyCorrectAnswer(string answer)
        {
            _onCorrectAnswer.OnNext(answer);
        }


        public void NotifyWrongAnswer(string answer, string correctAnswer)
        {
            _onWrongAnswer.OnNext((answer, correctAnswer));
        }


        private void BaliseIntegrityCheckIfNeeded()
        {
            if (!_cleanBalises)
            {
                return;
            }
            // This assigns directly and does not go through SetValue, so the caret and
            // OnValueChanged stay unchanged.
            _value.Value = _value.Value.WithoutBBCode();
        }


        public char GetLastChar()
        {
            if (_value.Value.IsNullOrEmpty())
            {
                // Returns '\0' when there is no text.
                return default;
            }
            var value = _value.Value;
            return value[^1];
        }
    }
}
