/*
 * Holds the text typed on a virtual keyboard, together with its caret, character limit and
 * placeholder flag, as reactive properties. Edits go through SetValue, which trims when set to,
 * cuts to the limit, stores the text, raises OnValueChanged and by default moves the caret to the
 * end. Before edits and on validation, BBCode tags are stripped when _cleanBalises is set.
 * Physical characters are filtered for quick repeats and remapped through the configured pairs,
 * and ValidateInput publishes the final text. Correct and wrong answer events are only relayed to
 * outside listeners.
 */
using System;
using System.Linq;
using Tools;
using UniRx;
using UnityEngine;
using ListExtensions = Tools.CollectionExtensions;
using StringExtensions = Tools.StringExtensions;
using Unit = UniRx.Unit;

namespace InputSystemTools.VirtualKeyboards
{
    public class VirtualKeyboardInputData : MonoBehaviour
    {
        /// <summary>
        /// Starts as an empty string, so the first edit has text to read.
        /// </summary>
        readonly ReactiveProperty<string> _value = new ReactiveProperty<string>("");
        public IReadOnlyReactiveProperty<string> ValueProperty => _value;
        public string Value => ValueProperty.Value;

        /// <summary>
        /// A limit of 0 or less means no limit; SetValue and ReachedCharLimit both check for this.
        /// </summary>
        readonly ReactiveProperty<int> _charLimit = new ReactiveProperty<int>(0);
        public IReadOnlyReactiveProperty<int> CharLimit => _charLimit;

        [SerializeField] Optional<int> _initCharLimit = default;
        [SerializeField][Tooltip("If true, will process the already contained balised inside the text, also during validation")] bool _cleanBalises = true;
        [SerializeField] bool _allowPhysicalKeyboardSupport = default;
        public bool AllowPhysicalKeyboardSupport => _allowPhysicalKeyboardSupport;

        [SerializeField] bool _showPlaceHolders = true;
        [SerializeField] bool _alwaysTrimInput = true;

        private readonly Subject<string> _onInputSubmit = new Subject<string>();
        public IObservable<string> OnInputSubmit => _onInputSubmit;

        readonly ReactiveProperty<int> _caretPosition = new ReactiveProperty<int>();
        public IReadOnlyReactiveProperty<int> CaretPosition => _caretPosition;

        readonly ReactiveProperty<bool> _showPlaceHolder = new ReactiveProperty<bool>();
        public IReadOnlyReactiveProperty<bool> ShowPlaceHolder => _showPlaceHolder;

        readonly Subject<(string, bool)> _onValueChanged = new Subject<(string, bool)>();
        public IObservable<(string, bool)> OnValueChanged => _onValueChanged;

        [Serializable]
        class CharMapping
        {
            public char Origin;
            public char New;
        }

        [SerializeField][Tooltip("in the input process, will ")]CharMapping[] _replacedChars = default;

        char _lastChar;
        float _lastCharTime;
        const float DoubleCharThreshold = 0.05f;

        readonly Subject<string> _onCorrectAnswer = new Subject<string>();
        public IObservable<string> OnCorrectAnswer => _onCorrectAnswer;

        readonly Subject<(string, string)> _onWrongAnswer = new Subject<(string, string)>();
        public IObservable<(string, string)> OnWrongAnswer => _onWrongAnswer;

        void Awake()
        {
            if (_initCharLimit.Enabled)
                _charLimit.Value = _initCharLimit.Value;
        }

        public void Reset()
        {
            // Forces a notification even when the text is already empty; OnValueChanged and the
            // caret are left unchanged.
            _value.SetValueAndForceNotify("");
        }

        /// <summary>
        /// Changes the limit without cutting the current text, and moves the caret back to 0.
        /// </summary>
        public void SetCharLimit(int limit, bool showPlaceHolders)
        {
            _charLimit.Value = limit;
            SetShowPlaceHolder(showPlaceHolders);
            SetCaretPosition(0);
        }

