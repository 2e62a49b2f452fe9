/*
 * A virtual key bound to one character. Pressing it, or typing the same character on a physical
 * keyboard while no input field is active, passes Value to the parent VirtualKeyboardInputData.
 * The label beneath it mirrors Value unless _dontSynchronizeTextView is set. Case changes go
 * through SetChar so the label and the value stay in step.
 */
using System;
using TMPro;
using Tools;
using UnityEngine;

namespace InputSystemTools.VirtualKeyboards
{
    public class KeyboardCharKey : KeyboardKey
    {
        [SerializeField]
        private char _c;

        [SerializeField]
        private bool _preventKeyboardMapping;

        [SerializeField]
        private bool _dontSynchronizeTextView;

        private TMP_Text _text;
        protected VirtualKeyboardInputData _inputData;
        
        /// <summary>
        /// Fetched on first use, including inactive children.
        /// </summary>
        private TMP_Text Text => _text ??= GetComponentInChildren<TMP_Text>(true);
        
        /// <summary>
        /// Virtual so a subclass can send a different character; both the label and
        /// ProcessCharInput read this property, not _c.
        /// </summary>
        public virtual char Value => _c;

        protected override void Awake()
        {
            base.Awake();
            _inputData = GetComponentInParent<VirtualKeyboardInputData>();
        }

        protected override void Start()
        {
            base.Start();
            RefreshView();
        }

        private bool AllowPhysicalSupport()
        {
            return _inputData.AllowPhysicalKeyboardSupport && !_preventKeyboardMapping;
        }

        protected virtual void LateUpdate()
        {
            if (!AllowPhysicalSupport() || !IsInteractable())
            {
                return;
            }

            if (InputUtils.IsInputFieldActive())
            {
                return;
            }

            var inputString = Input.inputString;
            // Both characters pass through ToLower, so the match ignores case, and only a frame
            // with exactly one typed character can match.
            if (inputString.Length == 1 && inputString[0].ToLower() == _c.ToLower())
            {
                TriggerAction();
            }
        }

        public void SetChar(char c)
        {
            _c = c;
            RefreshView();
        }

        public void SetAlpha(float alpha)
        {
            Text.alpha = alpha;
        }

        protected void RefreshView()
        {
            if (_dontSynchronizeTextView)
            {
                return;
            }
            
            Text.text = Value.ToString();
        }

        public void ToLowerCase()
        {
            SetChar(char.ToLowerInvariant(_c));
        }

        public void ToUpperCase()
        {
            SetChar(char.ToUpperInvariant(_c));
        }

        public override void KeyAction()
        {
            CharPressAction();
        }

        protected void CharPressAction()
        {
            _inputData.ProcessCharInput(Value);
        }
    }
}
