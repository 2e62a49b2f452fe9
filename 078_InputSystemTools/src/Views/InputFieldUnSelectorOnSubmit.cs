/*
 * Deselects its TMP input field two frames after the user submits it, so focus leaves the field.
 * On mobile platforms the component removes itself in Awake.
 */
using TMPro;
using UniRx;
using UnityEngine;

namespace InputSystemTools.Views
{
    [RequireComponent(typeof(TMP_InputField))]
    internal sealed class InputFieldUnSelectorOnSubmit : MonoBehaviour
    {
        private TMP_InputField _inputField;

        private void Awake()
        {
            _inputField = GetComponent<TMP_InputField>();
            if (Tools.Utils.IsMobilePlateform(true))
            {
                // Only this component is destroyed; the input field stays.
                Destroy(this);
            }
        }

        private void OnEnable()
        {
            // The listener is added on enable and removed on disable, so it is registered once
            // while enabled.
            _inputField.onSubmit.AddListener(OnInputFieldSubmit);
        }

        private void OnDisable()
        {
            _inputField.onSubmit.RemoveListener(OnInputFieldSubmit);
        }

        private void OnInputFieldSubmit(string input)
        {
            // The timer is tied to the GameObject, so a pending deselect is dropped if the object
            // is destroyed first.
            Observable.TimerFrame(2)
                .Subscribe(_ => UnSelectInputField())
                .AddTo(gameObject);
        }

        private void UnSelectInputField()
        {
            InputUtils.UnSelect(_inputField.gameObject);
        }
    }
}
