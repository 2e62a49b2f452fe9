/*
 * Clears the selection from a TextMeshPro input field two frames after the field raises onSubmit.
 * The listener is added in OnEnable and removed in OnDisable.
 */
using System;
using Tools;
using TMPro;
using UniRx;
using UnityEngine;

namespace InputSystemTools.Views
{
    /// <summary>
    /// IMPORTANT for mobiles, unselect input field when submit to not 
    /// spawn the virtual keyboard
    /// </summary>
    [RequireComponent(typeof(TMP_InputField))]
    internal sealed class InputFieldUnSelectorOnSubmit : MonoBehaviour
    {
        private TMP_InputField _inputField;

        private void Awake()
        {
            _inputField = GetComponent<TMP_InputField>();
            // On platforms for which Utils.IsMobilePlateform(true) returns true, the component
            // removes itself.
            if (Utils.IsMobilePlateform(true))
            {
                Destroy(this);
            }
        }

        private void OnEnable()
        {
            _inputField.onSubmit.AddListener(OnInputFieldSubmit);
        }

        private void OnDisable()
        {
            _inputField.onSubmit.RemoveListener(OnInputFieldSubmit);
        }

        private void OnInputFieldSubmit(string input)
        {
            // The deselection waits two frames instead of running inside the submit callback. The
            // timer is tied to the GameObject, so it is dropped if the object is destroyed first.
            Observable.TimerFrame(2)
            .Subscribe(_ =>
            {
                UnSelectInputField();
            })
            .AddTo(gameObject);

        }
        private void UnSelectInputField()
        {
            _inputField.gameObject.UnSelect();
        }
    }
}
