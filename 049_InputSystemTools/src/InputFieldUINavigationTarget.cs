/*
 * Uses a `TMP_InputField` as the navigation target. Its submit events, mapped to `Unit`, form the
 * activation stream. The field is cached by `GetSelectable` before `Awake` subscribes to that
 * stream.
 */
using System;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine.UI;

namespace InputSystemTools
{
    [UnityEngine.RequireComponent(typeof(TMP_InputField))]
    public class InputFieldUINavigationTarget : BaseUINavigationTarget
    {
        private TMP_InputField _inputField;
        
        protected override Selectable GetSelectable()
        {
            _inputField = GetComponent<TMP_InputField>();
            return _inputField;
        }

        protected override IObservable<Unit> SelectableActionObservable()
        {
            return _inputField.OnSubmitAsObservable().Select(_ => Unit.Default);
        }
    }
}
