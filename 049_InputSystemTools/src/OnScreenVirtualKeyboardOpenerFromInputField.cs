/*
 * Links a TMP_InputField to the shared on-screen keyboard on platforms where InputUtils says one
 * is needed. Selecting the field opens the keyboard with the field's text, the configured mode and
 * the field's character limit, then drops focus from the field two frames later. While the
 * keyboard is open, every value change is copied into the field, and a submit also copies the text
 * and triggers a submit on this object. These subscriptions are cleared two frames after the
 * keyboard reports OnClose, or at once when this component is disabled.
 */
using TMPro;
using Tools;
using UnityEngine;
using UniRx;
using Tools.Interfaces;
using UnityEngine.EventSystems;
using InputSystemTools.VirtualKeyboards;

namespace InputSystemTools
{
    [RequireComponent(typeof(TMP_InputField))]
    public class OnScreenVirtualKeyboardOpenerFromInputField : MonoBehaviour
    {
        [SerializeField] private KeyboardMode _mode;

        private TMP_InputField _inputField;
        /// <summary>
        /// One slot per keyboard stream; selecting the field again reassigns each slot, which
        /// disposes the previous subscription instead of adding a second one.
        /// </summary>
        private readonly SerialDisposable _valueChangeDisposable = new SerialDisposable();
        private readonly SerialDisposable _submitDisposable = new SerialDisposable();
        private readonly SerialDisposable _closeVirtualKeyboardDisposable = new SerialDisposable();

        private void Awake()
        {
            _inputField = GetComponent<TMP_InputField>();
            _valueChangeDisposable.AddTo(gameObject);
            _submitDisposable.AddTo(gameObject);
            _closeVirtualKeyboardDisposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            // Added on enable and removed on disable, so a disabled component never opens the
            // keyboard.
            _inputField.onSelect.AddListener(OpenOnScreenKeyboardIfNeeded);
        }

        private void OnDisable()
        {
            _inputField.onSelect.RemoveListener(OpenOnScreenKeyboardIfNeeded);
            // Also stops copying keyboard input into this field, even if the keyboard itself stays
            // open.
            ClearDisposables();
        }

        private void ClearDisposables()
        {
            _valueChangeDisposable.Disposable?.Dispose();
            _submitDisposable.Disposable?.Dispose();
            _closeVirtualKeyboardDisposable.Disposable?.Dispose();
        }

        private void OpenOnScreenKeyboardIfNeeded(string call)
        {
            // When no on-screen keyboard is needed, the field is edited directly and nothing below
            // runs.
            if (!InputUtils.RequireOnScreenKeyboard())
            {
                return;
            }

            // Only charLimit is passed by name; all other Open options keep their defaults, so
            // mode switching and background clicks are allowed and a submit asks the keyboard to
            // close.
            OnScreenVirtualKeyboard.Instance.Open(_inputField.text, _mode, charLimit: _inputField.characterLimit);
            UnSelectInputField();

            ListenToInputValueChanges();
        }

        private void UnSelectInputField()
        {
            // On enleve direct l'input, parce que le onSelect est appelé avant qu'on active le selected, du coup le keyboard est appelé, avant le onDeselect.
            // Ce qui fait bader le OnScreenKeyboard fermé directement
            Observable.TimerFrame(2).Take(1).Subscribe(_ =>
            {
                UnSelectInput();
            }).AddTo(gameObject);
        }

        private void ListenToInputValueChanges()
        {
            // Subscribing to a reactive property pushes its current value immediately, so the
            // field is rewritten right away with the text just passed to Open.
            _valueChangeDisposable.Disposable = OnScreenVirtualKeyboard.Instance.ValueProperty.Subscribe(value => OnVirtualKeyboardValueChanged(value));
            _submitDisposable.Disposable = OnScreenVirtualKeyboard.Instance.OnSubmit.Subscribe(value => OnVirtualKeyboardValueSubmited(value));
            // Cleanup runs two frames after OnClose, and ClearDisposables also disposes this
            // subscription itself.
            _closeVirtualKeyboardDisposable.Disposable = OnScreenVirtualKeyboard.Instance.OnClose.DelayFrame(2).Subscribe(_ =>
            {
                ClearDisposables();
            });
        }

        private void UnSelectInput()
        {
            EventSystem.current.SetSelectedGameObject(null);
            _inputField.DeactivateInputField(true);
        }

        private void OnVirtualKeyboardValueChanged(string value)
        {
            _inputField.text = value;
        }

        private void OnVirtualKeyboardValueSubmited(string value)
        {
            _inputField.text = value;
            // Text is set first, so anything reacting to the submit sees the submitted value.
            gameObject.TriggerSubmit();
        }
    }
}
