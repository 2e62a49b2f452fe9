/*
 * A virtual key bound to one character. When triggered, on screen or by typing the same letter on
 * a physical keyboard, it sends Value to the parent VirtualKeyboardInputData. Its caption TMP_Text
 * shows Value unless text syncing is turned off. SetChar, which the case methods also use, changes
 * the character and refreshes the caption in one step.
 */
using TMPro;

using Tools;

using UnityEngine;
using UnityEngine.InputSystem;
namespace InputSystemTools.VirtualKeyboards
{
    public class KeyboardCharKey : KeyboardKey
    {
        [SerializeField] private char _c;
        [SerializeField] private bool _preventKeyboardMapping;
        [SerializeField] private bool _dontSynchronizeTextView;
        private TMP_Text _text;
        protected VirtualKeyboardInputData _inputData;

        public virtual char Value => _c;

        /// <summary>
        /// The caption is found lazily on first use, and inactive children are included, so it also
        /// resolves while the key is hidden.
        /// </summary>
        private TMP_Text Text => _text ??= GetComponentInChildren<TMP_Text>(true);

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
            // Physical typing reaches this key only if the input data allows physical keyboards
            // and this key has not opted out.
            return _inputData.AllowPhysicalKeyboardSupport && !_preventKeyboardMapping;
        }


        protected virtual void LateUpdate()
        {
            if (!AllowPhysicalSupport() || !IsInteractable())
            {
                return;
            }
            // This returns early while a text input field has focus, so a character typed into
            // that field is not also added here.
            if (InputUtils.IsInputFieldActive())
            {
                return;
            }
            var currentInputString = Input.inputString;
            // The match ignores case, so a typed 'A' triggers an 'a' key. Input.inputString must
            // hold exactly one character this frame, so two characters typed in the same frame
            // trigger nothing.
            if (currentInputString.Length == 1 && currentInputString[0].ToLower() == _c.ToLower())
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
            // The caption shows Value, which subclasses may override, rather than the raw _c.
            Text.text = Value.ToString();
        }


        public void ToLowerCase()
        {
            // The invariant case mapping keeps the result independent of the current culture.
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
