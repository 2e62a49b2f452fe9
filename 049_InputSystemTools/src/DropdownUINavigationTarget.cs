/*
 * Uses a `TMP_Dropdown` as the navigation target. Pointer clicks on the dropdown, mapped to
 * `Unit`, form the activation stream. The field it reads is set in `GetSelectable`, which `Awake`
 * calls first.
 */
using System;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine.UI;

namespace InputSystemTools
{
    [UnityEngine.RequireComponent(typeof(TMP_Dropdown))]
    public class DropdownUINavigationTarget : BaseUINavigationTarget
    {
        private TMP_Dropdown _dropdown;
        
        protected override Selectable GetSelectable()
        {
            _dropdown = GetComponent<TMP_Dropdown>();
            return _dropdown;
        }

        protected override IObservable<Unit> SelectableActionObservable()
        {
            return _dropdown.OnPointerClickAsObservable().Select<UnityEngine.EventSystems.PointerEventData, Unit>(_ => Unit.Default);
        }
    }
}