        private void SetShowPlaceHolder(bool showPlaceHolder)
        {
            _showPlaceHolder.Value = showPlaceHolder;
        }

        public void SetValue(string value, bool appendCarret = true, bool fromInputField = false)
        {
            // With trimming on, a trailing space is removed at once, so appending a space at the
            // end leaves the text unchanged.
            if (_alwaysTrimInput)
                value = value.Trim();

            // Cuts to the limit: with limit 5, "hello world" becomes "hello"; a limit of 0 keeps
            // the whole text.
            if (value.Length >= _charLimit.Value && _charLimit.Value > 0)
                value = value.Substring(0, _charLimit.Value);

            // The property skips equal values, but OnValueChanged fires on every call, carrying
            // whether the change came from an input field.
            _value.Value = value;
            _onValueChanged.OnNext((value, fromInputField));

            if (appendCarret)
                SetCaretPosition(value.Length);
        }

        public void ReplaceLastChar(char newChar)
        {
            if (_value.Value.Length == 0)
                return;

            // Tags are stripped before the last character is taken, so the replacement acts on
            // plain text.
            BaliseIntegrityCheckIfNeeded();

            var newValue = Value.Substring(0, Value.Length - 1) + newChar;
            SetValue(newValue);
        }

        public void SetCaretPosition(int position)
        {
            _caretPosition.Value = position;
        }

        public void DeleteLastChar()
        {
            if (string.IsNullOrEmpty(_value.Value))
                return;
            
            BaliseIntegrityCheckIfNeeded();

            var value = Value;
            SetValue(value.Substring(0, value.Length - 1));
        }

        /// <summary>
        /// '\0' means no character and is dropped; only physical input passes through the repeat
        /// filter, and mapping runs before appending.
        /// </summary>
        public void ProcessCharInput(char c, bool isPhysical = true)
        {
            if (c == 0)
                return;

            if (isPhysical)
            {
                if (ShouldIgnoreCharInput(c))
                    return;
            }

            c = ReplaceCharIfNeeded(c);

            BaliseIntegrityCheckIfNeeded();

            SetValue(Value + c);
        }

        private bool ShouldIgnoreCharInput(char c)
        {
            var time = Time.unscaledTime;
            // Only an accepted character resets the timer: 'a' at 0.00 is kept, at 0.03 dropped,
            // and at 0.06 kept, since the gap is still measured from 0.00.
            if(c == _lastChar && (time - _lastCharTime) < DoubleCharThreshold)
                return true;

            _lastChar = c;
            _lastCharTime = time;
            return false;
        }

        private char ReplaceCharIfNeeded(char c)
        {
            if (_replacedChars.IsNullOrEmpty())
                return c;

            // The first mapping whose Origin matches wins.
            var find = _replacedChars.FirstOrDefault(element => element.Origin == c);
            if (find != null)
                return find.New;
            return c;
        }

        /// <summary>
        /// will remove all balise if <see cref="_cleanBalises"/>
        /// </summary>
        public void ValidateInput()
        {
            // Stripping writes the property directly, so no trim, limit or OnValueChanged applies
            // before the text is published.
            BaliseIntegrityCheckIfNeeded();

            _onInputSubmit.OnNext(Value);
        }

        public void AppendSpace()
        {
            // Takes the physical path, so of two spaces within 0.05 s only one is kept.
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
                return;

            // Written straight to the property, which bypasses SetValue and leaves the caret where
            // it was.
            _value.Value = _value.Value.WithoutBBCode();
        }

        /// <returns> '\0' if no char</returns>
        public char GetLastChar()
        {
            if (_value.Value.IsNullOrEmpty())
                return '\0';

            var balise = _value.Value;
            return balise[balise.Length - 1];
        }

        public bool ReachedCharLimit()
        {
            if (CharLimit.Value <= 0)
                return false;

            // Surrounding spaces don't count: with limit 3, "ab " has 2 characters, so the limit
            // is not reached.
            return _value.Value.Trim().Length >= CharLimit.Value;
        }
    }
}
