/*
 * Bridges a TMP_InputField to the shared on-screen keyboard. When the field is selected and an
 * on-screen keyboard is required, it opens the keyboard with the field's text, mode and character
 * limit, then drops the field's focus. While the keyboard is open, value changes are copied into
 * the field, and a submit copies the value and fires the field's submit. Two frames after the
 * keyboard closes, all three subscriptions are released.
 */
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem.OnScreen;
using UnityEngine.UI;
using InputSystemTools.VirtualKeyboards;
using TMPro;

namespace InputSystemTools
{
    [RequireComponent(typeof(TMP_InputField))]
    public class OnScreenVirtualKeyboardOpenerFromInputField : MonoBehaviour
    {
        [SerializeField] private KeyboardMode _mode;
        private TMP_InputField _inputField;

        private readonly SerialDisposable _valueChangeDisposable = new();
        private readonly SerialDisposable _submitDisposable = new();
        private readonly SerialDisposable _closeVirtualKeyboardDisposable = new ();

        private void Awake()
        {
            _inputField = GetComponent<TMP_InputField>();
            _valueChangeDisposable.AddTo(gameObject);
            _submitDisposable.AddTo(gameObject);
            _closeVirtualKeyboardDisposable.AddTo(gameObject);
        }


        private void OnEnable()
        {
            _inputField.onSelect.AddListener(OpenOnScreenKeyboardIfNeeded);
        }

        private void OnDisable()
        {
            _inputField.onSelect.RemoveListener(OpenOnScreenKeyboardIfNeeded);
            // Removing the listener and disposing the subscriptions stops a disabled field from
            // receiving keyboard updates.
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
            if (!InputUtils.RequireOnScreenKeyboard())
            {
                return;
            }
            
            // Background click to close and close on submit keep their default of true.
            OnScreenVirtualKeyboard.Instance.Open(_inputField.text, _mode, _inputField.characterLimit, true, false);
            UnSelectInputField();
            ListenToInputValueChanges();
        }

        private void UnSelectInputField()
        {
            // Runs once, two frames later; binding it to the GameObject cancels it if the object
            // is destroyed first.
            Observable.TimerFrame(2).Take(1).Subscribe(_ =>
            {
                UnSelectInput();
            }).AddTo(gameObject);
        }

        private void ListenToInputValueChanges()
        {
            // Each SerialDisposable assignment disposes the previous subscription, so reselecting
            // the field does not stack handlers. The reactive property also pushes its current
            // value on subscribe.
            _valueChangeDisposable.Disposable = OnScreenVirtualKeyboard.Instance.ValueProperty.Subscribe(OnVirtualKeyboardValueChanged);
            _submitDisposable.Disposable = OnScreenVirtualKeyboard.Instance.OnSubmit.Subscribe(OnVirtualKeyboardValueSubmited);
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
            // The text is set before submitting so that submit handlers read the final value.
            _inputField.gameObject.TriggerSubmit();
        }
    }

    
}
